/*
 * Plain data holders with public fields: one for a connection between a transmitter and a source,
 * and others for transmitter endpoint details.
 */
using System;

namespace TorvaTo.Models
{
    /// <summary>
    /// Only CentralConnection is marked for serialization; the other classes here are not.
    /// </summary>
    [Serializable]
    public class CentralConnection
    {
        public string transmitterIp;
        public int transmitterPortNum;
        public string sourceIp;
        public int sourcePortNum;
        public string sourName;
        public string sourcePCName;
    }

    public class MeldeFenTx
    {
        public string ipAddress;
        public int portNum;
        public string name;
        public string hostname;
    }

    class MeldeFenTransmitterConnectionInfo
    {
        public string connectToIp;
        public int port;
        public string sourceName;
        public string sourcePcName;
    }

    class MeldeFenTransmitterConnection
    {
        public string connectToIp;
        public int port;
    }
}
