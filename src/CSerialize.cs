/// <summary>
/// Converts between byte arrays and 32-bit words in little-endian order, where the first of each
/// four bytes is the lowest, and reverses byte order within words. The two serialize overloads undo
/// each other for whole words.
/// </summary>
public class CSerialize
{
    public static int[] serialize(byte[] @in)
    {
        int i = 0;
        int[] @out = null;

        // Bytes beyond the last multiple of four are dropped, so 7 bytes give one word.
        @out = new int[@in.Length / 4];

        for (i = 0; i < @out.Length; ++i)
        {
            // Example: bytes 04 03 02 01 give 0x01020304.
            @out[i] = (int)(((int)@in[(i * 4) + 0]) | (((int)@in[(i * 4) + 1]) << 8) | (((int)@in[(i * 4) + 2]) << 16) | (((int)@in[(i * 4) + 3]) << 24));
        }

        return @out;
    }

    public static byte[] serialize(int[] @in)
    {
        int i = 0;
        byte[] @out = null;

        @out = new byte[@in.Length * 4];

        for (i = 0; i < @in.Length; ++i)
        {
            @out[(i * 4) + 0] = (byte)@in[i];
            @out[(i * 4) + 1] = (byte)(@in[i] >> 8);
            @out[(i * 4) + 2] = (byte)(@in[i] >> 16);
            @out[(i * 4) + 3] = (byte)(@in[i] >> 24);
        }

        return @out;
    }

    /// <summary>
    /// Returns a new array with the byte order of each word reversed; 0x01020304 gives 0x04030201.
    /// </summary>
    public static int[] swap(int[] @in)
    {
        int[] @out = new int[@in.Length];

        for (int i = 0; i < @in.Length; ++i)
        {
            // Working on uint makes >> a logical shift, so a set top bit does not spread into the
            // result.
            uint v = (uint)@in[i];
            @out[i] = (int)((v >> 24) | ((v >> 8) & 0xFF00) | ((v << 8) & 0xFF0000) | (v << 24));
        }

        return @out;
    }
}
