/*
 * Forwards every operator to the Variant held inside the left operand, passing the unchanged right
 * operand and the same result object. The held value's own type therefore decides how the
 * operation runs. Only the left side is unwrapped; right is passed on as it is, whatever it holds.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant
{
    public class VarVariant : VarBase
    {
        /// <summary>
        /// The cast needs left's value to be a Variant, or it throws InvalidCastException. A null
        /// value passes the cast, and the call that follows then throws NullReferenceException.
        /// </summary>
        public override void @add(Variant left, Variant right, Variant result)
        {
            ((Variant)left.getValue()).@add(right, result);
        }

        public override void @and(Variant left, Variant right, Variant result)
        {
            ((Variant)left.getValue()).@and(right, result);
        }

        /// <summary>
        /// Divide gives no zero test here, so Div0 handling is whatever the held Variant's own
        /// divide does.
        /// </summary>
        public override void divide(Variant left, Variant right, Variant result)
        {
            ((Variant)left.getValue()).divide(right, result);
        }

        public override void mod(Variant left, Variant right, Variant result)
        {
            ((Variant)left.getValue()).mod(right, result);
        }

        public override void multiply(Variant left, Variant right, Variant result)
        {
            ((Variant)left.getValue()).multiply(right, result);
        }

        public override void @or(Variant left, Variant right, Variant result)
        {
            ((Variant)left.getValue()).@or(right, result);
        }

        public override void subtract(Variant left, Variant right, Variant result)
        {
            ((Variant)left.getValue()).subtract(right, result);
        }

        public override void xor(Variant left, Variant right, Variant result)
        {
            ((Variant)left.getValue()).xor(right, result);
        }
    }
}
