/*
 * Exposes the select items and field-alias map used to build the source query, plus a
 * MergeTableAliases switch that handlers may flip. Every other member has a private setter.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 扩展产生源单构建参数事件参数
    /// </summary>
    public class QueryBuilderParemeterEventArgs : EventArgs
    {
        /// <summary>
        /// This is a mutable static shared across the process. Changing it alters the default for
        /// instances built afterwards but not for ones already built, because the constructor
        /// copies its current value.
        /// </summary>
        public static bool MergeTableAliases_Default = true;

        public QueryBuilderParemeterEventArgs(Context context, BusinessInfo sourceBusinessInfo, Dictionary<string, string> dicFieldAlias, List<SelectorItemInfo> selectItems)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.DicFieldAlias = dicFieldAlias;
            this.SelectItems = selectItems;
            // The value is copied per instance, so a handler that sets MergeTableAliases to false
            // affects only this instance and not the static default.
            this.MergeTableAliases = QueryBuilderParemeterEventArgs.MergeTableAliases_Default;
        }

        /// <summary>
        /// Context
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 来源业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; private set; }

        /// <summary>
        /// 字段对应的实体别名
        /// </summary>
        public Dictionary<string, string> DicFieldAlias { get; private set; }

        /// <summary>
        /// 字段列表
        /// </summary>
        public List<SelectorItemInfo> SelectItems { get; private set; }

        /// <summary>
        /// 是否合并关联字段的表别名,
        /// 默认为开启合并关联表
        /// </summary>
        public bool MergeTableAliases { get; set; }
    }
}
