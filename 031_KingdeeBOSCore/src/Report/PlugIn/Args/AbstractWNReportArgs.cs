/*
 * Defines event argument types for report plug-ins that share a Cancel flag from a common base.
 * The initialize arguments carry the open parameter, the button arguments carry a key, and the
 * filter arguments have Append helpers that build the filter and sort strings.
 */
namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    public abstract class AbstractWNReportArgs
    {
        /// <summary>
        /// Starts false, so an operation proceeds unless a handler sets Cancel.
        /// </summary>
        private bool _cancel = false;

        /// <summary>
        /// 是否取消操作
        /// </summary>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            set
            {
                _cancel = value;
            }
        }
    }
    /// <summary>
    /// WNReport 初始化 事件 参数
    /// </summary>
    public class WNReportInitializeEventArgs : AbstractWNReportArgs
    {
        private Core.WNReport.WNReportOpenParameter paramter;

        /// <summary>
        /// The open parameter is fixed at construction and exposed read-only through Paramter.
        /// </summary>
        public WNReportInitializeEventArgs(Core.WNReport.WNReportOpenParameter paramter) : base()
        {
            this.paramter = paramter;
        }

        /// <summary>
        /// 窗口参数
        /// </summary>
        public Core.WNReport.WNReportOpenParameter Paramter
        {
            get { return paramter; }
        }
    }
}
namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    /// <summary>
    /// WNReport按钮参数
    /// </summary>
    public class WNMenuArgs : AbstractWNReportArgs
    {
        // 有的插件需要处理多个按键，因此要区分处理
        public string Key { get; set; }
    }
}
namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;

    /// <summary>
    /// WNReport过滤数据参数
    /// </summary>
    public class WNFilterArgs : AbstractWNReportArgs
    {
        /// <summary>
        /// WNReport Filter string
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// Sort string替换DataSorting
        /// </summary>
        public string SortString { get; set; }

        /// <summary>
        /// 自定义过滤条件
        /// 如果当前的过滤条件对象为空，那么需要在插件里面new一个
        /// </summary>
        public DynamicObject CustomFilter { get; set; }



        /// <summary>
        /// 辅助拼接queryFilter字符串。
        /// InheritDoc Kingdee.BOS.Util.StringUtils.JoinFilterString(String, String, String)
        /// </summary>
        public void AppendQueryFilter(string queryFilter)
        {
            // Combines the existing filter with the new condition using AND through
            // StringUtils.JoinFilterString, so each call adds one more condition that must also
            // hold.
            this.FilterString = StringUtils.JoinFilterString(this.FilterString, queryFilter, "AND");
        }

        /// <summary>
        /// 辅助拼接排序语句。禁止直接调用SortString。
        /// </summary>
        public void AppendQueryOrderby(string orderby)
        {
            // A blank SortString is replaced by orderby, even if orderby is itself blank.
            // Otherwise a blank orderby is ignored and a non-blank one is appended after a comma,
            // so "FDate" then "FNumber DESC" gives "FDate,FNumber DESC".
            if (string.IsNullOrWhiteSpace(this.SortString))
            {
                this.SortString = orderby;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(orderby))
                {
                    this.SortString = string.Format("{0},{1}", this.SortString, orderby);
                }
            }
        }
    }
}
