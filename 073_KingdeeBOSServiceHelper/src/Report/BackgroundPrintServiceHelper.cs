/*
 * Wraps the background print task service for writing and reading background print jobs. It covers
 * creating a task record, adding print data to a task or sub-task, reading task progress and
 * stored print data (whole or page by page), building a form view for a task and reading a task's
 * creator. Unlike the other helpers, it gets its service through
 * ServiceFactory.GetBackgroundPrintTaskService. It then forwards the caller's context and
 * arguments unchanged and closes the service in a finally block. Task ids and sub-task ids tie the
 * calls together, but the class keeps no state and enforces no call order itself.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper.Report
{
    /// <summary>
    /// ServiceHelper:后台打印服务帮助类
    /// </summary>
    public static class BackgroundPrintServiceHelper
    {
        #region 后台打印任务

        /// <summary>
        /// 添加一个打印任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskId">打印任务ID</param>
        /// <param name="taskName">打印任务名称</param>
        /// <param name="formId">表单ID</param>
        /// <param name="schemeId">方案ID</param>
        /// <param name="filterParamter">组装的SQLBuilderParamter参数</param>
        /// <param name="queryParamter">组装的ListQueryParamter参数</param>
        /// <param name="context">打印上下文信息</param>
        /// <param name="printParamter">打印参数转json</param>
        /// <param name="pageParamter">打印页参数转json</param>
        /// <param name="ationTypeId">动作ID，取值：PrintTaskActionType枚举（1,2,3）</param>
        /// <param name="operationTypeId">操作型态，取值：BACKGROUDPRINT系统参数</param>
        /// <param name="extractMethod">抽取方式，取值：PrintActionType枚举（1,2,3）</param>
        public static void AddPrintTask(Context ctx, string taskId, string taskName, string formId, string schemeId, string filterParamter,
            string queryParamter, string context, string printParamter, string pageParamter, int ationTypeId, int operationTypeId, string extractMethod = "1")
        {
            // Every argument is passed as is, including the JSON strings for print and page
            // parameters and the numeric action and operation type ids. Omitting extractMethod
            // sends the string "1".
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                service.AddPrintTask(ctx, taskId, taskName, formId, schemeId, filterParamter, queryParamter, context, printParamter, pageParamter, ationTypeId, operationTypeId, extractMethod);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 添加打印数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskId">任务id</param>
        /// <param name="printerName">打印机名称</param>
        /// <param name="printData">数据内容,此处是字符串</param>
        public static void AddPrintData(Context ctx, string taskId, string printerName, string printData)
        {
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                // This overload identifies the target by taskId alone; the overload below adds
                // entryId for a sub-task, and each forwards to the matching service overload.
                service.AddPrintData(ctx, taskId, printerName, printData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 添加打印数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="entryId">待打印任务ID(子任务ID)</param>
        /// <param name="printerName">打印机名称</param>
        /// <param name="printData">打印数据，string</param>
        public static void AddPrintData(Context ctx, string taskId, string entryId, string printerName, string printData)
        {
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                // entryId sits between taskId and printerName, so all three are strings in a row
                // and must be passed in this order.
                service.AddPrintData(ctx, taskId, entryId, printerName, printData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据多行数据插入后台打印任务数据（分页插入，拼接每一页的数据插入报表打印任务表明细）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="entryId">子任务ID</param>
        /// <param name="printDataList">打印数据{ Tuple.Create<int, DynamicObject>(pageIdx, printData), Tuple.Create<int, DynamicObject>(pageIdx, printData) ...}</param>
        [Obsolete(@"此方法已废弃，建议使用PrintServiceHelper.SavePageData方法")]
        public static void AddPrintDataDetailPageByPage(Context ctx, string entryId, List<Tuple<int, string>> printDataList)
        {
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                // Still forwards to the service despite the Obsolete mark. Each tuple pairs an int
                // page index with a string holding that page's data, and the list is passed along
                // unchanged.
                service.AddPrintDataDetailPageByPage(ctx, entryId, printDataList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region 获取后台打印任务参数

        /// <summary>
        /// 获取后台打印任务进度列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ids">任务ID集合  String[]</param>
        /// <returns>打印中的任务列表</returns>
        public static DynamicObjectCollection GetPrintTaskList(Context ctx, string[] ids)
        {
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                // The ids array is passed as is; the returned collection is whatever the service
                // reads for those ids.
                return service.GetPrintTaskList(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据任务ID 获取后台打印任务数据列的所有行
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="readPrintData">是获取打印数据列的所有行（true获取；false不获取）</param>
        /// <returns>打印任务数据</returns>
        public static DynamicObjectCollection GetPrintDataList(Context ctx, string taskId, bool readPrintData = false)
        {
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                // readPrintData defaults to false, so a call that omits it asks the service not to
                // read the print data column for the task's rows.
                return service.GetPrintDataList(ctx, taskId, readPrintData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取后台打印任务子任务下的打印数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="subTaskId">子任务ID，结果表面体标识</param>
        /// <returns>打印数据</returns>
        public static DynamicObject GetPrintData(Context ctx, string subTaskId)
        {
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                // Returns a single DynamicObject for one sub-task, whereas
                // GetPrintDataDetailPageByPage below reads that sub-task's data in pages.
                return service.GetPrintData(ctx, subTaskId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据页码集合分页读取报表打印任务表明细，每次打印数据列读取一页的数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="subTaskId">子任务ID，结果表面体标识</param>
        /// <param name="pageIdx">页码</param>
        /// <param name="pageCount">页数</param>
        /// <returns>打印数据</returns>
        public static DynamicObjectCollection GetPrintDataDetailPageByPage(Context ctx, string subTaskId, int pageIdx, int pageCount)
        {
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                // pageIdx and pageCount are forwarded without range checks. For example, pageIdx 0
                // with pageCount 1 reaches the service exactly as given, and their meaning is
                // defined there.
                return service.GetPrintDataDetailPageByPage(ctx, subTaskId, pageIdx, pageCount);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        /// <summary>
        /// 创建视图对象,创建后需要设置对应的视图SessionId, 以便视图能唯一标识
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="task">后台打印任务数据(DynamicObject)</param>
        /// <param name="replaceCtx">是否替换上下文 
        /// 系统参数“操作者后台打印、定时打印任务开启多线程执行，后台即时打印开启多线程执行”关闭后，replaceCtx无论传false也会替换
        /// 主要针对作用域
        /// </param>
        /// <returns>IDynamicFormView</returns>
        public static IDynamicFormView CreateView(Context ctx, DynamicObject task, bool replaceCtx)
        {
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                // replaceCtx is forwarded unchanged. The view is handed back after the finally
                // block has closed the service, and this helper sets no SessionId on it, so that
                // step falls to the caller.
                return service.CreateView(ctx, task, replaceCtx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取后台打印任务环境中的创建者
        /// </summary>
        /// <param name="ctx">线程执行时上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>userId</returns>
        public static string GetBackGroundPrintTaskCreator(Context ctx, string taskId)
        {
            IBackgroundPrintTaskService service = ServiceFactory.GetBackgroundPrintTaskService(ctx);
            try
            {
                // Returns the creator's user id as a string for the given taskId. The ctx here is
                // the executing thread's context, and it is only used to reach the service.
                return service.GetBackGroundPrintTaskCreator(ctx, taskId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
