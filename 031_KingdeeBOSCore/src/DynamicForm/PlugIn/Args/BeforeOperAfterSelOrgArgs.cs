/*
 * Gives handlers the operation, the data ids and the chosen organizations keyed by id after
 * organization selection and before the operation runs. Result is null when the caller omits it.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 选择组织后执行操作前的事件参数
    /// </summary>
    public class BeforeOperAfterSelOrgArgs : EventArgs
    {
        /// <summary>
        /// 操作
        /// </summary>
        public IFormOperation Operation { get; set; }

        /// <summary>
        /// 操作结果
        /// </summary>
        public IOperationResult Result { get; set; }

        /// <summary>
        /// 数据内码
        /// </summary>
        public object[] Ids { get; set; }

        /// <summary>
        /// 选择的组织
        /// </summary>
        public Dictionary<long, string> OrgIds { get; set; }

        /// <summary>
        /// Starts false and is the only member the constructor leaves unset.
        /// </summary>
        public bool Cancel { get; set; }

        public BeforeOperAfterSelOrgArgs(IFormOperation operation, object[] ids, Dictionary<long, string> orgIds, IOperationResult result = null)
        {
            this.Operation = operation;
            this.Result = result;
            this.Ids = ids;
            this.OrgIds = orgIds;
        }
    }
}
