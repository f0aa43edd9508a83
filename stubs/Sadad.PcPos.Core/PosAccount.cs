// Stand-in for the outside card-terminal library (see README): not project code.
using System.Collections.Generic;

namespace Sadad.PcPos.Core
{
    /// <summary>The accounts linked to a terminal.</summary>
    public class PosAccount
    {
        public List<Account> Accounts { get; set; } = new List<Account>();
        public int PcPosStatusCode { get; set; }
        public string OrderId { get; set; }
    }
}
