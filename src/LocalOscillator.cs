/*
 * Stores a low and a high oscillator frequency and returns one by band through the Frequency
 * indexer; any band other than LOW yields the high value.
 */
using System.Runtime.CompilerServices;

public class LocalOscillator
{
	private int m_low;
	private int m_high;
	
	public LocalOscillator(int low, int high)
	{
		m_low = low;
		m_high = high;
	}
	
	[IndexerName("Frequency")]
	public int this[BAND band]
	{
		get
		{
			int retVal;
			
            if (band == BAND.LOW)
            {
                retVal = m_low;
            }
            else
            {
                retVal = m_high;
            }   
            
            return retVal;
		}
	}
	
    public override string ToString()
	{
        string text = null;

        text = m_low.ToString();

        // A single-frequency oscillator prints once: 9750 and 10600 give "9750/10600 MHz", while
        // 10750 for both gives "10750 MHz".
        if (m_low != m_high)
        {
            text += "/" + m_high.ToString();
        }

        text += " MHz";

		return text;
	}
}
