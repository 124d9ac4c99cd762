using System.Collections.Generic;
using System.Windows;
using NorenPlugin;
using OmsOeControls;
using OmsProtos;
using ProtoBuf;

namespace MutualFundPlugin
{
    /// <summary>
    /// The scheme details received from the server, by "Exchange|Token"; purchase and modify read
    /// the NAV and quantity precision from here.
    /// </summary>
    public class ScripStore
    {
        private Dictionary<string, MFWatchItem> ScripInfoMap = new Dictionary<string, MFWatchItem>();

        /// <summary>
        /// Returns null for a scheme whose details have not arrived.
        /// </summary>
        public MFWatchItem GetScripInfo(string key)
        {
            MFWatchItem item;
            if (ScripInfoMap.TryGetValue(key, out item))
                return item;
            return null;
        }

        /// <summary>
        /// Turns the server's details into a watch row, with the NAV and minimum amount in rupees.
        /// A scheme already held keeps its row, updated, so a list that holds it sees the change.
        /// </summary>
        public MFWatchItem AddScripDetailsToWatch(Scripdetails details)
        {
            string key = details.ExchSeg + "|" + details.Token;
            MFWatchItem item = GetScripInfo(key);
            if (item == null)
            {
                item = new MFWatchItem();
                ScripInfoMap.Add(key, item);
            }
            item.scripinfo = new ScripData()
            {
                Exchange = details.ExchSeg,
                Token = details.Token,
                TradingSymbol = details.TradingSymbol,
                CompanyName = details.CompanyName,
                MinLotSize = details.MinLotSize,
                PreciPoints = details.PreciPoints,
                Multiplier = details.Multiplier,
                PriceMultiplier = details.PriceMultiplier
            };
            item.Exchange = details.ExchSeg;
            item.Token = details.Token;
            item.TradingSymbol = details.TradingSymbol;
            item.CompanyName = details.CompanyName;
            item.NAV = GeneralConvertor.ConvertPaisaToRupees(details.Nav, details.PreciPoints, details.Multiplier, details.PriceMultiplier);
            item.MinLotSize = GeneralConvertor.ConvertPaisaToRupees(details.MinLotSize, details.PreciPoints, details.Multiplier, details.PriceMultiplier);
            item.QtyPrecision = details.QtyPrecision;
            return item;
        }

        /// <summary>
        /// Keeps the details of a scheme requested by an order window or the order book.
        /// </summary>
        public void OnScripStoreInfoResponse(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            Scripdetails details = Response as Scripdetails;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!IsEndofResp)
                {
                    if (details != null)
                        AddScripDetailsToWatch(details);
                }
                else
                {
                    MutualFundStores.uftactions.AddLog("Response received for get scrip info", "REQUEST", ApiConstants.LogMsgType.RspHandlingFinished);
                }
            });
        }
    }
}
