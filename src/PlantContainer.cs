/*
 * Builds and owns the on-screen plant slots and tracks which of them are free for planting. Init
 * waits for a server time reply, then clones the template slot once per configured slot, keyed by
 * id. Each slot's Init draws it and, when empty, registers the slot here through AddEmptySlot. Two
 * sorted lists hold the empty Normal and Redpack slots: PopEmptySlot hands out the first one and
 * locks it. The refresh methods redraw slots only after another server time reply. The sprite
 * lookups need SetHoldingPanel to have been called first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
	public class PlantContainer : MonoBehaviour
	{
        [SerializeField] private PlantSlot m_SlotBase;

        /// <summary>
        /// Every slot created by Init, keyed by config id; no other method here adds to it.
        /// </summary>
        private Dictionary<int, PlantSlot> m_DictAllSlots = new Dictionary<int, PlantSlot>();

        public Dictionary<int, PlantSlot> dictAllSlots 
        {
            get { return m_DictAllSlots; }
        }

        /// <summary>
        /// Empty, unreserved slots of each plantable type, kept sorted by GameObject name, which
        /// Init sets to the slot id.
        /// </summary>
        private List<PlantSlot> m_LstNormalEmpties = new List<PlantSlot>();
        private List<PlantSlot> m_LstRedpackEmpties = new List<PlantSlot>();
        private bool m_IsInited = false;

        private AbstractPanel m_HoldingPanel;

        /// <summary>
        /// isPack true asks about Redpack slots, false about Normal ones.
        /// </summary>
        public bool GetIsFull(bool isPack)
        {
            return isPack ? (m_LstRedpackEmpties.Count == 0) : (m_LstNormalEmpties.Count == 0);
        }

        public bool isInited
        {
            get { return m_IsInited; }
        }

        public void Init()
        {
            // 为保证版本一致,需要先把time get到
            TSingleton<CreditServerMgr>.S.GetServerTime(() => 
            {
                // Slots are created in the table's sorted order. Each one is named, parented and
                // placed before its Init, so the name used to sort the empty lists is already set
                // when the slot registers.
                for (int i = 0; i < TDPlantSlotTable.count; i++)
                {
                    TDPlantSlot conf = TDPlantSlotTable.lstSortedPlantSlots[i];
                    PlantSlot t_obj = GameObject.Instantiate(m_SlotBase);
                    t_obj.gameObject.name = conf.id.ToString();
                    t_obj.transform.SetParent(this.transform);
                    t_obj.transform.localPosition = conf.GetSlotPos();
                    t_obj.transform.localScale = Vector3.one;

                    m_DictAllSlots.Add(conf.id, t_obj);

                    t_obj.Init(conf.id, this);
                }

                // The template stays in the scene, hidden, once its clones exist.
                m_SlotBase.gameObject.SetActive(false);

                m_IsInited = true;

                // After setup, an empty slot 0 raises OnGuideSlotEmpty.
                if (m_DictAllSlots != null && m_DictAllSlots.ContainsKey(0))
                {
                    if (!m_DictAllSlots[0].IsOccupied())
                    {
                        TSingleton<EventSystem>.S.Send(EventID.OnGuideSlotEmpty);
                    }
                }
            }, () => 
            {
                // On failure no slots are created and isInited stays false.
                TSingleton<FloatMessage>.S.ShowMsg("网络不给力,请重试");
                TSingleton<EventSystem>.S.Send(EventID.OnFarmLoadFailed);
            });
        }

        /// <summary>
        /// Redraws every slot after a fresh server time. A failed request shows a retry message and
        /// raises OnFarmLoadFailed.
        /// </summary>
        public void RefreshSlots()
        {
            TSingleton<CreditServerMgr>.S.GetServerTime(() => 
            {
                foreach (PlantSlot slot in m_DictAllSlots.Values)
                {
                    slot.SetSlot();
                }
            }, () => 
            {
                TSingleton<FloatMessage>.S.ShowMsg("网络不给力,请点击重试按钮刷新");
                TSingleton<EventSystem>.S.Send(EventID.OnFarmLoadFailed);
            });
        }

        public void SetHoldingPanel(AbstractPanel panel)
        {
            m_HoldingPanel = panel;
        }

        /// <summary>
        /// Adding a slot already in the list does nothing. Otherwise the list is re-sorted by name,
        /// compared as strings, so slot "10" sorts before slot "2". The Locked type is ignored.
        /// </summary>
        public void AddEmptySlot(PlantSlot slot, PlantSlotTypeEnum type)
        {
            switch(type)
            {
                case PlantSlotTypeEnum.Normal:
                    if (!m_LstNormalEmpties.Contains(slot))
                    {
                        m_LstNormalEmpties.Add(slot);
                        m_LstNormalEmpties.Sort((a, b) => 
                        {
                            return a.name.CompareTo(b.name);
                        });
                    }
                    break;
                case PlantSlotTypeEnum.Redpack:
                    if (!m_LstRedpackEmpties.Contains(slot))
                    {
                        m_LstRedpackEmpties.Add(slot);
                        m_LstRedpackEmpties.Sort((a, b) => 
                        {
                            return a.name.CompareTo(b.name);
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes the first free slot of the type, sets isLocked so its clicks are ignored until its
        /// next SetSlot, and removes it from the list. Returns null if no slot is free or the type
        /// is Locked.
        /// </summary>
        public PlantSlot PopEmptySlot(PlantSlotTypeEnum type)
        {
            switch(type)
            {
                case PlantSlotTypeEnum.Normal:
                    if (m_LstNormalEmpties.Count > 0)
                    {
                        PlantSlot slot = m_LstNormalEmpties[0];
                        slot.isLocked = true;
                        m_LstNormalEmpties.RemoveAt(0);
                        return slot;
                    }
                    break;
                case PlantSlotTypeEnum.Redpack:
                    if (m_LstRedpackEmpties.Count > 0)
                    {
                        PlantSlot slot = m_LstRedpackEmpties[0];
                        slot.isLocked = true;
                        m_LstRedpackEmpties.RemoveAt(0);
                        return slot;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Removes a specific slot without locking it; a slot not in the list is ignored.
        /// </summary>
        public void PopEmptySlot(PlantSlot slot, PlantSlotTypeEnum type)
        {
            switch(type)
            {
                case PlantSlotTypeEnum.Normal:
                    if (m_LstNormalEmpties.Contains(slot))
                    {
                        m_LstNormalEmpties.Remove(slot);
                    }
                    break;
                case PlantSlotTypeEnum.Redpack:
                    if (m_LstRedpackEmpties.Contains(slot))
                    {
                        m_LstRedpackEmpties.Remove(slot);
                    }
                    break;
            }
        }

        public void RefreshSlotState(int id)
        {
            TSingleton<CreditServerMgr>.S.GetServerTime(() => 
            {
                if (m_DictAllSlots.ContainsKey(id))
                {
                    m_DictAllSlots[id].SetSlot();
                }
            }, () => 
            {
                TSingleton<FloatMessage>.S.ShowMsg("网络不给力,请点击重试按钮刷新");
                TSingleton<EventSystem>.S.Send(EventID.OnFarmLoadFailed);
            });
        }

        /// <summary>
        /// Unknown ids are ignored here and in UnlockSlot and UpgradeSlot.
        /// </summary>
        public void CleanSlot(int id)
        {
            if (m_DictAllSlots.ContainsKey(id))
            {
                m_DictAllSlots[id].CleanItem();
            }
        }

        /// <summary>
        /// Adds the speed-up bonus at once, then redraws through RefreshSlotState, which waits for
        /// server time. The refresh is requested even for an unknown id, where it does nothing.
        /// </summary>
        public void SpeedUpSlot(int id)
        {
            if (m_DictAllSlots.ContainsKey(id))
            {
                m_DictAllSlots[id].SpeedUpSlotItem();
            }
            RefreshSlotState(id);
        }

        public void UnlockSlot(int id)
        {
            if (m_DictAllSlots.ContainsKey(id))
            {
                m_DictAllSlots[id].DoUnlockSlot();
            }
        }

        public void UpgradeSlot(int id)
        {
            if (m_DictAllSlots.ContainsKey(id))
            {
                m_DictAllSlots[id].DoUpgradeSlot();
            }
        }

        /// <summary>
        /// Returns null for an id that is not in the plant table.
        /// </summary>
        public Sprite FindItemSprite(int id)
        {
            TDPlantItem conf = TDPlantItemTable.GetData(id);
            if (conf != null)
            {
                return m_HoldingPanel.FindSprite(conf.icon);
            }
            return null;
        }

        /// <summary>
        /// Redpack slots get one sprite and all other types another.
        /// </summary>
        public Sprite FindPlantSprite(PlantSlotTypeEnum type)
        {
            switch(type)
            {
                case PlantSlotTypeEnum.Redpack:
                    return m_HoldingPanel.FindSprite("011-hongbaoui");
                default:
                    return m_HoldingPanel.FindSprite("014-zhong");
            }
        }
    }
}
