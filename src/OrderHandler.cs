/*
 * Sends mutual fund order requests and sets up the live order-update subscription through the
 * shared NorenApi instance. Place, modify and cancel share one pattern: register the caller's
 * callback under the request name on the order endpoint, serialise the parameters with
 * ProtoSerialize, then send. Each returns true regardless of outcome, so any result arrives only
 * through the callback. AddOrderSubscription chooses subscription keys from the user's privilege
 * level.
 */
using NorenPlugin;
using OmsProtos;

namespace MutualFundPlugin
{
    public static  class OrderHandler
    {
        /// <summary>
        /// Registration comes before the send so the callback is already paired with PLACE_MF_ORDER
        /// when the reply arrives. sMsg becomes the first argument of NorenApi_SendRequest and is
        /// empty if the caller omits it.
        /// </summary>
        public static bool PlaceMFOrder(OnResponse OnGetPlaceOrderResponse, PlaceOrderParams orderparams,string sMsg="")
        {
            MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.PLACE_MF_ORDER, new NorenApiResponse<OrderAck>(OnGetPlaceOrderResponse), MutualFundStores.NorenApi.GetOrderEndPoint());
            var olist = MutualFundUtils.ProtoSerialize<PlaceOrderParams>(orderparams);
            MutualFundStores.NorenApi.NorenApi_SendRequest(sMsg, MutualFundStores.NorenApi.GetOrderEndPoint(), MutualFundConstants.PLACE_MF_ORDER, olist);
            return true;
        }

        /// <summary>
        /// Same pattern as PlaceMFOrder under MODIFY_MF_ORDER; the reply is again expected as an
        /// OrderAck.
        /// </summary>
        public static bool ModifyMFOrder(OnResponse OnGetModifyOrderResponse, ModifyOrderParams orderparams,string sMsg="")
        {
            MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.MODIFY_MF_ORDER, new NorenApiResponse<OrderAck>(OnGetModifyOrderResponse), MutualFundStores.NorenApi.GetOrderEndPoint());
            var olist = MutualFundUtils.ProtoSerialize<ModifyOrderParams>(orderparams);
            MutualFundStores.NorenApi.NorenApi_SendRequest(sMsg, MutualFundStores.NorenApi.GetOrderEndPoint(), MutualFundConstants.MODIFY_MF_ORDER, olist);
            return true;
        }

        /// <summary>
        /// Unlike place and modify, this takes no text argument and always sends the fixed text
        /// "Cancel MF Order".
        /// </summary>
        public static bool CancelMFOrder(OnResponse OnGetcancelOrderResponse, CancelOrderParams orderparams)
        {
            MutualFundStores.NorenApi.NorenApi_RegisterRequest(MutualFundConstants.CANCEL_MF_ORDER, new NorenApiResponse<OrderAck>(OnGetcancelOrderResponse), MutualFundStores.NorenApi.GetOrderEndPoint());
            var olist = MutualFundUtils.ProtoSerialize<CancelOrderParams>(orderparams);
            MutualFundStores.NorenApi.NorenApi_SendRequest("Cancel MF Order", MutualFundStores.NorenApi.GetOrderEndPoint(), MutualFundConstants.CANCEL_MF_ORDER, olist);
            return true;
        }

        /// <summary>
        /// Each privilege level adds one more narrowing key after the subscription name; for
        /// example, level 3 yields [ANC_UPD, broker id, region id].
        /// </summary>
        public static bool AddOrderSubscription(OnElseMessage OnElseUpdate)
        {
            string[] keys = null;
            switch (MutualFundStores.uftactions.GetUserPrivilege())
            {
                case 1: // for master account
                    keys = new string[1] { MutualFundConstants.NOREN_MF_ORD_SUB };
                    break;
                case 2: // for admin
                    keys = new string[2] { MutualFundConstants.NOREN_MF_ORD_SUB, MutualFundStores.NorenApi.GetBrokerId() };
                    break;
                case 3: // for region admin
                    keys = new string[3] { MutualFundConstants.NOREN_MF_ORD_SUB, MutualFundStores.NorenApi.GetBrokerId(), MutualFundStores.NorenApi.GetRegionId() };
                    break;
                // Level 4 puts "*" in the region slot, so it covers every region for this broker
                // and the given user id.
                case 4:
                    keys = new string[4] { MutualFundConstants.NOREN_MF_ORD_SUB, MutualFundStores.NorenApi.GetBrokerId(), "*", MutualFundStores.NorenApi.GetUserId() };
                    break;
            }
            // Privilege is read again here, and level 5 is handled outside the switch. For
            // example, accounts A1 and A2 give two subscriptions, keyed [ANC_UPD,*,*,*,A1] and
            // then [ANC_UPD,*,*,*,A2].
            if (MutualFundStores.uftactions.GetUserPrivilege() == 5)
            {
                keys = new string[5] { MutualFundConstants.NOREN_MF_ORD_SUB, "*", "*", "*", "*" };
                if (MutualFundStores.uftactions.GetAccountIds() != null && MutualFundStores.uftactions.GetAccountIds().Count > 0)
                {
                    for (int iter = 0; iter < MutualFundStores.uftactions.GetAccountIds().Count; iter++)
                    {
                        // One array is reused for every account, with only its last slot rewritten
                        // before each AddSubscription call.
                        keys[4] = MutualFundStores.uftactions.GetAccountIds()[iter];
                        MutualFundStores.NorenApi.NorenApi_AddSubscription("MF Order Updates", MutualFundStores.NorenApi.GetOrderEndPoint(), keys, new NorenApiSubscription<SafBroadcastParams>(OnElseUpdate));
                    }
                }
            }
            else if (keys == null)
            {
                return false;
            }
            else 
                MutualFundStores.NorenApi.NorenApi_AddSubscription("MF Order Updates", MutualFundStores.NorenApi.GetOrderEndPoint(), keys, new NorenApiSubscription<SafBroadcastParams>(OnElseUpdate));
            MutualFundStores.uftactions.AddLog("Subscribed for MF Order Updates", "ORDER");
            return true;
        }

    }
}
