/*
 * Exposes the native pac_i9017_15.dll to .NET through P/Invoke. A private nested class holds the
 * extern declarations. Each public static method forwards its arguments to one native entry point
 * and returns the native short result unchanged, with any ref parameters receiving values the
 * native side writes. LibDate is the only method that does more: it supplies a buffer for the
 * native call and turns the bytes into a string.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace pac_i9017_15Net
{
    public class pac9017_15
    {
        // ------------------------------ private variable ------------------------------ //
        private static int[] slotCurrentChIndex = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
        private static int[] slotCurrentGain = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 };

        // ------------------------------ interface to pac_i9017_15.dll ------------------------------ //
        private class LANNOTRA
        {
            /// <summary>
            /// Every extern below binds to this library name, which is loaded at the first call; if
            /// it cannot be found, that call throws DllNotFoundException.
            /// </summary>
            private const string lib = "pac_i9017_15.dll";
            [DllImport(lib)]
            public static extern short pac_i9017_15_GetLibVersion();
            [DllImport(lib)]
            public static extern void pac_i9017_15_GetLibDate(Byte[] libDate);
            [DllImport(lib)]
            public static extern short pac_i9017_15_GetFirmwareVersion(int slot, ref short firmware);
            [DllImport(lib)]
            public static extern short pac_i9017_15_GetSingleEnd(int slot);
            [DllImport(lib)]
            public static extern void pac_i9017_15_SetSingleEnd(int slot, int selection);
            [DllImport(lib)]
            public static extern short pac_i9017_15_ReadGainOffset_Info(int slot, int gain, ref ushort gainValue, ref short offsetValue);

            [DllImport(lib)]
            public static extern short pac_i9017_15_Init(int slot);
            [DllImport(lib)]
            public static extern short pac_i9017_15_SetLED(int slot, uint led);
            [DllImport(lib)]
            public static extern short pac_i9017_15_ReadAI(int slot, int ch, int gain, ref float fValue);
            [DllImport(lib)]
            public static extern short pac_i9017_15_ReadAIHex( int slot, int ch, int gain, ref Int16 iValue );
        }

        // ------------------------------ public function ------------------------------ //
        public static short LibVersion()
        {
            return LANNOTRA.pac_i9017_15_GetLibVersion();
        }

        public static short FirmwareVersion(int slot, ref short firmware)
        {
            // The native call writes the version into firmware by reference, separately from the
            // short value it returns.
            return LANNOTRA.pac_i9017_15_GetFirmwareVersion(slot, ref firmware);
        }

        public static string LibDate()
        {
            // The native side writes the date into this caller-allocated array in place, so the
            // array must exist before the call.
            byte[] libDate = new byte[32];
            LANNOTRA.pac_i9017_15_GetLibDate(libDate);
            // All 32 bytes are converted, so any zero bytes after the text end up as '\0'
            // characters at the end of the returned string.
            return AscArr2Str(libDate);
        }

        public static short Init(Int32 slot)
        {
            return LANNOTRA.pac_i9017_15_Init(slot);
        }

        public static short ReadAI(int slot, int ch, int gain, ref float fValue)
        {
            return LANNOTRA.pac_i9017_15_ReadAI(slot, ch, gain, ref fValue);
        }

        public static short ReadAIHex(int slot, int ch, int gain, ref Int16 hex16Bit)
        {
            // This forwards the same slot, ch and gain as ReadAI, but the result comes back as a
            // raw Int16 instead of a float.
            return LANNOTRA.pac_i9017_15_ReadAIHex(slot, ch, gain, ref hex16Bit);
        }

        public static short IsSingleEnd(int slot)
        {
            return LANNOTRA.pac_i9017_15_GetSingleEnd(slot);
        }

        public static void EnableSingleEnd(Int32 slot, Int32 enableStatus)
        {
            LANNOTRA.pac_i9017_15_SetSingleEnd(slot, enableStatus);
        }

        public static short GainOffset_Info(int slot, int gain, ref ushort gainValue, ref Int16 offsetValue)
        {
            return LANNOTRA.pac_i9017_15_ReadGainOffset_Info(slot, gain, ref gainValue, ref offsetValue);
        }

        public static short SetLED(int slot, uint led)
        {
            return LANNOTRA.pac_i9017_15_SetLED(slot, led);
        }

        // ------------------------------------------ String Function ------------------------------------------ //
        private static string AscArr2Str(byte[] b)
        {
            Encoding ascii = Encoding.ASCII;
            Encoding unicode = Encoding.Unicode;
            // Each ASCII byte becomes one UTF-16 code unit, so 0x32 becomes 0x32 0x00. Under the
            // default ASCII fallback, bytes above 0x7F decode as '?'.
            byte[] unicodeBytes = Encoding.Convert(ascii, unicode, b);
            return unicode.GetString(unicodeBytes);
        }

        public static string Arr2Str(Byte[] buffer)
        {
            UnicodeEncoding uniEncode = new UnicodeEncoding();
            // This reads the buffer as little-endian UTF-16 with two bytes per character, so
            // {0x41, 0x00, 0x42, 0x00} yields "AB".
            return uniEncode.GetString(buffer, 0, buffer.Length);
        }
        // ----------------------------------------------------------------------------------------------------- //
    }
}
