namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// Handles one socket request identified by guid and returns its result.
    /// </summary>
    public interface IRequestTaskService
    {
        /// <summary>
        /// 请求任务
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="RequestMsg"></param>
        /// <returns></returns>
        RequestSocketResult RequestHander(string guid, CloudSocketRequest RequestMsg);
    }
}
