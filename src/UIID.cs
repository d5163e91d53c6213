namespace SydaTia.Game
{
    /// <summary>
    /// Each id opens the panel class of the same name.
    /// </summary>
    public enum UIID
    {
        WorldUIPanel,
        InviteUnlockPanel,
        SlotUnlockPanel,
        SlotUpgradePanel,
    }
}
