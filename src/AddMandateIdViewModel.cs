using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;

using OmsProtos;
using NorenPlugin;
using ProtoBuf;

namespace MutualFundPlugin
{
    /// <summary>
    /// Backs the mandate window: registers a SIP mandate for an account and hands the new mandate
    /// id to the SIP order window's list. Every bindable property raises change notification only
    /// when its value actually changes.
    /// </summary>
    public class AddMandateIdViewModel : BaseViewModel
    {
        /// <summary>
        /// Bank account types: savings and current.
        /// </summary>
        const string ACCT_TYPE_SAVINGS = "SB";
        const string ACCT_TYPE_CURRENT = "CB";
        /// <summary>
        /// Mandate types: an e-mandate signed online through NACH, or a physical (paper) NACH
        /// mandate, the kind an XSIP order uses.
        /// </summary>
        const string MANDATE_TYPE_EMANDATE = "E";
        const string MANDATE_TYPE_PHYSICAL = "X";

        public AddMandateIdWindow targetwin;

        RelayCommand _cmdRegister;
        ObservableCollection<string> _accountList;
        string _selectedAccount;
        string _amount;
        bool _isSavingsAcct;
        bool _isCurrentAcct;
        bool _isEMandate;
        bool _isPhysicalMandate;
        DateTime? _startDate;
        DateTime? _endDate;

        /// <summary>
        /// The window, and with it this view model, is created on first open from the SIP window,
        /// after the plug-in has started, so the host's account list can be read here.
        /// </summary>
        public AddMandateIdViewModel()
        {
            cmdRegister = new RelayCommand(() => { RegisterMandate(); });
            AccountList = MutualFundStores.uftactions.GetAccountIds();
        }

        public RelayCommand cmdRegister
        {
            get { return _cmdRegister; }
            set
            {
                if (Object.Equals(_cmdRegister, value))
                    return;
                _cmdRegister = value;
                OnPropertyChanged("cmdRegister");
            }
        }

        public ObservableCollection<string> AccountList
        {
            get { return _accountList; }
            set
            {
                if (Object.Equals(_accountList, value))
                    return;
                _accountList = value;
                OnPropertyChanged("AccountList");
            }
        }

        public string SelectedAccount
        {
            get { return _selectedAccount; }
            set
            {
                if (String.Equals(_selectedAccount, value, StringComparison.Ordinal))
                    return;
                _selectedAccount = value;
                OnPropertyChanged("SelectedAccount");
            }
        }

