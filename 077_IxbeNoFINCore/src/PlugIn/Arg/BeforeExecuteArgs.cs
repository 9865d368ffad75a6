/*
 * Passed to BeforeActionExecute with the config row and operate options; a plug-in can set Cancel
 * to ask that the following operation be skipped.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.PlugIn.Arg
{
    public class BeforeExecuteArgs : EventArgs
    {
        /// <summary>
        /// 是否取消后续操作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 当前操作的配置数据源
        /// </summary>
        public DynamicObject ConfigRow { get; set; }

        /// <summary>
        /// 操作参数
        /// </summary>
        public OperateOption Option { get; set; }
    }
}
