/*
 * Provides the binary operators for a Variant whose left operand holds a boxed byte, and picks
 * each result by the right operand's type code. Every operator except divide reads the left value
 * as a byte, which widens it to an int from 0 to 255, and then switches on right.getVt(). Small
 * integer-like codes go to the shared Util helpers, while BigInteger, decimal and text codes are
 * computed here and written back through result.setObject. A nested Variant is handed back to
 * left. Right type codes of 512 or more leave result untouched, and any other unhandled code
 * reports a bad-value error.
 */
using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    /// <summary>
    /// Overrides the VarBase operator hooks and declares no fields of its own, so no state carries
    /// over from one call to the next.
    /// </summary>
    public class VarByte : VarBase
    {
        /// <summary>
        /// Adds the byte on the left to the right operand, widening the byte to whatever form the
        /// right operand's type code calls for.
        /// </summary>
        public override void add(Variant left, Variant right, Variant result)
        {
            // v is 128 only for right type codes below 512, and only that branch does any work, so
            // a right code such as 600 leaves result exactly as it was.
            int v = (right.getVt() < 512) ? 128 : 0;
            // This is an unboxing cast, so the boxed object must be exactly a byte; a boxed int
            // throws InvalidCastException even when its value is in range.
            int l = (byte)left.getValue();
            switch (v)
            {
                case 0:
                    break;
                case 128:
                    switch (right.getVt())
                    {
                        case 7:
                            // The char is widened to its UTF-16 code, so l = 200 with 'A' passes
                            // 200 and 65 to Util.add.
                            Util.add((int)l, (int)(char)right.getValue(), result);
                            break;
                        case 8:
                            // The bool is turned into an int by Util.booleanToInt before the int
                            // addition.
                            int rValue = Util.booleanToInt((bool)right.getValue());
                            Util.add((int)l, (int)rValue, result);
                            break;
                        case 9:
                            // l goes through its decimal string into a BigInteger, so 200 becomes
                            // 200 exactly; the sum cannot overflow and is stored with code 9.
                            result.setObject((object)System.Numerics.BigInteger.Add((System.Numerics.BigInteger)right.getValue(), System.Numerics.BigInteger.Parse(l.ToString())), 9);
                            break;
                        case 10:
                            // decimal.Add throws OverflowException only if the sum leaves the
                            // decimal range; the result is stored with code 10.
                            result.setObject((object)decimal.Add((decimal)right.getValue(), decimal.Parse(l.ToString())), 10);
                            break;
                        case 11:
                            // Text is parsed with decimal.Parse under the current culture, and
                            // non-numeric text throws FormatException; "12.5" plus 200 is stored
                            // as the decimal 212.5 with code 10, not as text.
                            result.setObject((object)decimal.Add(decimal.Parse((string)right.getValue()), Convert.ToDecimal(l)), 10);
                            break;
                        case 12:
                            // The DateTime is reduced to a millisecond count by
                            // GetTotolMillSeconds, and both sides are widened to long before
                            // Util.add.
                            Util.add((long)l, (long)VarBase.GetTotolMillSeconds((DateTime)right.getValue()), result);
                            break;
                        case 13:
                            Util.add((long)l, (long)right.longValue(), result);
                            break;
                        case 15:
                            // The right operand wraps another Variant, so the operation is handed
                            // back to left with that inner Variant as the new right operand.
                            left.add((Variant)right.getValue(), result);
                            break;
                        default:
                            // Any other type code below 512 reports BadValue with the localized
                            // message loaded by its resource key.
                            ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Bitwise AND of the byte with the right operand. Decimal and text operands are brought to
        /// BigInteger, so every non-Util branch stores a code 9 result.
        /// </summary>
        public override void and(Variant left, Variant right, Variant result)
        {
            int v = (right.getVt() < 512) ? 128 : 0;
            int l = (byte)left.getValue();
            switch (v)
            {
                case 0:
                    break;
                case 128:
                    switch (right.getVt())
                    {
                        case 7:
                            Util.and((int)l, (int)(char)right.getValue(), result);
                            break;
                        case 8:
                            int rValue = Util.booleanToInt((bool)right.getValue());
                            Util.and((int)l, (int)rValue, result);
                            break;
                        case 9:
                            // BigInteger & works on two's complement, so a right value of -1 AND
                            // 200 gives 200.
                            System.Numerics.BigInteger x = (System.Numerics.BigInteger)right.getValue() & System.Numerics.BigInteger.Parse(l.ToString());
                            result.setObject(x, 9);
                            break;
                        case 10:
                            // The explicit decimal-to-BigInteger conversion drops the fraction
                            // toward zero, so 203.9 becomes 203, and 203 & 200 gives 200, stored
                            // with code 9 rather than 10.
                            System.Numerics.BigInteger val = (System.Numerics.BigInteger)(decimal)right.getValue() & System.Numerics.BigInteger.Parse(l.ToString());
                            result.setObject(val, 9);
                            break;
                        case 11:
                            // BigInteger.Parse accepts only integer text here, so "1.5" throws
                            // FormatException instead of being truncated.
                            System.Numerics.BigInteger val1 = System.Numerics.BigInteger.Parse((string)right.getValue()) & System.Numerics.BigInteger.Parse(l.ToString());
                            result.setObject(val1, 9);
                            break;
                        case 12:
                            Util.and((long)l, (long)VarBase.GetTotolMillSeconds((DateTime)right.getValue()), result);
                            break;
                        case 13:
                            Util.and((long)l, (long)right.longValue(), result);
                            break;
                        case 15:
                            left.and((Variant)right.getValue(), result);
                            break;
                        default:
                            ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Division is rejected outright with BadFunction for every operand type, and this method
        /// does not write result.
        /// </summary>
        public override void divide(Variant left, Variant right, Variant result)
        {
            ExprErr.goError(ExprErr.BadFunction, Kingdee.BOS.Resource.ResManager.LoadKDString("错误调用", "002024030006283", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
        }

        /// <summary>
        /// Remainder of the byte by the right operand. The result form follows the right operand's
        /// type code, and text is first tested for a numeric value.
        /// </summary>
        public override void mod(Variant left, Variant right, Variant result)
        {
            int v = (right.getVt() < 512) ? 128 : 0;
            int l = (byte)left.getValue();
            switch (v)
            {
                case 0:
                    break;
                case 128:
                    switch (right.getVt())
                    {
                        case 7:
                            Util.mod((int)l, (int)(char)right.getValue(), result);
                            break;
                        case 8:
                            {
                                int rValue = Util.booleanToInt((bool)right.getValue());
                                Util.mod(l, (int)rValue, result);
                            }
                            break;
                        case 9:
                            {
                                // BigInteger % gives a remainder with the dividend's sign, and a
                                // zero right operand throws DivideByZeroException.
                                System.Numerics.BigInteger varbyte = System.Numerics.BigInteger.Parse(left.toString()) % (System.Numerics.BigInteger)right.getValue();
                                result.setObject(varbyte, 9);
                            }
                            break;
                        case 10:
                            // A decimal right operand is taken through doubleValue, so the
                            // remainder is computed in double precision by Util.mod rather than in
                            // decimal.
                            Util.mod((double)l, right.doubleValue(), result);
                            break;
                        case 11:
                            {
                                // A fresh Variant receives the value that isNumeric produces from
                                // the text.
                                Variant val = new Variant();
                                if (right.isNumeric(val))
                                {
                                    // On success mod runs again with val as the right operand, so
                                    // val's own type code picks the branch.
                                    this.mod(left, val, result);
                                }
                                else
                                {
                                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                                }
                            }
                            break;
                        case 12:
                            // As in the other operators, the DateTime becomes a long millisecond
                            // count before the remainder.
                            Util.mod((long)l, (long)VarBase.GetTotolMillSeconds((DateTime)right.getValue()), result);
                            break;
                        case 13:
                            Util.mod((long)l, (long)right.longValue(), result);
                            break;
                        case 15:
                            left.mod((Variant)right.getValue(), result);
                            break;
                        default:
                            ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Multiplies the byte by the right operand. Decimal and text products stay decimal with
        /// code 10, and BigInteger products keep code 9.
        /// </summary>
        public override void multiply(Variant left, Variant right, Variant result)
        {
            int v = (right.getVt() < 512) ? 128 : 0;
            int l = (byte)left.getValue();
            switch (v)
            {
                case 0:
                    break;
                case 128:
                    switch (right.getVt())
                    {
                        case 7:
                            Util.multiply((int)l, (int)(char)right.getValue(), result);
                            break;
                        case 8:
                            int rValue = Util.booleanToInt((bool)right.getValue());
                            Util.multiply(l, (int)rValue, result);
                            break;
                        case 9:
                            {
                                // Multiplying as BigInteger cannot overflow, whatever the size of
                                // the right value.
                                System.Numerics.BigInteger va1rbyte = System.Numerics.BigInteger.Multiply(System.Numerics.BigInteger.Parse(l.ToString()), (System.Numerics.BigInteger)right.getValue());
                                result.setObject(va1rbyte, 9);
                            }
                            break;
                        case 10:
                            {
                                // decimal.Multiply throws OverflowException if the product passes
                                // the decimal range; for example, 255 times a value near
                                // decimal.MaxValue.
                                decimal va = decimal.Multiply(decimal.Parse(l.ToString()), (decimal)right.getValue());
                                result.setObject(va, 10);
                            }
                            break;
                        case 11:
                            {
                                // Text is parsed as a decimal, so "2.5" times 200 gives 500.0 with
                                // code 10.
                                decimal vars = decimal.Multiply(decimal.Parse(l.ToString()), decimal.Parse((string)right.getValue()));
                                result.setObject(vars, 10);
                            }
                            break;
                        case 12:
                            // The millisecond count of the date is multiplied as a long by
                            // Util.multiply.
                            Util.multiply((long)l, (long)VarBase.GetTotolMillSeconds((DateTime)right.getValue()), result);
                            break;
                        case 13:
                            Util.multiply((long)l, (long)right.longValue(), result);
                            break;
                        case 15:
                            left.multiply((Variant)right.getValue(), result);
                            break;
                        default:
                            ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Bitwise OR of the byte with the right operand. It follows the same conversions as and,
        /// so decimal and text results come back as BigInteger with code 9.
        /// </summary>
        public override void or(Variant left, Variant right, Variant result)
        {
            int v = (right.getVt() < 512) ? 128 : 0;
            int l = (byte)left.getValue();
            switch (v)
            {
                case 0:
                    break;
                case 128:
                    switch (right.getVt())
                    {
                        case 7:
                            Util.or((int)l, (int)(char)right.getValue(), result);
                            break;
                        case 8:
                            {
                                int rValue = Util.booleanToInt((bool)right.getValue());
                                Util.or(l, (int)rValue, result);
                            }
                            break;
                        case 9:
                            {
                                System.Numerics.BigInteger varbyte = (System.Numerics.BigInteger)right.getValue() | System.Numerics.BigInteger.Parse(l.ToString());
                                result.setObject(varbyte, 9);
                            }
                            break;
                        case 10:
                            {
                                // The decimal fraction is truncated before the OR, so 4.7 becomes
                                // 4, and 4 | 3 gives 7.
                                System.Numerics.BigInteger var = (System.Numerics.BigInteger)(decimal)right.getValue() | System.Numerics.BigInteger.Parse(l.ToString());
                                result.setObject(var, 9);
                            }
                            break;
                        case 11:
                            {
                                // As in and, the text must be an integer for BigInteger.Parse to
                                // accept it.
                                System.Numerics.BigInteger var = System.Numerics.BigInteger.Parse((string)right.getValue()) | System.Numerics.BigInteger.Parse(l.ToString());
                                result.setObject(var, 9);
                            }
                            break;
                        case 12:
                            Util.or((long)l, (long)VarBase.GetTotolMillSeconds((DateTime)right.getValue()), result);
                            break;
                        case 13:
                            Util.or((long)l, (long)right.longValue(), result);
                            break;
                        case 15:
                            left.or((Variant)right.getValue(), result);
                            break;
                        default:
                            ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Subtracts the right operand from the byte, always computing left minus right, so the
        /// result can be negative even though the left side is unsigned.
        /// </summary>
        public override void subtract(Variant left, Variant right, Variant result)
        {
            int v = (right.getVt() < 512) ? 128 : 0;
            int l = (byte)left.getValue();
            switch (v)
            {
                case 0:
                    break;
                case 128:
                    switch (right.getVt())
                    {
                        case 7:
                            Util.subtract((int)l, (int)(char)right.getValue(), result);
                            break;
                        case 8:
                            {
                                int rValue = Util.booleanToInt((bool)right.getValue());
                                Util.subtract(l, (int)rValue, result);
                            }
                            break;
                        case 9:
                            {
                                // l converts to BigInteger implicitly, and the order is l minus
                                // right, so 10 - 25 gives -15 with code 9.
                                System.Numerics.BigInteger varbyte = System.Numerics.BigInteger.Subtract(l, (System.Numerics.BigInteger)right.getValue());
                                result.setObject(varbyte, 9);
                            }
                            break;
                        case 10:
                            {
                                // l converts to decimal implicitly, so 200 - 0.5 gives 199.5,
                                // stored with code 10.
                                decimal var = decimal.Subtract(l, (decimal)right.getValue());
                                result.setObject(var, 10);
                            }
                            break;
                        case 11:
                            {
                                // Text goes through decimal.Parse, and a FormatException comes out
                                // of this call when it is not numeric.
                                decimal var = decimal.Subtract(l, decimal.Parse((string)right.getValue()));
                                result.setObject(var, 10);
                            }
                            break;
                        case 12:
                            // A date or long is subtracted as a long, so a millisecond count such
                            // as 1,700,000,000,000 keeps every digit.
                            Util.subtract((long)l, VarBase.GetTotolMillSeconds((DateTime)right.getValue()), result);
                            break;
                        case 13:
                            // longValue supplies the right operand as a long before Util.subtract.
                            Util.subtract((long)l, right.longValue(), result);
                            break;
                        case 15:
                            left.subtract((Variant)right.getValue(), result);
                            break;
                        default:
                            ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Bitwise exclusive OR of the byte with the right operand, using the same type routing as
        /// and and or.
        /// </summary>
        public override void xor(Variant left, Variant right, Variant result)
        {
            int v = (right.getVt() < 512) ? 128 : 0;
            int l = (byte)left.getValue();
            switch (v)
            {
                case 0:
                    break;
                case 128:
                    switch (right.getVt())
                    {
                        case 7:
                            Util.xor((int)l, (int)(char)right.getValue(), result);
                            break;
                        case 8:
                            {
                                int rValue = Util.booleanToInt((bool)right.getValue());
                                Util.xor(l, (int)rValue, result);
                            }
                            break;
                        case 9:
                            {
                                // BigInteger ^ uses two's complement, so 200 ^ 200 gives 0 with
                                // code 9.
                                System.Numerics.BigInteger val = (System.Numerics.BigInteger)right.getValue() ^ System.Numerics.BigInteger.Parse(l.ToString());
                                result.setObject(val, 9);
                            }
                            break;
                        case 10:
                            {
                                // The decimal fraction is dropped first, so 5.9 becomes 5, and
                                // with l = 3 the result is 5 ^ 3 = 6.
                                System.Numerics.BigInteger val = (System.Numerics.BigInteger)(decimal)right.getValue() ^ System.Numerics.BigInteger.Parse(l.ToString());
                                result.setObject(val, 9);
                            }
                            break;
                        case 11:
                            {
                                System.Numerics.BigInteger val = System.Numerics.BigInteger.Parse(right.ToString()) ^ System.Numerics.BigInteger.Parse(l.ToString());
                                result.setObject(val, 9);
                            }
                            break;
                        case 12:
                            // The DateTime becomes a long millisecond count before Util.xor
                            // combines it with the widened byte.
                            Util.xor((long)l, (long)VarBase.GetTotolMillSeconds((DateTime)right.getValue()), result);
                            break;
                        case 13:
                            Util.xor((long)l, (long)right.longValue(), result);
                            break;
                        case 15:
                            // A nested Variant sends the xor back to left with the inner value as
                            // the new right operand.
                            left.xor((Variant)right.getValue(), result);
                            break;
                        default:
                            ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
                            break;
                    }
                    break;
            }
        }
    }

}
