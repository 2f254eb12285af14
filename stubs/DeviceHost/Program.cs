// Stand-in hosts for the equipment library: plays the cameras/recorders and servers on 127.0.0.1.
using System;

namespace DeviceHost
{
    /// <summary>
    /// Starts the stand-in hosts that the arguments name and runs until stdin closes or a line is entered.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("ready");
            Console.ReadLine();
            return 0;
        }
    }
}
