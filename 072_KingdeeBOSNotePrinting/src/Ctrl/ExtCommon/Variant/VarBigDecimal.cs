/*
 * Implements the binary operators for a Variant whose left operand holds a decimal, writing each
 * outcome into the result Variant the caller passes in rather than returning it. Add, subtract,
 * multiply and divide switch on the right operand's type code. Codes 14, 16 and 17 are rejected
 * with ExprErr.BadValue. Any other code below 512 is converted through toBigDecimal, combined with
 * the left value and stored under code 10. Codes of 512 and above match no branch and leave result
 * as it was, and the logical operators report BadValue.
 */
using System;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarBigDecimal : VarBase
    {
        /// <summary>
        /// Right code 11, whose value is cast to string, takes its own path. If both sides pass
        /// isNumeric, the Variants handed to isNumeric are added, so 2.5 plus "1.5" becomes a
        /// numeric sum. Otherwise left.toString() is joined with the string, so 2.5 and "abc" give
        /// left's text followed by "abc", stored under code 11.
        /// </summary>
        public override void @add(Variant left, Variant right, Variant result)
        {
            if (right.getVt() < (short)512)
            {
                switch ((short)right.getVt())
                {
                    case 11:
                        Variant leftNumber = new Variant();
                        Variant rightNumber = new Variant();
                        if (left.isNumeric(leftNumber) && right.isNumeric(rightNumber))
                            result.setVariant(leftNumber.@add(rightNumber));
                        else
                            result.setObject((object)(left.toString() + (string)right.getValue()), 11);
                        break;
                    case 14:
                    case 16:
                    case 17:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
                        break;
                    default:
                        // The left value is unboxed straight to decimal, so left must hold a boxed
                        // decimal or the cast throws InvalidCastException. The right side may be
                        // any code that toBigDecimal can convert.
                        result.setObject((object)decimal.Add((decimal)left.getValue(), right.toBigDecimal().Value), 10);
                        break;
                }
            }
        }

        public override void @and(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void divide(Variant left, Variant right, Variant result)
        {
            if (right.getVt() < (short)512)
            {
                switch ((short)right.getVt())
                {
                    case 14:
                    case 16:
                    case 17:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
                        break;
                    default:
                        Decimal d1 = right.toBigDecimal().Value;
                        // A zero divisor is reported as ExprErr.Div0; decimal.Divide by itself
                        // would throw DivideByZeroException for it.
                        if (d1 == 0.0M)
                            ExprErr.goError(ExprErr.Div0, null);
                        Decimal d2 = (decimal)left.getValue();
                        Decimal d3 = right.toBigDecimal().Value;
                        // The quotient is rounded to Util.MAX_PRECISION places with ties going
                        // away from zero. For example, kept to two places, 0.125 would become 0.13
                        // and -0.125 would become -0.13.
                        Decimal d4 = decimal.Round(decimal.Divide(d2, d3), Util.MAX_PRECISION, MidpointRounding.AwayFromZero);
                        result.setObject((object)d4, 10);
                        break;
                }
            }
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            // Unlike the other arithmetic operators, mod works in double and checks no type code,
            // so the decimal result can carry double rounding error; 7.5 % 2 gives 1.5. A zero
            // right operand yields NaN, which Convert.ToDecimal rejects with an OverflowException.
            double a = left.doubleValue() % right.doubleValue();
            result.setObject((object)Convert.ToDecimal(a), 10);
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            if (right.getVt() < (short)512)
            {
                switch ((short)right.getVt())
                {
                    case 14:
                    case 16:
                    case 17:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
                        break;
                    default:
                        Decimal leftDecimal = (decimal)left.getValue();
                        Decimal rightDecimal = right.toBigDecimal().Value;
                        // decimal.Multiply throws OverflowException when the product exceeds the
                        // decimal range rather than wrapping.
                        Decimal d = decimal.Multiply(leftDecimal, rightDecimal);
                        result.setObject((object)d, 10);
                        break;
                }
            }
        }

        public override void @or(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            if (right.getVt() < (short)512)
            {
                switch ((short)right.getVt())
                {
                    case 14:
                    case 16:
                    case 17:
                        ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
                        break;
                    default:
                        Decimal d1 = (decimal)left.getValue();
                        Decimal d2 = right.toBigDecimal().Value;
                        Decimal d3 = decimal.Subtract(d1, d2);
                        result.setObject((object)d3, 10);
                        break;
                }
            }
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BOS, new object[0]));
        }
    }
}
