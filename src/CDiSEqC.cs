/*
 * Reads, builds and sends DiSEqC command frames for a device reached through a CPic link, and
 * turns frame lists into configuration images and back. Each raw line from a DSQ file or the
 * device EEPROM goes through the static probe(byte[]) to become a typed filter, and readDsqFile
 * collects those lines until the first one that is not recognised. loadDsqFile checks such a list
 * and extracts its payload, while getConfig does the reverse and wraps a payload in frames. Every
 * exchange goes through sendReceive, which builds a frame, sends it through the PIC and checks the
 * reply. setProgrammerTiming and restoreProgrammerTiming share m_timings and must run as a pair
 * around slow flash operations.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

public class CDiSEqC
{
	/// <summary>
	/// Allowed flash layout per device type, filled in the constructor and used by sendDsqFile to
	/// decide whether an update fits the selected device.
	/// </summary>
	private Dictionary<DEVICE, CMemoryMap> m_memoryMap;
	/// <summary>
	/// Receives results and progress (versions, temperature, user bands, percentages) instead of
	/// return values.
	/// </summary>
	private CEventSource m_evt;
	private CPic m_pic;
	/// <summary>
	/// PIC timings saved by setProgrammerTiming; non-null only while slower timings are in force.
	/// </summary>
	private int[] m_timings;

	/// <summary>
	/// Rebuilds a configuration image from a parsed frame list, returning null for any list that
	/// breaks the expected layout. A MaxLinear list must hold a header, exactly header.Frames write
	/// frames and then a footer. A DIPRO list must start with a personalisation entry, after which
	/// write frames are gathered until the first confirm frame.
	/// </summary>
	static byte[] loadDsqFile (CFilter[] filter)
	{
		// A MaxLinear image, as getConfig makes it, opens with the unlock before its header.
		if (filter != null && filter.Length > 0 && filter[ 0 ].GetType() == typeof(CMxlUnlock)) {
			CFilter[] rest = new CFilter[ filter.Length - 1 ];
			Array.Copy( filter, 1, rest, 0, rest.Length );
			filter = rest;
		}

		// Also catches a list that held nothing but the unlock frame.
		if (filter == null || filter.Length < 1) {
			return null;
		}

		if (filter [0].GetType() == typeof(CMxlConfigHeader)) { // ADCM
			int sum = 0;
			int done = 0;
			CMxlConfigHeader header = (CMxlConfigHeader) filter [0];
			
			if (header.Length == 0 || header.Frames == 0) {
				return null;
			}
	
			// Example: Frames = 3 puts the writes at indices 1 to 3 and requires the footer at
			// index 4, so the list needs at least 5 entries. Anything after the footer, such as
			// the reset frame getConfig appends, is ignored.
			int nb = header.Frames + 1; // + 1 as does not include header itself		
			if (filter.Length <= nb || filter [nb].GetType () != typeof(CMxlConfigFooter)) {
				return null;
			}

			byte[] data = new byte[ header.Length ];


			// get all recovery info from filter
			for (int i=1; i<header.Frames +1; i++) {
				if (filter[ i ].GetType() != typeof(CMxlConfigWrite)) {
					return null;
				}

				CMxlConfigWrite cfg = (CMxlConfigWrite) filter[ i ];
				byte[] tmp = cfg.Data;
				
				// Stops a write frame from running past the length promised by the header.
				if ( done + tmp.Length > header.Length) {
					return null;
				}
			
				// store recovery data
				for (int j=0; j<tmp.Length; j++) {
					data[ done++ ] = tmp[ j ];
				}

				// The header checksum must equal the plain sum of the per-frame checksums.
				sum += cfg.Checksum;
			}

			if (done != header.Length || sum != header.Checksum) {
				return null;
			}

			return data;
		}

		// DIPRO
		if (filter[ 0 ].GetType() == typeof(CNvramEnterPersoWo) ||
		    filter[ 0 ].GetType() == typeof(CNvramEnterPersoWoRle)) {
			// DIPRO payloads are a fixed 448 bytes. With RLE this buffer first holds the
			// compressed bytes, which must also fit in 448.
			byte[] data = new byte[ 448 ];
			int offset = 0;

			// get all recovery data from filter
			for (int i=1; i < filter.Length; i++) {
				// Frames that are neither writes nor a confirm are skipped, and a list with no
				// confirm frame falls through to the final null.
				if (filter[ i ].GetType() == typeof(CNvramWrite)) {
					CNvramWrite wr = (CNvramWrite) filter[ i ];
					byte[] tmp = wr.Data;
					
					if (offset + tmp.Length > data.Length ) {
						return null;
					}
					
					for (int j=0; j<tmp.Length; j++) {
						data[ offset++ ] = tmp[ j ];
					}
				}

				else if (filter[ i ].GetType() == typeof(CNvramConfirm)) {
					CNvramConfirm conf = (CNvramConfirm) filter[ i ];
					
					// The confirm frame carries the number of bytes written, and it must equal
					// what was gathered.
					if (conf.Length != offset) {
						return null;
					}
					
					if (filter[ 0 ].GetType() == typeof(CNvramEnterPersoWoRle)) {
						// Trims the buffer to the bytes actually received so the decoder sees only
						// the compressed stream.
						Array.Resize( ref data, offset);						
						data = CRle.decode( data );
					}
					
					if (data.Length != 448) {
						return null;
					}
					
					return data;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Reads the frame list stored in the PIC EEPROM, passing this instance so that progress is
	/// reported while lines are read.
	/// </summary>
	public byte[] loadDsqFile()
	{
		CFilter[] filter = null;
		filter = readDsqFile(m_pic.eeprom(), this);
		return loadDsqFile(filter);
	}

	/// <summary>
	/// Same as the instance overload but reads a file and, having no instance, reports no progress.
	/// </summary>
	public static byte[] loadDsqFile (string fileName)
	{
		CFilter[] filter = null;
		filter = readDsqFile(new CDiseqcFile( fileName ), null);
		return loadDsqFile(filter);
	}
	/// <summary>
	/// Gathers identification data from the device and returns null when the PIC reports no power.
	/// When the friendly-name query succeeds, the name, port and output-port queries are skipped.
	/// When it fails, a user-band availability query serves as a liveness test and the older NVRAM
	/// reads follow.
	/// </summary>
	public ProbeData probe()
	{
		ProbeData pd = null;

		pd = new ProbeData();
		if (!m_pic.Powered) {
			m_evt.Powered = false;
			return null;
		}


		CNvramGetOutputPort outputport = null;
		CNvramFriendlyName nickname = null;
		bool usable = true;


		CFrameGetSwVersion sw = new CFrameGetSwVersion();
		if (sendReceive(sw) >= 0) {
			pd.firmware = sw.Data;
		}

		nickname = new CNvramFriendlyName();
		if (sendReceive(nickname) >= 0) {
			pd.nickname = nickname.Data;
		}
		else {
			if (sendReceive( new CFrameUbAvail() ) < 0) {
				usable = false;
			}
	
			// The result is ignored on success and the field is cleared only when the read fails.
			if (readPerso( pd.name , NVRAM_NAME_LEN ) < 0) { // Read Name no matter what
				pd.name = null;
			}	
	
			if (readPerso( pd.port , NVRAM_PORT_LEN ) < 0) { // Read power port no matter what
				pd.port = null;
			}	
	
			outputport = new CNvramGetOutputPort();
			if (sendReceive(outputport) >= 0) {
				// The port number is turned into a one-bit mask; port 2 gives 4.
				pd.outputPort = (1 << outputport.Port);
			}
		}

		// The device counts as unreachable only when every one of these queries came back empty.
		if (!usable && pd.nickname == null && pd.port == null && pd.outputPort == 0 && pd.firmware == null ) {
			pd.ping = false;
		}

		else {
			pd.ping = true;
		}
		

		return pd;
	}

	/// <summary>
	/// Identifies one raw line by first checking which command family it belongs to and then trying
	/// each frame type of that family in turn. The first probe that returns non-null wins, so
	/// earlier entries take precedence over later ones when more than one would match. Null means
	/// unknown, and readDsqFile treats that as the end of the list.
	/// </summary>
	public static CFilter probe (byte[] data)
	{
		CFilter filter = null;

		if (data == null || data.Length < 1) {
			return null;
		}

		if (CUnicableI.sanityCheck( data )) {
			if ( (filter = CFramePowerOffI.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameChannelChangeI.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFramePowerOffPinI.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameChannelChangePinI.probe( data )) != null ) {
				return filter;
			}
		}

		if (CUnicableII.sanityCheck( data )) {
			if ( (filter = CFrameUbAvail.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameUbPin.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameUbInUse.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameUbFreq.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameUbSwitches.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFramePowerOffII.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSwitchOnCwCenterII.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSwitchOnCwCenter20MHZII.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSwitchAllOnII.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameChannelChangeII.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFramePowerOffPinII.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSwitchOnCwCenterPinII.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSwitchOnCwCenter20MHZPinII.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSwitchAllOnPinII.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameChannelChangePinII.probe( data )) != null ) {
				return filter;
			}
		}

		if (CMaxlinearFilter.sanityCheck( data )) {
			if ( (filter = CMxlConfigHeader.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CMxlConfigWrite.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CMxlConfigFooter.probe( data )) != null ) {
				return filter;
			}
		}

		if (CNvramFilter.sanityCheck( data )) {
			if ( (filter = CNvramEnterPersoWo.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramEnterPersoRo.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramEnterProgWo.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramEnterProgRo.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramEnterPersoWoRle.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramWrite.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramRead.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramConfirm.probe( data )) != null ) {
				return filter;
			}
		}

		if (CCustomerCmd.sanityCheck( data )) {
			if ( (filter = CFrameGetCfgVersion.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameReset.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameGetSwVersion.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameGetCustSerial1.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameGetCustSerial2.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSetCustSerial1.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSetCustSerial2.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameGetCustFactory1.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameGetCustFactory2.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameGetGPADC.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSetGPADCLow.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameSetGPADCHigh.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameGetTemperature.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameGetChannelPower.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramGetOutputPort.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramFriendlyName.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramGetTemperature.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CFrameTuneAllUB.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramSetCustFactory1.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramSetCustFactory2.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CNvramResetDB.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CMxlUnlock.probe( data )) != null ) {
				return filter;
			}
			if ( (filter = CMxlSetNoiseFigure.probe( data )) != null ) {
				return filter;
			}
		}
		// Dumps the unmatched bytes as hex pairs on the console.
		Console.WriteLine( "Unknown CDiSEqC frame :" );
		for (int i=0; i<data.Length; i++) {
			Console.Write( "  " + data[i].ToString( "X2" ));
		}
		Console.WriteLine();
		return null;
	}


	/// <summary>
	/// Stores the event sink and PIC link and builds the fixed address maps. Each Memory entry is
	/// an inclusive start and end address with a region type.
	/// </summary>
	public CDiSEqC( CEventSource evt, CPic pic )
	{
		Memory[] memories;

		m_evt = evt;
		m_pic = pic;
		m_timings = null;
		
		MemoryMap = new Dictionary<DEVICE, CMemoryMap>();

		// Maxlinear
		MemoryMap[ DEVICE.MAXLINEAR ] = new CMemoryMap( null );

		// Entropic
		memories = new Memory[ 10 ];
		memories[ 0 ] = new Memory( 0x00000, 0x00FFF, Memory.TYPE.BOOTCODE );
		memories[ 1 ] = new Memory( 0x02000, 0x02FFF, Memory.TYPE.DATABASE );
		memories[ 2 ] = new Memory( 0x03000, 0x03FFF, Memory.TYPE.DATABASE );
		memories[ 3 ] = new Memory( 0x04000, 0x04FFF, Memory.TYPE.BOOTCODE );
		memories[ 4 ] = new Memory( 0x05000, 0x05FFF, Memory.TYPE.DATABASE );
		memories[ 5 ] = new Memory( 0x06000, 0x06FFF, Memory.TYPE.DATABASE );
		memories[ 6 ] = new Memory( 0x07000, 0x07FFF, Memory.TYPE.DATABASE );
		memories[ 7 ] = new Memory( 0x08000, 0x16FFF, Memory.TYPE.FIRMWARE );
		memories[ 8 ] = new Memory( 0x18000, 0x1FFFF, Memory.TYPE.DATABASE );
		memories[ 9 ] = new Memory( 0x20000, 0x2EFFF, Memory.TYPE.RECOVERY );
		MemoryMap[ DEVICE.ENTROPIC ] = new CMemoryMap( memories );

		// Broadcom
		memories = new Memory[ 8 ];
		memories[ 0 ] = new Memory( 0x00000, 0x00FFF, Memory.TYPE.BOOTCODE ); 
		memories[ 1 ] = new Memory( 0x01000, 0x37FFF, Memory.TYPE.FIRMWARE );
		memories[ 2 ] = new Memory( 0x38000, 0x38FFF, Memory.TYPE.DATABASE );
		memories[ 3 ] = new Memory( 0x39000, 0x39FFF, Memory.TYPE.DATABASE );
		memories[ 4 ] = new Memory( 0x3A000, 0x3AFFF, Memory.TYPE.DATABASE );
		memories[ 5 ] = new Memory( 0x40000, 0x76FFF, Memory.TYPE.RECOVERY );
		memories[ 6 ] = new Memory( 0x78000, 0x78FFF, Memory.TYPE.DATABASE );
		memories[ 7 ] = new Memory( 0x7A000, 0x7AFFF, Memory.TYPE.DATABASE );
		MemoryMap[ DEVICE.BROADCOM ] = new CMemoryMap( memories );
	}

	// commands
	public UserBand[] ubStatus()
	{
		// Builds the status of all UB_LEN user bands from three device masks, where bit idx stands
		// for user band idx. Example: mask 0x8 marks only band 3 as available. Pin and in-use bits
		// are read only for available bands. If any of the three queries fails, the whole call
		// returns null.
		CUnicableQuery f = null;																		// Query UB avail
		UserBand[] tab = null;

		tab = new UserBand[ UB_LEN ];
		
		f = new CFrameUbAvail();
		if (sendReceive( f ) < 0) {
			return null;
		}
		uint mask = f.Mask;																				// available mask
		f = new CFrameUbPin();																			// query UB pins
		if (sendReceive( f ) < 0) {
			return null;
		}
		uint pins = (uint) f.Mask;

		f = new CFrameUbInUse();																		// query used UBs
		if (sendReceive( f ) < 0) {
			return null;
		}
		uint used = (uint) f.Mask;

		for (int idx = 0; idx < UB_LEN; idx++) {
			tab[ idx ] = new UserBand( idx );

			if ((mask & (1 << idx)) != 0 ) {
				tab[ idx ].available = true;
				if ((pins & (1 << idx)) != 0) {
					tab[ idx ].pin = 1;
				}
					
				if ((used & (1 << idx)) != 0) {
					tab[ idx ].used = true;
				}
			}

			// Frequency and switch parameters are queried for every band, available or not, one
			// exchange pair per band.
			getUbParam( tab[ idx ] );

			m_evt.UB = tab[ idx ];
			// Reported progress stops at 96 (31 * 100 / 32) and never reaches 100 here.
			m_evt.Progress = idx * 100 / UB_LEN;
		}
		return tab;
	}

	/// <summary>
	/// The reset frame's result is ignored. With force, the PIC also resets the device, which
	/// covers the case where the frame did not get through.
	/// </summary>
	public void reset ([MarshalAs(UnmanagedType.U1)] bool force)
	{
		sendReceive(new CFrameReset());
		
		if (force) {
			m_pic.resetDevice();
		}
	}

	/// <summary>
	/// Returns 0 or -1, and the version itself is reported through m_evt.SwVersion.
	/// </summary>
	public int getSwVersion()
	{
		CFrameGetSwVersion sw = null;

		sw = new CFrameGetSwVersion();
		if (sendReceive( sw ) < 0) {
			return -1;
		}

		m_evt.SwVersion = sw.Data;
		return 0;
	}

	public int getCfgVersion()
	{
		CFrameGetCfgVersion cf = null;

		cf = new CFrameGetCfgVersion();

		if(sendReceive( cf ) < 0) {
			return -1;
		}

		m_evt.CfgVersion = cf.Data;
		return 0;
	}

	public byte[] getCustVersion1()
	{
		CFrameGetCustSerial1 cu = null;

		cu = new CFrameGetCustSerial1();
		if (sendReceive( cu ) < 0) {
			return null;
		}
		return cu.Data;
	}
	public byte[] getCustVersion2()
	{
		CFrameGetCustSerial2 cu = null;

		cu = new CFrameGetCustSerial2();
		if (sendReceive( cu ) < 0) {
			return null;
		}
		return cu.Data;
	}

	public int setCustVersion1(byte[] data)
	{
		return -1;
	}

	public int setCustVersion2(byte[] data)
	{
		return -1;
	}

	/// <summary>
	/// Any band other than LOW or HIGH sends nothing and returns -1.
	/// </summary>
	public int setGPADC(BAND band)
	{
		int res = -1;

		switch (band)
		{
			case BAND.LOW:
				res = sendReceive(new CFrameSetGPADCLow());
				break;
			case BAND.HIGH:
				res = sendReceive(new CFrameSetGPADCHigh());
				break;
		}
		return res;
	}

	public int setAGC(int frequency, POLARIZATION polarization)
	{
		if (sendReceive(new CMxlSetNoiseFigure(frequency, polarization)) < 0) {
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Uses the customer-serial query to choose which temperature frame the device understands. If
	/// the serial query answers, the frame-based temperature is used, and otherwise the NVRAM one.
	/// </summary>
	public int getTemperature()
	{
		CNvramGetTemperature te = null;
		CFrameGetTemperature tf = null;

		te = null;
		if (sendReceive(new CFrameGetCustSerial1()) >= 0) {
			tf = new CFrameGetTemperature();
			if (sendReceive(tf) < 0) {
				return -1;
			}

			m_evt.Temperature = tf.Temperature;
		}
		else {
			te = new CNvramGetTemperature();
			if (sendReceive(te) < 0) {
				return -1;
			}
			m_evt.Temperature = te.Temperature;
		} 
		return 0;
	}

	public int getOutputPort()
	{
		CNvramGetOutputPort port = null;

		port = new CNvramGetOutputPort();
		if (sendReceive(port) < 0) {
			return -1;
		}
		m_evt.OutputPort = (1 << port.Port);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool factoryDefaults()
	{
		// Because of the short-circuit, the reset-database frame is sent only if the slower timing
		// was installed. Restoring afterwards is harmless either way, since m_timings is null when
		// the install failed.
		bool res = setProgrammerTiming(1000) && sendReceive(new CNvramResetDB(null)) == 0;
		restoreProgrammerTiming();
		return res;
	}

	/// <summary>
	/// Wraps a payload into the frame list that loadDsqFile accepts. For MaxLinear the list is
	/// unlock, header, one write per chunk, footer and reset. For other devices it is a
	/// personalisation entry (plain or RLE), one write per chunk and a confirm carrying
	/// data.Length. Each write frame decides how many bytes it takes from position p, and p
	/// advances by that amount until the data is used up.
	/// </summary>
	public CFrame[] getConfig (DEVICE device, COMPRESSION compression, byte[] data)
	{

		byte filterOffset = 0;
		CFrame [] filter = null;
		filter = new CFrame[ MAX_CFG_FRAMES+1 ];

		// The update must start by a header or an end of config
		if (device == DEVICE.MAXLINEAR) {
			filter[ filterOffset ] = new CMxlUnlock();
			filterOffset++;
			filter[ filterOffset ] = new CMxlConfigHeader( data );
			filterOffset++;
			
			int n = data.Length;
			int p = 0;
			while (p < n) {
				CMxlConfigWrite wr = new CMxlConfigWrite( data , p );
				filter[ filterOffset ] = wr;
				filterOffset++;
				p = p + wr.Length;
			}
			filter[ filterOffset ] = new CMxlConfigFooter();
			filterOffset++;
			filter[ filterOffset ] = new CFrameReset();
			filterOffset++;
		}
		
		else {
			// The update must start by a header or an end of config
			if (compression == COMPRESSION.NONE) {
				filter[ filterOffset ] = new CNvramEnterPersoWo( SEEPROM_MAX );
				filterOffset++;
			} else if (compression == COMPRESSION.RLE) {
				filter[ filterOffset ] = new CNvramEnterPersoWoRle( SEEPROM_MAX);
				filterOffset++;
			} else {
				// Only NONE and RLE are supported for non-MaxLinear devices; any other value
				// yields null.
				return null;
			}
			
			int n = data.Length;
			int p = 0;
			while (p < n) {
				CNvramWrite wr = new CNvramWrite( data , p );
				filter[ filterOffset ] = wr;
				filterOffset++;
				p = p + wr.Length;
			}
			filter[ filterOffset ] = new CNvramConfirm( data.Length );
			filterOffset++;
		}
		
		if (filterOffset > 0) {
			// Cuts the oversized working array down to the frames actually produced.
			Array.Resize( ref filter, filterOffset );
		}
		return (filterOffset > 0)? filter: null;
	}

	/// <summary>
	/// Reads personalisation memory into data from the given start address and returns the byte
	/// count or -1.
	/// </summary>
	public int getConfig (byte[] data ,int offset)
	{
		return readPerso( data , offset);
	}

	public int ubSet(UserBandRequest ub)
	{
		CFilter filter = null;
		CUnicableQuery f = null;
		UserBand u = null;

		filter = null;
		if (!ub.used) {
			if (ub.pin == 0) {
				if (ub.standard == UserBand.STANDARD.EN50494) {
					filter = new CFramePowerOffI( ub );
				}
				else {
					filter = new CFramePowerOffII( ub );
				}
			}
			else {
				if (ub.standard == UserBand.STANDARD.EN50494) {
					filter = new CFramePowerOffPinI( ub );
				}
				else {
					filter = new CFramePowerOffPinII( ub );
				}
			}
		}
		else {
			if (ub.pin == 0) {
				if (ub.standard == UserBand.STANDARD.EN50494) {
					filter = new CFrameChannelChangeI( ub );
				}
				else {
					filter = new CFrameChannelChangeII( ub );
				}
			}
			else {
				if (ub.standard == UserBand.STANDARD.EN50494) {
					filter = new CFrameChannelChangePinI( ub );
				}
				else {
					filter = new CFrameChannelChangePinII( ub );
				}
			}
		}

		m_evt.Progress = 10;	
		// Only this command's failure is reported; the following read-backs are best effort.
		if (sendReceive( filter ) < 0) {
			return -1;
		}

		u = new UserBand( ub.idx );
		f = new CFrameUbAvail();
		// A failed read-back leaves that field at the UserBand default and skips its progress
		// step.
		if (sendReceive( f ) >= 0) {
			m_evt.Progress = 40;
			u.available = ((f.Mask & (1 << u.idx)) != 0);
		}

		f = new CFrameUbPin();
		if (sendReceive( f ) >= 0) {
			m_evt.Progress = 65;
			u.pin = (byte)( ((f.Mask & (1 << u.idx)) != 0)? 1:0 );
		}

		f = new CFrameUbInUse();
		if (sendReceive( f ) >= 0) {
			m_evt.Progress = 90;
			u.used = ((f.Mask & (1 << u.idx)) != 0);
		}

		getUbParam( u );
		m_evt.UB = u;
		return 0;
	}


	// file functions
	private static CFilter[] readDsqFile( IFile f , CDiSEqC diseqc )
	{
		// Parses lines from f until probe returns null, growing the list 1024 entries at a time.
		// The file is closed before returning.
		CFilter[] list = null;

		list = new CFilter[ 1024 ];

		for (int i = 0; i < list.Length; i++) {
			// Progress is the read position as a percentage of the length; the length check avoids
			// division by zero on an empty source.
			if (diseqc != null && f.Length > 0) {
				diseqc.m_evt.Progress = f.Position * 100 / f.Length;
			}
			list[ i ] = probe( f.readLine() );
	
			if (list[ i ] == null) {
				// Shrinks the list to the i valid entries before the line that failed to parse.
				Array.Resize( ref list , i);
				break;
			}
			
			// Grows the array when the last slot is filled, so the loop bound moves with it.
			if (i == (list.Length -1)) {
				Array.Resize( ref list , list.Length + 1024);
			}
		}

		f.close();

		// A file whose first line is no frame holds no update.
		return (list.Length > 0)? list : null;
	}

	/// <summary>
	/// Returns the parsed file as frames, with each parsed entry cast to CFrame.
	/// </summary>
	public CFrame[] readDsqFile( string fileName)
	{
		CFilter[] src = null;
		CFrame[] dst = null;

		src = readDsqFile( new CDiseqcFile( fileName ) , this );
		
		if (src == null) {
			return null;
		}

		dst = new CFrame[ src.Length ];
		for (int i=0; i < dst.Length; i++) {
			dst[ i ] = (CFrame) src[ i ];
		}
		return dst;
	
	}

	/// <summary>
	/// Sends every frame of a DSQ file to the device with slow flash timings, refusing the update
	/// when its program regions do not fit the chosen device's map. Each exit after the timing
	/// change restores the original timings. On success the user is offered a restart.
	/// </summary>
	public void sendDsqFile( string fileName ,DEVICE type)
	{
		CFilter[] filter = null;
		filter = readDsqFile( new CDiseqcFile( fileName ), this);
		if (filter == null) {
			CPopUp.warn( "Invalid DSQ file" );
			return;
		}

		if (!setProgrammerTiming(1000)) {  // default are too fast for flash to operate
			return;
		}

		if (MemoryMap.ContainsKey( type )) {
			// Filter out CDiSEqC update depending on the memory map.
			CMemoryMap map = new CMemoryMap( null );

			// Compute the actual memory needed for this update
			for (int i=0; i<filter.Length; i++) {
				// Only program write-entry frames contribute regions; each claims one 4 KiB block
				// starting at its offset.
				if (filter[ i ].GetType() != typeof(CNvramEnterProgWo)) {
					continue;
				}
				
				CNvramEnterProgWo pw = (CNvramEnterProgWo) filter[ i ];
				
				// A nonzero result from add rejects the update before any frame is sent.
				if ( map.add( new Memory( (uint)pw.Offset, (uint)(pw.Offset + 0xFFF), Memory.TYPE.UPDATABLE) ) != 0 ) {
					CPopUp.warn( "This update is not compatible with your device" );
					restoreProgrammerTiming();
					return;
				}
			}
		
			// The device map must accept every region collected above.
			if (!MemoryMap[ type ].accept( map )) {
				CPopUp.warn( "This update is not compatible with your device" );
				restoreProgrammerTiming();
				return;
			}
		}
	
		CNotifyMsg.progressBars bars = null;
		bars = new CNotifyMsg.progressBars();
		String text = "Communication Error";	
		bool sent = true;

		bars.elementary = new CNotifyMsg.progressBar();

		// In order to display chain progression
		int chainStart = 0;
		int chainEnd = 0;

		// A chain runs from a frame flagged ACK_ARG1_CARRIED to the next frame flagged
		// ACK_ARG3_CARRIED, or to the end of the list when there is none. The elementary bar shows
		// position inside the current chain. Example: chainStart 4, chainEnd 8 and i 6 give 50%.
		for (int i=0; i<filter.Length; i++) {
			// search for a chain
			if ((filter[i].Type & ACK_ARG1_CARRIED) != 0) {
				chainStart = i;
				for (chainEnd = i; chainEnd < filter.Length; chainEnd++) {
					if ((filter[chainEnd].Type & ACK_ARG3_CARRIED) != 0) {
						break;
					}
				}
			}

			bars.elementary.percent = 100;
			// When the start frame also ends the chain, chainStart equals chainEnd and this branch
			// is skipped, which avoids a zero divisor.
			if (i < chainEnd) {
				bars.elementary.percent = ((i - chainStart) * 100) / (chainEnd - chainStart);
			}
		
			bars.elementary.text = filter[ i ].ToString();
			m_evt.ProgressBars = bars;
	
			// The first failed frame stops the update and leaves the error text in place.
			if (sendReceive( filter[ i ] ) < 0) {
				sent = false;
				break;
			}
			
			bars.elementary.percent = 100;
			bars.global.percent = ((i + 1) * 100) / filter.Length;
			bars.global.text = "Frame " + (i + 1).ToString() + "/" + filter.Length.ToString();
			m_evt.ProgressBars = bars;
		}

		if (sent) {
			if (CPopUp.yesNo( "The update was properly performed\nYou need to restart the device to take the modification into acount.\nWould you like to perform the restart now ?" )) {
				reset( true );
			}

			// A null text is passed to warn after success, so the communication error message is
			// shown only on failure.
			text = null;
		}

		CPopUp.warn( text );
		restoreProgrammerTiming();
	
		// Hides the bars once the update has finished or failed.
		bars.visible = false;
		m_evt.ProgressBars = bars;
	}
	
	/// <summary>
	/// Reads FLASH_LEN bytes of program memory starting at address 0, or returns null if any read
	/// step fails.
	/// </summary>
	public byte[] readFlash()
	{
		byte[] data = null;

		data = new byte[ FLASH_LEN ];

		if ( readProg( data , 0) < 0) {
			return null;
		}
		return data;
	}


	
	int sendReceive (CFilter filter)
	{
		return sendReceive( filter , null );
	}
	
	/// <summary>
	/// Performs one exchange: clear the filter, build its frame, send it through the PIC and let
	/// the filter check the reply. Returns -1 when building or sending fails, or otherwise whatever
	/// check returns. A negative check result also clears the filter, so no partial reply data
	/// stays in it. Callers test this value differently: some need exactly 0, others a value of at
	/// least 0, and reads need more than 0.
	/// </summary>
	public int sendReceive (CFilter filter , INotify notify)
	{
		CFrame f = null;
	
		filter.clear();
		
		f = filter.build();	
		if (f == null) {
			return -1;
		}
		
		if (notify != null) {
			notify.onSend( f.Send );
		}
	
		int n = m_pic.sendFrame( f );

		if (n < 0) {
			return -1;
		}

		if (notify != null) {
			notify.onReceive( f.Receive , n );
		}
		int r = filter.check( f.Receive , n );
		if (r < 0) {
			filter.clear();
		}
		return r;
	}
	private Dictionary<DEVICE, CMemoryMap> MemoryMap
	{
		get
		{
			return this.m_memoryMap;
		}
		set
		{
			this.m_memoryMap = value;
		}
	}




	/// <summary>
	/// Fills the band's frequency and switch fields; each is set only when its query returns
	/// exactly 0, and otherwise it keeps its earlier value.
	/// </summary>
	private void getUbParam(UserBand ub)
	{
		CFrameUbSwitches swf = null;
		CFrameUbFreq tf = null;

		swf = null;
		tf = new CFrameUbFreq( ub );
		if (sendReceive( tf ) == 0) {
			ub.t = (ushort) tf.Value;
		}
		swf = new CFrameUbSwitches( ub );
		if (sendReceive( swf ) == 0) {
			ub.s = (byte) swf.Value;
		}
	}

	/// <summary>
	/// Saves the current PIC timings in m_timings and installs a copy in which only the erase-row
	/// delay is changed to ms. Returns false, changing nothing, when the PIC has no timings. Every
	/// successful call needs a later restoreProgrammerTiming.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	private bool setProgrammerTiming(int ms)
	{
		int i;
		int[] t = null;
		
		m_timings = m_pic.Timings;
		if (m_timings == null) {
			return false;
		}
		
		t = new int[ m_timings.Length ];

		for (i=0; i<m_timings.Length; i++) {
			t[ i ] = m_timings[ i ];
		}
		t[ PICBURN_T_ERASE_ROW ] = ms; // Flash EEprom programming voltage stabilisation delay
		m_pic.Timings = t;
		return true;
	}

	/// <summary>
	/// Puts back the timings saved by setProgrammerTiming and forgets them, so a second call does
	/// nothing.
	/// </summary>
	void restoreProgrammerTiming()
	{
		if (m_timings != null) {
			m_pic.Timings = m_timings;
		}
		m_timings = null;
	}

	// low level read device functions
	int readPerso(byte[] data , int start)
	{
		int p, n;
		CNvramRead rd = null;

		rd = new CNvramRead();
		n = data.Length;
		for (p = 0; p < n; ) {
			if (sendReceive( new CNvramEnterPersoRo(start + p) ) != 0) {
				p = -1;
				break;
			}
			rd.Count = (n - p);
			// A read that returns 0 counts as failure, as does any negative result.
			if (sendReceive( rd ) <= 0) {
				p = -1;
				break;
			}
			p += rd.data( data , p );
			m_evt.Progress = p * 100 / n;
		}
		m_pic.burst_term();
		return p;
	}

	/// <summary>
	/// Same burst loop as readPerso but for program memory, using the program read-only entry.
	/// </summary>
	int readProg(byte[] data , int start)
	{
		int p, n;
		CNvramRead r = null;

		r = new CNvramRead();
		n = data.Length;
		for (p = 0; p < n; ) {
			if (sendReceive( new CNvramEnterProgRo(start + p) ) != 0) {
				p = -1;
				break;
			}			
			r.Count = (n - p);
			if (sendReceive( r ) <= 0) {
				p = -1;
				break;
			}
			p += r.data( data , p );
			m_evt.Progress = p * 100 / n;
		}
		m_pic.burst_term();
		return p;
	}

	// Private definitions
	private const int UB_LEN = 32;
	/// <summary>
	/// Upper bound on the list built by getConfig.
	/// </summary>
	private const int MAX_CFG_FRAMES = 255;
	private const int SEEPROM_MAX = 0;
	/// <summary>
	/// 512 KiB, the size readFlash reads.
	/// </summary>
	private const int FLASH_LEN = 0x80000;
	/// <summary>
	/// Index of the erase-row delay in the PIC timing array.
	/// </summary>
	private const int PICBURN_T_ERASE_ROW = 3;
	private const int NVRAM_NAME_LEN = 4;
	private const int NVRAM_PORT_LEN = 32;
	/// <summary>
	/// Type flag marking the first frame of a chain, used for the chain progress bar.
	/// </summary>
	private const uint ACK_ARG1_CARRIED = 0x10;
	/// <summary>
	/// Type flag marking the last frame of a chain.
	/// </summary>
	private const uint ACK_ARG3_CARRIED = 0x80;
}
