/*
 * Gives typed access to one freeze record tied to an assignment id. The record is held in a
 * DynamicObject of a dynamic type that the static constructor builds once. That constructor also
 * registers seven simple properties and keeps each DynamicProperty handle in a static field. Every
 * instance property reads and writes the underlying DataEntity only through those handles, with no
 * backing fields. A view is made either by the parameterless constructor, which creates a fresh
 * DynamicObject of this type, or from an existing DynamicObject, directly or through the implicit
 * conversion.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    /// <summary>
    /// All fields declared in this class are static, so none of them is part of an instance's
    /// serialized state; the per-record data lives in the object held by the base class.
    /// </summary>
    [Serializable]
    public class ASCAssignFreeze : DynamicObjectView
    {
        /// <summary>
        /// Metadata shared by every instance; it is assigned only in the static constructor, so it
        /// is ready before any instance constructor can use it.
        /// </summary>
        public static readonly DynamicObjectType ASCAssignFreezeType;

        /// <summary>
        /// Each DynamicProperty handle here is the value returned by RegisterSimpleProperty in the
        /// static constructor, and it is the only route the matching instance property uses to
        /// reach the stored value.
        /// </summary>
        public static readonly DynamicProperty ASCFreezeIdProperty;

        public static readonly DynamicProperty ASCAssignIdProperty;

        public static readonly DynamicProperty OperatorIdProperty;

        public static readonly DynamicProperty ReasonProperty;

        public static readonly DynamicProperty StartTimeProperty;

        public static readonly DynamicProperty EndTimeProperty;

        public static readonly DynamicProperty DurationProperty;

        /// <summary>
        /// Creates an empty record: a new DynamicObject of ASCAssignFreezeType, then chains to the
        /// wrapping constructor, so every instance built this way shares the same registered
        /// property set.
        /// </summary>
        public ASCAssignFreeze()
            : this(new DynamicObject(ASCAssignFreeze.ASCAssignFreezeType))
          {
        }

        /// <summary>
        /// Wraps an existing DynamicObject by handing it to the base class, which exposes it as
        /// DataEntity to all accessors below.
        /// </summary>
        public ASCAssignFreeze(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Lets a DynamicObject be used where an ASCAssignFreeze is expected; each conversion
        /// builds a new view from the object passed in.
        /// </summary>
        public static implicit operator ASCAssignFreeze(DynamicObject obj)
        {
            return new ASCAssignFreeze(obj);
        }

        /// <summary>
        /// The getter unboxes the stored value, so it must be a boxed long, and a null value makes
        /// the cast throw NullReferenceException; the other long, DateTime and decimal accessors
        /// follow the same rule.
        /// </summary>
        public  long ASCFreezeId
        {
            get
            {
                return (long)ASCAssignFreeze.ASCFreezeIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ASCAssignFreeze.ASCFreezeIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public  long ASCAssignId
        {
            get
            {
                return (long)ASCAssignFreeze.ASCAssignIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ASCAssignFreeze.ASCAssignIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public  long OperatorId
        {
            get
            {
                return (long)ASCAssignFreeze.OperatorIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ASCAssignFreeze.OperatorIdProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Exposes the stored integer code as the ASCFreezeReason enum, converting through text in
        /// both directions.
        /// </summary>
        public  ASCFreezeReason Reason
        {
            get
            {
                // Parsing the text form accepts either a boxed int or a numeric string, e.g. 2 or
                // "2" both give (ASCFreezeReason)2; a null value throws on ToString, and
                // non-numeric text throws FormatException.
                return (ASCFreezeReason)int.Parse(ReasonProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                // The enum is written as its integer code in text form, e.g. a member with value 3
                // is stored as "3", which the getter parses back to the same member.
                ASCAssignFreeze.ReasonProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }

        public  DateTime StartTime
        {
            get
            {
                return (DateTime)ASCAssignFreeze.StartTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                ASCAssignFreeze.StartTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        public  DateTime EndTime
        {
            get
            {
                return (DateTime)ASCAssignFreeze.EndTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                ASCAssignFreeze.EndTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// Duration is stored as given and is not derived from StartTime and EndTime anywhere in
        /// this class.
        /// </summary>
        public  decimal Duration
        {
            get
            {
                return (decimal)ASCAssignFreeze.DurationProperty.GetValue(this.DataEntity);
            }
            set
            {
                ASCAssignFreeze.DurationProperty.SetValue(this.DataEntity, value);
            }
        }


        /// <summary>
        /// Runs once, before the first instance is created or any static member is read, so the
        /// type and all property handles exist before a constructor uses them. The Alias strings
        /// are the names the ORM maps the type and its properties to.
        /// </summary>
        static ASCAssignFreeze()
        {
            // Init Metadata
            ASCAssignFreeze.ASCAssignFreezeType = new DynamicObjectType("ASCAssignFreeze"
                , null                                       // Base
                , null// ObjectRuntimeType
                , default(DataEntityTypeFlag)                  // Flags
                , new DataEntityTypeAttribute // Attributes
                    {
                        Alias = "T_ASC_AssignFreeze"           //BOS Model
                    });

            // ASCFreezeId is the only property marked PrimaryKey = true; all seven properties are
            // registered with a null default and Ignore set to false.
            ASCAssignFreeze.ASCFreezeIdProperty = ASCAssignFreeze.ASCAssignFreezeType.RegisterSimpleProperty("ASCFreezeId"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute(true)  // Attributes
                    {
                        PrimaryKey = true
                        ,Alias = "FASCFreezeId"
                    });

            ASCAssignFreeze.ASCAssignIdProperty = ASCAssignFreeze.ASCAssignFreezeType.RegisterSimpleProperty("ASCAssignId"
                , typeof(long)                 // DataType
                , null                                      // DefaultValue
                , false                        // Ignore
                , new SimplePropertyAttribute  // Attributes
                    {
                        Alias = "FASCAssignId"
                    });

            ASCAssignFreeze.OperatorIdProperty = ASCAssignFreeze.ASCAssignFreezeType.RegisterSimpleProperty("OperatorId"
                             , typeof(long)                 // DataType
                             , null                                      // DefaultValue
                             , false                        // Ignore
                             , new SimplePropertyAttribute  // Attributes
                                 {
                                     Alias = "FOperatorId"
                                 });
            // Registered with data type int; because the Reason accessor goes through int.Parse of
            // the text form, its getter works whether the object holds an int or a numeric string.
            ASCAssignFreeze.ReasonProperty = ASCAssignFreeze.ASCAssignFreezeType.RegisterSimpleProperty("Reason"
                             , typeof(int)                 // DataType
                             , null                                      // DefaultValue
                             , false                        // Ignore
                             , new SimplePropertyAttribute  // Attributes
                                 {
                                     Alias = "FReason"
                                 });
            ASCAssignFreeze.StartTimeProperty = ASCAssignFreeze.ASCAssignFreezeType.RegisterSimpleProperty("StartTime"
                             , typeof(DateTime)                 // DataType
                             , null                                      // DefaultValue
                             , false                        // Ignore
                             , new SimplePropertyAttribute  // Attributes
                                 {
                                     Alias = "FStartTime"
                                 });
            ASCAssignFreeze.EndTimeProperty = ASCAssignFreeze.ASCAssignFreezeType.RegisterSimpleProperty("EndTime"
                             , typeof(DateTime)                 // DataType
                             , null                                      // DefaultValue
                             , false                        // Ignore
                             , new SimplePropertyAttribute  // Attributes
                                 {
                                     Alias = "FEndTime"
                                 });
            // Decimal keeps base-10 fractional durations without binary rounding.
            ASCAssignFreeze.DurationProperty = ASCAssignFreeze.ASCAssignFreezeType.RegisterSimpleProperty("Duration"
                             , typeof(decimal)                 // DataType
                             , null                                      // DefaultValue
                             , false                        // Ignore
                             , new SimplePropertyAttribute  // Attributes
                                 {
                                     Alias = "FDuration"
                                 });
        }
    }
}
