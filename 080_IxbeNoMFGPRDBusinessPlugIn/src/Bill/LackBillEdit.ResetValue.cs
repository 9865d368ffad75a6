/*
 * Refreshes grouped lack-bill entries from their source documents and collects the entries that no
 * longer match anything. Source rows are first indexed by bill Id and then by detail Id; for type
 * "C" both levels use the row's own Id, and for other types the second level uses qualifying
 * tree-entry Ids. Each target group is then looked up at both levels. Unmatched groups go to
 * removeEntrys, while matched entries get material, BOM, unit and MTO values from the first source
 * row. Quantity and plan dates are copied per bill type.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class LackBillEdit : AbstractBillPlugIn
    {
        /// <summary>
        /// The caller owns removeEntrys and must pass a non-null list, which this method only
        /// appends to. billType must be non-null, because Equals is called on it directly.
        /// </summary>
        private void ResetValue(Dictionary<long, Dictionary<long, List<DynamicObject>>> targetBillDatas, IEnumerable<DynamicObject> sourceBillDatas, string billType, List<DynamicObject> removeEntrys)
        {
            // With no targets or no sources there is nothing to match, so nothing is removed
            // either.
            if (ListUtils.IsEmpty(targetBillDatas) || ListUtils.IsEmpty(sourceBillDatas))
            {
                return;
            }
            Dictionary<long, Dictionary<long, List<DynamicObject>>> lackSourceBillDatasDict = new Dictionary<long, Dictionary<long, List<DynamicObject>>>();
            if (billType.Equals("C"))
            {
                // Both grouping levels key on the same "Id", so each inner map has one key equal
                // to its outer key. For example, rows with Id 100 give {100: {100: rows}}, and
                // only target details keyed 100 under bill 100 can match.
                lackSourceBillDatasDict = sourceBillDatas.GroupBy(i => i.GetDynamicValue<long>("Id")).ToDictionary(k => k.Key, v => v.GroupBy(dv => dv.GetDynamicValue<long>("Id")).ToDictionary(dgk => dgk.Key, dgv => dgv.ToList()));
            }
            else
            {
                lackSourceBillDatasDict = sourceBillDatas.GroupBy(i => i.GetDynamicValue<long>("Id")).ToDictionary(k => k.Key, v =>
                {
                    // Only the first row of each bill group supplies TreeEntity.
                    DynamicObjectCollection treeEntitys = v.FirstOrDefault().GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
                    if (ListUtils.IsEmpty(treeEntitys))
                    {
                        return null;
                    }
                    // Keeps tree rows whose PRODUCTTYPE is "1" and ISSUSPEND is "0". If none
                    // remain, the bill maps to null rather than to an empty map.
                    IEnumerable<DynamicObject> produceEntrys = treeEntitys.ToList().Where(i => i.GetDynamicValue<string>("PRODUCTTYPE") == "1" && i.GetDynamicValue<string>("ISSUSPEND") == "0");
                    if (ListUtils.IsEmpty(produceEntrys))
                    {
                        return null;
                    }
                    return produceEntrys.GroupBy(i => i.GetDynamicValue<long>("Id")).ToDictionary(sk => sk.Key, sv => sv.ToList());
                });
            }
            // These status codes are passed unchanged to CompareStatus for types "A" and "B".
            List<string> lackTypes = new List<string>()
            {
                "1",
                "2",
                "3",
                "4",
                "5"
            };
            foreach (var targetBill in targetBillDatas)
            {
                Dictionary<long, List<DynamicObject>> sourceBillDetails = new Dictionary<long, List<DynamicObject>>();
                // A target bill with no source bill of the same Id has every entry, across all its
                // details, queued for removal.
                if (!lackSourceBillDatasDict.TryGetValue(targetBill.Key, out sourceBillDetails))
                {
                    removeEntrys.AddRange(targetBill.Value.Values.SelectMany(i => i));
                    continue;
                }
                // A bill that is present but has an empty or null detail map is handled like a
                // missing one.
                if (ListUtils.IsEmpty(sourceBillDetails))
                {
                    removeEntrys.AddRange(targetBill.Value.Values.SelectMany(i => i));
                    continue;
                }
                foreach (var targetBillDetail in targetBill.Value)
                {
                    List<DynamicObject> sourceMaterials = new List<DynamicObject>();
                    if (!sourceBillDetails.TryGetValue(targetBillDetail.Key, out sourceMaterials))
                    {
                        removeEntrys.AddRange(targetBillDetail.Value);
                        continue;
                    }
                    // When several source rows share a detail Id, only the first one supplies
                    // values.
                    var sourceMaterial = sourceMaterials.FirstOrDefault();
                    foreach (var targetEntry in targetBillDetail.Value)
                    {
                        targetEntry.SetDynamicObjectItemValue("MaterialId_Id", sourceMaterial.GetDynamicValue<long>("MaterialId_Id"));
                        targetEntry.SetDynamicObjectItemValue("OrderBomId_Id", sourceMaterial.GetDynamicValue<long>("BomId_Id"));
                        targetEntry.SetDynamicObjectItemValue("UnitID_Id", sourceMaterial.GetDynamicValue<long>("UnitID_Id"));
                        targetEntry.SetDynamicObjectItemValue("MTONOM", sourceMaterial.GetDynamicValue<string>("MTONo"));
                        switch (billType)
                        {
                            case "A":
                            case "B":
                                targetEntry.SetDynamicObjectItemValue("Qty", sourceMaterial.GetDynamicValue<decimal>("Qty"));
                                targetEntry.SetDynamicObjectItemValue("PlanStartDate", sourceMaterial.GetDynamicValue<DateTime>("PlanStartDate"));
                                targetEntry.SetDynamicObjectItemValue("PlanFinishDate", sourceMaterial.GetDynamicValue<DateTime>("PlanFinishDate"));
                                // The status comparison runs only after the fields above are
                                // written, so an entry may be both updated and queued by it.
                                CompareStatus(sourceMaterial.GetDynamicValue<string>("Status"), lackTypes, string.Empty, targetEntry, removeEntrys);
                                break;
                            case "C":
                                // Type "C" takes remaining quantity, demand date and firm finish
                                // date in place of Qty and the plan dates.
                                targetEntry.SetDynamicObjectItemValue("Qty", sourceMaterial.GetDynamicValue<decimal>("ReMainQty"));
                                targetEntry.SetDynamicObjectItemValue("PlanStartDate", sourceMaterial.GetDynamicValue<DateTime>("DemandDate"));
                                targetEntry.SetDynamicObjectItemValue("PlanFinishDate", sourceMaterial.GetDynamicValue<DateTime>("FirmFinishDate"));
                                break;
                            // Other bill types get only the four common fields set above.
                            default:
                                break;
                        }
                    }
                }
            }
        }
    }
}
