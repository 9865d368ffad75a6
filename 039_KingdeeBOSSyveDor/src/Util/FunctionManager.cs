/*
 * Keeps a table of expression functions, keyed by upper-cased name, where each entry is an array
 * of ExprMethod indexed by parameter count. Providers are registered by reflecting over their
 * public methods. Outer IFormula functions are added under one explicit name. GetFuncList and
 * GetExprMethod are then used to resolve a name and an argument count to a method. Registration
 * and removal change the shared _funcs table in place, so a later registration can replace an
 * earlier one for the same name and count.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.OuterFunc;

namespace Kingdee.BOS.SyveDor.Util
{
    /// <summary>
    /// 函数管理器类
    /// </summary>
    public class FunctionManager
    {
        /// <summary>
        /// The built-in Excel_Function provider is registered in non-batch mode before anything
        /// else, so its functions are present in every new manager.
        /// </summary>
        public FunctionManager()
        {
            _errProviders = new Hashtable();
            _funcs = new Hashtable(255);
            AddFunctionProvider(ExcelFuncProvider.Excel_Function, false);
            // Reset after the built-in registration. Because that registration is non-batch, the
            // counter starts at 0 either way.
            _batchProviders = 0;
        }

        public int getBatchProvidersCount()
        {
            return _batchProviders;
        }

        /**
                * 注册一个具备若干函数计算方法的对象，方法名即函数名（不区分大小写），按参数个数存放，
                * 相同参数个数者将被覆盖，同一类型中已有的可变参数方法保持不变。
                * 
                * @param provider
                *            具备若干函数计算方法的计算对象
                * @param batch
                *            是否以批处理模式来注册其内含方法
                * @return 对象为空时返回 false，否则返回 true
                * 
                */
        public bool AddFunctionProvider(Object provider, bool batch)
        {
            // Looks at every public method that GetMethods returns for the provider's runtime
            // type, including inherited public methods. For a non-null provider it returns true
            // even if nothing was stored.
            if (provider == null)
                return false;
            bool bRet = false;
            MethodInfo[] mis = provider.GetType().GetMethods();
            for (int i = 0; i < mis.Length; i++)
            {
                string funcName = mis[i].Name.ToUpperInvariant();
                ExprMethod expr = new ExprMethod(provider, mis[i], batch);
                int pc = expr.ParamCount;
                Object o = _funcs[funcName];
                if (o == null)
                {
                    // A new name gets an array just long enough for this parameter count. For
                    // example, a method with 2 parameters gets length 3 with slot 2 filled.
                    ExprMethod[] methods = new ExprMethod[pc + 1];
                    methods[pc] = expr;
                    _funcs[funcName] = methods;
                }
                else
                {
                    ExprMethod[] methods = (ExprMethod[])o;
                    // Grows the array when a method has more parameters than any earlier one. For
                    // example, length 2 with a new 3-parameter method becomes length 4, with slots
                    // 0–1 copied over.
                    if (methods.Length < pc + 1)
                    {
                        ExprMethod[] tmp = new ExprMethod[pc + 1];
                        Array.Copy(methods, 0, tmp, 0, methods.Length);
                        methods = tmp;
                        _funcs[funcName] = methods;
                    }
                    ExprMethod o1 = methods[pc];
                    // A variable-parameter method already in this slot is kept when the new method
                    // comes from the same declaring type; otherwise the new method replaces
                    // whatever was in the slot.
                    if (o1 != null && o1.GetMethod().DeclaringType == expr.GetMethod().DeclaringType &&
                        o1.IsVarietyParams)
                    {
                        continue;
                    }
                    methods[pc] = expr;
                }
                bRet = true;
            }
            // bRet only affects the batch counter: a batch provider is counted once if at least
            // one of its methods was registered.
            if (batch)
            {
                /// 注册的是一个批处理
                if (bRet)
                    _batchProviders++;
            }
            return true;
        }

        /// <summary>
        /// Registers the outer function at slot 0 only when no function of that name exists yet. An
        /// existing name is left untouched, but the method still returns true.
        /// </summary>
        public bool AddOuterFunctionProvider(IFormula provider, String strFunName)
        {
            if (provider == null)
                return false;

            Object o = _funcs[strFunName.ToUpperInvariant()];
            if (o == null)
            {
                ExprMethod[] methods = new ExprMethod[1];
                ExprMethod expr = new ExprMethod(provider, strFunName);
                methods[0] = expr;
                _funcs[strFunName.ToUpperInvariant()] = methods;
            }
            return true;
        }

        /**
                * 注销以前注册的功能提供对象。
                */
        public bool RemoveFunctionProvider(Type provider)
        {
            // Returns true if at least one method was removed. A slot is cleared only when its
            // stored method is the same MethodInfo as the one on this type, and a name whose slots
            // are all empty is dropped from the table.
            if (provider == null) return false;
            bool rm = false;
            MethodInfo[] mis = provider.GetMethods();
            for (int i = 0; i < mis.Length; i++)
            {

                string funcName = mis[i].Name.ToUpperInvariant();
                Object o = _funcs[funcName];
                if (o != null)
                {
                    ExprMethod[] methods = (ExprMethod[])o;
                    int pc = mis[i].GetParameters().Length;
                    if (pc < methods.Length)
                    {
                        ExprMethod om = methods[pc];
                        if (om != null && om.GetMethod().Equals(mis[i]))
                        {
                            methods[pc] = null;
                            bool s = true;
                            for (int j = 0; j < methods.Length; j++)
                            {
                                if (methods[j] != null)
                                {
                                    s = false;
                                    break;
                                }

                            }
                            if (s)
                                _funcs.Remove(funcName);
                            rm = true;
                        }
                    }
                }
            }
            return rm;
        }

        /**
                    * 删除所有已经注册的功能提供对象 
                    */
        public void RemoveAllFunctionProvider()
        {
            // Clears only the function table. Error providers and the batch provider count are
            // kept.
            _funcs.Clear();
            return;
        }

        /**
        * 取得对应某个函数计算方法集和参数个数的函数计算类型
        * 
        * @param funcList
        *            函数计算方法集
        * @param paramCount
        *            参数个数
        * @return 函数计算类型
        */
        public ExprMethod GetExprMethod(ExprMethod[] funcList, int paramCount)
        {
            // Tries the slot for the exact argument count first. If that is empty, it falls back
            // to slot 1, but only when that slot holds a variable-parameter method. For example, a
            // length-2 array with a variable-parameter method in slot 1 resolves a call with 5
            // arguments to that method.
            ExprMethod expr = null;
            if (paramCount < funcList.Length)
            {
                expr = funcList[paramCount];
            }
            if (expr == null && funcList.Length >= 2)
            {
                expr = funcList[1];
                if (expr != null && !expr.IsVarietyParams)
                {
                    expr = null;
                }
            }
            return expr;
        }

        /**
         * 取得对应某个函数名的函数计算方法集.
         * @param funcName 函数名
         * @return ExprMethod集
         */
        public ExprMethod[] GetFuncList(String funcName)
        {
            // Looks the name up without regard to case. An unregistered name gives null.
            return (ExprMethod[])_funcs[funcName.ToUpperInvariant()];
        }

        /**
         * 设置例外错误类型及其信息获取方法。
         * @param exception 例外类型
         * @param ep 例外信息跟踪类
         * @return 所设置的例外信息跟踪类
         */
        public Object SetErrorProvider(Type exception, IErrorProvider ep)
        {
            // Stores ep for the exception type, replacing any earlier provider for that type, and
            // returns ep.
            Object o = _errProviders[exception] = ep;
            return o;
        }

        //自定义函数表

        private readonly System.Collections.Hashtable _funcs;

        /// <summary>
        /// Error information providers keyed by exception Type, filled by SetErrorProvider.
        /// </summary>
        private readonly System.Collections.Hashtable _errProviders;

        //一些批处理对象
        private int _batchProviders;
    }
}
