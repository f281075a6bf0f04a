using System;

public class CRle {
	/// <summary>
	/// Format: a byte equal to the previous one is followed by a count of further repeats, e.g. 5 5
	/// 2 decodes to 5 5 5 5.
	/// </summary>
	public static byte[] decode(byte[] data) {
		int ri = 0;
		int wi = 0;
		int b = 0;
		int q = -1;
		byte[] buf = null;

		// get decoded buffer size and check data sanity
		while( ri < data.Length ) {

			// read data
			b = data[ri]; ri++; wi++;

			// detect run
			if( b == q ) {
				wi += data[ri]; ri++;
			} else {
				q = b;
			}
		}

		// allocate decoded buffer
		buf = new byte[wi];

		// reset read and write indexes
		ri = 0;
		wi = 0;

		// decode
		q = -1;
		while( ri < data.Length ) {

			// read data
			b = data[ri]; ri++;

			// write decoded data
			buf[wi] = (byte)b; wi++;

			// detect run
			if( b == q ) {
				byte l = data[ri]; ri++;

				// decode run
				while( l != 0 ) {

					// write decoded data
					buf[wi] = (byte)b; wi++;

					// next byte
					l--;
				}
			} else {
				q = b;
			}
		}

		// done
		return buf;
	}

	/// <summary>
	/// Returns null when the encoding would not be shorter than the input, so callers must fall
	/// back to raw data.
	/// </summary>
	public static byte[] encode(byte[] data) {
		int ri = 0;
		int wi = 0;
		int b = 0;
		int q = -1;
		int n = -1;
		byte[] buf = null;


		// allocate encoded buffer
		buf = new byte[data.Length];

		// encode
		while( ri < data.Length ) {

			// read data
			b = data[ri]; ri++;

			// write encoded data
			buf[wi] = (byte)b; wi++;

			// check encoded buffer overflow
			if( wi >= data.Length )
				return null;

			// detect run
			if( b == q ) {
				n = 0;
				while( ri < data.Length ) {

					// read data
					b = data[ri]; ri++;

					// detect end of run
					if( b == q ) {
						n++;

						// too long a run, split in chunks
						if( n == 255 ) {

							// write encoded data
							buf[wi] = (byte)n; wi++; n = -1;

							// check encoded buffer overflow
							if( wi >= data.Length )
								return null;

							break;
						}
					} else {

						// check encoded buffer overflow
						if( wi+2 >= data.Length )
							return null;

						// write encoded data
						buf[wi] = (byte)n; wi++;
						buf[wi] = (byte)b; wi++;

						// reset state
						n = -1;
						q = b;
						break;
					}
				}
			} else {
				n = -1;
				q = b;
			}
		}

		// write the count of a run still open, even a count of 0
		if( n >= 0 ) {
			buf[wi] = (byte)n; wi++;
		}

		// trim unused encoded buffer
		Array.Resize<byte>( ref buf, wi );

		// done
		return buf;
	}
}
