/// <summary>
/// The Unicable II user band map: the n-th EN50607 channel of a group takes the n-th set bit of
/// the device's CSS mask as its user band.
/// </summary>
public partial class CTabGroup
{
    /// <summary>
    /// Gives the channel of row the user band ub. The other channels keep their user bands,
    /// except those that would no longer stand in order, which move next to ub; the count of
    /// user bands stays.
    /// </summary>
    private void updateCssMask(CDevice dev, int row, int ub)
    {
        uint mask = (uint)dev.CssMask;
        int[] slots = new int[bitcount(mask)];
        int n = 0;
        int channel = 0;

        for (int bit = 0; bit < 32; bit++)
        {
            if ((mask & ((uint)1 << bit)) != 0) slots[n++] = bit;
        }
        for (int i = 0; i < row; i++)
        {
            if (((dev.get_Group(i) & Mask) != 0) && dev.get_EN50607(i)) channel++;
        }
        if (ub < 0 || channel >= slots.Length) return;

        slots[channel] = ub;
        for (int i = channel + 1; i < slots.Length; i++)
        {
            if (slots[i] <= slots[i - 1]) slots[i] = slots[i - 1] + 1;
        }
        for (int i = channel - 1; i >= 0; i--)
        {
            if (slots[i] >= slots[i + 1]) slots[i] = slots[i + 1] - 1;
        }
        mask = 0;
        foreach (int slot in slots) mask |= (uint)1 << slot;
        dev.CssMask = (int)mask;
    }
}
