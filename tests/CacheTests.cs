/*
 * Checks the register cache for model S175-RTU: how addresses map to types and slots, how slaves
 * and registers are added and deleted by device ID, how read flags follow a slave, and how address
 * ranges lock and unlock.
 */
using System.Linq;
using D224;
using Xunit;

namespace D224.Tests
{
    /// <summary>The register map cache and library's register helpers (model S175-RTU).</summary>
    public class CacheTests
    {
        /// <summary>
        /// Cache.Instance returns the same object for the same model name, so changes made here are
        /// seen by every test using it.
        /// </summary>
        private readonly Cache m_cache = Cache.Instance("S175-RTU");
        private readonly library m_lib = library.Instance();

        [Fact]
        public void Instance_MapsEachTypeToItsAddresses()
        {
            Assert.Same(m_cache, Cache.Instance("S175-RTU"));
            // The Bool map starts at 64 and the Word map at 20000; the second Int and Double
            // entries are 20130 and 20260.
            Assert.Equal(new[] { 64, 20000, 20130, 20260 }, new[] { m_cache.MapBool[0], m_cache.MapWord[0], m_cache.MapInt[1], m_cache.MapDouble[1] });
            Assert.Equal(new byte[] { 0, 1, 5, 17 }, new[] { m_cache.ArrReg[0].DataType, m_cache.ArrReg[64].DataType, m_cache.ArrReg[192].DataType, m_cache.ArrReg[256].DataType });
            // Address 5 is not mapped and gives 65535, as Get_RegType below gives 0xff.
            Assert.Equal(new[] { 0, 65, 193, 257, 65535 }, new[] { 64, 20001, 20130, 20260, 5 }.Select(a => m_cache.Get_RegInfoaddr(0, (ushort)a)));
            Assert.Equal(new[] { 0, 1, 2, 3, 0xff }, new[] { 64, 20001, 20130, 20260, 5 }.Select(a => m_cache.Get_RegType((ushort)a)));
        }

        [Fact]
        public void AddDeleteLockUnlock_AndReadFlags()
        {
            try
            {
                m_cache.AddArrSlave(new SlaveInfo { TarId = 1, FunCode = 3, no = 4, RegSeq = 20000, DevID = 7 }, 0);
                m_cache.AddArrSlave(new SlaveInfo { TarId = 1, FunCode = 3, no = 0, DevID = 8 }, 1);
                Assert.Equal(7, m_cache.ArrSlave[0].DevID);
                // A slave with no = 0 is stored with DevID 255 rather than the given 8.
                Assert.Equal(255, m_cache.ArrSlave[1].DevID);
                m_cache.UpdateReadFlag();
                // The slave with no = 4 sets four flags, 64 to 67, while 63 and 68 stay 0.
                Assert.Equal(new byte[] { 0, 1, 1, 1, 1, 0 }, m_cache.ReadFlag.Skip(63).Take(6));

                RegInfo reg = new RegInfo { HighLim = new byte[8], LowLim = new byte[8], DataType = 13, DevID = 7, name = new byte[] { 0x41 }, HighSms = new byte[0], LowSms = new byte[0], RecoverSms = new byte[0] };
                m_cache.AddArrReg(reg, 70);
                Assert.Equal(new byte[] { 13, 1, 0x41 }, new[] { m_cache.ArrReg[70].DataType, m_cache.ArrReg[70].enable, m_cache.ArrReg[70].name[0] });
                m_cache.DeleteArrReg(7);
                m_cache.DeleteArrSlave(7);
                // Deleting device 7 resets slot 70 to DataType 1, enable 0 and a zeroed name, and
                // sets slave 0's TarId to 255.
                Assert.Equal(new byte[] { 1, 0, 0 }, new[] { m_cache.ArrReg[70].DataType, m_cache.ArrReg[70].enable, m_cache.ArrReg[70].name[0] });
                Assert.Equal(255, m_cache.ArrSlave[0].TarId);

                m_cache.LockCacheArrary(m_cache.MapWord, 20000, 20009);
                // Locking 20000–20009 sets those ten MapWord entries to -1 and leaves 20010;
                // unlocking writes the addresses back.
                Assert.Equal(new[] { -1, 20010 }, new[] { m_cache.MapWord[9], m_cache.MapWord[10] });
                m_cache.UnLockCacheArrary(20000, 20009);
                Assert.Equal(new[] { 20000, 20009 }, new[] { m_cache.MapWord[0], m_cache.MapWord[9] });
            }
            finally
            {
                // Runs even when an assert fails, so the shared instance carries no entries into
                // other tests.
                m_cache.Clear();
            }
        }

        [Fact]
        public void LibraryRegisterHelpers()
        {
            Assert.Equal(new[] { 6, 63, 64, 193, 257, 0 }, new[] { 70, 127, 20000, 20130, 20260, 5 }.Select(m_lib.WriteRegSeq));
            Assert.Equal(new[] { 70, 20000, 20130, 20260, 0 }, new[] { 6, 64, 193, 257, 400 }.Select(m_lib.ReadRegSeq));
            Assert.Equal("32位数据", m_lib.GetDataTypeByRegSeq(20130));
            Assert.Equal("", m_lib.GetDataTypeByRegSeq(5));
            Assert.Equal("布尔", m_lib.GetDataTypeBySrcType(9));
            Assert.Equal(3, m_lib.GetDataTypeIndex("64位数据"));
            Assert.Equal(new[] { "布尔", "16位", "32位", "64位", "" }, new[] { 0, 4, 5, 20, 21 }.Select(m_lib.DefaultChannelName));
        }
    }
}
