/*
 * Defines an "abs" built-in registered as DelegateReplace, so it takes the place of IronPython's
 * own abs. Decimal arguments are handled with Math.Abs and keep their decimal type; any other
 * value goes to IronPython's Builtin.abs. Two entry points exist: the AbsFunc singleton, a
 * DynamicObject invoked through TryInvoke, and the AbsOverride delegate, which also receives the
 * script's CodeContext.
 */
using System;
using System.Dynamic;
using IronPython.Modules;
using IronPython.Runtime;
using Microsoft.Scripting;
using System.Numerics;

namespace Kingdee.BOS.Scripting.Implementations.BuiltInFunc
{
    internal class AbsFuncDefine : IBuiltInFuncDefine
    {
        public string GetFuncKey()
        {
            return "abs";
        }

        public BuiltInType GetBuiltInType()
        {
            return BuiltInType.DelegateReplace;
        }

        public BuiltInFuncExecutor GetFuncExecutor()
        {
            return AbsFunc.Instance;
        }

        public object GetFuncDelegate()
        {
            return AbsFunc.Delegate;
        }
    }

    /// <summary>
    /// Empty DynamicObject base that lets a built-in definition hand back an object invoked
    /// dynamically.
    /// </summary>
    internal class BuiltInFuncExecutor : DynamicObject
    {
    }

    internal class AbsFunc : BuiltInFuncExecutor
    {
        public static readonly AbsFunc Instance = new AbsFunc();

        public static readonly object Delegate = new AbsOverride(Abs);

        private AbsFunc()
        {
        }

        /// <summary>
        /// Exactly one argument is accepted. The decimal check comes first, so -2.5m returns 2.5m
        /// as a decimal. Other values go to Builtin.abs with a null CodeContext.
        /// </summary>
        public override bool TryInvoke(InvokeBinder binder, object[] args, out object result)
        {
            if (args != null && args.Length == 1)
            {
                if (args[0] is decimal)
                {
                    result = Math.Abs((decimal)args[0]);
                    return true;
                }

                result = Builtin.abs(null, args[0]);
                return true;
            }

            throw new Exception(string.Format("abs() takes exactly 1 argument ({0} given)", args.Length));
        }

       

        /// <summary>
        /// Unlike TryInvoke, this path passes the script's CodeContext through to Builtin.abs.
        /// </summary>
        public static object Abs(CodeContext context, object o)
        {
            if (o is decimal)
            {
                return Math.Abs((decimal)o);
            }

            return Builtin.abs(context, o);
        }

        public delegate object AbsOverride(CodeContext context, object o);
    }
}
