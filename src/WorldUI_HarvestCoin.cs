/*
 * Shows one slot's harvest profit as "+profit" and, when its button is clicked, adds that profit
 * to the saved coins and asks the world panel's plant container to clean the slot. SetData should
 * run before any click, or profit and slot id are still zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// A ripe crop's coin: a click adds its profit to the coins and empties the slot.
    /// </summary>
    public class WorldUI_HarvestCoin : MonoBehaviour
    {
        [SerializeField] private Text m_TxtProfit;
        [SerializeField] private Button m_BtnHarvest;

        private int m_Profit;
        private int m_SlotId;

        void Awake()
        {
            m_BtnHarvest.onClick.AddListener(OnClickHarvest);
        }

        public void SetData(int profit, int slotId)
        {
            m_Profit = profit;
            m_SlotId = slotId;
            m_TxtProfit.text = "+" + profit;
        }

        private void OnClickHarvest()
        {
            // The profit passes to BigInteger as its decimal string, so 25 becomes "25".
            DataClassHandler<GameData>.data.AddGameTokenCount(new BigInteger(m_Profit.ToString()));
            WorldUIPanel.S.plantContainer.CleanSlot(m_SlotId);
        }

        public void Hide()
        {
            Destroy(gameObject);
        }
    }
}
