// Stand-in for an SData server: the console start of SDataServer.
using System;

namespace Stubs.SData
{
    /// <summary>
    /// <c>SDataServer.exe PORT [--data FILE] [--rate-limit N --rate-period MS]</c>: serves until Enter is pressed
    /// (or, without a console input, until the process is stopped).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: SDataServer.exe PORT [--data FILE] [--rate-limit N --rate-period MS]");
                return 2;
            }

            int rateLimit = 0, ratePeriod = 1000;
            string data = null;
            for (var i = 1; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = args[i + 1]; break;
                    case "--rate-limit": rateLimit = int.Parse(args[i + 1]); break;
                    case "--rate-period": ratePeriod = int.Parse(args[i + 1]); break;
                }
            }

            using (var server = new SDataServer(int.Parse(args[0]), rateLimit, ratePeriod))
            {
                if (data != null)
                    server.Store.Load(System.IO.File.ReadAllText(data));
                server.Start();
                Console.WriteLine("listening on " + server.BaseUri);
                if (Console.In.ReadLine() == null)
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }

            return 0;
        }
    }
}
