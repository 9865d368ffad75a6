using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 中断路由数据
    /// </summary>
    public class BreakFlowData
    {
        /// <summary>
        /// 来源单据标识
        /// key
        /// </summary>
        public string SourceFormId { get; set; }

        /// <summary>
        /// 目标单据标识
        /// key
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 来源业务对象
        /// key
        /// </summary>
        public string SourceEntityKey { get; set; }

        /// <summary>
        /// 目标业务对象
        /// key
        /// </summary>
        public string TargetEntityKey { get; set; }

        /// <summary>
        /// 数据类型
        /// this must be setted!!!
        /// </summary>
        public BreakRowType BreadRowType { get; set; }

        /// <summary>
        /// 行数据
        /// this must be setted!!!
        /// </summary>
        public List<BreakRow> Rows { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="sourceFormId">来源单据标识</param>
        /// <param name="sourceEntityKey">来源业务对象</param>
        /// <param name="targetFormId">目标单据标识</param>
        /// <param name="targetEntityKey">目标业务对象</param>
        /// <param name="breakRowType">业务流程类型</param>
        public BreakFlowData(string sourceFormId, string sourceEntityKey, string targetFormId, string targetEntityKey, BreakRowType breakRowType)
        {
            // The constructor always starts Rows as an empty list, so callers add BreakRow items
            // to it rather than assigning a new list; Rows is never null right after construction.
            this.SourceFormId = sourceFormId;
            this.TargetFormId = targetFormId;
            this.SourceEntityKey = sourceEntityKey;
            this.TargetEntityKey = targetEntityKey;
            this.Rows = new List<BreakRow>();
            // BreadRowType is marked as required and is only taken from the constructor argument
            // here, so every instance carries the row type it was built with.
            this.BreadRowType = breakRowType;
        }
    }

    /// <summary>
    /// 中断路由结果
    /// </summary>
    public class BreakFlowResult
    {
        /// <summary>
        /// 是否执行成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 继续生成的流程实例id
        /// 用于后续生成路由后的撤销
        /// </summary>
        public List<string> InstanceIds { get; set; }

        /// <summary>
        /// 执行失败信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        public BreakFlowResult()
        {
            // A new result starts as a success with an empty message and an empty id list; callers
            // mark failure by setting IsSuccess to false and filling Message.
            this.IsSuccess = true;
            this.Message = string.Empty;
            this.InstanceIds = new List<string>();
        }
    }

    /// <summary>
    /// 中断数据值
    /// </summary> 
    public class BreakRow
    {
        /// <summary>
        /// 来源实体Id
        /// </summary>
        public long SId { get; set; }

        /// <summary>
        /// 来源单据Id
        /// </summary>
        public long SBillId { get; set; }

        /// <summary>
        /// 目标实体Id
        /// </summary>
        public long TId { get; set; }

        /// <summary>
        /// 目标单据Id
        /// </summary>
        public long TBillId { get; set; }
    }
}
