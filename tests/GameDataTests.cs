/*
 * Checks the saved game data on its own: a new player's defaults, what survives a save and reload,
 * and the clock and new-day checks that loading runs. Between save and load the save file's JSON
 * text can be edited to drop whole blocks, so a load meets a save made without them. Each test
 * gets an empty save folder and a new player from its base class.
 */
using System;
using System.Text.Json.Nodes;
using Qarth;
using UnityEngine;
using Xunit;

namespace SydaTia.Game.Tests
{
    public class GameDataTests : GameTestBase
    {
        private static string DropBlock(string json, string block)
        {
            // Parses the save text, removes one top-level block by key and writes the rest back.
            JsonObject t_Root = JsonNode.Parse(json).AsObject();
            t_Root.Remove(block);
            return t_Root.ToJsonString();
        }

        [Fact]
        public void NewPlayer_GetsCoinsSlotsAndStatistics()
        {
            // A new player starts with 5000 coins and one slot entry per slot table row: slot 0 is
            // open, slot 3 is locked and slot 4 unlocks by ads.
            Assert.Equal("5000", Data.GetGameTokenCount().ToString());
            Assert.Equal(TDPlantSlotTable.count, Data.farmData.lstSlotDatas.Count);
            Assert.Equal(PlantSlotTypeEnum.Normal, Data.farmData.GetSlotData(0).type);
            Assert.Equal(PlantSlotTypeEnum.Locked, Data.farmData.GetSlotData(3).type);
            Assert.Equal(PlantSlotUnlockTypeEnum.Ad, Data.farmData.GetSlotData(4).GetUnlockType());
            Assert.Equal(TDPlantItemTable.count, Data.farmData.lstStatisticDatas.Count);
        }

        [Fact]
        public void ResumeSave_KeepsSavedStateAndCreatesMissingShop()
        {
            // Before saving, the test adds 250 coins, counts slot 4's unlock twice, plants slot 0
            // at time 1000 and counts one planting of 101.
            Data.AddGameTokenCount(new BigInteger("250"));
            Data.farmData.GetSlotData(4).AddUnlockCount();
            Data.farmData.GetSlotData(4).AddUnlockCount();
            Data.farmData.GetSlotData(0).SetItem(101, "1000");
            Data.farmData.AddPlantCount(101);

            // The shop block is dropped from the file, so the load must create a shop while
            // keeping the rest of the save.
            SaveAndReload(json => DropBlock(json, "shopData"));

            Assert.NotNull(Data.shopData);
            Assert.Equal("5250", Data.GetGameTokenCount().ToString());
            PlantSlotData t_Slot = Data.farmData.GetSlotData(4);
            // After two unlock counts, slot 4 reads as Normal.
            Assert.Equal(PlantSlotTypeEnum.Normal, t_Slot.type);
            Assert.Equal(2, (int)t_Slot.unlockCount);
            // The reloaded slot refers to the same table row object, not to an equal copy.
            Assert.Same(TDPlantSlotTable.dataList[4], t_Slot.GetConf());
            Assert.Equal("1000", Data.farmData.GetSlotData(0).item.lastPlantTime);
            Assert.Equal(1, Data.farmData.GetPlantCount(101));
            Assert.Equal(50, Data.farmData.GetStatisticData(101).GetHarvestProfit());
        }

        [Fact]
        public void ResumeSave_WithoutFarmBlock_BuildsTheFarmFromTheTables()
        {
            // With no farm block the farm is rebuilt from the slot table and has the same locked
            // slots as a new player.
            SaveAndReload(json => DropBlock(json, "farmData"));

            Assert.Equal(TDPlantSlotTable.count, Data.farmData.lstSlotDatas.Count);
            Assert.Equal(PlantSlotTypeEnum.Locked, Data.farmData.GetSlotData(3).type);
        }

        [Fact]
        public void ClockCheck_MovesStampForwardOrFlagsAClockSetBack()
        {
            // One hour in milliseconds, 3,600,000, because the stamp is kept in Unix milliseconds.
            string t_Hour = (60L * 60 * 1000).ToString();
            // A stamp an hour in the past is no cheat, and loading moves it up to now, which is
            // checked to within a minute.
            Data.farmData.antiCheatTimeStamp = (long.Parse(CustomExtensions.GetTimeStampUni()) - long.Parse(t_Hour)).ToString();
            SaveAndReload();
            Assert.False(Data.farmData.cheated);
            Assert.True(long.Parse(Data.farmData.antiCheatTimeStamp) > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 60000);

            // A stamp two hours ahead means the clock was set back: the flag is set, the stamp is
            // kept as saved and the user id is printed.
            string t_Future = (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 2 * long.Parse(t_Hour)).ToString();
            Data.farmData.antiCheatTimeStamp = t_Future;
            SaveAndReload();
            Assert.True(Data.farmData.cheated);
            Assert.Equal(t_Future, Data.farmData.antiCheatTimeStamp);
            Assert.Contains("TimeCheated " + DataClassHandler<CreditLocalData>.data.userId, m_Out.ToString());
        }

        [Fact]
        public void NewDay_ClearsCropCountsAndKeepsTheTotal()
        {
            Data.farmData.AddPlantCount(101);
            Data.farmData.AddPlantCount(101);
            SaveAndReload();
            Assert.Equal(2, Data.farmData.GetPlantCount(101));

            // Marking the last sign day as yesterday makes the next load treat the session as a
            // new day.
            PlayerPrefs.SetString(Define.SIGN_DAY_KEY, DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            SaveAndReload();
            // Per-crop counts go back to 0 while the total of 2 is kept.
            Assert.Equal(0, Data.farmData.GetPlantCount(101));
            Assert.Equal(2, Data.farmData.totalPlantCount);
        }

        [Fact]
        public void CoinsAndRecords_KeptAndSavedAtQuit()
        {
            // Coins are a big integer kept as a string: 123456789012345678901234567890 plus the
            // starting 5000 gives 123456789012345678901234572890; the later, smaller play time
            // does not replace 200.
            Data.AddGameTokenCount(new BigInteger("123456789012345678901234567890"));
            Data.SetMaxLevel(3);
            Data.SetLastPlayTime("200");
            Data.SetLastPlayTime("100");
            Assert.Equal("123456789012345678901234572890", Data.strGameToken);

            Assert.NotNull(TMonoSingleton<ApplicationMgr>.S);
            // Quitting with the application manager running saves the data that the next Load
            // reads back.
            Engine.Quit();
            DataClassHandler<GameData>.Load();

            Assert.Equal("123456789012345678901234572890", Data.GetGameTokenCount().ToString());
            Assert.Equal(3, (int)Data.maxLevel);
            Assert.Equal("200", Data.lastPlayTimeString);

            // ResetData puts coins, level, play time and slots back to a new player's values.
            Data.ResetData();
            Assert.Equal("5000", Data.GetGameTokenCount().ToString());
            Assert.Equal(1, (int)Data.maxLevel);
            Assert.Equal("0", Data.lastPlayTimeString);
            Assert.Equal(TDPlantSlotTable.count, Data.farmData.lstSlotDatas.Count);
        }

        [Fact]
        public void CropCounts_CountKnownCropsOnly()
        {
            Data.farmData.AddPlantCount(102);
            // Crop 999 is not in the item table, so it is not counted and the total rises only for
            // 102.
            Data.farmData.AddPlantCount(999);

            Assert.Equal(1, Data.farmData.GetPlantCount(102));
            Assert.Equal(0, Data.farmData.GetPlantCount(999));
            Assert.Equal(1, Data.farmData.totalPlantCount);
        }
    }
}
