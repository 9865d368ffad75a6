/*
 * Turns the selected rows of MTO inventory release or convert documents into target status-convert
 * bills, then saves, submits and audits them and writes the links back. BuildBills drives the
 * sequence. It builds selected rows from each source XTEntity row and gets the converted bills.
 * UpdateTgtDatas fills them from inventory and serial data, and after the save UpdateSrcDatas
 * stamps target ids onto the source rows. In the convert case (ReleaseOrConvert 2), reservation
 * link rows switch to STK_Inventory_MTOINV for submit and audit, then point at new inventory rows
 * or return to STK_Inventory. Source labels of form "<entry id>|<inventory id>" are rewritten from
 * the newest inventory log of each target entry, found through the XTEntryId that UpdateSrcDatas
 * writes, so the order of steps in BuildBills matters.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.Core.MTOINVAdjust
{
    /// <summary>
    /// 批量修特转换-最终生成下游单据
    /// </summary>
    public class BuildXTZHBillAction : AstractBuildDataAction
    {
        /// <summary>
        /// 构建转后XTZH单据
        /// </summary>
        /// <returns>操作结果</returns>
        public IOperationResult BuildBills(Context ctx, MTOINVOption miOption)
        {
            // An untouched OperationResult is what the caller gets when there is no source data or
            // no converted bill comes back.
            IOperationResult opResult = new OperationResult();

            if (ListUtils.IsEmpty(miOption.MtoInvDatas))
            {
                return opResult;
            }

            // ReleaseOrConvert 1 selects the release form and rule, and every other value, 2
            // included, selects the convert form and rule. The later branches act only on exactly
            // 1 or exactly 2, so other values skip both the link switching and the label
            // rewriting.
            string sourceFormId = "PLN_MTOINVRelease";
            string rulekey = "MTOINVReleaseToXTZHConvert";
            if(miOption.ReleaseOrConvert != 1)
            {
                sourceFormId = "PLN_MTOINVConvert";
                rulekey = "MTOINVConvertToXTZHConvert";
            }
            // 构建选择行
            var lsr = new List<ListSelectedRow>();
            // 存储下游单转换后的修特组织的显示库存行标签映射关系 Key：转换后的库存修特组织显示行标签  Value：XTEid
            Dictionary<long, string> xtEIdInvRowIdMaps = new Dictionary<long, string>();
            // Each XTEntity row of each source bill becomes one selected row (bill id, entry id,
            // Seq) under entry key FXTEntity. Its XTInvRowId label is kept by entry id for
            // UpdateTgtDatas, and a repeated entry id keeps the last label seen.
            foreach (var billData in miOption.MtoInvDatas)
            {
                var srcBillId = billData.GetDynamicValue<long>("Id", 0);
                var xtEntity = billData.GetDynamicValue<DynamicObjectCollection>("XTEntity");
                foreach (var xtRow in xtEntity)
                {
                    var xtEid = xtRow.GetDynamicValue<long>("Id", 0);
                    var invRowId = xtRow.GetDynamicValue<string>("XTInvRowId");
                    xtEIdInvRowIdMaps[xtEid] = invRowId;
                    var seq = xtRow.GetDynamicValue<int>("Seq", 0);
                    var lsRow = new ListSelectedRow(srcBillId.ToString(), xtEid.ToString(), seq, sourceFormId);
                    lsRow.EntryEntityKey = $"FXTEntity";
                    lsr.Add(lsRow);
                }
            }

            // 转换生成目标单据数据
            List<DynamicObject> targetBills = GetTargetBillData(ctx, miOption, Tuple.Create(sourceFormId, rulekey, lsr, (List<DynamicObject>)null, (List<DynamicObject>)null));

            // With no converted bill nothing is saved, and neither the source bills nor the
            // reservation links are changed.
            if (ListUtils.IsEmpty(targetBills))
            {
                return opResult;
            }

            // Runs before the save so the saved bills already carry the inventory fields, dates
            // and serial rows copied from the source.
            UpdateTgtDatas(ctx, miOption, targetBills, xtEIdInvRowIdMaps);

            opResult = SaveTargetBill(ctx, miOption, targetBills);

            // On a save failure the SaveTargetXTZHBillFailed variable is set on the shared option
            // before the result is turned into interaction. At this point no source row or
            // reservation link has been changed yet.
            if (!opResult.IsSuccess)
            {
                // 处理交互
                miOption.Option.SetVariableValue("SaveTargetXTZHBillFailed", true);
                MTOINVAdjustUtil.TransInteractionResult(opResult, true);
                return opResult;
            }

            // Writes target bill and entry ids into the source XT rows and saves them.
            // UpdateSrcXTNewInvId and RepairRLInvLabel later read the XTEntryId set here, so this
            // step must precede them.
            UpdateSrcDatas(ctx, miOption, targetBills);

            // 这两个是要更新的显示库存的标签   转换继续有用
            Dictionary<long, string> rleIdInvRowIdMaps = new Dictionary<long, string>();
            // 转换情形
            if (miOption.ReleaseOrConvert == 2)
            {
                // Convert case only: the links of the selected Entity rows get
                // STK_Inventory_MTOINV before submit. The returned RLEID-to-label map is needed
                // both for the rollback and for RepairRLInvLabel.
                rleIdInvRowIdMaps = UpdateRLInvLabel(ctx, miOption);
                miOption.Option.SetVariableValue("IgnoreReserveLinkChangeService", true);
            }
            opResult = SubmitAndAuditTargetBill(ctx, miOption, targetBills);

            // The IgnoreReserveLinkChangeService flag is removed whatever the submit and audit
            // result, so it stays on the shared option only for that call.
            if (miOption.ReleaseOrConvert == 2)
            {
                miOption.Option.RemoveVariable("IgnoreReserveLinkChangeService");
            }

            // A submit or audit failure returns after the saved bills and source links are already
            // written; the source links are not rolled back here, while the reservation links go
            // back to STK_Inventory.
            if (!opResult.IsSuccess)
            {
                if (miOption.ReleaseOrConvert == 2)
                {
                    UpdateRLInvFormId(ctx, rleIdInvRowIdMaps.Keys.ToArray(), "STK_Inventory");
                }
                // 处理交互
                MTOINVAdjustUtil.TransInteractionResult(opResult, true);
                return opResult;
            }

            // After a successful submit and audit, release rewrites only the source labels, while
            // convert also repoints the reservation links.
            if (miOption.ReleaseOrConvert == 1)
            {
                UpdateSrcXTNewInvId(ctx, miOption);
            }
            else if (miOption.ReleaseOrConvert == 2)
            {
                RepairRLInvLabel(ctx,miOption, rleIdInvRowIdMaps);
            }
            return opResult;
        }

        /// <summary>
        /// 更新目标单据至可保存的数据
        /// </summary>
        private void UpdateTgtDatas(Context ctx, MTOINVOption miOption,List<DynamicObject> targetBills, Dictionary<long, string> xtEIdInvRowIdMaps)
        {
            // Without any stored label there is no inventory id to look up, so the bills go to the
            // save without the inventory copy, the serial sync or the reference loading at the
            // end.
            if (ListUtils.IsEmpty(xtEIdInvRowIdMaps))
            {
                 return;
            }
            List<string> invIds = new List<string>();
            foreach (KeyValuePair<long,string> entryIdInvRowIdPair in xtEIdInvRowIdMaps)
            {
                // Labels have the form "<entry id>|<inventory id>" and only the second part is
                // kept; for example, "1001|abc" yields "abc", and a label without '|' is ignored.
                string[] keyIds = entryIdInvRowIdPair.Value.Split('|');
                if(keyIds.Length >= 2)
                {
                    invIds.Add(keyIds[1]);
                }
            }
            // Distinct ids keep the same inventory row from being loaded twice, and an empty list
            // also ends the method early.
            string[] invIdsArray = invIds.Distinct().ToArray();
            if (ListUtils.IsEmpty(invIdsArray))
            {
                return;
            }

            // 库存根据源序列号关系数据
            Dictionary<string, Tuple<DynamicObject, List<DynamicObject>>> invRowInfoMaps = new Dictionary<string, Tuple<DynamicObject, List<DynamicObject>>>();
            // 遍历原单数据数据
            foreach (DynamicObject billData in miOption.MtoInvDatas)
            {
                // 显示库存修特组织分录
                var entrys = billData.GetDynamicValue<DynamicObjectCollection>("Entity");
                // Only Entity rows with serial sub-rows enter the map. Each key has the same
                // "<entry id>|<InvId>" form as XTInvRowId, so the later lookup by label finds the
                // matching source row.
                foreach (DynamicObject entry in entrys)
                {
                    // 序列号关系数据
                    var sNEntrys = entry.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity");
                    if (!ListUtils.IsEmpty(sNEntrys))
                    {
                        // 库存行使用
                        var entryId = entry.GetDynamicValue<long>("Id", 0);
                        var invId = $"{entryId}|{entry.GetDynamicValue<string>("InvId")}";
                        invRowInfoMaps[invId] = new Tuple<DynamicObject, List<DynamicObject>>(entry, sNEntrys.ToList());
                    }
                }
            }

            // 加载目标单据
            FormMetadata tgtBillMeta = AppServiceContext.MetadataService.Load(ctx, miOption.TargetFormId) as FormMetadata;

            // 序列号关系分录数据
            var tgtSerialEntiy = tgtBillMeta.BusinessInfo.GetEntryEntity("FSerialSubEntity") as SubEntryEntity;
            // 加载序列号数据
            List<DynamicObject> modifiedSerialEntrys = new List<DynamicObject>();

            // 基本单位库存信息
            var invInfoMeta = AppServiceContext.MetadataService.Load(ctx, "STK_Inventory") as FormMetadata;
            var invInfoDatas = AppServiceContext.ViewService.Load(ctx, invIdsArray, invInfoMeta.BusinessInfo.GetDynamicObjectType());
            // Indexed by the Id string, the same form as the second part of a label.
            var invInfoDataMaps = invInfoDatas.ToDictionary(d => d.GetDynamicValue<string>("Id"), v => v);

            // 原单库存行标识，序列号数量给目标单
            DynamicObject invInfoData = null;
            // 目标单数据
            foreach (DynamicObject billData in targetBills)
            {
                // 转后单据修特组织分录
                DynamicObjectCollection entrys = billData.GetDynamicValue<DynamicObjectCollection>("StatusConvertEntry");
                // Each target StatusConvertEntry row is tied back to its source XT row through
                // MTOINVXTEntryId; rows whose id has no stored label are left as converted.
                foreach (DynamicObject entry in entrys)
                {
                    // 下游对应的显示库存修特组织分录行
                    var xtEId = entry.GetDynamicValue<long>("MTOINVXTEntryId", 0);
                    var invRowId = String.Empty;
                    // 显示库存行标签
                    if (xtEIdInvRowIdMaps.TryGetValue(xtEId, out invRowId))
                    {
                        string[] keyIds = invRowId.Split('|');
                        if (keyIds.Length < 2)
                        {
                            continue;
                        }

                        // 显示库存ID
                        var invId = keyIds[1];

                        // If the inventory row is not found, the target entry keeps the values the
                        // conversion produced for these fields.
                        if (invInfoDataMaps.TryGetValue(invId, out invInfoData))
                        {
                            entry["BomID_Id"] = invInfoData["BomID_Id"];
                            entry["ProduceDate"] = invInfoData["ProduceDate"];
                            entry["ExpiryDate"] = invInfoData["ExpiryDate"];
                            entry["ProjectNo"] = invInfoData["ProjectNo"];

                            entry["KeeperTypeId"] = invInfoData["KeeperTypeId"];
                            entry["KeeperID_Id"] = invInfoData["KeeperID_Id"];
                            entry["SecUnitId_Id"] = invInfoData["SecUnitID_Id"];
                            entry["AuxPropId_Id"] = invInfoData["AuxPropId_Id"];
                            entry["StockLocId_Id"] = invInfoData["StockLocId_Id"];
                        }

                        // If either date is still empty, both are taken from the lot's
                        // HProduceDate and HExpiryDate. This happens only when the material's
                        // first MaterialStock row has IsKFPeriod set and a lot is present;
                        // otherwise the dates stay as they are.
                        if (ObjectUtils.IsNullOrEmpty(entry["ProduceDate"]) || ObjectUtils.IsNullOrEmpty(entry["ExpiryDate"]))
                        {
                            var materialData = entry.GetDynamicValue<DynamicObject>("MaterialId");
                            if (!ObjectUtils.IsNullOrEmpty(materialData))
                            {
                                var stockInfoData = materialData.GetDynamicValue<DynamicObjectCollection>("MaterialStock").FirstOrDefault();
                                if (!ObjectUtils.IsNullOrEmpty(stockInfoData))
                                {
                                    var enableDays = stockInfoData.GetDynamicValue<bool>("IsKFPeriod");
                                    // 最短保质期信息
                                    var lot = entry.GetDynamicValue<DynamicObject>("Lot");
                                    if (enableDays && !ObjectUtils.IsNullOrEmpty(lot))
                                    {
                                        entry["ProduceDate"] = lot["HProduceDate"];
                                        entry["ExpiryDate"] = lot["HExpiryDate"];
                                    }
                                }
                            }
                        }
                        // 序列号更新
                        if (invRowInfoMaps.TryGetValue(invRowId, out Tuple<DynamicObject, List<DynamicObject>> sourceInvRowInfo))
                        {
                            // Serial data is synced only when the full label matches a source
                            // Entity row that has serial sub-rows.
                            var invRowEntry = sourceInvRowInfo.Item1;
                            var sourceSerialEntity = sourceInvRowInfo.Item2;
                            // 序号库存基本单位，序列号数量
                            var targetSerialUnitId = invRowEntry.GetDynamicValue<long>("SNUnitId_Id");
                            var targetSerialQty = invRowEntry.GetDynamicValue<decimal>("SNQty");
                            // Unit and serial quantity come from the source Entity row, not from
                            // the inventory row.
                            entry.SetDynamicObjectItemValue("SNUnitId_Id", targetSerialUnitId);
                            entry.SetDynamicObjectItemValue("SNQty", targetSerialQty);
                            // 目标序列号数量（不超过目标数量）
                            // 允许需求下达量大序列号数量
                            long targetSerialLeftCount = Convert.ToInt64(targetSerialQty);

                            // 目标关系序列号(用已选择的)
                            var targetSerialEntitys = entry.GetDynamicValue<DynamicObjectCollection>("STK_STATUSCONVERTSERIAL");

                            // 序列号位置
                            int seq = 0;
                            // 同步序列号
                            foreach (DynamicObject sourceEntry in sourceSerialEntity)
                            {
                                // The loop stops once the rounded quantity is used up or the
                                // target collection already holds SNQty rows. Example: with SNQty
                                // 3, one existing target row and five source serials, it adds Seq
                                // 1 and Seq 2, the count reaches 3, and it breaks.
                                if (targetSerialLeftCount <= 0 || targetSerialEntitys.Count >= targetSerialQty)
                                {
                                    break;
                                }
                                // 构建
                                var entryNew = new DynamicObject(tgtSerialEntiy.DynamicObjectType);
                                // Seq starts again at 1 for each target entry and does not count
                                // rows already in the collection.
                                entryNew.SetDynamicObjectItemValue("Seq", ++seq);
                                entryNew.SetDynamicObjectItemValue("SerialNo", sourceEntry.GetDynamicValue<string>("SerialNo"));
                                entryNew.SetDynamicObjectItemValue("SerialId_Id", sourceEntry.GetDynamicValue<long>("SerialId_Id"));
                                targetSerialEntitys.Add(entryNew);
                                targetSerialLeftCount--;
                            }
                            // The whole collection is collected, including rows that were already
                            // present, so all of them go through the reference loading below.
                            modifiedSerialEntrys.AddRange(targetSerialEntitys);
                        }
                    }
                }
            }
            // 序列号关系数据填充
            if (!ListUtils.IsEmpty(modifiedSerialEntrys))
            {
                // Called only after every serial id field is set, so the loaded references follow
                // the new SerialId values.
                AppServiceContext.DBService.LoadReferenceObject(ctx, modifiedSerialEntrys.ToArray(), tgtSerialEntiy.DynamicObjectType, false);
            }

            // Runs over every target bill after all entry fields are written, including bills
            // where no row matched.
            AppServiceContext.DBService.LoadReferenceObject(ctx, targetBills.ToArray(), tgtBillMeta.BusinessInfo.GetDynamicObjectType(), false);
        }

        /// <summary>
        /// 更新源单据
        /// </summary>
        private void UpdateSrcDatas(Context ctx, MTOINVOption miOption, List<DynamicObject> targetBills)
        {
            // Key：源单序时簿XTEid  Value：源单序时簿数据
            Dictionary<long, DynamicObject> xtEdMaps = new Dictionary<long, DynamicObject>();
            // Source XT rows are indexed by their own Id, which each target entry carries as
            // MTOINVXTEntryId.
            foreach (DynamicObject billData in miOption.MtoInvDatas)
            {
                var xtEntity = billData.GetDynamicValue<DynamicObjectCollection>("XTEntity");
                foreach (DynamicObject xtRow in xtEntity)
                {
                    var xtEId = xtRow.GetDynamicValue<long>("Id", 0);
                    xtEdMaps[xtEId] = xtRow;
                }
            }

            var backXTRows = new List<DynamicObject>();
            // 遍历目标单据
            foreach (var targetDataObj in targetBills)
            {
                long targetBillId = targetDataObj.GetDynamicValue<long>("Id", 0);
                string targetBillNo = targetDataObj.GetDynamicValue<string>("FBillNo");
                string targetBillType = targetDataObj.GetDynamicValue<string>("FBillTypeID_Id");
                var convertEntrys = targetDataObj.GetDynamicValue<DynamicObjectCollection>("StatusConvertEntry");
                foreach (DynamicObject convertEntry in convertEntrys)
                {
                    // 对应的源单序时簿分录Id
                    var xtEId = convertEntry.GetDynamicValue<long>("MTOINVXTEntryId", 0);
                    // 对应的源单序时簿分录行
                    DynamicObject srcXTRow;
                    // A matched source row receives the target entry's Seq and id, plus the bill's
                    // id, number and bill type; target entries with no matching source row are
                    // skipped.
                    if (xtEdMaps.TryGetValue(xtEId, out srcXTRow))
                    {
                        // 下游转换单分录Id
                        var targetEntryId = convertEntry.GetDynamicValue<long>("Id", 0);
                        var seq = convertEntry.GetDynamicValue<int>("Seq", 0);
                        srcXTRow["XTSeq"] = seq;
                        srcXTRow["XTBillId"] = targetBillId;
                        srcXTRow["XTEntryId"] = targetEntryId;
                        backXTRows.Add(srcXTRow);
                        // 接口内同步关联关系到表头后续保存
                        srcXTRow["XTBillNO"] = targetBillNo;
                        srcXTRow["XTBillTypeId_Id"] = targetBillType;
                    }
                }
            }

            // The save happens only if at least one row was written back, and then it saves every
            // source bill, not only the changed ones.
            if (!ListUtils.IsEmpty(backXTRows))
            {
                var xtEntityEntity = miOption.MtoInvFormMetaData.BusinessInfo.GetEntity("FXTEntity");
                AppServiceContext.DBService.LoadReferenceObject(ctx, backXTRows.ToArray(), xtEntityEntity.DynamicObjectType, false);
                AppServiceContext.SaveService.Save(ctx, miOption.MtoInvDatas.ToArray());
            }

        }

        /// <summary>
        /// 根据XTEid更新源单据的修特组织显示行
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, string> UpdateRLInvLabel(Context ctx, MTOINVOption miOption)
        {
            // 存储修特组织分录行交叉引用原修特组织分录ID & 库存ID（一定要清空重写库存ID）
            Dictionary<long, string> rleIdInvRowIdMaps = new Dictionary<long, string>();
            // Reads the Entity collection, not XTEntity, and only rows marked IsSelected. Each
            // RLEID maps to "<entry id>|<InvId>", and a repeated RLEID keeps the last label.
            foreach (DynamicObject billData in miOption.MtoInvDatas)
            {
                var xtEntity = billData.GetDynamicValue<DynamicObjectCollection>("Entity");
                foreach (DynamicObject xtRow in xtEntity)
                {
                    var isSelected = xtRow.GetDynamicValue<bool>("IsSelected");
                    if (isSelected)
                    {
                        var entryId = xtRow.GetDynamicValue<long>("Id", 0);
                        var invUId = xtRow.GetDynamicValue<string>("InvId");
                        var invRowId = $"{entryId}|{invUId}";
                        var rleId = xtRow.GetDynamicValue<long>("RLEID", 0);
                        rleIdInvRowIdMaps[rleId] = invRowId;
                    }
                }
            }

            // With no selected row nothing is switched, and the empty map makes the later rollback
            // and repair touch no link.
            if (ListUtils.IsEmpty(rleIdInvRowIdMaps))
            {
                return rleIdInvRowIdMaps;
            }

            // These links keep STK_Inventory_MTOINV through the submit and audit. Each return path
            // in BuildBills after that writes STK_Inventory back, through UpdateRLInvFormId or the
            // batch update in RepairRLInvLabel.
            UpdateRLInvFormId(ctx, rleIdInvRowIdMaps.Keys.ToArray(), "STK_Inventory_MTOINV");
            return rleIdInvRowIdMaps;
        }

        /// <summary>
        /// 更新源单修特组织分录的库存行标签
        /// </summary>
        private void UpdateSrcXTNewInvId(Context ctx, MTOINVOption miOption)
        {
            // 表体特殊转换的序时簿分类ID
            var xtEIds = GetBXTEIds(miOption);
            // With no ConvertType B row there is no label to rewrite, and nothing is saved.
            if (ListUtils.IsEmpty(xtEIds))
            {
                return;
            }
            // 根据修特组织明细批次转换日志表 & 库存批次更新日志
            Dictionary<long, Tuple<string, string>> xtEIdNewInvMaps = GetXTENewInvMaps(ctx, xtEIds.Distinct().ToArray());
            if (ListUtils.IsEmpty(xtEIdNewInvMaps))
            {
                return;
            }

            foreach (DynamicObject billData in miOption.MtoInvDatas)
            {
                var xtEntity = billData.GetDynamicValue<DynamicObjectCollection>("XTEntity");
                foreach (DynamicObject xtRow in xtEntity)
                {
                    // XTEntryId here is the target entry id stored by UpdateSrcDatas, which is
                    // what the inventory log holds as its source entry.
                    var xtEId = xtRow.GetDynamicValue<long>("XTEntryId", 0);
                    Tuple<string, string> newInvInfo;
                    if (xtEIdNewInvMaps.TryGetValue(xtEId, out newInvInfo))
                    {
                        // 这是行标签
                        var oldInvRowId = xtRow.GetDynamicValue<string>("XTInvRowId").Split('|')[0];
                        // 更新库存行标签 XTEid|INVID
                        var newInvRowId = $"{oldInvRowId}|{newInvInfo.Item1}";
                        xtRow["XTInvRowId"] = newInvRowId;
                    }
                }

            }

            // Saves all source bills once the log map is non-empty, even if no row matched.
            AppServiceContext.SaveService.Save(ctx, miOption.MtoInvDatas.ToArray());
        }

        /// <summary>
        ///  修复修特组织原序时簿行标签
        /// </summary>
        private void RepairRLInvLabel(Context ctx, MTOINVOption miOption, Dictionary<long, string> rlEIdInvRowIdMaps)
        {
            // 转换情形
            var xtEIds = GetBXTEIds(miOption);
            // 根据修特组织明细批次转换日志表 & 库存批次更新日志
            Dictionary<long, Tuple<string, string>> xtEIdNewInvMaps = GetXTENewInvMaps(ctx, xtEIds.Distinct().ToArray());
            // No log, which includes the case of no ConvertType B row, means there is no new
            // inventory to point at. Every switched link therefore gets STK_Inventory back and the
            // labels stay unchanged.
            if (ListUtils.IsEmpty(xtEIdNewInvMaps))
            {
                // 未找到目标单据，还原原始库存ID
                UpdateRLInvFormId(ctx, rlEIdInvRowIdMaps.Keys.ToArray(), "STK_Inventory");
                return;
            }

            DataTable invDt = GetRleIdNewInvIdDt();
            // 匹配行标签 & 映射关系：修特组织原序时簿标签ID（targetFormId交互路径 rlEIds，映射路径）
            var invRowIdToRLEidMaps = GetInvRowIdRleIdsMaps(rlEIdInvRowIdMaps);

            List<long> rleIds = new List<long>();

            // Records the links that get a new inventory row, so that only the rest are reverted
            // at the end.
            HashSet<long> rleIdsHashSet = new HashSet<long>();

            foreach (DynamicObject billData in miOption.MtoInvDatas)
            {
                var xtEntity = billData.GetDynamicValue<DynamicObjectCollection>("XTEntity");
                foreach (DynamicObject xtRow in xtEntity)
                {
                    var xtEId = xtRow.GetDynamicValue<long>("XTEntryId", 0);
                    Tuple<string, string> newInvInfo;
                    if (xtEIdNewInvMaps.TryGetValue(xtEId, out newInvInfo))
                    {
                        // 用原始行标签 ENTRYID|INVID XTEid|INVID
                        var oldInvRowId = xtRow.GetDynamicValue<string>("XTInvRowId");
                        // 行标标签
                        var oldLabelId = oldInvRowId.Split('|')[0];
                        // 更新库存行标签 XTEid|INVID
                        var newInvRowId = $"{oldLabelId}|{newInvInfo.Item1}";

                        xtRow["XTInvRowId"] = newInvRowId;

                        if (invRowIdToRLEidMaps.TryGetValue(oldInvRowId, out rleIds) && !ListUtils.IsEmpty(rleIds))
                        {
                            // 做个修改
                            foreach (var rleId in rleIds)
                            {
                                rleIdsHashSet.Add(rleId);
                                // Each linked RLEID gets one row holding STK_Inventory as form id,
                                // the new inventory id and its MTO number, and all rows are
                                // applied in a single batch below.
                                DataRow row = invDt.NewRow();
                                row.BeginEdit();
                                row["FRLEID"] = rleId;
                                row["FINVFORMID"] = "STK_Inventory";
                                row["FNEWINVID"] = newInvInfo.Item1;
                                row["FMTONO"] = newInvInfo.Item2;
                                row.EndEdit();
                                invDt.Rows.Add(row);
                            }
                        }
                    }
                }
            }
            // The rewritten labels are saved before the reservation links are updated.
            AppServiceContext.SaveService.Save(ctx, miOption.MtoInvDatas.ToArray());

            // 批量更新修特组织的任务/工单关系的库存更新
            UpdateRLInvInfos(ctx, invDt);

            // 未匹配的关系还原原始库存单据类型
            UpdateRLInvFormId(ctx, rlEIdInvRowIdMaps.Keys.Where(k => !rleIdsHashSet.Contains(k)).ToArray(), "STK_Inventory");
        }

        /// <summary>
        /// 获取选择的表体转换的修特组织序时簿分录ID
        /// </summary>
        /// <param name="miOption">调整选项</param>
        private List<long> GetBXTEIds(MTOINVOption miOption)
        {
            List<long> xtEntryIds = new List<long>();
            foreach (DynamicObject billData in miOption.MtoInvDatas)
            {
                var xtEentity = billData.GetDynamicValue<DynamicObjectCollection>("XTEntity");
                foreach (DynamicObject xtRow in xtEentity)
                {
                    var convertType = xtRow.GetDynamicValue<string>("ConvertType");
                    // Only rows with ConvertType "B", in any case, are counted. The XTEntryId
                    // collected is the target entry id written back by UpdateSrcDatas, and
                    // duplicates are kept for the callers to remove with Distinct.
                    if (StringUtils.EqualsIgnoreCase(convertType, "B"))
                    {
                        var xtEntryId = xtRow.GetDynamicValue<long>("XTEntryId", 0);
                        xtEntryIds.Add(xtEntryId);
                    }
                }
            }
            return xtEntryIds;
        }

        /// <summary>
        /// 批量更新关系中的库存信息
        /// </summary>
        private void UpdateRLInvInfos(Context ctx, DataTable dt)
        {
            // An empty table skips the database call.
            if (dt.Rows.Count <= 0)
            {
                return;
            }

            // 批量更新
            BatchSqlParam param = new BatchSqlParam("T_PLN_RESERVELINKENTRY", dt);
            param.TableAliases = "T1";
            // Each DataTable column feeds one T_PLN_RESERVELINKENTRY column: FINVFORMID goes to
            // FSUPPLYFORMID, FNEWINVID to FSUPPLYINTERID and FMTONO to FMTONO. The row is matched
            // where FENTRYID equals FRLEID, so the names must match GetRleIdNewInvIdDt.
            param.AddSetExpression("FINVFORMID", KDDbType.AnsiString, "FSUPPLYFORMID");
            param.AddSetExpression("FNEWINVID", KDDbType.AnsiString, "FSUPPLYINTERID");
            param.AddSetExpression("FMTONO", KDDbType.String, "FMTONO");
            param.AddWhereExpression("FRLEID", KDDbType.Int64, "FENTRYID", "T1");
            DBUtils.BatchUpdate(ctx, param);
        }

        /// <summary>
        /// 更新关系中的单据类型
        /// </summary>
        private void UpdateRLInvFormId(Context ctx, long[] rleIdsArr, string invFormId)
        {
            if (ListUtils.IsEmpty(rleIdsArr))
            {
                return;
            }

            // The ids are passed as one table-valued parameter that the MERGE reads as TT.FID. Ids
            // with no link row are simply not matched and cause no change.
            string innerSql = StringUtils.GetSqlWithCardinality(rleIdsArr.Length, "@RLEIDS");

            var param = new List<SqlParam>();
            param.Add(new SqlParam("RLEIDS", KDDbType.udt_inttable, rleIdsArr));
            param.Add(new SqlParam("@INVFORMID", KDDbType.String, invFormId));

            string sql = $@" 
MERGE INTO T_PLN_RESERVELINKENTRY U1 USING ( 
    SELECT TT.FID AS FENTRYID FROM {innerSql} TT 
) U2 ON U2.FENTRYID=U1.FENTRYID 
WHEN MATCHED THEN UPDATE SET 
U1.FSUPPLYFORMID=@INVFORMID 
";
            AppServiceContext.DBService.Execute(ctx, sql, param);
        }

        /// <summary>
        /// 获取修特组织序时簿分类转换记录表与库存批次转换日志
        /// </summary>
        private Dictionary<long, Tuple<string, string>> GetXTENewInvMaps(Context ctx, long[] xtEIdsArr)
        {
            Dictionary<long, Tuple<string, string>> xtEIdNewInvMaps = new Dictionary<long, Tuple<string, string>>();
            if (ListUtils.IsEmpty(xtEIdsArr))
            {
                return xtEIdNewInvMaps;
            }

            string inSql = StringUtils.GetSqlWithCardinality(xtEIdsArr.Length, "@XTEntryIds");
            var param = new List<SqlParam>();
            param.Add(new SqlParam("XTEntryIds", KDDbType.udt_inttable, xtEIdsArr));

            // Reads the inventory logs whose source is an STK_StatusConvert FEntity row with one
            // of the given entry ids, joined to T_STK_INVENTORY for the MTO number. Logs whose
            // inventory row is missing drop out through the inner join.
            string sql = $@" 
SELECT T1.FSOURENTRYID, T1.FINVENTORYID, T1.FUPDATETIME, T2.FMTONO  
FROM T_STK_INVENTORYLOG T1 
INNER JOIN {inSql} TT ON TT.FID=T1.FSOURENTRYID 
INNER JOIN T_STK_INVENTORY T2 ON T2.FID=T1.FINVENTORYID 
WHERE T1.FSOURFORMID='STK_StatusConvert' AND T1.FSOURENTITYKEY='FEntity' 
";
            DynamicObjectCollection invLogObjs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, param.ToArray());
            if(!ListUtils.IsEmpty(invLogObjs))
            {
                // 同个序时簿日志
                var groupInvIdInfo = invLogObjs.GroupBy(id => id.GetDynamicValue<long>("FSOURENTRYID")).ToList();

                // 同一个序时簿，选择时间最新的日志
                foreach (var pair in groupInvIdInfo)
                {
                    // For each entry id, the log with the latest FUPDATETIME wins; for example, an
                    // entry with logs for inventory A and then a later one for inventory B maps to
                    // B and B's MTO number.
                    var orderInvIdLogs = pair.OrderByDescending(o => o.GetDynamicValue<DateTime>("FUPDATETIME")).ToList();
                    var maxInvLog = orderInvIdLogs.First();
                    var newInvId = maxInvLog.GetDynamicValue<string>("FINVENTORYID");
                    var newMo = maxInvLog.GetDynamicValue<string>("FMTONO");
                    xtEIdNewInvMaps[pair.Key] = new Tuple<string, string>(newInvId, newMo);
                }
            }
            return xtEIdNewInvMaps;
        }

        /// <summary>
        /// Column names and types here must match the source names used in UpdateRLInvInfos and the
        /// values written in RepairRLInvLabel.
        /// </summary>
        private DataTable GetRleIdNewInvIdDt()
        {
            var dataTable = new DataTable();
            var idColumn = new DataColumn("FRLEID", typeof(long));
            dataTable.Columns.Add(idColumn);
            var formIdColumn = new DataColumn("FINVFORMID", typeof(string));
            dataTable.Columns.Add(formIdColumn);
            var invIdColumn = new DataColumn("FNEWINVID", typeof(string));
            dataTable.Columns.Add(invIdColumn);
            var moIdColumn = new DataColumn("FMTONO", typeof(string));
            dataTable.Columns.Add(moIdColumn);
            return dataTable;
        }

        /// <summary>
        /// 获取序时簿标签ID & RLEIds的映射关系
        /// </summary>
        private Dictionary<string,List<long>> GetInvRowIdRleIdsMaps(Dictionary<long, string> rlEIdInvRowIdMaps)
        {
            Dictionary<string,List<long>> eInvRowIdMaps = new Dictionary<string,List<long>>();
            // Inverts RLEID-to-label into label-to-RLEIDs; for example, {7:"1001|a", 8:"1001|a",
            // 9:"1002|b"} gives {"1001|a":[7,8], "1002|b":[9]}.
            foreach (KeyValuePair<long, string> kv in rlEIdInvRowIdMaps)
            {
                if (eInvRowIdMaps.Keys.Contains(kv.Value))
                {
                    eInvRowIdMaps[kv.Value].Add(kv.Key);
                }
                else
                {
                    eInvRowIdMaps.Add(kv.Value, new List<long>() { kv.Key });
                }
            }
            return eInvRowIdMaps;
        }
    }
}
