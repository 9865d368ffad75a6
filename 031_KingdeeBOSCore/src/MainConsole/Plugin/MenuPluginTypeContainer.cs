/*
 * Stores resolved plugin Types keyed by plugin id under a Context, using the
 * DataCenterDictionaryContainer base. GetMenuLoadPlugin only forwards to the base GetEntity
 * lookup.
 */
using Kingdee.BOS.DataCenterContainer;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.Core.MainConsole.Plugin
{
    /// <summary>
    /// 主控台菜单插件类型存储容器对象
    /// </summary>
    public class MenuPluginTypeContainer : DataCenterDictionaryContainer<Type>
    {
        /// <summary>
        /// 获取主控台菜单插件类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">插件Id</param>
        /// <returns>插件类型</returns>
        public Type GetMenuLoadPlugin(Context ctx, string id)
        {
            return base.GetEntity(ctx, id);
        }
    }
}
