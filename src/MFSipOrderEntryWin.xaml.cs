/*
 * SIP order entry window bound to one SIP view model shared through MutualFundStores. The
 * constructor wires both search boxes, adds an extra condition to scheme lookups, and loads
 * investor client details once when the window is created. On show, for one privilege level, the
 * first account id is set both on the client search box and directly on the view model's
 * AccountId.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MutualFundPlugin
{
    /// <summary>
    /// Interaction logic for MFSipOrderEntryWin.xaml
    /// </summary>
    public partial class MFSipOrderEntryWin : NorenPlugin.WindowBase
    {
        private ViewMFSipOrderEntry Viewsipoe;

        public MFSipOrderEntryWin()
        {
            InitializeComponent();

            // Created by the first window and reused by later ones, so all SIP windows share one
            // view model.
            if (MutualFundStores._viewSiporderentry == null)
                MutualFundStores._viewSiporderentry = new ViewMFSipOrderEntry();

            Viewsipoe = MutualFundStores._viewSiporderentry;
            DataContext = this.Viewsipoe;
            Viewsipoe.SetTargetWin(this);

            ClientSearchBox.SetTargetDbRef(MutualFundStores.uftdb);
            ClientSearchBox.SetAccountSelectionCallBack(Viewsipoe.AccountSelectionCallBack);

            ScripSearchBox.SetTargetDbRef(MutualFundStores.uftdb);
            ScripSearchBox.SetScripSelectionCallBack(MutualFundStores._viewSiporderentry.OnScripSelection);
            ScripSearchBox.SetExchToLookUp(MutualFundConstants.EXCH_BSTAR);
            ScripSearchBox.HideSearchButton(false);
            ScripSearchBox.ShowHideColumns(false, false, false, false, true, false, false, false, false, true, false);
            ScripSearchBox.SetColumnWidth("CompanyName", 400);
            ScripSearchBox.SetDefaultToolTip("Scheme Code Search, Scheme Name Search");
            ScripSearchBox.ChangeColumnHeader("TradingSymbol", "SchemeCode");
            ScripSearchBox.ChangeColumnHeader("CompanyName", "SchemeName");
            // Extra search condition, a filter on MktInd not equal to '0'; the purchase and
            // redemption windows set no such condition.
            ScripSearchBox.SetAdditionalSearchCond("MktInd != '0'");
            // Loaded once at construction, whereas the purchase window reloads client details on
            // every show.
            Viewsipoe.LoadClientDetailsForInvestor();
        }

        private void titleBar_MouseDow(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton != MouseButtonState.Pressed)
            {
                try { DragMove(); } catch { }
            }
        }

        public override void OnShowWindow(object[] arrParams)
        {
            base.OnShowWindow(arrParams);
            // When GetUserPrivilege returns 5 and at least one account id exists, the first id is
            // used; a null or empty list changes nothing.
            if (MutualFundStores.uftactions.GetUserPrivilege() == 5)
            {
                System.Collections.ObjectModel.ObservableCollection<string> accids = MutualFundStores.uftactions.GetAccountIds();
                if (accids != null && accids.Count > 0)
                {
                    ClientSearchBox.SetAccountId(accids[0], true, "");
                    // The view model's AccountId is given the same id directly as well as through
                    // the search box.
                    MutualFundStores._viewSiporderentry.AccountId = accids[0];
                }
            }
        }
    }
}
