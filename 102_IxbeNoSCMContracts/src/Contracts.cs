// Assembly IxbeNo.SCM.Contracts: the service contracts 059 implements and calls
// (members: those called through the interface by 059 and 058).
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Core.CRE;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.SAL;

namespace IxbeNo.SCM.Contracts
{
    public interface ICreditService
    {
        AmountPermitInfo GetCreditAmountPermitInfo(Context ctx, CreditAmountPermitBillInfo billInfo, CreditAmountPermitReturnInfo returnInfo);
        void InsertAmountPermitDetail(Context ctx, CreditAmountPermitReturnInfo returnInfo, AmountPermitInfo permitinfo, CreditAmountPermitBillInfo billInfo);
        decimal GetCreditExchangeRate(Context ctx, long accMainOrgId, long tocyId, long fromcyId);
        IOperationResult UpdateMATCKECredit(Context ctx, List<long> LogIds, string SubsysId, bool IsCheck);
        void UpdateBillCreditAmount(Context ctx, string formId, List<long> pkIds, bool isDelete);
    }

    public interface IPurchaseService
    {
        /// <summary>The ids among billIds that the network control netCtrlId holds (058 PurchaseService).</summary>
        List<string> GetNetworkCtrl(Context ctx, List<string> billIds, string netCtrlId);
    }

    public interface ICreditEvaluationService
    {
    }

    public interface ICommonService
    {
        /// <summary>The id of the form's default filter scheme (058 CommonService: T_BAS_FILTERSCHEME FISDEFAULT = '1').</summary>
        string GetDefaultSchemeByFID(Context ctx, string formid);

        long GetDefaultAccountSystemID(Context ctx);
        object GetSystemProfile(Context ctx, long orgId, string formId, string key, object defaultValue);
        /// <summary>The parameter value per organisation, keyed by the organisation id's text (as 058's CommonService builds it).</summary>
        Dictionary<string, object> GetSystemProfileBatch(Context ctx, long[] orgIds, string formId, string key);
        DynamicObject GetSystemParameterObject(Context ctx, long orgId, string formId);
        void RealDropTempTable(Context ctx, List<string> tableNames);
        void RemoveCache(Context ctx, string region, string key);
        List<CustomerMaterialResult> GetRelativeCodeByMaterial(Context ctx, long materialId, long customerId, long saleOrgId);
        List<CustomerMaterialResult> GetRelativeCodeByMaterial(Context ctx, long materialId, List<long> customerId, long saleOrgId);
        CustomerMaterialResult GetCustomMaterialInfo(Context ctx, CustomerMaterialMappingArgs args);
        List<CustomerMaterialResult> GetRelativeCodeByBatchMaterialAndCust(Context ctx, List<long> listMatIds, List<long> listCustIds, long saleOrgId);
        bool IsUseStock(Context ctx, long orgId);
        IEnumerable<KeyValuePair<long, DateTime>> GetMaxCloseDateByOrgId(Context ctx, IEnumerable<long> orgIds, string category = "STK");
        decimal GetExchangeRate(Context ctx, long accMainOrgId, long tocyId, long fromcyId);
        decimal GetExchangeRate(Context ctx, long iCurrencyFromId, long iCurrencyToId, long iRateType, DateTime dTime);
        DateTime GetStkCloseDateByOrgId(Context ctx, long orgId);
        IEnumerable<KeyValuePair<long, DateTime>> GetStkCloseDateByOrgId(Context ctx, IEnumerable<long> orgIds);
        DataTable GetStockOrgAcctLastCloseDate(Context ctx, string orgIds = "");
        DateTime GetStockOrgMaxFinCloseDate(Context ctx, long orgId);
        IEnumerable<KeyValuePair<long, DateTime>> GetStockOrgMaxFinCloseDate(Context ctx, IEnumerable<long> orgIds);
        string GetOperatorGroupIds(Context ctx, long userId, string opertype);
        /// <summary>The sales system parameters of one organisation (its id as text) or of all ("All").</summary>
        List<DynamicObject> GetSaleSystemParameters(Context ctx, string orgId);
    }
}
