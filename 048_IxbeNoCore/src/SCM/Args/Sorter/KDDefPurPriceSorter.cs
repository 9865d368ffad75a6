/*
 * Picks one purchase price in two stages. First it narrows to rows with a positive supplier master
 * id when any exist, then it prefers rows with a nonzero ToQty. Among those the smallest ToQty
 * wins, with the latest effective date breaking ties; otherwise the latest effective date decides.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.SCM.Args.Sorter
{
    public class KDDefPurPriceSorter : AbstractPurPriceSorter
    {
        public override PurPriceTempSqlResult GetPriceResultItemByRule(List<PurPriceTempSqlResult> matchResults, PurPriceArgs priceArgItem)
        {
            if (matchResults != null && matchResults.Count > 0)
            {
                List<PurPriceTempSqlResult> lstResults;
                // 优先取单据带供应商分配的记录
                var availableResults = matchResults.Where(p => p.SupplierMasterId > 0).ToList();
                if (availableResults != null && availableResults.Count() > 0)
                {
                    lstResults = availableResults;
                }
                else
                {
                    lstResults = matchResults;
                }

                // Example: ToQty values 0, 100 and 50 select the 50 row. When every ToQty is 0,
                // this stage is skipped.
                var moqResults = lstResults.Where(p => p.ToQty != 0);
                if (moqResults != null && moqResults.Count() > 0)
                {
                    return moqResults.OrderBy(p => p.ToQty).ThenByDescending(p => p.EffectiveDate).FirstOrDefault();
                }

                return lstResults.OrderByDescending(p => p.EffectiveDate).FirstOrDefault();
            }

            // Null or empty input returns null instead of throwing.
            return null;
        }
    }
}
