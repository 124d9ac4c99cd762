using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MutualFundPlugin
{
    /// <summary>
    /// View model of the groups window: lists the predefined watch groups and opens the chosen
    /// one, or a new group of a typed name, as a watch window.
    /// </summary>
    public class MFGroupWinViewModel : BaseViewModel
    {
        /// <summary>
        /// The watch window of each opened group, shown again when the group is opened again.
        /// </summary>
        private Dictionary<string, MutualFundSearchWin> GroupWins = new Dictionary<string, MutualFundSearchWin>();

        public MFGroupWinViewModel()
        {
            cmdOpenGroup = new RelayCommand(() => OpenGroup(SelectedGroup, true));
            cmdCreateGroup = new RelayCommand(() => OpenGroup(NewGroupName, PreDefinedGroups.Contains(NewGroupName ?? string.Empty)));
        }

        public ObservableCollection<string> PreDefinedGroups
        {
            get { return MarketWatchStore.PreDefinedGroups; }
        }

        private string _SelectedGroup;

        public string SelectedGroup
        {
            get { return _SelectedGroup; }
            set
            {
                if (string.Equals(_SelectedGroup, value, StringComparison.Ordinal))
                    return;

                _SelectedGroup = value;
                OnPropertyChanged("SelectedGroup");
            }
        }

        private string _NewGroupName;

        public string NewGroupName
        {
            get { return _NewGroupName; }
            set
            {
                if (string.Equals(_NewGroupName, value, StringComparison.Ordinal))
                    return;

                _NewGroupName = value;
                OnPropertyChanged("NewGroupName");
            }
        }

        private RelayCommand _cmdOpenGroup;

        public RelayCommand cmdOpenGroup
        {
            get { return _cmdOpenGroup; }
            set
            {
                if (Object.Equals(_cmdOpenGroup, value))
                    return;

                _cmdOpenGroup = value;
                OnPropertyChanged("cmdOpenGroup");
            }
        }

        private RelayCommand _cmdCreateGroup;

        public RelayCommand cmdCreateGroup
        {
            get { return _cmdCreateGroup; }
            set
            {
                if (Object.Equals(_cmdCreateGroup, value))
                    return;

                _cmdCreateGroup = value;
                OnPropertyChanged("cmdCreateGroup");
            }
        }

        /// <summary>
        /// A group already loaded gets its window shown again, so its rows are not requested twice.
        /// An empty name does nothing.
        /// </summary>
        public void OpenGroup(string name, bool isPredefined)
        {
            if (string.IsNullOrEmpty(name))
                return;

            MutualFundSearchWin win;
            if (!MarketWatchStore.loadedPreDefGrps.Contains(name) || !GroupWins.TryGetValue(name, out win))
            {
                win = new MutualFundSearchWin(name);
                win.isPredDefWatch = isPredefined;
                win.CreateNewGroup(name);
                GroupWins[name] = win;
            }
            MutualFundStores.uftactions.InvokeWindow(win, false);
        }
    }
}
