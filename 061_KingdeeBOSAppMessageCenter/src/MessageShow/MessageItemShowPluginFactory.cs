/*
 * Picks how a message row is rendered. The handler gets a factory from the provider singleton and
 * asks it for a show plugin keyed by the row's message type. When no plugin is created, it falls
 * back to a simple text plugin. The factory finds plugin registrations by scanning the
 * message-item-show plugin infos for a matching MsgType.
 */
using Kingdee.BOS.App.MessageCenter.MessagePlugin;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Plugin;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.MessageCenter.MessageShow
{
    /// <summary>
    /// 消息行显示插件
    /// </summary>
    public class MessageItemShowPluginFactory : AbstractMessagePluginFactory<int, IMessageItemShowPlugin>, IMessageItemShowPluginFactory
    {

        /// <summary>
        /// Scans every registered message-item-show plugin info without stopping early, so when
        /// several share msgType the last one in the collection wins. Null means no registration
        /// matched.
        /// </summary>
        protected override MessagePluginInfo GetMessagePluginInfo(Context ctx, int msgType)
        {
            var pluginInfos = MessagePlugnInfoProvider.Instance.GetMessagePluginInfoCollection(ctx, MessagePluginType.MessageItemShow);
            MessagePluginInfo pluginInfo = null;
            foreach (MessagePluginInfo item in pluginInfos)
            {
                if (item.MsgType == msgType)
                {
                    pluginInfo = item;
                }
            }
            return pluginInfo;
        }
    }



    /// <summary>
    /// 消息行展示插件过滤器
    /// </summary>
    public class MessageItemShowPluginHanlder
    {
        public IMessageItemShowPluginFactory PluginFactory { get; set; }

        public SimpleTextMessageShowPlugin SimpleTextMessageShowPlugin { get; set; }

        public Context Context { get; set; }


        /// <summary>
        /// Fills all three properties so BuildMessageItemRedDotElement can run right after
        /// construction. The setters stay public, so callers may swap the factory or the fallback
        /// plugin afterwards.
        /// </summary>
        public MessageItemShowPluginHanlder(Context ctx)
        {
            //根据参数创建工厂类
            this.PluginFactory = MessageItemShowPluginFactoryProvider.Instance.Get(ctx);
            //默认简易文本展示插件
            this.SimpleTextMessageShowPlugin = new SimpleTextMessageShowPlugin();
            this.Context = ctx;
        }

        /// <summary>
        /// 构建消息展示实体
        /// </summary>
        /// <param name="messageItemEntityInfo"></param>
        /// <param name="messageTemplateInfo"></param>
        /// <returns></returns>
        public MessageItemRemindElement BuildMessageItemRedDotElement(MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo
            messageTemplateInfo)
        {
            MessageItemRemindElement elemment = null;
            // If PluginFactory has been set to null, no plugin is tried, not even the fallback,
            // and null is returned.
            if (PluginFactory != null)
            {
                //获取消息展示插件实例
                IMessageItemShowPlugin messageItemShowPlugin = PluginFactory.Create(this.Context, messageItemEntityInfo.MessageType);

                if (messageItemShowPlugin != null)
                {
                    elemment = messageItemShowPlugin.BuildMessageItemRemindElement(this.Context, messageItemEntityInfo, messageTemplateInfo);
                }
                else
                {
                    // Fallback when the factory yields no plugin for this message type, so rows of
                    // unregistered types still render as simple text.
                    elemment = this.SimpleTextMessageShowPlugin.BuildMessageItemRemindElement(this.Context, messageItemEntityInfo, messageTemplateInfo);
                }

            }
            return elemment;
        }
    }



    /// <summary>
    /// 创建消息展示工厂获取类
    /// </summary>
    public class MessageItemShowPluginFactoryProvider
    {
        /// <summary>
        /// 实例
        /// </summary>
        public static MessageItemShowPluginFactoryProvider Instance { get; set; }

        /// <summary>
        /// The static constructor creates the shared instance before first use; Instance has a
        /// public setter, so another provider can replace it.
        /// </summary>
        static MessageItemShowPluginFactoryProvider()
        {
            Instance = new MessageItemShowPluginFactoryProvider();
        }

        /// <summary>
        /// 获取消息展示工厂
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public IMessageItemShowPluginFactory Get(Context ctx)
        {
            // The context is not used; each call returns a new factory instead of a cached one.
            IMessageItemShowPluginFactory msgItemPlugFactory = new MessageItemShowPluginFactory();
            return msgItemPlugFactory;
        }


    }
}
