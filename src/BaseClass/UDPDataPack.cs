/*
 * Splits a serialized message into numbered chunks for UDP and reassembles them on receipt, and
 * maps MODBUSRESULT codes to Chinese status text. UdpPacketSplitter serializes a Msg through
 * SerializationUnit and tags every chunk with one random sequence number, the chunk count and a
 * 1-based index. It wraps each chunk in a UdpPacket addressed to the message's IP and port. On the
 * receiving side, a RecDataList is built from one packet's sequence, total, chunk length and
 * remainder and collects packets through addPacket. Its show method copies them into a buffer by
 * index and deserializes the Msg once all of them have arrived.
 */
using System;
using System.Collections.Generic;
using System.Net;
using D224.BaseClass.Tool;
namespace D224.BaseClass
{
    /// <summary>
    ///  Encapsulated a variety of messages handled by the ADR
    /// </summary>
    public class UDPDataPack
    {
        /// <summary>
        /// 定义通讯标志
        /// 异常响应码
        /// </summary>
        /// <param name="ret"></param>
        /// <returns></returns>
        public static string GetResultMsg(MODBUSRESULT ret)
        {
            string resultMsg = "";
            // UnknownError and any value without its own case both give the same unknown-error
            // text.
            switch (ret)
            {
                case MODBUSRESULT.DataAddrInvalid:		//数据地址无效
                    resultMsg = "数据地址无效"; break;
                case MODBUSRESULT.DataCheckFall:		//数据校验失败
                    resultMsg = "数据校验失败"; break;
                case MODBUSRESULT.DataFormatError:		//数据格式错误
                    resultMsg = "数据格式错误"; break;
                case MODBUSRESULT.DataValueInvalid:		//数据值无效
                    resultMsg = "数据值无效"; break;
                case MODBUSRESULT.OK:					//正常
                    resultMsg = "正常"; break;
                case MODBUSRESULT.PortOpenFall:			//打开端口失败
                    resultMsg = "打开端口失败"; break;
                case MODBUSRESULT.Timeout:				//通讯超时
                    resultMsg = "通讯超时"; break;
                case MODBUSRESULT.UnknownError:			//未知错误
                    resultMsg = "未知错误"; break;
                case MODBUSRESULT.UnknownFunCode:		//不知道的功能码
                    resultMsg = "不支持的功能码"; break;
                default:
                    resultMsg = "未知错误"; break;
            }
            return resultMsg;
        }

        /// <summary>
        /// 备用的数据结构
        /// </summary>
        [Serializable()]
        public class UdpPacket
        {
            public long sequence { get; set; }
            public int total { get; set; }
            public int index { get; set; }
            public byte[] data { get; set; }
            public int dataLength { get; set; }
            public int remainder { get; set; }
            public int sendtimes { get; set; }
            public IPEndPoint remoteip { get; set; }
            public bool IsRequireReceiveCheck { get; set; }
            public static int HeaderSize = 30000;
            /// <summary>
            /// desip goes through IPAddress.Parse, so a non-IP string such as a host name throws
            /// FormatException; IsRequireReceiveCheck starts true and sendtimes stays 0.
            /// </summary>
            public UdpPacket(long sequence, int total, int index,
                byte[] data, int dataLength, int remainder,
                string desip, int port)
            {
                this.sequence = sequence;
                this.total = total;
                this.index = index;
                this.data = data;
                this.dataLength = dataLength;
                this.remainder = remainder;
                this.IsRequireReceiveCheck = true;
                this.remoteip = new IPEndPoint(IPAddress.Parse(desip), port);
            }

            public byte[] ToArray()
            {
                return SerializationUnit.SerializeObject(this);
            }
        }

        /// <summary>
        /// 自定义的需要传递的信息结构体
        /// </summary>
        [Serializable()]
        public class Msg
        {
            /// <summary>
            /// 命令名称
            /// </summary>
            public string name { get; set; }

            /// <summary>
            /// 发送数据的主机名
            /// </summary>
            public string host { get; set; }

            /// <summary>
            /// 你的消息
            /// </summary>
            public string command { get; set; }
            /// <summary>
            /// 目标主机
            /// </summary>
            public string desname { get; set; }

            /// <summary>
            /// 目标IP
            /// </summary>
            public string destinationIP { get; set; }
            /// <summary>
            /// 目标端口
            /// </summary>
            public int port { get; set; }

            /// <summary>
            /// 你的消息
            /// </summary>
            public string msg { get; set; }
            /// <summary>
            /// 你的二进制消息
            /// </summary>
            public byte[] byte_msg { get; set; }
            /// <summary>
            /// 你的其他信息
            /// </summary>
            public string extend_msg { get; set; }
            /// <summary>
            /// 消息发送时间
            /// </summary>
            public DateTime time { get; set; }

            /// <summary>
            /// Only command, destination IP, text, host and a local timestamp are set; name, port
            /// and the rest keep their defaults, so Split targets port 0 unless port is assigned
            /// first.
            /// </summary>
            public Msg(string command, string desip, string msg, string host)
            {

                this.command = command;
                this.destinationIP = desip;
                this.msg = msg;
                this.time = DateTime.Now;
                this.host = host;
            }

            public override string ToString()
            {
                return name + "说:" + msg;
            }
        }

