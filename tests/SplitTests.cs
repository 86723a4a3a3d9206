/*
 * Checks UDPDataPack's splitting of a serialized Msg into UdpPacket chunks and their reassembly by
 * RecDataList. Packets are numbered from 1 and each carries the total. The test passes them
 * through SerializationUnit as bytes and adds them out of order. RecDataList.show returns null
 * until every packet is in. Deserializing is expected to refuse types that are not part of a
 * message.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using D224.BaseClass;
using D224.BaseClass.Tool;
using Xunit;

namespace D224.Tests
{
    /// <summary>Message split into chunks, each sent as a serialized UdpPacket, and reassembled.</summary>
    public class SplitTests
    {
        [Fact]
        public void MessageLargerThanAChunk_SplitsAndReassembles()
        {
            // 25000 characters are expected to need at least three packets; port 9428 is set on
            // the message so it can be checked after transit.
            UDPDataPack.Msg message = new UDPDataPack.Msg("cmd", "127.0.0.5", new string('m', 25000), "host") { port = 9428 };
            UDPDataPack.UdpPacket[] packets = UDPDataPack.UdpPacketSplitter.Split(message).ToArray();
            Assert.True(packets.Length >= 3);
            Assert.Equal(Enumerable.Range(1, packets.Length), packets.Select(p => p.index));
            Assert.All(packets, p => Assert.Equal(packets.Length, p.total));

            // Reversing the packets and round-tripping each through bytes shows that reassembly
            // depends neither on arrival order nor on the original objects.
            UDPDataPack.UdpPacket[] received = packets.Reverse()
                .Select(p => (UDPDataPack.UdpPacket)SerializationUnit.DeserializeObject(p.ToArray())).ToArray();
            // The constructor takes the first packet to arrive but does not count it as received:
            // containskey stays false until that packet is added.
            UDPDataPack.RecDataList list = new UDPDataPack.RecDataList(received[0]);
            foreach (UDPDataPack.UdpPacket p in received.Skip(1))
            {
                list.addPacket(p);
            }
            // With one packet still missing, show returns null.
            Assert.Null(list.show());
            Assert.False(list.containskey(received[0]));
            list.addPacket(received[0]);
            Assert.True(list.containskey(received[0]));

            UDPDataPack.Msg back = list.show();
            Assert.Equal(message.msg, back.msg);
            Assert.Equal("127.0.0.5", back.destinationIP);
            // The message's port 9428 travels in each packet's remoteip.
            Assert.Equal(9428, received[0].remoteip.Port);

            // Only a message's own types are read back from received bytes.
            Assert.Throws<SerializationException>(() => SerializationUnit.DeserializeObject(SerializationUnit.SerializeObject(new Version(1, 0))));
        }

        [Fact]
        public void Serialize_ReturnsTheWrittenBytes_AndAnExactMultipleOfTheChunkReassembles()
        {
            UDPDataPack.Msg message = new UDPDataPack.Msg("cmd", "127.0.0.5", "exact", "host");
            byte[] bytes = SerializationUnit.SerializeObject(message);
            // BinaryFormatter closes its stream with the MessageEnd record, 0x0B: nothing may follow it.
            Assert.Equal(0x0B, bytes[bytes.Length - 1]);

            // With the whole data length passed to Split, the first packet has remainder 0, and
            // adding that one packet still reassembles the full message.
            UDPDataPack.UdpPacket[] packets = UDPDataPack.UdpPacketSplitter.Split(1, bytes, bytes.Length, "127.0.0.5", 9428).ToArray();
            Assert.Equal(0, packets[0].remainder);
            UDPDataPack.RecDataList list = new UDPDataPack.RecDataList(packets[0]);
            list.addPacket(packets[0]);
            Assert.Equal("exact", list.show().msg);
        }

        [Fact]
        public void Split_OfNoData_Throws()
        {
            // Null data throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => UDPDataPack.UdpPacketSplitter.Split(1, null, 10, "127.0.0.5", 1));
        }
    }
}
