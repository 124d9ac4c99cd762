/*
 * Purchase order entry window bound to one order-entry view model kept in MutualFundStores, so
 * every instance of this window shares the same view model object. The constructor binds that
 * model as DataContext and gives it this window; the client and scheme search boxes are wired
 * later, on the first show, with a flag keeping that wiring to a single pass.
 */
using NorenPlugin;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MutualFundPlugin
{
    /// <summary>
    /// Interaction logic for MFPurchaseOE.xaml
    /// </summary>
    public partial class MFPurchaseOE : NorenPlugin.WindowBase
    {
        private MFOrderEntryViewModel ViewOrderEntry;
        /// <summary>
        /// Set by SetClientScripSearch after the search boxes are wired, so the wiring happens once
        /// per window instance.
        /// </summary>
        bool isscriploaded = false;

        public MFPurchaseOE()
        {
            InitializeComponent();

            // Created by the first window built; every later window reuses the same object instead
            // of making its own.
            if (MutualFundStores._viewMForderentry == null)
                MutualFundStores._viewMForderentry = new MFOrderEntryViewModel();

            ViewOrderEntry = MutualFundStores._viewMForderentry;
            DataContext = ViewOrderEntry;
            // Gives the view model a reference back to this window.
            ViewOrderEntry.SetTargetWin(this);
        }
        public BitmapImage GetPluginIcon()
        {
            return (BitmapImage)this.TryFindResource("MFOEIcon");
        }

        public void SetClientScripSearch()
        {
            // Later calls, including those from every subsequent OnShowWindow, skip the block
            // because the flag is already set.
            if(!isscriploaded)
            {
                ClientSearchBox.SetTargetDbRef(MutualFundStores.uftdb);
                ClientSearchBox.SetAccountSelectionCallBack(ViewOrderEntry.AccountSelectionCallBack);

                ScripSearchBox.SetTargetDbRef(MutualFundStores.uftdb);
                ScripSearchBox.SetExchToLookUp(MutualFundConstants.EXCH_BSTAR);
                ScripSearchBox.HideSearchButton(false);
                // Read from the store, which holds the same object as ViewOrderEntry.
                ScripSearchBox.SetScripSelectionCallBack(MutualFundStores._viewMForderentry.OnScripSelection);
                ScripSearchBox.ShowHideColumns(false, false, false, false, true, false, false, false, false, true, false);
                ScripSearchBox.SetColumnWidth("CompanyName", 400);
                ScripSearchBox.SetDefaultToolTip("Scheme Code Search, Scheme Name Search");
                ScripSearchBox.ChangeColumnHeader("TradingSymbol", "SchemeCode");
                ScripSearchBox.ChangeColumnHeader("CompanyName", "SchemeName");

                isscriploaded = true;
            }
        }
        private void titleBar_MouseDow(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton != MouseButtonState.Pressed)
            {
                // DragMove throws unless the left button is down, so a middle-button press
                // reaching here raises an exception that the empty catch swallows.
                try { DragMove(); } catch { }
            }
        }
        
        public override void OnShowWindow(object[] arrParams)
        {
            base.OnShowWindow(arrParams);

            // Client details are reloaded on every show, and the scheme box is focused before the
            // first-show wiring below runs.
            MutualFundStores._viewMForderentry.LoadClientDetailsForInvestor();
            ScripSearchBox.FocusSearchBox();

            if (!isscriploaded)
                this.SetClientScripSearch();
        }
    }
}
