/*
 * Carries a list control key and the start and limit of the requested data range when a page
 * changes. It has the same shape as GetEntryDataEventArgs, with all values fixed at construction.
 */
namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    public class PageChangeEventArgs
    {
        public PageChangeEventArgs(string key, int start, int limit)
        {
            Key = key;
            Start = start;
            Limit = limit;
        }
        /// <summary>
        /// 列表控件Key
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// 数据范围start
        /// </summary>
        public int Start { get; private set; }
        /// <summary>
        /// 数据范围limit
        /// </summary>
        public int Limit { get; private set; }
    }
}
