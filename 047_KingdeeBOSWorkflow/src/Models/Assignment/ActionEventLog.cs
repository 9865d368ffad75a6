/*
 * Typed view over one row of T_WF_ACTIONEVENTLOG, which stores an activity instance id, an action
 * event id, an execution time and log text. The static constructor registers the type and its
 * columns. The properties read and write the wrapped DataEntity through GetValueFast and
 * SetValueFast, not the GetValue and SetValue calls used by the other record views. ActInstId maps
 * to FACTINSTID, the same column name that ActivityInst uses for its key.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Models.Assignment
{
    public class ActionEventLog : DynamicObjectView
    {
        public static readonly DynamicObjectType ActionEventLogType;

        public static readonly DynamicProperty ActionLogIdProperty;

        public static readonly DynamicProperty ActInstIdProperty;

        public static readonly DynamicProperty ActionEventIdProperty;

        public static readonly DynamicProperty ExecutedTimeProperty;

        public static readonly DynamicProperty ExecuteLogProperty;

        public ActionEventLog(DynamicObject obj) : base(obj)
        {

        }

        /// <summary>
        /// Creates a blank record of ActionEventLogType; the static constructor has run by then, so
        /// the type is set.
        /// </summary>
        public ActionEventLog() : this(new DynamicObject(ActionEventLogType)) { }

        public static implicit operator ActionEventLog(DynamicObject obj)
        {
            return new ActionEventLog(obj);
        }

        public string ActionLogId
        {
            get { return (string)ActionLogIdProperty.GetValueFast(DataEntity); }
            set { ActionLogIdProperty.SetValueFast(DataEntity, value); }
        }

        public string ActInstId
        {
            get { return (string)ActInstIdProperty.GetValueFast(DataEntity); }
            set { ActInstIdProperty.SetValueFast(DataEntity, value); }
        }

        public int ActionEventId
        {
            // Unboxing cast: the field must hold a boxed int, and a null value throws.
            get { return (int)ActionEventIdProperty.GetValueFast(DataEntity); }
            set { ActionEventIdProperty.SetValueFast(DataEntity, value); }
        }

        public DateTime ExecutedTime
        {
            // Requires a stored DateTime; a null value makes the cast throw.
            get { return (DateTime)ExecutedTimeProperty.GetValueFast(DataEntity); }
            set { ExecutedTimeProperty.SetValueFast(DataEntity, value); }
        }

        public string ExecuteLog
        {
            get { return (string)ExecuteLogProperty.GetValueFast(DataEntity); }
            set { ExecuteLogProperty.SetValueFast(DataEntity, value); }
        }

        static ActionEventLog()
        {
            ActionEventLogType = new DynamicObjectType("ActionEventLog", null, null, 0, new object[] { new DataEntityTypeAttribute { Alias = "T_WF_ACTIONEVENTLOG" } });
            // ActionLogId is the string primary key on FACTIONLOGID.
            ActionLogIdProperty = ActionEventLogType.RegisterSimpleProperty("ActionLogId", typeof(string), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FACTIONLOGID", PrimaryKey = true } });
            // Column name FACTINSTID is shared with the ActivityInst key column.
            ActInstIdProperty = ActionEventLogType.RegisterSimpleProperty("ActInstId", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FACTINSTID" } });
            ActionEventIdProperty = ActionEventLogType.RegisterSimpleProperty("ActionEventId", typeof(int), null, false, new object[] { new SimplePropertyAttribute { Alias = "FACTIONEVENTID" } });
            ExecutedTimeProperty = ActionEventLogType.RegisterSimpleProperty("ExecutedTime", typeof(DateTime), null, false, new object[] { new SimplePropertyAttribute { Alias = "FEXECUTEDTIME" } });
            ExecuteLogProperty = ActionEventLogType.RegisterSimpleProperty("ExecuteLog", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FEXECUTELOG" } });
        }
    }
}
