/*
 * Drives the main window through App: a device is taken from the form's list, the configuration
 * view is opened, and then grid dataGridView0 and the Setup menu are used the way a user would.
 * After each edit the test checks the device model, then checks the grid again once a setup click
 * has redrawn it from the model.
 */
using System;
using System.Windows.Forms;
using MFA3;
using Xunit;

/// <summary>
/// The configuration view of the running program, edited through its grids and setup menu.
/// </summary>
public class ConfigViewTests
{
    /// <summary>
    /// Column positions in dataGridView0, which must follow the grid's column order.
    /// </summary>
    private const int POLARIZATION = 7;
    private const int UB_MAP = 4;

    private static App open(int item)
    {
        App app = new App();
        app.Form.Device = Array.Find(app.Form.DevList, dev => dev.Item == item);
        app.Form.View = VIEW.DEVICE_CONFIG;
        return app;
    }

    [Fact]
    public void A_setup_change_shows_other_columns_and_a_polarization_reads_back_and_copies()
    {
        using (App app = open(5132))
        {
            DataGridView grid = (DataGridView)app.field("dataGridView0");
            Assert.False(grid.Columns[POLARIZATION].Visible);
            app.click("Setup/Static");
            Assert.Equal(CDevice.MODE.Static, app.Form.Device.Mode);
            Assert.True(grid.Columns[POLARIZATION].Visible);

            grid[POLARIZATION, 4].Value = "HORIZONTAL";
            Assert.Equal(global::POLARIZATION.HORIZONTAL, app.Form.Device.get_Polarization(4));
            // Clicking the same setup again rebuilds the grid from the device, which shows the
            // edit was stored and not only typed into the cell.
            app.click("Setup/Static");
            Assert.Equal("HORIZONTAL", grid[POLARIZATION, 4].Value);
            Assert.Equal("VERTICAL", grid[POLARIZATION, 3].Value);

            ((ContextMenuStrip)grid.ContextMenuStrip).Items[0].PerformClick();
            string[] lines = Clipboard.GetText().Split('\n');
            Assert.StartsWith("Channel,Frequency,Transponder,Polarization", lines[0]);
            Assert.Equal("5,1140 MHz,10700 MHz,HORIZONTAL,A,36 MHz", lines[5]);
        }
    }

    [Fact]
    public void Choosing_a_user_band_in_the_map_moves_only_the_channels_in_its_way()
    {
        using (App app = open(5132))
        {
            CDevice dev = app.Form.Device;
            // Bands 16 to 31 are left to one standard only, so the map starts with just the low 16
            // bits set, 0xFFFF.
            for (int ub = 16; ub < 32; ub++)
            {
                dev.set_EN50494(ub, true);
                dev.set_EN50607(ub, false);
            }
            app.click("Setup/UB map");
            Assert.Equal(0xFFFF, dev.CssMask);
            DataGridView grid = (DataGridView)app.field("dataGridView0");
            Assert.True(grid.Columns[UB_MAP].Visible);

            grid[UB_MAP, 15].Value = "UB 20";
            // Row 15 moves from UB 16 to UB 20, so bit 15 drops and bit 19 is set: 0x7FFF | 1 <<
            // 19.
            Assert.Equal(0x7FFF | (1 << 19), dev.CssMask);
            grid[UB_MAP, 1].Value = "UB 3";
            // Row 1 leaves UB 2 (bit 1) for UB 3; rows 2 to 14 each step up one band until they
            // reach the free bit 15, so the mask becomes bit 0, bits 2 to 15 and bit 19, and row 2
            // now shows UB 4.
            Assert.Equal(1 | 0xFFFC | (1 << 19), dev.CssMask);
            Assert.Equal("UB 4", grid[UB_MAP, 2].Value);
        }
    }
}
