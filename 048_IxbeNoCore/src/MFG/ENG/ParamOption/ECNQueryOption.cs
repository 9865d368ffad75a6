using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.ParamOption
{
    /// <summary>
    /// Unlike the other option classes here, this one is not marked Serializable. Lists and
    /// references start null and must be assigned by the caller.
    /// </summary>
    public class ECNQueryOption
    {
        /// <summary>
        /// 单据业务类型
        /// </summary>
        public BusinessInfo BusinessInfo { get; set; }
        /// <summary>
        /// ECN组织
        /// </summary>
        public long ECNOrgId { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public List<string> SourceBills { get; set; }
        /// <summary>
        /// 单据组织Id
        /// </summary>        
        public List<long> billOrgIds { get; set; }
        /// <summary>
        /// 排序方式
        /// </summary>        
        public string SortMode { get; set; }

        /// <summary>
        /// 变更开始时间
        /// </summary>        
        public DateTime ChgBeginDate { get; set; }

        /// <summary>
        /// 变更结束时间
        /// </summary>        
        public DateTime ChgEndDate { get; set; }

        /// <summary>
        /// 父项单据体数据
        /// </summary>        
        public List<DynamicObject> ParentEntityDatas { get; set; }

        /// <summary>
        /// 子项单据体数据
        /// </summary>        
        public List<DynamicObject> ChildEntityDatas { get; set; }

        /// <summary>
        /// 操作结果
        /// </summary>        
        public IOperationResult Result { get; set; }

        /// <summary>
        /// Not set by this class, so the caller has to supply it before the option is used.
        /// </summary>
        public Context Context { get; set; }
    }
}
