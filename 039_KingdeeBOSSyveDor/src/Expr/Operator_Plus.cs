/*
 * Pops the right and then the left operand, adds them through Variant.Add into a fresh result
 * Variant and pushes it; a SyntaxErrorException from the addition is pushed as an error value
 * instead.
 */
using System;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    class Operator_Plus : ExprOperator
    {
        public override void Action(ExprOPStack stack, object exprOwner)
        {
            Variant v2 = stack.Pop();
            Variant v1 = stack.Pop();
            Variant v = Variant.GetNewEmptyVariant();
            try
            {
                // The sum is written into v rather than returned.
                v1.Add(v2, v);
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
                return " + ";
            }
            else
            {
                return "+";
            }
        }
    }
}
