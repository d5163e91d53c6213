/*
 * Root save record holding the token balance, level, last play time and the farm and shop
 * sub-records. OnDataLoadFinish rebuilds the BigInteger balance from its string form and creates
 * any missing sub-record. It then hands each sub-record the shared dirty recorder and runs its
 * load hook. Finally it clears the daily plant counts if a new day has begun.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class GameData : IDataClass
    {
        /// <summary>
        /// Saved string form of the balance. m_GameToken is parsed from it on load, and every
        /// change rewrites it so the two stay in step.
        /// </summary>
        public string strGameToken = "5000";
        private BigInteger m_GameToken;

        public EInt playedDays = 0;
        public EInt maxLevel = 1;

        public string lastPlayTimeString = "0";

        public FarmData farmData;

        public ShopData shopData;

        public GameData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            Log.w("InitWithEmptyData");
            m_GameToken = new BigInteger(strGameToken);
            farmData = new FarmData();
            shopData = new ShopData();
        }
        public override void OnDataLoadFinish()
        {
            m_GameToken = new BigInteger(strGameToken);
            if (farmData == null)
            {
                farmData = new FarmData();
            }
            farmData.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            farmData.DoOnLoaded();

            if (shopData == null)
            {
                shopData = new ShopData();
            }
            shopData.SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
            shopData.DoOnLoaded();

            ResetDailyParams();
        }

        /// <summary>
        /// Restores the field defaults, then runs the empty-data path followed by the load path, so
        /// the fresh sub-records still get their recorder and config merge.
        /// </summary>
        public void ResetData()
        {
            strGameToken = "5000";
            playedDays = 0;
            maxLevel = 1;
            lastPlayTimeString = "0";
            InitWithEmptyData();
            OnDataLoadFinish();
        }

        public void ResetDailyParams()
        {
            // A positive day count from CheckIsNewDay clears every plant's daily count; zero or a
            // negative count leaves them.
            long days = Define.SIGN_DAY_KEY.CheckIsNewDay();
            if (days > 0)
            {
                foreach(PlantStatisticData data in farmData.GetStatisticMap().Values)
                {
                    data.ClearCount();
                }
                SetDataDirty();
            }
        }

        public void AddGameTokenCount(BigInteger count)
        {
            this.m_GameToken += count;
            strGameToken = this.m_GameToken.ToString();
            SetDataDirty();
        }

        public BigInteger GetGameTokenCount()
        {
            return m_GameToken;
        }

        public bool AddMaxLevel()
        {
            return false;
        }

        public void SetMaxLevel(int lvl)
        {
            if (lvl != this.maxLevel)
            {
                this.maxLevel = lvl;

                SetDataDirty();
            }
        }

        // ========断线时间记录========================
        public void SetLastPlayTime(string time)
        {
            // Parses both strings as longs and keeps only a later time, so with the default "0"
            // any positive time is stored. A non-numeric string makes long.Parse throw.
            if (long.Parse(time) >
                long.Parse(this.lastPlayTimeString))
            {
                this.lastPlayTimeString = time;

                this.SetDataDirty();
            }
        }
        // ============================================
    }
}
