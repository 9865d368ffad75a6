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
        /// Text that is not a whole number returns a validation
        /// message as the day check does.
        /// </summary>
        public override Tuple<bool, string> Validate(FunctionElementAdpter adpter, object value)
        {
            int month;
            if (value.IsNullOrEmpty())
            {
                return new Tuple<bool, string>(false, ResManager.LoadKDString("请输入有效月份！", "002410030020909", SubSystemType.REPORT));
            }
            else if (!int.TryParse(Convert.ToString(value), out month) || !Tools.IsValidMonth(month.ToString()))
            {
                return new Tuple<bool, string>(false, ResManager.LoadKDString("输入值必须为有效月份！", "002410030020910", SubSystemType.REPORT));
            }

            // Base checks run only after the month checks pass.
            return base.Validate(adpter, value);
        }
    }
}
