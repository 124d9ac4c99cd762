/*
 * Holds process-wide shared state as static fields: the API interfaces, the current view models
 * and windows, the order, scrip, entity and group stores, and status flags. The interface fields
 * start as null, and the handlers in OrderHandler and ReqHandler dereference NorenApi, ReqApi and
 * uftactions directly, so these must be assigned before any handler runs.
 */
using NorenPlugin;
using System.Windows;

namespace MutualFundPlugin
{
    public static class MutualFundStores
    {
        public static IOrderApi OrderApi;
        public static INorenApi NorenApi;
        public static IReqApi ReqApi;
        public static IUFTActions uftactions;
        public static IUFTDb uftdb;
        /// <summary>
        /// Used by ReqHandler.SendSaveMFWatchRequest in place of NorenApi.GetRequestEndPoint(), so
        /// it must be set before a watch list is saved.
        /// </summary>
        public static string RequestEndPoint { get; set; }

        public static MFOrderEntryViewModel _viewMForderentry;
        public static ViewMFSipOrderEntry _viewSiporderentry;
        public static ViewMFOrderBookMain viewmforderbook;
        public static MFHoldingsViewModel viewMfHoldings;
        public static ViewMFOrderNormalBook _viewNormalOb;
        public static ViewMFOrderSipBook _viewSipOb;
        public static MFSipOrderEntryWin _winSipOE;
        public static MFSearchWinViewModel _viewMFSearchWin;
        public static MFRedeemOEViewModel _viewMFRedeementry;
        public static MFRedeemOEWin _winRedeemOE;
        public static MFGroupWinViewModel _viewmfGroup;
        public static AddMandateIdWindow _winAddMandate;
        public static AddMandateIdViewModel _viewMandateId;

        /// <summary>
        /// The static initialiser runs these constructors the first time any member of the class is
        /// touched, so that first access creates every instance below.
        /// </summary>
        public static MutualFundSearchWin mfsearchwin = new MutualFundSearchWin();
        public static MFHoldingsWIn mfHoldings = new MFHoldingsWIn();
        public static MFPurchaseOE MforderEntrywin = new MFPurchaseOE();
        public static MFOrderBook MfOrderBookMain = new MFOrderBook();
        public static OrderStore orderstore = new OrderStore();
        /// <summary>
        /// These flags start false and change only when other code assigns them.
        /// </summary>
        public static bool bOrderSubSuccess = false;
        public static bool bOrderBookInitialized { get; set; } = false;
        public static ScripStore scripstore = new ScripStore();
        public static EntityStore entitystore = new EntityStore();
        public static MarketWatchStore _groups = new MarketWatchStore();
        public static MFwatchGroupWin mfgroupwin = new MFwatchGroupWin();
        public static bool bGroupWinInitializeSuccess = false;

        public static bool IsBstarDownloaded { get; set; } = false;
    }
}
