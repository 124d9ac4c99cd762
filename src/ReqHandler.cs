/*
 * Builds and sends data requests through NorenApi, mostly to its request endpoint: order and XSIP
 * order lists, scrip info, holdings, config groups, mandate registration, and saving and loading
 * the MF watch list. Most methods register the caller's callback under the request name, serialise
 * a protobuf message with ProtoSerialize and send it. Some also pass an ASCII byte array as a
 * trailing argument. Client details are requested through ReqApi instead. The save request
 * registers no callback.
 */
using NorenPlugin;
using OmsProtos;
using System.Linq;
using System.Text;
using System;

namespace MutualFundPlugin
{
    public static class ReqHandler
    {

        /// <summary>
        /// Sends a KeyFields holding only the user id. The reply is typed as SafBroadcastParams,
        /// the same type used for order-update broadcasts.
        /// </summary>
        public static bool SendGetAllMFOrders(OnResponse OnGetMFOrdersResponse, string UserId)
        {
            KeyFields kf = new KeyFields();
            kf.Keys.Add(UserId);
            MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.GET_MF_ORDER_USER, new NorenApiResponse<SafBroadcastParams>(OnGetMFOrdersResponse), MutualFundStores.NorenApi.GetRequestEndPoint());
            var olist = MutualFundUtils.ProtoSerialize<KeyFields>(kf);
            MutualFundStores.NorenApi.NorenApi_SendRequest("Get All MF Orders for User " + UserId, MutualFundStores.NorenApi.GetRequestEndPoint(), MutualFundConstants.GET_MF_ORDER_USER, olist);
            return true;
        }

