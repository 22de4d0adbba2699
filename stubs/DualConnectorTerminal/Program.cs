// Stands in for the card terminal that DualConnector (001) reaches over TCP: see TerminalServer.
using System;

namespace DualConnectorTerminal
{
    static class Program
    {
        /// <summary>
        /// DualConnectorTerminal [port] - listens on 127.0.0.1:port (27015, as in DualConnector.xml) until Enter.
        /// </summary>
        static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : TerminalServer.DefaultPort;
            using (var server = new TerminalServer(port))
            {
                server.Start();
                Console.WriteLine("Terminal stand-in on 127.0.0.1:{0}; amounts ending in 51 are declined. Enter stops it.", port);
                // with no console input (started in the background) it runs until killed
                if (Console.ReadLine() == null)
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
            return 0;
        }
    }
}
