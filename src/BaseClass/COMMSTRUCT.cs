using System;
using System.Runtime.InteropServices;
namespace D224.BaseClass
{
       [Serializable()]
       [ComVisibleAttribute(true)]
       public struct COMMSTRUCT
    {
        public static int PACKETLENGTH = 400;
        public const int DEFAULT_UDP_PORT = 9425;
        public const int MAX_IP_LEN = 40;
        public const int MAX_PACK_LEN = 60;
        public const int MAX_CLIENT_CHANNEL_NUM = 5;
        public const int MAX_UART_NUM = 3; 
        public const int MAX_TRANS_NUM = 3;
        public const int COMMANDLENGTH = 62;
        #region Inner_Class
        //client's information,(client is actice to connect)
        //the struct client is actice connect to server 
        public struct n_client_t
        {
            public byte protocol_mode;    //TCP OR UDP
            public byte trans_mode;     // Transparent mode or not!
        }
        //Network
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct n_net_t
      {
          public byte is_auto_ip;		//auto ip or not 
          public uint ip;
          public ushort port;		
          public uint netmask;		
          public uint gateway;		
          public uint dns;        
          public byte is_nodata_restart;    //the width device is  Whether to restart the device or not
          public ushort nodata_restart_delay;    //the width device is  open a period of time to deal with what time is appropriate to transmit data
      }
        //server's information,(server passive to listen)
        //the struct server is passive to wait other client to connect
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct n_server_t
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_IP_LEN)]
            public char[] serverip_or_domainname;
            public ushort server_port;
            public byte protocol_mode;
            public byte trans_model;
            #region //指令(register_pack,register_pack_reply,offline_pack,heartbeat_pack,heartbeat_pack_reply)
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = COMMANDLENGTH)]
            public byte[] register_pack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = COMMANDLENGTH)]
            public byte[] register_pack_reply;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = COMMANDLENGTH)]
            public byte[] off_line_pack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = COMMANDLENGTH)]
            public byte[] heartbeat_pack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = COMMANDLENGTH)]
            public byte[] heartbeat_pack_reply;            
            #endregion
            public ushort heartbeat_delay;
        }
        //uart information
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct n_uart_t
        {
            public byte server_model;    //tcp/udp/empty
            public byte client_model;   //list: tcp/udp/empty
            public byte uart_model;        //232 / 485 /empty
            public uint baud;               //2400/ 4800/ 9600 /19200 /38400 /57600 /115200
            public byte data_len;          //5~8
            public byte verify_type;        //N /  O / E / S / M
            public byte stop_len;       //2 or 3
        }
        #endregion

        #region Outer_Class
        //device's information
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct sys_info_t
      {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] dev_name;
            public n_net_t net;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_UART_NUM)]
            public n_uart_t[] uart;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_CLIENT_CHANNEL_NUM)]
            public n_server_t[] server;
            public n_client_t client;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]

        public struct udp_broad_reply_t
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] dev_type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] dev_name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] dev_version;
        }
        #endregion
    }
}
