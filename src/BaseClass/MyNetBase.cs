/*
 * Builds, sends and parses the framed UDP packets used to talk to a device, over one UdpClient
 * held in a static field and shared by every instance. A UDP constructor creates that client on
 * port m_IpPort if none exists. Connect, Send, SendProperData and ReceiveFrom then use it, and
 * Close or DisConnect dispose it and set it to null for all instances. SetPacketHexStringData
 * fills a CommInstruct, and SetUDPData turns it into bytes laid out as 0x23, function, two address
 * bytes, two length bytes, data, 0x2A. GetUDPData reads the same layout back from hex text and may
 * store a decoded broadcast reply in MainFrm.m_BroadReply. The class also reads the local IPv4
 * address, subnet mask and gateway from the host.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using D224.BaseClass.Tool;
using System.Management;
using System.Windows.Forms;
namespace D224.BaseClass
{
    /// <summary>
    /// socket核心类
    /// </summary>
    public class MyNetBase
    {
        /// <summary>
        /// Socket超时时间
        /// </summary>
        private const int SOCKETTIMEOUT = 1500;
        
        /// <summary>
        /// UDP客户端
        /// </summary>
        public static UdpClient m_UdpBaseClient;
        /// <summary>
        /// 超时时间
        /// </summary>
        public const int NETTIMEOUT = 1500;
        /// <summary>
        /// Static, so a value set through m_serverip_or_domainname is seen by every instance, as
        /// are the other static fields below.
        /// </summary>
        private static byte[] serverip_or_domainname;
        private string VersionNum = "0.0.1";

        /// <summary>
        /// 小端的接受数据
        /// </summary>
        private string RcvResult = string.Empty;
        /// <summary>
        /// 大端的接受数据
        /// </summary>
        private string RcvByteResult = string.Empty;
        private static string IpEndPoint = Convert.ToString(IPAddress.Any);
        private static string IpStartPoint = Convert.ToString(IPAddress.Broadcast);
        /// <summary>
        /// Kept as text and shared by all instances through m_PackLength and m_PackInterval.
        /// </summary>
        private static string PackLength = "0";
        private static string PackInterval = "0";
        /// <summary>
        /// Starts as UDP and no member of this class changes it; m_NetStyle derives its text from
        /// it.
        /// </summary>
        private NetStyleWork NetStyleWork = NetStyleWork.UDP;
        private string NetStyle = "UDP";
        private string SubNetMask = "";
        private string DefaultGateway = "";
        /// <summary>
        /// The UDP constructor reads this through m_IpPort before any caller can set it, so the
        /// client it creates is bound to port 9425.
        /// </summary>
        private string IpPort = "9425";
        /// <summary>
        /// 构造函数
        /// </summary>
        public MyNetBase()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="netstyle">TCP、UDP</param>
        public MyNetBase(NetStyleWork netstyle)
        {
            // Only UDP creates anything; a TCP instance leaves the shared client as it is, null or
            // not.
            if (netstyle == NetStyleWork.UDP)
            {
                // A client made by an earlier instance is reused, not replaced, so a new instance
                // keeps that client's bound port and any connected endpoint.
                if (m_UdpBaseClient == null)
                {
                    // Binding to a fixed port makes UdpClient throw a SocketException when another
                    // socket already holds that port.
                    m_UdpBaseClient = new UdpClient(Convert.ToInt32(m_IpPort));
                }
            }
        }
        /// <summary>
        /// Returns the static MainFrm.m_info, not data held by this object.
        /// </summary>
        public COMMSTRUCT.sys_info_t Getinfo()
        {
            return MainFrm.m_info;
        }
        public string m_VersionNum
        {
            get { return VersionNum; }
            set { VersionNum = value; }
        }


        public string m_RcvResult
        {
            get { return RcvResult; }
            set { RcvResult = value; }
        }
        /// <summary>
        /// 大端的数据
        /// </summary>
        public string m_RcvByteResult
        {
            get { return RcvByteResult; }
            set { RcvByteResult = value; }
        }
        public string m_NetStyle
        {
            get
            {
                // The getter recomputes the text from NetStyleWork on every read, so a value given
                // to the setter is replaced the next time the property is read.
                if (NetStyleWork == NetStyleWork.UDP)
                {
                    NetStyle = "UDP";
                }
                else //tcp
                {
                    NetStyle = "TCP";
                }
                return NetStyle;
            }
            set { NetStyle = value; }
        }
        public string m_SubNetMask
        {
            get 
            {
                // Each read runs a fresh WMI query through GetLocalSubNetMask and stores the
                // result in the field.
                SubNetMask = GetLocalSubNetMask();
                return SubNetMask; }
            set { SubNetMask = value; }
        } 
         public string m_DefaultGateway
        {
            get {
                // Like m_SubNetMask, each read queries WMI again through GetDefaultGateway.
                DefaultGateway = GetDefaultGateway();
                return DefaultGateway; }
            set { DefaultGateway = value; }
        } 
        public string m_IpPort
        {
            get { return IpPort; }
            set { IpPort = value; }
        } 
        public string m_IpRevPoint
        {
            get { return IpEndPoint; }
            set { IpEndPoint = value; }
        } 
        public string m_IpSendPoint
        {
            get { return IpStartPoint; }
            set { IpStartPoint = value; }
        }
        /// <summary>
        /// 上传数据包长度
        /// </summary>
        public string m_PackLength
        {
            get { return PackLength; }
            set
            {
                PackLength = value;
            }
        }
        public byte[] m_serverip_or_domainname
        {
            get { return serverip_or_domainname; }
            set { serverip_or_domainname = value; }
        }
        /// <summary>
        /// 配置间隔时间
        /// </summary>
        public string m_PackInterval
        {
            get { return PackInterval; }
            set { PackInterval = value; }
        }
        /// <summary>
        /// Socket连接方法 指定远端点
        /// </summary>
        /// <param name="ipPoint"></param>
        public bool Connect(string ipPoint,string ipPort)
        {
            // There is no shared client before any UDP constructor has run, or after Close or
            // DisConnect.
            if (m_UdpBaseClient == null)
            {
                return false;
            }
            try
            {
                // IPAddress.Parse and Convert.ToInt32 throw on malformed text, and IPEndPoint
                // throws for a port outside 0–65535. The catch below turns these, and socket
                // errors, into false.
                IPEndPoint ipoint = new IPEndPoint(IPAddress.Parse(ipPoint), Convert.ToInt32(ipPort));
                // The socket itself is connected, so it takes only this device's datagrams, and Send
                // and SendProperData still pass their endpoints through the shared client.
                m_UdpBaseClient.Client.Connect(ipoint);
            }
            catch
            {
                return false;
            }
            return true;
        }
        public void DisConnect()
        {
            if (m_UdpBaseClient == null)
            {
                return;
            }
            // This call is not wrapped in a try, unlike in Close, so an exception from it reaches
            // the caller before the field is set to null.
            m_UdpBaseClient.Close();
            // Nulling the static field affects every instance. Send, SendProperData and Connect
            // then do nothing or return false, and ReceiveFrom creates a new client without a
            // port.
            m_UdpBaseClient = null;
        }
        /// <summary>
        /// Socket关闭方法
        /// </summary>
        public virtual void Close()
        {
            if (m_UdpBaseClient == null)
            {
                return;
            }
            try
            {
                // Errors while closing are ignored. Subclasses may override Close. The next UDP
                // instance builds a new client.
                m_UdpBaseClient.Close();
                m_UdpBaseClient = null;
            }
            catch (Exception)
            {
                 
            }
        }
        /// <summary>
        /// 发送UDP广播消息
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="point"></param>
        public void Send(byte[] buff, IPEndPoint point)
        {
            // Returns silently when the client has been closed; buff must not be null, because
            // buff.Length is read before sending.
            if (m_UdpBaseClient == null)
            {
                return;
            }
            m_UdpBaseClient.Send(buff, buff.Length, point);
        }
        public string GetAllData(byte[] buff, IPEndPoint point)
        {
            if (m_UdpBaseClient == null)
            { return string.Empty; }
            bool flag = false;
            string data = string.Empty;
            string ipaddress = string.Empty;

            flag = false;
            string[] PointStr = point.ToString().Split(':');
            int availableBytes = 0;
            byte[] data_recv = null;
            data_recv = new Byte[1024];
            IPEndPoint point_recv = new IPEndPoint(IPAddress.Parse(PointStr[0]), Convert.ToInt32(PointStr[1]));
            while (flag)
            {
                data_recv = SetPacketHexStringData(FuncCode.ReadAll, "0000", "0", COMMSTRUCT.PACKETLENGTH, 0);
                m_UdpBaseClient.Send(buff, buff.Length, point);
                availableBytes = m_UdpBaseClient.Available;
                if (availableBytes <= 0)
                {
                    continue;
                }
                try
                {
                    data_recv = m_UdpBaseClient.Receive(ref point_recv);
                    ipaddress = BitConverter.ToString(data_recv);
                }
                catch (Exception)
                {
                    Trace.WriteLine("接受数据出错!");
                }
            }

            return data;
        }
        /// <summary>
        /// 发送数据 指定远端点
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="point"></param>
        public void SendProperData(byte[] buff, string strIPPoint, string strPoint)
        {
            if (m_UdpBaseClient == null)
            {
                return;
            }
            // Malformed address or port text throws here and is not caught, so the exception
            // reaches the caller.
            IPEndPoint point = new IPEndPoint(IPAddress.Parse(strIPPoint), Convert.ToInt32(strPoint));
            m_UdpBaseClient.Send(buff, buff.Length, point);
        }
        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="point">远端点</param>
        /// <returns>返回接受UDP的数据包</returns>
        public byte[] ReceiveFrom(ref IPEndPoint point)
        {
            // Unlike the send methods, which skip a missing client, this replaces it with a new
            // client created without a port.
            if (m_UdpBaseClient == null)
            {
                m_UdpBaseClient = new UdpClient();
            }
            if (m_UdpBaseClient.Available < 0)
            {
                return null;
            }
            // Receive blocks until a datagram arrives, then writes the sender's endpoint into
            // point.
            return m_UdpBaseClient.Receive(ref point);
        }

        public string GetLocalIP()
        {
            string localIP = "";
            IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
            // Every IPv4 ("InterNetwork") entry overwrites localIP, so the method returns the last
            // one in AddressList, or an empty string if the host has none.
            foreach (IPAddress ip in hostEntry.AddressList)
            {
                if (ip.AddressFamily.ToString() == "InterNetwork")
                {
                    localIP = ip.ToString();
                }
            }
            return localIP;
        }
        /// <summary>
        /// 判断输入的IP是否满足规则
        /// </summary>
        /// <param name="ipaddress">ip地址</param>
        public bool IsIpaddress(string ipaddress)
        {
            // Returns false for a part count other than four, for a non-numeric or empty part, as
            // in "1..2.3", or for a value outside 0–255.
            string[] IpNum = ipaddress.Split('.');
            if (IpNum.Length != 4)
                return false;
            int value;
            foreach (string num in IpNum) //转一下类型
            {
                // int.TryParse also allows surrounding whitespace and a leading sign, so parts
                // such as " 1" or "+1" pass. A null ipaddress throws at Split.
                if (!int.TryParse(num, out value) || value < 0 || value > 255)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 获取子网掩码值
        /// </summary>
        /// <returns></returns>
        public string GetLocalSubNetMask()
        {
            // The loop does not stop at a match, so the last IP-enabled adapter's mask wins; the
            // result is empty when no adapter is IP-enabled.
            string SubNetMask = "";

            using (ManagementClass mgmt = new ManagementClass("Win32_NetworkAdapterConfiguration"))
            using (ManagementObjectCollection objCol = mgmt.GetInstances())
            {
                foreach (ManagementObject obj in objCol)
                {
                    using (obj)
                    {
                        if (Convert.ToBoolean(obj["ipEnabled"]) == true)
                        {
                            // Only the first entry of the adapter's IPSubnet array is used.
                            SubNetMask = (obj["IPSubnet"] as string[])[0];
                        }
                    }
                }
            }
            return SubNetMask;
        }

        /// <summary>
        /// 获取有效网关值
        /// </summary>
        /// <returns></returns>
        public string GetDefaultGateway()
        {
            string DefaultGateway = "";

            using (ManagementClass mgmt = new ManagementClass("Win32_NetworkAdapterConfiguration"))
            using (ManagementObjectCollection objCol = mgmt.GetInstances())
            {
                foreach (ManagementObject obj in objCol)
                {
                    using (obj)
                    {
                        // Unlike the mask lookup, the first IP-enabled adapter with a gateway decides here.
                        // The result is empty when there is none.
                        if (Convert.ToBoolean(obj["ipEnabled"]) == true && obj["DefaultIPGateway"] != null)
                        {
                            DefaultGateway = (obj["DefaultIPGateway"] as string[])[0];
                            break;
                        }
                    }
                }
            }
            return DefaultGateway;
        }

        public string GetUDPData(string strHexString, int packetlength, FuncCode code, string adress)
        {
            // Header and tail are compared as two-character hex text, because the input is a hex
            // string, not raw bytes.
            const string strStart = "23";   //包头
            const string strEnd = "2A";         //包尾
           
            string strFunc = string.Empty;           //写读功能码
            string strAdress = string.Empty;         //起始地址
            string strAdressData = string.Empty;     //寄存器内容或包长度
            string strData = string.Empty;           //数据


            // "23" and "2A" are searched as plain text: the first "23" starts the frame and the
            // last "2A" ends it, so a "2A" inside the data digits does not cut it short.
            if (!strHexString.Contains(strStart))
            {return string.Empty;}
            // A string shorter than 12 characters cannot hold header, function, address and
            // length, so only the two characters after the first two are returned. Input of 2 or 3
            // characters makes Substring throw here, outside the try.
            if (strHexString.Length < 12)
            {
                strData = strHexString.Substring(2, 2);
                return strData;
            }
            try
            {
                // Example: for "230600000004AABBCCDD2A", startIndex is 0 and the last "2A" is at
                // 20, so endIndex is 20 and the frame keeps 22 characters. strFunc is then "06",
                // strAdress "0000", strAdressData "0004", and the data cut from index 12 is
                // "AABBCCDD". Without a "2A", endIndex is negative, Substring throws, and the
                // catch leaves an empty result.
                int startIndex = strHexString.IndexOf(strStart);
                int endIndex = strHexString.LastIndexOf(strEnd) - startIndex;
                strHexString = strHexString.Substring(startIndex, endIndex + 2);
                strFunc = strHexString.Substring(2, 2);
                strAdress = strHexString.Substring(4, 4);
                strAdressData = strHexString.Substring(8, 4);

                // Function codes other than "03", "06" and "10" leave code as the caller passed
                // it.
                switch (strFunc)
                {
                    case "03":
                        {
                            code = FuncCode.ReadAll;
                        }
                        break;
                    case "06":
                        {
                            code = FuncCode.SendData;
                        }
                        break;
                    case "10":
                        {
                            code = FuncCode.WriteAll;
                        }
                        break;
                }
                switch (strAdress)
                {
                    case "0000":
                        {
                            adress = "0000";
                        }
                        break;
                    case "0001":
                        {
                            adress = "0001";
                        }
                        break;
                    case "0002":
                        {
                            adress = "0002";
                        }
                        break;
                    case "0003":
                        {
                            adress = "0003";
                        }
                        break;
                    case "0004":
                        {
                            adress = "0004";
                        }
                        break;
                    case "0005":
                        {
                            adress = "0005";
                        }
                        break;
                }
                // Only SendData frames at addresses "0000", "0001" and "0002" set strData; any
                // other frame returns an empty string.
                if (code == FuncCode.SendData && strAdress == "0000")
                {
                    // The length field is parsed as hex before the data is cut. If it is not valid
                    // hex, the outer catch ends the method with strData still empty.
                    int pLength = HexStringToInt1(strAdressData);      //实际返回的数据包长度包含去掉头尾的23和2A
                    strData = strHexString.Substring(12, endIndex - 12);   //得到数据
                    try
                    {
                        Byte[] RevByte = EncodingTool.strToToHexByte(strData);
                        try
                        {
                            // The decoded bytes are mapped onto the static MainFrm.m_BroadReply. A
                            // failed mapping is only traced and leaves the previous value in
                            // place.
                            MainFrm.m_BroadReply = (COMMSTRUCT.udp_broad_reply_t)EncodingTool.ByteToStruct(RevByte, MainFrm.m_BroadReply.GetType());
                        }
                        catch
                        {
                            Trace.WriteLine("获取结构体数据出错");
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                else if (code==FuncCode.SendData && strAdress=="0001")
                {
                    int pLength = HexStringToInt1(strAdressData);        //实际返回的数据包长度
                    strData = strHexString.Substring(12, endIndex - 12);  //得到数据
                
                    strHexString = string.Empty;
                    try
                    {
                        Byte[] RevByte = EncodingTool.strToToHexByte(strData);
                    }
                    catch (Exception)
                    {
                        Trace.WriteLine("获取结构体数据出错");
                    }
                }
                else if (code == FuncCode.SendData && strAdress == "0002")
                {
                    int pLength = HexStringToInt1(strAdressData);        //实际返回的数据包长度
                    strData = strHexString.Substring(12, endIndex - 12);  //得到数据

                    strHexString = string.Empty;
                    try
                    {
                        Byte[] RevByte = EncodingTool.strToToHexByte(strData);
                    }
                    catch (Exception)
                    {
                        Trace.WriteLine("获取结构体数据出错");
                    }
                }
            }
            catch
            {
            }

            return strData;
            
        }

        /// <summary>
        /// 将HexString转为16进制
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public int HexStringToInt(string hexString)
        {
            // Convert.ToInt32 reads decimal digits, so "10" gives 10 and "1A" throws
            // FormatException; HexStringToInt1 is the method that reads hex.
            return Convert.ToInt32(hexString);
        }
        /// <summary>
        /// 将HexString转为16进制
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public int HexStringToInt1(string hexString)
        {
            // AllowHexSpecifier reads the digits as hex without a "0x" prefix; for example "0004"
            // gives 4 and "01F4" gives 500.
            return Int32.Parse(hexString,System.Globalization.NumberStyles.AllowHexSpecifier);
        }
        /// <summary>
        /// 这个是设置大端接受的UDP数据
        /// </summary>
        /// <param name="comm"></param>
        /// <returns></returns>
        public byte[] SetUDPData(CommInstruct comm, int nTimes = 0)
        {
            // Sized for header, function, two address bytes, two length bytes, comm.len data bytes
            // and tail. Every branch below writes into this array, so comm.len must cover the data
            // each branch places.
            byte[] RecvBytes = new byte[comm.len + 7];       //存放整条指令
            byte[] byteReturn = null;
            //指令头
            RecvBytes[0] = 0X23;
            //指令类型
            switch (comm.func)
            {
                // A func value outside these three cases leaves byte 1 at 0.
                case FuncCode.ReadAll:
                    {
                        RecvBytes[1] = 0X03;
                    }
                    break;
                case FuncCode.WriteAll:
                    {
                        RecvBytes[1] = 0X10;
                    }
                    break;
                case FuncCode.SendData:
                    {
                        RecvBytes[1] = 0X06;
                    }
                    break;
            }
            int nData=0;
            string strInfo=string.Empty;
            // Addresses "0004" to "0007" carry a computed offset instead of a fixed address:
            // nTimes packets of COMMSTRUCT.PACKETLENGTH, plus 4096 for "0005" and "0006".
            switch (comm.startAddress)
            {
                case "0000":
                    {
                        RecvBytes[2] = 0X00;
                        RecvBytes[3] = 0X00;
                    }
                    break;
                case "0001":
                    {
                        RecvBytes[2] = 0X00;
                        RecvBytes[3] = 0X01;
                    }
                    break;
                case "0002":
                    {
                        RecvBytes[2] = 0X00;
                        RecvBytes[3] = 0X02;
                    }
                    break;
                case "0004":
                    {
                        // The hex text is split so that its last two digits become the low byte
                        // and the rest the high byte. For example, 200 gives "C8" and bytes 0x00
                        // 0xC8, and 4096 gives "1000" and bytes 0x10 0x00. A value above 0xFFFF
                        // leaves three digits for the high byte, and Convert.ToByte throws
                        // OverflowException.
                        nData = nTimes * COMMSTRUCT.PACKETLENGTH;
                        strInfo = nData.ToString("X");       //将数据转为16进制
                        if (strInfo.Length <= 2)
                        {
                            RecvBytes[2] = 0x00;
                            RecvBytes[3] = Convert.ToByte(strInfo, 16);
                        }
                        else
                        {
                            RecvBytes[2] = Convert.ToByte(strInfo.Substring(0,(strInfo.Length-2)),16);
                            RecvBytes[3] = Convert.ToByte(strInfo.Substring((strInfo.Length - 2), 2), 16);
                        }
                    }
                    break;
                case "0006":
                    {
                        nData = 4096+nTimes * COMMSTRUCT.PACKETLENGTH;
                        strInfo = nData.ToString("X");       //将数据转为16进制
                        if (strInfo.Length <= 2)
                        {
                            RecvBytes[2] = 0x00;
                            RecvBytes[3] = Convert.ToByte(strInfo, 16);
                        }
                        else
                        {
                            RecvBytes[2] = Convert.ToByte(strInfo.Substring(0, (strInfo.Length - 2)), 16);
                            RecvBytes[3] = Convert.ToByte(strInfo.Substring((strInfo.Length - 2), 2), 16);
                        }
                    }
                    break;
                case "0005":
                    {
                        nData = 4096 + nTimes * COMMSTRUCT.PACKETLENGTH;
                        strInfo = nData.ToString("X");       //将数据转为16进制
                        if (strInfo.Length <= 2)
                        {
                            RecvBytes[2] = 0x00;
                            RecvBytes[3] = Convert.ToByte(strInfo, 16);
                        }
                        else
                        {
                            RecvBytes[2] = Convert.ToByte(strInfo.Substring(0, (strInfo.Length - 2)), 16);
                            RecvBytes[3] = Convert.ToByte(strInfo.Substring((strInfo.Length - 2), 2), 16);
                        }
                    }
                    break;
                case "0007":
                    {
                        nData = nTimes * COMMSTRUCT.PACKETLENGTH;
                        strInfo = nData.ToString("X");       //将数据转为16进制
                        if (strInfo.Length <= 2)
                        {
                            RecvBytes[2] = 0x00;
                            RecvBytes[3] = Convert.ToByte(strInfo, 16);
                        }
                        else
                        {
                            RecvBytes[2] = Convert.ToByte(strInfo.Substring(0, (strInfo.Length - 2)), 16);
                            RecvBytes[3] = Convert.ToByte(strInfo.Substring((strInfo.Length - 2), 2), 16);
                        }
                    }
                    break;
                case "0003":
                    {
                        RecvBytes[2] = 0X00;
                        RecvBytes[3] = 0X03;
                    }
                    break;

            }

            // The length field uses the same two-byte split, so comm.len must stay at or below
            // 0xFFFF.
            string strLen = comm.len.ToString("X");
            if (strLen.Length <= 2)
            {
                RecvBytes[4] = 0x00;
                RecvBytes[5] = Convert.ToByte(strLen, 16);
            }
            else
            {
                RecvBytes[4] = Convert.ToByte(strLen.Substring(0, (strLen.Length - 2)), 16);
                RecvBytes[5] = Convert.ToByte(strLen.Substring((strLen.Length - 2), 2), 16);
            }
            string strData = comm.content;
            // These Encoding.Default bytes are copied only by the "0001" and "0002" branches.
            byte[] contentBytes = System.Text.Encoding.Default.GetBytes(strData);
            // The broadcast frame and the "0004"/"0006" requests below are both 9 bytes with two
            // zero data bytes, so comm.len must be at least 2.
            if (comm.startAddress == "0000"&& comm.func==FuncCode.SendData)//广播指令
            {
                RecvBytes[6] = 0X00;
                RecvBytes[7] = 0X00;
                RecvBytes[8] = 0X2A;
                byteReturn = new byte[9];
                for (int i = 0; i < 9; i++)
                {
                    byteReturn[i] = RecvBytes[i];
                }
            }
            else if (comm.startAddress == "0004" || comm.startAddress == "0006")
           {
               RecvBytes[6] = 0X00;
                RecvBytes[7] = 0X00;
               RecvBytes[8] = 0X2A;
               byteReturn = new byte[9];
               for (int i = 0; i < 9; i++)
               {
                   byteReturn[i] = RecvBytes[i];
               }
           }
            else if (comm.startAddress == "0007" || comm.startAddress == "0005")
            {
                // Here content is hex text decoded to bytes and copied after the length field. The
                // result is hexBytes.Length + 7 bytes with its last byte forced to 0x2A, while the
                // length field still holds comm.len.
                RecvBytes[6] = 0X00;
                RecvBytes[7] = 0X00;
                // This tail lands at the end of RecvBytes, which is the end of the returned frame
                // only when hexBytes.Length equals comm.len; the copy loop sets the returned tail.
                RecvBytes[comm.len + 6] = 0X2A;
                Byte[] hexBytes = EncodingTool.strToToHexByte(comm.content);
                byteReturn = new byte[hexBytes.Length + 7];
                for (int i = 0; i < hexBytes.Length; i++)
                {
                    RecvBytes[i + 6] = hexBytes[i];                   //RecvBytes是server的实际包长度
                }
                for (int i = 0; i < byteReturn.Length; i++)
                {
                    byteReturn[i] = RecvBytes[i];
                    if (i == byteReturn.Length - 1)
                    {
                        byteReturn[i] = 0X2A;
                    }
                }

            }
            else if (comm.startAddress == "0001")
            {
                // The length field is rewritten with the character count of content, so "abc"
                // gives 0x00 0x03. Data and tail follow it directly, making the frame
                // contentBytes.Length + 7 bytes, and comm.len must be at least
                // contentBytes.Length.
                string strTemp = comm.content.Length.ToString("X");
                if (strTemp.Length <= 2)
                {
                    RecvBytes[4] = 0x00;
                    RecvBytes[5] = Convert.ToByte(strTemp, 16);
                }
                else
                {
                    RecvBytes[4] = Convert.ToByte(strTemp.Substring(0, (strTemp.Length - 2)), 16);
                    RecvBytes[5] = Convert.ToByte(strTemp.Substring((strTemp.Length - 2), 2), 16);
                }
                for (int i = 0; i < contentBytes.Length; i++)
                {
                    RecvBytes[i + 6] = contentBytes[i];
                }
                RecvBytes[6 + contentBytes.Length] = 0X2A;

                byteReturn = new byte[7 + contentBytes.Length];
                for (int i = 0; i < 7 + contentBytes.Length; i++)
                {
                    byteReturn[i] = RecvBytes[i];
                }
            }

            else if (comm.startAddress == "0002") 
            {
                // Same layout as the "0001" branch, with address bytes 0x00 0x02.
                string strTemp = comm.content.Length.ToString("X");
                if (strTemp.Length <= 2)
                {
                    RecvBytes[4] = 0x00;
                    RecvBytes[5] = Convert.ToByte(strTemp, 16);
                }
                else
                {
                    RecvBytes[4] = Convert.ToByte(strTemp.Substring(0, (strTemp.Length - 2)), 16);
                    RecvBytes[5] = Convert.ToByte(strTemp.Substring((strTemp.Length - 2), 2), 16);
                }
                for (int i = 0; i < contentBytes.Length; i++)
                {
                    RecvBytes[i + 6] = contentBytes[i];
                }
                RecvBytes[6 + contentBytes.Length] = 0X2A;

                byteReturn = new byte[7 + contentBytes.Length];
                for (int i = 0; i < 7 + contentBytes.Length; i++)
                {
                    byteReturn[i] = RecvBytes[i];
                }
            }
            else if (comm.startAddress == "0003") 
            {
                // A fixed 8-byte frame: length field 1, one zero data byte and the tail, whatever
                // comm.content holds; comm.len must be at least 1.
                RecvBytes[4] = 0x00;
                RecvBytes[5] = 0x01;
                RecvBytes[6] = 0x00;
                RecvBytes[7] = 0X2A;

                byteReturn = new byte[8];
                for (int i = 0; i < 8; i++)
                {
                    byteReturn[i] = RecvBytes[i];
                }
            }
            // Null when the address matches no branch, including "0000" with a function other than
            // SendData.
            return byteReturn;

        }
        /// <summary>
        /// 根据结构体应用层指令生产发送UDP数据包的方法
        /// </summary>
        /// <param name="code">控制码</param>
        /// <param name="strData">功能码</param>
        /// <param name="packetlength">指令长度</param>
        /// <returns></returns>
        public byte[] SetPacketHexStringData(FuncCode code,string startAdress, string strData ="0", int packetlength=0,int nTimes = 0)
        {
            CommInstruct comm = new CommInstruct();
            comm.func = code;
            
            comm.startAddress = startAdress;
            comm.content = strData;
            // With nTimes 0 the packetlength argument is ignored and COMMSTRUCT.PACKETLENGTH sizes
            // the frame; otherwise the caller's packetlength is used.
            if (nTimes == 0)
            {
                comm.len = COMMSTRUCT.PACKETLENGTH;
            }
            else
            {
                comm.len = packetlength;
            }
            return SetUDPData(comm,nTimes);
        }

        public string GetPacketHex(string HexString, FuncCode code, string strAdress)
        {
            // Passes COMMSTRUCT.PACKETLENGTH as the packet length and leaves all parsing to
            // GetUDPData.
            return GetUDPData(HexString, COMMSTRUCT.PACKETLENGTH, code, strAdress);
        }
    }
}
