/*
 * Runs one sale on a terminal from the command line: the first three arguments give the IP, port
 * and amount. It sets up the control, sets connection type 1 and those three values, then makes a
 * blocking sale call. It prints the result's status, response code, amount, reference numbers,
 * card number, date, time, and terminal and merchant ids.
 */
using System;
using PcPosActivex;

namespace Example
{
    /// <summary>
    /// A COM client's part: mono Example.exe IP PORT AMOUNT runs one sale on the terminal.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var control = new PcPosActivexControl();
            control.NewPcPos();
            control.ConnectionType = 1;
            control.Ip = args[0];
            // int.Parse throws if the port is not a whole number, and fewer than three arguments
            // throw at args before any connection is tried.
            control.Port = int.Parse(args[1]);
            control.Amount = args[2];
            var result = control.SyncSaleTransaction();
            Console.WriteLine("Status: " + result.PcPosStatusCode + " " + result.PcPosStatus);
            Console.WriteLine("ResponseCode: " + result.ResponseCode + " " + result.ResponseCodeMessage);
            Console.WriteLine("Amount: " + result.Amount);
            Console.WriteLine("Rrn: " + result.Rrn);
            Console.WriteLine("TransactionNo: " + result.TransactionNo);
            Console.WriteLine("CardNo: " + result.CardNo);
            Console.WriteLine("Date: " + result.TransactionDate + " " + result.TransactionTime);
            Console.WriteLine("Terminal: " + result.TerminalId + " Merchant: " + result.MerchantId);
        }
    }
}
