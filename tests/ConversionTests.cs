/*
 * Checks the hex-text, float, bit, IP and struct conversions of library, EncodingTool, MyMath and
 * PacketParsing with fixed inputs, including where the helpers differ on odd digit counts, spaces,
 * short input and wrong sizes.
 */
using System;
using D224.BaseClass;
using D224.BaseClass.Tool;
using Xunit;

namespace D224.Tests
{
    /// <summary>library, EncodingTool, MyMath and PacketParsing conversions.</summary>
    public class ConversionTests
    {
        private readonly library m_lib = library.Instance();
        private readonly EncodingTool m_tool = new EncodingTool();

        [Fact]
        public void HexTextAndBytes()
        {
            Assert.Equal(new byte[] { 0xAA, 0x55, 0x01 }, m_lib.IntStrToHexByte("aa5501"));
            // An odd digit count throws here, while strToToHexByte pads the last digit ("C"
            // becomes 0x0C) and MyMath.StrToByte drops it.
            Assert.ThrowsAny<Exception>(() => m_lib.IntStrToHexByte("aa5"));
            Assert.Equal(new byte[] { 0xAB, 0x0C }, EncodingTool.strToToHexByte("AB C"));
            // Input of only spaces gives null, not an empty array.
            Assert.Null(EncodingTool.strToToHexByte(" "));
            Assert.Equal(new byte[] { 0x0A, 0x0B }, MyMath.StrToByte("0A0B1"));
            Assert.Equal(new byte[] { 0x01, 0x02 }, PacketParsing.HexStringToByte("01 02 "));
            Assert.Equal(new byte[] { 0x01, 0x02 }, PacketParsing.HexStringToByte("01 02"));
            Assert.Equal("AE00CF", PacketParsing.ToHexString(new byte[] { 0xAE, 0x00, 0xCF }));
            Assert.Equal("0A FF ", EncodingTool.ToHexString2(new byte[] { 0x0A, 0xFF }));
            Assert.Equal("63626A", EncodingTool.HexToStr("63 62 6a"));
            Assert.Equal("61 62 63", EncodingTool.StrToHex("abc"));
            Assert.Equal("AB", EncodingTool.hex2str("41 42"));
            // Throws checks the exact type, so this must raise Exception itself, not a subclass.
            Assert.Throws<Exception>(() => EncodingTool.hex2str("4G"));
            Assert.Equal("AB", EncodingTool.HexToAscii("4142"));
            // Unicode is UTF-16 little-endian, so bytes 2D 4E form U+4E2D.
            Assert.Equal("中", EncodingTool.HexstrToAscii("2D 4E", System.Text.Encoding.Unicode));
            Assert.True(EncodingTool.IsHexadecimal("0aF9"));
            Assert.False(EncodingTool.IsHexadecimal("0a F9"));
            Assert.Equal(new byte[] { 0x61, 0x62, 0, 0 }, m_lib.Append("ab", 4));
            // A 300-byte array comes back padded to 512 bytes.
            Assert.Equal(512, m_lib.ByteArrayFill(new byte[300]).Length);
        }

        [Fact]
        public void GetArrayStrings_ReturnsEveryPiece_TheLastPaddedWithZeros()
        {
            // The last piece is padded with '0' characters to the piece length: "ef" becomes
            // "ef00".
            Assert.Equal(new[] { "abcd", "ef00" }, m_lib.GetArrayStrings("abcdef", 4).ToArray());
            Assert.Equal(new[] { "ab", "cd" }, m_lib.GetArrayStrings("abcd", 2).ToArray());
            Assert.Equal(new[] { "AA", "BB", "CC" }, m_lib.StringToArrayString("AABBCC"));
        }

        [Fact]
        public void Floats()
        {
            Assert.Equal("3F800000", library.FloatToIntString(1.0f));
            Assert.Equal(1.0f, library.StringToFloat("3F800000"));
            // Fewer than eight hex digits give 0 rather than throwing.
            Assert.Equal(0f, library.StringToFloat("3F80"));
            // Bytes 00 00 3F 80 read as 1.0, whose big-endian bits are 3F 80 00 00, so the two
            // 16-bit halves come in swapped order.
            Assert.Equal(1.0f, library.ByteToFloat(new byte[] { 0x00, 0x00, 0x3F, 0x80 }));
            Assert.Equal(-2.5f, library.BytetoFloatByPoint(new byte[] { 0x00, 0x00, 0xC0, 0x20 }));
            Assert.Equal(-2.5f, m_lib.ByteArrayToFloat(m_lib.FloatToByteArray(-2.5f)));
            // The float's byte array is 8 bytes long, not 4.
            Assert.Equal(8, m_lib.FloatToByteArray(1f).Length);
            Assert.Equal(3.25, m_lib.ByteArrayToDouble(m_lib.DoubleToByteArray(3.25)));
        }

        [Fact]
        public void Bits()
        {
            Assert.Equal("00000101", m_lib.IntToBin(5));
            Assert.Equal("0000000000000101", m_lib.IntToBin(5, 16));
            Assert.Equal("0000000000000000", m_lib.IntToBin(0, 16));
            Assert.Equal(5, m_lib.BinToInt("101"));
            // Bit positions start at 1: setting bit 3 gives 0x04, clearing bit 1 in 0xFF gives
            // 0xFE, and a value of 2 leaves the byte unchanged.
            Assert.Equal(0x04, m_lib.SetBit(0x00, 3, 1));
            Assert.Equal(0xFE, m_lib.SetBit(0xFF, 1, 0));
            Assert.Equal(0x07, m_lib.SetBit(0x07, 2, 2));
        }

        [Fact]
        public void IpTextAndUInt()
        {
            // The most significant byte becomes the first octet: 0xC0A8010A is 192.168.1.10.
            Assert.Equal("192.168.1.10", m_tool.Int32ToIP(0xC0A8010A));
            Assert.Equal(0xC0A8010Au, m_tool.IPToUInt32("192.168.1.10"));
        }

        [Fact]
        public void Structs()
        {
            SlaveInfo slave = new SlaveInfo { TarId = 1, FunCode = 3, StartAddr = 0x1234, no = 4, RegSeq = 20000, DevID = 7 };
            byte[] bytes = m_lib.StructToBytes(slave);
            // SlaveInfo marshals to 13 bytes; a 12-byte buffer is too short and gives null instead
            // of throwing.
            Assert.Equal(13, bytes.Length);
            Assert.Equal(slave, (SlaveInfo)m_lib.ByteToStruct(bytes, typeof(SlaveInfo)));
            Assert.Null(m_lib.ByteToStruct(new byte[12], typeof(SlaveInfo)));

            RegInfo reg = Cache.Instance("S175-RTU").ArrReg[1];
            bytes = EncodingTool.StructToBytes(reg);
            // A RegInfo marshals to 192 bytes; only ratio is compared after the round trip.
            Assert.Equal(192, bytes.Length);
            Assert.Equal(reg.ratio, ((RegInfo)EncodingTool.ByteToStruct(bytes, typeof(RegInfo))).ratio);
            Assert.Null(EncodingTool.ByteToStruct(new byte[47], typeof(COMMSTRUCT.udp_broad_reply_t)));
        }
    }
}
