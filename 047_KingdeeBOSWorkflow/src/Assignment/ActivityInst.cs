/*
 * Gives typed access to one activity-instance record held in a DynamicObject. The static
 * constructor builds a DynamicObjectType mapped to table T_WF_ACTINST and registers one
 * DynamicProperty per column, storing each in a static field. Every getter and setter then reads
 * or writes the wrapped DataEntity through the matching field. Because those fields are set only
 * in the static constructor, which the runtime runs before the type is first used, the properties
 * never see them unset. A wrapper is made either by the constructor or by the implicit conversion
 * from DynamicObject.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow.Assignment
{
    public class ActivityInst : DynamicObjectView
    {
        /// <summary>
        /// Shared schema for all instances, built once in the static constructor; its alias names
        /// the backing table.
        /// </summary>
        public static readonly DynamicObjectType ActivityInstType;

        public static readonly DynamicProperty ActivityInstIdProperty;

        public static readonly DynamicProperty ProcInstIdProperty;

        public static readonly DynamicProperty StatusProperty;

        public static readonly DynamicProperty ActivityDefineIdProperty;

        public static readonly DynamicProperty ActivityNameProperty;

        public static readonly DynamicProperty BackActInstIdsProperty;

        public static readonly DynamicProperty PreLineIdsProperty;

        /// <summary>
        /// Only wraps an existing record; there is no parameterless constructor, so a caller
        /// wanting a new record must first create a DynamicObject of ActivityInstType.
        /// </summary>
        public ActivityInst(DynamicObject obj) : base(obj)
        {

        }

        /// <summary>
        /// Lets a DynamicObject returned by the ORM be used directly where an ActivityInst is
        /// expected; each conversion creates a new wrapper through the constructor above.
        /// </summary>
        public static implicit operator ActivityInst(DynamicObject obj)
        {
            return new ActivityInst(obj);
        }

        public string ActivityInstId
        {
            get { return (string)ActivityInstIdProperty.GetValue(DataEntity); }
            set { ActivityInstIdProperty.SetValue(DataEntity, value); }
        }

        public string ProcInstId
        {
            get { return (string)ProcInstIdProperty.GetValue(DataEntity); }
            set { ProcInstIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// The column is registered as string, so the enum is kept as its integer text: setting a
        /// status whose value is 3 writes "3", and reading parses "3" back to that member.
        /// </summary>
        public MapStateResult Status
        {
            // A null stored value fails at ToString and non-numeric text fails in int.Parse, so
            // the getter throws in both cases.
            get { return (MapStateResult)int.Parse(StatusProperty.GetValue(DataEntity).ToString()); }
            set { StatusProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }

        public int ActivityDefineId
        {
            // Unboxing cast, so the field must hold a boxed int; a null value throws rather than
            // yielding 0.
            get { return (int)ActivityDefineIdProperty.GetValue(DataEntity); }
            set { ActivityDefineIdProperty.SetValue(DataEntity, value); }
        }

        public LocaleValue ActivityName
        {
            // Backed by a locale property, so the value is a LocaleValue rather than a plain
            // string.
            get { return (LocaleValue)ActivityNameProperty.GetValue(DataEntity); }
            set { ActivityNameProperty.SetValue(DataEntity, value); }
        }

        public string BackActInstIds
        {
            get { return (string)BackActInstIdsProperty.GetValue(DataEntity); }
            set { BackActInstIdsProperty.SetValue(DataEntity, value); }
        }

        public string PreLineIds
        {
            get { return (string)PreLineIdsProperty.GetValue(DataEntity); }
            set { PreLineIdsProperty.SetValue(DataEntity, value); }
        }

        static ActivityInst()
        {
            ActivityInstType = new DynamicObjectType("ActivityInst", null, null, 0,
                new object[] { new DataEntityTypeAttribute { Alias = "T_WF_ACTINST" } });

            ActivityInstIdProperty = ActivityInstType.RegisterSimpleProperty(
                "ActivityInstId",
                typeof(string),
                null,
                false,
                        new object[] {
                            new SimplePropertyAttribute(true) {
                            // PrimaryKey marks FACTINSTID as the record's identity column.
                            Alias="FACTINSTID",
                            PrimaryKey=true
                            }
                        });

            ProcInstIdProperty = ActivityInstType.RegisterSimpleProperty(
                "ProcInstId",
                typeof(string),
                null,
                false,
                new object[] {
                    new SimplePropertyAttribute {
                        Alias="FPROCINSTID"
                    }
                });

            StatusProperty = ActivityInstType.RegisterSimpleProperty(
                "Status",
                typeof(string),
                null,
                false,
                new object[] {
                    new SimplePropertyAttribute {
                        Alias="FSTATUS"
                    }
                });

            // The only column here registered as int, which matches the int cast in
            // ActivityDefineId.
            ActivityDefineIdProperty = ActivityInstType.RegisterSimpleProperty(
                "ActivityDefineId",
                typeof(int),
                null,
                false,
                new object[] {
                    new SimplePropertyAttribute {
                        Alias="FACTIVITYID"
                    }
                });

            ActivityNameProperty = LocaleHelper.RegisterLocaleProperty(
                ActivityInstType,
                "ActivityName",
                typeof(string),
                new object[] {
                    new SimplePropertyAttribute {
                        Alias="FACTNAME"
                    }
                },
                typeof(string));

            BackActInstIdsProperty = ActivityInstType.RegisterSimpleProperty(
                "BackActInstIds",
                typeof(string),
                null,
                false,
                new object[] {
                    new SimplePropertyAttribute {
                        Alias="FBACKACTINSTIDS"
                    }
                });

            PreLineIdsProperty = ActivityInstType.RegisterSimpleProperty(
                "PreLineIds",
                typeof(string),
                null,
                false,
                new object[] {
                    new SimplePropertyAttribute {
                        Alias="FPreLineIds"
                    }
                });
        }
    }
}
