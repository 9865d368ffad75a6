/*
 * Implements the binary operators for a left operand holding a System.Globalization.Calendar. Add
 * and subtract turn the calendar into a number with Variant.calendarToDecimal and shift it by
 * right's decimal value. Add converts the sum back with decimalToCalender under code 13, but
 * subtract keeps the plain decimal under code 10. Multiply and mod give a calendar only when
 * right.isNumber() is true and a decimal otherwise, divide always gives a decimal, and the logical
 * operators report BadValue.
 */
using System;
using System.Globalization;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarCalendar : VarBase
    {
        public override void @add(Variant left, Variant right, Variant result)
        {
            Calendar time = (Calendar)left.getValue();
            Decimal d = decimal.Add(Variant.calendarToDecimal(time), right.toBigDecimal().Value);
            result.setObject((object)Variant.decimalToCalender(d), 13);
        }

        public override void @and(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void divide(Variant left, Variant right, Variant result)
        {
            // Divide reads left through toBigDecimal rather than calendarToDecimal, reports a zero
            // divisor as Div0, and rounds the quotient to Util.MAX_DATE_PRECISION places with ties
            // away from zero.
            Decimal d1 = right.toBigDecimal().Value;
            if (d1 == 0.0M)
                ExprErr.goError(ExprErr.Div0, null);
            Decimal d2 = decimal.Round(decimal.Divide(left.toBigDecimal().Value, d1), Util.MAX_DATE_PRECISION, MidpointRounding.AwayFromZero);
            result.setObject((object)d2, 10);
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            // Mod works on doubles, so the zero test is made on the double divisor, and the
            // remainder goes through Convert.ToDecimal before any calendar conversion.
            double d = right.doubleValue();
            if (d == 0.0)
                ExprErr.goError(ExprErr.Div0, null);
            Decimal d2 = Convert.ToDecimal(left.doubleValue() % d);
            if (right.isNumber())
                result.setObject((object)Variant.decimalToCalender(d2), 13);
            else
                result.setObject((object)d2, 10);
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            // Both sides are read with toBigDecimal, and the product is rounded the same way as in
            // divide before the return type is chosen.
            Decimal d1 = decimal.Multiply(left.toBigDecimal().Value, right.toBigDecimal().Value);
            Decimal d2 = decimal.Round(d1, Util.MAX_DATE_PRECISION, MidpointRounding.AwayFromZero);
            if (right.isNumber())
                result.setObject((object)Variant.decimalToCalender(d2), 13);
            else
                result.setObject((object)d2, 10);
        }

        public override void @or(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            // The left value is cast directly to Calendar, so left must hold a Calendar instance
            // or the cast throws InvalidCastException.
            Calendar time = (Calendar)left.getValue();
            Decimal d = decimal.Subtract(Variant.calendarToDecimal(time), right.toBigDecimal().Value);
            result.setObject((object)d, 10);
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }
    }
}
