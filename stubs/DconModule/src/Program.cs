// Stand-in for DCON I/O modules on an RS-485 bus, reached over TCP: the console program around
// DconBus. Usage: DconModule <tcp-port> <AA>=<name>[:<protocol>] ...
// Runs until stdin closes; a stdin line "<AA> di <hex>" sets that module's digital inputs.
using System;
using System.Globalization;

namespace DconModule
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: DconModule <tcp-port> <AA>=<name>[:<protocol>] ...");
                return 2;
            }
            string[] specs = new string[args.Length - 1];
            Array.Copy(args, 1, specs, 0, specs.Length);
            using (DconBus bus = new DconBus(int.Parse(args[0], CultureInfo.InvariantCulture), specs))
            {
                string modules = "";
                foreach (DconDevice d in bus.Devices)
                {
                    modules += " " + d.Address.ToString("X2") + "=" + d.Name + ":" + d.Protocol;
                }
                Console.WriteLine("DconModule listening on 127.0.0.1:" + bus.Port + ", modules" + modules);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    byte address;
                    int di;
                    if (words.Length == 3 && words[1] == "di" &&
                        byte.TryParse(words[0], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out address) &&
                        int.TryParse(words[2], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out di) &&
                        bus[address] != null)
                    {
                        bus[address].DI = di;
                    }
                    else if (words.Length > 0)
                    {
                        Console.WriteLine("expected: <AA> di <hex>");
                    }
                }
            }
            return 0;
        }
    }
}
