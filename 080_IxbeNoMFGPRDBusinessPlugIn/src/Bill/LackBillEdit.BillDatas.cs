/*
 * Loads bills of a given form for a set of IDs and appends them to a shared dictionary under a key
 * "A", "B" or "C". The key chooses which organisation field must be 0 or the view's production
 * organisation, and whether a cancel or closed status is checked. For "C", each row's material is
 * switched to the material that the production organisation uses for the same master ID.
 * ResetEntryDatas then reads the filled dictionary and groups the pushed entry rows by order type,
 * MoId and MoEntryId. It passes each key's bills and groups to ResetValue, and every removed entry
 * is collected into one list.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	/// <summary>
	/// 缺料分析单表单插件
	/// </summary>
	public partial class LackBillEdit : AbstractBillPlugIn
	{
        // 获取单据数据
        private void GetBillDatas(String formId, List<SelectorItemInfo> selectors, IEnumerable<Object> fid, String dicKey, Dictionary<String, List<DynamicObject>> billDatas)
        {
            OQLFilter oQLFilter = new OQLFilter();
            // Production organisation on the current view; every filter below accepts rows whose
            // organisation field is 0 or this value.
            long prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0L, null);
            // Any key other than "A", "B" or "C" adds no head filter item, so Load runs with an
            // empty filter.
            if (dicKey == "A")
            {
                // Example: fid {101,102} and prdOrgId 1 give "FPrdOrgId IN (0,1) AND FID IN
                // (101,102) AND FCANCELSTATUS = 'A'".
                oQLFilter.Add(new OQLFilterHeadEntityItem()
                {
                    FilterString = $"FPrdOrgId IN (0,{prdOrgId}) AND FID IN ({String.Join(",", fid)}) AND FCANCELSTATUS = 'A'"
                });
            }
            else if (dicKey == "B")
            {
                oQLFilter.Add(new OQLFilterHeadEntityItem()
                {
                    FilterString = $"FSubOrgId IN (0,{prdOrgId}) AND FID IN ({String.Join(",", fid)}) AND FCANCELSTATUS = 'A'"
                });
            }else if (dicKey == "C")
            {
                // Key "C" checks FISCLOSED against the supply organisation instead of the cancel
                // status.
                oQLFilter.Add(new OQLFilterHeadEntityItem()
                {
                    FilterString = $"FSupplyOrgId IN (0,{prdOrgId}) AND FID IN ({String.Join(",", fid)}) AND FISCLOSED = 'A'"
                });
            }
            var billDataObjects = BusinessDataServiceHelper.Load(this.Context, formId, selectors, oQLFilter);
            // On a null result billDatas is left untouched, so the key may stay absent for later
            // readers.
            if (billDataObjects == null)
            {
                return;
            }

            // 替代主物料变更处理
            if (dicKey == "C")
            {
                // Groups the loaded rows by the master ID of their material ("msterID" as
                // written), so several rows sharing a master are changed together.
                var changeMaterialDic = billDataObjects.GroupBy(i => i.GetDynamicValue<DynamicObject>("MaterialId")
                    .GetDynamicValue<long>("msterID"))
                    .ToDictionary(i => i.Key, v => v.ToList());
                var changePrdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0L, null);
                // Looks up, in BD_MATERIAL, the material rows owned by the production organisation
                // for the collected master IDs; the master IDs are passed in as a table parameter
                // and joined rather than listed inline.
                var querySqlBuilderParameter = new QueryBuilderParemeter
                {
                    FormId = "BD_MATERIAL",
                    SelectItems = SelectorItemInfo.CreateItems("FMaterialId,FMasterId"),
                    FilterClauseWihtKey = "FUseOrgId=@FUseOrgId",
                    ExtJoinTables = {
                        new ExtJoinTableDescription()
                        {
                            // Joins the table-valued parameter's FID column to the material's
                            // FMasterId, so only materials of those masters are returned.
                            FieldName = "FID",
                            ScourceKey = "FMasterId",
                            TableName =StringUtils.GetSqlWithCardinality(changeMaterialDic.Keys.Distinct().Count(),"@id",1,true),
                            TableNameAs="ts",
                        }
                    }
                };
                // The dictionary keys are already unique, so Distinct here does not change the ID
                // list.
                var parameters = new List<SqlParam>() {
                    new SqlParam("@FUseOrgId", KDDbType.Int64 , changePrdOrgId),
                    new SqlParam("@id", KDDbType.udt_inttable, changeMaterialDic.Keys.Distinct().ToArray() )
                };
                var changeBills = QueryServiceHelper.GetDynamicObjectCollection(this.Context, querySqlBuilderParameter
                    , parameters);
                if (!ListUtils.IsEmpty(changeBills))
                {
                    // If the organisation has no matching material, the "C" rows keep their
                    // original material.
                    var changeDic = changeBills.GroupBy(i => i.GetDynamicValue<long>("FMasterId"))
                        .ToDictionary(i => i.Key, v => v.FirstOrDefault().GetDynamicValue<long>("FMaterialId"));
                    // changeDic keeps only the first material row per master, so if the
                    // organisation has several materials under one master, the others are ignored.
                    foreach (var item in changeDic)
                    {
                        List<DynamicObject> entryDatas = new List<DynamicObject>();
                        if (changeMaterialDic.TryGetValue(item.Key, out entryDatas))
                        {
                            entryDatas.ForEach(i => {
                                // Sets the new material ID and clears the loaded reference object,
                                // so the row no longer carries the old material's data.
                                i.SetDynamicObjectItemValue("MaterialId_Id", item.Value);
                                i.SetDynamicObjectItemValue("MaterialId", null);
                            });
                        }
                    }
                }
            }
            List<DynamicObject> dynamics = new List<DynamicObject>();
            // Repeated calls with the same key add to the existing list, so bills loaded in
            // several batches accumulate under one key.
            if (billDatas.TryGetValue(dicKey, out dynamics))
            {
                billDatas[dicKey].AddRange(billDataObjects);
            }
            else
            {
                billDatas.Add(dicKey, billDataObjects.ToList());
            }
        }
        /// <summary>
        /// 重置品目分录的值
        /// </summary>
        /// <param name="billDatas"></param>
        /// <param name="pushEntryDatas"></param>
        /// <param name="removeEntrys"></param>
        private void ResetEntryDatas(Dictionary<String, List<DynamicObject>> billDatas, IEnumerable<DynamicObject> pushEntryDatas, out List<DynamicObject> removeEntrys)
        {
            // removeEntrys is always a fresh non-null list, even when the early return below is
            // taken.
            removeEntrys = new List<DynamicObject>();
            if (ListUtils.IsEmpty(pushEntryDatas) || ListUtils.IsEmpty(billDatas)) { return; }

            // Projects each pushed entry to its order type and order IDs, keeping the row itself
            // for ResetValue.
            var pushBtEntryDatas = pushEntryDatas.Select(i => new
            {
                BillType = i.GetDynamicValue<String>("SelOrderType"),
                MoId = i.GetDynamicValue<long>("MoId"),
                MoEntryId = i.GetDynamicValue<long>("MoEntryId"),
                EntryData = i
            });

            foreach (var item in billDatas)
            {
                // Keys are upper-cased for matching, but the original key still indexes billDatas.
                switch (item.Key.ToUpperInvariant())
                {
                    case "A":
                        // Builds MoId → MoEntryId → pushed rows for this order type. Example:
                        // pushed rows (A,10,1), (A,10,2) and (B,10,1) give, for "A", {10: {1:
                        // [r1], 2: [r2]}}.
                        var moEntryIdKeyc = pushBtEntryDatas.Where(p => p.BillType.Equals(item.Key.ToUpperInvariant())).GroupBy(i => i.MoId).ToDictionary(k => k.Key, v =>
                            v.GroupBy(g => g.MoEntryId)
                           .ToDictionary(gk => gk.Key, gv => gv.Select(gvs => gvs.EntryData).ToList()));
                        ResetValue(moEntryIdKeyc, billDatas[item.Key], item.Key.ToUpperInvariant(), removeEntrys);
                        break;
                    case "B":
                        var moEntryIdKeyd = pushBtEntryDatas.Where(p => p.BillType.Equals(item.Key.ToUpperInvariant())).GroupBy(i => i.MoId).ToDictionary(k => k.Key, v =>
                            v.GroupBy(g => g.MoEntryId)
                           .ToDictionary(gk => gk.Key, gv => gv.Select(gvs => gvs.EntryData).ToList()));
                        ResetValue(moEntryIdKeyd, billDatas[item.Key], item.Key.ToUpperInvariant(), removeEntrys);
                        break;
                    case "C":
                        var moEntryIdKeye = pushBtEntryDatas.Where(p => p.BillType.Equals(item.Key.ToUpperInvariant())).GroupBy(i => i.MoId).ToDictionary(k => k.Key, v =>
                            v.GroupBy(g => g.MoEntryId)
                           .ToDictionary(gk => gk.Key, gv => gv.Select(gvs => gvs.EntryData).ToList()));
                        ResetValue(moEntryIdKeye, billDatas[item.Key], item.Key.ToUpperInvariant(), removeEntrys);
                        break;
                    // Keys other than A, B or C are skipped, so their bills are never reset.
                    default:
                        break;
                }
            }
        }
    }

}
