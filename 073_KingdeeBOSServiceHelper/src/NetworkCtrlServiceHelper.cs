/*
 * Static entry points for network-control settings, their mutex pairs and their runtime records.
 * Nearly every method fetches an INetworkCtrlService from ServiceFactory for the given context,
 * makes one forwarding call, and closes the service in a finally block. The query methods return
 * setting or mutex objects by id, by filter text or by parameters, and the create, update and
 * delete methods pass objects on to be stored. BeginNetCtrl and its check and batch variants
 * return NetworkCtrlResult objects, which is the type CommitNetCtrl and BatchCommitNetCtrl take
 * back. AddNetCtrlObj and AddMutexNetCtrlObj first search through the list queries here and create
 * a new record only when no match is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 获取网控设置信息
    /// <example>
    ///     var ctrlObj = NetworkCtrlServiceHelper.GetNetCtrl(this.Context, "FormIDIF_Certificate");
    ///     if (ctrlObj == null) return;
    ///     NetWorkRunResultObject result = null;
    ///     try
    ///     {
    ///         result = ctrlObj.Execute(this.Context);
    ///     }
    ///     catch (NetCtrlManager.LimitRunException limitRunException)
    ///     {
    ///         OperateResult rs = new OperateResult
    ///         {
    ///             Name = string.Format((limitRunException.Para == null ? "{0}  " : "{0}  {1}"), limitRunException.Message, ResManager.LoadKDString("文档编号：", "002082000023903", SubSystemType.BOS) + this.View.Model.GetValue("FBillNo", 0).ToString()),
    ///             SuccessStatus = false,
    ///             MessageType = OperateResultType.Fail
    ///         };
    ///         this.View.ShowOperateResult(rs, false);
    ///         return;
    ///     }
    ///     try
    ///     {
    ///         result.FunctionName = Kingdee.BOS.Resource.ResManager.LoadKDString("业务证明", "002082000023904", Kingdee.BOS.Resource.SubSystemType.BOS);
    ///         ......
    ///     }
    ///     finally
    ///     {
    ///         result.Commit(this.Context);
    ///     }
    /// </example>
    /// </summary>
    public static class NetworkCtrlServiceHelper
    {
        #region GetNetCtrl 获取网控设置对象
        /// <summary>
        /// 获取网控设置对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id">网控设置ID</param>
        /// <returns>网控设置对象</returns>
        public static NetworkCtrlObject GetNetCtrl(Context ctx, string id)
        {
            // Each method opens its own service from ctx and nothing is cached, so two calls in a
            // row use two separate service instances.
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                return service.GetNetCtrl(ctx, id);
            }
            finally
            {
                // Closing in finally runs whether the lookup returns or throws, so a failed call
                // still releases the service before the exception reaches the caller.
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取网控设
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="metaObjectID"></param>
        /// <param name="netCtrlType"></param>
        /// <param name="objectOperationID"></param>
        /// <returns></returns>
        public static NetworkCtrlObject GetNetCtrl(Context ctx, string metaObjectID, NetworkCtrlType netCtrlType, string objectOperationID = " ")
        {
            // Only started settings (FStart = '1') are matched. The values are bound as named
            // parameters instead of being placed into the filter text.
            string filterString = " FMetaObjectID = @FMetaObjectID and FoperationID = @FoperationID  and ftype=@ftype  and FStart = '1'  ";
            List<ISqlParam> paramList = new List<ISqlParam>();
            paramList.Add(new SqlParam("@FMetaObjectID", KDDbType.AnsiString, metaObjectID));
            // The default objectOperationID is a single space, the same default that AddNetCtrlObj
            // uses. A setting created without an operation is therefore found by a lookup that
            // also leaves the operation out.
            paramList.Add(new SqlParam("@FoperationID", KDDbType.AnsiString, objectOperationID));
            // The enum is cast to its underlying integer so it can be bound as an Int32 parameter
            // against ftype.
            paramList.Add(new SqlParam("@ftype", KDDbType.Int32, (int)netCtrlType));
            // FirstOrDefault returns null when nothing matches, so callers must check for null, as
            // the class example does. If several rows match, only the first in the order the
            // service returns them is used.
            return GetNetCtrlList(ctx, filterString, paramList).FirstOrDefault();
        }
        /// <summary>
        /// 获取开发态网控设置对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<NetworkCtrlObject> GetNetCtrlList4IDE(Context ctx, string type)
        {
            // The type string is passed through unchanged. This development-time list is a
            // separate service call from the GetNetCtrlList overloads.
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                return service.GetNetCtrlList4IDE(ctx, type);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取网控设置对象列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filter"></param>
        /// <returns>网控设置对象列表 (空数组 未获取到)</returns>
        public static List<NetworkCtrlObject> GetNetCtrlList(Context ctx, string filter)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // The raw filter string is passed as it is, so any values inside it must already
                // be quoted by the caller. The parameterised overload below avoids that.
                return service.GetNetCtrlList(ctx, filter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取网控设置对象列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filter">参数化过滤字符串</param>
        /// <param name="sqlParams">参数列表</param>
        /// <returns>网控设置对象列表 (空数组 未获取到)</returns>
        public static List<NetworkCtrlObject> GetNetCtrlList(Context ctx, string filter, List<ISqlParam> sqlParams)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // GetNetCtrl and AddNetCtrlObj both use this overload. The names in sqlParams must
                // match the @ placeholders written in filter.
                return service.GetNetCtrlList(ctx, filter, sqlParams);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取网控设置对象列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sqlId"></param>
        /// <param name="sqlParams"></param>
        /// <returns></returns>
        public static List<NetworkCtrlObject> GetSafeNetCtrlList(Context ctx, string sqlId, List<ISqlParam> sqlParams)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Takes a sqlId in place of filter text, with sqlParams passed alongside to the
                // service.
                return service.GetSafeNetCtrlList(ctx, sqlId, sqlParams);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取网控设置对象列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        /// <returns>网控设置对象列表 (空数组 未获取到)</returns>
        public static List<NetworkCtrlObject> GetNetCtrlListByIds(Context ctx, List<string> ids)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // The whole id list goes to the service in one call, not in one round trip per id.
                return service.GetNetCtrlListByIds(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region UpdateNetCtrl 网控设置 - 修改设置信息

        /// <summary>
        ///  修改网控设置对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="netCtrlObj">网控设置对象</param>
        public static void UpdateNetCtrl(Context ctx, NetworkCtrlObject netCtrlObj)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Update, create and delete go straight to the service. Unlike AddNetCtrlObj, no
                // check for an existing match is made here.
                service.UpdateNetCtrl(ctx, netCtrlObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 创建网控设置(软件系统添加)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="netCtrlObj">网控设置对象</param>
        public static NetworkCtrlObject CreateNetCtrl(Context ctx, NetworkCtrlObject netCtrlObj)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Returns the service's result for the new setting, with no lookup for an existing
                // match first.
                return service.CreateNetCtrl(ctx, netCtrlObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 删除网控设置对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        public static void DelNetCtrl(Context ctx, List<string> ids)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Deletion takes a list of ids, so several settings are removed in one service
                // call.
                service.DelNetCtrl(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新网控互斥对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="netCtrlMutexObj">网控互斥对象</param>
        public static void UpdateNetCtrlMutex(Context ctx, NetworkCtrlMutexObject netCtrlMutexObj)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Mutex objects have their own update, create and delete calls, which mirror those
                // for settings above.
                service.UpdateNetCtrlMutex(ctx, netCtrlMutexObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 创建网控互斥对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="netCtrlMutexObj">网控互斥对象</param>
        public static NetworkCtrlMutexObject CreateNetCtrlMutex(Context ctx, NetworkCtrlMutexObject netCtrlMutexObj)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Creates a mutex object without any check. AddMutexNetCtrlObj is the variant that
                // first looks for an existing pair.
                return service.CreateNetCtrlMutex(ctx, netCtrlMutexObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 批量创建网控互斥对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="netCtrlMutexObjList">网控互斥对象集合</param>
        public static List<NetworkCtrlMutexObject> BatchCreateNetCtrlMutex(Context ctx, List<NetworkCtrlMutexObject> netCtrlMutexObjList)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // The whole list is sent in a single call, and the list the service produces is
                // returned.
                return service.BatchCreateNetCtrlMutex(ctx, netCtrlMutexObjList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 删除网控互斥对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        public static void DelNetCtrlMutex(Context ctx, List<string> ids)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Removes mutex records by id in one batch, in the same way as DelNetCtrl.
                service.DelNetCtrlMutex(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取网控互斥对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="id">网控互斥ID</param>
        /// <returns>网控互斥对象</returns>
        public static NetworkCtrlMutexObject GetNetCtrlMutex(Context ctx, string id)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Looks up a single mutex object by id. What comes back for an unknown id is
                // decided by the service.
                return service.GetNetCtrlMutex(ctx, id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取网控互斥对象列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filter"></param>
        /// <returns>网控互斥对象列表 (空数组 未获取到)</returns>
        public static List<NetworkCtrlMutexObject> GetNetCtrlMutexList(Context ctx, string filter)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // AddMutexNetCtrlObj builds filter text for this method. It doubles quotes because
                // this filter is not parameterised.
                return service.GetNetCtrlMutexList(ctx, filter);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <param name="ctx"></param>
        /// <param name="SqlId"></param>
        /// <param name="sqlParams"></param>
        /// <returns></returns>
        public static List<NetworkCtrlMutexObject> GetSafeNetCtrlMutexList(Context ctx, string SqlId, List<ISqlParam> sqlParams)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Mutex version of GetSafeNetCtrlList, taking a sqlId and parameters instead of
                // filter text.
                return service.GetSafeNetCtrlMutexList(ctx, SqlId, sqlParams);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取网控互斥对象列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        /// <returns>网控互斥对象列表 (空数组 未获取到)</returns>
        public static List<NetworkCtrlMutexObject> GetNetCtrlMutexListByIds(Context ctx, List<string> ids)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Looks up mutex objects by a list of ids in one call.
                return service.GetNetCtrlMutexListByIds(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region BeginNetCtrl 网控基础对象构建方法

        /// <summary>
        /// 网控基础对象使用方法
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="networkCtrlObj">网控参数 不能为空</param>
        /// <param name="para">网控运行时参数 单据编号或用户ID、。。。</param>
        /// <returns>运行网控返回的数据结果</returns>
        public static NetworkCtrlResult BeginNetCtrl(Context ctx, NetworkCtrlObject networkCtrlObj, NetWorkRunTimeParam para)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // The NetworkCtrlResult returned here is the type that CommitNetCtrl takes, so a
                // result from this call can be handed back there.
                return service.BeginNetCtrl(ctx, networkCtrlObj, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        ///  更新网控记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="netCtrlObj">网控参数 不能为空</param>
        /// <param name="para">网控运行时参数 单据编号或用户ID、。。。</param>
        /// <returns>运行网控返回的数据结果</returns>
        public static NetworkCtrlResult CheckUpdateNetCtrl(Context ctx, NetworkCtrlObject netCtrlObj, NetWorkRunTimeParam para)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Takes the same inputs and returns the same result type as BeginNetCtrl, but
                // forwards to the service's CheckUpdateNetCtrl instead.
                return service.CheckUpdateNetCtrl(ctx, netCtrlObj, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 检查批量网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="netCtrlObj"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static List<NetworkCtrlResult> CheckNetCtrl(Context ctx, NetworkCtrlObject netCtrlObj, List<NetWorkRunTimeParam> paras)
        {
            INetworkCtrlService  service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Batch check that takes one runtime parameter per item. The result list comes
                // straight from the service.
                return service.CheckNetCtrl(ctx, netCtrlObj, paras);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量网控基础对象使用方法
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="networkCtrlObj">网控参数 不能为空</param>
        /// <param name="lsPara">批量网控参数</param>
        /// <param name="isSingleFail">单据是否有失败</param>
        /// <returns>运行网控返回的数据结果</returns>
        public static List<NetworkCtrlResult> BatchBeginNetCtrl(Context ctx, NetworkCtrlObject networkCtrlObj, List<NetWorkRunTimeParam> lsPara, bool isSingleFail = false)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // isSingleFail is false when the caller omits it, and it is passed on untouched.
                return service.BatchBeginNetCtrl(ctx, networkCtrlObj, lsPara, isSingleFail);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 批量创建网控记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="networkCtrlObj">网控参数 不能为空</param>
        /// <param name="lsPara">批量网控参数</param>
        /// <param name="isSingleFail">单据是否有失败</param>
        /// <param name="isIgnoreMutexRecord">忽略互斥记录</param>
        /// <returns>运行网控返回的数据结果</returns>
        public static List<NetworkCtrlResult> BatchCreateNetCtrlRecord(Context ctx, NetworkCtrlObject networkCtrlObj, List<NetWorkRunTimeParam> lsPara, bool isSingleFail = false, bool isIgnoreMutexRecord = false)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Both optional flags default to false and are passed on in the order they are
                // declared.
                return service.BatchCreateNetCtrlRecord(ctx, networkCtrlObj, lsPara, isSingleFail, isIgnoreMutexRecord);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量提交网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlResults">网控运行时参数 单据编号或用户ID、。。。</param>
        public static bool BatchCommitNetCtrl(Context ctx, List<NetworkCtrlResult> networkCtrlResults)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Takes a list of the results that the batch begin methods return, and passes back
                // the service's bool unchecked.
                return service.BatchCommitNetCtrl(ctx, networkCtrlResults);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 提交网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="networkCtrlResult">网控运行时参数 单据编号或用户ID、。。。</param>
        public static bool CommitNetCtrl(Context ctx, NetworkCtrlResult networkCtrlResult)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Single-result counterpart of BatchCommitNetCtrl. Its bool return is the
                // service's answer and is not inspected here.
                return service.CommitNetCtrl(ctx, networkCtrlResult);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据关闭网控按用户
        /// </summary>
        /// <param name="ctx"></param>
        public static void CommitNetCtrlByUser(Context ctx)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Only ctx is passed, so the service has to work out the user from the context.
                service.CommitNetCtrlByUser(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据UserId关闭网控按用户
        /// </summary>
        /// <param name="ctx"></param>
        public static void CommitNetCtrByUserID(Context ctx)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Also takes only ctx, but it calls the service's CommitNetCtrByUserID, which is a
                // different method from CommitNetCtrlByUser.
                service.CommitNetCtrByUserID(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 关闭网控根据 token
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="token"></param>
        public static void CommitNetCtrlByToken(Context ctx, string token)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // The token string is forwarded without any check.
                service.CommitNetCtrlByToken(ctx, token);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 强制关闭批量网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fids"></param>
        public static void BatchForceCommitNetCtrlByFID(Context ctx, List<string> fids)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Forced variant of BatchCommitNetCtrlByFID below. Both take the same list of
                // FIDs.
                service.BatchForceCommitNetCtrlByFID(ctx, fids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量关闭网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fids"></param>
        public static void BatchCommitNetCtrlByFID(Context ctx, List<string> fids)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Non-forced batch close by FID, sent in one service call.
                service.BatchCommitNetCtrlByFID(ctx, fids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 关闭设计器 网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        public static bool CommitDesignerNetCtrl(Context ctx,string formId)
        {
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Passes one form id and returns the service's bool as it is.
                return service.CommitDesignerNetCtrl(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            
        }

        /// <summary>
        /// 创建一个网控对象.
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="Name">网控名称.</param>
        /// <param name="Number">网控编码.</param>
        /// <param name="metaObject">网控元对象的Id</param>
        /// <param name="type">网控类型.</param>
        /// <param name="description">网控描述.</param>
        /// <param name="operation">网控操作Id.</param>
        /// <param name="isStart">网控是否启动.</param>
        /// <param name="isDefault">是否内部网控.是的话将不在UI界面进行显示.</param>
        /// <returns></returns>
        public static NetworkCtrlObject AddNetCtrlObj(Context ctx, LocaleValue Name, string Number, string metaObject, NetworkCtrlType type = NetworkCtrlType.Restrict, LocaleValue description = null, string operation = " ", bool isStart=true, bool isDefault = true)
        {
            // A metaObject longer than 36 characters throws before any lookup or service call. For
            // example, a 37-character id fails here while a 36-character one carries on.
            if (metaObject.Length > 36)
            {
                throw new Exception(ResManager.LoadKDString("参数metaObject的长度不能大于36个字符，请更正。", "002037030014449", SubSystemType.MC));
            }
            // This filter and parameter set are the same as in the GetNetCtrl overload, so both
            // find the same started setting for a given object, operation and type.
            string filterString = " FMetaObjectID = @FMetaObjectID and FoperationID = @FoperationID  and ftype=@ftype  and FStart = '1'  ";
            List<ISqlParam> paramList = new List<ISqlParam>();
            paramList.Add(new SqlParam("@FMetaObjectID", KDDbType.AnsiString, metaObject));
            paramList.Add(new SqlParam("@FoperationID", KDDbType.AnsiString, operation));
            paramList.Add(new SqlParam("@ftype", KDDbType.Int32, (int)type));
           // The lookup opens and closes its own service through GetNetCtrlList before this method
           // opens another service below.
           NetworkCtrlObject networkCtrlObject = GetNetCtrlList(ctx, filterString, paramList).FirstOrDefault();
            if (networkCtrlObject != null)
            {
                // An existing match is returned as it is, and Name, Number, description and
                // isDefault are not applied to it. Calling twice with different names therefore
                // gives back the first object.
                return networkCtrlObject;
            }
            networkCtrlObject = new NetworkCtrlObject();
            networkCtrlObject.NetCtrlName = Name;
            networkCtrlObject.Type = type;
            networkCtrlObject.NetCtrlNumber = Number;
            // operation defaults to a single space, which matches the lookup parameter above.
            networkCtrlObject.OperationId = operation; 
            networkCtrlObject.Description = description;
            networkCtrlObject.IsDefault = isDefault;
            // The lookup only matches FStart = '1', so a setting created here with isStart false
            // will not be found by a later call with the same arguments.
            networkCtrlObject.Start = isStart;
            networkCtrlObject.MetaObjectId = metaObject;
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                // Whatever the service's AddNetCtrlObj returns is what the caller gets.
                return service.AddNetCtrlObj(ctx, networkCtrlObject);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 添加互斥控制对象.
        /// </summary>
        /// <param name="ctx">上下文环境.</param>
        /// <param name="netCtrlObj1">源网控对象.</param>
        /// <param name="netCtrlObj2">目标网控对象.</param>
        public static NetworkCtrlMutexObject AddMutexNetCtrlObj(Context ctx, string netCtrlObj1, string netCtrlObj2)
        {
            // Null ids become empty strings, and each single quote is doubled before the id goes
            // into the quoted filter, so a'b becomes 'a''b'. The search is directional: a search
            // for (A, B) does not match a stored (B, A).
            string filterString = string.Format(" FNetCtrlID = '{0}' and FMutexObjID = '{1}'", (netCtrlObj1 ?? string.Empty).Replace("'", "''"), (netCtrlObj2 ?? string.Empty).Replace("'", "''"));
            // FirstOrDefault gives null when no such pair exists, and that leads to the creation
            // below.
            NetworkCtrlMutexObject mutexObject = GetNetCtrlMutexList(ctx, filterString).FirstOrDefault();
            if (mutexObject != null)
            {
                return mutexObject;
            }
            mutexObject = new NetworkCtrlMutexObject();
            // netCtrlObj1 becomes NetCtrlId and netCtrlObj2 becomes MutexObjId, matching the
            // FNetCtrlID and FMutexObjID columns in the filter above.
            mutexObject.MutexObjId = netCtrlObj2;
            mutexObject.NetCtrlId = netCtrlObj1;
            // As in AddNetCtrlObj, the lookup and the creation use two separate service instances.
            INetworkCtrlService service = ServiceFactory.GetNetworkCtrlService(ctx);
            try
            {
                return service.AddMutexNetCtrlObj(ctx, mutexObject);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
