/*
 * Keeps a watch list of mutual fund scrips for a search window: it adds scrips picked in the
 * search box, removes selected ones, saves and restores the list, and opens purchase or SIP order
 * windows for the selected item. Adding is asynchronous: a scrip-info request is sent, and
 * OnScripInfoResponse, running on the UI dispatcher, later calls AddtoWatchList(MFWatchItem). That
 * method updates MFWatchList and MfWatchMap together. MfWatchMap, keyed "Exchange|Token", is the
 * duplicate check used by every add path, so it must stay in step with MFWatchList. SetTargetWin
 * must be called before AddToWatchList() or DeleteSelectedScrip, which use targetwin without a
 * null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using NorenPlugin;
using System.Windows;



namespace MutualFundPlugin
{
    public class MFSearchWinViewModel : BaseViewModel
    {
        /// <summary>
        /// Window whose search box and grid this view model drives; set through SetTargetWin.
        /// </summary>
        public MutualFundSearchWin targetwin;
        /// <summary>
        /// Creates the commands and empty collections; grpName later decides whether
        /// SaveMFMarketWatch persists anything.
        /// </summary>
        public MFSearchWinViewModel(string grpName)
        {

            cmdAddtoWatch = new RelayCommand(() => AddToWatchList());
            MFWatchList = new ObservableCollection<MFWatchItem>();
            MfWatchMap = new Dictionary<string, ScripData>();
            cmdPurchaseMF = new RelayCommand(() => InvokePurchaseMFOE());
            cmdPurchaseSip = new RelayCommand(() => InvokeSIPOE());
            MFScripStoreMap = new Dictionary<string, MFWatchItem>();
            SelectedItems = new ObservableCollection<MFWatchItem>();
            GroupName = grpName;
        }

        private bool _IsUserDefinedWatch = true;

        public bool IsUserDefinedWatch {
            get { return _IsUserDefinedWatch; }
            set {
                // Like every setter here, this skips the change notification when the value is
                // unchanged.
                if (_IsUserDefinedWatch == value)
                    return;

                _IsUserDefinedWatch = value;
                OnPropertyChanged("IsUserDefinedWatch");
            }
        }
        private string _GroupName;

        public string GroupName {
            get { return _GroupName; }
            set {
                // Ordinal comparison, so a change that only differs in letter case still counts as
                // a change and raises a notification.
                if (string.Equals(_GroupName,value, StringComparison.Ordinal))
                    return;

                _GroupName = value;
                OnPropertyChanged("GroupName");
            }
        }


        private RelayCommand _cmdAddtoWatch;

        public RelayCommand cmdAddtoWatch {
            get { return _cmdAddtoWatch; }
            set {
                if (Object.Equals(_cmdAddtoWatch, value))
                    return;

                _cmdAddtoWatch = value;
                OnPropertyChanged("cmdAddtoWatch");
            }
        }



        private RelayCommand _cmdPurchaseMF;

        public RelayCommand cmdPurchaseMF {
            get { return _cmdPurchaseMF; }
            set {
                if (Object.Equals(_cmdPurchaseMF, value))
                    return;

                _cmdPurchaseMF = value;
                OnPropertyChanged("cmdPurchaseMF");
            }
        }


        private RelayCommand _cmdPurchaseSip;

        public RelayCommand cmdPurchaseSip {
            get { return _cmdPurchaseSip; }
            set {
                if (Object.Equals(_cmdPurchaseSip, value))
                    return;

                _cmdPurchaseSip = value;
                OnPropertyChanged("cmdPurchaseSip");
            }
        }



        private ScripData _CurrentScripInfo;

        public ScripData CurrentScripInfo {
            get { return _CurrentScripInfo; }
            set {
                if (Object.Equals(_CurrentScripInfo, value))
                    return;

                _CurrentScripInfo = value;
                OnPropertyChanged("CurrentScripInfo");
            }
        }




        private ObservableCollection<MFWatchItem> _MFWatchList;

        public ObservableCollection<MFWatchItem> MFWatchList {
            get { return _MFWatchList; }
            set {
                if (Object.Equals(_MFWatchList, value))
                    return;

                _MFWatchList = value;
                OnPropertyChanged("MFWatchList");
            }
        }




        /// <summary>
        /// Maps "Exchange|Token" to scrip data; the add paths check it to reject duplicates.
        /// </summary>
        private Dictionary<string, ScripData> _MfWatchMap;

        public Dictionary<string, ScripData> MfWatchMap {
            get { return _MfWatchMap; }
            set {
                if (Object.Equals(_MfWatchMap, value))
                    return;

                _MfWatchMap = value;
                OnPropertyChanged("MfWatchMap");
            }
        }



        private Dictionary<string, MFWatchItem> _MFScripStoreMap;

        public Dictionary<string, MFWatchItem> MFScripStoreMap {
            get { return _MFScripStoreMap; }
            set {
                if (Object.Equals(_MFScripStoreMap, value))
                    return;

                _MFScripStoreMap = value;
                OnPropertyChanged("MFScripStoreMap");
            }
        }

        /// <summary>
        /// Passed to the order windows as the item to load; it can be null if nothing is selected.
        /// </summary>
        private MFWatchItem _SelectedItem;

        public MFWatchItem SelectedItem {
            get { return _SelectedItem; }
            set {
                if (Object.Equals(_SelectedItem, value))
                    return;

                _SelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }


        /// <summary>
        /// Rows chosen in the grid; DeleteSelectedScrip removes exactly these.
        /// </summary>
        private ObservableCollection<MFWatchItem> _SelectedItems;

        public ObservableCollection<MFWatchItem> SelectedItems {
            get { return _SelectedItems; }
            set {
                if (Object.Equals(_SelectedItems,value))
                    return;

                _SelectedItems = value;
                OnPropertyChanged("SelectedItems");
            }
        }

        /// <summary>
        /// Sets the shared IsBstarDownloaded flag to true when the query returns at least one BSTAR
        /// token, and to false otherwise.
        /// </summary>
        public void CheckForBstar()
        {
            string qry = "SELECT Token FROM Tbl_Scrips Where Exch = 'BSTAR'";
            var res = MutualFundStores.uftdb.RunScripSearchQuery(qry, "Token", 1);
            if (res.Count > 0)
            {
                MutualFundStores.IsBstarDownloaded = true;
            }
            else
            {
                MutualFundStores.IsBstarDownloaded = false;
            }
        }

        public void SetTargetWin(MutualFundSearchWin win)
        {
            targetwin = win;
        }

        /// <summary>
        /// Clears the search box before adding each picked item. The foreach casts every item to
        /// ScripData, so an item of another type would throw InvalidCastException.
        /// </summary>
        public void OnScripSelection()
        {
            if (targetwin != null)
            {
                List<object> scripDatas=targetwin.ScripSearchBox.GetAllSelectedItem();
                if (scripDatas != null && scripDatas.Count > 0)
                {
                    targetwin.ScripSearchBox.ClearSeacrh();
                    foreach (ScripData data in scripDatas)
                    {
                        AddToWatchList(data);
                    }
                }
            }
        }

        public void OnWatchUpdate(MwItem mwItem)
        {
        }





        /// <summary>
        /// Creates the order window on first use and reuses it afterwards. ResetUi runs before
        /// LoadFromWatchItem so values from an earlier order do not carry over.
        /// </summary>
        public void InvokePurchaseMFOE()
        {
            if (MutualFundStores.MforderEntrywin == null)
            {
                MutualFundStores.MforderEntrywin = new MFPurchaseOE();
            }

            MutualFundStores._viewMForderentry.ResetUi();
            MutualFundStores.MforderEntrywin.SetClientScripSearch();
            MutualFundStores._viewMForderentry.LoadFromWatchItem(SelectedItem);
            MutualFundStores.uftactions.InvokeWindow(MutualFundStores.MforderEntrywin, false);

        }

        /// <summary>
        /// Same lazy create-and-reuse as the purchase window, but it does not set up client scrip
        /// search.
        /// </summary>
        public void InvokeSIPOE()
        {
            if (MutualFundStores._winSipOE == null)
            {
                MutualFundStores._winSipOE = new MFSipOrderEntryWin();
            }

            MutualFundStores._viewSiporderentry.ResetUi();
            MutualFundStores._viewSiporderentry.LoadFromWatchItem(SelectedItem);
            MutualFundStores.uftactions.InvokeWindow(MutualFundStores._winSipOE, false);
        }
        /// <summary>
        /// Returns false only for a duplicate; null input returns true and does nothing. The scrip
        /// is not added here: it is added when the response arrives, and that path also does the
        /// saving.
        /// </summary>
        public bool AddToWatchList(ScripData scripinfo)
        {

            if (scripinfo != null)
            {
                // For example, Exchange "X" and Token "7" give the key "X|7", the same form used
                // by every map lookup in this class.
                var key = scripinfo.Exchange + "|" + scripinfo.Token;
                if (MfWatchMap.ContainsKey(key))
                {
                    MutualFundStores.uftactions.ShowMessageBox(null, "Error", "Scrip Already Present!", ApiConstants.IconType.Error);
                    return false;
                }
                else
                {
                    ReqHandler.Send_GetScripsInfoRequest(OnScripInfoResponse, scripinfo.Exchange, scripinfo.Token, "", true);
                }
            }

            return true;
        }

        /// <summary>
        /// Bound to cmdAddtoWatch. IsScripSelected shows the prompt and returns false when nothing
        /// is chosen.
        /// </summary>
        public bool AddToWatchList()
        {
            if(!targetwin.ScripSearchBox.IsScripSelected(null, "Please Select Trading Symbol"))
            {
                return false;
            }
            ScripData scripinfo = targetwin.ScripSearchBox.GetSelectedScrip();
            if (scripinfo != null)
            {
                var key = scripinfo.Exchange + "|" + scripinfo.Token;
                if (MfWatchMap.ContainsKey(key))
                {
                    MutualFundStores.uftactions.ShowMessageBox(null, "Error", "Scrip Already Present!", ApiConstants.IconType.Error);
                    return false;
                }
                else
                {
                    ReqHandler.Send_GetScripsInfoRequest(OnScripInfoResponse, scripinfo.Exchange, scripinfo.Token, "", true);
                }
            }

            // Runs before the scrip-info response arrives, so this save does not yet include the
            // new scrip; AddtoWatchList saves again once the item is actually added.
            SaveMFMarketWatch();
            return true;
        }

        /// <summary>
        /// Adds to both the list and the map, or shows an error for a duplicate; in either case it
        /// saves afterwards.
        /// </summary>
        public void AddtoWatchList(MFWatchItem item)
        {
            var key = item.Exchange + "|" + item.Token;
            if (!MfWatchMap.ContainsKey(key))
            {
                MFWatchList.Add(item);
                MfWatchMap.Add(key, item.scripinfo);

            }
            else
            {
                MutualFundStores.uftactions.ShowMessageBox(null, "Scrip Info", "Scrip already present", ApiConstants.IconType.Error);
            }
            SaveMFMarketWatch();
        }

        public void SaveMFMarketWatch()
        {
            // Only the group named "MFWatch" is persisted; for any other group name this method
            // does nothing.
            if(GroupName== "MFWatch")
            {
                List<string> lastselected = new List<string>();

                foreach (var item in MFWatchList)
                {
                    // Saved entries use '-' instead of the map's '|', so "X|7" is stored as "X-7";
                    // OnGetSavedMarketWatchResponse splits on '-' to read them back.
                    lastselected.Add(item.Exchange + "-" + item.Token);
                }
                ReqHandler.SendSaveMFWatchRequest(lastselected);
            }
            
        }

        public void DeleteSelectedScrip()
        {
            // Works on a snapshot so that changes to SelectedItems while rows are removed cannot
            // break the enumeration.
            ObservableCollection<MFWatchItem> copy = new ObservableCollection<MFWatchItem>(SelectedItems);
            // The begin and end calls wrap all the removals into one grid update.
            targetwin.uiWatchBookOpen.BeginDataUpdate();
            foreach (var item in copy)
            {
                MfWatchMap.Remove(item.Exchange + "|" + item.Token);
                MFWatchList.Remove(item);
            }  
            targetwin.uiWatchBookOpen.EndDataUpdate();
            SaveMFMarketWatch();
        }


        /// <summary>
        /// The body runs synchronously on the UI thread through Dispatcher.Invoke because it
        /// changes bound collections and may show dialogs.
        /// </summary>
        public void OnScripInfoResponse(ProtoBuf.IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {

            string sEchoback = string.Empty;
            OmsProtos.Scripdetails srpinfo = Response as OmsProtos.Scripdetails;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (EchoBack != null)
                    sEchoback = System.Text.Encoding.ASCII.GetString(EchoBack);
                if (!IsEndofResp)
                {
                    // An empty echo-back sends the scrip to this watch list. A non-empty one is
                    // passed to MarketWatchStore, together with the echo-back text.
                    if (string.IsNullOrEmpty(sEchoback))
                    {
                        var item = MutualFundStores.scripstore.AddScripDetailsToWatch(srpinfo);
                        AddtoWatchList(item);

                        MutualFundStores.NorenApi.Noren_AddToLog("Response Received for get scrip info " + item.Exchange + "|" + item.Token, "");
                    }
                    else
                    {
                        MarketWatchStore.AddtoWatchList(sEchoback, srpinfo);
                    }
                }
                else
                {

                    // At end of response, the first payload byte is an error code: ' ' and '0'
                    // mean no error, '5' shows "not found", and any other code is ignored without
                    // a message.
                    char cErrCode = (char)Payload[0];
                    if (cErrCode != ' ' && cErrCode != '0')
                    {
                        if (cErrCode == '5')
                        {
                            MutualFundStores.uftactions.ShowMessageBox(null, "Scrip Info", "Scrip Info Not Found", ApiConstants.IconType.Error);
                        }



                    }
                }

            });

        }


        /// <summary>
        /// Ignores responses that have no echo-back. Config data is applied only when the echo-back
        /// matches the MF watch group constant; the end of the response is just logged.
        /// </summary>
        public void OnGetConfigData(ProtoBuf.IExtensible oRespParams, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {

            Application.Current.Dispatcher.Invoke(() =>
            {

                if (EchoBack == null)
                {
                    return;
                }
                string sEchoback = System.Text.Encoding.ASCII.GetString(EchoBack);
                if (!IsEndofResp)
                {
                    OmsProtos.ConfigData configData = oRespParams as OmsProtos.ConfigData;

                    if (configData != null)
                    {
                        if (sEchoback == MutualFundConstants.NOREN_CFG_GET_MFWATCHGROUP)
                        {
                            MarketWatchStore.AddToPreDefinedGrp(configData);
                        }

                    }
                }
                else
                {

                    MutualFundStores.uftactions.AddLog(sEchoback + " retrieved", "REQUEST", ApiConstants.LogMsgType.Info);

                }

            });

        }



        /// <summary>
        /// Restores the saved list. For example, Data "A-1|B-2" gives entries "A-1" and "B-2",
        /// which are looked up as "A|1" and "B|2". Empty entries, such as the one left by a
        /// trailing '|', are skipped.
        /// </summary>
        public void OnGetSavedMarketWatchResponse(ProtoBuf.IExtensible oRespParams, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!IsEndofResp)
                {

                    OmsProtos.UserDataStore res = oRespParams as OmsProtos.UserDataStore;
                    if (res != null && !string.IsNullOrEmpty(res.Data))
                    {

                        List<string> entries = res.Data.Split('|').ToList<string>();
                        foreach (string item in entries)
                        {
                            String[] parts = item.Split('-');
                            if (!string.IsNullOrEmpty(item))
                            {

                                MFWatchItem twatchitem = MutualFundStores.scripstore.GetScripInfo(parts[0] + "|" + parts[1]);
                                // Scrips already in the local store are added directly; unknown
                                // ones are requested and then added through OnScripInfoResponse.
                                if (twatchitem != null)
                                {
                                    // Skipping items already in the list avoids the duplicate
                                    // message box. Each add still triggers its own save request.
                                    if (!MFWatchList.Contains(twatchitem))
                                        AddtoWatchList(twatchitem);
                                }
                                else
                                {
                                    ReqHandler.Send_GetScripsInfoRequest(OnScripInfoResponse, parts[0], parts[1], "", true);
                                }
                            }
                        }
                    }

                }
                else
                {
                    MutualFundStores.uftactions.AddLog("Respose received for Get saved MF watch", "REQUEST", ApiConstants.LogMsgType.Info);
                }
            });
        }
    }
}
