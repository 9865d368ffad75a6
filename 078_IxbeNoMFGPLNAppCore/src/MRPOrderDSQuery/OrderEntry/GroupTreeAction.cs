/*
 * Merges sibling rows of an already built tree that share material, aux property, BOM and MTO, and
 * writes the merged rows into bdOption.OdEntrys parent before child. odEntryGroups maps a row id
 * to the rows whose parent it is. AddOneTreeEntrys groups one level, lets GetOneTreeEntry fold
 * each group into its first row, and then follows that row's id to the next level. GetOneTreeEntry
 * rewrites odEntryGroups so the kept row owns the children of every row folded into it, and the
 * recursion then reads that list.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.Core.OrderDSState;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.OrderEntry
{
    public class GroupTreeAction
    {        
        /// <summary>整理 供需体明细合并</summary>
        public void AddOneTreeEntrys(Dictionary<string, List<DynamicObject>> odEntryGroups, List<DynamicObject> odEntryGroup, BuildDataOption bdOption, int level = -1)
        {
            // This uses the same depth cap as the build, so levels run from 0 to 29.
            if (level >= 29) { return; } level++;
            // Key example: material 5, aux 0, BOM 7 and MTO "M1" give "5|0|7|M1", and rows with
            // equal keys become one row.
            var gpItems = odEntryGroup.GroupBy(g =>
            {
                return string.Format("{0}|{1}|{2}|{3}",
                    g.GetDynamicValue<long>("MaterialId_Id"),
                    g.GetDynamicValue<long>("AuxPropId_Id"),
                    g.GetDynamicValue<long>("BomId_Id"),
                    g.GetDynamicValue<string>("MTONO")).Trim();
            }).ToList();
            foreach (var gpItem in gpItems)
            {
                // 栏目如果大于1个  则需要合并
                var newRowEntry = GetOneTreeEntry(odEntryGroups, gpItem, bdOption);
                bdOption.OdEntrys.Add(newRowEntry);

                //继续找下级信息
                var curRowId = newRowEntry.GetDynamicValue<string>("ROWID");
                if (odEntryGroups.TryGetValue(curRowId, out List<DynamicObject> subOdEntryGroup))
                {
                    AddOneTreeEntrys(odEntryGroups, subOdEntryGroup, bdOption, level);
                }
            }
        }

        /// <summary>
        /// The first row of the group is kept and returned; the other rows contribute only
        /// quantities, detail lines and children.
        /// </summary>
        private DynamicObject GetOneTreeEntry(Dictionary<string, List<DynamicObject>> odEntryGroups, IGrouping<string, DynamicObject> odEntryGroupItem, BuildDataOption bdOption)
        {
            var fRow = odEntryGroupItem.First();
            var odDetail = fRow.GetDynamicValue<DynamicObjectCollection>("Detail");

            int i = 1;  // 用来控制 保留器明细信息是否需要合并
            var dic = new Dictionary<string, decimal>();

            var rlDetailRow = new List<DynamicObject>();

            // 扩展数量字段可动态添加，直接获取号
            var currRowId = fRow.GetDynamicValue<string>("ROWID");
            foreach (var row in odEntryGroupItem)
            {
                #region 将同类 PLN_PLANORDER XXX类型数量 求和
                foreach (var tProperty in row.DynamicObjectType.Properties)
                {
                    // Every property whose name ends in "_Qty" is summed across the group, e.g.
                    // PLN_PLANORDER_Qty values of 3 and 4 give 7.
                    if (!tProperty.Name.EndsWith("_Qty")) { continue; } // 计算的是数量集合
                    var qty = row.GetDynamicValue<decimal>(tProperty.Name, 0);
                    if (dic.Keys.Contains(tProperty.Name))
                    {
                        dic[tProperty.Name] += qty;
                    }
                    else
                    {
                        dic.Add(tProperty.Name, qty);
                    }
                }
                #endregion
                var subRowId = row.GetDynamicValue<string>("ROWID");
                if (odEntryGroups.TryGetValue(subRowId, out List<DynamicObject> subOdEntryGroup))
                {
                    // 值继承
                    if (subRowId != currRowId)
                    {
                        // Children of folded rows are re-pointed to the kept row, and the kept
                        // row's own children are gathered as well.
                        subOdEntryGroup.ForEach(sub => sub.SetDynamicObjectItemValue("PARENTROWID", currRowId));
                    }
                    rlDetailRow.AddRange(subOdEntryGroup);
                }

                // 不是每行都有 详细的供需明细信息  20220321 等于把所有内容都放进去
                if (i <= 1) { odDetail = row.GetDynamicValue<DynamicObjectCollection>("Detail"); } // 1.本次计划 2.上次订单  3.本次订单 的供需明细信息         
                else
                {
                    // The kept row's Detail collection receives the detail lines of every later
                    // row in the group.
                    var preDetail = row.GetDynamicValue<DynamicObjectCollection>("Detail");
                    foreach (var dt in preDetail) { odDetail.Add(dt); }
                }
                i++;
            }

            if (!rlDetailRow.IsEmpty())
            {
                // The combined child list replaces the kept row's entry, which the caller looks up
                // right after this method returns.
                odEntryGroups[currRowId] = rlDetailRow;
            }

            foreach (var rItem in dic)
            {
                // Only positive sums are written, so a zero or negative total leaves the kept
                // row's own value in place.
                if (rItem.Value > 0)
                    fRow.SetDynamicObjectItemValue(rItem.Key, rItem.Value);
            }

            return fRow;
        }
    }
}
