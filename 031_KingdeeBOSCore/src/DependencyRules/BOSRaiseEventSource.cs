/*
 * Describes one dependency-rule event: its type, the data entity it arose on, and optionally the
 * field and the relation involved. Both optional arguments default to null, so consumers must
 * handle a missing field or relation. Close releases the object references, leaving only the event
 * type.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 表示一个依赖规则事件源对象。此类不能被继承。
    /// </summary>
    [Serializable]
    public sealed class BOSRaiseEventSource : RaiseEventSource<BOSTable, BOSField, BOSRelation, BOSRule, BOSRaiseEventSource, BOSActionExecuteContext>
    {
        /// <summary>
        /// 初始化一个依赖规则事件源对象，以指定的事件类型、数据实体和依赖规则字段创建。
        /// </summary>
        /// <param name="eventType">依赖规则事件类型。</param>
        /// <param name="dataEntity">数据实体。</param>
        /// <param name="field">依赖规则字段。</param>
        public BOSRaiseEventSource(RaiseEventType eventType, object dataEntity, BOSField field = null, BOSRelation relation = null)
        {
            _field = field;
            _dataEntity = dataEntity;
            _raiseEventType = eventType;
            _relation = relation;
        }

        /// <summary>
        /// 获取依赖规则字段。
        /// </summary>
        public override BOSField Field
        {
            get { return _field; }
        }

        /// <summary>
        /// 获取数据实体。
        /// </summary>
        public override object DataEntity
        {
            get { return _dataEntity; }
        }

        /// <summary>
        /// 获取依赖规则事件类型。
        /// </summary>
        public override RaiseEventType RaiseEventType
        {
            get { return _raiseEventType; }
        }

        private BOSField _field;

        private object _dataEntity;

        private RaiseEventType _raiseEventType;

        private BOSRelation _relation;

        public override BOSRelation Relation
        {
            get { return _relation; }
        }

        /// <summary>
        /// Releases the entity, field and relation references. RaiseEventType keeps its value after
        /// closing.
        /// </summary>
        public override void Close()
        {
            _field = null;
            _dataEntity = null;
            _relation = null;
        }
    }
}
