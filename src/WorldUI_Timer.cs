/*
 * Shows one slot's countdown as mm:ss and, on the first frame it reaches zero, asks the plant
 * container to refresh that slot. SetData fixes the end time from Time.time and must run before
 * Update; a speed-up click reaches the container only if SetData allowed it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Counts a growing crop down; at 0 the slot is redrawn once, and a click speeds it up if allowed.
    /// </summary>
    public class WorldUI_Timer : MonoBehaviour
    {
        [SerializeField] private Text m_TxtLeftTime;
        [SerializeField] private Button m_BtnSpeedup;

        private float m_EndTime;
        private int m_SlotId;
        private bool m_CanSpeedup;
        private bool m_IsDone = false;

        void Awake()
        {
            m_BtnSpeedup.onClick.AddListener(OnClickSpeedup);
        }

        public void SetData(int leftSec, int slotId, bool canSpeedup)
        {
            m_EndTime = Time.time + leftSec;
            m_SlotId = slotId;
            m_CanSpeedup = canSpeedup;
            ShowLeftTime();
        }

        void Update()
        {
            // m_IsDone limits the refresh to the first frame at zero, while the text keeps
            // updating after.
            if (ShowLeftTime() <= 0 && !m_IsDone)
            {
                m_IsDone = true;
                WorldUIPanel.S.plantContainer.RefreshSlotState(m_SlotId);
            }
        }

        private int ShowLeftTime()
        {
            // Ceiling then clamp: 65.2 s left gives 66, shown "01:06"; a passed end time gives 0,
            // shown "00:00".
            int t_Left = System.Math.Max(0, (int)System.Math.Ceiling(m_EndTime - Time.time));
            m_TxtLeftTime.text = string.Format("{0:D2}:{1:D2}", t_Left / 60, t_Left % 60);
            return t_Left;
        }

        private void OnClickSpeedup()
        {
            if (m_CanSpeedup)
            {
                WorldUIPanel.S.plantContainer.SpeedUpSlot(m_SlotId);
            }
        }

        public void Hide()
        {
            Destroy(gameObject);
        }
    }
}
