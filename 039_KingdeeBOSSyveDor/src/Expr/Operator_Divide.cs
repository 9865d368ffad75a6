/*
 * Pops the right operand and then the left one, divides the left by the right through
 * Variant.Divide and pushes the quotient; a SyntaxErrorException from the division is pushed as an
 * error value instead.
 */
using System;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    class Operator_Divide : ExprOperator
    {
        public override void Action(ExprOPStack stack, object exprOwner)
        {
            // The right operand is on top, so popping v2 first keeps v1 / v2 in formula order.
            Variant v2 = stack.Pop();
            Variant v1 = stack.Pop();
            Variant v = Variant.GetNewEmptyVariant();
            try
            {
                v1.Divide(v2, v);

            }
            catch (SyntaxErrorException e)
            {
                // Pushed as a type-13 value rather than thrown, so Execute goes on running the
                // remaining nodes.
                v.SetObject(e, 13);
            }
            stack.Push(v);
        }

        public override string Decode(object exprDomain, object owner)
        {
            if (!Compact)
            {
                return " / ";
            }
            else
            {
                return "/";
            }
        }
    }
}
