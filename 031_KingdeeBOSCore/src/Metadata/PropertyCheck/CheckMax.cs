/*
 * Flags an integer property value greater than the maximum in the rule's Parameter; a value equal
 * to the maximum or lower passes. Several kinds of value are not checked at all: null values,
 * localized values, values of TextField elements, and values whose string form StringUtils.IsInt
 * rejects.
 */
using System;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PropertyCheck;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.PropertyCheck
{
    /// <summary>
    /// 必须小于最大值
    /// </summary>
    [Serializable]
    public class CheckMax : AbstractPropCheckRule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkRuleName"></param>
        /// <param name="parameter"></param>
        public CheckMax(string checkRuleName, string parameter) : base(checkRuleName, parameter) { }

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
            int max = 0;
            // If Parameter does not parse, max stays 0, so any positive value fails.
            int.TryParse(this.Parameter, out max);

            if (propertyvalue != null && !IsIgnoreType(obj) && !(propertyvalue is LocaleValue) && StringUtils.IsInt(propertyvalue.ToString()))
            {
                var val = Convert.ToInt32(propertyvalue);
                // With Parameter "100", a value of 100 passes and 101 produces an Error row.
                if (val > max)
                {
                    //{0}超过最大数值
                    string errMsg = string.Format(ResManager.LoadKDString("元素{0}-{1}，超过最大数值{2}！", "002022000005225", SubSystemType.BOS),
                        obj.Key,property.Name, this.Parameter);
                    result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, errMsg);
                }
            }


            // null when the value is within range or was skipped.
            return result;
        }

        /// <summary>
        /// Text fields are skipped, so numeric-looking text typed into them is never compared
        /// against the maximum.
        /// </summary>
        private bool IsIgnoreType(AbstractElement obj)
        {
            if (obj is TextField)
            {
                return true;
            }

            return false;
        }
    }
}
