/*
 * Passes one request at a time from a producer to a consumer thread through a single slot locked
 * with Monitor on this object. post fills the slot only when empty, get blocks until something is
 * there and returns it without removing it, and release then advances to the request's Next,
 * working through chained requests.
 */
using System;

using System.Threading;

public class CShMem {
    private CRequest		m_req;
		
    public CShMem() {
		m_req = null;
    }

    public int post(CRequest req) {
        int ret = -1;
        Monitor.Enter(this);
        if (m_req == null) {
            m_req = req;
            Monitor.Pulse(this);
            ret = 0;
		} 
        else {
            Console.WriteLine("BUSY: "+m_req.ToString());
        }
        Monitor.Exit(this); 
        return ret;
    }

	//	wait until there is a request that can be handled
	public CRequest get() {
        CRequest req = null;
        bool endProcess;
		System.Threading.ThreadInterruptedException exception = null;
		req = null;
		endProcess = false; 
		
		Monitor.Enter(this);
		// check for empty buffer
		if(m_req == null) { 
			try {
				Monitor.Wait(this);
			} 
			catch(System.Threading.ThreadInterruptedException e) {
				exception = e;
				Console.WriteLine("ProcessMessage interrupted {0}", exception.ToString());
				endProcess = true;
			}
		}
		if (!endProcess) {
			req = m_req; 
		}		
		Monitor.Exit(this);
		return req;
	}
	
	//	release this slot
	public void release() {
		Monitor.Enter(this);
		m_req = m_req.Next;
		Monitor.Exit(this);
	}
}
