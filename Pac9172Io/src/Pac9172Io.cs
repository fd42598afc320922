/*
 * Exposes the native pac_i9172.dll library to managed callers through P/Invoke. A private nested
 * class declares the extern entry points, and each public method passes its arguments to one of
 * them and returns the native result unchanged, so no state is kept between calls. Slot, port,
 * group and channel numbers, bit modes, type codes and status values reach the native side with no
 * range checks, so any validation happens there. The only managed work is in LibDate, which fills
 * a fixed byte buffer and turns it into a string, and in the two byte-array-to-string helpers.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;


public class Pac9172Io
{
        /// <summary>
        /// Holds every extern declaration. Because the class is private, these entry points can
        /// only be reached through the public wrappers below. Each DllImport names only the
        /// library, so the runtime binds to the export whose name matches the C# method and uses
        /// the default calling convention and marshaling.
        /// </summary>
        private class LANNOTRA
        {
                /////////////////////////pac_i9172.dll////////////////////////


                /**************************** Function Set ********************/


                /*******************  Lib Version/Date/Init  *********************/

                [DllImport("pac_i9172.dll")]
                public static extern short pac_i9172_GetLibVersion();

                /// <summary>
                /// The byte array is passed as a pointer to its first element with no length. The
                /// buffer must therefore be large enough for whatever the native side writes;
                /// LibDate supplies 32 bytes.
                /// </summary>
                [DllImport("pac_i9172.dll")]
                public static extern void pac_i9172_GetLibDate(byte[] libDate);

                [DllImport("pac_i9172.dll")]
                public static extern short pac_i9172_Init(int Slot);

                /*******************  DO(DOT)/DI(DIT)/DIO  *********************/

                [DllImport("pac_i9172.dll")]
                public static extern void pac_i9172_WriteDOGroup(int iSlot, int iPort, int iGroup, UInt16 iData);

                [DllImport("pac_i9172.dll")]
                public static extern void pac_i9172_WriteDOBit(int iSlot, int iPort, int iGroup, int iChannel, int iStatus);

                [DllImport("pac_i9172.dll")]
                public static extern UInt16 pac_i9172_ReadDIGroup(int iSlot, int iPort, int iGroup);

                [DllImport("pac_i9172.dll")]
                public static extern UInt16 pac_i9172_ReadDIBit(int iSlot, int iPort, int iGroup, int iChannel);

                [DllImport("pac_i9172.dll")]
                public static extern Int16 pac_i9172_ReadInputGroupStatus(int iSlot, int iPort, int iGroup);

                [DllImport("pac_i9172.dll")]
                public static extern void pac_i9172_DIO_WriteDOGroup(int iSlot, int iPort, int iGroup, UInt16 iData);

                [DllImport("pac_i9172.dll")]
                public static extern void pac_i9172_DIO_WriteDOBit(int iSlot, int iPort, int iGroup, int iChannel, int iStatus);

                [DllImport("pac_i9172.dll")]
                public static extern UInt16 pac_i9172_DIO_ReadDIGroup(int iSlot, int iPort, int iGroup);

                [DllImport("pac_i9172.dll")]
                public static extern UInt16 pac_i9172_DIO_ReadDIBit(int iSlot, int iPort, int iGroup, int iChannel);

                /*******************  AI  *********************/

                [DllImport("pac_i9172.dll")]
                public static extern short pac_i9172_ReadAIHex(int iSlot, int iPort, int iGroup, Int16 bitMode,
                                                                    ref short iChannel, ref short aiHex);

                /// <summary>
                /// The ref float passes the address of the caller's variable. The converted value
                /// comes back only through fData, because the function returns void.
                /// </summary>
                [DllImport("pac_i9172.dll")]
                public static extern void pac_i9172_AIHexToFloat(short hexData, short typeCode, short bitMode, ref float fData);

                [DllImport("pac_i9172.dll")]
                public static extern short pac_i9172_ReadAI_Ch(int iSlot, int iPort, int iGroup, short bitMode, short typeCode,
                                                                    short iChannel, ref float aiFloat);

                /// <summary>
                /// Both arrays are passed as pointers with no element count. Their sizes must cover
                /// every channel the native call reads or fills, or it will run past their ends.
                /// </summary>
                [DllImport("pac_i9172.dll")]
                public static extern short pac_i9172_ReadAI_All(int iSlot, int iPort, int iGroup, short bitMode, short isSingleEnded,
                                                                    short[] typeCode, float[] aiFloat);

                /*******************  AO  *********************/

                [DllImport("pac_i9172.dll")]
                public static extern short pac_i9172_WriteAOHex(int iSlot, int iPort, int iGroup, short bitMode,
                                                             short iChannel, short aoHexData, short ifDelay);

                [DllImport("pac_i9172.dll")]
                public static extern short pac_i9172_WriteAOFloat(int iSlot, int iPort, int iGroup, short bitMode,
                                                             short iChannel, short typeCode, float aoFloat,
                                                             short ifDelay);
        }

        ///////////////////////////////Function APIs for i9172//////////////////////////////

        /**************************** Function Set ********************/


        /*******************  Lib Version/Date/Init  *********************/
        public static short LibVersion()
        {
                return LANNOTRA.pac_i9172_GetLibVersion();
        }


        public static string LibDate()
        {
                // Caller-owned 32-byte buffer that the driver fills in place; AscArr2Str turns it
                // into 32 characters.
                byte[] libDate = new byte[32];
                LANNOTRA.pac_i9172_GetLibDate(libDate);
                return AscArr2Str(libDate);
        }


        /// <summary>
        /// Returns the native status code as it is. A failing slot raises no exception here, so
        /// callers have to inspect the returned value themselves.
        /// </summary>
        public static short Init(int slot)
        {
                return LANNOTRA.pac_i9172_Init(slot);
        }


        /*******************  DO(DOT)/DI(DIT)/DIO  *********************/

        //////DO(DOT)//////

        public static void WriteDOGroup(int iSlot, int iPort, int iGroup, UInt16 iData)
        {
                LANNOTRA.pac_i9172_WriteDOGroup(iSlot, iPort, iGroup, iData);
        }


        /// <summary>
        /// iStatus is an int and is passed through unchecked. Any value the caller supplies, not
        /// just 0 or 1, reaches the native function.
        /// </summary>
        public static void WriteDOBit(int iSlot, int iPort, int iGroup, int iChannel, int iStatus)
        {

                LANNOTRA.pac_i9172_WriteDOBit(iSlot, iPort, iGroup, iChannel, iStatus);
        }

        //////DI(DIT) & DIO//////
        public static UInt16 ReadDIGroup(int iSlot, int iPort, int iGroup)
        {
                return LANNOTRA.pac_i9172_ReadDIGroup(iSlot, iPort, iGroup);
        }


        public static UInt16 ReadDIBit(int iSlot, int iPort, int iGroup, int iChannel)
        {
                return LANNOTRA.pac_i9172_ReadDIBit(iSlot, iPort, iGroup, iChannel);
        }

        /// <summary>
        /// Calls the same native entry point as ReadInputGroupStatus below, so both methods return
        /// the same value for the same arguments.
        /// </summary>
        public static Int16 ReadDIGroupstatus(int iSlot, int iPort, int iGroup)
        {
                return LANNOTRA.pac_i9172_ReadInputGroupStatus(iSlot, iPort, iGroup);
        }


        //////DIO//////
        public static Int16 ReadInputGroupStatus(int iSlot, int iPort, int iGroup)
        {
                return LANNOTRA.pac_i9172_ReadInputGroupStatus(iSlot, iPort, iGroup);
        }

        /// <summary>
        /// The DIO_ wrappers bind to separate native exports from the plain WriteDOGroup,
        /// WriteDOBit, ReadDIGroup and ReadDIBit above, even though their parameter lists match.
        /// </summary>
        public static void DIO_WriteDOGroup(int iSlot, int iPort, int iGroup, UInt16 iData)
        {
                LANNOTRA.pac_i9172_DIO_WriteDOGroup(iSlot, iPort, iGroup, iData);
        }


        public static void DIO_WriteDOBit(int iSlot, int iPort, int iGroup, int iChannel, int iStatus)
        {

                LANNOTRA.pac_i9172_DIO_WriteDOBit(iSlot, iPort, iGroup, iChannel, iStatus);
        }


        public static UInt16 DIO_ReadDIGroup(int iSlot, int iPort, int iGroup)
        {
                return LANNOTRA.pac_i9172_DIO_ReadDIGroup(iSlot, iPort, iGroup);
        }


        public static UInt16 DIO_ReadDIBit(int iSlot, int iPort, int iGroup, int iChannel)
        {
                return LANNOTRA.pac_i9172_DIO_ReadDIBit(iSlot, iPort, iGroup, iChannel);
        }


        /*******************  AI  *********************/
        public static short ReadAIHex(int iSlot, int iPort, int iGroup, Int16 bitMode,
                                      ref short chIndex, ref short aiHex)
        {
                // chIndex and aiHex are both passed by address. Whatever the native call stores in
                // them is visible in the caller's variables after it returns, alongside the short
                // status that is returned directly.
                return LANNOTRA.pac_i9172_ReadAIHex(iSlot, iPort, iGroup, bitMode, ref chIndex, ref aiHex);
        }


        /// <summary>
        /// There is no return value, so the result is available only through fData. The caller's
        /// variable is passed by reference and holds whatever the native conversion wrote.
        /// </summary>
        public static void AIHexToFloat(short hexData, short typeCode, short bitMode, ref float fData)
        {
                LANNOTRA.pac_i9172_AIHexToFloat(hexData, typeCode, bitMode, ref fData);
        }


        public static Int16 ReadAI_Ch(int iSlot, int iPort, int iGroup, short bitMode, short typeCode,
                                      short chIndex, ref float aiFloat)
        {
                // The single channel's value is written into aiFloat through its address. The
                // returned short is the native status, not the reading.
                return LANNOTRA.pac_i9172_ReadAI_Ch(iSlot, iPort, iGroup, bitMode, typeCode, chIndex,
                                                     ref aiFloat);
        }


        public static Int16 ReadAI_All(int iSlot, int iPort, int iGroup, short bitMode, short isSingleEnded,
                                       short[] typeCode, float[] aiFloat)
        {
                // The caller allocates typeCode and aiFloat. This wrapper neither checks their
                // lengths nor copies them; the native function works on the arrays' memory
                // directly.
                return LANNOTRA.pac_i9172_ReadAI_All(iSlot, iPort, iGroup, bitMode, isSingleEnded, typeCode,
                                                      aiFloat);
        }


        /*******************  AO  *********************/
        public static short WriteAOHex(int iSlot, int iPort, int iGroup, short bitMode, short iChannel,
                                       short aoHexData, short ifDelay)
        {
                // Forwards the raw value and returns the native short status. ifDelay is passed
                // through with no interpretation on the managed side.
                return LANNOTRA.pac_i9172_WriteAOHex(iSlot, iPort, iGroup, bitMode, iChannel, aoHexData, ifDelay);
        }


        public static short WriteAOFloat(int iSlot, int iPort, int iGroup, short bitMode, short iChannel,
                                        short typeCode, float aoFloat, short ifDelay)
        {
                // Same path as WriteAOHex, except that the value is a float and a typeCode is also
                // passed, leaving the native side to work out the output from both.
                return LANNOTRA.pac_i9172_WriteAOFloat(iSlot, iPort, iGroup, bitMode, iChannel, typeCode,
                                                        aoFloat, ifDelay);
        }


        /// <summary>
        /// A private helper, so within this class it is reached only from LibDate.
        /// </summary>
        private static string AscArr2Str(byte[] b)
        {
                // The ASCII bytes are first widened to UTF-16, two bytes per character, and all
                // of those bytes are decoded. A 32-byte buffer becomes 64 UTF-16 bytes, which
                // yield 32 characters. Any NUL padding stays in the string, and bytes above 0x7F
                // come out as '?'.
                return System.Text.UnicodeEncoding.Unicode.GetString(System.Text.Encoding.Convert(System.Text.Encoding.ASCII, System.Text.Encoding.Unicode, b));
        }

        /// <summary>
        /// Decodes the whole buffer as little-endian UTF-16 with no ASCII widening, so each pair of
        /// bytes forms one character. For example, bytes 0x41 0x00 0x42 0x00 give "AB". An ASCII
        /// buffer passed here therefore pairs adjacent bytes into single characters. A null buffer
        /// throws NullReferenceException when buffer.Length is read.
        /// </summary>
        public static string Arr2Str(byte[] buffer)
        {
                // The parameterless constructor gives a little-endian decoder that does not throw
                // on invalid byte sequences. If the buffer has an odd length, the trailing byte
                // cannot form a whole character and is replaced rather than raising an error.
                System.Text.UnicodeEncoding unicode = new System.Text.UnicodeEncoding();

                return unicode.GetString(buffer, 0, buffer.Length);
        }
}
