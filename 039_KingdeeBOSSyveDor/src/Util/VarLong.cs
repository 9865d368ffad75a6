/*
 * Applies the binary operators when the left Variant holds a boxed long. Each method unboxes the
 * left side, switches on the right operand's type code, widens a char or bool to long and passes
 * both operands to the Util helper of the same name, which fills result. Code 12 opens a nested
 * Variant and restarts through left's own method. Mod also takes code 9, casting the left side to
 * double and reading the right side through DoubleValue, and code 10, which goes through IsNumeric
 * and a second Mod call. Other codes below 512 raise BadValue, and codes of 512 or more return
 * without touching result.
 */
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Util
{
    // Token: 0x02000016 RID: 22
    internal class VarLong : VarBase
    {
        // Token: 0x0600004C RID: 76 RVA: 0x00002BD1 File Offset: 0x00000DD1
        // Token: 0x0600004D RID: 77 RVA: 0x00002BD5 File Offset: 0x00000DD5
        // Token: 0x0600004E RID: 78 RVA: 0x00002BE0 File Offset: 0x00000DE0
        protected internal override void Add(Variant left, Variant right, Variant result)
        {
            // The (long) unbox needs a boxed long exactly; an int in the box throws
            // InvalidCastException.
            long a = (long)left.GetValue();
            if (right.GetVt() < 512)
            {
                // Codes without a case leave the switch and reach the BadValue call after it.
                switch (right.GetVt())
                {
                    case 7:
                        // The char is unboxed first and then widened, because casting the boxed
                        // char straight to long would throw. 'A' arrives as 65L.
                        Util.Add(a, (long)((char)right.GetValue()), result);
                        return;
                    case 8:
                        {
                            // BooleanToInt returns an int, which is widened so that the long
                            // overload of Util.Add is chosen.
                            int num = Util.BooleanToInt((bool)right.GetValue());
                            Util.Add(a, (long)num, result);
                            return;
                        }
                    case 12:
                        // A nested Variant is opened and the addition restarts through left.Add,
                        // with left still on the left side.
                        left.Add((Variant)right.GetValue(), result);
                        return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x0600004F RID: 79 RVA: 0x00002C30 File Offset: 0x00000E30
        protected internal override void Subtract(Variant left, Variant right, Variant result)
        {
            // The order stays left minus right: a long 100 minus 'A' becomes Util.Subtract(100L,
            // 65L, result).
            long a = (long)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case 7:
                        Util.Subtract(a, (long)((char)right.GetValue()), result);
                        return;
                    case 8:
                        {
                            int num = Util.BooleanToInt((bool)right.GetValue());
                            Util.Subtract(a, (long)num, result);
                            return;
                        }
                    case 12:
                        // The inner Variant keeps the right-hand position, so the subtraction
                        // order does not change after unwrapping.
                        left.Subtract((Variant)right.GetValue(), result);
                        return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000050 RID: 80 RVA: 0x00002C80 File Offset: 0x00000E80
        protected internal override void Multiply(Variant left, Variant right, Variant result)
        {
            // Both factors reach Util.Multiply as long, and that helper writes the product into
            // result.
            long a = (long)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case 7:
                        Util.Multiply(a, (long)((char)right.GetValue()), result);
                        return;
                    case 8:
                        {
                            int num = Util.BooleanToInt((bool)right.GetValue());
                            Util.Multiply(a, (long)num, result);
                            return;
                        }
                    case 12:
                        left.Multiply((Variant)right.GetValue(), result);
                        return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000051 RID: 81 RVA: 0x00002CD0 File Offset: 0x00000ED0
        protected internal override void Divide(Variant left, Variant right, Variant result)
        {
        }

        // Token: 0x06000052 RID: 82 RVA: 0x00002D58 File Offset: 0x00000F58
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
            // Mod accepts more right-hand codes than the other operators in this class: 9 and 10
            // are added to the char, bool and nested-Variant cases.
            long a = (long)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case 7:
                        Util.Mod(a, (long)((char)right.GetValue()), result);
                        return;
                    case 8:
                        {
                            int num = Util.BooleanToInt((bool)right.GetValue());
                            Util.Mod(a, (long)num, result);
                            return;
                        }
                    case 9:
                        // For code 9 the long is cast to double before Util.Mod. Values larger
                        // than 2^53 in magnitude are rounded by that cast, so 2^53 + 1 is taken as
                        // 2^53 and the remainder is computed on the rounded value.
                        Util.Mod((double)a, right.DoubleValue(), result);
                        return;
                    case 10:
                        {
                            // IsNumeric fills a fresh Variant from the code-10 operand. On
                            // success, Mod is re-entered with that value, so the converted operand
                            // is dispatched by its own type code.
                            var variant = new Variant();
                            if (right.IsNumeric(variant))
                            {
                                Mod(left, variant, result);
                                return;
                            }
                            // A code-10 operand that is not numeric raises BadValue. If goError
                            // returns, the return skips the shared error call after the switch.
                            ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
                            return;
                        }
                    case 12:
                        left.Mod((Variant)right.GetValue(), result);
                        return;
                }
                // Reached for codes below 512 that have no case in the switch above.
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000053 RID: 83 RVA: 0x00002ED8 File Offset: 0x000010D8
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            // And widens char and bool operands to long so that Util.And always gets two long
            // operands.
            long a = (long)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case 7:
                        Util.And(a, (long)((char)right.GetValue()), result);
                        return;
                    case 8:
                        {
                            int num = Util.BooleanToInt((bool)right.GetValue());
                            Util.And(a, (long)num, result);
                            return;
                        }
                    case 12:
                        left.And((Variant)right.GetValue(), result);
                        return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000054 RID: 84 RVA: 0x00002F28 File Offset: 0x00001128
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            // Or handles the same cases as And, with Util.Or doing the work on the two long
            // operands.
            long a = (long)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case 7:
                        Util.Or(a, (long)((char)right.GetValue()), result);
                        return;
                    case 8:
                        {
                            int num = Util.BooleanToInt((bool)right.GetValue());
                            Util.Or(a, (long)num, result);
                            return;
                        }
                    case 12:
                        left.Or((Variant)right.GetValue(), result);
                        return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000055 RID: 85 RVA: 0x00002F78 File Offset: 0x00001178
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            // Xor uses the same three cases. Only Mod in this class adds codes 9 and 10.
            long a = (long)left.GetValue();
            if (right.GetVt() < 512)
            {
                switch (right.GetVt())
                {
                    case 7:
                        Util.Xor(a, (long)((char)right.GetValue()), result);
                        return;
                    case 8:
                        {
                            int num = Util.BooleanToInt((bool)right.GetValue());
                            Util.Xor(a, (long)num, result);
                            return;
                        }
                    case 12:
                        // Each nested Variant layer costs one extra call through left.Xor before a
                        // plain right operand is reached.
                        left.Xor((Variant)right.GetValue(), result);
                        return;
                }
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型的运算", "002410030020924", SubSystemType.MOB, new object[0]));
            }
        }
    }
}
