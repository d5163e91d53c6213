/*
 * Saved state of one farm slot, plus its slot-type enum. A slot starts Locked or Normal according
 * to its config. It moves from Locked to Normal once enough unlocks are counted, and from Normal
 * to Redpack once enough upgrades are counted. It holds at most one PlantItemData, which shares
 * its dirty recorder.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// 对应TDPlantSlot
    /// </summary>
    public enum PlantSlotTypeEnum
    {
        Locked = 0,
        Normal = 1,
        Redpack = 2,
    }
    public class PlantSlotData : DataDirtyHandler
    {
        public int id;
        public PlantSlotTypeEnum type;

        public EInt unlockCount;
        public EInt upgradeCount;

        /// <summary>
        /// Null means the slot is empty; SetItem and CleanItem are its only setters.
        /// </summary>
        public PlantItemData item;
        private TDPlantSlot m_Conf;

        /// <summary>
        /// With init false, the saved type is kept and only the config reference and id are
        /// refreshed. With init true, a config with any unlockType starts Locked.
        /// </summary>
        public void BindConf(TDPlantSlot conf, bool init = true)
        {
            m_Conf = conf;
            id = conf.id;
            if (init)
            {
                type = string.IsNullOrEmpty(conf.unlockType) ? PlantSlotTypeEnum.Normal : PlantSlotTypeEnum.Locked;
                SetDataDirty();
            }
        }

        public TDPlantSlot GetConf()
        {
            return m_Conf;
        }

        /// <summary>
        /// Also true for Locked slots when the config allows upgrades; only Redpack is excluded.
        /// </summary>
        public bool CanUpgrade()
        {
            return m_Conf.canUpgrade > 0 && type != PlantSlotTypeEnum.Redpack;
        }

        public PlantSlotUnlockTypeEnum GetUnlockType()
        {
            if (string.IsNullOrEmpty(m_Conf.unlockType))
            {
                return PlantSlotUnlockTypeEnum.None;
            }
            return m_Conf.unlockType.GetStringEnum<PlantSlotUnlockTypeEnum>();
        }

        /// <summary>
        /// Counts only while Locked, and returns true only on the call that reaches unlockVal. With
        /// unlockVal 3, the third call switches the slot to Normal.
        /// </summary>
        public bool AddUnlockCount()
        {
            bool succeeded = false;
            if (type == PlantSlotTypeEnum.Locked)
            {
                unlockCount += 1;
                if (unlockCount >= m_Conf.unlockVal)
                {
                    type = PlantSlotTypeEnum.Normal;
                    succeeded = true;
                }
                SetDataDirty();
            }
            return succeeded;
        }

        /// <summary>
        /// Same pattern for upgrades, ending in Redpack and the one-time upgrade flag. After that
        /// CanUpgrade is false, so further calls change nothing.
        /// </summary>
        public bool AddUpgradeCount()
        {
            bool succeeded = false;
            if (CanUpgrade())
            {
                upgradeCount += 1;
                if (upgradeCount >= m_Conf.upgradNeed)
                {
                    this.type = PlantSlotTypeEnum.Redpack;
                    DataClassHandler<GameData>.data.farmData.SetUpgradeShow();

                    succeeded = true;
                }
                SetDataDirty();
            }
            return succeeded;
        }

        public void SetItem(int id, string timestamp)
        {
            item = new PlantItemData();
            item.SetDirtyRecorder(this.m_Recorder);
            item.SetData(id, timestamp);
            SetDataDirty();
        }

        public void CleanItem()
        {
            item = null;
            SetDataDirty();
        }
    }
}
