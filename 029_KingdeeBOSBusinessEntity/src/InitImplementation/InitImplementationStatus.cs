/*
 * Initialization progress states. OnGoing is 2 and Finished is 1, which does not follow
 * declaration order.
 */
namespace Kingdee.BOS.BusinessEntity.InitImplementation
{
    /// <summary>
    /// 初始化实施状态
    /// </summary>
    public enum InitImplementationStatus
    {
        Unfinished = 0,

        OnGoing = 2,

        Finished = 1
    }
}
