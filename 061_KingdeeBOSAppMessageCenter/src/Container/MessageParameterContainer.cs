using Kingdee.BOS.DataCenterContainer;
using System.Collections.Concurrent;

namespace Kingdee.BOS.App.MessageCenter.Container
{
    /// <summary>
    /// 消息定阅配置缓存容器
    /// </summary>
    public class MessageParameterContainer : DataCenterContainer<ConcurrentDictionary<string, string>>
    {
    }
}
