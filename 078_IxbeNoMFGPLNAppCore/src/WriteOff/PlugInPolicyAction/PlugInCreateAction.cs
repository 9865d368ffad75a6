/*
 * Builds write-off service plug-ins from the enabled entries in Configuration.Plugs and registers
 * them on EventProxy. Each plug-in is created by class name, cast to AbstractWriteOffServicePlugIn
 * and handed Context and Option through the non-public SetContext method, called by reflection. A
 * plug-in whose creation fails in any way is dropped silently, so registration covers only the
 * ones that were built.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using Kingdee.BOS;
using Kingdee.BOS.Orm;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.PlugInPolicyAction
{
    /// <summary>
    /// 根据插件策略创建插件
    /// </summary>
    public class PlugInCreateAction : WriteOffLogicalUnit<WriteOffPlugInPolicyElement>
    {
        #region InputProperty

        [InputProperty]
        [OutputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }

        [InputProperty]
        [OutputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        #endregion


        public override string Name
        {
            get
            {
                return "PlugInCreateAction";
            }
        }

        public override void Do()
        {
            var plugins = CreateWriteOffServicePlugIns();
            // RegisterPlugIns is not called when the configuration yields no plug-ins.
            if (plugins != null && plugins.Count > 0)
            {
                EventProxy.RegisterPlugIns(plugins);
            }
        }

        /// <summary>
        /// 创建核销服务插件插件
        /// </summary>
        /// <returns>插件列表</returns>
        private List<IWriteOffServicePlugIn> CreateWriteOffServicePlugIns()
        {
            var plugInsList = new List<IWriteOffServicePlugIn>();
            // A missing configuration or plug-in list gives an empty list, not an error.
            if (Configuration != null && Configuration.Plugs != null)
            {
                IWriteOffServicePlugIn plugIn;
                foreach (Kingdee.BOS.Core.Metadata.FormElement.PlugIn plugConfig in Configuration.Plugs)
                {
                    // Disabled entries are skipped without being loaded.
                    if (plugConfig.IsEnabled)
                    {
                        plugIn = CreateWriteOffServicePlugIn(plugConfig);
                        if (plugIn != null)
                        {
                            plugInsList.Add(plugIn);
                        }
                    }
                }
            }
            return plugInsList;
        }

        /// <summary>
        /// 反射创建核销服务插件插件
        /// </summary>
        /// <param name="plugin">插件配置信息</param>
        /// <returns>插件实例</returns>
        private IWriteOffServicePlugIn CreateWriteOffServicePlugIn(Kingdee.BOS.Core.Metadata.FormElement.PlugIn plugin)
        {
            try
            {
                // The class is resolved through TypesContainer by its configured name.
                Type clazz = TypesContainer.GetOrRegister(plugin.ClassName);

                // The type needs a public parameterless constructor. A type that does not derive
                // from AbstractWriteOffServicePlugIn makes the cast throw, which the catch below
                // turns into null.
                AbstractWriteOffServicePlugIn impl = (AbstractWriteOffServicePlugIn)Activator.CreateInstance(clazz);

                // SetContext is looked up on the base class, not on the concrete type. If it is
                // not found, the instance is still returned, just without Context and Option set.
                MethodInfo setContextMethod = typeof(AbstractWriteOffServicePlugIn).GetMethod("SetContext", BindingFlags.NonPublic | BindingFlags.Instance);
                if (setContextMethod != null)
                {
                    setContextMethod.Invoke(impl, new object[] { Context, Option });
                }

                return impl;
            }
            catch
            {
                // Any failure returns null, including an unknown class, a failing constructor or
                // an exception inside SetContext, so the caller skips that plug-in.
                return null;
            }
        }
    }
}
