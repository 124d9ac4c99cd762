// Stand-in for the trading terminal's link to its order server, and for that server: an in-memory
// server that keeps the orders and mandates sent to it, keeps the saved user data in a file of the
// host's app-data folder, and answers each request from the seed and from what was sent before.
// Replies come on a background thread after the send returns, one request after another, as a
// network server's would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using OmsProtos;
using ProtoBuf;

namespace NorenPlugin
{
    public class StandInServer : INorenApi, IReqApi, IOrderApi
    {
        private readonly HostSeed seed;
        private readonly object gate = new object();
        private readonly Dictionary<string, NorenApiResponseBase> handlers = new Dictionary<string, NorenApiResponseBase>();
        private readonly List<(string[] Keys, NorenApiSubscriptionBase Subscription)> subscriptions = new List<(string[], NorenApiSubscriptionBase)>();
        private readonly List<SafBroadcastParams> orders = new List<SafBroadcastParams>();
        private readonly Dictionary<string, UserDataStore> userData;
        private readonly string userDataFile;
        private ulong lastOrderNum = 24100000000;
        private int lastMandate = 1000;
        private Task queue = Task.CompletedTask;

        /// <summary>Reads the user data saved in the app-data folder by an earlier run.</summary>
        public StandInServer(HostSeed seed, string appDataPath)
        {
            this.seed = seed;
            userDataFile = Path.Combine(appDataPath, "StandInUserData.json");
            userData = File.Exists(userDataFile)
                ? JsonSerializer.Deserialize<Dictionary<string, UserDataStore>>(File.ReadAllText(userDataFile))
                : new Dictionary<string, UserDataStore>();
        }

        public string GetBrokerId() { return seed.BrokerId; }
        public string GetRegionId() { return seed.RegionId; }
        public string GetUserId() { return seed.UserId; }
        public string GetOrderEndPoint() { return "ORDER"; }
        public string GetRequestEndPoint() { return "REQUEST"; }

        public void Noren_AddToLog(string strMsg, string strType)
        {
            Log(strType, strMsg);
        }

        public void NorenApi_RegisterRequest(string strReqCode, NorenApiResponseBase response, string strEndPoint)
        {
            lock (gate)
            {
                handlers[strReqCode] = response;
            }
        }

        public void NorenApi_SendRequest(string strLog, string strEndPoint, string strReqCode, byte[] body)
        {
            NorenApi_SendRequest(strLog, strEndPoint, strReqCode, body, null);
        }

        public void NorenApi_SendRequest(string strLog, string strEndPoint, string strReqCode, byte[] body, byte[] echoBack)
        {
            Log(strEndPoint, strReqCode + (string.IsNullOrEmpty(strLog) ? string.Empty : " : " + strLog));
            NorenApiResponseBase handler;
            lock (gate)
            {
                handlers.TryGetValue(strReqCode, out handler);
            }
            Enqueue(() =>
            {
                List<IExtensible> replies = new List<IExtensible>();
                List<SafBroadcastParams> updates = new List<SafBroadcastParams>();
                string status;
                lock (gate)
                {
                    status = Answer(strReqCode, body, replies, updates);
                }
                Reply(handler, replies, status, echoBack);
                Broadcast(updates);
            });
        }

        public void NorenApi_AddSubscription(string strLog, string strEndPoint, string[] keys, NorenApiSubscriptionBase subscription)
        {
            Log(strEndPoint, strLog + " : " + string.Join("|", keys));
            lock (gate)
            {
                subscriptions.Add(((string[])keys.Clone(), subscription));
            }
        }

        public void SendGetAccountDetails(OnResponse handler, string strAcctId, string strEchoBack)
        {
            Log(GetRequestEndPoint(), "Get Account Details : " + strAcctId);
            byte[] echo = strEchoBack == null ? null : Encoding.ASCII.GetBytes(strEchoBack);
            Enqueue(() =>
            {
                SeedAccount acct = seed.Accounts.FirstOrDefault(a => a.AcctId == strAcctId);
                List<IExtensible> replies = new List<IExtensible>();
                if (acct != null)
                    replies.Add(new ClientDetails { AcctId = acct.AcctId, DpAcctNums = acct.DpAcctNums.ToList() });
                Reply(new NorenApiResponse<ClientDetails>(handler), replies, acct != null ? "0" : "5", echo);
            });
        }

