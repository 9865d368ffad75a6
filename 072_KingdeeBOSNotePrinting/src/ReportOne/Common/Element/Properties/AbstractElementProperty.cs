/*
 * Base for named element properties that live in an element's PropMap under PropKey. It moves
 * values between the map and an XML attribute named XmlKey, into print widgets, and into a
 * StaticResource. The public methods check for null input and for the key's presence, then call
 * protected hooks (ContainsProp, GetElementProp, GetXmlValue, XmlVal2ProVal, SetElementPorp,
 * SetPropInWidget, SetPropIntoRes) that subclasses override for conversion and transfer. GetValue
 * and SetValue give direct access, with DefaultValue filling in for absent or null values.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties
{
    /// <summary>
    /// <para>元素属性</para>
    /// </summary>
    internal abstract class AbstractElementProperty
    {
        #region 公开属性

        /// <summary>
        /// <para>属性键值</para>
        /// </summary>
        public abstract string PropKey { get; }

        /// <summary>
        /// <para>xml中的键值</para>
        /// </summary>
        public abstract string XmlKey { get; }

        /// <summary>
        /// <para>属性默认值</para>
        /// </summary>
        public abstract object DefaultValue { get; }

        #endregion

        #region 公开方法

        /// <summary>
        /// 将元素的属性保存到XML节点上
        /// </summary>
        /// <param name="node">要保存到的XML节点</param>
        public void SaveElement2Xml(AbstractElement element, XmlElement node)
        {
            // Nothing is written without an owner document, since the attribute has to be created
            // from it.
            if (node == null || element == null || node.OwnerDocument == null) return;
            // Elements that lack the property write no attribute, so it is absent from the XML.
            if (!this.ContainsProp(element)) return;
            object propVal = this.GetElementProp(element);
            // Null values produce no attribute.
            if (propVal == null || propVal == this.DefaultValue) return;
            var attr = node.OwnerDocument.CreateAttribute(this.XmlKey);
            // The value is stored as its ToString text and read back through XmlVal2ProVal.
            attr.Value = propVal.ToString();
            node.Attributes.Append(attr);
        }

        /// <summary>
        /// 元素是否包含该属性(允许子类覆写以实现自定义的逻辑)
        /// </summary>
        protected virtual bool ContainsProp(AbstractElement element)
        {
            return element.PropMap.ContainsKey(this.PropKey);
        }

        /// <summary>
        /// 获取元素属性的值(允许子类覆写以实现自定义的逻辑)
        /// </summary>
        protected virtual object GetElementProp(AbstractElement element)
        {
            return element.PropMap[this.PropKey];
        }

        /// <summary>
        /// 从文档树节点读取属性到元素
        /// </summary>
        public void LoadElementFromXml(AbstractElement element, XmlElement node)
        {
            // An element without a PropMap cannot receive values, so loading stops here.
            if (node == null || element == null || element.PropMap == null) return;
            XmlAttribute attr = node.Attributes[this.XmlKey];
            string xmlVal = null;
            // A missing or whitespace-only attribute leaves the element's current value in place.
            if (!GetXmlValue(attr, out xmlVal)) return;
            // Subclasses turn the text into their own type here; IntProp, for example, gives 0 for
            // "abc".
            object propVal = this.XmlVal2ProVal(xmlVal);
            if (propVal == null || propVal == DefaultValue) return;
            this.SetElementPorp(element, propVal);
        }

        /// <summary>
        /// 获取Xml属性值(允许子类覆写以实现自定义的逻辑)
        /// </summary>
        [Obsolete("测试用，所有属性不能在基线实现这个方法")]
        protected virtual bool GetXmlValue(XmlAttribute propAttr, out string xmlVal)
        {
            xmlVal = null;
            if (propAttr == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(propAttr.Value))
                return false;
            xmlVal = propAttr.Value;
            return true;
        }

        /// <summary>
        /// 设置元素属性值(允许子类覆写以实现自定义的逻辑)
        /// </summary>
        protected virtual void SetElementPorp(AbstractElement element, object propVal)
        {
            // Inserts the value or replaces an existing one under PropKey.
            element.PropMap.AddOrUpdate(this.PropKey, propVal, (key, val) => propVal);
        }

        /// <summary>
        /// Xml属性值向属性值类型的转换(允许子类覆写以实现自定义的逻辑)
        /// </summary>
        protected virtual object XmlVal2ProVal(string xmlVal)
        {
            // By default the attribute text is the value itself.
            return xmlVal;
        }


        /// <summary>
        /// 基于<paramref name="element"/>，构造属性
        /// </summary>
        /// <param name="element"></param>
        /// <returns>构造成功，返回<see langword="true"/>，否则返回<see langword="false"/>（无需构造直接返回<see langword="true"/>）</returns>
        public virtual bool BuildProperty(AbstractElement element)
        {
            // The base accepts every element; subclasses limit which element types receive the
            // property.
            return true;
        }

        /// <summary>
        /// <para>将属性值传输到<see cref="AbstractPrintWidget"/></para> 
        /// </summary>
        public void TransferProperty(AbstractElement element, AbstractPrintWidget widget)
        {
            if (widget == null || element == null || element.PropMap == null) return;
            // Elements without the key are skipped, so no widget or resource gets a default value.
            if (!element.PropMap.ContainsKey(this.PropKey)) return;
            var propVal = element.PropMap[this.PropKey];
            SetPropInWidget(widget, element, propVal);
        }

        /// <summary>
        /// <para>将属性值传输到<see cref="AbstractPrintWidget"/></para> 
        /// </summary>
        public void TransferProperty(AbstractElement element, AbstractPrintWidget widget, StaticResource staticRes)
        {
            if (widget == null || element == null || element.PropMap == null) return;
            if (!element.PropMap.ContainsKey(this.PropKey)) return;
            var propVal = element.PropMap[this.PropKey];
            this.SetPropInWidget(widget, element, propVal);
            // Without a resource only the widget is updated.
            if (staticRes == null) return;
            this.SetPropIntoRes(element, staticRes, propVal);
        }

        /// <summary>
        /// 属性值传递到打印部件方法
        /// </summary>
        protected virtual void SetPropInWidget(AbstractPrintWidget widget, AbstractElement element, object propVal)
        {
        }

        /// <summary>
        /// 属性值传递到资源文件方法
        /// </summary>
        protected virtual void SetPropIntoRes(AbstractElement element, StaticResource res, object propVal)
        {
        }

        /// <summary>
        /// 获得元素的属性值(当元素不包含该属性 或者 PropMap为null 则返回属性的默认值)
        /// </summary>
        internal object GetValue(AbstractElement element)
        {
            // An absent key, a null PropMap or a null element all give DefaultValue, so callers
            // never get a missing-key error here.
            if (element == null || element.PropMap == null || !element.PropMap.ContainsKey(this.PropKey))
                return this.DefaultValue;
            return element.PropMap[this.PropKey];
        }

        /// <summary>
        /// 设置元素的属性值(元素为null 或者 PropMap为null 则什么都不做)
        /// </summary>
        internal bool SetValue(AbstractElement element, object propVal = null)
        {
            if (element == null || element.PropMap == null) return false;
            if (propVal == null)
                propVal = this.DefaultValue;
            element.PropMap[this.PropKey] = propVal;
            return true;
        }

        /// <summary>
        /// 尝试从资源管理器中获取元素的属性
        /// </summary>
        internal bool TryGetProp(AbstractPrintWidget widget, StaticResource resource, out object propVal)
        {
            propVal = null;
            if (resource == null || widget == null) return false;
            // Looks the value up by the widget's ID and this PropKey; false means the resource
            // holds no such entry.
            return resource.TryGetProperty(widget.ID, this.PropKey, out propVal);
        }

        #endregion
    }
}
