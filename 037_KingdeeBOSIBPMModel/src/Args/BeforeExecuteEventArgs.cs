/*
 * Bundles the inputs of an action-model operation before it runs: context, form metadata,
 * condition parameters and, optionally, the triggered operation and bill data. Context,
 * BusinessInfo, OperationData and BillData can be set only through the constructors, while
 * ServiceParas and Cancel stay writable after construction.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using Kingdee.BOS.Core.Objects.IBPM;

namespace Kingdee.BOS.IBPM.Model.Args
{
    /// <summary>
    /// 动作模型操作执行前的事件参数类
    /// </summary>
    public class BeforeExecuteEventArgs    
    {
        
        /// <summary>
        /// Leaves every reference property null and Cancel false.
        /// </summary>
        public BeforeExecuteEventArgs()
        {
        }

        /// <summary>
        /// OperationData and BillData stay null with this overload, so code reading them has to
        /// allow for null.
        /// </summary>
        public BeforeExecuteEventArgs(Context ctx, 
            Core.Metadata.BusinessInfo info, Dictionary<string, string> serviceParas)
        {
            this.Context = ctx;
            ServiceParas = serviceParas;
            BusinessInfo = info;
        }

        /// <summary>
        /// Fills all five inputs; Cancel is not taken as a parameter and starts false.
        /// </summary>
        public BeforeExecuteEventArgs(Context ctx, Core.Metadata.BusinessInfo info,
            Dictionary<string, string> serviceParas, 
            ActionOperationData operationData, 
            DynamicObject billData)
        {
            this.Context = ctx;
            ServiceParas = serviceParas;
            OperationData = operationData;
            BillData = billData;
            BusinessInfo = info;
        }

        /// <summary>
        /// 取消本次操作，如果要取消，请将其设置为true
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 操作上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 单据元数据
        /// </summary>
        public Core.Metadata.BusinessInfo BusinessInfo { get; private set; }

        /// <summary>
        /// 当前流程实例条件上下文参数
        /// </summary>
        public Dictionary<string, string> ServiceParas { get; set; }

        /// <summary>
        /// 当前触发的操作
        /// </summary>
        public ActionOperationData OperationData { get; private set; }

        /// <summary>
        /// 当前流程实例相关的单据数据包
        /// </summary>
        public DynamicObject BillData { get; private set; }
    }
}
