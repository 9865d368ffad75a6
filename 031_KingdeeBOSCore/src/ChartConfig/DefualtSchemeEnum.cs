/*
 * Default-scheme states for chart schemes; values are explicit, and 2 is unused.
 */
namespace Kingdee.BOS.Core.ChartConfig
{
    public enum DefualtSchemeEnum
    {
        NOT_DEFAULT = 0,
        IS_DEFAULT = 1,
        DEFAULT_AND_ENTER = 3
    }
}
