/*
 * Restricts the list's query to the rows chosen by parameters passed in when the view is opened. A
 * required "filter" string is ANDed onto any filter the platform already built, and rows are
 * sorted by FSeq. Optional lists of ids and bill numbers are each de-duplicated, sent as
 * table-valued SQL parameters, and joined on, so only matching rows remain.
 */
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS;
using Kingdee.BOS.Core.SqlBuilder;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    [Description("生产备料子项明细列表插件")]
    public class PMPPBomList : AbstractListPlugIn
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            object filter = this.View.OpenParameter.GetCustomParameter("filter");
            if (filter == null)
            {
                // Without a caller-supplied filter the list must show nothing, so an always-false
                // condition is used instead of returning every row.
                e.FilterString = " 1=0 ";
                return;
            }
            // Keeps any existing filter, so "A" plus "B" becomes "A And B"; an empty existing
            // filter is replaced outright.
            e.FilterString = e.FilterString.IsNullOrEmptyOrWhiteSpace() ? filter.ToString() : e.FilterString + " And " + filter.ToString();
            e.AppendQueryOrderby("FSeq");

            var filterMOIds = this.View.OpenParameter.GetCustomParameter("filterMoIds");
            if (filterMOIds != null)
            {
                List<long> ids = filterMOIds as List<long>;
                if (!ids.IsEmpty())
                {
                    // Duplicates are dropped so each id appears once in the table parameter and
                    // the join does not multiply rows.
                    var parms = ids.Distinct().ToArray();
                    e.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FID",
                        ScourceKey = "FMOEntryId",
                        TableName = StringUtils.GetSqlWithCardinality(parms.Count(), "@sp_eid", 1, true),
                        TableNameAs = "sp_mofilter",
                    });
                    // The parameter name has to match the one built into TableName above.
                    e.SqlParams.Add(new Kingdee.BOS.SqlParam("@sp_eid", KDDbType.udt_inttable, parms));
                }
            }
            var filterMOBillNos = this.View.OpenParameter.GetCustomParameter("filterMOBillNos");
            if (filterMOBillNos != null)
            {
                List<string> ids = filterMOBillNos as List<string>;
                if (!ids.IsEmpty())
                {
                    // Same pattern for bill numbers. Its own parameter name and alias let both
                    // joins apply together, narrowing rows by both lists.
                    var parms = ids.Distinct().ToArray();
                    e.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FID",
                        ScourceKey = "FMOBILLNO",
                        TableName = StringUtils.GetSqlWithCardinality(parms.Count(), "@sp_eno", 3, true),
                        TableNameAs = "sp_mofilter2",
                    });
                    e.SqlParams.Add(new Kingdee.BOS.SqlParam("@sp_eno", KDDbType.udt_nvarchartable, parms));
                }
            }

        }
    }
}
