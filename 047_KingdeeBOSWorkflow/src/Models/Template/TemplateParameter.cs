using Kingdee.BOS.Core.Metadata;
using System;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.Template
{
    /// <summary>
    /// Input bundle for evaluating a workflow template against a bill. OriginatorPost is null when
    /// no originator post applies.
    /// </summary>
    public class TemplateParameter
    {
        /// <summary>
        /// 工作流模板
        /// </summary>
        public WorkFlowTemplateModel TemplateModel { get; set; }
        /// <summary>
        /// 单据元数据
        /// </summary>
        public BusinessInfo BillBusinessInfo { get; set; }
        /// <summary>
        /// 发起者岗位
        /// </summary>
        public Nullable<int> OriginatorPost { get; set; }
        /// <summary>
        /// 业务转申请单状态
        /// </summary>
        public string ConvertStatusKey { get; set; }
        /// <summary>
        /// 流程模板状态
        /// </summary>
        public string DocumentStatusKey { get; set; }
    }
}
