/*
 * Carries out arithmetic and bitwise operators for a Variant whose left operand holds a long,
 * choosing the arithmetic by the right operand's type code. The operator methods unbox the long,
 * return without writing result for right type codes of 512 or more, and switch on the right type.
 * Integer operands are combined as BigInteger, so those results cannot wrap. Decimal and
 * numeric-text operands are combined as decimal tagged VAR_DOUBLE for add, subtract and multiply,
 * and as truncated BigInteger for the bitwise operators. Chars, booleans, time values and floats
 * read through longValue go to the matching Util method, pair operands are unwrapped and sent back
 * to left's own method, and other types raise ExprErr.BadValue.
 */
using System;
using System.Diagnostics;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    /// <summary>
    /// 长整数型Variant数据的操作
    /// 
    /// 实现步骤:
    /// 1>根据给出的left类型和right类型，调用Util相应运算的方法
    /// 
    /// </summary>
    public class VarLong:VarBase
    {
        #region VarBase 成员

        /// <summary>
        /// Addition with a long left operand. Right integers are added as BigInteger. A null right
        /// operand copies left, so 7 + null gives 7.
        /// </summary>
        public override void add(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_INTEGER);
            // The cast needs the boxed value to be a long; a boxed int or BigInteger throws
            // InvalidCastException. The Debug.Assert above checks only the type code.
            long val = (long)left.getValue();
            if (right.getVt() >= 512)
            {
                // Right type codes of 512 or more return at once without writing result or
                // reporting an error.
                return;
            }

            switch (right.getVt())
            {
                case Variant.VAR_CHAR:
                    Util.add(val, (char)right.getValue(), result);
                    break;
                case Variant.VAR_BOOL:
                    int boolVal = Util.booleanToInt((bool)right.getValue());
                    Util.add(val, boolVal, result);
                    break;
                case Variant.VAR_INTEGER:
                    // The long goes through its text into BigInteger, so the sum never wraps:
                    // long.MaxValue + 1 gives 9223372036854775808, tagged VAR_INTEGER.
                    System.Numerics.BigInteger addBigInt1 = System.Numerics.BigInteger.Add((System.Numerics.BigInteger)right.getValue(), System.Numerics.BigInteger.Parse(val.ToString()));
                    result.setObject((System.Numerics.BigInteger)addBigInt1, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_DOUBLE:
                    // decimal.Parse of a long's text is exact because every long fits in decimal's
                    // range. So 5 + 0.25m gives 5.25m, tagged VAR_DOUBLE.
                    result.setObject((decimal)((decimal)right.getValue() + decimal.Parse(val.ToString())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_STRING2:
                    // Non-numeric text makes decimal.Parse throw FormatException; "1.5" plus 2
                    // gives 3.5m, tagged VAR_DOUBLE.
                    result.setObject(decimal.Add(decimal.Parse((string)right.getValue()), decimal.Parse(val.ToString())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_TIME:
                    // GetTotolMillSeconds's value is passed without the float cast used in the
                    // float class, so Util.add gets it together with the long.
                    Util.add(val, GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    // A float operand is read through right.longValue(), not as a float, before
                    // Util.add runs.
                    Util.add(val, right.longValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    left.add((Variant)right.getValue(), result);
                    break;
                case Variant.VAR_NULL:
                    result.setVariant(left);
                    break;
                default:
                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    break;
            }
        }

        /// <summary>
        /// Bitwise AND with a long left operand. Integer, decimal and text operands are combined as
        /// BigInteger and tagged VAR_INTEGER. No case handles VAR_NULL, so null reaches the default
        /// branch and reports BadValue.
        /// </summary>
        public override void and(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_INTEGER);
            long val = (long)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }

            switch (right.getVt())
            {
                case Variant.VAR_CHAR:
                    Util.and(val, (char)right.getValue(), result);
                    break;
                case Variant.VAR_BOOL:
                    int boolVal = Util.booleanToInt((bool)right.getValue());
                    Util.and(val, boolVal, result);
                    break;
                case Variant.VAR_INTEGER:
                    // BigInteger bitwise operators work in two's complement, so 12 & 10 gives 8
                    // and -1 & 6 gives 6.
                    System.Numerics.BigInteger andBigInt1 = System.Numerics.BigInteger.Parse(val.ToString()) & (System.Numerics.BigInteger)right.getValue();
                    result.setObject((System.Numerics.BigInteger)andBigInt1, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_DOUBLE:
                    // The explicit cast drops the decimal's fraction, so 4.5m and 4.0m both count
                    // as 4.
                    System.Numerics.BigInteger andBigInt2 = System.Numerics.BigInteger.Parse(val.ToString()) & (System.Numerics.BigInteger)(decimal)right.getValue();
                    result.setObject((System.Numerics.BigInteger)andBigInt2, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_STRING2:
                    // BigInteger.Parse accepts only whole-number text, so 12 & "10" gives 8 and
                    // "2.5" throws FormatException.
                    System.Numerics.BigInteger andBigInt3 = System.Numerics.BigInteger.Parse(val.ToString()) & System.Numerics.BigInteger.Parse((string)right.getValue());
                    result.setObject((System.Numerics.BigInteger)andBigInt3, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_TIME:
                    Util.and(val, GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.and(val, right.longValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    // Pair operands unwrap to their inner Variant and rerun through left.and.
                    left.and((Variant)right.getValue(), result);
                    break;
                default:
                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    break;
            }
        }

        public override void divide(Variant left, Variant right, Variant result)
        {
        }

        /// <summary>
        /// Remainder with a long left operand. Integer operands use BigInteger %, and decimals are
        /// read through doubleValue. Numeric text is converted by isNumeric, and the method calls
        /// itself again. A null right operand reaches the default branch and reports BadValue.
        /// </summary>
        public override void mod(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_INTEGER);
            long val = (long)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }

            switch (right.getVt())
            {
                case Variant.VAR_CHAR:
                    Util.mod(val, (char)right.getValue(), result);
                    break;
                case Variant.VAR_BOOL:
                    int boolVal = Util.booleanToInt((bool)right.getValue());
                    Util.mod(val, boolVal, result);
                    break;
                case Variant.VAR_INTEGER:
                    // BigInteger % keeps the sign of the dividend, so -7 % 3 gives -1 and 7 % -3
                    // gives 1. A zero divisor throws DivideByZeroException.
                    System.Numerics.BigInteger modBigInt = System.Numerics.BigInteger.Parse(val.ToString()) % (System.Numerics.BigInteger)right.getValue();
                    result.setObject((System.Numerics.BigInteger)modBigInt, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_DOUBLE:
                    // The decimal is read as a double, so digits beyond double precision are lost
                    // before Util.mod runs.
                    Util.mod(val, right.doubleValue(), result);
                    break;
                case Variant.VAR_STRING2:// 1+"3"
                    Variant tempVar = new Variant();
                    //用string的核心判断，内部转换
                    if (right.isNumeric(tempVar))
                    {
                        // The recursive call dispatches on the type isNumeric gave tempVar, with
                        // left unchanged.
                        mod(left, tempVar, result);
                    }
                    else
                    {
                        ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    }
                    break;
                case Variant.VAR_TIME:
                    // The time is reduced by GetTotolMillSeconds and passed to Util.mod together
                    // with the long.
                    Util.mod(val, GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.mod(val, right.longValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    left.mod((Variant)right.getValue(), result);
                    break;
                default:
                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    break;
            }
        }

        /// <summary>
        /// Multiplication with a long left operand. Integer products are exact BigInteger values,
        /// and decimal and text products are decimal tagged VAR_DOUBLE. A null right operand copies
        /// left, so 6 * null gives 6.
        /// </summary>
        public override void multiply(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_INTEGER);
            long val = (long)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }

            switch (right.getVt())
            {
                case Variant.VAR_CHAR:
                    Util.multiply(val, (char)right.getValue(), result);
                    break;
                case Variant.VAR_BOOL:
                    int boolVal = Util.booleanToInt((bool)right.getValue());
                    Util.multiply(val, boolVal, result);
                    break;
                case Variant.VAR_INTEGER:
                    // Through BigInteger, long.MaxValue * 2 gives 18446744073709551614 instead of
                    // wrapping.
                    System.Numerics.BigInteger mulBigInt1 = System.Numerics.BigInteger.Multiply(System.Numerics.BigInteger.Parse(val.ToString()), (System.Numerics.BigInteger)right.getValue());
                    result.setObject((System.Numerics.BigInteger)mulBigInt1, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_DOUBLE:
                    // A decimal product beyond decimal's range of about 7.9E28 throws
                    // OverflowException, for example long.MaxValue * 1E10m.
                    result.setObject((decimal)(decimal.Parse(val.ToString()) * ((decimal)right.getValue())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_STRING2:
                    // 3 * "0.5" gives 1.5m; non-numeric text throws FormatException from
                    // decimal.Parse.
                    result.setObject(decimal.Multiply(decimal.Parse(val.ToString()), decimal.Parse((string)right.getValue())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_TIME:
                    Util.multiply(val, GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.multiply(val, right.longValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    left.multiply((Variant)right.getValue(), result);
                    break;
                case Variant.VAR_NULL:
                    result.setVariant(left);
                    break;
                default:
                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    break;
            }
        }

        /// <summary>
        /// Bitwise OR with a long left operand. 12 | 3 gives 15; a decimal operand loses its
        /// fraction, and a text operand must be whole-number text.
        /// </summary>
        public override void or(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_INTEGER);
            long val = (long)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }

            switch (right.getVt())
            {
                case Variant.VAR_CHAR:
                    Util.or(val, (char)right.getValue(), result);
                    break;
                case Variant.VAR_BOOL:
                    int boolVal = Util.booleanToInt((bool)right.getValue());
                    Util.or(val, boolVal, result);
                    break;
                case Variant.VAR_INTEGER:
                    System.Numerics.BigInteger orBigInt1 = System.Numerics.BigInteger.Parse(val.ToString()) | (System.Numerics.BigInteger)right.getValue();
                    result.setObject((System.Numerics.BigInteger)orBigInt1, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_DOUBLE:
                    // The cast truncates the decimal, so 8 | 1.5m works as 8 | 1 and gives 9.
                    System.Numerics.BigInteger orBigInt2 = System.Numerics.BigInteger.Parse(val.ToString()) | (System.Numerics.BigInteger)(decimal)right.getValue();
                    result.setObject((System.Numerics.BigInteger)orBigInt2, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_STRING2:
                    System.Numerics.BigInteger orBigInt3 = System.Numerics.BigInteger.Parse(val.ToString()) | System.Numerics.BigInteger.Parse((string)right.getValue());
                    result.setObject((System.Numerics.BigInteger)orBigInt3, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_TIME:
                    Util.or(val, GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.or(val, right.longValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    // Pair operands unwrap to their inner Variant and rerun through left.or.
                    left.or((Variant)right.getValue(), result);
                    break;
                default:
                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    break;
            }
        }

        /// <summary>
        /// Subtraction with a long left operand, with the long always as the minuend. Integer
        /// differences are exact BigInteger values, and decimal and text differences are decimal
        /// tagged VAR_DOUBLE. A null right operand copies left, so 9 - null gives 9.
        /// </summary>
        public override void subtract(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_INTEGER);
            long val = (long)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }

            switch (right.getVt())
            {
                case Variant.VAR_CHAR:
                    // The char code is cast to float here, whereas add passes the char itself, so
                    // Util.subtract receives a float as its second argument.
                    Util.subtract(val, (float)(char)right.getValue(), result);
                    break;
                case Variant.VAR_BOOL:
                    int boolVal = Util.booleanToInt((bool)right.getValue());
                    // The long is cast to float, which keeps about seven significant digits, so
                    // 16777217 becomes 16777216 before the boolean's integer is subtracted.
                    Util.subtract((float)val, boolVal, result);
                    break;
                case Variant.VAR_INTEGER:
                    // Through BigInteger, long.MinValue - 1 gives -9223372036854775809 instead of
                    // wrapping.
                    System.Numerics.BigInteger subBigInt1 = System.Numerics.BigInteger.Subtract(System.Numerics.BigInteger.Parse(val.ToString()), (System.Numerics.BigInteger)right.getValue());
                    result.setObject((System.Numerics.BigInteger)subBigInt1, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_DOUBLE:
                    // The long's text parses exactly into decimal, so 10 - 0.25m gives 9.75m.
                    result.setObject((decimal)(decimal.Parse(val.ToString()) - ((decimal)right.getValue())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_STRING2:
                    // Convert.ToDecimal(long) is exact, so 10 - "2.5" gives 7.5m.
                    result.setObject(decimal.Subtract(Convert.ToDecimal(val), decimal.Parse((string)right.getValue())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_TIME:
                    Util.subtract(val, GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    // The float operand is reduced to a long by longValue, so its fraction is
                    // dropped first. For example 10 - 2.7 is computed as 10 - 2 if longValue
                    // truncates.
                    Util.subtract(val, right.longValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    left.subtract((Variant)right.getValue(), result);
                    break;
                case Variant.VAR_NULL:
                    result.setVariant(left);
                    break;
                default:
                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    break;
            }
        }

        /// <summary>
        /// Bitwise XOR with a long left operand. 12 ^ 10 gives 6; a decimal operand loses its
        /// fraction, and a text operand must be whole-number text or the parse throws.
        /// </summary>
        public override void xor(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_INTEGER);
            long val = (long)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }

            switch (right.getVt())
            {
                case Variant.VAR_CHAR:
                    Util.xor(val, (char)right.getValue(), result);
                    break;
                case Variant.VAR_BOOL:
                    int boolVal = Util.booleanToInt((bool)right.getValue());
                    Util.xor(val, boolVal, result);
                    break;
                case Variant.VAR_INTEGER:
                    // Two's complement rules apply, so -1 ^ 5 gives -6 and 12 ^ 10 gives 6.
                    System.Numerics.BigInteger xorBigInt1 = System.Numerics.BigInteger.Parse(val.ToString()) ^ (System.Numerics.BigInteger)right.getValue();
                    result.setObject((System.Numerics.BigInteger)xorBigInt1, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_DOUBLE:
                    // The decimal is truncated toward zero first, so 12 ^ -2.5m works as 12 ^ -2
                    // and gives -14.
                    System.Numerics.BigInteger xorBigInt2 = System.Numerics.BigInteger.Parse(val.ToString()) ^ (System.Numerics.BigInteger)(decimal)right.getValue();
                    result.setObject((System.Numerics.BigInteger)xorBigInt2, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_STRING2:
                    // 6 ^ "3" gives 5, tagged VAR_INTEGER.
                    System.Numerics.BigInteger xorBigInt3 = System.Numerics.BigInteger.Parse(val.ToString()) ^ System.Numerics.BigInteger.Parse((string)right.getValue());
                    result.setObject((System.Numerics.BigInteger)xorBigInt3, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_TIME:
                    Util.xor(val, GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.xor(val, right.longValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    // Pair operands unwrap to their inner Variant and rerun through left.xor.
                    left.xor((Variant)right.getValue(), result);
                    break;
                default:
                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    break;
            }
        }
        #endregion
    }
}
