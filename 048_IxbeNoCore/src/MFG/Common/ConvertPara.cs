namespace IxbeNo.Core.MFG.Common
{
    /// <summary>
    /// 单据转换参数
    /// </summary>
    public class ConvertPara
    {
        /// <summary>
        /// 源单表单标识
        /// </summary>
        public string sourceBillFormKey { get; set; }

        /// <summary>
        /// 目标单表单标识
        /// </summary>
        public string targetBillFormKey { get; set; }

        /// <summary>
        /// 转换规则标识
        /// </summary>
        public string convertRuleKey { get; set; }

        /// <summary>
        /// 目标单据类型ID
        /// </summary>
        public string targetBillTypeId { get; set; }
    }
}
