/*
 * Holds a 1240-byte MaxLinear configuration image as 310 ints in m_db and exposes each field
 * through accessors that map a name and user-band index onto a fixed slot. The image comes from a
 * file probed as binary or text, from a byte buffer, or starts zeroed. When loading, load pads the
 * shorter 1144-byte layout to full size and then reorders the 24 user-band records by their stored
 * number. sort, backup and restore rewrite the array in place, and serialize turns it back into
 * bytes, calling the CSerialize methods in the reverse order load uses. Every accessor needs m_db
 * to be non-null, which isValid reports.
 */
using System;

public class CDbMaxlinear {
	#region Public members

	public static int SIZE = 1240;
	public static int UB_MAX = 24;
	/// <summary>
	/// 1144 bytes: the full image minus one 24-int block (24 × 4 = 96 bytes), which is the layout
	/// load pads back to SIZE.
	/// </summary>
	public static int SIZE_RC15 = SIZE - (UB_MAX*4);

	/// <summary>
	/// m_db stays null when probe accepts no format. The result of load is ignored, so a failed
	/// load also leaves m_db null and isValid returns false.
	/// </summary>
	public CDbMaxlinear(string filename) {
		// probe database file
		m_db = null;
		IFile file = probe(filename);
		if(file == null) return;

		// load properly file
		load(file.read());

		// close database file
		file.close();
	}

	/// <summary>
	/// If cfg is null or the wrong length, load returns -1 before assigning m_db, which then keeps
	/// its default null.
	/// </summary>
	public CDbMaxlinear(byte[] cfg) {
		// load configuration
		load(cfg);
	}

	public CDbMaxlinear() {
		// 310 zeroed ints, enough for indices 0 to 309 used by the accessors below.
		m_db = new int[SIZE/4];
	}

	public bool isValid() {
		return m_db != null? true : false;
	}

	public int Configuration_Version { get { return m_db[0]; } set { m_db[0] = value; } }
	public int Configuration_Mode { get { return m_db[1]; } set { m_db[1] = value; } }
	/// <summary>
	/// Frequencies are stored times 1000 and read back with integer division: set 1210 stores
	/// 1210000 and get returns 1210, and a stored 1210500 also reads as 1210. A band other than LOW
	/// or HIGH reads 0.
	/// </summary>
	public int get_STB_LO_Freq( BAND band ) { int value = 0;
	switch( band ) {
		case BAND.LOW: value = m_db[2]; break;
		case BAND.HIGH: value = m_db[3]; break;
		} return (value / 1000);
	}
	/// <summary>
	/// A band other than LOW or HIGH is ignored and nothing is written.
	/// </summary>
	public void set_STB_LO_Freq( BAND band, int value) {
		value *= 1000;
		switch( band ) {
		case BAND.LOW: m_db[2] = value; break;
		case BAND.HIGH: m_db[3] = value; break;
		}
	}
	public int get_LNB_LO_Freq(BAND band) { int value = 0;
		switch( band ) {
		case BAND.LOW: value = m_db[4]; break;
		case BAND.HIGH: value = m_db[5]; break;
		}
		return ( value / 1000 );
	}
	public void set_LNB_LO_Freq(BAND band, int value) {
		value *= 1000;
		switch( band ) {
		case BAND.LOW: m_db[4] = value; break;
		case BAND.HIGH: m_db[5] = value; break;
		}
	}
	/// <summary>
	/// Each per-band array holds UB_MAX slots from its base: freq 6, power 30, proto 54, number 78,
	/// BW 102, PIN 126, fixed-grid port 150 and freq 174, then the alignment blocks at 199, 223,
	/// 247 and 271. index should be 0 to 23. A larger one reads the next block, so index 24 here
	/// returns the power slot of UB 0 divided by 1000, and only indices past 309 throw.
	/// </summary>
	public int get_GRID_UB_Freq(int index) { return ( m_db[index+6] / 1000 ); }
	public void set_GRID_UB_Freq(int index, int value) { m_db[index+6] = value * 1000; }
	public int get_GRID_UB_Power_dBm(int index) { return m_db[index+30]; }
	public void set_GRID_UB_Power_dBm(int index, int value) { m_db[index+30] = value; }
	public int get_GRID_UB_Proto(int index) { return m_db[index+54]; }
	public void set_GRID_UB_Proto(int index, int value) { m_db[index+54] = value; }
	/// <summary>
	/// Bit 0 of the proto word flags 50494 and bit 1 flags 50607. The setters change only their own
	/// bit, so clearing 50494 on a value of 3 leaves 2.
	/// </summary>
	public bool get_GRID_UB_Proto_50494(int index) { return (get_GRID_UB_Proto( index ) & 1) != 0 ? true : false; }
	public void set_GRID_UB_Proto_50494(int index, bool value) {
		if( value )
			set_GRID_UB_Proto( index, get_GRID_UB_Proto( index ) | 1 );
		else
			set_GRID_UB_Proto( index, get_GRID_UB_Proto( index ) & ~1 );
	}
	public bool get_GRID_UB_Proto_50607(int index) { return (get_GRID_UB_Proto( index ) & 2) != 0 ? true : false; }
	public void set_GRID_UB_Proto_50607(int index, bool value) {
		if( value )
			set_GRID_UB_Proto( index, get_GRID_UB_Proto( index ) | 2 );
		else
			set_GRID_UB_Proto( index, get_GRID_UB_Proto( index ) & ~2 );

	}
	public int get_GRID_UB_Number(int index) { return m_db[index+78]; }
	public void set_GRID_UB_Number(int index, int value) { m_db[index+78] = value; }
	public int get_GRID_UB_BW(int index) { return ( m_db[index+102] / 1000 ); }
	public void set_GRID_UB_BW(int index, int value) { m_db[index+102] = value  * 1000; }
	public int get_GRID_UB_PIN(int index) { return m_db[index+126]; }
	public void set_GRID_UB_PIN(int index, int value) { m_db[index+126] = value; }
	public int get_FixedGrid_Input_Port(int index) { return m_db[index+150]; }
	public void set_FixedGrid_Input_Port(int index, int value) { m_db[index+150] = value; }
	public int get_FixedGrid_Input_Freq(int index) { return ( m_db[index+174] / 1000 ); }
	public void set_FixedGrid_Input_Freq(int index, int value) { m_db[index+174] = value * 1000; }
	/// <summary>
	/// A single int between the fixed-grid and alignment blocks, not indexed per band.
	/// </summary>
	public int GRID_UB_SpectralInv { get { return m_db[198]; } set { m_db[198] = value; } }

