using System.Collections.Generic;
using OmsProtos;

namespace MutualFundPlugin
{
    /// <summary>
    /// The client details received from the server, by account id.
    /// </summary>
    public class EntityStore
    {
        public static Dictionary<string, ClientDetails> ClientDetailsMap = new Dictionary<string, ClientDetails>();

        /// <summary>
        /// Newer details of an account replace the ones held.
        /// </summary>
        public void AddtoClientDetailsMap(ClientDetails details)
        {
            ClientDetailsMap[details.AcctId] = details;
        }
    }
}
