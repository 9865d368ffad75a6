/*
 * Marks a class or method as callable from an assembly whose simple name CallStackValidator
 * compares with AssemblyName through StringUtils.EqualsIgnoreCase.
 */
using System;

namespace Kingdee.BOS.CallStack
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class CallAssemblyAttribute : AbstractCallAttribute
    {
        public CallAssemblyAttribute()
        { }

        public CallAssemblyAttribute(string assemblyName)
        {
            AssemblyName = assemblyName;
        }

        public string AssemblyName { get; set; }
    }
}
