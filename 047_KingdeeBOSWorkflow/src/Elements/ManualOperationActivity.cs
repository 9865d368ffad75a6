/*
 * Declares a workflow node type that carries two on/off settings, marked as simple properties so
 * the data-entity layer stores them.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 人工处理节点：处理人在单据上操作，可设置是否允许驳回、是否允许保存
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ManualOperationActivity : NativeActivity
    {
        [SimpleProperty]
        public bool CanReject { get; set; }

        [SimpleProperty]
        public bool CanSave { get; set; }
    }
}