        /// <summary>Runs the work after the earlier requests' work, on a pool thread.</summary>
        private void Enqueue(Action work)
        {
            lock (gate)
            {
                queue = queue.ContinueWith(_ =>
                {
                    try
                    {
                        work();
                    }
                    catch (Exception ex)
                    {
                        Log("SERVER", "Reply failed: " + ex);
                    }
                }, TaskScheduler.Default);
            }
        }

        private static void Reply(NorenApiResponseBase handler, List<IExtensible> replies, string status, byte[] echoBack)
        {
            if (handler == null)
                return;
            foreach (IExtensible message in replies)
                handler.Deliver(ToBytes(message), false, echoBack, null);
            handler.Deliver(null, true, echoBack, Encoding.ASCII.GetBytes(status));
        }

        /// <summary>Sends each order update to every subscription whose keys match the order's path.</summary>
        private void Broadcast(List<SafBroadcastParams> updates)
        {
            foreach (SafBroadcastParams order in updates)
            {
                string[] path = { "ANC_UPD", seed.BrokerId, seed.RegionId, order.UserId, order.AcctId };
                List<NorenApiSubscriptionBase> targets;
                lock (gate)
                {
                    targets = subscriptions
                        .Where(s => s.Keys.Length <= path.Length && s.Keys.Select((k, i) => k == "*" || k == path[i]).All(m => m))
                        .Select(s => s.Subscription).ToList();
                }
                byte[] bytes = ToBytes(order);
                foreach (NorenApiSubscriptionBase target in targets)
                    target.Deliver(bytes);
            }
        }

