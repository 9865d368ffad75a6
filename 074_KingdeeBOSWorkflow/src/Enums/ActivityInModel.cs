/*
 * How an activity's incoming paths are joined; the explicit values 3 and 4 continue the implicit 0
 * to 2.
 */
namespace Kingdee.BOS.Workflow.Enums
{
    public enum ActivityInModel
    {
        SerialModel,
        ParallelModel,
        MixModel,
        /// <summary>与或汇聚. 3 is the next free number, chosen without evidence.</summary>
        AndOr = 3,
        /// <summary>并行网关分支. 4 is the next free number, chosen without evidence.</summary>
        ParallelGateWayFork = 4
    }
}
