/*
 * Validates an id or key value and returns an error row for the first problem found, or null when
 * the value passes.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.Core.Metadata.PropertyCheck
{
    ///<summary>
    /// 检查Id值
    /// </summary>
    public class CheckIdOrKey
    {
        public static PropertyCheckResultRow CheckPropertyValue(Object propertyvalue, ISV isv)
        {
            PropertyCheckResultRow result = null;
            // Null, empty and whitespace-only values fail with the empty-id message before any
            // character check.
            if (propertyvalue == null || propertyvalue.ToString().Trim().Length == 0)
            {
                result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error,
                        ResManager.LoadKDString("唯一标识不能为空。",
                            "002022030011803", SubSystemType.BASE));
                return result;
            }

            string propVal = propertyvalue.ToString();
            // Underscores and minus signs are removed first so they are allowed; "Bill_01-A" is
            // checked as "Bill01A", while the error message still shows the original value.
            propVal = propVal.Replace("_", "");
            propVal = propVal.Replace("-", "");//允许包含减号

            bool val = StringUtils.IsNumberAndLetters(propVal);
            if (!val)
            {
                result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error,
                        string.Format(ResManager.LoadKDString("唯一标识只能由数字、字母、下划线、减号符组成(标识符： {0})。", "002022030011806", SubSystemType.BASE), propertyvalue.ToString()));
                return result;
            }

            return result;
        }
    }
}
