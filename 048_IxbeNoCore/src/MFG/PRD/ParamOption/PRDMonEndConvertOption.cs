using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 生产月结转换参数配置类
    /// </summary>
    public class PRDMonEndConvertOption
    {
        /// <summary>
        /// 转换规则Key
        /// </summary>
        public string ConvertRuleKey { get; set; }
        /// <summary>
        /// 目标表单ID
        /// </summary>
        public string targetFormId { get; set; }
        
        /// <summary>
        /// 选中行的集合
        /// </summary>
        public List<ListSelectedRow> BizSelectRows { get; set; }
       
        /// <summary>
        /// 操作选项
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// prd数据集合
        /// </summary>
        public DynamicObjectCollection prdDataCollection { get; set; }

        /// <summary>
        /// ppbom数据集合
        /// </summary>
        public DynamicObjectCollection ppbomDataCollection { get; set; }

        /// <summary>
        /// 调入日期
        /// </summary>
        public DateTime transInDaTe { get; set; }

        /// <summary>
        /// 调出日期
        /// </summary>
        public DateTime transOutDaTe { get; set; }      

    }
}
