using System;
using DevExpress.Xpf.Docking;
using NorenPlugin;

namespace MutualFundPlugin
{
    /// <summary>
    /// The order book's frame: the two order documents, placed once in the window's document
    /// group, and the refresh that fills them.
    /// </summary>
    public class ViewMFOrderBookMain : BaseViewModel
    {
        bool _isVisiblePrev;
        RelayCommand _cmdRefresh;
        public MFOrderBook targetwin;
        public MFOrderNormalBookDoc docNormalBook;
        public MFOrderSipBookDoc docSipBook;

        public ViewMFOrderBookMain()
        {
            IsVisiblePrev = true;
            cmdRefresh = new RelayCommand(() => { RefreshMFOrders(); });
        }

        /// <summary>
        /// Creates the two documents the first time and places them in the window's document group.
        /// </summary>
        public void SetTargetWin(MFOrderBook win)
        {
            targetwin = win;
            if (docNormalBook == null)
            {
                docNormalBook = new MFOrderNormalBookDoc();
                docSipBook = new MFOrderSipBookDoc();
                targetwin.MFBookDocGrp.Items.Add(new DocumentPanel() { Caption = "Normal Orders", Content = docNormalBook });
                targetwin.MFBookDocGrp.Items.Add(new DocumentPanel() { Caption = "SIP Orders", Content = docSipBook });
            }
        }

        /// <summary>
        /// Empties both books and asks for the user's normal and XSIP orders; the replies fill them.
        /// </summary>
        public void RefreshMFOrders()
        {
            string user = MutualFundStores.uftactions.GetLoggedInUser();
            MutualFundStores._viewNormalOb.NormalOrderList.Clear();
            MutualFundStores._viewSipOb.SipOrderList.Clear();
            ReqHandler.SendGetAllMFOrders(new OnResponse(MutualFundStores.orderstore.OnGetMFOrdersResponse), user);
            ReqHandler.SendGetAllMFXSipOrders(new OnResponse(MutualFundStores.orderstore.OnGetMFOrdersResponse), user);
        }

        public bool IsVisiblePrev
        {
            get { return _isVisiblePrev; }
            set
            {
                if (_isVisiblePrev == value)
                    return;
                _isVisiblePrev = value;
                OnPropertyChanged("IsVisiblePrev");
            }
        }

        public RelayCommand cmdRefresh
        {
            get { return _cmdRefresh; }
            set
            {
                if (Object.Equals(_cmdRefresh, value))
                    return;
                _cmdRefresh = value;
                OnPropertyChanged("cmdRefresh");
            }
        }
    }
}
