/*
 * Carries out arithmetic and bitwise operators for a Variant whose left operand holds a float,
 * choosing the conversion by the right operand's type code. The operator methods unbox the float,
 * return without writing result when the right type code is 512 or more, and otherwise switch on
 * the right type. Chars, booleans (through Util.booleanToInt), BigInteger values, time values and
 * floats go to the matching Util method. Decimal and text operands are computed here as decimal or
 * BigInteger and written to result with an explicit type tag. A pair operand is unwrapped and
 * passed back to left's own operator method, and unsupported types raise ExprErr.BadValue with a
 * localized message; the caller supplies result and reads it after the call.
 */
using System;
using System.Diagnostics;
namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    /// <summary>
    /// 浮点数型Variant数据的操作
    /// 
    /// 实现步骤:
    /// 1>根据给出的left类型和right类型，调用Util相应运算的方法
    /// 
    /// </summary>

    public class VarFloat : VarBase
    {
        #region VarBase 成员

        /// <summary>
        /// Adds right to the float in left. Decimal and numeric-text sums are built as decimal and
        /// tagged VAR_DOUBLE. A null right operand copies left into result, so 2.5 + null gives
        /// 2.5.
        /// </summary>
        public override void add(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_FLOAT);
            // Unboxing needs the boxed object to be exactly a float, otherwise it throws
            // InvalidCastException; the Debug.Assert above checks only the type code and is
            // dropped from release builds.
            float val = (float)left.getValue();
            // Right type codes of 512 or more leave result untouched and raise no error, so the
            // caller keeps whatever result held before the call.
            if (right.getVt() >= 512)
            {
                return;
            }

            switch (right.getVt())
            {
                case Variant.VAR_CHAR:
                    Util.add(val, (char)right.getValue(), result);
                    break;
                case Variant.VAR_BOOL:
                    // The boolean is turned into an integer by Util.booleanToInt before Util.add
                    // runs with the float.
                    int boolVal = Util.booleanToInt((bool)right.getValue());
                    Util.add(val, boolVal, result);
                    break;
                case Variant.VAR_INTEGER:
                    // The BigInteger reaches float.Parse as text, which keeps about seven
                    // significant digits, so 123456789 becomes 123456792 before the addition.
                    Util.add(val, float.Parse(((System.Numerics.BigInteger)right.getValue()).ToString()), result);
                    break;
                case Variant.VAR_DOUBLE:
                    // Convert.ToDecimal rounds the float to at most seven significant digits. So
                    // 0.1f enters as 0.1m, and 0.1f + 2.5m gives exactly 2.6m rather than carrying
                    // float noise.
                    result.setObject((decimal)((decimal)right.getValue() + Convert.ToDecimal(val)), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_STRING2:
                    // decimal.Parse uses the current culture and throws FormatException on
                    // non-numeric text. The sum is tagged VAR_DOUBLE, not as text.
                    result.setObject(decimal.Add(decimal.Parse((string)right.getValue()), Convert.ToDecimal(val)), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_TIME:
                    // The DateTime is reduced to a number by GetTotolMillSeconds and then cast to
                    // float, which keeps only about seven significant digits of a large count.
                    Util.add(val, (float)GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.add(val, right.floatValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    // The pair's inner Variant is unwrapped and handed to left.add, so the
                    // operation runs again with the wrapped value as the right operand.
                    left.add((Variant)right.getValue(), result);
                    break;
                case Variant.VAR_NULL:
                    // In this class only add, multiply and subtract handle VAR_NULL. Here result
                    // takes left's whole value through setVariant.
                    result.setVariant(left);
                    break;
                default:
                    // ExprErr.goError reports the BadValue code with a message loaded through
                    // ResManager.LoadKDString by its resource key.
                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    break;
            }
        }

        /// <summary>
        /// Bitwise AND with a float left operand. Char, boolean, integer, time and float operands
        /// go to Util.and. Decimal and text operands are combined here as BigInteger and tagged
        /// VAR_INTEGER. No case handles VAR_NULL, so a null right operand reaches the default
        /// branch and reports BadValue.
        /// </summary>
        public override void and(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_FLOAT);
            float val = (float)left.getValue();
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
                    // The BigInteger is narrowed to float through its text first. Integers above
                    // 16777216 may then lose their low bits before Util.and sees them.
                    Util.and(val, float.Parse(((System.Numerics.BigInteger)right.getValue()).ToString()), result);
                    break;
                case Variant.VAR_DOUBLE:
                    // The left side is turned into text and parsed by BigInteger.Parse, which
                    // accepts only whole-number text, so a left value of 2.5 makes the parse throw
                    // FormatException. The decimal's fraction is dropped by the cast; 6 & 3 gives 2.
                    System.Numerics.BigInteger andBigInt2 = System.Numerics.BigInteger.Parse(val.ToString()) & (System.Numerics.BigInteger)(decimal)right.getValue();
                    result.setObject((System.Numerics.BigInteger)andBigInt2, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_STRING2:
                    // Both sides go through BigInteger.Parse, so the float's text must have no
                    // fraction and the right text must be a whole number. 6f & "3" gives 2, while
                    // "3.5" throws FormatException.
                    System.Numerics.BigInteger andBigInt3 = System.Numerics.BigInteger.Parse(val.ToString()) & System.Numerics.BigInteger.Parse((string)right.getValue());
                    result.setObject((System.Numerics.BigInteger)andBigInt3, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_TIME:
                    Util.and(val, (float)GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.and(val, right.floatValue(), result);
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
        /// Remainder with a float left operand. Integer, decimal and float operands are read
        /// through right's floatValue or doubleValue accessors rather than unboxed. Numeric text is
        /// converted by isNumeric, and the method then calls itself with the converted value. A
        /// null right operand reports BadValue because no case handles it.
        /// </summary>
        public override void mod(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_FLOAT);
            float val = (float)left.getValue();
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
                    // Unlike add, the BigInteger is read through right.floatValue() rather than
                    // parsed from its text.
                    Util.mod(val, right.floatValue(), result);
                    break;
                case Variant.VAR_DOUBLE:
                    // The decimal is read as a double through doubleValue, so Util.mod receives a
                    // double rather than a decimal.
                    Util.mod(val, right.doubleValue(), result);
                    break;
                case Variant.VAR_STRING2:// 1+"3"
                    // tempVar receives the converted number only when isNumeric succeeds; the
                    // recursive call then dispatches on the type isNumeric gave tempVar.
                    Variant tempVar = new Variant();
                    //用string的核心判断，内部转换
                    if (right.isNumeric(tempVar))
                    {
                        mod(left, tempVar, result);
                    }
                    else
                    {
                        ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    }
                    break;
                case Variant.VAR_TIME:
                    // The time goes through GetTotolMillSeconds and a float cast, as in the other
                    // operators of this class.
                    Util.mod(val, (float)GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.mod(val, right.floatValue(), result);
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
        /// Multiplication with a float left operand. Decimal and text operands are multiplied as
        /// decimal and tagged VAR_DOUBLE. A null right operand copies left, so 3.5 * null gives 3.5
        /// rather than zero or an error.
        /// </summary>
        public override void multiply(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_FLOAT);
            float val = (float)left.getValue();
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
                    Util.multiply(val, float.Parse(((System.Numerics.BigInteger)right.getValue()).ToString()), result);
                    break;
                case Variant.VAR_DOUBLE:
                    // The float enters as decimal through Convert.ToDecimal, rounded to seven
                    // significant digits, so 0.1f * 3m gives exactly 0.3m.
                    result.setObject((decimal)(Convert.ToDecimal(val) * ((decimal)right.getValue())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_STRING2:
                    // The text is parsed with decimal.Parse, so 4f times "2.5" gives 10.0m, tagged
                    // VAR_DOUBLE.
                    result.setObject(decimal.Multiply(Convert.ToDecimal(val), decimal.Parse((string)right.getValue())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_TIME:
                    Util.multiply(val, (float)GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.multiply(val, right.floatValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    // Pair operands are unwrapped and multiplied again through left.multiply with
                    // the inner Variant.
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
        /// Bitwise OR with a float left operand. The decimal and text branches turn the float into
        /// BigInteger through its text, as and does, and tag the result VAR_INTEGER; 4f | 3m gives
        /// 7. A null right operand reports BadValue.
        /// </summary>
        public override void or(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_FLOAT);
            float val = (float)left.getValue();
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
                    Util.or(val, float.Parse(((System.Numerics.BigInteger)right.getValue()).ToString()), result);
                    break;
                case Variant.VAR_DOUBLE:
                    System.Numerics.BigInteger orBigInt2 = System.Numerics.BigInteger.Parse(val.ToString()) | (System.Numerics.BigInteger)(decimal)right.getValue();
                    result.setObject((System.Numerics.BigInteger)orBigInt2, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_STRING2:
                    // The right text must be whole-number text. 4f | "1" gives 5, while "1.5"
                    // makes BigInteger.Parse throw FormatException.
                    System.Numerics.BigInteger orBigInt3 = System.Numerics.BigInteger.Parse(val.ToString()) | System.Numerics.BigInteger.Parse((string)right.getValue());
                    result.setObject((System.Numerics.BigInteger)orBigInt3, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_TIME:
                    Util.or(val, (float)GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.or(val, right.floatValue(), result);
                    break;
                case Variant.VAR_PAIR:
                    left.or((Variant)right.getValue(), result);
                    break;
                default:
                    ExprErr.goError(ExprErr.BadValue, Kingdee.BOS.Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Kingdee.BOS.Resource.SubSystemType.BOS));
                    break;
            }
        }

        /// <summary>
        /// Subtraction with a float left operand, with the float always as the minuend. Decimal and
        /// text differences are tagged VAR_DOUBLE. A null right operand copies left, so 5.5 - null
        /// gives 5.5.
        /// </summary>
        public override void subtract(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_FLOAT);
            float val = (float)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }

            switch (right.getVt())
            {
                case Variant.VAR_CHAR:
                    Util.subtract(val, (char)right.getValue(), result);
                    break;
                case Variant.VAR_BOOL:
                    int boolVal = Util.booleanToInt((bool)right.getValue());
                    Util.subtract(val, boolVal, result);
                    break;
                case Variant.VAR_INTEGER:
                    Util.subtract(val, float.Parse(((System.Numerics.BigInteger)right.getValue()).ToString()), result);
                    break;
                case Variant.VAR_DOUBLE:
                    // Here the float reaches decimal through its text rather than
                    // Convert.ToDecimal, so 2.5f - 1m gives 1.5m. decimal.Parse's default style
                    // rejects exponent text such as 1E+10, which float.ToString produces for large
                    // magnitudes, and throws FormatException.
                    result.setObject((decimal)(decimal.Parse(val.ToString())- ((decimal)right.getValue())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_STRING2:
                    // Convert.ToDecimal(1f) is 1m, so 1f - "0.25" gives 0.75m.
                    result.setObject(decimal.Subtract(Convert.ToDecimal(val), decimal.Parse((string)right.getValue())), Variant.VAR_DOUBLE);
                    break;
                case Variant.VAR_TIME:
                    Util.subtract(val, (float)GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.subtract(val, right.floatValue(), result);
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
        /// Bitwise XOR with a float left operand, built like or. Decimal and text operands give
        /// BigInteger results tagged VAR_INTEGER, so 6f ^ 3m gives 5. A null right operand reports
        /// BadValue.
        /// </summary>
        public override void xor(Variant left, Variant right, Variant result)
        {
            Debug.Assert(left.getVt() == Variant.VAR_FLOAT);
            float val = (float)left.getValue();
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
                    Util.xor(val, float.Parse(((System.Numerics.BigInteger)right.getValue()).ToString()), result);
                    break;
                case Variant.VAR_DOUBLE:
                    // The cast from decimal to BigInteger drops the fraction, so 6f ^ 3.9m works
                    // as 6 ^ 3 and gives 5.
                    System.Numerics.BigInteger xorBigInt2 = System.Numerics.BigInteger.Parse(val.ToString()) ^ (System.Numerics.BigInteger)(decimal)right.getValue();
                    result.setObject((System.Numerics.BigInteger)xorBigInt2, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_STRING2:
                    System.Numerics.BigInteger xorBigInt3 = System.Numerics.BigInteger.Parse(val.ToString()) ^ System.Numerics.BigInteger.Parse((string)right.getValue());
                    result.setObject((System.Numerics.BigInteger)xorBigInt3, Variant.VAR_INTEGER);
                    break;
                case Variant.VAR_TIME:
                    Util.xor(val, (float)GetTotolMillSeconds((DateTime)right.getValue()), result);
                    break;
                case Variant.VAR_FLOAT:
                    Util.xor(val, right.floatValue(), result);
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
