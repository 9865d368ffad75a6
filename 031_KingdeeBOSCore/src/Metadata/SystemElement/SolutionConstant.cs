namespace Kingdee.BOS.Core.Metadata.SystemElement
{
    /// <summary>
    /// SOLUTION常量
    /// </summary>
    public class SolutionConstant
    {
        /// <summary>
        /// 枚举
        /// </summary>
        public const int ENUMKEY = 1;

        /// <summary>
        /// 简单对话框
        /// </summary>
        public const int SIMPLEDIALOGKEY = 2;

        /// <summary>
        /// 单据
        /// </summary>
        public const int BILLKEY = 3;

        /// <summary>
        /// 组合
        /// </summary>
        public const int COMBINKEY = 4;

        /// <summary>
        /// 过滤对话框
        /// </summary>
        public const int FILTERDIALOGKEY = 5;

        /// <summary>
        /// 辅助资料
        /// </summary>
        public const int ASSISTANTDATA = 6;

        /// <summary>
        /// 多级审核
        /// </summary>
        public const string MULTIAPPROVE = "MultiApprove";
    }
}
