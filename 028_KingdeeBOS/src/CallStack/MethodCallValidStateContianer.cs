/*
 * Concurrent store of validation results, keyed by the caller and callee string.
 */
namespace Kingdee.BOS.CallStack
{
    internal class MethodCallValidStateContianer : ConcurrentDictionaryContianer<string, MethodCallValidState>
    {
    }
}
