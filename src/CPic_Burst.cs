/*
 * Prepares the line for DiSEqC traffic and restores it afterwards, and after a sent frame waits
 * long enough for the transmission to finish. burst_init and burst_term do the same two steps in
 * reverse order, so they are meant to be called as a pair.
 */
using System;

public partial class CPic
{
    #region Wait LNB Burst Service
    /**
     * >>> Start LNB Burst Service.
     */
    public void burst_init()
    {
        this.sendCmd(CFG.CFG_SET_18V);
        this.sendCmd(CFG.CFG_SET_LNB_LOOP_OFF);
    }

    public void burst_term()
    {
        this.sendCmd(CFG.CFG_SET_LNB_LOOP_ON);
        this.sendCmd(CFG.CFG_SET_13V);
    }



    private void wait(CFrame frame)
    {
        UInt32 time;

        switch ((byte) frame.Cmd)
        {
        case (int) CMD.CMD_DISEQC_BURST:
        case (int) CMD.CMD_DISEQC_BURST_NC:
            break;
        default:
             time = 0;

            // The units follow the 15ms note, so 1000 units make 1ms. A 4-byte non-burst frame
            // gives 20000 + 2000 + 54000 + 40000 = 116000, so Sleep(116). With NO_TOGGLING the
            // last term is 2000, giving Sleep(78).
            time += 20000; /* LNB needs 15ms at least */
            time += 2000; /* Tone burst */
            time += (UInt32) (frame.Send.Length * 13500);
            switch (frame.Cmd)
            {
            case CMD.CMD_DISEQC_1_x_NO_TOGGLING:/* Fast */
                time += 2000;
                break;
            default:
                time += 40000;
                break;
            }
            Module1.Sleep((uint) (time/1000));
            break;
        }
    }

    #endregion
}
