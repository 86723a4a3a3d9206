/*
 * Groups the text and numbers that describe a server connection, each behind a plain get/set
 * property. It holds the address and port, the registration, offline and heartbeat packets with
 * their expected replies, a retransmission count, a restart flag and two intervals.
 */
namespace D224.BaseClass
{
    /// <summary>
    /// A struct, so assigning it copies every field, and setting a property on a copy leaves the
    /// original unchanged. A default value has null strings, zero intervals and false.
    /// </summary>
    public struct SocketConnectData
    {
        private string _SeverIP;
        public string SeverIP
        {
            get { return _SeverIP; }
            set { _SeverIP = value; }
        }

        private string _SeverPort;
        public string SeverPort
        {
            get { return _SeverPort; }
            set { _SeverPort = value; }
        }

        private string _RegistrationPacket;
        public string RegistrationPacket
        {
            get { return _RegistrationPacket; }
            set { _RegistrationPacket = value; }
        }

        private string _RegisterResponsePackage;
        public string RegisterResponsePackage
        {
            get { return _RegisterResponsePackage; }
            set { _RegisterResponsePackage = value; }
        }

        private string _OfflinePackage;
        public string OfflinePackage
        {
            get { return _OfflinePackage; }
            set { _OfflinePackage = value; }
        }

        private string _HeartBeatPacket;
        public string HeartBeatPacket
        {
            get { return _HeartBeatPacket; }
            set { _HeartBeatPacket = value; }
        }

        private string _HeartbeatResponsePacket;
        public string HeartbeatResponsePacket
        {
            get { return _HeartbeatResponsePacket; }
            set { _HeartbeatResponsePacket = value; }
        }

        /// <summary>
        /// Kept as text, like the port; nothing here checks that it is numeric.
        /// </summary>
        private string _RetransmissionTimes;
        public string RetransmissionTimes
        {
            get { return _RetransmissionTimes; }
            set { _RetransmissionTimes = value; }
        }
        private bool _RestartUData;
        public bool RestartUData
        {
            get { return _RestartUData; }
            set { _RestartUData = value; }
        }

        /// <summary>
        /// 时间间隔
        /// </summary>
        private int _TimeInterval;
        public int TimeInterval
        {
            get { return _TimeInterval; }
            set { _TimeInterval = value; }
        }

        /// <summary>
        /// 心跳间隔
        /// </summary>
        private int _HeartBeatTime;
        public int HeartBeatTime
        {
            get { return _HeartBeatTime; }
            set { _HeartBeatTime = value; }
        }



    }
}
