/*
 * Event arguments that carry fetched source data to handlers. Context and business info are fixed
 * at construction, while SourceData and the query-related members stay settable, so a handler can
 * swap the data or read how it was built.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 转换数据后事件参数
    /// </summary>
    public class GetSourceDataEventArgs : EventArgs
    {
        /// <summary>
        /// Only three members are set here; DicFieldAlias, QueryBuilderParemeter and
        /// SqlParamPKValues start null until the raising code or a handler assigns them.
        /// </summary>
        public GetSourceDataEventArgs(Context context, BusinessInfo sourceBusinessInfo, DynamicObjectCollection sourceData)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.SourceData = sourceData;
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
        /// 源单数据
        /// </summary>
        public DynamicObjectCollection SourceData { get; set; }

        /// <summary>
        /// 字段对应的实体别名
        /// </summary>
        public Dictionary<string, string> DicFieldAlias { get; set; }

        /// <summary>
        /// 源单数据的构建参数
        /// </summary>
        public QueryBuilderParemeter QueryBuilderParemeter { get; set; }

        /// <summary>
        /// 源单数据的构建条件
        /// </summary>
        public SqlParam SqlParamPKValues { get; set; }
    }
}
