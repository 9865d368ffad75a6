/*
 * Marks a class or method as callable from one type, which TypeName names by its full name and
 * Assembly.GetType finds in the caller's assembly.
 */
using System;

namespace Kingdee.BOS.CallStack
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class CallClassAttribute : AbstractCallAttribute
    {
        public CallClassAttribute()
        { }

        public CallClassAttribute(string typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; set; }
    }
}
