/*
 * Wraps a native i-9017 driver library as static C# methods. Each public wrapper passes its slot
 * number and other arguments straight to a matching P/Invoke declaration in the nested class and
 * returns the native short status unchanged. Readings and settings come back through ref
 * parameters. LibDate differs: it has the library fill a 32-byte buffer and turns that buffer into
 * a string.
 */
namespace pac_i9017Net
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    public class Pac9017Module
    {
        private static int[] slotCurrentChIndex = new int[8];
        private static int[] slotCurrentGain = new int[8];

        public static short LibVersion()
        {
            return LANNOTRA.pac_i9017_GetLibVersion();
        }

        public static short FirmwareVersion(int slot, ref short firmware)
        {
            return LANNOTRA.pac_i9017_GetFirmwareVersion(slot, ref firmware);
        }

        public static string LibDate()
        {
            // A blittable byte array is pinned rather than copied during the call, so the native
            // function's writes land directly in this buffer; 32 bytes is the whole space it gets.
            byte[] libDate = new byte[32];
            LANNOTRA.pac_i9017_GetLibDate(libDate);
            return AscArr2Str(libDate);
        }

        public static short Init(int slot)
        {
            return LANNOTRA.pac_i9017_Init(slot);
        }

        public static short ReadAI(int slot, int ch, int gain, ref float fValue)
        {
            return LANNOTRA.pac_i9017_ReadAI(slot, ch, gain, ref fValue);
        }

        public static short ReadAIHex(int slot, int ch, int gain, ref short hex16Bit)
        {
            return LANNOTRA.pac_i9017_ReadAIHex(slot, ch, gain, ref hex16Bit);
        }

        public static short IsSingleEnd(int slot)
        {
            return LANNOTRA.pac_i9017_GetSingleEnd(slot);
        }

        /// <summary>
        /// The native function returns void, so the caller gets no status for this change.
        /// </summary>
        public static void EnableSingleEnd(int slot, int enableStatus)
        {
            LANNOTRA.pac_i9017_SetSingleEnd(slot, enableStatus);
        }

        public static short GainOffset_Info(int slot, int gain, ref ushort gainValue, ref short offsetValue)
        {
            return LANNOTRA.pac_i9017_ReadGainOffset_Info(slot, gain, ref gainValue, ref offsetValue);
        }

        public static short SetLED(int slot, uint led)
        {
            return LANNOTRA.pac_i9017_SetLED(slot, led);
        }

        private static string AscArr2Str(byte[] b)
        {
            // Converting ASCII to UTF-16 doubles the byte count; decoding all of it yields the
            // 32-byte buffer as 32 characters, padding included.
            return Encoding.Unicode.GetString(Encoding.Convert(Encoding.ASCII, Encoding.Unicode, b));
        }

        /// <summary>
        /// Decodes the buffer as UTF-16 little-endian, so each pair of bytes becomes one character:
        /// an 8-byte buffer gives 4 characters. A null buffer throws when its Length is read.
        /// </summary>
        public static string Arr2Str(byte[] buffer)
        {
            return new UnicodeEncoding().GetString(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Holds only the extern declarations. The public methods above are the only callers, since
        /// this class is private.
        /// </summary>
        private class LANNOTRA
        {
            /// <summary>
            /// The library is located by name when one of its functions is first called. If it
            /// cannot be found, that first wrapper call throws DllNotFoundException rather than
            /// returning a status.
            /// </summary>
            private const string lib = "pac_i9017.dll";
            [DllImport(lib)]
            public static extern short pac_i9017_GetLibVersion();
            [DllImport(lib)]
            public static extern void pac_i9017_GetLibDate(byte[] libDate);
            [DllImport(lib)]
            public static extern short pac_i9017_GetFirmwareVersion(int slot, ref short firmware);
            [DllImport(lib)]
            public static extern short pac_i9017_GetSingleEnd(int slot);
            [DllImport(lib)]
            public static extern void pac_i9017_SetSingleEnd(int slot, int selection);
            [DllImport(lib)]
            public static extern short pac_i9017_ReadGainOffset_Info(int slot, int gain, ref ushort gainValue, ref short offsetValue);
            [DllImport(lib)]
            public static extern short pac_i9017_Init(int slot);
            [DllImport(lib)]
            public static extern short pac_i9017_SetLED(int slot, uint led);
            [DllImport(lib)]
            public static extern short pac_i9017_ReadAI(int slot, int ch, int gain, ref float fValue);
            [DllImport(lib)]
            public static extern short pac_i9017_ReadAIHex(int slot, int ch, int gain, ref short iValue);
        }
    }
}
