/*
 * Dockable mutual fund watch window whose grid is backed by an MFSearchWinViewModel. The
 * parameterless constructor binds the shared default model created for the "MFWatch" group. The
 * string constructor only records a predefined group name and binds no model until LoadMarketWatch
 * finds one in MutualFundStores._groups. On each invoke it wires the scheme search box once and
 * restores the saved grid layout; for the default group, once the BSTAR data is downloaded, it
 * also requests the saved watch and hooks the host window's Closing event. Closing the dock window
 * saves the watch and then the layout.
 */
using DevExpress.Xpf.Grid;
using NorenPlugin;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MutualFundPlugin
{
    public partial class MutualFundSearchWin : NorenPlugin.UFT_DockWindow
    {
        /// <summary>
        /// OnInvokeDockWindow fetches the saved watch only while this equals "MFWatch";
        /// CreateNewGroup replaces it.
        /// </summary>
        public string strGroupName = "MFWatch";
        /// <summary>
        /// Set true only by the string constructor and passed on to MarketWatchStore when a group
        /// is created.
        /// </summary>
        public bool isPredDefWatch = false;
        private MFSearchWinViewModel ViewWatch;
        /// <summary>
        /// Cached host window, so the Closing handler is attached at most once.
        /// </summary>
        private Window mainwin = null;
        private bool isscriploaded = false;

        public MutualFundSearchWin()
        {
            InitializeComponent();

            // Shared default model, created by the first window and reused afterwards.
            if (MutualFundStores._viewMFSearchWin == null)
                MutualFundStores._viewMFSearchWin = new MFSearchWinViewModel("MFWatch");

            ViewWatch = MutualFundStores._viewMFSearchWin;
            DataContext = ViewWatch;
            ViewWatch.SetTargetWin(this);
        }



        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Layout errors are ignored so the window can still close.
            try { SaveLayout(); } catch { }
        }

        /// <summary>
        /// This constructor neither binds a view model nor changes strGroupName; those come from
        /// CreateNewGroup or LoadMarketWatch.
        /// </summary>
        public MutualFundSearchWin(string defaultgroupwatch)
        {
            InitializeComponent();
            isPredDefWatch = true;
            // Contains check keeps each predefined group name in the list only once.
            if (!MarketWatchStore.loadedPreDefGrps.Contains(defaultgroupwatch))
            {
                MarketWatchStore.loadedPreDefGrps.Add(defaultgroupwatch);
            }
        }

        public void CreateNewGroup(string text)
        {
            // A null or empty name is ignored, leaving the current group and model in place.
            if (string.IsNullOrEmpty(text))
                return;

            strGroupName = text;
            // The group name and predefined flag go to MarketWatchStore before the lookup below
            // asks for the group's model.
            new MarketWatchStore(strGroupName, isPredDefWatch);
            LoadMarketWatch(strGroupName);
        }

        public void LoadMarketWatch(string group)
        {
            // If the group has no model, the return skips rebinding, so ViewWatch and DataContext
            // stay as they were.
            MFSearchWinViewModel model = MutualFundStores._groups.getModel(group);
            if (model == null)
                return;

            ViewWatch = model;
            this.DataContext = ViewWatch;
            ViewWatch.SetTargetWin(this);
        }

        public System.Windows.Media.Imaging.BitmapImage GetPluginIcon()
        {

            return (System.Windows.Media.Imaging.BitmapImage)this.TryFindResource("MFMainIcon");
        }

        private void WatchGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the Delete key acts, removing the selected scheme; other keys pass through to
            // the grid.
            if (e.Key == Key.Delete)
            {
                ViewWatch.DeleteSelectedScrip();
            }
        }

        public override void OnInvokeDockWindow(object[] arrParams)
        {
            base.OnInvokeDockWindow(arrParams);
            // Search wiring runs before the layout restore on every invoke, though only the first
            // call does any work.
            SetScripSearch();
            RestoreLayOut();
            if (strGroupName == "MFWatch" && MutualFundStores.IsBstarDownloaded)
            {
                // The method group captures the ViewWatch instance bound at this moment, unlike
                // the lambda used for scheme selection.
                ReqHandler.GetSavedMarketWatch(ViewWatch.OnGetSavedMarketWatchResponse);

                // If GetWindow returns null, mainwin stays null and the next invoke tries again.
                if (mainwin == null)
                {
                    mainwin = Window.GetWindow(this);
                    if (mainwin != null)
                        mainwin.Closing += window_Closing;
                }
            }
        }

        /// <summary>
        /// Sets up the search box once, on the first open, since the window is created before the
        /// database is handed in. The callback reads ViewWatch when it runs, so a group window
        /// adds to the model that LoadMarketWatch bound.
        /// </summary>
        private void SetScripSearch()
        {
            if (!isscriploaded)
            {
                ScripSearchBox.SetTargetDbRef(MutualFundStores.uftdb);
                ScripSearchBox.SetExchToLookUp(MutualFundConstants.EXCH_BSTAR);
                ScripSearchBox.HideSearchButton(false);
                ScripSearchBox.SetScripSelectionCallBack(() => ViewWatch.OnScripSelection());
                ScripSearchBox.ShowHideColumns(false, false, false, false, true, false, false, false, false, true, false);
                ScripSearchBox.SetColumnWidth("CompanyName", 400);
                ScripSearchBox.SetDefaultToolTip("Scheme Code Search, Scheme Name Search");
                ScripSearchBox.ChangeColumnHeader("TradingSymbol", "SchemeCode");
                ScripSearchBox.ChangeColumnHeader("CompanyName", "SchemeName");

                isscriploaded = true;
            }
        }

        public override void OnDockWindowClose()
        {
            base.OnDockWindowClose();

            // The watch is saved before the layout; unlike the closing handlers, neither call is
            // wrapped in a try here.
            ViewWatch.SaveMFMarketWatch();

            SaveLayout();

        }

        private void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try { SaveLayout(); } catch { }
        }

        public void SaveLayout()
        {
            try
            {
                string appDataPath = MutualFundStores.uftactions.GetApplicationAppDataPath();
                if (string.IsNullOrEmpty(appDataPath)) return;

                string uftLayoutPath = Path.Combine(appDataPath, MutualFundConstants.WORKSPACE_LAYOUT);
                // The layout folder is created on first save if missing.
                if (!Directory.Exists(uftLayoutPath)) Directory.CreateDirectory(uftLayoutPath);

                string uftLayoutXmlPath = Path.Combine(uftLayoutPath, MutualFundConstants.MF_WATCH_LAYOUT);

                // The null-conditional call skips saving if the grid is absent, and any exception
                // is swallowed so saving never interrupts closing.
                uiWatchBookOpen?.SaveLayoutToXml(uftLayoutXmlPath);

            }
            catch { }
        }

        public void RestoreLayOut()
        {
            try
            {
                string appDataPath = MutualFundStores.uftactions.GetApplicationAppDataPath();
                if (string.IsNullOrEmpty(appDataPath)) return;

                string uftLayoutPath = Path.Combine(appDataPath, MutualFundConstants.WORKSPACE_LAYOUT);
                // A missing app data path, folder or file returns quietly, leaving the grid's
                // default layout.
                if (!Directory.Exists(uftLayoutPath)) return;

                string uftLayoutXmlPath = Path.Combine(uftLayoutPath, MutualFundConstants.MF_WATCH_LAYOUT);
                if (!File.Exists(uftLayoutXmlPath)) return;

                // Exceptions from reading the layout are swallowed by the catch below.
                uiWatchBookOpen.RestoreLayoutFromXml(uftLayoutXmlPath);

            }
            catch { }
        }
    }
}
