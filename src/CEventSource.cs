/*
 * Turns property assignments and protected calls into typed notifications for subscribers. Each
 * setter or helper builds one CNotifyMsg, tagged with a TYPE and with the matching payload field
 * filled in, and hands it to fire. fire invokes the private event N synchronously on the calling
 * thread. Public setters carry values that callers push in, while the protected members are for
 * derived classes to report results. Messages sent while nobody has subscribed are dropped.
 */
using System;

public class CEventSource
{
    public virtual bool Console
    {
        set
        {
        }
    }
   /**
    * Notifications will be sent to registered listeners.
    */
    public void subscribe(Notification notification)
    {
        // Standard delegate combining applies, so subscribing the same handler twice makes it run
        // twice per message.
        N += notification;
    }

    public void unsubscribe(Notification notification)
    {
        // Removes one occurrence of the handler, and does nothing if that handler was never added.
        N -= notification;
    }

   /**
    * Perform action: set progress bar's position.
    */
    public int Progress
    {
        set
        {
            // Passing null text means the progress bar shows no label until percent reaches 100,
            // when it becomes "Ready".
            this.progress(null, value);
        }
    }

   /**
    * Perform action: set progress bars.
    */
    public CNotifyMsg.progressBars ProgressBars
    {
        set
        {
            CNotifyMsg msg = null;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.PROGRESS_BAR);
            // Replaces the progressBars instance that the constructor created for PROGRESS_BAR
            // messages with the caller's own.
            msg.pb = value;
            this.fire(msg);
        }
    }

   /**
    * Perform action: set User Band data.
    */
    public UserBand UB
    {
        set
        {
            CNotifyMsg msg = null;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.USER_BAND);
            msg.ub = value;
            this.fire(msg);
        }
    }

   /**
    * Perform action: set temperature data.
    */
    public int Temperature
    {
        set
        {
            CNotifyMsg msg = null;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.DEV_TEMPERATURE);
            msg.temperature = value;
            this.fire(msg);
        }
    }

   /**
    * Perform action: set output port.
    */
    public int OutputPort
    {
        set
        {
            CNotifyMsg msg = null;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.DEV_PORT);
            msg.port = value;
            this.fire(msg);
        }
    }

    /**
    * Perform action: set device SW and HW version.
    */
    public byte[] SwVersion
    {
        set
        {
            CNotifyMsg msg = null;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.DEV_SW_VERSION);
            msg.data = value;
            this.fire(msg);
        }
    }

    /**
    * Perform action: set device CFG version.
    */
    public byte[] CfgVersion
    {
        set
        {
            CNotifyMsg msg = null;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.DEV_CFG_VERSION);
            msg.data = value;
            this.fire(msg);
        }
    }

   /**
    * Perform action: set power status.
    */
    public bool Powered
    {
        set
        {
            CNotifyMsg msg = null;
            // Only a false value sends anything (a PROG_NOT_POWERED message), so setting true is
            // silent.
            if (value == false)
            {
                msg = new CNotifyMsg(CNotifyMsg.TYPE.PROG_NOT_POWERED);
                this.fire(msg);
            }
        }
    }

   /**
    * Perform action: reset factory defaults.
    */
    public bool FactoryDefaults
    {
        set
        {
            CNotifyMsg msg = null;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.DEV_FACT_DFLTS);
            msg.result = value;
            this.fire(msg);
        }
    }


   /**
    * Retrieve version.
    */
    protected void version(UInt32 version)
    {
        CNotifyMsg msg = null;
        msg = new CNotifyMsg(CNotifyMsg.TYPE.DLL_VERSION);
        msg.version = version;
        this.fire(msg);
    }

   /**
    * Retrieve firmware.
    */
    protected void firmware(ushort firmware)
    {
        CNotifyMsg msg = null;
        msg = new CNotifyMsg(CNotifyMsg.TYPE.PROG_FIRMWARE);
        msg.firmware = firmware;
        this.fire(msg);
    }

   /**
    * Retrieve status.
    */
    protected void status(Status status)
    {
        CNotifyMsg msg = null;
        // A null status sends no message at all, unlike newData or Answer, which fire even when
        // their payload is null.
        if (status == null) return;
        msg = new CNotifyMsg(CNotifyMsg.TYPE.PROG_STATUS);
        msg.status = status;
        this.fire(msg);
    }

   /**
    *Retrieved new data from EEPROM 
    */
    protected void newData(byte[] data)
    {
        CNotifyMsg msg = null;
        msg = new CNotifyMsg(CNotifyMsg.TYPE.DEV_GET_CONFIG);
        msg.data = data;
        this.fire(msg);
    }

   /**
    * Support progress indicator
    */
    protected void progress(string text, int percent)
    {
        CNotifyMsg msg = null;
        msg = new CNotifyMsg(CNotifyMsg.TYPE.PROGRESS_BAR);
        // This relies on the constructor allocating pb and pb.global for PROGRESS_BAR, so these
        // writes need no null checks.
        msg.pb.global.text = text;
        msg.pb.global.percent = percent;
        msg.pb.global.visible = true;
        // Out-of-range values are clamped: -5 sends 0 and stays visible, while 150 sends 100 with
        // text "Ready" and the bar hidden.
        if (percent < 0) msg.pb.global.percent = 0;
        if (percent >= 100)
        {
            msg.pb.global.percent = 100;
            msg.pb.global.text = "Ready";
            msg.pb.global.visible = false;
        }
        this.fire(msg);
    }

    protected ProbeData Probe
    {
        set
        {
            CNotifyMsg msg = null;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.DEV_PROBE);
            msg.probeData = value;
            this.fire(msg);
        }
    }

    protected int[] Timings
    {
        set
        {
            CNotifyMsg msg = null;
            // A null array suppresses the notification, so subscribers never see a PROG_TIMING
            // message without timings.
            if (value == null) return;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.PROG_TIMING);
            msg.timings = value;
            this.fire(msg);
        }
    }

    protected double[] Voltages
    {
        set
        {
            CNotifyMsg msg = null;
            if (value == null) return;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.PROG_VOLTAGES);
            msg.voltages = value;
            this.fire(msg);
        }
    }

    protected byte[] Answer
    {
        set
        {
            CNotifyMsg msg = null;
            msg = new CNotifyMsg(CNotifyMsg.TYPE.RECEIVED_FRAME);
            msg.data = value;
            this.fire(msg);
        }
    }


    /**********************************************************************************
     * Implementation.
     */
    private event Notification N;

    private void fire(CNotifyMsg msg)
    {
        // Without this check, invoking an event with no handlers would throw a
        // NullReferenceException.
        if (this.N != null)
        {
            this.N(msg);
        }
    }
}
