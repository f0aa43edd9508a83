// Stand-in for the outside card-terminal library (see README): not project code.
using System.Collections.Generic;

namespace Sadad.PcPos.Core
{
    /// <summary>The terminals a discovery found.</summary>
    public class DiscoveryResult
    {
        public List<PosDevice> Devices { get; set; } = new List<PosDevice>();
    }
}
