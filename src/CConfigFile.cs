internal partial class CConfigFile : CLocalFile
{
    private byte[] m_arr;
    
    /// <summary>
    /// Passing null makes the base open no FileStream; the content comes instead from the int-array
    /// read overload called below.
    /// </summary>
    public CConfigFile(string fileName) : base(null)
    {
        bool ind;
        ind = false;

        m_arr = null;
        
        int[] arr = null;

        try
        {
            arr = read(fileName);

            if (arr == null)
            {
                ind = true;
            }
            else
            {
                // Each word becomes four bytes, lowest first, so 0x01020304 is stored as 04 03 02
                // 01 and m_arr holds four bytes per word.
                m_arr = CSerialize.serialize(arr);

                ind = true;
            }
        }
        finally
        {
            if (ind == false)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Reports the serialized size rather than a stream length, or 0 when no words were read.
    /// </summary>
    public override int Length
    {
        get
        {
            int ret;
            if (m_arr != null)
            {
                ret = m_arr.Length;
            }
            else
            {
                ret = 0;
            }
        
            return ret;
        }
    }
    
    public override byte[] read()
    {
        byte[] ret = m_arr;
        return ret;
    }
}
