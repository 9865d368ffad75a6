/*
 * Gives typed access to a workflow calendar record that is held in an ORM DynamicObject and mapped
 * to table T_WF_CALENDAR. The static constructor builds one DynamicObjectType and registers one
 * DynamicProperty per column, keeping each in a static readonly field. The instance constructors
 * wrap either a new DynamicObject of that type or one the caller supplies. Each property then
 * reads or writes its column by passing DataEntity to the matching DynamicProperty. All metadata
 * is created in the static constructor, so it exists before any instance is built or any property
 * is touched.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Workflow.Models.WorkFlowCalendar
{
    /// <summary>
    /// Declares no instance fields of its own: every value is read from and written to DataEntity
    /// through the static DynamicProperty fields.
    /// </summary>
    public class Calendar : DynamicObjectView
    {
        /// <summary>
        /// Entity metadata mapped to T_WF_CALENDAR; the parameterless constructor creates new
        /// objects of this type, and each property field below belongs to it.
        /// </summary>
        public static readonly DynamicObjectType CalendarType;

        /// <summary>
        /// Key property, registered with PrimaryKey set on column FId.
        /// </summary>
        public static readonly DynamicProperty IdProperty;

        public static readonly DynamicProperty NumberProperty;

        public static readonly DynamicProperty CreatorIdProperty;

        public static readonly DynamicProperty CreateDateProperty;

        public static readonly DynamicProperty ModifierIdProperty;

        public static readonly DynamicProperty ModifyDateProperty;

        public static readonly DynamicProperty DocumentStatusProperty;

        public static readonly DynamicProperty ForbidStatusProperty;

        public static readonly DynamicProperty CreateOrgIdProperty;

        public static readonly DynamicProperty UseOrgIdProperty;

        public static readonly DynamicProperty CalendarTemplateIdProperty;

        public static readonly DynamicProperty IsSharedProperty;

        public static readonly DynamicProperty TempCostHoursProperty;

        public static readonly DynamicProperty NameProperty;

        /// <summary>
        /// Builds an empty entity of CalendarType. The static constructor has run before this
        /// instance constructor, so CalendarType is already assigned.
        /// </summary>
        public Calendar() : 
                this(new DynamicObject(CalendarType))
        {
        }

        /// <summary>
        /// Hands obj to the base view; every property then reaches the data through DataEntity and
        /// the property fields registered on CalendarType.
        /// </summary>
        public Calendar(DynamicObject obj) : 
                base(obj)
        {
        }

        /// <summary>
        /// Lets a DynamicObject be assigned directly to a Calendar variable, creating a new view on
        /// each conversion; this class defines no conversion back to DynamicObject, unlike
        /// CalendarData.
        /// </summary>
        public static implicit operator Calendar(DynamicObject obj)
        {
            return new Calendar(obj);
        }

        /// <summary>
        /// The getter unboxes with a direct cast, so the stored value must be a boxed long; if
        /// GetValue returned null here, the cast would throw NullReferenceException.
        /// </summary>
        public long Id
        {
            get
            {
                return ((long)(IdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                IdProperty.SetValue(this.DataEntity, value);
            }
        }

        public string Number
        {
            get
            {
                return ((string)(NumberProperty.GetValue(this.DataEntity)));
            }
            set
            {
                NumberProperty.SetValue(this.DataEntity, value);
            }
        }

        public long CreatorId
        {
            get
            {
                return ((long)(CreatorIdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                CreatorIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// The DateTime getters unbox in the same way as the long ones, so a missing value makes
        /// the cast throw instead of yielding a default date.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return ((DateTime)(CreateDateProperty.GetValue(this.DataEntity)));
            }
            set
            {
                CreateDateProperty.SetValue(this.DataEntity, value);
            }
        }

        public long ModifierId
        {
            get
            {
                return ((long)(ModifierIdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                ModifierIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public DateTime ModifyDate
        {
            get
            {
                return ((DateTime)(ModifyDateProperty.GetValue(this.DataEntity)));
            }
            set
            {
                ModifyDateProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// String casts accept null, so this getter and the ForbidStatus and Number getters can
        /// return null, while the value-type getters cannot.
        /// </summary>
        public string DocumentStatus
        {
            get
            {
                return ((string)(DocumentStatusProperty.GetValue(this.DataEntity)));
            }
            set
            {
                DocumentStatusProperty.SetValue(this.DataEntity, value);
            }
        }

        public string ForbidStatus
        {
            get
            {
                return ((string)(ForbidStatusProperty.GetValue(this.DataEntity)));
            }
            set
            {
                ForbidStatusProperty.SetValue(this.DataEntity, value);
            }
        }

        public long CreateOrgId
        {
            get
            {
                return ((long)(CreateOrgIdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                CreateOrgIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public long UseOrgId
        {
            get
            {
                return ((long)(UseOrgIdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                UseOrgIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public long CalendarTemplateId
        {
            get
            {
                return ((long)(CalendarTemplateIdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                CalendarTemplateIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Typed bool here, while the static constructor declares its column as a fixed-length
        /// string of size 1.
        /// </summary>
        public bool IsShared
        {
            get
            {
                return ((bool)(IsSharedProperty.GetValue(this.DataEntity)));
            }
            set
            {
                IsSharedProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Typed double, while the work-hours value in CalendarData is decimal; each getter's cast
        /// must match the CLR type given when the property was registered.
        /// </summary>
        public double TempCostHours
        {
            get
            {
                return ((double)(TempCostHoursProperty.GetValue(this.DataEntity)));
            }
            set
            {
                TempCostHoursProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Read as a LocaleValue rather than a plain string, because the property is registered
        /// through LocaleHelper instead of RegisterSimpleProperty.
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                return ((LocaleValue)(NameProperty.GetValue(this.DataEntity)));
            }
            set
            {
                NameProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Runs once, before Calendar is first used. Each call records a property name, its CLR
        /// type and its column alias on CalendarType. Adding a column takes a new static field, a
        /// registration here, and an instance property whose cast matches the registered type.
        /// </summary>
        static Calendar()
        {
            CalendarType = new DynamicObjectType("Calendar", null, null, 0, new DataEntityTypeAttribute {
                        Alias="T_WF_CALENDAR"});
            // Only this column uses the SimplePropertyAttribute(true) constructor together with
            // PrimaryKey; every other column uses the parameterless attribute.
            IdProperty = CalendarType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute(true) {
                        Alias="FId", PrimaryKey=true});
            NumberProperty = CalendarType.RegisterSimpleProperty("Number", typeof(string), null, false, new SimplePropertyAttribute {
                        Alias="FNumber"});
            CreatorIdProperty = CalendarType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new SimplePropertyAttribute {
                        Alias="FCreatorId"});
            CreateDateProperty = CalendarType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, false, new SimplePropertyAttribute {
                        Alias="FCreateDate"});
            ModifierIdProperty = CalendarType.RegisterSimpleProperty("ModifierId", typeof(long), null, false, new SimplePropertyAttribute {
                        Alias="FModifierId"});
            ModifyDateProperty = CalendarType.RegisterSimpleProperty("ModifyDate", typeof(DateTime), null, false, new SimplePropertyAttribute {
                        Alias="FModifyDate"});
            DocumentStatusProperty = CalendarType.RegisterSimpleProperty("DocumentStatus", typeof(string), null, false, new SimplePropertyAttribute {
                        Alias="FDocumentStatus"});
            ForbidStatusProperty = CalendarType.RegisterSimpleProperty("ForbidStatus", typeof(string), null, false, new SimplePropertyAttribute {
                        Alias="FForbidStatus"});
            CreateOrgIdProperty = CalendarType.RegisterSimpleProperty("CreateOrgId", typeof(long), null, false, new SimplePropertyAttribute {
                        Alias="FCreateOrgId"});
            UseOrgIdProperty = CalendarType.RegisterSimpleProperty("UseOrgId", typeof(long), null, false, new SimplePropertyAttribute {
                        Alias="FUseOrgId"});
            CalendarTemplateIdProperty = CalendarType.RegisterSimpleProperty("CalendarTemplateId", typeof(long), null, false, new SimplePropertyAttribute {
                        Alias="FCalendarTemplateId"});
            // DbType and Size declare FIsShared as a one-character fixed-length column for a
            // property registered as bool.
            IsSharedProperty = CalendarType.RegisterSimpleProperty("IsShared", typeof(bool), null, false, new SimplePropertyAttribute {
                        Alias="FIsShared", DbType=System.Data.DbType.StringFixedLength, Size=1});
            TempCostHoursProperty = CalendarType.RegisterSimpleProperty("TempCostHours", typeof(double), null, false, new SimplePropertyAttribute {
                        Alias="FTempCostHours"});
            // The column alias FNAME is passed inside an object array of attributes, not as a
            // single attribute as in the other registrations.
            NameProperty = LocaleHelper.RegisterLocaleProperty(CalendarType, "Name", typeof(string), new object[] { new SimplePropertyAttribute {
                        Alias="FNAME"} }, typeof(long));
        }
    }
}
