using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using NorenPlugin;
using OmsProtos;
using ProtoBuf;

namespace MutualFundPlugin
{
    /// <summary>
    /// Backs the holdings window: the holdings of one client, got again on each Get, with Buy
    /// more and Redeem on the selected row.
    /// </summary>
    public class MFHoldingsViewModel : BaseViewModel
    {
        ObservableCollection<HoldingsItem> _mfHoldingsList = new ObservableCollection<HoldingsItem>();
        bool _isVisiblePrev = true;
        bool _enableRefreshButton = true;
        HoldingsItem _selectedHolding;
        RelayCommand _cmdGetHoldings;
        RelayCommand _cmdBuyMore;
        RelayCommand _cmdRedeem;

        /// <summary>
        /// The rows of the reply being received; they replace the list when the reply ends.
        /// </summary>
        List<HoldingsItem> _replyRows = new List<HoldingsItem>();

        public MFHoldingsWIn targetwin;

        public MFHoldingsViewModel()
        {
            cmdGetHoldings = new RelayCommand(() => { GetHoldings(); });
            cmdBuyMore = new RelayCommand(() => { BuyMore(); });
            cmdRedeem = new RelayCommand(() => { Redeem(); });
        }

        public ObservableCollection<HoldingsItem> MFHoldingsList
        {
            get { return _mfHoldingsList; }
            set
            {
                if (Object.Equals(_mfHoldingsList, value))
                    return;
                _mfHoldingsList = value;
                OnPropertyChanged("MFHoldingsList");
            }
        }

        /// <summary>
        /// False for an investor (privilege 5): the client box and the Get button are hidden.
        /// </summary>
        public bool IsVisiblePrev
        {
            get { return _isVisiblePrev; }
            set
            {
                if (_isVisiblePrev == value)
                    return;
                _isVisiblePrev = value;
                OnPropertyChanged("IsVisiblePrev");
            }
        }

        public bool EnableRefreshButton
        {
            get { return _enableRefreshButton; }
            set
            {
                if (_enableRefreshButton == value)
                    return;
                _enableRefreshButton = value;
                OnPropertyChanged("EnableRefreshButton");
            }
        }

        public HoldingsItem SelectedHolding
        {
            get { return _selectedHolding; }
            set
            {
                if (Object.Equals(_selectedHolding, value))
                    return;
                _selectedHolding = value;
                OnPropertyChanged("SelectedHolding");
            }
        }

        public RelayCommand cmdGetHoldings
        {
            get { return _cmdGetHoldings; }
            set
            {
                if (Object.Equals(_cmdGetHoldings, value))
                    return;
                _cmdGetHoldings = value;
                OnPropertyChanged("cmdGetHoldings");
            }
        }

        public RelayCommand cmdBuyMore
        {
            get { return _cmdBuyMore; }
            set
            {
                if (Object.Equals(_cmdBuyMore, value))
                    return;
                _cmdBuyMore = value;
                OnPropertyChanged("cmdBuyMore");
            }
        }

        public RelayCommand cmdRedeem
        {
            get { return _cmdRedeem; }
            set
            {
                if (Object.Equals(_cmdRedeem, value))
                    return;
                _cmdRedeem = value;
                OnPropertyChanged("cmdRedeem");
            }
        }

        public void SetTargetWin(MFHoldingsWIn win)
        {
            targetwin = win;
        }

        /// <summary>
        /// Choosing a client gets its holdings; clearing the box asks for nothing.
        /// </summary>
        public void AccountSelectionCallBack()
        {
            if (!String.IsNullOrEmpty(targetwin.ClientSearchBox.GetSelectedClientId()))
                GetHoldings();
        }

        /// <summary>
        /// Asks for the holdings of the client in the box; the button stays off until the reply
        /// ends.
        /// </summary>
        public void GetHoldings()
        {
            if (!targetwin.ClientSearchBox.IsAccountIdSelected(Window.GetWindow(targetwin)))
                return;
            EnableRefreshButton = false;
            ReqHandler.SendGetAllMFHoldings(new OnResponse(OnGetAllMfHoldingsResponse), targetwin.ClientSearchBox.GetSelectedClientId());
        }

        /// <summary>
        /// Each message becomes a row, and the end of the reply replaces the list with them, so a
        /// second get shows the holdings once. The scheme details of each row are asked for once,
        /// for Buy more and a redemption by amount.
        /// </summary>
        public void OnGetAllMfHoldingsResponse(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            HoldingInfoParam hld = Response as HoldingInfoParam;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!IsEndofResp)
                {
                    if (hld != null)
                    {
                        _replyRows.Add(new HoldingsItem()
                        {
                            Account = hld.AcctId,
                            Exchange = hld.ExchSeg,
                            Token = hld.Token,
                            TradingSymbol = hld.TradingSymbol,
                            CompanyName = hld.CompanyName,
                            Units = hld.Units,
                            Cost = hld.Cost,
                            NAV = hld.Nav,
                            Value = hld.Value
                        });
                    }
                }
                else
                {
                    MFHoldingsList.Clear();
                    foreach (HoldingsItem row in _replyRows)
                    {
                        MFHoldingsList.Add(row);
                        OrderStore.RequestScripInfoOnce(row.Exchange, row.Token);
                    }
                    _replyRows.Clear();
                    EnableRefreshButton = true;
                    MutualFundUtils.CheckForErrCode(Payload, "REQUEST");
                    MutualFundStores.uftactions.AddLog("Response received for Get MF Holdings", "REQUEST", ApiConstants.LogMsgType.RspHandlingFinished);
                }
            });
        }

        bool IsHoldingSelected()
        {
            if (SelectedHolding == null)
            {
                MutualFundStores.uftactions.ShowMessageBox(null, "Holdings", "Please Select a Holding", ApiConstants.IconType.Info);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the purchase window as an ADDITIONAL purchase of the row's scheme for its account.
        /// </summary>
        public void BuyMore()
        {
            if (!IsHoldingSelected())
                return;
            HoldingsItem row = SelectedHolding;
            MutualFundStores.MforderEntrywin.SetClientScripSearch();
            // ResetUi puts the purchase view model's account into the client box.
            MutualFundStores._viewMForderentry.AccountId = row.Account;
            MutualFundStores._viewMForderentry.ResetUi();
            MutualFundStores._viewMForderentry.LoadfromHldings(row);
            MutualFundStores.uftactions.InvokeWindow(MutualFundStores.MforderEntrywin, false);
        }

        /// <summary>
        /// Opens the redeem window, created on first use, loaded with the row.
        /// </summary>
        public void Redeem()
        {
            if (!IsHoldingSelected())
                return;
            if (MutualFundStores._winRedeemOE == null)
                MutualFundStores._winRedeemOE = new MFRedeemOEWin();
            MutualFundStores._viewMFRedeementry.LoadFromHolding(SelectedHolding);
            MutualFundStores.uftactions.InvokeWindow(MutualFundStores._winRedeemOE, false);
        }
    }
}
