/*
 * Carries one notification from CEventSource to its subscribers. The type field says which payload
 * field holds meaningful data, and the other fields keep their defaults. The constructor allocates
 * a progressBars instance only for PROGRESS_BAR messages.
 */
using System;

public class CNotifyMsg
{
    public enum TYPE
    {
        PROGRESS_BAR,
        DLL_VERSION,
        PROG_FIRMWARE,
        PROG_TIMING,
        PROG_STATUS,
        PROG_VOLTAGES,
        PROG_NOT_POWERED,
        DEV_PROBE,
        DEV_GET_CONFIG,
        DEV_SW_VERSION,
        DEV_CFG_VERSION,
        DEV_TEMPERATURE,
        DEV_PORT,
        DEV_FACT_DFLTS,
        USER_BAND,
        RECEIVED_FRAME
    }

    public TYPE type;
    public UInt32 version;
    public UInt16 firmware;
    public Boolean result;
    public int temperature;
    public int port;
    public progressBars pb;
    public Status status;
    public UserBand ub;
    public ProbeData probeData;
    public Byte[] data;
    public int[] timings;
    public double[] voltages;

    public class progressBar
    {
        public String text;
        public int percent;
        public bool visible;
    }

    /// <summary>
    /// global starts allocated and elementary starts null, so code that reads elementary must check
    /// it first.
    /// </summary>
    public class progressBars
    {
        public bool visible = true;
        public String warning = null;
        public progressBar elementary = null;
        public progressBar global = new progressBar();
        public double bitrate = 0;
    }

    public CNotifyMsg(TYPE type)
    {
        this.type = type;
        this.version = 0;
        this.firmware = 0;
        this.result = false;
        // Messages of every other type leave pb null, so a handler must not touch pb unless type
        // is PROGRESS_BAR.
        this.pb = (type == TYPE.PROGRESS_BAR) ? new progressBars() : null;
        this.status = null;
        this.ub = null;
        this.probeData = null;
        this.data = null;
        this.timings = null;
        this.voltages = null;
    }
}
