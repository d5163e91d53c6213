/*
 * Plain event keys; the three names carry no data of their own.
 */
namespace SydaTia.Game
{
    public enum EventID
    {
        OnSlotUpgraded,
        OnGuideSlotEmpty,
        OnFarmLoadFailed,
    }
}
