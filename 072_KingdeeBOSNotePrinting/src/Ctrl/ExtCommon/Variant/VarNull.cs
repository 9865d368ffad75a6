/*
 * Implements binary operations that never read left, so each result depends on right alone or is a
 * constant. A null right gives 0 for add and subtract and a Div0 error for divide. Otherwise add
 * copies right, subtract writes its negation, and multiply and divide give 0. and and mod set the
 * null variant, or copies right, and xor is true when right.getVt() is non-zero.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarNull : VarBase
    {
        public override void add(Variant left, Variant right, Variant result)
        {
            if (right.isNull())
            {
                result.setBigDecimal(new decimal(0));
            }
            else
            {
                result.setVariant(right);
            }
        }

        public override void and(Variant left, Variant right, Variant result)
        {
            result.setVariant(Variant.nullVariant);
        }


        /// <summary>
        /// A null divisor is reported through ExprErr.goError and result is not written here. Any
        /// non-null divisor gives 0.
        /// </summary>
        public override void divide(Variant left, Variant right, Variant result)
        {
            if (right.isNull())
            {
                ExprErr.goError(ExprErr.Div0, null);
            }
            else
            {
                result.setBigDecimal(new decimal(0));
            }
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            result.setVariant(Variant.nullVariant);
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            result.setBigDecimal(new decimal(0));
        }

        public override void or(Variant left, Variant right, Variant result)
        {
            result.setVariant(right);
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            if (right.isNull())
            {
                result.setBigDecimal(new decimal(0));
            }
            else
            {
                right.negate(result);
            }
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            result.setBoolean(right.getVt() != 0);
        }
    }
}
