/*
 * Passes the config row and the list of field keys to OnPreSelectFields, where a plug-in can
 * change which fields are selected.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.PlugIn.Arg
{
    public class OnPreFieldArgs : EventArgs
    {
        /// <summary>
        /// 当前操作的配置数据源
        /// </summary>
        public DynamicObject ConfigRow { get; set; }

        /// <summary>
        /// 查询参数
        /// </summary>
        public List<string> Fields { get; set; }
    }
}
