/*
 * Builds fixed selection tables for the user interface (user band and dish input labels, standard
 * names, oscillator pairs, polarizations, positions) and wraps a resource manager that supplies
 * icons, images, strings and numbered configuration texts. One shared ToolTip serves every control
 * given to setTip.
 */
using System.Resources;
using System.Drawing;
using System.Windows.Forms;


public class CDef {
    private ResourceManager 		m_resources;
    private string[] 				m_ub;
    private string[] 				m_channel;
    private string[] 				m_standard;
	private LocalOscillator[]		m_oscillator;
	private POLARIZATION[]			m_polarization;
	private POSITION[]				m_position;
    private Image[]                 m_icon;
    private ToolTip                 m_toolTip;

    public CDef(){
		int index;
		System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
		// Resource names are looked up in the "<assembly>.lornerex" set of this assembly.
		m_resources = new ResourceManager(assembly.GetName().Name + ".lornerex", assembly);
		
		// Odu 0 to Odu ub-1, the User bands
		m_ub = new string[32];
		// Labels are one-based while slots are zero-based: slot 0 holds "UB 1" and slot 31 holds
		// "UB 32", which get_UB relies on when mapping a label back.
		for (index = 0; index < m_ub.Length; index++) m_ub[index] = "UB "+(index+1);

		// channel 0 to channel 31, the Dish inputs
		m_channel = new string[32];
		for (index = 0; index < m_channel.Length; index++) m_channel[index] = (index+1).ToString();

        // Callers indexing Standard get the first standard alone at 0, the second alone at 1 and
        // both combined at 2.
        m_standard = new string[3];
        m_standard[0] = CDef.get_Standard(true, false);
        m_standard[1] = CDef.get_Standard(false, true);
        m_standard[2] = CDef.get_Standard(true, true);
		
		m_oscillator = new LocalOscillator[2];
		m_oscillator[0] = new LocalOscillator(9750, 10600);
		m_oscillator[1] = new LocalOscillator(10400, 10400);
		
		m_polarization = new POLARIZATION[2];
		m_polarization[0] = POLARIZATION.VERTICAL;
		m_polarization[1] = POLARIZATION.HORIZONTAL;
		
		m_position = new POSITION[4];
		m_position[0] = POSITION.A;
		m_position[1] = POSITION.B;
		m_position[2] = POSITION.C;
		m_position[3] = POSITION.D;

        m_toolTip = new ToolTip();
    }

    /// <summary>
    /// Exact-match linear search returning the zero-based slot, or -1 when nothing matches: "UB 3"
    /// gives 2, "UB 33" gives -1.
    /// </summary>
    public int get_UB(string str) {
        int index;
        for (index = 0; index < m_ub.Length; index++) {
            if (m_ub[index] == str) break;
        }
        return (index == m_ub.Length) ? -1 : index;
    }

    public static string get_Standard(bool EN50494, bool EN50607) {
        // The combined case must be tested first, or a single-flag branch would return before both
        // flags were considered.
        if (EN50494 && EN50607) return "EN50494+EN50607";
        if (EN50494) return "EN50494";
        if (EN50607) return "EN50607";
        return "";
    }

    /// <summary>
    /// These return the internal arrays themselves, so writing into one changes the table for every
    /// user of this instance.
    /// </summary>
    public string[] UB          { get { return m_ub; } }
    public string[] Channel     { get { return m_channel; } }	
    public string[] Standard    { get { return m_standard; } }
	public LocalOscillator[] Oscillator	{ get { return m_oscillator; } }	
	public POLARIZATION[] Polarization	{ get { return m_polarization; } }	
	public POSITION[] Position { get { return m_position; } }
    public Icon Icon            { get { return (Icon)m_resources.GetObject("icon"); } }
    public Image get_Image(string name) { return (Image)m_resources.GetObject(name); }    
    public Image get_Preview(string name) { return (Image)m_resources.GetObject(name); }

    public string get_Strings(string name) { return (string)m_resources.GetObject(name); }

    [System.Runtime.CompilerServices.IndexerName("Config")]
    public string this[int item] {
        // The indexer is seen as Config by other .NET languages; item 5 reads the resource named
        // cfg_5.
        get { return (string)m_resources.GetObject("cfg_" + item); }
    }

	public void setTip(ToolStripMenuItem item, string caption) {
        item.AutoToolTip = true;
        item.ToolTipText = caption;
	}	

    public void setTip(System.Windows.Forms.Control control, string caption) {
        m_toolTip.SetToolTip(control, caption);
    }
	
}
