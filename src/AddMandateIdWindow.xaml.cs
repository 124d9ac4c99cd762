/*
 * Hosts the add-mandate form on one view model kept in MutualFundStores, so every opening shares
 * that state, then binds it and registers this window with it.
 */
namespace MutualFundPlugin
{
    using NorenPlugin;
    using System.Windows.Controls;

    public partial class AddMandateIdWindow : WindowBase
    {
        private AddMandateIdViewModel viewMandate;

        public AddMandateIdWindow()
        {
            this.InitializeComponent();
            if (MutualFundStores._viewMandateId == null)
            {
                MutualFundStores._viewMandateId = new AddMandateIdViewModel();
            }
            this.viewMandate = MutualFundStores._viewMandateId;
            base.DataContext = this.viewMandate;
            this.viewMandate.SetTargetWin(this);
        }
    }
}
