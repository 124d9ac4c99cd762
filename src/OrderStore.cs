using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using NorenPlugin;
using OmsOeControls;
using OmsProtos;
using ProtoBuf;

namespace MutualFundPlugin
{
    /// <summary>
    /// Puts the server's orders into the order books: the replies to a refresh and the order
    /// updates add a row, or replace the row with the same order number, in the normal book or,
    /// for an XSIP order, in the SIP book.
    /// </summary>
    public class OrderStore
    {
        /// <summary>
        /// The tokens whose scheme info has been requested into the ScripStore, so each is
        /// requested once.
        /// </summary>
        public static Dictionary<string, int> scripsmap = new Dictionary<string, int>();

        /// <summary>
        /// Turns an order of the server into a row: the price from paisa into rupees, the DP mode
        /// into its one-letter code, the KYC flag into Y or N; UIStatus is the order's status.
        /// </summary>
        public static MFOrderBookItem ToOrderBookItem(SafBroadcastParams order)
        {
            MFOrderBookItem item = new MFOrderBookItem();
            item.OrderNum = order.NorenOrdNum.ToString();
            item.Account = order.AcctId;
            item.Exchange = order.ExchSeg;
            item.Token = order.Token;
            item.TradingSymbol = order.TradingSymbol;
            item.TransType = order.TransType;
            item.PriceType = order.PriceType;
            item.PurchaseType = order.PurchseType;
            item.Qty = order.QtyToFill;
            item.Price = GeneralConvertor.ConvertPaisaToRupees(order.PriceToFill, 2, 1, 1);
            item.DpTrans = GetDpTransCode(order.DpTrans);
            item.FolioNo = order.FolioNo;
            item.EUIN = order.EUIN;
            item.kycstatus = order.KycStatus ? MutualFundConstants.CONST_YES : MutualFundConstants.CONST_NO;
            item.UIStatus = order.Status;
            item.Frequency = order.Frequency;
            item.StartDate = order.StartDate;
            item.NoOfInstallments = order.NoOfInstallments;
            item.MandateId = order.MandateId;
            item.OrderTime = order.OrdEntryTime;
            return item;
        }

        /// <summary>
        /// "CDSL" gives "C", "NSDL" "N" and "PHYSICAL" "P"; any other value is kept as it is.
        /// </summary>
        public static string GetDpTransCode(string dpTrans)
        {
            switch (dpTrans)
            {
                case MutualFundConstants.TXN_MODE_CDSL:
                    return MutualFundConstants.TXN_MODE_CDSL_C;
                case MutualFundConstants.TXN_MODE_NSDL:
                    return MutualFundConstants.TXN_MODE_NSDL_N;
                case MutualFundConstants.TXN_MODE_PHYSICAL:
                    return MutualFundConstants.TXN_MODE_PHYSICAL_P;
            }
            return dpTrans;
        }

        /// <summary>
        /// Adds the order to its book, or replaces the row with its order number, and asks once for
        /// its scheme's info so that a modify finds the NAV. Runs on the UI thread.
        /// </summary>
        public void AddOrUpdateOrder(SafBroadcastParams order)
        {
            MFOrderBookItem item = ToOrderBookItem(order);
            ObservableCollection<MFOrderBookItem> book;
            if (item.PriceType == MutualFundConstants.PRICETYPE_XSIP)
                book = MutualFundStores._viewSipOb.SipOrderList;
            else
                book = MutualFundStores._viewNormalOb.NormalOrderList;

            MFOrderBookItem row = book.FirstOrDefault(o => o.OrderNum == item.OrderNum);
            if (row == null)
                book.Add(item);
            else
                book[book.IndexOf(row)] = item;

            if (!string.IsNullOrEmpty(item.Token))
                RequestScripInfoOnce(item.Exchange, item.Token);
        }

        /// <summary>
        /// Asks for a scheme's info into the ScripStore, once per token.
        /// </summary>
        public static void RequestScripInfoOnce(string exch, string token)
        {
            if (!scripsmap.ContainsKey(token))
            {
                ReqHandler.Send_GetScripsInfoRequest(new OnResponse(MutualFundStores.scripstore.OnScripStoreInfoResponse), exch, token);
                scripsmap.Add(token, 0);
            }
        }

        /// <summary>
        /// The order updates of the subscription; they come on a background thread.
        /// </summary>
        public void OnMFOrderUpdate(IExtensible message)
        {
            SafBroadcastParams order = message as SafBroadcastParams;
            if (order == null)
                return;
            Application.Current.Dispatcher.Invoke(() =>
            {
                AddOrUpdateOrder(order);
            });
        }

        /// <summary>
        /// The replies to the normal and the XSIP order requests of a refresh. A book with no
        /// orders ('5', not found) shows no error.
        /// </summary>
        public void OnGetMFOrdersResponse(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            SafBroadcastParams order = Response as SafBroadcastParams;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!IsEndofResp)
                {
                    if (order != null)
                        AddOrUpdateOrder(order);
                }
                else
                {
                    if (Payload == null || Payload.Length == 0 || Payload[0] != '5')
                        MutualFundUtils.CheckForErrCode(Payload, "REQUEST");
                    MutualFundStores.uftactions.AddLog("Response received for Get All MF Orders", "REQUEST", ApiConstants.LogMsgType.RspHandlingFinished);
                }
            });
        }

        /// <summary>
        /// Sends the cancel of the row's order; the row's new status comes with the order update.
        /// </summary>
        public void CancelOrder(MFOrderBookItem row)
        {
            if (row == null)
                return;
            CancelOrderParams cop = new CancelOrderParams();
            cop.NorenOrdNum = GeneralConvertor.GetULongValue(row.OrderNum);
            cop.SrcUserId = MutualFundStores.NorenApi.GetUserId();
            cop.OrdSrc = "TT";
            OrderHandler.CancelMFOrder(new OnResponse(MutualFundStores._viewMForderentry.OnPlaceOrderResponse), cop);
        }
    }
}
