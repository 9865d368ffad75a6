/*
 * Flags an integer property value lower than the minimum in the rule's Parameter, returning an
 * Error row or null. Only non-null, non-localized values whose string form passes
 * StringUtils.IsInt are compared. Unlike CheckMax, no element type is skipped.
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
    /// 必须大于最小值
    /// </summary>
    [Serializable]
    public class CheckMin : AbstractPropCheckRule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkRuleName"></param>
        /// <param name="parameter"></param>
        public CheckMin(string checkRuleName, string parameter) : base(checkRuleName, parameter) { }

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
            var defaultMin = 0;
            // An unparsable Parameter leaves the minimum at 0, so only negative values fail.
            int.TryParse(this.Parameter, out defaultMin);
            if (propertyvalue != null && !(propertyvalue is LocaleValue) && StringUtils.IsInt(propertyvalue.ToString()))
            {
                var val = Convert.ToInt32(propertyvalue);
                // The bound itself passes: with Parameter "1", a value of 1 is accepted and 0
                // yields the error.
                if (val < defaultMin)
                {
                    //{0}小于最小数值
                    string errMsg = string.Format(ResManager.LoadKDString("元素{0}-{1}，小于最小数值{2}！", "002022000005224", SubSystemType.BOS),
                        obj.Key,property.Name, this.Parameter);
                    result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, errMsg);
                }
            }


            // null means the value was in range or not checked.
            return result;
        }
    }
}
