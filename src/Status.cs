/// <summary>
/// Three LNB supply flags with a one-line text form; the voltage flag chooses between 18V and 13V,
/// giving for example "13V, 22kHz ON, LNB loop OFF".
/// </summary>
public class Status
{
    public bool sta_18V;
    public bool sta_22kHz;
    public bool sta_lnb_loop;

    public override string ToString()
    {
        string str;
        string sta22kHz;
        string staLnbLoop;

        if (sta_lnb_loop)
        {
            staLnbLoop = "ON";
        }
        else
        {
            staLnbLoop = "OFF";
        }

        if (sta_22kHz)
        {
            sta22kHz = "ON";
        }
        else
        {
            sta22kHz = "OFF";
        }

        if (sta_18V)
        {
            str = "18V";
        }
        else
        {
            str = "13V";
        }

        str += ", 22kHz " + sta22kHz + ", LNB loop " + staLnbLoop;

        return str;
    }
}
