/*
 * Sends and receives UDP datagrams through one MyNetBase held in static fields, and reports send
 * errors in a MessageBox. The constructor creates that MyNetBase for UDP and uses it for both
 * directions. SetSendPoint fixes the target that Send(string) uses. ReceiveData starts a single
 * background thread that polls the shared socket, keeps the latest text in
 * MainFrm.m_RevSocketResult, and during auto-search adds each new sender's reply to MainFrm's
 * dictionaries. Close shuts the shared client and clears m_IsSocketRev so the receive loop exits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using D224.BaseClass.Tool;

namespace D224.BaseClass
{
    /// <summary>
    /// 与网络相关的操作
    /// </summary>
    public class UDPNet : MyNetBase
    {
        /// <summary>
        /// Default frame size for batching, counted in chars of the string being split, not in
        /// bytes.
        /// </summary>
        public const int BYTENUM=400;
        /// <summary>
        /// 待发送的队列服务
        /// </summary>
        private List<UDPDataPack.UdpPacket> m_Sendlist;

        /// <summary>
        /// 发送网络层
        /// </summary>
        public static MyNetBase m_MySendNet;

        /// <summary>
        /// 接受网络层
        /// </summary>
        public static MyNetBase m_MyRevNet;

        /// <summary>
        /// 发送端口设置
        /// </summary>
        private static IPEndPoint m_SendPoint;

        /// <summary>
        /// 接收端口设置
        /// </summary>
        private static IPEndPoint m_RevPoint;

        /// <summary>
        /// 用来指定检查数据包队列是否有过期数据包的时间间隔，单位毫秒
        /// </summary>
        public int CheckQueueTimeInterval { get; set; }

        /// <summary>
        /// 数据包第二次重发的次数（或说重发多少次）
        /// </summary>
        public int MaxResendTimes { get; set; }

        /// <summary>
        /// 声明一个接收数据包事件处理器，每接收到一个数据包就触发该事件处理函数
        /// </summary>
        public event EventHandler<UDPDataPacketCore.PackageEventArgs> PackageReceived;

        /// <summary>
        /// 事件处理函数
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPackageReceived(UDPDataPacketCore.PackageEventArgs e)
        {
            if (PackageReceived != null)
            {
                PackageReceived(this, e);
            }
        }

        /// <summary>
        /// 事件处理，发送失败事件
        /// </summary>
        public event EventHandler<UDPDataPacketCore.PackageEventArgs> PackageSendFailure;
        protected virtual void OnPackageSendFailure(UDPDataPacketCore.PackageEventArgs e)
        {
            if (PackageSendFailure != null)
            {
                PackageSendFailure(this, e);
            }
        }

        /// <summary>
        /// 重新发送事件
        /// </summary>
        public event EventHandler<UDPDataPacketCore.PackageEventArgs> PackageResend;
        protected virtual void OnPackageResend(UDPDataPacketCore.PackageEventArgs e)
        {
            if (PackageResend != null)
            {
                PackageResend(this, e);
            }
        }

        /// <summary>
        /// udp列表数据
        /// </summary>
        public List<DGVDataElement> SocketLists = new List<DGVDataElement>();

        //socket的套接字
        IPEndPoint remotIpEnd = null;

        //是否要创建新的ip地址
        public bool m_IsNewSocket = false;

        //发送数据
        private byte[] m_SendData = new byte[1024];

        //udp网络是否正在接收
        public bool m_IsSocketRev = false;

        //udp开启接受线程
        Thread revthread = null;

        /// <summary>
        /// Start
        /// </summary>
        public UDPNet()
        {
            try
            {
                // Both static fields point to one MyNetBase, so every UDPNet instance shares it,
                // and each new instance replaces it.
                m_MySendNet = new MyNetBase(NetStyleWork.UDP);
                m_MyRevNet = m_MySendNet;
                // Set here as well as in Receive; the receive loop runs until Close clears it.
                m_IsSocketRev = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }

        }

        /// <summary>
        /// 设置发送端口
        /// </summary>
        public void SetSendPoint(string sAddress = "192.168.1.255", int nPort = COMMSTRUCT.DEFAULT_UDP_PORT)
        {
            // Both endpoints use the same port; IPAddress.Parse throws on a malformed address.
            m_SendPoint = new IPEndPoint(IPAddress.Parse(sAddress), nPort);
            m_RevPoint = new IPEndPoint(IPAddress.Parse(m_IpRevPoint), nPort);
        }

        /// <summary>
        /// UDP发送数据
        /// </summary>
        /// <param name="strSendData"></param>
        /// <returns></returns>
        public bool Send(string strSendData)
        {
            //sttring转换为字节数组发送
            if (strSendData.Trim() == "")
            {
                // Blank text returns false before any packet is built; null text throws.
                return false;
            }

            //新的udp
            byte[] sendBuf = MainFrm.m_UdpNetClient.SetPacketHexStringData(FuncCode.SendData, "0000", strSendData, 0, 0);
            ////发送底层使用新的udp发送
            try
            {
                // The packet built by MainFrm.m_UdpNetClient.SetPacketHexStringData goes to
                // m_SendPoint, which only SetSendPoint assigns.
                m_MySendNet.Send(sendBuf, m_SendPoint);
                sendBuf = null;
            }
            catch (SocketException e)
            {
                MessageBox.Show(e.ToString());
                return false;
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// udp的发送数据
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="point"></param>
        /// <param name="times"></param>
        /// <returns></returns>
        public bool Send(byte[] buf, IPEndPoint point, int times)
        {
            
            int vlen = buf.Length;
            // An empty buffer returns false without sending; a null one throws before the check.
            if (!(vlen > 0))
            {
                return false;
            }

            ////发送底层使用新的udp发送
            try
            {
                m_MySendNet.Send(buf, point);
                buf = null;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return false;
            }
            return true;
        }


        /// <summary>
        /// UDP发送数据
        /// </summary>
        /// <param name="strSendData"></param>
        /// <param name="point"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool Send(string strSendData, string point, string port)
        {
            //sttring转换为字节数组发送
            if (strSendData.Trim() == "")
            {
                return false;
            }
            ////发送底层使用新的udp发送
            try
            {
                // Unlike Send(string), the text is sent as raw Encoding.Default bytes with no
                // packet framing. A bad address or port is reported through the MessageBox below,
                // and the bytes replace m_SendData.
                IPEndPoint jointPoint = new IPEndPoint(IPAddress.Parse(point), Convert.ToInt32(port));
                m_SendData = Encoding.Default.GetBytes(strSendData);
                m_MySendNet.Send(m_SendData, jointPoint);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return false;
            }

            return true;
        }


        /// <summary>
        /// 发送数据包
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="point"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool Send(byte[] buf, string point, string port)
        {
            if (buf.Length == 0)
            {
                return false;
            }
            ////发送底层使用新的udp发送
            try
            {
                IPEndPoint jointPoint = new IPEndPoint(IPAddress.Parse(point), Convert.ToInt32(port));

                m_MySendNet.Send(buf, jointPoint);
            }
            catch (Exception)
            {
                // Failures here return false silently, with no MessageBox.
                return false;
            }
            return true;

        }

        /// <summary>
        /// 获取数据长度
        /// </summary>
        /// <param name="strSendData"></param>
        /// <returns></returns>
        public bool batching(string strSendData, int byteNum = BYTENUM)
        {
            // Splits the text into byteNum-char frames and sends each through Send(string), so
            // every frame is packed on its own. With 900 chars and byteNum 400, totalLogth is 2
            // and nLeftBytes is 100. Chars 0-399 and 400-799 go out, then 800-899 right after the
            // last full frame. A byteNum of 0 throws DivideByZeroException.
            int totalLogth = strSendData.Length / byteNum;
            int nLeftBytes = strSendData.Length % byteNum;
            string strFrame = string.Empty;
            // Text shorter than one frame goes out as the one frame.
            if (totalLogth == 0)
            {
                return Send(strSendData);
            }

            for (int i = 0; i < totalLogth; i++)
            {
                if (nLeftBytes == 0)
                {
                    strFrame = strSendData.Substring(i * byteNum, byteNum);
                    Send(strFrame);
                }
                else
                {
                    strFrame = strSendData.Substring(i * byteNum, byteNum);
                    Send(strFrame);
                    if (totalLogth - 1 == i)
                    {
                        strFrame = strSendData.Substring((i + 1) * byteNum, nLeftBytes);
                        Send(strFrame);
                    }
                }
            }
            // The results of the individual Send calls do not affect this return value.
            return true;
        }

        /// <summary>
        /// 添加一个线程进行监听串口对发数据
        /// </summary>
        public void ReceiveData()
        {
            beginInvokeDelegate method = new beginInvokeDelegate(Receive);

            // EndInvoke blocks only until Receive returns, which happens as soon as the thread is
            // started.
            IAsyncResult async = method.BeginInvoke(null, null);  //开启异步委托

            //数据接收完成后，有时需要获取该线程执行后的返回值，则需要使用EndInvoke方法。
            //该方法作用是获取异步调用方法返回的值，但这个过程是一个线程阻塞的过程，对当前线程进行了阻塞，直至返回结果为止。
            //这样就丧失了异步调用本身的意义了，除非当前线程是主线程而委托线程是执行慢的线程，这样做可以使主线程响应快一些。
            method.EndInvoke(async); //(方式三：执行完异步方法后,获取结果)
        }

        /// <summary>
        /// 接收数据 --byte[]
        /// </summary>
        /// <returns></returns>
        private void Receive()
        {
            // The null check keeps repeated calls from starting another listener. revthread is
            // never reset, so once started, later calls do nothing, even after Close.
            if (revthread == null)
            {
                revthread = new Thread(new ThreadStart(RevThread));
                // A background thread lets the process exit without waiting for this loop.
                revthread.IsBackground = true;
                revthread.Name = "BoardCastThread";
                revthread.Start();
                m_IsSocketRev = true;
            }
            return;
        }

        /// <summary>
        /// 接收数据的线程函数
        /// </summary>
        void RevThread()
        {
            int nLen = 0;
            m_ReceiveData = new byte[1024];
            while (m_IsSocketRev)
            {
                // A fresh endpoint is built each pass from m_IpRevPoint and m_IpPort. ReceiveFrom
                // fills in the sender, whose address then replaces m_IpRevPoint.
                IPEndPoint point = new IPEndPoint(IPAddress.Parse(m_IpRevPoint), Convert.ToInt32(m_IpPort));
                try
                {
                    // Pauses between polls; when Available is zero, continue goes straight back to
                    // the pause, so the loop polls rather than blocking in a receive.
                    MainFrm.SleepOnTime(1, 5, true);    
                    nLen= MyNetBase.m_UdpBaseClient.Available;
                    if (!(nLen > 0))
                    {
                        continue;
                    }

                    m_ReceiveData = ReceiveFrom(ref point);
                    // Each datagram is kept three ways: decoded text in m_RcvResult, unseparated
                    // uppercase hex in m_RcvByteResult, and a copy of the text in
                    // MainFrm.m_RevSocketResult for GetSocketResult.
                    m_RcvResult = Encoding.Default.GetString(m_ReceiveData, 0, m_ReceiveData.Length);

                    m_RcvByteResult = EncodingTool.ToHexString1(m_ReceiveData);
                    MainFrm.m_RevSocketResult = m_RcvResult;
                    //读取数据
                    string[] strIP = point.ToString().Split(':');
                    //重新赋值
                    m_IpRevPoint = strIP[0];
                }
                catch (SocketException e)
                {
                    // Errors are only traced and the loop keeps running.
                    Trace.WriteLine("Socket接受数据出错!");
                }
                catch (Exception e)
                {
                    Trace.WriteLine("接受数据出错!");
                }
                string strHostIp = GetLocalIP();
                // A reply counts only if its trimmed text is longer than two chars and contains
                // '#'. It is recorded once per sender endpoint string (address:port), never for
                // this host's own IPv4 address, and only while MainFrm.m_IsAutoSearch is set.
                if (m_RcvResult.Trim().Length > 2 && m_RcvResult.Contains("#")) 
                {
                    //新添加一条数据
                    try
                    {
                        string strIpStr = Convert.ToString(point);
                        if (!MainFrm.DictCOMInfo.ContainsKey(strIpStr) &&
                            point.Address.ToString() != strHostIp && MainFrm.m_IsAutoSearch)
                        {
                            // GetPacketHex runs on the hex of this datagram before
                            // MainFrm.m_BroadReply and MainFrm.m_info are stored under the
                            // sender's key.
                            GetPacketHex(m_RcvByteResult, FuncCode.SendData, "0000");

                            MainFrm.DictCOMBroadReply.Add(strIpStr, MainFrm.m_BroadReply);
                            MainFrm.DictCOMInfo.Add(strIpStr, MainFrm.m_info);

                            //排序
                            MainFrm.DictCOMBroadReply = MainFrm.DictCOMBroadReply.OrderBy
                                (r => r.Key).ToDictionary(r => r.Key, r => r.Value);
                            MainFrm.DictCOMInfo = MainFrm.DictCOMInfo.OrderBy
                                (r => r.Key).ToDictionary(r => r.Key, r => r.Value);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                        Trace.WriteLine("获取字典数据");
                    }
                }
                // Cleared on every pass that gets this far, so one datagram's text is matched only
                // once.
                m_RcvResult = string.Empty;
            }
        }

        /// <summary>
        /// 返回处理消息
        /// </summary>
        /// <returns></returns>
        public string GetSocketResult()
        {
            return MainFrm.m_RevSocketResult;
        }

        /// <summary>
        /// 关闭udp服务
        /// </summary>
        public override void Close()
        {
            // Closing the static client affects every UDPNet that shares it. RevThread's next read
            // of Available on the null client is caught, and the cleared flag below then ends its
            // loop.
            if (MyNetBase.m_UdpBaseClient != null)
            {
                MyNetBase.m_UdpBaseClient.Close();
                MyNetBase.m_UdpBaseClient = null;
            }
            // 结束接收线程 (the receive thread ends)
            m_IsSocketRev = false;
        }

        /// <summary>
        /// 获取本机所有IP并自动退出搜索
        /// </summary>
        public void GetAllIPs()
        {
            string hostname = Dns.GetHostName();
            // Takes this host's first IPv4 address and pings .1 to .255 under its first three
            // octets, one Ping per address with a 1000 ms timeout. The method returns before any
            // reply arrives. First throws InvalidOperationException if the host has no IPv4
            // address.
            string localIP = Dns.GetHostEntry(hostname).AddressList.First(ip => ip.AddressFamily == AddressFamily.InterNetwork).ToString();
            string IpSub = localIP.Remove(localIP.LastIndexOf('.'));
            for (int i = 1; i <= 255; i++)
            {
                Ping myPing = new Ping();
                myPing.PingCompleted += 
                    new PingCompletedEventHandler(_myPing_PingCompleted);
                string ip = IpSub + "." + i.ToString();
                myPing.SendAsync(ip, 1000, null);
            }
        }

        /// <summary>
        /// 完成ping测试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _myPing_PingCompleted(object sender, PingCompletedEventArgs e)
        {
            ((Ping)sender).Dispose();
            // Each Ping is disposed in its own completion handler once its reply or timeout
            // arrives.
            if (e.Reply.Status == IPStatus.Success)
            {
            }
        }

        /// <summary>
        /// Static, so all UDPNet instances and RevThread share one receive buffer; RevThread
        /// replaces it with each datagram that ReceiveFrom returns.
        /// </summary>
        private static byte[] m_ReceiveData = new byte[1024];
    }
}
