using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    /// <summary>
    /// 函数定义
    /// </summary>
    [Serializable]
    public abstract class AbstractFuncDefine : BusinessDataEntityElementBase, IFuncDefine
    {
        /// <summary>
        /// 函数需要使用的上下文数据
        /// </summary>
        [NonSerialized]
        protected object m_obj;

        /// <summary>
        /// Context data for the dictionary-based path; when set, the functions in this folder read
        /// it in preference to m_obj.
        /// </summary>
        protected IDictionary<string, object> m_objV2;

        /// <summary>
        /// 函数需要使用的上下文环境
        /// </summary>
        [NonSerialized]
        protected Context m_ctx;

        /// <summary>
        /// 函数的授权标识集合
        /// </summary>
        [NonSerialized]
        protected List<string> m_distpatchPermissions;

        /// <summary>
        /// 调度函数定义
        /// </summary>
        public abstract object GetFuncDefine();

        /// <summary>
        /// 根据当前的动态数据对象，构造调度函数定义
        /// </summary>
        /// <param name="dyObj">动态数据对象</param>
        public abstract IFuncDefine GetFunctionDefine(Context ctx, object dyObj);

        /// <summary>
        /// 根据当前的动态数据对象，构造调度函数定义(新)
        /// </summary>
        /// <param name="obj">动态数据对象</param>
        public abstract IFuncDefine GetFunctionDefineV2(Context ctx, IDictionary<string, object> obj);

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
                // Created on first access so callers can add identifiers without checking for
                // null.
                if (this.m_distpatchPermissions == null)
                {
                    this.m_distpatchPermissions = new List<string>();
                }
                return this.m_distpatchPermissions;
            }
        }

        /// <summary>
        /// 获取函数执行时需要提前加载的字段属性（如果返回空集合则根据下推上查或者整单查询）
        /// </summary>
        public virtual List<string> GetPreparePropertys(FuncParameter param)
        {
            return new List<string>();
        }

        /// <summary>
        /// 剔除掉免费授权的标识和所有的空白标识，譬如sbs:free
        /// </summary>
        internal void FarrmFreePermission()
        {
            // Walks backwards so RemoveAt does not shift the entries still to be visited.
            int num = this.DispatchPermissions.Count - 1;
            while (num >= 0)
            {
                // Drops blank identifiers as well as the free-licence key, compared
                // case-insensitively.
                if (string.IsNullOrWhiteSpace(this.DispatchPermissions[num]) || this.DispatchPermissions[num].Equals(BizFunctionForMeta.OBFUCAT_FREE_KEY, StringComparison.OrdinalIgnoreCase))
                {
                    this.DispatchPermissions.RemoveAt(num);
                }
                num += -1;
            }
        }
    }
}
