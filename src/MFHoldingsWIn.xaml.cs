/*
 * Docked window for mutual fund holdings, bound to one view model shared through MutualFundStores
 * and paired with a client search box that passes the chosen account to it. On invocation it
 * restores the saved grid layout. When user privilege is 5 and an account exists, it also fetches
 * holdings for the first account. It then clears any rows already listed and enables refresh. The
 * grid layout is saved as XML under the application data folder when the dock window or its host
 * window closes, with every error swallowed.
 */
namespace MutualFundPlugin
{
    using DevExpress.Xpf.Grid;
    using NorenPlugin;
    using UFTrader.CustomControls;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Media.Imaging;

    public partial class MFHoldingsWIn : UFT_DockWindow
    {
        /// <summary>
        /// Host window whose Closing event gets hooked; it stays null until the first invocation
        /// finds it, which keeps the handler from being added again on later invocations.
        /// </summary>
        private Window mainWin = null;
        private MFHoldingsViewModel ViewMFHld;

        public MFHoldingsWIn()
        {
            this.InitializeComponent();
            // The view model lives in MutualFundStores, so every instance of this window shares
            // one holdings list and its state.
            if (MutualFundStores.viewMfHoldings == null)
            {
                MutualFundStores.viewMfHoldings = new MFHoldingsViewModel();
            }
            this.ViewMFHld = MutualFundStores.viewMfHoldings;
            base.DataContext = this.ViewMFHld;
            this.ViewMFHld.SetTargetWin(this);            
            // The search box looks accounts up in the shared database and reports the selected
            // account to the view model's callback.
            this.ClientSearchBox.SetTargetDbRef(MutualFundStores.uftdb);
            this.ClientSearchBox.SetAccountSelectionCallBack(this.ViewMFHld.AccountSelectionCallBack);            
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                this.SaveLayout();
            }
            catch { }
        }

        public BitmapImage GetPluginIcon()
        {
            return base.TryFindResource("MFHolginIcon") as BitmapImage;
        }

        public override void OnInvokeDockWindow(object[] arrParams)
        {
            base.OnInvokeDockWindow(arrParams);
            this.RestoreLayOut();
            // Only a privilege level of 5 with at least one account triggers an immediate fetch,
            // for the first account id, along with IsVisiblePrev being set to false.
            if ((MutualFundStores.uftactions.GetUserPrivilege() == 5) &&
                (MutualFundStores.uftactions.GetAccountIds().Count > 0))
            {
                this.ViewMFHld.IsVisiblePrev = false;
                ReqHandler.SendGetAllMFHoldings(new OnResponse(this.ViewMFHld.OnGetAllMfHoldingsResponse), MutualFundStores.uftactions.GetAccountIds()[0]);
            }
            if (this.ViewMFHld.MFHoldingsList.Count > 0)
            {
                this.ViewMFHld.MFHoldingsList.Clear();
            }
            this.ViewMFHld.EnableRefreshButton = true;
            if (this.mainWin == null)
            {
                this.mainWin = Window.GetWindow(this);
                if (this.mainWin != null)
                {
                    this.mainWin.Closing += this.window_Closing;
                }
            }
        }

        private void window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                this.SaveLayout();
            }
            catch { }
        }

        public override void OnDockWindowClose()
        {
            base.OnDockWindowClose();
            this.SaveLayout();
        }

        /// <summary>
        /// An empty app data path skips saving; the layout folder is created when absent, and the
        /// null-conditional call skips the write if the grid does not exist.
        /// </summary>
        public void SaveLayout()
        {
            try
            {
                string uFTAppDataRootDirPath = MutualFundStores.uftactions.GetApplicationAppDataPath();
                if (string.IsNullOrEmpty(uFTAppDataRootDirPath))
                {
                    return;
                }
                string pluginAppDataPath = Path.Combine(uFTAppDataRootDirPath, MutualFundConstants.WORKSPACE_LAYOUT);
                if (!Directory.Exists(pluginAppDataPath))
                {
                    Directory.CreateDirectory(pluginAppDataPath);
                }
                string layoutFilePath = Path.Combine(pluginAppDataPath, MutualFundConstants.MF_HOLDINGS_LAYOUT);
                this.uiGridTriggerOB?.SaveLayoutToXml(layoutFilePath);
            }
            catch { }
        }

        /// <summary>
        /// Returns quietly when the path, folder or file is missing, so the grid keeps its default
        /// layout until a layout has been saved once.
        /// </summary>
        public void RestoreLayOut()
        {
            try
            {
                string uFTAppDataRootDirPath = MutualFundStores.uftactions.GetApplicationAppDataPath();
                if (string.IsNullOrEmpty(uFTAppDataRootDirPath))
                {
                    return;
                }
                string pluginAppDataPath = Path.Combine(uFTAppDataRootDirPath, MutualFundConstants.WORKSPACE_LAYOUT);
                if (!Directory.Exists(pluginAppDataPath))
                {
                    return;
                }
                string layoutFilePath = Path.Combine(pluginAppDataPath, MutualFundConstants.MF_HOLDINGS_LAYOUT);
                if (!File.Exists(layoutFilePath))
                {
                    return;
                }
                this.uiGridTriggerOB.RestoreLayoutFromXml(layoutFilePath);
            }
            catch { }
        }
    }
}
