/*
 * Metadata attribute that carries the name of an entity property. DataMember with EmitDefaultValue
 * false leaves it out of serialized data while it is null.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 元数据中业务对象映射实体对象中“单号类型属性”特性类
    /// </summary>
    /// <remarks>
    /// 一个业务对象可以有不同的单号类型,反映到具体业务对象对应的数据实体对应,就是字符串类部分
    /// 对应“单号类型属性”类型的属性
    /// </remarks>
    [System.Serializable]
    public class NumberPropertyAttribute : PropertyAttributeBase
    {
        /// <summary>
        /// 编码字段名
        /// </summary>
        [DataMember(Name ="PropertyName",EmitDefaultValue =false)]
        public string PropertyName
        {
            get;set;
        }
    }
}
