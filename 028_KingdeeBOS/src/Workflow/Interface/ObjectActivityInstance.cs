/*
 * Ties a workflow activity instance to the document it acts on, identified by form id and key
 * value.
 */
using Kingdee.BOS.Workflow.Interface;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Workflow.Interface
{
    public class ObjectActivityInstance
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string ObjectKeyValue { get; set; }
        /// <summary>
        /// 单据标志
        /// </summary>
        public string ObjectFormId { get; set; }
        /// <summary>
        /// 活动实例
        /// </summary>
        public IActivityInstance ActivityInstance { get; set; }

    }

    /// <summary>
    /// Adds no members of its own and works as a plain Collection of these pairs.
    /// </summary>
    public class ObjectActivityInstanceCollection : Collection<ObjectActivityInstance>
    { }
}
