// Stand-in for the credit (game) server SDK, which is not rebuilt: the server time is this machine's
// clock, and every call fails while offline (CREDIT_SERVER_OFFLINE=1, or the offline switch).
using System;

namespace Qarth
{
    public class CreditServerMgr
    {
        public static bool offline;

        public string ServerTimestamp;

        public void GetServerTime(Action onSuccess, Action onFail)
        {
            if (offline || Environment.GetEnvironmentVariable("CREDIT_SERVER_OFFLINE") == "1")
            {
                onFail();
                return;
            }
            ServerTimestamp = CustomExtensions.GetTimeStampUniSec();
            onSuccess();
        }
    }

    public class CreditLocalData : IDataClass
    {
        public string userId;

        public override void InitWithEmptyData()
        {
            // Saved at once, so the id is made once for this machine.
            userId = Guid.NewGuid().ToString("N");
            DataClassHandler<CreditLocalData>.Save();
        }

        public override void OnDataLoadFinish()
        {
        }
    }

    public static class CreditUtils
    {
        public static string GetStagedMissionId(int serverId)
        {
            return "mission_" + serverId;
        }
    }
}
