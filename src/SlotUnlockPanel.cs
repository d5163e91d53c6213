/*
 * Shows an unlock or upgrade progress as "count/need" and, on confirm, passes its slot id to the
 * plant container and closes itself. Subclasses change only DoConfirm.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Opened with (slot id, count, need); shows "count/need" and its confirm takes one unlock step.
    /// </summary>
    public class SlotUnlockPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtProgress;
        [SerializeField] private Button m_BtnConfirm;

        protected int m_SlotId;

        void Awake()
        {
            m_BtnConfirm.onClick.AddListener(OnClickConfirm);
        }

        public override void OnPanelOpen(params object[] args)
        {
            m_SlotId = (int)args[0];
            // args[1] must be a boxed EInt, because unboxing needs the exact type and a plain int
            // throws InvalidCastException; args[0] must likewise be a boxed int.
            int t_Count = (EInt)args[1];
            m_TxtProgress.text = string.Format("{0}/{1}", t_Count, args[2]);
        }

        protected virtual void DoConfirm()
        {
            WorldUIPanel.S.plantContainer.UnlockSlot(m_SlotId);
        }

        private void OnClickConfirm()
        {
            DoConfirm();
            CloseSelfPanel();
        }
    }
}
