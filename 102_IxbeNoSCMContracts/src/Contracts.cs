// Assembly IxbeNo.SCM.Contracts: the service contracts 059 implements and calls
// (members: those called through the interface by 059 and 058).
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Core.CRE;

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

    public interface ICreditEvaluationService
    {
    }

    public interface ICommonService
    {
        long GetDefaultAccountSystemID(Context ctx);
        object GetSystemProfile(Context ctx, long orgId, string formId, string key, object defaultValue);
        Dictionary<long, object> GetSystemProfileBatch(Context ctx, long[] orgIds, string formId, string key);
        DynamicObject GetSystemParameterObject(Context ctx, long orgId, string formId);
        void RealDropTempTable(Context ctx, List<string> tableNames);
        void RemoveCache(Context ctx, string region, string key);
    }
}
