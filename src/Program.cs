using System;
using System.Windows.Forms;

namespace D224
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。两个可选参数为搜索地址和端口
        /// The main entry point; two optional arguments are the search address and port.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                MainFrm.m_UdpNetClient.m_IpSendPoint = args[0];
                MainFrm.m_UdpNetClient.m_IpPort = args[1];
            }
            Application.Run(new BaseFrm());
        }
    }
}
