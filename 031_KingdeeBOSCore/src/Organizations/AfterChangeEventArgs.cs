/*
 * Argument type for the after-change hook; adds nothing to ChangeEventArgs.
 */
namespace Kingdee.BOS.Core.Organizations
{
    public class AfterChangeEventArgs : ChangeEventArgs
    {
    }
}
