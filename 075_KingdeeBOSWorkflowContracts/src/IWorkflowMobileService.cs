/*
 * Serves the mobile workflow client with paged to-do, done and running lists for a user, work and
 * instance detail, and document paths. It also covers attachments per bill, per entry or per
 * instance, bill-type and process-name filters, and per-user settings. Many lookups come in pairs,
 * one starting from a work or assignment id and the other from a process instance id. List and
 * detail calls return strings or JSON objects and arrays, while the filter calls return lists of
 * bill ids. It also lists exception messages and can resend one.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Models.Mobile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    [ServiceContract, RpcServiceError]
    public interface IWorkFlowMobileService
    {
        /// <summary>
        /// iFrom and iTo bound the slice of to-do items returned. The done and running lists below
        /// take the same pair of bounds but no bill type argument.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        String GetUserToDoList(Context ctx, long lUserID, int iFrom, int iTo, string sbillType = "");


        /// <summary>
        /// Gives counts grouped by type for one user rather than the items themselves.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        String GetUserToDoListCountByType(Context ctx, long userID);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        String GetUserDoneList(Context ctx, long userID, int iFrom, int iTo);
        /// <summary>
        /// Returns detail starting from a work id. The next member gives the same kind of detail
        /// starting from a process instance id, and both take from and to bounds.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        String GetUserWorkDetail(Context ctx, long userID, string sWorkID, int from, int to);



        [OperationContract, FaultContract(typeof(ServiceFault))]
        String GetUserWorkDetailByProcInstId(Context ctx, long userID, string instId, int from, int to);
        /// <summary>
        /// GetDocumentPath and GetDocumentPathByInstId follow the same work id versus instance id
        /// split, as do AttachmentList and AttachmentListByInstId.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        String GetDocumentPath(Context ctx, string workId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        String GetDocumentPathByInstId(Context ctx, string prcInstId);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        BillMobileDataConfig TryGetBillMobileConfig(Context ctx, string formId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        String AttachmentList(Context ctx, string workId);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        String AttachmentListByInstId(Context ctx, string prcInstId);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        String GetUserRunningList(Context ctx, long userID, int iFrom, int iTo);


        [OperationContract, FaultContract(typeof(ServiceFault))]
        String GetAssignStatus(Context ctx, long userID, string workId);
        /// <summary>
        /// GetBillDetail and GetRouterPath share the same id and flag parameters, with flag taken
        /// as 1 when the caller omits it.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONObject GetBillDetail(Context ctx, string id, int flag = 1);


        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<ChartActivityInfo> GetRouterPath(Context ctx, string id, int flag = 1);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        String GetMobileBillTypeList(Context ctx);

        /// <summary>The bill types of the mobile approval lists, one row {DocTypeID, DocTypeName} each.</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONArray GetMobileBillType(Context ctx);


        [OperationContract, FaultContract(typeof(ServiceFault))]
        String GetBillTypeList(Context ctx, long lUserID, string listFormID);
        /// <summary>
        /// These three JSON attachment lookups start from an assignment id, from a form id with a
        /// bill id, or from a process instance id. The string-returning AttachmentList pair above
        /// covers only work and instance ids.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONObject GetAttachmentList(Context ctx, string AssignId);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONObject GetAttachmentListByFormId(Context ctx, string formId, string fid);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONObject GetAttachmentListByInstId(Context ctx, string prcInstId);


        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONArray GetObjectTypeByUser(Context ctx, long userId, string listFormId);
        /// <summary>
        /// This overload adds SQL where fragments together with their matching SqlParam values, so
        /// the caller can narrow the result with parameterised conditions.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        JSONArray GetObjectTypeByUser(Context ctx, long userId, string listFormId, IList<string> whereSqls, IList<SqlParam> whereParams);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        JSONArray GetProcdefNameByUser(Context ctx, long userId, string status = "1");
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool AssignForwarded(Context ctx, long userId, string assignId);
        /// <summary>
        /// Returns nothing directly. The originator's user id comes back through originatorId, and
        /// the post id comes back through orginatorPostId, which is nullable and so can carry no
        /// value.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void GetProcOriginator(Context ctx, string procInstId, out long originatorId, out int? orginatorPostId);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void ChangeTodoAssignToCompleted(Context ctx, string assignId);
        /// <summary>
        /// Exception messages are read with an XTLogMsgParam filter and resent one at a time as an
        /// ErrorLogMessage, and each resend reports an XTSendResult.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<WFExceptionMessage> GetExceptionMessageList(Context ctx,XTLogMsgParam param);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        XTSendResult RepeatSendExceptionMessage(Context ctx, ErrorLogMessage message);
        /// <summary>
        /// pageIndex and limit are nullable and may be left out. billSqlModels, wfSqlModels and
        /// orderBySqlModels are separate lists of search models for bill filters, workflow filters
        /// and ordering. The done-list variant below takes the same parameters.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IList<string> GetTodoBillIdListByFilter(Context ctx, string formId, IList<Models.Mobile.MobileSeachSqlParamModel> billSqlModels, IList<Models.Mobile.MobileSeachSqlParamModel> wfSqlModels, IList<Models.Mobile.MobileSeachSqlParamModel> orderBySqlModels, int? pageIndex = default(int?), int? limit = default(int?));
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IList<string> GetDoneBillIdListByFilter(Context ctx, string formId, IList<Models.Mobile.MobileSeachSqlParamModel> billSqlModels, IList<Models.Mobile.MobileSeachSqlParamModel> wfSqlModels, IList<Models.Mobile.MobileSeachSqlParamModel> orderBySqlModels, int? pageIndex = default(int?), int? limit = default(int?));

        /// <summary>
        /// Saving reports success as a bool, and loading returns the same MobileWfUserSettingModel
        /// type; both are keyed by user id.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool SaveWorkflowUserSettings(Context ctx, long userId, MobileWfUserSettingModel settingModel);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        MobileWfUserSettingModel LoadWorkflowUserSettings(Context ctx, long userId);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool EnableFileDownload(Context ctx);

        /// <summary>流程实例单据的分录附件</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONObject GetEntryAttachmentListByInstId(Context ctx, string prcInstId);

        /// <summary>任务单据的分录附件</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONObject GetEntryAttachmentList(Context ctx, string assignId);

        /// <summary>单据的分录附件</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONObject GetEntryAttachmentListByFormId(Context ctx, string formId, string fid);

        /// <summary>按单据与流程条件过滤的我的委托单据内码</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IList<string> GetConsignBillIdListByFilter(Context ctx, string billType, IList<Kingdee.BOS.Workflow.Models.Mobile.MobileSeachSqlParamModel> billFilterModels, IList<Kingdee.BOS.Workflow.Models.Mobile.MobileSeachSqlParamModel> wfFilterModels, IList<Kingdee.BOS.Workflow.Models.Mobile.MobileSeachSqlParamModel> wfOrderByModels, string searchFilter, string sortFilter);

        /// <summary>单据各分录的附件数（按分录标识）</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        JSONObject GetBillEntryAttachmentCount(Context ctx, string formId, string keyValue);

        /// <summary>附件是否合并显示</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool IsFileMergeDisplay(Context ctx);

        /// <summary>用户名称</summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        string GetUserName(Context ctx, long userId);
    }
}
