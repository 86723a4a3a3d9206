/*
 * Checks MyNetBase's device frame codec and the UDP sending of UDPNet and MyNetBase against
 * literal hex strings. Frame builds a SendData frame for a start address and renders it as
 * uppercase hex. Each expected value can then be read field by field: the leading 2306, a two-byte
 * address, a two-byte length, the data and the closing 2A. Reply parsing writes into the static
 * MainFrm.m_BroadReply. The send tests change the static MainFrm.m_UdpNetClient and
 * MyNetBase.m_UdpBaseClient, then restore the fields or disconnect in finally blocks so later
 * tests start from the same state.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using D224.BaseClass;
using D224.BaseClass.Tool;
using Xunit;

namespace D224.Tests
{
    /// <summary>Device frames: built by SetPacketHexStringData/SetUDPData, parsed by GetPacketHex/GetUDPData.</summary>
    public class FramesTests
    {
        private readonly MyNetBase m_net = new MyNetBase();

        /// <summary>
        /// content, packetlength and nTimes go straight to SetPacketHexStringData; the defaults
        /// give content "0" with zero length and count.
        /// </summary>
        private string Frame(string address, string content = "0", int packetlength = 0, int nTimes = 0)
        {
            return EncodingTool.ToHexString1(m_net.SetPacketHexStringData(FuncCode.SendData, address, content, packetlength, nTimes));
        }

        [Fact]
        public void Frames_ForEachStartAddress()
        {
            // The broadcast frame ignores its content: "123456" still yields data 0000, with 0190
            // (400) in the length field.
            Assert.Equal("230600000190" + "0000" + "2A", Frame(StartAddress.BOARDCAST, "123456"));
            // The password frame carries its content as ASCII, so 123456 becomes 313233343536, and
            // the length field 0006 counts those six bytes.
            Assert.Equal("230600010006" + "313233343536" + "2A", Frame(StartAddress.CMPPASSWORD, "123456"));
            // The reset frame with default content carries one 00 data byte after length 0001.
            Assert.Equal("23060003000100" + "2A", Frame(StartAddress.RESET));
            Assert.Equal("230603200190" + "0000" + "2A", Frame(StartAddress.DEDAULTREAD, "0", 400, 2));
            // Content for WRITE goes in as raw hex bytes: 0A0B stays 0A0B rather than becoming its
            // ASCII.
            Assert.Equal("230610000190" + "0A0B" + "2A", Frame(StartAddress.WRITE, "0A0B"));
            Assert.Equal("230601900004" + "01020304" + "2A", Frame(StartAddress.DEDAULTWRITE, "01020304", 4, 1));
            // A function code other than SendData, here ReadAll, is expected to give null rather
            // than a frame.
            Assert.Null(m_net.SetPacketHexStringData(FuncCode.ReadAll, StartAddress.BOARDCAST));
        }

        [Fact]
        public void PasswordFrames_LongerThan255_CarryTheContentLength()
        {
            string content = new string('7', 300);
            // 300 is 0x012C, so the length field holds the full content length in two bytes rather
            // than one.
            Assert.StartsWith("23060001012C", Frame(StartAddress.CMPPASSWORD, content));
            Assert.StartsWith("23060002012C", Frame(StartAddress.CHANGEPASSWORD, content));
        }

        [Fact]
        public void BroadcastReply_FillsBroadReply()
        {
            // GetFixLengthByte pads each text to 16 bytes; as hex, three such fields make 96
            // characters, the 48 bytes that 0030 counts in the reply header.
            string data = EncodingTool.ToHexString1(EncodingTool.GetFixLengthByte("D224", 16))
                + EncodingTool.ToHexString1(EncodingTool.GetFixLengthByte("Board7", 16))
                + EncodingTool.ToHexString1(EncodingTool.GetFixLengthByte("V2.1", 16));
            Assert.Equal(96, data.Length);

            // For a BOARDCAST reply, parsing returns the data hex and also fills the static
            // MainFrm.m_BroadReply; the next two asserts read it back with the zero padding
            // trimmed.
            Assert.Equal(data, m_net.GetPacketHex("230600000030" + data + "2A", FuncCode.SendData, StartAddress.BOARDCAST));
            Assert.Equal("Board7", new string(MainFrm.m_BroadReply.dev_name).TrimEnd('\0'));
            Assert.Equal("V2.1", new string(MainFrm.m_BroadReply.dev_version).TrimEnd('\0'));
        }

        [Fact]
        public void Replies_ParseByAddress()
        {
            Assert.Equal("88", m_net.GetPacketHex("230600010001882A", FuncCode.SendData, StartAddress.CMPPASSWORD));
            Assert.Equal("01", m_net.GetPacketHex("230600020001012A", FuncCode.SendData, StartAddress.CHANGEPASSWORD));
            Assert.Equal("31323334353637383930", m_net.GetPacketHex("23060001000A31323334353637383930" + "2A", FuncCode.SendData, StartAddress.CMPPASSWORD));
            // The data 2A01 contains the end byte 2A yet comes back whole, so the parse follows
            // the length field rather than cutting at the first 2A.
            Assert.Equal("2A01", m_net.GetPacketHex("230600010002" + "2A01" + "2A", FuncCode.SendData, StartAddress.CMPPASSWORD));
            Assert.Equal("31323334353637383930", m_net.GetPacketHex("23060002000A31323334353637383930" + "2A", FuncCode.SendData, StartAddress.CHANGEPASSWORD));
            // A RESET reply yields empty data, as do a frame without its leading 23 and empty
            // input.
            Assert.Equal("", m_net.GetPacketHex("230600030001002A", FuncCode.SendData, StartAddress.RESET));
            Assert.Equal("", m_net.GetPacketHex("0600010001882A", FuncCode.SendData, StartAddress.CMPPASSWORD));
            Assert.Equal("06", m_net.GetPacketHex("2306002A", FuncCode.SendData, StartAddress.CMPPASSWORD));
            Assert.Equal("", m_net.GetPacketHex(string.Empty, FuncCode.SendData, StartAddress.CMPPASSWORD));
        }

        [Fact]
        public void ResultMessages()
        {
            Assert.Equal("正常", UDPDataPack.GetResultMsg(MODBUSRESULT.OK));
            Assert.Equal("通讯超时", UDPDataPack.GetResultMsg(MODBUSRESULT.Timeout));
            Assert.Equal("未知错误", UDPDataPack.GetResultMsg((MODBUSRESULT)99));
        }

        [Fact]
        public void Send_AndBatching_ReachTheEndPoint()
        {
            // The shared client's stored address and port are saved here and restored in finally,
            // because this is a static instance other tests use.
            UDPNet net = MainFrm.m_UdpNetClient;
            string address = net.m_IpSendPoint, port = net.m_IpPort;
            // The receiver stands in for the device; the 2000 ms receive timeout makes a missing
            // datagram throw inside next instead of blocking the test.
            using (UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.4"), 9427)))
            {
                receiver.Client.ReceiveTimeout = 2000;
                IPEndPoint from = null;
                Func<string> next = () => EncodingTool.ToHexString1(receiver.Receive(ref from));
                try
                {
                    // The send point is the one given, not the stored address and port.
                    net.m_IpSendPoint = "127.0.0.6";
                    net.m_IpPort = "9429";
                    net.SetSendPoint("127.0.0.4", 9427);
                    // Sending "search" puts the same broadcast frame on the wire that Frame builds
                    // for BOARDCAST, while blank text is refused with false.
                    Assert.True(net.Send("search"));
                    Assert.Equal("2306000001900000" + "2A", next());
                    Assert.False(net.Send("  "));
                    // A 1000-character text is expected to go out as three broadcast frames and a
                    // short text as one, each read back by next in turn.
                    Assert.True(net.batching(new string('x', 1000)));
                    for (int i = 0; i < 3; i++)
                    {
                        Assert.Equal("2306000001900000" + "2A", next());
                    }
                    Assert.True(net.batching("short"));
                    Assert.Equal("2306000001900000" + "2A", next());
                    // The byte overloads deliver their bytes unframed, and the string overload
                    // sends "AB" as its ASCII bytes 4142.
                    Assert.True(net.Send(new byte[] { 1, 2 }, new IPEndPoint(IPAddress.Parse("127.0.0.4"), 9427), 1));
                    Assert.Equal("0102", next());
                    Assert.True(net.Send(new byte[] { 1, 2 }, "127.0.0.4", "9427"));
                    Assert.Equal("0102", next());
                    Assert.True(net.Send("AB", "127.0.0.4", "9427"));
                    Assert.Equal("4142", next());
                    // An address that does not parse and an empty payload both give false.
                    Assert.False(net.Send(new byte[] { 1 }, "no address", "9427"));
                    Assert.False(net.Send(new byte[0], "127.0.0.4", "9427"));
                }
                finally
                {
                    net.m_IpSendPoint = address;
                    net.m_IpPort = port;
                }
            }
        }

        [Fact]
        public void Connect_ToTheGivenPort_SendsStillGo_AndAfterDisConnectANewClientIsBuilt()
        {
            MyNetBase net = new MyNetBase(NetStyleWork.UDP);
            IPEndPoint device = new IPEndPoint(IPAddress.Parse("127.0.0.4"), 9427);
            using (UdpClient receiver = new UdpClient(device))
            {
                receiver.Client.ReceiveTimeout = 2000;
                IPEndPoint from = null;
                try
                {
                    // Connect is expected to set the remote end point of the static
                    // MyNetBase.m_UdpBaseClient to the given address and port.
                    Assert.True(net.Connect("127.0.0.4", "9427"));
                    Assert.Equal(device, MyNetBase.m_UdpBaseClient.Client.RemoteEndPoint);
                    net.Send(new byte[] { 1 }, device);
                    Assert.Equal(new byte[] { 1 }, receiver.Receive(ref from));
                }
                finally
                {
                    // DisConnect runs even when an assert fails, so the static client does not
                    // stay connected for later tests.
                    net.DisConnect();
                }
                // A fresh MyNetBase still reaches the receiver after DisConnect, which the test
                // name takes as a new client being built.
                new MyNetBase(NetStyleWork.UDP).Send(new byte[] { 2 }, device);
                Assert.Equal(new byte[] { 2 }, receiver.Receive(ref from));
            }
        }
    }
}
