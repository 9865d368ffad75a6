/*
 * Keeps a thread-safe, case-insensitive registry of function infos keyed by name. It is filled
 * with ready instances or by instantiating classes named by type strings through reflection.
 * Lookups go through the indexer, which returns null for unknown names, and enumeration yields the
 * registered objects.
 */
using Kingdee.BOS.SyveDor.Interfaces;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kingdee.BOS.SyveDor.OuterFunc;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public class FunctionsProvider : IFunctionProvider, IEnumerable
    {
        public FunctionsProvider()
        {
            // The OrdinalIgnoreCase comparer makes every key case-insensitive, so "sum" and "SUM"
            // name one entry.
            Functions = new ConcurrentDictionary<string, IFunctionInfo>(StringComparer.OrdinalIgnoreCase);
        }

        #region IFunctionProvider 成员

        public virtual ConcurrentDictionary<string, IFunctionInfo> Functions { get; protected set; }
        
        #endregion

        #region IFunctionProvider 成员


       public virtual IFunctionInfo this[string funcName]
        {
            get{
                // Upper-casing does not change the match, because the comparer already ignores
                // case.
                funcName = funcName.ToUpperInvariant();
            if (Functions.ContainsKey(funcName))
            {
                return Functions[funcName];
            }
            return null;
          }
        }

        #endregion


        #region IEnumerable 成员

        public IEnumerator GetEnumerator()
        {
            // Each value is cast to KDBaseFunctionInfo, so enumeration throws InvalidCastException
            // on reaching an IFunctionInfo of another type.
            foreach (KDBaseFunctionInfo func in this.Functions.Values)
            {
                yield return func;
            }
        }

        #endregion
        #region 注册自定义函数
        /// <summary>
        /// 注册自定义函数的功能
        /// </summary>
        /// <param name="functionName">公式名字</param>
        /// <param name="functionInfo">函数对象</param>
        public void AddFunctionInfo(string functionName, IFunctionInfo functionInfo)
        {
            // TryAdd keeps the first registration, so a later name that is equal or differs only
            // in case is ignored without error.
            Functions.TryAdd(functionName, functionInfo);
        }

        /// <summary>
        /// 通过字典批量注册自定义函数
        /// </summary>
        public void AddFunctionInfo(ConcurrentDictionary<string, IFunctionInfo> functions)
        {
            foreach (var func in functions )
            {
                this.AddFunctionInfo(func.Key, func.Value);
            }
        }

        /// <summary>
        /// 通过反射方式注册自定义函数
        /// </summary>
        /// <param name="functionName">公式名字</param>
        /// <param name="functionClass">对应函数类名的类名字符串（路径+“，”+类名）</param>
        public void AddFunctionInfo(string functionName, string functionClass)
        {
            // If Type.GetType cannot resolve the string it returns null and CreateInstance throws.
            // The type also needs a public parameterless constructor and must derive from
            // KDBaseFunctionInfo for the cast.
            Type reflectType = Type.GetType(functionClass);
            KDBaseFunctionInfo bfi = (KDBaseFunctionInfo)Activator.CreateInstance(reflectType);
            this.AddFunctionInfo(functionName, bfi);
        }

        /// <summary>
        /// 通过字典批量注册自定义函数
        /// 
        /// </summary>
        public void AddFunctionInfo(ConcurrentDictionary<string, string> functionClass)
        {
            // Entries are registered one by one, so a failing class stops the loop while the
            // earlier entries stay registered.
            foreach (var func in functionClass)
            {
                this.AddFunctionInfo(func.Key, func.Value);
            }
        }
    }
    #endregion
}
