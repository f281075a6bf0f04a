/// <summary>
/// Describes one job for a worker thread as a type tag plus whichever payload fields that type
/// uses, set by the matching constructor. Requests can be chained through a private link that
/// consumers read via Next, so a LIST head or a command carries follow-up requests that are handled
/// in turn. ToString turns the type into status text for display, falling back to the enum name.
/// </summary>
public class CRequest {

	public enum TYPE {
		EXIT,
		LIST,
		PROGRAMMER_FIRMWARE,
		PROGRAMMER_RESET,
		PROGRAMMER_READ_CONFIG,
		PROGRAMMER_WRITE_CONFIG,
		PROGRAMMER_STATUS,
		PROGRAMMER_COMMAND,
		PROGRAMMER_GET_TIMINGS,
		PROGRAMMER_SET_TIMINGS,
		PROGRAMMER_GET_VOLTAGES,
		UB_STATUS,
		UB_SET,
		DEVICE_PROBE,
		DEVICE_RESET,
		DEVICE_READ_CONFIG,
		DEVICE_WRITE_CONFIG,
		DEVICE_PING,
		DEVICE_SW_VERSION,
		DEVICE_CFG_VERSION,
		DEVICE_GPADC,
		DEVICE_TEMPERATURE,
		DEVICE_SEND_DSQ,
		DEVICE_AGC,
		DEVICE_SEND_FRAME,
		DEVICE_SEND_FILTER,
		DEVICE_RESET_DB,
		TEST
	}	

	/// <summary>
	/// The default matters: the frequency and polarization constructor never sets a type, so such a
	/// request stays DEVICE_AGC.
	/// </summary>
	public TYPE type = TYPE.DEVICE_AGC;
	
	public CFG					cfg;
	public DEVICE				device;
	public UserBandRequest[]	ub;
	public COMPRESSION			compression;
	public byte[]				data;
	public BAND					band;
	public int					index;
	public bool					forceReset;
	public string				filename;
	public int[]				timings;
	public int					frequency;
	public POLARIZATION         polarization;
    public CFrame				frame;
    public CFilter				filter;
	
	/// <summary>
	/// Link to the request to handle after this one; null ends the chain.
	/// </summary>
	private CRequest			next;

    public CRequest(CFrame _frame) {
		this.type = TYPE.DEVICE_SEND_FRAME;
    	this.frame = _frame;
    }
    

	public CRequest(CFilter _filter) {
		this.type = TYPE.DEVICE_SEND_FILTER;
		this.filter = _filter;
	}

	public CRequest(int _frequency, POLARIZATION _polarization) {
		this.frequency = _frequency;
		this.polarization = _polarization;
	}
	
	public CRequest(int[] _timings) {
		this.type = TYPE.PROGRAMMER_SET_TIMINGS;
		this.timings = _timings;
	}
	
	/// <summary>
	/// The head carries no payload and points at the first element; each element is then linked to
	/// its successor, so the array a, b, c is handled as a, then b, then c. The last element's link
	/// is not touched, and an empty array throws at requests[0].
	/// </summary>
	public CRequest(CRequest[] requests) {
		this.type = TYPE.LIST;
		this.next = requests[0];
		for (int index = 0; index < (requests.Length - 1); index++) requests[index].next = requests[index + 1];
	}

	public CRequest(TYPE t, DEVICE dev, COMPRESSION c, byte[] d) {
		this.type = t;
		this.device = dev;
		this.compression = c;
		this.data = d;
	}
		
	public CRequest(BAND _band) {
		this.type = TYPE.DEVICE_GPADC;
		this.band = _band;
	}
		
	public CRequest(UserBandRequest[] userBandReq) {
		this.type = TYPE.UB_SET;
		this.ub = userBandReq;
	}

	public CRequest(CFG config) {
		this.type = TYPE.PROGRAMMER_COMMAND;
		this.cfg = config;
		// Every command carries a status request as its successor, so the status is handled right
		// after the command.
		this.next = new CRequest(CRequest.TYPE.PROGRAMMER_STATUS);
	}

	/// <summary>
	/// Payload-free form; every field other than type keeps its default value.
	/// </summary>
	public CRequest(TYPE t) {
		this.type = t;
	}
	
	/// <summary>
	/// Read by the consumer to move on to the following request once this one is done.
	/// </summary>
	public CRequest Next { get { return next; } }
	
	public override string ToString() {
		switch(this.type) {
			case CRequest.TYPE.EXIT:				return "Exit";                
			case CRequest.TYPE.LIST:				return "";
			case CRequest.TYPE.PROGRAMMER_FIRMWARE:	return "Get Firmware";
			case CRequest.TYPE.PROGRAMMER_RESET:	return "Restarting Programmer";
			case CRequest.TYPE.PROGRAMMER_READ_CONFIG: return "Reading from Programmer";           
			case CRequest.TYPE.PROGRAMMER_WRITE_CONFIG:return "Writing to Programmer";
			case CRequest.TYPE.PROGRAMMER_STATUS:	return "Programmer Status";
			case CRequest.TYPE.PROGRAMMER_COMMAND:	return "Send Command";
			case CRequest.TYPE.PROGRAMMER_GET_TIMINGS:return "Get Timings";                
			case CRequest.TYPE.PROGRAMMER_SET_TIMINGS:return "Set Timings";
			case CRequest.TYPE.PROGRAMMER_GET_VOLTAGES:return "Get Voltages";
			case CRequest.TYPE.UB_STATUS:			return "User Band Status";                
			case CRequest.TYPE.UB_SET:				return "Setting User Band";	
			case CRequest.TYPE.DEVICE_PROBE:		return "Device Identification";                
			case CRequest.TYPE.DEVICE_RESET:		return "Restarting Device";
        	case CRequest.TYPE.DEVICE_READ_CONFIG:  return "Reading from device";
            case CRequest.TYPE.DEVICE_WRITE_CONFIG: return "Writing to device";
			case CRequest.TYPE.DEVICE_PING:			return "Checking Device Connection";
            case CRequest.TYPE.DEVICE_SW_VERSION:   return "Reading Software Version";
            case CRequest.TYPE.DEVICE_CFG_VERSION:  return "Reading Configuration Version";
            case CRequest.TYPE.DEVICE_GPADC:		return "Setting GPADC Threshold";
            case CRequest.TYPE.DEVICE_TEMPERATURE:  return "Reading Device Temperature";                
            case CRequest.TYPE.DEVICE_SEND_DSQ:		return "Sending DSQ file to the device";
            case CRequest.TYPE.DEVICE_SEND_FRAME:	return "Sending a custom DiSEqC frame to the device";
            case CRequest.TYPE.DEVICE_SEND_FILTER:	return "Sending a custom DiSEqC frame to the device";
			case CRequest.TYPE.DEVICE_RESET_DB:		return "Resetting the ODU to factory defaults";									
			case CRequest.TYPE.TEST:				return "Test";
			// Types without a case, such as DEVICE_AGC, fall back to their enum name, giving
			// "DEVICE_AGC".
			default:								return this.type.ToString();
		}
	}

	
}
