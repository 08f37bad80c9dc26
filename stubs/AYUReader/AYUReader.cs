// Stand-in for the UHF reader device, which these machines lack. It serves a pseudo terminal and
// answers each command frame with 0B addr 03 status value check: status 01 for a bad frame (head,
// length or check byte), FE for a command other than 24, 03 for an address not in its table,
// else 00 with the table's value.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace UHF_Reader_Application
{
    /// <summary>
    /// Reader stand-in on a pseudo terminal
    /// </summary>
    public class AYUReader
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr ptsname(int fd);

        /// <summary>
        /// path of the port a SerialPort opens
        /// </summary>
        public String PortName;
        private Dictionary<byte, byte> Table;      //Parameter address to value
        private FileStream Master;                 //Master side of the pseudo terminal

        /// <summary>
        /// Open the pseudo terminal and serve it in the background
        /// </summary>
        /// <param name="xTable">parameter address to value</param>
        public AYUReader(Dictionary<byte, byte> xTable)
        {
            Table = xTable;
            int fd = posix_openpt(0x2 | 0x100);    //O_RDWR | O_NOCTTY
            if (fd < 0 || grantpt(fd) != 0 || unlockpt(fd) != 0)
            {
                throw new IOException("No pseudo terminal, errno " + Marshal.GetLastWin32Error());
            }
            PortName = Marshal.PtrToStringAnsi(ptsname(fd));
            Master = new FileStream(new SafeFileHandle((IntPtr)fd, true), FileAccess.ReadWrite, 1);
            Thread xThread = new Thread(Serve);
            xThread.IsBackground = true;
            xThread.Start();
        }

        /// <summary>
        /// Answer each frame that arrives
        /// </summary>
        private void Serve()
        {
            while (true)
            {
                try
                {
                    byte[] inbuff = new byte[256];
                    int n = Master.Read(inbuff, 0, inbuff.Length);
                    int sum = 0;
                    for (int i = 0; i < n; i++)
                    {
                        sum += inbuff[i];
                    }
                    byte status = 0x00;
                    byte value = 0x00;
                    if (n < 5 || inbuff[0] != 0x0A || inbuff[2] != n - 3 || (sum & 0xFF) != 0)
                    {
                        status = 0x01;
                    }
                    else if (inbuff[3] != 0x24)
                    {
                        status = 0xFE;
                    }
                    else if (!Table.TryGetValue(inbuff[4], out value))
                    {
                        status = 0x03;
                    }
                    byte[] outbuff = new byte[] { 0x0B, inbuff[1], 0x03, status, value, 0x00 };
                    sum = 0;
                    foreach (byte b in outbuff)
                    {
                        sum += b;
                    }
                    outbuff[5] = (byte)(0x100 - (sum & 0xFF));
                    Master.Write(outbuff, 0, 6);
                }
                catch (IOException)
                {
                    // No port open on the other side: wait for the next one
                    Thread.Sleep(20);
                }
            }
        }

        /// <summary>
        /// Serve the table given as hex pairs address=value until the process ends
        /// </summary>
        static void Main(string[] args)
        {
            Dictionary<byte, byte> xTable = new Dictionary<byte, byte>();
            foreach (string arg in args)
            {
                string[] pair = arg.Split('=');
                xTable[Convert.ToByte(pair[0], 16)] = Convert.ToByte(pair[1], 16);
            }
            AYUReader xReader = new AYUReader(xTable);
            Console.WriteLine(xReader.PortName);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
