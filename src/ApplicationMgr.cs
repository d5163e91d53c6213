using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Loads the tables and the saved player data, opens the field, and saves at quit.
    /// </summary>
    public class ApplicationMgr : TMonoSingleton<ApplicationMgr>
    {
        void Start()
        {
            TDPlantSlotTable.Load();
            TDPlantItemTable.Load();
            Log.i("GameToken[{0}]", DataClassHandler<GameData>.data.GetGameTokenCount());
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.WorldUIPanel);
        }

        void OnApplicationQuit()
        {
            DataClassHandler<GameData>.Save();
        }
    }
}
