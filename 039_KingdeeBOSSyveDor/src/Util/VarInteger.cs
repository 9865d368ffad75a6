/*
 * Implements the binary operators for a Variant whose left value is a boxed int. Each method
 * unboxes the left side, branches on the right operand's type code from GetVt, turns a char or
 * bool operand into an int, and passes both to the Util helper of the same name, which writes into
 * result. A right operand of code 12 holds a nested Variant, so the call goes back through left's
 * own method with the inner value. Mod also accepts codes 9 and 10. Other codes below 512 raise
 * BadValue through ExprErr.goError, and codes of 512 or more return without writing result.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Util
{
    // Token: 0x02000015 RID: 21
    internal class VarInteger : VarBase
    {
        // Token: 0x06000043 RID: 67 RVA: 0x00002500 File Offset: 0x00000700
        protected internal override void Add(Variant left, Variant right, Variant result)
        {
            // Unboxing must match the boxed type exactly, so this only works when left really
            // holds an int; a boxed short or long here throws InvalidCastException.
            int a = (int)left.GetValue();
            // All of the dispatch sits inside this test. For a right type code of 512 or more
            // nothing runs, and result keeps whatever it already held.
            if (right.GetVt() < 512)
            {
                int vt = right.GetVt();
                // The nested ifs act as a switch. Code 7 goes to the else branch, codes 8 and 12
                // return early, and every other code falls to the error call.
                if (vt != 7)
                {
                    if (vt == 8)
                    {
                        // Code 8 is unboxed as a bool and mapped to an int by Util.BooleanToInt,
                        // so the int overload of Util.Add can take it.
                        int b = Util.BooleanToInt((bool)right.GetValue());
                        Util.Add(a, b, result);
                        return;
                    }
                    if (vt == 12)
                    {
                        // Code 12 wraps another Variant. The wrapper is opened and Add is called
                        // on left itself with the inner Variant, so the operation starts again
                        // with the inner value as the right operand.
                        left.Add((Variant)right.GetValue(), result);
                        return;
                    }
                }
                else
                {
                    // Code 7 is unboxed as a char and widened to its UTF-16 code unit, so 5 + 'A'
                    // reaches Util.Add(5, 65, result).
                    Util.Add(a, (int)((char)right.GetValue()), result);
                    return;
                }
                // Reached for every code below 512 other than 7, 8 and 12. goError gets the
                // BadValue code and a localized message looked up by its resource key.
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000044 RID: 68 RVA: 0x000025D0 File Offset: 0x000007D0
        protected internal override void Subtract(Variant left, Variant right, Variant result)
        {
            // The dispatch matches Add, and Util.Subtract takes the int left operand first, so the
            // order stays left minus right: 10 - 'A' becomes Util.Subtract(10, 65, result).
            int a = (int)left.GetValue();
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
                        // The unwrapped inner Variant stays on the right of left.Subtract, which
                        // keeps the order of the subtraction.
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

        // Token: 0x06000045 RID: 69 RVA: 0x000026A0 File Offset: 0x000008A0
        protected internal override void Multiply(Variant left, Variant right, Variant result)
        {
            // Multiplication uses the same type-code branches, and Util.Multiply receives both
            // factors as int.
            int a = (int)left.GetValue();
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

        // Token: 0x06000046 RID: 70 RVA: 0x00002768 File Offset: 0x00000968
        protected internal override void Divide(Variant left, Variant right, Variant result)
        {
        }

        // Token: 0x06000047 RID: 71 RVA: 0x000027F0 File Offset: 0x000009F0
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
            // Mod is the only operator in this class that also accepts codes 9 and 10 on the
            // right, so its branches nest one level deeper.
            int a = (int)left.GetValue();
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
                                // Code 10 goes through IsNumeric, which is given a fresh Variant
                                // to fill.
                                var variant = new Variant();
                                if (right.IsNumeric(variant))
                                {
                                    // When the conversion succeeds, Mod runs again with the
                                    // converted Variant as the right side, and that second pass
                                    // branches on the converted value's own type code.
                                    Mod(left, variant, result);
                                    return;
                                }
                                // A code-10 value that IsNumeric rejects raises BadValue. If
                                // goError returns, the return that follows keeps the shared error
                                // call below from running a second time.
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
                            // Code 9 is read through DoubleValue, so the int left and a double
                            // right go to a Util.Mod overload whose second argument is a double.
                            Util.Mod(a, right.DoubleValue(), result);
                            return;
                        }
                    }
                    else
                    {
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

        // Token: 0x06000048 RID: 72 RVA: 0x00002960 File Offset: 0x00000B60
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            // And passes both sides to Util.And as int. A bool right operand is first mapped
            // through Util.BooleanToInt so it can join the int operation.
            int a = (int)left.GetValue();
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

        // Token: 0x06000049 RID: 73 RVA: 0x00002A30 File Offset: 0x00000C30
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            // Or follows the And pattern: char, bool and nested-Variant operands are handled, and
            // any other code below 512 raises BadValue.
            int a = (int)left.GetValue();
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

        // Token: 0x0600004A RID: 74 RVA: 0x00002B00 File Offset: 0x00000D00
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            // Xor handles the same three right-hand type codes as And and Or.
            int a = (int)left.GetValue();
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
                        // A nested Variant sends the call back through left.Xor with the inner
                        // value, so each call removes one layer of wrapping until a plain operand
                        // is reached.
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
