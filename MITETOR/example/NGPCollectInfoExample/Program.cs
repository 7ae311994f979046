using System;
using System.IO;

using MITETOR.NGPCollectInfoClient.Interop;
using MITETOR.NGPCollectInfoCommons.Data;

namespace MITETOR.NGPCollectInfoExample
{
    /// <summary>
    /// Does the host page script's part and no more: creates NGPCollectInfo, sends each XML file
    /// named on the command line, prints its error code and LastErrorMessage, then LastTimeSent.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            INGPCollectInfo collectInfo = new NGPCollectInfo();
            foreach (string file in args)
            {
                ErrorCode errorCode;
                collectInfo.Send(File.ReadAllText(file), out errorCode);
                Console.WriteLine("{0}: {1} {2}", file, errorCode, collectInfo.LastErrorMessage);
            }
            Console.WriteLine("LastTimeSent: {0:s}", collectInfo.LastTimeSent);
        }
    }
}
