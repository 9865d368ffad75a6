/*
 * Holds the filter inputs for a stringency conversion log query: organizations, a date range,
 * lists of supplier, material and workshop ids, and an inspect type. The constructor fills
 * BaseQueryOption and OrgIds, and the other three lists start null.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.QM.ParamOption
{
    public class StringencyConvertLogQueryOption
    {
        public StringencyConvertLogQueryOption()
        {
            this.BaseQueryOption = new QueryOption();
            this.OrgIds = new List<long>();
        }

        public QueryOption BaseQueryOption { get; set; }

        public List<long> OrgIds { get; set; }

        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }

        public List<long> SupplierIds { get; set; }

        public List<long> MaterialIds { get; set; }

        public List<long> WorkShopIds { get; set; }

        public string InspectType { get; set; }
    }
}
