/*
 * Pairs an Expression with the compiled code object produced for it. Both are fixed at
 * construction through private setters, and the internal parameterless constructor leaves them
 * null.
 */
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Scripting
{
    public class CompiledExpression
    {
        internal CompiledExpression() { }

        public Expression Expression { get; private set; }

        public object Code { get; private set; }

        public CompiledExpression(Expression expression, object code)
        {
            this.Expression = expression;
            this.Code = code;
        }
    }
}
