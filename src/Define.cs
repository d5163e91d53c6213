/*
 * Shared compile-time constants: string keys, event and ad placement names, long-screen offsets,
 * coin drop bounds and the plant speed-up bonus. SIGN_DAY_KEY drives the daily reset in GameData.
 */
using UnityEngine;

namespace SydaTia.Game
{
    // -----本文件存放自定义常量------
    /// <summary>
    /// 普通宏定义，存放不需要保存的常量
    /// </summary>
    public class Define
    {
        //签到宏定义
        /// <summary>
        /// 签到key
        /// </summary>
        public const string SIGN_DAY_KEY = "Gameplay_StartDate";
        public const string HAS_RETENTION = "retention_flag_day1";

        /// <summary>
        /// 长屏幕top偏移
        /// </summary>
        public const int LONG_SCREEN_OFFSET_TOP = 60;
        /// <summary>
        /// 长屏幕bottom偏移
        /// </summary>
        public const int LONG_SCREEN_OFFSET_BOTTOM = 15;

        public const string START_GAME = "StartGaming";

        public const string BUZZ_STATE = "Buzz_State";
        public const string SHAKE_STATE = "Shake_State";

        public const string EVT_SHARE = "ShareGameLink";

        public const string SINGLR_TABLE = "SingleTable";

        /// <summary>
        /// 主场激励视频广告ID
        /// </summary>
        public const string AD_PLACEMENT_REWARD = "MainReward";
        public const string AD_PLACEMENT_INTER = "MainInter";
        public const string MISSION_NEWCAR = "newcar_";

        public const int MIN_DROP_COIN = 20;
        public const int MAX_DROP_COIN = 40;

        /// <summary>
        /// Each speed-up adds this to a planted item's bonus: 4 * 60 = 240, which PlantItemCtrller
        /// subtracts from the remaining time.
        /// </summary>
        public const int PLANT_SPEEDUP_SEC = 4 * 60;
    }
}
