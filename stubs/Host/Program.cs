// Stand-in for the Android head's start: sets up the platform services with the data folder
// from the command line (or ENTERPRISE_DATA) and starts the app.
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataFolder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ENTERPRISE_DATA");
            if (string.IsNullOrEmpty(dataFolder))
            {
                Console.Error.WriteLine("usage: Host <data folder>   (or set ENTERPRISE_DATA)");
                return 2;
            }
            HostServices.Init(dataFolder);
            return 0;
        }
    }
}
