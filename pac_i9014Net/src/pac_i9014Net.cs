using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace pac_i9014Net
{
    /// <summary>
    /// Error code that may be returned by API functions
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// No error
        /// </summary>
        NoError = 0,
        /// <summary>
        /// Wrong device ID
        /// </summary>
        ID_ERROR = -1,
        /// <summary>
        /// Bad slot
        /// </summary>
        SLOT_ERROR = -2,
        /// <summary>
        /// Bad channel
        /// </summary>
        CHANNEL_ERROR = -3,
        /// <summary>
        /// Bad gain code
        /// </summary>
        GAIN_ERROR = -4,
        /// <summary>
        /// Empty FIFO 
        /// </summary>
        FIFO_EMPTY = -5,
        /// <summary>
        /// FIFO is latched
        /// </summary>
        FIFO_LATCHED = -6,
        /// <summary>
        /// FIFO is overflow
        /// </summary>
        FIFO_OVERFLOW = -7,
        /// <summary>
        /// Send data failure (It will happends when I-7014D/I-8014D do not response). 
        /// </summary>
        TX_NOTREADY = -8,
        /// <summary>
        /// FIFO Max = 4096
        /// </summary>
        MAX_FIFO = 4096
    }

    /// <summary>
    /// the class provide DLL API function
    /// </summary>
    public class pac9014
    {
        /// <summary>
        /// This API can use to display the copyright information in your AP menu combined with an About Box dialog.
        /// </summary>
        /// <returns>Library Version</returns>
        public static Int16 LibVersion()
        {
            // The version comes back as a raw Int16, with no decoding here.
            return LANNOTRA.pac_i9014_GetLibVersion();
        }

        /// <summary>
        /// This API can use to display the last compliation date.
        /// </summary>
        /// <returns>library compliation date</returns>
        public static string LibDate()
        {
            // The native call writes into this buffer, and no length is passed with it. The
            // 32-byte size is the only limit the managed side sets on the date text.
            byte[] libDate = new byte[32];
            LANNOTRA.pac_i9014_GetLibDate(libDate);
            // The text is decoded from the fixed 32-byte buffer, not up to a terminator. Trailing
            // padding bytes can therefore show up in the returned string.
            return AscArr2Str(libDate);
        }

        /// <summary>
        /// Initial function of I-9014
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        /// <returns>If success return NoError else return Device ID error </returns>
        public static Int16 Init(Int16 slot)
        {
            // The return value is NoError (0) or a negative ErrorCode. The wrapper passes it
            // through without checking it.
            return LANNOTRA.pac_i9014_Init(slot);
        }

        /// <summary>
        /// Fetch the Level 1 Firmware Version
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        /// <returns>Return the Byte of Level 1 firmware version</returns>
        public static Int16 FirmwareVer_L1(Int16 slot)
        {
            return LANNOTRA.pac_i9014_GetFirmwareVer_L1(slot);
        }

        /// <summary>
        /// Fetch the Level 2 Firmware Version
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        /// <returns>Return the Byte of Level 2 firmware version</returns>
        public static Int16 FirmwareVer_L2(Int16 slot)
        {
            return LANNOTRA.pac_i9014_GetFirmwareVer_L2(slot);
        }

        /// <summary>
        /// Detect the jumper setting about single-end or differential mode
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        /// <returns>Return 0: Single_End/ 1: Differencial/ error code</returns>
        public static Int16 SingleEndJumper(Int16 slot)
        {
            // The result mixes jumper state and error: 0 means single-ended, 1 means differential,
            // and negative values are ErrorCode entries.
            return LANNOTRA.pac_i9014_GetSingleEndJumper(slot);
        }

        /// <summary>
        /// Read Gain and Offset to Calibrate A/D value
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        /// <param name="gain">Range Code
        ///     SinleEnd/Differencial
        ///     0 => 0 ~ +100 mV	/  +/- 100 mV
        ///     1 => 0 ~ + 5 V		/  +/- 500 mV
        ///     2 => 0 ~ +10 V		/  +/- 2.5V
        ///     3 => 0 ~ + 2 V		/  +/- 20 mV
        ///     4 => 0 ~ +20 mA		/  +/- 20 mA
        ///     5 => 0 ~ + 1 V		/  +/- 1.25 V
        ///     6 => 0 ~ +500 mV	/  +/- 150 mV
        ///     7 => 0 ~ +150 mV	/  +/- 15 mV
        /// </param>
        /// <param name="gainValue">Gain Value</param>
        /// <param name="offsetValue">Offset Value</param>
        public static void ReadGainOffset(Int16 slot, Int16 gain, ref UInt16 gainValue, ref Int16 offsetValue)
        {
            // gainValue and offsetValue are filled by the driver for the given range code. They
            // are the inputs that CalibrateData and CalibrateDataHex apply to raw FIFO samples.
            LANNOTRA.pac_i9014_ReadGainOffset(slot, gain, ref gainValue, ref offsetValue);
        }

        /// <summary>
        /// Read Gain and Offset to Calibrate the mA A/D value
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        /// <param name="ch">Analog Input Channel Number (0 ~ 9)</param>
        /// <param name="gainValue">Gain Value</param>
        /// <param name="offsetValue">Offset Value</param>
        public static void Read_mA_GainOffset(Int16 slot, Int16 ch, ref UInt16 gainValue, ref Int16 offsetValue)
        {
            // This is the per-channel counterpart for current input. Calibration here is keyed by
            // channel rather than by range code, matching Calibrate_CH_mA.
            LANNOTRA.pac_i9014_Read_mA_GainOffset(slot, ch, ref gainValue, ref offsetValue);
        }

        /// <summary>
        /// Read One Analog Input (Only Instant AI, NOT from FIFO)
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        /// <param name="ch">Analog Input Channel Number (0 ~ 9)</param>
        /// <param name="gain">Range Code (Single-End / Differential)
        ///     0 => 0V ~ +100 mV	/  +/- 100 mV
        ///     1 => 0V ~ + 5 V		/  +/- 500 mV
        ///     2 => 0V ~ +10 V		/  +/- 2.5V
        ///     3 => 0V ~ + 2 V		/  +/- 20 mV
        ///     4 => 0V ~ +20 mA		/  +/- 20 mA
        ///     5 => 0V ~ + 1 V		/  +/- 1.25 V
        ///     6 => 0V ~+500 mV	/  +/- 150 mV
        ///     7 => 0V ~+150 mV	/  +/- 15 mV
        /// </param>
        /// <param name="hVal">Hex value from A/D (0000 ~ffff)</param>
        /// <returns>If correct return NoError else return does not exist in the gain List</returns>
        public static Int16 ReadAIHex(Int16 slot, Int16 ch, Int16 gain, ref Int16 hVal)
        {
            // hVal is only meaningful when the return value is NoError (0). For other results, the
            // contents of hVal are not defined by this wrapper.
            return LANNOTRA.pac_i9014_ReadAIHex(slot, ch, gain, ref hVal);
        }


        /// <summary>
        /// Read One Analog Input (Only Instant AI, NOT from FIFO)
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        /// <param name="ch">Analog Input Channel Number (0 ~ 9)</param>
        /// <param name="gain">Range Code (Single-End / Differential)
        ///     0 => 0V ~ +100 mV	/  +/- 100 mV
        ///     1 => 0V ~ + 5 V		/  +/- 500 mV
        ///     2 => 0V ~ +10 V		/  +/- 2.5V
        ///     3 => 0V ~ + 2 V		/  +/- 20 mV
        ///     4 => 0V ~ +20 mA		/  +/- 20 mA
        ///     5 => 0V ~ + 1 V		/  +/- 1.25 V
        ///     6 => 0V ~ +500 mV	/  +/- 150 mV
        ///     7 => 0V ~ +150 mV	/  +/- 15 mV
        /// </param>
        /// <param name="fVal">Analog Input Value</param>
        /// <returns>If correct return NoError else return does not exist in the gain List</returns>
        public static Int16 ReadAI(Int16 slot, Int16 ch, Int16 gain, ref Single fVal)
        {
            // fVal is only meaningful when the return value is NoError (0).
            return LANNOTRA.pac_i9014_ReadAI(slot, ch, gain, ref fVal);
        }


        /// <summary>
        /// Clear I-9014's FIFO buffer
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        public static void ClearFIFO(Int16 slot)
        {
            LANNOTRA.pac_i9014_ClearFIFO(slot);
        }


        /// <summary>
        /// Enable FIFO buffer can continue to record new AI data
        /// (When FIFO is full, FIFO will be locked.)
        /// </summary>
        /// <param name="slot">the slot number of I-9014/I-8014D</param>
        public static void UnLockFIFO(Int16 slot)
        {
            // Per the enum and summary, a full FIFO latches and stops recording. This call resumes
            // recording after the FIFO has been drained.
            LANNOTRA.pac_i9014_UnLockFIFO(slot);
        }

        /// <summary>
        /// Configure the parameters of Scan AI mode
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <param name="chArr">Scan Channel List (Ex. {0, 1, 2})</param>
        /// <param name="gainArr">Gain List</param>
        /// <param name="scanChCount">Total channels you want to scan.</param>
        /// <param name="sampleRate">The parameter in continuous AI mode (IOM_IOC_AI_CONTINUOUS_MODE).
        ///     It represents how much samples per channel per second. e.g., Ch0, Ch1, Ch2 (sampleRate = 30 Hz) 
        ///     Then, after calling AISTART, uses may see Ch0 -> Ch1 -> Ch2 -> Ch0 -> Ch1 -> Ch2 -> ..... in the FIFO.
        ///     Here is another example to tell how to calculate the sample rate for continuous AI mode.
        ///     10KHz = 1/100000 sec = 10 us (Hardware execution time).
        ///     We have three channels to sample, so 10us/3 = 3.33 us hardware can measure one channel.
        ///     However, hardware does not support floating point for the measurement time, so we need to transfer 
        ///     it to integer. Here we get 3.33us * 100 = 333.33us = Threshold Value => Convert to Binary => 010100(2)
        /// 
        ///     In continuous AI mode, the best way is choose the sample rate as 1/(DefaultConversionTime * ChannelNumber)
        ///     But in this mode, the AI FIFO can only buffer CH0 CH1 CH2 .... But can not recognize which channel it belongs.
        ///     If you don't want to lose any data in this mode.
        /// </param>
        /// <param name="scanMode">DefaultMixedAI = 0,	// Mix single-end AI and diffetential AI - IOM_IOC_AI_CONTINUOUS_MODE
        ///                        ScanContinuousMixedAI = 1, // Mix single-end AI and diffetential AI - IOM_IOC_AI_TIMER_TRIGGER_MODE
        /// </param>
        /// <param name="triggerSource">
        ///     INT8 AI_TriggerMode, bit 0 = AI external trigger source selection
        ///     0: software, 1: external pulse-trigger input pin
        /// </param>
        /// <param name="triggerState">
        ///     0: rising edge, 1: falling edge
        /// </param>
        /// <param name="realSampleRate">Real Sampling Rate (Hz)</param>
        public static void ConfigMagicScan(Int16 slot, Int16[] chArr, Int16[] gainArr, Int16 scanChCount, Single sampleRate, Int16 scanMode, Int16 triggerSource, Int16 triggerState, ref Single realSampleRate)
        {
            // chArr and gainArr are matched by index, and scanChCount says how many entries of
            // each the driver reads. Both arrays therefore need at least scanChCount elements.
            // realSampleRate returns the rate the hardware actually chose, which can differ from
            // sampleRate.
            LANNOTRA.pac_i9014_ConfigMagicScan(slot, chArr, gainArr, scanChCount, sampleRate, scanMode, triggerSource, triggerState, ref realSampleRate);
        }


        /// <summary>
        /// Start the operation of MagicScan 
        /// (It will clean FIFO buffer, and start to record data sampled from AI)
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <returns>If success, return NoError=0 else return Device Id error</returns>
        public static Int16 StartMagicScan(Int16 slot)
        {
            // Per the summary, starting a scan empties the FIFO. Any data from an earlier scan
            // must be read before this call, or it is lost.
            return LANNOTRA.pac_i9014_StartMagicScan(slot);
        }

        /// <summary>
        /// Stop the operation of MagicScan
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <returns>If success, return NoError=0 else return Device Id error</returns>
        public static Int16 StopMagicScan(Int16 slot)
        {
            // The return value is passed through unchanged. A nonzero value is an ErrorCode.
            return LANNOTRA.pac_i9014_StopMagicScan(slot);
        }

        /// <summary>
        /// Get the AI values from FIFO and save it in an array
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <param name="hexData">Hex value from A/D (0000 ~ FFFF)</param>
        /// <param name="readCount">Expect to read how many data from FIFO</param>
        /// <param name="dataCountFromFIFO">Actual Data Count Read from FIFO </param>
        /// <returns>
        /// If return 0x00	:	FIFO has correct data to read 
        ///        -5 or 0x1FB	:	FIFO is empty, No data to read 
        ///        -6 or 0x1FA	:	FIFO is locked, There is no space in FIFO for new data 
        ///        -7 or 0x1F9	:	FIFO is overflow, but FIFO still contains correct data to read
        /// </returns>
        public static Int16 ReadFIFO(Int16 slot, Int16[] hexData, Int16 readCount, ref Int16 dataCountFromFIFO)
        {
            // hexData is passed as a raw buffer. It must hold at least readCount elements, because
            // nothing here checks the length before the native side fills it. dataCountFromFIFO
            // reports how many entries are valid, and the rest keep their old contents.
            return LANNOTRA.pac_i9014_ReadFIFO(slot, hexData, readCount, ref dataCountFromFIFO);
        }

        /// <summary>
        /// Get the AI values from FIFO inside the interrupt service routine and save it in an array
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <param name="hexData">Hex value from A/D (0000 ~ FFFF)</param>
        /// <param name="triggerLevel">How many samples triggered the interrupt</param>
        /// <param name="dataCountFromFIFO">Actual Data Count Read from FIFO </param>
        /// <returns>
        /// If return 0x00	:	FIFO has correct data to read 
        ///        -5 or 0x1FB	:	FIFO is empty, No data to read 
        ///        -6 or 0x1FA	:	FIFO is locked, There is no space in FIFO for new data 
        ///        -7 or 0x1F9	:	FIFO is overflow, but FIFO still contains correct data to read
        /// </returns>
        public static Int16 ReadFIFOInISR(Int16 slot, Int16[] hexData, Int16 triggerLevel, ref Int16 dataCountFromFIFO)
        {
            // hexData must already hold at least triggerLevel elements. The native side writes
            // into the pinned managed array, and no length check happens here.
            return LANNOTRA.pac_i9014_ReadFIFO_InISR(slot, hexData, triggerLevel, ref dataCountFromFIFO);
        }

        /// <summary>
        /// Get the AI values from FIFO and save it in an array
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <param name="hexData">Hex value from A/D (0000 ~ FFFF)</param>
        /// <param name="readCount">Expect to read how many data from FIFO</param>
        /// <param name="dataCountFromFIFO">Actual Data Count Read from FIFO </param>
        /// <returns>
        /// If return 0x00	:	FIFO has correct data to read 
        ///        -5 or 0x1FB	:	FIFO is empty, No data to read 
        ///        -6 or 0x1FA	:	FIFO is locked, There is no space in FIFO for new data 
        ///        -7 or 0x1F9	:	FIFO is overflow, but FIFO still contains correct data to read
        /// </returns>
        public static Int16 ReadFIFO_BlockMode(Int16 slot, Int16[] hexData, Int32 readCount, ref Int32 dataCountFromFIFO)
        {
            // This is the same contract as ReadFIFO, but readCount and dataCountFromFIFO are
            // 32-bit. That lets a single request go beyond the Int16 limit of 32767 that ReadFIFO
            // has.
            return LANNOTRA.pac_i9014_ReadFIFO_BlockMode(slot, hexData, readCount, ref dataCountFromFIFO);
        }


        /// <summary>
        /// Calibrate AI values from Hex to correct data
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <param name="iGain">Range Code (Single-End / Differential, 
        ///     0 => 0V ~ +100 mV	/  +/- 100 mV
        ///     1 => 0V ~ + 5 V		/  +/- 500 mV
        ///     2 => 0V ~ +10 V		/  +/- 2.5V
        ///     3 => 0V ~ + 2 V		/  +/- 20 mV
        ///     4 => 0V ~ +20 mA		/  +/- 20 mA
        ///     5 => 0V ~ + 1 V		/  +/- 1.25 V
        ///     6 => 0V ~+500 mV	/  +/- 150 mV
        ///     7 => 0V ~+150 mV	/  +/- 15 mV)
        /// </param>
        /// <param name="dataFromFIFO">Hex value from A/D</param>
        /// <param name="calibratedAI">Calibrated A/D hex value (byRef)</param>
        public static void CalibrateDataHex(Int16 slot, Int16 iGain, Int16 dataFromFIFO, ref Int16 calibratedAI)
        {
            // This gives the same correction as CalibrateData, but the result stays in raw A/D
            // units as Int16 instead of a physical value.
            LANNOTRA.pac_i9014_CalibrateDataHex(slot, iGain, dataFromFIFO, ref calibratedAI);
        }


        /// <summary>
        /// Calibrate AI values from Hex to correct data
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <param name="iGain">Range Code (Single-End / Differential, 
        ///     0 => 0V ~ +100 mV	/  +/- 100 mV
        ///     1 => 0V ~ + 5 V		/  +/- 500 mV
        ///     2 => 0V ~ +10 V		/  +/- 2.5V
        ///     3 => 0V ~ + 2 V		/  +/- 20 mV
        ///     4 => 0V ~ +20 mA		/  +/- 20 mA
        ///     5 => 0V ~ + 1 V		/  +/- 1.25 V
        ///     6 => 0V ~+500 mV	/  +/- 150 mV
        ///     7 => 0V ~+150 mV	/  +/- 15 mV)
        /// </param>
        /// <param name="dataFromFIFO">Hex value from A/D</param>
        /// <param name="calibratedAI">Calibrated A/D value (byRef)</param>
        public static void CalibrateData(Int16 slot, Int16 iGain, Int16 dataFromFIFO, ref Single calibratedAI)
        {
            // The raw FIFO sample and the range code must match the gain that channel was scanned
            // with. The FIFO itself does not record which channel a sample came from.
            LANNOTRA.pac_i9014_CalibrateData(slot, iGain, dataFromFIFO, ref calibratedAI);
        }


        /// <summary>
        /// Calibrate the mA A/D value from Hex to correct data
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <param name="ch">Analog Input Channel Number (0 ~ 9)</param>
        /// <param name="dataFromFIFO">Hex value from A/D</param>
        /// <param name="calibratedAI">Calibrated A/D hex value (byRef)</param>
        public static void Calibrate_CH_mA_Hex(Int16 slot, Int16 ch, Int16 dataFromFIFO, ref Int16 calibratedAI)
        {
            // This gives the same correction as Calibrate_CH_mA, but keeps the result as a raw
            // Int16 code.
            LANNOTRA.pac_i9014_Calibrate_CH_mA_Hex(slot, ch, dataFromFIFO, ref calibratedAI);
        }

        /// <summary>
        /// Calibrate the mA A/D value from Hex to correct data
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <param name="ch">Analog Input Channel Number (0 ~ 9)</param>
        /// <param name="dataFromFIFO">Hex value from A/D</param>
        /// <param name="calibratedAI">Calibrated A/D value (byRef)</param>
        public static void Calibrate_CH_mA(Int16 slot, Int16 ch, Int16 dataFromFIFO, ref Single calibratedAI)
        {
            // Calibration here is per channel, not per range code. The caller has to know which
            // channel each FIFO sample belongs to, for example by position in the scan order.
            LANNOTRA.pac_i9014_Calibrate_CH_mA(slot, ch, dataFromFIFO, ref calibratedAI);
        }


        // The handler installed on each slot, held here so it is not garbage-collected while the
        // driver can call it.
        private static readonly Dictionary<Int16, IsrFunction> installedIsr = new Dictionary<Int16, IsrFunction>();

        /// <summary>
        /// Install MagicScan with ISR mode
        /// This function will also configure the MagicScan. 
        /// For disabling ISR, you use API also.
        /// (Only for Windows NT/98/2000 now)
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <param name="isr">User Defined ISR Funcion</param>
        /// <param name="triggerLevel">How many samples to trigger an interrupt [0, FIFO Size - 1]</param>
        /// <returns>If success, return NoError=0 else return Device Id error</returns>
        public static Int16 InstallMagicScanISR(Int16 slot, IsrFunction isr, Int16 triggerLevel)
        {
            // The delegate is marshaled to a native function pointer and kept alive in installedIsr
            // until UnInstallMagicScanISR.
            installedIsr[slot] = isr;
            return LANNOTRA.pac_i9014_InstallMagicScanISR(slot, isr, triggerLevel);
        }

        /// <summary>
        /// Close Original Callback Function
        /// (Only for Windows NT/98/2000 now)
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        /// <returns>if( success ) NoError=0 else SLOT_ERROR = -2</returns>
        public static Int16 UnInstallMagicScanISR(Int16 slot)
        {
            // This returns NoError on success, or SLOT_ERROR (-2) for a bad slot.
            Int16 err = LANNOTRA.pac_i9014_UnInstallMagicScanISR(slot);
            installedIsr.Remove(slot);
            return err;
        }

        /// <summary>
        /// Clear the interrupt signal make 9014 send another new one
        /// </summary>
        /// <param name="slot">Slot Number of I-9014/I-8014D (0 ~ 7)</param>
        public static void ClearInt(Int16 slot)
        {
            // Per the summary, the card raises no new interrupt until this is called. An interrupt
            // handler that skips it would see only the first trigger.
            LANNOTRA.pac_i9014_ClearInt(slot);
        }

        #region Private Function
        /// <summary>
        /// Converts an ASCII byte array into a string.
        /// </summary>
        /// <param name="b">ASCII byte array to be converted.</param>
        /// <returns>A string converted.</returns>
        private static string AscArr2Str(byte[] b)
        {
            // Each ASCII byte becomes one UTF-16 code unit, so the converted array is twice as
            // long as b and is decoded whole: one character per byte. Any NUL padding stays in
            // the string, because nothing trims it.
            return Encoding.Unicode.GetString(Encoding.Convert(Encoding.ASCII, Encoding.Unicode, b));
        }

        /// <summary>
        /// Converts all byte array in specified range into a string.
        /// </summary>
        /// <param name="buffer">Byte array to be converted.</param>
        /// <returns>A string converted.</returns>
        public static string Arr2Str(byte[] buffer)
        {
            UnicodeEncoding ucdEncoding = new UnicodeEncoding();
            // Unlike AscArr2Str, this decodes buffer as UTF-16. An odd final byte cannot form a
            // whole character, and pure ASCII input comes out garbled.
            return ucdEncoding.GetString(buffer, 0, buffer.Length);
        }
        #endregion

        /// <summary>
        /// These are raw P/Invoke entry points into pac_i9014.dll. They use the default calling
        /// convention and marshaling, and every public wrapper above forwards to one of them
        /// unchanged.
        /// </summary>
        private class LANNOTRA
        {
            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_Init(Int16 slot);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_GetLibVersion();

            /// <summary>
            /// The native side writes into libDate with no length passed. The caller allocates the
            /// buffer, and its size is the only bound.
            /// </summary>
            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_GetLibDate(byte[] libDate);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_GetFirmwareVer_L1(Int16 slot);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_GetFirmwareVer_L2(Int16 slot);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_GetSingleEndJumper(Int16 slot);

            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_ReadGainOffset(Int16 slot, Int16 gain, ref UInt16 gainValue, ref Int16 offsetValue);

            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_Read_mA_GainOffset(Int16 slot, Int16 ch, ref UInt16 gainValue, ref Int16 offsetValue);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_ReadAIHex(Int16 slot, Int16 ch, Int16 gain, ref Int16 hVal);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_ReadAI(Int16 slot, Int16 ch, Int16 gain, ref Single fVal);


            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_ClearFIFO(Int16 slot);

            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_UnLockFIFO(Int16 slot);

            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_ConfigMagicScan(Int16 slot, Int16[] chArr, Int16[] gainArr, Int16 scanChCount, Single sampleRate, Int16 scanMode, Int16 triggerSource, Int16 triggerState, ref Single realSampleRate);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_StartMagicScan(Int16 slot);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_StopMagicScan(Int16 slot);

            /// <summary>
            /// The 32-bit count parameters must match the native signature. Narrowing them to Int16
            /// would misread the stack.
            /// </summary>
            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_ReadFIFO_BlockMode(Int16 slot, Int16[] hexData, Int32 readCount, ref Int32 dataCountFromFIFO);

            /// <summary>
            /// The Int16 counts here must stay in step with the native signature, just as the
            /// block-mode variant must for its Int32 counts.
            /// </summary>
            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_ReadFIFO(Int16 slot, Int16[] hexData, Int16 readCount, ref Int16 dataCountFromFIFO);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_ReadFIFO_InISR(Int16 slot, Int16[] hexData, Int16 triggerLevel, ref Int16 dataCountFromFIFO);

            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_CalibrateDataHex(Int16 slot, Int16 iGain, Int16 dataFromFIFO, ref Int16 calibratedAI);

            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_CalibrateData(Int16 slot, Int16 iGain, Int16 dataFromFIFO, ref Single calibratedAI);

            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_Calibrate_CH_mA_Hex(Int16 slot, Int16 ch, Int16 dataFromFIFO, ref Int16 calibratedAI);

            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_Calibrate_CH_mA(Int16 slot, Int16 ch, Int16 dataFromFIFO, ref Single calibratedAI);

            /// <summary>
            /// The IsrFunction delegate is marshaled as a native callback that receives an Int32
            /// slot.
            /// </summary>
            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_InstallMagicScanISR(Int16 slot, IsrFunction isr, Int16 triggerLevel);

            [DllImport("pac_i9014.dll")]
            public static extern Int16 pac_i9014_UnInstallMagicScanISR(Int16 slot);

            [DllImport("pac_i9014.dll")]
            public static extern void pac_i9014_ClearInt(Int16 slot);
        }

        /// <summary>
        /// callback function for InstallMagicScanISR
        /// </summary>
        /// <param name="slot">slot index</param>
        public delegate void IsrFunction(Int32 slot);
    };
}
