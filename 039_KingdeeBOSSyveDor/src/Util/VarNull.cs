using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Util
{
    // Token: 0x02000017 RID: 23
    internal class VarNull : VarBase
    {
        // Token: 0x06000058 RID: 88 RVA: 0x00002FD8 File Offset: 0x000011D8
        protected internal override void Add(Variant left, Variant right, Variant result)
        {
            // A null left operand counts as zero in addition, so null + null gives decimal 0 and
            // null + x gives x.
            if (right.IsNull())
            {
                result.SetDecimal(0m);
            }
            else
            {
                // The right value is passed on unchanged, keeping its own type.
                result.SetVariant(right);
            }
        }

        // Token: 0x06000059 RID: 89 RVA: 0x00003004 File Offset: 0x00001204
        protected internal override void Subtract(Variant left, Variant right, Variant result)
        {
            if (right.IsNull())
            {
                // null - null gives decimal 0, not null.
                result.SetDecimal(0m);
            }
            else
            {
                // null - x gives the negated right value, the same as 0 - x.
                right.Negate(result);
            }
        }

        // Token: 0x0600005A RID: 90 RVA: 0x00003036 File Offset: 0x00001236
        protected internal override void Multiply(Variant left, Variant right, Variant result)
        {
            // Multiplying null by anything gives decimal 0, whatever the right side holds.
            result.SetDecimal(0m);
        }

        // Token: 0x0600005B RID: 91 RVA: 0x00003048 File Offset: 0x00001248
        protected internal override void Divide(Variant left, Variant right, Variant result)
        {
            // Dividing by a null right operand is reported as division by zero, since null counts
            // as zero.
            if (right.IsNull())
            {
                ExprErr.goError(ExprErr.Div0, null);
                return;
            }
            // null / x gives 0 for any non-null x.
            result.SetDecimal(0m);
        }

        // Token: 0x0600005C RID: 92 RVA: 0x0000307E File Offset: 0x0000127E
        protected internal override void Mod(Variant left, Variant right, Variant result)
        {
            // Unlike the arithmetic operations, remainder and bitwise AND on a null left operand
            // give null.
            result.SetVariant(Variant.nullVariant);
        }

        // Token: 0x0600005D RID: 93 RVA: 0x0000307E File Offset: 0x0000127E
        protected internal override void And(Variant left, Variant right, Variant result)
        {
            result.SetVariant(Variant.nullVariant);
        }

        // Token: 0x0600005E RID: 94 RVA: 0x0000308B File Offset: 0x0000128B
        protected internal override void Or(Variant left, Variant right, Variant result)
        {
            // null OR x gives x unchanged.
            result.SetVariant(right);
        }

        // Token: 0x0600005F RID: 95 RVA: 0x0000080F File Offset: 0x0000030F
        protected internal override void Xor(Variant left, Variant right, Variant result)
        {
        }
    }
}
