/*
 * Reads the plant-item CSV from the Table folder beside the program into three views: every row in
 * file order, an id lookup, and the vegetable rows. Each Load clears all three first, so a reload
 * does not duplicate rows; GetData gives null for an id not in the table.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SydaTia.Game
{
    /// <summary>
    /// 对应Table/PlantItem.csv的一行: grow time in seconds and the coins a harvest gives.
    /// </summary>
    public class TDPlantItem
    {
        public int id;
        public string icon;
        public int serverId;
        public int growSec;
        public int profit;
        public bool isVeg;
    }

    public static class TDPlantItemTable
    {
        public static List<TDPlantItem> dataList = new List<TDPlantItem>();
        public static List<TDPlantItem> lstVegItems = new List<TDPlantItem>();
        private static Dictionary<int, TDPlantItem> s_DataMap = new Dictionary<int, TDPlantItem>();

        public static int count
        {
            get { return dataList.Count; }
        }

        public static List<TDPlantItem> lstAllItems
        {
            get { return dataList; }
        }

        public static void Load()
        {
            dataList.Clear();
            lstVegItems.Clear();
            s_DataMap.Clear();
            string[] t_Lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Table", "PlantItem.csv"));
            // Starting at 1 skips the header row; every comma splits a cell, so cells can hold no
            // commas or quotes.
            for (int i = 1; i < t_Lines.Length; i++)
            {
                string[] t_Cells = t_Lines[i].Split(',');
                TDPlantItem t_Row = new TDPlantItem();
                t_Row.id = int.Parse(t_Cells[0]);
                t_Row.icon = t_Cells[1];
                t_Row.serverId = int.Parse(t_Cells[2]);
                t_Row.growSec = int.Parse(t_Cells[3]);
                t_Row.profit = int.Parse(t_Cells[4]);
                // Only the exact text "1" marks a vegetable; "true" or " 1" reads as false.
                t_Row.isVeg = t_Cells[5] == "1";
                dataList.Add(t_Row);
                // A repeated id makes Add throw, after that row has already joined dataList.
                s_DataMap.Add(t_Row.id, t_Row);
                if (t_Row.isVeg)
                {
                    lstVegItems.Add(t_Row);
                }
            }
        }

        public static TDPlantItem GetData(int id)
        {
            TDPlantItem t_Row;
            s_DataMap.TryGetValue(id, out t_Row);
            return t_Row;
        }
    }
}
