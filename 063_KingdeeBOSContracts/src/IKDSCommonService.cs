using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 合并通用接口
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IKDSCommonService
    {
        /// <summary>
        /// 获取会计期间
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="acctPolicyId">会计政策</param>
        /// <param name="rptCycle">报表周期</param>
        /// <param name="date">日期</param>
        /// <returns>会计期间</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Tuple<int, int> GetYearPeriodByDate(Context ctx, Int64 acctPolicyId, int rptCycle, DateTime date);

        /// <summary>
        /// 获取起始日期与截至日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctPolicyId"></param>
        /// <param name="rptCycle"></param>
        /// <param name="year"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Tuple<DateTime, DateTime> GetDateByYearAndPeriod(Context ctx, Int64 acctPolicyId, int rptCycle, int year, int period);

        /// <summary>
        /// 根据日期获取总账会计年，会计期间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="policyId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Tuple<int, int> GetGLPeriodByPolicyAndDate(Context ctx, Int64 policyId, DateTime date);

        /// <summary>
        /// 获取指定会计政策及年度的会计期间最大月份的截止日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="policyId"></param>
        /// <param name="year"></param>
        /// <returns>该会计政策年度的会计期间最大月份的截止日期</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DateTime GetAccountMaxPeriodEndDate(Context ctx, Int64 policyId, int year);

        /// <summary>
        /// 是否启用了权限控制但是用户没有分配权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Boolean IsStartPermButNotSetUserPermitedRule(Context ctx);

        /// <summary>
        /// 报表是否有权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptId">报表ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool HaveReportPermission(Context ctx, String rptId);

        /// <summary>
        /// 获取报表权限过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String GetReportPermissionFilter(Context ctx);

        /// <summary>
        /// 获取报表权限过滤
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        String GetRptSamplePemissionFilter(Context ctx);

        /// <summary>
        /// 报表样式是否有权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sampleId">报表样式ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool HaveRptSamplePermission(Context ctx, Guid sampleId);

        /// <summary>
        /// 启用快速报表权限控制
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsRptPermissionSetting(Context ctx);

        /// <summary>
        /// 启用企业报
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsRptPermissionSetting4CR(Context ctx);

        /// <summary>
        /// 获取授权范围ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="scopeTypeId">授权范围类型的ScopeID</param>
        /// <param name="scopeId">授权范围值ID</param>
        /// <returns>授权范围ID</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Boolean GetAuthoredScopeId(Context ctx, long scopeTypeId, long scopeId);

        #region 快报相关
        //根据组织获取KPI关键数据
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetKPIByOrgId(Context ctx, string OrgId);

        //根据KPI的ID获取KPI关键数据的方案及其组织(Item1:方案ID,Item2:组织ID,Item3:组织名称)
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Tuple<int, string>> GetSchemeByKPIName(Context ctx,int kpiID,int OrgId,int SchemeId);

        //根据方案ID获取KPI关键数据的方案及其组织(Item1:方案ID,Item2:组织ID,Item3:组织名称,Item4:kpi名称)
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Tuple<int, string, string>> GetPermissionSchemeBySchemeId(Context ctx, int SchemeId);

        /// <summary>
        /// Deletes a KPI authorization matched by KPI id, FID, organization and scheme together.
        /// All four ids must be given, since the method has no overload that takes fewer.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteKPIAuthByKPIName(Context ctx, int kpiID,int FID,int OrgId,int SchemeId);

        /// <summary>
        /// Deletes the KPI authorizations of a whole scheme. This is broader than
        /// DeleteKPIAuthByKPIName because no KPI or organization narrows the match.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteKPIAuthByKPIScheme(Context ctx, int SchemeId);

        // 检验KPI方案ID是否被使用过
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Boolean CheckKPISchemeIDIsUsed(Context ctx, string schemeID);

        //根据取数公式名称获取参数来源ID
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<int> GetParamIdsByFormulaName(Context ctx,string formulaName);

        //获取所有KPI参数方案信息(ID，方案名称)
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Tuple<string,int, int>> GetKPIParamScheme(Context ctx);

        /// <summary>
        /// Imports KPI definitions from data-fetching formulas. Each tuple carries a string, two
        /// ints and a string. Per-item outcomes come back in the IOperationResult rather than as a
        /// thrown fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult ImportKPIDefFromItemDataFormula(Context ctx,List<Tuple<string, int, int, string>> LstFormular);

        //根据KPI的ID获取KPI对应参数方案的情况(Item1:方案ID,Item2:方案名称)
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Tuple<int, string>> GetKPIParamSchemeByKPIID(Context ctx, int kpiID);

        //根据方案ID删除KPI使用的参数方案
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteKPIUsedInParamScheme(Context ctx,int kpiID, string SchemeIds);

        /// <summary>
        /// 根据取数公式名称(BD_CustomFunc)查找取数公式ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="customFuncName"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetCustomFuncId(Context ctx, string customFuncName);

        /// <summary>
        /// 根据取数公式ID查询其中包含的参数(报表项目、科目余额表、现金流量、分析栏目)类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="customFuncId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<int> GetCustomFuncItemDataTypeIDList(Context ctx, long customFuncId);
        #endregion

        /// <summary>
        /// 通过核算体系得到主账号，报表使用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="accountOrgID"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Int64 GetMainAcctBookForOrg(Context ctx, Int64 accountOrgID);

        /// <summary> 
        /// 获取表单采购方式的组织Id集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<Int64> GetPermissionOrgIdList(Context ctx, string formId);

        /// <summary>
        /// 获取账套权限过滤，默认过滤了当前核算体系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formID"></param>
        /// <param name="strOrgID"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetAcctBookUnderDataRight(Context ctx, string formID, string strOrgID);

        //获取账套当前年
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetAccountBookCurrentYear(Context ctx,  Int64 accountBookID);

        //获取账套当前期
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetAccountBookCurrentPeriod(Context ctx,  Int64 accountBookID);

        //获取账套最大期
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int GetMaxPeriod(Context ctx, Int64 bookId);

        /// <summary>
        /// Resolves a report sample id from a descriptive string. Both the input and the result are
        /// strings, so no id type is enforced on either side.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        String GetRptSampleId(Context ctx, String rptSampleInfo);

        /// <summary>
        /// 获取主报表项目数据，包括报表类型为必算和有数据的主报表项目
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="year">会计年</param>
        /// <param name="period">会计期间</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<MainRptItemData> GetMainRptItemData(Context ctx, int year, int period);

        /// <summary>
        /// 获取负责人权限;参数Key:BD_SYSTEMPARAMETER.FID,Value：权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<String, bool> GetOwnerPermission(Context ctx, String formId);

        /// <summary>
        /// 根据物料编码查询物料资料ID及主ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetMaterialMasterIdByNumber(Context ctx, string number);

        /// <summary>
        /// 报表复制打印页签设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="oldSheetId"></param>
        /// <param name="newSheetId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool CopyPageSetting(Context ctx, string oldSheetId, string newSheetId);

        /// <summary>
        /// 是否启动多客户端进程
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool OpenRptInMultiClient(Context ctx);

        /// <summary>
        /// 快速报表轻量化改造客户端本地运行功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool OpenRptClientUseLocalAction(Context ctx);

        /// <summary>
        /// 获取取数战略的明细上下级(簿记项目还是Wbs)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="valueSource"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetDetailType(Context ctx, string valueSource, bool isFlexItemId = false);
        /// <summary>
        /// 判断是否为明细取数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="valueSource"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool DetailStrategytypeStatus(Context ctx, string valueSource);

        /// <summary>
        /// 获取与账簿关联的核算组织
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemId">会计核算体系ID</param>
        /// <param name="OrgId">会计核算组织ID</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetOrgIdsdByAccountOrgId(Context ctx, Int64 acctSystemId, Int64 OrgId);

        /// <summary>
        /// 获取所属组织编码字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetNumberFieldName(Context ctx);

        /// <summary>
        /// 批量审批不能由同一人批复
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool GetNotSameRejectMaker(Context ctx, string[] rptIds);
        #region 多语言替换
        /// <summary>
        ///获取编码所对应的物料名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string ,string > GetItemNameByNumber(Context ctx,IList<string> itemNumber);
        /// <summary>
        /// 报表中多语言同名的翻译
        /// </summary> 
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetLocaleShowName(Context ctx, IList<string> showName);

        /// <summary>
        /// 报表中多语言同名的翻译
        /// </summary>   
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<Int64, Dictionary<int, LocaleValue>> GetMultLocaleShowName(Context ctx, IList<string> showName, int curLocaleId = 0);
        #endregion
        /// <summary>
        /// 未定义节点取数，保存取数策略
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptId"></param>
        /// <param name="sheetId"></param>
        /// <param name="CellInfo">要更新的Cell信息</param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool UpdateNotItemInfo(Context ctx, string rptId, string sheetId, IList<System.Tuple<Int64, int, string>> CellInfo);

        /// <summary>
        /// 处理多辅助核算项目取数策略
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptId"></param>
        /// <param name="sheetId"></param>
        /// <param name="formInfo"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool DealFlexFillMul(Context ctx, string rptId, string sheetId, Dictionary<string, IList<long>> formInfo);
        /// <summary>
        /// 获取所有非当前用户所选方案，当前用户可用的企业报样式
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="rptType"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<CSRptSampleModel> GetCSRptSample(Context ctx, GARTEDOREnums.enuReportType rptType);

        /// <summary>
        /// 获取需要下载升级包的企业报样式模版
        /// </summary>
        /// <param name="strDBId"></param>
        /// <param name="rptType"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, byte[]> GetUpgradeXMLSample(string strDBId, GARTEDOREnums.enuReportType rptType);

        /// <summary>
        /// 获取系统参数报表复核开关控制
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="key"></param>
        /// <param name="subSystemId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<Int64, bool> GetSystemParamterRptSubmitCtrl(Context ctx, string key, string subSystemId);

        /// <summary>
        /// 获取企业报的系统参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="scopeTypeId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetSystemParamter4CR(Context ctx, Int64 scopeTypeId, string key);
        /// <summary>
        /// 获取快速报表的系统参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSystemId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetSystemParamter4GARTEDOR(Context ctx, Int64 acctSystemId, string key);
        /// <summary>
        /// Returns, keyed by string, a tuple per general ledger account book. The three ints are
        /// the current accounting year, the current period and the maximum period, in that order.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        /// <summary>
        /// 获取总账账簿当前会计年会计期间和最大期
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Dictionary<string, System.Tuple<int, int, int>> GetGLAcctBookCurrentYearPeriodMaxPeriod(Context ctx);

        /// <summary>
        /// 获取全部启用了的核算项目
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetAllFlexItemNumber(Context ctx);

        /// <summary>
        /// 获取全部的会计科目
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetAllAcctNumber(Context ctx);

        /// <summary>
        /// 获取全部币别代码
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetAllCurrencyNumber(Context ctx);

        /// <summary>
        /// 报表日志表写入
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteOperateLog(Context ctx, GARTEDORContext gartedorContext, Guid reportId, GARTEDOREnums.KDOperNumber operNumber);
        /// <summary>
        /// endYear defaults to 0 when omitted. The doc text above says the end year is then derived
        /// from the current log data rather than supplied by the caller.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        /// <summary>
        /// 计算本年末期截至多少年末期有数据，截止结束年份为当前日志季度截至到当前parOperNumber中的最大年份
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="startYear"></param>
        /// <param name="endYear"></param>
        /// <returns></returns>
        int GetItemDataFiledYear(Context ctx,int startYear,int endYear=0);

        /// <summary>
        /// 获取已审核报表列表
        /// </summary>
        /// <param name="acctSystemId">核算体系ID</param>
        /// <param name="orgId">核算组织ID</param>
        /// <param name="policyId">会负政策ID</param>
        /// <param name="year">年,值为-1时代表所有年</param>
        /// <param name="period">期,值为-1时代表所有期</param>
        /// <returns>报表ID列表</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetAuditedRptList(Context ctx, int acctSystemId, int orgId, int policyId, int year, int period);

        /// <summary>
        /// 获取已报送报表列表
        /// </summary>
        /// <param name="acctSystemId">核算体系ID</param>
        /// <param name="orgId">核算组织ID</param>
        /// <param name="policyId">会负政策ID</param>
        /// <param name="year">年,值为-1时代表所有年</param>
        /// <param name="period">期,值为-1时代表所有期</param>
        /// <returns>报表ID列表</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetSubmitedRptList(Context ctx, int acctSystemId, int orgId, int policyId, int year, int period);

        /// <summary>
        /// 只有查看权的用户报表重算、报表审核驳回、报表退回、报表撤销、报表删除、报表计算不可操作
        /// 用于service的后端控制
        /// </summary>
        /// <param name="operNumber"></param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void CheckIsViewOnlyUser(Context ctx, GARTEDOREnums.KDOperNumber operNumber);

        /// <summary>
        /// 获取组织名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetOrgNameByID(Context ctx, long orgId);
        /// <summary>
        /// Batch-updates the submission status of reports in interList, applying indirect superior
        /// filtering. Nothing is returned, so a caller cannot tell from the call itself which
        /// entries changed.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]

        /// <summary>
        /// 带间接上级过滤的批量更新报表上报状态接口
        /// </summary>
        /// <param name="interList"></param>
        /// 
        /// <returns></returns>
        void CommitNetCtrlByUser(Context ctx, List<string> interList);

        /// <summary>
        /// 从万象获取凭证数据
        /// </summary>
        /// <param name="ctx"></param> 
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataTable GetDataFromVch(Context ctx, long acctBookId, long currencyId, string startDate, string endDate, string acctMinNumber, string acctMaxNumber, bool includeUnPostVch, bool excludeAdjustVch, bool includeFlexItem, long acctTableId);

        /// <summary>
        /// 根据查询条件构建SQL
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> GetVchIdExistsToFilter(Context ctx, List<long> vchIdHS, string acctNumber,
            string vchGroupNo, string vchGroupId,
            string vchSDate, string vchEDate, List<string> lstFlexNumber,List<string> AcctDems);

        /// <summary>
        /// 从万象结账表里获取数据
        /// </summary>
        /// <param name="ctx"></param> 
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject GetCloseAccount(Context ctx, CloseAccountEntry closeAccountEntry);

    }
}
