// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.PcPos.Core
{
    public enum PcPosConnectionType
    {
        SerialPort,
        Ethernet
    }
}
