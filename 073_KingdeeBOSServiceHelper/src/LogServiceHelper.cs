/*
 * Log-related calls are forwarded from callers to the log service. Each wrapper opens its own
 * ILogService from the context and makes one call. Each one closes the service in a finally block,
 * so it is released whether the call returns or throws. Where a method returns from inside the
 * try, the value is computed first, then the finally closes the service, and then the value
 * reaches the caller. GetProudctInfo follows a different path: it uses the data center service and
 * builds a dictionary of product, account and user fields from that service, a static version
 * value and the context.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DataCenter;

namespace Kingdee.BOS.ServiceHelper
{
    public static class LogServiceHelper
    {
        public static void WriteLog(Context ctx, LogObject logObject)
        {
            ILogService service = ServiceFactory.GetLogService(ctx);
            try
            {
                service.WriteLog(ctx, logObject);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The whole list goes to the service in a single call rather than one WriteLog per entry.
        /// </summary>
        public static void BatchWriteLog(Context ctx, List<LogObject> logObjects)
        {
            ILogService service = ServiceFactory.GetLogService(ctx);
            try
            {
                service.BatchWriteLog(ctx, logObjects);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// This makes the same single batched call as BatchWriteLog, but through the service's
        /// BatchWriteLogNoCathException member.
        /// </summary>
        public static void BatchWriteLogNoCathException(Context ctx, List<LogObject> logObjects)
        {
            ILogService service = ServiceFactory.GetLogService(ctx);
            try
            {
                service.BatchWriteLogNoCathException(ctx, logObjects);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static BackupResult BackupLog(Context ctx)
        {
            ILogService service = ServiceFactory.GetLogService(ctx);
            try
            {
                return service.BackupLog(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The isLogDB flag and the optional where and order-by strings are forwarded unchanged;
        /// GetLogCount takes the same four arguments.
        /// </summary>
        public static List<DynamicObject> GetLoginfo(Context ctx, bool isLogDB, string strWhere = "", string strOrderBy = "")
        {
            ILogService service = ServiceFactory.GetLogService(ctx);
            try
            {
                return service.GetLoginfo(ctx, isLogDB, strWhere, strOrderBy);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static OperateLogRule GetOperateLogRule(Context ctx)
        {
            ILogService service = ServiceFactory.GetLogService(ctx);
            try
            {
                return service.GetOperateLogRule(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static int GetLogCount(Context ctx, bool isLogDB, string strWhere = "", string strOrderBy = "")
        {
            ILogService service = ServiceFactory.GetLogService(ctx);
            try
            {
                return service.GetLogCount(ctx, isLogDB, strWhere, strOrderBy);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The registration code and software code come from the data center service. The version
        /// comes from the static DataCenterProductInfo.PublishedProductVersion. The account and
        /// user fields come straight from ctx.
        /// </summary>
        public static Dictionary<string, object> GetProudctInfo(Context ctx)
        {
            var service = ServiceFactory.GetDataCenterService(ctx);
            string userRegNO = "";
            // With a Cloud database the registration-code call is skipped. userRegNO stays empty
            // and falls through to the placeholder below.
            if (ctx.DatabaseCategory != Context.DataBaseCategory.Cloud)
            {
                userRegNO = service.GetUserRegistrationCode(ctx, false);//获取用户注册号
            }
            string code = service.GetSoftwareUniqueCode(ctx);
            string ver = DataCenterProductInfo.PublishedProductVersion.ToString();
            Dictionary<string, object> returnvalue = new Dictionary<string, object>();
            returnvalue["FProductID"] = "S4S003S001";//产品ID
            returnvalue["FProductVer"] = ver;//软件版本号
            // This covers both the Cloud case and a null or whitespace code from the service.
            // Either way FProductRegNO gets the fixed placeholder, so that key is never blank.
            if (string.IsNullOrWhiteSpace(userRegNO))
            {
                userRegNO = "0000000000";
            }
            returnvalue["FProductRegNO"] = userRegNO;//用户注册号
            returnvalue["FAdditionalInfo"] = code;//软件唯一编码
            returnvalue["FAccountID"] = ctx.DBId;//账套ID
            returnvalue["FUserId"] = ctx.UserId;//用户ID
            returnvalue["FUserName"] = ctx.UserName;//用户名
            returnvalue["FDesc"] = "";//描述
            // A null or whitespace phone or email is normalized to an empty string, so these two
            // keys never hold null; FDesc is always empty.
            returnvalue["FUserPhone"] = string.IsNullOrWhiteSpace(ctx.UserPhone) ? "" : ctx.UserPhone;//手机号
            returnvalue["FUserEmail"] = string.IsNullOrWhiteSpace(ctx.UserEmail) ? "" : ctx.UserEmail;//邮箱
            return returnvalue;
        }

        /// <summary>
        /// The result of the service's check for this operation name is returned as is.
        /// </summary>
        public static bool HasOperateLog(Context ctx, string operateName)
        {
            ILogService service = ServiceFactory.GetLogService(ctx);
            try
            {
                return service.HasOperateLog(ctx, operateName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
