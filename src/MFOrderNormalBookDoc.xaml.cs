using System.Windows.Controls;

namespace MutualFundPlugin
{
    /// <summary>
    /// The normal orders' document of the order book; its view model is shared through
    /// MutualFundStores.
    /// </summary>
    public partial class MFOrderNormalBookDoc : UserControl
    {
        public MFOrderNormalBookDoc()
        {
            InitializeComponent();
            if (MutualFundStores._viewNormalOb == null)
                MutualFundStores._viewNormalOb = new ViewMFOrderNormalBook();
            DataContext = MutualFundStores._viewNormalOb;
        }
    }
}
