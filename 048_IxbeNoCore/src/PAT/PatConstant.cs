/*
 * Supplies the no-abnormal-data message through ResManager.LoadKDString on each read;
 * PatCheckResult uses it as its default detail.
 */
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.PAT
{
    /// <summary>
    /// Pat巡检定义
    /// </summary>
    public static class PatConstant
    {
        /// <summary>
        /// 未发现异常数据！
        /// </summary>
        public static string NoAbnormality
        {
            get { return ResManager.LoadKDString("未发现异常数据！", "0032630000032122", SubSystemType.HS); }
        }
    }
}
