/*
 * Gives handlers the inputs of the grouping stage: the source DataTable, business info, alias and
 * selected-field maps, the group-by policy element and the items to group. Every member has a
 * public setter, so a handler can replace any of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 扩展产生下游单据时引用分组前事件参数
    /// </summary>
    public class GroupByFieldEventArgs : EventArgs
    {
        /// <summary>
        /// All six arguments are kept by reference with no null checks. GroupingData is a plain
        /// IEnumerable, so a deferred LINQ query assigned to it runs each time it is enumerated,
        /// not once here.
        /// </summary>
        public GroupByFieldEventArgs(DataTable sourceData, BusinessInfo sourceBusinessInfo, Dictionary<string, string> dicTableAlias, Dictionary<string, string> dicSelectField, ConvertGroupByPolicyElement groupByPolicyElement, IEnumerable<Object> groupingData)
        {
            this.SourceData = sourceData;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.DicTableAlias = dicTableAlias;
            this.DicSelectField = dicSelectField;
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
        /// 数据对象实体标识颜色集合
        /// 用于判断是否主表字段(当多个字段颜色对象一样时,说明都为主表字段)
        /// </summary>
        public Dictionary<string, string> DicTableAlias { get; set; }

        /// <summary>
        /// 已选择的字段,用于判断是否取价格简称
        /// </summary>
        public Dictionary<string, string> DicSelectField { get; set; }

        /// <summary>
        /// 转换政策分组模型对象
        /// </summary>
        public ConvertGroupByPolicyElement GroupByPolicyElement { get; set; }

        /// <summary>
        /// 扩展此事件 增加自定义分组依据字段 ,此时设置Args.SourceData无意义 
        /// </summary>
        public IEnumerable<Object> GroupingData { get; set; }
    }
}
