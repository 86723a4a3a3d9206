/*
 * Checks that Settings saves to Settings.ini in the application's base directory and loads back
 * the password, the two packing numbers and the serial port arrays. xUnit builds a new instance
 * per test, and the constructor and Dispose both delete the file. Every test therefore starts with
 * no file and leaves none behind.
 */
using System;
using System.IO;
using D224.BaseClass;
using Xunit;

namespace D224.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string m_file = AppDomain.CurrentDomain.BaseDirectory + "Settings.ini";

        public SettingsTests()
        {
            // File.Delete does not throw when the file is absent, so no existence check is needed.
            File.Delete(m_file);
        }

        public void Dispose()
        {
            File.Delete(m_file);
        }

        [Fact]
        public void SaveThenLoad_RoundTripsEveryField()
        {
            Settings saved = new Settings { m_LandPassword = "pw1", m_nPackLength = 512, m_nPackInterval = 20 };
            // Each value has its index appended, so a value that lands in the wrong slot fails the
            // compare.
            for (int i = 0; i < Settings.SERAILSUM; i++)
            {
                saved.m_nComPortNum[i] = "COM" + i;
                saved.m_nBaudRate[i] = "9600" + i;
                saved.m_nDataBits[i] = "8" + i;
                saved.m_fStopBits[i] = "1" + i;
                saved.m_nParity[i] = "None" + i;
                saved.m_nFlowControl[i] = "Xon" + i;
            }
            Assert.True(saved.Save());
            // A second Save after changing one entry must replace the stored value rather than
            // keep the first one.
            saved.m_nBaudRate[1] = "115200";
            Assert.True(saved.Save());

            Settings loaded = new Settings();
            Assert.True(loaded.Load());
            Assert.Equal("pw1", loaded.m_LandPassword);
            Assert.Equal(512, loaded.m_nPackLength);
            Assert.Equal(20, loaded.m_nPackInterval);
            Assert.Equal(saved.m_nComPortNum, loaded.m_nComPortNum);
            // The expected array has three entries: index 1 holds the second save's value and the
            // other two keep the first save's values.
            Assert.Equal(new[] { "96000", "115200", "96002" }, loaded.m_nBaudRate);
            Assert.Equal(saved.m_nDataBits, loaded.m_nDataBits);
            Assert.Equal(saved.m_fStopBits, loaded.m_fStopBits);
            Assert.Equal(saved.m_nParity, loaded.m_nParity);
            Assert.Equal(saved.m_nFlowControl, loaded.m_nFlowControl);
        }

        [Fact]
        public void Load_WithNoFile_ReturnsFalse()
        {
            Assert.False(new Settings().Load());
        }

        [Fact]
        public void Save_WithSerialArraysUnfilled_ReturnsFalse()
        {
            // A new Settings has unfilled serial arrays, and Save is expected to return false for
            // them.
            Assert.False(new Settings().Save());
        }
    }
}
