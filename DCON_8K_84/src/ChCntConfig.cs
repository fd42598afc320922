/*
 * Holds one format byte plus an eight-byte array, allocated per instance.
 */
namespace LANNOTRA
{
    public class ChCntConfig
    {
        public byte formatBit;
        public byte[] configBit = new byte[8];
        public ChCntConfig()
        {
        }
    }
}
