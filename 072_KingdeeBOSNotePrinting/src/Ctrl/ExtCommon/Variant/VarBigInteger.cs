/*
 * Implements the binary operators for a left operand that holds a System.Numerics.BigInteger,
 * choosing how to combine it by the right operand's type code from getVt(). Every method has the
 * same shape: codes 5 and 6 turn the left value into float or double through its decimal text and
 * hand off to the matching Util helper; code 9 stays in BigInteger; code 10 works in decimal, or
 * truncates the decimal to BigInteger for the bitwise operators; codes 14, 16 and 17 raise
 * ExprErr.BadValue; and any other code below 512 converts the right side with toBigInteger().
 * Results go into the caller-supplied result Variant through setObject with a type code, 9 for
 * BigInteger and 10 for decimal.
 */
using Kingdee.BOS.Resource;
using System;
using System.Numerics;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarBigInteger : VarBase
    {
        /// <summary>
        /// Addition is commutative, so the 9 and 10 branches can put the right operand first
        /// without changing the sum; for example, a left of 7 and a right BigInteger of 5 store 12
        /// under code 9.
        /// </summary>
        public override void add(Variant left, Variant right, Variant result)
        {
            // A right type code of 512 or higher returns without writing anything, so result keeps
            // whatever it held before the call; the same guard opens every method here.
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 5:
                    // The left BigInteger becomes text and is then parsed as float, so only about
                    // seven significant digits reach Util.add; 123456789 arrives as roughly
                    // 1.2345679E+08.
                    Util.add(float.Parse(((BigInteger)left.getValue()).ToString()), (float)right.getValue(), result);
                    return;
                case 6:
                    Util.add(System.Convert.ToDouble(((BigInteger)left.getValue()).ToString()), (double)right.getValue(), result);
                    return;
                case 9:
                    {
                        BigInteger bigIntegerResult = BigInteger.Add((BigInteger)right.getValue(), (BigInteger)left.getValue());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 10:
                    {
                        // decimal.Parse of the left value's text keeps every digit within
                        // decimal's 28 to 29 digit range, and throws OverflowException for a
                        // BigInteger beyond it.
                        decimal d = decimal.Add((decimal)right.getValue(), decimal.Parse(((BigInteger)left.getValue()).ToString()));
                        result.setObject(d, 10);
                        return;
                    }
                case 14:
                case 16:
                case 17:
                    // Right type codes 14, 16 and 17 are rejected with ExprErr.BadValue and a
                    // localized message, and result is not written on this path.
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BASE, new object[0]));
                    return;
                default:
                    {
                        // Every code not listed above is converted by right.toBigInteger(), so how
                        // those types behave depends on that method.
                        BigInteger bigIntegerResult = BigInteger.Add((BigInteger)left.getValue(), right.toBigInteger());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
            }
        }

        /// <summary>
        /// Bitwise AND on BigInteger uses two's-complement semantics, so negative values act as if
        /// sign-extended; for example, -1 &amp; 6 gives 6.
        /// </summary>
        public override void and(Variant left, Variant right, Variant result)
        {
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 5:
                    // Util.and receives the left value as a float, so the exact BigInteger is not
                    // kept on this path.
                    Util.and(float.Parse(((BigInteger)left.getValue()).ToString()), (float)right.getValue(), result);
                    return;
                case 6:
                    Util.and(double.Parse(((BigInteger)left.getValue()).ToString()), (double)right.getValue(), result);
                    return;
                case 9:
                    {
                        BigInteger bigIntegerResult = (BigInteger)right.getValue() & (BigInteger)left.getValue();
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 10:
                    {
                        // The explicit decimal-to-BigInteger cast drops the fraction, so a value
                        // such as 2.5m becomes 2.
                        BigInteger bigIntegerResult = ((BigInteger)left.getValue() & (BigInteger)((decimal)right.getValue()));
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 14:
                case 16:
                case 17:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BASE, new object[0]));
                    return;
                default:
                    {
                        BigInteger bigIntegerResult = (BigInteger)left.getValue() & right.toBigInteger();
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
            }
        }

        /// <summary>
        /// BigInteger.Divide truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3, while the
        /// decimal branch keeps the fraction and gives 3.5m for 7 / 2m.
        /// </summary>
        public override void divide(Variant left, Variant right, Variant result)
        {
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 5:
                    Util.divide(float.Parse(((BigInteger)left.getValue()).ToString()), (float)right.getValue(), result);
                    return;
                case 6:
                    Util.divide(double.Parse(((BigInteger)left.getValue()).ToString()), (double)right.getValue(), result);
                    return;
                case 9:
                    // A BigInteger zero divisor makes BigInteger.Divide throw
                    // DivideByZeroException here; the call does not go through ExprErr.Div0.
                    result.setObject(BigInteger.Divide((BigInteger)left.getValue(), (BigInteger)right.getValue()), 9);
                    return;
                case 10:
                    // Dividing by 0m throws DivideByZeroException from the decimal operator.
                    result.setObject(decimal.Parse(((BigInteger)left.getValue()).ToString()) / (decimal)right.getValue(), 10);
                    return;
                case 14:
                case 16:
                case 17:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BASE, new object[0]));
                    return;
                default:
                    result.setObject(BigInteger.Divide((BigInteger)left.getValue(), right.toBigInteger()), 9);
                    return;
            }
        }

        /// <summary>
        /// The BigInteger remainder takes the sign of the dividend, so -7 % 3 gives -1 and 7 % -3
        /// gives 1.
        /// </summary>
        public override void mod(Variant left, Variant right, Variant result)
        {
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 5:
                    Util.mod(float.Parse(((BigInteger)left.getValue()).ToString()), (float)right.getValue(), result);
                    return;
                case 6:
                    Util.mod(double.Parse(((BigInteger)left.getValue()).ToString()), (double)right.getValue(), result);
                    return;
                case 9:
                    {
                        BigInteger bigIntegerResult = (BigInteger)left.getValue() % (BigInteger)right.getValue();
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 10:
                    // For a decimal right operand, mod converts both sides to double and passes
                    // them to Util.mod, so this method does not store the remainder as a decimal.
                    Util.mod(double.Parse(((BigInteger)left.getValue()).ToString()), System.Convert.ToDouble((decimal)right.getValue()), result);
                    return;
                case 14:
                case 16:
                case 17:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BASE, new object[0]));
                    return;
                default:
                    {
                        BigInteger bigIntegerResult = (BigInteger)left.getValue() % right.toBigInteger();
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
            }
        }

        /// <summary>
        /// The float and double branches end with break, not return; both leave the switch and
        /// reach the end of the method, so the effect is the same.
        /// </summary>
        public override void multiply(Variant left, Variant right, Variant result)
        {
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 5:
                    Util.multiply(float.Parse(((BigInteger)left.getValue()).ToString()), (float)right.getValue(), result);
                    break;
                case 6:
                    Util.multiply(double.Parse(((BigInteger)left.getValue()).ToString()), (double)right.getValue(), result);
                    break;
                case 9:
                    {
                        BigInteger bigInteger = BigInteger.Multiply((BigInteger)right.getValue(), (BigInteger)left.getValue());
                        result.setObject(bigInteger, 9);
                        return;
                    }
                case 10:
                    {
                        // For example, a left of 3 and a right of 2.5m give 7.5m, stored under
                        // code 10.
                        decimal d = (decimal)right.getValue() * decimal.Parse(((BigInteger)left.getValue()).ToString());
                        result.setObject(d, 10);
                        return;
                    }
                case 14:
                case 16:
                case 17:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BASE, new object[0]));
                    return;
                default:
                    {
                        BigInteger bigInteger = BigInteger.Multiply((BigInteger)left.getValue(), right.toBigInteger());
                        result.setObject(bigInteger, 9);
                        return;
                    }
            }
        }

        /// <summary>
        /// Bitwise OR. Like AND, the decimal branch here uses an explicit cast rather than
        /// parsing.
        /// </summary>
        public override void or(Variant left, Variant right, Variant result)
        {
            // For example, 5 | 2.9m first truncates 2.9m to 2 and then gives 101 | 010 = 111, so 7
            // is stored under code 9.
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 5:
                    Util.or(float.Parse(((BigInteger)left.getValue()).ToString()), (float)right.getValue(), result);
                    return;
                case 6:
                    Util.or(double.Parse(((BigInteger)left.getValue()).ToString()), (double)right.getValue(), result);
                    return;
                case 9:
                    {
                        BigInteger bigIntegerResult = (BigInteger)right.getValue() | (BigInteger)left.getValue();
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 10:
                    {
                        BigInteger bigIntegerResult = (BigInteger)left.getValue() | (BigInteger)((decimal)right.getValue());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 14:
                case 16:
                case 17:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BASE, new object[0]));
                    return;
                default:
                    {
                        BigInteger bigIntegerResult = (BigInteger)left.getValue() | right.toBigInteger();
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
            }
        }

        /// <summary>
        /// Subtraction is not commutative, so every branch keeps left before right; a left of 10
        /// minus a BigInteger 4 stores 6 under code 9.
        /// </summary>
        public override void subtract(Variant left, Variant right, Variant result)
        {
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 5:
                    Util.subtract(float.Parse(((BigInteger)left.getValue()).ToString()), (float)right.getValue(), result);
                    return;
                case 6:
                    Util.subtract(double.Parse(((BigInteger)left.getValue()).ToString()), (double)right.getValue(), result);
                    return;
                case 9:
                    {
                        BigInteger bigIntegerResult = BigInteger.Subtract((BigInteger)left.getValue(), (BigInteger)right.getValue());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 10:
                    {
                        decimal d = decimal.Parse(((BigInteger)left.getValue()).ToString()) - (decimal)right.getValue();
                        result.setObject(d, 10);
                        return;
                    }
                case 14:
                case 16:
                case 17:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BASE, new object[0]));
                    return;
                default:
                    {
                        BigInteger bigIntegerResult = BigInteger.Subtract((BigInteger)left.getValue(), right.toBigInteger());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
            }
        }

        /// <summary>
        /// For example, a left of 6 and a right BigInteger of 3 give 110 ^ 011 = 101, so 5 is
        /// stored under code 9.
        /// </summary>
        public override void xor(Variant left, Variant right, Variant result)
        {
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 5:
                    Util.xor(float.Parse(((BigInteger)left.getValue()).ToString()), (float)right.getValue(), result);
                    return;
                case 6:
                    Util.xor(double.Parse(((BigInteger)left.getValue()).ToString()), (double)right.getValue(), result);
                    return;
                case 9:
                    {
                        BigInteger bigIntegerResult = (BigInteger)right.getValue() ^ (BigInteger)left.getValue();
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 10:
                    {
                        // The decimal is truncated before the XOR, so 6 ^ 3.7m works on 3 and
                        // gives 5.
                        BigInteger bigIntegerResult = (BigInteger)left.getValue() ^ (BigInteger)((decimal)right.getValue());
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
                case 14:
                case 16:
                case 17:
                    ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002024030006277", SubSystemType.BASE, new object[0]));
                    return;
                default:
                    {
                        BigInteger bigIntegerResult = (BigInteger)left.getValue() ^ right.toBigInteger();
                        result.setObject(bigIntegerResult, 9);
                        return;
                    }
            }
        }
    }
}
