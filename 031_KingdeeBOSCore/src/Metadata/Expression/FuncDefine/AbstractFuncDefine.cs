using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    /// <summary>
    /// 算法公式函数定义抽象类
    /// </summary>
    /// <remarks>
    /// 算法公式函数定义抽象类
    /// </remarks>
     [Serializable]
    public abstract partial class AbstractFuncDefine : IFuncDefine
    {
        /// <summary>
        /// 参数
        /// </summary>
        protected object m_obj;
        /// <summary>
        /// Dictionary argument for the V2 entry; the derived functions shown set either this or
        /// m_obj.
        /// </summary>
        protected IDictionary<string,object> m_objV2;

        /// <summary>
        /// 上下文
        /// </summary>
        protected Context m_ctx;
        /// <summary>
        /// 设置函数实例化参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        [Obsolete("弃用，此方法不再维护，建议使用GetFunctionDefineV2：obj参数传IDictionary<string,object>类型",false)]
        public abstract IFuncDefine GetFunctionDefine(Context ctx, object obj);

        /// <summary>
        /// By default V2 forwards to the obsolete object overload, so subclasses that only
        /// implement that overload still work.
        /// </summary>
        public virtual IFuncDefine GetFunctionDefineV2(Context ctx, IDictionary<string, object> obj)
        {
            return this.GetFunctionDefine(ctx, obj);
        }
        ///<summary>
        /// 返回当前函数定义对象
        ///</summary>
        ///<returns></returns>
        public virtual object GetFuncDefine()
        {
            // Null means there is no callable. Subclasses return the delegate the formula engine
            // invokes.
            return null;
        }

        /// <summary>
        /// 依赖取值列表
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public virtual List<string> GetPreparePropertys(FuncParameter param)
        {
            // No dependent properties by default.
            return new List<string>() { };
        }
    }
}
