using System;
using System.IO;
using System.Threading.Tasks;
using PcPosActivex;
using PosTerminal;
using Xunit;

namespace PcPosActivex.Tests
{
    /// <summary>
    /// A control joined as a COM client joins it, to a terminal stand-in of its own on a free
    /// loopback port.
    /// </summary>
    public abstract class ControlTest : IDisposable
    {
        protected readonly Terminal Terminal = new Terminal();
        protected readonly PcPosActivexControl Control = new PcPosActivexControl();

        protected ControlTest()
        {
            Control.NewPcPos();
            Control.ConnectionType = 1;
            Control.Ip = "127.0.0.1";
            Control.Port = Terminal.Start(0);
        }

        public void Dispose()
        {
            Terminal.Stop();
        }

        /// <summary>What the log file of the caught errors holds now.</summary>
        protected static string LogText()
        {
            var logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                       "Sadad", "PcPos", "Log", "PcPosLog.Dat");
            return File.Exists(logFile) ? File.ReadAllText(logFile) : "";
        }

        protected PcPosTransactionResult SaleEvent(Action start)
        {
            return Raised<PcPosTransactionResult>(h => Control.OnSaleResultEvent += r => h(r), start);
        }

        /// <summary>Runs start and returns what the event subscribed to hands on.</summary>
        protected static T Raised<T>(Action<Action<T>> subscribe, Action start)
        {
            var raised = new TaskCompletionSource<T>();
            subscribe(result => raised.TrySetResult(result));
            start();
            Assert.True(raised.Task.Wait(10000), "the event was not raised");
            return raised.Task.Result;
        }
    }
}
