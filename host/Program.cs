// dotnet run --project host [-- --data DIR] [--development]
using System;
using System.IO;

namespace Host
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bunny-hop-data");
            bool development = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--development") development = true;
                else
                {
                    Console.Error.WriteLine("usage: dotnet run --project host [-- --data DIR] [--development]");
                    return 2;
                }
            }

            using (var host = new GameHost(Console.Out))
            {
                Console.WriteLine("saved data: " + Path.GetFullPath(data) + (development ? " (development build)" : ""));
                host.Launch(data, development);
                Console.WriteLine("commands: " + GameHost.Commands);
                string line;
                while ((line = Console.ReadLine()) != null)
                    if (!host.Execute(line)) return 0;
                host.Execute("quit");
            }
            return 0;
        }
    }
}
