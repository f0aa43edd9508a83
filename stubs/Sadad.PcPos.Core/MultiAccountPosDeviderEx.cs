// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>A sale's share for the linked account with that IBAN.</summary>
    public class MultiAccountPosDeviderEx
    {
        public string Iban { get; set; }
        public string Value { get; set; }
    }
}
