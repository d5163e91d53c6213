/*
 * Reads the plant-slot CSV from the Table folder beside the program into rows giving each slot's
 * unlock rule, upgrade need and field position, then makes a copy sorted by id. A second Load
 * clears dataList and replaces the sorted list with a new one, so a list taken earlier keeps the
 * old rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SydaTia.Game
{
    public enum PlantSlotUnlockTypeEnum
    {
        None = 0,
        Invitation = 1,
        Ad = 2,
    }

    /// <summary>
    /// 对应Table/PlantSlot.csv的一行; an empty unlockType means the slot starts unlocked.
    /// </summary>
    public class TDPlantSlot
    {
        public int id;
        public string unlockType;
        public int unlockVal;
        public int canUpgrade;
        public int upgradNeed;
        public float posX;
        public float posY;

        public Vector3 GetSlotPos()
        {
            return new Vector3(posX, posY, 0);
        }
    }

    public static class TDPlantSlotTable
    {
        public static List<TDPlantSlot> dataList = new List<TDPlantSlot>();
        public static List<TDPlantSlot> lstSortedPlantSlots = new List<TDPlantSlot>();

        public static int count
        {
            get { return dataList.Count; }
        }

        public static void Load()
        {
            dataList.Clear();
            string[] t_Lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Table", "PlantSlot.csv"));
            for (int i = 1; i < t_Lines.Length; i++)
            {
                string[] t_Cells = t_Lines[i].Split(',');
                TDPlantSlot t_Row = new TDPlantSlot();
                t_Row.id = int.Parse(t_Cells[0]);
                // Kept as raw text and not turned into PlantSlotUnlockTypeEnum here; an empty cell
                // gives an empty string.
                t_Row.unlockType = t_Cells[1];
                t_Row.unlockVal = int.Parse(t_Cells[2]);
                t_Row.canUpgrade = int.Parse(t_Cells[3]);
                t_Row.upgradNeed = int.Parse(t_Cells[4]);
                // float.Parse follows the current culture, so "1.5" reads differently where the
                // decimal mark is a comma.
                t_Row.posX = float.Parse(t_Cells[5]);
                t_Row.posY = float.Parse(t_Cells[6]);
                dataList.Add(t_Row);
            }
            lstSortedPlantSlots = new List<TDPlantSlot>(dataList);
            lstSortedPlantSlots.Sort((a, b) => a.id.CompareTo(b.id));
        }
    }
}
