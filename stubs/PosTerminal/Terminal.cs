// Stand-in for the card terminal (see README): not project code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sadad.PcPos.Core;

namespace PosTerminal
{
    /// <summary>
    /// Listens on 127.0.0.1 and answers each connection's one JSON request with one JSON line,
    /// keeping a journal of the purchases and bills it answered.
    /// </summary>
    public class Terminal
    {
        #region Settings

        public string TerminalId { get; set; } = "10000001";
        public string MerchantId { get; set; } = "100000000000001";
        public string MerchantName { get; set; } = "PcPos test shop";
        public string CardNo { get; set; } = "6037990000001234";
        public string[] Ibans { get; set; } = { "IR000000000000000000000001", "IR000000000000000000000002" };
        /// <summary>The customer's time at the keypad before each answer, in ms.</summary>
        public int Delay { get; set; }

        #endregion

        #region Fields

        readonly List<PosResult> journal = new List<PosResult>();
        TcpListener listener;
        int trace = (int)DateTime.Now.TimeOfDay.TotalSeconds;

        #endregion

        #region Listening

        /// <summary>Starts listening on the port (0: a free one) and returns the port.</summary>
        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
            return Endpoint.Port;
        }

        public void Stop()
        {
            listener.Stop();
        }

        IPEndPoint Endpoint { get { return (IPEndPoint)listener.LocalEndpoint; } }

        void Listen()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(state => Serve(client));
                }
            }
            catch (Exception)
            {
                // stopped
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var request = JObject.Parse(new StreamReader(stream).ReadLine());
                    Thread.Sleep(Delay);
                    var writer = new StreamWriter(stream);
                    writer.WriteLine(JsonConvert.SerializeObject(Answer(request)));
                    writer.Flush();
                }
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception.Message);
            }
        }

        #endregion

        #region Answers

        object Answer(JObject request)
        {
            var orderId = (string)request["OrderId"];
            switch ((string)request["Job"])
            {
                case "Bill":
                    return Bill(request);
                case "CardInfo":
                    return new PosCardInfoResult
                    {
                        CardNo = MaskedCardNo, CardInfo = CardInfoValue,
                        CardInfoN16 = BitConverter.ToString(CardHash, 0, 8).Replace("-", ""),
                        TerminalId = TerminalId, MerchantId = MerchantId, OrderId = orderId
                    };
                case "Logs":
                    var type = (string)request["LogType"];
                    return new PosLogsResult { Items = Journal(entry => entry.TransactionType == type)
                                                           .Take(int.Parse((string)request["Count"])).ToList(),
                                               OrderId = orderId };
                case "Search":
                    var search = request["Search"] as JObject;
                    return new PosLogsResult { Items = Journal(entry => search == null || Matches(JObject.FromObject(entry), search)).ToList(),
                                               OrderId = orderId };
                case "Device":
                    return new PosDevice
                    {
                        Header = "PcPos", MerchantName = MerchantName, IpAddress = Endpoint.Address.ToString(),
                        Port = Endpoint.Port.ToString(), TerminalId = TerminalId, MerchantId = MerchantId,
                        BrandModel = "PosTerminal stand-in"
                    };
                case "Accounts":
                    return new PosAccount { Accounts = Ibans.Select((iban, i) => new Account { Iban = iban, RowNo = i + 1 }).ToList(),
                                            OrderId = orderId };
                default:
                    return Purchase(request);
            }
        }

        PosResult Purchase(JObject request)
        {
            var amount = (string)request["Amount"];
            var cardInfo = (string)request["CardInfo"];
            var job = (string)request["Job"];
            long rials;
            if (!long.TryParse(amount, NumberStyles.None, CultureInfo.InvariantCulture, out rials) || rials <= 0)
                return Reply(request, amount, "Sale", "13", "The amount is not a positive whole number of rials");
            if (!string.IsNullOrEmpty(cardInfo) && cardInfo != CardInfoValue)
                return Reply(request, amount, "Sale", "62", "This card is not the one the sale is restricted to");
            if ((job == "Identified" || job == "Government") && string.IsNullOrEmpty((string)request["SaleId"])
                && !(request["Items"] is JArray))
                return Reply(request, amount, "Sale", "12", "The identified sale has no sale id");
            var sharesError = SharesError(request, rials);
            if (sharesError != null) return Reply(request, amount, "Sale", "12", sharesError);
            return Reply(request, amount, "Sale", "00", "Approved");
        }

        string SharesError(JObject request, long rials)
        {
            var shares = request["Shares"] as JArray;
            if (shares == null) return null;
            decimal total = 0;
            foreach (var share in shares)
            {
                var iban = (string)share["Iban"];
                var index = (int?)share["Index"];
                bool known = iban == null
                    ? index >= 1 && index <= Ibans.Length
                    : (string)request["SharesTerminalId"] == TerminalId && (string)request["SharesMerchantId"] == MerchantId
                      && Ibans.Contains(iban);
                if (!known) return "The terminal has no account " + (iban ?? index.ToString());
                total += decimal.Parse((string)share["Value"], CultureInfo.InvariantCulture);
            }
            return total == rials ? null : "The shares do not add up to the amount";
        }

        /// <summary>The amount is the pay id but its last five digits, in thousands of rials.</summary>
        PosResult Bill(JObject request)
        {
            var payId = (string)request["PayId"] ?? "";
            long thousands = 0;
            bool valid = !string.IsNullOrEmpty((string)request["BillId"]) && payId.Length > 5
                && long.TryParse(payId.Substring(0, payId.Length - 5), NumberStyles.None, CultureInfo.InvariantCulture, out thousands)
                && thousands > 0;
            return valid
                ? Reply(request, (thousands * 1000).ToString(), "BillPayment", "00", "Approved")
                : Reply(request, null, "BillPayment", "12", "A bill needs a bill id and a pay id");
        }

        PosResult Reply(JObject request, string amount, string type, string code, string message)
        {
            var now = DateTime.Now;
            var result = new PosResult
            {
                ResponseCode = code, ResponseCodeMessage = message, Amount = amount, CardNo = MaskedCardNo,
                TransactionType = type, TransactionDate = now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture),
                TransactionTime = now.ToString("HH:mm:ss"), TerminalId = TerminalId, MerchantId = MerchantId,
                OrderId = (string)request["OrderId"]
            };
            if (code == "00")
            {
                result.TransactionNo = Interlocked.Increment(ref trace).ToString("D6");
                result.Rrn = now.ToString("yyMMdd") + result.TransactionNo;
            }
            lock (journal) journal.Add(result);
            return result;
        }

        /// <summary>The journal's entries that pass the filter, newest first.</summary>
        IEnumerable<PosLogResult> Journal(Func<PosResult, bool> filter)
        {
            lock (journal) return journal.Where(filter).Reverse().ToList();
        }

        static bool Matches(JObject fields, JObject search)
        {
            return search.Properties().All(p => (string)fields[p.Name] == (string)p.Value);
        }

        string MaskedCardNo
        {
            get { return CardNo.Substring(0, 6) + new string('*', CardNo.Length - 10) + CardNo.Substring(CardNo.Length - 4); }
        }

        byte[] CardHash
        {
            get { return SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(CardNo)); }
        }

        /// <summary>The value a card read gives and SetCardInfo takes, derived from the card number.</summary>
        string CardInfoValue
        {
            get { return Convert.ToBase64String(CardHash); }
        }

        #endregion
    }
}
