/*
 * Concurrent cache of method call descriptions, keyed by MethodBase.
 */
using System.Reflection;

namespace Kingdee.BOS.CallStack
{
    internal class MethodCallDescriptionContianer : ConcurrentDictionaryContianer<System.Reflection.MethodBase, MethodCallDescription>
    {
    }
}
