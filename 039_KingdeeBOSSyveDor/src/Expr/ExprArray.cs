/*
 * Collects a fixed number of operands from the stack into one array Variant, using a shared
 * instance per argument count from 0 to MAX_ARGS so no node is created per use.
 */
using System;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expr
{
    public class ExprArray : IExprNode
    {

        private int _args;
        private static readonly ExprArray[] _arrays;

        static ExprArray()
        {
            // MAX_ARGS is assigned here before the pool is built, giving 33 instances for counts 0
            // through 32.
            MAX_ARGS = 32;
            _arrays = new ExprArray[MAX_ARGS + 1];
            for (int args = 0; args < MAX_ARGS + 1; args++)
            {
                _arrays[args] = new ExprArray(args);
            }
        }
        public static readonly int MAX_ARGS;
        private ExprArray(int args)
        {
            _args = args;
        }

        public static ExprArray GetInstance(int args)
        {
            // Counts above 32 go to ExprErr.goError; a negative count would fail on the array
            // index.
            if (args > MAX_ARGS)
            {
                ExprErr.goError(ExprErr.ParamCount, "too many params: " + args);
            }
            return _arrays[args];
        }

        public int GetParameterCount()
        {
            return _args;
        }

        public int GetCustomType()
        {
            return 8;
        }

        public void Action(Model.Dependents.ExprOPStack stack, object exprOwner)
        {
            object[] args = new object[_args];
            int i;
            // Filled from the last slot down, so args[0] ends up holding the operand that was
            // pushed first.
            for (i = _args - 1; i >= 0; i--)
            {
                args[i] = stack.Pop();
            }
            Variant results = new Variant(args, 526);
            stack.Push(results);
        }

        public string Decode(object exprDomain, object owner)
        {
            // Array nodes add no text to a decoded formula.
            return "";
        }

        public override String ToString()
        {
            return "Array" + _args;
        }
    }
}
