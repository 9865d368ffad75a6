/*
 * Finds which source form a bill number and entry id belong to. It counts matches in two
 * header/entry table pairs, one tagged 'PRD_MO' and one 'SUB_SUBREQORDER', and returns the tag of
 * the first result row with a positive count. The partial class also holds static members and a
 * node type for an order tree.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.App
{
    public partial class CommonService : ICommonService
    {
        public string GetSrcSplitBillFormId(Context ctx, string srcBillNo, long srcEntryId)
        {
            // Each branch of the union yields exactly one row carrying its count and a fixed form
            // id, so the query returns two rows even when nothing matches.
            string sqlStr = @"select count(1) as count, 'PRD_MO' as formid
                        from T_PRD_MO t1
                       inner join T_PRD_MOENTRY_Q t2
                          on t1.FID = t2.FID
                       where t1.FBILLNO = @BillNo
                         and t2.FENTRYID = @EntryId
                      union all
                      select count(1) as count, 'SUB_SUBREQORDER' as formid
                        from T_SUB_REQORDER t1
                       inner join T_SUB_REQORDERENTRY_A t2
                          on t1.FID = t2.FID
                       where t1.FBILLNO = @BillNo1
                         and t2.FENTRYID = @EntryId1";
            // The same two values are bound twice under distinct names, one pair for each branch
            // of the union.
            List<SqlParam> sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@BillNo", KDDbType.String, srcBillNo));
            sqlParam.Add(new SqlParam("@EntryId", KDDbType.Int64, srcEntryId));
            sqlParam.Add(new SqlParam("@BillNo1", KDDbType.String, srcBillNo));
            sqlParam.Add(new SqlParam("@EntryId1", KDDbType.Int64, srcEntryId));
            DynamicObjectCollection queryRet = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlStr, sqlParam.ToArray());
            if (queryRet.IsEmpty())
            {
                // An empty string is the "not found" result, both here and after the loop.
                return "";
            }

            foreach (DynamicObject item in queryRet)
            {
                // For example, counts of 0 for 'PRD_MO' and 1 for 'SUB_SUBREQORDER' skip the first
                // row and return 'SUB_SUBREQORDER'.
                if (item.GetDynamicValue<int>("count", 0) > 0)
                {
                    return item.GetDynamicValue<string>("formid", null);
                }
            }

            return "";
        }

        protected static Object BFObject = new Object();

        private static int inTimer = 0;

        /// <summary>
        /// One node of an order tree: the orders at a BOM position, its expand result, level and
        /// BOM entry id, and a RowId that is linked to its parent through ParentRowId.
        /// </summary>
        public class OrderChartNode
        {
            public List<DynamicObject> Orders = new List<DynamicObject>();
            public DynamicObject ExpandResult;
            public long BomLevel;
            public long BomEntryId;
            public string RowId;
            public string ParentRowId;
        }

        private static Dictionary<string, bool> status4Download = new Dictionary<string, bool>();
    }
}
