/*
 * Checks whether a supplier, given by its key, is set up for VMI business. It loads the supplier
 * form from the cache with two filters, one on the supplier id and one on the VMI flag in the
 * business-info entity. It returns true only when at least one row matches.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App
{
    public static class MFGSupplyVmiUtil
    {
        /// <summary>
        /// 验证供应商是否VMI管理供应商
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyPkId">供应商PkID</param>
        /// <returns></returns>
        public static bool GetSupplyVmiValue(Context ctx, object supplyPkId)
        {
            List<SelectorItemInfo> selList = new List<SelectorItemInfo>()
            {
              new SelectorItemInfo("FNumber"),
            };
            long supplierId;
            // A key whose text does not parse as a long, such as "abc", returns false before any
            // query is run.
            if (!long.TryParse(supplyPkId.ToString(), out supplierId))
            {
                return false;
            }
            OQLFilter filter = new OQLFilter();
            filter.Add(new OQLFilterHeadEntityItem() { FilterString = string.Format(" FSUPPLIERID = {0} ", supplierId) });
            filter.Add(new OQLFilterHeadEntityItem() { EntityKey = "FBusinessInfo", FilterString = " FVmiBusiness = '1' " });

            var supplyData = AppServiceContext.ViewService.LoadFromCache(ctx, "BD_Supplier", selList, filter);
            // Only FNumber is selected because the method only tests whether a matching row
            // exists.
            if (supplyData != null && supplyData.Count() > 0)
            {
                return true;
            }

            return false;
        }        

    }
}
