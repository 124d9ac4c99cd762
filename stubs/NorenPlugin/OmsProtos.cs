// Stand-in for the order server's messages (namespace OmsProtos): protobuf-net contracts with the
// fields that the plug-in and the stand-in host set or read.
using System.Collections.Generic;
using ProtoBuf;

namespace OmsProtos
{
    /// <summary>An order to place: a purchase, an XSIP or a redemption.</summary>
    [ProtoContract]
    public class PlaceOrderParams : Extensible
    {
        [ProtoMember(1)] public string TradingSymbol { get; set; }
        [ProtoMember(2)] public string ExchSeg { get; set; }
        [ProtoMember(3)] public string TransType { get; set; }
        [ProtoMember(4)] public string PriceType { get; set; }
        [ProtoMember(5)] public string Product { get; set; }
        [ProtoMember(6)] public string OrdDuration { get; set; }
        [ProtoMember(7)] public string AcctId { get; set; }
        [ProtoMember(8)] public string UserId { get; set; }
        [ProtoMember(9)] public string OrdSrc { get; set; }
        [ProtoMember(10)] public string CustFirm { get; set; }
        [ProtoMember(11)] public double QtyToFill { get; set; }
        [ProtoMember(12)] public long PriceToFill { get; set; }
        [ProtoMember(13)] public string OrdRemarks { get; set; }
        [ProtoMember(14)] public string AccessType { get; set; }
        [ProtoMember(15)] public string PurchseType { get; set; }
        [ProtoMember(16)] public bool KycStatus { get; set; }
        [ProtoMember(17)] public string DpTrans { get; set; }
        [ProtoMember(18)] public string Frequency { get; set; }
        [ProtoMember(19)] public string StartDate { get; set; }
        [ProtoMember(20)] public int NoOfInstallments { get; set; }
        [ProtoMember(21)] public string MandateId { get; set; }
        [ProtoMember(22)] public long Brokerage { get; set; }
    }

    /// <summary>A change to an order that the server holds.</summary>
    [ProtoContract]
    public class ModifyOrderParams : Extensible
    {
        [ProtoMember(1)] public ulong NorenOrdNum { get; set; }
        [ProtoMember(2)] public string SrcUserId { get; set; }
        [ProtoMember(3)] public string OrdSrc { get; set; }
        [ProtoMember(4)] public string PriceType { get; set; }
        [ProtoMember(5)] public string OrdDuration { get; set; }
        [ProtoMember(6)] public double QtyToFill { get; set; }
        [ProtoMember(7)] public long PriceToFill { get; set; }
    }

    /// <summary>Cancels an order that the server holds.</summary>
    [ProtoContract]
    public class CancelOrderParams : Extensible
    {
        [ProtoMember(1)] public ulong NorenOrdNum { get; set; }
        [ProtoMember(2)] public string SrcUserId { get; set; }
        [ProtoMember(3)] public string OrdSrc { get; set; }
    }

    /// <summary>The server's acknowledgement of a place, modify or cancel.</summary>
    [ProtoContract]
    public class OrderAck : Extensible
    {
        [ProtoMember(1)] public ulong NorenOrdNum { get; set; }
    }

    /// <summary>An order as the order book and the order updates carry it.</summary>
    [ProtoContract]
    public class SafBroadcastParams : Extensible
    {
        [ProtoMember(1)] public ulong NorenOrdNum { get; set; }
        [ProtoMember(2)] public string AcctId { get; set; }
        [ProtoMember(3)] public string UserId { get; set; }
        [ProtoMember(4)] public string ExchSeg { get; set; }
        [ProtoMember(5)] public string Token { get; set; }
        [ProtoMember(6)] public string TradingSymbol { get; set; }
        [ProtoMember(7)] public string TransType { get; set; }
        [ProtoMember(8)] public string PriceType { get; set; }
        [ProtoMember(9)] public string PurchseType { get; set; }
        [ProtoMember(10)] public string Status { get; set; }
        [ProtoMember(11)] public double QtyToFill { get; set; }
        [ProtoMember(12)] public long PriceToFill { get; set; }
        [ProtoMember(13)] public string DpTrans { get; set; }
        [ProtoMember(14)] public string FolioNo { get; set; }
        [ProtoMember(15)] public string EUIN { get; set; }
        [ProtoMember(16)] public bool KycStatus { get; set; }
        [ProtoMember(17)] public string OrdRemarks { get; set; }
        [ProtoMember(18)] public string Frequency { get; set; }
        [ProtoMember(19)] public string StartDate { get; set; }
        [ProtoMember(20)] public int NoOfInstallments { get; set; }
        [ProtoMember(21)] public string MandateId { get; set; }
        [ProtoMember(22)] public long Brokerage { get; set; }
        [ProtoMember(23)] public string OrdEntryTime { get; set; }
    }

