// Stand-in for the VCA server program: serves VCA.ZMQ.VcaZmq on 127.0.0.1 until it is stopped.
using System;
using VCA.ZMQ;

namespace VcaServer
{
    internal static class Program
    {
        private static void Main()
        {
            Console.WriteLine($"VCA server stand-in: commands {VcaZmq.CommandUrl}, messages {VcaZmq.MessageUrl}, trace {VcaZmq.TraceUrl}");
            new Server().Run();
        }
    }
}
