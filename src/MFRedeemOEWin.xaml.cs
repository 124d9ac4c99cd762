/*
 * Redemption order entry window bound to one redemption view model shared through
 * MutualFundStores. Unlike the purchase window, both search boxes are wired in the constructor, so
 * each new window instance registers its callbacks when it is created. On show, an account is
 * preselected for one privilege level. The all-units checkbox and the amount radio button forward
 * their state to the view model, the radio button also switching the quantity box between price
 * and quantity entry.
 */
using DevExpress.Xpf.Core;
using NorenPlugin;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MutualFundPlugin
{
    /// <summary>
    /// Interaction logic for MFRedeemOEWin.xaml
    /// </summary>
    public partial class MFRedeemOEWin : NorenPlugin.WindowBase
    {
        private MFRedeemOEViewModel ViewRedeem;

        public MFRedeemOEWin()
        {
            InitializeComponent();

            // Created by the first window and reused by every later one.
            if (MutualFundStores._viewMFRedeementry == null)
                MutualFundStores._viewMFRedeementry = new MFRedeemOEViewModel();

            ViewRedeem = MutualFundStores._viewMFRedeementry;
            DataContext = ViewRedeem;
            ViewRedeem.SetTargetWin(this);


            // Wired here rather than on show, so this runs once for each window instance
            // constructed.
            ClientSearchBox.SetTargetDbRef(MutualFundStores.uftdb);
            ClientSearchBox.SetAccountSelectionCallBack(ViewRedeem.AccountSelectionCallBack);

            ScripSearchBox.SetTargetDbRef(MutualFundStores.uftdb);
            ScripSearchBox.SetExchToLookUp(MutualFundConstants.EXCH_BSTAR);
            ScripSearchBox.HideSearchButton(false);
            ScripSearchBox.SetScripSelectionCallBack(MutualFundStores._viewMFRedeementry.OnScripSelection);
            ScripSearchBox.ShowHideColumns(false, false, false, false, true, false, false, false, false, true, false);
            ScripSearchBox.SetColumnWidth("CompanyName", 400);
            ScripSearchBox.SetDefaultToolTip("Scheme Code Search, Scheme Name Search");
            ScripSearchBox.ChangeColumnHeader("TradingSymbol", "SchemeCode");
            ScripSearchBox.ChangeColumnHeader("CompanyName", "SchemeName");
        }

        public override void OnShowWindow(object[] arrParams)
        {
            base.OnShowWindow(arrParams);
            // Only when GetUserPrivilege returns 5 is an account preselected; for account ids
            // ["A1", "A2"] the box gets "A1", while a null or empty list leaves it untouched.
            if(MutualFundStores.uftactions.GetUserPrivilege() == 5)
            {
                ObservableCollection<string> accids = MutualFundStores.uftactions.GetAccountIds();
                if(accids != null && accids.Count > 0)
                {
                    ClientSearchBox.SetAccountId(accids[0], true, "");
                }
            }
        }


        /// <summary>
        /// Checking and unchecking map directly to SetAllUnits(true) and SetAllUnits(false).
        /// </summary>
        private void AllUnitCheckbox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewRedeem.SetAllUnits(true);
        }

        private void AllUnitCheckbox_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewRedeem.SetAllUnits(false);
        }
       
        private void titleBar_MouseDow(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton != MouseButtonState.Pressed)
            {
                try { DragMove(); } catch { }
            }
        }
        
        /// <summary>
        /// Amount mode: the quantity box is flagged as a price field and cleared as a quantity
        /// field before SetBoMinPrice is called.
        /// </summary>
        private void RadioAmt_Checked(object sender, RoutedEventArgs e)
        {
            Qtytxt.SetASPriceFeild = true;
            Qtytxt.SetAsQtyFeild = false;

            ViewRedeem.SetBoMinPrice();
        }

        /// <summary>
        /// Leaving amount mode flips both flags back to quantity entry, then calls SetQty.
        /// </summary>
        private void RadioAmt_Unchecked(object sender, RoutedEventArgs e)
        {
            Qtytxt.SetASPriceFeild = false;
            Qtytxt.SetAsQtyFeild = true;


            ViewRedeem.SetQty();
        }
    }
}