    /// <summary>A list of keys: the user of a book request, the id of a new mandate.</summary>
    [ProtoContract]
    public class KeyFields : Extensible
    {
        [ProtoMember(1)] public List<string> Keys { get; set; } = new List<string>();
    }

    /// <summary>Asks for one scheme's details.</summary>
    [ProtoContract]
    public class GetScripInfo : Extensible
    {
        [ProtoMember(1)] public string ExchSeg { get; set; }
        [ProtoMember(2)] public string Token { get; set; }
    }

    /// <summary>A scheme's details; Nav and MinLotSize are in paisa, QtyPrecision is the number of decimals of its units.</summary>
    [ProtoContract]
    public class Scripdetails : Extensible
    {
        [ProtoMember(1)] public string ExchSeg { get; set; }
        [ProtoMember(2)] public string Token { get; set; }
        [ProtoMember(3)] public string TradingSymbol { get; set; }
        [ProtoMember(4)] public string CompanyName { get; set; }
        [ProtoMember(5)] public long Nav { get; set; }
        [ProtoMember(6)] public long MinLotSize { get; set; }
        [ProtoMember(7)] public int PreciPoints { get; set; }
        [ProtoMember(8)] public int Multiplier { get; set; }
        [ProtoMember(9)] public int PriceMultiplier { get; set; }
        [ProtoMember(10)] public int QtyPrecision { get; set; }
    }

    /// <summary>Asks for an account's holdings.</summary>
    [ProtoContract]
    public class GetHoldingInfo : Extensible
    {
        [ProtoMember(1)] public string AcctId { get; set; }
        [ProtoMember(2)] public string Product { get; set; }
        [ProtoMember(3)] public string SrcUserId { get; set; }
    }

    /// <summary>One holding of an account, in rupees and units.</summary>
    [ProtoContract]
    public class HoldingInfoParam : Extensible
    {
        [ProtoMember(1)] public string AcctId { get; set; }
        [ProtoMember(2)] public string ExchSeg { get; set; }
        [ProtoMember(3)] public string Token { get; set; }
        [ProtoMember(4)] public string TradingSymbol { get; set; }
        [ProtoMember(5)] public string CompanyName { get; set; }
        [ProtoMember(6)] public double Units { get; set; }
        [ProtoMember(7)] public double Cost { get; set; }
        [ProtoMember(8)] public double Nav { get; set; }
        [ProtoMember(9)] public double Value { get; set; }
    }

    /// <summary>A broker's configuration entry; a watch group's Value is its schemes as "Exchange-Token" joined by '|'.</summary>
    [ProtoContract]
    public class ConfigData : Extensible
    {
        [ProtoMember(1)] public string BrokerId { get; set; }
        [ProtoMember(2)] public string Group { get; set; }
        [ProtoMember(3)] public string Name { get; set; }
        [ProtoMember(4)] public string Value { get; set; }
    }

    /// <summary>A SIP mandate to register; Amount is in paisa, dates are dd-MM-yyyy.</summary>
    [ProtoContract]
    public class MandateParams : Extensible
    {
        [ProtoMember(1)] public string AcctId { get; set; }
        [ProtoMember(2)] public string SrcUserId { get; set; }
        [ProtoMember(3)] public long Amount { get; set; }
        [ProtoMember(4)] public string AccountType { get; set; }
        [ProtoMember(5)] public string MandateType { get; set; }
        [ProtoMember(6)] public string StartDate { get; set; }
        [ProtoMember(7)] public string EndDate { get; set; }
    }

    /// <summary>A user's saved data, by Type and Name.</summary>
    [ProtoContract]
    public class UserDataStore : Extensible
    {
        [ProtoMember(1)] public string User { get; set; }
        [ProtoMember(2)] public string Type { get; set; }
        [ProtoMember(3)] public string Name { get; set; }
        [ProtoMember(4)] public string Data { get; set; }
    }

    /// <summary>An account's details.</summary>
    [ProtoContract]
    public class ClientDetails : Extensible
    {
        [ProtoMember(1)] public string AcctId { get; set; }
        [ProtoMember(2)] public List<string> DpAcctNums { get; set; } = new List<string>();
    }
}
