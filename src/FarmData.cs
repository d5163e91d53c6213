/*
 * Persistent farm state: serialized lists of slot and per-plant statistic records, each mirrored
 * by an id-keyed dictionary that is built on first access. DoOnLoaded runs after loading. It
 * checks the saved clock stamp against the current time, then merges the config tables into the
 * lists so every configured slot and plant has a record. Every record is handed this object's
 * dirty recorder. The lookup and counting methods go through the dictionaries and return null or
 * zero for ids with no record.
 */
using System.Collections.Generic;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class FarmData : DataDirtyHandler
    {
        public List<PlantSlotData> lstSlotDatas;
        private Dictionary<int, PlantSlotData> m_DicSlotDatas;

        public List<PlantStatisticData> lstStatisticDatas;

        private Dictionary<int, PlantStatisticData> m_DicStatisticDatas;

        public bool showUpgradeItem;
        public string antiCheatTimeStamp;
        public bool cheated;
        public int totalPlantCount;

        /// <summary>
        /// GameData calls this after setting the recorder, because each record created or
        /// re-indexed here is handed m_Recorder.
        /// </summary>
        public void DoOnLoaded()
        {
            AntiCheatTimeCheck();
            SetSlotData();
            SetStatisticData();
        }

        /// <summary>
        /// Walks the slot config table. An unseen id gets a new record bound with init, which picks
        /// its starting type. A known id is rebound with init false, so its saved type, such as
        /// Redpack after an upgrade, is kept.
        /// </summary>
        private void SetSlotData()
        {
            for(int i = 0; i < TDPlantSlotTable.count; i++)
            {
                TDPlantSlot conf = TDPlantSlotTable.dataList[i];
                if (!GetSlotMap().ContainsKey(conf.id))
                {
                    PlantSlotData t_data = new PlantSlotData();
                    t_data.SetDirtyRecorder(this.m_Recorder);
                    t_data.BindConf(conf);
                    GetSlotMap().Add(t_data.id, t_data);
                    lstSlotDatas.Add(t_data);
                }
                else
                {
                    GetSlotMap()[conf.id].BindConf(conf, false);
                }
            }
            SetDataDirty();
        }

        /// <summary>
        /// Same merge for plant statistics, except that known records are rebound with just the
        /// config.
        /// </summary>
        private void SetStatisticData()
        {
            for(int i = 0; i < TDPlantItemTable.count; i++)
            {
                TDPlantItem conf = TDPlantItemTable.dataList[i];
                if (!GetStatisticMap().ContainsKey(conf.id))
                {
                    PlantStatisticData t_data = new PlantStatisticData();
                    t_data.SetDirtyRecorder(this.m_Recorder);
                    t_data.BindConf(conf);
                    GetStatisticMap().Add(conf.id, t_data);
                    lstStatisticDatas.Add(t_data);
                }
                else
                {
                    GetStatisticMap()[conf.id].BindConf(conf);
                }
            }
            SetDataDirty();
        }

        /// <summary>
        /// Compares the saved stamp with the current UTC time. A stamp in the past is moved up to
        /// now, and a stamp in the future marks the player as cheated and reports a TimeCheated
        /// event. An exact match changes nothing. Because the stamp only moves forward, a clock set
        /// back before the last recorded time is caught on the next load.
        /// </summary>
        private void AntiCheatTimeCheck()
        {
            if (!string.IsNullOrEmpty(antiCheatTimeStamp))
            {
                System.DateTime timeStamp = antiCheatTimeStamp.GetTimeFromTimestamp();
                System.TimeSpan timeSpan = System.DateTime.Now.ToUniversalTime() - timeStamp;
                if (timeSpan.TotalMilliseconds > 0)
                {// 时间增长
                    this.antiCheatTimeStamp = CustomExtensions.GetTimeStampUni();
                }
                else if (timeSpan.TotalHours < 0)
                {// 时间倒退
                    this.cheated = true;
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("TimeCheated", DataClassHandler<CreditLocalData>.data.userId);
                }
            }
            else
            {
                // First run: there is no stamp yet, so it starts at now.
                this.antiCheatTimeStamp = CustomExtensions.GetTimeStampUni();
            }
            SetDataDirty();
        }

        /// <summary>
        /// On the first call, builds the index from the serialized list. It creates an empty list
        /// if none was loaded and re-attaches the recorder to each loaded record. A duplicate id in
        /// the list would make Dictionary.Add throw. Later calls return the cached dictionary.
        /// </summary>
        public Dictionary<int, PlantSlotData> GetSlotMap()
        {
            if(m_DicSlotDatas == null)
            {
                m_DicSlotDatas = new Dictionary<int, PlantSlotData>();
                if (lstSlotDatas == null)
                {
                    lstSlotDatas = new List<PlantSlotData>();
                }
                for(int i = 0; i < lstSlotDatas.Count; i++)
                {
                    lstSlotDatas[i].SetDirtyRecorder(m_Recorder);
                    m_DicSlotDatas.Add(lstSlotDatas[i].id, lstSlotDatas[i]);
                }
            }
            return m_DicSlotDatas;
        }

        /// <summary>
        /// Goes through GetSlotMap so the index exists before m_DicSlotDatas is read directly.
        /// </summary>
        public PlantSlotData GetSlotData(int id)
        {
            if (GetSlotMap().ContainsKey(id))
            {
                return m_DicSlotDatas[id];
            }
            return null;
        }

        /// <summary>
        /// Same lazy indexing as GetSlotMap, for statistic records.
        /// </summary>
        public Dictionary<int, PlantStatisticData> GetStatisticMap()
        {
            if(m_DicStatisticDatas == null)
            {
                m_DicStatisticDatas = new Dictionary<int, PlantStatisticData>();
                if (lstStatisticDatas == null)
                {
                    lstStatisticDatas = new List<PlantStatisticData>();
                }
                for(int i = 0; i < lstStatisticDatas.Count; i++)
                {
                    lstStatisticDatas[i].SetDirtyRecorder(m_Recorder);
                    m_DicStatisticDatas.Add(lstStatisticDatas[i].id, lstStatisticDatas[i]);
                }
            }
            return m_DicStatisticDatas;
        }

        public PlantStatisticData GetStatisticData(int id)
        {
            if (GetStatisticMap().ContainsKey(id))
            {
                return m_DicStatisticDatas[id];
            }
            return null;
        }

        /// <summary>
        /// One-way flag: only the first call sets it, sends OnSlotUpgraded and marks the data
        /// dirty. Later calls do nothing.
        /// </summary>
        public void SetUpgradeShow()
        {
            if (!this.showUpgradeItem)
            {
                this.showUpgradeItem = true;
                TSingleton<EventSystem>.S.Send(EventID.OnSlotUpgraded);
                SetDataDirty();
            }
        }

        /// <summary>
        /// Unknown ids are ignored, so totalPlantCount only counts plants that have a statistic
        /// record.
        /// </summary>
        public void AddPlantCount(int id)
        {
            if (GetStatisticData(id) != null)
            {
                this.totalPlantCount ++;
                m_DicStatisticDatas[id].AddCount();
            }
        }

        public int GetPlantCount(int id)
        {
            if (GetStatisticData(id) != null)
            {
                return m_DicStatisticDatas[id].plantTotalCount;
            }
            return 0;
        }
    }
}
