/*
 * Converts material quantities between a unit and the material's base unit, then rounds them to a
 * unit's precision. Same-group conversions read the first UNITCONVERTRATE row of the unit object
 * and multiply or divide by it. The Context overloads hand cross-group conversions to
 * IConvertService.GetUnitTransQty and then round the result with getPrecisionQty. Each rounding
 * step maps RoundType "2" to half rounding, "3" to rounding up and any other value to decRoundNone
 * before calling MathUtil.Round. Helpers at the end round a quantity up to a minimum batch
 * multiple and count a decimal's digits.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 物料数量转换工具类
    /// </summary>
    public static class MFGQtyConvertUtil
    {
        /// <summary>
        /// 按照目标单位的精度设置获取数量
        /// </summary>
        /// <param name="unitInfo">单位相关信息</param>
        /// <param name="qty">输入的数据</param>
        /// <param name="baseUnitInfo">基本单位的相关信息</param>
        public static decimal getToBasePrecisionQty(DynamicObject unitInfo, decimal qty, DynamicObject baseUnitInfo)
        {
            //分子
            decimal ConvertNumerator = unitInfo.GetDynamicValue<DynamicObjectCollection>("UNITCONVERTRATE", null).FirstOrDefault().GetDynamicValue("ConvertDenominator", 1.0m);
            //分母
            decimal ConvertDenominator = unitInfo.GetDynamicValue<DynamicObjectCollection>("UNITCONVERTRATE", null).FirstOrDefault().GetDynamicValue("ConvertNumerator", 1.0m);
            //获取目标单位
            string RoundType = baseUnitInfo.GetDynamicValue<string>("RoundType", null);
            //获取目标精度
            int Precision = baseUnitInfo.GetDynamicValue<int>("Precision", 0);
            //定义舍入方式
            RoundMode roundMode = RoundMode.decRoundNone;
            // The locals swap the stored fields, so the result is qty times the stored
            // ConvertNumerator over the stored ConvertDenominator. With a 12/1 row, qty 2 becomes
            // 24 base units. Precision and RoundType come from baseUnitInfo, not from unitInfo.
            switch (RoundType)
            {
                case "2":
                    roundMode = RoundMode.decRoundRounding;
                    break;
                case "3":
                    roundMode = RoundMode.decRoundUp;
                    break;
            }

            //按照基本单位的精度进行数量获取
            return Kingdee.BOS.MathUtil.Round(qty * ConvertDenominator / ConvertNumerator, Precision, roundMode);
        }

        /// <summary>
        /// 获取基本数量(单位是物料的基本单位,对应字段：BaseUnitQty)，通过单位的精度转换(用于反填上游控制初始化的基本数量), 标准版请用getToBasePrecisionQty()
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId"></param>
        /// <param name="unitInfo"></param>
        /// <param name="baseUnitInfo"></param>
        /// <param name="qty"></param>
        public static decimal getToBasePrecisionQty(Context ctx, long materialId, DynamicObject unitInfo, DynamicObject baseUnitInfo, decimal qty)
        {
            // The first rate row of unitInfo is used only when both units share a unit group.
            // Otherwise materialId and the two unit ids go to IConvertService.
            var isSameUnitGroup = unitInfo.GetDynamicValue<long>("UnitGroupId_Id") == baseUnitInfo.GetDynamicValue<long>("UnitGroupId_Id");
            if (isSameUnitGroup)
            {
                return getToBasePrecisionQty(unitInfo, qty, baseUnitInfo);
            }
            long srcUnitId = unitInfo.GetDynamicValue<long>("Id");
            long destUnitId = baseUnitInfo.GetDynamicValue<long>("Id");
            // The service converts from unitInfo to the base unit, and the result is then rounded
            // with the base unit's precision and round type.
            var baseQty = AppServiceContext.GetService<IConvertService>().GetUnitTransQty(ctx, materialId, srcUnitId, destUnitId, qty);
            return getPrecisionQty(baseQty, baseUnitInfo);
        }

        /// <summary>
        /// 获取物料的基本数量
        /// 是把单位数量转换为基本数量后再按照单位属性中的舍入设置精度
        /// </summary>
        /// <param name="unitInfo">单位相关信息</param>
        /// <param name="baseQty">输入的数据</param>
        [Obsolete("不推荐使用此方法，已有类似方法getToDestPrecisionQty可以使用")]
        public static decimal getBaseToUnitPrecisionQty(DynamicObject unitInfo, decimal baseQty)
        {
            //分子
            decimal ConvertNumerator = unitInfo.GetDynamicValue<DynamicObjectCollection>("UNITCONVERTRATE", null).FirstOrDefault().GetDynamicValue("ConvertDenominator", 1.0m);
            //分母
            decimal ConvertDenominator = unitInfo.GetDynamicValue<DynamicObjectCollection>("UNITCONVERTRATE", null).FirstOrDefault().GetDynamicValue("ConvertNumerator", 1.0m);
            //获取目标单位
            string RoundType = unitInfo.GetDynamicValue<string>("RoundType", null);
            //获取目标精度
            int Precision = unitInfo.GetDynamicValue<int>("Precision", 0);
            //定义舍入方式
            RoundMode roundMode = RoundMode.decRoundNone;
            // This is the inverse of the first method: baseQty times the stored ConvertDenominator
            // over the stored ConvertNumerator, rounded by unitInfo's own precision and RoundType.
            // With a 12/1 row, precision 0 and type "3", 30 base units give 2.5 and then 3.
            switch (RoundType)
            {
                case "2":
                    roundMode = RoundMode.decRoundRounding;
                    break;
                case "3":
                    roundMode = RoundMode.decRoundUp;
                    break;
            }

            //按照单位的精度进行数量获取
            return Kingdee.BOS.MathUtil.Round(baseQty * ConvertNumerator / ConvertDenominator, Precision, roundMode);

        }

        /// <summary>
        /// 获取单位数量(基本数量根据物料的单位换算率转换后，按照数量精度进行四舍五入得到该单位下的单位数量)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId"></param>
        /// <param name="unitInfo">单位</param>
        /// <param name="baseUnitInfo">物料基本单位</param>
        /// <param name="baseQty">基本数量</param>
        public static decimal getBaseToUnitPrecisionQty(Context ctx, long materialId, DynamicObject unitInfo, DynamicObject baseUnitInfo, decimal baseQty)
        {
            // Same-group units fall back to the overload marked Obsolete. Otherwise baseUnitInfo
            // serves only for the group comparison and as the source unit of the service call.
            var isSameUnitGroup = unitInfo.GetDynamicValue<long>("UnitGroupId_Id") == baseUnitInfo.GetDynamicValue<long>("UnitGroupId_Id");
            if (isSameUnitGroup)
            {
                return getBaseToUnitPrecisionQty(unitInfo, baseQty);
            }
            long srcUnitId = baseUnitInfo.GetDynamicValue<long>("Id"); //srcUnit传基本单位
            long destUnitId = unitInfo.GetDynamicValue<long>("Id"); //destUnit传转换的目标单位
            var Qty = AppServiceContext.GetService<IConvertService>().GetUnitTransQty(ctx, materialId, srcUnitId, destUnitId, baseQty);
            // The target unit's precision and round type decide the final value, not the base
            // unit's.
            return getPrecisionQty(Qty, unitInfo);
        }

        /// <summary>
        /// 获取数量(按单位的精度设置)
        /// </summary>
        /// <param name="qty"></param>
        /// <param name="unitInfo"></param>
        public static decimal getPrecisionQty(decimal qty, DynamicObject unitInfo)
        {
            //获取单位的精度
            int Precision = unitInfo.GetDynamicValue<int>("Precision", 0);
            string RoundType = unitInfo.GetDynamicValue<string>("RoundType", null);
            //定义舍入方式
            RoundMode roundMode = RoundMode.decRoundNone;
            // RoundType is read as a string here. Any value other than "2" or "3", including the
            // null default, leaves decRoundNone.
            switch (RoundType)
            {
                case "2":
                    roundMode = RoundMode.decRoundRounding;
                    break;
                case "3":
                    roundMode = RoundMode.decRoundUp;
                    break;
            }

            return Kingdee.BOS.MathUtil.Round(qty, Precision, roundMode);
        }

        /// <summary>
        /// 计算量按照指定精度及舍入类型进行舍位
        /// </summary>
        /// <param name="sourceQty">原数量</param>
        /// <param name="precision">精度</param>
        /// <param name="roundType">舍入类型</param>
        /// <returns>与原数量精度、舍入类型相同的新数量</returns>
        public static decimal QtyRound(this decimal sourceQty, int precision, int roundType)
        {
            // This is declared as an extension, so it reads as qty.QtyRound(2, 2). It takes the
            // round type as an int with the same codes as the string RoundType field: 2 rounds, 3
            // rounds up, anything else gives decRoundNone.
            RoundMode roundMode = RoundMode.decRoundNone;
            switch (roundType)
            {
                case 3:
                    roundMode = RoundMode.decRoundUp;
                    break;
                case 2:
                    roundMode = RoundMode.decRoundRounding;
                    break;
                default:
                    roundMode = RoundMode.decRoundNone;
                    break;
            }
            return Kingdee.BOS.MathUtil.Round(sourceQty, precision, roundMode);
        }


        /// <summary>
        /// 装换的目标单位数量（直接参照系统提供的方法--Kingdee.BOS.ServiceHelper.UnitService）
        /// </summary>
        /// <param name="qty"></param>
        /// <param name="destUnitInfo"></param>
        public static decimal getToDestPrecisionQty(decimal qty, DynamicObject destUnitInfo)
        {
            //分子
            decimal ConvertNumerator = destUnitInfo.GetDynamicValue<DynamicObjectCollection>("UNITCONVERTRATE", null).FirstOrDefault().GetDynamicValue("ConvertDenominator", 1.0m);
            //分母
            decimal ConvertDenominator = destUnitInfo.GetDynamicValue<DynamicObjectCollection>("UNITCONVERTRATE", null).FirstOrDefault().GetDynamicValue("ConvertNumerator", 1.0m);
            //获取单位的精度
            int Precision = destUnitInfo.GetDynamicValue<int>("Precision", 0);
            //进位
            RoundMode roundMode = RoundMode.decRoundUp;
            //分子和分母相除*qty
            return Kingdee.BOS.MathUtil.Round(qty * ConvertNumerator / ConvertDenominator, Precision, roundMode);
        }


        /// <summary>
        /// 按最小批量数量舍入数量
        /// </summary>
        /// <param name="qty">数量</param>
        /// <param name="minBatchQty">最小批量数量</param>
        /// <returns></returns>
        public static decimal RoundQtyByMinBatchQty(decimal qty, decimal minBatchQty)
        {
            //最小批量数量小于等于零，返回原数量
            if (minBatchQty <= 0)
            {
                // A zero or negative batch size disables batching. It also keeps the modulo below
                // from dividing by zero.
                return qty;
            }
            //数量等于minBatchQty的整数倍直接返回原数量
            decimal result = qty;
            // Qty 23 with batch 10 gives remainder 3, so the result is 23 - 3 + 10 = 30. Qty 30
            // gives remainder 0 and stays 30.
            decimal remainder = result % minBatchQty;

            // In C# the remainder takes the sign of qty. A negative qty therefore yields a
            // remainder of zero or below and is returned unchanged; for example, -23 stays -23.
            if (remainder > 0)
            {
                result = qty - remainder + minBatchQty;
            }

            return result;
        }

        /// <summary>
        ///计算数字小数位数
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static int GetNumCount(decimal num)
        {
            // Zero returns 0 at once.
            if (num == 0)
            {
                return 0;
            }
            // Trailing zeros and a bare trailing dot are trimmed, so 1.2500 counts as 1.25. An
            // integer string such as 100 trims to 1, which has no dot and so counts 0.
            var numStr = num.ToString().TrimEnd('.', '0');
            // The lookbehind captures the digits after the dot. With no dot the match fails, Value
            // is empty and the count is 0. For 1.25 this gives 2.
            return System.Text.RegularExpressions.Regex.Match(numStr, @"(?<=\.)\d+").Value.ToCharArray().Count();
        }

        /// <summary>
        ///计算数字整数位数
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static int GetIntCount(decimal num)
        {
            // Zero returns 0 here, even though 0.5 yields 1 below.
            if (num == 0)
            {
                return 0;
            }
            var numStr = num.ToString();
            // Without a dot the whole string is the integer part, so 120 gives 3.
            if (numStr.IndexOf(".") == -1)
            {
                return numStr.Length;
            }
            // Only characters before the dot are counted. So 123.45 gives 3 and 0.5 gives 1, and a
            // leading minus sign is counted too, as -12.5 gives 3.
            return numStr.Substring(0, numStr.IndexOf(".")).Length;
        }
    }
}
