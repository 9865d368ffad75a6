/*
 * Narrows the inventory rows used for available-quantity checks. It first keeps only rows whose
 * stock status is flagged for MRP availability. It then reads a comma-separated precondition
 * string and keeps either rows in warehouses allowed for MRP planning or rows in an explicitly
 * listed set of warehouse ids. Every step is a lazy LINQ Where, so the filtering runs only when
 * the caller enumerates the result.
 */
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.Args;
using IxbeNo.SCM.Common.BusinessEntity.STK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 采购配额：采购申请单--获取库存服务条件过滤扩展（可用量扩展）
    /// </summary>
    [Description("采购配额：采购申请单--获取库存服务条件过滤扩展")]
    public class PurAssortReqGetInvStock : AbstractGetInvStockPlugIn
    {
        /// <summary>
        /// 库存过滤扩展
        /// </summary>
        /// <param name="data"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public override IEnumerable<STK_Inventory> ApplyExtFilter(IEnumerable<STK_Inventory> data, GetInvStockDetailArg item)
        {
            //库存状态为不允许计入可用量不查询
            List<long> avStockStatusId = new List<long>();
            string sql = " select FSTOCKSTATUSID  from T_BD_STOCKSTATUS where FAVAILABLEMRP='1';";
            using (var reader = DBUtils.ExecuteReader(this.Ctx, sql))
            {
                while (reader.Read())
                {
                    avStockStatusId.Add(Convert.ToInt64(reader["FSTOCKSTATUSID"]));
                }
            }
            // If no stock status has the flag set, the list is empty and every row is dropped.
            data = data.Where(p => avStockStatusId.Contains(p.StockStatusId));
            //参数处理
            List<string> lParas = this.ServiceSet.PreCondition.Split(',').ToList();
            // PreCondition holds a boolean followed by warehouse ids. For example, "false,101,102"
            // gives IncludeSubStock false and stockList [101, 102]. Convert.ToBoolean throws if
            // the first element is not "True" or "False" text.
            bool IncludeSubStock = Convert.ToBoolean(lParas[0]);
            List<long> stockList = new List<long>();
            if (lParas.Count > 1)
            {
                for (int i = 1; i < lParas.Count; i++)
                {
                    stockList.Add(Convert.ToInt64(lParas[i]));
                }
            }

            // When the flag is true, any warehouse ids listed after it are ignored.
            if (IncludeSubStock)
            {
                List<long> avStockId = new List<long>();
                string sql1 = "select FStockId from t_BD_Stock where FALLOWMRPPLAN = '1';";
                using (var reader = DBUtils.ExecuteReader(this.Ctx, sql1))
                {
                    while (reader.Read())
                    {
                        avStockId.Add(Convert.ToInt64(reader["FSTOCKID"]));
                    }
                }
                //仓库为允许MRP计划
                data = data.Where(p => avStockId.Contains(p.StockId));
            }
            else
            {
                // If the precondition held only the flag, stockList is empty and no row survives.
                data = data.Where(p => stockList.Contains(p.StockId));
            }

            return data;
        }

    }
}
