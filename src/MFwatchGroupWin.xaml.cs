namespace MutualFundPlugin
{
    /// <summary>
    /// The "Groups" window: the predefined watch groups and a box for a new group's name.
    /// </summary>
    public partial class MFwatchGroupWin : NorenPlugin.UFT_DockWindow
    {
        private MFGroupWinViewModel ViewGroup;

        public MFwatchGroupWin()
        {
            InitializeComponent();

            if (MutualFundStores._viewmfGroup == null)
                MutualFundStores._viewmfGroup = new MFGroupWinViewModel();

            ViewGroup = MutualFundStores._viewmfGroup;
            DataContext = ViewGroup;
        }
    }
}
