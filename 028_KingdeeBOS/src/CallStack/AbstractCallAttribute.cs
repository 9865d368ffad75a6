/*
 * Base type that lets reflection fetch every call attribute as one kind.
 */
using System;

namespace Kingdee.BOS.CallStack
{
    public abstract class AbstractCallAttribute : Attribute
    {
        protected AbstractCallAttribute()
        { }
    }
}
