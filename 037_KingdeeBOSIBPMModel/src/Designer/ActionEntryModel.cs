/*
 * Maps a row of the T_IBPM_ActionEntry table onto typed C# properties by wrapping a Kingdee ORM
 * DynamicObject. A static constructor builds one shared DynamicObjectType and registers each
 * column on it as a DynamicProperty. Each instance property then reads or writes its column
 * through that descriptor on DataEntity. C# runs the static constructor before any instance is
 * created or any static member is read, so the descriptors are ready before a constructor or
 * accessor uses them. The service column is linked to a nested ServiceModel object, so this schema
 * depends on the one built in ServiceModel.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
namespace Kingdee.BOS.IBPM.Model.Designer
{
    /// <summary>
    /// Holds no state of its own beyond the wrapped object; every property value lives in
    /// DataEntity and is reached through the static descriptors below.
    /// </summary>
    public class ActionEntryModel:DynamicObjectView
    {
        /// <summary>
        /// Shared schema for every instance; its alias names the table, and every descriptor below
        /// is registered on it.
        /// </summary>
        public static readonly DynamicObjectType ActionEntryModelType;
        /// <summary>
        /// Each descriptor is assigned once in the static constructor and is then used as the key
        /// for GetValue and SetValue on an instance's DataEntity.
        /// </summary>
        public static readonly DynamicProperty EntryIdProperty;
        public static readonly DynamicProperty ActionIdProperty;
        public static readonly DynamicProperty ServiceIdProperty;
        public static readonly DynamicProperty ServiceModelProperty;
        public static readonly DynamicProperty ServiceParaProperty;
        public static readonly DynamicProperty ServiceDescriptionProperty;
        public static readonly DynamicProperty ConditionTypeProperty;
        public static readonly DynamicProperty ConditionIdProperty;
        public static readonly DynamicProperty RetryCountProperty;
        public static readonly DynamicProperty CompleteConditionProperty;
        public static readonly DynamicProperty ErrorPolicyProperty;
        public static readonly DynamicProperty ExecutePolicyProperty;
        public static readonly DynamicProperty SuccessNoticeProperty;
        public static readonly DynamicProperty FailedNoticeProperty;

        /// <summary>
        /// Starts from a new DynamicObject of ActionEntryModelType, so the wrapper always carries
        /// the descriptors registered below; each simple property was registered with a null
        /// default.
        /// </summary>
        public ActionEntryModel()
            : this(new DynamicObject(ActionEntryModelType))
        {
        }

        /// <summary>
        /// Wraps an existing object as it is; no check is made here that its type is
        /// ActionEntryModelType.
        /// </summary>
        public ActionEntryModel(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Lets a DynamicObject be assigned straight to an ActionEntryModel variable; each
        /// conversion allocates a new wrapper around the same object reference.
        /// </summary>
        public static implicit operator ActionEntryModel(DynamicObject obj)
        {
            return new ActionEntryModel(obj);
        }

        public string EntryId
        {
            get
            {
                // A stored value that is not a string makes this cast throw InvalidCastException,
                // while null passes through as null.
                return (string) ActionEntryModel.EntryIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.EntryIdProperty.SetValue(this.DataEntity, (object) value);
            }
        }

        public string ActionId
        {
            get
            {
                return (string) ActionEntryModel.ActionIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.ActionIdProperty.SetValue(this.DataEntity, (object) value);
            }
        }

        /// <summary>
        /// Read-only here: each access builds a new ServiceModel around the value of the complex
        /// property. The as cast turns any value that is not a DynamicObject into null before it
        /// reaches the constructor.
        /// </summary>
        public ServiceModel ServiceModel
        {
            get
            {
                return new ServiceModel(ActionEntryModel.ServiceModelProperty.GetValue(this.DataEntity) as DynamicObject);
            }
        }

        public string ServiceId
        {
            get
            {
                return (string) ActionEntryModel.ServiceIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.ServiceIdProperty.SetValue(this.DataEntity, (object) value);
            }
        }

        public string ServicePara
        {
            get
            {
                return (string) ActionEntryModel.ServiceParaProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.ServiceParaProperty.SetValue(this.DataEntity, (object) value);
            }
        }

        /// <summary>
        /// The cast expects the LocaleValue that a locale property holds, not a plain string.
        /// </summary>
        public LocaleValue ServiceDescription
        {
            get
            {
                return (LocaleValue) ActionEntryModel.ServiceDescriptionProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.ServiceDescriptionProperty.SetValue(this.DataEntity, (object) value);
            }
        }

        public string ConditionType
        {
            get
            {
                return (string) ActionEntryModel.ConditionTypeProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.ConditionTypeProperty.SetValue(this.DataEntity, (object) value);
            }
        }

        public long ConditionId
        {
            get
            {
                // This is an unboxing cast, so the stored value must be a boxed long: a boxed int
                // throws InvalidCastException, and null throws NullReferenceException.
                return (long) ActionEntryModel.ConditionIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.ConditionIdProperty.SetValue(this.DataEntity, (object) value);
            }
        }

        public long CompleteCondition
        {
            get
            {
                // Same unboxing rule as ConditionId: only a boxed long reads back cleanly.
                return (long)ActionEntryModel.CompleteConditionProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.CompleteConditionProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public ErrorPolicy ErrorPolicy
        {
            get
            {
                // Goes through text so that both a number and a numeric string yield the enum,
                // e.g. a stored 3L or "3" both become (ErrorPolicy)3. A null value throws on
                // ToString, and text that is not an integer makes int.Parse throw FormatException.
                return (ErrorPolicy)int.Parse(ActionEntryModel.ErrorPolicyProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                // Stores the enum's integer value as a string, e.g. a member with value 2 is
                // written as "2"; the getter's parse turns it back into the enum.
                ActionEntryModel.ErrorPolicyProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }

        public long RetryCount
        {
            get
            {
                // Unboxing cast as in ConditionId, matching the long type the column is registered
                // with.
                return (long)ActionEntryModel.RetryCountProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.RetryCountProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public ExecutePolicy ExecutePolicy
        {
            get
            {
                // Same text round trip as ErrorPolicy: the stored value is turned into a string,
                // parsed as int, then cast to ExecutePolicy.
                return (ExecutePolicy)int.Parse(ActionEntryModel.ExecutePolicyProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                // Written as the integer's text, which the getter parses back.
                ActionEntryModel.ExecutePolicyProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }

        public string SuccessNotice
        {
            get
            {
                return (string)ActionEntryModel.SuccessNoticeProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.SuccessNoticeProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public string FailedNotice
        {
            get
            {
                return (string)ActionEntryModel.FailedNoticeProperty.GetValue(this.DataEntity);
            }
            set
            {
                ActionEntryModel.FailedNoticeProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        /// <summary>
        /// 静态构造函数
        /// </summary>
        static ActionEntryModel()
        {
            // The alias maps this type to the T_IBPM_ActionEntry table; no parent type and no CLR
            // type are given.
            ActionEntryModel.ActionEntryModelType = new DynamicObjectType("ActionEntryModel", (DynamicObjectType)null, (Type)null, DataEntityTypeFlag.None, new Attribute[1]
      {
        (Attribute) new DataEntityTypeAttribute()
        {
          Alias = "T_IBPM_ActionEntry"
        }
      });
            // PrimaryKey marks FEntryID as the key column for each entry row.
            ActionEntryModel.EntryIdProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("EntryId", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute(true)
        {
          Alias = "FEntryID",
          PrimaryKey = true
        }
      });
            // ActionId is stored in FID, a column separate from the FEntryID key.
            ActionEntryModel.ActionIdProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("ActionId", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FID"
        }
      });
            // ServiceId holds the FServiceId value; the ReferenceAttribute names the ServiceModel
            // property as the object this id refers to.
            ActionEntryModel.ServiceIdProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("ServiceId", typeof(string), (object)null, false, new Attribute[2]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FServiceId"
        },
        (Attribute) new ReferenceAttribute("ServiceModel")
        {
          ReferenceObjectProperty = "ServiceModel"
        }
      });
            // Reading ServiceModel.ServiceModelType here makes ServiceModel's static constructor
            // run first, so the nested schema exists before this property is registered on it. The
            // property is marked DbIgnore and carries the same FServiceId alias as ServiceId.
            ActionEntryModel.ServiceModelProperty = ActionEntryModel.ActionEntryModelType.RegisterComplexProperty("ServiceModel", ServiceModel.ServiceModelType, false, new Attribute[2]
      {
        (Attribute) new DbIgnoreAttribute(),
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FServiceId"
        }
      });
            ActionEntryModel.ServiceParaProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("ServicePara", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FServicePara"
        }
      });
            // Registered as a locale property, which is why the getter casts to LocaleValue rather
            // than string.
            ActionEntryModel.ServiceDescriptionProperty = ActionEntryModel.ActionEntryModelType.RegisterLocaleProperty("ServiceDescription", typeof(string), new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FServiceDescription"
        }
      }, typeof(string));
            ActionEntryModel.ConditionTypeProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("ConditionType", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FConditionType"
        }
      });
            // ConditionId, RetryCount and CompleteCondition are registered as long, matching the
            // unboxing casts in their getters.
            ActionEntryModel.ConditionIdProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("ConditionId", typeof(long), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FConditionId"
        }
      });
            ActionEntryModel.RetryCountProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("RetryCount", typeof(long), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FRetryCount"
        }
      });
            ActionEntryModel.CompleteConditionProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("CompleteCondition", typeof(long), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FCompleteCondition"
        }
      });
            // ErrorPolicy and ExecutePolicy are registered as long, while their setters store
            // strings; their getters parse text, so they accept either form.
            ActionEntryModel.ErrorPolicyProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("ErrorPolicy", typeof(long), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FErrorPolicy"
        }
      });
            ActionEntryModel.ExecutePolicyProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("ExecutePolicy", typeof(long), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FExecutePolicy"
        }
      });
            // SuccessNotice and FailedNotice are plain string columns, read and written without
            // conversion.
            ActionEntryModel.SuccessNoticeProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("SuccessNotice", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FSuccessNotice"
        }
      });
            ActionEntryModel.FailedNoticeProperty = ActionEntryModel.ActionEntryModelType.RegisterSimpleProperty("FailedNotice", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FFailedNotice"
        }
      });
        }
    }
}
