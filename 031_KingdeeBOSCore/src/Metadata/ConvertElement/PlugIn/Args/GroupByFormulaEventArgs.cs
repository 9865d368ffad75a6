/*
 * Event arguments for the summing and formula stage after grouping. GroupingData holds IGrouping
 * items, each pairing one key object with the objects that share it, and every member stays
 * settable for handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;
using System.Data;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 扩展产生下游单据时字段合计和取公式前事件参数
    /// </summary>
    public class GroupByFormulaEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the field-grouping arguments, no alias or selected-field maps are passed. The
        /// four values are stored by reference without checks, and a deferred grouping sequence is
        /// only evaluated when enumerated.
        /// </summary>
        public GroupByFormulaEventArgs(DataTable sourceData, BusinessInfo sourceBusinessInfo, ConvertGroupByPolicyElement groupByPolicyElement, IEnumerable<IGrouping<Object, Object>> groupingData)
        {
            this.SourceData = sourceData;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.GroupByPolicyElement = groupByPolicyElement;
            this.GroupingData = groupingData;
        }

        /// <summary>
        /// 源单数据
        /// </summary>
        public DataTable SourceData { get; set; }

        /// <summary>
        /// 来源业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }


        /// <summary>
        /// 转换政策分组模型对象
        /// </summary>
        public ConvertGroupByPolicyElement GroupByPolicyElement { get; set; }

        /// <summary>
        /// 扩展此事件 增加自定义分组依据字段 ,此时设置Args.SourceData无意义 
        /// </summary>
        public IEnumerable<IGrouping<Object, Object>> GroupingData { get; set; }
    }
}
