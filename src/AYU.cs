using System;
using System.IO.Ports;
using System.Threading;

namespace UHF_Reader_Application
{
    public enum eAYU
    {
        AYU900,
        AYU910
    }

    /// <summary>
    /// AYU class
    /// </summary>
    public class AYU
    {
        public string ModelName;            //Reader model description
        public byte readeraddress = 0;      //Reader address
        public byte freqpoint  = 0;         //Default frequency point
        public byte workmode = 0;           //Default work mode
        public byte fixRF= 0;               //Default fixed frequency
        public byte RFPower= 0;             //Default antenna power
        public byte triggertime= 0;         //Default automatic active buzzer resident time
        public byte timingtime= 0;          //Default timing mode and timing mode
        public byte wordstart= 0;           //Default EPC word storage start address
        public byte wordcount= 0;           //Default EPC word storage length
        public bool tagtype = false;        //True: type 6C, False: type 6B
        public byte wiegandformat= 0;       //Default wiegand fromat
        public byte interval = 0;           //Default output interval
        /// <summary>
        /// Create reader parameter set
        /// </summary>
        public AYU()
        {
            // A new parameter set starts with every setting zero and tagtype false, which means
            // type 6B. ModelName stays null.
            this.Set();
        }
        /// <summary>
        /// Create reader parameter set of specified model
        /// </summary>
        public AYU(eAYU xAYU)
        {
            this.Set(xAYU);
        }
        /// <summary>
        /// Reset all reader parameters
        /// </summary>
        private void Set()
        {
            freqpoint = 0;
            workmode = 0;
            fixRF = 0;
            RFPower = 0;
            triggertime = 0;
            timingtime = 0;
            wordstart = 0;
            wordcount = 0;
            tagtype = false;
            wiegandformat = 0;
            interval = 0;

        }

        /// <summary>
        /// Reset all reader parameters of specified model
        /// </summary>
        private void Set(eAYU xAYU)
        {
            // Unknown model values leave ModelName unchanged but still zero every setting.
            switch (xAYU)
            {
                case eAYU.AYU900:
                    {
                        ModelName = "AY-U900";
                        break;
                    }
                case eAYU.AYU910:
                    {
                        ModelName = "AY-U910";
                        break;
                    }
                default:
                    break;
            }
            freqpoint = 0;
            workmode = 0;
            fixRF = 0;
            RFPower = 0;
            triggertime = 0;
            timingtime = 0;
            wordstart = 0;
            wordcount = 0;
            tagtype = false;
            wiegandformat = 0;
            interval = 0;
        }
    }

    /// <summary>
    /// Read, wirte parameters on reader
    /// </summary>
    public class AYU_Configure
    {
        /// <summary>
        /// return result message
        /// </summary>
        public static String LastResult;
        /// <summary>
        /// delay time of serial port
        /// </summary>
        public static int iDelay;

        /// <summary>
        /// Query tag type(UHF type 6B/6C)
        /// </summary>
        /// <param name="ComPort">serial port</param>
        /// <param name="xAYU">model</param>
        /// <param name="xTagType">tag type</param>
        /// <returns></returns>
        public static int GetTagType(SerialPort ComPort, eAYU xAYU, ref byte xTagType)
        {
            byte[] outbuff = new byte[6];
            byte[] bRet = new byte[6];

            // Stale bytes are dropped first so the 6 bytes read below belong to this query's
            // reply.
            ComPort.DiscardInBuffer();
            switch (xAYU)
            {
                case eAYU.AYU900:
                    {
                        // The check byte is filled into index 5 after the frame is built, since it
                        // covers bytes 0 to 4.
                        outbuff = new byte[] { 0x0A, 0xFF, 0x03, 0x24, 0x62, 0x00 };
                        outbuff[5] = FrameChecksum.CalCRC(outbuff);
                         break;
                    }
                case eAYU.AYU910:
                    {
                        outbuff = new byte[] { 0x0A, 0xFF, 0x03, 0x24, 0x82, 0x00 };
                        outbuff[5] = FrameChecksum.CalCRC(outbuff);
                        break;
                    }
            }
            // Only the two models in eAYU are handled; any other value sends the six zero bytes
            // the array was created with.
            ComPort.Write(outbuff, 0, 6);
            // The reply is read only after waiting iDelay milliseconds, so iDelay must be long
            // enough for the reader to answer.
            Thread.Sleep(iDelay);
            int iRead = ComPort.Read(bRet, 0, 6);
            // A reply counts as good only when all 6 bytes arrived, it starts with 0x0B and byte 3
            // is zero. Any other reply sets the failure message and returns 1.
            if (iRead != 6 || bRet[3] != 0x00 || bRet[0] != 0x0B)
            {
                LastResult = "Query tag type failed!";
                return 1;
            }
            xTagType = bRet[4];
            LastResult = "Query tag type successful!";
            return 0;
        }

        /// <summary>
        /// Query working mode
        /// </summary>
        /// <param name="ComPort">serial port</param>
        /// <param name="xAYU">model</param>
        /// <param name="xWorkMode">working mode</param>
        /// <returns></returns>
        public static int GetWorkMode(SerialPort ComPort, eAYU xAYU, ref byte xWorkMode)
        {
            // The tag type query reads back the working mode byte, so the same query is sent.
            if (GetTagType(ComPort, xAYU, ref xWorkMode) != 0)
            {
                LastResult = "Query working mode failed!";
                return 1;
            }
            LastResult = "Query working mode successful!";
            return 0;
        }

        /// <summary>
        /// Calculate the check byte of a command frame
        /// </summary>
        /// <param name="inbyte">Frame, length at index 2</param>
        /// <returns>Check byte</returns>
        private static byte CalCRC(byte[] inbyte)
        {
            Int32 sum = 0;                  //Sum of the frame bytes

            // Bytes 0 through inbyte[2]+1 are summed, and the check byte then sits at index
            // inbyte[2]+2. For a length of 3 that is index 5, the last slot of a 6-byte frame. At
            // most 257 bytes are summed, so the Int32 cannot overflow.
            for (int i = 0; i < inbyte[2] + 2; i++)
            {
                sum += inbyte[i];
            }

            // Example for 0A FF 03 24 62: the sum is 0x192, 0xFFFF-0x192+1 = 0xFE6E, and the low
            // byte 0x6E makes 0x92+0x6E = 0x100, which is zero modulo 256.
            sum = 0xFFFF - sum;             //Reverse
            sum++;                          //Add 1

            return Convert.ToByte(sum & 0xff);
        }

    }
}
