/*
 * Counts attempts per key in a cache region with a ten-minute timeout. The first
 * SetCheckTimesCache call stores 1 but returns the times argument unchanged, and later calls store
 * and return the cached count plus one.
 */
namespace Kingdee.BOS.Util
{
    public class DbConnectTimesUtil
    {
        public static int SetCheckTimesCache(string key, int times)
        {
            var result = CacheUtil.GetCache("BAS", "CheckTimesCatcheRegion", key);
            if(result!=null)
            {
                times = int.Parse(result.ToString()) + 1;
                CacheUtil.SetCache("BAS", "CheckTimesCatcheRegion", key, times, new System.TimeSpan(0, 10, 0));
            }
            else
            {
                CacheUtil.SetCache("BAS", "CheckTimesCatcheRegion", key, 1, new System.TimeSpan(0, 10, 0));
            }
            return times;
        }
        public static int GetCheckTimesCache(string key)
        {
            int times = 0;
            var result = CacheUtil.GetCache("BAS", "CheckTimesCatcheRegion", key);
            if (result != null)
            {
                // Adds one to the cached value: after two Set calls the cache holds 2 and this
                // returns 3, while an uncached key gives 0.
                times = int.Parse(result.ToString()) + 1;
            }
            return times;
        }
    }
}
