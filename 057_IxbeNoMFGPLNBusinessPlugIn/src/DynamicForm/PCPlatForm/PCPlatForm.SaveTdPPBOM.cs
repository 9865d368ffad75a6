/*
 * Takes the grid rows of FPPBOMEntity whose ConfirmUseRate is "1" or "2" and pushes their
 * suggested use rates back into production (PRD_PPBOM) and outsourcing (SUB_PPBOM) material bills.
 * For flag "1" rows it loads the bills they point to and writes PPUseRate into each matching
 * entry. It then recalculates that entry's quantities through the calculation service helpers,
 * converts them to base units, and saves the changed bills in one batch per form. Entry IDs
 * confirmed by the save and the flag "2" entry IDs go to the match-detail log helpers. It then
 * re-queries the changed entries, refreshes the grid rows from them, redraws the grid and passes
 * the order rows on for their confirm state.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm;
using IxbeNo.Core.MFG.EnumConst.PCPlatForm.ParamOption;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SUB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IxbeNo.Core.MFG.EntityHelper;
using System.Linq.Expressions;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 生产用料保存
        /// </summary>
        private void SaveTdPPBOMDatas()
        {
            // The same entry metadata is used twice: here to read the grid rows, and at the end by
            // SetPPBOMFiledContrl after the grid is redrawn.
            EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity("FPPBOMEntity");
            DynamicObjectCollection entitys = View.Model.GetEntityDataObject(entryEntity);
            // A row is kept only when ConfirmUseRate is exactly "1" or "2"; null or any other
            // value leaves it out. Flag "1" rows cause their bill entries to be rewritten and
            // saved. Flag "2" rows only have their entry IDs passed to UpdatePMMatchDetailLog.
            List<DynamicObject> entityObjs = entitys.Where(w => w.GetDynamicValue<string>("ConfirmUseRate", null) == "1" || w.GetDynamicValue<string>("ConfirmUseRate", null) == "2").ToList();
            // With no flagged row the method shows the message and returns before any metadata is
            // loaded or any bill is read or saved.
            if (ListUtils.IsEmpty(entityObjs))
            {
                View.ShowMessage(ResManager.LoadKDString("材料明细表体建议调整替代都为空，无需调整替代使用比例", "0151515153521030047010", SubSystemType.MFG));
                return;
            }
            // The ID and bill lists stay empty for a form with no flag "1" rows. The save and
            // refresh steps below test for emptiness, so that form is skipped without a special
            // case.
            List<object> ppIds = new List<object>() { };
            List<object> subPPIds = new List<object>() { };
            List<DynamicObject> saveDynamicObjs = new List<DynamicObject>();
            List<DynamicObject> saveSubDynamicObjs = new List<DynamicObject>();
            // Both metadata sets are loaded even if only one form has rows. Each supplies the
            // DynamicObjectType for loading its bills and the BusinessInfo for saving them.
            FormMetadata metaData = (FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, FormIdConst.PRD_PPBOM, true);
            FormMetadata metaData_sub = (FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, FormIdConst.SUB_PPBOM, true);
            // The change lists hold flag "1" entry IDs per form. They later filter the saved
            // entities and drive the re-query. The url lists hold flag "2" entry IDs per form for
            // the log update.
            List<long> changePPBOMEntryIds = new List<long>();
            List<long> changeSubPPBOMEntryIds = new List<long>();
            List<long> url_PPBOMEntryIds = new List<long>();
            List<long> url_subPPBOMEntryIds = new List<long>();

            #region 生产用料
            // Rows are split by PPFORMID_Id; a flagged row whose form ID matches neither PRD_PPBOM
            // nor SUB_PPBOM is handled by neither section.
            List<DynamicObject> lwPur_entityObjs = entityObjs.Where(w => w.GetDynamicValue<string>("ConfirmUseRate", null) == "1" && w.GetDynamicValue<string>("PPFORMID_Id", null) == FormIdConst.PRD_PPBOM).ToList();
            // Distinct collapses grid rows that share an entry, e.g. two rows both pointing at
            // entry 501 yield the single ID 501.
            changePPBOMEntryIds = lwPur_entityObjs.Select(s => s.GetDynamicValue<long>("PPBOMENTRYID", 0)).Distinct().ToList();
            // Flag "2" rows never reach the bill-loading code; only their distinct entry IDs are
            // kept.
            url_PPBOMEntryIds = entityObjs.Where(w => w.GetDynamicValue<string>("ConfirmUseRate", null) == "2" && w.GetDynamicValue<string>("PPFORMID_Id", null) == FormIdConst.PRD_PPBOM).Select(s => s.GetDynamicValue<long>("PPBOMENTRYID", 0)).Distinct().ToList();
            if (!ListUtils.IsEmpty(lwPur_entityObjs))
            {
                //获取生产BOM的物料换算率
                Dictionary<string, UnitConvert> ppBomUnitConverts = GetPPBomUnitRateDatas(lwPur_entityObjs);
                // Grouping by entry ID gives a direct lookup for each bill entry in the loop
                // below. When several grid rows point at one entry, the first row of the group
                // decides the rate: rows with PPUseRate 0.6 and 0.4 on entry 501 set its UseRate
                // to 0.6.
                Dictionary<long, IGrouping<long, DynamicObject>> ppBomReplaceGroupDic = lwPur_entityObjs.GroupBy(g => g.GetDynamicValue<long>("PPBOMENTRYID", 0)).ToDictionary(d => d.Key);
                ppIds = lwPur_entityObjs.Select(s => s.GetDynamicValue<object>("PPID", null)).Distinct().ToList();
                // Bills are loaded by header ID (PPID), so each loaded bill carries all its
                // entries, not only the flagged ones. The calculation helpers receive the whole
                // bill plus a row index.
                DynamicObject[] baseObjs = BusinessDataServiceHelper.Load(this.Context, ppIds.Distinct().ToArray(), metaData.BusinessInfo.GetDynamicObjectType());
                foreach (DynamicObject ppBom in baseObjs)
                {
                    DynamicObjectCollection entryRows = ppBom.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
                    // Set when at least one entry of this bill was changed; bills with no matching
                    // entry are not added to the save list.
                    bool isContainsReplaceEntry = false;
                    foreach (DynamicObject entryRow in entryRows)
                    {
                        long iD = entryRow.GetDynamicValue<long>("ID", 0);
                        // Entries whose ID is not among the flagged entry IDs are left exactly as
                        // loaded.
                        if (ppBomReplaceGroupDic.TryGetValue(iD, out IGrouping<long, DynamicObject> unUseDatas))
                        {
                            isContainsReplaceEntry = true;
                            decimal useRate = unUseDatas.FirstOrDefault().GetDynamicValue("PPUseRate", 0m);
                            //使用当前建议使用比例
                            entryRow.SetDynamicObjectItemValue("UseRate", useRate);

                            // Material master, unit and base unit IDs together form the key under
                            // which the conversion data was collected.
                            long materialMasterId = entryRow.GetDynamicValue<DynamicObject>("MaterialID", null).GetDynamicValue<long>("MSTERID", 0);
                            long unitId = entryRow.GetDynamicValue<long>("UnitID_Id", 0);
                            DynamicObject unitObj = entryRow.GetDynamicValue<DynamicObject>("UnitID", null);
                            int unitPramacy = unitObj.GetDynamicValue<int>("Precision", 0);
                            long baseUnitId = entryRow.GetDynamicValue<long>("BaseUnitID_Id", 0);
                            UnitConvert unitConvert = null;
                            //各种数量转换
                            string keyMore = $"{materialMasterId}_{unitId}_{baseUnitId}";
                            // TryGetValue leaves unitConvert null when the key is absent. The
                            // converter is used only inside the branches where unit and base unit
                            // differ.
                            ppBomUnitConverts.TryGetValue(keyMore, out unitConvert);
                            // The quantity helpers take the bill and a row position rather than
                            // the row object, so the entry's index within PPBomEntry is passed.
                            int rowIndex = entryRows.IndexOf(entryRow);
                            //单位用量
                            decimal stdQty = 0m;
                            decimal baseStdQty = 0m;
                            // UseRate has already been written to this row, so the calculation
                            // runs against a bill that carries the new rate.
                            stdQty = PPBOMCalQtyServiceHelper.CalStdQty(this.Context, ppBom, rowIndex);
                            // Standard, need and must quantities are rounded with QtyRound to the
                            // unit's Precision, with 2 as the third argument, before they are
                            // stored.
                            stdQty = QtyRound(stdQty, unitPramacy, 2);
                            entryRow.SetDynamicObjectItemValue("StdQty", stdQty);
                            // When unit and base unit are the same the base quantity equals the
                            // unit quantity, e.g. StdQty 3.5 gives BaseStdQty 3.5. Otherwise it is
                            // converted.
                            baseStdQty = stdQty;
                            if (unitId != baseUnitId)
                            {
                                baseStdQty = unitConvert.ConvertQty(stdQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseStdQty", baseStdQty);

                            //应领量
                            decimal needQty = 0m;
                            decimal baseNeedQty = 0m;
                            // Need quantity follows the same pattern: calculate, round to unit
                            // precision, store, then store the base-unit value.
                            needQty = PPBOMCalQtyServiceHelper.CalNeedQty(this.Context, ppBom, rowIndex);
                            needQty = QtyRound(needQty, unitPramacy, 2);
                            entryRow.SetDynamicObjectItemValue("NeedQty", needQty);
                            baseNeedQty = needQty;
                            if (unitId != baseUnitId)
                            {
                                baseNeedQty = unitConvert.ConvertQty(needQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseNeedQty", baseNeedQty);

                            //毛需求量
                            decimal mustQty = 0m;
                            decimal baseMustQty = 0m;
                            // Must quantity is calculated, rounded and stored in the same way,
                            // then converted for BaseMustQty when the units differ.
                            mustQty = PPBOMCalQtyServiceHelper.CalMustQty(this.Context, ppBom, rowIndex);
                            mustQty = QtyRound(mustQty, unitPramacy, 2);
                            entryRow.SetDynamicObjectItemValue("MustQty", mustQty);
                            baseMustQty = mustQty;
                            if (unitId != baseUnitId)
                            {
                                baseMustQty = unitConvert.ConvertQty(mustQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseMustQty", baseMustQty);

                            //消耗量
                            decimal consumeQty = 0m;
                            decimal baseConsumeQty = 0m;
                            // Consume, WIP and not-picked quantities are stored as the helpers
                            // return them, with no QtyRound step, unlike the three quantities
                            // above.
                            consumeQty = PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, ppBom, rowIndex);
                            entryRow.SetDynamicObjectItemValue("ConsumeQty", consumeQty);
                            baseConsumeQty = consumeQty;
                            if (unitId != baseUnitId)
                            {
                                baseConsumeQty = unitConvert.ConvertQty(consumeQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseConsumeQty", baseConsumeQty);

                            //WIP领用量
                            decimal wipQty = 0m;
                            decimal baseWipQty = 0m;
                            // WIP quantity is stored unrounded and converted to BaseWipQty only
                            // when unit and base unit differ.
                            wipQty = PPBOMCalQtyServiceHelper.CalWipQty(this.Context, ppBom, rowIndex);
                            entryRow.SetDynamicObjectItemValue("WipQty", wipQty);
                            baseWipQty = wipQty;
                            if (unitId != baseUnitId)
                            {
                                baseWipQty = unitConvert.ConvertQty(wipQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseWipQty", baseWipQty);

                            //未领用量
                            decimal noPickedQty = 0m;
                            decimal baseNoPickedQty = 0m;
                            // Not-picked quantity is the last recalculated value; it too is stored
                            // unrounded, with its base-unit value beside it.
                            noPickedQty = PPBOMCalQtyServiceHelper.CalNoPickedQty(this.Context, ppBom, rowIndex);
                            entryRow.SetDynamicObjectItemValue("NoPickedQty", noPickedQty);
                            baseNoPickedQty = noPickedQty;
                            if (unitId != baseUnitId)
                            {
                                baseNoPickedQty = unitConvert.ConvertQty(noPickedQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseNoPickedQty", baseNoPickedQty);
                        }
                    }
                    // Only bills with at least one rewritten entry are added, so untouched bills
                    // loaded alongside them are never saved.
                    if (isContainsReplaceEntry)
                        saveDynamicObjs.Add(ppBom);
                }
            }
            #endregion

            #region 委外用料
            // The outsourcing section repeats the production steps for SUB_PPBOM rows. It uses
            // metaData_sub and SUBPPBOMCalQtyServiceHelper, with its own lists kept apart from the
            // production ones.
            List<DynamicObject> subPur_entityObjs = entityObjs.Where(w => w.GetDynamicValue<string>("ConfirmUseRate", null) == "1" && w.GetDynamicValue<string>("PPFORMID_Id", null) == FormIdConst.SUB_PPBOM).ToList();
            changeSubPPBOMEntryIds = subPur_entityObjs.Select(s => s.GetDynamicValue<long>("PPBOMENTRYID", 0)).Distinct().ToList();
            url_subPPBOMEntryIds = entityObjs.Where(w => w.GetDynamicValue<string>("ConfirmUseRate", null) == "2" && w.GetDynamicValue<string>("PPFORMID_Id", null) == FormIdConst.SUB_PPBOM).Select(s=>s.GetDynamicValue<long>("PPBOMENTRYID",0)).Distinct().ToList();
            if (!ListUtils.IsEmpty(subPur_entityObjs))
            {
                //获取委外BOM的物料换算率
                Dictionary<string, UnitConvert> subBomUnitConverts = GetPPBomUnitRateDatas(subPur_entityObjs);
                // As in the production section, the first grid row of each entry group supplies
                // the rate when several rows share an entry.
                Dictionary<long, IGrouping<long, DynamicObject>> subBomReplaceGroupDic = subPur_entityObjs.GroupBy(g => g.GetDynamicValue<long>("PPBOMENTRYID", 0)).ToDictionary(d => d.Key);
                subPPIds = subPur_entityObjs.Select(s => s.GetDynamicValue<object>("PPID", null)).Distinct().ToList();
                // Outsourcing bills are loaded by their header IDs with the outsourcing object
                // type, so each bill arrives with all its entries.
                DynamicObject[] baseObjs = BusinessDataServiceHelper.Load(this.Context, subPPIds.Distinct().ToArray(), metaData_sub.BusinessInfo.GetDynamicObjectType());
                foreach (DynamicObject subBom in baseObjs)
                {
                    DynamicObjectCollection entryRows = subBom.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
                    bool isContainsReplaceEntry = false;
                    foreach (DynamicObject entryRow in entryRows)
                    {
                        long iD = entryRow.GetDynamicValue<long>("ID", 0);
                        if (subBomReplaceGroupDic.TryGetValue(iD, out IGrouping<long, DynamicObject> unUseDatas))
                        {
                            isContainsReplaceEntry = true;
                            decimal useRate = unUseDatas.FirstOrDefault().GetDynamicValue("PPUseRate", 0m);
                            //使用当前建议使用比例
                            entryRow.SetDynamicObjectItemValue("UseRate", useRate);

                            // The conversion key is built from the same three IDs as in the
                            // production section and looked up in the outsourcing conversion
                            // dictionary.
                            long materialMasterId = entryRow.GetDynamicValue<DynamicObject>("MaterialID", null).GetDynamicValue<long>("MSTERID", 0);
                            long unitId = entryRow.GetDynamicValue<long>("UnitID_Id", 0);
                            DynamicObject unitObj = entryRow.GetDynamicValue<DynamicObject>("UnitID", null);
                            int unitPramacy = unitObj.GetDynamicValue<int>("Precision", 0);
                            long baseUnitId = entryRow.GetDynamicValue<long>("BaseUnitID_Id", 0);
                            UnitConvert unitConvert = null;
                            //各种数量转换
                            string keyMore = $"{materialMasterId}_{unitId}_{baseUnitId}";
                            subBomUnitConverts.TryGetValue(keyMore, out unitConvert);
                            // The outsourcing calculation helpers also take the whole bill and the
                            // entry's position in PPBomEntry.
                            int rowIndex = entryRows.IndexOf(entryRow);
                            //单位用量
                            decimal stdQty = 0m;
                            decimal baseStdQty = 0m;
                            // UseRate is already updated on this row before the outsourcing helper
                            // calculates the standard quantity.
                            stdQty = SUBPPBOMCalQtyServiceHelper.CalStdQty(this.Context, subBom, rowIndex);
                            stdQty = QtyRound(stdQty, unitPramacy, 2);
                            entryRow.SetDynamicObjectItemValue("StdQty", stdQty);
                            baseStdQty = stdQty;
                            if (unitId != baseUnitId)
                            {
                                baseStdQty = unitConvert.ConvertQty(stdQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseStdQty", baseStdQty);

                            //应领量
                            decimal needQty = 0m;
                            decimal baseNeedQty = 0m;
                            needQty = SUBPPBOMCalQtyServiceHelper.CalNeedQty(this.Context, subBom, rowIndex);
                            needQty = QtyRound(needQty, unitPramacy, 2);
                            entryRow.SetDynamicObjectItemValue("NeedQty", needQty);
                            baseNeedQty = needQty;
                            if (unitId != baseUnitId)
                            {
                                baseNeedQty = unitConvert.ConvertQty(needQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseNeedQty", baseNeedQty);

                            //毛需求量
                            decimal mustQty = 0m;
                            decimal baseMustQty = 0m;
                            mustQty = SUBPPBOMCalQtyServiceHelper.CalMustQty(this.Context, subBom, rowIndex);
                            mustQty = QtyRound(mustQty, unitPramacy, 2);
                            entryRow.SetDynamicObjectItemValue("MustQty", mustQty);
                            baseMustQty = mustQty;
                            if (unitId != baseUnitId)
                            {
                                baseMustQty = unitConvert.ConvertQty(mustQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseMustQty", baseMustQty);

                            //消耗量
                            decimal consumeQty = 0m;
                            decimal baseConsumeQty = 0m;
                            // As in production, consume, WIP and not-picked quantities here are
                            // not passed through QtyRound.
                            consumeQty = SUBPPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, subBom, rowIndex);
                            entryRow.SetDynamicObjectItemValue("ConsumeQty", consumeQty);
                            baseConsumeQty = consumeQty;
                            if (unitId != baseUnitId)
                            {
                                baseConsumeQty = unitConvert.ConvertQty(consumeQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseConsumeQty", baseConsumeQty);

                            //WIP领用量
                            decimal wipQty = 0m;
                            decimal baseWipQty = 0m;
                            wipQty = SUBPPBOMCalQtyServiceHelper.CalWipQty(this.Context, subBom, rowIndex);
                            entryRow.SetDynamicObjectItemValue("WipQty", wipQty);
                            baseWipQty = wipQty;
                            if (unitId != baseUnitId)
                            {
                                baseWipQty = unitConvert.ConvertQty(wipQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseWipQty", baseWipQty);

                            //未领用量
                            decimal noPickedQty = 0m;
                            decimal baseNoPickedQty = 0m;
                            noPickedQty = SUBPPBOMCalQtyServiceHelper.CalNoPickedQty(this.Context, subBom, rowIndex);
                            entryRow.SetDynamicObjectItemValue("NoPickedQty", noPickedQty);
                            baseNoPickedQty = noPickedQty;
                            if (unitId != baseUnitId)
                            {
                                baseNoPickedQty = unitConvert.ConvertQty(noPickedQty, "");
                            }
                            entryRow.SetDynamicObjectItemValue("BaseNoPickedQty", baseNoPickedQty);
                        }
                    }
                    // Outsourcing bills are collected for saving only when one of their entries
                    // was rewritten.
                    if (isContainsReplaceEntry)
                        saveSubDynamicObjs.Add(subBom);
                }
            }
            #endregion

            //保存所有表单
            IOperationResult operationResult = new OperationResult();
            #region 生管
            // Collects changed production entry IDs found in the entities the save reports as
            // successful, so bills that fail to save add no IDs.
            List<long> UrlAdjustMatchIdsPRD = new List<long>();
            if (!ListUtils.IsEmpty(saveDynamicObjs))
            {
                // All changed production bills are saved in one call with default operation
                // options.
                IOperationResult saveResult = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Save(base.Context, metaData.BusinessInfo, saveDynamicObjs.ToArray(), OperateOption.Create(), "");
                if (!ListUtils.IsEmpty(saveResult.SuccessDataEnity))
                {
                    foreach (DynamicObject dynamicObject in saveResult.SuccessDataEnity)
                    {
                        DynamicObjectCollection dyCollection = dynamicObject.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
                        // Saved bills carry every entry, so they are filtered against the flagged
                        // IDs. A bill saved with entries 501, 502 and 503, where only 501 was
                        // flagged, adds just 501.
                        List<long> SuccessIds = dyCollection.Where(w => changePPBOMEntryIds.Contains(w.GetDynamicValue<long>("ID", 0))).Select(s => s.GetDynamicValue<long>("ID", 0)).Distinct().ToList();
                        UrlAdjustMatchIdsPRD.AddRange(SuccessIds);
                    }
                }
                // Each form's save result is merged into the shared operationResult, so messages
                // from both saves appear in one dialog.
                SetOperationResult(operationResult, saveResult);
            }
            #endregion

            #region 委外BOM
            // Outsourcing entry IDs confirmed by the save are kept apart from the production ones,
            // and both lists go to UpdateAdjustPMMatchDetailLog.
            List<long> UrlAdjustMatchIdsSUB = new List<long>();
            if (!ListUtils.IsEmpty(saveSubDynamicObjs))
            {
                // Outsourcing bills are saved in their own call with the outsourcing BusinessInfo.
                IOperationResult saveResult = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Save(base.Context, metaData_sub.BusinessInfo, saveSubDynamicObjs.ToArray(), OperateOption.Create(), "");
                if (!ListUtils.IsEmpty(saveResult.SuccessDataEnity))
                {
                    foreach (DynamicObject dynamicObject in saveResult.SuccessDataEnity)
                    {
                        DynamicObjectCollection dyCollection_sub = dynamicObject.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
                        // Filtering on changeSubPPBOMEntryIds keeps entries of a saved bill that
                        // were not flagged out of the list.
                        List<long> SuccessIds = dyCollection_sub.Where(w => changeSubPPBOMEntryIds.Contains(w.GetDynamicValue<long>("ID", 0))).Select(s => s.GetDynamicValue<long>("ID", 0)).Distinct().ToList();
                        UrlAdjustMatchIdsSUB.AddRange(SuccessIds);
                    }
                }
                SetOperationResult(operationResult, saveResult);
            }
            #endregion

            // This summary entry is appended after any save results merged above and is shown
            // together with them.
            OperateResult operateResult = new OperateResult();
            operateResult.Name = ResManager.LoadKDString("生管平台保存", "0151515153521030042763", SubSystemType.MFG);
            operateResult.Message = ResManager.LoadKDString("确认调整替代成功！", "0151515153521030047011", SubSystemType.MFG);
            operateResult.SuccessStatus = true;
            operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.All;
            operationResult.OperateResult.Add(operateResult);
            // The log entry is written before the results dialog is opened and the match-detail
            // logs are updated.
            this.WriteLog("生管平台材料明细确认替代调整操作");
            // Every collected result, from both saves and the summary, is shown in a single
            // BOS_BatchTips dialog.
            View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
            //更新配套分析_明细表进度匹配状态
            PCPlatForgaldeRoHelper.UpdateAdjustPMMatchDetailLog(this.Context, UrlAdjustMatchIdsPRD, UrlAdjustMatchIdsSUB);
            //已投数都同步更新配套分析_明细表信息
            PCPlatForgaldeRoHelper.UpdatePMMatchDetailLog(this.Context, url_PPBOMEntryIds, url_subPPBOMEntryIds);

            // The refresh dictionaries start empty, so the refresh loops below do nothing for a
            // form that had no flag "1" rows or whose query returned no data.
            Dictionary<long, IGrouping<long, DynamicObject>> refreshReplaceData_PRD = new Dictionary<long, IGrouping<long, DynamicObject>>();
            Dictionary<long, IGrouping<long, DynamicObject>> refreshReplaceData_SUB = new Dictionary<long, IGrouping<long, DynamicObject>>();
            //已投数刷新
            if (!ListUtils.IsEmpty(changePPBOMEntryIds))
            {
                // The re-query uses every flag "1" production entry ID, including entries whose
                // save did not appear among the successful entities.
                PCPlatQueryPPBOMOption ppBomOption = new PCPlatQueryPPBOMOption();
                ppBomOption.prdPPBOMEntryIds = changePPBOMEntryIds;
                IOperationResult ppBomResult = PCPlatForgaldeRoHelper.GetPrdPPBOMDatas(this.Context, ppBomOption);
                // FuncResult is read with an "as" cast to a list of DynamicObject, and the IsEmpty
                // check below decides whether any refresh data exists.
                List<DynamicObject> ppBomDatas = ppBomResult.FuncResult as List<DynamicObject>;
                if (!ListUtils.IsEmpty(ppBomDatas))
                {
                    // Grouping by entry ID lets each grid row find its re-queried data; only the
                    // first record of a group is used.
                    refreshReplaceData_PRD = ppBomDatas.GroupBy(g => g.GetDynamicValue<long>("PPBOMENTRYID", 0)).ToDictionary(d => d.Key);
                }
            }
            if (!ListUtils.IsEmpty(changeSubPPBOMEntryIds))
            {
                PCPlatQueryPPBOMOption ppBomOption = new PCPlatQueryPPBOMOption();
                ppBomOption.subPPBOMEntryIds = changeSubPPBOMEntryIds;
                // Outsourcing entries are re-queried through their own option field and helper
                // call, keeping their results apart from the production data.
                IOperationResult ppBomResult = PCPlatForgaldeRoHelper.GetSubPPBOMDatas(this.Context, ppBomOption);
                List<DynamicObject> subPPBomDatas = ppBomResult.FuncResult as List<DynamicObject>;
                if (!ListUtils.IsEmpty(subPPBomDatas))
                {
                    refreshReplaceData_SUB = subPPBomDatas.GroupBy(g => g.GetDynamicValue<long>("PPBOMENTRYID", 0)).ToDictionary(d => d.Key);
                }
            }
            // Each flag "1" grid row is refreshed from the re-queried data for its entry. Rows
            // that share an entry all receive the same record.
            foreach (var item in lwPur_entityObjs)
            {
                long iD = item.GetDynamicValue<long>("PPBOMENTRYID", 0);
                if (refreshReplaceData_PRD.TryGetValue(iD, out IGrouping<long, DynamicObject> replaceDatas))
                {
                    RefreshPPBOMDatas(item, replaceDatas.FirstOrDefault());
                }
            }
            // Outsourcing grid rows are matched against the outsourcing refresh data only, so an
            // entry ID found in both forms cannot mix them.
            foreach (var item in subPur_entityObjs)
            {
                long iD = item.GetDynamicValue<long>("PPBOMENTRYID", 0);
                if (refreshReplaceData_SUB.TryGetValue(iD, out IGrouping<long, DynamicObject> replaceDatas))
                {
                    RefreshPPBOMDatas(item, replaceDatas.FirstOrDefault());
                }
            }
            // The grid is redrawn after the row objects were changed in place. The field control
            // is applied after the redraw, on the refreshed rows.
            View.UpdateView("FPPBOMEntity");
            SetPPBOMFiledContrl(entryEntity);
            #region 已计划订单 范围 已投数 建议使用比例

            // The order rows are read from the model's OrderEntity. They are passed with all
            // flagged grid rows, both "1" and "2", for their confirm use-rate state.
            List<DynamicObject> orderDatas = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("OrderEntity", null).ToList();
            SetOrderConfirmUseRate(orderDatas, entityObjs);
            #endregion
        }
    }
}
