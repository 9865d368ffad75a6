using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System.Security.Cryptography.X509Certificates;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Rpc;


namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// WCF contract for writing reports: save, share, delete, lock state, verification status and
    /// attachments. Every operation declares ServiceFault.
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface ISoldeRelUpdateService
    {
        /// <summary>
        /// 保存整个报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Guid Save(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);

        /// <summary>
        /// 个人共享报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="sourceRptIds"></param>
        /// <param name="lstOrgs"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Share(Context ctx, GARTEDORContext gartedorContext, String[] sourceRptIds, Int64 acctSysId, IList<DynamicObject> lstOrgs);

        /// <summary>
        /// 分配样板报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="sourceRptIds"></param>
        /// <param name="acctSysId"></param>
        /// <param name="orgId"></param>
        /// <param name="lstProfitCenters"></param>
        /// <returns></returns>
        [OperationContract(Name = "ShareWithOrg")]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Share(Context ctx, GARTEDORContext gartedorContext, String[] sourceRptIds, Int64 acctSysId, Int64 orgId, IList<DynamicObject> lstProfitCenters);

        /// <summary>
        /// Third Share overload, with neither an account system nor an organisation argument; only
        /// profit centres are given. WCF tells overloads apart only by the Name set on OperationContract,
        /// so a new overload needs a Name distinct from these three.
        /// </summary>
        [OperationContract(Name = "ShareProfitCenters")]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Share(Context ctx, GARTEDORContext gartedorContext, String[] sourceRptIds, IList<DynamicObject> lstProfitCenters);
        /// <summary>
        /// 删除一个报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportid"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void Delete(Context ctx, GARTEDORContext gartedorContext, Guid reportid);
        /// <summary>
        /// 删除报表中所有单元格的公式(报表清除公式)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportId"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ClearFormula(Context ctx, GARTEDORContext gartedorContext, Guid reportId);
         
        /// <summary>
        /// 修改报表的生成方式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportId"></param>
        /// <param name="style"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateCreateStyle(Context ctx, GARTEDORContext gartedorContext, Guid reportId, Int32 style);

        /// <summary>
        /// 检查是否可以上缴报表（删除）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        String CheckUpSharedSample(Context ctx, GARTEDORContext gartedorContext, Guid reportId);

        /// <summary>
        /// 删除报表
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="isSample"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult BatchDelete(Context ctx, GARTEDORContext gartedorContext, String[] reportids, bool isSample);

        /// <summary>
        /// 删除与单张表有关的关系
        /// (取合并规则条件、报表内钩稽关系、小计汇总、单元格校验、页面设置) 
        /// </summary>
        /// <param name="?"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void DeleteSheetsInRelation(Context ctx, GARTEDORContext gartedorContext, Guid[] sheetIds);
        /// <summary>
        /// 根据sheet标识删除页面设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="sheetId"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void DeletePageSetting(Context ctx, GARTEDORContext gartedorContext, string sheetId);

        /// <summary>
        ///更新报表已审核标识
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportid"></param>
        /// <param name="strNewStatus"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateVerifyStatus(Context ctx, GARTEDORContext gartedorContext, Guid reportid, Boolean strNewStatus);

        /// <summary>
        /// 更新报表为独占编辑状态(操作无状态变化时只返回当前openerId作为判断依据)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportid"></param>
        /// <param name="openerId"></param>
        /// <param name="openMode"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        long UpdateOpenMode(Context ctx, GARTEDORContext gartedorContext, Guid reportid, long openerId, int openMode);
        /// <summary>
        /// 每秒钟定时检查报表打开模式状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="rptId"></param>
        /// <param name="openUserId"></param>
        /// <param name="openMode"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        long CheckOpenMode(Context ctx, GARTEDORContext gartedorContext, Guid rptId, long openUserId, int openMode);
        /// <summary>
        /// 清除报表独占编辑状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportid"></param>
        /// <param name="openerId"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void DeleteOpenMode(Context ctx, GARTEDORContext gartedorContext, Guid reportid, long openerId);
        /// <summary>
        /// 更新显示信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="rptId"></param>
        /// <param name="info"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        int UpdateShowInformation(Context ctx, GARTEDORContext gartedorContext, Guid rptId, string info);

        /// <summary>
        /// 从样板报表初始化审核核对信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool UpdateVerificationFromSample(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);

        /// <summary>
        /// 保存支持附件(物理保存附件内容，数据库保存文件名和长度、s2版本只保存支持单附件)
        /// </summary>
        /// <param name="sReportId"></param>
        /// <param name="byContent"></param>
        /// <param name="bytesLen"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool SaveReportAttachment(Context ctx, GARTEDORContext gartedorContext, EKDAttachment entity);

        /// <summary>
        /// 批量保存支持附件(物理保存附件内容，数据库保存文件名和长度、s2版本只保存支持单附件)
        /// </summary>
        /// <param name="sReportId"></param>
        /// <param name="byContent"></param>
        /// <param name="bytesLen"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool SaveReportAttachments(Context ctx, GARTEDORContext gartedorContext, List<EKDAttachment> entitys);

        /// <summary>
        /// 删除报表附件(内容和表数据)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="fileId"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void DeleteReportAttachment(Context ctx, GARTEDORContext gartedorContext, Guid fileId);

        /// <summary>
        /// Removes the adjustment entries held in a single report. It acts on one report ID only.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteAdjustEntryInRpt(Context ctx, GARTEDORContext gartedorContext, Guid rptId);
        /// <summary>
        /// 报表再次加载时，样式虽未变，但未被保存，有问题
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="rptId"></param>
        /// <param name="styleData"></param>
        /// <param name="sheetContent"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool UpdateStyle(Context ctx, GARTEDORContext gartedorContext, string rptId, Byte[] styleData, Dictionary<string,Byte[]> sheetContent);

        /// <summary>
        /// 报表保存dici
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="rptId"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SaveReportBeforeAdjust(Context ctx, GARTEDORContext gartedorContext, Guid rptId);

    }
}
