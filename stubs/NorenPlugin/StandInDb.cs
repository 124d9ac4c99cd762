// Stand-in for the trading terminal's local scrip database: an in-memory SQLite table Tbl_Scrips
// filled from the seed's schemes.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace NorenPlugin
{
    public class StandInDb : IUFTDb
    {
        private const string Columns = "Exch, Token, TradingSymbol, CompanyName, MinLotSize, PreciPoints, Multiplier, PriceMultiplier";
        private readonly HostSeed seed;
        private readonly SqliteConnection conn;

        public StandInDb(HostSeed seed)
        {
            this.seed = seed;
            conn = new SqliteConnection("Data Source=:memory:");
            conn.Open();
            using (SqliteCommand create = conn.CreateCommand())
            {
                create.CommandText = "CREATE TABLE Tbl_Scrips (Exch TEXT, Token TEXT, TradingSymbol TEXT, CompanyName TEXT, MinLotSize INTEGER, PreciPoints INTEGER, Multiplier INTEGER, PriceMultiplier INTEGER, MktInd TEXT)";
                create.ExecuteNonQuery();
            }
            foreach (SeedScheme s in seed.Schemes)
            {
                using (SqliteCommand insert = conn.CreateCommand())
                {
                    insert.CommandText = "INSERT INTO Tbl_Scrips VALUES ($exch, $token, $sym, $name, $lot, $preci, $mult, $pmult, $mkt)";
                    insert.Parameters.AddWithValue("$exch", s.Exch);
                    insert.Parameters.AddWithValue("$token", s.Token);
                    insert.Parameters.AddWithValue("$sym", s.TradingSymbol);
                    insert.Parameters.AddWithValue("$name", s.CompanyName);
                    insert.Parameters.AddWithValue("$lot", s.MinLotSize);
                    insert.Parameters.AddWithValue("$preci", s.PreciPoints);
                    insert.Parameters.AddWithValue("$mult", s.Multiplier);
                    insert.Parameters.AddWithValue("$pmult", s.PriceMultiplier);
                    insert.Parameters.AddWithValue("$mkt", s.MktInd);
                    insert.ExecuteNonQuery();
                }
            }
        }

        public List<string> RunScripSearchQuery(string strQuery, string strColumn, int count)
        {
            List<string> result = new List<string>();
            lock (conn)
            {
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = strQuery;
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        while (result.Count < count && reader.Read())
                        {
                            result.Add(reader[strColumn].ToString());
                        }
                    }
                }
            }
            return result;
        }

        public List<ScripData> SearchScrips(string strExch, string strText, string strAdditionalCond, int count)
        {
            string sql = "SELECT " + Columns + " FROM Tbl_Scrips WHERE Exch = $exch AND (TradingSymbol LIKE $text OR CompanyName LIKE $text)";
            if (!string.IsNullOrWhiteSpace(strAdditionalCond))
                sql += " AND (" + strAdditionalCond + ")";
            sql += " ORDER BY TradingSymbol LIMIT $count";
            return ReadScrips(sql, ("$exch", strExch), ("$text", "%" + strText + "%"), ("$count", count));
        }

        public ScripData GetScrip(string strExch, string strToken)
        {
            string sql = "SELECT " + Columns + " FROM Tbl_Scrips WHERE Exch = $exch AND Token = $token";
            return ReadScrips(sql, ("$exch", strExch), ("$token", strToken)).FirstOrDefault();
        }

        public List<string> SearchAccounts(string strText)
        {
            return seed.Accounts.Select(a => a.AcctId)
                .Where(id => id.StartsWith(strText ?? string.Empty, System.StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        private List<ScripData> ReadScrips(string sql, params (string Name, object Value)[] parameters)
        {
            List<ScripData> result = new List<ScripData>();
            lock (conn)
            {
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    foreach (var p in parameters)
                        cmd.Parameters.AddWithValue(p.Name, p.Value ?? string.Empty);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result.Add(new ScripData
                            {
                                Exchange = reader.GetString(0),
                                Token = reader.GetString(1),
                                TradingSymbol = reader.GetString(2),
                                CompanyName = reader.GetString(3),
                                MinLotSize = reader.GetInt64(4),
                                PreciPoints = reader.GetInt32(5),
                                Multiplier = reader.GetInt32(6),
                                PriceMultiplier = reader.GetInt32(7)
                            });
                        }
                    }
                }
            }
            return result;
        }
    }
}
