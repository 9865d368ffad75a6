/*
 * Event-handler delegate type taking a sender and GrammarErrorEventArgs.
 */
namespace Kingdee.BOS.Expression
{
    public delegate void GrammarError(object sender, GrammarErrorEventArgs e);
}
