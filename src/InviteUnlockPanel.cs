namespace SydaTia.Game
{
    /// <summary>
    /// Unlock panel of Invitation slots; it unlocks as SlotUnlockPanel does.
    /// </summary>
    public class InviteUnlockPanel : SlotUnlockPanel
    {
    }
}
