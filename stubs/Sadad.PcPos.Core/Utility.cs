// Stand-in for the outside card-terminal library (see README): not project code.
using System;
using System.IO;

namespace Sadad.PcPos.Core
{
    public static class Utility
    {
        #region Status Codes

        public const int Success = 0;
        public const int CouldNotConnect = 1;
        public const int NoAnswer = 2;
        public const int Aborted = 3;

        #endregion

        static readonly object logLock = new object();

        public static string ErrorMessage(int statusCode)
        {
            switch (statusCode)
            {
                case Success: return "Success";
                case CouldNotConnect: return "Could not connect to the terminal";
                case NoAnswer: return "The terminal did not answer in time";
                case Aborted: return "The operation was aborted";
                default: return "Unknown status code " + statusCode;
            }
        }

        /// <summary>
        /// Appends the time and the exception to the log file in the folder the control creates.
        /// </summary>
        public static void LogPcPos(Exception exception)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                      "Sadad", "PcPos", "Log");
            lock (logLock)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "PcPosLog.Dat"), DateTime.Now + " " + exception + Environment.NewLine);
            }
        }
    }
}
