// Stand-in for the outside card-terminal library (see README): not project code.
using System.Collections.Generic;

namespace Sadad.PcPos.Core
{
    /// <summary>The items of a government identified sale.</summary>
    public class SaleIdProvider
    {
        public SaleIdProvider(List<SaleIdData> items)
        {
            Items = items;
        }

        public List<SaleIdData> Items { get; set; }
    }
}
