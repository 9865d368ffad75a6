/*
 * Base class for demand-queue builders. InitializeContext stores the demand data context, pulls
 * the shared Context, plug-in proxy, metadata and global data from the service provider, and then
 * calls the OnInitialize hook. Subclasses implement Execute, which should run only after
 * InitializeContext. The reserve link service is fetched from the provider on first access and
 * kept once a value is found. Name identifies the builder by its assembly-qualified type name.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.MFG.Contracts.PLN.Reserve;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DemandQueue
{
    /// <summary>
    /// Description : MRP算法策略抽象父类
    /// </summary>
    public abstract class AbstractDSQueueBuilder
    {
        /// <summary>
        /// 上下文环境
        /// </summary>
        protected Context Context { get; private set; }

        /// <summary>
        /// 需求供应上下文环境
        /// </summary>
        protected MrpDemandDataContext MrpDemandDataContext { get; private set; }

        /// <summary>
        /// 全局数据上下文、元数据容器
        /// </summary>
        protected MrpGlobalDataContext MrpGlobalDataContext { get; private set; }

        /// <summary>
        /// 元数据上下文
        /// </summary>
        protected MrpMetadataContext MrpMetadataContext { get; private set; }

        /// <summary>
        /// 服务提供者
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// MRP计算插件代理类
        /// </summary>
        protected MrpComputePlugInProxy PlugInProxy { get; private set; }

        /// <summary>
        /// 预留关系数据服务
        /// </summary>
        private IReserveLinkService reserveLinkService;
        protected IReserveLinkService ReserveLinkService
        {
            get
            {
                // The lookup is retried on each access until the provider returns a value, and it
                // yields null while no provider is set.
                if (this.reserveLinkService == null && ExtendServiceProvider != null)
                {
                    this.reserveLinkService = ExtendServiceProvider.GetService<IReserveLinkService>();
                }
                return this.reserveLinkService;
            }
        }

        /// <summary>
        /// Description : 预留关系缓存集
        /// </summary>
        protected OperateOption ReserveLinkDicOption { get; set; }

        /// <summary>
        /// Description : 执行
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Description : 初始化上下文
        /// </summary>
        /// <param name="mrpDemandDataContext"></param>
        /// <param name="serviceProvider"></param>
        public void InitializeContext(MrpDemandDataContext mrpDemandDataContext, IExtendServiceProvider serviceProvider)
        {
            this.MrpDemandDataContext = mrpDemandDataContext;
            this.ExtendServiceProvider=serviceProvider;
            // Every context object is resolved from the provider passed in here, so the provider
            // must be non-null.
            this.Context = ExtendServiceProvider.GetService<Context>();
            PlugInProxy = ExtendServiceProvider.GetService<MrpComputePlugInProxy>();

            this.MrpMetadataContext = ExtendServiceProvider.GetService<MrpMetadataContext>();
            this.MrpGlobalDataContext = ExtendServiceProvider.GetService<MrpGlobalDataContext>();
            // OnInitialize runs last, so overrides can rely on every property set above.
            OnInitialize();
        }

        /// <summary>
        /// Description : 初始化
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Description : 算法名称
        /// </summary>
        public virtual string Name
        {
            get
            {
                // Two builders of the same type always report the same name.
                return this.GetType().AssemblyQualifiedName;
            }
        }
    }
}
