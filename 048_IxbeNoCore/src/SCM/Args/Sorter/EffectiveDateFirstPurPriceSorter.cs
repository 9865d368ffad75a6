/*
 * Picks one purchase price. It prefers matched rows with a positive supplier master id, then takes
 * the one with the latest effective date.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.SCM.Args.Sorter
{
    public class EffectiveDateFirstPurPriceSorter : AbstractPurPriceSorter
    {
        public override PurPriceTempSqlResult GetPriceResultItemByRule(List<PurPriceTempSqlResult> matchResults, PurPriceArgs priceArgItem)
        {
            if (matchResults != null && matchResults.Count > 0)
            {
                List<PurPriceTempSqlResult> lstResults;
                // 优先取单据带供应商分配的记录
                var availableResults = matchResults.Where(p => p.SupplierMasterId > 0).ToList();
                // When no row has a supplier master id, all matched rows stay in play instead of
                // returning null.
                if (availableResults != null && availableResults.Count() > 0)
                {
                    lstResults = availableResults;
                }
                else
                {
                    lstResults = matchResults;
                }

                // OrderByDescending is a stable sort, so rows tied on EffectiveDate keep list
                // order and the earliest of them wins.
                return lstResults.OrderByDescending(p => p.EffectiveDate).FirstOrDefault();
            }

            return null;
        }
    }
}
