/*
 * Reflection helpers shared by the parsers. AttributesHandle copies allowed XML attributes onto a
 * model's properties, renaming a few XAML names to model names; ChildNodesHandle does the same for
 * name/value pairs carried by child elements; StyleHandle strips markup-extension syntax down to a
 * bare resource key. Values are written through PropertyInfoExtension.SetValue, which converts the
 * string to the property's type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.Utils
{
    internal class ParserUtils
    {
        /// <summary>
        /// 属性处理
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <param name="allowAttrs">允许属性</param>
        /// <param name="model">处理目标模型</param>
        /// <param name="modelType">处理目标类型</param>
        public static void AttributesHandle(XmlElement element, HashSet<string> allowAttrs, object model, Type modelType)
        {
            if (element.HasAttributes)
            {
                foreach (XmlAttribute att in element.Attributes)
                {
                    // The allowed set ignores case, but GetProperty below is case-sensitive, so an
                    // attribute differing in case passes this check yet finds no property and sets
                    // nothing.
                    if (allowAttrs.Contains(att.Name))
                    {
                        string propertyName = att.Name;
                        // Four XAML names are renamed: x:Key to Key, Canvas.Left to Left,
                        // Canvas.Top to Top, Style to StrStyle; any other name is used unchanged
                        // as the property name.
                        if (att.Name.Equals("x:Key", StringComparison.OrdinalIgnoreCase))
                        {
                            propertyName = "Key";
                        }
                        else if (att.Name.Equals("Canvas.Left", StringComparison.OrdinalIgnoreCase))
                        {
                            propertyName = "Left";
                        }
                        else if (att.Name.Equals("Canvas.Top", StringComparison.OrdinalIgnoreCase))
                        {
                            propertyName = "Top";
                        }
                        else if (att.Name.Equals("Style", StringComparison.OrdinalIgnoreCase))
                        {
                            propertyName = "StrStyle";
                        }
                        // An unknown name gives null, and SetValue then does nothing, so allowed
                        // attributes the model lacks are ignored.
                        var property = modelType.GetProperty(propertyName);
                        // The extension is called by its class: on the instance the reflection
                        // SetValue(object, object) would be bound, which cannot take a string.
                        PropertyInfoExtension.SetValue(property, model, att.Value);
                    }
                }
            }
        }

        /// <summary>
        /// 子节点处理
        /// </summary>
        /// <param name="element">XmlElement</param>
        /// <param name="allowNodes">允许节点</param>
        /// <param name="kvDic">特性Key字典</param>
        /// <param name="model">处理目标模型</param>
        /// <param name="modelType">处理目标类型</param>
        public static void ChildNodesHandle(XmlElement element, HashSet<string> allowNodes, Dictionary<string, string> kvDic, object model, Type modelType)
        {
            if (element.HasChildNodes)
            {
                foreach (XmlElement childNode in element.ChildNodes)
                {
                    if (allowNodes.Contains(childNode.Name))
                    {
                        // Each pair names the attribute holding the property name and the one
                        // holding the value; for a Setter with Property="FontSize" Value="12" the
                        // target is the property FontSize with text "12".
                        foreach (var kv in kvDic)
                        {
                            string propertyName = string.Empty;
                            string propertyValue = string.Empty;
                            if (childNode.HasAttribute(kv.Key))
                            {
                                propertyName = childNode.GetAttribute(kv.Key);
                            }
                            if (childNode.HasAttribute(kv.Value))
                            {
                                propertyValue = childNode.GetAttribute(kv.Value);
                            }
                            // A child without the name attribute is skipped; a missing value
                            // attribute passes an empty string, which numeric properties turn into
                            // 0.
                            if (!string.IsNullOrWhiteSpace(propertyName))
                            {
                                var property = modelType.GetProperty(propertyName);
                                PropertyInfoExtension.SetValue(property, model, propertyValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 样式处理
        /// </summary>
        /// <param name="strStyle">StrStyle</param>
        /// <returns></returns>
        public static string StyleHandle(string strStyle)
        {
            // Replacements run in order. Example: "{StaticResource S1}" becomes "S1}" then "S1".
            // For "{Binding Source={StaticResource img1}, Converter={StaticResource
            // embeddedImageConverter}}" the first step removes both StaticResource prefixes, the
            // third removes "{Binding Source=", the fifth removes ",
            // Converter=embeddedImageConverter" and the last removes the three braces left, giving
            // "img1". A null input gives an empty string.
            StringBuilder sb = new StringBuilder(strStyle);
            return sb.Replace("{StaticResource ", "")
                .Replace("{Binding Source={StaticResource ", "")
                .Replace("{Binding Source=", "")
                .Replace("}, Converter={StaticResource embeddedImageConverter}}", "")
                .Replace(", Converter=embeddedImageConverter", "")
                .Replace("}", "")
                .ToString();
        }
    }
}
