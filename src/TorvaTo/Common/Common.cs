using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using Microsoft.VisualBasic.FileIO;

namespace TorvaTo.Common
{
    /// <summary>
    /// Helpers that find device IP addresses from the local ARP table.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Writes the ARP results to Ips.csv in the current directory and reads them back, so the
        /// result depends on the working directory.
        /// </summary>
        public static List<string> GetAllIps()
        {
            var filePath = @"Ips.csv";
            List<string> gateways = GetGateways();
            GetIpsUsingShell(gateways, filePath);
            return ReadCsv(filePath);
        }

        private static List<string> GetGateways()
        {
            var gateways = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(ni => ni.GetIPProperties().GatewayAddresses, (ni, gw) => gw.Address)
                .Select(g => g.ToString()).ToList();
            return gateways;
        }

        private static void GetIpsUsingShell(List<string> gateways, string filename)
        {
            var ipsFound = new List<string>();
            foreach (var gw in gateways)
            {
                using (var pws = PowerShell.Create())
                {
                    // Keeps only dynamic ARP entries whose line matches the gateway text, turns
                    // runs of spaces into commas, and returns just the IPv4 column.
                    var scriptText = @"param($gw) (arp.exe -a|select-string ""$gw.* dynam"") -replace ' +',','| convertfrom-csv -header Computername,IPv4,x,Vendor | select -ExpandProperty IPv4";
                    pws.AddScript(scriptText);
                    pws.AddParameter("gw", gw);
                    ipsFound.AddRange(pws.Invoke().Select(ip => ip.ToString()));
                }

            }
            // Writes every gateway's entries once, after a blank line, a header and an underline
            // as Out-File lays out a table.
            File.WriteAllLines(filename, new[] { "", "IPv4", "----" }.Concat(ipsFound));
        }
        /// <summary>
        /// Returns the first field of each data row; throws if the file is missing, so
        /// GetIpsUsingShell must run first.
        /// </summary>
        private static List<string> ReadCsv(string filename)
        {
            var ips = new List<string>();
            var filePath = @".\" + filename;
            // Open the file
            using (TextFieldParser parser = new TextFieldParser(filePath))
            {
                // Skip over commented lines
                parser.CommentTokens = new string[] { "#" };
                // Set the delimeters
                parser.SetDelimiters(",");
                // Fields may be enclosed in quotes
                parser.HasFieldsEnclosedInQuotes = true;
                // Out-File writes a blank line, a header and an underline before the values; these
                // three reads skip them.
                parser.ReadLine();
                parser.ReadLine();
                parser.ReadLine();

                while (!parser.EndOfData)
                {
                    // Read the line
                    string[] fields = parser.ReadFields();
                    // Get the fields of the current line
                    var ip = fields[0];
                    ips.Add(ip);
                }
            }
            return ips;

        }

    }
}
