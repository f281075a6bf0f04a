/*
 * Reads a text file line by line and turns each line of two-digit hex tokens into bytes. The base
 * class opens the file and the constructor wraps the stream in a StreamReader. readLine takes the
 * next line, and CStringConverter.split drops everything from the first ';' and splits the rest on
 * spaces and tabs. parse then converts each token to one byte, or returns null for the whole line.
 */
using System.IO;

public class CDiseqcFile : CLocalFile
{
    private StreamReader m_sr;
    
    public CDiseqcFile(string fileName) : base(fileName)
    {
        bool indicator = false;
        
        m_sr = null;

        try
        {
            if (m_fs == null)
            {
                indicator = true;
            }
            else
            {
                m_sr = new StreamReader(m_fs);

                indicator = true;
            }
        }
        finally
        {
            if (indicator == false)
            {
                base.Dispose(true);
            }
        }
    }

    public static byte[] parse(string[] split, int offset)
    {
        char c;
        byte item;
        int i, j;
        byte[] ret;
        byte[] data = null;
        bool valid = true;

        // An offset equal to the token count passes and yields an empty array, not null.
        if (split == null || offset > split.Length)
        {
            ret = null;
        }
        else
        {
            data = new byte[split.Length - offset];
            
            for (i = offset; valid && i < split.Length; ++i)
            {
                // Each token must be exactly two characters; "A" or "0A1" makes the whole line
                // invalid.
                if (split[i].Length != 2)
                {
                    valid = false;
                }
                else
                {
                    item = 0x00;
                    
                    for (j = 0; valid && j < 2; ++j)
                    {
                        c = split[i][j];

                        // Shifts in one nibble per character, upper nibble first: "3f" gives 0x03
                        // and then 0x3F.
                        if (c >= '0' && c <= '9')
                        {
                            item = (byte)((item << 4) | (byte)(c - '0'));
                        }
                        else if (c >= 'A' && c <= 'F')
                        {
                            item = (byte)((item << 4) | (byte)(c - 'A' + 10));
                        }
                        else if (c >= 'a' && c <= 'f')
                        {
                            item = (byte)((item << 4) | (byte)(c - 'a' + 10));
                        }
                        else
                        {
                            valid = false;
                        }
                    }

                    // A partly parsed byte may be stored here, but the whole array is discarded
                    // when valid ends up false.
                    data[i - offset] = item;
                }
            }

            if (valid)
            {
                ret = data;
            }
            else
            {
                ret = null;
            }
        }

        return ret;
    }

    public override byte[] readLine()
    {
        byte[] ret;

        if (m_sr == null)
        {
            ret = null;
        }
        else
        {
            // At end of file ReadLine gives null, split passes it through and parse returns null,
            // so null marks both end of input and a bad line.
            ret = parse(CStringConverter.split(m_sr.ReadLine()), 0);
        }

        return ret;
    }
}
