/*
 * Drives the farm field through its UI the way a player would. Each test opens the world panel and
 * reaches slots through the container's slot dictionary. It fires button listeners found in an
 * object's tree, then reads back the saved farm data, the texts shown, the printed output and the
 * raised events. Crop time is moved by rewriting a slot's saved plant time instead of waiting,
 * except in the timer test, which sleeps past one second and runs a frame. Panels are looked up by
 * object name among the root objects, and count as closed once they compare equal to null.
 */
using System;
using System.Threading;
using Qarth;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Game.Tests
{
    public class FieldTests : GameTestBase
    {
        private static PlantContainer OpenField()
        {
            // Opening the world panel is what builds the field here; the init tests read its state
            // straight after this call.
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.WorldUIPanel);
            return WorldUIPanel.S.plantContainer;
        }

        private static T Find<T>(GameObject obj) where T : class
        {
            // Gives null when the tree holds no T, which the tests assert to show that a timer or
            // coin has been removed from a slot.
            return obj.GetComponentInChildren<T>();
        }

        private static T Find<T>(Component comp) where T : class
        {
            return Find<T>(comp.gameObject);
        }

        /// <summary>
        /// Clicks the first button in the object's tree: a slot's own, a timer's, a coin's or a
        /// panel's confirm.
        /// </summary>
        private static void Click(GameObject obj)
        {
            Find<Button>(obj).onClick.Invoke();
        }

        private static void Click(Component comp)
        {
            Click(comp.gameObject);
        }

        private static GameObject Panel(string name)
        {
            return Engine.rootObjects.Find(o => o.name == name);
        }

        private PlantItemData ItemOf(int slotId)
        {
            // Null while a slot has no crop, which is also the case after a harvest or a failed
            // plant.
            return Data.farmData.GetSlotData(slotId).item;
        }

        /// <summary>
        /// Plants slot 0 by a click, then moves its plant time back by the given seconds.
        /// </summary>
        private PlantSlot PlantAndAge(PlantContainer field, int seconds)
        {
            PlantSlot t_Slot = field.dictAllSlots[0];
            Click(t_Slot);
            // lastPlantTime is a string of Unix seconds, so it is parsed, reduced and written
            // back; with 200, a crop of item 101 that shows 03:19 right after planting is ripe.
            ItemOf(0).lastPlantTime = (long.Parse(ItemOf(0).lastPlantTime) - seconds).ToString();
            return t_Slot;
        }

        [Fact]
        public void Start_AppLoaderOpensTheFieldAndRemovesItself()
        {
            GameObject t_Loader = new GameObject("AppLoader");
            t_Loader.AddComponent<AppLoader>();
            // One frame is enough for the loader to start the application manager, open the field
            // and destroy its own object.
            Engine.RunFrame();

            Assert.Contains("Init[ApplicationMgr]", m_Out.ToString());
            Assert.True(t_Loader == null);
            Assert.Equal(TDPlantSlotTable.count, WorldUIPanel.S.plantContainer.dictAllSlots.Count);
        }

        [Fact]
        public void Init_BuildsSlotsAtTablePositionsAndHidesTheTemplate()
        {
            PlantContainer t_Field = OpenField();

            Assert.True(t_Field.isInited);
            PlantSlot t_Slot = t_Field.dictAllSlots[2];
            Assert.Equal("2", t_Slot.name);
            Assert.Same(t_Field.transform, t_Slot.transform.parent);
            // Slot 2 takes its x position from its table row, which puts it at 200.
            Assert.Equal(200f, t_Slot.transform.localPosition.x);
            // The template child m_SlotBase stays under the field but is inactive after init.
            Assert.False(t_Field.transform.children.Find(t => t.name == "m_SlotBase").gameObject.activeSelf);
            // A normal init raises this one event and no other.
            Assert.Equal(new[] { EventID.OnGuideSlotEmpty }, m_Events);
        }

        [Fact]
        public void Init_ServerOffline_BuildsNothing()
        {
            // Set before opening, so init itself meets the offline server and builds no slots.
            CreditServerMgr.offline = true;
            PlantContainer t_Field = OpenField();

            Assert.False(t_Field.isInited);
            Assert.Empty(t_Field.dictAllSlots);
            Assert.Contains("网络不给力,请重试", m_Out.ToString());
            Assert.Equal(new[] { EventID.OnFarmLoadFailed }, m_Events);
        }

        [Fact]
        public void LockedSlots_OpenTheirPanels_AndConfirmsUnlockAtUnlockVal()
        {
            PlantContainer t_Field = OpenField();
            // Slot 3 unlocks by invites and its panel counts 0 of 3; slot 4 uses the slot unlock
            // panel and needs 2.
            Click(t_Field.dictAllSlots[3]);
            Assert.Equal("0/3", Find<Text>(Panel("InviteUnlockPanel")).text);

            Click(t_Field.dictAllSlots[4]);
            GameObject t_Panel = Panel("SlotUnlockPanel");
            Assert.Equal("0/2", Find<Text>(t_Panel).text);
            // The first confirm closes the panel and raises the count to 1, but the slot stays
            // locked until the count reaches 2.
            Click(t_Panel);
            Assert.True(t_Panel == null);
            Assert.Equal(PlantSlotTypeEnum.Locked, Data.farmData.GetSlotData(4).type);

            Click(t_Field.dictAllSlots[4]);
            Assert.Equal("1/2", Find<Text>(Panel("SlotUnlockPanel")).text);
            Click(Panel("SlotUnlockPanel"));
            Assert.Equal(PlantSlotTypeEnum.Normal, Data.farmData.GetSlotData(4).type);
            // Once unlocked, the slot shows its empty-state controller.
            Assert.True(Find<PlantEmptyCtrller>(t_Field.dictAllSlots[4]).gameObject.activeSelf);
        }

        [Fact]
        public void Upgrade_MakesARedpackSlotThatPlantsWithoutSpeedup()
        {
            PlantContainer t_Field = OpenField();
            PlantSlot t_Slot = t_Field.dictAllSlots[1];
            // Upgrading also takes two confirms on the same kind of panel; the count shown goes
            // from 0/2 to 1/2.
            Click(t_Slot);
            Assert.Equal("0/2", Find<Text>(Panel("SlotUpgradePanel")).text);
            Click(Panel("SlotUpgradePanel"));
            Click(t_Slot);
            Assert.Equal("1/2", Find<Text>(Panel("SlotUpgradePanel")).text);
            Click(Panel("SlotUpgradePanel"));

            Assert.Equal(PlantSlotTypeEnum.Redpack, Data.farmData.GetSlotData(1).type);
            Assert.Single(m_Events.FindAll(e => e == EventID.OnSlotUpgraded));
            // With slot 1 now an empty Redpack slot, GetIsFull(true) reports room; a fresh field
            // with no Redpack slot reports full.
            Assert.False(t_Field.GetIsFull(true));
            // Normal pops skip Redpack slot 1 and return 0, then 2, then null, because a popped
            // slot stays taken.
            Assert.Equal("0", t_Field.PopEmptySlot(PlantSlotTypeEnum.Normal).name);
            Assert.Equal("2", t_Field.PopEmptySlot(PlantSlotTypeEnum.Normal).name);
            Assert.Null(t_Field.PopEmptySlot(PlantSlotTypeEnum.Normal));

            // Clicking the Redpack slot plants the first table item, and clicking its timer adds
            // no bonus seconds.
            Click(t_Slot);
            Assert.Equal(TDPlantItemTable.lstAllItems[0].id, ItemOf(1).id);
            Click(Find<WorldUI_Timer>(t_Slot));
            Assert.Equal(0, ItemOf(1).bonusSec);
            // Upgrading a slot that is already upgraded raises no second event.
            t_Field.UpgradeSlot(1);
            Assert.Single(m_Events.FindAll(e => e == EventID.OnSlotUpgraded));
        }

        [Fact]
        public void Plant_SavesTheItemCountsItAndShowsATimer()
        {
            PlantContainer t_Field = OpenField();
            PlantSlot t_Slot = t_Field.dictAllSlots[0];
            Click(t_Slot);

            Assert.Equal(101, ItemOf(0).id);
            // Plant time is in Unix seconds; the 5-second window allows for the time the test
            // itself takes.
            Assert.InRange(long.Parse(ItemOf(0).lastPlantTime), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            Assert.Equal(1, Data.farmData.GetPlantCount(101));
            Assert.Equal("03:19", Find<Text>(Find<WorldUI_Timer>(t_Slot)).text);
            // Slot 0 now holds a crop, so the first free normal slot is 1.
            Assert.Equal("1", t_Field.PopEmptySlot(PlantSlotTypeEnum.Normal).name);
        }

        [Fact]
        public void RipeCrop_ShowsItsProfit_AndHarvestEmptiesTheSlot()
        {
            PlantContainer t_Field = OpenField();
            // Aging by 200 seconds ripens the crop, and RefreshSlots redraws the slot so its timer
            // gives way to a coin.
            PlantSlot t_Slot = PlantAndAge(t_Field, 200);
            t_Field.RefreshSlots();

            Assert.Null(Find<WorldUI_Timer>(t_Slot));
            WorldUI_HarvestCoin t_Coin = Find<WorldUI_HarvestCoin>(t_Slot);
            // The coin shows item 101's profit of 50, and harvesting adds it to a new player's
            // 5000 coins, giving 5050.
            Assert.Equal("+50", Find<Text>(t_Coin).text);
            Click(t_Coin);

            Assert.Equal("5050", Data.GetGameTokenCount().ToString());
            Assert.Null(ItemOf(0));
            Assert.True(t_Coin == null);
            // After the harvest slot 0 is free again and is the first normal pop.
            Assert.Equal("0", t_Field.PopEmptySlot(PlantSlotTypeEnum.Normal).name);
        }

        [Fact]
        public void Timer_AtZero_RedrawsTheSlotWithACoin()
        {
            PlantContainer t_Field = OpenField();
            // Aging by 198 seconds leaves the 00:01 shown below; a 1.1-second sleep and one frame
            // let the timer reach zero and redraw the slot with no RefreshSlots call.
            PlantSlot t_Slot = PlantAndAge(t_Field, 198);
            t_Field.RefreshSlotState(0);
            Assert.Equal("00:01", Find<Text>(Find<WorldUI_Timer>(t_Slot)).text);

            Thread.Sleep(1100);
            Engine.RunFrame();

            Assert.Null(Find<WorldUI_Timer>(t_Slot));
            Assert.NotNull(Find<WorldUI_HarvestCoin>(t_Slot));
        }

        [Fact]
        public void SpeedUp_SavesTheBonusAndShortensTheTimer()
        {
            PlantContainer t_Field = OpenField();
            PlantSlot t_Slot = t_Field.dictAllSlots[0];
            // GenPlantItem plants item 102 without a click, and its timer starts at 09:59.
            t_Slot.GenPlantItem(102);
            Assert.Equal("09:59", Find<Text>(Find<WorldUI_Timer>(t_Slot)).text);

            // Clicking the timer saves PLANT_SPEEDUP_SEC as bonus seconds, and the time shown
            // drops from 09:59 to 05:59.
            Click(Find<WorldUI_Timer>(t_Slot));

            Assert.Equal(Define.PLANT_SPEEDUP_SEC, ItemOf(0).bonusSec);
            Assert.Equal("05:59", Find<Text>(Find<WorldUI_Timer>(t_Slot)).text);
        }

        [Fact]
        public void ServerOffline_PlantAndRefreshFail_AndTheSlotStaysUsable()
        {
            PlantContainer t_Field = OpenField();
            // Going offline after the field is built, so only the plant request and the refresh
            // fail.
            CreditServerMgr.offline = true;
            Click(t_Field.dictAllSlots[0]);
            Assert.Null(ItemOf(0));
            Assert.Contains("请求失败,请重试", m_Out.ToString());

            t_Field.RefreshSlots();
            Assert.Contains("网络不给力,请点击重试按钮刷新", m_Out.ToString());
            Assert.Contains(EventID.OnFarmLoadFailed, m_Events);

            // Popping slots 1 and 2 leaves only slot 0, so GetIsFull(false) being false shows that
            // the failed plant left slot 0 free.
            t_Field.PopEmptySlot(t_Field.dictAllSlots[1], PlantSlotTypeEnum.Normal);
            t_Field.PopEmptySlot(t_Field.dictAllSlots[2], PlantSlotTypeEnum.Normal);
            Assert.False(t_Field.GetIsFull(false));
            CreditServerMgr.offline = false;
            // Back online, the same slot plants, and no free normal slot remains.
            Click(t_Field.dictAllSlots[0]);
            Assert.NotNull(ItemOf(0));
            Assert.True(t_Field.GetIsFull(false));
        }

        [Fact]
        public void FreeSlots_PopInNameOrder_LockedUntilRedrawn()
        {
            PlantContainer t_Field = OpenField();
            Assert.True(t_Field.GetIsFull(true));
            // A popped slot is held, so a click on it plants nothing.
            PlantSlot t_First = t_Field.PopEmptySlot(PlantSlotTypeEnum.Normal);
            Assert.Equal("0", t_First.name);
            Click(t_First);
            Assert.Null(ItemOf(0));

            // This overload pops a given slot, here slot 1, so the next pop by type returns 2.
            t_Field.PopEmptySlot(t_Field.dictAllSlots[1], PlantSlotTypeEnum.Normal);
            Assert.Equal("2", t_Field.PopEmptySlot(PlantSlotTypeEnum.Normal).name);
            Assert.True(t_Field.GetIsFull(false));
            Assert.Null(t_Field.PopEmptySlot(PlantSlotTypeEnum.Normal));

            // SetSlot redraws slot 0 and releases it, so the next click plants.
            t_First.SetSlot();
            Click(t_First);
            Assert.NotNull(ItemOf(0));
        }
    }
}
