using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 表单单据（界面+动态模型）参数
    /// </summary>
    public class NewFormBillClickOnceParam
    {
        /// <summary>
        /// 开发类型
        /// </summary>
        public Enu_DevType DevType { get; set; }

        /// <summary>
        /// 子系统
        /// </summary>
        public String SubSystemID { get; set; }

        /// <summary>
        /// 子领域模型
        /// </summary>
        public Int32 SubDomainModelId { get; set; }

        /// <summary>
        /// 领域模型
        /// </summary>
        public Int32 DomainModelId { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string BaseObjectId { get; set; }

        /// <summary>
        /// 公司编码
        /// </summary>
        public String DevCompanyCode { get; set; }

        /// <summary>
        /// All properties are plain auto-properties with no validation. Unset strings stay null and
        /// the Int32 model ids stay 0.
        /// </summary>
        public String Id { get; set; }

        public LocaleValue Name { get; set; }

    }
}
