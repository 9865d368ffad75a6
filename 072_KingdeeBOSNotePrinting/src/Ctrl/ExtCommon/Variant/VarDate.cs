/*
 * Implements the binary operators for a left operand holding a DateTime. Add and subtract convert
 * the date to a calendar with Variant.localDateToCalendar and then to a decimal. They shift that
 * decimal by right's value and return a calendar under code 13, not a DateTime. Multiply, divide
 * and mod instead combine VarBase.GetTotolMillSeconds of the date with right.longValue() and
 * always store a DateTime under code 12. Which DateTime construction they use depends on the code
 * result already carries before the call, and the logical operators report BadValue.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarDate : VarBase
    {
        public override void @add(Variant left, Variant right, Variant result)
        {
            Decimal d1 = Variant.calendarToDecimal(Variant.localDateToCalendar((DateTime)left.getValue()));
            Decimal d2 = decimal.Add(d1, right.toBigDecimal().Value);
            result.setObject((object)Variant.decimalToCalender(d2), 13);
        }

        public override void @and(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void divide(Variant left, Variant right, Variant result)
        {
            // The zero test uses the same long that serves as divisor below. Long division by zero
            // would otherwise throw DivideByZeroException.
            long num = right.longValue();
            if (num == 0L)
                ExprErr.goError(ExprErr.Div0, null);
            long ltime = VarBase.GetTotolMillSeconds((DateTime)left.getValue()) / num;
            // When result already carries code 12, the quotient is taken as a TimeSpan tick count
            // added to 1970-01-01. Otherwise DateTime.FromBinary decodes it, reading the 64-bit
            // value as ticks plus a DateTimeKind held in its top bits.
            if (result.getVt() == 12)
                result.setObject((object)new DateTime(1970, 1, 1, 0, 0, 0).Add(new TimeSpan(ltime)), 12);
            else
                result.setObject((object)DateTime.FromBinary(ltime), 12);
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            long num = right.longValue();
            if (num == 0L)
                ExprErr.goError(ExprErr.Div0, null);
            // Mod follows divide step for step, with the remainder in place of the quotient.
            long ltime = VarBase.GetTotolMillSeconds((DateTime)left.getValue()) % num;
            if (result.getVt() == 12)
                result.setObject((object)new DateTime(1970, 1, 1, 0, 0, 0).Add(new TimeSpan(ltime)), 12);
            else
                result.setObject((object)DateTime.FromBinary(ltime), 12);
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            // With code 12 already on result, the product becomes ticks after 1970-01-01.
            // Otherwise it goes to the DateTime(long ticks) constructor, which throws
            // ArgumentOutOfRangeException for negative or too-large tick counts.
            long ticks = VarBase.GetTotolMillSeconds((DateTime)left.getValue()) * right.longValue();
            if (result.getVt() == 12)
                result.setObject((object)new DateTime(1970, 1, 1, 0, 0, 0).Add(new TimeSpan(ticks)), 12);
            else
                result.setObject((object)new DateTime(ticks), 12);
        }

        public override void @or(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            Decimal d1 = Variant.calendarToDecimal(Variant.localDateToCalendar((DateTime)left.getValue()));
            Decimal d2 = decimal.Subtract(d1, right.toBigDecimal().Value);
            result.setObject((object)Variant.decimalToCalender(d2), 13);
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }
    }
}
