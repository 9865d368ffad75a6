/*
 * Wraps one DynamicObject of the "Assign" entity type, whose table alias is t_wf_assign, and gives
 * it typed properties. The static DynamicProperty fields register each column on AssignItemType
 * when the type is initialized. Each instance accessor then reads or writes through one of those
 * descriptors against the wrapped DataEntity. The implicit conversion lets a raw DynamicObject be
 * passed wherever an Assign is expected. Receivers is cached on the wrapper after first use, while
 * ActivityInst builds a fresh view on every read. The final three auto-properties are not
 * registered on AssignItemType, so their values live only on this wrapper instance.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Workflow.Assignment
{
    public class Assign : DynamicObjectView
    {
        #region 原型
        /// <summary>
        /// Every conversion allocates a new wrapper, so two conversions of the same DynamicObject
        /// yield distinct Assign instances, each with its own Receivers cache.
        /// </summary>
        public static implicit operator Assign(DynamicObject obj)
        {
            return new Assign(obj);
        }
        #endregion
        #region 主键列
        public string AssignId
        {
            get
            {
                return (string)AssignIdProperty.GetValue(DataEntity);
            }
            set
            {
                AssignIdProperty.SetValue(DataEntity, value);
            }
        }
        public string ProcessInstanceId
        {
            get
            {
                return (string)ProcInstIdProperty.GetValue(DataEntity);
            }
            set
            {
                ProcInstIdProperty.SetValue(DataEntity, value);
            }
        }
        public DateTime CreateTime
        {
            get
            {
                return (DateTime)CreateTimeProperty.GetValue(DataEntity);
            }
            set
            {
                CreateTimeProperty.SetValue(DataEntity, value);
            }
        }
        public DateTime CompletedTime
        {
            get
            {
                return (DateTime)CompletedTimeProperty.GetValue(DataEntity);
            }
            set
            {
                CompletedTimeProperty.SetValue(DataEntity, value);
            }
        }
        /// <summary>
        /// The column is registered as a string, so the enum travels as its integer in text form.
        /// </summary>
        public AssignStatus Status
        {
            get
            {
                // The getter calls ToString on the stored value, parses it as an int and casts it
                // to the enum; for example, a stored "2" becomes (AssignStatus)2. A null value
                // fails at ToString, and non-numeric text makes int.Parse throw FormatException.
                return (AssignStatus)int.Parse(StatusProperty.GetValue(DataEntity).ToString());
            }
            set
            {
                // The setter writes the enum's integer as text; for example, a status whose value
                // is 3 is stored as "3".
                StatusProperty.SetValue(DataEntity, ((int)value).ToString());
            }
        }
        public string SenderId
        {
            get
            {
                return (string)SenderIdProperty.GetValue(DataEntity);
            }
            set
            {
                SenderIdProperty.SetValue(DataEntity, value);
            }
        }
        public string ActivityInstanceId
        {
            get
            {
                return (string)ActivityInstanceIdProperty.GetValue(DataEntity);
            }
            set
            {
                ActivityInstanceIdProperty.SetValue(DataEntity, value);
            }
        }
        public int ActionEventId
        {
            get
            {
                // This is a direct unboxing cast, so the stored value must be a boxed int; a null
                // or another numeric type throws at this line.
                return (int)ActionEventIdProperty.GetValue(DataEntity);
            }
            set
            {
                ActionEventIdProperty.SetValue(DataEntity, value);
            }
        }
        public string PreApprovalAssignId
        {
            get
            {
                return (string)PreApprovalAssignIdProperty.GetValue(DataEntity);
            }
            set
            {
                PreApprovalAssignIdProperty.SetValue(DataEntity, value);
            }
        }
        public string ReceiverNames
        {
            get
            {
                return (string)ReceiverNamesProperty.GetValue(DataEntity);
            }
            set
            {
                ReceiverNamesProperty.SetValue(DataEntity, value);
            }
        }
        public LocaleValue ActivityName
        {
            get
            {
                return (LocaleValue)ActivityNameProperty.GetValue(DataEntity);
            }
            set
            {
                ActivityNameProperty.SetValue(DataEntity, value);
            }
        }
        public LocaleValue AssignName
        {
            get
            {
                return (LocaleValue)AssignNameProperty.GetValue(DataEntity);
            }
            set
            {
                AssignNameProperty.SetValue(DataEntity, value);
            }
        }

        /// <summary>
        /// Unlike the other accessors, this one goes through GetValueFast and SetValueFast on the
        /// same descriptor pattern.
        /// </summary>
        public string QUAVOVANMsgId
        {
            get
            {
                return (string)QUAVOVANMsgIdProperty.GetValueFast(this.DataEntity);
            }
            set
            {
                QUAVOVANMsgIdProperty.SetValueFast(this.DataEntity, value);
            }
        }
        /// <summary>
        /// Holds the view built on first access to Receivers, so later reads return the same
        /// wrapper.
        /// </summary>
        private DynamicObjectViewCollection<Receiver> _receivers;
        public DynamicObjectViewCollection<Receiver> Receivers
        {
            get
            {
                // The collection is read from DataEntity only once; after that the view keeps the
                // collection instance it was first given.
                if (_receivers == null)
                {
                    _receivers = new DynamicObjectViewCollection<Receiver>((DynamicObjectCollection)ReceiversProperty.GetValue(DataEntity));
                }
                return _receivers;
            }
        }

        public ActivityInst ActivityInst
        {
            get
            {
                // The as cast yields null when the reference has not been loaded or the value is
                // not a DynamicObject, and the getter then returns null instead of throwing.
                var item = ActivityInstProperty.GetValue(DataEntity) as DynamicObject;
                return item != null ? new ActivityInst(item) : null;
            }
        }
        #endregion
        #region 属性列
        /// <summary>
        /// Static fields initialize in textual order, so this type must stay above every field that
        /// registers properties on it; otherwise those calls would run against a null type.
        /// </summary>
        public static readonly DynamicObjectType AssignItemType = new DynamicObjectType("Assign", null, null, 0, new[]
		{
			new DataEntityTypeAttribute
			{
				Alias = "t_wf_assign"
			}
		});
        /// <summary>
        /// The true argument together with PrimaryKey = true makes FAssignId the key column of the
        /// entity.
        /// </summary>
        public static readonly DynamicProperty AssignIdProperty = AssignItemType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new[]
        {
          new SimplePropertyAttribute(true)
			    {
				    Alias = "FAssignId",
				    PrimaryKey = true
	        	}
		});
        public static readonly DynamicProperty ProcInstIdProperty = AssignItemType.RegisterSimpleProperty("ProcInstId", typeof(string), null, false, new[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FProcInstId"
			}
		});
        public static readonly DynamicProperty CreateTimeProperty = AssignItemType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FCreateTime"
			}
		});
        public static readonly DynamicProperty CompletedTimeProperty = AssignItemType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false, new[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FCompletedTime"
			}
		});
        public static readonly DynamicProperty SenderIdProperty = AssignItemType.RegisterSimpleProperty("SenderId", typeof(string), null, false, new[]
		{
			new SimplePropertyAttribute
			{
				Alias = "FSenderId"
			}
		});
        public static readonly DynamicProperty StatusProperty = AssignItemType.RegisterSimpleProperty("Status", typeof(string), null, false, new[]
		{
			new SimplePropertyAttribute 
			{ 
				Alias = "FStatus" 
			}
		});
        /// <summary>
        /// The ReferenceAttribute ties this id column to the ActivityInst complex property, so the
        /// stored id identifies the referenced activity instance.
        /// </summary>
        public static readonly DynamicProperty ActivityInstanceIdProperty = AssignItemType.RegisterSimpleProperty("ActivityInstanceId", typeof(string), null, false, new Attribute[]
		{
			new SimplePropertyAttribute 
			{ 
				Alias = "FActInstId" 
			},
			new ReferenceAttribute("ActivityInst")
			{
				ReferenceObjectProperty = "ActivityInst"
			}
		});
        /// <summary>
        /// The DbIgnoreAttribute keeps the complex property out of direct column mapping, and its
        /// alias names the same activity-instance id column as ActivityInstanceIdProperty, apart
        /// from letter case.
        /// </summary>
        public static readonly DynamicProperty ActivityInstProperty = AssignItemType.RegisterComplexProperty("ActivityInst", ActivityInst.ActivityInstType, false, new object[]
		{
			new DbIgnoreAttribute(),
			new SimplePropertyAttribute
			{
				Alias = "FACTINSTID"
			}
		});
        public static readonly DynamicProperty ActionEventIdProperty = AssignItemType.RegisterSimpleProperty("ActionEventId", typeof(int), null, false, new[]
		{
			new SimplePropertyAttribute 
			{ 
				Alias = "FActionEventId" 
			}
		});
        public static readonly DynamicProperty PreApprovalAssignIdProperty = AssignItemType.RegisterSimpleProperty("PreApprovalAssignId", typeof(string), null, false, new[]
		{
			new SimplePropertyAttribute 
			{ 
				Alias = "FPreApprovalAssignId"
			}
		});
        public static readonly DynamicProperty ReceiverNamesProperty = AssignItemType.RegisterSimpleProperty("ReceiverNames", typeof(string), null, false, new[]
		{
			new SimplePropertyAttribute 
			{ 
				Alias = "FReceiverNames" 
			}
		});
        /// <summary>
        /// Registers a child collection of Receiver.ReceiverType rows with no extra attributes; the
        /// Receivers property wraps this collection.
        /// </summary>
        public static readonly DynamicProperty ReceiversProperty = AssignItemType.RegisterCollectionProperty("Receivers", Receiver.ReceiverType, null, new object[0]);
        /// <summary>
        /// This is a localized property registered through LocaleHelper, and its getter returns the
        /// value as a LocaleValue rather than a plain string.
        /// </summary>
        public static readonly DynamicProperty ActivityNameProperty = LocaleHelper.RegisterLocaleProperty(AssignItemType, "ActivityName",
            typeof(string), new[]
		{
			new SimplePropertyAttribute 
			{ 
				Alias = "FActivityName" 
			}
        }, typeof(string));
        public static readonly DynamicProperty AssignNameProperty = LocaleHelper.RegisterLocaleProperty(AssignItemType, "AssignName",
            typeof(string), new[]
		{
			new SimplePropertyAttribute 
			{ 
				Alias = "FAssignName"
			}
        }, typeof(string));

        public static readonly DynamicProperty QUAVOVANMsgIdProperty = AssignItemType.RegisterSimpleProperty("QUAVOVANMsgId", typeof(string), null, false, new[]
		{
			new SimplePropertyAttribute 
			{ 
				Alias = "FYZJMSGID" 
			}
		});
        #endregion
        #region 构造
        /// <summary>
        /// The wrapper keeps the given object as DataEntity, and every registered property reads
        /// and writes through it.
        /// </summary>
        public Assign(DynamicObject obj)
            : base(obj)
        {
        }
        #endregion

        /// <summary>
        /// This is a plain CLR property and not a registered DynamicProperty, so it is not part of
        /// the DataEntity and is lost when a new wrapper is created for the same object.
        /// </summary>
        public List<long> AutoExecutedReceivers { get; set; }
        public int ActivityId { get; set; }
        public string ContentClob { get; set; }
    }
}
