/*
 * Describes a refresh request for an entity as a page key plus the start and limit of a data
 * range. The values are set once and are read-only, and the class does not derive from EventArgs.
 */
namespace Kingdee.BOS.Mobile.PlugIn.Args
{
    public class EntityRefreshEventArgs
    {
        public EntityRefreshEventArgs(string key, int start, int limit)
        {
            Key = key;
            Start = start;
            Limit = limit;
        }
        /// <summary>
        /// 页面key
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
