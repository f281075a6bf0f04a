/// <summary>
/// Mutable record of probe results; name and port start as 12- and 4-byte buffers, and nickname and
/// firmware start as null.
/// </summary>
public class ProbeData
{
    public bool ping;
	public byte[] nickname;
    public byte[] port;
	public byte[] name;
	public byte[] firmware;
	
	public int outputPort;

	public ProbeData()
	{
        this.ping = false;
        this.nickname = null;
        this.name = new byte[12];
        this.port = new byte[4];
        this.firmware = null;
        this.outputPort = 0;
	}
}
