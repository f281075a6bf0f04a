/*
 * Formatting and parsing helpers. They build dotted version strings from integers or byte arrays
 * and ASCII strings from raw sbyte pointers. They also produce space-separated hex, decimal and
 * real dumps of arrays, and split a line into tokens. The firmware overloads break a number into
 * bytes, most significant first, and share one formatter. The dump pairs take an optional size
 * that is clamped to the array length, and split is what CDiseqcFile uses before hex parsing.
 */
using System;
using System.Text;

public class CStringConverter
{
    public static string firmware(uint version)
    {
        byte[] data = null;
        string text = null;

        data = new byte[4];
        data[0] = (byte)((version >> 24) & 0xff);
        data[1] = (byte)((version >> 16) & 0xff);
        data[2] = (byte)((version >> 8) & 0xff);
        data[3] = (byte)(version & 0xff);
        text = firmware(data);

        return text;
    }

    public static string firmware(ushort version)
    {
        byte[] data = null;
        string text = null;

        data = new byte[2];
        // 0x0102 gives "1.2".
        data[0] = (byte)((version >> 8) & 0xff);
        data[1] = (byte)(version & 0xff);
        text = firmware(data);

        return text;
    }

    public static string firmware(byte[] version)
    {
        string text = null;

        if (version == null)
        {
            text = "";
        }
        else
        {
            // The first byte has no dot; each following byte adds "." and its decimal value.
            text = version[0].ToString();

            for (int i = 1; i < version.Length; i++)
            {
                byte data;

                data = version[i];
                text += "." + data;
            }
        }

        return text;
    }

    unsafe public static string @string(sbyte* @string, int size)
    {
        ASCIIEncoding encoding = null;

        // ASCIIEncoding turns bytes above 0x7F into '?'.
        encoding = new System.Text.ASCIIEncoding();
        string data = new string(@string, 0, size, encoding);

        return data;
    }

    unsafe public static string @string(sbyte* @string)
    {
        ASCIIEncoding encoding = null;

        encoding = new System.Text.ASCIIEncoding();
        // The buffer must end in a zero byte, since strlen scans until it finds one.
        string data = new string(@string, 0, strlen(@string), encoding);

        return data;
    }

    unsafe private static int strlen(sbyte* @string)
    {
        int length = 0;

        while (@string[length] != 0)
        {
            length++;
        }

        return length;
    }

    public static string ToAscii(byte[] data)
    {
        int i;
        char[] text = null;
        string retVal;

        if (data == null)
        {
            retVal = "";
        }
        else
        {
            text = new char[data.Length];

            for (i = 0; i < data.Length; ++i)
            {
                // Each byte becomes the char with the same code, so 0x80 to 0xFF give Latin-1
                // characters, unlike the ASCII decoding in @string.
                text[i] = (char)data[i];
            }

            retVal = new string(text, 0, text.Length);
        }

        return retVal;
    }

    public static string ToHex(byte[] data)
    {
        string retVal;
        if (data == null)
        {
            retVal = "";
        }
        else
        {
            retVal = ToHex(data, data.Length);
        }
        
        return retVal;
    }

    public static string ToHex(byte[] data, int size)
    {
        int i;
        string text = null;
        string retVal;

        if (data == null)
        {
            retVal = "";
        }
        else
        {
            // A size larger than the array is clamped; a size of 0 or less skips the loop and
            // returns null, not "".
            if (data.Length < size)
            {
                size = data.Length;
            }

            text = null;
            for (i = 0; i < size; ++i)
            {
                byte item;

                item = data[i];
                // Two uppercase digits and a space per byte: {0x0A, 0xFF} gives "0A FF " with a
                // trailing space.
                text += item.ToString("X2") + " ";
            }

            retVal = text;
        }

        return retVal;
    }

    public static string ToDec(int[] data)
    {
        string retVal;
        if (data == null)
        {
            retVal = "";
        }
        else
        {
            retVal = ToDec(data, data.Length);
        }
        
        return retVal;
    }

    public static string ToDec(int[] data, int size)
    {
        int i;
        string text = null;
        string retVal;

        if (data == null)
        {
            retVal = "";
        }
        else
        {
            // As in ToHex, size is clamped and a size of 0 or less returns null.
            if (data.Length < size)
            {
                size = data.Length;
            }

            text = null;
            for (i = 0; i < size; ++i)
            {
                int item;

                item = data[i];
                // Same layout as ToHex in decimal: {1, -2} gives "1 -2 ".
                text += item.ToString() + " ";
            }

            retVal = text;
        }

        return retVal;
    }

    public static string ToReal(double[] data)
    {
        string retVal;
        if (data == null)
        {
            retVal = "";
        }
        else
        {
            retVal = ToReal(data, data.Length);
        }
        
        return retVal;
    }

    public static string ToReal(double[] data, int size)
    {
        int i;
        string text = null;
        string retVal;

        if (data == null)
        {
            retVal = "";
        }
        else
        {
            if (data.Length < size)
            {
                size = data.Length;
            }

            text = null;
            for (i = 0; i < size; ++i)
            {
                double item;

                item = data[i];
                // double.ToString uses the current culture, so the decimal separator may be a
                // comma.
                text += item.ToString() + " ";
            }

            retVal = text;
        }

        return retVal;
    }

    public static string[] split(string str)
    {
        char[] delimiter;
        char[] delimiter2 = null;
        string[] ret;

        delimiter = null;

        if (str == null)
        {
            ret = null;
        }
        else
        {
            delimiter2 = new char[1];
            delimiter2[0] = ';';
            // Keeps only the text before the first ';', so anything after it is treated as a
            // comment.
            str = str.Split(delimiter2)[0];

            delimiter = new char[2];
            delimiter[0] = ' ';
            delimiter[1] = '\t';
            // Example: "E0 10\t38 ; reset" gives ["E0", "10", "38"]; a line starting with ';'
            // gives an empty array, not null.
            ret = str.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
        }

        return ret;
    }
}
