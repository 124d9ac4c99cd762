/*
 * Backs the normal order book: it owns the row collection and the selected row, and exposes two
 * commands that act on whatever is selected when they run. Modify loads the selected order into
 * the shared window MutualFundStores.MforderEntrywin and then opens it through the host actions.
 * Cancel hands the selection to the shared order store.
 */
using System;
using System.Collections.ObjectModel;

namespace MutualFundPlugin
{
    /// <summary>
    /// The normal book's document: its rows, the selected row, and Modify and Cancel for it.
    /// </summary>
    public class ViewMFOrderNormalBook : BaseViewModel
    {
        ObservableCollection<MFOrderBookItem> _normalOrderList;
        MFOrderBookItem _selectedOrder;
        RelayCommand _cmdModifyOrder;
        RelayCommand _cmdCancelOrder;

        public ViewMFOrderNormalBook()
        {
            // The list is created here, so it is not null until the setter replaces it; the setter
            // ignores the same instance.
            NormalOrderList = new ObservableCollection<MFOrderBookItem>();
            cmdModifyOrder = new RelayCommand(() => { ModifyOrder(); });
            // The lambda reads SelectedOrder when it runs and passes it on as is, null included.
            // Only Modify returns early on null.
            cmdCancelOrder = new RelayCommand(() => { MutualFundStores.orderstore.CancelOrder(SelectedOrder); });
        }

        /// <summary>
        /// Opens the purchase window loaded with the selected order, in modify mode.
        /// </summary>
        public void ModifyOrder()
        {
            if (SelectedOrder == null)
                return;
            // The window is prepared and loaded with the order before InvokeWindow opens it, so it
            // shows that order from the start.
            MutualFundStores.MforderEntrywin.SetClientScripSearch();
            MutualFundStores._viewMForderentry.LoadModifyOrder(SelectedOrder);
            MutualFundStores.uftactions.InvokeWindow(MutualFundStores.MforderEntrywin, false);
        }

        public ObservableCollection<MFOrderBookItem> NormalOrderList
        {
            get { return _normalOrderList; }
            set
            {
                if (Object.Equals(_normalOrderList, value))
                    return;
                _normalOrderList = value;
                OnPropertyChanged("NormalOrderList");
            }
        }

        public MFOrderBookItem SelectedOrder
        {
            get { return _selectedOrder; }
            set
            {
                if (Object.Equals(_selectedOrder, value))
                    return;
                _selectedOrder = value;
                OnPropertyChanged("SelectedOrder");
            }
        }

        public RelayCommand cmdModifyOrder
        {
            get { return _cmdModifyOrder; }
            set
            {
                if (Object.Equals(_cmdModifyOrder, value))
                    return;
                _cmdModifyOrder = value;
                OnPropertyChanged("cmdModifyOrder");
            }
        }

        public RelayCommand cmdCancelOrder
        {
            get { return _cmdCancelOrder; }
            set
            {
                if (Object.Equals(_cmdCancelOrder, value))
                    return;
                _cmdCancelOrder = value;
                OnPropertyChanged("cmdCancelOrder");
            }
        }
    }
}
