// Stand-in for softworkz.DNA, the client of the softworkz licence server, whose DLL is not served
// here. A licence server stand-in always refuses: every status call answers Protection_INVALID and
// every licence parameter is empty, so nothing passes the program's licence checks. MD5File does
// the real work.
using System;
using System.IO;
using System.Security.Cryptography;

namespace softworkz
{
    public static class DNA
    {
        public enum DNA_STATUS
        {
            Protection_OK = 0,
            Protection_INVALID = 7,
        }

        private const int Refused = (int)DNA_STATUS.Protection_INVALID;

        public static int DNA_ProtectionOK(string productKey, int kind, int status)
        {
            return Refused;
        }

        public static int DNA_Query(string productKey, string code)
        {
            return Refused;
        }

        public static int DNA_Activate(string productKey, string code, string password, string email)
        {
            return Refused;
        }

        public static int DNA_Reactivate(string productKey, string code, string currentPassword, string newPassword)
        {
            return Refused;
        }

        public static int DNA_Deactivate(string productKey, string password)
        {
            return Refused;
        }

        public static int DNA_SendPassword(string productKey, string code)
        {
            return Refused;
        }

        /// <summary>
        /// Asks the licence service to send an evaluation code to the email address.
        /// </summary>
        public static int DNA_RequestEvalCode(string productKey, string email)
        {
            return Refused;
        }

        public static string DNA_Param(string name)
        {
            return "";
        }

        /// <summary>
        /// The file's MD5 as upper-case hex, or "" when the file can't be read.
        /// </summary>
        public static string MD5File(string path)
        {
            try
            {
                using (MD5 md5 = MD5.Create())
                using (FileStream stream = File.OpenRead(path))
                {
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                }
            }
            catch (IOException)
            {
                return "";
            }
            catch (UnauthorizedAccessException)
            {
                return "";
            }
        }
    }
}
