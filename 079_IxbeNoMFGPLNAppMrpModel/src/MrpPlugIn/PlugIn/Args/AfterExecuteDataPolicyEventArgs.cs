/*
 * Carries the name and description of a data policy together with the entity set it produced. A
 * handler reads these after the policy runs, and all three properties are settable and start as
 * null.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    ///  运行数据规则后事件参数
    /// </summary>
    public class AfterExecuteDataPolicyEventArgs : EventArgs
    {
        public AfterExecuteDataPolicyEventArgs()
        {
        }

        /// <summary>
        /// 数据规则名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 数据规则描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 运行规则数据集合
        /// </summary>
        public IEnumerable<DynamicObject> DataEntities { get; set; }
    }
}
