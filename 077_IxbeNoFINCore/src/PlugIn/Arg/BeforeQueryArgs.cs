/*
 * Gives BeforeQueryExecute the config row and the QueryObject about to run, so a plug-in can
 * adjust the query first.
 */
using System;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.PlugIn.Arg
{
    public class BeforeQueryArgs : EventArgs
    {
        /// <summary>
        /// 当前操作的配置数据源
        /// </summary>
        public DynamicObject ConfigRow { get; set; }

        /// <summary>
        /// 查询对象
        /// </summary>
        public QueryObject QueryObject { get; set; }
    }
}