        /// <summary>
        /// The amount in rupees as typed, so that an empty box reaches the validation as empty.
        /// </summary>
        public string Amount
        {
            get { return _amount; }
            set
            {
                if (String.Equals(_amount, value, StringComparison.Ordinal))
                    return;
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }

        public bool IsSavingsAcct
        {
            get { return _isSavingsAcct; }
            set
            {
                if (_isSavingsAcct == value)
                    return;
                _isSavingsAcct = value;
                OnPropertyChanged("IsSavingsAcct");
            }
        }

        public bool IsCurrentAcct
        {
            get { return _isCurrentAcct; }
            set
            {
                if (_isCurrentAcct == value)
                    return;
                _isCurrentAcct = value;
                OnPropertyChanged("IsCurrentAcct");
            }
        }

        public bool IsEMandate
        {
            get { return _isEMandate; }
            set
            {
                if (_isEMandate == value)
                    return;
                _isEMandate = value;
                OnPropertyChanged("IsEMandate");
            }
        }

        public bool IsPhysicalMandate
        {
            get { return _isPhysicalMandate; }
            set
            {
                if (_isPhysicalMandate == value)
                    return;
                _isPhysicalMandate = value;
                OnPropertyChanged("IsPhysicalMandate");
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

        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                if (Object.Equals(_endDate, value))
                    return;
                _endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        public void SetTargetWin(AddMandateIdWindow win)
        {
            targetwin = win;
        }

        /// <summary>
        /// Sends the registration once the fields pass ValiDateUI. The amount goes out in paisa and
        /// the dates as dd-MM-yyyy; the new mandate id comes back through OnMandateRegResponse.
        /// </summary>
        public void RegisterMandate()
        {
            if (!ValiDateUI())
                return;

            double amount = double.Parse(Amount, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
            MandateParams mndparams = new MandateParams();
            mndparams.AcctId = SelectedAccount;
            mndparams.SrcUserId = MutualFundStores.NorenApi.GetUserId();
            mndparams.Amount = (long)Math.Round(amount * 100, MidpointRounding.AwayFromZero);
            mndparams.AccountType = IsSavingsAcct ? ACCT_TYPE_SAVINGS : ACCT_TYPE_CURRENT;
            mndparams.MandateType = IsEMandate ? MANDATE_TYPE_EMANDATE : MANDATE_TYPE_PHYSICAL;
            mndparams.StartDate = StartDate.Value.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
            mndparams.EndDate = EndDate.Value.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
            MutualFundStores.uftactions.AddLog("Register Mandate for Account :" + mndparams.AcctId + " Amount :" + Amount, "REQUEST", ApiConstants.LogMsgType.Info);
            ReqHandler.SendMandateRegRequest(new OnResponse(OnMandateRegResponse), mndparams);
        }

        /// <summary>
        /// The checks run in this order: account, amount, account type, mandate type, start date,
        /// then an end date after the start. The first one that fails stops the rest, so only one
        /// prompt is shown.
        /// </summary>
        public bool ValiDateUI()
        {
            if (String.IsNullOrEmpty(SelectedAccount))
            {
                targetwin.comboaccounts.Focus();
                MutualFundStores.uftactions.ShowMessageBox(null, "Invalid Input", "Please Select Account", ApiConstants.IconType.Info);
                return false;
            }

            if (!MutualFundStores.uftactions.ORD_ValidatePrice(Amount, null, targetwin.Amttxt, targetwin, "Amount"))
            {
                return false;
            }

            if (!IsSavingsAcct && !IsCurrentAcct)
            {
                targetwin.sbradio.Focus();
                MutualFundStores.uftactions.ShowMessageBox(null, "Invalid Input", "Please Select Account Type", ApiConstants.IconType.Info);
                return false;
            }

            if (!IsEMandate && !IsPhysicalMandate)
            {
                targetwin.neradio.Focus();
                MutualFundStores.uftactions.ShowMessageBox(null, "Invalid Input", "Please Select Mandate Type", ApiConstants.IconType.Info);
                return false;
            }

            if (StartDate == null)
            {
                targetwin.CtrlStartDate.Focus();
                MutualFundStores.uftactions.ShowMessageBox(null, "Invalid Input", "Please Select Start Date", ApiConstants.IconType.Info);
                return false;
            }

            if (EndDate == null || EndDate.Value.Date <= StartDate.Value.Date)
            {
                targetwin.CtrlendDate.Focus();
                MutualFundStores.uftactions.ShowMessageBox(null, "Invalid Input", "Please Select End Date after Start Date", ApiConstants.IconType.Info);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The reply is handled on the UI thread. A reply message carries the new mandate id in
        /// Keys[0]: it is added to the SIP order window's mandate list and shown. The final call is
        /// checked for an error code in its payload.
        /// </summary>
        public void OnMandateRegResponse(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            KeyFields keys = Response as KeyFields;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!IsEndofResp)
                {
                    if (keys != null && keys.Keys.Count > 0)
                    {
                        string mandateId = keys.Keys[0];
                        MutualFundStores.uftactions.AddLog("Mandate Registered, Mandate Id : " + mandateId, "REQUEST", ApiConstants.LogMsgType.Info);
                        MutualFundStores._viewSiporderentry.MandateIdList.Add(mandateId);
                        MutualFundStores.uftactions.ShowMessageBox(null, "Mandate Registration", "Mandate Id : " + mandateId, ApiConstants.IconType.Info);
                    }
                }
                else
                {
                    MutualFundUtils.CheckForErrCode(Payload, "REQUEST");
                }
            }
            );
        }
    }
}
