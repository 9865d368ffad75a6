using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.Report;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 易打印在客户端提供的主服务接口
    /// </summary>
    [ServiceContract]
    public interface IPrintService
    {
        #region 验证打印控制
        /// <summary>
        /// 验证控件-批量业务对象
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="info">业务对象</param>
        /// <param name="validateInfoList">验证所需的数据</param>
        List<ValidationResult> BatchValidatePrintControl(Context ctx, BusinessInfo info, List<PrintValidateInfo> validateInfoList);

        /// <summary>
        /// 验证打印次数【支持批量】
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billID"></param>
        /// <returns></returns>
        List<ValidationResult> BatchValidatePrintCount(Context ctx, BusinessInfo info, string[] billID);

        /// <summary>
        /// 验证控件-单个单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billTypeID"></param>
        /// <param name="docStatus"></param>
        /// <param name="validateInfo"></param>
        /// <returns></returns>
        ValidationResult ValidatePrintControl(Context ctx, BusinessInfo info, string billTypeID, string docStatus, PrintValidateInfo validateInfo);

        /// <summary>
        /// 验证打印次数【单个单据】
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billTypeID"></param>
        /// <param name="docStatus"></param>
        /// <returns></returns>
        ValidationResult ValidatePrintCount(Context ctx, BusinessInfo info, string billID, string billTypeID, string docStatus);
        #endregion

        #region 更新打印次数
        /// <summary>
        /// 更新打印次数
        /// 背景：由于易打印打印方式的多样性，此接口用于客户端打印入口更新单据打印次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billIDs"/>
        void UpdatePrintCount(Context ctx, BusinessInfo info, string[] billIDs);

        /// <summary>
        /// 根据单据从数据库中获取单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info">表单</param>
        /// <param name="billIDs">单据ID</param>
        /// <returns>单据ID和单据类型</returns>
        Dictionary<string, DynamicObject> GetPrintBillInfoByBillID(Context ctx, BusinessInfo info, string[] billIDs);

        /// <summary>
        /// 更新打印次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billId"></param>
        /// <param name="billTypeId"></param>
        void UpdatePrintCount(Context ctx, BusinessInfo info, string billId, string billTypeId);
        #endregion

        /// <summary>
        /// 获取易打印模版数据方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryParameter"></param>
        /// <param name="pkIds"></param>
        /// <returns></returns>
        DynamicObjectCollection GetPrintDataByTemporaryTable(Context ctx, QueryBuilderParemeter queryParameter, string pkIds ,string PKName, EnumPkFieldType PkFieldType);

        /// <summary>
        /// 获取模板名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateIds"></param>
        /// <returns></returns>
        Dictionary<string, string> GetTemplateNames(Context ctx,string[] templateIds);

        /// <summary>
        /// 获取表单对应的所有易打印模板列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        Dictionary<string, string> GetTemplatesByFormId(Context ctx, string formId);

        /// <summary>
        /// Runs the dynamic print items in the list and returns nothing.
        /// </summary>
        void RunDynamicItem(Context ctx, List<PrintDynamicItem> itemList);
        
        /// <summary>
        /// Loads attachments for the given keys on the form, using the supplied query parameter.
        /// </summary>
        DynamicObjectCollection LoadAttachment(Context ctx, BusinessInfo info, List<AttachmentKey> attachementKeys, QueryBuilderParemeter queryParam);

        /// <summary>
        /// 保存易打印用户配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">表单id</param>
        /// <param name="userId">用户id</param>
        /// <param name="paraInfo">易打印配置</param>
        /// <returns>true保存配置成功，false保存配置失败</returns>
        bool SaveNotePrintPara(Context ctx, string formId, long userId, string paraInfo);

        /// <summary>
        /// 保存易打印配置到用户列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">表单ID</param>
        /// <param name="userIdList">用户ID列表</param>
        /// <param name="paraInfo">易打印配置信息</param>
        /// <returns></returns>
        ResultInfo SaveNotePrintParaToUserList(Context ctx, string formId, List<long> userIdList, string paraInfo);

        /// <summary>
        /// 保存表单易打印配置信息到所有用户
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="paraInfo"></param>
        /// <returns></returns>
        bool SaveNotePrintParaForAllUser(Context ctx, string formId, string paraInfo);

        /// <summary>
        /// 获取易打印用户配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">表单id</param>
        /// <param name="userId">用户id</param>
        /// <returns></returns>
        string LoadNotePrintPara(Context ctx, string formId, long userId);

        /// <summary>
        /// 获取易打印独立文件
        /// </summary>
        /// <param name="printRequest"></param>
        /// <returns></returns>
        [OperationContract]
        PrintOperationResult GetPrintOperationResult(Context ctx, PrintRequest printRequest);

        /// <summary>
        /// 获取易打印模板配置
        /// </summary>
        /// <param name="ctx">RPC上下文</param>
        /// <param name="formId">表单Id</param>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        [OperationContract]
        PrintTemplateSetting GetPrintTemplateSetting(Context ctx, string formId, long userId);

        /// <summary>
        /// 获取excel示例模板配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        PrintTemplateSetting GetExcelPrintTemplateSetting(Context ctx, string formId, long userId);

        /// <summary>
        /// 获取易打印模板权限配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        Dictionary<string, string> GetPermissionTemplates(Context ctx, string formId, long userId);

        /// <summary>
        /// 获取套打打印授权
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        PrintLic GetPrintLicense(Context ctx);

        /// <summary>
        /// 获取易打印报表打印授权结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="printType"></param>
        /// <returns></returns>
        [OperationContract]
        DynamicObjectCollection GetPermissionRptResult(Context ctx, string formId, PrintType printType);

        /// <summary>
        /// 获取易打印报表分页数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo<List<JSONObject>> GenerateNotePrintPage(Context ctx, PageGenerateParam param);

        /// <summary>
        /// 创建大报表易打印任务记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo<DynamicObject> CreateMoveRptPrintBookRecord(Context ctx, MoveRptPrintParam param);

        /// <summary>
        /// 保存大报表易打印的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="printData"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo<string> SaveMoveRptPrintBookData(Context ctx, MoveRptPrintData printData);

        /// <summary>
        /// 获取报表分页任务总页数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskIdList"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo<DynamicObjectCollection> GetTaskPageTotalCount(Context ctx, List<string> taskIdList);

        /// <summary>
        /// 保存单页数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pagePersistentInfo"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo SavePageData(Context ctx, NotePagePersistentInfo pagePersistentInfo);

        /// <summary>
        /// 删除单页数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="pagePersistentInfoList"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo DeletePageData(Context ctx, List<NotePagePersistentInfo> pagePersistentInfoList);

        /// <summary>
        /// 更新报表打印记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recordObj"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo<DynamicObject> UpdateMoveRptPrintBookRecord(Context ctx, DynamicObject recordObj);

        /// <summary>
        /// 读取报表直接打印配置数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="paraInfo"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo<string> LoadDirectPrintPageSetting(Context ctx, UserParaInfo paraInfo);

        /// <summary>
        /// 保存报表直接打印配置数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="paraSaveInfo"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo SaveDirectPrintPageSetting(Context ctx, UserParaSaveInfo paraSaveInfo);

        /// <summary>
        /// 更新导出次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billIDs"/>
        [OperationContract]
        void UpdatePrintExportTimes(Context ctx, BusinessInfo info, List<string> billIDs);

        /// <summary>
        /// 获取任务的分页数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        [OperationContract]
        DynamicObjectCollection GetCrossPrintDataFileByTaskIds(Context ctx, string[] taskIds);

        /// <summary>
        /// 创建报表任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        [OperationContract]
        string CreatePrintCrossTask(Context ctx, PrintCrossParameter parameter);

        /// <summary>
        /// 更新报表任务状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameter"></param>
        [OperationContract]
        void UpdatePrintCrossTaskStatus(Context ctx, PrintCrossParameter parameter);

        /// <summary>
        /// 获取报表任务状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="printCrossID"></param>
        /// <returns></returns>
        [OperationContract]
        string GetPrintCrossTaskStatus(Context ctx, string printCrossID);

        /// <summary>
        /// 保存报表任务分页数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="printCrossDetail"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo SaveCrossTaskPageData(Context ctx, PrintCrossDetail printCrossDetail);

        /// <summary>
        /// 创建报表任务数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="printCrossEntry"></param>
        /// <returns></returns>
        [OperationContract]
        string CreatePrintCrossTaskEntry(Context ctx, PrintCrossEntry printCrossEntry);

        /// <summary>
        /// 获取报表任务分页信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskIdList"></param>
        /// <returns></returns>
        [OperationContract]
        ResultInfo<DynamicObjectCollection> GetCrossTaskPageTotalCount(Context ctx, List<string> taskIdList);

        /// <summary>
        /// 按页获取报表任务分页数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subTaskId"></param>
        /// <param name="pageIdx"></param>
        /// <param name="pageCount"></param>
        /// <returns></returns>
        [OperationContract]
        DynamicObjectCollection GetCrossTaskPrintDataByPage(Context ctx, string subTaskId, int pageIdx, int pageCount);

        /// <summary>
        /// 获取报表批量打印任务Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskIds"></param>
        /// <returns></returns>
        [OperationContract]
        DynamicObjectCollection GetPrintCrossTaskIds(Context ctx, string[] taskIds);

        /// <summary>
        /// 更新打印进度条
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <param name="itemCount"></param>
        [OperationContract]
        void UpdatePrintCrossTaskProcess(Context ctx, string taskId, int itemCount);

        /// <summary>
        /// 获取跨组织任务数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [OperationContract]
        PrintCrossParameter GetPrintCrossTask(Context ctx, string taskId);

        /// <summary>
        /// 通过文件Id获取易打印文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        [OperationContract]
        string GetNotePrintFilesByFileId(Context ctx, string fileId);

        /// <summary>
        /// 删除易打印多张文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="detailIds"></param>
        [OperationContract]
        void DeleteNotePrintFile(Context ctx, string[] detailIds);

        /// <summary>
        /// 更新打印次数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="billId"></param>
        /// <param name="billTypeId"></param>
        PrintUpdateInfo UpdatePrintInfo(Context ctx, BusinessInfo info, string billId, string billTypeId);

        /// <summary>
        /// 获取xaml转换配置
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        DynamicObjectCollection GetXamlTransformConfig(Context ctx);

        /// <summary>
        /// 获取可选的易打印模板列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="requestTemplateParam"></param>
        /// <returns></returns>
        List<EnumItem> GetEnableNotePrintTemplate(Context ctx, RequestTemplateParam requestTemplateParam);

        /// <summary>
        /// 获取模版方案数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        DynamicObjectCollection GetTemplateInfo(Context ctx, string templateId);

        ///<summary>
        /// 单据打印递增上下文
        ///</summary>
        void IncreasePrintActionCount(Context ctx, string formId, string[] billIds);

        ///<summary>
        /// 单据打印递减上下文
        ///</summary>
        void DecreasePrintActionCount(Context ctx, string formId, string[] billIds);

        /// <summary>
        /// 获取单据编码
        /// </summary>
        /// <param name="billIds"></param>
        /// <returns></returns>
        Dictionary<string, string> BatchGetBillNo(Context ctx, BusinessInfo info, string[] billIds);

        /// <summary>
        /// 查询人员名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        Dictionary<int, string> GetUserName(Context ctx, int[] userIds);
    }
}
