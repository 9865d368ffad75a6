/*
 * Caches plugin instances per context and per key, and defines several demo plugins. GetPlugins
 * first looks in a static per-context dictionary. On a miss it asks the overridable
 * GetMessagePluginInfos for plugin descriptions, builds instances by reflection and stores the
 * resulting list, even an empty one. RegisterPlugin adds one instance of a given type under a key,
 * unless a plugin of the same exact type is already listed. It swaps in a copied list under a
 * lock, so lists already handed out are not changed. The demo classes return fixed data or defer
 * to their base classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Util;

using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.Core.MessageCenter.Plugin.Arg;
using Kingdee.BOS.Core.MessageCenter.Plugin;
using Kingdee.BOS.Core.MessageCenter.MessageShow;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.BusinessEntity;
using IMessageChannelCleanupPlugin = Kingdee.BOS.Core.MessageCenter.Plugin.IMessageChannelCleanupPlugin;

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin
{
    /// <summary>
    /// 消息插件提供者
    /// </summary>
    public abstract class AbstractMessagePluginPorvider<TKey, TPlugin> where TPlugin : class
    {
        /// <summary>
        /// The field is static, so each closed generic form of the provider has one container that
        /// all its instances share. For each context the container holds a concurrent dictionary
        /// that maps a key to a list of plugins.
        /// </summary>
        private static PluginDataCenterContainer<TKey, List<TPlugin>> _pluginContainer { get; set; }

        static AbstractMessagePluginPorvider()
        {
            _pluginContainer = new PluginDataCenterContainer<TKey, List<TPlugin>>();
        }
        public virtual List<TPlugin> GetPlugins(Context ctx, TKey key)
        {
            // The dictionary for this context is created on first use, so later calls and
            // RegisterPlugin share it.
            var pluginDic = _pluginContainer.Get(ctx);
            if (pluginDic == null)
            {
                pluginDic = new System.Collections.Concurrent.ConcurrentDictionary<TKey, List<TPlugin>>();
                _pluginContainer.AddOrUpdate(ctx, pluginDic);
            }

            List<TPlugin> pluginList = null;
            // On a hit the cached list itself is returned, with no copy, so every caller sees the
            // same list object.
            if (pluginDic.TryGetValue(key, out pluginList))
            {
                return pluginList;
            }

            pluginList = new List<TPlugin>();
            // The base implementation returns null, so unless a subclass overrides it, every key
            // caches an empty list.
            var pluginInfoList = GetMessagePluginInfos(ctx, key);

            if (!ListUtils.IsEmpty(pluginInfoList))
            {
                TPlugin pluginObj;
                foreach (var pluginInfo in pluginInfoList)
                {
                    // Entries whose type cannot be loaded, cannot be created or does not implement
                    // TPlugin come back null and are left out.
                    pluginObj = Create(pluginInfo);
                    if (pluginObj != null)
                    {
                        pluginList.Add(pluginObj);
                    }
                }
            }

            // If another thread stored a list for the same key meanwhile, this list replaces it.
            // Empty lists are cached too, so descriptions are not loaded again for that key.
            pluginDic.AddOrUpdate(
                       key,
                       pluginList,
                       (oldKey, oldValue) => { return pluginList; }
                   );

            return pluginList;
        }

        public virtual void RegisterPlugin<TTPlugin>(Context ctx, TKey key) where TTPlugin : TPlugin
        {
            var type = typeof(TTPlugin);
            // The instance is built first. If it cannot be created, only the error is logged and
            // nothing is registered.
            var pluginObj = Create(type);

            if (pluginObj != null)
            {
                var pluginDic = _pluginContainer.Get(ctx);
                if (pluginDic == null)
                {
                    pluginDic = new System.Collections.Concurrent.ConcurrentDictionary<TKey, List<TPlugin>>();
                    _pluginContainer.AddOrUpdate(ctx, pluginDic);
                }

                List<TPlugin> pluginList = null;
                // A missing key gets an empty list, so the locked section below always has a list
                // to start from.
                if (!pluginDic.TryGetValue(key, out pluginList))
                {
                    pluginList = new List<TPlugin>();
                    pluginDic.AddOrUpdate(
                              key,
                              pluginList,
                              (oldKey, oldValue) => { return pluginList; }
                          );
                }
                // The lock serialises registrations on the same context dictionary. Reading the
                // entry again inside it picks up a list that another registration has just
                // replaced.
                lock (pluginDic)
                {
                    List<TPlugin> currentList;
                    if (pluginDic.TryGetValue(key, out currentList))
                    {
                        pluginList = currentList;
                    }
                    // Duplicates are judged by exact runtime type, so a subclass of a plugin that
                    // is already registered is still added.
                    if (!IsContains(pluginList, pluginObj))
                    {
                        // A published list is never changed in place; readers may be enumerating it,
                        // so a copy with the new plugin replaces it.
                        var newList = new List<TPlugin>(pluginList);
                        newList.Add(pluginObj);
                        pluginDic[key] = newList;
                    }
                }
            }
        }
        /// <summary>
        /// This is the hook that subclasses override to supply plugin descriptions for a key. A
        /// null or empty result means the key has no plugins.
        /// </summary>
        protected virtual List<MessagePluginInfo> GetMessagePluginInfos(Context ctx, TKey key)
        {
            return null;
        }

        /// <summary>
        /// Type.GetType resolves ClassType, so the name must be assembly-qualified unless the type
        /// lives in the calling assembly or mscorlib. The instance is made through the type's
        /// public parameterless constructor. A missing type, a wrong type or an exception (which is
        /// logged) all yield null.
        /// </summary>
        private TPlugin Create(MessagePluginInfo messagePluginInfo)
        {
            try
            {
                var pluginType = Type.GetType(messagePluginInfo.ClassType);
                if (pluginType == null)
                {
                    return default(TPlugin);
                }
                var pluginObj = pluginType.Assembly.CreateInstance(pluginType.FullName);
                if (pluginObj == null || !(pluginObj is TPlugin))
                {
                    return default(TPlugin);
                }
                return (TPlugin)pluginObj;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "create plugin is error.class type:{0},plugin type:{1}", messagePluginInfo.ClassType, typeof(TPlugin).FullName);
            }
            return default(TPlugin);
        }
        /// <summary>
        /// This works like the descriptor-based overload but starts from a Type that is already
        /// known, so there is no name lookup.
        /// </summary>
        private TPlugin Create(Type type)
        {
            try
            {
                var pluginObj = type.Assembly.CreateInstance(type.FullName);
                if (pluginObj == null || !(pluginObj is TPlugin))
                {
                    return default(TPlugin);
                }
                return (TPlugin)pluginObj;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "create plugin is error.class type:{0},plugin type:{1}", type.FullName, typeof(TPlugin).FullName);
            }
            return default(TPlugin);
        }

        /// <summary>
        /// Returns false for an empty list or a null plugin. Otherwise it is true when any non-null
        /// entry has the same runtime type as pluginObj; the loop scans the whole list without
        /// stopping early.
        /// </summary>
        private bool IsContains(List<TPlugin> pluginList, TPlugin pluginObj)
        {
            if (ListUtils.IsEmpty<TPlugin>(pluginList))
            {
                return false;
            }
            if (pluginObj == null)
            {
                return false;
            }
            var isCon = false;
            Type listType;
            Type oldType;
            foreach (var plugObj in pluginList)
            {
                if (plugObj != null)
                {
                    listType = plugObj.GetType();
                    oldType = pluginObj.GetType();
                    if ((listType == oldType))
                    {
                        isCon = true;
                    }
                }
            }

            return isCon;
        }
    }
}

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate.Plugin
{
    /// <summary>
    /// 消息模板处理器插件之 Demo
    /// </summary>
    public class DemoMessageTemplateProviderPlugin : IMessageTemplateProviderPlugin
    {
        /// <summary>
        /// 获取消息模板渠道信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgTemplateId">消息模板Id 为空时不指定消息模板</param>
        /// <param name="msgChannel">消息发送渠道</param>
        /// <returns></returns>
        public MessageTemplateChannelInfo GetMessageTemplateChannelInfo(Context ctx, string msgTemplateId, int msgChannel)
        {
            // The result ignores the context and any stored template. It returns fixed style,
            // title and content for locale 2052, and only the template id and channel are echoed
            // from the arguments.
            var ret = new InformationCenterMsgTempChannelInfo()
            {
                StyleType = 1,
                Content_Format = new LocaleValue("测试内容", 2052),
                Title_Format = new LocaleValue("测试合并标题", 2052),
                TempId = msgTemplateId,
                MessageChannel = msgChannel,
                Id = "test"
            };
            return ret;
        }

        /// <summary>
        /// 获取消息模板渠道信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgTemplateId">消息模板Id 为空时不指定消息模板</param>
        /// <param name="msgChannel">消息发送渠道</param>
        /// <returns></returns>
        protected virtual MessageTemplateChannelInfo GetFromDB(Context ctx, string msgTemplateId, int msgChannel)
        {
            // Builds the same fixed channel info as GetMessageTemplateChannelInfo.
            var ret = new InformationCenterMsgTempChannelInfo()
            {
                StyleType = 1,
                Content_Format = new LocaleValue("测试内容", 2052),
                Title_Format = new LocaleValue("测试合并标题", 2052),
                TempId = msgTemplateId,
                MessageChannel = msgChannel,
                Id = "test"
            };
            return ret;
        }
    }
}

namespace Kingdee.BOS.App.MessageCenter.MessagePlugin.Demo
{
    /// <summary>
    /// 消息通道 Demo 测试用
    /// </summary>
    public class DemoMailMessageChannel : IMessageChannel
    {
        /// <summary>
        /// 发送消息（单条）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageItem">消息信息项</param>
        /// <returns>消息发送结果项</returns>
        public MessageSendResult SendMessage(Context ctx, MessageItemInfo messageItem)
        {
            // Wraps the item in a one-element list and takes the first result. Because the batch
            // method returns an empty collection, this yields null.
            var ret = SendMessage(ctx, new List<MessageItemInfo>() { messageItem }).FirstOrDefault();
            return ret;
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageItems">消息信息项列表</param>
        /// <returns>消息发送结果项列表</returns>
        public MessageSendResultCollection SendMessage(Context ctx, List<MessageItemInfo> messageItems)
        {
            // Nothing is sent; an empty result collection comes back for any input.
            return new MessageSendResultCollection();
        }
    }

    public class DemoMessageShowPlugin : AbstractMessageShowPlugin
    {
        /// <summary>
        /// Plugin入口方法，用于实现生成每条消息对应的消息摘要元素。
        /// </summary>
        /// <param name="ctx">上下文。</param>
        /// <param name="messageItemEntityInfo">消息实体对象。</param>
        /// <param name="messageTemplateInfo">消息模板对象。</param>
        /// <returns>消息摘要元素。</returns>
        public override MessageItemRemindElement BuildMessageItemRemindElement(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo)
        {
            // Defers to the base behaviour unchanged.
            return base.BuildMessageItemRemindElement(ctx, messageItemEntityInfo, messageTemplateInfo);
        }
    }

    public class DemoMessageServicePlugin : AbstractMessageServicePlugin
    {
        /// <summary>
        /// 消息已读后触发
        /// 主要用于实现业务扩展消息的处理结果回写相应服务单据
        /// </summary>
        /// <param name="afterMessageReadedEventArgs"></param>
        public override void AfterMessageReaded(AfterMessageReadedEventArgs afterMessageReadedEventArgs)
        {
            // Defers to the base behaviour unchanged.
            base.AfterMessageReaded(afterMessageReadedEventArgs);
        }
    }
    public class DemoChannelCleanupPlugin : IMessageChannelCleanupPlugin
    {
        public ResultInfo ExecuteCleanup(CleanupContext cleanupContext)
        {
            var ctx = cleanupContext.Context;
            var result = new ResultInfo();
            var messageWriter = new MessageWriter(ctx);
            // Rows in the StartTime to EndTime range are moved to history before history is
            // cleared, and the two steps use different time ranges.
            messageWriter.BackDataToHistroy(cleanupContext.StartTime, cleanupContext.EndTime);
            // History in the history start-to-end range is cleared.
            messageWriter.ClearHistroy(cleanupContext.HistoryStartTime, cleanupContext.HistoryEndTime);
            // The result is returned with its properties at their defaults, and Successful is
            // never set.
            return result;
        }
    }
}
