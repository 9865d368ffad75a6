/*
 * Tells whether a form or table name is one of a fixed set of price-list names, for plugins that
 * must treat those specially. The comparison ignores case and first strips a leading T_ prefix.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.OuterFunc.CustomFunc
{
    /// <summary>
    /// 价格表,极少数插件内需要判断是否是价格表。之前都是硬编码类型名称，现在调整为插件自己判断
    /// </summary>
    public class PriceTable
    {
        public static List<string> PriceTableList
        {
            get
            {
                // A new list is built on every read, so a caller that changes the returned list
                // does not affect later checks.
                return new List<string> {
                    "PUR_PriceCategory",
                    "BD_SAL_PriceList",
                    "BD_ProfitCenterPrice"
                };
            }
        }

        public static bool Contains(string tableName)
        {
            // Example: "t_bd_sal_pricelist" upper-cases to start with T_, becomes
            // "bd_sal_pricelist", and then matches BD_SAL_PriceList. A null name throws here.
            if (tableName.ToUpperInvariant().StartsWith("T_"))
            {
                tableName = tableName.Substring(2);
            }
            foreach (var table in PriceTableList)
            {
                if (table.ToUpperInvariant() == tableName.ToUpperInvariant())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
