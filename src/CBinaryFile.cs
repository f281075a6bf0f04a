/*
 * Reads a whole file as raw bytes. The base class opens the stream, the constructor wraps it in a
 * BinaryReader, and read returns every byte in one call.
 */
using System.IO;

public class CBinaryFile : CLocalFile
{
    private BinaryReader m_br;
    
    public CBinaryFile(string fileName) : base(fileName)
    {
        bool indicator = false;
        
        m_br = null;

        try
        {
            if (m_fs == null)
            {
                indicator = true;
            }
            else
            {
                m_br = new BinaryReader(m_fs);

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

    public override byte[] read()
    {
        byte[] ret;
        // Length is 0 when the base could not open the file, so m_br is never used while it is
        // null.
        if (Length != 0)
        {
            ret = m_br.ReadBytes(Length);
        }
        else
        {
            ret = null;
        }
        
        return ret;
    }
}
