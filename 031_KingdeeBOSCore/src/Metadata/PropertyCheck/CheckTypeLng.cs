/*
 * Requires a property value whose string form passes StringUtils.IsInt, returning an Error row
 * otherwise and null on success. Localized values skip the check entirely.
 */
using System;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.PropertyCheck;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.PropertyCheck
{
    /// <summary>
    /// 必须是整数
    /// </summary>
    [Serializable]
    public class CheckTypeLng : AbstractPropCheckRule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkRuleName"></param>
        /// <param name="parameter"></param>
        public CheckTypeLng(string checkRuleName, string parameter) : base(checkRuleName, parameter) { }

        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="obj"></param>
        /// <param name="property"></param>
        /// <param name="propertyvalue"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        public override PropertyCheckResultRow Check(AbstractBusinessMetadata metadata, AbstractElement obj, ElementProperty property, object propertyvalue, ISV isv)
        {
            PropertyCheckResultRow result = null;
            // Localized values are exempt and always pass, whatever their content.
            if (!(propertyvalue is LocaleValue))
            {
                // Unlike the range rules, a null value is not skipped but reported as not being an
                // integer.
                if (propertyvalue == null || !StringUtils.IsInt(propertyvalue.ToString()))
                {
                    //{0}必须为数字
                    string errMsg = string.Format(ResManager.LoadKDString("元素{0}-{1} 必须为整数", "002022030011965", SubSystemType.BOS),
                        obj.Key, property.Name);
                    // The message names the element key and the property name so the row can be
                    // traced back to its source.
                    result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, errMsg);
                }
            }

            // null when the value passed or was localized.
            return result;
        }
    }
}
