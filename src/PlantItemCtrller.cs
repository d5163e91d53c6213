/*
 * Draws a planted slot. While the plant is growing it shows a timer from WorldUIPanel, once it is
 * ripe a coin for harvesting, and for an item with no plant time a zero-value coin. m_NeedTime
 * caches the plant's harvest time between redraws and goes back to -1 whenever a coin is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class PlantItemCtrller : MonoBehaviour
    {
        [SerializeField] private Image m_Icon;

        private WorldUI_Timer m_Timer;
        private WorldUI_HarvestCoin m_Coin;

        private int m_NeedTime = -1;

        public void SetIcon(Sprite spr)
        {
            if (m_Icon == null)
            {
                m_Icon = this.gameObject.GetComponentInChildren<Image>();
            }
            m_Icon.sprite = spr;
            m_Icon.SetNativeSize();
        }

        public void CleanItem()
        {
            CleanTimer();
            CleanCoin();
            m_NeedTime = -1;
        }

        public void SetState(int index, PlantItemData data, PlantSlotTypeEnum type, bool isNew)
        {
            if (string.IsNullOrEmpty(data.lastPlantTime))
            {
                // 停止/无种植时间
                CleanTimer();
                CleanCoin();
                m_NeedTime = -1;

                m_Coin = WorldUIPanel.S.AllocateCoin(this.transform, 0, index, null);
                return;
            }

            CleanTimer();
            // New plantings and uncached states reread the harvest time from the statistics
            // record; other redraws reuse the cached value.
            if (isNew || m_NeedTime < 0)
            {
                // 非新生item，路上杀出来，激活时读表吧
                m_NeedTime = DataClassHandler<GameData>.data.farmData.GetStatisticData(data.id).GetHarvestTime();
            }
            // Remaining time is plant time plus harvest time, minus bonus, minus one, less the
            // server time. For example, planted at 1000 with 600 needed, 240 bonus and the server
            // at 1300: 1000+600-240-1-1300 = 59.
            long t_LeftTime = long.Parse(data.lastPlantTime) + m_NeedTime - data.bonusSec - 1 - long.Parse(TSingleton<CreditServerMgr>.S.ServerTimestamp);
            if (t_LeftTime > 0)
            {
                // 还有种植时间
                bool t_CanSpeedup = type != PlantSlotTypeEnum.Redpack && m_NeedTime > 60 * 3;
                // Speed-up is offered only outside Redpack slots, and only when the harvest time
                // exceeds 180.
                m_Timer = WorldUIPanel.S.AllocateTimer(this.transform, (int)t_LeftTime, index, t_CanSpeedup);
            }
            else
            {
                CleanCoin();
                m_NeedTime = -1;

                // 收获啦
                m_Coin = WorldUIPanel.S.AllocateCoin(this.transform, DataClassHandler<GameData>.data.farmData.GetStatisticData(data.id).GetHarvestProfit(), index, CreditUtils.GetStagedMissionId(data.GetConf().serverId));
            }
        }

        private void CleanTimer()
        {
            if (m_Timer != null)
            {
                m_Timer.Hide();
                m_Timer = null;
            }
        }

        private void CleanCoin()
        {
            if (m_Coin != null)
            {
                m_Coin.Hide();
                m_Coin = null;
            }
        }
    }
}
