using System;
using System.Collections.Generic;

using System.ServiceModel;
using System.Data;

using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections;
using Kingdee.BOS.Core.InputOutput;
using Kingdee.BOS.Rpc;
using System.Data.Common;
using Kingdee.BOS.Orm.Metadata.DataEntity;

using Kingdee.BOS.Core.Objects.Export;
using Kingdee.BOS.Core.Objects.InputOutput;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 导入导出数据服务接口
    /// </summary>
    [RpcServiceError()]
    [ServiceContract()]
    public interface IInOutDataService
    {
        #region 导入相关方法
        /// <summary>
        /// 解析导入数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="parameter"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ExtendedDataEntitySet BuildDynamicFromDataSet(Context ctx
            , InputOutputParameter parameter
            , ref IOperationResult result);

        /// <summary>
        /// 检查Excel数据规范性, 更新result
        /// </summary>
        /// <param name="dataSet">数据</param>
        /// <param name="businessInfo">业务信息</param>
        /// <param name="result">操作结果</param>
        /// <returns>是否检查成功</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool CheckDataTable(DataSet dataSet, BusinessInfo businessInfo, ref IOperationResult result);

        /// <summary>
        ///  检查动态对象， 更新result
        /// </summary>
        /// <param name="extendedDataEntitySet">动态对象集合</param>
        /// <param name="businessInfo">业务信息</param>
        /// <param name="result">操作结果</param>
        /// <returns>是否检查成功</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CheckDynamicObject(ExtendedDataEntitySet extendedDataEntitySet, BusinessInfo businessInfo, ref IOperationResult result);

        /// <summary>
        /// 导入数据
        /// </summary>
        /// <param name="dataEntitySet">数据集合</param>
        /// <param name="businessInfo">业务信息</param>
        /// <param name="ctx">操作上下文</param>
        /// <param name="operationNumber">业务操作标识</param>
        /// <param name="option">操作选项</param>
        /// <returns>操作结果</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult ImportData(ExtendedDataEntitySet dataEntitySet, BusinessInfo businessInfo, Context ctx, string operationNumber, OperateOption option);

        #endregion

        #region 导出相关方法

        /// <summary>
        /// 返回导出数据的DataSet
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="collection"></param>
        /// <param name="isControl"></param>
        /// <returns>DataSet</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportData(Context ctx, BusinessInfo businessInfo, DynamicObject[] collection, bool isControl);

        /// <summary>
        /// 输出模板的表头
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="isControl"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportOutTemplateHeader(Context ctx
            , BusinessInfo businessInfo
            , bool isControl
            , ExportQueryDataParameter parameter);

        /// <summary>
        /// 导出基础资料单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="collection"></param>
        /// <param name="isControl"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportDataByImportTemplate(Context ctx, BusinessInfo businessInfo, DynamicObject[] collection, bool isControl);

        /// <summary>
        /// 导出基础资料单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="collection"></param>
        /// <param name="isControl"></param>
        /// <returns></returns>
        [OperationContract(Name = "GetExportDataByImportTemplateWithQueryPara")]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportDataByImportTemplate(Context ctx, BusinessInfo businessInfo, DynamicObject[] collection, bool isControl
            , ExportQueryDataParameter queryPara);

        /// <summary>
        /// 获取输出模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="collection"></param>
        /// <param name="isControl"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportOutTemplate(Context ctx
            , BusinessInfo businessInfo
            , DynamicObject[] collection
            , bool isControl
            , ExportQueryDataParameter exportPara);

        /// <summary>
        /// 导出导入模板
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessInfo">业务实体信息</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetImportTemplateData(Context ctx, BusinessInfo businessInfo);

        /// <summary>
        /// 按导入模板导出导入模板表头
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">业务实体信息</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportDataByImportHeader(Context ctx, BusinessInfo info, bool isControl);


        /// <summary>
        /// Overload that also takes export query parameters, so callers can narrow what goes into
        /// the header export. It is listed with OperationContract like the three-argument form, so
        /// both have to stay distinct operations on the service.
        /// </summary>
        [OperationContract(Name = "GetExportDataByImportHeaderWithQueryPara")]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportDataByImportHeader(Context ctx, BusinessInfo info, bool isControl
            , ExportQueryDataParameter queryPara);

        /// <summary>
        /// 根据导入模板导出导入单据模板的表头
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportBillDataHeaderByImport(Context ctx, BusinessInfo info, bool isControl);

        /// <summary>
        /// 根据导入模板导出导入数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="collection"></param>
        /// <param name="isControl"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportBillDataByImport(Context ctx, BusinessInfo info, DynamicObject[] collection, bool isControl);

        /// <summary>
        /// 根据导入数据导出导入数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="collection"></param>
        /// <param name="isControl"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportDataByImportData(Context ctx, BusinessInfo info, DynamicObject[] collection, bool isControl);

        /// <summary>
        /// 根据业务对象载入需控制的模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObject LoadTemplateWithDefault(Context ctx, string formId);

        /// <summary>
        /// 清空数据迁移中临时表里面的记录 
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void ClearDataMigrationTempTable(Context ctx);

        /// <summary>
        /// 创建数据迁移的临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entityDatas"></param>
        /// <param name="meta"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        FormMetadata BuildTempTable(Context ctx, DynamicObject[] entityDatas, FormMetadata meta, int pageCount = 1, int pageIndex = 0);

        /// <summary>
        /// 从临时表增加数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult ImportDataFromTempTable(Context ctx, ImportDataFromTempTableEventArg e);

        /// <summary>
        /// 获取课程辅助属性数据的最大Seq
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="categoryNumber"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetMaxASSISTANTDATASeq(Context ctx, string categoryNumber);


        /// <summary>
        /// 自定义扩展执行
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="source">数据来源上下文</param>
        /// <param name="plugName">配置的自定义插件</param>
        /// <param name="globalVariable">全局参数</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult CustomUpgradeData(Context ctx, Context source, string plugName, Dictionary<string, object> globalVariable);

        /// <summary>
        /// 导入模板的数据集
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="commandText"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet LoadDataSet(Context ctx, string commandText, IDictionary<string, object> param);
        /// <summary>
        /// 数据映射保存最大的编码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="dataEntities"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateMaxSerialNo(Context ctx, BusinessInfo businessInfo, List<DynamicObject> dataEntities);

        #endregion


        #region 新版复合excel导入导出

        /// <summary>
        /// 按多表头导入模板导出数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessInfo">业务实体信息</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetExportDataByMutSheetImportTemplate(Context ctx, BusinessInfo businessInfo,
            DynamicObject[] collection, bool isControl);

        /// <summary>
        /// 获取多表头导入模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetMutSheetImportTemplateData(Context ctx, BusinessInfo businessInfo);
        #endregion

        #region 个性化类型用户自定义数据

        /// <summary>
        /// Returns the version stamp of the user configuration data stored under the parent form,
        /// so a caller can compare it with what it already holds before loading the data itself.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetUserConfigDataVersion(Context ctx, string parentFormID);

        /// <summary>
        /// Returns the user configuration data for the parent form. It is typed as object, so
        /// callers must cast it to the type they expect.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        object GetUserConfigData(Context ctx, string parentFormID);

        #endregion

        #region 大批量导出

        /// <summary>
        /// 列表掉的查询进度条 是否停止 true继续 false停止
        /// </summary>
        /// <param name="recId">导出记录ID</param>
        /// <param name="funCheckExportIsBreak">验证是否中断</param>
        /// <param name="notice">异步提升</param>
        /// <returns></returns>
        bool WaitToExport(Context ctx, long recId, Func<bool> funCheckExportIsBreak, Action<string> notice);

        /// <summary>
        /// 加入导出队列
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="totalRows">总行数</param>
        /// <returns></returns>
        [Obsolete]
        long JoinToExportQueue(Context ctx, int totalRows);

        /// <summary>
        /// 加入导出队列
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="para">导入参数包含很多信息 为业务扩展预留</param>
        /// <returns></returns>
        long JoinToExportQueue(Context ctx, ExportRecordParameter para);

        /// <summary>
        /// 导出成功更新
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="recId">导出记录ID</param>
        /// <returns></returns>
        void UpdateExportSuccess(Context ctx, long recId);

        /// <summary>
        /// 导出成功更新
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="para">导入参数包含很多信息 为业务扩展预留</param>
        /// <returns></returns>
        void UpdateExportSuccess(Context ctx, ExportRecordParameter para);

        /// <summary>
        /// 导出失败更新
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="recId">导出记录ID</param>
        /// <param name="error">错误信息</param>
        /// <returns></returns>
        void UpdateExportError(Context ctx, long recId, string error);

        /// <summary>
        /// 加入中断更新
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="recId">导出记录ID</param>
        /// <returns></returns>
        void UpdateExportBreak(Context ctx, long recId);
        #endregion

        #region 批量导入

        /// <summary>  
        /// 加入导入队列
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="para">导入参数包含很多信息 为业务扩展预留</param>
        /// <returns></returns>
        string JoinToImportQueue(Context ctx, ImportRecordParam para);

        /// <summary>
        /// 导入结果处理
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="para">导入参数包含很多信息 为业务扩展预留</param>
        /// <returns></returns>
        void UpdateImportResult(Context ctx, ImportRecordParam para);
        #endregion

    }
}
