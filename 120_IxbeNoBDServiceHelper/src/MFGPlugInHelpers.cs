// Base-data helpers the MFG plug-ins (057, 080) call: the staff operator and the material stock dimension read the base-data
// tables (as MaterialServiceHelper does); the control type reads the base-data type records; the close date goes to 105's
// IFINServiceForMFG.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.FIN;
using static IxbeNo.Core.BD.Enums;

namespace IxbeNo.BD.ServiceHelper
{
    /// <summary>员工</summary>
    public static partial class StaffServiceHelper
    {
        /// <summary>用户在业务组织下某类业务员（如 "JHY" 计划员）的业务员内码；无则 0。</summary>
        public static long GetUserOperatorId(Context ctx, long userId, long orgId, string operatorType)
        {
            // Answers lookups for manufacturing plug-ins: a user's operator entry in an
            // organisation, a material's stock-dimension flags and default stock location, the
            // control type of base-data forms, and each organisation's last inventory-accounting
            // close date. The first three run parameterised SQL against the base-data tables, the
            // control type loads the base-data type metadata and its cached records, and the close
            // date comes from a service got from ServiceFactory and closed in finally. None of the
            // helpers keep state between calls.
            string sql = @"SELECT t0.FENTRYID FROM T_BD_OPERATORENTRY t0
JOIN T_BD_STAFF t1 ON t0.FSTAFFID = t1.FSTAFFID AND t1.FFORBIDSTATUS = 'A' AND t1.FDOCUMENTSTATUS = 'C'
JOIN T_SEC_USER t3 ON t1.FPERSONID = t3.FLINKOBJECT
WHERE t3.FUSERID = @UserId AND t0.FOPERATORTYPE = @OpType AND t0.FBIZORGID = @OrgId AND t0.FISUSE = '1'";
            // The user reaches the staff through the person linked to the user record; only staff
            // with forbid status 'A' and document status 'C', and operator entries with FISUSE
            // '1', count. The default 0 is returned when nothing matches, and a null operatorType
            // is bound as an empty string.
            return DBServiceHelper.ExecuteScalar<long>(ctx, sql, 0L,
                new SqlParam("@UserId", KDDbType.Int64, userId),
                new SqlParam("@OpType", KDDbType.String, operatorType ?? string.Empty),
                new SqlParam("@OrgId", KDDbType.Int64, orgId));
        }
    }

    public static partial class MaterialServiceHelper
    {
        /// <summary>物料的某个库存维度是否有该项控制（启用/影响价格/影响计划/影响成本）。</summary>
        public static bool GetMtrlStockInvpty(Context ctx, long materialId, Enu_MtrlInvpty invpty, Enu_MtrlInvptyEnableType enableType)
        {
            string column;
            // Picks the flag column from the enable type; any kind without its own case, the
            // enabled check among them, reads FISENABLE.
            switch (enableType)
            {
                case Enu_MtrlInvptyEnableType.IsAffectPrice: column = "FISAFFECTPRICE"; break;
                case Enu_MtrlInvptyEnableType.IsAffectPlan: column = "FISAFFECTPLAN"; break;
                case Enu_MtrlInvptyEnableType.IsAffectCost: column = "FISAFFECTCOST"; break;
                default: column = "FISENABLE"; break; // 启用 (the other kinds have no column of their own in the tree)
            }
            string sql = "SELECT " + column + " FROM T_BD_MATERIALINVPTY WHERE FMATERIALID = @MaterialId AND FINVPTYID = @InvptyId";
            // The default "0" applies when the material has no row for that dimension, so a
            // missing row reads as not set; the dimension id is the enum value cast to long.
            string flag = DBServiceHelper.ExecuteScalar<string>(ctx, sql, "0",
                new SqlParam("@MaterialId", KDDbType.Int64, materialId),
                new SqlParam("@InvptyId", KDDbType.Int64, (long)invpty));
            // Only the text "1" counts as true; any other value gives false.
            return flag == "1";
        }
    }

