/*
 * Holds one holdings row in nine private fields behind properties. Each setter stores a new value
 * and calls OnPropertyChanged with the property's name only when the value differs from the stored
 * one. Strings are compared ordinally and numbers with ==. No property is derived from another, so
 * Units, Cost, NAV and Value are each set on their own.
 */
using System;

namespace MutualFundPlugin
{
    /// <summary>
    /// A row of the holdings grid: one scheme held by an account, with its units and its cost,
    /// NAV and value in rupees.
    /// </summary>
    public class HoldingsItem : BaseViewModel
    {
        string _account;
        string _exchange;
        string _token;
        string _tradingSymbol;
        string _companyName;
        double _units;
        double _cost;
        double _nAV;
        double _value;

        public string Account
        {
            get { return _account; }
            set
            {
                // Ordinal comparison is case-sensitive, so a change in letter case alone is stored
                // and notified. Null over null returns early, but an empty string over null counts
                // as a change.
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

        public double Units
        {
            get { return _units; }
            set
            {
                // Because the check uses ==, assigning NaN notifies every time, since NaN never
                // equals itself. Assigning -0.0 over 0.0 counts as no change and keeps the old
                // zero.
                if (_units == value)
                    return;
                _units = value;
                OnPropertyChanged("Units");
            }
        }

        public double Cost
        {
            get { return _cost; }
            set
            {
                if (_cost == value)
                    return;
                _cost = value;
                OnPropertyChanged("Cost");
            }
        }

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
        /// Setting Units or NAV does not touch this value: 10 units at an NAV of 25 leave Value at
        /// whatever was last assigned, not at 250.
        /// </summary>
        public double Value
        {
            get { return _value; }
            set
            {
                if (_value == value)
                    return;
                _value = value;
                OnPropertyChanged("Value");
            }
        }
    }
}
