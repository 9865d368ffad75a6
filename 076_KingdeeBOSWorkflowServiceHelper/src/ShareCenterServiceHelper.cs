/*
 * Exposes the task share center: adding and distributing pending tasks, changing their priority
 * and status, suspending and resuming them, and reading personal and historical task data. It also
 * covers the image-system operations of scanning, fetching, checking and locking images and
 * handling barcodes. Every method gets the share center service for the context from
 * ServiceFactory, forwards its arguments in a single call and closes the service in finally, so
 * the service is released on return and on exception. The helper keeps no state. Several image
 * operations come as overload pairs: a short void form for the bill view, and a longer form that
 * takes business info, data entities and an option and returns an IOperationResult.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.ShareCenter.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.ShareCenter;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    ///     任务共享中心服务帮助类
    /// </summary>
    [Description("任务共享中心服务帮助类")]
    public static class ShareCenterServiceHelper
    {
        /// <summary>
        ///     增加待分配任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="assignInfo"></param>
        public static void AddAssign(Context ctx, UnDistAssignInfo assignInfo)
        {
            // This helper only forwards the new task, and distribution is reached through the
            // separate DistAssigns or ManualDistAssigns calls.
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                svc.AddAssign(ctx, assignInfo);
            }
            finally
            {
                // This runs whether AddAssign returns or throws, so the service obtained above is
                // closed on every path that got past that line.
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     任务分配
        /// </summary>
        /// <param name="ctx"></param>
        public static void DistAssigns(Context ctx)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // No task ids are passed, so which pending tasks are distributed is chosen by the
                // service from the context alone.
                svc.DistAssigns(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Forwards the task ids together with a single long userId and returns the service's
        /// IOperationResult unchanged. No check is made here that the array is non-empty.
        /// </summary>
        public static IOperationResult ManualDistAssigns(Context ctx, long[] ascAssignIds, long userId)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                return svc.ManualDistAssigns(ctx, ascAssignIds, userId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Returns the ASCAssign list the service builds for assignIds. Unlike the long[] ids taken
        /// by SetPriority, SetStatus, Suspend and Resume, ids here are strings, so a caller holding
        /// 1001L passes "1001".
        /// </summary>
        public static List<ASCAssign> LoadAscAssigns(Context ctx, string[] assignIds)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                return svc.LoadAscAssigns(ctx, assignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     清空分配模式缓存
        /// </summary>
        /// <param name="ctx"></param>
        public static void ClearCacheDistAssign(Context ctx)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Any cache cleared here belongs to the service, because this helper holds none
                // itself.
                svc.ClearCacheDistAssign(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     执行任务更新到影像系统
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="arg">任务状态参数</param>
        public static void UpdateImageState(Context ctx, ASCProcUpdateStateEventArgs arg)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // The state to send is carried entirely in arg. Since nothing is returned, the
                // caller sees the outcome only as an exception or as whatever the service writes
                // into arg.
                svc.UpdateImageState(ctx, arg);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     修改任务优先级（低、中、高、紧急）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ascAssignIds">共享中心任务id</param>
        /// <param name="priority">优先级</param>
        /// <returns></returns>
        public static IOperationResult SetPriority(Context ctx, long[] ascAssignIds, ASCAssignPriority priority)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // One ASCAssignPriority value goes with the whole id array in a single call, and
                // the IOperationResult is returned as the service builds it.
                return svc.SetPriority(ctx, ascAssignIds, priority);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     设置任务状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ascAssignIds">共享中心任务id</param>
        /// <param name="status">要设置的状态</param>
        /// <returns></returns>
        public static IOperationResult SetStatus(Context ctx, long[] ascAssignIds, ASCAssignStatus status)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Like SetPriority, one status value is sent with the whole id array. Suspend and
                // Resume below take the ids alone and pass no status.
                return svc.SetStatus(ctx, ascAssignIds, status);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     暂停任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ascAssignIds">共享中心任务id</param>
        /// <returns></returns>
        public static IOperationResult Suspend(Context ctx, long[] ascAssignIds)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Suspend and Resume differ only in which service method they call: both forward
                // the id array unchanged and return its IOperationResult.
                return svc.Suspend(ctx, ascAssignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     恢复任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ascAssignIds">共享中心任务id</param>
        /// <returns></returns>
        public static IOperationResult Resume(Context ctx, long[] ascAssignIds)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // No check is made here, so empty or null arrays reach the service as they are.
                return svc.Resume(ctx, ascAssignIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     获取个人中心信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static ASCCenterInfo GetPersonalCenterInfo(Context ctx, long userId)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // userId is a long here, while MemberServiceHelper takes user ids as strings.
                return svc.GetPersonalCenterInfo(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     读取单据任务历史信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>单据任务编号、对应任务</returns>
        public static Tuple<Dictionary<string, string>, int> GetFinishedAssignBillHis(Context ctx)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // The tuple is passed through unchanged: Item1 is the string dictionary and Item2
                // the int, both filled by the service.
                return svc.GetFinishedAssignBillHis(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///     读取单据任务历史信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>单据任务编号、对应任务</returns>
        public static Tuple<Dictionary<string, string>, int> GetMyAssignBillHis(Context ctx)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // This has the same return shape as GetFinishedAssignBillHis but calls the
                // service's GetMyAssignBillHis. Neither method takes a user id beyond what ctx
                // carries.
                return svc.GetMyAssignBillHis(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据指定任务获取条码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ascAssignId"></param>
        /// <returns></returns>
        public static ASCImageGetImagePageInArgs GetBarcodeByAssign(Context ctx, long ascAssignId)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Takes a single task id and returns the image-page argument object the service
                // builds for it.
                return svc.GetBarcodeByAssign(ctx, ascAssignId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 组织并回填请求 实现打印封面的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="e">“准备打印数据” 参数</param>
        /// <param name="formId">要打印的单据的FormId</param>
        /// <param name="keyValue">要打印的单据的Id</param>
        /// <param name="barcodKey">条码实体上存储格式化条码图片字符 的Key 名 </param>
        /// <returns></returns>
        public static void FillPrintCoverData(Context ctx, PreparePrintDataEventArgs e, string formId, string keyValue,
            string barcodKey = "FPrintCoverBarcode")
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // When barcodKey is omitted, the default "FPrintCoverBarcode" is still forwarded
                // explicitly, so the service always receives a key name.
                svc.FillPrintCoverData(ctx, e, formId, keyValue, barcodKey);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 批量 组织并回填请求 实现打印封面的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="e"></param>
        /// <param name="formKeyDict">单据类型为Key，单据Id为值的字典列表</param>
        /// <param name="printCoverTemplateList">要打印的模板集合</param>
        /// <returns></returns>
        public static void FillPrintCoverData(Context ctx, PreparePrintDataEventArgs e, IDictionary<string, List<string>> formKeyDict, List<string> printCoverTemplateList)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // This is the batch form of the method above. formKeyDict maps each form id to its
                // bill ids, so {"A": ["1","2"]} covers two bills of form A. There is no barcode
                // key parameter, so the key is left to the service.
                svc.FillPrintCoverData(ctx, e, formKeyDict, printCoverTemplateList);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///  初始化扫描点
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ASCImageGetScanPointsEventArgs InitGetScanPoints(Context ctx)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Needs only the context and returns the scan-point argument object the service
                // prepares.
                return svc.InitGetScanPoints(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据影像流程条码获取影像流程本身
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public static ASCProcInst GetInstanceByBarcode(Context ctx, string barcode)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Looks an instance up by barcode, while the two GetInstanceByFormKey overloads
                // below look it up by form id and key value.
                return svc.GetInstanceByBarcode(ctx, barcode);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据业务单据(FormId,KeyValue)获取影像流程本身
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        public static ASCProcInst GetInstanceByFormKey(Context ctx, string formId, string keyValue)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // The single-key and list overloads differ only in string versus List<string>, so
                // a call with a bare null keyValue is ambiguous and does not compile. Cast the
                // null to pick one.
                return svc.GetInstanceByFormKey(ctx, formId, keyValue);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据业务单据(FormId,KeyValue列表)获取影像流程本身
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="keyValueList"></param>
        /// <returns></returns>
        public static List<ASCProcInst> GetInstanceByFormKey(Context ctx, string formId, List<string> keyValueList)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Gets the instances for all keys of one form id in a single service call rather
                // than one call per key.
                return svc.GetInstanceByFormKey(ctx, formId, keyValueList);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据关联单据(FormId,KeyValue)获取影像流程本身以及最后一张任务本身的信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        public static DynamicObject GetProcByFormKey(Context ctx, string formId, string keyValue, bool onlyValid = true)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // onlyValid defaults to true and is forwarded as given, so omitting it requests
                // the valid case. The result is an untyped DynamicObject rather than an
                // ASCProcInst.
                return svc.GetProcByFormKey(ctx, formId, keyValue, onlyValid);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 调用开始扫描接口，开始扫描 [webService]
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static void InvokeStartScan(Context ctx, ASCImageStartScanEventArgs arg)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // The start-scan call returns nothing, so the caller learns the outcome only from
                // an exception or from what the service writes into arg.
                svc.InvokeStartScan(ctx, arg);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 调用取消扫描 参数包接口 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <param name="info"></param>
        /// <param name="dataEntities"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static IOperationResult InvokeCancelScan(Context ctx, ASCImageCancelScanEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // option defaults to null and is forwarded as null when omitted. info and
                // dataEntities have no default, which is why a two-argument call binds to the void
                // InvokeCancelScan further down instead.
                return svc.InvokeCancelScan(ctx, arg, info, dataEntities, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 调用取获取图像 参数包接口 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <param name="info"></param>
        /// <param name="dataEntities"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static IOperationResult InvokeGetImagePage(Context ctx, ASCImageGetImagePageEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // A call with just ctx and arg binds to the void InvokeGetImagePage further down.
                // Supplying info and dataEntities selects this overload and yields the
                // IOperationResult.
                return svc.InvokeGetImagePage(ctx, arg, info, dataEntities, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 调用检测图片是否存在参数包接口 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <param name="info"></param>
        /// <param name="dataEntities"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static IOperationResult InvokeCheckImage(Context ctx, ASCImageGetImagePageEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // InvokeCheckImage takes the same ASCImageGetImagePageEventArgs type as
                // InvokeGetImagePage, so the argument type does not tell the two operations apart;
                // only the method called does.
                return svc.InvokeCheckImage(ctx, arg, info, dataEntities, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 调用锁定图片信息参数包接口 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <param name="info"></param>
        /// <param name="dataEntities"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static IOperationResult InvokeLockImage(Context ctx, ASCImageLockImageEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // An option left null is sent as null, because the helper creates no default
                // OperateOption.
                return svc.InvokeLockImage(ctx, arg, info, dataEntities, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 调用重新扫描 参数包接口 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <param name="info"></param>
        /// <param name="dataEntities"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static IOperationResult InvokeReScan(Context ctx, ASCImageReScanEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Re-scan follows the same five-argument shape as cancel, get-image, check and
                // lock, each returning an IOperationResult.
                return svc.InvokeReScan(ctx, arg, info, dataEntities, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 用于单据查看处的'取消扫描'操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void InvokeCancelScan(Context ctx, ASCImageCancelScanEventArgs arg)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // This is the bill-view form: no business info or entities are sent and nothing is
                // returned, so failures surface only as exceptions.
                svc.InvokeCancelScan(ctx, arg);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 用于单据查看处的'获取图像'
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void InvokeGetImagePage(Context ctx, ASCImageGetImagePageEventArgs arg)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // This form is void, so any result the service produces can reach the caller only
                // through arg.
                svc.InvokeGetImagePage(ctx, arg);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 用于单据查看处的'检测图片是否存在'
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void InvokeCheckImage(Context ctx, ASCImageGetImagePageEventArgs arg)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Shares its argument type with the get-image call above, so the service method
                // name alone decides which operation runs.
                svc.InvokeCheckImage(ctx, arg);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 用于单据查看处的'锁定图像'
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void InvokeLockImage(Context ctx, ASCImageLockImageEventArgs arg)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // As with the other bill-view calls, no IOperationResult is produced here.
                svc.InvokeLockImage(ctx, arg);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 用于单据查看处的'重新扫描'
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void InvokeReScan(Context ctx, ASCImageReScanEventArgs arg)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                svc.InvokeReScan(ctx, arg);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 用于单据查看处的'获取移动网址'
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void InvokeGetScanUrl(Context ctx, ASCImageGetScanUrlEventArgs arg)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // This helper returns nothing, so a scan URL can reach the caller only through arg
                // or not at all.
                svc.InvokeGetScanUrl(ctx, arg);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 调用 获取扫描地址或者存储锁定Guid 参数包接口 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        /// <param name="info"></param>
        /// <param name="dataEntities"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public static IOperationResult InvokeGetScanUrl(Context ctx, ASCImageGetScanUrlEventArgs arg, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // The five-argument get-scan-url overload returns an IOperationResult, unlike the
                // void form above.
                return svc.InvokeGetScanUrl(ctx, arg, info, dataEntities, option);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 更新超时的任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static void UpdateASCAssignOverTime(Context ctx)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // No task ids are passed, so which tasks count as over time is decided by the
                // service.
                svc.UpdateASCAssignOverTime(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// Returns the service's bool for IsFPYImageSystemEnable unchanged. The helper does not
        /// cache it, so each call reaches the service.
        /// </summary>
        public static bool IsFPYImageSystemEnable(Context ctx)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                return svc.IsFPYImageSystemEnable(ctx);
            }
            finally
            {
                // The bool is already computed before finally closes the service, so the returned
                // value does not depend on the service staying open.
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取影像系统类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ImageSystemType GetImageSystemType(Context ctx)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // Returns the ImageSystemType value as the service reports it, again with no
                // caching here.
                return svc.GetImageSystemType(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 指定单据类型和单据Id，创建条码链接数据到请求的参数对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        public static Dictionary<string, string> CreateBarcodeByBill(Context ctx, string formId, string[] keyValues)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // The string-to-string dictionary is built by the service's CreateBarcodeByBill.
                // GetBarcodeByBill below takes the same inputs but calls a different service
                // method.
                return svc.CreateBarcodeByBill(ctx, formId, keyValues);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 指定单据类型和单据Id，获取带完链接的参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetBarcodeByBill(Context ctx, string formId, string[] keyValues)
        {
            var svc = ServiceFactory.GetShareCenterService(ctx);
            try
            {
                // keyValues holds string ids for the one formId, so two ids still make a single
                // service call, not two.
                return svc.GetBarcodeByBill(ctx, formId, keyValues);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
    }
}
