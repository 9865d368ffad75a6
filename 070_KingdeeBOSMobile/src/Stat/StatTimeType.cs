/*
 * Statistics time ranges numbered from 1, so Days90 is 2 and ThisYear 3.
 */
namespace Kingdee.BOS.Mobile.Stat
{
    public enum StatTimeType
    {
        Days30 = 1,
        Days90,
        ThisYear
    }
}
