// Stand-in for the D224 device boards, which are hardware. Each loopback address given is one
// device with its own UDP socket at address:port and its own type, name and version text. It
// answers the search frame (0000) and the password frame (0001) as D224 reads them.
// Usage: DeviceStandIn <port> <password> <address> [<address> ...]   (port other than 9425)
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace D224.Stubs
{
    public class DeviceStandIn
    {
        private readonly List<UdpClient> m_devices = new List<UdpClient>();
        private readonly string m_password;

        public DeviceStandIn(int port, string password, params string[] addresses)
        {
            m_password = password;
            foreach (string address in addresses)
            {
                m_devices.Add(new UdpClient(new IPEndPoint(IPAddress.Parse(address), port)));
            }
        }

        public void Start()
        {
            for (int i = 0; i < m_devices.Count; i++)
            {
                int index = i;
                new Thread(() => Serve(index)) { IsBackground = true }.Start();
            }
        }

        public void Stop()
        {
            foreach (UdpClient device in m_devices)
            {
                device.Close();
            }
        }

        private void Serve(int index)
        {
            try
            {
                while (true)
                {
                    IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    byte[] frame = m_devices[index].Receive(ref sender);
                    // 0x23, function, two address bytes, two length bytes, content, 0x2A
                    if (frame.Length < 7 || frame[0] != 0x23 || frame[2] != 0)
                    {
                        continue;
                    }
                    if (frame[3] == 0)
                    {
                        // A search reaching the first address reaches every board, as a broadcast does.
                        for (int i = 0; i < m_devices.Count; i++)
                        {
                            if (index == 0 || i == index)
                            {
                                byte[] reply = BroadReply(i);
                                m_devices[i].Send(reply, reply.Length, sender);
                            }
                        }
                    }
                    else if (frame[3] == 1)
                    {
                        int len = frame[4] * 256 + frame[5];
                        string password = Encoding.ASCII.GetString(frame, 6, Math.Min(len, frame.Length - 7));
                        byte result = password == m_password ? (byte)0x01 : (byte)0x88;
                        byte[] reply = { 0x23, 0x06, 0x00, 0x01, 0x00, 0x01, result, 0x2A };
                        m_devices[index].Send(reply, reply.Length, sender);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
        }

        /// <summary>
        /// 23 06 00 00, length, dev_type, dev_name and dev_version (16 bytes each, NUL-padded), 2A.
        /// </summary>
        private byte[] BroadReply(int index)
        {
            string[] texts = { "D224-SIM", "Board" + (index + 1), "V1.0." + (index + 1) };
            byte[] reply = new byte[7 + 48];
            reply[0] = 0x23;
            reply[1] = 0x06;
            reply[5] = 48;
            for (int i = 0; i < texts.Length; i++)
            {
                Encoding.ASCII.GetBytes(texts[i], 0, texts[i].Length, reply, 6 + 16 * i);
            }
            reply[reply.Length - 1] = 0x2A;
            return reply;
        }

        public static void Main(string[] args)
        {
            string[] addresses = new string[args.Length - 2];
            Array.Copy(args, 2, addresses, 0, addresses.Length);
            DeviceStandIn standIn = new DeviceStandIn(int.Parse(args[0]), args[1], addresses);
            standIn.Start();
            Console.WriteLine("Device stand-in on port " + args[0] + ": " + string.Join(", ", addresses));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
