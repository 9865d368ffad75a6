/*
 * Gives typed access to an ORM DynamicObject for a row of the activity instance history type,
 * whose alias is t_wf_actInsthis. The static constructor registers the three columns once: a
 * string key ActInstId, an int ActivityId and a string Status. Each property reads or writes the
 * wrapped DataEntity through its static DynamicProperty handle. The implicit operator lets a
 * DynamicObject of this type be used wherever the view is expected.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
    [Serializable, DataEntityType]
    public class NotePrintActivityInstanceHis : DynamicObjectView
    {
        public static readonly DynamicObjectType ActivityInstanceHisType;
        public static readonly DynamicProperty ActInstIdProperty;
        public static readonly DynamicProperty ActivityIdProperty;
        /// <summary>
        /// StatusProperty is private, unlike the other two handles, so outside code reaches Status
        /// only through the property below.
        /// </summary>
        private static readonly DynamicProperty StatusProperty;

        public NotePrintActivityInstanceHis(DynamicObject obj) : base(obj)
        {
        }

        public static implicit operator NotePrintActivityInstanceHis(DynamicObject obj)
        {
            return new NotePrintActivityInstanceHis(obj);
        }

        public string ActInstId
        {
            get
            {
                return (string)ActInstIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActInstIdProperty.SetValue(this.DataEntity, value);
            }
        }


        public int ActivityId
        {
            get
            {
                // The value is unboxed to int. A null or non-int value throws.
                return (int)ActivityIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActivityIdProperty.SetValue(this.DataEntity, value);
            }
        }


        public string Status
        {
            get
            {
                return (string)StatusProperty.GetValue(this.DataEntity);
            }
            set
            {
                StatusProperty.SetValue(this.DataEntity, value);
            }
        }


        static NotePrintActivityInstanceHis()
        {
            // The registered type name is ActivityInstanceHis, which differs from the class name.
            ActivityInstanceHisType = new DynamicObjectType("ActivityInstanceHis", null, null, 0, new DataEntityTypeAttribute
            {
                Alias = "t_wf_actInsthis"
            });

            // ActInstId is the primary key and is registered with SimplePropertyAttribute(true).
            ActInstIdProperty = ActivityInstanceHisType.RegisterSimpleProperty("ActInstId", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FActInstId",
                PrimaryKey = true,

            });

            ActivityIdProperty = ActivityInstanceHisType.RegisterSimpleProperty("ActivityId", typeof(int), null, false, new SimplePropertyAttribute
            {
                Alias = "FActivityId"
            });

            StatusProperty = ActivityInstanceHisType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FStatus"
            });
        }
    }
}
