namespace IOModule
{
    /// <summary>
    /// What is known of one module: its name, firmware and channel counts.
    /// </summary>
    public class ModuleInfo
    {
        public string ID = string.Empty;
        public string Firmware = string.Empty;
        public short aiCh = 0;
        public short diCh = 0;
        public short doCh = 0;
    }
}
