/// <summary>
/// Holds a local oscillator and an integer mapping array for an LNB input, both freely settable.
/// The static constructor fixes the input kind constants: QUATTRO 0, WIDEBAND 1 and LAST 2, one
/// past the highest.
/// </summary>
public class LnbInput
{
	public static int LNB_INPUT_QUATTRO;
	public static int LNB_INPUT_WIDEBAND;
	public static int LNB_INPUT_LAST;
	
	private LocalOscillator m_oscillator;
	private int[] m_mapping;
	
	static LnbInput()
	{
		LNB_INPUT_LAST = 2;
		LNB_INPUT_WIDEBAND = 1;
		LNB_INPUT_QUATTRO = 0;
	}
	
	public LocalOscillator Lo
	{
        get
        {
            LocalOscillator retVal = m_oscillator;
            return retVal;
        }
        
        set
        {
            m_oscillator = value;
        }
	}
	
	public int[] Map
	{
        get
        {
            int[] retVal = m_mapping;
            return retVal;
        }
        
        set
        {
            m_mapping = value;
        }
	}
}
