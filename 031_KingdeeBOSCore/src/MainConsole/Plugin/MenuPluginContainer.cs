/*
 * Registers main-console menu plugins per instance. Initialize takes plugin info records, resolves
 * each ClassType name to a Type, stores both the Types and the records under the given Context,
 * and then marks that context's database id as initialized. The typed getters look up a Type by
 * plugin id and create a fresh instance by reflection on every call. They return null for an empty
 * id, an unknown id or a failed creation. GetMenuPuginInfos exposes the stored records. Each field
 * is created per instance in the constructor.
 */
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MainConsole.Plugin
{
    public class MenuPluginContainer
    {
        /// <summary>
        /// 数据库实例容器  string 数据库ID  bool 是否完成初始化
        /// </summary>
        private ConcurrentDictionary<string, bool> _instacnes;

        /// <summary>
        /// 菜单插件信息存储容器
        /// </summary>
        private MenuPuginInfoContainer _pluginInfos;

        /// <summary>
        /// 菜单插件类型存储容器
        /// </summary>
        private MenuPluginTypeContainer _pluginTypeContianer;

        /// <summary>
        /// 构造方法
        /// </summary>
        public MenuPluginContainer()
        {
            // All three containers are created here, so every method can use them without null
            // checks.
            _instacnes = new ConcurrentDictionary<string, bool>();
            _pluginTypeContianer = new MenuPluginTypeContainer();
            _pluginInfos = new MenuPuginInfoContainer();
        }

        /// <summary>
        /// 数据库实例是否完成初始化
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>是否完成初始化</returns>
        public bool IsInitialize(Context ctx)
        {
            bool isInit = false;
            // A database id with no entry reads as false. ctx must be non-null because DBId is
            // read directly.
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
        /// <param name="pluginModels">菜单插件信息</param>
        public void Initialize(Context ctx, List<MenuPuginInfo> pluginModels)
        {
            // Types are resolved before anything is stored. Records whose type fails to resolve
            // are still stored by the second SetContainer, so GetMenuPuginInfos can list a plugin
            // for which the getters return null. The database id is marked as initialized even
            // when the list is empty, and TryAdd leaves an existing flag unchanged.
            if (!ListUtils.IsEmpty<MenuPuginInfo>(pluginModels))
            {
                // 初始化动态插件类型
                Dictionary<string, Type> loadPluginTypes = this.LoadPluginTypes(pluginModels);
                //将插件类型放到容器
                SetContainer(ctx, loadPluginTypes);
                //将插件放到容器
                SetContainer(ctx, pluginModels);
            }
            //数据库实例完成初始化
            _instacnes.TryAdd(ctx.DBId, true);
        }


        /// <summary>
        /// 获取菜单插件信息
        /// </summary>
        public KDDictionaryIgnoreCase<MenuPuginInfo> GetMenuPuginInfos(Context ctx)
        {
            // Returns a new dictionary that MenuPuginInfoContainer builds from the records stored
            // under ctx.
            return _pluginInfos.GetMenuPuginInfos(ctx);
        }

        /// <summary>
        /// 获取菜单插件实例
        /// </summary>
        /// <typeparam name="T">插件类型</typeparam>
        /// <param name="ctx">上下文</param>
        /// <param name="strPluginId">插件Id</param>
        /// <returns>插件实例</returns>
        public T GetConsoleMenuPlugin<T>(Context ctx, String strPluginId) where T : class
        {
            // Generic form of the getters below. T must be a reference type so that null can be
            // returned.
            if (StringUtils.IsEmpty(strPluginId))
            {
                return null;
            }
            Type pluginType = _pluginTypeContianer.GetEntity(ctx, strPluginId);
            if (pluginType == null)
            {
                return null;
            }
            // If the created object is not a T, the cast in LoadPlugin throws, the error is
            // logged, and the call yields null.
            return LoadPlugin<T>(pluginType);
        }

        /// <summary>
        /// 获取菜单插件实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strPluginId">插件Id</param>
        /// <returns>插件实例</returns>
        public IConsoleMenuClickPlugin GetConsoleMenuClickPlugin(Context ctx, String strPluginId)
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
            return LoadPlugin<IConsoleMenuClickPlugin>(pluginType);
        }

        /// <summary>
        /// 获取菜单插件实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strPluginId">插件Id</param>
        /// <returns>插件实例</returns>
        public IConsoleMenuLoadPlugin GetConsoleMenuLoadPlugin(Context ctx, String strPluginId)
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


        /// <summary>
        /// 获取菜单插件实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strPluginId">插件Id</param>
        /// <returns>插件实例</returns>
        public IConsoleTreeMenuLoadPlugin GetConsoleTreeMenuLoadPlugin(Context ctx, String strPluginId)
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
            return LoadPlugin<IConsoleTreeMenuLoadPlugin>(pluginType);
        }

        #region Private Method
        /// <summary>
        /// 将插件类型放到容器
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="plugins">插件类型</param>
        private void SetContainer(Context ctx, Dictionary<string, Type> plugins)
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
        /// 将插件对象放到容器
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="pluginInfos">菜单插件信息</param>
        private void SetContainer(Context ctx, List<MenuPuginInfo> pluginInfos)
        {
            if (ListUtils.IsEmpty(pluginInfos))
            {
                return;
            }
            foreach (var item in pluginInfos)
            {
                _pluginInfos.AddOrUpdateEntity(ctx, item.Id, item);
            }
        }

        /// <summary>
        /// 加载插件类型
        /// </summary>
        /// <param name="pluginInfos">菜单插件信息</param>
        /// <returns>插件Id与插件类型</returns>
        private Dictionary<string, Type> LoadPluginTypes(List<MenuPuginInfo> pluginInfos)
        {
            Dictionary<String, Type> plugins = new Dictionary<string, Type>();
            if (ListUtils.IsEmpty(pluginInfos))
            {
                return plugins;
            }
            string tmpIdStr;
            Type tmpPluginType;
            foreach (var item in pluginInfos)
            {
                // ClassType holds the type name to resolve, and item.Id becomes the key.
                tmpIdStr = item.ClassType;
                //判断插件类型是否为空
                if (StringUtils.IsEmpty(tmpIdStr) || StringUtils.IsEmpty(item.Id))
                {
                    // Records that lack a type name or an id are left out of the Type map.
                    continue;
                }
                tmpPluginType = LoadPluginType(tmpIdStr);
                if (tmpPluginType == null)
                {
                    continue;
                }
                // If two records share the same Id, Add throws ArgumentException. The exception
                // propagates out of Initialize before anything is stored and before the id is
                // marked.
                plugins.Add(item.Id, tmpPluginType);
            }
            return plugins;
        }

        /// <summary>
        /// 加载插件类型
        /// </summary>
        /// <param name="strPluginType">插件类型名</param>
        /// <returns>插件类型</returns>
        public Type LoadPluginType(string strPluginType)
        {
            try
            {
                // Type.GetType resolves a name outside the calling assembly and mscorlib only when
                // the name is assembly-qualified. An unresolved name returns null and is logged at
                // info level. Exceptions raised while loading are logged as errors.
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
        public T LoadPlugin<T>(Type pluginType)
        {
            try
            {
                if (pluginType == null)
                {
                    // A null type yields default(T), which is null for the interface and class
                    // types used here.
                    return default(T);
                }
                // Creates the object by its full name through the type's own assembly, using the
                // public parameterless constructor. A missing constructor throws; the error is
                // logged and the call returns default(T).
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
