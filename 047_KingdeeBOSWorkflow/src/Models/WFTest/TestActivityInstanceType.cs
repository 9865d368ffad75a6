/*
 * Defines the schema for test activity-instance rows: entity name ActivityInstance, seven scalar
 * columns, and a child collection of action-event log rows described by TestActionEventLogType.
 * The constructor registers everything through CreateProperties and keeps each DynamicProperty
 * handle in a field, so TestActivityInstance can read values without name lookups. The handle
 * fields are NonSerialized, so after the type is deserialized, OnDeserialization fetches them
 * again from Properties by the names used at registration.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Models.WFTest
{
    public class TestActivityInstanceType : DynamicObjectType
    {
        /// <summary>
        /// Entity name passed to the base constructor.
        /// </summary>
        public const String DEFAULTENTITYNAME = "ActivityInstance";
        /// <summary>
        /// Becomes the alias of the DataEntityTypeAttribute given to the base constructor.
        /// </summary>
        private const String _tableName = "t_WF_TestActInst";

        /// <summary>
        /// 实例ID
        /// </summary>
        [NonSerialized]
        DynamicProperty _idProperty;
        /// <summary>
        /// 状态
        /// </summary>
        [NonSerialized]
        private DynamicProperty _statusProperty;
        /// <summary>
        /// 活动节点ID
        /// </summary>
        [NonSerialized]
        DynamicProperty _activityIdProperty;
        /// <summary>
        /// 处理流程中执行操作返回队列
        /// </summary>
        [NonSerialized]
        private DynamicProperty _backActInstIdsProperty;
        /// <summary>
        /// 创建时间
        /// </summary>
        [NonSerialized]
        DynamicProperty _createTimeProperty;
        /// <summary>
        /// 完成时间
        /// </summary>
        [NonSerialized]
        private DynamicProperty _completedTimeProperty;
        /// <summary>
        /// 最后执行的活动事件ID
        /// </summary>
        [NonSerialized]
        private DynamicProperty _lastActionEventIdProperty;
        /// <summary>
        /// 活动事件日志
        /// </summary>
        TestActionEventLogType _actionEventLogType;
        /// <summary>
        /// Applies only to _actionEventLogsProperty; the _actionEventLogType field just above
        /// carries no NonSerialized attribute.
        /// </summary>
        [NonSerialized]
        DynamicProperty _actionEventLogsProperty;
        public TestActivityInstanceType()
            : base(DEFAULTENTITYNAME, null, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute { Alias = _tableName })
        {
            // Runs inside the constructor so every handle field is set before any
            // TestActivityInstance reads through it.
            CreateProperties();
        }

        /// <summary>
        /// Each name registered here is the key OnDeserialization uses to restore the matching
        /// handle, so renaming a property means changing both methods.
        /// </summary>
        private void CreateProperties()
        {
            // 实例ID
            _idProperty = RegisterSimpleProperty("Id", typeof(String), null, false, new SimplePropertyAttribute(true) { Alias = "FActInstId" });

            // 状态
            _statusProperty = RegisterSimpleProperty("Status", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FStatus" });

            // 活动节点ID
            _activityIdProperty = RegisterSimpleProperty("ActivityId", typeof(int), null, false, new SimplePropertyAttribute { Alias = "FActivityId" });

            // 处理流程中执行操作返回队列
            _backActInstIdsProperty = RegisterSimpleProperty("BackActInstIds", typeof(String), null, false, new SimplePropertyAttribute { Alias = "FBackActInstIds" });

            // 创建时间
            _createTimeProperty = RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute { Alias = "FCreateTime" });

            // 完成时间
            _completedTimeProperty = RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false, new SimplePropertyAttribute { Alias = "FCompletedTime" });

            // 最后执行的活动事件ID
            _lastActionEventIdProperty = RegisterSimpleProperty("LastActionEventId", typeof(int), null, false, new SimplePropertyAttribute { Alias = "FLastActionEventId" });

            // 活动事件日志
            _actionEventLogType = new TestActionEventLogType();
            // The collection is registered as "ActionEvnetLogs" with that exact spelling, and
            // OnDeserialization looks it up by the same string.
            _actionEventLogsProperty = RegisterCollectionProperty("ActionEvnetLogs", _actionEventLogType, null);
        }

        /// <summary>
        /// Runs after deserialization, when the NonSerialized handle fields have not been restored;
        /// each one is looked up again by its registered name once the base step has finished.
        /// </summary>
        protected override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            _idProperty = Properties["Id"];
            _statusProperty = Properties["Status"];
            _activityIdProperty = Properties["ActivityId"];
            _backActInstIdsProperty = Properties["BackActInstIds"];
            _createTimeProperty = Properties["CreateTime"];
            _completedTimeProperty = Properties["CompletedTime"];
            _lastActionEventIdProperty = Properties["LastActionEventId"];
            // Only these fields are restored here; ActionEventLogType is not assigned here.
            _actionEventLogsProperty = Properties["ActionEvnetLogs"];
        }

        /// <summary>
        /// 实例ID
        /// </summary>
        public DynamicProperty IdProperty { get { return _idProperty; } }

        /// <summary>
        /// 状态
        /// </summary>
        public DynamicProperty StatusProperty { get { return _statusProperty; } }
        /// <summary>
        /// 活动节点ID
        /// </summary>
        public DynamicProperty ActivityIdProperty { get { return _activityIdProperty; } }
        /// <summary>
        /// 处理流程中执行操作返回队列
        /// </summary>
        public DynamicProperty BackActInstIdsProperty { get { return _backActInstIdsProperty; } }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DynamicProperty CreateTimeProperty { get { return _createTimeProperty; } }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DynamicProperty CompletedTimeProperty { get { return _completedTimeProperty; } }
        /// <summary>
        /// 最后执行的活动事件ID
        /// </summary>
        public DynamicProperty LastActionEventIdProperty { get { return _lastActionEventIdProperty; } }
        /// <summary>
        /// 活动事件日志
        /// </summary>
        public TestActionEventLogType ActionEventLogType { get { return _actionEventLogType; } }

        /// <summary>
        /// Handle for the child log collection, read by TestActivityInstance.ActionEvnetLogs.
        /// </summary>
        public DynamicProperty ActionEventLogsProperty
        {
            get
            {
                return _actionEventLogsProperty;
            }
        }
    }
}
