/*
 * Declares a public class with no members or behavior.
 */
namespace Kingdee.BOS.Core.RealTimeWarn
{
    public class WarnInfo
    {
    }
}
