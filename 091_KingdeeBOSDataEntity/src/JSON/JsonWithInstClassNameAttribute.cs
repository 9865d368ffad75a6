using System;

namespace Kingdee.BOS.JSON
{
    /// <summary>
    /// Marks a class or interface whose JSON form carries the name of the instance's class, so that the
    /// reader can create the right concrete class (see 028's JsonWithInstClassNameConverter).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public sealed class JsonWithInstClassNameAttribute : Attribute
    {
    }
}
