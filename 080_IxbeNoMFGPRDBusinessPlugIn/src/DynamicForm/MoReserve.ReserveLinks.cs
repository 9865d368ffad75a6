/*
 * Builds and maintains the reserve link rows of the MoReserve form from the supply rows the user
 * has ticked. GetReserveLinkData asks MoReserveServiceHelper for the reserve links of the selected
 * supply and PPBOM rows. It rebuilds the reserve entry and the source-reserve entry, writing one
 * row into each per returned supply entry. SumReserveDatas works on the same reserve entry: it
 * folds rows that share a demand line and a supply match key into a single row.
 * CalPPBOMAllocateQty reads each reserve row's NBASERSUPPLYQTY against BASERSUPPLYQTY and writes
 * the summed difference onto the matching rows of the class's ppbomDatas collection.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.QM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MoReserve : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 获取指定提供数据的预留数据
        /// </summary>
        /// <param name="isSelectPPBOMDatas"></param>
        private void GetReserveLinkData(List<DynamicObject> isSelectPPBOMDatas)
        {
            //获取需要预留的集合
            DynamicObjectCollection supplyDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SupplyEntity", null);

            // Only supply rows whose SIsSelect checkbox is ticked take part; the query is deferred
            // and is evaluated again at each use below.
            IEnumerable<DynamicObject> isSelectSupplyDatas = supplyDatas.Where(w => w.GetDynamicValue<bool>("SIsSelect", false));
            if (ListUtils.IsEmpty(isSelectSupplyDatas))
            {
                // Returning here, before the entries are cleared, leaves the reserve rows from any
                // earlier run in place when nothing is ticked.
                return;
            }

            // Each returned object is one reserve header: its own fields hold the demand side
            // (bill numbers, material, reserve type, demand ids), and its Entity collection holds
            // the supply lines linked to it.
            List<DynamicObject> reserveLinkData = MoReserveServiceHelper.GetReserveLinkDatasBySupplyData(base.Context, isSelectSupplyDatas.ToList(), isSelectPPBOMDatas);
            //处理预留业务类型为：创建生产订单的预留关系数据
            DynamicObjectCollection reserveDatas = this.View.Model.GetEntityDataObject(this.reserveEntity);
            // Both entries are rebuilt from scratch on every call, so rows added or edited earlier
            // are discarded.
            reserveDatas.Clear();
            DynamicObjectCollection srcReserveDatas = this.View.Model.GetEntityDataObject(this.srcReserveEntity);
            // The source-reserve entry mirrors the reserve entry row for row, with its field names
            // carrying an extra S prefix.
            srcReserveDatas.Clear();

            // When the service returns no links, both entries stay empty and the method ends
            // before the view refresh at its end.
            if (ListUtils.IsEmpty<DynamicObject>(reserveLinkData))
            {
                return;
            }
            // One reserve row and one source-reserve row are written for every supply entry of
            // every header, so a header with three supply lines yields three rows in each entry.
            foreach (DynamicObject item in reserveLinkData)
            {
                // The Entity collection is read without a null check, so every returned header is
                // expected to carry it.
                List<DynamicObject> entryDatas = item.GetDynamicValue<DynamicObjectCollection>("Entity", null).ToList();

                foreach (DynamicObject supplyEntry in entryDatas)
                {
                    // 创建预留关系分录
                    base.Model.CreateNewEntryRow(this.reserveEntity, -1);
                    // The index is read back as the entry's current row, which relies on
                    // CreateNewEntryRow with -1 appending the row and making it current.
                    int index = this.View.Model.GetEntryCurrentRowIndex("FReserveEntity");
                    DynamicObject newReserveRow = this.View.Model.GetEntityDataObject(this.reserveEntity, index);
                    // 创建源数据预留关系分录
                    base.Model.CreateNewEntryRow(this.srcReserveEntity, -1);
                    // The source-reserve row is located the same way, through that entry's own
                    // current row index.
                    int srcReserveRowIndex = this.View.Model.GetEntryCurrentRowIndex("FSrcReserveEntity");
                    DynamicObject newSrcReserveRow = this.View.Model.GetEntityDataObject(this.srcReserveEntity, srcReserveRowIndex);

                    // The fields that follow come from one of two places: header-level values are
                    // read from item and repeated on every row of that header, and line-level
                    // values are read from supplyEntry.
                    string srcBillNo = item.GetDynamicValue<string>("SrcBillNo", null);
                    newReserveRow.SetDynamicObjectItemValue("SRCBILLNO", srcBillNo);
                    newSrcReserveRow.SetDynamicObjectItemValue("SSRCBILLNO", srcBillNo);

                    // 父级单据编号
                    string parentBillNo = item.GetDynamicValue<string>("ParentBillNO", null);
                    newReserveRow.SetDynamicObjectItemValue("PARENTBILLNO", parentBillNo);
                    newSrcReserveRow.SetDynamicObjectItemValue("SPARENTBILLNO", parentBillNo);

                    // 需求单据编号
                    string demandBillNo = item.GetDynamicValue<string>("DemandBillNO", null);
                    newReserveRow.SetDynamicObjectItemValue("DemandBillNO", demandBillNo);
                    newSrcReserveRow.SetDynamicObjectItemValue("SDEMANDBILLNO", demandBillNo);
                    
                    //需求物料编码
                    long demandMaterialId = item.GetDynamicValue<long>("Material_Id", 0L);
                    newReserveRow.SetDynamicObjectItemValue("RMtrlId_Id", demandMaterialId);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRMtrlId_Id", demandMaterialId);

                    // 需求辅助属性
                    long supplyAuxpropId = supplyEntry.GetDynamicValue<long>("SupplyAuxpropID_ID", 0L);
                    newReserveRow.SetDynamicObjectItemValue("RAuxpropID_ID", supplyAuxpropId);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRAuxpropID_ID", supplyAuxpropId);

                    // 需求MTOno
                    string supplyMtoNo = supplyEntry.GetDynamicValue<string>("SupplyMtoNO", null);
                    newReserveRow.SetDynamicObjectItemValue("RMTONO", supplyMtoNo);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRMTONO", supplyMtoNo);

                    // 需求bomid
                    long supplyBomId = supplyEntry.GetDynamicValue<long>("SupplyBomID_Id", 0L);
                    newReserveRow.SetDynamicObjectItemValue("RBomID_Id", supplyBomId);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRBomID_Id", supplyBomId);

                    // 需求仓库
                    long supplyStockId = supplyEntry.GetDynamicValue<long>("SupplyStockID_Id", 0L);
                    newReserveRow.SetDynamicObjectItemValue("RStockId_Id", supplyStockId);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRStockId_Id", supplyStockId);

                    // 需求库位
                    long supplyStockLocId = supplyEntry.GetDynamicValue<long>("SupplyStockLocID_ID", 0L);
                    newReserveRow.SetDynamicObjectItemValue("RSTOCKLOCID_ID", supplyStockLocId);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRSTOCKLOCID_ID", supplyStockLocId);

                    // 批号id
                    long supplyLotId = supplyEntry.GetDynamicValue<long>("SupplyLot_Id", 0L);
                    newReserveRow.SetDynamicObjectItemValue("RLot_Id", supplyLotId);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRLot_Id", supplyLotId);

                    //批号
                    DynamicObject supplyLot = supplyEntry.GetDynamicValue<DynamicObject>("SupplyLot", null);
                    newReserveRow.SetDynamicObjectItemValue("RLot", supplyLot);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRLot", supplyLot);

                    // 批号编码
                    string supplyLotText = supplyEntry.GetDynamicValue<string>("SupplyLot_Text", null);
                    newReserveRow.SetDynamicObjectItemValue("RLot_Text", supplyLotText);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRLot_Text", supplyLotText);

                    // 需求项目号
                    string supplyProjectNo = supplyEntry.GetDynamicValue<string>("SupplyProjectNO", null);
                    newReserveRow.SetDynamicObjectItemValue("RSUPPLYPROJECTNO", supplyProjectNo);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRSUPPLYPROJECTNO", supplyProjectNo);

                    // 供给组织
                    long supplyOrgId = supplyEntry.GetDynamicValue<long>("SupplyOrgId_Id", 0L);
                    // Supply organisation and supply date are written only to the reserve row; the
                    // source-reserve row gets no counterpart for them.
                    newReserveRow.SetDynamicObjectItemValue("SupplyOrgId_Id", supplyOrgId);

                    // 供给日期
                    DateTime supplyDate = supplyEntry.GetDynamicValue<DateTime>("SupplyDate", default(DateTime));
                    newReserveRow.SetDynamicObjectItemValue("SupplyDate", supplyDate);

                    // 预留类型
                    string reserveType = item.GetDynamicValue<string>("ReserveType", null);
                    newReserveRow.SetDynamicObjectItemValue("RESERVETYPE", reserveType);
                    // NRESERVETYPE starts as a copy of RESERVETYPE, so the original value stays
                    // available next to the one that may later be changed.
                    newReserveRow.SetDynamicObjectItemValue("NRESERVETYPE", reserveType);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRESERVETYPE", reserveType);

                    // The supply line's base unit is stored in the demand-unit fields of both
                    // rows.
                    long baseSupplyUnitId = supplyEntry.GetDynamicValue<long>("BaseSupplyUnitID_Id", 0L);
                    newReserveRow.SetDynamicObjectItemValue("BASEDEMANDUNITID_Id", baseSupplyUnitId);
                    newSrcReserveRow.SetDynamicObjectItemValue("SBASEDEMANDUNITID_Id", baseSupplyUnitId);

                    // 基本需求数量
                    decimal baseDemandQty = item.GetDynamicValue<decimal>("BaseDemandQty", 0m);
                    newReserveRow.SetDynamicObjectItemValue("BASEDEMANDQTY", baseDemandQty);
                    newSrcReserveRow.SetDynamicObjectItemValue("SBASEDEMANDQTY", baseDemandQty);

                    // 基本供给数量
                    decimal baseSupplyQty = supplyEntry.GetDynamicValue<decimal>("BaseSupplyQty", 0m);
                    newReserveRow.SetDynamicObjectItemValue("BASERSUPPLYQTY", baseSupplyQty);
                    // NBASERSUPPLYQTY starts equal to BASERSUPPLYQTY, so the difference
                    // CalPPBOMAllocateQty sums for a fresh row is zero until the N value is
                    // changed.
                    newReserveRow.SetDynamicObjectItemValue("NBASERSUPPLYQTY", baseSupplyQty);
                    newSrcReserveRow.SetDynamicObjectItemValue("SBASESUPPLYQTY", baseSupplyQty);

                    // ReserveId and ReserveEntryID link the row back to the reserve header and
                    // reserve line it was built from, and exist only on the reserve row.
                    long reserveId = item.GetDynamicValue<long>("Id", 0L);
                    newReserveRow.SetDynamicObjectItemValue("ReserveId", reserveId);

                    long reserveEntryId = supplyEntry.GetDynamicValue<long>("Id", 0L);
                    newReserveRow.SetDynamicObjectItemValue("ReserveEntryID", reserveEntryId);

                    // 供给类型
                    string supplyFormId = supplyEntry.GetDynamicValue<string>("SupplyFormID_Id", null);
                    newReserveRow.SetDynamicObjectItemValue("RSUPPLYFORMID_Id", supplyFormId);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRSUPPLYFORMID_Id", supplyFormId);

                    // 供给单号
                    string supplyBillNo = supplyEntry.GetDynamicValue<string>("SupplyBillNO", null);
                    newReserveRow.SetDynamicObjectItemValue("RSUPPLYBILLNO", supplyBillNo);
                    newSrcReserveRow.SetDynamicObjectItemValue("SRSUPPLYBILLNO", supplyBillNo);

                    // 预留关系单据单据内码、单据分录内码
                    string supplyInterId = supplyEntry.GetDynamicValue<string>("SupplyInterID", null);
                    // Supply inter id and entry id are read as strings and go into the match key
                    // below.
                    newReserveRow.SetDynamicObjectItemValue("RSUPPLYINTERID", supplyInterId);
                    string supplyEntryId = supplyEntry.GetDynamicValue<string>("SupplyEntryID", null);
                    newReserveRow.SetDynamicObjectItemValue("RSUPPLYENTRYID", supplyEntryId);

                    // 供给单据分录实体
                    string supplyEntityKey = supplyEntry.GetDynamicValue<string>("SupplyEntityKey", null);
                    newReserveRow.SetDynamicObjectItemValue("RSupplyEntityKey", supplyEntityKey);

                    // 供给优先级
                    int supplyPriority = supplyEntry.GetDynamicValue<int>("SupplyPriority", 0);
                    newReserveRow.SetDynamicObjectItemValue("RSupplyPriority", supplyPriority);

                    // 供给成品率
                    decimal yieldRate = supplyEntry.GetDynamicValue<decimal>("YieldRate", 0m);
                    newReserveRow.SetDynamicObjectItemValue("RYieldRate", yieldRate);

                    // 需求单据信息
                    string demandEntryId = item.GetDynamicValue<string>("DemandEntryID", null);
                    newReserveRow.SetDynamicObjectItemValue("DemandEntryID", demandEntryId);
                    string demandFormId = item.GetDynamicValue<string>("DemandFormID_Id", null);
                    newReserveRow.SetDynamicObjectItemValue("DemandFormID_Id", demandFormId);
                    string demandInterId = item.GetDynamicValue<string>("DemandInterID", null);
                    newReserveRow.SetDynamicObjectItemValue("DemandInterID", demandInterId);

                    // 供给需求唯一匹配键
                    string supplyMatchKey = supplyFormId + "&" + supplyInterId + "&" + supplyEntryId;
                    // Example: supply form F, inter id 100 and entry id 200 give "F&100&200". A
                    // null part becomes an empty string in the concatenation, so a missing inter
                    // id gives "F&&200".
                    newReserveRow.SetDynamicObjectItemValue("RSupplyMatchKey", supplyMatchKey);
                }
            }
            // 加载引用类型属性
            DBServiceHelper.LoadReferenceObject(this.View.Context, reserveDatas.ToArray<DynamicObject>(), this.reserveEntity.DynamicObjectType, false);
            // Only FReserveEntity is refreshed, and only reserve rows get their reference objects
            // loaded. The source-reserve rows are filled but neither loaded nor refreshed here.
            base.View.UpdateView("FReserveEntity");
        }

        /// <summary>
        /// 根据需求来源单据，需求来源单据明细合并预留数据
        /// 任何一个预留需求，必须找到需求对应的生产订单
        /// </summary>
        private void SumReserveDatas()
        {
            // The rows to merge are the reserve entry rows, such as those GetReserveLinkData
            // builds.
            DynamicObjectCollection reserveDatas = this.View.Model.GetEntityDataObject(this.reserveEntity);

            // 先根据需求编号排序，以免产生乱序
            IEnumerable<DynamicObject> newReserveDatas = reserveDatas.OrderBy((DynamicObject o) => o.GetDynamicValue<string>("DemandBillNO", null));

            // 按需求分组，供给预留匹配：需求单据类型+单据内码+单据分录内码+投料KEY 一样时，需要汇总预留数量，实际是预留投料对物料需求分录
            var supplyGroup = newReserveDatas.GroupBy((DynamicObject g) =>
                g.GetDynamicValue<string>("DemandFormID_Id", null) + "&" + g.GetDynamicValue<string>("DemandInterID", null) + "&"
                    + g.GetDynamicValue<string>("DemandEntryID", null) + "&" + g.GetDynamicValue<string>("RSupplyMatchKey", null))
                .ToDictionary(d => d.Key);

            // Clearing is safe here because ToDictionary has already evaluated the sort and the
            // grouping into buffered groups. A deferred query would have read the emptied
            // collection instead.
            reserveDatas.Clear();
            // Each group becomes exactly one row in the rebuilt collection.
            foreach (var item in supplyGroup)
            {
                // A group with a single row is put back unchanged.
                if (item.Value.Count() == 1)
                {
                    reserveDatas.Add(item.Value.FirstOrDefault());
                    continue;
                }
                // 求和后更新
                decimal sumReserveQty = 0;
                // Both quantities are summed separately, so the difference NBASERSUPPLYQTY minus
                // BASERSUPPLYQTY that CalPPBOMAllocateQty uses is preserved across the merge.
                decimal sumBaseReserveQty = 0;
                foreach (DynamicObject d in item.Value)
                {
                    // Example: rows with 30/30 and 20/20 for NBASERSUPPLYQTY/BASERSUPPLYQTY give
                    // 50/50, and rows with 40/30 and 20/20 give 60/50.
                    sumReserveQty += d.GetDynamicValue<decimal>("NBASERSUPPLYQTY", 0);
                    sumBaseReserveQty += d.GetDynamicValue<decimal>("BASERSUPPLYQTY", 0);
                }
                // The totals are written onto the group's first row, which, after the sort, is the
                // first row in demand-bill order within the group.
                item.Value.FirstOrDefault().SetDynamicObjectItemValue("NBASERSUPPLYQTY", sumReserveQty);
                item.Value.FirstOrDefault().SetDynamicObjectItemValue("BASERSUPPLYQTY", sumBaseReserveQty);
                // Only that first row is kept, so every other field of the merged rows (lot,
                // stock, ReserveEntryID and the rest) takes the first row's values. The dropped
                // rows' values are lost.
                reserveDatas.Add(item.Value.FirstOrDefault());
            }
            // Reference objects are reloaded for the rebuilt rows before the grid is refreshed.
            DBServiceHelper.LoadReferenceObject(this.View.Context, reserveDatas.ToArray(), this.reserveEntity.DynamicObjectType, false);
            base.View.UpdateView("FReserveEntity");
        }

        /// <summary>
        /// 计算预留产生的投料领料量
        /// </summary>
        private void CalPPBOMAllocateQty()
        {
            // Only reserve rows whose demand form is PRD_PPBOM are considered. They are grouped by
            // "DemandInterID&DemandEntryID", and this key must match the one built from each PPBOM
            // row below.
            DynamicObjectCollection reserveDatas = this.View.Model.GetEntityDataObject(this.reserveEntity);
            Dictionary<string, IGrouping<string, DynamicObject>> reserveInfoList = reserveDatas.Where(w => w.GetDynamicValue<string>("DemandFormID_Id", null) == "PRD_PPBOM")
                .GroupBy(g => g.GetDynamicValue<string>("DemandInterID", null) + "&" + g.GetDynamicValue<string>("DemandEntryID", null)).ToDictionary(d => d.Key);

            // 需要换算主辅单位转换的分录
            List<DynamicObject> needConvertList = ppbomDatas.Where(w => w.GetDynamicValue<long>("PUnitID_Id", 0) != w.GetDynamicValue<long>("BaseUnitID_Id", 0)).ToList();
            //  投料实体行和计量单位换算率的对应(key:投料实体Id,value:转换率对象)
            Dictionary<long, IxbeNo.Core.BD.UnitConvert> unitRates = MoReserveServiceHelper.GetPPUnitConvertRateList(base.Context, needConvertList, false);
            // ppbomDatas rows are updated in place, and a row with no matching reserve group keeps
            // whatever allocation values it already had.
            foreach (DynamicObject ppbomData in ppbomDatas)
            {
                string pPBOMID = ppbomData.GetDynamicValue<string>("PPBOMID", null);
                string pk = ppbomData.GetDynamicValue<string>("PPBOMENTRYID", null);
                // Example: PPBOMID 100 and PPBOMENTRYID 200 form the key "100&200", which finds
                // reserve rows with DemandInterID 100 and DemandEntryID 200.
                string key = pPBOMID + "&" + pk;
                IGrouping<string, DynamicObject> group;
                // The allocated base quantity is the sum over the group of NBASERSUPPLYQTY minus
                // BASERSUPPLYQTY, that is, how far the reserved quantities have moved from their
                // original values. Example: rows with 50/30 and 10/10 give 20. A negative result
                // is possible and is stored as is.
                if (reserveInfoList.TryGetValue(key, out group))
                {
                    // 计算投料的分配数量
                    decimal sumPPBOMQty = group.Sum(s => s.GetDynamicValue<decimal>("NBASERSUPPLYQTY", 0) - s.GetDynamicValue<decimal>("BASERSUPPLYQTY", 0));
                    //进行主辅单位换算
                    decimal PAllocateQty = 0;
                    IxbeNo.Core.BD.UnitConvert unitRate;
                    // The conversion rates are keyed by the PPBOM entry id, so the string entry id
                    // is turned into a long. A non-numeric string throws, and a null string
                    // becomes 0.
                    if (unitRates.TryGetValue(Convert.ToInt64(pk), out unitRate))
                    {
                        // Only rows whose issue unit differs from the base unit were passed to
                        // GetPPUnitConvertRateList, so only they can get a rate that converts the
                        // base quantity into the issue unit.
                        PAllocateQty = unitRate.ConvertQty(sumPPBOMQty, string.Empty);
                    }
                    else
                    {
                        // Without a rate, the issue-unit quantity equals the base quantity, as it
                        // does when both units are the same.
                        PAllocateQty = sumPPBOMQty;
                    }

                    // Both the base-unit and the issue-unit allocation totals are overwritten, not
                    // added to existing values.
                    ppbomData.SetDynamicObjectItemValue("PBASEAllocateSumQty", sumPPBOMQty);
                    ppbomData.SetDynamicObjectItemValue("PAllocateSumQty", PAllocateQty);
                }
            }
            // FPPBOMEntity is refreshed so the new allocation quantities show on the grid.
            base.View.UpdateView("FPPBOMEntity");
        }
    }
}
