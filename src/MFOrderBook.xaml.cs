/*
 * Docked window for mutual fund orders, split into a normal order book and a SIP order book held
 * by one view model shared through MutualFundStores. A Checked/Unchecked toggle narrows both grids
 * to orders whose UIStatus is New and widens them again when cleared. Invocation restores the
 * saved grid layouts. For privilege level 5 users with at least one account, it also sets
 * IsVisiblePrev to false and refreshes orders. Layouts are saved as two XML files under the
 * application data folder when the dock window closes and when the application main window closes.
 */
namespace MutualFundPlugin
{
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.ComponentModel;
    using NorenPlugin;
    using DevExpress.Xpf.Docking;
    using DevExpress.Xpf.Editors;    
    using UFTrader.CustomControls;
    using System.IO;
    using DevExpress.Xpf.Grid;
    using DevExpress.Data.Filtering.Helpers;

    public partial class MFOrderBook : UFT_DockWindow
    {
        /// <summary>
        /// Shared view model from MutualFundStores; it holds the normal and SIP book documents
        /// whose grids this window filters and lays out.
        /// </summary>
        private ViewMFOrderBookMain ViewMfBook;

        public MFOrderBook()
        {
            this.InitializeComponent();
            if (MutualFundStores.viewmforderbook == null)
            {
                MutualFundStores.viewmforderbook = new ViewMFOrderBookMain();
            }
            this.ViewMfBook = MutualFundStores.viewmforderbook;
            base.DataContext = this.ViewMfBook;
            this.ViewMfBook.SetTargetWin(this);
            // Saving on the main window's Closing event keeps the layout even when the application
            // exits without this dock window being closed first.
            if(Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Closing += this.MainWindow_Closing;
            }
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
            return base.TryFindResource("MFBookIcon") as BitmapImage;
        }

        private void OrderFilter_Checked(object sender, RoutedEventArgs e)
        {

            // Both grids are filtered together, so the toggle changes nothing unless the normal
            // and SIP books both exist.
            if(this.ViewMfBook.docNormalBook != null && this.ViewMfBook.docSipBook != null)
            {
                // The criteria are switched to Equals before the value is set, so only rows whose
                // UIStatus is exactly New remain visible.
                this.ViewMfBook.docNormalBook.uiNormalOrderBookOpen.Columns["UIStatus"].AutoFilterCriteria = DevExpress.Data.Filtering.Helpers.ClauseType.Equals;
                this.ViewMfBook.docSipBook.uiSIPOrderBookOpen.Columns["UIStatus"].AutoFilterCriteria = DevExpress.Data.Filtering.Helpers.ClauseType.Equals;
                this.ViewMfBook.docNormalBook.uiNormalOrderBookOpen.Columns["UIStatus"].AutoFilterValue = "New";
                this.ViewMfBook.docSipBook.uiSIPOrderBookOpen.Columns["UIStatus"].AutoFilterValue = "New";
            }
        }

        private void OrderFilter_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.ViewMfBook.docNormalBook != null && this.ViewMfBook.docSipBook != null)
            {
                // Unchecking empties the filter value on both grids first and then puts matching
                // back to Contains.
                this.ViewMfBook.docNormalBook.uiNormalOrderBookOpen.Columns["UIStatus"].AutoFilterValue = string.Empty;
                this.ViewMfBook.docSipBook.uiSIPOrderBookOpen.Columns["UIStatus"].AutoFilterValue = string.Empty;
                this.ViewMfBook.docNormalBook.uiNormalOrderBookOpen.Columns["UIStatus"].AutoFilterCriteria = DevExpress.Data.Filtering.Helpers.ClauseType.Contains;
                this.ViewMfBook.docSipBook.uiSIPOrderBookOpen.Columns["UIStatus"].AutoFilterCriteria = DevExpress.Data.Filtering.Helpers.ClauseType.Contains;

            }
        }

        public override void OnInvokeDockWindow(object[] arrParams)
        {
            base.OnInvokeDockWindow(arrParams);
            this.RestoreLayOut();
            // Orders are refreshed at once only for privilege level 5 with at least one account;
            // other users see the restored layout without a refresh here.
            if ((MutualFundStores.uftactions.GetUserPrivilege() == 5) &&
                (MutualFundStores.uftactions.GetAccountIds().Count > 0))
            {
                this.ViewMfBook.IsVisiblePrev = false;
                this.ViewMfBook.RefreshMFOrders();
            }
        }

        public override void OnDockWindowClose()
        {
            base.OnDockWindowClose();
            this.SaveLayout();
        }

        /// <summary>
        /// Writes each grid's layout to its own XML file; the null-conditional calls skip a book or
        /// grid that has not been created, and any exception is discarded.
        /// </summary>
        public void SaveLayout()
        {
            try
            {
                string uFTAppDataRootDirPath = MutualFundStores.uftactions.GetApplicationAppDataPath();
                if(string.IsNullOrEmpty(uFTAppDataRootDirPath))
                {
                    return;
                }
                string pluginAppDataPath = Path.Combine(uFTAppDataRootDirPath, MutualFundConstants.WORKSPACE_LAYOUT);
                if(!Directory.Exists(pluginAppDataPath))
                {
                    Directory.CreateDirectory(pluginAppDataPath);
                }

                #region NormalOrder
                string layoutFilePath = Path.Combine(pluginAppDataPath, MutualFundConstants.MF_NRML_ORDBK_LAYOUT);
                this.ViewMfBook.docNormalBook?.uiNormalOrderBookOpen?.SaveLayoutToXml(layoutFilePath);
                #endregion NormalOrder

                #region SIPOrder            
                string sipFilePath = Path.Combine(pluginAppDataPath, MutualFundConstants.MF_SIP_ORDBK_LAYOUT);
                this.ViewMfBook.docSipBook?.uiSIPOrderBookOpen?.SaveLayoutToXml(sipFilePath);
                #endregion SIPOrder
            }
            catch { }
        }

        /// <summary>
        /// Restores the normal book first, then SIP. A missing normal layout file returns before
        /// the SIP file is checked, so neither grid is restored. A null book throws, and the catch
        /// absorbs it, leaving the remaining grids unchanged.
        /// </summary>
        public void RestoreLayOut()
        {
            try
            {
                string uFTAppDataRootDirPath = MutualFundStores.uftactions.GetApplicationAppDataPath();
                if(string.IsNullOrEmpty(uFTAppDataRootDirPath))
                {
                    return;
                }
                string pluginAppDataPath = Path.Combine(uFTAppDataRootDirPath, MutualFundConstants.WORKSPACE_LAYOUT);
                if(!Directory.Exists(pluginAppDataPath))
                {
                    return;
                }
                string layoutFilePath = Path.Combine(pluginAppDataPath, MutualFundConstants.MF_NRML_ORDBK_LAYOUT);
                if(!File.Exists(layoutFilePath))
                {
                    return;
                }
                this.ViewMfBook.docNormalBook.uiNormalOrderBookOpen.RestoreLayoutFromXml(layoutFilePath);
                string sipFilePath = Path.Combine(pluginAppDataPath, MutualFundConstants.MF_SIP_ORDBK_LAYOUT);
                if(!File.Exists(sipFilePath))
                {
                    return;
                }
                this.ViewMfBook.docSipBook.uiSIPOrderBookOpen.RestoreLayoutFromXml(sipFilePath);
            }
            catch { }
        }      
    }
}
