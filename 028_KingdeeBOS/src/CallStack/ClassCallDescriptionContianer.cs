/*
 * Concurrent cache of class call descriptions, keyed by Type.
 */
using System;

namespace Kingdee.BOS.CallStack
{
    internal class ClassCallDescriptionContianer : ConcurrentDictionaryContianer<Type, ClassCallDescription>
    {
    }
}
