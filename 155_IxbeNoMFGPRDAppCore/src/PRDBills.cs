// IxbeNo.MFG.PRD.App.Core: loads whole PRD bills (a material list, an order ...) by their ids, with the form's metadata
// as 098's MetaDataService reads it and 098's BusinessDataReader; the members that hand bill objects back use it. Also
// the material-list heads that the feed and return bills fill their rows from.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.PRD.App.Core
{
    internal static class PRDBills
    {
        /// <summary>The bills of the form with the given ids, in a collection of the form's bill type.</summary>
        public static DynamicObjectCollection Load(Context ctx, string formId, IEnumerable<long> ids)
        {
            FormMetadata meta = (FormMetadata)new MetaDataService().Load(ctx, formId);
            DynamicObjectType type = meta.BusinessInfo.GetDynamicObjectType();
            object[] keys = ids.Distinct().Cast<object>().ToArray();
            DynamicObject[] bills = keys.Length == 0 ? new DynamicObject[0] : new BusinessDataReader(ctx).Load(keys, type, true);
            return new DynamicObjectCollection(type, null, bills);
        }

        /// <summary>
        /// The material lists of the order rows that bill rows name by order number and row (MoBillNo, MoEntrySeq), with the
        /// order and sales-order fields that 080's FeedMtrlEdit / ReturnMtrlEdit copy into the row (SetValueForSelectedMo),
        /// in the production organisation of the bill head when it has one.
        /// </summary>
        public static DynamicObjectCollection PPBomHeadsByOrderRows(Context ctx, List<DynamicObject> rows, DynamicObject head)
        {
            HashSet<string> keys = new HashSet<string>((rows ?? new List<DynamicObject>()).Select(r => Convert.ToString(r["MoBillNo"]) + "&" + Convert.ToInt32(r["MoEntrySeq"])));
            List<string> billNos = (rows ?? new List<DynamicObject>()).Select(r => Convert.ToString(r["MoBillNo"])).Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList();
            DynamicObjectCollection result = new DynamicObjectCollection(null);
            if (billNos.Count == 0)
            {
                return result;
            }
            long prdOrgId = head != null && head.DynamicObjectType.Properties.ContainsKey("PrdOrgId_Id") ? Convert.ToInt64(head["PrdOrgId_Id"]) : 0L;
            string sql = @"SELECT PP.FID, PP.FBILLNO, PP.FMOID, PP.FMOBILLNO, PP.FMOENTRYID, PP.FMOENTRYSEQ, PP.FMATERIALID, PP.FWORKSHOPID, PP.FPRDORGID,
MO.FBILLTYPE AS FMOTYPE, MO.FENTRUSTORGID, MOEA.FREQSRC AS REQSRC, MOE.FSALEORDERNO, MOE.FSALEORDERID AS SALEORDERID,
MOE.FSALEORDERENTRYID AS SALEORDERENTRYID, MOE.FSALEORDERENTRYSEQ AS SALEORDERENTRYSEQ
FROM T_PRD_PPBOM PP INNER JOIN T_PRD_MO MO ON MO.FID = PP.FMOID INNER JOIN T_PRD_MOENTRY MOE ON MOE.FENTRYID = PP.FMOENTRYID
INNER JOIN T_PRD_MOENTRY_A MOEA ON MOEA.FENTRYID = PP.FMOENTRYID
INNER JOIN TABLE(fn_StrSplit(@NOS, ',', 3)) SP ON SP.FID = PP.FMOBILLNO
WHERE @ORGID = 0 OR PP.FPRDORGID = @ORGID ORDER BY PP.FMOBILLNO, PP.FMOENTRYSEQ";
            foreach (DynamicObject item in DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                new SqlParam("@NOS", KDDbType.udt_varchartable, billNos.ToArray()), new SqlParam("@ORGID", KDDbType.Int64, prdOrgId)))
            {
                if (keys.Contains(Convert.ToString(item["FMOBILLNO"]) + "&" + Convert.ToInt32(item["FMOENTRYSEQ"])))
                {
                    result.Add(item);
                }
            }
            return result;
        }
    }
}
