/*
 * Builds the flat, parent-linked rows of a supply-demand tree from reservation data held in a
 * BuildDataOption. AddOneTreeEntrys walks a list of demand records depth first, and each record
 * becomes one entry row. AddOneRowEntry totals that row's supply quantities;
 * AddOneRowDetailByEntry adds a demand line copied from the entry, and AddOneRowDetail adds one
 * line per reservation record. A reservation whose document matches a grouped demand key starts a
 * child level, linked through ROWID and PARENTROWID. Rows are appended to bdOption.OdEntrys parent
 * first, so children always follow their parent in the list.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App.Core.OrderDSState;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.MRPOrderDSQuery.OrderEntry
{
    public class BuildTreeAction
    {
        /// <summary>
        /// 根据依赖关系不停递归 生成数据
        /// </summary>
        /// <param name="odEntity"></param>
        /// <param name="rlDetail"></param>
        /// <param name="demInfoGroup"></param>
        /// <param name="bdOption"></param>
        public void AddOneTreeEntrys(Entity odEntity, Entity rlDetail, List<DynamicObject> demInfoGroup, BuildDataOption bdOption, int level = -1, string preRowId = "")
        {
            // level starts at -1, so the first call yields level 0. A call arriving with 29 or
            // more returns at once, so the deepest rows made have level 29, which also ends
            // recursion if demand keys lead back to themselves.
            if (level >= 29) { return; } level++;

            foreach (var demInfo in demInfoGroup)
            {
                // Each entry gets a fresh id, and its children receive it as preRowId and store it
                // in PARENTROWID.
                string curRowId = SequentialGuid.NewGuid().ToString();
                // 创建 本分录数据
                var odEntry = InitOneOdEntry(odEntity, level, curRowId, preRowId);

                // 根据 demInfo 创建 本分录明细行
                long dReserveLinkId = demInfo.GetDynamicValue<long>("ReserveLinkId", 0);

                // Reservation rows are looked up by the demand's ReserveLinkId, which is 0 when
                // absent; TryGetValue leaves rlIdInfoGroup null when there is no match.
                bdOption.RlIdInfoGroups.TryGetValue(dReserveLinkId, out List<DynamicObject> rlIdInfoGroup);
                AddOneRowEntry(odEntry, demInfo, rlIdInfoGroup, bdOption);

                // 20220809 本次计划与订单下达时间是成对出现， 且应展示在分录上          
                odEntry.SetDynamicObjectItemValue("ComputeNo", bdOption.SelEntry.GetDynamicValue<string>("MrpBillNo"));
                // Shown as bill number and sequence, e.g. RelationBillNo "A01" with RelationSeqNo
                // 2 gives "A01/2"; entries at every level carry the selected entry's numbers.
                odEntry.SetDynamicObjectItemValue("OdBillNo", string.Format("{0}/{1}", bdOption.SelEntry.GetDynamicValue<string>("RelationBillNo"), bdOption.SelEntry.GetDynamicValue<int>("RelationSeqNo")));
                odEntry.SetDynamicObjectItemValue("NeedDate", demInfo.GetDynamicValue<DateTime>("NeedDate"));

                // Only root rows take aux property, BOM and MTO from the selected entry; at any
                // level these three are overwritten below when reservation rows exist.
                if (level == 0)
                {
                    // 根节点 补充  物料、辅助属性  BOMid  MTO
                    odEntry.SetDynamicObjectItemValue("AuxPropId_Id", bdOption.SelEntry.GetDynamicValue<long>("AuxPropID_Id"));
                    odEntry.SetDynamicObjectItemValue("BomId_Id", bdOption.SelEntry.GetDynamicValue<long>("BomId_Id"));
                    odEntry.SetDynamicObjectItemValue("MTONO", bdOption.SelEntry.GetDynamicValue<string>("MTONO"));
                }

                // The entry is added before its children are built, which keeps the list in
                // parent-before-child order.
                bdOption.OdEntrys.Add(odEntry);
                var odDetailRows = odEntry.GetDynamicValue<DynamicObjectCollection>("Detail");

                // 在 AddOneRowEntry 方法中 rlIdInfoGroup 数据已经转移到 供需明细中
                if (rlIdInfoGroup.IsEmpty())
                {
                    // 没匹配到的 供需 结果， 提供半个空白行
                    AddOneRowDetailByEntry(rlDetail, odDetailRows, odEntry, bdOption);
                }
                // 保留器信息 有匹配到的 供需 结果
                if (!rlIdInfoGroup.IsEmpty())
                {
                    // 本次保留器的信息
                    var firstRlId = rlIdInfoGroup.First();  // 供需明细 需要的是 需求源单据的 计量单位、辅助属性、BomId   需求无这样的结果集
                    // These values come from the first reservation row's demand-side fields.
                    odEntry.SetDynamicObjectItemValue("AuxPropId_Id", firstRlId.GetDynamicValue<long>("DAuxpropId_Id"));
                    odEntry.SetDynamicObjectItemValue("BomId_Id", firstRlId.GetDynamicValue<long>("DBomId_Id"));
                    odEntry.SetDynamicObjectItemValue("MTONO", firstRlId.GetDynamicValue<string>("DMtoNo"));

                    // With matches, the detail list is one demand line copied from the entry
                    // followed by one line per reservation row; with no match it holds only the
                    // demand line.
                    AddOneRowDetailByEntry(rlDetail, odDetailRows, odEntry, bdOption); // 供需明细第一行 本次计划数量

                    // 生成 供需明细 行
                    var fSRCFORMID = demInfo.GetDynamicValue<string>("FSRCFORMID");
                    var fSRCINTERID = demInfo.GetDynamicValue<string>("FSRCINTERID");
                    var fSRCENTRYID = demInfo.GetDynamicValue<string>("FSRCENTRYID");
                    // A blank or "0" entry id becomes empty so that header-level links match, e.g.
                    // form F, bill 200, entry 0 gives "F|200|".
                    fSRCENTRYID = fSRCENTRYID.IsNullOrEmptyOrWhiteSpace() || fSRCENTRYID.Equals("0") ? string.Empty : fSRCENTRYID;
                    var ftrRela = string.Format("{0}|{1}|{2}", fSRCFORMID, fSRCINTERID, fSRCENTRYID);
                    foreach (var rlIdInfo in rlIdInfoGroup)
                    {
                        AddOneRowDetail(rlDetail, odDetailRows, rlIdInfo, bdOption); // 供需明细中的中间行
                        var rfDObjectTypeId = rlIdInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                        // Reservation rows without a document type still produce a detail line but
                        // never start a child level.
                        if (!rfDObjectTypeId.IsNullOrEmptyOrWhiteSpace())
                        {
                            // 同种类型 并且 同一张单据 的相同分录 供需体明细才会与需求源建立联系
                            var rfDBillId = rlIdInfo.GetDynamicValue<string>("DBillId");
                            var rfDBillEId = rlIdInfo.GetDynamicValue<string>("DBillEId");
                            rfDBillEId = rfDBillEId.IsNullOrEmptyOrWhiteSpace() || rfDBillEId.Equals("0") ? string.Empty : rfDBillEId;
                            var toRela = string.Format("{0}|{1}|{2}", rfDObjectTypeId, rfDBillId, rfDBillEId);
                            // The child key joins the reservation's document with the demand's
                            // source, e.g. "PLN_PLANORDER|100|3&F|200|". DemSrcInfoGroups is tried
                            // first, and PreSrcInfoGroups only when it has no entry for the key.
                            var fTrRelaWithResult = string.Format("{0}&{1}", toRela, ftrRela);
                            if (bdOption.DemSrcInfoGroups.TryGetValue(fTrRelaWithResult, out List<DynamicObject> subDemInfoGroup) || bdOption.PreSrcInfoGroups.TryGetValue(fTrRelaWithResult, out subDemInfoGroup))
                            {
                                // Children are built under curRowId, one level deeper, before the
                                // next reservation row is handled.
                                AddOneTreeEntrys(odEntity, rlDetail, subDemInfoGroup, bdOption, level, curRowId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>构建一行 供需体行</summary>
        private DynamicObject InitOneOdEntry(Entity odEntity, int level, string rowId, string preRowId)
        {
            // Creates an empty entry of the tree entity's type carrying its level, its own row id
            // and its parent row id; root rows have an empty PARENTROWID.
            var odEntry = new DynamicObject(odEntity.DynamicObjectType);
            odEntry.SetDynamicObjectItemValue("Level", level);
            odEntry.SetDynamicObjectItemValue("ROWID", rowId);
            odEntry.SetDynamicObjectItemValue("PARENTROWID", preRowId);
            if (preRowId.IsNullOrEmptyOrWhiteSpace())
            {
                odEntry.SetDynamicObjectItemValue("ROWEXPANDTYPE", 16);
            }
            else
            {
                odEntry.SetDynamicObjectItemValue("ROWEXPANDTYPE", 16);
            }
            return odEntry;
        }

        /// <summary>构建一行 供需体行</summary>
        private void AddOneRowEntry(DynamicObject odEntry, DynamicObject demInfo, List<DynamicObject> rlIdInfoGroup, BuildDataOption bdOption)
        {
            // Totals the reservation rows' DSupplyQty per document type under keys "<type>_Qty"
            // plus the grand total "SumSupply_Qty". It then copies the demand record onto the
            // entry, with those totals passed in the copy option. Plan and requirement orders
            // whose bill id is in HsPoIds or HsROIds are counted under an "O"-prefixed type.
            // Example: two PLN_PLANORDER rows of 10 and 5, only the first listed in HsPoIds, give
            // OPLN_PLANORDER_Qty 10, PLN_PLANORDER_Qty 5 and SumSupply_Qty 15.
            var sumSupply = 0m;
            Dictionary<string, decimal> dic = new Dictionary<string, decimal>();
            if (!rlIdInfoGroup.IsEmpty())
            {
                foreach (var rlIdInfo in rlIdInfoGroup)
                {
                    var rfDObjectTypeId = rlIdInfo.GetDynamicValue<string>("DObjectTypeId_Id");
                    // 在AddOneRowDetail方法中已将保留器单据分录 传到供需明细中
                    // 保留器类型的单据数据，应该放到供应里面
                    var rfDBillId = rlIdInfo.GetDynamicValue<string>("DBillId");
                    // A DBillId that is not a number parses to 0, and 0 is what gets looked up in
                    // the id sets.
                    long.TryParse(rfDBillId, out long rfiDBillId);
                    if (rfDObjectTypeId.EqualsIgnoreCase("PLN_PLANORDER") && bdOption.HsPoIds.Contains(rfiDBillId))
                    {
                        rfDObjectTypeId = string.Format("O{0}", "PLN_PLANORDER");
                    }
                    else if (rfDObjectTypeId.EqualsIgnoreCase("PLN_REQUIREMENTORDER") && bdOption.HsROIds.Contains(rfiDBillId))
                    {
                        rfDObjectTypeId = string.Format("O{0}", "PLN_REQUIREMENTORDER");
                    }
                    var supplyQty = rlIdInfo.GetDynamicValue<decimal>("DSupplyQty", 0);
                    var rfSupplyQty = string.Format("{0}_Qty", rfDObjectTypeId);

                    // 一个数据集合中加和

                    sumSupply += supplyQty;
                    if (dic.Keys.Contains(rfSupplyQty))
                    {
                        dic[rfSupplyQty] += supplyQty;
                    }
                    else
                    {
                        dic.Add(rfSupplyQty, supplyQty);
                    }
                }
            }

            // 20220321 当前本次计划订单下达
            dic.Add("SumSupply_Qty", sumSupply);

            // With no demand record, the totals are computed but not applied to the entry.
            if (!demInfo.IsNullOrEmpty())
            {
                // 根据 demInfo 创建 本分录明细行
                var optinoSetBillNo = OperateOption.Create();
                optinoSetBillNo.SetVariableValue("SupplyFormQtys", dic);  // 把当前参与计算的 汇总 供应 数量传进，由第一个行 计算
                odEntry.CopyPropertyValues(demInfo, DataUtils.GetEFieldValueCallback, optinoSetBillNo);
            }
        }

        /// <summary>通过 分录数据 构建一行 供需体明细行</summary>
        private DynamicObject AddOneRowDetailByEntry(Entity rlDetail, DynamicObjectCollection details, DynamicObject odEntry, BuildDataOption bdOption)
        {
            // Creates the demand line, which starts as "D". Properties are matched by name: a
            // detail property whose name has one extra leading character over an entry property of
            // the same type receives that value, e.g. DMaterialId from MaterialId. Read-only
            // properties, the primary key and unmatched names are skipped.
            var odDetailRow = new DynamicObject(rlDetail.DynamicObjectType);
            odDetailRow.SetDynamicObjectItemValue("DSupplyDemand", "D");  // 默认值  D

            // 应注意匹配 正确数据
            foreach (DynamicProperty to in odDetailRow.DynamicObjectType.Properties)
            {
                if (to.IsReadOnly || to.Equals(odDetailRow.DynamicObjectType.PrimaryKey))
                {
                    continue;
                }
                DynamicProperty outer = null;
                string reduceName = StringUtils.SubStr(to.Name, 1, to.Name.Length - 1);  // 去 前缀 "D"
                if (!odEntry.DynamicObjectType.Properties.TryGetValue(reduceName, out outer) || outer.PropertyType != to.PropertyType)
                {
                    continue;
                }
                var fromValue = outer.GetValue(odEntry);
                // Boolean targets take a bool as is. Any other value is parsed from text as a
                // whole number and becomes true only when above zero, so null or unparsable text
                // gives false.
                if (string.Equals(to.PropertyType.Name, "Boolean"))
                {
                    if (fromValue is Boolean)
                    {
                        to.SetValue(odDetailRow, fromValue);
                    }
                    else
                    {
                        long.TryParse(fromValue as string, out long outerVal);
                        to.SetValue(odDetailRow, outerVal > 0);
                    }
                }
                else
                {
                    to.SetValue(odDetailRow, fromValue);
                }
            }

            // The line goes straight into the entry's own Detail collection, so no further step is
            // needed to show it in the tree.
            details.Add(odDetailRow);
            return odDetailRow;
        }

        /// <summary>构建一行 供需体明细行</summary>
        private DynamicObject AddOneRowDetail(Entity rlDetail, DynamicObjectCollection details, DynamicObject rlIdInfo, BuildDataOption bdOption)
        {
            // Makes one detail line from a reservation row. STK_Inventory rows are marked "I" and
            // all other types "S", and the remaining fields are copied with the D-field callback.
            var odDetailRow = new DynamicObject(rlDetail.DynamicObjectType);
            var rfDObjectTypeId = rlIdInfo.GetDynamicValue<string>("DObjectTypeId_Id");
            // 20220228 当前参与计算 便利一圈只能看到 供应， 这里或许可修改为固定 "S" 并在引出处 添加  D标准需求
            var rfSupplyDemand = rfDObjectTypeId.EqualsIgnoreCase("STK_Inventory") ? "I" : "S";  // 库存类型： 库存数据行；供应类型 S供应数据行
            odDetailRow.SetDynamicObjectItemValue("DSupplyDemand", rfSupplyDemand);
            odDetailRow.CopyPropertyValues(rlIdInfo, DataUtils.GetDFieldValueCallback);

            details.Add(odDetailRow);
            return odDetailRow;
        }
    }
}
