// Stand-in for Windows' WMI (System.Management), which Mono does not implement.
// It holds only the members that D224 calls and answers the query on
// Win32_NetworkAdapterConfiguration from this machine's real network adapters,
// read through System.Net.NetworkInformation.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        public ManagementClass(string path)
        {
        }

        /// <summary>
        /// One object for each adapter but the loopback one, as WMI lists network adapters.
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => new ManagementObject(n)).ToList());
        }

        /// <summary>
        /// WMI's objects release COM resources here; this stand-in holds none.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> m_objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            m_objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return m_objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly NetworkInterface m_adapter;

        internal ManagementObject(NetworkInterface adapter)
        {
            m_adapter = adapter;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// "ipEnabled": up with an IPv4 address; "IPSubnet": its IPv4 masks;
        /// "DefaultIPGateway": its IPv4 gateways, or null where it has none.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                IPInterfaceProperties props = m_adapter.GetIPProperties();
                string[] masks = props.UnicastAddresses
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                    .Select(a => a.IPv4Mask.ToString()).ToArray();
                switch (propertyName)
                {
                    case "ipEnabled":
                        return m_adapter.OperationalStatus == OperationalStatus.Up && masks.Length > 0;
                    case "IPSubnet":
                        return masks;
                    case "DefaultIPGateway":
                        string[] gateways = props.GatewayAddresses
                            .Where(g => g.Address.AddressFamily == AddressFamily.InterNetwork)
                            .Select(g => g.Address.ToString()).ToArray();
                        return gateways.Length > 0 ? gateways : null;
                }
                return null;
            }
        }
    }
}
