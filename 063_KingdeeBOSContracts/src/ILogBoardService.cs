using Kingdee.BOS.BusinessEntity.OperateLogBoard;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Dashboard queries for operation timings. Each call takes the caller's Context plus one
    /// parameter object, and the results are shaped per query: a two-period comparison, a history
    /// trend, a top list and the list of operations.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface ILogBoardService
    {
        /// <summary>
        /// 获取对象对象在两个时段的耗时趋势
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objOpCompPara"></param>
        /// <returns></returns>
        ObjOperatesCompAvgTime GetObjOpTimeComp(Context ctx, ObjOperatesCompPara objOpCompPara);
        /// <summary>
        /// 获取对象操作历史耗时趋势
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objOpAvgTimePara"></param>
        /// <returns></returns>
        ObjOperatesAvgTime GetObjOpTimeTrend(Context ctx, ObjOperatesAvgTimePara objOpAvgTimePara);
        /// <summary>
        /// 获取对象操作Top耗时
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objOpTimeTopPara"></param>
        /// <returns></returns>
        List<ObjOperateNumAndTime> GetObjOpTimeTop(Context ctx, ObjOperatesAvgTimeTopPara objOpTimeTopPara);
        /// <summary>
        /// 查询对象操作列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<string> GetOperationList(Context ctx);
    }
}
