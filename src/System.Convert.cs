namespace ID3TagEditLite
{
    public class SynchsafeInt
    {
        static public int parse(byte[] data)
        {
            int size = 0;
            for (int i = 0; i < data.Length; i++)
            {
                // Plain big-endian accumulation of 8 bits per byte. For example, {0x01, 0x02}
                // gives 0x0102 = 258.
                size += data[i] << (8 * (data.Length - 1 - i));
            }
            return size;
        }

        /// <summary>
        /// Writes the low sz bytes of value, most significant first; higher bytes are dropped.
        /// make(258, 2) gives {0x01, 0x02}.
        /// </summary>
        static public byte[] make(int value, int sz)
        {
            byte[] bin = new byte[sz];
            for (int i = 0; i < sz; i++)
            {
                bin[i] = (byte)((value >> (8 * (sz - 1 - i))) & 0xff);
            }
            return bin;
        }

    }

}