        /// <summary>
        /// 将一个字节流包分成小的包,用指定的IP发送信息
        /// </summary>
        public static class UdpPacketSplitter
        {
            public static ICollection<UdpPacket> Split(Msg message)
            {
                byte[] packetData = null;

                try
                {
                    // If serialization throws, packetData stays null and the inner Split then
                    // throws ArgumentNullException, so the failure still reaches the caller.
                    packetData = SerializationUnit.SerializeObject(message);
                }
                catch (Exception)
                { }
                Random rd = new Random();
                // Random.Next excludes its upper bound, so the sequence lies in 88888..999998, and
                // every chunk of this message shares it.
                long sequence = rd.Next(88888, 999999);

                ICollection<UdpPacket> collect = Split(sequence, packetData, 10240,
                    message.destinationIP, message.port); //一个数据包分成10K   
                return collect;
            }

            /// <summary>
            /// Split a array of byte sequence of packets
            /// </summary>
            /// <param name="sequence"></param>
            /// <param name="datagram"></param>
            /// <param name="chunkLength"></param>
            /// <returns></returns>
            public static ICollection<UdpPacket> Split(long sequence, byte[] datagram, int chunkLength,
                 string desip, int port)
            {
                if (datagram == null)
                    throw new ArgumentNullException("datagram");

                List<UdpPacket> list = new List<UdpPacket>();

                // Worked case: 25000 bytes with chunkLength 10240 gives dataLength 2, remainder
                // 4520 and total 3; chunks 1 and 2 hold 10240 bytes each and chunk 3 holds 4520.
                // An empty datagram gives total 0 and an empty list.
                int dataLength = datagram.Length / chunkLength;
                int remainder = datagram.Length % chunkLength;
                int total = dataLength;
                if (remainder > 0)
                    total++;

                for (int i = 1; i <= dataLength; i++)
                {
                    byte[] array = new byte[chunkLength];
                    Buffer.BlockCopy(datagram, (i - 1) * chunkLength, array, 0, chunkLength);
                    list.Add(new UdpPacket(sequence, total, i, array, chunkLength, remainder,
                        desip, port));
                }

                if (remainder > 0)
                {
                    int length = datagram.Length - chunkLength * dataLength;
                    byte[] lastarray = new byte[length];
                    Buffer.BlockCopy(datagram, chunkLength * dataLength, lastarray, 0, length);
                    // The last chunk still records chunkLength as its dataLength rather than its
                    // own size, so the receiver's offset (index-1)*dataLength is right for it too:
                    // (3-1)*10240 = 20480.
                    list.Add(new UdpPacket(sequence, total, total, lastarray, chunkLength, remainder,
                        desip, port));
                }
                return list;
            }
        }

        /// <summary>
        /// Simulation of a queue in the receiving process
        /// produce the message queue by the receiving end
        /// </summary>
        public class RecDataList
        {
            public long sequence { get; set; }
            public int total { get; set; }
            public int dataLength { get; set; }
            public int remainder { get; set; }
            /// <summary>
            /// Packets are kept in arrival order, and show places them by index, so order does not
            /// matter. addPacket keeps duplicates, so callers check containskey first, or Count can
            /// reach total before every index is present.
            /// </summary>
            private List<UdpPacket> RecudpPackets = new List<UdpPacket>();
            public byte[] DataBuffer = null;

            public RecDataList(UdpPacket udp)
            {
                this.sequence = udp.sequence;
                this.total = udp.total;
                this.dataLength = udp.dataLength;
                this.remainder = udp.remainder;
                if (DataBuffer == null)
                {
                    // The size rebuilds the original length: 10240*(3-1)+4520 = 25000 for the
                    // example above. With remainder 0 the last chunk is full, so total 2 gives
                    // 20480.
                    DataBuffer = new byte[dataLength * (total - 1) + (remainder > 0 ? remainder : dataLength)];
                }
            }

            public RecDataList(long sequence, int total, int chunkLength, int remainder)
            {
                this.sequence = sequence;
                this.total = total;
                this.dataLength = chunkLength;
                this.remainder = remainder;
                if (DataBuffer == null)
                {
                    DataBuffer = new byte[dataLength * (this.total - 1) + (this.remainder > 0 ? this.remainder : dataLength)];
                }
            }

            public void addPacket(UdpPacket p)
            {
                RecudpPackets.Add(p);
            }

            public Msg show()
            {
                // Completeness is judged by count alone, without checking each index from 1 to
                // total or the sequence.
                if (RecudpPackets.Count == total)
                {
                    foreach (UdpPacket p in RecudpPackets)
                    {
                        int offset = (p.index - 1) * p.dataLength;
                        Buffer.BlockCopy(p.data, 0, DataBuffer, offset, p.data.Length);
                    }

                    // After a successful rebuild, the buffer is dropped and the list cleared, so
                    // the instance is used up for this message; while packets are missing, null is
                    // returned instead.
                    Msg message = (Msg)SerializationUnit.DeserializeObject(DataBuffer);
                    DataBuffer = null;
                    RecudpPackets.Clear();
                    return message;
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Matches on index alone and ignores sequence, so a packet from another message with
            /// the same index counts as already present.
            /// </summary>
            public bool containskey(UdpPacket udp)
            {
                foreach (UdpPacket p in RecudpPackets)
                {
                    if (p.index == udp.index)
                        return true;
                }
                return false;
            }
        }
    }
   

}
