/*
 * Base for plugin factories that create and cache plugins per context and key. Create looks in the
 * context's dictionary from the static container. On a miss it asks the subclass's
 * GetMessagePluginInfo for a registration, instantiates its ClassType by reflection, and stores
 * the outcome, null included. Register stores an instance of a given type only if the key is still
 * absent. The static container is shared by every factory that closes the same TKey and TPlugin.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin
{
    //对泛型类对象的创建使用抽象工厂类进行封装
    public abstract class AbstractMessagePluginFactory<TKey, TPlugin> where TPlugin : class
	{
		/// <summary>
		/// 插件容器
		/// </summary>
		private static PluginDataCenterContainer<TKey, TPlugin> _pluginContainer { get; set; }

		static AbstractMessagePluginFactory()
		{
			// A generic static constructor runs once per closed type, so each TKey/TPlugin pair
			// gets its own container.
			AbstractMessagePluginFactory<TKey, TPlugin>._pluginContainer = new PluginDataCenterContainer<TKey, TPlugin>();
		}

		public virtual TPlugin Create(Kingdee.BOS.Context ctx, TKey key)
		{
			TPlugin plugin;
			ConcurrentDictionary<TKey, TPlugin> concurrentDictionary = AbstractMessagePluginFactory<TKey, TPlugin>._pluginContainer.Get(ctx);
			// The first call for a context creates and registers its plugin dictionary.
			if (concurrentDictionary == null)
			{
				concurrentDictionary = new ConcurrentDictionary<TKey, TPlugin>();
				AbstractMessagePluginFactory<TKey, TPlugin>._pluginContainer.AddOrUpdate(ctx, concurrentDictionary);
			}
			plugin = default(TPlugin);
			// This also hits a cached null, so a key that once failed keeps returning null for
			// that context without retrying.
			if (concurrentDictionary.TryGetValue(key, out plugin))
			{
				return plugin;
			}
			MessagePluginInfo messagePluginInfo = this.GetMessagePluginInfo(ctx, key);
			if (messagePluginInfo != null)
			{
				plugin = this.Create(messagePluginInfo);
			}
			// The outcome is stored even when null, replacing any value another caller stored for
			// the key in the meantime.
			concurrentDictionary.AddOrUpdate(key, plugin, (TKey oldKey, TPlugin oldValue) => plugin);
			return plugin;
		}

		/// <summary>
		/// The instance is created before the key is checked. If the key already holds anything,
		/// even a null cached by Create, the new instance is dropped and the existing entry stays.
		/// </summary>
		public virtual void Register<TTPlugin>(Kingdee.BOS.Context ctx, TKey key) where TTPlugin : TPlugin
		{
			Type typeFromHandle = typeof(TTPlugin);
			TPlugin tplugin = this.Create(typeFromHandle);
			if (tplugin != null)
			{
				ConcurrentDictionary<TKey, TPlugin> concurrentDictionary = AbstractMessagePluginFactory<TKey, TPlugin>._pluginContainer.Get(ctx);
				if (concurrentDictionary == null)
				{
					concurrentDictionary = new ConcurrentDictionary<TKey, TPlugin>();
					AbstractMessagePluginFactory<TKey, TPlugin>._pluginContainer.AddOrUpdate(ctx, concurrentDictionary);
				}
				TPlugin plugin = default(TPlugin);
				if (concurrentDictionary.TryGetValue(key, out plugin))
				{
					return;
				}
				concurrentDictionary.AddOrUpdate(key, tplugin, (TKey oldKey, TPlugin oldValue) => tplugin);
			}
		}

		private TPlugin Create(MessagePluginInfo messagePluginInfo)
		{
			TPlugin result;
			try
			{
				// Type.GetType needs an assembly-qualified name unless the type is in the calling
				// assembly or mscorlib. An unresolved name gives null here.
				Type type = Type.GetType(messagePluginInfo.ClassType);
				if (type == null)
				{
					result = default(TPlugin);
				}
				else
				{
					// Assembly.CreateInstance needs a public parameterless constructor. An object
					// that is not a TPlugin yields null.
					object obj = type.Assembly.CreateInstance(type.FullName);
					if (!(obj is TPlugin))
					{
						result = default(TPlugin);
					}
					else
					{
						result = (TPlugin)((object)obj);
					}
				}
			}
			catch (Exception e)
			{
				// Errors are logged and turned into null, so instantiation never throws out of
				// Create.
				LogHelper.Error(e, "create plugin is error.class type:{0},plugin type:{1}", messagePluginInfo.ClassType, typeof(TPlugin).FullName);
				result = default(TPlugin);
			}
			return result;
		}

		private TPlugin Create(Type type)
		{
			TPlugin result;
			try
			{
				object obj = type.Assembly.CreateInstance(type.FullName);
				if (!(obj is TPlugin))
				{
					result = default(TPlugin);
				}
				else
				{
					result = (TPlugin)((object)obj);
				}
			}
			catch (Exception e)
			{
				LogHelper.Error(e, "create plugin is error.class type:{0},plugin type:{1}", type.FullName, typeof(TPlugin).FullName);
				result = default(TPlugin);
			}
			return result;
		}

		protected virtual MessagePluginInfo GetMessagePluginInfo(Kingdee.BOS.Context ctx, TKey key)
		{
			// The base returns null, so unless a subclass overrides this, Create caches and
			// returns null for every key.
			return null;
		}
	}
}
