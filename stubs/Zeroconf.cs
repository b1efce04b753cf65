// Stand-in for the Zeroconf package, which is not served here: browses and resolves DNS-SD
// services over multicast DNS through Makaretu.Dns.Multicast. Each call listens for a bounded
// time and keeps whatever answered by then.
using Makaretu.Dns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zeroconf
{
    /// <summary>
    /// The Zeroconf package's IService also exposes the service name, TTL and TXT properties; this
    /// one gives only the port.
    /// </summary>
    public interface IService
    {
        int Port { get; }
    }

    /// <summary>
    /// The package's IZeroconfHost also has an Id and a list of IPAddresses; this one has neither.
    /// </summary>
    public interface IZeroconfHost
    {
        string IPAddress { get; }
        string DisplayName { get; }
        IReadOnlyDictionary<string, IService> Services { get; }
    }

    public static class ZeroconfResolver
    {
        private static readonly DomainName AllServiceTypes = new DomainName("_services._dns-sd._udp.local");
        /// <summary>
        /// The package's BrowseDomainsAsync and ResolveAsync take scan time, retries and a
        /// cancellation token as optional arguments; here every call listens for this fixed two
        /// seconds.
        /// </summary>
        private static readonly TimeSpan ListenTime = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Each service type that answers on the local network, with the addresses that answered
        /// for it.
        /// </summary>
        public static async Task<ILookup<string, string>> BrowseDomainsAsync()
        {
            List<MessageEventArgs> answers = await ListenAsync(new[] { AllServiceTypes });
            return answers
                .SelectMany(a => a.Message.Answers.OfType<PTRRecord>()
                    .Where(r => r.Name == AllServiceTypes)
                    .Select(r => new { type = r.DomainName + ".", address = a.RemoteEndPoint.Address.ToString() }))
                .Distinct()
                .ToLookup(p => p.type, p => p.address);
        }

        /// <summary>
        /// One host per IPv4 address whose instances answer for the service types.
        /// </summary>
        public static async Task<IReadOnlyList<IZeroconfHost>> ResolveAsync(IEnumerable<string> serviceTypes)
        {
            List<DomainName> types = serviceTypes.Select(t => new DomainName(t.TrimEnd('.'))).ToList();
            List<ZeroconfHost> hosts = new List<ZeroconfHost>();
            if (types.Count == 0)
                return hosts;

            List<ResourceRecord> records = (await ListenAsync(types))
                .SelectMany(a => a.Message.Answers.Concat(a.Message.AdditionalRecords)).ToList();
            foreach (PTRRecord instance in records.OfType<PTRRecord>().Where(r => types.Contains(r.Name)))
            {
                SRVRecord service = records.OfType<SRVRecord>().FirstOrDefault(r => r.Name == instance.DomainName);
                ARecord address = service == null ? null : records.OfType<ARecord>().FirstOrDefault(r => r.Name == service.Target);
                if (address == null)
                    continue;

                ZeroconfHost host = hosts.Find(h => h.IPAddress == address.Address.ToString());
                if (host == null)
                {
                    host = new ZeroconfHost(address.Address.ToString(), instance.DomainName.Labels[0]);
                    hosts.Add(host);
                }
                host.services[instance.Name + "."] = new Service(service.Port);
            }
            return hosts;
        }

        private static async Task<List<MessageEventArgs>> ListenAsync(IEnumerable<DomainName> names)
        {
            List<MessageEventArgs> answers = new List<MessageEventArgs>();
            using (MulticastService mdns = new MulticastService())
            {
                mdns.AnswerReceived += (sender, e) => { lock (answers) answers.Add(e); };
                mdns.Start();
                foreach (DomainName name in names)
                    mdns.SendQuery(name, type: DnsType.PTR);
                await Task.Delay(ListenTime);
                mdns.Stop();
            }
            lock (answers)
                return answers.ToList();
        }

        private class Service : IService
        {
            public Service(int port)
            {
                Port = port;
            }

            public int Port { get; }
        }

        private class ZeroconfHost : IZeroconfHost
        {
            public readonly Dictionary<string, IService> services = new Dictionary<string, IService>();

            public ZeroconfHost(string ipAddress, string displayName)
            {
                IPAddress = ipAddress;
                DisplayName = displayName;
            }

            public string IPAddress { get; }
            public string DisplayName { get; }
            public IReadOnlyDictionary<string, IService> Services => services;

            public override string ToString()
            {
                return DisplayName + " (" + IPAddress + "): " + string.Join(", ", services.Keys);
            }
        }
    }
}
