namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// Counterpart of IRequestTaskService: receives the response for guid and returns nothing.
    /// </summary>
    public interface IResponseTaskService
    {
        /// <summary>
        /// 响应任务
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="RequestMsg"></param>
        /// <returns></returns>
         void ResponseHander(string guid, CloudSocketResponse RequestMsg);
    }
}
