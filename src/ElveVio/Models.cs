namespace ElveVio.Models
{
    /// <summary>
    /// One favSources row; the members are named after the table's columns so that lists can show
    /// them.
    /// </summary>
    public class favSources
    {
        public favSources(string host_name, string ip_address)
        {
            Host_name = host_name;
            this.ip_address = ip_address;
        }

        public string Host_name { get; }
        public string ip_address { get; }
    }

    /// <summary>
    /// One favDestinations row. The table holds no group number, so the reader passes null for it.
    /// </summary>
    public class favDestinations
    {
        public favDestinations(string host_name, string ip_address, int port_Number, string group_Number)
        {
            Host_name = host_name;
            this.ip_address = ip_address;
            Port_Number = port_Number;
            Group_Number = group_Number;
        }

        public string Host_name { get; }
        public string ip_address { get; }
        public int Port_Number { get; }
        public string Group_Number { get; }
    }

    /// <summary>
    /// One Destination_Group row: a destination and the source it shows.
    /// </summary>
    public class Group
    {
        public Group(string group_Number, string host_name, string ip_address, int port_Number, string src_Host_name, string src_ip_address)
        {
            Group_Number = group_Number;
            Host_name = host_name;
            this.ip_address = ip_address;
            Port_Number = port_Number;
            Src_Host_name = src_Host_name;
            Src_ip_address = src_ip_address;
        }

        public string Group_Number { get; }
        public string Host_name { get; }
        public string ip_address { get; }
        public int Port_Number { get; }
        public string Src_Host_name { get; }
        public string Src_ip_address { get; }
    }
}
