/*
 * Implements the binary operators for a Variant whose left value is a boxed short. Each method
 * unboxes the short, widens it to int, and then dispatches on the right operand's type code
 * exactly as the int handler does. Char and bool operands become ints and go to the int overloads
 * of the Util helpers, which fill result. Code 12 unwraps a nested Variant and restarts through
 * left's own method. Mod also handles code 9 through DoubleValue and code 10 through IsNumeric.
 * Other codes below 512 raise BadValue, and codes of 512 or more return without writing result.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Util
{
    // Token: 0x02000019 RID: 25
    internal class VarShort : VarBase
    {
        // Token: 0x06000071 RID: 113 RVA: 0x000030FC File Offset: 0x000012FC
        protected internal override void Add(Variant left, Variant right, Variant result)
        {
            // A boxed short must be unboxed as short. Casting the object straight to int would
            // throw InvalidCastException, so the value is unboxed first and then widened.
            int a = (int)((short)left.GetValue());
            // Right type codes of 512 or more skip every branch, and result is left as it was.
            if (right.GetVt() < 512)
            {
                int vt = right.GetVt();
                if (vt != 7)
                {
                    // Code 8 holds a bool; Util.BooleanToInt turns it into an int so both operands
                    // share the int overload of Util.Add.
                    if (vt == 8)
                    {
                        int b = Util.BooleanToInt((bool)right.GetValue());
                        Util.Add(a, b, result);
                        return;
                    }
                    if (vt == 12)
                    {
                        // Code 12 wraps another Variant, and the addition restarts through
                        // left.Add with the inner value on the right.
                        left.Add((Variant)right.GetValue(), result);
                        return;
                    }
                }
                else
                {
                    // The char is widened to its code unit, so a short 30000 plus 'A' reaches
                    // Util.Add as (30000, 65). Both operands are int at this point, not short.
                    Util.Add(a, (int)((char)right.GetValue()), result);
                    return;
                }
                // Reached for codes below 512 other than 7, 8 and 12. goError receives BadValue
                // with a localized message looked up by resource key.
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000072 RID: 114 RVA: 0x000031D0 File Offset: 0x000013D0
        protected internal override void Subtract(Variant left, Variant right, Variant result)
        {
            // Subtract keeps the left-minus-right order. A short -5 widened to int stays -5 before
            // it reaches Util.Subtract.
            int a = (int)((short)left.GetValue());
            if (right.GetVt() < 512)
            {
                int vt = right.GetVt();
                if (vt != 7)
                {
                    if (vt == 8)
                    {
                        int b = Util.BooleanToInt((bool)right.GetValue());
                        Util.Subtract(a, b, result);
                        return;
                    }
                    if (vt == 12)
                    {
                        // The inner Variant is kept on the right so the subtraction order is
                        // preserved.
                        left.Subtract((Variant)right.GetValue(), result);
                        return;
                    }
                }
                else
                {
                    Util.Subtract(a, (int)((char)right.GetValue()), result);
                    return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000073 RID: 115 RVA: 0x000032A4 File Offset: 0x000014A4
        protected internal override void Multiply(Variant left, Variant right, Variant result)
        {
            // Multiply uses the same branches, and Util.Multiply receives two int factors derived
            // from the short and the right operand.
            int a = (int)((short)left.GetValue());
            if (right.GetVt() < 512)
            {
                int vt = right.GetVt();
                if (vt != 7)
                {
                    if (vt == 8)
                    {
                        int b = Util.BooleanToInt((bool)right.GetValue());
                        Util.Multiply(a, b, result);
                        return;
                    }
                    if (vt == 12)
                    {
                        left.Multiply((Variant)right.GetValue(), result);
                        return;
                    }
                }
                else
                {
                    Util.Multiply(a, (int)((char)right.GetValue()), result);
                    return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000074 RID: 116 RVA: 0x0000336C File Offset: 0x0000156C
        protected internal override void Divide(Variant left, Variant right, Variant result)
        {
        }

        // Token: 0x06000075 RID: 117 RVA: 0x000033F4 File Offset: 0x000015F4
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
            // Mod accepts codes 9 and 10 on the right as well as 7, 8 and 12.
            int a = (int)((short)left.GetValue());
            if (right.GetVt() < 512)
            {
                int vt = right.GetVt();
                if (vt != 7)
                {
                    if (vt != 8)
                    {
                        if (vt != 9)
                        {
                            if (vt == 10)
                            {
                                // IsNumeric fills this fresh Variant from a code-10 operand. On
                                // success, Mod reruns with it, so the converted value is
                                // dispatched by its own type code.
                                var variant = new Variant();
                                if (right.IsNumeric(variant))
                                {
                                    Mod(left, variant, result);
                                    return;
                                }
                                // A code-10 operand that IsNumeric rejects raises BadValue. If
                                // goError returns, the return keeps the final error call from
                                // running as well.
                                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
                                return;
                            }
                            if (vt == 12)
                            {
                                left.Mod((Variant)right.GetValue(), result);
                                return;
                            }
                        }
                        else
                        {
                            // For code 9 the widened short goes to Util.Mod together with the
                            // double from DoubleValue.
                            Util.Mod(a, right.DoubleValue(), result);
                            return;
                        }
                    }
                    else
                    {
                        // A bool divisor is mapped through Util.BooleanToInt before Util.Mod
                        // receives it.
                        int b = Util.BooleanToInt((bool)right.GetValue());
                        Util.Mod(a, b, result);
                        return;
                    }
                }
                else
                {
                    Util.Mod(a, (int)((char)right.GetValue()), result);
                    return;
                }
                // Reached for codes below 512 other than 7, 8, 9, 10 and 12.
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000076 RID: 118 RVA: 0x00003564 File Offset: 0x00001764
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            // And works on the widened int value of the short, with bool and char operands
            // converted to int first.
            int a = (int)((short)left.GetValue());
            if (right.GetVt() < 512)
            {
                int vt = right.GetVt();
                if (vt != 7)
                {
                    if (vt == 8)
                    {
                        int b = Util.BooleanToInt((bool)right.GetValue());
                        Util.And(a, b, result);
                        return;
                    }
                    if (vt == 12)
                    {
                        left.And((Variant)right.GetValue(), result);
                        return;
                    }
                }
                else
                {
                    Util.And(a, (int)((char)right.GetValue()), result);
                    return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000077 RID: 119 RVA: 0x00003638 File Offset: 0x00001838
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            // Or repeats the And branches and hands the two int operands to Util.Or.
            int a = (int)((short)left.GetValue());
            if (right.GetVt() < 512)
            {
                int vt = right.GetVt();
                if (vt != 7)
                {
                    if (vt == 8)
                    {
                        int b = Util.BooleanToInt((bool)right.GetValue());
                        Util.Or(a, b, result);
                        return;
                    }
                    if (vt == 12)
                    {
                        left.Or((Variant)right.GetValue(), result);
                        return;
                    }
                }
                else
                {
                    Util.Or(a, (int)((char)right.GetValue()), result);
                    return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000078 RID: 120 RVA: 0x0000370C File Offset: 0x0000190C
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            // Xor uses the same three right-hand cases. Any other code below 512 ends in BadValue.
            int a = (int)((short)left.GetValue());
            if (right.GetVt() < 512)
            {
                int vt = right.GetVt();
                if (vt != 7)
                {
                    if (vt == 8)
                    {
                        int b = Util.BooleanToInt((bool)right.GetValue());
                        Util.Xor(a, b, result);
                        return;
                    }
                    if (vt == 12)
                    {
                        // Each nested Variant layer costs one extra call through left.Xor before a
                        // plain operand is dispatched.
                        left.Xor((Variant)right.GetValue(), result);
                        return;
                    }
                }
                else
                {
                    Util.Xor(a, (int)((char)right.GetValue()), result);
                    return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }
    }
}
