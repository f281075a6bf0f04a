/*
 * Runs the main window through App by menu paths, answers its modal dialogs with Rig.answer, and
 * checks views, labels and device images after each job. Every job that goes through the worker is
 * followed by app.idle before anything is asserted. A round trip through a file, the device or the
 * programmer is judged by comparing serialized images taken before and after. The helpers walk the
 * New configuration path and reach a grid button and nested control text that have no direct
 * handle.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MFA3;
using Xunit;

/// <summary>
/// Each job of the main window, from its menu, against the stand-in programmer and device.
/// </summary>
public class FormTests
{
    /// <summary>
    /// A new configuration of the given device, chosen from the list as a user does.
    /// </summary>
    private static void choose(App app, int item)
    {
        app.click("Device/New configuration");
        Assert.Equal(VIEW.DEVICE_SELECTION, app.Form.View);
        ListBox list = (ListBox)app.field("listBox1");
        // The list box is filled in DevList order, so the item's index in that array is its list
        // index.
        list.SelectedIndex = Array.FindIndex(app.Form.DevList, dev => dev.Item == item);
        ((Button)app.field("button4")).PerformClick();
        Assert.Equal(VIEW.DEVICE_CONFIG, app.Form.View);
        Assert.Equal(item, app.Form.Device.Item);
    }

    [Fact]
    public void A_new_configuration_is_saved_and_opened_again()
    {
        using (App app = new App())
        {
            choose(app, 5132);
            app.Form.Device.set_Frequency(2, 2280);
            byte[] image = app.Form.Device.serialize(CDevice.WORKAROUND.NONE);
            string file = Path.GetTempFileName();
            // The temporary file is deleted and ".txt" is added to its name, so the save dialog
            // writes a new file with a text extension.
            File.Delete(file);
            file += ".txt";
            app.Form.File = new CPopUp.File(file, CPopUp.EXT.TXT);
            // The answer timer must be armed before the click, because the save dialog is modal
            // and blocks the click until the timer fills in the name.
            var popups = Rig.answer(DialogResult.OK, file);
            app.click("File/Save...");
            Assert.Equal(new[] { "Save Configuration" }, popups.ToArray());
            Assert.Contains("[ODU_UB_CSS]", File.ReadAllText(file));

            // This change is made after the save and followed by a cancelled save, so the file
            // must stay as it was, and reloading it must bring back the first image without this
            // change.
            app.Form.Device.set_Pin(2, 77);
            string saved = File.ReadAllText(file);
            popups = Rig.answer(DialogResult.Cancel, file);
            app.click("File/Save...");
            Assert.Equal(new[] { "Save Configuration" }, popups.ToArray());
            Assert.Equal(saved, File.ReadAllText(file));
            app.Form.load_from_file(file);
            Assert.Equal(VIEW.DEVICE_CONFIG, app.Form.View);
            Assert.Equal(image, app.Form.Device.serialize(CDevice.WORKAROUND.NONE));
        }
    }

    [Fact]
    public void A_configuration_made_into_a_dsq_file_opens()
    {
        using (App app = new App())
        {
            CDevice dev = Array.Find(CCatalogue.create(), d => d.Item == 5132);
            dev.set_Frequency(2, 1500);
            byte[] image = dev.serialize(CDevice.WORKAROUND.NONE);
            // The image is compressed with CRle and cut into frames by getConfig, and each frame's
            // sent bytes become one hex line; load_from_file has to accept this format as well as
            // the text file.
            CFrame[] frames = new CDiSEqC(null, null).getConfig(dev.Type, dev.DB_Compression, CRle.encode(image));
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, Array.ConvertAll(frames, frame => CStringConverter.ToHex(frame.Send)));
            app.Form.load_from_file(file);
            Assert.Equal(5132, app.Form.Device.Item);
            Assert.Equal(image, app.Form.Device.serialize(CDevice.WORKAROUND.NONE));
        }
    }

    [Theory]
    [InlineData("Device/Write to device", "Device/Read from device")]
    [InlineData("Programmer/Write configuration to programmer", "Programmer/Read configuration from programmer")]
    public void A_written_configuration_is_read_back(string write, string read)
    {
        using (App app = new App())
        {
            choose(app, 5151);
            app.Form.Device.set_Frequency(5, 2280);
            byte[] image = app.Form.Device.serialize(CDevice.WORKAROUND.NONE);
            app.click(write);
            // idle lets the worker finish and deliver its notifications before the model is
            // changed again.
            app.idle();
            // Changing the frequency after the write shows that the read replaces the model rather
            // than leaving it untouched.
            app.Form.Device.set_Frequency(5, 1000);
            app.click(read);
            app.idle();
            Assert.Equal(VIEW.DEVICE_CONFIG, app.Form.View);
            Assert.Equal(image, app.Form.Device.serialize(CDevice.WORKAROUND.NONE));
        }
    }

    [Fact]
    public void The_status_view_shows_the_device()
    {
        using (App app = new App())
        {
            app.click("Device/Status");
            app.idle();
            Assert.Equal(VIEW.DEVICE_STATUS, app.Form.View);
            Assert.Equal("32 UB Switch Wideband", ((Label)app.field("label3")).Text);
            Assert.Equal("35°C", ((Label)app.field("label5")).Text);
            Assert.Equal("0.16.0.0", ((Label)app.field("label7")).Text);
        }
    }

    [Fact]
    public void The_user_band_view_switches_a_band_on()
    {
        using (App app = new App())
        {
            // Entering the user band view opens one question, which is answered No; its caption is
            // checked below.
            var popups = Rig.answer(DialogResult.No);
            app.click("Device/User bands");
            app.idle();
            Assert.Equal(new[] { "Question" }, popups.ToArray());
            DataGridView grid = (DataGridView)app.field("dataGridView5");
            pressApply(grid, 2);
            app.idle();
            // m_ub is a private field of the form, read through app.field.
            UserBand[] bands = (UserBand[])app.field("m_ub");
            Assert.True(bands[2].used);
        }
    }

    [Fact]
    public void Positions_c_and_d_switch_a_band_and_each_moves_alone_when_the_standard_changes()
    {
        using (App app = new App())
        {
            Rig.answer(DialogResult.No);
            app.click("Device/User bands");
            app.idle();
            CheckedListBox standard = (CheckedListBox)app.field("checkedListBox1");
            standard.SelectedIndex = 0;
            DataGridView grid = (DataGridView)app.field("dataGridView5");
            // Column 7 holds the position; rows 2 and 4 are set to C and D before row 2 is
            // applied.
            grid[7, 2].Value = "C";
            grid[7, 4].Value = "D";
            pressApply(grid, 2);
            app.idle();
            Assert.True(((UserBand[])app.field("m_ub"))[2].used);

            ((CheckBox)app.field("checkBox1")).Checked = true;
            standard.SelectedIndex = 1;
            Assert.Equal(new object[] { "A", "A", "A", "A", "B" }, new[] { 0, 1, 2, 3, 4 }.Select(row => grid[7, row].Value));
        }
    }

    [Fact]
    public void Factory_defaults_are_restored_and_read()
    {
        using (App app = new App())
        {
            choose(app, 5151);
            // 970 differs from the factory value of 980 checked after the restore, so the final
            // read shows that the programmer kept the written copy.
            app.Form.Device.set_Frequency(0, 970);
            byte[] image = app.Form.Device.serialize(CDevice.WORKAROUND.NONE);
            app.click("Programmer/Write configuration to programmer");
            app.idle();
            var popups = Rig.answer(DialogResult.Yes);
            app.click("Device/Restore factory defaults");
            app.idle();
            Assert.Equal(new[] { "Question" }, popups.ToArray());
            Assert.Equal(VIEW.DEVICE_CONFIG, app.Form.View);
            Assert.Equal(980, app.Form.Device.get_Frequency(0));
            app.click("Programmer/Read configuration from programmer");
            app.idle();
            Assert.Equal(image, app.Form.Device.serialize(CDevice.WORKAROUND.NONE));
        }
    }

    [Fact]
    public void A_firmware_update_is_sent_with_its_progress()
    {
        string file = Path.GetTempFileName();
        // Each line is one frame, three in all, so the progress form should end at Frame 3/3.
        File.WriteAllLines(file, new[] { "7F 02 03 80 00", "7F 10 01 02 03 04", "7F 20 00 00 04" });
        using (App app = new App())
        {
            var popups = Rig.answer(DialogResult.No, file);
            app.click("Device/Update firmware");
            app.idle();
            // Two dialogs open, the file dialog and then a question answered No; the question is
            // the second one.
            Assert.Equal(2, popups.Count);
            Assert.Equal("Question", popups[1]);
            Form progress = (Form)app.field("m_progress");
            // The progress form is hidden once sending ends but keeps its last text.
            Assert.False(progress.Visible);
            Assert.Contains("Frame 3/3", AllText(progress));
        }
    }

    [Fact]
    public void An_update_file_with_no_frame_is_refused()
    {
        string file = Path.GetTempFileName();
        // No line here is a hex frame, so the run must end with a warning before any frame count
        // is shown.
        File.WriteAllLines(file, new[] { "two words", "more words" });
        using (App app = new App())
        {
            var popups = Rig.answer(DialogResult.No, file);
            app.click("Device/Update firmware");
            app.idle();
            Assert.Equal("Warning", popups[popups.Count - 1]);
            Assert.DoesNotContain("Frame", AllText((Form)app.field("m_progress")));
        }
    }

    /// <summary>
    /// Clicks the Apply button of a row of the user band grid, as a user does.
    /// </summary>
    private static void pressApply(DataGridView grid, int row)
    {
        // The current cell is set first, as a real click would set it; OnCellContentClick is
        // protected, so reflection raises it for column 9 of the row.
        grid.CurrentCell = grid[9, row];
        typeof(DataGridView).GetMethod("OnCellContentClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(grid, new object[] { new DataGridViewCellEventArgs(9, row) });
    }

    private static string AllText(Control control)
    {
        string text = control.Text + "\n";
        // Walks the tree depth-first and adds one line per control, so text in nested panels is
        // included.
        foreach (Control child in control.Controls) text += AllText(child);
        return text;
    }
}
