using System;
using static Kingdee.BOS.Core.BosCheck.BosCheckInfo;

namespace Kingdee.BOS.Core.BosCheck
{
    /// <summary>
    /// 检测结果
    /// </summary>
    [Serializable]
    public class BosCheckResult
    {
        /// <summary>
        /// Results default to Normal, so a result added without a grade reads as passed.
        /// </summary>
        public BosCheckResult()
        {
            CheckResultType = BosCheckResultType.Normal;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="bosCheckInstance"></param>
        public BosCheckResult(AbstractBosCheck bosCheckInstance)
             : this()
        {
            // Records the full assembly-qualified plug-in type so the result can be traced back to
            // the check, and to its repair, by type.
            CheckPlugInName = bosCheckInstance.GetType().AssemblyQualifiedName;
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 检测对象
        /// </summary>
        public string CheckObject { get; set; }

        /// <summary>
        /// 检测插件
        /// </summary>
        public string CheckPlugInName { get; set; }

        /// <summary>
        /// 检测子项编码
        /// </summary>
        public string CheckSubItemCode { get; set; }

        /// <summary>
        /// 检测子项名称
        /// </summary>
        public string CheckSubItemName { get; set; }

        /// <summary>
        /// 检测结果类别
        /// </summary>
        public BosCheckResultType CheckResultType { get; set; }

        /// <summary>
        /// 支持自动修复
        /// </summary>
        public bool SupportRepair { get; set; }

        /// <summary>
        /// 修复参数
        /// </summary>
        public string RepairParameters { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string CheckResult { get; set; }
    }
}
