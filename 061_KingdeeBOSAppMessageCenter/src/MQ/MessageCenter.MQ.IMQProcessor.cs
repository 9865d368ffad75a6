namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息处理接口
    /// </summary>
    public interface IMQProcessor
    {
        /// <summary>
        /// 启动消息处理
        /// </summary>
        void Start();

        /// <summary>
        /// 结束消息处理
        /// </summary>
        void Stop();

        /// <summary>
        /// 唤醒消息处理
        /// </summary>
        void Notify();
    }
}
