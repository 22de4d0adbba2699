// Stands in for the business/licence/payment server: runs BusinessApiServer on 127.0.0.1 (port from the first argument, default 5810).
using System;
using System.Threading;

namespace BusinessApi
{
    static class Program
    {
        static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5810;
            var server = new BusinessApiServer(port);
            server.Start();
            Console.WriteLine("Business API stand-in listening on " + server.BaseAddress);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
