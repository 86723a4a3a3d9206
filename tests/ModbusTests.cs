/*
 * Checks the Modbus RTU helpers: the CRC16 through its three entry points, the frame check, and
 * the register and flash frame builders, with each built frame compared to literal hex and checked
 * against its own CRC.
 */
using D224.BaseClass.Tool;
using Xunit;

namespace D224.Tests
{
    /// <summary>Modbus RTU frames and their CRC16 (low byte first).</summary>
    public class ModbusTests
    {
        private readonly library m_lib = library.Instance();

        [Fact]
        public void Crc16_IsTheModbusCrc_LowByteFirst_InAllThreeForms()
        {
            // 01 03 00 00 00 0A gives CRC 0xCDC5, written low byte first as C5CD; empty input
            // returns the initial FFFF, and an odd-length hex string throws.
            Assert.Equal("C5CD", m_lib.ByteArrayToCRC16(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A }));
            Assert.Equal("C5CD", m_lib.StrToCRC16("01030000000A"));
            Assert.Equal("C5CD", MyMath.CRC_16("01030000000A"));
            Assert.Equal("FFFF", m_lib.ByteArrayToCRC16(new byte[0]));
            Assert.ThrowsAny<System.Exception>(() => m_lib.StrToCRC16("010"));
        }

        [Fact]
        public void CheckCrc16_AcceptsOnlyAnIntactFrameOfEightBytesOrMore()
        {
            // Changing byte 3 breaks the CRC, and a four-byte frame is refused outright.
            byte[] frame = m_lib.IntStrToHexByte("01030000000AC5CD");
            Assert.True(m_lib.CheckCrc16(frame));
            frame[3] = 0x01;
            Assert.False(m_lib.CheckCrc16(frame));
            Assert.False(m_lib.CheckCrc16(m_lib.IntStrToHexByte("0103C5CD")));
        }

        [Fact]
        public void RegisterFrames()
        {
            // 01 10, address 0040, two registers, byte count 04, the four data bytes and two CRC
            // bytes make 13 bytes.
            byte[] write = m_lib.WriteMultiRegisterEx(0x40, new byte[] { 0x00, 0x0A, 0x01, 0x02 });
            Assert.StartsWith("0110004000020400" + "0A0102", EncodingTool.ToHexString1(write));
            Assert.Equal(13, write.Length);
            Assert.True(m_lib.CheckCrc16(write));

            byte[] read = m_lib.ReadMultiRegisterEx(0x40, 4);
            Assert.StartsWith("010300400004", EncodingTool.ToHexString1(read));
            Assert.True(m_lib.CheckCrc16(read));

            // 0x10 fills one byte, 0x1000 four big-endian bytes and 256 two bytes, with no CRC
            // after them.
            Assert.Equal("1000000010000100", EncodingTool.ToHexString1(m_lib.FlashProtocol(0x10, 0x1000, 256)));
        }
    }
}
