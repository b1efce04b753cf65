/*
 * Keeps an observable list of MeldeFen devices found on the local network up to date. The
 * constructor starts a background thread that repeats a pass: it browses mDNS domains with
 * Zeroconf, resolves those whose name contains "_meldefen", and adds hosts whose IP is not yet
 * listed. It then browses again, removes listed devices whose IP is no longer advertised, and
 * waits five seconds. Every change to the list is made under _sourceLock, which is also registered
 * with WPF binding. Dispose sets an exit flag and joins the thread. An older HTTP route, marked
 * Obsolete, probes each IP's /about endpoint on port 8080 and checks the JSON reply.
 */
using IxreTix;
using TorvaTo.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using Zeroconf;

namespace TorvaTo
{
    /// <summary>
    /// Owns the discovery thread and the device collection, and must be disposed to stop the
    /// polling loop.
    /// </summary>
    public class FindMeldeFen : IDisposable
    {
        #region Constants

        /// <summary>
        /// Lowercase prefix matched against lowercased text: as a substring of domain names and
        /// host text, and as a StartsWith test on service keys.
        /// </summary>
        private const string meldeFenHostStartName = "_meldefen";
        /// <summary>
        /// Composite format string where {0} is the IP and {1} the port, giving the URL of the
        /// device's /about JSON endpoint.
        /// </summary>
        private static readonly string MeldeFenDeviceInfoUrl = @"http://{0}:{1}/about";
        /// <summary>
        /// Used only by the HTTP route; the mDNS route takes each device's port from the advertised
        /// service instead.
        /// </summary>
        private static readonly int portNum = 8080;

        #endregion Constants

        #region Members

        /// <summary>
        /// Returns the live collection rather than a copy, and items are added and removed on the
        /// find thread, so readers should take _sourceLock or go through WPF binding.
        /// </summary>
        public ObservableCollection<MeldeFenNDI> MeldeFens
        {
            get
            {
                return _meldeFenList;
            }
        }
        private ObservableCollection<MeldeFenNDI> _meldeFenList = new ObservableCollection<MeldeFenNDI>();

        private IntPtr _findInstancePtr = IntPtr.Zero;
        private object _sourceLock = new object();
        private Thread _findThread = null; // background thread that polls for new sources
        /// <summary>
        /// Checked only at the top of each loop iteration, so a pass that is running finishes
        /// before the loop sees it.
        /// </summary>
        private bool _exitThread = false; // tells the thread to exit
        private bool _disposed = false; // tracks object disposal

        /// <summary>
        /// Static, so it is shared by every instance, and each constructor call replaces it with an
        /// empty list.
        /// </summary>
        private static List<string> knownIps;
        /// <summary>
        /// Static and overwritten by each discovery pass; the mDNS method declares a local with the
        /// same name, which shadows this field inside it.
        /// </summary>
        private static List<string> newIps;

        #endregion Members

        #region Constructors

        public FindMeldeFen(bool showLocalSources = false)
        {
            // Registers _sourceLock so that WPF views bound to MeldeFens can be updated while the
            // find thread adds and removes items.
            BindingOperations.EnableCollectionSynchronization(_meldeFenList, _sourceLock);

            // Starts from an empty known list, so GetAllIpsInNetwork treats its next call as the
            // first one.
            knownIps = new List<string>();

            // Discovery begins during construction, so MeldeFens may already be filling before the
            // caller subscribes to it.
            RunThread();
        }

        #endregion Constructors

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void RunThread()
        {
            // IsBackground lets the process exit even if this thread is still polling.
            _findThread = new Thread(FindThreadProcMDNSAsync) { IsBackground = true, Name = "MeldeFenFindThread" };
            _findThread.Start();
        }

