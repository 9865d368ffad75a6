/*
 * Serializable option bag handed to the calculation service. The constructor gives every instance
 * its own fresh OperateOption and sets the call type to DeveloperCal. CalModuleKey and
 * CalPropertyKey stay null until a caller fills them.
 */
using Kingdee.BOS.Orm;
using IxbeNo.FIN.Core;
using System;

namespace IxbeNo.FIN.Core
{
    [Serializable]
    public class CalOption
    {
        public CalOption()
        {
           OperateOption = OperateOption.Create();
           this.CalServiceType = CalServiceType.DeveloperCal;
        }

        /// <summary>
        /// 调用核算服务的操作选项
        /// </summary>
        public OperateOption OperateOption { get; set; }

        /// <summary>
        /// 调用费用分配的模块，取值参见模块标识
        /// </summary>
        public string CalModuleKey { get; set; }

        /// <summary>
        /// 调用服务类型，核算引擎专用
        /// </summary>
        public CalServiceType CalServiceType { get; set; }

        /// <summary>
        /// 调用费用分配的计算，默认都是按单据执行，如果有扩展要求可传入扩展属性名字
        /// </summary>
        public string CalPropertyKey { get; set; }
    }
}
