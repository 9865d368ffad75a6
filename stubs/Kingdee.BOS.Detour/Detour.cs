// Stand-in for the method-detour library (runtime hooking of third-party methods): only the
// marker types that hook classes are written with. Hooks are found and installed by the library's
// engine, which is not part of this program; with this stand-in a hook class builds and is never
// installed, so the hooked method keeps its own behaviour.
using System;

namespace Kingdee.BOS.Detour
{
    /// <summary>Marks a class whose methods replace methods of another type.</summary>
    public interface IMethodHook
    {
    }

    /// <summary>Marks a replacing method; targetType names the type whose same-named member it replaces.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public class HookMethodAttribute : Attribute
    {
        public HookMethodAttribute(string targetType)
        {
            this.TargetType = targetType;
        }

        public HookMethodAttribute(string targetType, string targetMethodName) : this(targetType)
        {
            this.TargetMethodName = targetMethodName;
        }

        public string TargetType { get; private set; }

        public string TargetMethodName { get; private set; }
    }

    /// <summary>
    /// Installs the hooks (IMethodHook classes) of an assembly (null: of the calling program's
    /// assemblies). The runtime-patching engine is not part of this program: nothing is patched, so
    /// the hooked methods keep their own behaviour.
    /// </summary>
    public static class MethodHook
    {
        public static void Install(System.Reflection.Assembly assembly)
        {
        }
    }

    /// <summary>Marks the method through which a hook calls the original method.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class OriginalMethodAttribute : Attribute
    {
    }
}
