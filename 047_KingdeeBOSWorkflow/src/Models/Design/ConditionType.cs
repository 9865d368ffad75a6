/*
 * Wraps a DynamicObject as a condition-type record with a long Id and a ParseClass string, both
 * read and written through shared static DynamicProperty handles. The static constructor builds a
 * single DynamicObjectType aliased to the table name and registers both properties on it: Id maps
 * to FId and is the primary key, and ParseClass maps to FParseClass. Each instance, whether
 * created empty, from an existing object or by implicit conversion, goes through these handles.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.Design
{
    public class ConditionType : DynamicObjectView
    {
        public const string KEY_TableName = "T_WF_ConditionType";

        public static readonly DynamicObjectType ConditionTypeObjectType;
        public static readonly DynamicProperty IdProperty;
        public static readonly DynamicProperty ParseClassProperty;

        /// <summary>
        /// Creates a new DynamicObject of the shared type; C# runs the static constructor before
        /// this line, so ConditionTypeObjectType is already set.
        /// </summary>
        public ConditionType() : this(new DynamicObject(ConditionTypeObjectType))
        {
        }

        public ConditionType(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Wraps whatever DynamicObject is given; no check of its type is made here.
        /// </summary>
        public static implicit operator ConditionType(DynamicObject obj)
        {
            return new ConditionType(obj);
        }

        /// <summary>条件类型Id</summary>
        public long Id
        {
            // The boxed value is unboxed to long, so a stored value of another type throws
            // InvalidCastException and a null throws NullReferenceException.
            get { return (long) IdProperty.GetValue(DataEntity); }
            set { IdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>解析类名</summary>
        public string ParseClass
        {
            get { return (string) ParseClassProperty.GetValue(DataEntity); }
            set { ParseClassProperty.SetValue(DataEntity, value); }
        }


        static ConditionType()
        {
            // 构造类型
            ConditionTypeObjectType = new DynamicObjectType("ConditionType", null, null, DataEntityTypeFlag.None,
                new DataEntityTypeAttribute {Alias = KEY_TableName}
            );

            // 构造属性
            IdProperty = ConditionTypeObjectType.RegisterSimpleProperty("Id", typeof (long), null, false,
                new SimplePropertyAttribute(true) {Alias = "FId", PrimaryKey = true}
            );

            // The "ParseClass" name and the FParseClass alias must stay in step with the getter
            // and setter.
            ParseClassProperty = ConditionTypeObjectType.RegisterSimpleProperty("ParseClass", typeof (string), null,
                false,
                new SimplePropertyAttribute {Alias = "FParseClass"}
            );
        }
    }
}
