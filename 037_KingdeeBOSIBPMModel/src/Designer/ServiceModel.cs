/*
 * Maps a row of the T_IBPM_Service table onto typed properties by wrapping a DynamicObject. A
 * static constructor builds a shared DynamicObjectType and registers one DynamicProperty per
 * column. Each instance property reads or writes its column through that descriptor on DataEntity.
 * ActionEntryModel reads ServiceModelType when it registers its nested ServiceModel property,
 * which makes this static constructor run before that registration.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.IBPM.Model.Designer
{
    public class ServiceModel : DynamicObjectView
    {
        /// <summary>
        /// Public so that ActionEntryModel can register a complex property of this type; it is
        /// assigned once in the static constructor.
        /// </summary>
        public static readonly DynamicObjectType ServiceModelType;
        public static readonly DynamicProperty IdProperty;
        public static readonly DynamicProperty NumberProperty;
        public static readonly DynamicProperty NameProperty;
        public static readonly DynamicProperty ParaFormProperty;
        public static readonly DynamicProperty ServiceClassProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreateDateProperty;
        public static readonly DynamicProperty ModifierIdProperty;
        public static readonly DynamicProperty ModifyDateProperty;

        /// <summary>
        /// Creates a fresh DynamicObject of ServiceModelType, so the instance carries every
        /// descriptor registered below.
        /// </summary>
        public ServiceModel()
            : this(new DynamicObject(ServiceModelType))
        {
        }

        /// <summary>
        /// Wraps the given object as it is, with no check of its type;
        /// ActionEntryModel.ServiceModel passes null here when its stored value is not a
        /// DynamicObject.
        /// </summary>
        public ServiceModel(DynamicObject obj)
            : base(obj)
        {

        }
        /// <summary>
        /// Each conversion builds a new wrapper around the same DynamicObject reference.
        /// </summary>
        public static implicit operator ServiceModel(DynamicObject obj)
        {
            return new ServiceModel(obj);
        }

        public string Id
        {
            get
            {
                // Id is the primary key of the service row and is held as a string.
                return (string)ServiceModel.IdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ServiceModel.IdProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public string Number
        {
            get
            {
                return (string)ServiceModel.NumberProperty.GetValue(this.DataEntity);
            }
            set
            {
                ServiceModel.NumberProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public LocaleValue Name
        {
            get
            {
                // Name is a locale property, so the stored value is cast to LocaleValue.
                return (LocaleValue)ServiceModel.NameProperty.GetValue(this.DataEntity);
            }
            set
            {
                ServiceModel.NameProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public string ParaForm
        {
            get
            {
                return (string)ServiceModel.ParaFormProperty.GetValue(this.DataEntity);
            }
            set
            {
                ServiceModel.ParaFormProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public string ServiceClass
        {
            get
            {
                return (string)ServiceModel.ServiceClassProperty.GetValue(this.DataEntity);
            }
            set
            {
                ServiceModel.ServiceClassProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public long CreatorId
        {
            get
            {
                // Unboxing cast: only a boxed long reads back; null throws NullReferenceException
                // and a boxed int throws InvalidCastException.
                return (long)ServiceModel.CreatorIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ServiceModel.CreatorIdProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public DateTime CreateDate
        {
            get
            {
                // Unboxing cast: a null stored value throws NullReferenceException rather than
                // giving a default date.
                return (DateTime)ServiceModel.CreateDateProperty.GetValue(this.DataEntity);
            }
            set
            {
                ServiceModel.CreateDateProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public long ModifierId
        {
            get
            {
                // Same unboxing rule as CreatorId.
                return (long)ServiceModel.ModifierIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ServiceModel.ModifierIdProperty.SetValue(this.DataEntity, (object)value);
            }
        }

        public DateTime ModifyDate
        {
            get
            {
                // Same unboxing rule as CreateDate.
                return (DateTime)ServiceModel.ModifyDateProperty.GetValue(this.DataEntity);
            }
            set
            {
                ServiceModel.ModifyDateProperty.SetValue(this.DataEntity, (object)value);
            }
        }
        /// <summary>
        /// Runs once, before the first instance is created or any static member is read, and fills
        /// every descriptor field declared above.
        /// </summary>
        static ServiceModel()
        {
            // The alias maps this type to the T_IBPM_Service table; no parent type and no CLR type
            // are given.
            ServiceModel.ServiceModelType = new DynamicObjectType("ServiceModel", (DynamicObjectType)null, (Type)null, DataEntityTypeFlag.None, new Attribute[1]
      {
        (Attribute) new DataEntityTypeAttribute()
        {
          Alias = "T_IBPM_Service"
        }
      });
            // PrimaryKey marks FID as the key column of each service row.
            ServiceModel.IdProperty = ServiceModel.ServiceModelType.RegisterSimpleProperty("Id", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute(true)
        {
          Alias = "FID",
          PrimaryKey = true
        }
      });
            ServiceModel.NumberProperty = ServiceModel.ServiceModelType.RegisterSimpleProperty("Number", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FNumber"
        }
      });
            // Registered as a locale property, so Name returns a LocaleValue rather than a string.
            ServiceModel.NameProperty = ServiceModel.ServiceModelType.RegisterLocaleProperty("Name", typeof(string), new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FName"
        }
      }, typeof(string));
            ServiceModel.ParaFormProperty = ServiceModel.ServiceModelType.RegisterSimpleProperty("ParaForm", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FParaForm"
        }
      });
            ServiceModel.ServiceClassProperty = ServiceModel.ServiceModelType.RegisterSimpleProperty("ServiceClass", typeof(string), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FServiceClass"
        }
      });
            // CreatorId and ModifierId are registered as long, matching the unboxing casts in
            // their getters.
            ServiceModel.CreatorIdProperty = ServiceModel.ServiceModelType.RegisterSimpleProperty("CreatorId", typeof(long), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FCreatorId"
        }
      });
            // CreateDate and ModifyDate are registered as DateTime, matching their getters' casts.
            ServiceModel.CreateDateProperty = ServiceModel.ServiceModelType.RegisterSimpleProperty("CreateDate", typeof(DateTime), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FCREATEDATE"
        }
      });
            ServiceModel.ModifierIdProperty = ServiceModel.ServiceModelType.RegisterSimpleProperty("ModifierId", typeof(long), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FModifierId"
        }
      });
            ServiceModel.ModifyDateProperty = ServiceModel.ServiceModelType.RegisterSimpleProperty("ModifyDate", typeof(DateTime), (object)null, false, new Attribute[1]
      {
        (Attribute) new SimplePropertyAttribute()
        {
          Alias = "FModifyDate"
        }
      });
        }
    }
}
