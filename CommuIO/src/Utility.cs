using System.Globalization;

namespace LANNOTRA
{
    /// <summary>
    /// Number and firmware conversions, and the protocol-log switch.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// While true, every CIO keeps its command exchanges for SaveServiceCmd.
        /// </summary>
        public static bool LogProtocol = false;

        public static string Float2Str(float value, int intDigits, int decDigits)
        {
            return Double2Str(double.Parse(value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), intDigits, decDigits);
        }

        /// <summary>
        /// The integer part zero-padded to intDigits, then decDigits decimals: 23.456, 3, 2 gives "023.46".
        /// </summary>
        public static string Double2Str(double value, int intDigits, int decDigits)
        {
            string format = new string('0', intDigits < 1 ? 1 : intDigits);
            if (decDigits > 0) format += "." + new string('0', decDigits);
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static float Str2Float(string text)
        {
            float value;
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
            return 0;
        }

        /// <summary>
        /// The hex digits after the leading letter, "." dropped: "A1.02" gives 0x0102.
        /// </summary>
        public static int ToFirmware(string firmware)
        {
            int value;
            if (string.IsNullOrEmpty(firmware)) return 0;
            string digits = (char.IsLetter(firmware[0]) ? firmware.Substring(1) : firmware).Replace(".", "");
            if (int.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) return value;
            return 0;
        }
    }
}
