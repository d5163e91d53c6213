namespace SydaTia.Game
{
    /// <summary>
    /// Opened with (slot id, upgradeCount, upgradNeed); its confirm takes one upgrade step.
    /// </summary>
    public class SlotUpgradePanel : SlotUnlockPanel
    {
        protected override void DoConfirm()
        {
            WorldUIPanel.S.plantContainer.UpgradeSlot(m_SlotId);
        }
    }
}