    public static partial class MaterialServiceHelper
    {
        /// <summary>
        /// 物料在组织下的默认仓库/仓位（物料库存页 T_BD_MATERIALSTOCK 的 STOCKID、STOCKPLACEID，取同一主档在该组织的物料）；无则 null。
        /// </summary>
        public static DynamicObject GetDefaultMaterialStock(Context ctx, long orgId, long materialId)
        {
            // SRC is the given material; joining on the shared master id reaches the material of
            // the same master that the target organisation uses, and its stock page gives the
            // location. For example, with material 100 in org A and material 200 of the same
            // master in org B, asking for org B and id 100 reads the stock row of 200.
            string sql = @"SELECT S.FSTOCKID AS STOCKID, S.FSTOCKPLACEID AS STOCKPLACEID FROM T_BD_MATERIALSTOCK S
INNER JOIN T_BD_MATERIAL M ON S.FMATERIALID = M.FMATERIALID
INNER JOIN T_BD_MATERIAL SRC ON SRC.FMASTERID = M.FMASTERID
WHERE SRC.FMATERIALID = @MaterialId AND M.FUSEORGID = @OrgId";
            DynamicObjectCollection rows = DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@MaterialId", KDDbType.Int64, materialId),
                new SqlParam("@OrgId", KDDbType.Int64, orgId));
            // Rows whose stock id is 0 carry no warehouse and are skipped; when none remain,
            // FirstOrDefault gives null.
            return rows.FirstOrDefault(r => Convert.ToInt64(r["STOCKID"]) > 0);
        }
    }

    /// <summary>基础资料通用服务</summary>
    public static class BDCommonServiceHelper
    {
        /// <summary>每个基础资料的管控类型（基础资料类型 FStrategyType，如 2 共享、3 分配）；没有记录的表单不在结果中。</summary>
        public static Dictionary<string, int> GetBaseDataControlType(Context ctx, List<string> formIds)
        {
            // Keys compare case-insensitively, so form ids that differ only in case share one
            // entry.
            Dictionary<string, int> result = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            if (formIds == null || formIds.Count == 0)
            {
                return result;
            }
            // If the metadata has no FStrategyType field, field stays null, every value reads as
            // null and nothing is added to the result.
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(ctx, "META_BaseDataType", true);
            Field field = meta.BusinessInfo.GetField("FStrategyType");
            // The distinct form ids serve as keys of base-data type records read from the cache; a
            // form with no such record yields nothing and stays out of the result.
            foreach (DynamicObject obj in BusinessDataServiceHelper.LoadFromCache(ctx, formIds.Distinct().Cast<object>().ToArray(), meta.BusinessInfo.GetDynamicObjectType()))
            {
                int type;
                object value = field != null && field.DynamicProperty != null ? field.DynamicProperty.GetValue(obj) : null;
                // A blank or non-numeric strategy type fails TryParse, so that form is left out
                // rather than mapped to 0.
                if (int.TryParse(Convert.ToString(value), out type))
                {
                    // The entry is keyed by the record's first property, obj[0].
                    result[Convert.ToString(obj[0])] = type;
                }
            }
            return result;
        }
    }

    /// <summary>财务为制造提供的服务</summary>
    public static partial class FINServiceHelperForMFG
    {
        /// <summary>各组织的存货核算最近关账日期（组织内码, 日期文本）。</summary>
        public static List<KeyValuePair<long, string>> GetHSLastClosedDate(Context ctx, List<long> orgIds)
        {
            IFINServiceForMFG service = ServiceFactory.GetService<IFINServiceForMFG>(ctx);
            try
            {
                // Each date becomes "yyyy-MM-dd HH:mm:ss" text in the invariant culture, so an
                // afternoon hour shows as 17 rather than 5 PM whatever the server locale; the list
                // keeps the service's order.
                return service.GetHSLastClosedDate(ctx, orgIds)
                    .Select(p => new KeyValuePair<long, string>(p.Key, p.Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)))
                    .ToList();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }

    public static partial class SCGaldeRoHelperForBD
    {
        /// <summary>
        /// 可销控制的过滤条件（如 "1" 客户销售员，对 customerFieldKey 字段）。Stand-in: the sale-control engine (its settings
        /// and rules) stands in no part, so no condition is returned and no bill is held back by it.
        /// </summary>
        public static string GetSaleControlFilter(Context ctx, string formId, string controlType, string customerFieldKey)
        {
            return string.Empty;
        }
    }
}
