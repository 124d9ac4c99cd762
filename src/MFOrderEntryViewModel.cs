/*
 * Drives a mutual fund purchase window. It holds the form's bindable state, fills that state from
 * a watch item, a holding, an order book row or a scrip search, and turns it into new or modified
 * purchase orders. SetTargetWin must be called first, because nearly every method reads controls
 * on the MFPurchaseOE window through targetwin. A new order is not sent at once: it is parked in
 * PlaceOrderParamsMap under an incremented ReqSequence, and a client details request goes out with
 * that sequence; OnGetClientDetailsResp then passes the returned details to SendPlaceOrderRequest,
 * which picks the DP transaction mode and places the order. Modifications go straight to the order
 * handler, response callbacks do their work on the UI dispatcher, and client details are cached in
 * EntityStore.ClientDetailsMap, which other methods read to fill DPAccountId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using OmsProtos;
using OmsOeControls;
using NorenPlugin;
using ProtoBuf;

using System.Windows.Media;

namespace MutualFundPlugin
{
    /// <summary>
    /// View model bound to the purchase window, deriving change notification from BaseViewModel's
    /// OnPropertyChanged.
    /// </summary>
    public class MFOrderEntryViewModel : BaseViewModel
    {
        /// <summary>
        /// These backing fields are public, so code that writes them directly bypasses the matching
        /// property and raises no change notification.
        /// </summary>
        public string _folio = String.Empty;
        public string _selectedkyc;
        public string _subbrarncode;
        public string _selectedschemecode;
        public string _selectedunit;

        public string _subBrCode;
        public string _txntype;
        public double _amount;
        public string _selectedeuindecl;
        public string _selectedtxnmode;
        public string _euin;
        /// <summary>
        /// Passed to SetAccountHint when an account is chosen; it starts as the BSTAR exchange
        /// constant and nothing in this class assigns it again.
        /// </summary>
        public string Exchange = MutualFundConstants.EXCH_BSTAR;
        /// <summary>
        /// Initial button caption; ResetUi restores it and LoadModifyOrder switches it to "Modify
        /// Order".
        /// </summary>
        public string _placebtntxt = "Place Order";
        public string _DPAccountId;
        /// <summary>
        /// True while a new order is being entered; LoadModifyOrder sets it false for modify mode
        /// and ResetUi sets it back.
        /// </summary>
        public bool _allowmodify = true;

        /// <summary>
        /// Place and reset commands are created in the constructor; minimize and close are created
        /// in SetTargetWin and stay null until then.
        /// </summary>
        RelayCommand _cmdPlaceOrder;
        RelayCommand _cmdResetUI;
        RelayCommand _cmdMinimizeOE;
        RelayCommand _cmdCloseOE;

        List<string> _buysellList;
        string _selectedTransType;
        List<string> _kycList;
        ObservableCollection<string> _schemecodeList;
        List<string> _allunitsList;
        List<string> _txnTypeList;
        List<string> _euindeclList;
        List<string> _txnModeList;
        string _qty;
        List<string> _dpList;
        string _selectedDPC;
        bool _isMinRedemption;
        ScripData _currentScrip;
        bool _isModifyMode;
        /// <summary>
        /// Order book row being modified; PlacePurchaseModifyOrder reads its order number, symbol
        /// and DP transaction from here, so LoadModifyOrder must have set it before a modify is
        /// placed.
        /// </summary>
        MFOrderBookItem _currentOb;
        /// <summary>
        /// The NAV and QtyPrecision properties mirror the watch item for display; order quantities
        /// are computed from the scrip store's values instead.
        /// </summary>
        double _nav;
        /// <summary>
        /// Default title; scrip selection appends " - " and the company name, and LoadModifyOrder
        /// replaces it with "Modify Mutual Fund".
        /// </summary>
        string _title = "Purchase Mutual Fund";
        double _qty_precision;
        Brush _oe_color = MutualFundConstants.CLR_BUY;
        MFWatchItem _selWatchItem;

        /// <summary>
        /// Pending new orders keyed by request sequence, waiting for the client details response
        /// whose echoed sequence matches the key.
        /// </summary>
        Dictionary<int, PlaceOrderParams> _poParams;
        /// <summary>
        /// Sequence attached to client details requests; a response that echoes 0 only refreshes
        /// the cache and never places an order.
        /// </summary>
        int _reqSequence = 0;
        string _accountId;


        /// <summary>
        /// Starts with the two transaction types, Fresh first, and selects Fresh; ResetUi relies on
        /// that same first entry. Minimize and close commands are not created here because they
        /// need the window passed to SetTargetWin.
        /// </summary>
        public MFOrderEntryViewModel()
        {
            SchemeCodeList = new ObservableCollection<string>();
            TxnTypeList = new List<string>();
            TxnTypeList.Add(MutualFundConstants.TXN_TYPE_FRESH);
            TxnTypeList.Add(MutualFundConstants.TXN_TYPE_ADDITIONAL);
            cmdPlaceOrder = new RelayCommand(() => { PlaceOrder(); });
            cmdResetUI = new RelayCommand(() => { ResetUi(); });

            SelectedTxnType = TxnTypeList[0];
            PlaceOrderParamsMap = new Dictionary<int, PlaceOrderParams>();
        }

        /// <summary>
        /// Every property below has the same shape: the setter returns early when the new value
        /// equals the old one (ordinal comparison for strings, Object.Equals or == otherwise), and
        /// otherwise stores it and raises OnPropertyChanged with the property's name.
        /// </summary>
        public RelayCommand cmdPlaceOrder
        {
            get { return _cmdPlaceOrder; }
            set
            {
                if (Object.Equals(_cmdPlaceOrder, value))
                    return;
                _cmdPlaceOrder = value;
                OnPropertyChanged("cmdPlaceOrder");
            }
        }



        public RelayCommand cmdResetUI
        {
            get { return _cmdResetUI; }
            set
            {
                if (Object.Equals(_cmdResetUI,value))
                    return;
                _cmdResetUI = value;
                OnPropertyChanged("cmdResetUI");
            }
        }

        public RelayCommand cmdMinimizeOE
        {
            get { return _cmdMinimizeOE; }
            set
            {
                if (Object.Equals(_cmdMinimizeOE,value))
                    return;
                _cmdMinimizeOE = value;
                OnPropertyChanged("cmdMinimizeOE");
            }
        }

        public RelayCommand cmdCloseOE
        {
            get { return _cmdCloseOE; }
            set
            {
                if (Object.Equals(_cmdCloseOE, value))
                    return;
                _cmdCloseOE = value;
                OnPropertyChanged("cmdCloseOE");
            }
        }

        /// <summary>
        /// Window whose controls this view model reads and drives; SetTargetWin assigns it, and
        /// most methods use it without a null check.
        /// </summary>
        public MFPurchaseOE targetwin;

        public List<string> BuySellList
        {
            get { return _buysellList; }
            set
            {
                if (Object.Equals(_buysellList,value))
                    return;
                _buysellList = value;
                OnPropertyChanged("BuySellList");
            }
        }

        public string SelectedTransType
        {
            get { return _selectedTransType; }
            set
            {
                if (String.Equals(_selectedTransType,value, StringComparison.Ordinal))
                    return;
                _selectedTransType = value;
                OnPropertyChanged("SelectedTransType");
            }
        }

        public string Folio
        {
            get { return _folio; }
            set
            {
                if (String.Equals(_folio, value, StringComparison.Ordinal))
                    return;
                _folio = value;
                OnPropertyChanged("Folio");
            }
        }

        public List<string> KYCList
        {
            get { return _kycList; }
            set
            {
                if (Object.Equals(_kycList, value))
                    return;
                _kycList = value;
                OnPropertyChanged("KYCList");
            }
        }

        public string SelectedKYC
        {
            get { return _selectedkyc; }
            set
            {
                if (String.Equals(_selectedkyc, value, StringComparison.Ordinal))
                    return;
                _selectedkyc = value;
                OnPropertyChanged("SelectedKYC");
            }
        }



        public string SubBrARNCode
        {
            get { return _subbrarncode; }
            set
            {
                if (String.Equals(_subbrarncode,value, StringComparison.Ordinal))
                    return;
                _subbrarncode = value;
                OnPropertyChanged("SubBrARNCode");
            }
        }

        public ObservableCollection<string> SchemeCodeList
        {
            get { return _schemecodeList; }
            set
            {
                if (Object.Equals(_schemecodeList,value))
                    return;
                _schemecodeList = value;
                OnPropertyChanged("SchemeCodeList");
            }
        }

        public string SelectedSchemeCode
        {
            get { return _selectedschemecode; }
            set
            {
                if (String.Equals(_selectedschemecode, value, StringComparison.Ordinal))
                    return;
                _selectedschemecode = value;
                OnPropertyChanged("SelectedSchemeCode");
            }
        }

        public List<string> AllUnitsList
        {
            get { return _allunitsList; }
            set
            {
                if (Object.Equals(_allunitsList,value))
                    return;
                _allunitsList = value;
                OnPropertyChanged("AllUnitsList");
            }
        }

        public string SelectedUnit
        {
            get { return _selectedunit; }
            set
            {
                if (String.Equals(_selectedunit, value, StringComparison.Ordinal))
                    return;
                _selectedunit = value;
                OnPropertyChanged("SelectedUnit");
            }
        }

        public string SubBrCode
        {
            get { return _subBrCode; }
            set
            {
                if (String.Equals(_subBrCode, value, StringComparison.Ordinal))
                    return;
                _subBrCode = value;
                OnPropertyChanged("SubBrCode");
            }
        }

        public List<string> TxnTypeList
        {
            get { return _txnTypeList; }
            set
            {
                if (Object.Equals(_txnTypeList,value))
                    return;
                _txnTypeList = value;
                OnPropertyChanged("TxnTypeList");
            }
        }


        public string SelectedTxnType
        {
            get { return _txntype; }
            set
            {
                if (String.Equals(_txntype, value, StringComparison.Ordinal))
                    return;
                _txntype = value;
                OnPropertyChanged("SelectedTxnType");
            }
        }

        /// <summary>
        /// Amount entered for the order; at placement it is converted to paisa for the price, and
        /// it is also passed with the scheme's NAV and precision to GetPurchaseQtyToFill for the
        /// quantity. The exact double comparison means any change, however small, raises a
        /// notification.
        /// </summary>
        public double Amount
        {
            get { return _amount; }
            set
            {
                if (_amount == value)
                    return;
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }

        public List<string> EUINDeclList
        {
            get { return _euindeclList; }
            set
            {
                if (Object.Equals(_euindeclList,value))
                    return;
                _euindeclList = value;
                OnPropertyChanged("EUINDeclList");
            }
        }

        public string SelectedEUINDecl
        {
            get { return _selectedeuindecl; }
            set
            {
                if (String.Equals(_selectedeuindecl, value, StringComparison.Ordinal))
                    return;
                _selectedeuindecl = value;
                OnPropertyChanged("SelectedEUINDecl");
            }
        }

        public List<string> TxnModeList
        {
            get { return _txnModeList; }
            set
            {
                if (Object.Equals(_txnModeList,value))
                    return;
                _txnModeList = value;
                OnPropertyChanged("TxnModeList");
            }
        }

        public string SelectedTxnMode
        {
            get { return _selectedtxnmode; }
            set
            {
                if (String.Equals(_selectedtxnmode, value, StringComparison.Ordinal))
                    return;
                _selectedtxnmode = value;
                OnPropertyChanged("SelectedTxnMode");
            }
        }

        public string Qty
        {
            get { return _qty; }
            set
            {
                if (String.Equals(_qty, value, StringComparison.Ordinal))
                    return;
                _qty = value;
                OnPropertyChanged("Qty");
            }
        }

        public string EUIN
        {
            get { return _euin; }
            set
            {
                if (String.Equals(_euin, value, StringComparison.Ordinal))
                    return;
                _euin = value;
                OnPropertyChanged("EUIN");
            }
        }

        public List<string> DPCList
        {
            get { return _dpList; }
            set
            {
                if (Object.Equals(_dpList,value))
                    return;
                _dpList = value;
                OnPropertyChanged("DPCList");
            }
        }

        public string SelectedDPC
        {
            get { return _selectedDPC; }
            set
            {
                if (String.Equals(_selectedDPC, value, StringComparison.Ordinal))
                    return;
                _selectedDPC = value;
                OnPropertyChanged("SelectedDPC");
            }
        }

        public bool IsMinRedemption
        {
            get { return _isMinRedemption; }
            set
            {
                if (Object.Equals(_isMinRedemption, value))
                    return;
                _isMinRedemption = value;
                OnPropertyChanged("IsMinRedemption");
            }
        }

        public ScripData CurrentScripInfo
        {
            get { return _currentScrip; }
            set
            {
                if (Object.Equals(_currentScrip,value))
                    return;
                _currentScrip = value;
                OnPropertyChanged("CurrentScripInfo");
            }
        }

        public string PlaceBtnText
        {
            get { return _placebtntxt; }
            set
            {
                if (String.Equals(_placebtntxt, value, StringComparison.Ordinal))
                    return;
                _placebtntxt = value;
                OnPropertyChanged("PlaceBtnText");
            }
        }

        public bool AllowModify
        {
            get { return _allowmodify; }
            set
            {
                if (_allowmodify == value)
                    return;
                _allowmodify = value;
                OnPropertyChanged("AllowModify");
            }
        }

        /// <summary>
        /// Chooses between the modify route and the new order route in PlaceOrder; LoadModifyOrder
        /// sets it and ResetUi clears it.
        /// </summary>
        public bool IsModifyMode
        {
            get { return _isModifyMode; }
            set
            {
                if (_isModifyMode == value)
                    return;
                _isModifyMode = value;
                OnPropertyChanged("IsModifyMode");
            }
        }

        public MFOrderBookItem CurrentObItem
        {
            get { return _currentOb; }
            set
            {
                if (Object.Equals(_currentOb,value))
                    return;
                _currentOb = value;
                OnPropertyChanged("CurrentObItem");
            }
        }

        public double NAV
        {
            get { return _nav; }
            set
            {
                if (_nav == value)
                    return;
                _nav = value;
                OnPropertyChanged("NAV");
            }
        }

        public double QtyPrecision
        {
            get { return _qty_precision; }
            set
            {
                if (_qty_precision == value)
                    return;
                _qty_precision = value;
                OnPropertyChanged("QtyPrecision");
            }
        }

        public string WindowTitle
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title,value, StringComparison.Ordinal))
                    return;
                _title = value;
                OnPropertyChanged("WindowTitle");
            }
        }

        public System.Windows.Media.Brush OE_Color
        {
            get { return _oe_color; }
            set
            {
                if (Object.Equals(_oe_color, value))
                    return;
                _oe_color = value;
                OnPropertyChanged("OE_Color");
            }
        }

        public MFWatchItem CurrentWatchItem
        {
            get { return _selWatchItem; }
            set
            {
                if (Object.Equals(_selWatchItem,value))
                    return;
                _selWatchItem = value;
                OnPropertyChanged("CurrentWatchItem");
            }
        }

        /// <summary>
        /// Replacing the map through this setter discards pending entries, and
        /// SendPlaceOrderRequest then no longer finds them.
        /// </summary>
        public Dictionary<int,PlaceOrderParams> PlaceOrderParamsMap
        {
            get { return _poParams; }
            set
            {
                if (Object.Equals(_poParams,value))
                    return;
                _poParams = value;
                OnPropertyChanged("PlaceOrderParamsMap");
            }
        }

        /// <summary>
        /// Incremented once per new order in PlacePurchaseOrder and reset to 0 by
        /// AccountSelectionCallBack; in the default unchecked context it would wrap negative after
        /// int.MaxValue increments.
        /// </summary>
        public int ReqSequence
        {
            get { return _reqSequence; }
            set
            {
                if (_reqSequence == value)
                    return;
                _reqSequence = value;
                OnPropertyChanged("ReqSequence");
            }
        }
     

        public string AccountId
        {
            get { return _accountId; }
            set
            {
                if (string.Equals(_accountId,value, StringComparison.Ordinal))
                    return;
                _accountId = value;
                OnPropertyChanged("AccountId");
            }
        }

        public string DPAccountId
        {
            get { return _DPAccountId; }
            set
            {
                if (String.Equals(_DPAccountId, value, StringComparison.Ordinal))
                    return;
                _DPAccountId = value;
                OnPropertyChanged("DPAccountId");
            }
        }
        /// <summary>
        /// Runs only when the user privilege value equals 5. It puts the first account id from
        /// GetAccountIds into the client search box and requests that account's details. An empty
        /// account list makes accids[0] throw ArgumentOutOfRangeException.
        /// </summary>
        public void LoadClientDetailsForInvestor()
        {
            if (MutualFundStores.uftactions.GetUserPrivilege() == 5)
            {
                ObservableCollection<string> accids = MutualFundStores.uftactions.GetAccountIds();

                targetwin.ClientSearchBox.SetAccountId(accids[0], true, String.Empty);
                AccountId = accids[0];

                if (!string.IsNullOrEmpty(AccountId))
                {
                    targetwin.ClientSearchBox.GetSelectedClientId();
                    // Sent with the current ReqSequence; when that is 0, the response only caches
                    // the details and fills the DP id through SetDPId.
                    ReqHandler.SendGetclientDetailsRequest(new OnResponse(OnGetClientDetailsResp), ReqSequence, AccountId);
                }
            }
        }

        /// <summary>
        /// With no item, the form takes its scrip details from whatever the search box already
        /// holds. With an item, the symbol is set from the item's exchange and token, and its NAV,
        /// precision and minimum lot size are copied in. A client details request then goes out for
        /// the selected account so the DP id can be filled again.
        /// </summary>
        public void LoadFromWatchItem(MFWatchItem item)
        {
            if(item == null)
            {
                ScripData scripinfo = targetwin.ScripSearchBox.GetSelectedScrip();
                SetScripDetails(scripinfo);
            }
            if (targetwin != null && item != null)
            {
                targetwin.ScripSearchBox.SetExchTrdSym(item.Exchange, item.Token, true);
                NAV = item.NAV;
                QtyPrecision = item.QtyPrecision;
                CurrentWatchItem = item;
                // Here Amount takes MinLotSize unchanged, while OnScripSelection and
                // SetScripDetails pass the scrip's MinLotSize through ConvertPaisaToRupees.
                Amount = item.MinLotSize;
                ScripData scripinfo = targetwin.ScripSearchBox.GetSelectedScrip();
                
                targetwin.Amttxt.SetTickSize(scripinfo);
                
                // Cleared so a DP id left from an earlier account does not remain; SetDPId fills
                // it again when the details response ends.
                DPAccountId = String.Empty;
                AccountId = targetwin.ClientSearchBox.GetSelectedClientId();
                WindowTitle = "Purchase Mutual Fund - " + item.CompanyName;
                
                if (!string.IsNullOrEmpty(AccountId))
                {
                    ReqHandler.SendGetclientDetailsRequest(new OnResponse(OnGetClientDetailsResp), ReqSequence, AccountId);
                }
            }
        }

        /// <summary>
        /// Holdings are topped up as Additional purchases. Amount first takes the scrip store's
        /// MinLotSize, but SetScripDetails then overwrites it with the converted minimum lot of the
        /// selected scrip whenever that scrip is not null.
        /// </summary>
        public void LoadfromHldings(HoldingsItem item)
        {
            if (targetwin != null && item != null)
            {
                targetwin.ScripSearchBox.SetExchTrdSym(item.Exchange, item.Token, true);
                SelectedTxnType = MutualFundConstants.TXN_TYPE_ADDITIONAL;
                // Scrip store keys join exchange and token with a pipe; for example, exchange "X"
                // and token "123" give the key "X|123".
                MFWatchItem info = MutualFundStores.scripstore.GetScripInfo(item.Exchange + "|" + item.Token);
                if(info != null)
                {
                    Amount = info.MinLotSize;
                }
                ScripData scripinfo = targetwin.ScripSearchBox.GetSelectedScrip();
                SetScripDetails(scripinfo);
            }
        }

        /// <summary>
        /// Opens a purchase from an order book row as a Fresh transaction. The row's price is
        /// assigned to Amount last, so it replaces the amount SetScripDetails set.
        /// </summary>
        public void LoadfromOrderBook(MFOrderBookItem item)
        {
            ScripData scripinfo = targetwin.ScripSearchBox.GetSelectedScrip();
            SetScripDetails(scripinfo);
            if (targetwin != null && item != null)
            {
                targetwin.ScripSearchBox.SetExchTrdSym(item.Exchange, item.Token, true);
                SelectedTxnType = MutualFundConstants.TXN_TYPE_FRESH;
                Amount = item.Price;
            }
        }

        /// <summary>
        /// Called when a scrip is picked in the search box. Each token's scrip info is requested at
        /// most once: the token is added to OrderStore.scripsmap right after the request, so later
        /// selections of the same token skip it. The form then takes the scrip's tick size,
        /// converted minimum lot amount and company name.
        /// </summary>
        public void OnScripSelection()
        {
            if (targetwin != null)
            {
                ScripData scrip = targetwin.ScripSearchBox.GetSelectedScrip();
                if (scrip != null && !OrderStore.scripsmap.ContainsKey(scrip.Token))
                {
                    ReqHandler.Send_GetScripsInfoRequest(new OnResponse(MutualFundStores.scripstore.OnScripStoreInfoResponse), scrip.Exchange, scrip.Token);
                    OrderStore.scripsmap.Add(scrip.Token, 0);
                }
                if (scrip != null)
                {
                    CurrentScripInfo = scrip;
                    targetwin.Amttxt.SetTickSize(CurrentScripInfo);
                    Amount = GeneralConvertor.ConvertPaisaToRupees(scrip.MinLotSize, scrip.PreciPoints, scrip.Multiplier, scrip.PriceMultiplier);
                    WindowTitle = "Purchase Mutual Fund - " + CurrentScripInfo.CompanyName;
                }
            }
        }

        /// <summary>
        /// Makes the same form update as OnScripSelection without the scrip info request; a null
        /// scrip leaves the form unchanged.
        /// </summary>
        public void SetScripDetails(ScripData scripinfo)
        {
            if (scripinfo != null)
            {
                CurrentScripInfo = scripinfo;
                targetwin.Amttxt.SetTickSize(CurrentScripInfo);
                Amount = GeneralConvertor.ConvertPaisaToRupees(scripinfo.MinLotSize, scripinfo.PreciPoints, scripinfo.Multiplier, scripinfo.PriceMultiplier);
                WindowTitle = "Purchase Mutual Fund - " + CurrentScripInfo.CompanyName;
            }
        }

        /// <summary>
        /// Runs when an account is chosen. ReqSequence goes back to 0, so the details request sent
        /// here only refreshes the cache. Cached details fill DPAccountId from the first DP account
        /// number and leave it empty when the list is empty. Uncached details are requested, and
        /// SetDPId fills DPAccountId when the response ends.
        /// </summary>
        internal void AccountSelectionCallBack()
        {
            string acc = targetwin.ClientSearchBox.GetSelectedClientId();


            targetwin.ClientSearchBox.SetAccountHint(acc, Exchange);
            AccountId = acc;
            ReqSequence = 0;
            DPAccountId = String.Empty;

            if (EntityStore.ClientDetailsMap.ContainsKey(AccountId))
            {
                if (EntityStore.ClientDetailsMap[AccountId].DpAcctNums.Count > 0)
                {
                    DPAccountId = EntityStore.ClientDetailsMap[AccountId].DpAcctNums[0];
                }
            }
            else
            {
                ReqHandler.SendGetclientDetailsRequest(new OnResponse(OnGetClientDetailsResp), ReqSequence, targetwin.ClientSearchBox.GetSelectedClientId());
            }
        }

        /// <summary>
        /// Must be called before the window is used: it stores the window and creates the minimize
        /// and close commands, whose lambdas read targetwin when they run.
        /// </summary>
        public void SetTargetWin(MFPurchaseOE win)
        {
            targetwin = win;
            cmdMinimizeOE = new RelayCommand(() => { targetwin.WindowState = WindowState.Minimized; });
            cmdCloseOE = new RelayCommand(() => { targetwin.Close(); });
        }

        /// <summary>
        /// IsModifyMode decides the route; both routes validate the form first.
        /// </summary>
        public void PlaceOrder()
        {
            if (IsModifyMode)
            {
                PlacePurchaseModifyOrder();
            }
            else
            {
                PlacePurchaseOrder();
            }
        }

        /// <summary>
        /// Modifies the order held in CurrentObItem, keeping its order number. Quantity is
        /// recomputed from the scheme's NAV in the scrip store; a scheme missing there is reported
        /// and nothing is sent.
        /// </summary>
        public void PlacePurchaseModifyOrder()
        {
            ScripData scrip = null;
            if (ValiDateUI())
            {
                // OrdSrc, PriceType and OrdDuration take the same "TT", "LMT" and "DAY" values a
                // new order uses; the order number is parsed from the row's text with
                // GetULongValue.
                ModifyOrderParams moo = new ModifyOrderParams();
                moo.NorenOrdNum = GeneralConvertor.GetULongValue(CurrentObItem.OrderNum);
                moo.SrcUserId = MutualFundStores.NorenApi.GetUserId();
                moo.OrdSrc = "TT";
                moo.PriceType = "LMT";
                moo.OrdDuration = "DAY";

                scrip = targetwin.ScripSearchBox.GetSelectedScrip();
                MFWatchItem watchitemOfScrip = MutualFundStores.scripstore.GetScripInfo(scrip.Exchange + "|" + scrip.Token);
                if (watchitemOfScrip == null)
                {
                    MutualFundStores.uftactions.ShowMessageBox(null, "Scrip Info", "Scrip Info Not Found", ApiConstants.IconType.Info);
                    return;
                }
                // Quantity uses the scrip store's NAV and precision rather than the NAV property,
                // so the displayed NAV does not affect the quantity sent.
                moo.QtyToFill = MutualFundUtils.GetPurchaseQtyToFill(watchitemOfScrip.NAV, watchitemOfScrip.QtyPrecision, Amount);

                moo.PriceToFill = GeneralConvertor.ConvertRupeesToPaisa(Amount, scrip);

                string remarks = "Modify Purchase Mutual Fund :" + CurrentObItem.OrderNum + " " + CurrentObItem.TradingSymbol + " Quantity :" + moo.QtyToFill.ToString() + " DP Trans :" + CurrentObItem.DpTrans;
                OrderHandler.ModifyMFOrder(new OnResponse(OnModidyOrderResponse), moo, remarks);

                // The window is reset and closed right after sending; the outcome arrives later in
                // OnModidyOrderResponse.
                ResetUi();
                targetwin.Close();
            }
        }

        /// <summary>
        /// Validates the form and builds a limit buy order with day duration from the selected
        /// scrip and account. It parks the order under the next ReqSequence and requests the
        /// client's details with that sequence. The order is placed only when
        /// OnGetClientDetailsResp returns those details, because the DP transaction mode depends on
        /// the client's DP account number. A scheme missing from the scrip store is reported, and
        /// nothing is stored.
        /// </summary>
        public void PlacePurchaseOrder()
        {
            ScripData scrip;
            PlaceOrderParams po = new PlaceOrderParams();
            scrip = targetwin.ScripSearchBox.GetSelectedScrip();
            if (ValiDateUI())
            {
                if (scrip != null)
                {
                    MFWatchItem watchitemOfScrip = MutualFundStores.scripstore.GetScripInfo(scrip.Exchange + "|" + scrip.Token);
                    if (watchitemOfScrip != null)
                    {
                        po.TradingSymbol = scrip.TradingSymbol; po.ExchSeg = scrip.Exchange;
                        po.TransType = "B";
                        po.PriceType = "LMT"; po.Product = "C";
                        po.OrdDuration = "DAY";
                        po.AcctId = targetwin.ClientSearchBox.GetSelectedClientId();
                        po.UserId = MutualFundStores.uftactions.GetLoggedInUser();
                        po.OrdSrc = "TT";
                        po.CustFirm = "C";
                        po.QtyToFill = MutualFundUtils.GetPurchaseQtyToFill(watchitemOfScrip.NAV, watchitemOfScrip.QtyPrecision, Amount);
                        po.PriceToFill = GeneralConvertor.ConvertRupeesToPaisa(Amount, scrip);
                        po.OrdRemarks = targetwin.RemarksTxt.Text;
                        po.AccessType = "TT";
                        po.PurchseType = SelectedTxnType;
                        // Set true independently of SelectedKYC.
                        po.KycStatus = true;
                        // Example: after AccountSelectionCallBack resets the sequence to 0, the
                        // first order is stored under 1 and the details request carries 1; a
                        // second order before any reset uses 2.
                        ReqSequence++;
                        // When the sequence is already present, this order is neither stored nor
                        // sent, although the window still resets and closes below.
                        if (!PlaceOrderParamsMap.ContainsKey(ReqSequence))
                        {
                            PlaceOrderParamsMap.Add(ReqSequence, po);
                            ReqHandler.SendGetclientDetailsRequest(new OnResponse(OnGetClientDetailsResp), ReqSequence, targetwin.ClientSearchBox.GetSelectedClientId());
                        }
                        // The form resets and closes before the order is placed; placement and any
                        // DP error message happen later in the response handler.
                        ResetUi();
                        targetwin.Close();
                    }
                    else
                    {
                        MutualFundStores.uftactions.ShowMessageBox(null, "Scrip Info", "Scrip Info Not Found", ApiConstants.IconType.Info);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the form to new order mode with Fresh selected, zero amount and the default
        /// title. It re-enables scrip search and puts the current AccountId back in the client box.
        /// Folio, EUIN, KYC, transaction mode and CurrentObItem keep their values.
        /// </summary>
        public void ResetUi()
        {
            AllowModify = true;
            PlaceBtnText = "Place Order";
            IsModifyMode = false;
            SelectedTxnType = TxnTypeList[0];
            Amount = 0;
            WindowTitle = "Purchase Mutual Fund";
            targetwin.RemarksTxt.Text = String.Empty;
            targetwin.ClientSearchBox.SetAccountId(AccountId, true, string.Empty);
            targetwin.ScripSearchBox.EnableScripSearch(true);
        }

        /// <summary>
        /// Checks run in order: scrip selected, account selected, transaction type chosen, then the
        /// amount text. The first failure returns false; a missing transaction type also focuses
        /// its combo box and shows a message.
        /// </summary>
        public bool ValiDateUI()
        {
            ScripData scrip = null;
            if (!targetwin.ScripSearchBox.IsScripSelected(null, "Please Select Trading Symbol"))
            {
                return false;
            }

            if (!targetwin.ClientSearchBox.IsAccountIdSelected(targetwin))
            {
                return false;
            }

            if (String.IsNullOrEmpty(SelectedTxnType))
            {
                targetwin.ComboTxnType.Focus();
                MutualFundStores.uftactions.ShowMessageBox(null, "Invalid Input", "Please Select Txn Type", ApiConstants.IconType.Info);
                return false;
            }

            scrip = targetwin.ScripSearchBox.GetSelectedScrip();
            // The amount is validated as the text in the Amttxt box, checked against the selected
            // scrip, not as the Amount property.
            if (!MutualFundStores.uftactions.ORD_ValidatePrice(targetwin.Amttxt.Text, scrip, targetwin.Amttxt, targetwin, "Amount"))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Puts the form into modify mode for an order book row. Scrip and account are set with
        /// false as their second argument and AllowModify goes false. The row's folio, EUIN, KYC
        /// status, price and purchase type fill the form.
        /// </summary>
        public void LoadModifyOrder(MFOrderBookItem item)
        {
            AllowModify = false;
            IsModifyMode = true;
            CurrentObItem = item;
            PlaceBtnText = "Modify Order";
            if (targetwin != null)
            {
                targetwin.ScripSearchBox.SetExchTrdSym(item.Exchange, item.Token, false);
                targetwin.ClientSearchBox.SetAccountId(item.Account, false, String.Empty);
            }
            Folio = item.FolioNo;
            EUIN = item.EUIN;
            SelectedKYC = item.kycstatus;
            Amount = item.Price;
            SelectedTxnType = item.PurchaseType;
            // Maps the row's DP transaction code back to a display mode: the physical code gives
            // Physical, the NSDL code gives NSDL, and any other value, null included, falls
            // through to CDSL.
            if (item.DpTrans == MutualFundConstants.TXN_MODE_PHYSICAL_P)
            {
                SelectedTxnMode = MutualFundConstants.TXN_MODE_PHYSICAL;
            }
            else if (item.DpTrans == MutualFundConstants.TXN_MODE_NSDL_N)
            {
                SelectedTxnMode = MutualFundConstants.TXN_MODE_NSDL;
            }
            else
            {
                SelectedTxnMode = MutualFundConstants.TXN_MODE_CDSL;
            }
            WindowTitle = "Modify Mutual Fund";
        }

        /// <summary>
        /// Places the order parked under the given sequence using the client's first DP account
        /// number. A number starting with a digit selects CDSL; anything else, such as one starting
        /// with a letter, selects NSDL. An empty list or a first entry of a single space aborts:
        /// the error is logged and shown, and the cached details are removed so the next lookup
        /// requests them again. Once a sequence is found, its entry is removed whatever the
        /// outcome, so a repeated response for it does nothing, and an unknown sequence is ignored.
        /// </summary>
        public void SendPlaceOrderRequest(int sequence, ClientDetails details)
        {
            PlaceOrderParams poParams = null;
            if (PlaceOrderParamsMap.ContainsKey(sequence))
            {
                poParams = PlaceOrderParamsMap[sequence];
                if (details.DpAcctNums.Count > 0 && details.DpAcctNums[0] != " ")
                {
                    if (Char.IsDigit(details.DpAcctNums[0][0]))
                    {
                        poParams.DpTrans = MutualFundConstants.TXN_MODE_CDSL;
                        string remarks = "Place MF Order for Mutual Fund :" + poParams.TradingSymbol + " Quantity :" + poParams.QtyToFill.ToString()+ " DP Trans :"+ poParams.DpTrans;
                        OrderHandler.PlaceMFOrder(new OnResponse(OnPlaceOrderResponse), poParams, remarks);
                    }
                    else
                    {
                        poParams.DpTrans = MutualFundConstants.TXN_MODE_NSDL;
                        string remarks = "Place MF Order for Mutual Fund :" + poParams.TradingSymbol + " Quantity :" + poParams.QtyToFill.ToString() + " DP Trans :" + poParams.DpTrans;
                        OrderHandler.PlaceMFOrder(new OnResponse(OnPlaceOrderResponse), poParams, remarks);
                    }
                }
                else
                {
                    MutualFundStores.uftactions.AddLog("Could not purchase mutual fund because DP Id not found for the Account :" + details.AcctId, "REQUEST", ApiConstants.LogMsgType.Error);
                    MutualFundStores.uftactions.ShowMessageBox(null, "Purchase", "Could not purchase mutual fund because DP Id not found for the Account :" + details.AcctId, ApiConstants.IconType.Info);
                    EntityStore.ClientDetailsMap.Remove(details.AcctId);
                }
                PlaceOrderParamsMap.Remove(sequence);
            }
        }

        /// <summary>
        /// Fills DPAccountId from cached details for the selected account. Details with a null DP
        /// list are removed from the cache so they are fetched afresh. An empty list leaves
        /// DPAccountId unchanged, and an uncached account changes nothing.
        /// </summary>
        public void SetDPId()
        {
            AccountId = targetwin.ClientSearchBox.GetSelectedClientId();
            if (!string.IsNullOrEmpty(AccountId))
            {
                if(EntityStore.ClientDetailsMap.ContainsKey(AccountId))
                {
                    ClientDetails details = EntityStore.ClientDetailsMap[AccountId];
                    if (details.DpAcctNums != null)
                    {
                        if (details.DpAcctNums.Count > 0)
                        {
                            DPAccountId = details.DpAcctNums[0];
                        }
                    }
                    else
                    {
                        EntityStore.ClientDetailsMap.Remove(AccountId);
                    }
                }
            }
        }

        /// <summary>
        /// Handles acknowledgements for new orders synchronously on the UI dispatcher: each
        /// non-final response is shown through BuildOrderAckMsg, and the final one has its payload
        /// checked for an error code. The cast gives null for any response that is not an OrderAck.
        /// </summary>
        public void OnPlaceOrderResponse(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            OrderAck ordack = Response as OrderAck;
            Application.Current.Dispatcher.Invoke(() => 
            {
                if (!IsEndofResp)
                {
                    MutualFundUtils.BuildOrderAckMsg(ordack);
                }
                else
                {
                    MutualFundUtils.CheckForErrCode(Payload, "ORDER");
                }
            }
            );
        }

        /// <summary>
        /// Handles client details responses on the UI dispatcher. EchoBack is read as ASCII text
        /// and converted to the request sequence; for example, the text "2" yields 2. Each
        /// non-final response that carries details is cached and, for a nonzero sequence, handed to
        /// SendPlaceOrderRequest. The final response refreshes DPAccountId through SetDPId and logs
        /// completion.
        /// </summary>
        public void OnGetClientDetailsResp(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            int sequnce = 0;
            ClientDetails details = Response as ClientDetails;
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A null EchoBack leaves the sequence at 0, so the details are only cached.
                if(EchoBack != null)
                    sequnce = GeneralConvertor.GetIntValue(Encoding.ASCII.GetString(EchoBack));

                if (!IsEndofResp)
                {
                    if (details != null)
                    {
                        // The details are cached before the order is sent, so a failure in
                        // SendPlaceOrderRequest removes these details and they are fetched again.
                        MutualFundStores.entitystore.AddtoClientDetailsMap(details);
                        if (sequnce != 0)
                        {
                            SendPlaceOrderRequest(sequnce, details);
                        }
                    }
                }
                else
                {
                    SetDPId();
                    MutualFundStores.uftactions.AddLog("Response received for Get Client Details", "REQUEST", ApiConstants.LogMsgType.RspHandlingFinished);
                }
            }
            );
        }

        /// <summary>
        /// Handles the acknowledgement of a modify order the same way OnPlaceOrderResponse handles
        /// a new order's: shown per response, then an error code check on the final payload.
        /// </summary>
        public void OnModidyOrderResponse(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            OrderAck ordack = Response as OrderAck;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!IsEndofResp)
                {
                    MutualFundUtils.BuildOrderAckMsg(ordack);
                }
                else
                {
                    MutualFundUtils.CheckForErrCode(Payload, "ORDER");
                }
            }
            );
        }
    }
}
