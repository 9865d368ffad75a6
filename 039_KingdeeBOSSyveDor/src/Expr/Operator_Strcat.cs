/*
 * Joins the text of both operands, left first, into a new Variant with type code 10.
 */
using System;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    class Operator_Strcat : ExprOperator
    {
        public override void Action(ExprOPStack stack, object exprOwner)
        {
            Variant v2 = stack.Pop();
            Variant v1 = stack.Pop();
            // There is no try here, so an exception from ToString reaches Expr.Execute, which
            // makes it the result.
            Variant v = new Variant(v1.ToString() + v2.ToString(), 10);
            stack.Push(v);
        }

        public override string Decode(object exprDomain, object owner)
        {
            if (!Compact)
            {
                return " & ";
            }
            else
            {
                return "&";
            }
        }
    }
}
