using System.Collections.Generic;
using System.IO;

namespace Utility
{
    /// <summary>
    /// The modules the program knows: channel counts and the plug-in that opens each one.
    /// </summary>
    public class ModTable
    {
        public string name;
        public short aiCh;
        public short diCh;
        public short doCh;
        public string plugin;

        public ModTable(string name, short aiCh, short diCh, short doCh, string plugin)
        {
            this.name = name;
            this.aiCh = aiCh;
            this.diCh = diCh;
            this.doCh = doCh;
            this.plugin = plugin;
        }

        public static readonly ModTable[] Modules =
        {
            new ModTable("DL10", 5, 0, 0, "DL_302"),
            new ModTable("DL110", 6, 0, 0, "DL_302"),
            new ModTable("DL110E", 6, 0, 0, "DL_302"),
            new ModTable("DL302", 6, 0, 0, "DL_302"),
            new ModTable("CL204", 6, 0, 0, "DL_302"),
            new ModTable("CL204E", 6, 0, 0, "DL_302"),
            new ModTable("CL212", 6, 0, 0, "DL_302"),
            new ModTable("CL201WF", 6, 0, 0, "DL_302"),
            new ModTable("DL120", 1, 0, 0, "DL_302"),
            new ModTable("DL120E", 1, 0, 0, "DL_302"),
            new ModTable("iSN301", 6, 0, 1, "DL_302"),
            new ModTable("TSL", 0, 4, 0, "TSL"),
            new ModTable("TSLR6", 0, 0, 6, "TSL"),
            new ModTable("8084W", 0, 0, 0, "DCON_8K_84"),
            new ModTable("8017H", 8, 0, 0, "I8017H"),
            new ModTable("8012W", 4, 0, 0, "I8012W"),
        };

        /// <summary>
        /// The entry for a module name; a name with BLE in it is a DL_302 module. Null when unknown.
        /// </summary>
        public static ModTable Find(string name)
        {
            foreach (ModTable entry in Modules)
            {
                if (entry.name == name) return entry;
            }
            if (name != null && name.IndexOf("BLE") >= 0) return new ModTable(name, 6, 0, 0, "DL_302");
            return null;
        }

        /// <summary>
        /// Rewrites ModbusRegisterSupportModuleList.txt in Document.logPath with the module IDs of
        /// the command-log CSV files found there.
        /// </summary>
        public static void UpdateModbusRegisterSupportModuleList()
        {
            SortedSet<string> ids = new SortedSet<string>();
            Directory.CreateDirectory(Document.logPath);
            foreach (string file in Directory.GetFiles(Document.logPath, "*.csv"))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int comma = line.IndexOf(',');
                    if (comma > 0) ids.Add(line.Substring(0, comma));
                }
            }
            File.WriteAllLines(Path.Combine(Document.logPath, "ModbusRegisterSupportModuleList.txt"), ids);
        }
    }
}
