/*
 * Pops the right and then the left operand, subtracts right from left through Variant.Subtract and
 * pushes the difference; a SyntaxErrorException from the subtraction is pushed as an error value
 * instead.
 */
using System;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;
using Kingdee.BOS;

namespace Kingdee.BOS.SyveDor.Expr
{
    class Operator_Subtract : ExprOperator
    {
        public override void Action(ExprOPStack stack, object exprOwner)
        {
            // The right operand is on top, so popping v2 first keeps v1 - v2 in formula order.
            Variant v2 = stack.Pop();
            Variant v1 = stack.Pop();
            Variant v = Variant.GetNewEmptyVariant();
            try
            {
                v1.Subtract(v2, v);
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
                return " - ";
            }
            else
            {
                return "-";
            }
        }
    }
}
