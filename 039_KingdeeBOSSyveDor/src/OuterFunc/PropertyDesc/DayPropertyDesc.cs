/*
 * Validates a day-of-month integer parameter before handing it on to the base checks.
 */
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 日参数描述
    /// </summary>
    public class DayPropertyDesc : AboveZeroIntegerPropertyDesc
    {

        /// <summary>
        /// Three checks come first. Null or empty input gives the "enter a day" message. Text that
        /// is not a whole number, such as 3.5, and a number that Tools.IsValidDay rejects both give
        /// the 1-31 message. Only values that pass all three reach base.Validate.
        /// </summary>
        public override Tuple<bool, string> Validate(FunctionElementAdpter adpter, object value)
        {
            if (value.IsNullOrEmpty())
            {
                return new Tuple<bool, string>(false, ResManager.LoadKDString("请输入有效日！", "002410030020907", SubSystemType.REPORT));
            }
            else
            {
                int dayValue;
                if (int.TryParse(value.ToString(), out dayValue))
                {
                    if (!Tools.IsValidDay(dayValue.ToString()))
                    {
                        return new Tuple<bool, string>(false, ResManager.LoadKDString("输入值必须为有效日(1-31)！", "002410030020908", SubSystemType.REPORT));
                    }
                }
                else
                {
                    return new Tuple<bool, string>(false, ResManager.LoadKDString("输入值必须为有效日(1-31)！", "002410030020908", SubSystemType.REPORT));
                }
            }
            return base.Validate(adpter, value);
        }
    }
}
