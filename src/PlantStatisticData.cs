/*
 * Keeps one crop's planting count, flagging its dirty recorder (if one is set) on each change, and
 * reads harvest time and profit from the bound table row. BindConf must run first: until then
 * m_Conf is null and both getters throw.
 */
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// 对应TDPlantItem: how often the crop was planted since the last daily reset.
    /// </summary>
    public class PlantStatisticData : DataDirtyHandler
    {
        public int id;
        public int plantTotalCount;

        private TDPlantItem m_Conf;

        public void BindConf(TDPlantItem conf)
        {
            m_Conf = conf;
            id = conf.id;
        }

        public void AddCount()
        {
            plantTotalCount++;
            SetDataDirty();
        }

        public void ClearCount()
        {
            plantTotalCount = 0;
            SetDataDirty();
        }

        public int GetHarvestTime()
        {
            return m_Conf.growSec;
        }

        public int GetHarvestProfit()
        {
            return m_Conf.profit;
        }
    }
}
