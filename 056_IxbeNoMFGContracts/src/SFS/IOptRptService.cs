using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.MFG.SFS.Common.Core.DTO;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFS
{
    /// <summary>
    /// 工序汇报服务
    /// </summary>
    public interface IOptRptService
    {
        /// <summary>
        /// 查询工序汇报明细
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barCode"></param>
        /// <param name="userId"></param>
        /// <param name="createUserId"></param>
        /// <param name="dayPeriod"></param>
        /// <param name="doucmentState"></param>
        /// <param name="isBatch"></param>
        /// <returns></returns>
        List<DynamicObject> GetOptRptDetails4PDAService(Context ctx, string barCode, long userId, long createUserId, int dayPeriod, string doucmentState, bool isBatch);

        /// <summary>
        /// 查询工序汇报操作人员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, List<string>> GetOptRptEmpList4PDAService(Context ctx, List<long> entryIds);

        /// <summary>
        /// 根据工序汇报明细Ids获取检验单主表ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<long, long> GetInspcetIdByRptEntryId(Context ctx, List<long> entryIds);


        /// <summary>
        /// 获取工序汇报列表(PDA)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetReportInfo4PDAService(Context ctx, long userId, string beginDate, string endDate);

        /// <summary>
        /// 获取工序汇报检验状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="optRptEntryIds"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<RptInspectInfoDTO> GetOptRptBillControlStatus(Context ctx, List<long> optRptEntryIds);
    }
}
