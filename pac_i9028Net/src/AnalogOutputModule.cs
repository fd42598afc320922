/*
 * Wraps the native functions of an analog output module's library as static C# methods, each
 * taking the slot number first and forwarding its arguments unchanged to a private nested class of
 * DllImport declarations. Output values come in two forms: a float value with a gain code, and a
 * raw Int16 "hex" value with a gain code. Each form can be set for the live output, the power-on
 * value and the safe value. Watchdog configuration, status, refresh and reset calls, byte-level
 * FRAM access, and version and date queries complete the set. Reads hand results back through ref
 * parameters, and no state is kept apart from the library name constant.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace pac_i9028Net
{
    public class AnalogOutputModule
    {
        /// <summary>
        /// The native library every DllImport below binds to.
        /// </summary>
        private const String lib = "pac_i9028.dll";
        /// <summary>
        /// The Int16 comes straight from the native call; the wrapper does not decode it.
        /// </summary>
        public static Int16 LibVersion()
        {
            return ( LANNOTRA.pac_i9028_GetLibVersion() );
        }

        /// <summary>
        /// The status code is the return value, while the version itself is written into firmware,
        /// which is passed by ref and so must be assigned before the call.
        /// </summary>
        public static Int16 FirmwareVersion(int slot, ref Int16 firmware)
        {
            return (LANNOTRA.pac_i9028_GetFirmwareVersion(slot, ref firmware));
        }

        public static String LibDate()
        {
            // The array is passed to the native side as a pointer to its first element, with no
            // length argument, so its 32-byte size alone bounds the space the native call can
            // write into.
            byte[] libDate = new byte[32];
            LANNOTRA.pac_i9028_GetLibDate(libDate);
            return AscArr2Str(libDate);
        }

        public static Int16 Init(int slot)
        {
            return (LANNOTRA.pac_i9028_Init(slot));
        }

        /// <summary>
        /// The status is passed through as-is; this wrapper gives its values no meaning.
        /// </summary>
        public static Int16 LastOutputStatus(int slot)
        {
            return (LANNOTRA.pac_i9028_GetModuleLastOutputStatus(slot));
        }

        public static Int16 SetPowerOnEnableStatus(int slot, Int16 powerType)
        {
            return (LANNOTRA.pac_i9028_SetPowerOnEnStatus(slot, powerType));
        }
        
        public static Int16 GetPowerOnEnableStatus(int slot, ref Int16 powerType)
        {
            return (LANNOTRA.pac_i9028_GetPowerOnEnStatus(slot, ref powerType));
        }

        public static Int16 WritePowerOn_AO(int slot, int ch, Int16 gain, float aoData)
        {
            return (LANNOTRA.pac_i9028_WritePowerOn_AO(slot, ch, gain, aoData));
        }

        /// <summary>
        /// The native read returns void, so no status reaches the caller; gain and aoData hold only
        /// what the native call writes into them.
        /// </summary>
        public static void ReadPowerOn_AO(int slot, int ch, ref Int16 gain, ref float aoData)
        {
            LANNOTRA.pac_i9028_ReadPowerOn_AO(slot, ch, ref gain, ref aoData);
        }

        public static Int16 WriteSafe_AO(int slot, int ch, Int16 gain, float aoData)
        {
            return (LANNOTRA.pac_i9028_WriteSafe_AO(slot, ch, gain, aoData));
        }

        public static void ReadSafe_AO(int slot, int ch, ref Int16 gain, ref float aoData)
        {
            LANNOTRA.pac_i9028_ReadSafe_AO(slot, ch, ref gain, ref aoData);
        }

        /// <summary>
        /// Unlike WritePowerOn_AO, the value here is a raw Int16 code rather than a float, sent
        /// together with the gain code.
        /// </summary>
        public static Int16 WritePowerOnHex_AO(int slot, int ch, Int16 gain, Int16 hVal)
        {
            return (LANNOTRA.pac_i9028_WritePowerOnHex_AO(slot, ch, gain, hVal));
        }
        
        public static void ReadPowerOnHex_AO(int slot, int ch, ref Int16 gain, ref Int16 hVal)
        {
            LANNOTRA.pac_i9028_ReadPowerOnHex_AO(slot, ch, ref gain, ref hVal);
        }
        

        /// <summary>
        /// The parameter fVal fills the same Int16 raw-code position that WritePowerOnHex_AO uses
        /// for hVal.
        /// </summary>
        public static Int16 WriteSafeHex_AO(int slot, int ch, Int16 gain, Int16 fVal)
        {
            return (LANNOTRA.pac_i9028_WriteSafeHex_AO(slot, ch, gain, fVal));
        }
        
        public static void ReadSafeHex_AO(int slot, int ch, ref Int16 gain, ref Int16 fVal)
        {
            LANNOTRA.pac_i9028_ReadSafeHex_AO(slot, ch, ref gain, ref fVal);
        }

        /// <summary>
        /// The wrapper's int ifWDT_Overwrite matches the import's Int32, so the flag crosses with
        /// the same 32-bit width, and the timeout stays an unsigned 32-bit value.
        /// </summary>
        public static Int16 SetModuleWDTConfig(int slot, Int16 enStatus, uint wdtTimeout, int ifWDT_Overwrite)
        {
            return (LANNOTRA.pac_i9028_SetModuleWDTConfig(slot, enStatus, wdtTimeout, ifWDT_Overwrite));
        }

        /// <summary>
        /// All three outputs are ref parameters, so the caller must initialize enStatus, wdtTimeout
        /// and ifWDT_Overwrite before calling.
        /// </summary>
        public static Int16 GetModuleWDTConfig(int slot , ref Int16 enStatus, ref uint wdtTimeout, ref int ifWDT_Overwrite)
        {
            return (LANNOTRA.pac_i9028_GetModuleWDTConfig(slot, ref enStatus, ref wdtTimeout, ref ifWDT_Overwrite));
        }

        /// <summary>
        /// The native watchdog status comes back as an Int16 and is not reduced to a bool here, so
        /// callers must compare it against the native library's own codes.
        /// </summary>
        public static Int16 IsWDTTimeout(int slot)
        {
            return (LANNOTRA.pac_i9028_GetModuleWDTStatus(slot));
        }

        /// <summary>
        /// No return value, so a failed refresh cannot be detected through this call.
        /// </summary>
        public static void RefreshWDT(int slot)
        {
            LANNOTRA.pac_i9028_RefreshModuleWDT(slot);
        }

        public static void ResetWDT(int slot)
        {
            LANNOTRA.pac_i9028_ResetModuleWDT(slot);
        }


        /// <summary>
        /// Sets the live output from a float value with a gain code; the powered-on and safe values
        /// are set through their own methods.
        /// </summary>
        public static Int16 WriteAO(int slot, int ch, Int16 gain, float aoData)
        {
            return (LANNOTRA.pac_i9028_WriteAO(slot, ch, gain, aoData));
        }

        public static void ReadAO(int slot, int ch, ref Int16 gain, ref float aoData)
        {
            LANNOTRA.pac_i9028_ReadAO(slot, ch, ref gain, ref aoData);
        }
        
        public static Int16 WriteAOHex(int slot, int ch, Int16 gain, Int16 aoHex)
        {
            return (LANNOTRA.pac_i9028_WriteAOHex(slot, ch, gain, aoHex));
        }

        public static void ReadAOHex(int slot, int ch, ref Int16 gain, ref Int16 aoHex)
        {
            LANNOTRA.pac_i9028_ReadAOHex(slot, ch, ref gain, ref aoHex);
        }

        /// <summary>
        /// Here gain is an input that selects which calibration pair to read, while the unsigned
        /// gVal and the signed oVal receive the results.
        /// </summary>
        public static void ReadGainOffset(int slot, int ch, Int16 gain, ref UInt16 gVal, ref Int16 oVal)
        {
            LANNOTRA.pac_i9028_ReadAO_GainOffset(slot, ch, gain, ref gVal, ref oVal);
        }

        /// <summary>
        /// No range check on block or address happens in this wrapper; both are forwarded
        /// unchanged.
        /// </summary>
        public static Int16 FRAM_WriteByte(int slot, int block, int address, byte data)
        {
            return (LANNOTRA.pac_i9028_FRAM_WriteByte(slot, block, address, data));
        }

        public static Int16 FRAM_ReadByte(int slot, int block, int address, ref byte data)
        {
            return (LANNOTRA.pac_i9028_FRAM_ReadByte(slot, block, address, ref data));
        }


        //******************  Common function  **************************************//
        //Share function
        private static String AscArr2Str(byte[] b)
        {
            // The 32-byte buffer is ASCII, one byte per char; after widening to UTF-16 each char
            // takes two bytes, and all of them are decoded: 32 bytes give 32 characters. Bytes
            // after any terminator also appear in the result.
            return System.Text.Encoding.Unicode.GetString(System.Text.Encoding.Convert(System.Text.Encoding.ASCII, System.Text.Encoding.Unicode, b));
        }
        /// <summary>
        /// Decodes the buffer as UTF-16 little-endian, two bytes per character, so a 32-byte buffer
        /// yields 16 characters; a trailing odd byte becomes a replacement character, and a null
        /// buffer throws on buffer.Length.
        /// </summary>
        public static String Arr2Str(byte[] buffer)
        {
            UnicodeEncoding Encoding_Unicode = new UnicodeEncoding();
            return Encoding_Unicode.GetString(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Every import uses the default DllImport settings. Int16 and UInt16 marshal as 16-bit
        /// values, int, Int32 and uint as 32-bit values, float as a 32-bit float, and byte as one
        /// byte.
        /// </summary>
        private class LANNOTRA
        {
            [DllImport(lib)]
            public extern static Int16 pac_i9028_GetLibVersion();
            /// <summary>
            /// A byte array is blittable, so it is pinned and passed directly, and bytes the native
            /// side writes show up in the caller's array.
            /// </summary>
            [DllImport(lib)]
            public extern static void pac_i9028_GetLibDate(byte[] libDate);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_GetFirmwareVersion(int slot, ref Int16 ver);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_Init(int slot);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_GetModuleLastOutputStatus(int slot);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_SetPowerOnEnStatus(int slot, Int16 status);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_GetPowerOnEnStatus(int slot, ref Int16 status);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_WriteAO(int slot, int ch, Int16 gain, float aoData);
            [DllImport(lib)]
            public extern static void pac_i9028_ReadAO(int slot, int ch, ref Int16 gain, ref float aoData);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_WritePowerOn_AO(int slot, int ch, Int16 gain, float aoData);
            [DllImport(lib)]
            public extern static void pac_i9028_ReadPowerOn_AO(int slot, int ch, ref Int16 gain, ref float aoData);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_WriteSafe_AO(int slot, int ch, Int16 gain, float aoData);
            [DllImport(lib)]
            public extern static void pac_i9028_ReadSafe_AO(int slot, int ch, ref Int16 gain, ref float aoData);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_WriteAOHex(int slot, int ch, Int16 gain, Int16 aoHex);
            [DllImport(lib)]
            public extern static void pac_i9028_ReadAOHex(int slot, int ch, ref Int16 gain, ref Int16 aoHex);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_WritePowerOnHex_AO(int slot, int ch, Int16 gain, Int16 aoHex);
            [DllImport(lib)]
            public extern static void pac_i9028_ReadPowerOnHex_AO(int slot, int ch, ref Int16 gain, ref Int16 aoHex);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_WriteSafeHex_AO(int slot, int ch, Int16 gain, Int16 aoHex);
            [DllImport(lib)]
            public extern static void pac_i9028_ReadSafeHex_AO(int slot, int ch, ref Int16 gain, ref Int16 aoHex);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_FRAM_WriteByte(int slot, int block, int address, byte data);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_FRAM_ReadByte(int slot, int block, int address, ref byte data);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_GetModuleWDTStatus(int slot);
            /// <summary>
            /// Each ref parameter is passed as a pointer to the caller's variable, so the native
            /// function writes its results straight into them.
            /// </summary>
            [DllImport(lib)]
            public extern static Int16 pac_i9028_GetModuleWDTConfig(int slot, ref Int16 enStatus, ref uint wdtTimeout, ref Int32 ifWDT_Overwrite);
            [DllImport(lib)]
            public extern static Int16 pac_i9028_SetModuleWDTConfig(int slot, Int16 enStatus, uint wdtTimeout, Int32 ifWDT_Overwrite);
            [DllImport(lib)]
            public extern static void pac_i9028_ResetModuleWDT(int slot);
            [DllImport(lib)]
            public extern static void pac_i9028_RefreshModuleWDT(int slot);
            [DllImport(lib)]
            public extern static void pac_i9028_ReadAO_GainOffset(int slot, int ch, Int16 gain, ref UInt16 gVal, ref Int16 oVal);
        }
    }
}
