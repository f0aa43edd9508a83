// Stand-in for the outside card-terminal library (see README): not project code.
using System;
using Sadad.PcPos.Core.Jobs;

namespace Sadad.PcPos.Core
{
    /// <summary>
    /// Finds the terminal listening on this machine's loopback at a port.
    /// </summary>
    public class PcPosDiscovery
    {
        public event EventHandler<DiscoveryResult> OnSearchPcPos;

        public void SearchPcPos(int port, int timeout, PcPosOperationMode mode, JobCancellationTokenSource token)
        {
            var result = new DiscoveryResult();
            if (token == null || !token.IsCancellationRequested)
            {
                var pcPos = new PcPosBusiness
                {
                    ConnectionType = PcPosConnectionType.Ethernet,
                    Ip = "127.0.0.1",
                    Port = port,
                    RetryTimeOut = new[] { timeout },
                    ResponseTimeOut = new[] { timeout }
                };
                var device = pcPos.SyncGetPosDeviceInfo();
                if (device.TerminalId != null) result.Devices.Add(device);
            }
            if (OnSearchPcPos != null) OnSearchPcPos(this, result);
        }
    }
}
