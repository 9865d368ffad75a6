/*
 * Event arguments for one-to-one conversion grouping: the source DataTable, business info, alias
 * and selected-field maps, and the items to group. They match the field-grouping arguments except
 * that no group-by policy element is passed.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;
using System.Data;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 扩展产生下游单据时一对一转换方式的分组方案前事件参数
    /// </summary>
    public class GroupByOneToOneEventArgs : EventArgs
    {
        /// <summary>
        /// Each of the five arguments is kept by reference with no null check. Every property has a
        /// public setter, so handlers may change the maps in place or replace any member outright.
        /// </summary>
        public GroupByOneToOneEventArgs(DataTable sourceData, BusinessInfo sourceBusinessInfo, Dictionary<string, string> dicTableAlias, Dictionary<string, string> dicSelectField, IEnumerable<Object> groupingData)
        {
            this.SourceData = sourceData;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.DicTableAlias = dicTableAlias;
            this.DicSelectField = dicSelectField;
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
        /// 扩展此事件 增加自定义分组依据字段 ,此时设置Args.SourceData无意义 
        /// </summary>
        public IEnumerable<Object> GroupingData { get; set; }
    }
}
