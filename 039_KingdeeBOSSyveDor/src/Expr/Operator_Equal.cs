/*
 * Pops two operands, compares them through Variant.Equals into a fresh result Variant and pushes
 * that; a SyntaxErrorException from the comparison is pushed as an error value instead.
 */
using System;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    class Operator_Equal : ExprOperator
    {
        public override void Action(ExprOPStack stack, object exprOwner)
        {
            Variant v2 = stack.Pop();
            Variant v1 = stack.Pop();
            Variant v = Variant.GetNewEmptyVariant();
            try
            {
                // This is the two-argument Variant.Equals that writes its answer into v, not
                // object equality.
                v1.Equals(v2, v);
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
                return " = ";
            }
            else
            {
                return "=";
            }
        }
    }
}