        /// <summary>Does what the request asks; fills the reply messages and order updates and returns the status text.</summary>
        private string Answer(string code, byte[] body, List<IExtensible> replies, List<SafBroadcastParams> updates)
        {
            switch (code)
            {
                case "smGtInf":
                {
                    GetScripInfo req = FromBytes<GetScripInfo>(body);
                    SeedScheme s = seed.Schemes.FirstOrDefault(x => x.Exch == req.ExchSeg && x.Token == req.Token);
                    if (s == null)
                        return "5";
                    replies.Add(new Scripdetails
                    {
                        ExchSeg = s.Exch, Token = s.Token, TradingSymbol = s.TradingSymbol, CompanyName = s.CompanyName,
                        Nav = s.Nav, MinLotSize = s.MinLotSize, PreciPoints = s.PreciPoints, Multiplier = s.Multiplier,
                        PriceMultiplier = s.PriceMultiplier, QtyPrecision = s.QtyPrecision
                    });
                    return "0";
                }
                case "swaPlcOrd":
                {
                    PlaceOrderParams req = FromBytes<PlaceOrderParams>(body);
                    SeedScheme s = seed.Schemes.FirstOrDefault(x => x.Exch == req.ExchSeg && x.TradingSymbol == req.TradingSymbol);
                    if (s == null)
                        return "1Unknown scheme " + req.ExchSeg + " " + req.TradingSymbol;
                    if (!seed.Accounts.Any(a => a.AcctId == req.AcctId))
                        return "1Unknown account " + req.AcctId;
                    SafBroadcastParams order = new SafBroadcastParams
                    {
                        NorenOrdNum = ++lastOrderNum, AcctId = req.AcctId, UserId = req.UserId, ExchSeg = s.Exch,
                        Token = s.Token, TradingSymbol = s.TradingSymbol, TransType = req.TransType, PriceType = req.PriceType,
                        PurchseType = req.PurchseType, Status = "New", QtyToFill = req.QtyToFill, PriceToFill = req.PriceToFill,
                        DpTrans = req.DpTrans, KycStatus = req.KycStatus, OrdRemarks = req.OrdRemarks, Frequency = req.Frequency,
                        StartDate = req.StartDate, NoOfInstallments = req.NoOfInstallments, MandateId = req.MandateId,
                        Brokerage = req.Brokerage, OrdEntryTime = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss")
                    };
                    orders.Add(order);
                    replies.Add(new OrderAck { NorenOrdNum = order.NorenOrdNum });
                    updates.Add(order);
                    return "0";
                }
                case "swaModOrd":
                {
                    ModifyOrderParams req = FromBytes<ModifyOrderParams>(body);
                    SafBroadcastParams order = orders.FirstOrDefault(o => o.NorenOrdNum == req.NorenOrdNum && o.Status == "New");
                    if (order == null)
                        return "1Order not found or not open";
                    order.QtyToFill = req.QtyToFill;
                    order.PriceToFill = req.PriceToFill;
                    replies.Add(new OrderAck { NorenOrdNum = order.NorenOrdNum });
                    updates.Add(order);
                    return "0";
                }
                case "swaCanOrd":
                {
                    CancelOrderParams req = FromBytes<CancelOrderParams>(body);
                    SafBroadcastParams order = orders.FirstOrDefault(o => o.NorenOrdNum == req.NorenOrdNum && o.Status == "New");
                    if (order == null)
                        return "1Order not found or not open";
                    order.Status = "Cancelled";
                    replies.Add(new OrderAck { NorenOrdNum = order.NorenOrdNum });
                    updates.Add(order);
                    return "0";
                }
                case "crGtAOrds":
                case "crGtAOrdsXSP":
                {
                    KeyFields req = FromBytes<KeyFields>(body);
                    string user = req.Keys.FirstOrDefault();
                    bool xsip = code == "crGtAOrdsXSP";
                    replies.AddRange(orders.Where(o => o.UserId == user && (o.PriceType == "XSIP") == xsip));
                    return "0";
                }
                case "crGtMHolInf":
                {
                    GetHoldingInfo req = FromBytes<GetHoldingInfo>(body);
                    if (!seed.Accounts.Any(a => a.AcctId == req.AcctId))
                        return "1Unknown account " + req.AcctId;
                    foreach (SeedHolding h in seed.Holdings.Where(x => x.AcctId == req.AcctId))
                    {
                        SeedScheme s = seed.Schemes.First(x => x.Token == h.Token);
                        double nav = s.Nav / 100.0;
                        replies.Add(new HoldingInfoParam
                        {
                            AcctId = h.AcctId, ExchSeg = s.Exch, Token = s.Token, TradingSymbol = s.TradingSymbol,
                            CompanyName = s.CompanyName, Units = h.Units, Cost = h.Cost, Nav = nav,
                            Value = Math.Round(h.Units * nav, 2)
                        });
                    }
                    return "0";
                }
                case "cfgGetGroup":
                {
                    ConfigData req = FromBytes<ConfigData>(body);
                    if (req.Group != "MFMktWatch")
                        return "5";
                    foreach (SeedGroup g in seed.Groups.Where(x => string.IsNullOrEmpty(req.Name) || x.Name == req.Name))
                    {
                        string value = string.Join("|", g.Tokens.Select(t => seed.Schemes.First(x => x.Token == t)).Select(x => x.Exch + "-" + x.Token));
                        replies.Add(new ConfigData { BrokerId = seed.BrokerId, Group = req.Group, Name = g.Name, Value = value });
                    }
                    return replies.Count > 0 ? "0" : "5";
                }
                case "udsStore":
                {
                    UserDataStore req = FromBytes<UserDataStore>(body);
                    userData[req.User + "|" + req.Type + "|" + req.Name] = req;
                    File.WriteAllText(userDataFile, JsonSerializer.Serialize(userData));
                    return "0";
                }
                case "udsGetData":
                {
                    UserDataStore req = FromBytes<UserDataStore>(body);
                    UserDataStore kept;
                    if (!userData.TryGetValue(req.User + "|" + req.Type + "|" + req.Name, out kept))
                        return "5";
                    replies.Add(kept);
                    return "0";
                }
                case "crMndteRg:BSTAR":
                {
                    MandateParams req = FromBytes<MandateParams>(body);
                    if (!seed.Accounts.Any(a => a.AcctId == req.AcctId))
                        return "1Unknown account " + req.AcctId;
                    KeyFields id = new KeyFields();
                    id.Keys.Add("MND" + (++lastMandate));
                    replies.Add(id);
                    return "0";
                }
                default:
                    return "1Unknown request " + code;
            }
        }

        private static byte[] ToBytes(IExtensible message)
        {
            MemoryStream stream = new MemoryStream();
            Serializer.NonGeneric.Serialize(stream, message);
            return stream.ToArray();
        }

        private static T FromBytes<T>(byte[] body)
        {
            return Serializer.Deserialize<T>(new MemoryStream(body ?? new byte[0]));
        }

        private static void Log(string strType, string strMsg)
        {
            Trace.WriteLine("[" + strType + "] " + strMsg);
            Console.WriteLine("[" + strType + "] " + strMsg);
        }
    }
}
