/*
 * Runs a request loop that takes CRequest objects from a shared CShMem and dispatches each to the
 * CPic programmer or to the CDiSEqC link built on it. Results are reported through inherited
 * members such as Progress, Answer and newData. entryPoint must run first, because it creates
 * m_DiSEqC and reports driver and firmware versions before serving requests. Each handled request
 * is released back to m_shmem after Progress returns to 100. Configuration writes go either
 * straight to the device as frames or into the programmer's I2C EEPROM.
 */
using System;

public class CWorker: CEventSource, INotify {
	#region Public members

	public CWorker(CShMem shmem) {
		m_shmem = shmem; m_DiSEqC = null; m_pic = new CPic();
	}

	public override bool Console { set { m_pic.Console = value; } }

	public void entryPoint() {
		CRequest request = null;
		ProbeData probe = null;
		bool running = true;

		// The worker passes itself as the notify target, so frames exchanged by CDiSEqC reach
		// onSend and onReceive.
		m_DiSEqC = new CDiSEqC( this, m_pic );
		version( m_pic.driver() );
		ushort firmwareVersion = m_pic.firmware();
		firmware( firmwareVersion );
		Progress = 100;

		while( running ) {
			probe = null;
			// A null from get means no request is waiting, and the loop simply checks again. A
			// request is released only after it is handled.
			if( ( request = m_shmem.get() ) != null ) {
				progress( request.ToString(), 0 );
				switch( request.type ) {
					// EXIT still goes through Progress and release below before the loop ends.
					case CRequest.TYPE.EXIT:
						running = false; break;
					case CRequest.TYPE.LIST:
						break;

					#region PIC cases
					case CRequest.TYPE.PROGRAMMER_FIRMWARE:
						firmware( m_pic.firmware() );
						break;
					case CRequest.TYPE.PROGRAMMER_RESET:
						m_pic.resetProgrammer(); break;
					case CRequest.TYPE.PROGRAMMER_READ_CONFIG:
						newData( m_DiSEqC.loadDsqFile() ); break;
					case CRequest.TYPE.PROGRAMMER_WRITE_CONFIG:
						writeConfig( TARGET.PROGRAMMER, request.device, request.compression, request.data );
						break;
					case CRequest.TYPE.PROGRAMMER_STATUS:
						status( m_pic.status() ); break;
					case CRequest.TYPE.PROGRAMMER_COMMAND:
						m_pic.sendCmd( request.cfg ); break;
					case CRequest.TYPE.PROGRAMMER_GET_TIMINGS:
						Timings = m_pic.Timings; break;
					case CRequest.TYPE.PROGRAMMER_SET_TIMINGS:
						m_pic.Timings = request.timings; break;
					case CRequest.TYPE.PROGRAMMER_GET_VOLTAGES:
						Voltages = m_pic.Voltages; break;

					case CRequest.TYPE.UB_STATUS:
						m_DiSEqC.ubStatus(); break;
					case CRequest.TYPE.UB_SET:
						setUserBand( request.ub ); break;
					#endregion

					#region DiSEqC cases
					case CRequest.TYPE.DEVICE_PROBE: {
						probe = m_DiSEqC.probe();
						break;
					}
					case CRequest.TYPE.DEVICE_RESET:
						m_DiSEqC.reset( request.forceReset ); break;
					case CRequest.TYPE.DEVICE_READ_CONFIG:
						readConfig(); break;
					case CRequest.TYPE.DEVICE_WRITE_CONFIG:
						writeConfig( TARGET.DEVICE, request.device, request.compression, request.data );
						break;
					case CRequest.TYPE.DEVICE_SW_VERSION:
						m_DiSEqC.getSwVersion(); break;
					case CRequest.TYPE.DEVICE_CFG_VERSION:
						m_DiSEqC.getCfgVersion(); break;
					case CRequest.TYPE.DEVICE_GPADC:
						m_DiSEqC.setGPADC( request.band ); break;
					case CRequest.TYPE.DEVICE_TEMPERATURE:
						m_DiSEqC.getTemperature(); break;
					case CRequest.TYPE.DEVICE_SEND_DSQ:
						m_DiSEqC.sendDsqFile( request.filename, request.device ); break;
					case CRequest.TYPE.DEVICE_AGC:
						m_DiSEqC.setAGC( request.frequency, request.polarization ); break;
					case CRequest.TYPE.DEVICE_SEND_FRAME:
						sendFrame( request.frame ); break;
					case CRequest.TYPE.DEVICE_SEND_FILTER:
						m_DiSEqC.sendReceive( request.filter, this ); break;
					case CRequest.TYPE.DEVICE_RESET_DB:
						factoryDefaults(); break;
					#endregion

					#region script cases
					case CRequest.TYPE.TEST: {
						script( request.filename );
						break;
					}
					#endregion

					// DEVICE_PING has no handler of its own, so it falls into the default log line
					// along with any unknown type.
					case CRequest.TYPE.DEVICE_PING:
					default: System.Console.WriteLine( "[CWorker] Invalid request {0}", request.type ); break;
				}
				Progress = 100;
				m_shmem.release();
				// Probe is assigned only after release, and only when a DEVICE_PROBE request
				// returned data.
				if( probe != null )
					Probe = probe;
			}
		}

		System.Console.WriteLine( "[CWorker] Bye ..." );
	}

	public virtual void onSend(byte[] data) {
	}

