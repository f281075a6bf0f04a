/// <summary>
/// Immutable pair of an LNB kind and a satellite selection, set once in the constructor and exposed
/// read-only. SAT names single positions A to D and the pairs AB and CD, and both enums use 0 for
/// DEFAULT.
/// </summary>
public class Input
{
    public Input(LNB lnb, SAT sat)
    {
        m_lnb = lnb;
        m_sat = sat;
    }

    public LNB Lnb
    {
        get
        {
            LNB retVal = m_lnb;
            return retVal;
        }
    }

    public SAT Sat
    {
        get
        {
            SAT retVal = m_sat;
            return retVal;
        }
    }
    
    public enum LNB
    {
        DEFAULT        = 0,
        QUATTRO        = 1,
        WIDEBAND       = 2,
    };
    
    public enum SAT
    {
        DEFAULT        = 0,
        AB             = 1,
        A              = 2,
        B              = 3,
        CD             = 4,
        C              = 5,
        D              = 6,
    };
    
    private LNB m_lnb;
    private SAT m_sat;
}
