/*
 * Event-handler delegate type taking a sender and UserFunctionEventArgs.
 */
namespace Kingdee.BOS.Expression
{
    public delegate void UserFunction(object sender, UserFunctionEventArgs e);
}
