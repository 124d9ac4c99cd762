using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    /// Backs the SIP window: an XSIP purchase with its frequency, start date, instalments and
    /// mandate. As for a purchase, the order waits under a request sequence for the account's
    /// client details, which give its DP mode.
    /// </summary>
    public class ViewMFSipOrderEntry : BaseViewModel
    {
        string _txntype;
        double _amount;
        DateTime? _startDate;
        string _frequency;
        string _noOfInstallments;
        string _brokerage;
        string _mandateId;
        bool _kycStatus = true;
        string _remarks;
        string _accountId;
        List<string> _txnTypeList;
        List<string> _frequencyList;
        ObservableCollection<string> _mandateIdList;

        RelayCommand _cmdPlaceOrder;
        RelayCommand _cmdMinimizeOE;
        RelayCommand _cmdCloseOE;
        RelayCommand _cmdAddMandate;

        /// <summary>
        /// Orders waiting for their client-details reply, by request sequence. The sequence only
        /// grows, so 0 stays a plain details lookup.
        /// </summary>
        Dictionary<int, PlaceOrderParams> _poParams = new Dictionary<int, PlaceOrderParams>();
        int _reqSequence = 0;

        public MFSipOrderEntryWin targetwin;

        public ViewMFSipOrderEntry()
        {
            TxnTypeList = new List<string>();
            TxnTypeList.Add(MutualFundConstants.TXN_TYPE_FRESH);
            TxnTypeList.Add(MutualFundConstants.TXN_TYPE_ADDITIONAL);
            FrequencyList = new List<string>();
            FrequencyList.Add(MutualFundConstants.STR_DAILY);
            FrequencyList.Add(MutualFundConstants.STR_MONTHLY);
            FrequencyList.Add(MutualFundConstants.STR_QUARTERLY);
            MandateIdList = new ObservableCollection<string>();
            SelectedTxnType = TxnTypeList[0];
            SelectedFrequency = MutualFundConstants.STR_MONTHLY;
            StartDate = DateTime.Today;
            cmdPlaceOrder = new RelayCommand(() => { PlaceOrder(); });
            cmdAddMandate = new RelayCommand(() =>
            {
                if (MutualFundStores._winAddMandate == null)
                    MutualFundStores._winAddMandate = new AddMandateIdWindow();
                MutualFundStores.uftactions.InvokeWindow(MutualFundStores._winAddMandate, false);
            });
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

        public RelayCommand cmdAddMandate
        {
            get { return _cmdAddMandate; }
            set
            {
                if (Object.Equals(_cmdAddMandate, value))
                    return;
                _cmdAddMandate = value;
                OnPropertyChanged("cmdAddMandate");
            }
        }

        public List<string> TxnTypeList
        {
            get { return _txnTypeList; }
            set
            {
                if (Object.Equals(_txnTypeList, value))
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

        public DateTime? StartDate
        {
            get { return _startDate; }
            set
            {
                if (Object.Equals(_startDate, value))
                    return;
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        public List<string> FrequencyList
        {
            get { return _frequencyList; }
            set
            {
                if (Object.Equals(_frequencyList, value))
                    return;
                _frequencyList = value;
                OnPropertyChanged("FrequencyList");
            }
        }

        public string SelectedFrequency
        {
            get { return _frequency; }
            set
            {
                if (String.Equals(_frequency, value, StringComparison.Ordinal))
                    return;
                _frequency = value;
                OnPropertyChanged("SelectedFrequency");
            }
        }

        /// <summary>
        /// The text of the instalments box; an empty box or no number counts as none.
        /// </summary>
        public string NoOfInstallments
        {
            get { return _noOfInstallments; }
            set
            {
                if (String.Equals(_noOfInstallments, value, StringComparison.Ordinal))
                    return;
                _noOfInstallments = value;
                OnPropertyChanged("NoOfInstallments");
            }
        }

        /// <summary>
        /// The text of the brokerage box, in rupees; an empty box is no brokerage.
        /// </summary>
        public string Brokerage
        {
            get { return _brokerage; }
            set
            {
                if (String.Equals(_brokerage, value, StringComparison.Ordinal))
                    return;
                _brokerage = value;
                OnPropertyChanged("Brokerage");
            }
        }

        /// <summary>
        /// The mandate ids registered through the mandate window.
        /// </summary>
        public ObservableCollection<string> MandateIdList
        {
            get { return _mandateIdList; }
            set
            {
                if (Object.Equals(_mandateIdList, value))
                    return;
                _mandateIdList = value;
                OnPropertyChanged("MandateIdList");
            }
        }

        public string SelectedMandateId
        {
            get { return _mandateId; }
            set
            {
                if (String.Equals(_mandateId, value, StringComparison.Ordinal))
                    return;
                _mandateId = value;
                OnPropertyChanged("SelectedMandateId");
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

        /// <summary>
        /// Must be called before any loader, order action or reset, since those use targetwin.
        /// </summary>
        public void SetTargetWin(MFSipOrderEntryWin win)
        {
            targetwin = win;
            cmdMinimizeOE = new RelayCommand(() => { targetwin.WindowState = WindowState.Minimized; });
            cmdCloseOE = new RelayCommand(() => { targetwin.Close(); });
        }

        /// <summary>
        /// Remembers the selected account and fetches its client details when none are held.
        /// </summary>
        internal void AccountSelectionCallBack()
        {
            AccountId = targetwin.ClientSearchBox.GetSelectedClientId();
            targetwin.ClientSearchBox.SetAccountHint(AccountId, MutualFundConstants.EXCH_BSTAR);
            if (!String.IsNullOrEmpty(AccountId) && !EntityStore.ClientDetailsMap.ContainsKey(AccountId))
            {
                ReqHandler.SendGetclientDetailsRequest(new OnResponse(OnGetClientDetailsResp), 0, AccountId);
            }
        }

        /// <summary>
        /// The scheme's minimum amount, held in paisa, becomes the default amount in rupees.
        /// </summary>
        public void OnScripSelection()
        {
            if (targetwin != null)
            {
                ScripData scrip = targetwin.ScripSearchBox.GetSelectedScrip();
                if (scrip != null)
                {
                    targetwin.Amttxt.SetTickSize(scrip);
                    targetwin.brokerage.SetTickSize(scrip);
                    Amount = GeneralConvertor.ConvertPaisaToRupees(scrip.MinLotSize, scrip.PreciPoints, scrip.Multiplier, scrip.PriceMultiplier);
                }
            }
        }

        /// <summary>
        /// Only for users whose privilege level is 5: their first account is preselected and its
        /// client details are fetched.
        /// </summary>
        public void LoadClientDetailsForInvestor()
        {
            if (MutualFundStores.uftactions.GetUserPrivilege() == 5)
            {
                ObservableCollection<string> accids = MutualFundStores.uftactions.GetAccountIds();
                if (accids != null && accids.Count > 0)
                {
                    targetwin.ClientSearchBox.SetAccountId(accids[0], true, String.Empty);
                    AccountId = accids[0];
                    ReqHandler.SendGetclientDetailsRequest(new OnResponse(OnGetClientDetailsResp), 0, AccountId);
                }
            }
        }

        /// <summary>
        /// Puts the fields back to a new SIP order; the scheme and the account stay as they are.
        /// </summary>
        public void ResetUi()
        {
            SelectedTxnType = TxnTypeList[0];
            Amount = 0;
            StartDate = DateTime.Today;
            SelectedFrequency = MutualFundConstants.STR_MONTHLY;
            NoOfInstallments = String.Empty;
            Brokerage = String.Empty;
            SelectedMandateId = null;
            KycStatus = true;
            Remarks = String.Empty;
        }

        /// <summary>
        /// Selects the watch row's scheme with its minimum amount. A null item falls back to the
        /// scheme already selected in the search box.
        /// </summary>
        public void LoadFromWatchItem(MFWatchItem item)
        {
            if (item == null)
            {
                OnScripSelection();
            }
            else if (targetwin != null)
            {
                targetwin.ScripSearchBox.SetExchTrdSym(item.Exchange, item.Token, true);
                ScripData scrip = targetwin.ScripSearchBox.GetSelectedScrip();
                targetwin.Amttxt.SetTickSize(scrip);
                targetwin.brokerage.SetTickSize(scrip);
                Amount = item.MinLotSize;
            }
        }

        /// <summary>
        /// The checks run in the window's order and the first one that fails stops the rest, so
        /// only one prompt is shown.
        /// </summary>
        public bool ValiDateUI()
        {
            if (!targetwin.ScripSearchBox.IsScripSelected(null, "Please Select Trading Symbol"))
            {
                return false;
            }

            if (String.IsNullOrEmpty(SelectedTxnType))
            {
                return ShowInvalidInput(targetwin.ComboTxnType, "Please Select Txn Type");
            }

            if (!targetwin.ClientSearchBox.IsAccountIdSelected(targetwin))
            {
                return false;
            }

            ScripData scrip = targetwin.ScripSearchBox.GetSelectedScrip();
            if (!MutualFundStores.uftactions.ORD_ValidatePrice(targetwin.Amttxt.Text, scrip, targetwin.Amttxt, targetwin, "Amount"))
            {
                return false;
            }

            if (StartDate == null)
            {
                return ShowInvalidInput(targetwin.CtrlStartDate, "Please Select Start Date");
            }

            if (String.IsNullOrEmpty(SelectedFrequency))
            {
                return ShowInvalidInput(targetwin.FreqencyCombo, "Please Select Frequency");
            }

            if (GeneralConvertor.GetIntValue(NoOfInstallments) <= 0)
            {
                return ShowInvalidInput(targetwin.EndPeriodTxt, "Please Enter No. of Installments");
            }

            if (String.IsNullOrEmpty(SelectedMandateId))
            {
                return ShowInvalidInput(targetwin.XmandateId, "Please Select Mandate Id");
            }

            return true;
        }

        bool ShowInvalidInput(UIElement field, string msg)
        {
            field.Focus();
            MutualFundStores.uftactions.ShowMessageBox(null, "Invalid Input", msg, ApiConstants.IconType.Info);
            return false;
        }

        /// <summary>
        /// Parks the XSIP order under a new sequence and asks for the account's client details
        /// with it; the order goes out from SendSipOrderRequest when they come back. The window
        /// resets and closes at once.
        /// </summary>
        public void PlaceOrder()
        {
            if (!ValiDateUI())
                return;

            ScripData scrip = targetwin.ScripSearchBox.GetSelectedScrip();
            double brokerageRupees;
            double.TryParse(Brokerage, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out brokerageRupees);

            PlaceOrderParams po = new PlaceOrderParams();
            po.TradingSymbol = scrip.TradingSymbol; po.ExchSeg = scrip.Exchange;
            po.TransType = "B";
            po.PriceType = MutualFundConstants.PRICETYPE_XSIP; po.Product = "C";
            po.OrdDuration = "DAY";
            po.AcctId = targetwin.ClientSearchBox.GetSelectedClientId();
            po.UserId = MutualFundStores.uftactions.GetLoggedInUser();
            po.OrdSrc = "TT";
            po.CustFirm = "C";
            po.PriceToFill = GeneralConvertor.ConvertRupeesToPaisa(Amount, scrip);
            po.OrdRemarks = Remarks;
            po.AccessType = "TT";
            po.PurchseType = SelectedTxnType;
            po.KycStatus = KycStatus;
            po.Frequency = SelectedFrequency;
            po.StartDate = StartDate.Value.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
            po.NoOfInstallments = GeneralConvertor.GetIntValue(NoOfInstallments);
            po.MandateId = SelectedMandateId;
            po.Brokerage = GeneralConvertor.ConvertRupeesToPaisa(brokerageRupees, scrip);

            _reqSequence++;
            _poParams.Add(_reqSequence, po);
            ReqHandler.SendGetclientDetailsRequest(new OnResponse(OnGetClientDetailsResp), _reqSequence, po.AcctId);

            ResetUi();
            targetwin.Close();
        }

        /// <summary>
        /// Sends the order parked under the sequence with the DP mode of the account's first DP
        /// number: a leading digit is CDSL, anything else NSDL. Without a DP number nothing is
        /// sent and the user is told.
        /// </summary>
        public void SendSipOrderRequest(int sequence, ClientDetails details)
        {
            PlaceOrderParams po;
            if (!_poParams.TryGetValue(sequence, out po))
                return;
            _poParams.Remove(sequence);

            if (details.DpAcctNums.Count > 0 && !String.IsNullOrWhiteSpace(details.DpAcctNums[0]))
            {
                po.DpTrans = Char.IsDigit(details.DpAcctNums[0][0]) ? MutualFundConstants.TXN_MODE_CDSL : MutualFundConstants.TXN_MODE_NSDL;
                string remarks = "Place MF XSIP Order for Mutual Fund :" + po.TradingSymbol + " Installments :" + po.NoOfInstallments.ToString() + " " + po.Frequency + " DP Trans :" + po.DpTrans;
                OrderHandler.PlaceMFOrder(new OnResponse(MutualFundStores._viewMForderentry.OnPlaceOrderResponse), po, remarks);
            }
            else
            {
                string msg = "Could not place SIP order because DP Id not found for the Account :" + details.AcctId;
                MutualFundStores.uftactions.AddLog(msg, "REQUEST", ApiConstants.LogMsgType.Error);
                MutualFundStores.uftactions.ShowMessageBox(null, "SIP Order", msg, ApiConstants.IconType.Info);
                EntityStore.ClientDetailsMap.Remove(details.AcctId);
            }
        }

        /// <summary>
        /// Keeps the client details and sends the order parked under the echoed sequence. An
        /// order whose details never came (the account was not found) is dropped at the end with
        /// the reply's error.
        /// </summary>
        public void OnGetClientDetailsResp(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            ClientDetails details = Response as ClientDetails;
            Application.Current.Dispatcher.Invoke(() =>
            {
                int sequence = 0;
                if (EchoBack != null)
                    sequence = GeneralConvertor.GetIntValue(Encoding.ASCII.GetString(EchoBack));

                if (!IsEndofResp)
                {
                    if (details != null)
                    {
                        MutualFundStores.entitystore.AddtoClientDetailsMap(details);
                        SendSipOrderRequest(sequence, details);
                    }
                }
                else
                {
                    if (_poParams.Remove(sequence))
                    {
                        MutualFundUtils.CheckForErrCode(Payload, "REQUEST");
                    }
                    MutualFundStores.uftactions.AddLog("Response received for Get Client Details", "REQUEST", ApiConstants.LogMsgType.RspHandlingFinished);
                }
            }
            );
        }
    }
}
