/*
 * Rejects an element property whose text is longer than the limit given in the rule's Parameter,
 * producing one Error row or null. A LocaleValue is checked language by language, and the first
 * overlong text ends the scan. Any other value is measured through ToString.
 */
using System;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PropertyCheck;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.PropertyCheck
{
    /// <summary>
    /// 长度不能超过参数指定的长度
    /// </summary>
    [Serializable]
    public class CheckLenMax : AbstractPropCheckRule
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="checkRuleName"></param>
        /// <param name="parameter"></param>
        public CheckLenMax(string checkRuleName, string parameter) : base(checkRuleName, parameter) { }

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
            int maxLen = 0;
            // A Parameter that is not an integer leaves maxLen at 0, and with a limit of 0 or
            // below the rule passes everything.
            int.TryParse(this.Parameter, out maxLen);
            if (propertyvalue != null && maxLen > 0)
            {
                if (propertyvalue is LocaleValue)
                {
                    var multi = (LocaleValue)propertyvalue;
                    // Only one row is produced even if several languages are too long; for example
                    // with Parameter "5" and texts "abc" and "abcdef", the second one yields the
                    // error and the loop stops.
                    foreach (var lcValue in multi)
                    {
                        if (lcValue.Value != null && lcValue.Value.Length > maxLen)
                        {
                            //{0}超过最大长度{1}
                            string errMsg = string.Format(ResManager.LoadKDString("元素{0}-{1} 超过最大长度{2}", "002022030011956", SubSystemType.BOS),
                                obj.Key, property.Name, this.Parameter);
                            result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, errMsg);
                            break;
                        }
                    }
                }
                else
                {
                    // Non-localized values such as numbers are compared by their string form, so
                    // 123456 against a limit of 5 fails.
                    if (propertyvalue.ToString().Length > maxLen)
                    {
                        //{0}超过最大长度{1}
                        string errMsg = string.Format(ResManager.LoadKDString("元素{0}-{1} 超过最大长度{2}", "002022030011956", SubSystemType.BOS),
                            obj.Key, property.Name, this.Parameter);
                        result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, errMsg);
                    }
                }
                
            }

            // null means the property passed or was not checked.
            return result;
        }
    }
}
