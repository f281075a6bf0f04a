/*
 * Opens the programmer window and the frame generator from the menu and drives them by button
 * captions. find returns the first control in a depth-first walk whose Text matches exactly, and
 * cell returns the control in column 1 of the same TableLayoutPanel row as a caption, so both
 * helpers depend on the window layout. Each button press that reaches the worker is followed by
 * app.idle before its result is read.
 */
using System;
using System.Windows.Forms;
using MFA3;
using Xunit;

/// <summary>
/// The programmer window and the frame generator, opened from the menu of the running program.
/// </summary>
public class WindowTests
{
    private static Control find(Control parent, string text)
    {
        foreach (Control control in parent.Controls)
        {
            // The first match in depth-first order is returned, so an earlier control with the
            // same text hides any later one.
            if (control.Text == text) return control;
            Control found = find(control, text);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>
    /// The control beside a caption.
    /// </summary>
    private static Control cell(Control parent, string caption)
    {
        Control control = find(parent, caption);
        // The caption's direct parent must be a TableLayoutPanel, or this cast throws.
        TableLayoutPanel table = (TableLayoutPanel)control.Parent;
        return table.GetControlFromPosition(1, table.GetRow(control));
    }

    [Fact]
    public void The_programmer_window_sets_the_supply_and_the_timings()
    {
        using (App app = new App())
        {
            app.click("Programmer/Programmer window");
            Form window = app.Form.ProgWnd;
            Assert.True(window.Visible);

            ((Button)find(window, "18 V")).PerformClick();
            app.idle();
            Assert.Equal("18V, 22kHz OFF, LNB loop ON", cell(window, "Status:").Text);

            ((Button)find(window, "Read voltages")).PerformClick();
            app.idle();
            Assert.Equal("18 20 ", cell(window, "Voltages:").Text);

            ((Button)find(window, "Read timings")).PerformClick();
            app.idle();
            Control timings = cell(window, "Timings:");
            ((NumericUpDown)timings.Controls[3]).Value = 1000;
            ((Button)find(window, "Set timings")).PerformClick();
            app.idle();
            ((NumericUpDown)timings.Controls[3]).Value = 0;
            ((Button)find(window, "Read timings")).PerformClick();
            app.idle();
            Assert.Equal(1000, ((NumericUpDown)timings.Controls[3]).Value);

            window.Close();
            Assert.False(window.Visible);
        }
    }

    [Fact]
    public void The_frame_generator_shows_the_answer_and_refuses_a_bad_line()
    {
        using (App app = new App())
        {
            app.click("Programmer/Frame generator");
            Form window = app.Form.FrameGen;
            // An empty Text matches the first blank control under the caption's parent, which is
            // used as the frame box.
            TextBox frame = (TextBox)find(find(window, "Frame (hex):").Parent, "");
            // The answer label is taken as child 8 of that panel, so this depends on the panel's
            // child order.
            Label answer = (Label)find(window, "Answer:").Parent.Controls[8];

            frame.Text = "BF 04 5A 1D";
            ((Button)find(window, "Send as known frame")).PerformClick();
            app.idle();
            Assert.StartsWith("BF 0F 35 31 35 31 2D 31 78 4B 55", answer.Text);

            frame.Text = "7A";
            ((NumericUpDown)find(window, "Reply bytes:").Parent.Controls[4]).Value = 5;
            ((Button)find(window, "Send")).PerformClick();
            app.idle();
            Assert.Equal("74 FF FF FF FF ", answer.Text);

            var popups = Rig.answer(DialogResult.OK);
            // "XY" is not hex, so Send is expected to show a warning; the timer armed above closes
            // it.
            frame.Text = "7A XY";
            ((Button)find(window, "Send")).PerformClick();
            Assert.Equal(new[] { "Warning" }, popups.ToArray());
        }
    }
}
