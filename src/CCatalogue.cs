/// <summary>
/// The devices the program knows, one of each kind, with the LNB inputs each of them supports.
/// </summary>
public static class CCatalogue
{
    /// <summary>
    /// Input port of each position, polarization and band, indexed as CDevice.getInputPort gives
    /// them: a quattro LNB has four ports a satellite, a wideband LNB one a polarization.
    /// </summary>
    private static readonly int[] QUATTRO_MAP = { 0, 1, 2, 3, 4, 5, 6, 7 };
    private static readonly int[] WIDEBAND_MAP = { 0, 0, 1, 1, 2, 2, 3, 3 };

    private static LnbInput lnb(LocalOscillator lo, int[] map)
    {
        LnbInput input = new LnbInput();
        input.Lo = lo;
        input.Map = map;
        return input;
    }

    private static DevIni inputs(CDef def, DevIni ini, bool wideband)
    {
        ini.Lnb[LnbInput.LNB_INPUT_QUATTRO] = lnb(def.Oscillator[0], QUATTRO_MAP);
        if (wideband) ini.Lnb[LnbInput.LNB_INPUT_WIDEBAND] = lnb(def.Oscillator[1], WIDEBAND_MAP);
        return ini;
    }

    public static CDevice[] create()
    {
        CDef def = new CDef();
        return new CDevice[] {
            new CDeviceLornerex(inputs(def, new Entropic(5132, FAMILY.LNB, "Quattro", 0x01, 0x01, 0x00), false)),
            new CDeviceLornerex(inputs(def, new Broadcom(5151, FAMILY.SWITCH, "Wideband", 0x03, 0x01, 0x02), true)),
            new CDeviceMaxlinear(inputs(def, new Maxlinear(5224, FAMILY.LNB, "Quattro"), false))
        };
    }
}
