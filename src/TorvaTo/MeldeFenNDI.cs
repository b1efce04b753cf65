using Newtonsoft.Json;

namespace TorvaTo
{
    /// <summary>
    /// Holds one device's address, port, host name and type.
    /// </summary>
    public class MeldeFenNDI
    {
        public string ipAddress;
        public int portNum;
        public string hostname;
        public MeldeFenDeviceType deviceType;

        /// <summary>
        /// What a list shows of the device, since bindings can't read fields.
        /// </summary>
        public override string ToString()
        {
            return hostname + " " + ipAddress;
        }
    }
}
