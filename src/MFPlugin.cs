using NorenPlugin;

namespace MutualFundPlugin
{
    /// <summary>
    /// The class the terminal loads: it reports the plug-in, takes the terminal's API objects into
    /// MutualFundStores and hands out the plug-in's windows by name. The terminal creates it and
    /// calls InitPlugin on the UI thread, since the first use of MutualFundStores creates windows.
    /// </summary>
    public class MFPlugin : INorenPlugin
    {
        public string GetPluginRole()
        {
            return MutualFundConstants.PLUGIN_ROLE;
        }

        public string GetPluginVersion()
        {
            return MutualFundConstants.PLUGIN_VERSION;
        }

        public string GetPluginBuildNum()
        {
            return MutualFundConstants.PLUGIN_BUILD_NUM;
        }

        public int GetPluginSchema()
        {
            return MutualFundConstants.PLUGIN_SCHEMA;
        }

        public string[] GetPluginWindowNames()
        {
            return new string[] { MutualFundConstants.PLUGIN_NAME_SEARCH, MutualFundConstants.PLUGIN_NAME_BOOK, MutualFundConstants.PLUGIN_NAME_PURCHASE, MutualFundConstants.PLUGIN_NAME_HOLDING, MutualFundConstants.PLUGIN_NAME_MFGROUP };
        }

        /// <summary>
        /// The first assignment runs MutualFundStores' static initializer, which creates the
        /// windows before any API field is set; the holdings window's client box is therefore given
        /// the database here. Then the BSTAR check, the predefined watch groups and the order
        /// updates are started.
        /// </summary>
        public void InitPlugin(INorenApi norenApi, IOrderApi orderApi, IReqApi reqApi, IUFTActions uftActions, IUFTDb uftDb)
        {
            MutualFundStores.NorenApi = norenApi;
            MutualFundStores.OrderApi = orderApi;
            MutualFundStores.ReqApi = reqApi;
            MutualFundStores.uftactions = uftActions;
            MutualFundStores.uftdb = uftDb;
            MutualFundStores.RequestEndPoint = norenApi.GetRequestEndPoint();
            MutualFundStores.mfHoldings.ClientSearchBox.SetTargetDbRef(uftDb);

            MutualFundStores._viewMFSearchWin.CheckForBstar();
            ReqHandler.GetConfigData(MutualFundStores._viewMFSearchWin.OnGetConfigData, MutualFundConstants.NOREN_CFG_GET_MFWATCHGROUP, "MF Watch Groups");
            MutualFundStores.bOrderSubSuccess = OrderHandler.AddOrderSubscription(MutualFundStores.orderstore.OnMFOrderUpdate);
        }

        /// <summary>
        /// Returns null for a name that is not one of GetPluginWindowNames.
        /// </summary>
        public object GetPluginWindow(string strName)
        {
            switch (strName)
            {
                case MutualFundConstants.PLUGIN_NAME_SEARCH:
                    return MutualFundStores.mfsearchwin;
                case MutualFundConstants.PLUGIN_NAME_BOOK:
                    return MutualFundStores.MfOrderBookMain;
                case MutualFundConstants.PLUGIN_NAME_PURCHASE:
                    MutualFundStores.MforderEntrywin.SetClientScripSearch();
                    return MutualFundStores.MforderEntrywin;
                case MutualFundConstants.PLUGIN_NAME_HOLDING:
                    return MutualFundStores.mfHoldings;
                case MutualFundConstants.PLUGIN_NAME_MFGROUP:
                    return MutualFundStores.mfgroupwin;
            }
            return null;
        }
    }
}
