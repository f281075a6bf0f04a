/// <summary>
/// Holds one device's settings record; the constructor takes its identity fields from the arguments
/// and fills the rest with starting values.
/// </summary>
public class DevIni {
	public DEVICE 	    Device;
	public FAMILY 	    Family;
	public int 		    Item;     
	public int 		    Ub;		
	public string 		Name;
	public COMPRESSION	DB_Compression;
	public LocalOscillator STB_lo;
    public LnbInput[]   Lnb;
	public bool			Power;
    public bool			DAC_attenuation;
    public bool			DAC_hsamp_in;
    public int			Diseqc_mask;
	public int			Output_mask;
	public int			Legacy_mask;
	public DevIni(DEVICE type, int item, FAMILY family, string name, int ub) {
		this.Device = type;
		this.Family = family;
		this.Item = item;
		this.Ub = ub;
		this.Name = name;
		this.DB_Compression = COMPRESSION.NONE;
		this.STB_lo = new LocalOscillator(9750,10600);
		this.Lnb = new	LnbInput[2];
		this.Power = false;
		this.DAC_attenuation = false;
		this.DAC_hsamp_in = false;
		// Masks start with only bit 0 set for DiSEqC and output, and no bits for legacy.
		this.Diseqc_mask = 0x01;
		this.Output_mask = 0x01;
		this.Legacy_mask = 0x00;		
	}
}
