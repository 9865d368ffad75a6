/*
 * Exposes an expression context to IronPython as a dynamic global scope. Reads resolve in a fixed
 * order: the four Python dunder names, then the BuiltInFunctions table, then the Python builtins
 * module for names in the builtin set, then the caller's NExpContext. Writes go to the context
 * first, and otherwise only to the dunder slots. BuiltInFunctions adds a few names so that
 * C#-style expressions using true, false, null, contains or datetime can be evaluated.
 */
using Microsoft.Scripting.Hosting;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    internal class NExpDynamicObject : DynamicObject
    {
        private const string KW_BUILTINS = "__builtins__";
        private const string KW_DOC = "__doc__";
        private const string KW_NAME = "__name__";
        private const string KW_FILE = "__file__";
        
        private readonly NExpContext _context;
        /// <summary>
        /// These start null and change only through TrySetMember.
        /// </summary>
        private object _pyDoc;
        private object _pyName;
        private object _pyFile;
        private ScriptScope _pyBuiltins;
        private readonly HashSet<string> _builtinNames;


        public NExpDynamicObject(NExpContext ctx, ScriptScope pyBuiltins, HashSet<string> builtinNames)
        {
            this._context = ctx;
            this._pyBuiltins = pyBuiltins;
            this._builtinNames = builtinNames;
        }


        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            try
            {
                string key = binder.Name;
                switch (key)
                {
                    case KW_BUILTINS:
                        {
                            result = _pyBuiltins;
                            return true;
                        }
                    case KW_DOC:
                        {
                            result = _pyDoc;
                            return true;
                        }
                    case KW_NAME:
                        {
                            result = _pyName;
                            return true;
                        }
                    case KW_FILE:
                        {
                            result = _pyFile;
                            return true;
                        }
                    default:
                        break;
                }

                // The table is checked before the context, so a context field named contains,
                // datetime, null, true or false is hidden by the table entry. Builtins-module
                // names are hidden the same way.
                if (BuiltInFunctions.TryGetFunction(key, out result))
                {
                    return true;
                }
                else if (_builtinNames.Contains(key) && _pyBuiltins.TryGetVariable(key, out result))
                {
                    return true;
                }
                else if (_context.TryGetValue(key, out result))
                {
                    return true;
                }
                else
                {
                    // Returning false makes the binder treat the name as not found.
                    result = null;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the same message and the original exception as its
                // inner exception.
                throw new Exception(ex.Message, ex);
            }
        }


        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            try
            {
                // The context is tried first; the dunder slots take the value only when the
                // context declines it.
                if (_context.TryUpdateValue(binder.Name, value))
                {
                    return true;
                }
                switch (binder.Name)
                {
                    case KW_BUILTINS:
                        _pyBuiltins = (ScriptScope)value;
                        return true;
                    case KW_DOC:
                        _pyDoc = value;
                        return true;
                    case KW_NAME:
                        _pyName = value;
                        return true;
                    case KW_FILE:
                        _pyFile = value;
                        return true;
                    default:
                        break;
                }
                // Assigning any other name that the context does not accept fails.
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
    }


    internal static class BuiltInFunctions
    {
        private static readonly Dictionary<string, object> _functions;

        static BuiltInFunctions()
        {
            _functions = new Dictionary<string, object>();
            // Uses DateTime.Parse with the current culture, which throws on unparsable text.
            _functions.Add("datetime", new Func<string, DateTime>((s) => DateTime.Parse(s)));
            // An ordinal, case-sensitive substring test.
            _functions.Add("contains", new Func<string, string, bool>((s1, s2) => s1.Contains(s2)));
            // A null value is stored, and TryGetValue still returns true for it, so null resolves
            // as a found name whose value is null. Keys are case-sensitive, so "True" does not
            // match here.
            _functions.Add("null", null); // 使表达式兼容类C#语法
            _functions.Add("true", true);
            _functions.Add("false", false);
        }


        public static bool TryGetFunction(string key, out object func)
        {
            return _functions.TryGetValue(key, out func);
        }
    }
}
