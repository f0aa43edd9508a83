// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    /// <summary>Carries the caller's device type number.</summary>
    public enum DeviceType
    {
    }
}
