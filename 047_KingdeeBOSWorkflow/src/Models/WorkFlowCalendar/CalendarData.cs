/*
 * Gives typed access to one row of workflow calendar data that is held in an ORM DynamicObject and
 * mapped to table T_WF_CALENDARDATA. The static constructor registers the type and its eleven
 * columns once, keeping each DynamicProperty in a static field. The constructors wrap a new or a
 * supplied DynamicObject, and each property casts its value as it goes through DataEntity. Two
 * implicit conversions move a row between DynamicObject and CalendarData without explicit
 * wrapping.
 */
using System;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Workflow.Models.WorkFlowCalendar
{
    /// <summary>
    /// Declares no instance fields of its own: every value lives in DataEntity and is reached
    /// through the static property fields.
    /// </summary>
    public class CalendarData : DynamicObjectView
    {
        public static readonly DynamicObjectType CalendarDataType;

        /// <summary>
        /// Key property of the row, stored in FEntryId.
        /// </summary>
        public static readonly DynamicProperty EntryIdProperty;

        /// <summary>
        /// Plain column FId, not the key here, although Calendar registers FId as its own key.
        /// </summary>
        public static readonly DynamicProperty IdProperty;

        public static readonly DynamicProperty DayProperty;

        public static readonly DynamicProperty DateStyleProperty;

        public static readonly DynamicProperty IsWorkTimeProperty;

        public static readonly DynamicProperty WorkHoursProperty;

        public static readonly DynamicProperty PeriodStart1Property;

        public static readonly DynamicProperty PeriodEnd1Property;

        public static readonly DynamicProperty PeriodStart2Property;

        public static readonly DynamicProperty PeriodEnd2Property;

        public static readonly DynamicProperty SeqProperty;

        public CalendarData() : 
                this(new DynamicObject(CalendarDataType))
        {
        }

        /// <summary>
        /// Hands obj to the base view; the properties then reach the data through DataEntity.
        /// </summary>
        public CalendarData(DynamicObject obj) : 
                base(obj)
        {
        }

        /// <summary>
        /// Wraps a DynamicObject in a new view on each conversion; a null obj is passed on to the
        /// constructor as it is.
        /// </summary>
        public static implicit operator CalendarData(DynamicObject obj)
        {
            return new CalendarData(obj);
        }

        /// <summary>
        /// Unwraps a view back to its entity so it can be passed where a DynamicObject is expected.
        /// For example, converting a null CalendarData yields null instead of throwing on
        /// view.DataEntity.
        /// </summary>
        public static implicit operator DynamicObject(CalendarData view)
        {
            return view == null ? null : view.DataEntity;
        }

        public long EntryId
        {
            get
            {
                return ((long)(EntryIdProperty.GetValue(this.DataEntity)));
            }
            set
            {
                EntryIdProperty.SetValue(this.DataEntity, value);
            }
        }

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

        /// <summary>
        /// Unboxed with a direct cast, so a missing date throws rather than returning
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Day
        {
            get
            {
                return ((DateTime)(DayProperty.GetValue(this.DataEntity)));
            }
            set
            {
                DayProperty.SetValue(this.DataEntity, value);
            }
        }

        public string DateStyle
        {
            get
            {
                return ((string)(DateStyleProperty.GetValue(this.DataEntity)));
            }
            set
            {
                DateStyleProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Typed bool, while its column is declared as a one-character fixed-length string in the
        /// static constructor.
        /// </summary>
        public bool IsWorkTime
        {
            get
            {
                return ((bool)(IsWorkTimeProperty.GetValue(this.DataEntity)));
            }
            set
            {
                IsWorkTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Cast to decimal, so the stored box must be a decimal; a boxed double or int would make
        /// the unboxing throw InvalidCastException.
        /// </summary>
        public decimal WorkHours
        {
            get
            {
                return ((decimal)(WorkHoursProperty.GetValue(this.DataEntity)));
            }
            set
            {
                WorkHoursProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// First of two start/end pairs on each row; nothing in this class checks that a start
        /// comes before its end or that the first pair comes before the second.
        /// </summary>
        public DateTime PeriodStart1
        {
            get
            {
                return ((DateTime)(PeriodStart1Property.GetValue(this.DataEntity)));
            }
            set
            {
                PeriodStart1Property.SetValue(this.DataEntity, value);
            }
        }

        public DateTime PeriodEnd1
        {
            get
            {
                return ((DateTime)(PeriodEnd1Property.GetValue(this.DataEntity)));
            }
            set
            {
                PeriodEnd1Property.SetValue(this.DataEntity, value);
            }
        }

        public DateTime PeriodStart2
        {
            get
            {
                return ((DateTime)(PeriodStart2Property.GetValue(this.DataEntity)));
            }
            set
            {
                PeriodStart2Property.SetValue(this.DataEntity, value);
            }
        }

        public DateTime PeriodEnd2
        {
            get
            {
                return ((DateTime)(PeriodEnd2Property.GetValue(this.DataEntity)));
            }
            set
            {
                PeriodEnd2Property.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Cast to long, so the stored value must be a boxed long and not an int.
        /// </summary>
        public long Seq
        {
            get
            {
                return ((long)(SeqProperty.GetValue(this.DataEntity)));
            }
            set
            {
                SeqProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Runs once, before CalendarData is first used. Each registration adds a name, a CLR type
        /// and a column alias to CalendarDataType, and the getter for each name must cast to that
        /// same type.
        /// </summary>
        static CalendarData()
        {
            CalendarDataType = new DynamicObjectType("CalendarData", null, null, 0, new DataEntityTypeAttribute {
                        Alias="T_WF_CALENDARDATA"});
            // Only this column uses SimplePropertyAttribute(true) with PrimaryKey, so rows are
            // identified by FEntryId rather than by FId.
            EntryIdProperty = CalendarDataType.RegisterSimpleProperty("EntryId", typeof(long), null, false, new SimplePropertyAttribute(true) {
                        Alias="FEntryId", PrimaryKey=true});
            IdProperty = CalendarDataType.RegisterSimpleProperty("Id", typeof(long), null, false, new SimplePropertyAttribute {
                        Alias="FId"});
            DayProperty = CalendarDataType.RegisterSimpleProperty("Day", typeof(DateTime), null, false, new SimplePropertyAttribute {
                        Alias="FDay"});
            DateStyleProperty = CalendarDataType.RegisterSimpleProperty("DateStyle", typeof(string), null, false, new SimplePropertyAttribute {
                        Alias="FDateStyle"});
            // Declares FIsWorkTime as a fixed-length string column of size 1 behind a bool
            // property.
            IsWorkTimeProperty = CalendarDataType.RegisterSimpleProperty("IsWorkTime", typeof(bool), null, false, new SimplePropertyAttribute {
                        Alias="FIsWorkTime", DbType=System.Data.DbType.StringFixedLength, Size=1});
            WorkHoursProperty = CalendarDataType.RegisterSimpleProperty("WorkHours", typeof(decimal), null, false, new SimplePropertyAttribute {
                        Alias="FWorkHours"});
            PeriodStart1Property = CalendarDataType.RegisterSimpleProperty("PeriodStart1", typeof(DateTime), null, false, new SimplePropertyAttribute {
                        Alias="FPeriodStart1"});
            PeriodEnd1Property = CalendarDataType.RegisterSimpleProperty("PeriodEnd1", typeof(DateTime), null, false, new SimplePropertyAttribute {
                        Alias="FPeriodEnd1"});
            PeriodStart2Property = CalendarDataType.RegisterSimpleProperty("PeriodStart2", typeof(DateTime), null, false, new SimplePropertyAttribute {
                        Alias="FPeriodStart2"});
            PeriodEnd2Property = CalendarDataType.RegisterSimpleProperty("PeriodEnd2", typeof(DateTime), null, false, new SimplePropertyAttribute {
                        Alias="FPeriodEnd2"});
            // Sequence column, registered as long under alias FSEQ.
            SeqProperty = CalendarDataType.RegisterSimpleProperty("Seq", typeof(long), null, false, new SimplePropertyAttribute {
                        Alias="FSEQ"});
        }
    }
}
