namespace ID3TagEditLite
{
    public class SynchsafeInt
    {
        static public int parse(byte[] data, int bits = 8)
        {
            int size = 0;
            for (int i = 0; i < data.Length; i++)
            {
                // Big-endian accumulation of bits per byte: 8 for plain sizes, 7 for synchsafe
                // ones. For example, {0x01, 0x02} gives 0x0102 = 258, or (1 << 7) + 2 = 130.
                size += data[i] << (bits * (data.Length - 1 - i));
            }
            return size;
        }

        /// <summary>
        /// Writes the low sz bytes of value, most significant first, bits per byte; higher bytes
        /// are dropped. make(258, 2) gives {0x01, 0x02}, and make(130, 2, 7) gives {0x01, 0x02}.
        /// </summary>
        static public byte[] make(int value, int sz, int bits = 8)
        {
            byte[] bin = new byte[sz];
            for (int i = 0; i < sz; i++)
            {
                bin[i] = (byte)((value >> (bits * (sz - 1 - i))) & ((1 << bits) - 1));
            }
            return bin;
        }

    }

}
