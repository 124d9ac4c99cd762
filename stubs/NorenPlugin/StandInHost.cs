// Stand-in for the trading terminal and its order server: creates the in-memory services that the
// terminal hands to a plug-in, all filled from the embedded seed HostSeed.json.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace NorenPlugin
{
    /// <summary>The terminal's part: its server link, actions and scrip database, made from the seed.</summary>
    public class StandInHost
    {
        public HostSeed Seed { get; }
        public INorenApi NorenApi { get; }
        public IOrderApi OrderApi { get; }
        public IReqApi ReqApi { get; }
        public IUFTActions Actions { get; }
        public IUFTDb Db { get; }

        public StandInHost()
        {
            Seed = HostSeed.Load();
            StandInActions actions = new StandInActions(Seed);
            StandInServer server = new StandInServer(Seed, actions.GetApplicationAppDataPath());
            NorenApi = server;
            OrderApi = server;
            ReqApi = server;
            Actions = actions;
            Db = new StandInDb(Seed);
        }
    }

    /// <summary>The seed: the logged-in user, the accounts, the BSTAR schemes, the watch groups and the holdings.</summary>
    public class HostSeed
    {
        public string UserId { get; set; }
        public string BrokerId { get; set; }
        public string RegionId { get; set; }
        public int Privilege { get; set; }
        public List<SeedAccount> Accounts { get; set; } = new List<SeedAccount>();
        public List<SeedScheme> Schemes { get; set; } = new List<SeedScheme>();
        public List<SeedGroup> Groups { get; set; } = new List<SeedGroup>();
        public List<SeedHolding> Holdings { get; set; } = new List<SeedHolding>();

        /// <summary>Reads the seed embedded in this assembly.</summary>
        public static HostSeed Load()
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("HostSeed.json"))
            {
                return JsonSerializer.Deserialize<HostSeed>(stream, new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip });
            }
        }
    }

    public class SeedAccount
    {
        public string AcctId { get; set; }
        public List<string> DpAcctNums { get; set; } = new List<string>();
    }

    /// <summary>A scheme; Nav and MinLotSize are in paisa.</summary>
    public class SeedScheme
    {
        public string Exch { get; set; }
        public string Token { get; set; }
        public string TradingSymbol { get; set; }
        public string CompanyName { get; set; }
        public long Nav { get; set; }
        public long MinLotSize { get; set; }
        public int PreciPoints { get; set; }
        public int Multiplier { get; set; }
        public int PriceMultiplier { get; set; }
        public int QtyPrecision { get; set; }
        public string MktInd { get; set; }
    }

    /// <summary>A predefined watch group: its name and the tokens of its schemes.</summary>
    public class SeedGroup
    {
        public string Name { get; set; }
        public List<string> Tokens { get; set; } = new List<string>();
    }

    /// <summary>A holding; Cost is in rupees.</summary>
    public class SeedHolding
    {
        public string AcctId { get; set; }
        public string Token { get; set; }
        public double Units { get; set; }
        public double Cost { get; set; }
    }
}
