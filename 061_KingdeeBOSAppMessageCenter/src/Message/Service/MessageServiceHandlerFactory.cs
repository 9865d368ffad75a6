/*
 * Supplies message-center service handlers: a single static factory instance is exposed through
 * Current, and each Create call returns a fresh MessageServiceHandler.
 */
namespace Kingdee.BOS.App.MessageCenter.Message.Service
{
    /// <summary>
    /// 消息服务工厂
    /// </summary>
    public class MessageServiceHandlerFactory : IMessageServiceHandlerFactory
    {
        /// <summary>
        /// Created once when the type is initialized and never replaced, since there is no setter.
        /// </summary>
        private static IMessageServiceHandlerFactory _current = new MessageServiceHandlerFactory();
        public static IMessageServiceHandlerFactory Current
        {
            get
            {
                return _current;
            }
        }
        /// <summary>
        /// 创建消息服务处理对象
        /// </summary>
        /// <returns></returns>
        public IMessageServiceHandler Create(Context ctx)
        {
            // The context is not used, and each call returns a new handler.
            return new MessageServiceHandler();
        }
    }
}
