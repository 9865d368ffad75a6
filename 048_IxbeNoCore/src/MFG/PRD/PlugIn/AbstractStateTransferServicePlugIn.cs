/*
 * Defines a base class for hooks around a state transfer operation, plus the two argument types
 * passed to those hooks. A derived plug-in overrides BeforeExecuteState, AfterExecuteState or
 * both. Both hooks are empty by default, so overriding only one of them is enough. The two
 * argument types carry the same set of properties: the rows being operated on, the operation
 * result, a direction flag, the state name and code, the business metadata and the operate option.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
namespace IxbeNo.Core.MFG.PRD.PlugIn
{
    public class AbstractStateTransferServicePlugIn
    {
        #region Properties

        /// <summary>
        /// Context is a plain settable property and nothing here fills it, so whoever invokes the
        /// hooks has to set it before a plug-in reads it.
        /// </summary>
        public Context Context { get; set; }

        #endregion

        #region methods

        public virtual void BeforeExecuteState(BeforeExecuteArg e)
        { }

        public virtual void AfterExecuteState(AfterExecuteArg e)
        { }

        #endregion

    }

    public class BeforeExecuteArg : EventArgs
    {
        /// <summary>
        /// 操作的单据
        /// </summary>
        public IEnumerable<DynamicObject> InputDataItems { get; set; }
        /// <summary>
        /// 状态流转操作的结果
        /// </summary>
        public IOperationResult OperationResult { get; set; }

        /// <summary>
        /// Direction flag of the transfer. The argument object only stores it and applies no logic
        /// to it.
        /// </summary>
        public bool IsExecuteForward { get; set; }

        /// <summary>
        /// 操作的状态名
        /// </summary>
        public string StateName { get; set; }

        /// <summary>
        /// 操作的状态码
        /// </summary>
        public long StateCode { get; set; }

        /// <summary>
        /// 业务数据元数
        /// </summary>
        public BusinessInfo BusinessInfo { get; set; }

        /// <summary>
        /// 操作的选项
        /// </summary>
        public OperateOption Option { get; set; }
    }

    public class AfterExecuteArg : EventArgs
    {
        /// <summary>
        /// 操作的单据
        /// </summary>
        public IEnumerable<DynamicObject> InputDataItems { get; set; }
        /// <summary>
        /// 状态流转操作的结果
        /// </summary>
        public IOperationResult OperationResult { get; set; }

        public bool IsExecuteForward { get; set; }

        /// <summary>
        /// 操作的状态名
        /// </summary>
        public string StateName { get; set; }

        /// <summary>
        /// 操作的状态码
        /// </summary>
        public long StateCode { get; set; }

        /// <summary>
        /// 业务数据元数
        /// </summary>
        public BusinessInfo BusinessInfo { get; set; }

        /// <summary>
        /// 操作的选项
        /// </summary>
        public OperateOption Option { get; set; }
    }
}