	public int get_AlignmentMode_Input_Port(int index) { return m_db[index+199]; }
	public void set_AlignmentMode_Input_Port(int index, int value) { m_db[index+199] = value; }
	public int get_AlignmentMode_Input_Freq(int index) { return ( m_db[index+223] / 1000 ); }
	public void set_AlignmentMode_Input_Freq(int index, int value) { m_db[index+223] = value * 1000; }
	public int get_AlignmentMode_UBs_CenterFreq(int index) { return ( m_db[index+247] / 1000 ); }
	public void set_AlignmentMode_UBs_CenterFreq(int index, int value) { m_db[index+247] = value * 1000; }
	public int get_AlignmentMode_UBs_BW(int index) { return ( m_db[index+271] / 1000 ); }
	public void set_AlignmentMode_UBs_BW(int index, int value) { m_db[index+271] = value * 1000; }

	/// <summary>
	/// C# code reaches this indexer as obj[i]; the attribute only names it for other .NET
	/// languages. It covers m_db[295] to m_db[302], so index 0 to 7 stays clear of the scalars from
	/// 303 on.
	/// </summary>
	[System.Runtime.CompilerServices.IndexerName("InputBank_PortMapping")]
	public int this[int index] { get { return m_db[index+295]; } set { m_db[index+295] = value; } }

	public int AlignmentMode_AGC_Status { get { return m_db[303]; } set { m_db[303] = value; } }
	public int AlignmentMode_FixedAGC_Value { get { return m_db[304]; } set { m_db[304] = value; } }
	public int Legacy_OutputPower_dBm { get { return m_db[305]; } set { m_db[305] = value; } }
	public int gpadcThreshold_High { get { return m_db[306]; } set { m_db[306] = value; } }
	public int gpadcThreshold_Low { get { return m_db[307]; } set { m_db[307] = value; } }
	public int Customized_Settings_1 { get { return m_db[308]; } set { m_db[308] = value; } }
	/// <summary>
	/// Reads and writes bit 1 (value 2) of Customized_Settings_1, keeping its other bits.
	/// </summary>
	public bool Customized_Settings_RS232 {
		get {
			return (Customized_Settings_1 & 2) != 0 ? true : false;
		} set {
			if( value )
				Customized_Settings_1 |= 2;
			else
				Customized_Settings_1 &= ~2;
		}
	}
	public int ConfigNB_EN50494 { get { return m_db[309]; } set { m_db[309] = value; } }

