/*
 * Declares an internal lexer type whose only member is an empty parameterless constructor.
 */
namespace Kingdee.BOS.MeldaRo.Grammar
{
    internal class ExpressionLexer
    {
        public ExpressionLexer()
        {
        }
    }
}
