/*
 * Picks one of five routines from the first argument, with any "pac_i" text removed, and takes the
 * slot from the optional second argument, or 0 when it is absent. It then runs that routine once.
 * Each routine prints the library version and date, calls Init for the slot, then makes a fixed
 * series of wrapper calls and prints the statuses they return along with the values they fill.
 * Where a call and the ref variable it fills sit in the same Console.WriteLine argument list, C#
 * evaluates the arguments left to right, so the call has filled the variable before it is read for
 * printing. The only shared state is the static interrupt counter that the 9014 interrupt handler
 * increments.
 */
using System;
using System.Threading;
using pac_i9014Net;
using pac_i9017_15Net;
using pac_i9017Net;
using pac_i9028Net;

namespace PacIo
{
    /// <summary>
    /// Runs one short sequence through one PAC wrapper library and prints what came back:
    /// <c>mono PacIo.exe 9017_15|9014|9017|9028|9172 [slot]</c>.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Without a second argument the slot is 0; a second argument that is not an integer
            // makes int.Parse throw, so the program stops with an exception instead of printing
            // the usage line. Example: "PacIo.exe pac_i9014 2" gives key "9014" and slot 2.
            int slot = args.Length > 1 ? int.Parse(args[1]) : 0;
            // Replace strips "pac_i" wherever it occurs, so "pac_i9017_15" and "9017_15" select
            // the same case; with no arguments the key is "", which matches no case and falls
            // through to the usage message.
            switch (args.Length > 0 ? args[0].Replace("pac_i", "") : "")
            {
                case "9017_15": Run9017_15(slot); return 0;
                // The pac9014 calls take a short slot; the cast is unchecked by default, so a
                // value outside the short range wraps instead of failing.
                case "9014": Run9014((short)slot); return 0;
                case "9017": Run9017(slot); return 0;
                case "9028": Run9028(slot); return 0;
                // Every routine returns exit code 0 whatever statuses the library reported; only
                // an unknown module name yields 1.
                case "9172": Run9172(slot); return 0;
            }
            Console.WriteLine("usage: PacIo.exe 9017_15|9014|9017|9028|9172 [slot]");
            return 1;
        }

        /// <summary>
        /// Drives the pac9017_15 wrapper through the same steps, with the same arguments, as
        /// Run9017 does for Pac9017Module: library identity, Init, firmware, single-ended mode,
        /// gain/offset for gain code 2, one read of channel 3 as float and as hex, and an LED
        /// write.
        /// </summary>
        private static void Run9017_15(int slot)
        {
            ushort gain = 0;
            short offset = 0, hex = 0, firmware = 0;
            float value = 0;
            Console.WriteLine("library version 0x{0:X4}, date {1}", pac9017_15.LibVersion(), pac9017_15.LibDate().TrimEnd('\0'));
            Console.WriteLine("Init({0}) = {1}", slot, pac9017_15.Init(slot));
            // FirmwareVersion runs before firmware is boxed for {1}, so the printed version is the
            // one this call returned rather than the initial 0.
            Console.WriteLine("firmware: status {0}, 0x{1:X4}", pac9017_15.FirmwareVersion(slot, ref firmware), firmware);
            // The status of EnableSingleEnd is discarded; the next line reads the mode back, which
            // is the only check that the switch took effect.
            pac9017_15.EnableSingleEnd(slot, 1);
            Console.WriteLine("single-ended = {0}", pac9017_15.IsSingleEnd(slot));
            Console.WriteLine("gain/offset of gain 2: status {0}, 0x{1:X4} {2}", pac9017_15.GainOffset_Info(slot, 2, ref gain, ref offset), gain, offset);
            // The four arguments run in order: ReadAI fills value, value is printed, then
            // ReadAIHex fills hex; both use channel 3 and gain code 2, so the float and hex forms
            // describe the same input, read twice.
            Console.WriteLine("ch 3, gain 2: ReadAI status {0}, {1} ; ReadAIHex status {2}, 0x{3:X4}", pac9017_15.ReadAI(slot, 3, 2, ref value), value, pac9017_15.ReadAIHex(slot, 3, 2, ref hex), hex);
            // 0x5 has bits 0 and 2 set; only the returned status is printed.
            Console.WriteLine("SetLED(0x5) = {0}", pac9017_15.SetLED(slot, 0x5));
        }

        /// <summary>
        /// Same sequence and arguments as Run9017_15 but through Pac9017Module, so the two outputs
        /// can be compared line for line.
        /// </summary>
        private static void Run9017(int slot)
        {
            ushort gain = 0;
            short offset = 0, hex = 0, firmware = 0;
            float value = 0;
            Console.WriteLine("library version 0x{0:X4}, date {1}", Pac9017Module.LibVersion(), Pac9017Module.LibDate().TrimEnd('\0'));
            Console.WriteLine("Init({0}) = {1}", slot, Pac9017Module.Init(slot));
            Console.WriteLine("firmware: status {0}, 0x{1:X4}", Pac9017Module.FirmwareVersion(slot, ref firmware), firmware);
            Pac9017Module.EnableSingleEnd(slot, 1);
            Console.WriteLine("single-ended = {0}", Pac9017Module.IsSingleEnd(slot));
            Console.WriteLine("gain/offset of gain 2: status {0}, 0x{1:X4} {2}", Pac9017Module.GainOffset_Info(slot, 2, ref gain, ref offset), gain, offset);
            Console.WriteLine("ch 3, gain 2: ReadAI status {0}, {1} ; ReadAIHex status {2}, 0x{3:X4}", Pac9017Module.ReadAI(slot, 3, 2, ref value), value, Pac9017Module.ReadAIHex(slot, 3, 2, ref hex), hex);
            Console.WriteLine("SetLED(0x5) = {0}", Pac9017Module.SetLED(slot, 0x5));
        }

        /// <summary>
        /// Counts runs of the 9014 interrupt handler, which increments it with
        /// Interlocked.Increment; Run9014 reads it once after letting interrupts run for 200 ms.
        /// </summary>
        private static int interrupts;

        private static void Run9014(short slot)
        {
            ushort gain = 0;
            short offset = 0, hex = 0, count = 0;
            float value = 0, rate = 0;
            // Shared by ReadFIFO, the block-mode loop and the interrupt handler, each asked for at
            // most 16 samples to match its length; the array starts zeroed, so slots never filled
            // print as 0.
            short[] data = new short[16];
            Console.WriteLine("library version 0x{0:X4}, date {1}", pac9014.LibVersion(), pac9014.LibDate().TrimEnd('\0'));
            // Casting the short status to ErrorCode prints the enum name when one is defined and
            // the bare number otherwise.
            Console.WriteLine("Init({0}) = {1}", slot, (ErrorCode)pac9014.Init(slot));
            Console.WriteLine("firmware L1 0x{0:X4}, L2 0x{1:X4}, single-end jumper {2}", pac9014.FirmwareVer_L1(slot), pac9014.FirmwareVer_L2(slot), pac9014.SingleEndJumper(slot));
            // The statuses of the gain/offset reads and of the calibration calls below are
            // ignored; only the values they fill are printed.
            pac9014.ReadGainOffset(slot, 2, ref gain, ref offset);
            Console.WriteLine("gain/offset of range 2: 0x{0:X4} {1}", gain, offset);
            pac9014.Read_mA_GainOffset(slot, 2, ref gain, ref offset);
            Console.WriteLine("gain/offset of mA ch 2: 0x{0:X4} {1}", gain, offset);
            Console.WriteLine("ch 1, range 2: ReadAI {0}, {1} ; ReadAIHex {2}, 0x{3:X4}", (ErrorCode)pac9014.ReadAI(slot, 1, 2, ref value), value, (ErrorCode)pac9014.ReadAIHex(slot, 1, 2, ref hex), hex);
            // The two arrays pair by index: channel 1 with range code 2 and channel 2 with range
            // code 4, which is later calibrated as milliamps. The 2 is the number of pairs and
            // 3000 the requested rate in Hz, while rate receives the rate actually used.
            pac9014.ConfigMagicScan(slot, new short[] { 1, 2 }, new short[] { 2, 4 }, 2, 3000, 0, 0, 0, ref rate);
            Console.WriteLine("magic scan of ch 1 (range 2) and ch 2 (mA) at 3000 Hz: real rate {0} Hz, start {1}", rate, (ErrorCode)pac9014.StartMagicScan(slot));
            // The code takes data[0] as the channel-1 sample and data[1] as the channel-2 sample,
            // following the scan order set above.
            Console.WriteLine("ReadFIFO: {0}, {1} samples, first two 0x{2:X4} 0x{3:X4}", (ErrorCode)pac9014.ReadFIFO(slot, data, 16, ref count), count, data[0], data[1]);
            // Range code 2 matches channel 1's entry in the scan list; channel 2's sample goes
            // instead through the mA calibration calls with channel number 2.
            pac9014.CalibrateData(slot, 2, data[0], ref value);
            pac9014.CalibrateDataHex(slot, 2, data[0], ref hex);
            Console.WriteLine("ch 1 sample calibrated: {0} (0x{1:X4})", value, hex);
            pac9014.Calibrate_CH_mA(slot, 2, data[1], ref value);
            pac9014.Calibrate_CH_mA_Hex(slot, 2, data[1], ref hex);
            Console.WriteLine("ch 2 sample calibrated: {0} mA (0x{1:X4})", value, hex);
            // total starts from the samples of the first ReadFIFO and grows with each block read;
            // data is overwritten on every pass, so only the counts survive.
            int total = count, got = 0;
            short status;
            // Keeps reading while the call returns 0; the first non-zero status ends the loop and
            // is printed as the reason.
            while ((status = pac9014.ReadFIFO_BlockMode(slot, data, 16, ref got)) == 0)
            {
                total += got;
            }
            Console.WriteLine("ReadFIFO_BlockMode until {0}: {1} samples in all", (ErrorCode)status, total);
            Console.WriteLine("StopMagicScan: {0}", (ErrorCode)pac9014.StopMagicScan(slot));
            // Runs once per interrupt with the slot as its argument: it drains up to 16 samples
            // into the shared data array, counts the call, then clears the interrupt, reading
            // before clearing.
            pac9014.IsrFunction isr = s =>
            {
                short n = 0;
                pac9014.ReadFIFOInISR((short)s, data, 16, ref n);
                Interlocked.Increment(ref interrupts);
                pac9014.ClearInt((short)s);
            };
            // Left-to-right evaluation installs the handler with level 16 before StartMagicScan
            // starts the scan, so the handler is already in place for the first interrupts.
            Console.WriteLine("InstallMagicScanISR(level 16): {0}, start {1}", (ErrorCode)pac9014.InstallMagicScanISR(slot, isr, 16), (ErrorCode)pac9014.StartMagicScan(slot));
            Thread.Sleep(200);
            // interrupts is read before UnInstallMagicScanISR runs, so an interrupt arriving
            // between the two is not in the printed count.
            Console.WriteLine("interrupts: {0}, uninstall {1}", interrupts, (ErrorCode)pac9014.UnInstallMagicScanISR(slot));
            // After the handler is removed, the scan is stopped and the FIFO cleared and unlocked;
            // the ReadFIFO below then shows what a read reports on the cleared FIFO.
            pac9014.StopMagicScan(slot);
            pac9014.ClearFIFO(slot);
            pac9014.UnLockFIFO(slot);
            Console.WriteLine("after ClearFIFO: ReadFIFO {0}", (ErrorCode)pac9014.ReadFIFO(slot, data, 16, ref count));
            // Keeps the delegate reachable up to here, so the garbage collector cannot reclaim it
            // while the library may still hold it as the installed handler.
            GC.KeepAlive(isr);
        }

        /// <summary>
        /// Writes analog output channel 0 with range code 2 and reads it back, then does the same
        /// for the power-on and safe values. It then enables the power-on value, arms the module
        /// watchdog, lets it lapse, resets it and disables it again. It ends with a gain/offset
        /// read and an FRAM byte round trip.
        /// </summary>
        private static void Run9028(int slot)
        {
            // gain and hex are reused as out values by every read below, and enable holds both the
            // power-on status and the watchdog enable flag, so each print shows only the latest
            // call's result.
            short gain = 0, hex = 0, enable = 0;
            float value = 0;
            uint timeout = 0;
            int overwrite = 0;
            byte data = 0;
            ushort gainValue = 0;
            Console.WriteLine("library version 0x{0:X4}, date {1}", AnalogOutputModule.LibVersion(), AnalogOutputModule.LibDate().TrimEnd('\0'));
            Console.WriteLine("Init({0}) = {1}", slot, AnalogOutputModule.Init(slot));
            AnalogOutputModule.WriteAO(slot, 0, 2, 7.5f);
            AnalogOutputModule.ReadAO(slot, 0, ref gain, ref value);
            AnalogOutputModule.ReadAOHex(slot, 0, ref gain, ref hex);
            Console.WriteLine("WriteAO ch 0, range 2, 7.5: ReadAO {0} (range {1}), ReadAOHex 0x{2:X4}", value, gain, hex);
            AnalogOutputModule.WritePowerOn_AO(slot, 0, 2, 1.25f);
            AnalogOutputModule.ReadPowerOn_AO(slot, 0, ref gain, ref value);
            AnalogOutputModule.ReadPowerOnHex_AO(slot, 0, ref gain, ref hex);
            Console.WriteLine("WritePowerOn_AO 1.25: ReadPowerOn_AO {0}, hex 0x{1:X4}", value, hex);
            // The safe value is written in hex form and read back both as a float and as hex, the
            // reverse of the float writes above.
            AnalogOutputModule.WriteSafeHex_AO(slot, 0, 2, 0x0CCC);
            AnalogOutputModule.ReadSafe_AO(slot, 0, ref gain, ref value);
            AnalogOutputModule.ReadSafeHex_AO(slot, 0, ref gain, ref hex);
            Console.WriteLine("WriteSafeHex_AO 0x0CCC: ReadSafe_AO {0}, hex 0x{1:X4}", value, hex);
            AnalogOutputModule.SetPowerOnEnableStatus(slot, 1);
            AnalogOutputModule.GetPowerOnEnableStatus(slot, ref enable);
            Console.WriteLine("power-on enable status {0}", enable);
            // The print below reads these three settings back as enable, timeout in milliseconds
            // and overwrite, so this requests an enabled watchdog of 100 with overwrite 0.
            AnalogOutputModule.SetModuleWDTConfig(slot, 1, 100, 0);
            AnalogOutputModule.GetModuleWDTConfig(slot, ref enable, ref timeout, ref overwrite);
            Console.WriteLine("WDT config: enable {0}, {1} ms, overwrite {2}; timed out {3}", enable, timeout, overwrite, AnalogOutputModule.IsWDTTimeout(slot));
            // Waits twice the configured 100 with no refresh, so the next read shows the module
            // after the watchdog has had time to expire.
            Thread.Sleep(200);
            AnalogOutputModule.ReadAO(slot, 0, ref gain, ref value);
            Console.WriteLine("200 ms later: timed out {0}, last output status {1}, ReadAO {2}", AnalogOutputModule.IsWDTTimeout(slot), AnalogOutputModule.LastOutputStatus(slot), value);
            // ResetWDT is followed by RefreshWDT before the readback, so the printed flag and
            // output reflect the module after both calls.
            AnalogOutputModule.ResetWDT(slot);
            AnalogOutputModule.RefreshWDT(slot);
            AnalogOutputModule.ReadAO(slot, 0, ref gain, ref value);
            Console.WriteLine("after ResetWDT: timed out {0}, ReadAO {1}", AnalogOutputModule.IsWDTTimeout(slot), value);
            // Enable 0 turns the watchdog back off before the remaining calls.
            AnalogOutputModule.SetModuleWDTConfig(slot, 0, 100, 0);
            // Unlike the other reads, the gain comes back in the ushort gainValue, while the
            // offset goes into hex.
            AnalogOutputModule.ReadGainOffset(slot, 0, 2, ref gainValue, ref hex);
            Console.WriteLine("gain/offset ch 0, range 2: 0x{0:X4} {1}", gainValue, hex);
            // Writes 0x5A to block 1, address 16; the read on the next line runs before data is
            // boxed, so it prints the byte read back.
            AnalogOutputModule.FRAM_WriteByte(slot, 1, 16, 0x5A);
            Console.WriteLine("FRAM block 1, address 16: read status {0}, 0x{1:X2}", AnalogOutputModule.FRAM_ReadByte(slot, 1, 16, ref data), data);
        }

        /// <summary>
        /// Writes digital outputs by group and by bit through both the plain and the DIO_ calls and
        /// reads the inputs back. It then samples analog inputs in hex and float form and writes
        /// two analog outputs.
        /// </summary>
        private static void Run9172(int slot)
        {
            short ch = 0, hex = 0;
            float value = 0;
            float[] values = new float[8];
            Console.WriteLine("library version 0x{0:X4}, date {1}", Pac9172Io.LibVersion(), Pac9172Io.LibDate().TrimEnd('\0'));
            Console.WriteLine("Init({0}) = {1}", slot, Pac9172Io.Init(slot));
            // Writing 0x00A5 and then setting bit 1 of the same group gives 0x00A7 (0xA5 is 1010
            // 0101, and bit 1 adds 0x02); the DI read that follows shows the inputs, which need
            // not match.
            Pac9172Io.WriteDOGroup(slot, 0, 0, 0x00A5);
            Pac9172Io.WriteDOBit(slot, 0, 0, 1, 1);
            Console.WriteLine("DO 0x00A5, bit 1 on: DI group 0x{0:X4}, bit 1 = {1}, group status 0x{2:X4}", Pac9172Io.ReadDIGroup(slot, 0, 0), Pac9172Io.ReadDIBit(slot, 0, 0, 1), Pac9172Io.ReadInputGroupStatus(slot, 0, 0));
            // This targets group 1: 0x000F with bit 0 cleared leaves 0x000E.
            Pac9172Io.DIO_WriteDOGroup(slot, 0, 1, 0x000F);
            Pac9172Io.DIO_WriteDOBit(slot, 0, 1, 0, 0);
            Console.WriteLine("DIO_ DO 0x000F, bit 0 off: DI group 0x{0:X4}, bit 0 = {1}", Pac9172Io.DIO_ReadDIGroup(slot, 0, 1), Pac9172Io.DIO_ReadDIBit(slot, 0, 1, 0));
            // Two reads in a row; each returns in ch the channel the hex sample came from, and
            // AIHexToFloat converts that sample using range code 2.
            for (int i = 0; i < 2; i++)
            {
                Pac9172Io.ReadAIHex(slot, 0, 0, 1, ref ch, ref hex);
                Pac9172Io.AIHexToFloat(hex, 2, 1, ref value);
                Console.WriteLine("ReadAIHex: ch {0}, 0x{1:X4} = {2} in range 2", ch, hex, value);
            }
            Console.WriteLine("ReadAI_Ch ch 1, range 2: status {0}, {1}", Pac9172Io.ReadAI_Ch(slot, 0, 0, 1, 2, 1, ref value), value);
            Console.WriteLine("WriteAOFloat ch 3, range 2, 2.5: status {0}", Pac9172Io.WriteAOFloat(slot, 0, 0, 1, 3, 2, 2.5f, 0));
            Console.WriteLine("WriteAOHex ch 4, 0x4000: status {0}", Pac9172Io.WriteAOHex(slot, 0, 0, 1, 4, 0x4000, 0));
            // One range code per channel, all 2; string.Join prints all eight entries of values,
            // so channels the call did not fill show 0.
            Console.WriteLine("ReadAI_All (range 2): status {0}, {1}", Pac9172Io.ReadAI_All(slot, 0, 0, 1, 1, new short[] { 2, 2, 2, 2, 2, 2, 2, 2 }, values), string.Join(" ", values));
        }
    }
}
