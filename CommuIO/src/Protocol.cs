namespace LANNOTRA
{
    /// <summary>
    /// What every DCON protocol class builds on.
    /// </summary>
    public static class Protocol
    {
        /// <summary>
        /// Spreads the low count bits of value over bits: bit i goes to bits[i].
        /// </summary>
        public static void toBinary(ushort value, short count, byte[] bits)
        {
            for (int i = 0; i < count; i++)
            {
                bits[i] = (byte)((value >> i) & 1);
            }
        }

        /// <summary>
        /// Sends command and gives back the data after the answer's "!AA" or ">".
        /// </summary>
        public static short Query(CIO io, ref CmdDebug cmd, string command, ref string data)
        {
            string response = string.Empty;
            short status = io.Send(ref cmd, command, ref response);
            data = string.Empty;
            if (status == 0 && response.Length > 0)
            {
                if (response[0] == '>') data = response.Substring(1);
                else if (response.Length >= 3) data = response.Substring(3);
            }
            return status;
        }
    }
}
