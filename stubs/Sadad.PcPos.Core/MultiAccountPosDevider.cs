// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>A sale's share for the linked account with that row number.</summary>
    public class MultiAccountPosDevider
    {
        public int Index { get; set; }
        public string Value { get; set; }
    }
}
