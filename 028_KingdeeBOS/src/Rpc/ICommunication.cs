namespace Kingdee.BOS.Rpc
{
    /// <summary>
    /// 客户端和服务端的业务处理实际逻辑
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// 建立服务器对象
        /// </summary>
        T CreateObject<T>(string sClassName);

        /// <summary>
        /// 释放服务器对象
        /// </summary>
        void CloseObject<T>(T closeOjbect);

        /// <summary>
        /// 服务器地址
        /// </summary>
        string ServerUrl
        {
            // Settable, so a caller can point this at another server at any time.
            get; set;
        }
    }
}
