/*
 * Holds one process-wide configuration container and one container per data center. The static
 * constructor sets Current to whatever provider the encryption builder factory creates. Both
 * setters first ask CallStackValidator to approve the call and throw if it does not. The getters
 * return null until the matching setter has run.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.CallStack;
using System.Reflection;
using Kingdee.BOS.Database;

namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    /// <summary>
    /// 配置值提供者
    /// </summary>
    internal class EConfigurationContainerProvider : IEConfigurationContainerProvider
    {
        /// <summary>
        /// Process-wide container, null until the parameterless SetContainer succeeds.
        /// </summary>
        private IEConfigurationContainer _contianer;

        /// <summary>
        /// Per-data-center containers, keyed by the context's DBId.
        /// </summary>
        private DataCenterEConfigurationContainer _dcTHConfiguationContainer;

        /// <summary>
        /// 当前实例
        /// </summary>
        public static IEConfigurationContainerProvider Current { get; private set; }

        static EConfigurationContainerProvider()
        {
            // Current is whatever the builder returns, so its concrete type is decided by the
            // factory rather than by this class.
            var builder= EncryptConfigurationBuilderFactory.Currnet.Create();
            Current = builder.CreateEConfigurationContainerProvider();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public EConfigurationContainerProvider()
        {
            _dcTHConfiguationContainer = new DataCenterEConfigurationContainer();
        }

        /// <summary>
        /// 设置配置值容器
        /// </summary>
        /// <param name="container"></param>
        [CallAssembly("Kingdee.BOS.App.Security")]
        public void SetContainer(IEConfigurationContainer container)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            // The check is given this method, which carries the CallAssembly attribute; if the
            // call is refused, the container is left unchanged.
            if (!CallStackValidator.ValidateMethodCall(method))
            {
                throw new System.InvalidOperationException("can not call setcontainer method.");
            }
            _contianer = container;
        }

        /// <summary>
        /// 为指定上下文设置配置值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="container"></param>
        [CallAssembly("Kingdee.BOS.App.Security")]
        public void SetContainer(Context ctx, IEConfigurationContainer container)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            if (!CallStackValidator.ValidateMethodCall(method))
            {
                throw new System.InvalidOperationException("can not call setcontainer method.");
            }
            // Replaces any container already stored for the same data center.
            this._dcTHConfiguationContainer.AddOrUpdate(ctx, container);
        }

        /// <summary>
        /// 获取上下文配置值缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [CallAssembly("Kingdee.BOS.App.Security")]
        public IEConfigurationContainer GetConfiguationContainer(Context ctx)
        {
            // Returns null when nothing is stored for the data center; a null context or empty
            // DBId throws ArgumentException.
            IEConfigurationContainer container = _dcTHConfiguationContainer.Get(ctx);
            return container;
        }

        [CallAssembly("Kingdee.BOS.App.Security")]
        public IEConfigurationContainer GetConfiguationContainer()
        {
            return this._contianer;
        }

    }
}