        /// <summary>
        /// Guarded by _disposed, so a second call does nothing; the unmanaged branch has no work of
        /// its own.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _exitThread = true;
                    if (_findThread != null)
                    {
                        // Blocks the caller until the thread procedure returns, and only then
                        // clears the reference.
                        _findThread.Join();
                        _findThread = null;
                    }
                }
                _disposed = true;
            }
        }

        #region HTTP route

        [Obsolete]
        private async void FindThreadProcAsync()
        {
            // Each pass first adds newly found devices, then drops dead ones, then re-probes known
            // IPs that are not listed, with no pause between passes.
            while (!_exitThread)
            {
                await GetAllMeldeFenIpsAsync();
                await CheckExistingMeldeFenIpsAsync();
                await CheckKnownIpsAsync();
            }
        }

        [Obsolete]
        private async Task GetAllMeldeFenIpsAsync()
        {
            // Get list of new MeldeFen IPs
            newIps = await GetAllMeldeFenIpsUsingMDNS();

            // Check each of them
            foreach (var ip in newIps)
                await HandleForMeldeFenIp(ip);
        }

        [Obsolete]
        private async Task CheckExistingMeldeFenIpsAsync()
        {
            // Loop thru MeldeFenLst, issue read and check if alive, remove if not responding
            var tempList = _meldeFenList.ToList();
            foreach (var meldeFen in tempList)
                await HandleIfMeldeFenAlive(meldeFen);
        }

        [Obsolete]
        private async Task CheckKnownIpsAsync()
        {
            var meldeFenIps = _meldeFenList.Select(d => d.ipAddress).ToList();

            // Known IPs that are not currently listed are probed again on every pass, so a device
            // that dropped out can be re-added.
            var tempList = knownIps.Where(ip => meldeFenIps.Contains(ip) == false).ToList();
            foreach (var ip in tempList)
                await HandleForMeldeFenIp(ip);

        }

        [Obsolete]
        private async Task HandleForMeldeFenIp(string checkIp)
        {
            var client = new HttpClient();
            var url = string.Format(MeldeFenDeviceInfoUrl, checkIp, portNum);
            try
            {
                MeldeFenLog.Log("MeldeFenFinder", " : message :" + checkIp + ":" + "Attempt device type info.");

                HttpResponseMessage response = await client.GetAsync(url);

                // A non-OK status adds nothing and logs nothing.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var strReply = await response.Content.ReadAsStringAsync();
                    MeldeFenDevice jsonReply = Newtonsoft.Json.JsonConvert.DeserializeObject<MeldeFenDevice>(strReply);

                    // A device is accepted only when manufacturer is "MeldeFen" and DeviceType
                    // equals the enum name MeldeFen.
                    bool isMeldeFenIp = (jsonReply != null && jsonReply.manufacturer.Equals("MeldeFen") && jsonReply.DeviceType.Equals(MeldeFenDeviceType.MeldeFen.ToString()));
                    // Nothing in this method checks whether the IP is already in the list before
                    // adding it.
                    if (isMeldeFenIp)
                        lock (_sourceLock)
                            _meldeFenList.Add(new MeldeFenNDI() { deviceType = MeldeFenDeviceType.MeldeFen, ipAddress = checkIp, portNum = portNum, hostname = jsonReply.MyHostName });

                }
            }
            catch (Exception e)
            {
                // Any failure, including a refused connection, unreadable JSON or a null
                // manufacturer, is logged here and the IP is skipped.
                MeldeFenLog.LogIpPingError("MeldeFenFinder", " : message :" + checkIp + ":" + e.Message);
            }
        }

        [Obsolete]
        private async Task HandleIfMeldeFenAlive(MeldeFenNDI meldeFen)
        {
            // The count check means an empty list makes this a no-op even if the item passed in is
            // not null.
            if (meldeFen != null && _meldeFenList != null && _meldeFenList.Count > 0)
            {
                var client = new HttpClient();
                var url = string.Format(MeldeFenDeviceInfoUrl, meldeFen.ipAddress, portNum);
                try
                {

                    MeldeFenLog.Log("MeldeFenFinder", " : message :" + meldeFen.ipAddress + ":" + "Attempt device type info.");

                    HttpResponseMessage response = await client.GetAsync(url);

                    if(response.StatusCode == HttpStatusCode.OK)
                    {
                        var strReply = await response.Content.ReadAsStringAsync();
                        MeldeFenDevice jsonReply = Newtonsoft.Json.JsonConvert.DeserializeObject<MeldeFenDevice>(strReply);

                        bool isMeldeFenIp = (jsonReply != null && jsonReply.manufacturer.Equals("MeldeFen") && jsonReply.DeviceType.Equals(MeldeFenDeviceType.MeldeFen.ToString()));
                        // A device is removed for any of three outcomes: the reply fails the
                        // MeldeFen check, the status is not OK, or the request throws.
                        if(!isMeldeFenIp)
                            removeMeldeFenFromMeldeFenList(meldeFen);
                    }
                    else
                    {
                        removeMeldeFenFromMeldeFenList(meldeFen);
                    }
                }
                catch (Exception e)
                {
                    MeldeFenLog.LogIpPingError("MeldeFenFinder", " : message :" + meldeFen.ipAddress + ":" + e.Message);
                    removeMeldeFenFromMeldeFenList(meldeFen);
                }
            }
        }

        /// <summary>
        /// Takes the same lock as the adds so bound views never see a half-applied change.
        /// </summary>
        private void removeMeldeFenFromMeldeFenList(MeldeFenNDI meldeFen)
        {
            lock (_sourceLock)
            {
                _meldeFenList.Remove(meldeFen);
            }
        }

        #endregion HTTP route

        #region GetAllIpsInNetwork

        /// <summary>
        /// On the first call, the whole scan result becomes both newIps and knownIps as one shared
        /// list. Later calls return only addresses missing from knownIps and do not add them to it.
        /// </summary>
        private static List<string> GetAllIpsInNetwork()
        {
            var ipsAccessed = TorvaTo.Common.Common.GetAllIps();

            if (knownIps.Count > 0)
            {
                // Check new list for new IPs
                newIps = ipsAccessed.Where(i => !knownIps.Contains(i)).ToList();

            }
            else
            {
                // Copy the list
                newIps = ipsAccessed;
                knownIps = newIps;
            }

            return newIps;
        }

        #endregion GetAllIpsInNetwork

        #region mDNS route

        /// <summary>
        /// Runs forever until _exitThread is set: add, prune, then pause.
        /// </summary>
        private async void FindThreadProcMDNSAsync()
        {
            while (!_exitThread)
            {
                await GetAllMeldeFenIpsAsyncUsingMDNS();
                await CheckExistingMeldeFenIpsMDNSAsync();
                // A fixed 5000 ms pause between passes, so new or vanished devices show up within
                // roughly one pass plus five seconds.
                Thread.Sleep(5000);
            }
        }

        private async Task GetAllMeldeFenIpsAsyncUsingMDNS()
        {
            // Stores the result in the static field; the list itself is updated inside the called
            // method.
            newIps = await GetAllMeldeFenIpsUsingMDNS();
        }

        [Obsolete]
        private async Task<List<string>> GetAllIpsUsingMDNS()
        {
            // Browses every domain and resolves all of them, not just those matching the prefix.
            ILookup<string, string> domains = await ZeroconfResolver.BrowseDomainsAsync();

            IReadOnlyList<IZeroconfHost> responses = await ZeroconfResolver.ResolveAsync(domains.Select(g => g.Key));

            IEnumerable<IZeroconfHost> meldeFens = responses.Where(r => r.ToString().ToLower().Contains("meldefen"));

            var ipsFromResponse = responses.Select(r => r.IPAddress).ToList();
            var ips = ipsFromResponse.Where(ip => knownIps.Contains(ip) == false).ToList();

            return newIps;
        }

        private async Task<List<string>> GetAllMeldeFenIpsUsingMDNS()
        {
            // Stays null and is returned as null if anything throws before it is assigned.
            List<string> newIps = null;
            // Snapshot taken before the awaits, so the new-IP test compares against the list as it
            // was when the pass started.
            var meldeFenListCopy = _meldeFenList.ToList();

            try
            {
                ILookup<string, string> domains = await ZeroconfResolver.BrowseDomainsAsync();

                // Only domains whose name contains "_meldefen", in any case, are resolved.
                IReadOnlyList<IZeroconfHost> meldeFens =
                    await ZeroconfResolver.ResolveAsync(domains
                        .Where(g => g.Key.ToLower().Contains(meldeFenHostStartName))
                        .Select(g => g.Key)
                    );

                var meldeFenIps = meldeFenListCopy.Select(device => device.ipAddress).ToList();
                // An IP counts as new when it is not in the snapshot, whichever matching domain it
                // was resolved from.
                newIps =
                    meldeFens.Where(host => !meldeFenIps.Contains(host.IPAddress))
                    .Select(r => r.IPAddress).ToList();

                if (newIps.Count > 0)
                {
                    // Pairs each new host with each of its services and keeps services whose
                    // lowercased key starts with the prefix, making one entry per pair. A host
                    // advertising two matching services therefore yields two entries with the same
                    // IP and possibly different ports.
                    var output = meldeFens.Where(r => newIps.Contains(r.IPAddress))
                        .SelectMany(r => r.Services, (r, s) => new { r, s })
                        .Where(d => d.s.Key.ToLower().StartsWith(meldeFenHostStartName))
                        .Select(d => new TorvaTo.MeldeFenNDI()
                        {
                            deviceType = MeldeFenDeviceType.MeldeFen,
                            hostname = d.r.DisplayName,
                            ipAddress = d.r.IPAddress,
                            portNum = d.s.Value.Port
                        })
                        .ToList();

                    // All new entries are added under one lock hold, so a bound view sees them
                    // arrive as a batch.
                    lock (_sourceLock)
                    {
                        foreach (var item in output)
                            _meldeFenList.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure nothing is added this pass, and the next pass tries again from
                // scratch.
                MeldeFenLog.LogException(this.ToString(), "Exception: " + ex.Message);
            }

            return newIps;
        }

        private async Task CheckExistingMeldeFenIpsMDNSAsync()
        {
            try
            {

                // Loop thru MeldeFenLst and remove those no longer advertised
                if (_meldeFenList != null && _meldeFenList.Count > 0)
                {
                    // Works from a copy so the removals below do not change the sequence being
                    // filtered.
                    var meldeFenListCopy = _meldeFenList.ToList();

                    ILookup<string, string> domains = await ZeroconfResolver.BrowseDomainsAsync();

                    // Resolves every browsed domain, so a device is kept as long as any resolved
                    // host's text carries the prefix and its IP matches.
                    IReadOnlyList<IZeroconfHost> responses =
                        await ZeroconfResolver.ResolveAsync(domains.Select(g => g.Key));

                    // A host is kept when its ToString text contains "_meldefen", unlike the
                    // StartsWith test on service keys above.
                    var meldeFensIps =
                        responses.Where(r => r.ToString().ToLower().Contains(meldeFenHostStartName))
                                 .Select(r => r.IPAddress).ToList();

                    // Check cached list against advertised IPs and remove the missing ones
                    var tempList = meldeFenListCopy.Where(device => !meldeFensIps.Contains(device.ipAddress)).ToList();

                    lock (_sourceLock)
                    {
                        foreach (var meldeFen in tempList)
                        {
                            _meldeFenList.Remove(meldeFen);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure no device is removed, so a failed browse never empties the list.
                MeldeFenLog.LogException("MeldeFenFinder", "Message:" + ex.Message);
            }
        }

        #endregion mDNS route

        #endregion Methods

        #region Override class for json to device info

        /// <summary>
        /// Target shape for the /about JSON reply. Newtonsoft matches JSON keys to these field
        /// names, falling back to a case-insensitive match, and only manufacturer, DeviceType and
        /// MyHostName are read.
        /// </summary>
        internal class MeldeFenDevice
        {
            public string manufacturer;
            public string DeviceType;
            public string Version;
            public string MyHostName;
        }

        #endregion Override class for json to device info
    }
}