	/// <summary>
	/// Copies the first size bytes, so size must not exceed data.Length, and publishes them as
	/// Answer.
	/// </summary>
	public virtual void onReceive(byte[] data, int size) {
		byte[] buf = null;

		buf = new byte[size];
		for( int i = 0; i < size; i++ ) buf[i] = data[i];
		Answer = buf;
	}

	#endregion

	#region Private members

	private void readConfig() {
		byte[] buf = null;

		// A negative result from getConfig sends null to newData instead of a partial buffer.
		buf = new byte[448];
		if( m_DiSEqC.getConfig( buf, 0 ) < 0 ) buf = null;
		newData( buf );
	}

	private void sendFrame(CFrame frame) {
		int size = 0;
		byte[] buf = null;

		buf = null;
		// A result of zero or less from sendFrame leaves Answer null. Otherwise the first size
		// bytes of frame.Receive are copied.
		if( ( size = m_pic.sendFrame( frame ) ) > 0 ) {
			buf = new byte[size];
			for( int i = 0; i < size; i++ ) buf[i] = frame.Receive[i];
		}
		Answer = buf;
	}

	private void writeConfig(TARGET target, DEVICE dev, COMPRESSION compression, byte[] data) {
		byte[] com = null;
		CFrame[] frame = null;

		// encode if requested
		com = null;
		// Only RLE compresses; any other mode sends data unchanged.
		switch( compression ) {
			case COMPRESSION.RLE: com = CRle.encode( data ); break;
		}

		// sanity check, discard compression if its buffuer overflows the destination one
		if( com == null || com.Length > data.Length ) {
			compression = COMPRESSION.NONE;
			com = data;
		}

		// generate frame
		frame = m_DiSEqC.getConfig( dev, compression, com );

		// send
		send( target, frame );
	}

	private void send(TARGET target, CFrame[] frame) {
		string error = null;
		int ro = 0;
		byte[] buf = null;

		// check frame
		error = "Updating the Configuration failed";
		if( frame == null ) {
			CPopUp.warn( error );

		// copy frame to device
		} else if( target == TARGET.DEVICE ) {
			// Frames go out in order, and the first negative result stops with a warning and skips
			// the reset. For four frames Progress runs 0, 25, 50, 75, then entryPoint sets 100.
			for( int i = 0; i < frame.Length; i++ ) {
				if( m_pic.sendFrame( frame[i] ) < 0 ) {
					CPopUp.warn( error );
					return;
				}
				Progress = ( i * 100 ) / frame.Length;
			}
			// The device is reset with force set to true only after every frame went through.
			m_DiSEqC.reset( true );

		// copy frames to E2
		} else if( target == TARGET.PROGRAMMER ) {

			// frame count cannot be higher than 255, because it fits only in one byte
			if( ( frame.Length & ~0xff ) != 0 ) {
				CPopUp.warn( error );

			// send preamble
			} else {
				// The EEPROM layout from offset 0 is a count byte, then each frame as a length
				// byte followed by its bytes, then a 0 byte. Two frames of 5 and 7 bytes give 2,
				// 5, five bytes, 7, seven bytes, 0. ro advances by what each write returns.
				buf = new byte[1];
				buf[0] = (byte)( frame.Length & 0xFF );
				ro += m_pic.write( EEPROM.EEPROM_I2C, ro, buf );

				// send frames loop
				for( byte index = 0; index < frame.Length; index++ ) {
					// Each frame length is stored in one byte, like the count. A byte loop index
					// is enough because the check above keeps frame.Length at 255 or less.
					buf[0] = (byte)frame[index].Send.Length;
					ro += m_pic.write( EEPROM.EEPROM_I2C, ro, buf );
					ro += m_pic.write( EEPROM.EEPROM_I2C, ro, frame[index].Send );
					Progress = ( index * 100 ) / frame.Length;
				}

				// send postamble
				buf[0] = (byte)0;
				// The return of this terminating write is not added to ro, since nothing follows
				// it.
				m_pic.write( EEPROM.EEPROM_I2C, ro, buf );
			}

		} else {
			CPopUp.warn( error );
		}
	}

	/// <summary>
	/// Null entries in req are skipped, and the others go to ubSet in array order.
	/// </summary>
	private void setUserBand(UserBandRequest[] req) {
		for( int i = 0; i < req.Length; i++ ) {
			if( req[i] == null ) continue;
			m_DiSEqC.ubSet( req[i] );
		}
	}

	/// <summary>
	/// FactoryDefaults is published before any dialog. A successful reset offers to read the
	/// configuration back through readConfig.
	/// </summary>
	private void factoryDefaults() {
		bool valid = false;

		// reset eeprom database to default
		valid = m_DiSEqC.factoryDefaults();

		// notify results
		FactoryDefaults = valid;
		if( valid ) {
			if( CPopUp.yesNo( "The Unicable II device is back to its Factory Defaults\nWould you like to read its configuration ?" ) ) {
				readConfig();
			}
		} else {
			CPopUp.warn( "Resetting the Unicable II device to its factory defaults failed" );
		}
	}

	private void script(string filename) {
		// The CScript instance is not stored, and the worker keeps no reference to it after this
		// call.
		new CScript( filename, m_pic, m_DiSEqC );
	}
	#endregion

	#region Private variables

	private CShMem m_shmem;
	private CPic m_pic;
	private CDiSEqC m_DiSEqC;

	#endregion
}
