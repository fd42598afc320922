/*
 * Calls the PAC wrapper classes directly: each test runs Init on a slot, then reads or writes
 * channels and checks the results against the slot and channel fraction rule. Slot 8 is the slot
 * where Init fails, and every class tested here returns an error there. Analog reads are checked
 * as a float and as hex scaled by the range's full scale over 32767, so both paths must agree. The
 * magic scan, interrupt and watchdog tests rely on timing and on call order: configure, start,
 * read, then stop or reset.
 */
using System.Threading;
using pac_i9014Net;
using pac_i9017_15Net;
using pac_i9017Net;
using pac_i9028Net;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The PAC wrapper libraries 003-007 on the slot-module stand-in (stubs/pac): channel ch of
    /// slot s reads the fraction (s + 1) / 10 + ch / 100 of its range's full scale.
    /// </summary>
    public class PacTests
    {
        [Fact]
        public void Pac9017_15ReadsTheChannelAndGainAsked()
        {
            ushort gain = 0;
            short offset = 0, hex = 0, firmware = 0;
            float value = 0;
            Assert.Equal(0x0105, pac9017_15.LibVersion());
            Assert.Equal("2024-03-18", pac9017_15.LibDate().TrimEnd('\0'));
            Assert.Equal(0, pac9017_15.Init(2));
            Assert.Equal(-1, pac9017_15.Init(8));
            Assert.Equal(0, pac9017_15.FirmwareVersion(2, ref firmware));
            Assert.NotEqual(0, firmware);
            // Single-end mode reads back at once after each change, on and then off.
            pac9017_15.EnableSingleEnd(2, 1);
            Assert.Equal(1, pac9017_15.IsSingleEnd(2));
            pac9017_15.EnableSingleEnd(2, 0);
            Assert.Equal(0, pac9017_15.IsSingleEnd(2));
            Assert.Equal(0, pac9017_15.GainOffset_Info(2, 1, ref gain, ref offset));
            Assert.Equal(0x8000, gain);
            Assert.Equal(2, offset);
            Assert.Equal(0, pac9017_15.ReadAI(2, 4, 1, ref value));
            Assert.Equal(0, pac9017_15.ReadAIHex(2, 4, 1, ref hex));
            // Slot 2, channel 4: 3 / 10 + 4 / 100 = 0.34 of gain 1's full scale of 5, giving 1.7.
            Assert.Equal(1.7, value, 3);
            Assert.Equal(hex * 5f / 32767, value, 5);
            Assert.Equal(0, pac9017_15.SetLED(2, 0x5));
        }

        [Fact]
        public void Pac9017ReadsTheChannelAndGainAsked()
        {
            ushort gain = 0;
            short offset = 0, hex = 0, firmware = 0;
            float value = 0;
            Assert.Equal(0x0105, Pac9017Module.LibVersion());
            Assert.Equal("2024-03-18", Pac9017Module.LibDate().TrimEnd('\0'));
            Assert.Equal(0, Pac9017Module.Init(5));
            Assert.Equal(-1, Pac9017Module.Init(8));
            Assert.Equal(0, Pac9017Module.FirmwareVersion(5, ref firmware));
            Assert.NotEqual(0, firmware);
            Pac9017Module.EnableSingleEnd(5, 1);
            Assert.Equal(1, Pac9017Module.IsSingleEnd(5));
            Assert.Equal(0, Pac9017Module.GainOffset_Info(5, 3, ref gain, ref offset));
            Assert.Equal(0x8000, gain);
            Assert.Equal(4, offset);
            Assert.Equal(0, Pac9017Module.ReadAI(5, 12, 3, ref value));
            Assert.Equal(0, Pac9017Module.ReadAIHex(5, 12, 3, ref hex));
            // Slot 5, channel 12: 0.6 + 0.12 = 0.72 of gain 3's full scale of 2, giving 1.44.
            Assert.Equal(1.44, value, 3);
            Assert.Equal(hex * 2f / 32767, value, 5);
            Assert.Equal(0, Pac9017Module.SetLED(5, 0x1));
        }

        [Fact]
        public void Pac9014InfoGainOffsetAndInstantReads()
        {
            ushort gain = 0;
            short offset = 0, hex = 0;
            float value = 0;
            Assert.Equal(0x0105, pac9014.LibVersion());
            Assert.Equal("2024-03-18", pac9014.LibDate().TrimEnd('\0'));
            Assert.Equal((short)ErrorCode.NoError, pac9014.Init(3));
            Assert.Equal((short)ErrorCode.ID_ERROR, pac9014.Init(8));
            Assert.Equal(0x0101, pac9014.FirmwareVer_L1(3));
            Assert.Equal(0x0102, pac9014.FirmwareVer_L2(3));
            Assert.Equal(0, pac9014.SingleEndJumper(3));
            pac9014.ReadGainOffset(3, 2, ref gain, ref offset);
            Assert.Equal(0x8000, gain);
            Assert.Equal(3, offset);
            pac9014.Read_mA_GainOffset(3, 3, ref gain, ref offset);
            Assert.Equal(8, offset);
            Assert.Equal((short)ErrorCode.NoError, pac9014.ReadAI(3, 1, 2, ref value));
            Assert.Equal((short)ErrorCode.NoError, pac9014.ReadAIHex(3, 1, 2, ref hex));
            // Slot 3, channel 1: 0.4 + 0.01 = 0.41 of gain 2's full scale of 10, giving 4.1.
            Assert.Equal(4.1, value, 3);
            Assert.Equal(hex * 10f / 32767, value, 5);
        }

        [Fact]
        public void Pac9014MagicScanFillsTheFifoThatReadsEmptyAndCalibrationGivesTheInputs()
        {
            short[] data = new short[64];
            short hex = 0, count = 0;
            float value = 0, rate = 0, expected = 0;
            // Two channels, 1 and 3, with gains 2 and 4, so samples alternate in the FIFO: even
            // indexes are channel 1 and odd ones channel 3. The rate given back is 3030.3, not the
            // 3000 asked for.
            pac9014.ConfigMagicScan(3, new short[] { 1, 3 }, new short[] { 2, 4 }, 2, 3000, 0, 0, 0, ref rate);
            Assert.Equal(3030.3, rate, 1);
            Assert.Equal((short)ErrorCode.NoError, pac9014.StartMagicScan(3));
            Assert.Equal((short)ErrorCode.NoError, pac9014.ReadFIFO(3, data, 10, ref count));
            Assert.Equal(10, count);
            // data[0] is a channel 1 sample, so calibrating it with gain 2 must give exactly the
            // value of an instant read of that channel.
            pac9014.CalibrateData(3, 2, data[0], ref value);
            pac9014.ReadAI(3, 1, 2, ref expected);
            Assert.Equal(expected, value);
            pac9014.CalibrateDataHex(3, 2, data[2], ref hex);
            Assert.Equal(expected, hex * 10f / 32767, 5);
            // data[1] is a channel 3 sample at gain 4, whose hex scales by 20 over 32767.
            pac9014.Calibrate_CH_mA(3, 3, data[1], ref value);
            pac9014.ReadAI(3, 3, 4, ref expected);
            Assert.Equal(expected, value);
            pac9014.Calibrate_CH_mA_Hex(3, 3, data[3], ref hex);
            Assert.Equal(expected, hex * 20f / 32767, 5);
            int total = count, got = 0;
            short status;
            // Block reads of up to 20 drain what the first read of 10 left; the loop ends when a
            // read returns FIFO_EMPTY instead of 0, by which point 64 samples have come out.
            while ((status = pac9014.ReadFIFO_BlockMode(3, data, 20, ref got)) == 0)
            {
                total += got;
            }
            Assert.Equal((short)ErrorCode.FIFO_EMPTY, status);
            Assert.Equal(64, total);
            Assert.Equal((short)ErrorCode.NoError, pac9014.StopMagicScan(3));
            // A new scan followed at once by ClearFIFO and UnLockFIFO leaves nothing to read, so
            // ReadFIFO gives FIFO_EMPTY and sets count to 0.
            pac9014.StartMagicScan(3);
            pac9014.ClearFIFO(3);
            pac9014.UnLockFIFO(3);
            Assert.Equal((short)ErrorCode.FIFO_EMPTY, pac9014.ReadFIFO(3, data, 10, ref count));
            Assert.Equal(0, count);
        }

        [Fact]
        public void Pac9014IsrReadsEachTriggerLevelOfTheFifo()
        {
            short[] data = new short[16];
            short count = 0;
            float rate = 0;
            int calls = 0;
            // One channel at 1000 samples per second on slot 4; the handler below is installed
            // with a trigger level of 16.
            pac9014.ConfigMagicScan(4, new short[] { 0 }, new short[] { 1 }, 1, 1000, 0, 0, 0, ref rate);
            // The handler is passed as a lambda that the test keeps no reference to.
            Assert.Equal((short)ErrorCode.NoError, pac9014.InstallMagicScanISR(4, slot =>
            {
                short got = 0;
                // A call counts only when a full 16 samples were read, and ClearInt is called
                // either way.
                if (pac9014.ReadFIFOInISR((short)slot, data, 16, ref got) == 0 && got == 16)
                {
                    // The handler may run off the test thread, so the count is raised with
                    // Interlocked and read with Volatile.Read.
                    Interlocked.Increment(ref calls);
                }
                pac9014.ClearInt((short)slot);
            }, 16));
            // Collecting here, before the scan starts, while only the library refers to the
            // handler, means the four calls below need it to outlive a collection.
            System.GC.Collect();
            pac9014.StartMagicScan(4);
            // Waits at most 100 × 20 ms, 2 s, for four calls.
            for (int i = 0; i < 100 && Volatile.Read(ref calls) < 4; i++)
            {
                Thread.Sleep(20);
            }
            Assert.Equal((short)ErrorCode.NoError, pac9014.UnInstallMagicScanISR(4));
            pac9014.StopMagicScan(4);
            // Four calls of 16 samples take 64, after which the FIFO reads empty.
            Assert.Equal(4, calls);
            Assert.Equal((short)ErrorCode.FIFO_EMPTY, pac9014.ReadFIFO(4, data, 16, ref count));
        }

        [Fact]
        public void Pac9028ReadsBackTheAoValuesFramAndGainOffset()
        {
            short gain = 0, hex = 0, enable = 0;
            ushort gainValue = 0;
            float value = 0;
            byte data = 0;
            Assert.Equal(0x0105, AnalogOutputModule.LibVersion());
            Assert.Equal(0, AnalogOutputModule.Init(1));
            Assert.Equal(-1, AnalogOutputModule.Init(8));
            Assert.Equal(0, AnalogOutputModule.WriteAO(1, 2, 2, 7.5f));
            AnalogOutputModule.ReadAO(1, 2, ref gain, ref value);
            AnalogOutputModule.ReadAOHex(1, 2, ref gain, ref hex);
            Assert.Equal(2, gain);
            Assert.Equal(7.5f, value);
            // 7.5 at gain 2 is 0.75 of a full scale of 10; 0.75 × 32767 = 24575.25, read back as
            // 24575.
            Assert.Equal(24575, hex);
            Assert.Equal(0, AnalogOutputModule.WriteAOHex(1, 3, 1, 0x4000));
            AnalogOutputModule.ReadAOHex(1, 3, ref gain, ref hex);
            Assert.Equal(0x4000, hex);
            // Power-on and safe values are kept apart from the live output, and each reads back in
            // both float and hex form.
            AnalogOutputModule.WritePowerOn_AO(1, 2, 2, 1.25f);
            AnalogOutputModule.ReadPowerOn_AO(1, 2, ref gain, ref value);
            Assert.Equal(1.25f, value);
            AnalogOutputModule.WritePowerOnHex_AO(1, 2, 2, 0x1000);
            AnalogOutputModule.ReadPowerOnHex_AO(1, 2, ref gain, ref hex);
            Assert.Equal(0x1000, hex);
            AnalogOutputModule.WriteSafe_AO(1, 2, 2, 2.5f);
            AnalogOutputModule.ReadSafe_AO(1, 2, ref gain, ref value);
            Assert.Equal(2.5f, value);
            AnalogOutputModule.WriteSafeHex_AO(1, 2, 2, 0x0CCC);
            AnalogOutputModule.ReadSafeHex_AO(1, 2, ref gain, ref hex);
            Assert.Equal(0x0CCC, hex);
            Assert.Equal(0, AnalogOutputModule.SetPowerOnEnableStatus(1, 1));
            Assert.Equal(0, AnalogOutputModule.GetPowerOnEnableStatus(1, ref enable));
            Assert.Equal(1, enable);
            AnalogOutputModule.ReadGainOffset(1, 2, 2, ref gainValue, ref hex);
            Assert.Equal(0x8000, gainValue);
            Assert.Equal(5, hex);
            // A byte written to FRAM reads back unchanged.
            Assert.Equal(0, AnalogOutputModule.FRAM_WriteByte(1, 3, 200, 0x5A));
            Assert.Equal(0, AnalogOutputModule.FRAM_ReadByte(1, 3, 200, ref data));
            Assert.Equal(0x5A, data);
        }

        [Fact]
        public void Pac9028WdtTimesOutToTheSafeValueUntilReset()
        {
            short gain = 0, enable = 0;
            uint timeout = 0;
            int overwrite = 0;
            float value = 0;
            AnalogOutputModule.WriteAO(6, 0, 2, 7.5f);
            AnalogOutputModule.WriteSafe_AO(6, 0, 2, 1f);
            // Watchdog on with a 300 ms timeout; all three settings read back as written.
            Assert.Equal(0, AnalogOutputModule.SetModuleWDTConfig(6, 1, 300, 1));
            Assert.Equal(0, AnalogOutputModule.GetModuleWDTConfig(6, ref enable, ref timeout, ref overwrite));
            Assert.Equal(1, enable);
            Assert.Equal(300u, timeout);
            Assert.Equal(1, overwrite);
            // 200 ms, a refresh, then 200 ms: no gap reaches 300 ms, so no timeout is reported.
            Thread.Sleep(200);
            AnalogOutputModule.RefreshWDT(6);
            Thread.Sleep(200);
            Assert.Equal(0, AnalogOutputModule.IsWDTTimeout(6));
            Assert.Equal(0, AnalogOutputModule.LastOutputStatus(6));
            // 400 ms more with no refresh passes the timeout, and the output moves to the safe
            // value of 1 written above.
            Thread.Sleep(400);
            Assert.Equal(1, AnalogOutputModule.IsWDTTimeout(6));
            Assert.Equal(1, AnalogOutputModule.LastOutputStatus(6));
            AnalogOutputModule.ReadAO(6, 0, ref gain, ref value);
            Assert.Equal(1f, value);
            // After ResetWDT and turning the watchdog off, the output is back at the 7.5 written
            // before the timeout.
            AnalogOutputModule.ResetWDT(6);
            AnalogOutputModule.SetModuleWDTConfig(6, 0, 100, 1);
            Assert.Equal(0, AnalogOutputModule.IsWDTTimeout(6));
            AnalogOutputModule.ReadAO(6, 0, ref gain, ref value);
            Assert.Equal(7.5f, value);
        }

        [Fact]
        public void Pac9172DiReadsWhatDoWrote()
        {
            Assert.Equal(0x0105, Pac9172Io.LibVersion());
            Assert.Equal("2024-03-18", Pac9172Io.LibDate().TrimEnd('\0'));
            Assert.Equal(0, Pac9172Io.Init(0));
            Assert.Equal(-1, Pac9172Io.Init(8));
            // 0xA5 is 1010 0101; setting bit 1 makes 0xA7 and clearing bit 0 makes 0xA6, which
            // every DI read returns, with bit 2 set and bit 3 clear.
            Pac9172Io.WriteDOGroup(0, 1, 2, 0x00A5);
            Pac9172Io.WriteDOBit(0, 1, 2, 1, 1);
            Pac9172Io.WriteDOBit(0, 1, 2, 0, 0);
            Assert.Equal(0x00A6, Pac9172Io.ReadDIGroup(0, 1, 2));
            Assert.Equal(1, Pac9172Io.ReadDIBit(0, 1, 2, 2));
            Assert.Equal(0, Pac9172Io.ReadDIBit(0, 1, 2, 3));
            Assert.Equal(0x00A6, Pac9172Io.ReadDIGroupstatus(0, 1, 2));
            Assert.Equal(0x00A6, Pac9172Io.ReadInputGroupStatus(0, 1, 2));
            // The DIO_ calls on the same slot: 0x0F with bit 4 set gives 0x1F.
            Pac9172Io.DIO_WriteDOGroup(0, 1, 2, 0x000F);
            Pac9172Io.DIO_WriteDOBit(0, 1, 2, 4, 1);
            Assert.Equal(0x001F, Pac9172Io.DIO_ReadDIGroup(0, 1, 2));
            Assert.Equal(1, Pac9172Io.DIO_ReadDIBit(0, 1, 2, 4));
            Assert.Equal(0, Pac9172Io.DIO_ReadDIBit(0, 1, 2, 5));
        }

        [Fact]
        public void Pac9172AiReadsItsInputsAndWhatAoWrote()
        {
            short ch = 0, hex = 0;
            float value = 0, fromHex = 0;
            float[] values = new float[8];
            // Only the second read's channel and hex are checked.
            Assert.Equal(0, Pac9172Io.ReadAIHex(7, 0, 0, 1, ref ch, ref hex));
            Assert.Equal(0, Pac9172Io.ReadAIHex(7, 0, 0, 1, ref ch, ref hex));
            Assert.Equal(1, ch);
            // The hex converted with AIHexToFloat must equal ReadAI_Ch's float exactly; slot 7,
            // channel 1 is 0.81 of 10, giving 8.1.
            Pac9172Io.AIHexToFloat(hex, 2, 1, ref fromHex);
            Assert.Equal(0, Pac9172Io.ReadAI_Ch(7, 0, 0, 1, 2, 1, ref value));
            Assert.Equal(8.1, value, 3);
            Assert.Equal(fromHex, value);
            Assert.Equal(0, Pac9172Io.WriteAOFloat(7, 0, 0, 1, 3, 2, 2.5f, 0));
            Assert.Equal(0, Pac9172Io.WriteAOHex(7, 0, 0, 1, 4, 0x4000, 0));
            // The fifth range entry is 1 and the rest are 2: channel 3 reads the 2.5 written as a
            // float, channel 4 the 0x4000 hex, 16384 × 5 / 32767 ≈ 2.5, and channels 0 and 7 read
            // 0.80 and 0.87 of 10.
            Assert.Equal(0, Pac9172Io.ReadAI_All(7, 0, 0, 1, 1, new short[] { 2, 2, 2, 2, 1, 2, 2, 2 }, values));
            Assert.Equal(8.0, values[0], 3);
            Assert.Equal(2.5, values[3], 3);
            Assert.Equal(2.5, values[4], 3);
            Assert.Equal(8.7, values[7], 3);
        }
    }
}
