/*
 * Appends timestamped messages to one of three log files in a Log folder under the working
 * directory, picking the file by message kind. Each public method passes a fixed MsgType to the
 * private Log, which gets its path from GetFileNameForMsgType. That method creates the folder and
 * an empty file when either is missing, so callers need no setup. Each call opens, appends to and
 * closes its file on its own, and no state is kept between calls beyond the readonly paths.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace IxreTix
{
    public static class MeldeFenLog
    {
        public enum MsgType
        {
            Norm = 0,
            Error,
            PingError,
            Exception,
        }

        /// <summary>
        /// This is evaluated once, when the class is first used, so later changes to the working
        /// directory don't move the logs.
        /// </summary>
        public static readonly string LogFilesDir = Directory.GetCurrentDirectory() + @"\Log";
        public static readonly string MeldeFenErrorLogFile = @"\MeldeFenErrors.log";
        public static readonly string MeldeFenExceptionLogFile = @"\MeldeFenExceptions.log";
        public static readonly string MeldeFenProcessLogFile = @"\MeldeFenProcess.log";

        private static string GetFileNameForMsgType(MsgType type)
        {
            string fileName = "";

            switch (type)
            {
                // Norm and any unlisted value go to the process log; Error and PingError go to
                // the error log, Exception to the exceptions log.
                default:
                    fileName = LogFilesDir + MeldeFenProcessLogFile;
                    break;

                case MsgType.Error:
                    fileName = LogFilesDir + MeldeFenErrorLogFile;
                    break;

                case MsgType.PingError:
                    fileName = LogFilesDir + MeldeFenErrorLogFile;
                    break;

                case MsgType.Exception:
                    fileName = LogFilesDir + MeldeFenExceptionLogFile;
                    break;
            }

            if (!Directory.Exists(LogFilesDir))
                Directory.CreateDirectory(LogFilesDir);

            // Dispose releases the handle that File.Create opens, so the StreamWriter in Log can
            // then open the same file.
            if (!CheckFileExists(fileName))
                File.Create(fileName).Dispose();

            return fileName;
        }

        private static bool CheckFileExists(string fileName)
        {
            return File.Exists(fileName);
        }

        /// <summary>
        /// moduleName is accepted but never written; each entry holds only the UTC time and the
        /// message.
        /// </summary>
        private static void Log(String moduleName, String msg, MsgType type)
        {
            bool append = true;
            string fileName = GetFileNameForMsgType(type);

            using (StreamWriter writer = new StreamWriter(fileName, append))
            {
                // The trailing \n plus WriteLine's own line break leaves a blank line after each
                // entry.
                writer.WriteLine(String.Format("{0}: {1}\n",
                DateTime.UtcNow,
                msg
                ));
            }
        }

        public static void Log(String moduleName, String msg)
        {
            Log(moduleName, msg, MsgType.Norm);
        }

        public static void LogError(String moduleName, String msg)
        {
            Log(moduleName, msg, MsgType.Error);
        }

        public static void LogIpPingError(String moduleName, String msg)
        {
            Log(moduleName, msg, MsgType.PingError);
        }

        public static void LogException(String moduleName, String msg)
        {
            Log(moduleName, msg, MsgType.Exception);
        }
    }
}
