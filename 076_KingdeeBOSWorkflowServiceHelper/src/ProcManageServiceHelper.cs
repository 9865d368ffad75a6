/*
 * Exposes process-instance operations as static methods. Each one opens a process-instance service
 * for the given context, passes its arguments unchanged to the service method of the same name,
 * and returns that method's result. Every method has the same shape: the service is obtained
 * before the try block, the call runs inside it, and the finally block closes the service whether
 * the call returns or throws. No service handle outlives a single call. The methods share no
 * state, so callers can use them in any order, and no method needs another to run first.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Msg;
using Kingdee.BOS.Workflow.Models.NotePrint;
using Kingdee.BOS.Workflow.Runtime;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// ERP一体化（ISV二次开发）：流程提供调用服务
    /// </summary>
    public static class ProcManageServiceHelper
    {
        /// <summary>
        /// 获取工作流程会签数据: one row with the requested columns, null when the bill has none.
        /// </summary>
        public static DynamicObject GetWorkflowMultiApprovalData(Context ctx, string formId, string billId, List<string> fields)
        {
            // The service is acquired outside the try block. If acquisition itself throws, no
            // close is attempted on a service that was never obtained.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                // The result is evaluated inside the try block before the finally block runs. The
                // service is therefore closed after the value is captured, and the caller still
                // receives it.
                return service.GetWorkflowMultiApprovalData(ctx, formId, billId, fields);
            }
            finally
            {
                // This runs on both the return path and the exception path. An exception from the
                // service call reaches the caller only after the service has been closed.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过流程标识ID获取流程状态
        /// </summary>
        /// <returns></returns>
        public static List<ProcInstAssign> GetProcInstStatus(Context ctx, string[] procInstIds)
        {
            // procInstIds is passed as the same array reference. This helper does no filtering,
            // deduplication or null checks, so empty or repeated ids reach the service exactly as
            // given.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetProcInstStatus(ctx, procInstIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过流程标识ID作废/冻结/解冻流程
        /// </summary>
        /// <returns></returns>
        public static List<ProcInstAssign> ChangeProcInstStatus(Context ctx, string[] procInstIds, ProcInstanceStateType processType)
        {
            // Of the three ChangeProcInstStatus overloads, this one identifies processes by id
            // strings. The other two take ProcInstAssign lists, one with receiver ids and one
            // without.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.ChangeProcInstStatus(ctx, procInstIds, processType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 作废/冻结/解冻流程
        /// <para>改变流程状态时，需指定接收人</para>
        /// </summary>
        /// <returns></returns>
        public static List<ProcInstAssign> ChangeProcInstStatus(Context ctx, List<ProcInstAssign> procInstAssigns, ProcInstanceStateType processType, List<long> newReceiverIds)
        {
            // newReceiverIds is sent to the service together with the requested state. This
            // overload and the next differ only in whether that list is supplied.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.ChangeProcInstStatus(ctx, procInstAssigns, processType, newReceiverIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 作废/冻结/解冻流程
        /// </summary>
        /// <returns></returns>
        public static List<ProcInstAssign> ChangeProcInstStatus(Context ctx, List<ProcInstAssign> procInstAssigns, ProcInstanceStateType processType)
        {
            // Without receiver ids, the call binds to the three-argument service overload. A
            // caller that must name receivers needs the overload above.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.ChangeProcInstStatus(ctx, procInstAssigns, processType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 终止流程
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstIds">流程ID数组</param>
        public static IOperationResult AbortProcInst(Context ctx, string[] procInstIds, OperateOption option = null)
        {
            // option defaults to null, and that null is passed straight through. The helper
            // supplies no OperateOption of its own.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                // Holding the result in a local behaves the same as returning directly: the
                // finally block still closes the service after the value is set.
                IOperationResult result = service.AbortProcInst(ctx, procInstIds, option);
                return result;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取业务流程的表单标识和主键值
        /// </summary>
        /// <param name="ctx"> 上下文</param>
        /// <param name="procInstId">业务流程ID</param>
        /// <param name="formId">返回的表单标识</param>
        /// <param name="keyValue">返回的主键</param>
        public static void GetFormIdAndKeyValue(Context ctx, string procInstId, out string formId, out string keyValue)
        {
            // formId and keyValue are out parameters, so the service call must assign them before
            // it returns normally. If the call throws, the caller gets the exception instead of
            // the values.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                // The caller's out variables are handed straight to the service's out parameters,
                // so whatever the service writes becomes the caller's values.
                service.GetFormIdAndKeyValue(ctx, procInstId, out formId, out keyValue);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取业务流程的表单标识和主键值
        /// </summary>
        /// <param name="ctx"> 上下文</param>
        /// <param name="procInstIds">业务流程ID数组</param>
        public static DynamicObjectCollection GetFormIdAndKeyValue(Context ctx, string[] procInstIds)
        {
            // This is the batch form of the method above. One service call covers many ids and
            // returns rows instead of writing out parameters.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetFormIdAndKeyValue(ctx, procInstIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 修改 processInstance 状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程ID</param>
        /// <param name="status">状态</param>
        public static void MoveProcInstToCompleted(Context ctx, string procInstId, ProcessStateType status)
        {
            // Whatever ProcessStateType the caller passes is forwarded unmodified. The helper does
            // not check it.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                service.MoveProcInstToCompleted(ctx, procInstId, status);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 备份流程实例数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static void BackUpProcInst(Context ctx)
        {
            // Only the context is passed, so which instances are backed up is decided entirely by
            // the service.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                service.BackUpProcInst(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据单据判断是否存在对应的流程实例
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="keyvalue">单据内码</param>
        /// <returns></returns>
        public static bool CheckPrInstExsit(Context ctx, String formId, String keyvalue)
        {
            // This returns only a yes/no answer for the form id and key value pair.
            // GetPrcInstIdsByBillId below returns the matching ids instead.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.CheckPrInstExsit(ctx, formId, keyvalue);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取未结束的流程
        /// </summary>
        public static Boolean CheckUnCompletePrcInstExsit(Context ctx, String formId, String keyValue)
        {
            // This takes the same inputs as CheckPrInstExsit, but it is a separate service call.
            // Checking both costs two service opens and two closes.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.CheckUnCompletePrcInstExsit(ctx, formId, keyValue);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取未结束流程的Id
        /// </summary>
        /// <param name="formId">表单Id</param>
        /// <param name="Ids">单据Id数组</param>
        /// <returns></returns>
        public static object[] GetUnCompletePrcInstIds(Context ctx, String formId, object[] Ids)
        {
            // Ids is an object array, so boxed keys of any type can be passed. The helper forwards
            // them without conversion.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetUnCompletePrcInstIds(ctx, formId, Ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取正在审批的流程Id集和
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="formId">单据标识</param>
        /// <param name="Ids">单据Id集合</param>
        /// <returns></returns>
        public static Dictionary<String, String> GetUnCompletedProcInstIds(Context ctx, String formId, object[] Ids)
        {
            // This takes the same arguments as GetUnCompletePrcInstIds but returns a
            // string-to-string dictionary instead of an object array. The two call distinct
            // service methods.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetUnCompletedProcInstIds(ctx, formId, Ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取撤销的合法ID
        /// </summary>
        /// <param name="formId">formId</param>
        /// <param name="Ids">ids</param>
        /// <param name="cancelStatusKey">撤销状态</param>
        /// <param name="documentStatusKey">单据状态</param>
        /// <returns>Is Array</returns>
        public static string[] GetValidIdsForCancel(Context ctx, string formId, string[] Ids, string cancelStatusKey, string documentStatusKey)
        {
            // The two status key strings go to the service along with the candidate ids. The
            // helper reads none of them itself.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetValidIdsForCancel(ctx, formId, Ids, cancelStatusKey, documentStatusKey);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取单据中未生成流程的Id
        /// </summary>
        /// <param name="formId">表单</param>
        /// <param name="Id">Id</param>
        /// <returns></returns>
        public static string GetNotCreatePrcInstId(Context ctx, string formId, string Id)
        {
            // This looks up a single id within a form. RemovePrcInstIdMap below takes only an id
            // and no form id.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetNotCreatePrcInstId(ctx, formId, Id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 移除流程未生成的映射
        /// </summary>
        public static void RemovePrcInstIdMap(Context ctx, string Id)
        {
            // Although this is declared with var, it is the same process-instance service used
            // throughout this class, and it is closed the same way.
            var service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                service.RemovePrcInstIdMap(ctx, Id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取存在的保存Id
        /// </summary>
        public static object[] GetPrcInstExsitIds(Context ctx, string formId, object[] Ids)
        {
            // The object array is forwarded as is, and the service's object array is returned
            // without any change to its element types.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetPrcInstExsitIds(ctx, formId, Ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取指定活动上次的审批操作
        /// </summary>
        public static List<RejectActModel> GetBackActInstList(Context ctx, string actInstId)
        {
            // actInstId is an activity instance id, unlike the process instance ids most methods
            // here take.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetBackActInstList(ctx, actInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取单据相关的流程实例
        /// </summary>
        public static List<string> GetPrcInstIdsByBillId(Context ctx, string formId, string billId)
        {
            // Because the return type is a list, one form id and bill id pair can yield several
            // process instance ids.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetPrcInstIdsByBillId(ctx, formId, billId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取模板下挂起的流程实例
        /// </summary>
        public static List<string> GetIdledPrcInstIdsBytempleteId(Context ctx, long templateId)
        {
            // templateId is a long here, whereas the other identifiers in this class are strings
            // or objects.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetIdledPrcInstIdsBytempleteId(ctx, templateId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 清理测试日志
        /// </summary>
        /// <param name="ctx"></param>
        public static bool CleanUpTestLogData(Context ctx)
        {
            // The service's bool outcome is returned unchanged. The helper adds no logging and no
            // retry.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.CleanUpTestLogData(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清理流程实例日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fExcutedTime"></param>
        public static bool CleanUpActionLog(Context ctx, DateTime fExcutedTime)
        {
            // fExcutedTime is forwarded exactly as given. The helper applies no time-zone or range
            // adjustment.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.CleanUpActionLog(ctx, fExcutedTime);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清理多余的日志
        /// </summary>
        /// <param name="ctx"></param>
        public static bool CleanUpRedundanceLog(Context ctx)
        {
            // Only the context is passed, so what counts as redundant is decided by the service.
            // Its bool result is passed back as is.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.CleanUpRedundanceLog(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获得当前流程状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="fnumber">流程实例编号</param>
        /// <returns>int</returns>
        public static int GetProcInstStatu(Context ctx, string fnumber)
        {
            // This returns a raw int. The helper maps it to no enum, so callers must interpret the
            // value themselves.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetProcInstStatu(ctx, fnumber);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取自定义条件的活动
        /// </summary>
        public static IActivityInstance GetCustomizeConditionActivity(Context ctx, IActivityInstance currentActivityInstance)
        {
            // The caller's activity instance object is passed in, and whichever IActivityInstance
            // the service returns is handed back unchanged.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetCustomizeConditionActivity(ctx, currentActivityInstance);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取活动实例
        /// </summary>
        public static IActivityInstance GetActivityInstance(Context ctx, string processInstanceId, string activityInstanceId)
        {
            // The process instance id and the activity instance id are forwarded together, in that
            // order.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetActivityInstance(ctx, processInstanceId, activityInstanceId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取流程中所有审批人的电子签名信息列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billId">单据ID</param>
        /// <param name="formId">单据标识</param>
        /// <returns>ESignatureInfo 的列表</returns>
        public static List<ESignatureInfo> GetPrcESignaturesByBillId(Context ctx, string formId, string billId)
        {
            // formId comes before billId, both in this signature and in the service call, even
            // though the parameter documentation lists billId first.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetPrcESignaturesByBillId(ctx, formId, billId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取流程中所有审批人的电子签名信息结果集
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>电子签名信息结果集</returns>
        public static List<ESignatureResult> GetPrcESignatureResults(Context ctx, ESignatureParam param)
        {
            // All selection criteria travel inside the ESignatureParam object. The helper passes
            // it through without reading it.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetPrcESignatureResults(ctx, param);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 终止流程（不反审核 ）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstIds">流程ID数组</param>
        public static IOperationResult AbortProcInstWithOutUnAudit(Context ctx, string[] procInstIds, OperateOption option = null)
        {
            // This has the same parameters and the same null option default as AbortProcInst. The
            // two differ only in which service method they invoke.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.AbortProcInstWithOutUnAudit(ctx, procInstIds, option);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取流程中电子签名验证信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billId">单据ID</param>
        /// <param name="formId">单据标识</param>
        /// <returns></returns>
        public static NotePrintEsignatureValidation GetEsignatureValidationByBillId(Context ctx, string formId, string billId)
        {
            // As with GetPrcESignaturesByBillId, formId precedes billId in both this signature and
            // the forwarded call.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetEsignatureValidationByBillId(ctx, formId, billId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户电子签名图片的相对路径
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userIds">用户ID集合</param>
        /// <returns></returns>
        public static Dictionary<long, string> GetESignatureImageRelativePaths(Context ctx, IList<long> userIds)
        {
            // userIds is an IList, so either an array or a List can be passed. The returned
            // dictionary is keyed by long values.
            var service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetESignatureImageRelativePaths(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        
        /// <summary>
        /// 保存评论
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">评论对象</param>
        /// <returns></returns>
        public static OperateResult SaveWfDiscuss(Context ctx, WfDiscuss info, List<string> tempFiles)
        {
            // tempFiles goes to the service together with the discussion object. The overload
            // below omits it and calls the two-argument service method.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.SaveWfDiscuss(ctx, info, tempFiles);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload takes no temporary file list and binds to the service's two-argument
        /// SaveWfDiscuss.
        /// </summary>
        public static OperateResult SaveWfDiscuss(Context ctx, WfDiscuss info)
        {
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.SaveWfDiscuss(ctx, info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取评论列表
        /// <para>目前仅取1000条</para>
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns></returns>
        public static List<WfDiscuss> GetWfDiscussList(Context ctx, string procInstId)
        {
            // The service's list is returned exactly as received. This helper adds no paging or
            // sorting of its own.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetWfDiscussList(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取未读评论数量
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns></returns>
        public static long GetDiscussUnReadCount(Context ctx, string procInstId)
        {
            // GetDiscussUnReadCount and SetDiscussUnReadDate each open their own service. Reading
            // the count and then setting the date are two independent calls, and this helper puts
            // no shared transaction around them.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetDiscussUnReadCount(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 设置评论未读日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="procInstId">流程实例ID</param>
        /// <returns></returns>
        public static void SetDiscussUnReadDate(Context ctx, string procInstId)
        {
            // Nothing is returned, so success is signalled only by the absence of an exception.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                service.SetDiscussUnReadDate(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>流程图附件</summary>
        public static DynamicObjectCollection GetFlowAttachment(Context ctx, string procInstId, bool isHistory)
        {
            // isHistory is forwarded as given. The helper does not check whether the instance was
            // archived; IsProcInstHis below reports that.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetFlowAttachment(ctx, procInstId, isHistory);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>流程实例的反馈数</summary>
        public static long GetDiscussCount(Context ctx, string procInstId)
        {
            // This returns a long count. GetDiscussUnReadCount above counts only unread items, so
            // the two numbers come from different service methods.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetDiscussCount(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>流程实例反馈的附件</summary>
        public static DynamicObjectCollection GetDiscussAttachment(Context ctx, string procInstId)
        {
            // This takes only the process instance id and returns the rows the service yields,
            // without reshaping them.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.GetDiscussAttachment(ctx, procInstId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>各流程实例是否已归档到历史</summary>
        public static Dictionary<string, bool> IsProcInstHis(Context ctx, string[] procInstIds)
        {
            // The result is keyed by id string, so each requested instance can be looked up. The
            // helper adds no entries for ids the service leaves out.
            IProcInstService service = ServiceFactory.GetProcInstService(ctx);
            try
            {
                return service.IsProcInstHis(ctx, procInstIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
