/*
 * One clickable farm slot that draws itself from its PlantSlotData as locked, empty or planted,
 * and reports empty plantable slots to its PlantContainer. SetSlot is the single redraw path, and
 * it also clears the click lock. GenPlantItem sets that lock while it waits for server time, so
 * repeated taps are ignored. Clicks open unlock or upgrade panels, or plant directly, depending on
 * the slot type. The clean, unlock and upgrade methods change the data and then redraw; speed-up
 * leaves the redraw to the container.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
    public class PlantSlot : MonoBehaviour
    {
        [SerializeField] protected Button m_BtnClick;
        [SerializeField] protected PlantLockCtrller m_Lock;
        [SerializeField] protected PlantEmptyCtrller m_Empty;
        [SerializeField] protected PlantItemCtrller m_ItemPlanted;

        protected int m_SlotId;
        protected PlantContainer m_Container;
        protected PlantSlotData m_SlotData;

        protected bool m_Locked = false;

        public bool isLocked
        {
            set
            {
                m_Locked = value;
            }
        }

        /// <summary>
        /// A slot with no saved record stays blank and inert, because SetSlot and OnClickSlot both
        /// return early for it.
        /// </summary>
        public void Init(int id, PlantContainer container)
        {
            m_SlotId = id;
            m_Container = container;
            m_SlotData = DataClassHandler<GameData>.data.farmData.GetSlotData(id);
            m_BtnClick.onClick.AddListener(OnClickSlot);
            if (m_SlotData != null) 
            {
                SetSlot();
            }
        }

        /// <summary>
        /// 由外部触发的SetSlot,主要用来请求serverTime
        /// </summary>
        public void SetSlot(bool isNew = false)
        {
            if (m_SlotData == null)
            {
                return;
            }

            // Cleared on every redraw, which ends a reservation made by PopEmptySlot or
            // GenPlantItem.
            m_Locked = false;

            switch(m_SlotData.type)
            {
                case PlantSlotTypeEnum.Locked:
                    m_Lock.gameObject.SetActive(true);
                    m_Lock.SetState(m_SlotData.GetUnlockType() == PlantSlotUnlockTypeEnum.Invitation);
                    m_Empty.gameObject.SetActive(false);
                    m_ItemPlanted.gameObject.SetActive(false);
                    break;
                case PlantSlotTypeEnum.Normal:
                case PlantSlotTypeEnum.Redpack:
                    if (m_SlotData.item == null)
                    {
                        m_Lock.gameObject.SetActive(false);
                        m_Empty.gameObject.SetActive(true);
                        m_Empty.SetState(m_SlotData.CanUpgrade(), m_Container.FindPlantSprite(m_SlotData.type));
                        m_ItemPlanted.gameObject.SetActive(false);
                        // Registering twice is harmless, so repeated redraws of an empty slot keep
                        // a single entry.
                        m_Container.AddEmptySlot(this, m_SlotData.type);
                    }
                    else
                    {
                        m_Lock.gameObject.SetActive(false);
                        m_Empty.gameObject.SetActive(false);
                        SetPlantItem(isNew);
                    }
                    break;
            }
        }

        /// <summary>
        /// The click sound plays even when the click is then ignored.
        /// </summary>
        private void OnClickSlot()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(Qarth.SoundButton.defaultClickSound);

            if (m_SlotData == null || m_Locked)
            {
                return;
            }
            switch(m_SlotData.type)
            {
                case PlantSlotTypeEnum.Locked:
                    // Invitation and other unlock types open separate panels, both given the slot
                    // id, the current count and the required count.
                    if (m_SlotData.GetUnlockType() == PlantSlotUnlockTypeEnum.Invitation)
                    {
                        TMonoSingleton<UIMgr>.S.OpenPanel(UIID.InviteUnlockPanel, m_SlotId, m_SlotData.unlockCount, m_SlotData.GetConf().unlockVal);
                    }
                    else
                    {
                        TMonoSingleton<UIMgr>.S.OpenPanel(UIID.SlotUnlockPanel, m_SlotId, m_SlotData.unlockCount, m_SlotData.GetConf().unlockVal);
                    }
                    break;
                // A click on a planted Normal or Redpack slot does nothing.
                case PlantSlotTypeEnum.Normal:
                    if (m_SlotData.item == null)
                    {
                        // For a Normal slot this matches CanUpgrade, which excludes only Redpack.
                        if (m_SlotData.GetConf().canUpgrade > 0)
                        {
                            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.SlotUpgradePanel, m_SlotId, m_SlotData.upgradeCount, m_SlotData.GetConf().upgradNeed);
                        }
                        else
                        {// Debug
                            if (TDPlantItemTable.lstVegItems.Count > 0)
                            {
                                GenPlantItem(TDPlantItemTable.lstVegItems[0].id);
                            }
                        }
                    }
                    break;
                case PlantSlotTypeEnum.Redpack:
                    if (m_SlotData.item == null)
                    {// Debug
                        if (TDPlantItemTable.lstAllItems.Count > 0)
                        {
                            GenPlantItem(TDPlantItemTable.lstAllItems[0].id);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only adds the bonus to the saved item; the redraw comes from PlantContainer.SpeedUpSlot.
        /// </summary>
        public void SpeedUpSlotItem()
        {
            if (m_SlotData.item == null)
            {
                return;
            }
            m_SlotData.item.AddBonusSec(Define.PLANT_SPEEDUP_SEC);
        }

        private void SetPlantItem(bool isNew)
        {
            if (m_SlotData.item == null)
            {
                return;
            }

            m_ItemPlanted.gameObject.SetActive(true);
            m_ItemPlanted.SetIcon(m_Container.FindItemSprite(m_SlotData.item.id));
            m_ItemPlanted.SetState(m_SlotId, m_SlotData.item, m_SlotData.type, isNew);
        }

        public void GenPlantItem(int id)
        {
            // Held while the request is pending. On failure it is released and the slot
            // re-registered as empty. On success, SetSlot(true) releases it and forces the harvest
            // time to be reread.
            m_Locked = true;

            TSingleton<CreditServerMgr>.S.GetServerTime(() => 
            {
                m_Container.PopEmptySlot(this, m_SlotData.type);
                // The plant time is the server timestamp, the clock remaining time is measured against.
                m_SlotData.SetItem(id, TSingleton<CreditServerMgr>.S.ServerTimestamp);
                // Counts toward both the plant's statistics and the farm total.
                DataClassHandler<GameData>.data.farmData.AddPlantCount(id);

                SetSlot(true);
            }, () => 
            {
                m_Locked = false;
                m_Container.AddEmptySlot(this, m_SlotData.type);
                TSingleton<FloatMessage>.S.ShowMsg("请求失败,请重试");
            });
        }

        /// <summary>
        /// Clears the saved item and the timer or coin, then redraws, which registers the slot as
        /// empty again.
        /// </summary>
        public void CleanItem()
        {
            m_SlotData.CleanItem();
            m_ItemPlanted.CleanItem();

            SetSlot();
        }

        /// <summary>
        /// The unlock result is not checked; SetSlot redraws whichever type the data now has.
        /// </summary>
        public void DoUnlockSlot()
        {
            m_SlotData.AddUnlockCount();
            SetSlot();
        }

        public void DoUpgradeSlot()
        {
            // A finished upgrade turns the slot into Redpack, so it leaves the Normal empty list
            // before SetSlot files it under Redpack.
            if (m_SlotData.AddUpgradeCount())
            {
                m_Container.PopEmptySlot(this, PlantSlotTypeEnum.Normal);
            }
            SetSlot();
        }

        /// <summary>
        /// Requires the slot data. PlantContainer calls it for slot 0 after Init.
        /// </summary>
        public bool IsOccupied()
        {
            return m_SlotData.item != null;
        }
    }
}
