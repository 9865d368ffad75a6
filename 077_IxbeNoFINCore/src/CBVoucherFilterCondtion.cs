namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 公测版凭证过滤参数
    /// </summary>
    public class CBVoucherFilterCondtion
    {
        /// <summary>
        /// 当前账套体系
        /// </summary>
        public long AcntSystemId { get; set; }
        /// <summary>
        /// 当前账套组织
        /// </summary>
        public long AcntOrgId { get; set; }
        /// <summary>
        /// 当前会计政策
        /// </summary>
        public long AcntPolicyId { get; set; }
        /// <summary>
        /// 查询凭证年期自然年份
        /// </summary>
        public int SelectYear { get; set; }
        /// <summary>
        /// 查询凭证年期自然期间
        /// </summary>
        public int SelectPeriod { get; set; }
        /// <summary>
        /// 当前核算项目
        /// </summary>
        public long AcctgId { get; set; }
        /// <summary>
        /// 是否查询当前年期的凭证
        /// </summary>
        public bool IsCurYearPeriod { get; set; }
    }
    /// <summary>
    /// 公测版凭证辅助显示信息
    /// </summary>
    public class CBVoucherExtendInfo
    {
        /// <summary>
        /// 视图名称
        /// </summary>
        public string ViewName { get; set; }
        /// <summary>
        /// 视图脚本
        /// </summary>
        public string ExtendScript { get; set; }
        /// <summary>
        /// 数据集脚本
        /// </summary>
        public string SelectFields { get; set; }
        /// <summary>
        /// 临时表定义
        /// </summary>
        public string CreateFields { get; set; }
        /// <summary>
        /// 只有在内置视图下，才可以更新缓存表数据
        /// </summary>
        public bool IsExtendView { get; set; }
    }
}
