// Stand-in for the card terminal (see README): not project code.
using System;
using System.Threading;

namespace PosTerminal
{
    /// <summary>
    /// mono PosTerminal.exe PORT [--terminal-id ID] [--merchant-id ID] [--merchant-name NAME]
    /// [--card-no NUMBER] [--ibans IBAN,IBAN] [--delay MS]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var terminal = new Terminal();
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                var value = args[i + 1];
                switch (args[i])
                {
                    case "--terminal-id": terminal.TerminalId = value; break;
                    case "--merchant-id": terminal.MerchantId = value; break;
                    case "--merchant-name": terminal.MerchantName = value; break;
                    case "--card-no": terminal.CardNo = value; break;
                    case "--ibans": terminal.Ibans = value.Split(','); break;
                    case "--delay": terminal.Delay = int.Parse(value); break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }
            Console.WriteLine("Terminal stand-in listening on 127.0.0.1:" + terminal.Start(int.Parse(args[0])));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
