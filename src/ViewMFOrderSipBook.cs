/*
 * Backs the SIP order book with a row collection, the selected row and a single Cancel command;
 * unlike the normal book, it has no Modify. Cancel sends whatever is selected when it runs to the
 * shared order store.
 */
using System;
using System.Collections.ObjectModel;

namespace MutualFundPlugin
{
    /// <summary>
    /// The SIP book's document: its rows, the selected row, and Cancel for it.
    /// </summary>
    public class ViewMFOrderSipBook : BaseViewModel
    {
        ObservableCollection<MFOrderBookItem> _sipOrderList;
        MFOrderBookItem _selectedOrder;
        RelayCommand _cmdCancelOrder;

        public ViewMFOrderSipBook()
        {
            // Created before anything can read it. Assigning the same instance again raises no
            // notification.
            SipOrderList = new ObservableCollection<MFOrderBookItem>();
            // SelectedOrder is read when the command runs and is passed on even when null, because
            // nothing here checks it.
            cmdCancelOrder = new RelayCommand(() => { MutualFundStores.orderstore.CancelOrder(SelectedOrder); });
        }

        public ObservableCollection<MFOrderBookItem> SipOrderList
        {
            get { return _sipOrderList; }
            set
            {
                if (Object.Equals(_sipOrderList, value))
                    return;
                _sipOrderList = value;
                OnPropertyChanged("SipOrderList");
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
