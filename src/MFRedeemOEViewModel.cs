using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;

using OmsProtos;
using OmsOeControls;
using NorenPlugin;
using ProtoBuf;

namespace MutualFundPlugin
{
    /// <summary>
    /// Backs the redeem window: a redemption of a scheme by units, by amount or of all the units
    /// of a holding. Like a purchase, the order is parked under a request sequence and goes out
    /// when the account's details come back with its DP mode.
    /// </summary>
    public class MFRedeemOEViewModel : BaseViewModel
    {
        RelayCommand _cmdPlaceOrder;
        RelayCommand _cmdMinimizeOE;
        RelayCommand _cmdCloseOE;

        string _qty;
        bool _isRedeemByQty = true;
        bool _isAllUnits;
        bool _allowQtyEdit = true;
        bool _kycStatus;
        string _remarks;
        string _DPAccountId;
        string _accountId;
        ScripData _currentScrip;
        HoldingsItem _currentHolding;
        Dictionary<int, PlaceOrderParams> _poParams;
        int _reqSequence = 0;

        public MFRedeemOEWin targetwin;

        public MFRedeemOEViewModel()
        {
            cmdPlaceOrder = new RelayCommand(() => { PlaceRedeemOrder(); });
            PlaceOrderParamsMap = new Dictionary<int, PlaceOrderParams>();
        }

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

