using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Rpc;
using System.Data.SqlClient;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 报表设计器相关的接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface ISoldeRelInfoService
    {
        /// <summary>
        /// 获取报表详细信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gReportId"></param>
        /// <param name="hasContent"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EDalvaVia GetReportDetail(Context ctx, GARTEDORContext gartedorContext, Guid greportid, bool hasContent = true);

        /// <summary>
        /// 直接返回单个报表的json对象，有替换图片功能，css处理过程
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="greportid"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        JSONObject GetReportJSON(Context ctx, GARTEDORContext gartedorContext, Guid greportid);
        /// <summary>
        /// 批量取得报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gReportId"></param>
        /// <param name="hasContent"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IList<EDalvaVia> GetReportDetail(Context ctx, GARTEDORContext gartedorContext, IList<Guid> lstRptIds, bool hasContent = true);

        /// <summary>
        /// 获取报表中的单个Sheet详细信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gReportId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        EDalvaVia GetSheetDetail(Context ctx, GARTEDORContext gartedorContext, Guid gsheetid);

        /// <summary>
        ///  // 检查是不是已经存在的报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckReportExistsById(Context ctx, GARTEDORContext gartedorContext, Guid reportId);
        /// <summary>
        /// 检查是不是已经存在的报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="reportid"></param>
        /// <param name="reportNumber"></param>
        /// <param name="reportNumber"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Guid CheckReportExistsByNumber(Context ctx, GARTEDORContext gartedorContext, String reportNumber, int reportType);

        /// <summary>
        /// 判断是否只取到了一张单表
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Guid CheckSingleExist(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);
        /// <summary>
        /// 判断是否存在唯一的样板报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Guid CheckSampleExist(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);
        /// <summary>
        /// 判断新的样板是否存在
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="rptid"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Guid CheckNewSampleExist(Context ctx, GARTEDORContext gartedorContext, Guid rptid);
        /// <summary>
        /// 样板是否被引用了
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="rptid"></param>
        /// <returns></returns>
         [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool SampleUsed(Context ctx, GARTEDORContext gartedorContext, Guid rptid);
        /// <summary>
        /// 取得二开报表的ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Guid CheckCustReportExist(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);
        /// <summary>
        /// 取得样板报表列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetSampleList(Context ctx, GARTEDORContext gartedorContext);
        /// <summary>
        ///  取得账套列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetAccountSystemList(Context ctx);
        /// <summary>
        /// 取得组织
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetOrganizationList(Context ctx);
        /// <summary>
        /// 根据汇总表的标识，获取相应的组织列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetSummaryRptOrg(Context ctx, string rptId);
        /// <summary>
        /// 根据账套，获取可见的组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetOrgIDByAcctSystemId(Context ctx, Int64 acctSystemId);
        /// <summary>
        /// 获取报表显示信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="rptId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String GetReprotShowInformation(Context ctx, GARTEDORContext gartedorContext, Guid rptId);
        /// <summary>
        /// Returns the attachment records of a report, not their contents. Use
        /// GetReportAttachmentBody with a file ID from these records to fetch the bytes.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetReportAttachment(Context ctx, GARTEDORContext gartedorContext, Guid rptId);
        /// <summary>
        /// Returns the raw bytes of one attachment, looked up by file ID rather than report ID. The
        /// whole body travels in a single message, so large files are bounded by the binding's
        /// message size limits.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        byte[] GetReportAttachmentBody(Context ctx, GARTEDORContext gartedorContext, Guid fileId);
        /// <summary>
        /// Read side of the sample report lock. SetSampleLockPwd writes the lock value together
        /// with a salt, so reads and writes must agree on how that value is formed.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        String GetSampleLockPwd(Context ctx, GARTEDORContext gartedorContext, string rptId);
        /// <summary>
        /// 设置样板报表密码
        /// </summary>
        /// <param name="rptId"></param>
        /// <param name="pwset"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool SetSampleLockPwd(Context ctx, GARTEDORContext gartedorContext, string rptId, string pwd, string salt);

        /// <summary>
        /// 获取该报表审核人列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="rptId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        String GetAuditorByRptId(Context ctx, GARTEDORContext gartedorContext, string rptId);

        /// <summary>
        /// Returns permission flags for the given form ID, keyed by permission name.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, bool> GetOwnerPermission(Context ctx, GARTEDORContext gartedorContext, string formId);

        /// <summary>
        /// 获取报表基本信息
        /// </summary>
        /// <param name="rptId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, long> GetRptInfo(Context ctx, GARTEDORContext gartedorContext, String rptId);
        /// <summary>
        /// 取得指定报表的动态范围配置方案
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<Int32, KDDynamicRangeSchemeGroup> GetDynamicReportSchemes(EDalvaVia report);

        /// <summary>
        /// 检验报表单元格水印
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Boolean CheckSheetVerificationCode(Context ctx, GARTEDORContext gartedorContext, Guid rptId, Guid sheetId, String verifyCode);
        /// <summary>
        /// 取得报表内钩稽关系列表
        /// </summary>
        /// <param name="rptId"></param>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataTable GetReportItemRelation(Context ctx, GARTEDORContext gartedorContext, string rptId, string controlNode);
        /// <summary>
        /// Answers for one report whether its items need recalculating. GetCauseRptRecalItems
        /// returns which items caused that answer.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool IsNeedRecalcItem(Context ctx, GARTEDORContext gartedorContext, Guid rptId);

        /// <summary>
        /// Lists the items that make the report need recalculation. Pairs with IsNeedRecalcItem for
        /// the same report ID.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        CauseRecalItemCollection GetCauseRptRecalItems(Context ctx, GARTEDORContext gartedorContext, Guid rptId);

        /// <summary>
        /// 检测公式中引用的指标，是否存在
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataTable CheckItemFormula(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);

        /// <summary>
        /// 获取指定动态报表报表的汇总数据
        /// </summary>
        /// <param name="pReport"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, List<KDDynamicDimensionDataGroup>> GetDynamicReportSummaryDimensionData(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);

        /// <summary>
        /// 取得指定动态报表的某个页签汇总数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="report"></param>
        /// <param name="sheetIndex"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, List<KDDynamicDimensionDataGroup>> GetDynamicReportSummaryDimensionData(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report, int sheetIndex);

        /// <summary>
        /// 获取对应的维度的会计核算项目编码 （未来修改为取会计核算项目）
        /// </summary>
        /// <param name="dimens"></param>
        /// <param name="gartedorContext"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetRptDimensionAndFlexItemNumberMap(Context ctx, int[] dimensionIds);

        /// <summary>
        /// 判断报表是否存在调整凭证   （没错 是不是调整分录）
        /// </summary>
        /// <param name="elementType"></param>
        /// <param name="compareAll"></param>
        /// <param name="sSampleId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsReportHasBeforeAdjustEntry(Context ctx, Guid rptId);

        /// <summary>
        /// 检测引用指标的公式是否有问题，有新的数据弹出  (服务端开发，导入的时候被调用) .Service新实现
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IList<RepeatItemData> CheckItemFormula(Context ctx, IList<string> lstRptId);
    }
}
