/*
 * Base rule for choosing one price among matched rows: by default it takes the first row in list
 * order, or null when the list is empty.
 */
namespace IxbeNo.Core.SCM.Args.Sorter
{
    using System.Collections.Generic;
    using System.Linq;

    public class AbstractPurPriceSorter
    {
        public virtual PurPriceTempSqlResult GetPriceResultItemByRule(List<PurPriceTempSqlResult> matchResults, PurPriceArgs priceArgItem)
        {
            return matchResults.FirstOrDefault<PurPriceTempSqlResult>();
        }
    }
}
