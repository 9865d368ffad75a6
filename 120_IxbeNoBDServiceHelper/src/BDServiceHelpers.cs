// IxbeNo.BD.ServiceHelper: base-data helpers. Unit conversion and the SCM date check go to 105's contracts
// through IxbeNo.BD.Contracts.ServiceFactory; the material and flex lookups read the base-data tables.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.SCM;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;

namespace IxbeNo.BD.ServiceHelper
{
    /// <summary>
    /// Reads material, flex-detail and currency rows straight from the base-data tables, and hands
    /// unit conversion and the supply-chain checks to services obtained from ServiceFactory. The id
    /// lookups share IdSql.InList, which turns a set of ids into numbered SQL parameters so that
    /// every query binds its ids instead of writing them into the text. Each service wrapper gets
    /// its service, makes one call and closes the service in a finally block, so the service is
    /// released even when the call throws. No helper keeps state between calls.
    /// </summary>
    internal static class IdSql
    {
        /// <summary>"@id0,@id1,…" for the ids, with one parameter per id.</summary>
        internal static string InList(IEnumerable<long> ids, List<SqlParam> paras)
        {
            List<string> names = new List<string>();
            // Distinct drops repeated ids, so ids 5,5,7 give "@id0,@id1" and two parameters; each
            // name takes its index from names.Count, which keeps the names unique within one call.
            foreach (long id in ids.Distinct())
            {
                string name = "@id" + names.Count;
                names.Add(name);
                paras.Add(new SqlParam(name, KDDbType.Int64, id));
            }
            return string.Join(",", names);
        }
    }

    /// <summary>物料</summary>
    public static partial class MaterialServiceHelper
    {
        /// <summary>每个物料一行：[0] 物料内码, [1] 主档内码, [2] 使用组织</summary>
        public static List<long[]> GetMaterialMasterAndUserOrgId(Context ctx, List<long> materialIds)
        {
            List<long[]> result = new List<long[]>();
            // Null or empty input returns an empty list without touching the database.
            if (materialIds == null || materialIds.Count == 0)
            {
                return result;
            }
            List<SqlParam> paras = new List<SqlParam>();
            // InList fills paras while it builds the text, so paras is complete before the next
            // line turns it into an array.
            string sql = "SELECT FMATERIALID, FMASTERID, FUSEORGID FROM T_BD_MATERIAL WHERE FMATERIALID IN (" + IdSql.InList(materialIds, paras) + ")";
            foreach (DynamicObject row in DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, paras.ToArray()))
            {
                // Rows come back in database order, not input order, and an id with no material
                // row is simply absent from the result.
                result.Add(new long[] { Convert.ToInt64(row["FMATERIALID"]), Convert.ToInt64(row["FMASTERID"]), Convert.ToInt64(row["FUSEORGID"]) });
            }
            return result;
        }

        /// <summary>一个物料的 [0] 主档内码, [1] 使用组织（物料不存在时两者为 0）</summary>
        public static long[] GetMaterialMasterAndUserOrgId(Context ctx, long materialId)
        {
            // Wraps the batch query with a one-id list and returns on the first row; the material
            // id in row[0] is dropped, so the result is [master id, use org].
            foreach (long[] row in GetMaterialMasterAndUserOrgId(ctx, new List<long> { materialId }))
            {
                return new long[] { row[1], row[2] };
            }
            // Reached only when no material row exists, hence the zero pair.
            return new long[] { 0L, 0L };
        }
    }

    /// <summary>辅助属性（灵活域）</summary>
    public static class BDFlexServiceHelper
    {
        /// <summary>灵活域明细行（T_BD_FLEXSITEMDETAILV），按 FID</summary>
        public static DynamicObjectCollection GetFlexsItemDetail(Context ctx, List<long> flexIds)
        {
            List<SqlParam> paras = new List<SqlParam>();
            // Returns every column of the detail view for the rows whose FID is among the given
            // ids.
            string sql = "SELECT * FROM T_BD_FLEXSITEMDETAILV WHERE FID IN (" + IdSql.InList(flexIds, paras) + ")";
            return DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, paras.ToArray());
        }
    }

    /// <summary>币别</summary>
    public static class CurrencyServiceHelper
    {
        /// <summary>
        /// 币别的舍入方式（T_BD_CURRENCY.FROUNDTYPE，编码同计量单位的取舍规则：1 四舍五入、2 只入不舍、3 只舍不入；
        /// 无记录或未设置时为四舍五入）
        /// </summary>
        public static Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType GetCurrencyRoundType(Context ctx, long currencyId)
        {
            SqlParam[] paras = new SqlParam[] { new SqlParam("@FCURRENCYID", KDDbType.Int64, currencyId) };
            foreach (DynamicObject row in DBServiceHelper.ExecuteDynamicObject(ctx, "SELECT FROUNDTYPE FROM T_BD_CURRENCY WHERE FCURRENCYID = @FCURRENCYID", null, null, System.Data.CommandType.Text, paras))
            {
                int roundType;
                // FROUNDTYPE is read as text and parsed, so null, blank or non-numeric values fail
                // TryParse; only 1 to 3 are cast to the enum. For example a stored 2 gives the
                // round-up value, while 0 or 4 falls through to the default.
                if (int.TryParse(Convert.ToString(row["FROUNDTYPE"]), out roundType) && roundType >= 1 && roundType <= 3)
                {
                    return (Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType)roundType;
                }
            }
            // Reached when no currency row exists or its value is outside 1 to 3.
            return Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType.KdRound;
        }
    }

    /// <summary>单位换算</summary>
    public static partial class UnitConvertServiceHelper
    {
        public static UnitConvert GetUnitConvertRate(Context ctx, GetUnitConvertRateArgs args)
        {
            // One get/close pair per call; the service's result is returned unchanged and an
            // exception from it still closes the service.
            IUnitConvertService service = ServiceFactory.GetService<IUnitConvertService>(ctx);
            try
            {
                return service.GetUnitConvertRate(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>供应链为基础资料提供的服务</summary>
    public static partial class SCGaldeRoHelperForBD
    {
        /// <summary>业务日期是否在组织的库存期间内（空：可用；否则为提示）</summary>
        public static string CheckFDateRange(Context ctx, long orgId, DateTime fDate, DateTime fCreateDate, bool isSave = false)
        {
            ISCGaldeRoForBD service = ServiceFactory.GetService<ISCGaldeRoForBD>(ctx);
            try
            {
                // An empty string means the date may be used and any other text is the prompt to
                // show; isSave is passed on as given.
                return service.CheckFDateRange(ctx, orgId, fDate, fCreateDate, isSave);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>客户物料对应的物料与辅助属性</summary>
        public static IxbeNo.Core.SCM.SAL.CustomerMaterialResult GetCustomMaterialInfo(Context ctx, IxbeNo.Core.SCM.Args.CustomerMaterialMappingArgs args)
        {
            ISCGaldeRoForBD service = ServiceFactory.GetService<ISCGaldeRoForBD>(ctx);
            try
            {
                return service.GetCustomMaterialInfo(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>物料在销售组织下对应客户的客户物料</summary>
        public static List<IxbeNo.Core.SCM.SAL.CustomerMaterialResult> GetRelativeCodeByMaterial(Context ctx, long materialId, long customerId, long saleOrgId)
        {
            ISCGaldeRoForBD service = ServiceFactory.GetService<ISCGaldeRoForBD>(ctx);
            try
            {
                return service.GetRelativeCodeByMaterial(ctx, materialId, customerId, saleOrgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
