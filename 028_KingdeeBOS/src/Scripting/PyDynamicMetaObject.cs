/*
 * Dynamic storage for a Python script scope that joins four sources. A read looks in this order:
 * variables the scope keeps itself, the platform's extension functions, listed names found in the
 * built-in module, and finally the expression context. Names of the form __x__ are always left to
 * the engine. An assignment is offered to the context first and kept locally only if the context
 * refuses it. The extension table is built once and shared by every instance.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Kingdee.BOS.Scripting.Implementations.BuiltInFunc;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// Python脚本作用域的存储：平台扩展的内置函数（DlrInvoke类取其执行器，DelegateAppend类取其委托）
    /// 和内置函数名从内置模块取；脚本中赋值的变量先交给表达式上下文，上下文不接受的留在作用域自己的变量中；
    /// 其余名称从上下文取（Python自身的 __名称__ 除外）。
    /// </summary>
    internal class PyDynamicMetaObject : DynamicObject
    {
        /// <summary>
        /// Built once from BuiltInFunctions and shared by all scopes, so the extension functions
        /// are the same for every script.
        /// </summary>
        private static readonly Dictionary<string, object> Extensions = BuildExtensions();

        private readonly ExpressionContext context;
        private readonly ScriptScope builtinModule;
        private readonly HashSet<string> builtinNames;
        /// <summary>
        /// Holds only the assignments the context refused; it belongs to this instance and lasts as
        /// long as it does.
        /// </summary>
        private readonly Dictionary<string, object> locals = new Dictionary<string, object>();

        public PyDynamicMetaObject(ExpressionContext context, ScriptScope builtinModule, HashSet<string> builtinNames)
        {
            this.context = context;
            this.builtinModule = builtinModule;
            this.builtinNames = builtinNames ?? new HashSet<string>();
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            string name = binder.Name;
            // Local values come first, so a refused assignment to an extension or built-in name
            // hides it for the rest of the script.
            if (this.locals.TryGetValue(name, out result))
            {
                return true;
            }
            if (Extensions.TryGetValue(name, out result))
            {
                return true;
            }
            // A built-in is used only if its name is listed and the module actually has it;
            // otherwise the lookup goes on to the context.
            if (this.builtinNames.Contains(name) && this.builtinModule != null && this.builtinModule.TryGetVariable(name, out result))
            {
                return true;
            }
            // Needs more than four characters, so "__x__" counts here but "____" falls through to
            // the context.
            if (name.Length > 4 && name.StartsWith("__") && name.EndsWith("__"))
            {
                // Python's own names (__builtins__, __name__ ...) are the engine's: not found here, the engine takes its own.
                result = null;
                return false;
            }
            return this.context != null && this.context.TryGetValue(name, out result);
        }

        private static Dictionary<string, object> BuildExtensions()
        {
            Dictionary<string, object> extensions = new Dictionary<string, object>();
            foreach (IBuiltInFuncDefine item in BuiltInFunctions._extendFunc)
            {
                if (item == null)
                {
                    continue;
                }
                // Entries of other types, or whose executor or delegate is null, are skipped and
                // never appear as extensions.
                if (item.GetBuiltInType() == BuiltInType.DlrInvoke && item.GetFuncExecutor() != null)
                {
                    extensions[item.GetFuncKey()] = item.GetFuncExecutor();
                }
                else if (item.GetBuiltInType() == BuiltInType.DelegateAppend && item.GetFuncDelegate() != null)
                {
                    extensions[item.GetFuncKey()] = item.GetFuncDelegate();
                }
            }
            return extensions;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // A null context, or one that refuses the name, keeps the value here; the method
            // always reports success.
            if (this.context == null || !this.context.TrySetValue(binder.Name, value))
            {
                this.locals[binder.Name] = value;
            }
            return true;
        }

        public override bool TryDeleteMember(DeleteMemberBinder binder)
        {
            // Only local values can be deleted; deleting a name held by the context returns false.
            return this.locals.Remove(binder.Name);
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            // Extension and built-in names are not listed, and a name held both locally and by the
            // context appears once.
            IEnumerable<string> names = this.locals.Keys;
            if (this.context != null)
            {
                names = names.Concat(this.context.VariableNames);
            }
            return names.Distinct();
        }
    }
}
