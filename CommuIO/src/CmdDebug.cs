namespace LANNOTRA
{
    /// <summary>
    /// One command exchange: its name, the command sent, the response and the status.
    /// </summary>
    public class CmdDebug
    {
        public string name;
        public string command = string.Empty;
        public string response = string.Empty;
        public short status = 0;

        public CmdDebug(string name)
        {
            this.name = name;
        }
    }
}
