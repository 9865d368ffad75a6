namespace Kingdee.BOS.Install.Core.WebApi
{
    /// <summary>
    /// 请求异常回掉处理
    /// </summary>
    /// <param name="ex"></param>
    public delegate void FailCallbackHandler(ServiceException ex);
}
