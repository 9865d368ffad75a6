/*
 * Keeps static state shared by all callers. It holds resolved menu plugin Types in a container
 * keyed by Context and plugin id, plus one flag per database id that marks initialization as done.
 * Initialize resolves each id-to-type-name pair and sets that flag, and IsInitialize lets callers
 * skip repeating the work. The getters look up the Type by id and create a new instance by
 * reflection on every call. They return null for an empty id, an unknown id or a failed creation.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MainConsole.Plugin
{
    /// <summary>
    /// 主控台菜单插件管理器
    /// </summary>
    public class MenuPluginManager
    {
        /// <summary>
        /// 数据库实例容器  string 数据库ID  bool 是否完成初始化
        /// </summary>
        private static ConcurrentDictionary<string, bool> _instacnes = null;

        /// <summary>
        /// 菜单插件类型存储容器
        /// </summary>
        private static MenuPluginTypeContainer _pluginTypeContianer = null;

        static MenuPluginManager()
        {
            // The static constructor runs once before first use, so both containers exist for
            // every static method.
            _instacnes = new ConcurrentDictionary<string, bool>();
            _pluginTypeContianer = new MenuPluginTypeContainer();
        }

        /// <summary>
        /// 数据库实例是否完成初始化
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>是否完成初始化</returns>
        public static bool IsInitialize(Context ctx)
        {
            bool isInit = false;
            // A database id never seen before reads as not initialized. ctx must be non-null
            // because DBId is read directly.
            if (_instacnes.TryGetValue(ctx.DBId, out isInit))
            {
                return isInit;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 实例初始化
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strPlugins">插件Id与插件类型名</param>
        public static void Initialize(Context ctx, Dictionary<String, String> strPlugins)
        {
            // Even with no plugins, the database id is marked as initialized afterwards, so an
            // empty set is not retried. TryAdd keeps an existing flag unchanged.
            if (!ListUtils.IsEmpty<KeyValuePair<string, string>>(strPlugins))
            {
                // 初始化动态插件类型
                Dictionary<string, Type> loadPluginTypes = MenuPluginManager.LoadPluginTypes(strPlugins);
                //将插件类型放到容器
                SetContainer(ctx, loadPluginTypes);
            }
            //数据库实例完成初始化
            _instacnes.TryAdd(ctx.DBId, true);
        }

        /// <summary>
        /// 获取菜单插件实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strPluginId">插件Id</param>
        /// <returns>插件实例</returns>
        public static IConsoleMenuClickPlugin GetConsoleMenuClickPlugin(Context ctx, String strPluginId)
        {
            // An empty id returns null at once without touching the container.
            if (StringUtils.IsEmpty(strPluginId))
            {
                return null;
            }
            // Only the Type is kept. Each call builds a new instance.
            Type pluginType = _pluginTypeContianer.GetEntity(ctx, strPluginId);
            if (pluginType == null)
            {
                return null;
            }
            // If the type does not implement IConsoleMenuClickPlugin, the cast in LoadPlugin
            // throws and is caught, and the call returns null.
            return LoadPlugin<IConsoleMenuClickPlugin>(pluginType);
        }

        /// <summary>
        /// 获取菜单插件实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strPluginId">插件Id</param>
        /// <returns>插件实例</returns>
        public static IConsoleMenuLoadPlugin GetConsoleMenuLoadPlugin(Context ctx, String strPluginId)
        {
            if (StringUtils.IsEmpty(strPluginId))
            {
                return null;
            }
            Type pluginType = _pluginTypeContianer.GetEntity(ctx, strPluginId);
            if (pluginType == null)
            {
                return null;
            }
            return LoadPlugin<IConsoleMenuLoadPlugin>(pluginType);
        }
 
        #region Private Method
        /// <summary>
        /// 将插件类型放到容器
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="plugins">插件类型</param>
        private static void SetContainer(Context ctx, Dictionary<string, Type> plugins)
        {
            if (ListUtils.IsEmpty(plugins))
            {
                return;
            }
            foreach (var item in plugins)
            {
                _pluginTypeContianer.AddOrUpdateEntity(ctx, item.Key, item.Value);
            }
        }
 
        /// <summary>
        /// 加载插件类型
        /// </summary>
        /// <param name="strPlugins">插件Id与插件类型名</param>
        /// <returns>插件Id与插件类型</returns>
        private static Dictionary<string, Type> LoadPluginTypes(Dictionary<String, String> strPlugins)
        {
            // Returns a new dictionary, which is empty when ListUtils reports the input as empty.
            Dictionary<String, Type> plugins = new Dictionary<string, Type>();
            if (ListUtils.IsEmpty(strPlugins))
            {
                return plugins;
            }
             Type pluginType;
            foreach (var item in strPlugins)
            {
                // Pairs with an empty type name are skipped without logging. Unresolvable names
                // are skipped after LoadPluginType logs them.
                if (StringUtils.IsEmpty(item.Value))
                {
                    continue;
                }
                pluginType = MenuPluginManager.LoadPluginType(item.Value);
                if (pluginType == null)
                {
                    continue;
                }
                // The keys come from a dictionary, so Add cannot hit a duplicate here.
                plugins.Add(item.Key, pluginType);
            }
            return plugins;
        }
 
        /// <summary>
        /// 加载插件类型
        /// </summary>
        /// <param name="strPluginType">插件类型名</param>
        /// <returns>插件类型</returns>
        public static Type LoadPluginType(string strPluginType)
        {
            try
            {
                // Type.GetType needs an assembly-qualified name unless the type is in the calling
                // assembly or mscorlib. Otherwise it returns null, and only an info message is
                // logged.
                Type type = System.Type.GetType(strPluginType);
                if (type == null)
                {
                    Logger.Info("BAS", "load main console menu plugin type is failed.plugig name:" + strPluginType);
                    return null;
                }
                return type;
            }
            catch (Exception ex)
            {
                Logger.Error("BAS", "load main console menu plugin type is error.plugig name:" + strPluginType, ex);
                return null;
            }
        }
 
        /// <summary>
        /// 创建插件实例
        /// </summary>
        /// <param name="pluginType">插件类型</param>
        /// <returns>插件实例</returns>
        public static T LoadPlugin<T>(Type pluginType)
        {
            try
            {
                if (pluginType == null)
                {
                    return default(T);
                }
                // CreateInstance uses the public parameterless constructor. A type without one
                // makes the call throw, and the result is then null.
                var pluginObject = pluginType.Assembly.CreateInstance(pluginType.FullName);
                return (T)(pluginObject);
            }
            catch (Exception ex)
            {
                Logger.Error("BAS", "load main console menu plugin is error.plugig name:" + pluginType.FullName, ex);
                return default(T);
            }
        }
        #endregion
    }
}
