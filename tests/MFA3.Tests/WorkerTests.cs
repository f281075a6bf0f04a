/*
 * Runs CWorker jobs on the test thread through Rig, which posts a chain of requests ending in EXIT
 * and collects every notification, then checks the last message of each type. Settings that the
 * worker reads when it is built are switched by environment variables around the Rig constructor.
 * Tests in the assembly run one at a time, since environment variables and the static dialog timer
 * of Rig.answer are shared across the process.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The worker's jobs, through CShMem and CWorker against the stand-in programmer and device.
/// </summary>
public class WorkerTests
{
    private static CDevice device(int item)
    {
        return Array.Find(CCatalogue.create(), dev => dev.Item == item);
    }

    /// <summary>
    /// A worker whose stand-in is made under the given setting.
    /// </summary>
    private static Rig with(string setting, string value)
    {
        // The variable is cleared in finally even when construction throws, so it is set only
        // while the Rig is being built.
        Environment.SetEnvironmentVariable(setting, value);
        try { return new Rig(); } finally { Environment.SetEnvironmentVariable(setting, null); }
    }

    [Fact]
    public void Programmer_answers_its_commands()
    {
        Rig rig = new Rig();
        // One chain sets 18 V, reads the status and voltages, sets five timings and reads them
        // back; notifications keep the order of the requests, so last finds each answer.
        rig.run(new CRequest(CFG.CFG_SET_18V), new CRequest(CRequest.TYPE.PROGRAMMER_STATUS),
            new CRequest(CRequest.TYPE.PROGRAMMER_GET_VOLTAGES),
            new CRequest(new int[] { 1, 2, 3, 1000, 5 }), new CRequest(CRequest.TYPE.PROGRAMMER_GET_TIMINGS));
        Assert.Equal(0x0102, rig.Messages.Find(m => m.type == CNotifyMsg.TYPE.PROG_FIRMWARE).firmware);
        Assert.Equal("18V, 22kHz OFF, LNB loop ON", rig.last(CNotifyMsg.TYPE.PROG_STATUS).status.ToString());
        Assert.Equal(18.0, rig.last(CNotifyMsg.TYPE.PROG_VOLTAGES).voltages[0]);
        Assert.Equal(new int[] { 1, 2, 3, 1000, 5 }, rig.last(CNotifyMsg.TYPE.PROG_TIMING).timings);

        // After a reset the status no longer reports 18 V.
        rig.run(new CRequest(CRequest.TYPE.PROGRAMMER_RESET), new CRequest(CRequest.TYPE.PROGRAMMER_STATUS));
        Assert.False(rig.last(CNotifyMsg.TYPE.PROG_STATUS).status.sta_18V);
    }

    [Fact]
    public void Without_programmer_the_firmware_is_zero_and_no_status_comes()
    {
        Rig rig = with("MFA3_STUB_PROGRAMMER", "none");
        rig.run(new CRequest(CRequest.TYPE.PROGRAMMER_STATUS));
        // With the setting "none" the firmware reads as 0 and the status request produces no
        // PROG_STATUS, so last returns null.
        Assert.Equal(0, rig.last(CNotifyMsg.TYPE.PROG_FIRMWARE).firmware);
        Assert.Null(rig.last(CNotifyMsg.TYPE.PROG_STATUS));
        rig.run(new CRequest(CRequest.TYPE.DEVICE_PROBE));
        Assert.False(rig.last(CNotifyMsg.TYPE.DEV_PROBE).probeData.ping);
    }

    [Fact]
    public void Probe_finds_the_device_of_the_catalogue()
    {
        Rig rig = new Rig();
        rig.run(new CRequest(CRequest.TYPE.DEVICE_PROBE));
        ProbeData pd = rig.last(CNotifyMsg.TYPE.DEV_PROBE).probeData;
        Assert.True(pd.ping);
        // Every catalogue device checks the probe data, and exactly one, item 5151, must accept
        // it.
        Assert.Equal(new[] { 5151 }, Array.ConvertAll(Array.FindAll(CCatalogue.create(), dev => dev.probe(pd)), dev => dev.Item));
    }

    [Fact]
    public void A_maxlinear_device_is_told_by_its_probe()
    {
        Rig rig = with("MFA3_STUB_DEVICE", "maxlinear");
        rig.run(new CRequest(CRequest.TYPE.DEVICE_PROBE));
        ProbeData pd = rig.last(CNotifyMsg.TYPE.DEV_PROBE).probeData;
        // This probe has no nickname, and item 5224 alone accepts it.
        Assert.Null(pd.nickname);
        Assert.Equal(new[] { 5224 }, Array.ConvertAll(Array.FindAll(CCatalogue.create(), dev => dev.probe(pd)), dev => dev.Item));
    }

    [Theory]
    [InlineData(5151, CRequest.TYPE.DEVICE_WRITE_CONFIG, CRequest.TYPE.DEVICE_READ_CONFIG)]
    [InlineData(5132, CRequest.TYPE.PROGRAMMER_WRITE_CONFIG, CRequest.TYPE.PROGRAMMER_READ_CONFIG)]
    [InlineData(5224, CRequest.TYPE.PROGRAMMER_WRITE_CONFIG, CRequest.TYPE.PROGRAMMER_READ_CONFIG)]
    public void A_written_configuration_reads_back_equal(int item, CRequest.TYPE write, CRequest.TYPE read)
    {
        CDevice dev = device(item);
        dev.set_Frequency(3, 2280);
        byte[] image = dev.serialize(CDevice.WORKAROUND.NONE);
        Rig rig = new Rig();
        // The write carries the device type, the compression flag and the raw image, and the read
        // that follows must return the same bytes in DEV_GET_CONFIG.
        rig.run(new CRequest(write, dev.Type, dev.DB_Compression, image), new CRequest(read));
        Assert.Equal(image, rig.last(CNotifyMsg.TYPE.DEV_GET_CONFIG).data);
    }

    [Fact]
    public void User_bands_show_a_channel_change()
    {
        UserBandRequest ub = new UserBandRequest(2);
        ub.used = true;
        ub.t = 1150;
        ub.s = 3;
        Rig rig = new Rig();
        rig.run(new CRequest(CRequest.TYPE.UB_STATUS), new CRequest(new UserBandRequest[] { ub }));
        // The status gives one message per band and the change adds one more, 33 in all; the last
        // one (index 32) carries band 2 with t 1150 and s 3, while the status copy of band 2 is
        // still unused.
        UserBand[] bands = rig.Messages.FindAll(m => m.type == CNotifyMsg.TYPE.USER_BAND).ConvertAll(m => m.ub).ToArray();
        Assert.Equal(33, bands.Length);
        Assert.All(bands, band => Assert.True(band.available));
        Assert.False(bands[2].used);
        Assert.True(bands[32].used);
        Assert.Equal(2, bands[32].idx);
        Assert.Equal(1150, bands[32].t);
        Assert.Equal(3, bands[32].s);

        // A second change, on band 4 with t 2100, is also reported as used.
        UserBandRequest high = new UserBandRequest(4);
        high.used = true;
        high.t = 2100;
        rig.run(new CRequest(new UserBandRequest[] { high }));
        Assert.True(rig.last(CNotifyMsg.TYPE.USER_BAND).ub.used);
    }

    [Fact]
    public void Factory_defaults_give_a_configuration_the_device_loads()
    {
        // The factory reset asks one question, answered Yes by the timer armed before the run.
        var popups = Rig.answer(DialogResult.Yes);
        Rig rig = new Rig();
        rig.run(new CRequest(CRequest.TYPE.DEVICE_RESET_DB));
        Assert.True(rig.last(CNotifyMsg.TYPE.DEV_FACT_DFLTS).result);
        Assert.Equal(new[] { "Question" }, popups.ToArray());
        // load is given the returned bytes directly and must return 0.
        Assert.Equal(0, device(5151).load(rig.last(CNotifyMsg.TYPE.DEV_GET_CONFIG).data));
    }

    [Fact]
    public void An_update_file_is_sent_to_the_device()
    {
        string file = Path.GetTempFileName();
        // The note after the semicolon must not stop the first line from counting, so three lines
        // give Frame 3/3 at 100 percent.
        File.WriteAllLines(file, new[] {
            "7F 02 03 80 00 ; a database sector",
            "7F 10 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E",
            "7F 20 00 00 0E" });
        var popups = Rig.answer(DialogResult.No);
        Rig rig = new Rig();
        CRequest request = new CRequest(CRequest.TYPE.DEVICE_SEND_DSQ);
        request.filename = file;
        request.device = DEVICE.BROADCOM;
        rig.run(request);
        Assert.Equal(new[] { "Question" }, popups.ToArray());
        // The last message that carries both progress bars holds the final global count.
        CNotifyMsg.progressBars bars = rig.Messages.FindLast(m => m.pb != null && m.pb.elementary != null).pb;
        Assert.Equal("Frame 3/3", bars.global.text);
        Assert.Equal(100, bars.global.percent);
    }

    [Fact]
    public void A_script_runs_and_writes_its_log()
    {
        string log = Path.GetTempFileName();
        string script = Path.GetTempFileName();
        // The script names its log file, sets 18 V, reads the status, sends 7A twice in a repeat
        // block, then sends a frame with toggle on and expects a 15-byte reply.
        File.WriteAllLines(script, new[] {
            "file " + log,
            "pic voltage 18",
            "pic status",
            "repeat 2",
            "  diseqc 7A",
            "end",
            "frame on 15 BF 04 5A 1D" });
        var popups = Rig.answer(DialogResult.OK);
        Rig rig = new Rig();
        CRequest request = new CRequest(CRequest.TYPE.TEST);
        request.filename = script;
        rig.run(request);
        Assert.Equal(new[] { "Info" }, popups.ToArray());
        string[] lines = File.ReadAllLines(log);
        Assert.Equal("PROG CFG_SET_18V", lines[0]);
        Assert.Equal("PROG STATUS: 18V, 22kHz OFF, LNB loop ON", lines[1]);
        // Each pass of the repeat block logs one five-byte reply, so this line appears twice.
        Assert.Equal(2, Array.FindAll(lines, l => l == "  5 Bytes : 74 FF FF FF FF [OK]").Length);
        Assert.StartsWith("Frame send(BF 04 5A 1D ), receive(15), toggle(True)", lines[lines.Length - 2]);
        Assert.StartsWith("[OK] BF 0F 35 31 35 31", lines[lines.Length - 1]);

        // Neither line of this script takes effect: after the warning, the status still shows 18 V
        // from the first script and the first timing is not zero.
        File.WriteAllLines(script, new[] { "pic voltage 13", "pic timings x 2 3 1000 5" });
        popups = Rig.answer(DialogResult.OK);
        rig.run(request, new CRequest(CRequest.TYPE.PROGRAMMER_STATUS), new CRequest(CRequest.TYPE.PROGRAMMER_GET_TIMINGS));
        Assert.Equal(new[] { "Warning" }, popups.ToArray());
        Assert.True(rig.last(CNotifyMsg.TYPE.PROG_STATUS).status.sta_18V);
        Assert.NotEqual(0, rig.last(CNotifyMsg.TYPE.PROG_TIMING).timings[0]);
    }
}
