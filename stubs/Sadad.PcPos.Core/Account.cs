// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>One linked account.</summary>
    public class Account
    {
        public string Iban { get; set; }
        public int RowNo { get; set; }
    }
}