        /// <summary>
        /// Identical to SendGetAllMFOrders apart from the request name and the text passed to
        /// NorenApi_SendRequest.
        /// </summary>
        public static bool SendGetAllMFXSipOrders(OnResponse OnGetMFXSipOrdersResponse, string UserId)
        {
            KeyFields kf = new KeyFields();
            kf.Keys.Add(UserId);
            MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.GET_MF_XSIP_ORDER_USER, new NorenApiResponse<SafBroadcastParams>(OnGetMFXSipOrdersResponse), MutualFundStores.NorenApi.GetRequestEndPoint());
            var olist = MutualFundUtils.ProtoSerialize<KeyFields>(kf);
            MutualFundStores.NorenApi.NorenApi_SendRequest("Get All MF XSIP Orders for User " + UserId, MutualFundStores.NorenApi.GetRequestEndPoint(), MutualFundConstants.GET_MF_XSIP_ORDER_USER, olist);
            return true;
        }

        /// <summary>
        /// If either the exchange or the token is null or empty, the method returns before
        /// registering anything, so the callback never runs.
        /// </summary>
        public static void Send_GetScripsInfoRequest(OnResponse OnScripInfo, string strExch, string strToken, string strEchBack = "", bool bLog = true)
        {
            byte[] olist; byte[] by = null;

            if (string.IsNullOrEmpty(strExch) || string.IsNullOrEmpty(strToken))
                return;
            GetScripInfo scripInfoReq = new GetScripInfo() {ExchSeg = strExch, Token = strToken };
            olist = MutualFundUtils.ProtoSerialize<GetScripInfo>(scripInfoReq);

            // The extra bytes are passed only for a non-empty strEchBack and stay null otherwise;
            // Encoding.ASCII turns any non-ASCII character into '?'.
            if (!string.IsNullOrEmpty(strEchBack))
                by = Encoding.ASCII.GetBytes(strEchBack);

             MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.NOREN_GETSCRIP_INFO, new NorenApiResponse<Scripdetails>(OnScripInfo), MutualFundStores.NorenApi.GetRequestEndPoint());
             MutualFundStores.NorenApi.NorenApi_SendRequest("Get Scrips Info : " + strExch + "|" + strToken, MutualFundStores.NorenApi.GetRequestEndPoint(), MutualFundConstants.NOREN_GETSCRIP_INFO, olist, by);
        }
        /// <summary>
        /// Always asks for product "C", with the API's user id as the source. clientid is also
        /// passed as the trailing bytes, and Encoding.ASCII.GetBytes throws ArgumentNullException
        /// if it is null.
        /// </summary>
        public static bool SendGetAllMFHoldings(OnResponse OnGetAllMfHoldingsResponse, string clientid)
        {
            MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.GET_MF_HOLDINGS, new NorenApiResponse<HoldingInfoParam>(OnGetAllMfHoldingsResponse), MutualFundStores.NorenApi.GetRequestEndPoint());
            var getparam = new GetHoldingInfo{ AcctId = clientid, Product = "C", SrcUserId = MutualFundStores.NorenApi.GetUserId()};
             var olist = MutualFundUtils.ProtoSerialize<GetHoldingInfo>(getparam);

            var by = Encoding.ASCII.GetBytes(clientid);
            MutualFundStores.NorenApi.NorenApi_SendRequest("Get All MF Holdings", MutualFundStores.NorenApi.GetRequestEndPoint(), MutualFundConstants.GET_MF_HOLDINGS, olist, by);
            return true;
        }

        /// <summary>
        /// A sequence of 0 sends "FALSE" as the third argument, while any other value sends its
        /// digits, so 3 becomes "3". This goes through ReqApi, so ReqApi must be assigned.
        /// </summary>
        public static bool SendGetclientDetailsRequest(OnResponse Getclientdetailsres, int Reqseuence, string Accountid)
        {
            if (Reqseuence == 0)
                MutualFundStores.ReqApi.SendGetAccountDetails(Getclientdetailsres, Accountid, "FALSE");
            else
                MutualFundStores.ReqApi.SendGetAccountDetails(Getclientdetailsres, Accountid, Reqseuence.ToString());
            return true;
        }
        /// <summary>
        /// The group name travels twice, inside ConfigData.Group and as the trailing bytes. Name is
        /// set only when strName is non-empty, and strLog is prefixed with "Get " in the text
        /// passed to the send.
        /// </summary>
        public static void GetConfigData(OnResponse OnGetConfigData, string strGrpName, string strLog, string strName = "")
        {
            ConfigData objdata = new ConfigData();
            objdata.BrokerId = MutualFundStores.NorenApi.GetBrokerId();
            objdata.Group = strGrpName;
            if (!string.IsNullOrEmpty(strName))
                objdata.Name = strName;

            var objsend = MutualFundUtils.ProtoSerialize<ConfigData>(objdata);
            var by = Encoding.ASCII.GetBytes(strGrpName);

            MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.NOREN_GET_CONFIG_DATA, new NorenApiResponse<ConfigData>(OnGetConfigData), MutualFundStores.NorenApi.GetRequestEndPoint());
            MutualFundStores.NorenApi.NorenApi_SendRequest("Get " + strLog, MutualFundStores.NorenApi.GetRequestEndPoint(), MutualFundConstants.NOREN_GET_CONFIG_DATA, objsend, by);
        }

        /// <summary>
        /// Serialises before registering, unlike most methods here. Both steps still come before
        /// the send, and the reply is typed as KeyFields.
        /// </summary>
        public static void SendMandateRegRequest(OnResponse OnMandateRegResponse, MandateParams mndparams)
        {
            var olist = MutualFundUtils.ProtoSerialize<MandateParams>(mndparams);
            MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.NOREN_MANDATE_REG_REQUEST, new NorenApiResponse<KeyFields>(OnMandateRegResponse), MutualFundStores.NorenApi.GetRequestEndPoint());
            MutualFundStores.NorenApi.NorenApi_SendRequest("Mandate Reg", MutualFundStores.NorenApi.GetRequestEndPoint(), MutualFundConstants.NOREN_MANDATE_REG_REQUEST, olist);
        }

        /// <summary>
        /// Joins the tokens with "|" and adds no trailing separator, so ["a","b","c"] becomes
        /// "a|b|c" and an empty list gives an empty string. A null list throws in the foreach.
        /// </summary>
        public static void SendSaveMFWatchRequest(System.Collections.Generic.List<string> listtokens)
        {
            UserDataStore uds = new UserDataStore();
       
            string sdata = string.Empty;
            uds.User = MutualFundStores.uftactions.GetLoggedInUser();
            uds.Type = "MFWatchStore";
            uds.Name = "MFWatch";
            int i = 1;
            foreach (string str in listtokens)
            {
                sdata += str;
                if (i < listtokens.Count)
                    sdata += "|";
                i++;
            }
            uds.Data = sdata;
            var olist = MutualFundUtils.ProtoSerialize<UserDataStore>(uds);
            // No callback is registered for this request, and the text argument is null. The
            // endpoint comes from MutualFundStores.RequestEndPoint rather than
            // GetRequestEndPoint().
            MutualFundStores.NorenApi.NorenApi_SendRequest(null, MutualFundStores.RequestEndPoint, MutualFundConstants.NOREN_SEND_SAVEMW_REQUEST, olist);
        }
        /// <summary>
        /// Builds the same User, Type and Name values as SendSaveMFWatchRequest, so the two methods
        /// must be changed together. The reply comes back as a UserDataStore.
        /// </summary>
        public static void GetSavedMarketWatch(OnResponse OnGetSavedMarketWatch)
        {
            UserDataStore uds = new UserDataStore();
            uds.User = MutualFundStores.uftactions.GetLoggedInUser();
            uds.Type = "MFWatchStore"; uds.Name = "MFWatch";
            var olist = MutualFundUtils.ProtoSerialize<UserDataStore>(uds);
            MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.NOREN_GET_SAVED_MARKETWATCH, new NorenApiResponse<UserDataStore>(OnGetSavedMarketWatch), MutualFundStores.NorenApi.GetRequestEndPoint());
            MutualFundStores.NorenApi.NorenApi_SendRequest("Get Saved MF Watch", MutualFundStores.NorenApi.GetRequestEndPoint(), MutualFundConstants.NOREN_GET_SAVED_MARKETWATCH, olist);
        }
    }
}