	/// <summary>
	/// Copies element by element into a fresh array, so later edits to m_db do not reach the
	/// backup.
	/// </summary>
	public void backup() {
		m_backup = new int[m_db.Length];

		for( int index = 0; index < m_db.Length; index++ )
			m_backup[index] = m_db[index];
	}

	/// <summary>
	/// Needs a prior backup, because it throws while m_backup is still null. m_db gets a new array,
	/// so the same backup can be restored again later.
	/// </summary>
	public void restore() {
		m_db = new int[m_backup.Length];

		for( int index = 0; index < m_backup.Length; index++ )
			m_db[index] = m_backup[index];
	}

	/// <summary>
	/// Entries keep their GRID_UB_Number, so after sorting a slot's number may no longer match its
	/// position. reorder on the next load puts them back in number order.
	/// </summary>
	public void sort() {
		Entry[] entries = null;
		int[] frequencies = null;

		// get UB entries into a new array, and get frequencies as a sorting key
		entries = new Entry[UB_MAX];
		// Array.Sort with a keys array moves each entry along with its key. It is not a stable
		// sort, so entries with equal frequencies may swap places.
		frequencies = new int[UB_MAX];
		for( int index = 0; index < UB_MAX; index++ ) {

			// sorting key
			frequencies[index] = get_GRID_UB_Freq( index );
			// Slots with frequency 0 get a key above CDevice.FREQ_MAX so they sort last. For
			// example, keys 1400, 0, 1200 become 1400, FREQ_MAX+1, 1200, and the order becomes
			// 1200, 1400, empty.
			if( frequencies[index] == 0 ) frequencies[index] = CDevice.FREQ_MAX + 1;

			// backup entry
			entries[index] = getUBEntry( index );
		}

		// do the sorting
		Array.Sort( frequencies, entries );

		// set new entries back into the database
		for( int index = 0; index < UB_MAX; index++ ) {

			// set entry
			setUBEntry( index, entries[index] );
		}
	}

	/// <summary>
	/// Mirrors load by applying swap to m_db before CSerialize.serialize. Output is always in the
	/// full SIZE layout, even when an RC15 image was loaded.
	/// </summary>
	public byte[] serialize() {
		return CSerialize.serialize( CSerialize.swap( m_db ) );
	}
	#endregion

	#region Private members

	/// <summary>
	/// Only the binary reader accepts exactly SIZE, while the text reader also accepts SIZE_RC15. A
	/// rejected reader is closed here, and the accepted one is returned open for the caller to read
	/// and close.
	/// </summary>
	private IFile probe(string file) {
		IFile bcfg = null;

		// probe binary file first
		bcfg = new CBinaryFile( file );
		if( bcfg.Length == SIZE )
			return bcfg;

		// probe text file
		bcfg.close();
		bcfg = new CConfigFile( file );
		if( bcfg.Length == SIZE )
			return bcfg;
		else if( bcfg.Length == SIZE_RC15 )
			return bcfg;

		bcfg.close();

		return null;
	}

	/// <summary>
	/// Collects the twelve per-band fields of one slot through the public getters, so frequencies
	/// and bandwidths come back divided by 1000. A round trip through setUBEntry therefore drops
	/// any remainder below 1000.
	/// </summary>
	private Entry getUBEntry(int index) {
		Entry entry = null;

		entry = new Entry();
		entry.GRID_UB_Freq = get_GRID_UB_Freq( index );
		entry.GRID_UB_Power_dBm = get_GRID_UB_Power_dBm( index );
		entry.GRID_UB_Proto = get_GRID_UB_Proto( index );
		entry.GRID_UB_Number = get_GRID_UB_Number( index );
		entry.GRID_UB_BW = get_GRID_UB_BW( index );
		entry.GRID_UB_PIN = get_GRID_UB_PIN( index );
		entry.FixedGrid_Input_Port = get_FixedGrid_Input_Port( index );
		entry.FixedGrid_Input_Freq = get_FixedGrid_Input_Freq( index );
		entry.AlignmentMode_Input_Port = get_AlignmentMode_Input_Port( index );
		entry.AlignmentMode_Input_Freq = get_AlignmentMode_Input_Freq( index );
		entry.AlignmentMode_UBs_CenterFreq = get_AlignmentMode_UBs_CenterFreq( index );
		entry.AlignmentMode_UBs_BW = get_AlignmentMode_UBs_BW( index );

		return entry;
	}

