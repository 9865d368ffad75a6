/*
 * A base for calculation policies. Initialize takes the Context, CalcDataContext and
 * MetaDataContext from the provider and stores them for subclasses. Initialize must run before Do,
 * because until then these properties are null. IsIndependent returns false unless a subclass
 * overrides it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc.CalcContext;

namespace IxbeNo.MFG.PLN.App.Core.MtrlDSDataSumCalc
{
    public abstract class AbstractCalcDataPolicy : ICalcDataPolicy
    {
        /// <summary>
        /// 扩展服务提供者
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }
        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context { get; private set; }
        /// <summary>
        /// 计算数据上下文
        /// </summary>
        protected CalcDataContext CalcDataContext { get; private set; }
        /// <summary>
        /// 元数据上下文
        /// </summary>
        protected MetaDataContext MetaDataContext { get; private set; }
        /// <summary>
        /// The provider is stored as well, so subclasses can resolve further services themselves.
        /// </summary>
        public void Initialize(IExtendServiceProvider extendServiceProvider)
        {
            ExtendServiceProvider = extendServiceProvider;
            Context = ExtendServiceProvider.GetService<Context>();
            CalcDataContext = ExtendServiceProvider.GetService<CalcDataContext>();
            MetaDataContext = ExtendServiceProvider.GetService<MetaDataContext>();
        }

        public virtual bool IsIndependent()
        {
            return false;
        }

        public abstract void Do();
    }
}
