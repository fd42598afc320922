/*
 * Turns module operations into DCON command strings and parses the replies. Each public method
 * builds a command from a lead character, the module address from the CIO (via AA) and a key with
 * its arguments. It sends the command through Protocol.Query and reads fields out of the returned
 * data text. Set is the shared path for commands whose reply carries nothing to read. Hex, Number,
 * Value and Offset do the text conversions, and the CIO's useProtocol picks the limit format. The
 * class keeps no state between calls.
 */
using System;
using System.Globalization;

namespace LANNOTRA
{
    /// <summary>
    /// The DCON commands of the DL/CL/iSN modules: readings, offsets, alarms, DO and buzzer.
    /// Each call returns the status of Protocol.Query; the values it reads change only on 0.
    /// </summary>
    public static class AIProtocol
    {
        private static string AA(CIO io)
        {
            // Two uppercase hex digits, e.g. address 5 gives "05" and 31 gives "1F"; every command
            // embeds this right after its lead character.
            return io.address.ToString("X2");
        }

        private static int Hex(string text)
        {
            // Hex digits only, with no "0x" prefix. Empty or non-hex text throws FormatException,
            // and no method here catches it.
            return int.Parse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        }

        private static float Number(string text)
        {
            // Invariant culture keeps the dot as the decimal separator whatever the PC's locale;
            // NumberStyles.Float accepts the leading sign, e.g. "+023.45" gives 23.45.
            return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A signed value: hundredths as an integer with useProtocol > 0 (+02345), else +023.45.
        /// </summary>
        private static string Value(CIO io, double value)
        {
            string sign = value < 0 ? "-" : "+";
            value = Math.Abs(value);
            // Math.Round rounds halves to even, and the patterns set minimum widths only. Example:
            // 2345 gives "+02345", while with useProtocol 0 a value of -23.45 gives "-023.45".
            if (io.useProtocol > 0) return sign + Math.Round(value).ToString("00000", CultureInfo.InvariantCulture);
            return sign + value.ToString("000.00", CultureInfo.InvariantCulture);
        }

        private static string Offset(double value)
        {
            // Two integer and two decimal digits after the sign, e.g. -1.5 gives "-01.50".
            return (value < 0 ? "-" : "+") + Math.Abs(value).ToString("00.00", CultureInfo.InvariantCulture);
        }

        private static short Set(CIO io, ref CmdDebug cmd, string command)
        {
            string data = string.Empty;
            // The reply text is dropped, so only the status tells the caller whether the module
            // accepted the command.
            return Protocol.Query(io, ref cmd, command, ref data);
        }

        /// <summary>
        /// Reads channel ch (#AAN) in engineering units; with useProtocol > 0 in hundredths.
        /// </summary>
        public static short ReadAI(CIO io, ref CmdDebug cmd, short ch, short dataFormat, short typeCode, ref float value, ref short status)
        {
            string data = string.Empty;
            // The channel is one hex digit for 0 to 15, e.g. address 1, channel 10 sends "#01A".
            status = Protocol.Query(io, ref cmd, "#" + AA(io) + ch.ToString("X1"), ref data);
            if (status == 0) value = Number(data);
            return status;
        }

        public static short ReadAmbientLight(CIO io, ref CmdDebug cmd, short ch, ref int value)
        {
            string data = string.Empty;
            short status = Protocol.Query(io, ref cmd, "#" + AA(io) + ch.ToString("X1"), ref data);
            // The cast truncates toward zero, e.g. "+123.70" gives 123.
            if (status == 0) value = (int)Number(data);
            return status;
        }

        private static short GetOffset(CIO io, ref CmdDebug cmd, string key, ref double value)
        {
            string data = string.Empty;
            // Key is a two-letter register name, e.g. "OH" at address 1 sends "~01OH".
            short status = Protocol.Query(io, ref cmd, "~" + AA(io) + key, ref data);
            if (status == 0) value = Number(data);
            return status;
        }

        public static short GetDL30xHumidityOffset(CIO io, ref CmdDebug cmd, ref double value)
        {
            return GetOffset(io, ref cmd, "OH", ref value);
        }

        public static short SetDL30xHumidityOffset(CIO io, ref CmdDebug cmd, double value)
        {
            // Example: address 1, value 2.5 sends "~01OH+02.50".
            return Set(io, ref cmd, "~" + AA(io) + "OH" + Offset(value));
        }

        public static short GetDL30xTemperatureOffset(CIO io, ref CmdDebug cmd, ref double value)
        {
            return GetOffset(io, ref cmd, "OT", ref value);
        }

        public static short SetDL30xTemperatureOffset(CIO io, ref CmdDebug cmd, double value)
        {
            return Set(io, ref cmd, "~" + AA(io) + "OT" + Offset(value));
        }

        public static short GetDL_LuxOffset(CIO io, ref CmdDebug cmd, ref double value)
        {
            return GetOffset(io, ref cmd, "OL", ref value);
        }

        public static short SetDL_LuxOffset(CIO io, ref CmdDebug cmd, double value)
        {
            return Set(io, ref cmd, "~" + AA(io) + "OL" + Offset(value));
        }

        /// <summary>
        /// mode "M" momentary or "L" latched.
        /// </summary>
        public static short EnableAI_ChAlarmMode(CIO io, ref CmdDebug cmd, short ch, string mode)
        {
            // Example: mode "L", channel 3 at address 1 sends "@01EALC3".
            return Set(io, ref cmd, "@" + AA(io) + "EA" + mode + "C" + ch.ToString("X1"));
        }

        public static short DisableAI_ChAlarm(CIO io, ref CmdDebug cmd, short ch)
        {
            return Set(io, ref cmd, "@" + AA(io) + "DAC" + ch.ToString("X1"));
        }

        /// <summary>
        /// mode 0 disabled, 1 momentary, 2 latched.
        /// </summary>
        public static short GetAI_ChAlarmMode(CIO io, ref CmdDebug cmd, short ch, ref short mode)
        {
            string data = string.Empty;
            short status = Protocol.Query(io, ref cmd, "@" + AA(io) + "RAC" + ch.ToString("X1"), ref data);
            // The reply is read as a decimal number; non-numeric text throws FormatException.
            if (status == 0) mode = short.Parse(data, CultureInfo.InvariantCulture);
            return status;
        }

        /// <summary>
        /// hiLo 1 the high limit, 0 the low one; value in hundredths with useProtocol > 0.
        /// </summary>
        public static short SetSimpleAI_AlarmLimit(CIO io, ref CmdDebug cmd, short ch, short dataFormat, short hiLo, float value)
        {
            // Any hiLo other than 1 picks the low limit. Example with useProtocol 0: channel 0,
            // high, 30 sends "@01HI0+030.00".
            return Set(io, ref cmd, "@" + AA(io) + (hiLo == 1 ? "HI" : "LO") + ch.ToString("X1") + Value(io, value));
        }

        public static short GetSimpleAI_AlarmLimit(CIO io, ref CmdDebug cmd, short ch, short hiLo, ref float value)
        {
            string data = string.Empty;
            // Same selection as the setter: 1 reads "RH", any other value "RL".
            short status = Protocol.Query(io, ref cmd, "@" + AA(io) + (hiLo == 1 ? "RH" : "RL") + ch.ToString("X1"), ref data);
            if (status == 0) value = Number(data);
            return status;
        }

        /// <summary>
        /// Clears the latched alarm of ch: hiLo 1 high, 0 low.
        /// </summary>
        public static short ClearAI_AlarmLatch(CIO io, ref CmdDebug cmd, short hiLo, short ch)
        {
            // hiLo goes out in decimal, e.g. "@01CA10" clears the high latch of channel 0.
            return Set(io, ref cmd, "@" + AA(io) + "CA" + hiLo.ToString() + ch.ToString("X1"));
        }

        /// <summary>
        /// The high and low alarm counts of the channels in enMask (bit i channel i), in channel
        /// order into hCount[i] and lCount[i].
        /// </summary>
        public static short GetAIAlarmON_HiLo(CIO io, ref CmdDebug cmd, short enMask, ref short useFormat, ref short logicType, byte[] hCount, byte[] lCount)
        {
            string data = string.Empty;
            ushort mask = (ushort)enMask;
            // The ushort cast lets a negative enMask stand for bit 15 and keeps X4 at four digits,
            // e.g. enMask 5 sends "@01AC0005".
            short status = Protocol.Query(io, ref cmd, "@" + AA(io) + "AC" + mask.ToString("X4"), ref data);
            if (status != 0) return status;
            // The reply starts with one hex digit for the format, then one for the logic type.
            useFormat = (short)Hex(data.Substring(0, 1));
            logicType = (short)Hex(data.Substring(1, 1));
            // After those two digits, each enabled channel takes four characters in ascending
            // channel order: two hex digits for the high count, then two for the low. Example:
            // mask 0x0005 and data "010A030200" give channel 0 high 10 and low 3, and channel 2
            // high 2 and low 0. Channel 1 takes no characters.
            int pos = 2;
            // The loop stops once fewer than four characters remain, so a short reply leaves later
            // entries unchanged.
            for (int ch = 0; ch < 16 && pos + 4 <= data.Length; ch++)
            {
                if ((mask & (1 << ch)) == 0) continue;
                // pos advances even when the arrays are too short for ch, so later channels still
                // read their own four characters.
                if (ch < hCount.Length) hCount[ch] = (byte)Hex(data.Substring(pos, 2));
                if (ch < lCount.Length) lCount[ch] = (byte)Hex(data.Substring(pos + 2, 2));
                pos += 4;
            }
            return status;
        }

        /// <summary>
        /// @AADI: alarmP the alarm state, alarmN the DO states, alarmOut the DI states.
        /// </summary>
        public static short GetSimpleAI_AlarmStatus_DIO(CIO io, ref CmdDebug cmd, ref short alarmP, ref short alarmN, ref short alarmOut)
        {
            string data = string.Empty;
            short status = Protocol.Query(io, ref cmd, "@" + AA(io) + "DI", ref data);
            if (status != 0) return status;
            // The reply is one hex digit followed by two two-digit fields, e.g. "1030C" gives 1, 3
            // and 12. A reply under five characters throws ArgumentOutOfRangeException.
            alarmP = (short)Hex(data.Substring(0, 1));
            alarmN = (short)Hex(data.Substring(1, 2));
            alarmOut = (short)Hex(data.Substring(3, 2));
            return status;
        }

        /// <summary>
        /// ch -1 writes value as the mask of all DO; otherwise DO ch is set to value (0 or 1).
        /// </summary>
        public static short SetAI_DOOutput(CIO io, ref CmdDebug cmd, short ch, short value)
        {
            // Example: ch -1 and value 5 send "@01DO05".
            if (ch < 0) return Set(io, ref cmd, "@" + AA(io) + "DO" + value.ToString("X2"));
            // value goes out in decimal, e.g. channel 2 on sends "@01DC21".
            return Set(io, ref cmd, "@" + AA(io) + "DC" + ch.ToString("X1") + value.ToString());
        }

        public static short GetPower_Safe_AI(CIO io, ref CmdDebug cmd, ref UInt16 powerOn, ref UInt16 safe)
        {
            string data = string.Empty;
            short status = Protocol.Query(io, ref cmd, "~" + AA(io) + "PS", ref data);
            if (status != 0) return status;
            // The reply is eight hex digits: four for the power-on value, then four for the safe
            // value, e.g. "00030001" gives 3 and 1. The setter sends the same layout.
            powerOn = (UInt16)Hex(data.Substring(0, 4));
            safe = (UInt16)Hex(data.Substring(4, 4));
            return status;
        }

        public static short SetPower_Safe_AI(CIO io, ref CmdDebug cmd, UInt16 powerOn, UInt16 safe)
        {
            return Set(io, ref cmd, "~" + AA(io) + "PS" + powerOn.ToString("X4") + safe.ToString("X4"));
        }

        /// <summary>
        /// The buzzer's time on alarm in seconds; 251 sounds it continuously.
        /// </summary>
        public static short GetDL30xBuzzer(CIO io, ref CmdDebug cmd, ref short seconds)
        {
            string data = string.Empty;
            short status = Protocol.Query(io, ref cmd, "~" + AA(io) + "BZ", ref data);
            // The reply is decimal, not hex.
            if (status == 0) seconds = short.Parse(data, CultureInfo.InvariantCulture);
            return status;
        }

        public static short SetDL30xBuzzer(CIO io, ref CmdDebug cmd, short seconds)
        {
            // Zero-padded to three digits, e.g. 30 sends "~01BZ030".
            return Set(io, ref cmd, "~" + AA(io) + "BZ" + seconds.ToString("000"));
        }

        /// <summary>
        /// The channels whose alarm sounds the buzzer: bit i channel i, spread into bits.
        /// </summary>
        public static short GetDLBuzzerEnStatus(CIO io, ref CmdDebug cmd, ref short mask, byte[] bits)
        {
            string data = string.Empty;
            short status = Protocol.Query(io, ref cmd, "~" + AA(io) + "BE", ref data);
            if (status != 0) return status;
            // The whole reply is read as one hex number.
            mask = (short)Hex(data);
            // bits.Length is passed as the count of bits to fill.
            Protocol.toBinary((ushort)mask, (short)bits.Length, bits);
            return status;
        }

        public static short SetDLBuzzerEnStatus(CIO io, ref CmdDebug cmd, short mask)
        {
            // X2 gives two digits for masks up to 0xFF, e.g. 0x0B sends "~01BE0B".
            return Set(io, ref cmd, "~" + AA(io) + "BE" + mask.ToString("X2"));
        }
    }
}
