/*
 * Holds the permission identifiers a function definition needs, and lets internal code strip out
 * free and blank ones before use.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    /// <summary>
    /// 函数定义
    /// </summary>
    public abstract partial class AbstractFuncDefine
    {
        /// <summary>
        /// 函数的授权标识集合
        /// </summary>
        [NonSerialized]
        protected List<string> m_distpatchPermissions;

        /// <summary>
        /// 函数的授权标识集合
        /// </summary>
        /// <value>
        /// 标识集合
        /// </value>
        public List<string> DispatchPermissions
        {
            get
            {
                // The field is NonSerialized, so it is null after deserialization; the getter
                // recreates it on first use and never returns null.
                if (this.m_distpatchPermissions == null)
                {
                    this.m_distpatchPermissions = new List<string>();
                }
                return this.m_distpatchPermissions;
            }
        }

        /// <summary>
        /// 剔除掉免费授权的标识和所有的空白标识，譬如sbs:free
        /// </summary>
        internal void FarrmFreePermission()
        {
            // Walks from the last index down so that RemoveAt only shifts items already checked;
            // for example ["a", " ", free key] ends as ["a"]. The free-key match ignores case.
            int num = this.DispatchPermissions.Count - 1;
            while (num >= 0)
            {
                if (string.IsNullOrWhiteSpace(this.DispatchPermissions[num]) || this.DispatchPermissions[num].Equals(BizFunctionForMeta.OBFUCAT_FREE_KEY, StringComparison.OrdinalIgnoreCase))
                {
                    this.DispatchPermissions.RemoveAt(num);
                }
                num += -1;
            }
        }
    }
}
