/*
 * Resolves names in an expression by trying the base context first, then function definitions,
 * then a caller-supplied variable dictionary. A function key yields the object returned by
 * GetFuncDefine on a function definer: AVGFuncDefine for "AVG", otherwise the type whose name is
 * stored in _funcDefs under "BOS_" plus the key. Each definer receives a dynamic context that
 * carries the business info as ActiveInfo and the bill row as ActiveObject.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.DependencyRules;

namespace Kingdee.BOS.Workflow.PlugIns.Expression
{
    public class WFTestExpressionContext : Kingdee.BOS.Scripting.ExpressionContext
    {
        private Dictionary<string, object> _variableDictionary;

        private BusinessInfo _businessInfo;

        private BOSDynamicRow _bosBill;

        private Context _ctx;

        private Dictionary<string, string> _funcDefs;

        /// <summary>
        /// Keeps the given references as they are and checks none of them here; variableDictionary
        /// may be null, since the lookup tests for it.
        /// </summary>
        public WFTestExpressionContext(Dictionary<string, object> variableDictionary, BusinessInfo businessInfo, BOSDynamicRow bosBill, Context ctx, Dictionary<string, string> funcDefs)
        {
            _variableDictionary = variableDictionary;
            _businessInfo = businessInfo;
            _bosBill = bosBill;
            _ctx = ctx;
            _funcDefs = funcDefs;
        }

        public override bool TryGetValue(string key, out object value)
        {
            bool result = base.TryGetValue(key, out value);
            if (!result)
            {
                // AVG always reports success; EXIST does so only when a "BOS_" definition is registered.
                if (key == "AVG" || (key == "EXIST" && _funcDefs != null && _funcDefs.ContainsKey("BOS_" + key)))
                {
                    value = tryGetFunctionValue(key);
                    return true;
                }
            }
            // Any other key resolves to a function definition when a matching entry exists; for
            // example, "SUM" resolves when _funcDefs holds "BOS_SUM".
            if (!result && _funcDefs.ContainsKey("BOS_" + key))
            {
                value = tryGetFunctionValue(key);
                return true;
            }
            if (!result)
            {
                // Variables are consulted last, so a variable that shares its name with a
                // resolvable function is shadowed by that function.
                if (_variableDictionary != null && _variableDictionary.TryGetValue(key, out value))
                {
                    return true;
                }
                value = null;
                return false;
            }
            return result;
        }

        private object tryGetFunctionValue(string key)
        {
            // Stays the empty string when no definition is found, or when resolving, creating or
            // calling the definer throws.
            object value = "";

            dynamic d = new ExpandoObject();
            //博思级别上下文
            var context = d as IDictionary<string, object>;
            context["ActiveInfo"] = _businessInfo;
            context["ActiveObject"] = _bosBill;
            if (key == "AVG")
            {
                value = new AVGFuncDefine().GetFunctionDefine(_ctx, d).GetFuncDefine();
            }
            else if (_funcDefs.ContainsKey("BOS_" + key))
            {
                try
                {
                    string funcName = _funcDefs["BOS_" + key];
                    Type type = TypesContainer.GetOrRegister(funcName);
                    AbstractFuncDefine abstract2 = Activator.CreateInstance(type) as AbstractFuncDefine;
                    value = abstract2.GetFunctionDefine(_ctx, d).GetFuncDefine();
                }
                catch { }
            }
            return value;
        }
    }
}
