/*
 * Handles operators whose left Variant holds text. Every method first runs IsNumeric on both
 * sides, each filling a fresh Variant, and when both succeed it applies the numeric operation to
 * the converted values and stores the returned Variant in result. Otherwise Add concatenates and
 * Subtract removes occurrences of the right text, both storing a string result under type code 10,
 * the same code tested for a text right operand. Multiply, Divide, Mod, And, Or and Xor have no
 * text fallback and raise BadValue through ExprErr.goError.
 */
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.Util
{
    // Token: 0x0200001A RID: 26
    internal class VarString : VarBase
    {
        // Token: 0x0600007A RID: 122 RVA: 0x000037EC File Offset: 0x000019EC
        protected internal override void Add(Variant left, Variant right, Variant result)
        {
            var leftNumber = new Variant();
            var rightNumber = new Variant();
            // Because && short-circuits, rightNumber is filled only when the left side converts.
            // "1" + "2" takes the numeric path, while "1" + "x" falls through to concatenation.
            if (left.IsNumeric(leftNumber) && right.IsNumeric(rightNumber))
            {
                // The two-operand Add on Variant returns a new Variant, which SetVariant stores in
                // result.
                result.SetVariant(leftNumber.Add(rightNumber));
            }
            else
            {
                // A text right operand is appended after left's ToString output, so "ab" + "cd"
                // gives "abcd".
                if (right.GetVt() == 10)
                {
                    result.SetObject(left.ToString() + (string)right.GetValue(), 10);
                }
                else
                {
                    // With a non-text right operand the right value's text comes after the left, so
                    // "a" + TRUE gives "aTrue".
                    result.SetObject((string)left.GetValue() + right.ToString(), 10);
                }
            }
        }

        // Token: 0x0600007B RID: 123 RVA: 0x00003894 File Offset: 0x00001A94
        protected internal override void Subtract(Variant left, Variant right, Variant result)
        {
            var leftNumber = new Variant();
            var rightNumber = new Variant();
            // "5" - "2" is handled numerically. Text removal runs only when either side fails
            // IsNumeric.
            if (left.IsNumeric(leftNumber) && right.IsNumeric(rightNumber))
            {
                result.SetVariant(leftNumber.Subtract(rightNumber));
            }
            else
            {
                if (right.GetVt() == 10)
                {
                    // String.Replace removes every non-overlapping occurrence, so "banana" - "an"
                    // gives "ba". An empty right string makes Replace throw ArgumentException.
                    result.SetObject(((string)left.GetValue()).Replace((string)right.GetValue(), ""), 10);
                }
                else
                {
                    // A non-text right operand is matched by the text right.ToString() produces,
                    // so what gets removed depends on how that Variant renders itself.
                    result.SetObject(((string)left.GetValue()).Replace(right.ToString(), ""), 10);
                }
            }
        }

        // Token: 0x0600007C RID: 124 RVA: 0x0000393C File Offset: 0x00001B3C
        protected internal override void Multiply(Variant left, Variant right, Variant result)
        {
            var leftNumber = new Variant();
            var rightNumber = new Variant();
            // Both sides must pass IsNumeric: "3" * "4" is computed numerically, while "3" * "x"
            // raises BadValue.
            if (left.IsNumeric(leftNumber) && right.IsNumeric(rightNumber))
            {
                result.SetVariant(leftNumber.Multiply(rightNumber));
            }
            else
            {
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002410030020927", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x0600007D RID: 125 RVA: 0x000039BC File Offset: 0x00001BBC
        protected internal override void Divide(Variant left, Variant right, Variant result)
        {
            var leftNumber = new Variant();
            var rightNumber = new Variant();
            // Divide converts both sides the same way as Multiply, and the division itself,
            // including any zero divisor, is handled by Divide on the converted Variant.
            if (left.IsNumeric(leftNumber) && right.IsNumeric(rightNumber))
            {
                result.SetVariant(leftNumber.Divide(rightNumber));
            }
            else
            {
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002410030020927", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x0600007E RID: 126 RVA: 0x00003A3C File Offset: 0x00001C3C
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
            var leftNumber = new Variant();
            var rightNumber = new Variant();
            // Mod succeeds only when both texts are numeric. The remainder comes from Mod on the
            // converted values.
            if (left.IsNumeric(leftNumber) && right.IsNumeric(rightNumber))
            {
                result.SetVariant(leftNumber.Mod(rightNumber));
            }
            else
            {
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002410030020927", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x0600007F RID: 127 RVA: 0x00003ABC File Offset: 0x00001CBC
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            var leftNumber = new Variant();
            var rightNumber = new Variant();
            // And requires two numeric texts. A non-numeric string on either side raises BadValue.
            if (left.IsNumeric(leftNumber) && right.IsNumeric(rightNumber))
            {
                result.SetVariant(leftNumber.And(rightNumber));
            }
            else
            {
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002410030020927", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000080 RID: 128 RVA: 0x00003B3C File Offset: 0x00001D3C
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            var leftNumber = new Variant();
            var rightNumber = new Variant();
            // Or converts both sides the same way, and the numeric Or result is stored in result.
            if (left.IsNumeric(leftNumber) && right.IsNumeric(rightNumber))
            {
                result.SetVariant(leftNumber.Or(rightNumber));
            }
            else
            {
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002410030020927", SubSystemType.MOB, new object[0]));
            }
        }

        // Token: 0x06000081 RID: 129 RVA: 0x00003BBC File Offset: 0x00001DBC
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
            var leftNumber = new Variant();
            var rightNumber = new Variant();
            // Xor, like the other non-additive operators, gives text operands only the numeric
            // path.
            if (left.IsNumeric(leftNumber) && right.IsNumeric(rightNumber))
            {
                result.SetVariant(leftNumber.Xor(rightNumber));
            }
            else
            {
                ExprErr.goError(ExprErr.BadValue, ResManager.LoadKDString("不支持该数据类型运算", "002410030020927", SubSystemType.MOB, new object[0]));
            }
        }
    }
}
