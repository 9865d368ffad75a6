/*
 * Event data for AfterExecuteDataPolicy, naming the data policy and exposing the rows it returned.
 * Both properties are settable and start null.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.SFC.Mobile.PlugIn.Args
{
    /// <summary>
    /// 数据策略执行之后事件参数
    /// </summary>
    public class AfterExecuteDataPolicyEventArgs : EventArgs
    {
        public AfterExecuteDataPolicyEventArgs()
        {
        }

        /// <summary>
        /// 数据包
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public IEnumerable<DynamicObject> DataEntities { get; set; }
    }
}
