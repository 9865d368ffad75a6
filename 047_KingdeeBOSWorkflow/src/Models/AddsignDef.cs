/*
 * Exposes an add-sign definition record as typed properties over a DynamicObject, with its schema
 * registered once in the static constructor and mapped to table T_WF_AddsignDef. Each getter and
 * setter reads or writes base.DataEntity through one of five static DynamicProperty fields, so the
 * view has no storage of its own. Unlike AddsignAssign, every value here is a plain long, string
 * or DateTime, with no enum conversion and no child collection.
 */
namespace Kingdee.BOS.Workflow.Models
{
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using System;

    public class AddsignDef : DynamicObjectView
    {
        public static readonly DynamicObjectType AddsignDefType;
        public static readonly DynamicProperty AddsignDefIdProperty;
        public static readonly DynamicProperty AssignIdProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty CreateTimeProperty;
        public static readonly DynamicProperty DispositionProperty;

        /// <summary>
        /// Creates a new entity of AddsignDefType; the static constructor has already run by then,
        /// so the type is set.
        /// </summary>
        public AddsignDef()
            : this(new DynamicObject(AddsignDefType))
        {
        }

        public AddsignDef(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Each conversion wraps the given object in a new view.
        /// </summary>
        public static implicit operator AddsignDef(DynamicObject obj)
        {
            return new AddsignDef(obj);
        }

        public long AddsignDefId
        {
            get
            {
                // This is an unboxing cast, so a null stored value throws instead of giving 0.
                return (long)AddsignDefIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                AddsignDefIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public string AssignId
        {
            get
            {
                return (string)AssignIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                AssignIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public long CreatorId
        {
            get
            {
                return (long)CreatorIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreatorIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public DateTime CreateTime
        {
            get
            {
                // A null stored time throws at the cast rather than returning DateTime.MinValue.
                return (DateTime)CreateTimeProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreateTimeProperty.SetValue(base.DataEntity, value);
            }
        }

        public string Disposition
        {
            get
            {
                return (string)DispositionProperty.GetValue(base.DataEntity);
            }
            set
            {
                DispositionProperty.SetValue(base.DataEntity, value);
            }
        }

        static AddsignDef()
        {
            AddsignDefType = new DynamicObjectType("AddsignDef", null, null, 0, new object[] { new DataEntityTypeAttribute { Alias = "T_WF_AddsignDef" } });
            // The id is the primary key, column FAddsignDefId. AssignId and CreatorId use the same
            // column names as in AddsignAssign.
            AddsignDefIdProperty = AddsignDefType.RegisterSimpleProperty("AddsignDefId", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FAddsignDefId", PrimaryKey = true } });
            AssignIdProperty = AddsignDefType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAssignId" } });
            CreatorIdProperty = AddsignDefType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCreatorId" } });
            CreateTimeProperty = AddsignDefType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCreateTime" } });
            DispositionProperty = AddsignDefType.RegisterSimpleProperty("Disposition", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FDisposition" } });
        }
    }
}
