// Stand-in for the trading terminal's plug-in SDK: the API interfaces, delegates and small types
// that the terminal (the host) hands to a plug-in. The real SDK ships with the terminal and can't
// be had; these carry only the members the plug-in calls.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using ProtoBuf;

namespace NorenPlugin
{
    /// <summary>
    /// A reply handler: called once for each message of a reply with IsEndofResp false, then once
    /// with IsEndofResp true, a null message and the status in Payload[0].
    /// </summary>
    public delegate void OnResponse(IExtensible Response, bool IsEndofResp, byte[] EchoBack, byte[] Payload);

    /// <summary>An update that arrives on a subscription, outside any request.</summary>
    public delegate void OnElseMessage(IExtensible Message);

    /// <summary>A registered reply handler that decodes the reply's bytes before calling it.</summary>
    public abstract class NorenApiResponseBase
    {
        public abstract void Deliver(byte[] body, bool IsEndofResp, byte[] EchoBack, byte[] Payload);
    }

    /// <summary>Decodes each reply message as T and hands it to the plug-in's handler.</summary>
    public class NorenApiResponse<T> : NorenApiResponseBase where T : IExtensible
    {
        private readonly OnResponse handler;

        public NorenApiResponse(OnResponse handler)
        {
            this.handler = handler;
        }

        public override void Deliver(byte[] body, bool IsEndofResp, byte[] EchoBack, byte[] Payload)
        {
            IExtensible message = body == null ? null : Serializer.Deserialize<T>(new MemoryStream(body));
            handler(message, IsEndofResp, EchoBack, Payload);
        }
    }

    /// <summary>A subscription's handler that decodes each update before calling it.</summary>
    public abstract class NorenApiSubscriptionBase
    {
        public abstract void Deliver(byte[] body);
    }

    /// <summary>Decodes each update as T and hands it to the plug-in's handler.</summary>
    public class NorenApiSubscription<T> : NorenApiSubscriptionBase where T : IExtensible
    {
        private readonly OnElseMessage handler;

        public NorenApiSubscription(OnElseMessage handler)
        {
            this.handler = handler;
        }

        public override void Deliver(byte[] body)
        {
            handler(Serializer.Deserialize<T>(new MemoryStream(body)));
        }
    }

    /// <summary>The terminal's link to its servers.</summary>
    public interface INorenApi
    {
        string GetBrokerId();
        string GetRegionId();
        string GetUserId();
        string GetOrderEndPoint();
        string GetRequestEndPoint();
        /// <summary>Registering under a code replaces the handler registered before under it.</summary>
        void NorenApi_RegisterRequest(string strReqCode, NorenApiResponseBase response, string strEndPoint);
        void NorenApi_SendRequest(string strLog, string strEndPoint, string strReqCode, byte[] body);
        /// <summary>The echo bytes come back with every call of the reply's handler.</summary>
        void NorenApi_SendRequest(string strLog, string strEndPoint, string strReqCode, byte[] body, byte[] echoBack);
        void NorenApi_AddSubscription(string strLog, string strEndPoint, string[] keys, NorenApiSubscriptionBase subscription);
        void Noren_AddToLog(string strMsg, string strType);
    }

    /// <summary>Ready-made requests of the terminal.</summary>
    public interface IReqApi
    {
        /// <summary>Replies with the account's ClientDetails; strEchoBack comes back as the echo.</summary>
        void SendGetAccountDetails(OnResponse handler, string strAcctId, string strEchoBack);
    }

    /// <summary>The terminal's order API; the plug-in sends its orders through INorenApi instead.</summary>
    public interface IOrderApi
    {
    }

    /// <summary>The terminal's local scrip database.</summary>
    public interface IUFTDb
    {
        /// <summary>Runs the SQL as given and returns the column's values of at most count rows.</summary>
        List<string> RunScripSearchQuery(string strQuery, string strColumn, int count);
        /// <summary>Schemes of the exchange whose symbol or name holds the text, with an extra SQL condition.</summary>
        List<ScripData> SearchScrips(string strExch, string strText, string strAdditionalCond, int count);
        ScripData GetScrip(string strExch, string strToken);
        /// <summary>Account ids that start with the text.</summary>
        List<string> SearchAccounts(string strText);
    }

    /// <summary>The terminal's services to a plug-in.</summary>
    public interface IUFTActions
    {
        int GetUserPrivilege();
        ObservableCollection<string> GetAccountIds();
        string GetLoggedInUser();
        void AddLog(string strMsg, string strType);
        void AddLog(string strMsg, string strType, ApiConstants.LogMsgType msgType);
        void ShowMessageBox(Window owner, string strTitle, string strMsg, ApiConstants.IconType icon);
        /// <summary>Shows a plug-in window: a WindowBase as its own window, a UFT_DockWindow inside a host window.</summary>
        void InvokeWindow(object window, bool bModal);
        string GetApplicationAppDataPath();
        /// <summary>Refuses an empty, zero or negative value with a message and puts the focus on the box.</summary>
        bool ORD_ValidatePrice(string strValue, ScripData scrip, Control editBox, Window owner, string strFieldName);
    }

    /// <summary>What the terminal asks of a plug-in that it loads.</summary>
    public interface INorenPlugin
    {
        string GetPluginRole();
        string GetPluginVersion();
        string GetPluginBuildNum();
        int GetPluginSchema();
        /// <summary>The names of the windows that GetPluginWindow hands out.</summary>
        string[] GetPluginWindowNames();
        void InitPlugin(INorenApi norenApi, IOrderApi orderApi, IReqApi reqApi, IUFTActions uftActions, IUFTDb uftDb);
        /// <summary>A WindowBase or a UFT_DockWindow, for the host to show through IUFTActions.InvokeWindow.</summary>
        object GetPluginWindow(string strName);
    }

    public static class ApiConstants
    {
        public enum IconType
        {
            Info,
            Error
        }

        public enum LogMsgType
        {
            Info,
            Error,
            RspHandlingFinished
        }
    }

    /// <summary>A scrip (here a scheme) as the terminal's database holds it; prices are in paisa.</summary>
    public class ScripData
    {
        public string Exchange { get; set; }
        public string Token { get; set; }
        public string TradingSymbol { get; set; }
        public string CompanyName { get; set; }
        public long MinLotSize { get; set; }
        public int PreciPoints { get; set; }
        public int Multiplier { get; set; }
        public int PriceMultiplier { get; set; }
    }

    /// <summary>A market watch update of the terminal; the plug-in's watch takes none of its fields.</summary>
    public class MwItem
    {
    }
}
