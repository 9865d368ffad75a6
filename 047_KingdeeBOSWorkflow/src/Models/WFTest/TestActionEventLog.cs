/*
 * Wraps a DynamicObject of TestActionEventLogType and exposes its id, action event id, execution
 * time and log text as typed properties.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace Kingdee.BOS.Workflow.Models.WFTest
{
    public class TestActionEventLog : DynamicObjectView
    {
        private TestActionEventLogType _dt;

        public TestActionEventLog(DynamicObject obj)
            : base(obj)
        {
            // The cast throws InvalidCastException when the object's type is not
            // TestActionEventLogType.
            _dt = (TestActionEventLogType)obj.DynamicObjectType;
        }

        // 操作实例Id
        public string Id
        {
            get { return _dt.IdProperty.GetValue(this.DataEntity) as string; }
            set { _dt.IdProperty.SetValue(this.DataEntity, value); }
        }

        // 流程耦合的操作标识，可能为Null，为Null表示对流程没有影响
        public int ActionEventId
        {
            // Convert.ToInt32 turns a stored null into 0, so a missing action event id reads as 0.
            get { return Convert.ToInt32(_dt.ActionEventIdProperty.GetValue(this.DataEntity)); }
            set { _dt.ActionEventIdProperty.SetValue(this.DataEntity, value); }
        }

        // 执行时间
        public string ExecutedTime
        {
            get
            {
                // Returns the stored value's ToString text, or null when nothing is stored.
                return _dt.ExecutedTimeProperty.GetValue(this.DataEntity)?.ToString();
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    _dt.ExecutedTimeProperty.SetValue(this.DataEntity, null);
                    return;
                }
                // The DateTime.Now seed is overwritten by TryParse; text that fails to parse
                // stores null, just as blank input does.
                DateTime myDateTime = DateTime.Now;
                if (DateTime.TryParse(value.ToString(), out myDateTime))
                {
                    _dt.ExecutedTimeProperty.SetValue(this.DataEntity, myDateTime);
                    return;
                }
                _dt.ExecutedTimeProperty.SetValue(this.DataEntity, null);
            }
        }

        // 操作结果，可能是异常信息、合法性验证信息、执行成功信息等
        public string ExecuteLog
        {
            get { return _dt.ExecuteLogProperty.GetValue(this.DataEntity) as string; }
            set { _dt.ExecuteLogProperty.SetValue(this.DataEntity, value); }
        }
    }
}
