/*
 * Bundles a sales mobile context with arbitrary payload data for return to the front end; both are
 * set once in the constructor and exposed read-only.
 */
using System;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 组合数据
    /// </summary>
    [Serializable]
    public class SalMobReturnData
    {
        /// <summary>
        ///需要返回给前端的数据
        /// </summary>
        public object Data
        {
            get
            {
                return _data;
            }
        }
        private object _data { get; set; }
        private SalMobContext _salContext { get; set; }
        public SalMobContext SalContext
        {
            get
            {
                return _salContext;
            }
        }
        /// <summary>
        /// 构建数据
        /// </summary>
        /// <param name="salContext">上下文</param>
        /// <param name="data">需要附加的数据信息</param>
        public SalMobReturnData(SalMobContext salContext, object data)
        {
            // Stores the references as given, with no null checks, so later changes to the passed
            // context object show through SalContext.
            _salContext = salContext;
            _data = data;
        }
    }
}
