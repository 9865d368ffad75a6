// IxbeNo.FIN.ServiceHelper: the smaller finance helpers (permissions, out-stock accounting index, cost configuration,
// statements, auto match configuration...). Look-ups are SQL over the tables named below or platform helpers (073);
// what is an application-server engine in no part of this tree (exchange allocation, cashier balances, due dates from
// receipt conditions, the out-stock accounting check) refuses with a message (AppServer).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Computing;
using Kingdee.BOS.ServiceHelper.Computing;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.CostConfig;
using IxbeNo.FIN.Core.IntForConfig;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.ServiceHelper
{
    /// <summary>功能权限</summary>
    public static partial class AccessServiceHelper
    {
        public static PermissionAuthResult PermissionAuth(Context ctx, string subSystemId, string formId, string permissionItemId)
        {
            return PermissionServiceHelper.FuncPermissionAuth(ctx, new BusinessObject { Id = formId, SubSystemId = subSystemId }, permissionItemId);
        }

        /// <summary>Whether the user holds the permission item on the form in the org.</summary>
        public static bool PermissionAuthEx(Context ctx, string subSystemId, string formId, string permissionItemId, long orgId)
        {
            return PermittedOrgs(ctx, subSystemId, formId, permissionItemId).Contains(orgId);
        }

        /// <summary>Those of the orgs in which the user holds the permission item on the form.</summary>
        public static List<long> PermissionAuthEx(Context ctx, string subSystemId, string formId, string permissionItemId, List<long> orgIds)
        {
            List<long> permitted = PermittedOrgs(ctx, subSystemId, formId, permissionItemId);
            return (orgIds ?? new List<long>()).Where(permitted.Contains).ToList();
        }

        public static bool PermissionAuthExModify(Context ctx, string subSystemId, string formId, long orgId)
        {
            return OrgOrAny(ctx, subSystemId, formId, PermissionConst.Modify, orgId);
        }

        public static bool PermissionAuthExView(Context ctx, string subSystemId, string formId, long orgId)
        {
            return OrgOrAny(ctx, subSystemId, formId, PermissionConst.View, orgId);
        }

        /// <summary>Balances may be queried by whoever may view the cashier's bank detail report in the org.</summary>
        public static bool PermissionQueryBankBalance(Context ctx, string subSystemId, string formId, long orgId)
        {
            return OrgOrAny(ctx, "CN", "CN_BankDetailReport", PermissionConst.View, orgId);
        }

        public static bool PermissionQueryCashBalance(Context ctx, string subSystemId, string formId, long orgId)
        {
            return OrgOrAny(ctx, "CN", "CN_CashDetailReport", PermissionConst.View, orgId);
        }

        public static bool PermissionQueryInnerBalance(Context ctx, string subSystemId, string formId, long orgId)
        {
            return OrgOrAny(ctx, "CN", "CN_InnerActAnalysicReport", PermissionConst.View, orgId);
        }

        /// <summary>Org 0 asks whether the user holds the item in any org.</summary>
        private static bool OrgOrAny(Context ctx, string subSystemId, string formId, string permissionItemId, long orgId)
        {
            List<long> permitted = PermittedOrgs(ctx, subSystemId, formId, permissionItemId);
            return orgId == 0 ? permitted.Count > 0 : permitted.Contains(orgId);
        }

        private static List<long> PermittedOrgs(Context ctx, string subSystemId, string formId, string permissionItemId)
        {
            return PermissionServiceHelper.GetPermissionOrg(ctx, new BusinessObject { Id = formId, SubSystemId = subSystemId }, permissionItemId) ?? new List<long>();
        }
    }

    /// <summary>出库核算（T_HS_OUTACCTG / T_HS_OUTINSTOCKSEQ）</summary>
    public static partial class OutInStockIndexServiceHelper
    {
        /// <summary>The out-stock accounting run of the dimension and period (0 when none).</summary>
        public static long GetAcctgID(Context ctx, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period)
        {
            return Sql.Scalar<long>(ctx, @"SELECT FID FROM T_HS_OUTACCTG
 WHERE FACCTGSYSTEMID = @SysId AND FACCTGORGID = @OrgId AND FACCTPOLICYID = @PolicyId AND FYEAR = @Year AND FPERIOD = @Period", 0L,
                Sql.Long("@SysId", acctSystemId), Sql.Long("@OrgId", acctOrgId), Sql.Long("@PolicyId", acctPolicyId), Sql.Int("@Year", year), Sql.Int("@Period", period));
        }

        /// <summary>The out-stock accounting run of the cost dimension and period (0 when none).</summary>
        public static long GetOutStockAcctgCheckFid(Context ctx, long dimensionId, int year, int period)
        {
            return Sql.Scalar<long>(ctx, "SELECT FID FROM T_HS_OUTACCTG WHERE FDIMENSIONID = @DimId AND FYEAR = @Year AND FPERIOD = @Period", 0L,
                Sql.Long("@DimId", dimensionId), Sql.Int("@Year", year), Sql.Int("@Period", period));
        }

        /// <summary>Those of the runs that logged errors (T_HS_ACCTGERRORLOG).</summary>
        public static List<long> GetOutStockAcctgErrorFidList(Context ctx, List<long> acctgIds)
        {
            List<SqlParam> paras = new List<SqlParam>();
            return Sql.Longs(Sql.Rows(ctx, "SELECT DISTINCT FACCTGID FROM T_HS_ACCTGERRORLOG WHERE FACCTGID IN (" + Sql.InList(acctgIds, paras) + ")", paras.ToArray()), "FACCTGID");
        }

        /// <summary>The bill type under which the bill stands in the accounting index of the dimension (empty when not indexed).</summary>
        public static string GetBillTypeIdValue(Context ctx, long acctSystemId, long acctOrgId, string formId, string billId)
        {
            long id;
            long.TryParse(billId, out id);
            return Sql.Scalar<string>(ctx, @"SELECT S.FBILLTYPEID FROM T_HS_OUTINSTOCKSEQ S INNER JOIN T_HS_OUTACCTG A ON S.FACCTGID = A.FID
 WHERE A.FACCTGSYSTEMID = @SysId AND A.FACCTGORGID = @OrgId AND S.FBILLFROMID = @FormId AND S.FBILLID = @BillId", string.Empty,
                Sql.Long("@SysId", acctSystemId), Sql.Long("@OrgId", acctOrgId), Sql.Str("@FormId", formId), Sql.Long("@BillId", id)) ?? string.Empty;
        }
    }

    /// <summary>出库核算向导</summary>
    public static partial class AcctgStencilServiceHelper
    {
        /// <summary>The progress of each dimension's compute task, keyed by its ComputeId (tasks not found are left out).</summary>
        public static Dictionary<string, TaskProgressItem> GetScheduleProgress(Context ctx, List<OutStockAcctgParameters> parameters)
        {
            Dictionary<string, TaskProgressItem> result = new Dictionary<string, TaskProgressItem>();
            foreach (OutStockAcctgParameters para in parameters ?? new List<OutStockAcctgParameters>())
            {
                if (string.IsNullOrWhiteSpace(para.ComputeId) || result.ContainsKey(para.ComputeId))
                {
                    continue;
                }
                SimpleComputeTask task = BackAppServiceHelper.GetTask(ctx, para.ComputeId);
                if (task != null)
                {
                    SimplifySimpleComputeTask simple = new SimplifySimpleComputeTask(task);
                    result.Add(para.ComputeId, new TaskProgressItem { ProgressValue = simple.Progress, Message = simple.ProgressDescri });
                }
            }
            return result;
        }

        public static void OutAcctgCheck(Context ctx, OutStockAcctgParameters para)
        {
            throw AppServer.Missing("OutStockAcctgService.OutAcctgCheck");
        }
    }

    /// <summary>期末调汇</summary>
    public static partial class ArApAllocateExcServiceHelper
    {
        public static DynamicObjectCollection GetEndAdExChangeBillList(Context ctx, string formId)
        {
            throw AppServer.Missing("ArApAllocateExcService.GetEndAdExChangeBillList");
        }

        public static DynamicObjectCollection GetData(Context ctx, ArApAllocateExParameters para)
        {
            throw AppServer.Missing("ArApAllocateExcService.GetData");
        }

        public static IOperationResult GenAllocateExBill(Context ctx, ArApAllocateExParameters para)
        {
            return AppServer.Refused("ArApAllocateExcService.GenAllocateExBill");
        }
    }

    /// <summary>收付款条件</summary>
    public static partial class PaySetConditionServiceHelper
    {
        public static Dictionary<long, string> GetODDate(Context ctx, long payConditionId, string formId, DateTime date)
        {
            throw AppServer.Missing("PaySetConditionService.GetODDate");
        }
    }

    /// <summary>核销配置自动生成</summary>
    public static partial class MatchConfigAutoSericeHelper
    {
        public static IOperationResult AutoMatchConfigExecute(Context ctx, IDynamicFormView view, DynamicObject config)
        {
            return AppServer.Refused("MatchConfigAutoService.AutoMatchConfigExecute");
        }

        /// <summary>The generated match field configuration is deleted (T_AP_FieldConfig).</summary>
        public static bool DeleteFieldConfig(Context ctx, int matchFieldId, int configId)
        {
            return DBUtils.Execute(ctx, "DELETE FROM T_AP_FieldConfig WHERE FID = @Id", Sql.Long("@Id", matchFieldId)) > 0;
        }
    }

    /// <summary>对账单</summary>
    public static partial class StatementServiceHelper
    {
        /// <summary>The statement work table's rows of the contact unit (column CONTACTUNITNAME).</summary>
        public static DataTable GetDataByContactUnit(Context ctx, string tableName, string contactUnitName)
        {
            if (string.IsNullOrWhiteSpace(tableName) || tableName.Any(c => !(char.IsLetterOrDigit(c) || c == '_')))
            {
                throw new ArgumentException("tableName");
            }
            DataSet set = DBUtils.ExecuteDataSet(ctx, "SELECT * FROM " + tableName + " WHERE CONTACTUNITNAME = @Name", Sql.Str("@Name", contactUnitName));
            return set.Tables.Count > 0 ? set.Tables[0] : new DataTable();
        }
    }

    /// <summary>电子回单</summary>
    public static partial class ReceiptBillCommonServiceHelper
    {
        public static List<long> GetRecieptIds(Context ctx, List<Tuple<long, long, string>> voucherWithBill)
        {
            throw AppServer.Missing("ReceiptBillCommonService.GetRecieptIds");
        }
    }

    /// <summary>出纳余额</summary>
    public static partial class CNOpenServiceHelper
    {
        public static DynamicObjectCollection GetBalanceAmount(Context ctx, DateTime date, long orgId, long accountId, long currencyId, List<long> accountIds, string documentStatus)
        {
            throw AppServer.Missing("CNOpenService.GetBalanceAmount");
        }
    }

    /// <summary>汇率携带</summary>
    public static partial class RateBillConvert
    {
        // Source bills whose exchange rate the conversion to a receipt/payment (refund) bill carries.
        private static readonly string[] RateSources = { "AR_receivable", "AP_Payable", "AR_OtherRecAble", "AP_OtherPayable", "SC_RECEIVESETTLEBILL" };

        public static bool IsPushRate(string sourceType, string formId)
        {
            return RateSources.Any(s => string.Equals(s, sourceType, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The pay org's parameter: the settlement rate carried from the source bill is kept.</summary>
        public static bool GetSystemParatem(Context ctx, long orgId)
        {
            object value = SystemParameterServiceHelper.GetParamter(ctx, orgId, 0L, "AP_SystemParameter", "FKeepSourceSettleRate");
            return value != null && !(value is DBNull) && Convert.ToBoolean(value);
        }
    }

    /// <summary>智能推荐</summary>
    public static partial class IntelligentForecastServiceHelper
    {
        /// <summary>The recommendation join of the field; null when no recommendation is set for it (none is stored in this build).</summary>
        public static InForQueryObject GetIntelligentForecastSql(Context ctx, IDynamicFormView view, string fieldKey)
        {
            return null;
        }
    }
}

namespace IxbeNo.FIN.ServiceHelper.CostConfig
{
    /// <summary>成本配置（T_CA_CONFIGPARAMETER）</summary>
    public static partial class ConfigServerHelper
    {
        /// <summary>The highest version stored for the form and key (0 when none).</summary>
        public static long MaxVersions(Context ctx, string fromId, string key)
        {
            return Sql.Scalar<long>(ctx, "SELECT MAX(FVersions) FROM T_CA_CONFIGPARAMETER WHERE FFROMID = @From AND FKEY = @Key", 0L,
                Sql.Str("@From", fromId), Sql.Str("@Key", key));
        }

        /// <summary>The stored version; its settings are read back under the form's business info (an empty table when none).</summary>
        public static ConfigInfoTable LoadVersions(Context ctx, BusinessInfo info, string fromId, string key, long version)
        {
            ConfigInfoTable table = ClrTable.Select<ConfigInfoTable>(ctx, "FFROMID = @From AND FKEY = @Key AND FVersions = @Version",
                Sql.Str("@From", fromId), Sql.Str("@Key", key), Sql.Long("@Version", version)).FirstOrDefault() ?? new ConfigInfoTable();
            if (!string.IsNullOrWhiteSpace(table.Parameters))
            {
                table.ParametersValue = info.Deserialize(table.Parameters);
            }
            return table;
        }

        /// <summary>The configuration bill of the id (its own data, under its business info); null when not found.</summary>
        public static ConfigInfoTable Load(Context ctx, BusinessInfo info, string id)
        {
            ConfigInfoTable table = ClrTable.Select<ConfigInfoTable>(ctx, "FId = @Id", Sql.Str("@Id", id)).FirstOrDefault();
            if (table == null)
            {
                return null;
            }
            table.ParametersValue = BusinessDataServiceHelper.LoadSingle(ctx, id, info.GetDynamicObjectType());
            return table;
        }

        /// <summary>The bill (form, key, version) is stored with its settings serialized under the form's business info.</summary>
        public static IOperationResult Save(Context ctx, BusinessInfo info, DynamicObject bill, DynamicObject config)
        {
            OperationResult result = new OperationResult();
            DynamicObject from = bill["FFromId"] as DynamicObject;
            string id = Convert.ToString(bill["Id"]);
            if (string.IsNullOrWhiteSpace(id) || id == "0")
            {
                id = Guid.NewGuid().ToString("N");
                bill["Id"] = id;
            }
            ConfigInfoTable table = new ConfigInfoTable
            {
                FId = id,
                FromId = from == null ? string.Empty : Convert.ToString(from["Id"]),
                Key = Convert.ToString(bill["FKey"]),
                Versions = Convert.ToInt64(bill["FVersions"]),
                Parameters = info.GetDcxmlSerializer().SerializeToString(config, null)
            };
            ClrTable.Save(ctx, new[] { table });
            result.IsSuccess = true;
            return result;
        }

        /// <summary>The field configurations stored (T_BD_ObjectXml) under the form and key.</summary>
        public static List<CostRollupFieldConfig> GetFieldConfigs(Context ctx, string formId, string key, long orgId)
        {
            MatchObjecTask<List<CostRollupFieldConfig>> task = MatchServiceHelper.GetObjectXml<List<CostRollupFieldConfig>>(ctx, formId)
                .FirstOrDefault(t => string.Equals(t.SecondKey, key, StringComparison.OrdinalIgnoreCase));
            return task == null || task.ObjectInfo == null ? new List<CostRollupFieldConfig>() : task.ObjectInfo;
        }
    }
}
