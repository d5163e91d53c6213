/*
 * Saved record of one planted item: its plant id, the plant timestamp string and the accumulated
 * speed-up bonus, with a lazily cached config lookup.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// 对应TDPlantItem
    /// </summary>
    public class PlantItemData : DataDirtyHandler
    {
        public int id;
        public string lastPlantTime;

        public int bonusSec;

        private TDPlantItem m_Conf;

        public void SetData(int id, string timestamp)
        {
            this.id = id;
            this.lastPlantTime = timestamp;
            SetDataDirty();
        }

        public void AddBonusSec(int sec)
        {
            this.bonusSec += sec;
            SetDataDirty();
        }

        /// <summary>
        /// A null lookup is not cached, so later calls retry the table.
        /// </summary>
        public TDPlantItem GetConf()
        {
            if (m_Conf == null)
            {
                m_Conf = TDPlantItemTable.GetData(this.id);
            }
            return m_Conf;
        }
    }
}
