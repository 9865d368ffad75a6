/*
 * Provides a typed view of a process condition type record, mapped to table T_WF_ConditionType
 * with a long primary key FId and a string FParseClass. The static constructor registers the
 * DynamicObjectType and its two properties once, and each instance reads and writes them on the
 * DynamicObject it wraps.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.IBPM.Model;

namespace Kingdee.BOS.IBPM.Model.Element
{
    /// <summary>
    /// 流程条件类型
    /// </summary>
    public class ConditionType : DynamicObjectView
    {
        public const string KEY_TableName = "T_WF_ConditionType";
        public static readonly DynamicObjectType ConditionTypeObjectType;
        /// <summary>
        /// 类型ID
        /// </summary>
        public static readonly DynamicProperty IdProperty;
        /// <summary>
        /// 条件解析类
        /// </summary>
        public static readonly DynamicProperty ParseClassProperty;

        /// <summary>
        /// Runs once before the type is first used, so the properties exist before any instance
        /// reads or writes them.
        /// </summary>
        static ConditionType()
        {
            // The alias maps this type to the database table name.
            ConditionTypeObjectType = new DynamicObjectType("ConditionType", null, null, DataEntityTypeFlag.None,
                new DataEntityTypeAttribute() { Alias = KEY_TableName });
            IdProperty = ConditionTypeObjectType.RegisterSimpleProperty("Id", typeof(long), null, false,
                new SimplePropertyAttribute(true) { Alias = "FId", PrimaryKey = true });
            ParseClassProperty = ConditionTypeObjectType.RegisterSimpleProperty("ParseClass", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FParseClass" });
        }

        /// <summary>
        /// 默认构造
        /// </summary>
        public ConditionType() : this(new DynamicObject(ConditionTypeObjectType)) { }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="obj"></param>
        public ConditionType(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Lets a DynamicObject be assigned directly to a ConditionType; the object's type is not
        /// checked here.
        /// </summary>
        public static implicit operator ConditionType(DynamicObject obj)
        {
            return new ConditionType(obj);
        }
        /// <summary>
        /// The getter casts the stored value straight to Int64.
        /// </summary>
        public Int64 Id
        {
            get { return (Int64)IdProperty.GetValue(DataEntity); }
            set { IdProperty.SetValue(DataEntity, value); }
        }
        /// <summary>
        /// 条件解析类
        /// </summary>
        public string ParseClass
        {
            // Values are read and written through the registered DynamicProperty on DataEntity,
            // not kept in fields of this class.
            get { return (string)ParseClassProperty.GetValue(DataEntity); }
            set { ParseClassProperty.SetValue(DataEntity, value); }
        }
    }
}
