/*
 * Given to OnPreQueryParameter before the query SQL is assembled. It holds the config row, the
 * query-builder parameter, the SqlParam list and the source business metadata, all settable so a
 * plug-in can edit or add parameters.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS;

namespace IxbeNo.FIN.Core.PlugIn.Arg
{
    public class OnPreQueryParam : EventArgs
    {
        /// <summary>
        /// 当前操作的配置数据源
        /// </summary>
        public DynamicObject ConfigRow { get; set; }

        /// <summary>
        /// 查询参数
        /// </summary>
        public QueryBuilderParemeter QueryParam { get; set; }

        /// <summary>
        /// SQL参数队列
        /// </summary>
        public List<SqlParam> SqlParams { get; set; }

        /// <summary>
        /// 生成的业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }
    }
}
