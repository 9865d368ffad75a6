/*
 * Attribute for a single property or field that records a reference object name and a reference
 * field; together they identify an F7 multi-organization control field. The public constructor
 * requires both strings. Both values are read-only after construction, since their setters are
 * private.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.Exceptions;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 关联F7多组织控制字段
    /// 用于动态维护某个当前属性为F7字段的多组织控制字段，且不处理相关的UI展示控件
    /// 属性描述见构造方法中	
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    [JsonWithInstClassName]
    public class RelatedFlexGroupAttribute : Attribute
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="referenceTo">引用对象,该属性为Key,所有指向同一引用的属性必须绑定相同的的引用对象名称，否则初始化失败</param>
        /// <param name="referenceField">引用字段,和引用对象构成一个组织控制字段属性</param>
        public RelatedFlexGroupAttribute(string referenceTo, string referenceField)
        {
            // Throws ORMArgInvalidException with a localized message when either argument is null
            // or empty. Whitespace-only strings pass this check.
            if (string.IsNullOrEmpty(referenceTo) || string.IsNullOrEmpty(referenceField))
            {
                throw new ORMArgInvalidException("架构层", ResManager.LoadKDString("构造RelatedFlexGroupAttribute失败，构造参数:referenceTo和referenceField不能为空！", "002022030011800", SubSystemType.BOS));
            }
            ReferenceTo = referenceTo;
            ReferenceField = referenceField;
        }

        /// <summary>
        /// The parameterless constructor is private, so code outside the class cannot create an
        /// instance without both values.
        /// </summary>
        private RelatedFlexGroupAttribute() { }

        /// <summary>
        /// 引用到的对象名称
        /// </summary>
        public string ReferenceTo { get; private set; }
        /// <summary>
        /// 引用到对象的字段名称
        /// </summary>
        public string ReferenceField { get; private set; }
    }
}
