/*
 * Describes typed process variables with a name, localized display name and description, and a
 * default value kept as serialized text. The abstract base turns defaults to and from that text
 * with KDObjectConverter, using the subclass's VariableType as the target type; the three
 * subclasses each choose a nullable type and a localized type name.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.IBPM.Model.Element
{
    [Serializable]
    [DataEntityType]
    public abstract class Variable
    {
        /// <summary>
        /// Starts the name and both localized texts as null; DefaultValue is left unset here.
        /// </summary>
        public Variable()
        {
            this.Name = null;
            this.DisplayName = null;
            this.Description = null;
        }

        /// <summary>
        /// 变量名
        /// </summary>
        [SimpleProperty]
        public string Name { get; set; }

        [SimpleProperty]
        public LocaleValue DisplayName { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        [SimpleProperty]
        public LocaleValue Description { get; set; }

        /// <summary>
        /// 变量默认值
        /// </summary>
        [SimpleProperty]
        public string DefaultValue { get; set; }

        /// <summary>
        /// 变量类型
        /// </summary>
        public abstract Type VariableType { get; }

        /// <summary>
        /// 变量名
        /// </summary>
        public abstract string TypeName { get; }

        /// <summary>
        /// 支持集合类型
        /// </summary>
        [SimpleProperty]
        public bool IsMultiple { get; set; }

        /// <summary>
        /// 变量作用域
        /// </summary>
        public VariableScope VariableScope { get; set; }

        /// <summary>
        /// 设置默认值
        /// </summary>
        /// <param name="value"></param>
        public void SetDefaultValue(object value)
        {
            // A null value is stored as an empty string rather than serialized, so GetDefaultValue
            // later returns null for it.
            if (value == null)
            {
                this.DefaultValue = string.Empty;
                return;
            }
            this.DefaultValue = KDObjectConverter.SerializeObject(value);
        }

        /// <summary>
        /// 获取默认值
        /// </summary>
        /// <returns></returns>
        public object GetDefaultValue()
        {
            // Blank text means no default, so null is returned without calling the converter.
            if (this.DefaultValue.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            // Deserializes into the subclass's type, for example decimal? for NumberVariable, so
            // the stored text must be readable as that type.
            return KDObjectConverter.DeserializeObject(this.DefaultValue, this.VariableType);
        }
    }
    [Serializable]
    [DataEntityType]
    public class BooleanVariable : Variable
    {
        public BooleanVariable() { }
        /// <summary>
        /// GetDefaultValue deserializes into this type, so a stored default must be text the
        /// converter can read as bool?.
        /// </summary>
        public override Type VariableType
        {
            get { return typeof(bool?); }
        }

        /// <summary>
        /// Display name loaded from resources by id, with the literal as the default text.
        /// </summary>
        public override string TypeName
        {
            get { return Kingdee.BOS.Resource.ResManager.LoadKDString("布尔型", "002534030023911"); }
        }
    }

    [Serializable]
    [DataEntityType]
    public class DateTimeVariable : Variable
    {
        public DateTimeVariable() { }

        public override Type VariableType
        {
            get { return typeof(DateTime?); }
        }

        public override string TypeName
        {
            get { return Kingdee.BOS.Resource.ResManager.LoadKDString("日期", "002534030023912"); }
        }
    }

    [Serializable]
    [DataEntityType]
    public class NumberVariable : Variable
    {
        public NumberVariable() { }

        public override Type VariableType
        {
            get { return typeof(decimal?); }
        }

        public override string TypeName
        {
            get { return Kingdee.BOS.Resource.ResManager.LoadKDString("数字", "002534030023913"); }
        }
    }
}
