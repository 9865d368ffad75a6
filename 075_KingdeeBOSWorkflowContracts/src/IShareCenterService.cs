/*
 * Defines the task share center service: it queues undistributed assignments, hands them out
 * automatically or to a chosen user, and changes their status, priority and suspension in batches
 * by id. It also returns centre figures and history for the current user. A second group links
 * bills to image scanning through barcodes, print cover data, process instance lookups and Invoke
 * calls for scanning, rescanning, cancelling, locking, fetching pages and checking. Only members
 * marked OperationContract belong to the WCF service contract, and the remaining members sit
 * outside it. Every member takes a Context as its first argument.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.ShareCenter;
using Kingdee.BOS.Workflow.Models.WorkflowService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Permissions;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    [Description("任务共享中心，服务接口定义")]
    [ServiceContract, RpcServiceError]
    public interface IShareCenterService
    {
        /// <summary>
        /// Adds one undistributed assignment. DistAssigns takes nothing but the context, so the
        /// implementation alone decides which queued assignments it distributes.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void AddAssign(Context ctx, UnDistAssignInfo assignInfo);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void DistAssigns(Context ctx);
        /// <summary>
        /// Unlike DistAssigns, this hands the given share-center assignment ids to one user and
        /// reports the outcome through an IOperationResult instead of returning nothing.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult ManualDistAssigns(Context ctx, long[] ascAssignIds, long userId);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<ASCAssign> LoadAscAssigns(Context ctx, string[] assignIds);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void ClearCacheDistAssign(Context ctx);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long GetShareCenter(Context ctx, long consignorOrgId);
        /// <summary>
        /// SetStatus, Suspend, Resume and SetPriority each act on a batch of share-center
        /// assignment ids and return one IOperationResult for the whole call.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult SetStatus(Context ctx, long[] ascAssignIds,ASCAssignStatus status);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult Suspend(Context ctx, long[] ascAssignIds);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult Resume(Context ctx, long[] ascAssignIds);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        IOperationResult SetPriority(Context ctx, long[] ascAssignIds, ASCAssignPriority priority);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ASCCenterInfo GetPersonalCenterInfo(Context ctx , long userId);
        /// <summary>
        /// The first item of the returned Tuple is a string-to-string dictionary and the second is
        /// an int. GetMyAssignBillHis returns the same shape.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Tuple< Dictionary<string, string>, int> GetFinishedAssignBillHis(Context ctx);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Tuple<Dictionary<string, string>, int> GetMyAssignBillHis(Context ctx);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        ASCImageGetImagePageInArgs GetBarcodeByAssign(Context ctx, long ascAssignId);


        /// <summary>
        /// Has no OperationContract, so WCF leaves it out of the contract. This overload takes one
        /// form id and key value, and the overload below takes a dictionary of form keys plus a
        /// list of cover templates.
        /// </summary>
        void FillPrintCoverData(Context ctx, PreparePrintDataEventArgs e,string formId,string keyValue,string barcodKey= "FPrintCoverBarcode");
        /// <summary>
        /// Both overloads return void, so any print data reaches the caller only through the
        /// PreparePrintDataEventArgs it passes in.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void FillPrintCoverData(Context ctx, PreparePrintDataEventArgs e,IDictionary<string, List<string>> formKeyDict,List<string> printCoverTemplateList);
        ASCImageGetScanPointsEventArgs InitGetScanPoints(Context ctx);
        ASCProcInst GetInstanceByBarcode(Context ctx,string barcode);
        ASCProcInst GetInstanceByFormKey(Context ctx,string formId,string keyValue);
        /// <summary>
        /// Batch form of the lookup above: it takes one form id with many key values and returns a
        /// list of instances instead of one.
        /// </summary>
        List<ASCProcInst> GetInstanceByFormKey(Context  ctx, string formId, List<string> keyValueList);
        DynamicObject GetProcByFormKey(Context ctx, string formId, string keyValue,bool onlyValid=true);


        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateImageState(Context ctx, ASCProcUpdateStateEventArgs arg);
        /// <summary>
        /// Most Invoke methods come in pairs. One overload takes only the event args and returns
        /// nothing. The other also takes BusinessInfo, data entities and an optional OperateOption,
        /// which are the same trailing parameters as IWorkflowBusinessService.Execute, and returns
        /// an IOperationResult. InvokeStartScan, InvokeGetBarcodePic and InvokeGetScanPoints exist
        /// only in the void form.
        /// </summary>
        void InvokeStartScan(Context ctx, ASCImageStartScanEventArgs arg);
        IOperationResult InvokeReScan(Context ctx, ASCImageReScanEventArgs arg,BusinessInfo info,DynamicObject[] dataEntities,OperateOption option=null);
        void InvokeReScan(Context ctx, ASCImageReScanEventArgs arg);
        IOperationResult InvokeCancelScan(Context ctx, ASCImageCancelScanEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null);
        void InvokeCancelScan(Context ctx, ASCImageCancelScanEventArgs arg);
        IOperationResult InvokeLockImage(Context ctx, ASCImageLockImageEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null);
        void InvokeLockImage(Context ctx, ASCImageLockImageEventArgs arg);
        IOperationResult InvokeGetImagePage(Context ctx, ASCImageGetImagePageEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null);
        void InvokeGetImagePage(Context ctx, ASCImageGetImagePageEventArgs arg);
        /// <summary>
        /// InvokeCheckImage reuses ASCImageGetImagePageEventArgs rather than an args type of its
        /// own.
        /// </summary>
        IOperationResult InvokeCheckImage(Context ctx, ASCImageGetImagePageEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null);
        void InvokeCheckImage(Context ctx, ASCImageGetImagePageEventArgs arg);
        void InvokeGetBarcodePic(Context ctx, ASCImageGetBarcodePicEventArgs arg);
        void InvokeGetScanPoints(Context ctx, ASCImageGetScanPointsEventArgs arg);
        void InvokeGetScanUrl(Context ctx, ASCImageGetScanUrlEventArgs arg);
        IOperationResult InvokeGetScanUrl(Context ctx, ASCImageGetScanUrlEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null);

        /// <summary>
        /// These three take only the context and, like the Invoke methods, are not WCF operations.
        /// </summary>
        void UpdateASCAssignOverTime(Context ctx);
        bool IsFPYImageSystemEnable(Context ctx);
        ImageSystemType GetImageSystemType(Context ctx);




        /// <summary>
        /// Both map one form id plus several bill key values to a string-to-string dictionary, and
        /// neither is part of the WCF contract.
        /// </summary>
        Dictionary<string,string> CreateBarcodeByBill(Context ctx, String formId, string[] keyValues);
        Dictionary<string,string> GetBarcodeByBill(Context ctx, String formId, string[] keyValues);
    }
}
