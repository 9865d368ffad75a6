/*
 * Adds available on-hand inventory to the MPS supply rows when the compute bill's Inventory flag
 * is set. It gathers distinct material master, supply organization and warehouse IDs from the
 * inherited regions. It passes them as table-valued parameters to a query that joins them against
 * inventory and keeps only positive, available, MRP-usable stock. It then loads the matching
 * inventory records and maps each one through the PLN_INVENTORY2MPSBILL convert rule into a new
 * supply row.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MPSScheduleCompute.PolicyImpl.GetSupplyDataPolicy
{
    /// <summary>
    /// 取库存数据
    /// </summary>
    public class GetInventoryDataPolicy : AbstractMPSSupplyDataPolicy
    {
        public override void GetData()
        {
            if (!Option.ComputeBillObject.GetDynamicValue<bool>("Inventory", false))
            {
                return;
            }
            var infMetadata = AppServiceContext.MetadataService.Load(this.Context, "STK_Inventory", true) as FormMetadata;
            StringBuilder filter = new StringBuilder();

            //涉及到的物料ID
            var materialIds = MaterialRegion.Select(x => x.GetDynamicValue<long>("MasterId", 0)).Distinct().ToArray();
            // Yields the table expression joined as {0} below; the name "@materialIds" must match
            // the SqlParam of the same name.
            var materialIdsParam = StringUtils.GetSqlWithCardinality(materialIds.Length, "@materialIds", 1, true);

            //涉及到的库存组织ID
            var orgIds = this.orgRegion.Select(x => x.GetDynamicValue<long>("SupplyOrgId_Id", 0)).Distinct().ToArray();
            var orgIdsParam = StringUtils.GetSqlWithCardinality(orgIds.Length, "@orgIds", 1, true);

            // 涉及到的仓库ID
            var stockIds = stockRegion.Select(x => x.GetDynamicValue<long>("StockId_Id", 0)).Distinct().ToArray();
            var stockIdsParam = StringUtils.GetSqlWithCardinality(stockIds.Length, "@stockIds", 1, true);
            // The query uses inner joins on all three sets, so an empty set could match nothing;
            // returning early skips the query.
            if (ListUtils.IsEmpty(materialIds) || ListUtils.IsEmpty(orgIds) || ListUtils.IsEmpty(stockIds))
            {
                return;
            }
            // DISTINCT keeps each inventory FID once, so LoadDataEx loads each record once and
            // each adds one supply row.
            filter.AppendFormat(
                @" SELECT DISTINCT A.FID from T_STK_INVENTORY A 
INNER JOIN T_BD_STOCKSTATUS S ON A.FSTOCKSTATUSID=S.FSTOCKSTATUSID 
INNER JOIN {0} B ON A.FMATERIALID=B.FID
INNER JOIN {1} ORG ON A.FSTOCKORGID = ORG.FID
INNER JOIN {2} STK ON A.FSTOCKID = STK.FID
WHERE S.FAVAILABLE=1 AND FBASEQTY>0 AND S.FAVAILABLEMRP=1", materialIdsParam, orgIdsParam, stockIdsParam
                );
            var param = new[]
            {
                new SqlParam("@materialIds", KDDbType.udt_inttable, materialIds),
                new SqlParam("@orgIds", KDDbType.udt_inttable, orgIds),
                new SqlParam("@stockIds", KDDbType.udt_inttable, stockIds),
            };

            var objs = MFGDataManagerUtil.LoadDataEx(Context, infMetadata.BusinessInfo.GetDynamicObjectType(), filter.ToString(), param).ToList();
            if (ListUtils.IsEmpty(objs))
            {
                return;
            }

            var rule = AppServiceContext.ConvertService.GetConvertRule(Context, "PLN_INVENTORY2MPSBILL");
            // Without the convert rule there is no field map, so no inventory supply is added.
            if (rule == null || rule.Rule == null)
            {
                return;
            }
            var fieldMap = MFGBillFieldLinkUtil.GetConvertRuleFieldMapHandle(Context, rule.Rule);

            foreach (var obj in objs)
            {
                var dc = new DynamicObject(this.SupplyDatas.DynamicCollectionItemPropertyType);
                MFGBillFieldLinkUtil.DoFieldMapping(fieldMap, dc, obj);
                // Every inventory row gets the same fixed supply date and priority -1, rather than
                // a bill-type priority as production orders get.
                dc["SupplyDate"] = new DateTime(1993, 8, 8);
                dc["Priority"] = -1;
                this.SupplyDatas.Add(dc);
            }
            WriteProgressData(string.Format("已加载库存供应{0}条记录.", objs.Count));
        }
    }
}
