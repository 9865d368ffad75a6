/*
 * Argument type for the before-change hook; adds nothing to ChangeEventArgs.
 */
namespace Kingdee.BOS.Core.Organizations
{
    public class BeforeChangEventArgs : ChangeEventArgs
    {
    }
}
