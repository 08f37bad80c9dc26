using System;

namespace UHF_Reader_Application
{
    class FrameChecksum
    {
        /// <summary>
        /// Calculate the crccheck
        /// </summary>
        /// <param name="inbyte">Data,high byte head,low byte follows</param>
        /// <returns>Data check result</returns>
        public static byte CalCRC(byte[] inbyte)
        {
            Int32 CalCheck = 0;                           //Check added result

            // Sums bytes 0 through inbyte[2]+1, so the length byte at index 2 counts the bytes
            // after it up to, but not including, the check byte. The array must hold at least
            // inbyte[2]+2 bytes or indexing throws.
            for (int i = 0; i < inbyte[2] + 2; i++)
            {
                CalCheck += inbyte[i];
            }

            // Subtracting from 0xFFFF and adding 1 gives the two's complement, so the summed bytes
            // plus the check byte total zero in the low 8 bits.
            CalCheck = 0xFFFF - CalCheck;   //Reverse
            CalCheck++;                     //Add 1

            return Convert.ToByte(CalCheck & 0xff);
        }

    }
}
