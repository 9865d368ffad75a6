/*
 * Raises the left operand to the power of the right using double arithmetic and pushes the result
 * as a decimal with type code 9, or an NA error value when no finite decimal results.
 */
using System;
using static Kingdee.BOS.SyveDor.Model.Dependents;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    class Operator_Power : ExprOperator
    {
        public override void Action(ExprOPStack stack, object exprOwner)
        {
            // The exponent is on top of the stack, so it is popped first.
            Variant v2 = stack.Pop();
            Variant v1 = stack.Pop();
            Variant v;
            try
            {
                double r = Math.Pow(v1.DoubleValue(), v2.DoubleValue());
                // NaN arises for example from (-8)^0.5 and becomes NA; positive infinity, as from
                // 0^-1, is not caught by this test and goes on to the decimal constructor.
                if (double.IsNaN(r) || double.IsNegativeInfinity(r))
                {
                    v = new Variant(new SyntaxErrorException(ExprErr.NA), 13);
                }
                else
                {
                    // Results too large for decimal make this constructor throw. That exception is
                    // caught below and becomes an NA error value.
                    v = new Variant(new decimal(r), 9);
                }

            }
            catch (SyntaxErrorException e)
            {
                // A SyntaxErrorException raised inside the try is pushed as an error value with
                // its own code.
                v = new Variant(e, 13);
            }
            catch (OverflowException)
            {
                v = new Variant(new SyntaxErrorException(ExprErr.NA), 13);
            }
            stack.Push(v);
        }

        public override string Decode(object exprDomain, object owner)
        {
            if (!Compact)
            {
                return " ^ ";
            }
            else
            {

                return "^";
            }
        }
    }
}
