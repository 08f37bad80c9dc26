using System.Collections.Generic;
using System.IO.Ports;
using Xunit;

namespace UHF_Reader_Application
{
    /// <summary>
    /// Queries against the reader stand-in
    /// </summary>
    public class AYU_ConfigureTests
    {
        /// <summary>
        /// Open a port on a stand-in serving the given table
        /// </summary>
        private static SerialPort Open(Dictionary<byte, byte> xTable)
        {
            SerialPort ComPort = new SerialPort(new AYUReader(xTable).PortName);
            ComPort.Open();
            AYU_Configure.iDelay = 100;
            return ComPort;
        }

        [Fact]
        public void GetTagTypeGivesTheByteBack()
        {
            SerialPort ComPort = Open(new Dictionary<byte, byte> { { 0x62, 0x01 } });
            byte b = 0;
            Assert.Equal(0, AYU_Configure.GetTagType(ComPort, eAYU.AYU900, ref b));
            Assert.Equal(0x01, b);
            Assert.Equal("Query tag type successful!", AYU_Configure.LastResult);
            ComPort.Close();
        }

        [Fact]
        public void GetTagTypeFailsOnErrorStatus()
        {
            SerialPort ComPort = Open(new Dictionary<byte, byte> { { 0x62, 0x01 } });
            // Same table as the AYU900 test but model AYU910, which must fail; starting at 0x55
            // shows the failed query leaves the byte unchanged.
            byte b = 0x55;
            Assert.Equal(1, AYU_Configure.GetTagType(ComPort, eAYU.AYU910, ref b));
            Assert.Equal(0x55, b);
            Assert.Equal("Query tag type failed!", AYU_Configure.LastResult);
            ComPort.Close();
        }

        [Fact]
        public void GetWorkModeGivesTheModeBack()
        {
            SerialPort ComPort = Open(new Dictionary<byte, byte> { { 0x82, 0x03 } });
            AYU reader = new AYU(eAYU.AYU910);
            // workmode is passed by ref, so the mode lands straight in the reader object.
            Assert.Equal(0, AYU_Configure.GetWorkMode(ComPort, eAYU.AYU910, ref reader.workmode));
            Assert.Equal(0x03, reader.workmode);
            Assert.Equal("Query working mode successful!", AYU_Configure.LastResult);
            Assert.Equal("AY-U910", reader.ModelName);
            ComPort.Close();
        }
    }
}
