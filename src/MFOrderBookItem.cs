/*
 * Holds one order row in twenty fields behind change-notifying properties. Each setter returns
 * early when the new value equals the stored one; otherwise it stores the value and calls
 * OnPropertyChanged with the property's exact name. Strings are compared ordinally, Qty and Price
 * as doubles, and NoOfInstallments as an int. Nothing is validated or derived here, so any rule on
 * the values, such as which letters DpTrans may hold, rests with the code that fills the row.
 */
using System;

namespace MutualFundPlugin
{
    /// <summary>
    /// An order-book row: one order of the normal or the SIP book. Price is in rupees, DpTrans
    /// holds the one-letter code (C, N or P) and UIStatus the status the grids filter on.
    /// </summary>
    public class MFOrderBookItem : BaseViewModel
    {
        /// <summary>
        /// Until first set, every string field is null and Qty, Price and NoOfInstallments are 0.
        /// Assigning those same defaults raises no notification.
        /// </summary>
        string _orderNum;
        string _account;
        string _exchange;
        string _token;
        string _tradingSymbol;
        string _transType;
        string _priceType;
        string _purchaseType;
        double _qty;
        double _price;
        string _dpTrans;
        string _folioNo;
        string _eUIN;
        string _kycstatusValue;
        string _uIStatus;
        string _frequency;
        string _startDate;
        int _noOfInstallments;
        string _mandateId;
        string _orderTime;

        public string OrderNum
        {
            get { return _orderNum; }
            set
            {
                // The ordinal check treats "a1" and "A1" as different values, so a change in case
                // alone is stored and announced.
                if (String.Equals(_orderNum, value, StringComparison.Ordinal))
                    return;
                _orderNum = value;
                OnPropertyChanged("OrderNum");
            }
        }

        public string Account
        {
            get { return _account; }
            set
            {
                if (String.Equals(_account, value, StringComparison.Ordinal))
                    return;
                _account = value;
                OnPropertyChanged("Account");
            }
        }

        public string Exchange
        {
            get { return _exchange; }
            set
            {
                // Null and empty differ here: replacing null with "" stores it and notifies, while
                // null over null returns early.
                if (String.Equals(_exchange, value, StringComparison.Ordinal))
                    return;
                _exchange = value;
                OnPropertyChanged("Exchange");
            }
        }

        public string Token
        {
            get { return _token; }
            set
            {
                if (String.Equals(_token, value, StringComparison.Ordinal))
                    return;
                _token = value;
                OnPropertyChanged("Token");
            }
        }

        public string TradingSymbol
        {
            get { return _tradingSymbol; }
            set
            {
                if (String.Equals(_tradingSymbol, value, StringComparison.Ordinal))
                    return;
                _tradingSymbol = value;
                OnPropertyChanged("TradingSymbol");
            }
        }

        public string TransType
        {
            get { return _transType; }
            set
            {
                if (String.Equals(_transType, value, StringComparison.Ordinal))
                    return;
                _transType = value;
                OnPropertyChanged("TransType");
            }
        }

        public string PriceType
        {
            get { return _priceType; }
            set
            {
                if (String.Equals(_priceType, value, StringComparison.Ordinal))
                    return;
                _priceType = value;
                OnPropertyChanged("PriceType");
            }
        }

        public string PurchaseType
        {
            get { return _purchaseType; }
            set
            {
                if (String.Equals(_purchaseType, value, StringComparison.Ordinal))
                    return;
                _purchaseType = value;
                OnPropertyChanged("PurchaseType");
            }
        }

        /// <summary>
        /// Comparison is exact double equality, so setting 0.3 over the result of 0.1 + 0.2 counts
        /// as a change, because that sum is 0.30000000000000004.
        /// </summary>
        public double Qty
        {
            get { return _qty; }
            set
            {
                if (_qty == value)
                    return;
                _qty = value;
                OnPropertyChanged("Qty");
            }
        }

        /// <summary>
        /// A NaN price notifies on every assignment, because NaN == NaN is false.
        /// </summary>
        public double Price
        {
            get { return _price; }
            set
            {
                if (_price == value)
                    return;
                _price = value;
                OnPropertyChanged("Price");
            }
        }

        /// <summary>
        /// Any string is stored as given, null included. The setter does not check it against the
        /// letters named in the class summary.
        /// </summary>
        public string DpTrans
        {
            get { return _dpTrans; }
            set
            {
                if (String.Equals(_dpTrans, value, StringComparison.Ordinal))
                    return;
                _dpTrans = value;
                OnPropertyChanged("DpTrans");
            }
        }

        public string FolioNo
        {
            get { return _folioNo; }
            set
            {
                if (String.Equals(_folioNo, value, StringComparison.Ordinal))
                    return;
                _folioNo = value;
                OnPropertyChanged("FolioNo");
            }
        }

        public string EUIN
        {
            get { return _eUIN; }
            set
            {
                if (String.Equals(_eUIN, value, StringComparison.Ordinal))
                    return;
                _eUIN = value;
                OnPropertyChanged("EUIN");
            }
        }

        /// <summary>
        /// The string passed to OnPropertyChanged is the property's own name in its declared lower
        /// case, not the field's name. Renaming the property means changing this string along with
        /// it.
        /// </summary>
        public string kycstatus
        {
            get { return _kycstatusValue; }
            set
            {
                if (String.Equals(_kycstatusValue, value, StringComparison.Ordinal))
                    return;
                _kycstatusValue = value;
                OnPropertyChanged("kycstatus");
            }
        }

        /// <summary>
        /// The grid stub's live filtering watches properties by the column's FieldName. For a
        /// filtered grid to test the row again when this value changes, the name given to
        /// OnPropertyChanged here has to stay "UIStatus".
        /// </summary>
        public string UIStatus
        {
            get { return _uIStatus; }
            set
            {
                if (String.Equals(_uIStatus, value, StringComparison.Ordinal))
                    return;
                _uIStatus = value;
                OnPropertyChanged("UIStatus");
            }
        }

        public string Frequency
        {
            get { return _frequency; }
            set
            {
                if (String.Equals(_frequency, value, StringComparison.Ordinal))
                    return;
                _frequency = value;
                OnPropertyChanged("Frequency");
            }
        }

        /// <summary>
        /// The value is kept as text and compared ordinally, so two spellings of the same day count
        /// as different values. A grid sorting on this column orders it as text.
        /// </summary>
        public string StartDate
        {
            get { return _startDate; }
            set
            {
                if (String.Equals(_startDate, value, StringComparison.Ordinal))
                    return;
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        /// <summary>
        /// An int that starts at 0 and accepts any value, negatives included; there is no range
        /// check.
        /// </summary>
        public int NoOfInstallments
        {
            get { return _noOfInstallments; }
            set
            {
                if (_noOfInstallments == value)
                    return;
                _noOfInstallments = value;
                OnPropertyChanged("NoOfInstallments");
            }
        }

        public string MandateId
        {
            get { return _mandateId; }
            set
            {
                if (String.Equals(_mandateId, value, StringComparison.Ordinal))
                    return;
                _mandateId = value;
                OnPropertyChanged("MandateId");
            }
        }

        /// <summary>
        /// This is also text, so when sorted as a string "9:05" comes after "10:30", because '9'
        /// follows '1'.
        /// </summary>
        public string OrderTime
        {
            get { return _orderTime; }
            set
            {
                if (String.Equals(_orderTime, value, StringComparison.Ordinal))
                    return;
                _orderTime = value;
                OnPropertyChanged("OrderTime");
            }
        }
    }
}
