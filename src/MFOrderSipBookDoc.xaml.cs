using System.Windows.Controls;

namespace MutualFundPlugin
{
    /// <summary>
    /// The XSIP orders' document of the order book; its view model is shared through
    /// MutualFundStores.
    /// </summary>
    public partial class MFOrderSipBookDoc : UserControl
    {
        public MFOrderSipBookDoc()
        {
            InitializeComponent();
            if (MutualFundStores._viewSipOb == null)
                MutualFundStores._viewSipOb = new ViewMFOrderSipBook();
            DataContext = MutualFundStores._viewSipOb;
        }
    }
}
