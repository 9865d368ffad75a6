using System;

namespace Kingdee.BOS.CallStack
{
    /// <summary>
    /// Passes when the caller's assembly contains TypeName and that type has a public method named
    /// MethdoName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class CallMethodAttribute : AbstractCallAttribute
    {
        public CallMethodAttribute()
        { }

        public CallMethodAttribute(string typeName, string methodName)
        {
            TypeName = typeName;
            MethdoName = methodName;
        }

        public string TypeName { get; set; }

        public string MethdoName { get; set; }
    }
}
