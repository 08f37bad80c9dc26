using System;
using System.IO.Ports;

namespace UHF_Reader_Application
{
    /// <summary>
    /// Example caller: queries tag type and working mode of one reader
    /// </summary>
    class Program
    {
        /// <summary>
        /// Arguments: port name and model (AYU900 or AYU910)
        /// </summary>
        static void Main(string[] args)
        {
            eAYU xModel = Enum.Parse<eAYU>(args[1]);
            AYU xAYU = new AYU(xModel);
            SerialPort ComPort = new SerialPort(args[0]);
            ComPort.Open();
            AYU_Configure.iDelay = 100;

            byte bTagType = 0;
            AYU_Configure.GetTagType(ComPort, xModel, ref bTagType);
            Console.WriteLine(xAYU.ModelName + ": " + AYU_Configure.LastResult + " " + bTagType.ToString("X2"));
            AYU_Configure.GetWorkMode(ComPort, xModel, ref xAYU.workmode);
            Console.WriteLine(xAYU.ModelName + ": " + AYU_Configure.LastResult + " " + xAYU.workmode.ToString("X2"));
            ComPort.Close();
        }
    }
}
