using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 月参数描述
    /// </summary>
    public class MonthPropertyDesc : AboveZeroIntegerPropertyDesc
    {
        /// <summary>
        /// Convert.ToInt32 throws on text that is not a number, instead of returning a validation
        /// message as the day check does.
        /// </summary>
        public override Tuple<bool, string> Validate(FunctionElementAdpter adpter, object value)
        {
            if (value.IsNullOrEmpty())
            {
                return new Tuple<bool, string>(false, ResManager.LoadKDString("请输入有效月份！", "002410030020909", SubSystemType.REPORT));
            }
            else if (!Tools.IsValidMonth(Convert.ToInt32(value).ToString()))
            {
                return new Tuple<bool, string>(false, ResManager.LoadKDString("输入值必须为有效月份！", "002410030020910", SubSystemType.REPORT));
            }

            // Base checks run only after the month checks pass.
            return base.Validate(adpter, value);
        }
    }
}
