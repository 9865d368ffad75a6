/*
 * Supplies the display texts for a business table's state. Each is read through
 * ResManager.LoadKDString under SubSystemType.HS, and the abnormal state's text asks to optimize
 * immediately.
 */
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.PAT
{
    /// <summary>
    /// 数据库状态定义
    /// </summary>
    public static class BusinessTableState
    {
        /// <summary>
        /// 正常
        /// </summary>
        public static string Normal
        {
            get { return ResManager.LoadKDString("正常", "0032630000035418", SubSystemType.HS); }
        }

        /// <summary>
        /// 异常
        /// </summary>
        public static string Abnormal
        {
            get { return ResManager.LoadKDString("立即优化", "0032630000035419", SubSystemType.HS); }
        }
    }
}
