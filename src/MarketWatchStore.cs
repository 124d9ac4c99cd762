using System.Collections.Generic;
using System.Collections.ObjectModel;
using NorenPlugin;
using OmsProtos;

namespace MutualFundPlugin
{
    /// <summary>
    /// The watch groups: the predefined groups from the config reply with their schemes, and the
    /// view model of each group opened as a watch window, by group name.
    /// </summary>
    public class MarketWatchStore
    {
        /// <summary>
        /// Groups that already have a watch window; MutualFundSearchWin(string) adds each name once.
        /// </summary>
        public static List<string> loadedPreDefGrps = new List<string>();

        /// <summary>
        /// Names of the predefined groups, in reply order; the groups window lists them.
        /// </summary>
        public static ObservableCollection<string> PreDefinedGroups = new ObservableCollection<string>();

        /// <summary>
        /// The config value of each predefined group: "Exchange-Token" entries joined by '|'.
        /// </summary>
        private static Dictionary<string, string> PreDefGrpScrips = new Dictionary<string, string>();

        private static Dictionary<string, MFSearchWinViewModel> GroupModels = new Dictionary<string, MFSearchWinViewModel>();

        public MarketWatchStore()
        {
        }

        /// <summary>
        /// Creates the group's view model unless it has one. A predefined group asks the info of
        /// each of its schemes with the group name as echo; the replies reach AddtoWatchList.
        /// </summary>
        public MarketWatchStore(string group, bool isPredefined)
        {
            if (GroupModels.ContainsKey(group))
                return;

            MFSearchWinViewModel model = new MFSearchWinViewModel(group);
            model.IsUserDefinedWatch = !isPredefined;
            GroupModels.Add(group, model);

            string scrips;
            if (isPredefined && PreDefGrpScrips.TryGetValue(group, out scrips) && !string.IsNullOrEmpty(scrips))
            {
                foreach (string entry in scrips.Split('|'))
                {
                    string[] parts = entry.Split('-');
                    if (parts.Length >= 2)
                    {
                        ReqHandler.Send_GetScripsInfoRequest(model.OnScripInfoResponse, parts[0], parts[1], group);
                    }
                }
            }
        }

        public static void AddToPreDefinedGrp(ConfigData data)
        {
            if (string.IsNullOrEmpty(data.Name))
                return;

            if (!PreDefinedGroups.Contains(data.Name))
                PreDefinedGroups.Add(data.Name);
            PreDefGrpScrips[data.Name] = data.Value;
        }

        /// <summary>
        /// Adds a scheme info reply to the group named by its echo; a group with no model drops it.
        /// </summary>
        public static void AddtoWatchList(string echoGroup, Scripdetails details)
        {
            MFSearchWinViewModel model;
            if (details != null && GroupModels.TryGetValue(echoGroup, out model))
            {
                model.AddtoWatchList(MutualFundStores.scripstore.AddScripDetailsToWatch(details));
            }
        }

        /// <summary>
        /// Returns null for a group that has no model.
        /// </summary>
        public MFSearchWinViewModel getModel(string group)
        {
            MFSearchWinViewModel model;
            if (GroupModels.TryGetValue(group, out model))
                return model;
            return null;
        }
    }
}
