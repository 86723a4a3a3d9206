/*
 * Holds the event-argument type that carries a received UDP packet, and the endpoint it came from,
 * to event handlers.
 */
using System;
using System.Net;
using D224.BaseClass.Tool;

namespace D224.BaseClass
{
   public class UDPDataPacketCore
    {
        #region 类
        public class PackageEventArgs : EventArgs
        {
            public UDPDataPack.UdpPacket udpPackage
            {
                get;
                set;
            }
            public UDPDataPack.UdpPacket[] udpPackages
            {
                get;
                set;
            }
            public IPEndPoint RemoteIP
            {
                get;
                set;
            }
            public bool IsHandled
            {
                get;
                set;
            }
            /// <summary>
            /// Sets only the single packet and the sender. udpPackages stays null, and IsHandled
            /// starts false for a handler to set.
            /// </summary>
            public PackageEventArgs(UDPDataPack.UdpPacket package, IPEndPoint RemoteIP)
            {
                this.udpPackage = package;
                this.RemoteIP = RemoteIP;
                this.IsHandled = false;
            }
        }
        #endregion

    }
}
