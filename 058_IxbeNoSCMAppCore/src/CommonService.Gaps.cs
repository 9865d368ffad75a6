// Members of CommonService that its callers use and that no piece of the class held:
// the cache helpers GetParametersByCategory reads through (as PurchaseService has them), the ICommonService
// members 059 calls (default accounting system, real drop of temp tables, cache removal), whether planning
// reserve is on (StockLockService, CheckSalAvailableOutQtyService), the inventory query builder step
// GetInventoryData uses, and the sales available-quantity control rows (ICommonService.GetSaleSystemParameters).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Core
{
    public partial class CommonService
    {
        /// <summary>
        /// 从缓存中读取对象资料（按上下文的区域隔离）
        /// </summary>
        private object GetInfoFromCache(Context ctx, string region, string key)
        {
            return CacheUtil.GetCache(ctx.GetAreaCacheKey(), region, key);
        }

        /// <summary>
        /// 将对象写入缓存对象
        /// </summary>
        private void SetInfoToCache(Context ctx, string region, string key, object value)
        {
            CacheUtil.SetCache(ctx.GetAreaCacheKey(), region, key, value);
        }

        /// <summary>
        /// 清除缓存：参数改动后，下次取参数时重新从数据库读取
        /// </summary>
        public void RemoveCache(Context ctx, string region, string key)
        {
            CacheUtil.ClearCache(ctx.GetAreaCacheKey(), region, key);
        }

        /// <summary>
        /// 默认核算体系
        /// </summary>
        public long GetDefaultAccountSystemID(Context ctx)
        {
            return DBUtils.ExecuteScalar<long>(ctx, "SELECT FACCTSYSTEMID FROM T_ORG_ACCOUNTSYSTEM WHERE FISDEFAULT = '1'", 0L);
        }

        /// <summary>
        /// 真正删除临时表（不回收到临时表池）
        /// </summary>
        public void RealDropTempTable(Context ctx, List<string> tableNames)
        {
            if (tableNames == null)
            {
                return;
            }
            foreach (string tableName in tableNames)
            {
                DBUtils.DropSessionTemplateTable(ctx, tableName);
            }
        }
    
        /// <summary>
        /// 是否启用计划预留（计划参数 MFG_PLNParam.IsEnableReserve，全局）
        /// </summary>
        public bool IsUsePLNReserve(Context ctx)
        {
            return Convert.ToBoolean(GetSystemProfile(ctx, 0, "MFG_PLNParam", "IsEnableReserve", false));
        }

        /// <summary>
        /// 即时库存查询：加一个库存维度字段（查询列、等值条件及参数、分组），t1 为即时库存表
        /// </summary>
        private void AddInvQueryField(Context ctx, StringBuilder cols, StringBuilder wheres, StringBuilder groupBys, List<SqlParam> parameters,
            KDDbType dbType, string fieldName, string value, bool follows)
        {
            string separator = follows ? "," : "";
            string paramName = "@" + fieldName;
            cols.AppendFormat("{0}t1.{1}", separator, fieldName);
            wheres.AppendFormat("{0}t1.{1} = {2}", follows ? " AND " : "", fieldName, paramName);
            groupBys.AppendFormat("{0}t1.{1}", separator, fieldName);
            parameters.Add(new SqlParam(paramName, dbType, dbType == KDDbType.Int64 ? (object)Convert.ToInt64(value) : value));
        }
    
        /// <summary>
        /// 销售可发量控制参数行（T_SAL_AVAILABLEQTYPARAM：单据、控制时点、取数字段等）：orgId 为 "All" 时取全部组织的
        /// </summary>
        public List<DynamicObject> GetSaleSystemParameters(Context ctx, string orgId)
        {
            DynamicObjectCollection rows;
            if (StringUtils.EqualsIgnoreCase(orgId, "All"))
            {
                rows = DBUtils.ExecuteDynamicObject(ctx, "SELECT * FROM T_SAL_AVAILABLEQTYPARAM");
            }
            else
            {
                rows = DBUtils.ExecuteDynamicObject(ctx, "SELECT * FROM T_SAL_AVAILABLEQTYPARAM WHERE FORGID = @OrgId", null, null, System.Data.CommandType.Text,
                    new SqlParam("@OrgId", KDDbType.Int64, Convert.ToInt64(orgId)));
            }
            return rows == null ? new List<DynamicObject>() : rows.ToList();
        }
    }
}
