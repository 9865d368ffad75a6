/*
 * Implements the binary operators for a left operand holding a bool. The arithmetic operators turn
 * the left flag into an int with Util.booleanToInt. When the right operand is also a bool (type
 * code 8), they compute the int result directly; otherwise they wrap the int in a new Variant and
 * repeat the operation through it, so the right operand's type decides the rest. The logical
 * operators reduce the right operand to a bool, reading it directly for code 8 and through
 * booleanValue() otherwise, and store a bool. mod has its own per-type switch instead of
 * delegating, and a right type code of 512 or more makes any method return without writing result.
 */
using System;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarBoolean : VarBase
    {
        public override void add(Variant left, Variant right, Variant result)
        {
            // The cast runs before the type-code check, so left must hold a boxed bool on every
            // call.
            int leftValue = Util.booleanToInt((bool)left.getValue());
            if (right.getVt() >= 512)
            {
                return;
            }
            if (right.getVt() == 8)
            {
                bool value = (bool)right.getValue();
                // The sum is stored as an int, not a bool, built from the ints that booleanToInt
                // gives for each flag.
                result.setInt(leftValue + Util.booleanToInt(value));
                return;
            }
            // For any other right type, the left int goes into a fresh Variant and Variant.add is
            // called on it, so the addition continues with an int left operand instead of a bool.
            Variant a = new Variant();
            a.setInt(leftValue);
            a.add(right, result);
        }

        public override void and(Variant left, Variant right, Variant result)
        {
            bool leftFlag = (bool)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            bool b;
            if (right.getVt() == 8)
            {
                b = (bool)right.getValue();
            }
            else
            {
                // booleanValue() decides how a non-bool right operand counts as true or false.
                b = right.booleanValue();
            }
            result.setBoolean(leftFlag && b);
        }

        public override void divide(Variant left, Variant right, Variant result)
        {
            int leftValue = Util.booleanToInt((bool)left.getValue());
            if (right.getVt() >= 512)
            {
                return;
            }
            if (right.getVt() == 8)
            {
                int divisor = Util.booleanToInt((bool)right.getValue());
                // A zero divisor goes to ExprErr.Div0 and is never passed to int division.
                if (divisor != 0)
                {
                    result.setInt(leftValue / divisor);
                    return;
                }
                ExprErr.goError(ExprErr.Div0, null);
                return;
            }
            Variant a = new Variant();
            a.setInt(leftValue);
            a.divide(right, result);
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            int leftValue = Util.booleanToInt((bool)left.getValue());
            if (right.getVt() >= 512)
            {
                return;
            }
            switch (right.getVt())
            {
                case 7:
                    {
                        // A char right operand is taken as its UTF-16 code, so 'A' becomes 65.
                        int charCode = (int)((char)right.getValue());
                        Util.mod(leftValue, charCode, result);
                        return;
                    }
                case 8:
                    {
                        int rightValue = Util.booleanToInt((bool)right.getValue());
                        Util.mod(leftValue, rightValue, result);
                        return;
                    }
                case 9:
                    {
                        // The left int is moved into BigInteger by parsing its decimal text, and
                        // the remainder is stored under code 9.
                        System.Numerics.BigInteger bigInteger = System.Numerics.BigInteger.Parse(leftValue.ToString()) % (System.Numerics.BigInteger)right.getValue();
                        result.setObject(bigInteger, 9);
                        return;
                    }
                case 10:
                    {
                        double d = right.doubleValue();
                        Util.mod((double)leftValue, d, result);
                        return;
                    }
                case 11:
                    {
                        // A code-11 value is tried as a number: isNumeric fills variant when it
                        // succeeds, and mod calls itself with that value as the right operand;
                        // otherwise ExprErr.BadValue is raised.
                        Variant variant = new Variant();
                        if (right.isNumeric(variant))
                        {
                            this.mod(left, variant, result);
                            return;
                        }
                        else
                        {
                            ExprErr.goError(ExprErr.BadValue, Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Resource.SubSystemType.BASE, new object[0]));
                            return;
                        }
                    }
                case 12:
                    {
                        // A DateTime is reduced to the millisecond count from VarBase.GetTotolMillSeconds before
                        // the remainder is taken.
                        long milliseconds = VarBase.GetTotolMillSeconds((DateTime)right.getValue());
                        Util.mod((long)leftValue, milliseconds, result);
                        return;
                    }
                case 13:
                    {
                        double d = right.doubleValue();
                        Util.mod((double)leftValue, d, result);
                        return;
                    }
                case 15:
                    // Code 15 holds a nested Variant, and the remainder is taken again with that
                    // inner value as the right operand and the original left.
                    left.mod((Variant)right.getValue(), result);
                    return;
                case 17:
                default:
                    ExprErr.goError(ExprErr.BadValue, Resource.ResManager.LoadKDString("不支持该数据类型的运算", "002024030006280", Resource.SubSystemType.BASE, new object[0]));
                    return;
            }
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            if (right.getVt() >= 512)
            {
                return;
            }
            int leftValue = Util.booleanToInt((bool)left.getValue());
            if (right.getVt() == 8)
            {
                bool value = (bool)right.getValue();
                result.setInt(leftValue * Util.booleanToInt(value));
                return;
            }
            // Non-bool right operands continue as an int multiplication, so true times a double
            // goes through the int operand's own rules.
            Variant a = new Variant();
            a.setInt(leftValue);
            a.multiply(right, result);
        }

        public override void or(Variant left, Variant right, Variant result)
        {
            bool leftFlag = (bool)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            bool b;
            if (right.getVt() == 8)
            {
                b = (bool)right.getValue();
            }
            else
            {
                b = right.booleanValue();
            }
            result.setBoolean(leftFlag || b);
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            int leftValue = Util.booleanToInt((bool)left.getValue());
            if (right.getVt() >= 512)
            {
                return;
            }
            if (right.getVt() == 8)
            {
                bool value = (bool)right.getValue();
                result.setInt(leftValue - Util.booleanToInt(value));
                return;
            }
            // As in add, the int form of the flag becomes the left operand, so the right operand's
            // type decides how the difference is computed.
            Variant a = new Variant();
            a.setInt(leftValue);
            a.subtract(right, result);
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            bool leftFlag = (bool)left.getValue();
            if (right.getVt() >= 512)
            {
                return;
            }
            bool b;
            if (right.getVt() == 8)
            {
                b = (bool)right.getValue();
            }
            else
            {
                b = right.booleanValue();
            }
            // This is exclusive or: the result is true only when exactly one flag is true, the
            // same as leftFlag != b.
            result.setBoolean((leftFlag && !b) || (!leftFlag && b));
        }
    }
}
