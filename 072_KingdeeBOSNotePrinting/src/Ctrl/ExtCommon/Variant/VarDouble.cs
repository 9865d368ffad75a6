/*
 * Implements the binary operators for a left operand holding a double, choosing a conversion by
 * the right operand's type code. Right codes 7 (char), 8 (bool), 9 (BigInteger), 12 (DateTime) and
 * 13 become a double that is passed with the left value to the matching Util helper. Code 10
 * (decimal) and code 11 (text) are computed in decimal for add, subtract and multiply, and in
 * BigInteger for the bitwise operators. Code 15 repeats the operation on the Variant it wraps,
 * code 0 has its own result in add, subtract and multiply, and other listed-out codes raise
 * ExprErr.BadValue, while a code of 512 or more returns without writing result.
 */
using Kingdee.BOS.Resource;
using System;
using System.Numerics;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarDouble : VarBase
    {
        public override void add(Variant left, Variant right, Variant result)
        {
            // The left value is cast before the type-code check, so left must hold a boxed double
            // on every call.
            double a = (double)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 7:
                    {
                        // The char's code unit becomes the double, so a right of 'A' adds 65.
                        int charCode = (int)((char)right.getValue());
                        Util.add(a, (double)charCode, result);
                        return;
                    }
                case 8:
                    {
                        int boolValue = Util.booleanToInt((bool)right.getValue());
                        Util.add(a, (double)boolValue, result);
                        return;
                    }
                case 9:
                    {
                        // The BigInteger goes through its text into double.Parse, so a very long
                        // value keeps only about 15 to 17 significant digits.
                        Util.add(a, double.Parse(((BigInteger)right.getValue()).ToString()), result);
                        return;
                    }
                case 10:
                    {
                        // Convert.ToDecimal on a double keeps at most 15 significant digits, and
                        // throws OverflowException when the double is NaN, infinite, or outside
                        // decimal's range.
                        decimal d = (decimal)right.getValue() + System.Convert.ToDecimal(a);
                        result.setObject(d, 10);
                        return;
                    }
                case 11:
                    {
                        // The right value's text is parsed as decimal, so text that is not a
                        // number makes decimal.Parse throw FormatException; "2.5" plus a left of
                        // 1.0 gives 3.5m under code 10.
                        decimal d = decimal.Parse(right.getValue().ToString()) + System.Convert.ToDecimal(a);
                        result.setObject(d, 10);
                        return;
                    }
                case 12:
                    {
                        // A DateTime is added as its millisecond count, so the result is a plain
                        // number, not a date.
                        long milliseconds = VarBase.GetTotolMillSeconds((DateTime)right.getValue());
                        Util.add(a, (double)milliseconds, result);
                        return;
                    }
                case 13:
                    {
                        Util.add(a, right.doubleValue(), result);
                        return;
                    }
                case 15:
                    // Code 15 wraps another Variant, and the addition is repeated with that inner
                    // value as the right operand.
                    left.add((Variant)right.getValue(), result);
                    return;
                case 0:
                    // For code 0, the sum is the left operand itself, copied into result with
                    // setVariant.
                    result.setVariant(left);
                    return;
                case 17:
                default:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.BASE, new object[0]));
                    return;
            }
        }

        public override void and(Variant left, Variant right, Variant result)
        {
            double a = (double)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 7:
                    {
                        int charCode = (int)((char)right.getValue());
                        Util.and(a, (double)charCode, result);
                        return;
                    }
                case 8:
                    {
                        int boolValue = Util.booleanToInt((bool)right.getValue());
                        Util.and(a, (double)boolValue, result);
                        return;
                    }
                case 9:
                    {
                        Util.and(a, double.Parse(((BigInteger)right.getValue()).ToString()), result);
                        return;
                    }
                case 10:
                    {
                        // For example, a left of 12.0 and a right of 10.9m give 1100 & 1010 =
                        // 1000, so 8 is stored under code 9 after the fraction is dropped.
                        BigInteger bigIntegerResult = (BigInteger.Parse(a.ToString()) & (BigInteger)((decimal)right.getValue()));
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 11:
                    {
                        // Both sides are parsed from text as BigInteger, so a left of 7.0 and a
                        // right string "3" give 111 & 011 = 3.
                        BigInteger bigIntegerResult = (BigInteger.Parse(a.ToString()) & BigInteger.Parse(right.getValue().ToString()));
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 12:
                    {
                        // The date takes part in the AND as its millisecond count, passed to
                        // Util.and as a double.
                        long milliseconds = VarBase.GetTotolMillSeconds((DateTime)right.getValue());
                        Util.and(a, (double)milliseconds, result);
                        return;
                    }
                case 13:
                    {
                        Util.and(a, right.doubleValue(), result);
                        return;
                    }
                case 15:
                    // As in add, a nested Variant is unwrapped once and the AND is repeated with
                    // the inner value.
                    left.and((Variant)right.getValue(), result);
                    return;
                case 17:
                default:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.BASE, new object[0]));
                    return;
            }
        }

        public override void divide(Variant left, Variant right, Variant result)
        {
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            double a = (double)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 7:
                    {
                        int charCode = (int)((char)right.getValue());
                        Util.mod(a, (double)charCode, result);
                        return;
                    }
                case 8:
                    {
                        int boolValue = Util.booleanToInt((bool)right.getValue());
                        Util.mod(a, (double)boolValue, result);
                        return;
                    }
                case 9:
                    {
                        // mod reads a BigInteger right operand through floatValue() and widens it
                        // to double, while add and multiply parse its text as double.
                        Util.mod(a, (double)right.floatValue(), result);
                        return;
                    }
                case 10:
                    {
                        Util.mod(a, right.doubleValue(), result);
                        return;
                    }
                case 11:
                    {
                        // A code-11 value is tried as a number first: isNumeric fills variant on
                        // success and mod recurses with it, and otherwise ExprErr.BadValue is
                        // raised.
                        Variant variant = new Variant();
                        if (right.isNumeric(variant))
                        {
                            this.mod(left, variant, result);
                            return;
                        }
                        else
                        {
                            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.BASE, new object[0]));
                            return;
                        }
                    }
                case 12:
                    {
                        long milliseconds = VarBase.GetTotolMillSeconds((DateTime)right.getValue());
                        // A DateTime divisor is its millisecond count, so the remainder is taken
                        // against that number.
                        Util.mod(a, (double)milliseconds, result);
                        return;
                    }
                case 13:
                    {
                        Util.mod(a, right.doubleValue(), result);
                        return;
                    }
                case 15:
                    left.mod((Variant)right.getValue(), result);
                    return;
                case 17:
                default:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.BASE, new object[0]));
                    return;
            }
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            double a = (double)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 7:
                    {
                        int charCode = (int)((char)right.getValue());
                        Util.multiply(a, (double)charCode, result);
                        return;
                    }
                case 8:
                    {
                        int boolValue = Util.booleanToInt((bool)right.getValue());
                        Util.multiply(a, (double)boolValue, result);
                        return;
                    }
                case 9:
                    {
                        Util.multiply(a, double.Parse(((BigInteger)right.getValue()).ToString()), result);
                        return;
                    }
                case 10:
                    {
                        // The double reaches decimal through its text, not Convert.ToDecimal, so a
                        // left of 0.1 and a right of 3m give exactly 0.3m.
                        decimal d = decimal.Parse(a.ToString()) * (decimal)right.getValue();
                        result.setObject(d, 10);
                        return;
                    }
                case 11:
                    {
                        // Both factors go through text; a left of 2.0 prints as "2", and a right
                        // string "1.5" gives 3.0m under code 10.
                        decimal d = decimal.Parse(a.ToString()) * decimal.Parse(right.getValue().ToString());
                        result.setObject(d, 10);
                        return;
                    }
                case 12:
                    {
                        long milliseconds = VarBase.GetTotolMillSeconds((DateTime)right.getValue());
                        // The product with a DateTime uses its millisecond count, so it is a plain
                        // number.
                        Util.multiply(a, (double)milliseconds, result);
                        return;
                    }
                case 13:
                    {
                        Util.multiply(a, right.doubleValue(), result);
                        return;
                    }
                case 15:
                    left.multiply((Variant)right.getValue(), result);
                    return;
                case 0:
                    // With a right type code of 0, the product is zero. It is stored as a boxed
                    // decimal under type code 10, which is the code the other branches use for
                    // decimal values.
                    result.setObject(0m, 10);
                    return;
                case 17:
                default:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.BASE, new object[0]));
                    return;
            }
        }

        /// <summary>
        /// OR routes each type code the same way as and, except that code 11 casts the right value
        /// directly to string.
        /// </summary>
        public override void or(Variant left, Variant right, Variant result)
        {
            double a = (double)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 7:
                    {
                        int charCode = (int)((char)right.getValue());
                        Util.or(a, (double)charCode, result);
                        return;
                    }
                case 8:
                    {
                        int boolValue = Util.booleanToInt((bool)right.getValue());
                        Util.or(a, (double)boolValue, result);
                        return;
                    }
                case 9:
                    {
                        Util.or(a, double.Parse(((BigInteger)right.getValue()).ToString()), result);
                        return;
                    }
                case 10:
                    {
                        BigInteger bigIntegerResult = BigInteger.Parse(a.ToString()) | (BigInteger)((decimal)right.getValue());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 11:
                    {
                        // The right value is cast straight to string, so a code-11 operand must
                        // hold a string; a left of 4.0 and "1" give 100 | 001 = 5.
                        BigInteger bigIntegerResult = BigInteger.Parse(a.ToString()) | BigInteger.Parse((string)right.getValue());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 12:
                    {
                        long milliseconds = VarBase.GetTotolMillSeconds((DateTime)right.getValue());
                        Util.or(a, (double)milliseconds, result);
                        return;
                    }
                case 13:
                    {
                        Util.or(a, right.doubleValue(), result);
                        return;
                    }
                case 15:
                    left.or((Variant)right.getValue(), result);
                    return;
                case 17:
                default:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.BASE, new object[0]));
                    return;
            }
        }

        /// <summary>
        /// Every branch keeps the left value first, because subtraction is not commutative.
        /// </summary>
        public override void subtract(Variant left, Variant right, Variant result)
        {
            double a = (double)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 7:
                    {
                        int charCode = (int)((char)right.getValue());
                        Util.subtract(a, (double)charCode, result);
                        return;
                    }
                case 8:
                    {
                        int boolValue = Util.booleanToInt((bool)right.getValue());
                        Util.subtract(a, (double)boolValue, result);
                        return;
                    }
                case 9:
                    {
                        Util.subtract(a, double.Parse(((BigInteger)right.getValue()).ToString()), result);
                        return;
                    }
                case 10:
                    {
                        // For example, a left of 5.5 minus 2m stores 3.5m under code 10.
                        decimal d = System.Convert.ToDecimal(a) - (decimal)right.getValue();
                        result.setObject(d, 10);
                        return;
                    }
                case 11:
                    {
                        // The right value must be a string that decimal.Parse accepts; "0.25"
                        // taken from a left of 1.0 gives 0.75m.
                        decimal d = System.Convert.ToDecimal(a) - decimal.Parse((string)right.getValue());
                        result.setObject(d, 10);
                        return;
                    }
                case 12:
                    {
                        long milliseconds = VarBase.GetTotolMillSeconds((DateTime)right.getValue());
                        Util.subtract(a, (double)milliseconds, result);
                        return;
                    }
                case 13:
                    {
                        Util.subtract(a, right.doubleValue(), result);
                        return;
                    }
                case 15:
                    left.subtract((Variant)right.getValue(), result);
                    return;
                case 0:
                    // With code 0, the left value is returned unchanged, as in add.
                    result.setVariant(left);
                    return;
                case 17:
                default:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.BASE, new object[0]));
                    return;
            }
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            double a = (double)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 7:
                    {
                        int charCode = (int)((char)right.getValue());
                        Util.xor(a, (double)charCode, result);
                        return;
                    }
                case 8:
                    {
                        int boolValue = Util.booleanToInt((bool)right.getValue());
                        Util.xor(a, (double)boolValue, result);
                        return;
                    }
                case 9:
                    {
                        Util.xor(a, double.Parse(((BigInteger)right.getValue()).ToString()), result);
                        return;
                    }
                case 10:
                    {
                        // The double text must be a whole number, or BigInteger.Parse throws. For
                        // example, 12.0 gives "12", which parses, while 12.5 does not. The
                        // decimal's fraction is dropped by the cast.
                        BigInteger bigIntegerResult = BigInteger.Parse(a.ToString()) ^ (BigInteger)((decimal)right.getValue());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 11:
                    {
                        // For example, a left of 10.0 and a right string "6" give 1010 ^ 0110 =
                        // 1100, so 12 is stored under code 9.
                        BigInteger bigIntegerResult = BigInteger.Parse(a.ToString()) ^ BigInteger.Parse((string)right.getValue());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 12:
                    {
                        long milliseconds = VarBase.GetTotolMillSeconds((DateTime)right.getValue());
                        // The date takes part as its millisecond count, handed to Util.xor as a
                        // double.
                        Util.xor(a, (double)milliseconds, result);
                        return;
                    }
                case 13:
                    {
                        Util.xor(a, right.doubleValue(), result);
                        return;
                    }
                case 15:
                    // A nested Variant is unwrapped once, and the XOR is repeated with the inner
                    // value as the right operand.
                    left.xor((Variant)right.getValue(), result);
                    return;
                case 17:
                default:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", SubSystemType.BASE, new object[0]));
                    return;
            }
        }
    }
}
