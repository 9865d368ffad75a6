/*
 * Holds one process-wide provider whose GetMessageReceiveImpl returns a receive implementation per
 * context from a static container.
 */
namespace Kingdee.BOS.App.MessageCenter.Notify
{
    /// <summary>
    /// 消息接收者提供服务
    /// 所有消息接收者全局单利--物理中心单利
    /// </summary>
    public class MessageReceiveProvider
    {
        public static MessageReceiveProvider Instance;
        private static MessageReceiveImplContainer _container;
        static MessageReceiveProvider()
        {
            _container = new MessageReceiveImplContainer();
            Instance = new MessageReceiveProvider();
        }

        public IMessageReceiveImpl GetMessageReceiveImpl(Context ctx)
        {
            // When none is stored for the context, a new MessageReceiveImpl is created and stored,
            // so later calls reuse it.
            IMessageReceiveImpl impl = _container.Get(ctx);
            if (impl == null)
            {
                impl = new MessageReceiveImpl();
                _container.AddOrUpdate(ctx, impl);
            }
            return impl;
        }


    }
}
