/*
 * Exposes the functions of the native pac_i8012W.dll to managed code as public static methods on
 * pac_i8012WNet. A private nested class holds the P/Invoke declarations. Except for LibDate, each
 * public method forwards its arguments unchanged to one import and returns the native short result
 * as is, so checking status codes is left to the caller. Every call except LibVersion and LibDate
 * names the slot it targets, and the class keeps no fields, so no state is shared between calls.
 * Results come back through caller-supplied arrays and ref parameters that the native code fills
 * in place; LibDate alone allocates its own buffer and converts the bytes to a string.
 */
using System;
using System.Text;

namespace LANNOTRA
{
    public class pac_i8012WNet
    {
        /// <summary>
        /// Keeps the DllImport declarations private so callers reach them only through the wrappers
        /// below. Each import uses the DllImport defaults, so the entry point looked up in the DLL
        /// is the method name exactly as written, including the imports that lack the pac_ prefix.
        /// </summary>
        private class LANNOTRA
        {
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_Init(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_GetLibVersion();

            /// <summary>
            /// Receives only the array and no length, so the native side alone decides how many
            /// bytes it writes; LibDate hands it a 32-byte buffer.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern void pac_i8012W_GetLibDate(Byte[] libDate);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_GetFirmwareVersion(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_Read_AI(short slot, short chcnt, short gain, float[] val);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_Read_AIHex(short slot, short chcnt, short gain, short[] val);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_ConfigMagicScan(short slot, short gain, short chcnt, short type, uint samplerate, ref uint realrate);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_StartMagicScan(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_StopMagicScan(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_Read_FIFO_Block(short slot, short[] FIFOData, uint cnt, ref int readFIFOcnt);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_Read_FIFO_NonBlock(short slot, short[] FIFOData, uint cnt, ref int readFIFOcnt);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_ReadFIFO_ISR(short slot, short[] hexData, ref int readFIFOcnt);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_InstallMagicScanISR(short slot, IsrFunction isr, short leveltype); 
            
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_UnInstallMagicScanISR(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_ClearINT(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_ConfigTrigOut(short slot, uint samplerate, ref uint realrate);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_Enable_TrigOut(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_Disable_TrigOut(short slot);            

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_ReadGainOffset(short slot, short ch, short Gain, ref ushort GainValue, ref short offsetValue);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short pac_i8012W_Calibration(short slot, short chcnt, short gain, ushort[] raw, short[] val);

            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short i8012W_Read_ADRaw(short slot, short chcnt, short gain, ushort[] hval);
 
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short i8012W_SetGainOffset(short slot, short ch, short Gain, ushort GainValue, short offsetValue);
            
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short i8012W_SetDefaultGainOffset(short slot, short ch, short Gain, ushort GainValue, short offsetValue);
            
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short i8012W_ReadDefaultGainOffset(short slot, short ch, short Gain, ref ushort GainValue, ref short offsetValue);
            
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short i8012W_SetUserDate(short slot, short year, short month, short day);
 
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short i8012W_ReadUserDate(short slot, ref short year, ref short month, ref short day);
             
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short i8012W_SetDefaultDate(short slot, short year, short month, short day);
 
            [System.Runtime.InteropServices.DllImport("pac_i8012W.dll")]
             public static extern short i8012W_ReadDefaultDate(short slot, ref short year, ref short month, ref short day);
  
        }

        public static short Init(short slot)
        {
            return LANNOTRA.pac_i8012W_Init(slot);
        }

        public static short LibVersion()
        {
            return LANNOTRA.pac_i8012W_GetLibVersion();
        }

        /// <summary>
        /// Allocates a new 32-byte buffer on every call. During the ASCII decode in AscArr2Str, any
        /// byte above 127 becomes '?' rather than failing.
        /// </summary>
        public static string LibDate()
        {
            Byte[] libDate = new Byte[32];
            LANNOTRA.pac_i8012W_GetLibDate(libDate);
            return AscArr2Str(libDate);
        }

        private static string AscArr2Str(byte[] b)
        {
            // The native call fills ASCII bytes; converting to UTF-16 doubles the byte count, and
            // decoding all of it yields the 32 characters of a 32-byte buffer. Any bytes after
            // the terminating zero stay in the result as '\0' characters, so callers that compare
            // or display the string may need to trim them.
            return System.Text.Encoding.Unicode.GetString(System.Text.Encoding.Convert(System.Text.Encoding.ASCII, System.Text.Encoding.Unicode, b));
        }

        public static short FirmwareVersion(short slot)
        {
            return LANNOTRA.pac_i8012W_GetFirmwareVersion(slot);
        }

        /// <summary>
        /// val is a blittable float array, so it is pinned for the call and values the native code
        /// writes land directly in it. The wrapper never compares val.Length with chcnt, so sizing
        /// the array to match is up to the caller.
        /// </summary>
        public static short ReadAI(short slot, short chcnt, short gain, float[] val)
        {
            return LANNOTRA.pac_i8012W_Read_AI(slot, chcnt, gain, val);
        }

        /// <summary>
        /// Same calling pattern as ReadAI, but the native call fills a short array instead of a
        /// float array.
        /// </summary>
        public static short ReadAIHex(short slot, short chcnt, short gain, short[] val)
        {
            return LANNOTRA.pac_i8012W_Read_AIHex(slot, chcnt, gain, val);
        }
        
        /// <summary>
        /// The argument order here is gain before chcnt, the reverse of ReadAI; both are short, so
        /// swapping them still compiles. realrate is passed by reference, letting the native call
        /// write a value back into the caller's variable.
        /// </summary>
        public static short ConfigMagicScan(short slot, short gain, short chcnt, short type, uint samplerate, ref uint realrate)
        {
            return LANNOTRA.pac_i8012W_ConfigMagicScan(slot, gain, chcnt, type, samplerate, ref realrate);
        }
        
        public static short StartMagicScan(short slot)
        {
            return LANNOTRA.pac_i8012W_StartMagicScan(slot);
        }
        
        public static short StopMagicScan(short slot)
        {
            return LANNOTRA.pac_i8012W_StopMagicScan(slot);
        }
        
        /// <summary>
        /// cnt is passed as a uint, while the count written back through readFIFOcnt is an int. The
        /// wrapper does not check cnt against FIFOData.Length, so keeping cnt within the array's
        /// size is the caller's job.
        /// </summary>
        public static short ReadFIFOBlock(short slot , short[] FIFOData , uint cnt , ref int readFIFOcnt)
        {
            return LANNOTRA.pac_i8012W_Read_FIFO_Block(slot, FIFOData, cnt, ref readFIFOcnt);
        }        
        
        /// <summary>
        /// Identical to ReadFIFOBlock on the managed side; only the native entry point it calls
        /// differs.
        /// </summary>
        public static short ReadFIFONonBlock(short slot , short[] FIFOData, uint cnt , ref int readFIFOcnt)
        {
            return LANNOTRA.pac_i8012W_Read_FIFO_NonBlock(slot, FIFOData, cnt, ref readFIFOcnt);
        }

        /// <summary>
        /// Unlike the other two FIFO readers, it passes no element count alongside hexData;
        /// readFIFOcnt is written back by reference.
        /// </summary>
        public static short ReadFIFOISR(short slot, short[] hexData, ref int readFIFOcnt)
        {
            return LANNOTRA.pac_i8012W_ReadFIFO_ISR(slot, hexData, ref readFIFOcnt);
        }

        /// <summary>
        /// Handlers receive the slot as an int, although every wrapper takes the slot as a short.
        /// </summary>
        public delegate void IsrFunction(int slot);

        /// <summary>
        /// The delegate is marshaled to a native function pointer for this call, and the marshaler
        /// does not keep it alive afterwards. The caller must hold its own reference to isr for as
        /// long as the handler stays installed, or the garbage collector may reclaim it.
        /// </summary>
        public static short InstallMagicScanISR(short slot, IsrFunction isr, short leveltype)
        {
            return LANNOTRA.pac_i8012W_InstallMagicScanISR(slot, isr,  leveltype);
        }

        public static short UnInstallMagicScanISR(short slot)
        {
            return LANNOTRA.pac_i8012W_UnInstallMagicScanISR(slot);
        }                
        
        public static short ClearINT(short slot )
        {
            return LANNOTRA.pac_i8012W_ClearINT(slot);
        }

        /// <summary>
        /// Like ConfigMagicScan, realrate must be a variable because it is passed by reference;
        /// this call takes no gain or channel arguments.
        /// </summary>
        public static short ConfigTrigOut(short slot, uint samplerate, ref uint realrate)
        {
            return LANNOTRA.pac_i8012W_ConfigTrigOut(slot, samplerate, ref realrate);
        }        

        public static short EnableTrigOut(short slot)
        {
            return LANNOTRA.pac_i8012W_Enable_TrigOut(slot);
        }

        public static short DisableTrigOut(short slot)
        {
            return LANNOTRA.pac_i8012W_Disable_TrigOut(slot);
        }      
        
        /// <summary>
        /// GainValue and offsetValue are written back by reference, as unsigned and signed 16-bit
        /// values. Their types match the parameters of SetGainOffset and SetDefaultGainOffset, so
        /// values read here can be passed straight back.
        /// </summary>
        public static short ReadGainOffset(short slot, short ch, short Gain, ref ushort GainValue, ref short offsetValue)
        {
            return LANNOTRA.pac_i8012W_ReadGainOffset(slot, ch, Gain, ref GainValue, ref offsetValue);

        }

        /// <summary>
        /// raw has the same element type as Read_ADRaw's output and val the same as ReadAIHex's
        /// output, so Read_ADRaw results can be fed in without conversion. The wrapper checks
        /// neither array's length against chcnt.
        /// </summary>
        public static short Calibration(short slot, short chcnt, short gain, ushort[] raw, short[] val)
        {
            return LANNOTRA.pac_i8012W_Calibration(slot, chcnt, gain, raw, val);
        }

        /// <summary>
        /// Calls an import without the pac_ prefix; because DllImport matches the method name,
        /// renaming it would break the lookup at the first call.
        /// </summary>
        public static short Read_ADRaw(short slot, short chcnt, short gain, ushort[] hval)
        {
            return LANNOTRA.i8012W_Read_ADRaw(slot, chcnt, gain, hval);
        }      
        
        /// <summary>
        /// This method and SetDefaultGainOffset take identical arguments and differ only in the
        /// native entry point, so the compiler cannot catch a call to the wrong one.
        /// </summary>
        public static short SetGainOffset(short slot, short ch, short Gain, ushort GainValue, short offsetValue)
        {
            return LANNOTRA.i8012W_SetGainOffset(slot, ch, Gain, GainValue, offsetValue);
        }

        public static short SetDefaultGainOffset(short slot, short ch, short Gain, ushort GainValue, short offsetValue)
        {
            return LANNOTRA.i8012W_SetDefaultGainOffset(slot, ch, Gain, GainValue, offsetValue);
        }

        public static short ReadDefaultGainOffset(short slot, short ch, short Gain, ref ushort GainValue, ref short offsetValue)
        {
            return LANNOTRA.i8012W_ReadDefaultGainOffset(slot, ch, Gain, ref GainValue, ref offsetValue);
        }

        /// <summary>
        /// year, month and day pass through with no managed range check; a value such as month 13
        /// reaches the native function unchanged.
        /// </summary>
        public static short SetUserDate(short slot, short year, short month, short day)
        {
            return LANNOTRA.i8012W_SetUserDate(slot, year, month, day);
        }

        /// <summary>
        /// All three date parts are ref parameters written by the native call, so each must be a
        /// variable.
        /// </summary>
        public static short ReadUserDate(short slot, ref short year, ref short month, ref short day)
        {
            return LANNOTRA.i8012W_ReadUserDate(slot, ref year, ref month, ref day);
        }

        /// <summary>
        /// Same argument pattern as SetUserDate, with no managed range check; only the native entry
        /// point differs.
        /// </summary>
        public static short SetDefaultDate(short slot, short year, short month, short day)
        {
            return LANNOTRA.i8012W_SetDefaultDate(slot, year, month, day);
        }

        public static short ReadDefaultDate(short slot, ref short year, ref short month, ref short day)
        {
            return LANNOTRA.i8012W_ReadDefaultDate(slot, ref year, ref month, ref day);
        }

    }
}
