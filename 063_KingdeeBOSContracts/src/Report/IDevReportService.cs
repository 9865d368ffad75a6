using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.Report
{
    /// <summary> 通用报表数据接口 </summary>
    [ServiceContract]
    public interface IDevReportService
    {
        #region 报表设计
        /// <summary> 获取报表数据集（报表头数据和报表体数据） </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ReportID">报表标识</param>
        /// <returns>自定义报表数据集</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetReportDetail(Context ctx, string ReportID);

        /// <summary> 加载当前用户在子系统SubSystemID下的全部报表信息（报表列表） </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="SubSystemIDs">子系统标识</param>
        /// <param name="ReporType">报表类型</param>
        /// <returns>报表信息数据集</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetReports(Context ctx, string[] SubSystemIDs, BOSEnums.Enu_DevReportType ReporType);

        /// <summary> 保存报表头（TKK_Rpt_Report）和报表体（TKK_Rpt_ColInfo）表的所有数据,如果报表头表名、字段为空，保存时按照默认规则生成（先判断报表名有没有重复）
        /// 注意：开放给已经实例化的子类进行调用，因为实例化时带进来的上下文方便后面的切换数据库和用户角色的判断 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="ds">报表数据集（ReportID、ReportTable、ColInfoTable）</param>
        /// <returns>是否成功</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SaveReport(Context ctx, DataSet ds);

        /// <summary> 删除报表：删除表TKK_Rpt_report和TKK_Rpt_ColInfo中指定报表的信息 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reportId">报表标识</param>
        /// <returns>是否删除成功</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool DeleteReport(Context ctx, string reportId);
        #endregion

        #region 单据报表
        /// <summary> 获取单据可以用来做打印模板的数据 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="bilFormId">单据标识</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetBillReportTemplate(Context ctx, string bilFormId);
        #endregion

        #region 单据报表
        /// <summary> 获取单据数据集 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">单据业务信息</param>
        /// <param name="billId">单据标识</param>
        /// <returns>单据数据集</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataSet GetBusinessObjectData(Context ctx, BusinessInfo info, object billId);
        #endregion

        #region 报表设计器刷新元数据
        /// <summary> 取得一个业务实体下的所有字段(包括树形结构的)并返回所有字段结构 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">业务实体标识</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Tuple<DataSet, Dictionary<string, string>> GetSchemaData(Context ctx, string formId);
        #endregion

        #region 报表条件过滤
        /// <summary> 根据过滤信息获取单据的数据集DataSet </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">业务单据标识</param>
        /// <param name="reportId">报表标识</param>
        /// <param name="pkArray">单据内码</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataSet GetBillData(Context ctx, string formId, string reportId, object[] pkArray);

        /// <summary> 获取某个模式下某个业务对象的根据主键进行的报表 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="BillFormId">单据标识</param>
        /// <returns>报表id</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetReportIdByBillFormId(Context ctx, string BillFormId);

        /// <summary> 获取SelectField中带有*的字段（级联字段）进行级联的结果 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <returns>SelectField中带有*的字段（级联字段）及其级联结果</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, List<SelectField>> GetSelectRefFieldsMap(Context ctx, string formId);

        /// <summary> 转换KSQL为数据库适应的真正SQL </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="kSQL">KSQL语句</param>
        /// <param name="targetDbTypes">目标数据库类型 eDbType（0: eDb_MSSQL 1: eDb_MYSQL 2: eDb_ORACLE 4: eDb_POSTGRESQL 8: eDb_KINGBASE 16: eDb_HighGo）</param>
        /// <returns>具体SQL</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string TranslateKSQL(Context ctx, string kSQL, int[] targetDbTypes);
        #endregion

        /// <summary> 获取列表报表数据集 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="FormId">单据标识</param>
        /// <param name="ColumnInfo">列信息</param>
        /// <param name="strOrderByClauseWihtKey">排序信息</param>
        /// <param name="strFilterClauseWihtKey">过滤信息</param>
        /// <returns>列表报表数据集</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataSet GetListReportData(Context ctx, string FormId, List<ColumnField> ColumnInfo, string strOrderByClauseWihtKey, string strFilterClauseWihtKey);

        /// <summary> 获取bq的数据集，bq只带所选取分录内码的分录 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">业务单据标识</param>
        /// <param name="reportId">报表标识</param>
        /// <param name="pkArray">单据内码</param>
        /// <param name="entryEntityKey">分录标识</param>
        /// <param name="SelectedEtyIds">分录内码集合</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DataSet GetBillDataBySelectedEtys(Context ctx, string formId, string reportId, object[] pkArray, string entryEntityKey, List<string> SelectedEtyIds);

        /// <summary> 获取亦明报表数据集（报表头数据和报表体数据，包括取数规则数据） </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="SubSystemIDs">子系统标识</param>
        /// <param name="ReporType">报表类型</param>
        /// <returns>自定义报表数据集</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataSet GetReportsWithDataRule(Context ctx, string[] SubSystemIDs, BOSEnums.Enu_DevReportType ReporType);
    }
}