        public RelayCommand cmdMinimizeOE
        {
            get { return _cmdMinimizeOE; }
            set
            {
                if (Object.Equals(_cmdMinimizeOE, value))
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
        /// The text of the box: units in Units mode and with all units, rupees in Amount mode.
        /// </summary>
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

        public bool IsRedeemByQty
        {
            get { return _isRedeemByQty; }
            set
            {
                if (_isRedeemByQty == value)
                    return;
                _isRedeemByQty = value;
                OnPropertyChanged("IsRedeemByQty");
            }
        }

        public bool IsAllUnits
        {
            get { return _isAllUnits; }
            set
            {
                if (_isAllUnits == value)
                    return;
                _isAllUnits = value;
                OnPropertyChanged("IsAllUnits");
            }
        }

        public bool AllowQtyEdit
        {
            get { return _allowQtyEdit; }
            set
            {
                if (_allowQtyEdit == value)
                    return;
                _allowQtyEdit = value;
                OnPropertyChanged("AllowQtyEdit");
            }
        }

        public bool KycStatus
        {
            get { return _kycStatus; }
            set
            {
                if (_kycStatus == value)
                    return;
                _kycStatus = value;
                OnPropertyChanged("KycStatus");
            }
        }

        public string Remarks
        {
            get { return _remarks; }
            set
            {
                if (String.Equals(_remarks, value, StringComparison.Ordinal))
                    return;
                _remarks = value;
                OnPropertyChanged("Remarks");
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

        public string AccountId
        {
            get { return _accountId; }
            set
            {
                if (String.Equals(_accountId, value, StringComparison.Ordinal))
                    return;
                _accountId = value;
                OnPropertyChanged("AccountId");
            }
        }

        public ScripData CurrentScripInfo
        {
            get { return _currentScrip; }
            set
            {
                if (Object.Equals(_currentScrip, value))
                    return;
                _currentScrip = value;
                OnPropertyChanged("CurrentScripInfo");
            }
        }

        /// <summary>
        /// The holding the window was opened with; all units redeems its units.
        /// </summary>
        public HoldingsItem CurrentHolding
        {
            get { return _currentHolding; }
            set
            {
                if (Object.Equals(_currentHolding, value))
                    return;
                _currentHolding = value;
                OnPropertyChanged("CurrentHolding");
            }
        }

        /// <summary>
        /// Redemptions waiting for their client-details reply, keyed by request sequence.
        /// </summary>
        public Dictionary<int, PlaceOrderParams> PlaceOrderParamsMap
        {
            get { return _poParams; }
            set
            {
                if (Object.Equals(_poParams, value))
                    return;
                _poParams = value;
                OnPropertyChanged("PlaceOrderParamsMap");
            }
        }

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

        public void SetTargetWin(MFRedeemOEWin win)
        {
            targetwin = win;
            cmdMinimizeOE = new RelayCommand(() => { targetwin.WindowState = WindowState.Minimized; });
            cmdCloseOE = new RelayCommand(() => { targetwin.Close(); });
        }

        /// <summary>
        /// Loads a holding: its scheme and account, locked, in Units mode with an empty box.
        /// </summary>
        public void LoadFromHolding(HoldingsItem item)
        {
            if (targetwin == null || item == null)
                return;
            CurrentHolding = item;
            IsAllUnits = false;
            IsRedeemByQty = true;
            AllowQtyEdit = true;
            Qty = String.Empty;
            Remarks = String.Empty;
            targetwin.ScripSearchBox.SetExchTrdSym(item.Exchange, item.Token, false);
            targetwin.ClientSearchBox.SetAccountId(item.Account, false, String.Empty);
            OnScripSelection();
            LoadDPId(item.Account);
        }

        /// <summary>
        /// Shows the account's first DP number from the cached details, or asks for the details
        /// with sequence 0, which places nothing.
        /// </summary>
        void LoadDPId(string acc)
        {
            AccountId = acc;
            DPAccountId = String.Empty;
            if (String.IsNullOrEmpty(acc))
                return;
            if (EntityStore.ClientDetailsMap.ContainsKey(acc))
            {
                if (EntityStore.ClientDetailsMap[acc].DpAcctNums.Count > 0)
                {
                    DPAccountId = EntityStore.ClientDetailsMap[acc].DpAcctNums[0];
                }
            }
            else
            {
                ReqHandler.SendGetclientDetailsRequest(new OnResponse(OnGetClientDetailsResp), 0, acc);
            }
        }

        internal void AccountSelectionCallBack()
        {
            string acc = targetwin.ClientSearchBox.GetSelectedClientId();
            targetwin.ClientSearchBox.SetAccountHint(acc, MutualFundConstants.EXCH_BSTAR);
            LoadDPId(acc);
        }

        /// <summary>
        /// Asks once for the scheme's details (NAV and unit precision, needed to redeem by amount)
        /// and sets the box's decimals.
        /// </summary>
        public void OnScripSelection()
        {
            if (targetwin != null)
            {
                ScripData scrip = targetwin.ScripSearchBox.GetSelectedScrip();
                if (scrip != null)
                {
                    OrderStore.RequestScripInfoOnce(scrip.Exchange, scrip.Token);
                    CurrentScripInfo = scrip;
                    targetwin.Qtytxt.SetTickSize(CurrentScripInfo);
                }
            }
        }

        /// <summary>
        /// Amount mode: the box takes rupees with the scheme's price decimals.
        /// </summary>
        public void SetBoMinPrice()
        {
            IsRedeemByQty = false;
            Qty = String.Empty;
            if (CurrentScripInfo != null)
                targetwin.Qtytxt.SetTickSize(CurrentScripInfo);
        }

        /// <summary>
        /// Units mode: the box takes units.
        /// </summary>
        public void SetQty()
        {
            IsRedeemByQty = true;
            Qty = String.Empty;
        }

        /// <summary>
        /// All units puts the holding's units in the box, in Units mode, and locks the choice and
        /// the box; clearing it unlocks them with an empty box.
        /// </summary>
        public void SetAllUnits(bool bAll)
        {
            IsAllUnits = bAll;
            AllowQtyEdit = !bAll;
            IsRedeemByQty = true;
            if (bAll && CurrentHolding != null)
                Qty = CurrentHolding.Units.ToString(CultureInfo.InvariantCulture);
            else
                Qty = String.Empty;
        }

        /// <summary>
        /// The checks run in this order: scheme, account, then units or amount. The first one
        /// that fails stops the rest, so only one prompt is shown.
        /// </summary>
        public bool ValiDateUI()
        {
            if (!targetwin.ScripSearchBox.IsScripSelected(null, "Please Select Trading Symbol"))
            {
                return false;
            }

            if (!targetwin.ClientSearchBox.IsAccountIdSelected(targetwin))
            {
                return false;
            }

            ScripData scrip = targetwin.ScripSearchBox.GetSelectedScrip();
            if (!MutualFundStores.uftactions.ORD_ValidatePrice(Qty, scrip, targetwin.Qtytxt, targetwin, IsRedeemByQty ? "Units" : "Amount"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the redemption and parks it under a fresh sequence while the account's details
        /// are requested; SendRedeemOrderRequest sends it when they arrive.
        /// </summary>
        public void PlaceRedeemOrder()
        {
            if (!ValiDateUI())
                return;
            ScripData scrip = targetwin.ScripSearchBox.GetSelectedScrip();
            double value = 0;
            double.TryParse(Qty, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);

            PlaceOrderParams po = new PlaceOrderParams();
            po.TradingSymbol = scrip.TradingSymbol; po.ExchSeg = scrip.Exchange;
            po.TransType = "S";
            po.PriceType = "LMT"; po.Product = "C";
            po.OrdDuration = "DAY";
            po.AcctId = targetwin.ClientSearchBox.GetSelectedClientId();
            po.UserId = MutualFundStores.uftactions.GetLoggedInUser();
            po.OrdSrc = "TT";
            po.CustFirm = "C";
            po.OrdRemarks = Remarks;
            po.AccessType = "TT";
            po.KycStatus = KycStatus;
            if (IsAllUnits && CurrentHolding != null)
            {
                po.PurchseType = MutualFundConstants.REDEEM_ALL_PURCHASETYPE;
                po.QtyToFill = CurrentHolding.Units;
            }
            else if (IsRedeemByQty)
            {
                po.PurchseType = MutualFundConstants.REDEEM_QTY_PURCHASETYPE;
                po.QtyToFill = value;
            }
            else
            {
                // By amount, the units are worked out from the NAV as a purchase does.
                MFWatchItem watchitemOfScrip = MutualFundStores.scripstore.GetScripInfo(scrip.Exchange + "|" + scrip.Token);
                if (watchitemOfScrip == null)
                {
                    MutualFundStores.uftactions.ShowMessageBox(null, "Scrip Info", "Scrip Info Not Found", ApiConstants.IconType.Info);
                    return;
                }
                po.PurchseType = MutualFundConstants.REDEEM_PRICE_PURCHASETYPE;
                po.PriceToFill = GeneralConvertor.ConvertRupeesToPaisa(value, scrip);
                po.QtyToFill = MutualFundUtils.GetPurchaseQtyToFill(watchitemOfScrip.NAV, watchitemOfScrip.QtyPrecision, value);
            }
            ReqSequence++;
            PlaceOrderParamsMap[ReqSequence] = po;
            ReqHandler.SendGetclientDetailsRequest(new OnResponse(OnGetClientDetailsResp), ReqSequence, po.AcctId);
            targetwin.Close();
        }

        /// <summary>
        /// Sends the redemption parked under the sequence with the DP mode of the account's first
        /// DP number: a leading digit is CDSL, anything else NSDL.
        /// </summary>
        public void SendRedeemOrderRequest(int sequence, ClientDetails details)
        {
            PlaceOrderParams poParams = null;
            if (PlaceOrderParamsMap.TryGetValue(sequence, out poParams))
            {
                if (details.DpAcctNums.Count > 0 && !String.IsNullOrWhiteSpace(details.DpAcctNums[0]))
                {
                    poParams.DpTrans = Char.IsDigit(details.DpAcctNums[0][0]) ? MutualFundConstants.TXN_MODE_CDSL : MutualFundConstants.TXN_MODE_NSDL;
                    string remarks = "Redeem MF Order for Mutual Fund :" + poParams.TradingSymbol + " Quantity :" + poParams.QtyToFill.ToString() + " DP Trans :" + poParams.DpTrans;
                    OrderHandler.PlaceMFOrder(new OnResponse(MutualFundStores._viewMForderentry.OnPlaceOrderResponse), poParams, remarks);
                }
                else
                {
                    MutualFundStores.uftactions.AddLog("Could not redeem mutual fund because DP Id not found for the Account :" + details.AcctId, "REQUEST", ApiConstants.LogMsgType.Error);
                    MutualFundStores.uftactions.ShowMessageBox(null, "Redeem", "Could not redeem mutual fund because DP Id not found for the Account :" + details.AcctId, ApiConstants.IconType.Info);
                    EntityStore.ClientDetailsMap.Remove(details.AcctId);
                }
                PlaceOrderParamsMap.Remove(sequence);
            }
        }

        /// <summary>
        /// The details are kept, then a non-zero echoed sequence sends the redemption parked under
        /// it (details with no DP number are dropped there); the DP id shown is refreshed at the end.
        /// </summary>
        public void OnGetClientDetailsResp(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            int sequence = 0;
            ClientDetails details = Response as ClientDetails;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (EchoBack != null)
                    sequence = GeneralConvertor.GetIntValue(Encoding.ASCII.GetString(EchoBack));

                if (!IsEndofResp)
                {
                    if (details != null)
                    {
                        MutualFundStores.entitystore.AddtoClientDetailsMap(details);
                        if (sequence != 0)
                        {
                            SendRedeemOrderRequest(sequence, details);
                        }
                    }
                }
                else
                {
                    // A redemption still parked here got no details (account not found): it is
                    // dropped with the error shown.
                    if (sequence != 0 && PlaceOrderParamsMap.Remove(sequence))
                        MutualFundUtils.CheckForErrCode(Payload, "REQUEST");
                    if (!String.IsNullOrEmpty(AccountId) && EntityStore.ClientDetailsMap.ContainsKey(AccountId) && EntityStore.ClientDetailsMap[AccountId].DpAcctNums.Count > 0)
                        DPAccountId = EntityStore.ClientDetailsMap[AccountId].DpAcctNums[0];
                    MutualFundStores.uftactions.AddLog("Response received for Get Client Details", "REQUEST", ApiConstants.LogMsgType.RspHandlingFinished);
                }
            });
        }
    }
}
