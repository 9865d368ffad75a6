using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 后台打印任务服务
    /// </summary>
    public interface IBackgroundPrintTaskService
    {
        /// <summary>
        /// 添加打印任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId">任务ID</param>
        /// <param name="taskName">任务名称</param>
        /// <param name="formId">单据标识</param>
        /// <param name="schemeId">方案内码</param>
        /// <param name="filterParamter">筛选信息</param>
        /// <param name="queryParamter">sql信息</param>
        /// <param name="context">上下文信息</param>
        /// <param name="printParamter">调用BusinessPrint.RealPrint(IDynamicFormView view, PrintParameter parameter, List&lt;object&gt; selectedRows)方法传入的3个参数里所需信息的实例【PrintParameter】转成的JSON字符串</param>
        /// <param name="pageParamter">当前查询的页数信息字段，是KeyValuePair集合转成的JSON字符串,如:"{\"CurPageRows\":\"50\",\"StartRow\":\"1\",\"CurPage\":\"1\"}"</param>
        /// <param name="actionTypeId">打印控件类型</param>
        /// <param name="operationTypeId">后台任务操作类型
        ///  z操作类型【1表示打印，2表示导出，3表示查看】
        /// </param>
        /// <param name="exportmode">导出方式：all全部，current当前页，</param>
        void AddPrintTask(Context ctx, string taskId, string taskName, string formId, string schemeId, string filterParamter,
            string queryParamter, string context, string printParamter, string pageParamter, int actionTypeId, int operationTypeId, string exportmode);

        /// <summary>
        /// 更新打印任务状态
        /// </summary>
        /// <returns></returns>
        void UpdatePrintTaskStatus(Context ctx, string taskId, int status);

        /// <summary>
        /// 添加打印数据
        /// </summary>
        /// <param name="taskId">主任务ID</param>
        /// <param name="printerName">打印机名称</param>
        /// <param name="printData">打印数据</param>
        /// <returns></returns>
        void AddPrintData(Context ctx, string taskId, string printerName, string printData);

        /// <summary>
        /// 添加打印数据
        /// </summary>
        /// <param name="taskId">主任务ID</param>
        /// <param name="entryId">子任务ID</param>
        /// <param name="printerName">打印机名称</param>
        /// <param name="printData">打印数据</param>
        /// <returns></returns>
        void AddPrintData(Context ctx, string taskId, string entryId, string printerName, string printData);

        /// <summary>
        /// 插入或更新数据页：打印类型为ApplePdf时，每个后台任务需要先将所有数据页打印出来，然后按照子任务分页的方式将数据页数据插入、更新到指定存储位置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryId">子任务id</param>
        /// <param name="printDataList">后台任务打印过程中，针对给定数据范围所获取到的数据列表</param>
        [Obsolete("此方法已废弃，建议使用PrintServiceHelper.SavePageData方法")]
        void AddPrintDataDetailPageByPage(Context ctx, string entryId, List<Tuple<int, string>> printDataList);

        /// <summary>
        /// 获取后台打印任务列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids">后台任务id列表</param>
        /// <returns></returns>
        DynamicObjectCollection GetPrintTaskList(Context ctx, string[] ids);

        /// <summary>
        /// 根据任务ID获取后台子任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <param name="readPrintData"></param>
        /// <returns></returns>
        DynamicObjectCollection GetPrintDataList(Context ctx, string taskId, bool readPrintData = false);

        /// <summary>
        /// 获取后台子任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subTaskId"></param>
        /// <returns></returns>
        DynamicObject GetPrintData(Context ctx, string subTaskId);

        /// <summary>
        /// 获取数据页
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subTaskId">子任务id</param>
        /// <param name="pageIdx">数据页所在页数</param>
        /// <param name="pageCount">每页放多少数据页</param>
        /// <returns></returns>
        DynamicObjectCollection GetPrintDataDetailPageByPage(Context ctx, string subTaskId, int pageIdx, int pageCount);

        /// <summary>
        /// 打印视图赋值，远程上下文赋值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="task"></param>
        /// <param name="replaceCtx">是否重置上下文，如果为true，代表当前视图继承任务的上下文，一般用户查看后台打印结果，false一般用于后台打印任务中</param>
        /// <returns></returns>
        IDynamicFormView CreateView(Context ctx, DynamicObject task, bool replaceCtx);

        /// <summary>
        /// 获取后台任务的提交者
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        string GetBackGroundPrintTaskCreator(Context ctx, string taskId);
    }
}
