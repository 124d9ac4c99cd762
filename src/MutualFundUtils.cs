using System;
using System.IO;
using System.Text;
using NorenPlugin;
using OmsProtos;
using ProtoBuf;

namespace MutualFundPlugin
{
    /// <summary>
    /// Helpers shared by the requests and reply handlers.
    /// </summary>
    public static class MutualFundUtils
    {
        public static byte[] ProtoSerialize<T>(T record)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.Serialize(stream, record);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The units that the amount buys at the NAV, rounded down to the scheme's quantity
        /// precision (its number of decimals); for example 5000 at 125.5 with precision 3 gives
        /// 39.840. A NAV of 0 buys nothing.
        /// </summary>
        public static double GetPurchaseQtyToFill(double nav, double qtyPrecision, double amount)
        {
            if (nav <= 0)
                return 0;
            decimal factor = (decimal)Math.Pow(10, qtyPrecision);
            return (double)(Math.Floor((decimal)amount / (decimal)nav * factor) / factor);
        }

        /// <summary>
        /// Tells the user the order number of an acknowledgement.
        /// </summary>
        public static void BuildOrderAckMsg(OrderAck ordack)
        {
            if (ordack == null)
                return;
            string msg = "Order Number : " + ordack.NorenOrdNum;
            MutualFundStores.uftactions.AddLog("Order Acknowledged, " + msg, "ORDER", ApiConstants.LogMsgType.Info);
            MutualFundStores.uftactions.ShowMessageBox(null, "Order Acknowledgement", msg, ApiConstants.IconType.Info);
        }

        /// <summary>
        /// Reads the status of a reply's final payload: ' ' or '0' is fine and returns true. Any
        /// other status is logged and shown with the text that follows it, and returns false.
        /// </summary>
        public static bool CheckForErrCode(byte[] Payload, string strType)
        {
            if (Payload == null || Payload.Length == 0)
                return true;
            char cErrCode = (char)Payload[0];
            if (cErrCode == ' ' || cErrCode == '0')
                return true;
            string sErr = Encoding.ASCII.GetString(Payload, 1, Payload.Length - 1);
            if (string.IsNullOrEmpty(sErr))
                sErr = cErrCode == '5' ? "Not Found" : "Error Code : " + cErrCode;
            MutualFundStores.uftactions.AddLog(sErr, strType, ApiConstants.LogMsgType.Error);
            MutualFundStores.uftactions.ShowMessageBox(null, "Error", sErr, ApiConstants.IconType.Error);
            return false;
        }
    }
}
