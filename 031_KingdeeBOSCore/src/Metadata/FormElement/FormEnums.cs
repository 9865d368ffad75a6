/*
 * Enumerations for primary-key types and for how a form service is raised.
 */
namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 主键字段类型
    /// </summary>
    public enum EnumPkFieldType
    {
        LONG = 0,
        INT = 1,
        STRING = 2,
        /// <summary>
        /// StringField, Int64Field and String alias existing values. A switch that listed both an
        /// alias and its target would have duplicate case labels and would not compile.
        /// </summary>
        StringField = STRING,
        Int64Field = LONG,
        Int64Field_NoDb = 3,
        CompoundPK = 4,
        ObjectType_16 = 5,
        String = STRING,
        EntryPk = 6
    }

    /// <summary>
    /// 服务触发方式
    /// </summary>
    public enum ServiceRaiseMode
    {
        Default = 0,
        Raise = 1,
        DisableRaise = 2,
        /// <summary>
        /// 编辑单据时触发
        /// </summary>
        OnEdit = 3
    }
}
