/*
 * Base class for one MRP data policy, a single calculation step run by a logic unit.
 * InitializeContext must be called first. It stores the policy context, takes Context, the plugin
 * proxy, the metadata context and the global data context from the service provider, reads the
 * progress message from MrpProgressItemAttribute, and then calls OnInitializeDataPolicy. Execute
 * then runs a fixed order: BeforeExecuteDataPolicy (true aborts), language setup, the plugin
 * before-event (Cancel aborts), OnExecuteDataPolicy, AfterExecuteDataPolicy, and the plugin
 * after-event. Subclasses do their work by overriding the protected virtual hooks, whose defaults
 * do nothing.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// 计算单元是一个单一的计算逻辑块。也就是它只包含单一的计算内容。
    /// <para>对于一个基本数据进行计算的场合，可以分不同的计算单元分别进行计算。</para>
    /// <para>计算单元使用了策略模式，需要由计时服务提供具体的计算策略。</para>
    /// </summary>
    public abstract class AbstractMrpDataPolicy : AbstractMrpProgressObject, IMrpDataPolicy
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }
        /// <summary>
        /// Mrp全局数据访问接口
        /// </summary>
        public MrpGlobalDataContext MrpGlobalDataContext { get; private set; }

        /// <summary>
        /// Mrp元数据存取接口
        /// </summary>
        public MrpMetadataContext MrpMetadataContext { get; private set; }

        /// <summary>
        /// MRP的数据策略上下文
        /// </summary>
        public MrpDataPolicyContext MrpDataPolicyContext { get; private set; }


        /// <summary>
        /// 服务提供者
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }
        /// <summary>
        /// MRP计算插件代理
        /// </summary>
        protected MrpComputePlugInProxy PlugInProxy { get; private set; }


        #region public member
        /// <summary>
        /// 执行计算策略
        /// </summary>
        public void Execute() {
            // A true return from this hook skips everything below, including language setup and
            // both plugin events.
            if (BeforeExecuteDataPolicy())
            {
                return;
            }

            // Sets the thread language from the user's locale LCID before plugin or subclass code
            // runs, so that code works under the user's language.
            CultureInfoUtils.SetCurrentLanguage(Context, Context.UserLocale.LCID);

            // When InitializeContext obtained no proxy, plugin events are skipped and only the
            // virtual hooks run.
            if (PlugInProxy != null)
            {
                BeforeExecuteDataPolicyEventArgs e = CreateBeforeExecuteDataPolicyEventArgs();
                PlugInProxy.FireBeforeExecuteDataPolicy(e);
                // A plugin that sets Cancel stops the policy before OnExecuteDataPolicy, so
                // AfterExecuteDataPolicy and the after-event are not raised either.
                if (e.Cancel == true)
                {
                    return;
                }
            }

            //执行该计算流逻辑
            OnExecuteDataPolicy();
            // Runs after the subclass's main work and before plugins receive the after-event.
            AfterExecuteDataPolicy();

            if (PlugInProxy != null)
            {
                AfterExecuteDataPolicyEventArgs e = CreateAfterExecuteDataPolicyEventArgs();
                PlugInProxy.FireAfterExecuteDataPolicy(e);
            }
        }

        /// <summary>
        /// 初始化计算策略上下文
        /// </summary>
        /// <param name="dataPolicyContext">计算策略上下文</param>
        /// <param name="serviceProvider">服务工厂</param>
        public void InitializeContext(MrpDataPolicyContext dataPolicyContext, IExtendServiceProvider serviceProvider)
        {
            ExtendServiceProvider = serviceProvider;
            this.MrpDataPolicyContext = dataPolicyContext;
            // Context must be set here before Execute is called, because Execute dereferences
            // Context.UserLocale.
            this.Context = ExtendServiceProvider.GetService<Context>();
            this.PlugInProxy = ExtendServiceProvider.GetService<MrpComputePlugInProxy>();
            this.MrpMetadataContext = ExtendServiceProvider.GetService<MrpMetadataContext>();
            this.MrpGlobalDataContext = ExtendServiceProvider.GetService<MrpGlobalDataContext>();

            // The lookup includes inherited attributes, so a subclass without its own attribute
            // uses a base class's message. With no attribute at all, ProgressMessage keeps its
            // earlier value, which is an empty string by default.
            var message = GetType().GetCustomAttributes(typeof(MrpProgressItemAttribute), true).FirstOrDefault() as MrpProgressItemAttribute;
            if (message != null)
            {
                //进度条描述
                this.ProgressMessage = message.Message;
            }
            // Called last so that overrides can use every property set above.
            OnInitializeDataPolicy();
        }
        #endregion

        #region protected virtual member

        /// <summary>
        /// 执行插件的参数
        /// </summary>
        /// <returns></returns>
        protected virtual BeforeExecuteDataPolicyEventArgs CreateBeforeExecuteDataPolicyEventArgs()
        {
            return new BeforeExecuteDataPolicyEventArgs() { Name = Name, Description = ProgressMessage };
        }

        /// <summary>
        /// 加载数据策略的相关数据
        /// </summary>
        /// <returns></returns>
        protected virtual DynamicObject LoadDataPolicyData()
        {
            // An id of zero or below means no configured policy record, and null is returned
            // without querying.
            if (MrpDataPolicyContext.DataPolicyId > 0)
            {
                return MFGBillFieldLinkUtil.LoadDataMapObjectById(Context, "MRP_DATAPOLICY", MrpDataPolicyContext.DataPolicyId.ToString());
            }
            return null;
        }

        /// <summary>
        /// 执行插件的参数
        /// </summary>
        /// <returns></returns>
        protected virtual AfterExecuteDataPolicyEventArgs CreateAfterExecuteDataPolicyEventArgs()
        {
            return new AfterExecuteDataPolicyEventArgs() { Name = Name, Description = this.ProgressMessage };
        }

        /// <summary>
        /// 执行初始化计算策略的处理
        /// </summary>
        protected virtual void OnInitializeDataPolicy()
        {
        }

        /// <summary>
        /// 执行计算策略的处理
        /// </summary>
        protected virtual void OnExecuteDataPolicy()
        {
        }

        /// <summary>
        /// Mrp执行单元前的处理
        /// </summary>
        protected virtual bool BeforeExecuteDataPolicy()
        {
            return false;
        }

        /// <summary>
        /// Mrp执行单元后的处理
        /// </summary>
        protected virtual void AfterExecuteDataPolicy()
        {
        }
        #endregion

        /// <summary>
        /// 逻辑单元名称,唯一标示当前数据策略
        /// </summary>
        public virtual string Name
        {
            // Uses the assembly-qualified type name, so every instance of the same class has the
            // same Name.
            get { return this.GetType().AssemblyQualifiedName; }
        }
    }
}
