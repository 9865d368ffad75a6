using Kingdee.BOS.Log;

namespace Kingdee.BOS.KDNetwork
{
    /// <summary>
    /// 记录日志的回调函数
    /// </summary>
    /// <param name="content">写日志的字符串</param>
    public delegate void RedirectorDelegate(string content, AnalyseLogInfo LogInfo);
}
