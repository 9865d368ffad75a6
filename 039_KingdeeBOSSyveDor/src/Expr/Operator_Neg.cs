/*
 * Unary minus: pops one operand, negates it through Variant.Negate and pushes the result, or an
 * error value when the negation throws SyntaxErrorException.
 */
using System;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    class Operator_Neg : ExprOperator
    {
        protected internal Operator_Neg()
        {
            // A count of 1 makes GetDecodeList attach only one operand list, so [x, NEG] decodes
            // as -x.
            _parameterCount = 1;
        }

        public override void Action(ExprOPStack stack, object exprOwner)
        {
            Variant v1 = stack.Pop();
            Variant v = Variant.GetNewEmptyVariant();
            try
            {
                v1.Negate(v);
            }
            catch (SyntaxErrorException e)
            {
                v.SetObject(e, 13);
            }
            stack.Push(v);
        }

        public override string Decode(object exprDomain, object owner)
        {
            if (!Compact)
            {
                // Unlike binary minus, the padded form has only a trailing space, so it sits
                // directly before its operand.
                return "- ";
            }
            else
            {
                return "-";
            }
        }
    }
}
