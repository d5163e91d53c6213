using Qarth;

namespace SydaTia.Game
{
    /// <summary>
    /// Saved shop block; it holds no state yet, so loading only marks it for the next save.
    /// </summary>
    public class ShopData : DataDirtyHandler
    {
        public void DoOnLoaded()
        {
            SetDataDirty();
        }
    }
}
