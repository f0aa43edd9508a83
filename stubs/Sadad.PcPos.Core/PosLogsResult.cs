// Stand-in for the outside card-terminal library (see README): not project code.
using System.Collections.Generic;

namespace Sadad.PcPos.Core
{
    /// <summary>The journal entries a log or search request found.</summary>
    public class PosLogsResult
    {
        public List<PosLogResult> Items { get; set; } = new List<PosLogResult>();
        public int PcPosStatusCode { get; set; }
        public string OrderId { get; set; }
    }
}
