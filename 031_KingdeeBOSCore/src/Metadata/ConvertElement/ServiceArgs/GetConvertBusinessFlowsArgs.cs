using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs
{
    /// <summary>
    /// 获取转换关系图服务
    /// </summary>
    [Serializable]
    public class GetConvertBusinessFlowsArgs
    {
        /// <summary>
        /// 操作标志
        /// </summary>
        public FormOperationEnum Operation { get; set; }

        /// <summary>
        /// 来源单据Id
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 来源单据单据体Id
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 选中行数据
        /// </summary>
        public ListSelectedRow[] SelectedRows { get; set; }

        /// <summary>
        /// 是否包括非显示的转换规则
        /// </summary>
        public bool IsInCludeInvisibleRule { get; set; }
    }

    /// <summary>
    /// 转换关系图返回数据
    /// </summary>
    public class GetConvertBusinessFlowsResult
    {
        /// <summary>
        ///  GetBillFlows方法返回参数
        /// </summary>
        public GetConvertBusinessFlowsResult()
        {
            // SrcBillTypeId starts as an empty string, not null. Bills is not initialised and
            // stays null until it is set.
            this.SrcBillTypeId = string.Empty;
        }

        /// <summary>
        /// 来源单据单据类型
        /// </summary>
        public string SrcBillTypeId { get; set; }

        /// <summary>
        /// 来源单据主业务组织
        /// </summary>
        public long SrcMainOrgId { get; set; }

        /// <summary>
        /// 单据转换流程
        /// </summary>
        public List<ConvertBillElement> Bills { get; set; }
    }
}
