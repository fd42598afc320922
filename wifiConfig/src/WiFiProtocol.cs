using LANNOTRA;

namespace WiFi_Protocol
{
    /// <summary>
    /// A module's Wi-Fi settings: ~AAW&lt;key&gt; reads one, ~AAW&lt;key&gt;&lt;value&gt; writes it.
    /// Numbers are decimal text. Each call returns the status of Protocol.Query.
    /// </summary>
    public static class WiFiProtocol
    {
        public static short GetWiFi_Mode(CIO io, ref CmdDebug cmd, ref short value)
        {
            return Get(io, ref cmd, "MO", ref value);
        }

        public static short SetWiFi_Mode(CIO io, ref CmdDebug cmd, short value)
        {
            return Set(io, ref cmd, "MO", value.ToString());
        }

        public static short GetWifi_SSID(CIO io, ref CmdDebug cmd, ref string value)
        {
            return Get(io, ref cmd, "SS", ref value);
        }

        public static short SetWifi_SSID(CIO io, ref CmdDebug cmd, string value)
        {
            return Set(io, ref cmd, "SS", value);
        }

        public static short GetWifi_AP_Channel(CIO io, ref CmdDebug cmd, ref short value)
        {
            return Get(io, ref cmd, "CH", ref value);
        }

        public static short SetWifi_AP_Channel(CIO io, ref CmdDebug cmd, short value)
        {
            return Set(io, ref cmd, "CH", value.ToString());
        }

        public static short GetWifi_Security(CIO io, ref CmdDebug cmd, ref short value)
        {
            return Get(io, ref cmd, "SE", ref value);
        }

        public static short SetWiFi_Security(CIO io, ref CmdDebug cmd, short value)
        {
            return Set(io, ref cmd, "SE", value.ToString());
        }

        /// <summary>
        /// The password kept for the given security mode.
        /// </summary>
        public static short GetWifi_Password(CIO io, ref CmdDebug cmd, short security, ref string value)
        {
            return Get(io, ref cmd, "PW" + security.ToString(), ref value);
        }

        public static short SetWifi_Password(CIO io, ref CmdDebug cmd, short security, string value)
        {
            return Set(io, ref cmd, "PW" + security.ToString(), value);
        }

        public static short GetWifi_StationIPMode(CIO io, ref CmdDebug cmd, ref short value)
        {
            return Get(io, ref cmd, "IM", ref value);
        }

        public static short SetWifi_StationIPMode(CIO io, ref CmdDebug cmd, short value)
        {
            return Set(io, ref cmd, "IM", value.ToString());
        }

        /// <summary>
        /// The port, 0..65535; an answer that is no port gives -3 and leaves value as it was.
        /// </summary>
        public static short GetWifi_AP_ModbusPort(CIO io, ref CmdDebug cmd, ref ushort value)
        {
            string data = string.Empty;
            ushort number;
            short status = Get(io, ref cmd, "MP", ref data);
            if (status != 0) return status;
            if (!ushort.TryParse(data, out number)) return -3;
            value = number;
            return 0;
        }

        public static short SetWifi_AP_ModbusPort(CIO io, ref CmdDebug cmd, ushort value)
        {
            return Set(io, ref cmd, "MP", value.ToString());
        }

        public static short GetWifi_AP_DHCPEnStatus(CIO io, ref CmdDebug cmd, ref short value)
        {
            return Get(io, ref cmd, "DH", ref value);
        }

        public static short SetWifi_AP_DHCPEnStatus(CIO io, ref CmdDebug cmd, short value)
        {
            return Set(io, ref cmd, "DH", value.ToString());
        }

        public static short GetWifi_AP_DHCPStartIP(CIO io, ref CmdDebug cmd, ref string value)
        {
            return Get(io, ref cmd, "DS", ref value);
        }

        public static short SetWifi_AP_DHCPStartIP(CIO io, ref CmdDebug cmd, string value)
        {
            return Set(io, ref cmd, "DS", value);
        }

        public static short GetWifi_AP_StaticIP(CIO io, ref CmdDebug cmd, ref string value)
        {
            return Get(io, ref cmd, "IP", ref value);
        }

        public static short SetWifi_AP_StaticIP(CIO io, ref CmdDebug cmd, string value)
        {
            return Set(io, ref cmd, "IP", value);
        }

        public static short GetWifi_AP_Mask(CIO io, ref CmdDebug cmd, ref string value)
        {
            return Get(io, ref cmd, "MK", ref value);
        }

        public static short SetWifi_AP_Mask(CIO io, ref CmdDebug cmd, string value)
        {
            return Set(io, ref cmd, "MK", value);
        }

        public static short GetWifi_AP_Gateway(CIO io, ref CmdDebug cmd, ref string value)
        {
            return Get(io, ref cmd, "GW", ref value);
        }

        public static short SetWifi_AP_Gateway(CIO io, ref CmdDebug cmd, string value)
        {
            return Set(io, ref cmd, "GW", value);
        }

        private static short Get(CIO io, ref CmdDebug cmd, string key, ref string value)
        {
            string data = string.Empty;
            short status = Protocol.Query(io, ref cmd, "~" + io.address.ToString("X2") + "W" + key, ref data);
            if (status == 0) value = data;
            return status;
        }

        /// <summary>
        /// An answer that is no number gives -3 and leaves value as it was.
        /// </summary>
        private static short Get(CIO io, ref CmdDebug cmd, string key, ref short value)
        {
            string data = string.Empty;
            short status = Get(io, ref cmd, key, ref data);
            short number;
            if (status != 0) return status;
            if (!short.TryParse(data, out number)) return -3;
            value = number;
            return 0;
        }

        private static short Set(CIO io, ref CmdDebug cmd, string key, string value)
        {
            string data = string.Empty;
            return Protocol.Query(io, ref cmd, "~" + io.address.ToString("X2") + "W" + key + value, ref data);
        }
    }
}
