namespace Kingdee.BOS.App.MessageCenter.Message.Service
{
    /// <summary>
    /// 消息服务插件处理工厂
    /// </summary>
    public interface IMessageServiceHandlerFactory
    {
        /// <summary>
        /// 获取消息服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        IMessageServiceHandler Create(Context ctx);
    }
}
