/*
 * Opens an existing file as a FileStream held in m_fs, which the reader subclasses wrap. A null
 * name or a failed open leaves m_fs null, and the exception is only printed to the console. Length
 * and Position come from the stream, or are 0 without one, and read and readLine return null
 * unless a subclass overrides them. Dispose and close both release the stream.
 */
using System;
using System.IO;

public class CLocalFile : IFile, IDisposable
{
    protected FileStream m_fs;

    public CLocalFile(string fileName)
    {
        Exception e = null;

        m_fs = null;

        if (fileName != null)
        {
            try
            {
                m_fs = new FileStream(fileName, FileMode.Open);
            }
            catch (Exception ex)
            {
                // Callers detect failure only by m_fs being null, as the subclass constructors do.
                e = ex;
                Console.WriteLine("Exception: ({0})", e);
            }
        }
    }

    private void release()
    {
        close();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            release();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
 
    public virtual int Length
    {
        get
        {
            int ret;
            if (m_fs != null)
            {
                ret = (int)m_fs.Length;
            }
            else
            {
                ret = 0;
            }
        
            return ret;
        }
    }
    
    public virtual int Position
    {
        get
        {
            int ret;
            if (m_fs != null)
            {
                ret = (int)m_fs.Position;
            }
            else
            {
                ret = 0;
            }
        
            return ret;
        }
    }
    
    public virtual byte[] read()
    {
        byte[] ret = null;
        return ret;
    }

    public virtual byte[] readLine()
    {
        byte[] ret = null;
        return ret;
    }

    public virtual void close()
    {
        if (m_fs != null)
        {
            m_fs.Close();
            // Clearing m_fs makes a second close do nothing and makes Length and Position report
            // 0.
            m_fs = null;
        }
    }
}
