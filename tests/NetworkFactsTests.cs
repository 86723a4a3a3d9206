/*
 * Checks MyNetBase's local subnet mask and gateway against the framework's own view of the network
 * adapters, and checks its IPv4 address test.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using D224.BaseClass;
using Xunit;

namespace D224.Tests
{
    public class NetworkFactsTests
    {
        [Fact]
        public void SubNetMaskAndGateway_AreThoseOfTheFirstUpIPv4Adapter()
        {
            // The expected values come from the first non-loopback adapter that is up and has an
            // IPv4 address; First throws when there is no such adapter or gateway, so the test
            // needs a connected machine.
            IPInterfaceProperties adapter = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up)
                .Select(n => n.GetIPProperties())
                .First(p => p.UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork));
            MyNetBase net = new MyNetBase();
            Assert.Equal(adapter.UnicastAddresses.First(a => a.Address.AddressFamily == AddressFamily.InterNetwork).IPv4Mask.ToString(),
                net.GetLocalSubNetMask());
            Assert.Equal(adapter.GatewayAddresses.First(g => g.Address.AddressFamily == AddressFamily.InterNetwork).Address.ToString(),
                net.GetDefaultGateway());
        }

        [Fact]
        public void IsIpaddress_WantsFourNumbersUpTo255()
        {
            MyNetBase net = new MyNetBase();
            // An octet of 256 and an empty octet are both refused.
            Assert.True(net.IsIpaddress("127.0.0.1"));
            Assert.False(net.IsIpaddress("127.0.0.256"));
            Assert.False(net.IsIpaddress("1..2.3"));
        }
    }
}
