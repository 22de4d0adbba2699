// Stands in for the store app API server: runs StoreApiServer on 127.0.0.1 (port from the first argument, default 5808).
using System;
using System.IO;
using System.Threading;

namespace StoreApi
{
    static class Program
    {
        static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5808;
            var server = new StoreApiServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stores.json"));
            server.Start();
            Console.WriteLine("Store API stand-in listening on " + server.BaseAddress);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