	private void setUBEntry(int index, Entry e) {

		// set blank entry if null
		if( e == null ) {
			// A null entry becomes a blank slot with every field 0 and its number set to index +
			// 1, so slot 4 gets number 5.
			e = new Entry();
			e.GRID_UB_Number = index + 1;
		}

		// put db entry
		set_GRID_UB_Freq( index, e.GRID_UB_Freq );
		set_GRID_UB_Power_dBm( index, e.GRID_UB_Power_dBm );
		set_GRID_UB_Proto( index, e.GRID_UB_Proto );
		set_GRID_UB_Number( index, e.GRID_UB_Number );
		set_GRID_UB_BW( index, e.GRID_UB_BW );
		set_GRID_UB_PIN( index, e.GRID_UB_PIN );
		set_FixedGrid_Input_Port( index, e.FixedGrid_Input_Port );
		set_FixedGrid_Input_Freq( index, e.FixedGrid_Input_Freq );
		set_AlignmentMode_Input_Port( index, e.AlignmentMode_Input_Port );
		set_AlignmentMode_Input_Freq( index, e.AlignmentMode_Input_Freq );
		set_AlignmentMode_UBs_CenterFreq( index, e.AlignmentMode_UBs_CenterFreq );
		set_AlignmentMode_UBs_BW( index, e.AlignmentMode_UBs_BW );
	}

	private class Entry {
		public int GRID_UB_Freq;
		public int GRID_UB_Power_dBm;
		public int GRID_UB_Proto;
		public int GRID_UB_Number;
		public int GRID_UB_BW;
		public int GRID_UB_PIN;
		public int FixedGrid_Input_Port;
		public int FixedGrid_Input_Freq;
		public int AlignmentMode_Input_Port;
		public int AlignmentMode_Input_Freq;
		public int AlignmentMode_UBs_CenterFreq;
		public int AlignmentMode_UBs_BW;
	}

	private int[] m_db;
	private int[] m_backup;

	//  pre 1.4 database loading routine
	private int load(byte[] cfg) {
		int ro = 0;
		byte[] buf = null;

		// check db
		if( cfg == null || (cfg.Length != SIZE && cfg.Length != SIZE_RC15) )
			return -1;

		// check if this is a 1.3RC15 database
		if( cfg.Length == SIZE_RC15 ) {
			// Rebuilds a SIZE image in three parts. It copies the first 120 bytes (ints 0 to 29),
			// then writes the four bytes at offset 1124 twenty-four times, then copies the
			// remaining 1024 bytes, giving 120 + 96 + 1024 = 1240. The inserted block lands at
			// ints 30 to 53, the power slots, and shifts everything after it by 24 ints.
			buf = new byte[SIZE];

			// copy config and aeeprom databases
			for(
				int i = 0; i < 120; i++
			) { buf[ro] = cfg[ro]; ro++; }

			// copy range frames
			int so = 1124;
			for( int i = 0; i < UB_MAX; i++ ) {
				buf[ro] = cfg[so + 0]; ro++;
				buf[ro] = cfg[so + 1]; ro++;
				buf[ro] = cfg[so + 2]; ro++;
				buf[ro] = cfg[so + 3]; ro++;
			}

			// copy the rest
			for(
				int i = 120;
				i < cfg.Length; i++
			) buf[ro++] = cfg[i];

			// switch to the new buffer
			cfg = buf;
		}

		// serialize and swap db
		m_db = CSerialize.swap(
			CSerialize.serialize( cfg )
		);

		// reorder the UB entries
		reorder();

		// success
		return 0;
	}

	/// <summary>
	/// Moves each slot to position GRID_UB_Number - 1. For example, if slot 0 holds number 3 and
	/// slot 1 holds number 1, slot 2 gets slot 0's data, slot 0 gets slot 1's, and slot 1 becomes
	/// blank with number 2. Numbers outside 1 to 24 are dropped, and when two slots share a number
	/// the later one wins. When no slot has a valid number, the array is left as loaded.
	/// </summary>
	private void reorder() {
		Entry e = null;
		Entry[] entries = null;
		int index = 0;
		int count = 0;

		// get UB entries into a new array
		entries = new Entry[UB_MAX];
		for( int i = 0; i < UB_MAX; i++ ) {

			// backup entry
			e = getUBEntry( i );

			// convert user number into index
			index = e.GRID_UB_Number - 1;

			// sanity check before restoring backup entry
			if( index >= 0 && index < UB_MAX ) {
				count++;
				entries[index] = e;
			}
		}

		// if there were valid entries, set new entries back into the database
		if( count > 0 ) {
			for( int i = 0; i < UB_MAX; i++ ) {

				// set entry
				setUBEntry( i, entries[i] );
			}
		}
	}

	#endregion
}
