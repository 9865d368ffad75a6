using IronPython.Compiler.Ast;

namespace Kingdee.BOS.NotePrinting.DataProvider.FuncExpression
{
    /// <summary>
    /// One argument of a function call in a print expression, as the functions' GetRefFields read
    /// it. IronPython 3 gives a call's arguments as plain expressions (CallExpression.Args), no
    /// longer wrapped in an Arg node; PrintCalcExprParser wraps each one in this.
    /// </summary>
    public sealed class Arg
    {
        public Arg(IronPython.Compiler.Ast.Expression expression)
        {
            this.Expression = expression;
        }

        public IronPython.Compiler.Ast.Expression Expression { get; private set; }
    }
}
