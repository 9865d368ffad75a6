/*
 * Base for report plugin event arguments. It gives each one a Cancel flag that starts false; per
 * its doc comment, handlers set the flag to stop later report steps, and this class only stores
 * it.
 */
namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    /// <summary>
    /// 报表插件相关事件参数基类
    /// </summary>
    public abstract class AbstractReportArgs
    {
        private bool _cancel = false;

        /// <summary>
        /// 是否中断后续报表操作执行
        /// </summary>
        public bool Cancel
        {
            get
            {
                return this._cancel;
            }
            set
            {
                this._cancel = value;
            }
        }

        protected AbstractReportArgs()
        {
        }
    }
}
