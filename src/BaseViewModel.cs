using System.ComponentModel;

namespace MutualFundPlugin
{
    /// <summary>
    /// Base of the view models and rows: raises PropertyChanged for the bound views.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
