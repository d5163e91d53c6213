/*
 * On open, the panel hands itself to its PlantContainer and initialises it, and it builds timer
 * and harvest-coin objects under parents it is given. S is set in Awake, so it points at the panel
 * that woke last and is null before any has.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// The field's panel: holds the PlantContainer and hands out the timers and coins drawn over
    /// planted slots.
    /// </summary>
    public class WorldUIPanel : AbstractPanel
    {
        public static WorldUIPanel S;

        [SerializeField] private PlantContainer m_PlantContainer;

        public PlantContainer plantContainer
        {
            get { return m_PlantContainer; }
        }

        void Awake()
        {
            S = this;
        }

        public override void OnPanelOpen(params object[] args)
        {
            m_PlantContainer.SetHoldingPanel(this);
            m_PlantContainer.Init();
        }

        public WorldUI_Timer AllocateTimer(Transform parent, int leftSec, int slotId, bool canSpeedup)
        {
            WorldUI_Timer t_Timer = Allocate<WorldUI_Timer>(parent);
            t_Timer.SetData(leftSec, slotId, canSpeedup);
            return t_Timer;
        }

        public WorldUI_HarvestCoin AllocateCoin(Transform parent, int profit, int slotId, string missionId)
        {
            WorldUI_HarvestCoin t_Coin = Allocate<WorldUI_HarvestCoin>(parent);
            t_Coin.SetData(profit, slotId);
            return t_Coin;
        }

        private T Allocate<T>(Transform parent) where T : MonoBehaviour
        {
            // Each call makes a new object named after the type under parent; nothing is reused,
            // and WorldUI_Timer.Hide destroys it.
            T t_Comp = new GameObject(typeof(T).Name).AddComponent<T>();
            t_Comp.transform.SetParent(parent);
            return t_Comp;
        }
    }
}
