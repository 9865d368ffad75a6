using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Core;
using Kingdee.BOS.SyveDor.OuterFunc;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{     
    /// <summary>
    /// WCF contract for formula functions, recalculation and relation checks. Only members marked
    /// OperationContract are exposed to clients. Each of them also declares ServiceFault as its
    /// fault contract, so a server-side failure reaches the caller as that typed fault rather than
    /// a generic one. Several operations here are overloads sharing one name, so any new overload
    /// must keep a parameter list that differs from the existing ones.
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IKDSFunctionInfoService
    {
        /// <summary>
        /// 查询所有支持的函数名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="strFunctionName"></param>
        /// <param name="iParamCount"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string QueryFunctionInfo(Context ctx, GARTEDORContext gartedorContext, string strFunctionName, int iParamCount, string[] args);

        /// <summary>
        /// 重算单个sheet
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="enuRecalcType"></param>
        /// <param name="dsEntity"></param>
        /// <param name="sheetIndex"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        EKDSheet RecalculateSheet(Context ctx, GARTEDORContext gartedorContext, GARTEDORRecalcType enuRecalcType, EDalvaVia report, int sheetIndex);
        /// <summary>
        /// 按报表ID重算单个sheet(除连接外不建议使用。具体实现已与原函数不同，传入ID，内部重取报表定义，
        /// 有报表定义的缓存，从已保存报表上拿数据不用每次都取、行列宽高也是）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="enuRecalcType"></param>
        /// <param name="reportId"></param>
        /// <param name="sheetIndex"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        EKDSheet RecalculateSheet(Context ctx, GARTEDORContext gartedorContext, GARTEDORRecalcType enuRecalcType, string reportId, int sheetIndex);

        /// <summary>
        /// 同一列的同类型报表取数公式计算,改为分组取值（同一列参数只取一次）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report"></param>
        /// <param name="sheetIndex"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string AddRecalculateSheetComputeTask(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report, int sheetIndex);

        /// <summary>
        /// 同一个报表的取数公式计算的参数相同，同一列的同类型报表取数公式计算。改为接口根据报表ID（取缓存报表）同一列参数只取一次
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, string> AddRecalculateReportComputeTask(Context ctx, GARTEDORContext gartedorContext, EDalvaVia report);

        /// <summary>
        /// 根据任务ID,批量查询得到对应的报表数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="sComputeTaskIds"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, EKDSheet> GetRecalculateSheetByComputeIds(Context ctx, GARTEDORContext gartedorContext, List<string> sComputeTaskIds);
        /// <summary>
        /// 重算整张报表所有sheet
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="enuRecalcType"></param>
        /// <param name="dsEntity"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        EDalvaVia RecalculateReport(Context ctx, GARTEDORContext gartedorContext, GARTEDORRecalcType enuRecalcType, EDalvaVia report);

        /// <summary>
        /// 重算整张报表所有sheet（除连接外不建议使用。具体实现已与原函数不同，传入ID，内部重取报表定义
        /// 有报表定义的缓存，从已保存报表上拿数据和宽高等信息，之前从下面传来的只有内容）
        /// search ： RecalculateSheet
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="enuRecalcType"></param>
        /// <param name="reportId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        EDalvaVia RecalculateReport(Context ctx, GARTEDORContext gartedorContext, GARTEDORRecalcType enuRecalcType, string reportId);
        
        /// <summary>
        /// 重算
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="datamodel"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        KDDefaultSheetDataModel Recalculate(Context ctx, GARTEDORContext gartedorContext, KDDefaultSheetDataModel datamodel, string[] args);

        /// <summary>
        /// 校验报表钩稽关系.与校验中心关联后，取消服务端的实现，转换为通用的校验方式
        /// </summary>
        /// <param name="strVerifyType"></param>
        /// <param name="sSampleId"></param>
        /// <param name="isSourceReport"></param>
        /// <returns></returns>

        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string VerifyRptRelations(Context ctx, GARTEDORContext gartedorContext, string strVerifyType, Guid rptId, bool isSourceReport = false);
        /// <summary>
        /// 对校验方法环节偏重进行扩展屏蔽额外指标
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <param name="strVerifyType"></param>
        /// <param name="rptId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string VerifyRptRelations(Context ctx, GARTEDORContext gartedorContext, string strVerifyType, Guid rptId, string controlNode);
       /// <summary>
        /// 校验某张报表中相应的占位符与外部指标的钩稽关系
       /// </summary>
       /// <param name="ctx"></param>
       /// <param name="gartedorContext"></param>
       /// <param name="strVerifyType"></param>
       /// <param name="rptId"></param>
       /// <param name="controlNode"></param>
       /// <param name="isSourceReport"></param>
       /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string VerifyRptRelation(Context ctx, GARTEDORContext gartedorContext, string strVerifyType, Guid rptId, string controlNode,
            bool isSourceReport = false);

       /// <summary>
       /// 同一个报表在校验一个条件下，只取一次数（相同指标的数据）
       /// </summary>
       /// <param name="ctx"></param>
       /// <param name="gartedorContext"></param>
       /// <param name="strVerifyType"></param>
       /// <param name="report"></param>
       /// <param name="controlNode"></param>
       /// <param name="isSourceReport"></param>
       /// <returns></returns>

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string VerifyRptRelation(Context ctx, GARTEDORContext gartedorContext, string strVerifyType, EDalvaVia report, string controlNode, bool isSourceReport = false);

        /// <summary>
        /// 获取默认账簿ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSysId"></param>
        /// <param name="acctOrgId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        long GetDefaultAcctBookId(Context ctx, long acctSysId, long acctOrgId);
        /// <summary>
        /// 获取默认账簿编码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSysId"></param>
        /// <param name="acctOrgId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetDefaultAcctBookNumber(Context ctx, long acctSysId, long acctOrgId);
        /// <summary>
        /// 按账簿编码、年度获取期间
        /// </summary>
        /// <param name="bookNumber"></param>
        /// <param name="excludeAdjustVch"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetBookMaxPeriod(Context ctx, string bookNumber, bool excludeAdjustVch, int year);
        /// <summary>
        /// 根据币别标识获取精度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="currencyId"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        int GetDigitByCurrencyId(Context ctx,long currencyId);
        /// <summary>
        /// 是否全局级报表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="scopeId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsRootScope(Context ctx, long scopeId);
        /// <summary>
        /// 判断是否子系统或者集团分发的报表且不运行编辑
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptSampleId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsDistributeRptAllowEdit(Context ctx, string rptSampleId);
        /// <summary>
        /// 取得分组函数信息
        /// </summary>
        /// <param name="ctx"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string,string> GetFunctionGroups(Context ctx);
        /// <summary>
        /// 取得服务器注册过的所有函数插件的Adapter(包括自定义函数)
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<FunctionElementAdpter> GetFunctionElementAdapters(Context ctx);
        /// <summary>
        /// 取得函数名字为funcName的插件的Adapter
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        FunctionElementAdpter GetFunctionElementAdapter(Context ctx, string functionName);
        /// <summary>
        /// 获取自定义函数sourceType分类1--报表回结果，2--单据查询
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="funcName"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        int GetCustomFuncSourceType(Context ctx, string funcName);
        /// <summary>
        /// 取得自定义函数定义列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<CustomFuncData> GetCustomFuncDatas( Context ctx);
        /// <summary>
        /// 通过过滤条件，获取取数公式,批量取
        /// itemIds为null代表所有指标拥有的公式，itemDataTypeId为null代表所有可选类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name ="itemIds">指标列表，如果null代表不设置过滤条件 如果为空的list ，则返回空值</param>
        /// <param name="itemDataTypeIds">数值类型列表,如果null代表不设置过滤条件 如果为空的list ，则返回空值
        /// 指标公式按返回的类型进行排序
        /// </param>
        /// <param name="useType">公式用途</param>
        /// <param name="orgIdOrProfitCenterId">协同利润中心或者组织，利润中心不支持跨组织</param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetCustomFormulas(Context ctx, string itemIds, string itemDataTypeIds, string useType,
            long orgIdOrPorfitCenterId);
        /// <summary>
        /// 获取自定义公式参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetFormulaParaList(Context ctx);
        /// <summary>
        /// 取得自定义公式QSLX_年季度参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        DynamicObjectCollection GetQSLXParaList( Context ctx);
        /// <summary>
        /// 根据引入日期取得年季度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="startYear"></param>
        /// <param name="startQuarter"></param>
        /// <param name="endYear"></param>
        /// <param name="endQuarter"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<Tuple<string, string, string, string>> GetAccountQuarter(Context ctx, string rptId, int startYear, int startQuarter, int endYear, int endQuarter);
        /// <summary>
        /// 取得报表内的校验关系的区分(指标、单元格)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="scopeId"></param>
        /// <param name="rptIds"></param>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, GARTEDOREnums.enuControlStrength> GetInReportVerfityControl(Context ctx,IList<string> rptIds,string controlNode);
        /// <summary>
        /// 按指标，决定控制强度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Ids">key:报表id,value:指标</param>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, GARTEDOREnums.enuControlStrength> GetItemReportVerfityControl(Context ctx, Dictionary<string, string> Ids, string controlNode);
        /// <summary>
        /// 通过AppId取得相关的引入模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sBuilder"></param>
        /// <param name="srptids"></param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        Dictionary<string, string> GetRptSamples(Context ctx, IList<string> rptIds);
        /// <summary>
        /// 根据引入日期取得会计期间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="startYear"></param>
        /// <param name="startPeriod"></param>
        /// <param name="endYear"></param>
        /// <param name="endPeriod"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<Tuple<string, string, string, string>> GetAccountPeriod(Context ctx, string rptId, int startYear, int startPeriod, int endYear, int endPeriod);
        /// <summary>
        /// 根据引入日期取得会计年度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="startYear"></param>
        /// <param name="endYear"></param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<Tuple<string, string, string, string>> GetAccountYear(Context ctx, string rptId, int startYear, int endYear);

        /// <summary>
        /// 刷新自定义函数缓存
        /// </summary>
        /// <param name="ctx"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void RefreshFunctionObjectCache(Context ctx);

        /// <summary>
        /// Writes a custom function definition, passed as a DynamicObject, on the server. The
        /// matching refresh and delete operations sit beside it, so any change to how functions are
        /// stored must keep all three consistent.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UpdateFunctionObject(Context ctx, DynamicObject obj);
        /// <summary>
        /// 删除自定义函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="functionName"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteFunctionObject(Context ctx, string functionName);

        /// <summary>
        /// 取得报表javascript的属性及权限点、科目组、页码配置等信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="edalvaVia"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ReportProperty GetReportProperty(Context ctx, EDalvaVia edalvaVia);

        /// <summary>
        /// This member has no OperationContract attribute, so WCF does not expose it as a service
        /// operation. Clients calling through the service proxy cannot reach it; it is only
        /// reachable by code that holds the implementation directly.
        /// </summary>
        ReportProperty GenReportProperty(Context ctx, ReportProperty rptProperty);

        /// <summary>
        /// 公式维护界面显示报表模板集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="curUserId">当前用户ID</param>
        /// <param name="templateIds">模板ID集合</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, Dictionary<string, bool>> IsAuthorizeTemplate(Context ctx, long curUserId, string[] templateIds);
    }
}
