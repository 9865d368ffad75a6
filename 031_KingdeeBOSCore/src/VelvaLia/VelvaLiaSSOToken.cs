/*
 * Declares a public class with no members or behavior.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Core.VelvaLia
{
    public class VelvaLiaSSOToken
    {
    }
}
