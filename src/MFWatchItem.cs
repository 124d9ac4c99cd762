/*
 * Holds one watch-list row in eight fields behind properties whose setters store a value and call
 * OnPropertyChanged only on a real change. Strings are compared ordinally, numbers with ==, and
 * the ScripData reference through Object.Equals. No value is derived from another or checked, and
 * scripinfo sits beside the text fields with no link between them: setting it does not change
 * Exchange, Token or TradingSymbol.
 */
using System;
using NorenPlugin;

namespace MutualFundPlugin
{
    /// <summary>
    /// A row of a watch list: a scheme with its NAV and minimum amount in rupees and the number of
    /// decimals of its units.
    /// </summary>
    public class MFWatchItem : BaseViewModel
    {
        string _exchange;
        string _token;
        string _tradingSymbol;
        string _companyName;
        double _minLotSize;
        double _nAV;
        double _qtyPrecision;
        ScripData _scripInfo;

        public string Exchange
        {
            get { return _exchange; }
            set
            {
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

        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                if (String.Equals(_companyName, value, StringComparison.Ordinal))
                    return;
                _companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }

        public double MinLotSize
        {
            get { return _minLotSize; }
            set
            {
                if (_minLotSize == value)
                    return;
                _minLotSize = value;
                OnPropertyChanged("MinLotSize");
            }
        }

        /// <summary>
        /// With exact == comparison, assigning NaN always notifies.
        /// </summary>
        public double NAV
        {
            get { return _nAV; }
            set
            {
                if (_nAV == value)
                    return;
                _nAV = value;
                OnPropertyChanged("NAV");
            }
        }

        /// <summary>
        /// The property is declared double even though the summary calls it a count of decimals. A
        /// value such as 2.5 is stored as is, with no rounding.
        /// </summary>
        public double QtyPrecision
        {
            get { return _qtyPrecision; }
            set
            {
                if (_qtyPrecision == value)
                    return;
                _qtyPrecision = value;
                OnPropertyChanged("QtyPrecision");
            }
        }

        /// <summary>
        /// Object.Equals returns true for two nulls or for the same instance, and otherwise uses
        /// ScripData's own Equals. A different instance that compares equal is therefore not
        /// stored, and the old one stays. The notification uses the lower-case property name.
        /// </summary>
        public ScripData scripinfo
        {
            get { return _scripInfo; }
            set
            {
                if (Object.Equals(_scripInfo, value))
                    return;
                _scripInfo = value;
                OnPropertyChanged("scripinfo");
            }
        }
    }
}
