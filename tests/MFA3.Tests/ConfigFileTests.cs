/*
 * Builds a catalogue device, moves several of its settings off their defaults, writes it with
 * generate to a temporary text or binary file, and loads that file into a fresh catalogue device
 * of the same item. A round trip passes when both calls return 0 and the two serialized images
 * match byte for byte. Other cases edit one line of a saved text file, or load an empty file, and
 * expect load to return -1.
 */
using System;
using System.IO;
using Xunit;

/// <summary>
/// Saving a configuration and opening it again, as the menu's Save and Open do.
/// </summary>
public class ConfigFileTests
{
    private static CDevice device(int item)
    {
        // Each call builds a new catalogue, so every test gets its own device with default
        // settings; Array.Find gives null when no device has the item.
        return Array.Find(CCatalogue.create(), dev => dev.Item == item);
    }

    /// <summary>
    /// A device of the catalogue with settings away from its defaults.
    /// </summary>
    private static CDevice changed(int item, CDevice.MODE mode)
    {
        CDevice dev = device(item);
        dev.setMode(mode, false);
        dev.set_Frequency(1, 1420);
        dev.set_Frequency(2, 1760);
        dev.set_Pin(2, 77);
        dev.set_Group(3, 1);
        dev.set_EN50494(1, true);
        dev.set_Polarization(4, POLARIZATION.HORIZONTAL);
        dev.set_Position(4, POSITION.B);
        dev.set_Transponder(4, 12188);
        dev.set_Transponder(5, 11012);
        return dev;
    }

    private static void reopens(int item, CDevice.MODE mode, CPopUp.EXT ext)
    {
        CDevice dev = changed(item, mode);
        string file = Path.GetTempFileName();
        // GetTempFileName creates the file empty; generate writes over it and must return 0.
        Assert.Equal(0, dev.generate(new CPopUp.File(file, ext)));
        CDevice opened = device(item);
        Assert.Equal(0, opened.load(file));
        Assert.Equal(mode, opened.Mode);
        // Comparing whole serialized images covers every field at once, not only the settings
        // changed above.
        Assert.Equal(dev.serialize(CDevice.WORKAROUND.NONE), opened.serialize(CDevice.WORKAROUND.NONE));
    }

    [Theory]
    [InlineData(5132, CDevice.MODE.Static)]
    [InlineData(5132, CDevice.MODE.Unicable)]
    [InlineData(5224, CDevice.MODE.Static)]
    [InlineData(5224, CDevice.MODE.Unicable)]
    public void A_text_file_opens_to_the_same_configuration(int item, CDevice.MODE mode)
    {
        reopens(item, mode, CPopUp.EXT.TXT);
    }

    [Theory]
    [InlineData(5151)]
    [InlineData(5224)]
    public void A_binary_file_opens_to_the_same_configuration(int item)
    {
        reopens(item, CDevice.MODE.Static, CPopUp.EXT.BIN);
    }

    [Theory]
    [InlineData(CPopUp.EXT.TXT)]
    [InlineData(CPopUp.EXT.BIN)]
    public void A_wideband_lnb_on_one_satellite_opens_as_saved(CPopUp.EXT ext)
    {
        CDevice dev = device(5151);
        // The input is set directly, so the LNB kind and satellite themselves must survive both
        // file formats.
        dev.InputSrc = new Input(Input.LNB.WIDEBAND, Input.SAT.B);
        string file = Path.GetTempFileName();
        Assert.Equal(0, dev.generate(new CPopUp.File(file, ext)));
        CDevice opened = device(5151);
        Assert.Equal(0, opened.load(file));
        Assert.Equal(Input.LNB.WIDEBAND, opened.InputSrc.Lnb);
        Assert.Equal(Input.SAT.B, opened.InputSrc.Sat);
    }

    [Theory]
    [InlineData(5151, "dac_atten=", "dac_atten=ten")]
    [InlineData(5151, "[ODU_BAND]", "[ODU_BANDS]")]
    [InlineData(5151, "FREQ1 =", "FREQ1 =A,10700,X ;")]
    [InlineData(5224, "Legacy_OutputPower_dBm", "Legacy_OutputPower_dBm minus25 ;")]
    public void A_text_file_with_a_bad_line_is_refused(int item, string start, string bad)
    {
        string file = Path.GetTempFileName();
        changed(item, CDevice.MODE.Static).generate(new CPopUp.File(file, CPopUp.EXT.TXT));
        string[] lines = File.ReadAllLines(file);
        int index = Array.FindIndex(lines, line => line.StartsWith(start));
        Assert.True(index >= 0);
        // Only the matched prefix is swapped and the rest of the line is kept; a line starting
        // "FREQ1 =" becomes "FREQ1 =A,10700,X ;" followed by its old tail.
        lines[index] = bad + lines[index].Substring(start.Length);
        File.WriteAllLines(file, lines);
        Assert.Equal(-1, device(item).load(file));
    }

    [Theory]
    [InlineData(5151)]
    [InlineData(5224)]
    public void An_empty_file_is_refused(int item)
    {
        // GetTempFileName creates a zero-length file, so this loads an empty file.
        Assert.Equal(-1, device(item).load(Path.GetTempFileName()));
    }
}
