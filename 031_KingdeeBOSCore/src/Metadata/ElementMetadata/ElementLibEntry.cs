/*
 * Wraps one control-library entry held in a DynamicObject, exposing its element name, description
 * text and multilingual description through fixed keys of DataEntity. ElementLib returns these
 * wrappers from its ElementLibEntrys collection.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ElementMetadata
{
    /// <summary>
    /// 控件库-控件库分录
    /// </summary>
    public class ElementLibEntry : Kingdee.BOS.Orm.DataEntity.DynamicObjectView
    {
        #region 构造函数

        /// <summary>
        /// 控件分录
        /// </summary>
        /// <param name="obj">动态数据实体类实例。</param>
        public ElementLibEntry(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
            : base(obj)
        {

        }

        /// <summary>
        /// 强制类型转换，将一个标准的DynamicObject对象强制转换为ElementLibEntry。
        /// </summary>
        /// <param name="obj">动态数据实体类实例。</param>
        public static implicit operator ElementLibEntry(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
        {
            // A null DynamicObject converts to null instead of to an empty wrapper.
            if (obj == null)
            {
                return null;
            }
            return new ElementLibEntry(obj);
        }

        #endregion

        #region 属性定义

        /// <summary>
        /// 元素名称
        /// </summary>
        public LocaleValue ElementName
        {
            get { return (LocaleValue)this.DataEntity["ElementName"]; }
            set { this.DataEntity["ElementName"] = (LocaleValue)value; }
        }

        /// <summary>
        /// 控件描述
        /// </summary>
        public String Xml
        {
            // Plain string cast: a null stored value reads as null, and any non-string value
            // throws.
            get { return (string)this.DataEntity["Xml"]; }
            set { this.DataEntity["Xml"] = (string)value; }
        }

        /// <summary>
        /// 控件多语言描述
        /// </summary>
        public LocaleValue XmlLang
        {
            get { return (LocaleValue)this.DataEntity["XmlLang"]; }
            set { this.DataEntity["XmlLang"] = (LocaleValue)value; }
        }

        #endregion

    }
}
