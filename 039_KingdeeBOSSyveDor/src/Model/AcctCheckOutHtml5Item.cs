/*
 * Carries a current year and period plus string-keyed AcctBookCheckOutItem entries, each with its
 * own year and period, as plain data with no logic.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Model
{
    public class AcctCheckOutHtml5Item
    {
        public int CurrentYear { get; set; }
        public int CurrentPeriod { get; set; }

        public IEnumerable<KeyValuePair<string, AcctBookCheckOutItem>> CheckOutItems { get; set; }

        public class AcctBookCheckOutItem
        {
            public int Year { get; set; }
            public int Period { get; set; }
        }
    }
}
