/*
 * Base class for data-fetch policies. Initialize stores the service provider and pulls the shared
 * Context and OrderDSStateOption from it, so subclasses read them in OnExecute. GetDescription
 * returns the text passed to Initialize. Initialize must run before OnExecute, or the protected
 * properties are still null.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState
{
    /// <summary>
    /// 需求(订单)数据抓取抽象策略
    /// </summary>
    public abstract class AbstractDataPolicy : IDataPolicy
    {
        #region 公共属性
        /// <summary>
        /// 当前服务提供器
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 上下文对象
        /// </summary>
        protected Context Context { get; private set; }

        /// <summary>
        /// 订单（需求）状态表选项
        /// </summary>
        protected OrderDSStateOption ODSSOption { get; private set; }

        /// <summary>
        /// 处理描述
        /// </summary>
        protected string Description { get; private set; }
        #endregion

        #region 初始化代码
        /// <summary>
        /// 初始化数据处理策略
        /// </summary>
        /// <param name="extendServiceProvider">当前服务提供器</param>
        /// <param name="description">描述</param>
        public void Initialize(IExtendServiceProvider extendServiceProvider, string description)
        {
            this.ExtendServiceProvider = extendServiceProvider;
            // Context and the option object are resolved once here and kept for the policy's
            // lifetime; the option object is shared state that policies read from and append to.
            this.Context = this.ExtendServiceProvider.GetService<Context>();
            this.ODSSOption = this.ExtendServiceProvider.GetService<OrderDSStateOption>();
            this.Description = description;
        }
        #endregion

        #region 自定义操作
        /// <summary>
        /// The default does nothing, so a policy that does not override this adds no data when the
        /// logic unit runs it.
        /// </summary>
        public virtual void OnExecute() { }

        /// <summary>
        /// 获取处理描述
        /// </summary>
        /// <returns></returns>
        public virtual string GetDescription()
        {
            // Returns the text given to Initialize; it is null until Initialize has run.
            return this.Description;
        }
        #endregion
    }
}
