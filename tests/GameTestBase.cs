using System;
using System.Collections.Generic;
using System.IO;
using Qarth;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// Each test starts with no objects, the server online, an empty save folder, the tables loaded
    /// and a new player, and reads what the game prints.
    /// </summary>
    public abstract class GameTestBase : IDisposable
    {
        private readonly TextWriter m_StdOut = Console.Out;
        protected readonly StringWriter m_Out = new StringWriter();
        protected readonly List<EventID> m_Events = new List<EventID>();

        protected GameTestBase()
        {
            Engine.Reset();
            CreditServerMgr.offline = false;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "farm-tests-" + Guid.NewGuid().ToString("N"));
            Console.SetOut(m_Out);
            TDPlantSlotTable.Load();
            TDPlantItemTable.Load();
            DataClassHandler<GameData>.Load();
            foreach (EventID t_Id in Enum.GetValues<EventID>())
            {
                TSingleton<EventSystem>.S.Register(t_Id, a => m_Events.Add(t_Id));
            }
        }

        protected GameData Data
        {
            get { return DataClassHandler<GameData>.data; }
        }

        protected string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, "GameData.json"); }
        }

        /// <summary>
        /// Saves, lets the test edit the file's JSON text, then loads it back.
        /// </summary>
        protected void SaveAndReload(Func<string, string> edit = null)
        {
            DataClassHandler<GameData>.Save();
            if (edit != null)
            {
                File.WriteAllText(SavePath, edit(File.ReadAllText(SavePath)));
            }
            DataClassHandler<GameData>.Load();
        }

        public void Dispose()
        {
            Console.SetOut(m_StdOut);
            if (Directory.Exists(Application.persistentDataPath))
            {
                Directory.Delete(Application.persistentDataPath, true);
            }
        }
    }
}
