/*
 * Exposes a form function type record stored in a DynamicObject as typed properties, each bound to
 * a fixed key of DataEntity. Getters go through Convert, so missing values read as 0 or an empty
 * string instead of throwing, while setters store the value unchanged.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 单据类型
    /// </summary>
    public class FormFunctionType : Kingdee.BOS.Orm.DataEntity.DynamicObjectView
    {
        /// <summary>
        /// 单据类型构造函数
        /// </summary>
        /// <param name="obj"></param>
        public FormFunctionType(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// 强制类型转换，将一个标准的DynamicObject对象强制转换为FormFunctionType。
        /// </summary>
        /// <param name="obj">动态数据实体类实例。</param>
        public static implicit operator FormFunctionType(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
        {
            return new FormFunctionType(obj);
        }

        /// <summary>
        /// 类型Id
        /// </summary>
        public Int64 Id
        {
            // Convert.ToInt64 maps a stored null to 0 and parses numeric strings, so an unset Id
            // reads as 0.
            get { return Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = (Int64)value; }
        }

        /// <summary>
        /// 类型名称
        /// </summary>
        public String Name
        {
            // Convert.ToString returns an empty string for a stored null, so callers see "" rather
            // than null.
            get { return Convert.ToString(this.DataEntity["Name"]); }
            set { this.DataEntity["Name"] = (String)value; }
        }

        /// <summary>
        /// 类型描述
        /// </summary>
        public LocaleValue Desc
        {
            get { return (LocaleValue)this.DataEntity["Desc"]; }
            set { this.DataEntity["Desc"] = (LocaleValue)value; }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public String DataType
        {
            get { return Convert.ToString(this.DataEntity["DataType"]); }
            set { this.DataEntity["DataType"] = (String)value; }
        }

        /// <summary>
        /// 控件ID(用"|"分割)
        /// </summary>
        public String ElementIds
        {
            get { return Convert.ToString(this.DataEntity["ElementIds"]); }
            set { this.DataEntity["ElementIds"] = (String)value; }
        }


        /// <summary>
        /// 单据类型集号(用"|"分割)
        /// </summary>
        public String SetComponent
        {
            get { return Convert.ToString(this.DataEntity["SetComponent"]); }
            set { this.DataEntity["SetComponent"] = (String)value; }
        }

        public override string ToString()
        {
            // The text shown comes from the LocaleValue description, not from Name, converted
            // through LocaleValue's own string conversion.
            return (string)this.Desc;
        }
    }
}
