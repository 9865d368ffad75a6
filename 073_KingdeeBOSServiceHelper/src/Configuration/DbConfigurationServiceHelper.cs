/*
 * Reads system configuration values for a user context and returns them as static calls: web API
 * limits, import, export and print thresholds, file-upload settings and a plug-in switch. Every
 * method takes the same path: it asks ServiceFactory for an IDbConfigurationService bound to the
 * context, calls the method of the same name on it, and closes that service in a finally block. No
 * state is shared and nothing is cached, so each call opens and closes its own service and callers
 * need no particular call order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Configuration;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper.Configuration
{
	/// <summary>
	/// 单据配置
	/// </summary>
	public class DbConfigurationServiceHelper
	{
		/// <summary>
		/// 默认情况下，动态表单分录右键菜单按照批量处理单据模式进行处理；
		/// 但是某些情况下，可以设置为非批量模式，分录中每行可以进行独立操作；该方法将获取当前配置
		/// 
		/// 【设置入口】系统设置-系统参数-其他-单据明细行右键采用单行操作类型 【参数：IsCtrlFirstInRowCount】
		/// </summary>
		public static bool GetIsCtrlFirstInRowCount(Context ctx)
		{
            // The service is obtained before the try block, so if ServiceFactory throws here,
            // CloseService is never reached and the exception goes straight to the caller.
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            // The try/finally pairs every successfully opened service with exactly one
            // CloseService, on a normal return and on an exception alike.
            try
            {
                // The flag comes back exactly as the service reports it; this helper adds no
                // default and no conversion.
                return db.GetIsCtrlFirstInRowCount(ctx);
            }
            finally
            {
                // The return expression is evaluated before the finally block runs, so the service
                // is closed only after the value has been read.
                ServiceFactory.CloseService(db);
            }
		}

		/// <summary>
		/// 列表直接输入编码，优先查编码开头的单据，按首行数量回填单据信息。最大笔数限制，参数填0，系统将使用默认值
		/// 【参数：ListFirstInRowCount】
		/// </summary>
		/// <param name="ctx">用户上下文</param>
		/// <returns>最大笔数限制</returns>
		public static int GetListFirstInRowCount(Context ctx)
		{
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // A stored 0 is returned here as 0, because this method does no replacement; any
                // switch to the system default must happen in the code that uses the value.
                return db.GetListFirstInRowCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
		}

		/// <summary>
		/// 禁用WebAPI调用
		/// 管理员账号也禁用WebAPI调用**
		/// 【参数：IsEnableWebAPIByAdmin】
		/// </summary>
		public static bool GetIsEnableWebAPIByAdmin(Context ctx)
		{
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // Returned unchanged, so how true and false are read depends on the caller and the
                // service.
                return db.GetIsEnableWebAPIByAdmin(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
		}

		/// <summary>
		/// ALLETRA-2320计算流水号表达式时、存储过程查询BD_FLEXSITEMDETAILV等
		/// 用于格式化sql语句->web api密度size
		/// </summary>
		/// <returns>密度声明</returns>
		public static int GetBuildQueryBDSqlFromLimit(Context ctx)
		{
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The int limit passes through unmodified; no range check is done here.
                return db.GetBuildQueryBDSqlFromLimit(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
		}

		/// <summary>
		/// 获取Web Api限制策略
		/// </summary>
		public static object GetWebApiLimitPolicy(Context ctx)
		{
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The policy comes back as a plain object with no cast or type check here, so
                // callers must test or cast it to the type they expect.
                return db.GetWebApiLimitPolicy(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
		}

        /// <summary>
        /// 查询大于这个笔数的单据，会按照限制策略进行处理
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <returns>0表示没有限制查询笔数</returns>
		public static int GetQueryBillMaxTopCount(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // Because 0 flows through unchanged, a caller that compares a query's row count
                // with this value must check for 0 first. Otherwise a value of 0 with a 50-row
                // result would wrongly look like 50 > 0, over the limit.
                return db.GetQueryBillMaxTopCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

		/// <summary>
		/// ALLETRA-3309检查是否需要校验传入过滤条件为空
		/// </summary>
		/// <param name="ctx">用户上下文</param>
		/// <returns>是否忽略校验，默认false，true 为必填</returns>
		public static bool GetFilterStrIsMustInput(Context ctx)
		{
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The boolean is passed on as the service returns it, with no inversion or
                // defaulting in this helper.
                return db.GetFilterStrIsMustInput(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
		}

        /// <summary>
        /// BatchCreate、BatchSave、BatchSubmit
        /// </summary>
        public static int GetWebAPIMaxBatchCount(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // Each call opens and closes a fresh service, so a caller checking many batch
                // records against this cap can read it once, up front.
                return db.GetWebAPIMaxBatchCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// ALLETRA-15534禁用网页API删除单据分录
        /// </summary>
        /// <returns>true允许， false禁止</returns>
        public static bool GetIsAllowWebApiDeleteEntry(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The allow/deny flag is read fresh on every call, so a changed setting is seen on
                // the next call with no cache to clear here.
                return db.GetIsAllowWebApiDeleteEntry(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// ALLETRA-16150优化Webapi的查询效率 过滤启用了字段级权限的字段列（生成SQL语句中列名变为*，但实际只返回有权限的列）
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <returns>是否启用字段级权限
        ///         true：启用，根据客户编号查询客户时，查询的是客户编码,客户名称 没有设置字段权限的列
        ///         false：未启用，根据客户编码可以查询客户下的所有列 
        /// </returns>
        public static bool GetIsWebApiFieldControl(Kingdee.BOS.Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The field-control flag is returned as is; filtering columns by permission is
                // left to whichever code receives it.
                return db.GetIsWebApiFieldControl(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// ExUser是否允许查询历史订单
        /// </summary>
        /// <returns>true允许， false禁止</returns>
        public static bool GetIsAllowExUserToQuery(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // Delegates directly, and any service exception propagates after the finally block
                // has closed the service.
                return db.GetIsAllowExUserToQuery(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 通用的最大查询笔数限制
        /// </summary>
        public static int GetWebAPIMaxQueryLimit(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The general query cap is a separate setting from GetQueryBillMaxTopCount, and
                // each is fetched through its own service round trip.
                return db.GetWebAPIMaxQueryLimit(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// ALLETRA-19923 Webapi是允许更新基础资料禁用日期
        /// </summary>
        /// <returns>true允许， false禁止</returns>
        public static bool GetIsAllowWebApiUpdateDisBaseData(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The flag is read through the same open, call and close sequence as the other
                // getters, with nothing kept between calls.
                return db.GetIsAllowWebApiUpdateDisBaseData(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 查询可配置导入的并发进度
        /// </summary>
        public static int GetImportParalleNumber(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The parallel import count is returned raw, so a value of 0 or below reaches the
                // caller unchanged.
                return db.GetImportParalleNumber(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 查询可配置导入的笔数
        /// </summary>
        public static int GetMaxImportCount(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The import count cap is passed through unchanged, with no lower or upper bound
                // applied here.
                return db.GetMaxImportCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 查询导入最高内存占用率（给导入使用，ImportParalleNumber并发>1时，必须开启该特性）
        /// </summary>
        public static int GetImportMaxMemoryUsage(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The memory usage ceiling is returned as an int exactly as stored; the unit and
                // any check on whether parallel import is enabled lie outside this method.
                return db.GetImportMaxMemoryUsage(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 查询单次出来的数据量最大值(给导入使用的) 也即当OverMemoryUsageImportLimitRow设置为负数时生效
        /// </summary>
        public static int GetImportLimitMemoryUsage(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // This value and GetOverMemoryUsageImportLimitRow are independent reads; a caller
                // that picks between them has to call both, which opens two separate services.
                return db.GetImportLimitMemoryUsage(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// * 限制导入Excel的行数达到多少会启动超大数据导入的方式 该参数为0时 则 ImportLimitMemoryUsage生效
        /// </summary>
        public static int GetOverMemoryUsageImportLimitRow(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The row threshold is returned raw, so a 0 or a negative value reaches the caller
                // as is for it to interpret.
                return db.GetOverMemoryUsageImportLimitRow(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 查询可配置导出的并发进度
        /// </summary>
        public static int GetExportParalleNumber(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The export parallelism is fetched the same way as its import counterpart,
                // through a new service on each call.
                return db.GetExportParalleNumber(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 导出分页尺寸
        /// </summary>
        public static int GetImportTemplateExportPageSize(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The page size is returned unchanged; a caller that pages by it should guard
                // against 0 before dividing or looping.
                return db.GetImportTemplateExportPageSize(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 导出最大笔数限制
        /// </summary>
        public static int GetMaxExportCount(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The general export cap comes back as an int with no adjustment.
                return db.GetMaxExportCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 采用导出模板导出，最大笔数限制
        /// </summary>
        public static int GetMaxByTemplateExportCount(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The template-export cap is a separate setting from GetMaxExportCount, and each
                // is read through its own service call.
                return db.GetMaxByTemplateExportCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 导出时限制导出条数达到多少，启动 手动清理+GC回收机制 由于CYC原因，超大数据导出时内存始终被占用。
        /// 通过设置温度检测算法来触发手动清理+GC机制，实现在超大数据导出时的自动调优
        /// </summary>
        public static int GetOverMemoryUsageExportLimitRow(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The export row threshold is passed through raw; triggering any cleanup at this
                // count is done by the export code, not here.
                return db.GetOverMemoryUsageExportLimitRow(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }



        /// <summary>
        /// 查询超大内存打印的最大笔数
        /// </summary>
        public static int GetMaxNotePrintBillCount(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The print count cap is returned as is, with no fallback value when nothing is
                // configured.
                return db.GetMaxNotePrintBillCount(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 查询打印操作超时时间配置
        /// </summary>
        public static int GetPrnitOperationTimeOut(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The timeout is passed through as an int; its unit is fixed by the service, not
                // by this helper.
                return db.GetPrnitOperationTimeOut(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 附件上传允许的最大值
        /// </summary>
        public static long GetFileUploadMaxLength(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // Returns a long, matching the service method, so large upload limits are not
                // narrowed to int on the way through.
                return db.GetFileUploadMaxLength(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 获取是否配置文件服务器存储信息
        /// </summary>
        public static bool GetIsConfigFileServer(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The flag is read fresh on each call, so callers see a configuration change
                // without restarting.
                return db.GetIsConfigFileServer(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 注意：该参数只在桌面服务器上配置有效!
        /// </summary>
        public static bool GetIsUncheckAwsFileStorageDir(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The storage-check flag is returned unchanged; whether it is used on a given
                // server is decided by the caller.
                return db.GetIsUncheckAwsFileStorageDir(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 获取附件上传限流速度配置, 超限提醒天数配置
        /// </summary>
        public static int GetFlowStorageLimitedSpeed(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // Only the speed setting is returned here; the reminder days come from
                // GetFlowStorageRemindDays through a separate call.
                return db.GetFlowStorageLimitedSpeed(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// 获取配置的超限提醒天数
        /// </summary>
        public static int GetFlowStorageRemindDays(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The day count is returned as an int with no range check, so 0 or a negative
                // value reaches the caller unchanged.
                return db.GetFlowStorageRemindDays(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }

        /// <summary>
        /// python插件能力-禁止新增python插件
        /// </summary>
        public static bool GetIsForbidNewPythonPlugIn(Context ctx)
        {
            IDbConfigurationService db = ServiceFactory.GetDbConfigurationService(ctx);
            try
            {
                // The flag is returned raw and acts only when code that adds plug-ins checks it,
                // since this helper enforces nothing itself.
                return db.GetIsForbidNewPythonPlugIn(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(db);
            }
        }
	}
}
