/*
 * Builds the reserve service plug-ins listed in the policy configuration and registers them with
 * EventProxy. Do collects plug-ins from CreateConvertPlugIns, which walks the enabled entries and
 * asks CreateConvertPlugIn to instantiate each one by class name and hand it Context, the
 * operation result and Option. Entries that fail to build are dropped, so one bad entry does not
 * stop the others. Context and Option should be set before Do runs, because they are passed into
 * every plug-in.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using Kingdee.BOS.Core.BusinessPolicyModel;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.PlugInPolicyAction
{
    /// <summary>
    /// 创建插件扩展点处理实现
    /// </summary>
    public sealed class PlugInCreateAction : ReserveLogicaUnit<ReservePlugInPolicyElement>
    {
        #region Properteis
        /// <summary>
        /// 输入输出属性
        /// 插件注册代理对象
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 输入输出属性
        /// 上下文
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 输入属性
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        #endregion

        public override string Name
        {
            get { return "PlugInCreateAction"; }
        }

        /// <summary>
        /// 创建插件并注册到代理对象
        /// </summary>
        public override void Do()
        {
            List<IReservekServicePlugIn> plugins = this.CreateConvertPlugIns();

            // An empty configuration leaves the proxy untouched, since RegisterPlugIns is only
            // called when at least one plug-in was created.
            if (plugins != null && plugins.Count > 0)
            {
                EventProxy.RegisterPlugIns(plugins);
            }
        }

        /// <summary>
        /// 为策略配置上所有启用的插件执行创建动作，如果具体插件有上下文属性，则设置上下文属性。
        /// </summary>
        private List<IReservekServicePlugIn> CreateConvertPlugIns()
        {
            List<IReservekServicePlugIn> plugins = new List<IReservekServicePlugIn>();

            if (this.Configuration != null && this.Configuration.Plugs != null)
            {
                IReservekServicePlugIn plugin;
                foreach (PlugIn plugInInfo in this.Configuration.Plugs)
                {
                    // Disabled entries are skipped before any type resolution is attempted.
                    if (plugInInfo.IsEnabled)
                    {
                        plugin = CreateConvertPlugIn(plugInInfo);

                        if (plugin != null)
                        {
                            plugins.Add(plugin);
                        }
                    }
                }
            }

            return plugins;
        }

        /// <summary>
        /// 创建一个指定的插件
        /// </summary>
        private IReservekServicePlugIn CreateConvertPlugIn(PlugIn plugin)
        {
            try
            {
                Type type = TypesContainer.GetOrRegister(plugin.ClassName);

                // The resolved type must derive from AbstractReserveServicePlugIn and have a
                // parameterless constructor, otherwise the cast or construction throws and the
                // entry yields null.
                AbstractReserveServicePlugIn converterPlugIn = (AbstractReserveServicePlugIn)Activator.CreateInstance(type);

                // SetContext is non-public, so it is reached through reflection on the base type;
                // if it is not found, the plug-in is returned without context.
                MethodInfo m = typeof(AbstractReserveServicePlugIn).GetMethod("SetContext", BindingFlags.NonPublic | BindingFlags.Instance);
                if (m != null)
                {
                    // The argument order must match SetContext's parameters.
                    m.Invoke(converterPlugIn, new object[] { this.Context, base.ReserveOperationResult, this.Option });
                }

                return converterPlugIn;
            }
            catch
            { 
                // Any failure here returns null, which CreateConvertPlugIns filters out.
                return null;
            }
        }
    }
}
