/*
 * Carries a policy name and the resulting data entities to plug-ins after a data policy has run;
 * both properties stay null until the caller sets them.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.WriteOff.PlugIn.Args
{
    public class AfterExecuteDataPolicyEventArgs: EventArgs
    {
        public AfterExecuteDataPolicyEventArgs()
        {
        }

        /// <summary>
        /// 区分不同策略的插件的参数
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 应用对象执行结果
        /// </summary>
        public IEnumerable<DynamicObject> DataEntities { get; set; }
    }
}
