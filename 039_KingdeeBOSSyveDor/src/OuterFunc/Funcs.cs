/*
 * Collects FormulaFieldAdapter objects in a dictionary keyed by GetElementTypeName, keeping the
 * first adapter seen for each key. The dictionary uses the default comparer, so "Sum" and "SUM"
 * are separate keys. Merging with AddFuncs follows the same first-wins rule, and the indexer
 * returns null for an unknown name.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 自定义函数集合,使用Dictiontary构建，不区分大小写
    /// </summary> 
    #region 废弃，使用FunctionElement/FunctionElementCollection
    public class Funcs : System.Collections.IEnumerable
    {
        private Dictionary<string, FormulaFieldAdapter> allFuncs;

        public Funcs()
        {
            this.allFuncs = new Dictionary<string, FormulaFieldAdapter>();
        }

        public int Count
        {
            get
            {
                return this.allFuncs.Count;
            }
        }

        /// <summary>
        /// Objects that are not FormulaFieldAdapter are ignored without error, as are later
        /// adapters whose name is already present.
        /// </summary>
        public void Add(object func)
        {
            FormulaFieldAdapter formulaField = func as FormulaFieldAdapter;
            if (formulaField != null)
            {
                string objName = formulaField.GetElementTypeName();
                if (!this.allFuncs.ContainsKey(objName))
                {
                    this.allFuncs.Add(objName, formulaField);
                }
            }
        }

        #region IEnumerable 成员

        public System.Collections.IEnumerator GetEnumerator()
        {
            foreach (FormulaFieldAdapter fc in this.allFuncs.Values)
            {
                yield return fc;
            }
        }
        #endregion

        /// <summary>
        /// 合并两个自定义函数集合
        /// </summary>
        /// <param name="fcs"></param>
        public void AddFuncs(Funcs fcs)
        {
            // Enumerating fcs yields its stored adapters; any name already here keeps the existing
            // adapter.
            foreach (FormulaFieldAdapter func in fcs)
            {
                if (!this.allFuncs.ContainsKey(func.GetElementTypeName()))
                {
                    this.allFuncs.Add(func.GetElementTypeName(), func);
                }
            }
        }

        /// <summary>
        /// Checks the key first so a missing name yields null rather than an exception.
        /// </summary>
        public FormulaFieldAdapter this[string funcName]
        {
            get
            {
                if (!this.allFuncs.ContainsKey(funcName))
                {
                    return null;
                }

                return this.allFuncs[funcName];
            }
        }
    }
    #endregion
}
