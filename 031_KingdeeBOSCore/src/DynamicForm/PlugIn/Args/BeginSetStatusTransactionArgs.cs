/*
 * Carries the entity key, primary-key-to-entry-id pairs and extra parameters of a status change
 * into the begin-transaction event. All three are fixed at construction, and the lists are held as
 * passed, so changes the caller makes to them remain visible.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{

    /// <summary>
    /// 设置状态开始事务事件参数
    /// </summary>
    public class BeginSetStatusTransactionArgs : BeginOperationTransactionArgs
    {
        /// <summary>
        /// 实体标识
        /// </summary>
        public string EntityKey { get; private set; }

        /// <summary>
        /// 主键与分录内码
        /// </summary>
        public List<KeyValuePair<object, object>> PkEntryIds { get; private set; }

        /// <summary>
        /// 参数
        /// </summary>
        public List<object> Paras { get; private set; }

        public BeginSetStatusTransactionArgs(DynamicObject[] dataEntitys, string entityKey, List<KeyValuePair<object, object>> pkEntryIds, List<object> paras)
            : base(dataEntitys)
        {
            this.EntityKey = entityKey;
            this.PkEntryIds = pkEntryIds;
            this.Paras = paras;
        }
    }
}
