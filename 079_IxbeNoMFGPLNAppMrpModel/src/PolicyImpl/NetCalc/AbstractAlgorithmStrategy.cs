/*
 * Base class for net-calculation algorithm strategies. InitializeContext stores the demand rows
 * and the service provider. When the provider is present, it also resolves Context, the metadata
 * and global data contexts and the plug-in proxy from it. It then calls OnInitializeSubLogicUnit,
 * and Execute calls OnExecuteSubLogicUnit. Both hooks and GetDynamicFieldValue do nothing by
 * default, so subclasses provide the algorithm. InitializeContext must run before Execute, or the
 * properties the hooks use stay unset.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
    /// <summary>
    /// 算法策略抽象类
    /// </summary>
    public abstract class AbstractAlgorithmStrategy
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context
        {
            // Like the other service-derived properties, this is assigned only inside
            // InitializeContext. MrpDemandDimContext is the one property that callers outside the
            // class set.
            get;
            private set;
        }

        /// <summary>
        /// 全局数据操作对象
        /// </summary>
        public MrpGlobalDataContext MrpGlobalDataContext { get; private set; }

        /// <summary>
        /// 运算元数据
        /// </summary>
        public MrpMetadataContext MrpMetadataContext{get; private set;}

        /// <summary>
        /// 需求控制数据集
        /// </summary>
        public IEnumerable<MrpDemandContext> MrpDemandContextRows { get; private set; }

        /// <summary>
        /// 扩展服务管理器
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 算法插件扩展代理类
        /// </summary>
        protected MrpComputePlugInProxy PlugInProxy { get; private set; }

        /// <summary>
        /// 需求维度信息
        /// </summary>
        public MrpDemandDimContext MrpDemandDimContext { get; set; }

        /// <summary>
        /// 算法策略详细执行操作
        /// </summary>
        public void Execute()
        {
            // Execute does no setup itself, so it depends on InitializeContext having run first.
            this.OnExecuteSubLogicUnit();
        }

        /// <summary>
        /// 初始化上下文相关操作数据
        /// </summary>
        /// <param name="demandRows"></param>
        /// <param name="serviceProvider"></param>
        public void InitializeContext(IEnumerable<MrpDemandContext> demandRows, IExtendServiceProvider serviceProvider)
        {
            // Demand rows and the provider are stored even when the provider is null.
            this.MrpDemandContextRows = demandRows;
            this.ExtendServiceProvider = serviceProvider;
            // With a null provider, the four resolved properties keep their earlier values, which
            // are null on first use.
            if (this.ExtendServiceProvider != null)
            {
                this.Context = this.ExtendServiceProvider.GetService<Context>();
                this.MrpMetadataContext = this.ExtendServiceProvider.GetService<MrpMetadataContext>();
                this.MrpGlobalDataContext = this.ExtendServiceProvider.GetService<MrpGlobalDataContext>();
                this.PlugInProxy = this.ExtendServiceProvider.GetService<MrpComputePlugInProxy>();
            }
            // The initialisation hook runs whether or not the provider was null, and only after
            // the properties are assigned.
            this.OnInitializeSubLogicUnit();
        }

        /// <summary>
        /// 执行子逻辑单元操作
        /// </summary>
        protected virtual void OnExecuteSubLogicUnit()
        { }

        /// <summary>
        /// 初始化子逻辑单元操作
        /// </summary>
        protected virtual void OnInitializeSubLogicUnit()
        { }

        /// <summary>
        /// 获取动态属性字段，此字段不为业务对象字段
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        protected virtual object GetDynamicFieldValue(string name, DynamicObject dataEntity)
        {
            // Returns null for every name unless a subclass overrides it.
            return null;
        }
    }
}
