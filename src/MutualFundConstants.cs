/*
 * Holds the fixed values the plugin shares: plugin identity strings, order-side, transaction-type
 * and transaction-mode codes, the request names that OrderHandler and ReqHandler pass to NorenApi,
 * SIP frequency words and layout file names. Everything except the two brushes is a compile-time
 * constant. A constant's value is copied into each caller when it is compiled, so changing one
 * means rebuilding every caller that uses it.
 */
using System.Windows;
using System.Windows.Media;

namespace MutualFundPlugin
{
    public static class MutualFundConstants
    {
        #region Plugin Constants
        public const int PLUGIN_SCHEMA = 102;
        public const string PLUGIN_VERSION = "1.3.8"; 
        public const string PLUGIN_BUILD_NUM = "20240419";   
        public const string PLUGIN_NAME_SEARCH = "Watch";
        public const string PLUGIN_NAME_BOOK = "OrderBook";
        /// <summary>
        /// Holds the same text as PLUGIN_NAME_PURCHASE, so code that compares name strings cannot
        /// tell the two apart.
        /// </summary>
        public const string PLUGIN_NAME_OE = "Purchase";
        public const string PLUGIN_NAME_HOLDING = "Holdings";
        public const string PLUGIN_NAME_MFGROUP = "Groups";
        public const string PLUGIN_NAME_PURCHASE = "Purchase";
        public const string PLUGIN_ROLE = "AR_PLUG_MUTUALFUND";
        #endregion

        #region  UI Constants

        public const string BUY_SELL_PURCHASE = "PURCHASE";
        public const string BUY_SELL_REDEMPTION = "REDEEM";
        public const string CONST_YES = "Y";
        public const string CONST_NO = "N";
        public const string TXN_TYPE_FRESH = "FRESH";
        public const string TXN_TYPE_ADDITIONAL = "ADDITIONAL";
        /// <summary>
        /// Each transaction mode has a full-word form here and a one-letter form below (CDSL/C,
        /// NSDL/N, PHYSICAL/P); nothing links the pairs, so code moving between forms must map them
        /// itself.
        /// </summary>
        public const string TXN_MODE_CDSL = "CDSL";
        public const string TXN_MODE_NSDL = "NSDL";
        public const string TXN_MODE_PHYSICAL = "PHYSICAL";
        public const string TXN_MODE_CDSL_C = "C";
        /// <summary>
        /// Has the same value as CONST_NO, so a raw "N" string matches both.
        /// </summary>
        public const string TXN_MODE_NSDL_N = "N";
        public const string TXN_MODE_PHYSICAL_P = "P";
        public const string PURCHASE_TYPE = "A";
        public const string REDEMPTION_TYPE = "R";
        public const string REDEEM_QTY_PURCHASETYPE = "QTY";
        public const string REDEEM_PRICE_PURCHASETYPE = "PRICE";
        public const string REDEEM_ALL_PURCHASETYPE = "ALL";
        /// <summary>
        /// Brush values cannot be const, so the two colours are static fields built when the class
        /// is initialised; "#FF48B9FF" is read as alpha plus RGB and "#F0777F" as RGB at full
        /// opacity, and the "as" cast leaves the field null if the converter returns anything other
        /// than a SolidColorBrush.
        /// </summary>
        public static Brush CLR_BUY = new BrushConverter().ConvertFrom("#FF48B9FF") as SolidColorBrush;
        public static Brush CLR_SELL = new BrushConverter().ConvertFrom("#F0777F") as SolidColorBrush;
        #endregion

        #region Api constants

        /// <summary>
        /// The handlers pass the same constant to both NorenApi_RegisterRequest and
        /// NorenApi_SendRequest, pairing each callback with the request it sends.
        /// </summary>
        public const string PLACE_MF_ORDER = "swaPlcOrd";
        public const string MODIFY_MF_ORDER = "swaModOrd";
        public const string CANCEL_MF_ORDER = "swaCanOrd";
        public const string GET_MF_ORDERS = "crGtAOrds";
        public const string GET_MF_ORDERS_ACCT = "crGtAOrdsAcct";
        public const string GET_MF_XSIP_ORDERS = "crGtAOrdsXSPAcct";
        /// <summary>
        /// Shares its value with GET_MF_ORDERS, so a callback registered under either constant is
        /// registered under one name.
        /// </summary>
        public const string GET_MF_ORDER_USER = "crGtAOrds";
        public const string GET_MF_XSIP_ORDER_USER = "crGtAOrdsXSP";
        public const string GET_MF_HOLDINGS = "crGtMHolInf";
        public const string NOREN_MF_ORD_SUB = "ANC_UPD";
        public const string NOREN_GETSCRIP_INFO = "smGtInf";
        /// <summary>
        /// The members marked internal are visible only inside this assembly, unlike the public
        /// ones around them.
        /// </summary>
        internal const string NOREN_GET_CONFIG_DATA = "cfgGetGroup";
        internal const string NOREN_CFG_GET_MFWATCHGROUP = "MFMktWatch";
        internal const string NOREN_MANDATE_REG_REQUEST = "crMndteRg:BSTAR"; // Mandate registration request end point
        internal const string PAYMENT_PENDING = "Payment Pending";
        internal const string NOREN_SEND_SAVEMW_REQUEST = "udsStore";
        internal const string NOREN_GET_SAVED_MARKETWATCH = "udsGetData";
        #endregion


        #region Price type
        public const string PRICETYPE_XSIP =  "XSIP";
        #endregion

        public const string STR_ATO = "ATO";
        public const string EXCH_BSTAR = "BSTAR";

        #region SIP
        public const string STR_DAILY = "DAILY";
        public const string STR_MONTHLY = "MONTHLY";
        public const string STR_QUARTERLY = "QUARTERLY";
        #endregion

        #region Layouts
        /// <summary>
        /// Unlike the four names below, this one carries no ".xml" extension.
        /// </summary>
        public const string WORKSPACE_LAYOUT = "MutualFundLayout";
        public const string MF_HOLDINGS_LAYOUT = "MFHoldingsLayout.xml";
        public const string MF_WATCH_LAYOUT = "MFWatchLayout.xml";
        public const string MF_NRML_ORDBK_LAYOUT = "MFNormalOrdBook.xml";
        public const string MF_SIP_ORDBK_LAYOUT = "MFSipOrdBook.xml";
        #endregion

    }
}
