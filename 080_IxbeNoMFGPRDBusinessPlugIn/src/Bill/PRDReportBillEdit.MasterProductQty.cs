/*
 * Handles production report bill edits: it spreads a quantity typed on a row of product type 1 to
 * the other rows that belong to the same manufacturing order entry, and it records serial numbers
 * and entry ids before rows are deleted. SyncMasterProductQty loads the order entry's detail rows,
 * scales the changed base quantity by each target row's FBASEUNITQTY against the main row's, and
 * converts it with rates from GetBaseUnitConvertRateList. Row deletions gather serial numbers per
 * material master id in mserila, and the affected entry primary keys in delentryIds, through
 * BeforeDeleteRow and PrepairSNinfo. Toolbar clicks and view-state refreshes add a
 * production-organization check and a ctrSNMenu call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// Copies one base-quantity change from the row at rowIndex to every matching row of
        /// another product type under the same order entry, writing the result into the non-base
        /// field of the same name. dOldQty is not read here.
        /// </summary>
        private void SyncMasterProductQty(string fieldKey, int rowIndex, decimal dNewQty = 0, decimal dOldQty = 0)
        {
            // Continues only when the row's FProductType is 1 (1 is also the default when the
            // value is missing) and FMoBillNo is empty; any other row leaves the bill untouched.
            if (MFGBillUtil.GetValue<int>(base.View.Model, "FProductType", rowIndex, 1, "FEntity") != 1 || !ObjectUtils.IsNullOrEmpty(MFGBillUtil.GetValue<string>(base.View.Model, "FMoBillNo", rowIndex, null, null)))
            {
                return;
            }
            long value = MFGBillUtil.GetValue<long>(base.View.Model, "FMoEntryId", rowIndex, 0L, null);
            // The lookup is made for this row's order entry only; rows whose FProductType is not 1
            // make up the set of target entry ids, and the full result is kept for the unit-qty
            // lookups below.
            DynamicObjectCollection dynamicObjectCollection = MOServiceHelper.GetDetailMoInfoByMoEntryId(base.Context, new List<long> { value });
            List<DynamicObject> list = dynamicObjectCollection.Where((DynamicObject w) => w.GetDynamicObjectItemValue<int>("FProductType", 0) != 1).ToList();
            List<long> fmodentryids = list.Select((DynamicObject s) => s.GetDynamicValue<long>("FENTRYID", 0L)).Distinct().ToList();
            // A nonzero dNewQty is used as it is. Zero means the value is read from the row's own
            // field named by fieldKey, so a real change to zero is treated the same as "not
            // supplied". An unknown fieldKey leaves dChangeNum at 0.
            decimal dChangeNum = dNewQty;
            if (dChangeNum == 0)
            {
                string text = fieldKey;
                if (!(text == "FBaseQuaQty"))
                {
                    if (!(text == "FBaseFailQty"))
                    {
                        if (!(text == "FBaseReworkQty"))
                        {
                            if (!(text == "FBaseScrapQty"))
                            {
                                if (!(text == "FBaseReMadeQty"))
                                {
                                    if (text == "FBaseFinishQty")
                                    {
                                        dChangeNum = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseFinishQty", rowIndex, 0m, "FEntity");
                                    }
                                }
                                else
                                {
                                    dChangeNum = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseReMadeQty", rowIndex, 0m, "FEntity");
                                }
                            }
                            else
                            {
                                dChangeNum = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseScrapQty", rowIndex, 0m, "FEntity");
                            }
                        }
                        else
                        {
                            dChangeNum = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseReworkQty", rowIndex, 0m, "FEntity");
                        }
                    }
                    else
                    {
                        dChangeNum = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseFailQty", rowIndex, 0m, "FEntity");
                    }
                }
                else
                {
                    dChangeNum = MFGBillUtil.GetValue<decimal>(base.View.Model, "FBaseQuaQty", rowIndex, 0m, "FEntity");
                }
            }
            int entryRowCount = base.Model.GetEntryRowCount("FEntity");
            EntryEntity entryEntity = base.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDataObject = base.Model.GetEntityDataObject(entryEntity);
            Dictionary<long, UnitConvert> dic = new Dictionary<long, UnitConvert>();
            // Conversion rates are requested for every bill row in one call, keyed by each row's
            // MoEntryId, and then reused inside the loop.
            dic = GetBaseUnitConvertRateList(base.Context, entityDataObject.ToList());
            // Groups the order detail rows by FENTRYID so that both the target row's and the main
            // row's FBASEUNITQTY can be found by key.
            Dictionary<long, IGrouping<long, DynamicObject>> modeSource = dynamicObjectCollection.GroupBy((DynamicObject g) => g.GetDynamicValue<long>("FENTRYID", 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
            for (int index = 0; index < entryRowCount; index++)
            {
                // Together with the next test this splits the rows by kind: FBaseFinishQty goes
                // only to rows flagged CheckProduct or IsFirstinspect, and every other quantity
                // goes only to rows carrying neither flag.
                if (!StringUtils.EqualsIgnoreCase(fieldKey, "FBaseFinishQty") || entityDataObject[index].GetDynamicValue<bool>("CheckProduct", false) || entityDataObject[index].GetDynamicValue<bool>("IsFirstinspect", false))
                {
                    if (StringUtils.EqualsIgnoreCase(fieldKey, "FBaseFinishQty") || (!entityDataObject[index].GetDynamicValue<bool>("CheckProduct", false) && !entityDataObject[index].GetDynamicValue<bool>("IsFirstinspect", false)))
                    {
                        // Includes the current row itself only if its order entry has a
                        // FProductType other than 1 in the detail data.
                        if (fmodentryids.Contains(MFGBillUtil.GetValue<long>(base.View.Model, "FMoEntryId", index, 0L, null)))
                        {
                            // Both factors start at 1, so a missing target entry leaves the ratio
                            // numerator at 1. A missing main entry skips the row entirely.
                            decimal num = 1.0m;
                            decimal mainBaseUnitQty = 1.0m;
                            long dynamicValue = entityDataObject[index].GetDynamicValue<long>("MoEntryId", 0L);
                            if (modeSource.TryGetValue(dynamicValue, out var targetOrderRows))
                            {
                                num = targetOrderRows.FirstOrDefault().GetDynamicValue<decimal>("FBASEUNITQTY", 0m);
                            }
                            if (modeSource.TryGetValue(value, out var mainOrderRows))
                            {
                                mainBaseUnitQty = mainOrderRows.FirstOrDefault().GetDynamicValue<decimal>("FBASEUNITQTY", 0m);
                                if (dic.TryGetValue(dynamicValue, out var targetUnitRate))
                                {
                                    // Example: dChangeNum 10, target FBASEUNITQTY 2 and main
                                    // FBASEUNITQTY 5 give 10 * 2 / 5 = 4 base units. ConvertQtyEx
                                    // then turns these into the row's own unit before SetValue
                                    // writes them.
                                    switch (fieldKey)
                                    {
                                    case "FBaseQuaQty":
                                        base.Model.SetValue("FQuaQty", targetUnitRate.ConvertQtyEx(dChangeNum * num / mainBaseUnitQty, ""), index);
                                        break;
                                    case "FBaseFailQty":
                                        base.Model.SetValue("FFailQty", targetUnitRate.ConvertQtyEx(dChangeNum * num / mainBaseUnitQty, ""), index);
                                        break;
                                    case "FBaseReworkQty":
                                        base.Model.SetValue("FReworkQty", targetUnitRate.ConvertQtyEx(dChangeNum * num / mainBaseUnitQty, ""), index);
                                        break;
                                    case "FBaseScrapQty":
                                        base.Model.SetValue("FScrapQty", targetUnitRate.ConvertQtyEx(dChangeNum * num / mainBaseUnitQty, ""), index);
                                        break;
                                    case "FBaseReMadeQty":
                                        base.Model.SetValue("FReMadeQty", targetUnitRate.ConvertQtyEx(dChangeNum * num / mainBaseUnitQty, ""), index);
                                        break;
                                    case "FBaseFinishQty":
                                        base.Model.SetValue("FFinishQty", targetUnitRate.ConvertQtyEx(dChangeNum * num / mainBaseUnitQty, ""), index);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds one conversion request per distinct MoEntryId, from each row's base unit to its
        /// entry unit, and returns the service's rates, looked up in SyncMasterProductQty by that
        /// same MoEntryId.
        /// </summary>
        private Dictionary<long, UnitConvert> GetBaseUnitConvertRateList(Context ctx, List<DynamicObject> EntryDatas)
        {
            Dictionary<long, UnitConvert> dictionary = new Dictionary<long, UnitConvert>();
            List<GetUnitConvertRateArgs> list = new List<GetUnitConvertRateArgs>();
            foreach (DynamicObject EntryData in EntryDatas)
            {
                // The keys already requested are rebuilt on every row, so when rows share a
                // MoEntryId only the first one's material and units are used.
                List<long> requestedKeys = list.Select((GetUnitConvertRateArgs s) => s.PrimaryKey).ToList();
                long dynamicValue = EntryData.GetDynamicValue<long>("MoEntryId", 0L);
                if (!requestedKeys.Contains(dynamicValue))
                {
                    long entryMaterialId = EntryData.GetDynamicValue<long>("MaterialId_Id", 0L);
                    // Reads the material's master id from the referenced MaterialId object, next
                    // to the plain MaterialId_Id value.
                    long entryMasterId = EntryData.GetDynamicValue<DynamicObject>("MaterialId", null).GetDynamicValue<long>("MsterId", 0L);
                    long entryBaseUnitId = EntryData.GetDynamicValue<long>("BaseUnitId_Id", 0L);
                    long entryUnitId = EntryData.GetDynamicValue<long>("UnitID_Id", 0L);
                    GetUnitConvertRateArgs item = new GetUnitConvertRateArgs
                    {
                        PrimaryKey = dynamicValue,
                        MaterialId = entryMaterialId,
                        MasterId = entryMasterId,
                        SourceUnitId = entryBaseUnitId,
                        DestUnitId = entryUnitId
                    };
                    list.Add(item);
                }
            }
            // With no rows the service is not called, and an empty dictionary is returned, so
            // callers find no rates.
            if (list.Count > 0)
            {
                dictionary = UnitConvertServiceHelper.GetUnitConvertRateList(ctx, list);
            }
            return dictionary;
        }



        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);
            // Takes the header status; ctrSNMenu is skipped for statuses "B" and "C" and when
            // FEntity has no current row.
            string text = MFGBillUtil.GetValue<string>(base.View.Model, "FDocumentStatus", -1, null, null);
            if (base.View.Model.TryGetEntryCurrentRow("FEntity", out var entryCurRow, out var index) && text != "C" && text != "B")
            {
                ctrSNMenu(index);
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string barItemKey = e.BarItemKey;
            // For both pull buttons the click is cancelled and an error is shown when PRDORGIsEmpt
            // reports an empty production organization; DelEmptyRow runs in either case.
            if (barItemKey ==  "tbSplitPull" || barItemKey == "tbPull")
            {
                if (PRDORGIsEmpt())
                {
                    e.Cancel = true;
                    base.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG), Consts.ERROR_TITLE, MessageBoxType.Notice);
                }
                DelEmptyRow();
            }
            else if (barItemKey == "tbMoSend")
            {
                ShowMoSendForm();
            }
        }

        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Deleting a serial sub-row sets isCal and lets CalQty recompute with the removed row
            // index and the "DEL" mode.
            if (e.EntityKey is "FSerialSubEntity")
            {
                isCal = true;
                CalQty(e.Row,"DEL");
            }
        }



        public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            base.BeforeDeleteRow(e);
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FSerialSubEntity"))
            {
                // The serial number has to be read here, before the row is gone; PrepairSNinfo
                // then files it under the parent row's material master.
                string deletedSerialNo = MFGBillUtil.GetValue<string>(base.View.Model, "FSerialNo", e.Row, null, null);
                PrepairSNinfo(deletedSerialNo);
                return;
            }

            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity"))
            {
                DynamicObject entryCurRow = null;
                int currentRow = 0;
                // The current FEntity row is taken from the model's current-row pointer, and is
                // recorded in deleteEntrys when it is flagged IsFirstInspect.
                base.View.Model.TryGetEntryCurrentRow("FEntity", out entryCurRow, out currentRow);
                if (entryCurRow.GetDynamicValue<bool>("IsFirstInspect", false))
                {
                    deleteEntrys.Add(entryCurRow);
                }
                
                List<string> serialNos = new List<string>();
                // The material and primary key come from the row at e.Row, and the matching data
                // entity is found by Seq, which is one-based, so e.Row 0 matches Seq 1.
                long bomMsterID = MFGBillUtil.GetValue<DynamicObject>(base.View.Model, "FMaterialId", e.Row, null, null).GetDynamicValue<long>("MsterID", 0L);
                long primaryKeyValue = Convert.ToInt64(this.View.Model.GetEntryPKValue("FEntity", e.Row));
                DynamicObjectCollection entitys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PRD_MORPTENTRY", null);
                DynamicObject delentry = entitys.Where(w => w.GetDynamicValue<int>("Seq", 0) == (e.Row + 1)).FirstOrDefault();
                DynamicObjectCollection sneies = delentry.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
                // A row with no serial sub-rows, or only blank serial numbers, stops here, so
                // mserila, delentryIds and allDeleteEntrys stay unchanged for it.
                if (sneies.IsEmpty())
                {
                    return;
                }
                // Blank and whitespace serial numbers are dropped; duplicates are kept.
                serialNos = sneies.Where(s => !s.GetDynamicValue<string>("SerialNo", null).IsNullOrEmptyOrWhiteSpace()).Select(w => w.GetDynamicValue<string>("SerialNo",null)).ToList();
                if (serialNos.IsEmpty()) {
                    return;
                }
                // Serial numbers pile up per material master id across deletions; the first
                // deletion for a master creates its list.
                if (mserila.Keys.Contains(bomMsterID))
                {
                    mserila[bomMsterID].AddRange(serialNos);
                }
                else
                {
                    mserila.Add(bomMsterID, serialNos);
                }
                // Each entry primary key is stored once in delentryIds, however many of its serial
                // numbers are removed.
                if (!delentryIds.Contains(primaryKeyValue))
                {
                    delentryIds.Add(primaryKeyValue);
                }
                allDeleteEntrys.Add(entryCurRow);
            }

        }

        #region 自定义方法
        /// <summary>
        /// Records one serial number that is about to be removed, under its parent row's material
        /// master id, and also records that parent row's primary key; blank numbers are ignored.
        /// </summary>
        private void PrepairSNinfo(string snNumber) {
            if (snNumber.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            Entity entity = this.View.BusinessInfo.Entrys.Where(en => StringUtils.EqualsIgnoreCase(en.Key, "FSerialSubEntity")).FirstOrDefault();
            DynamicObjectCollection entrys = this.View.Model.GetEntityDataObject(entity);
            // The serial sub-entity's data collection is owned by the FEntity row that holds it,
            // so Parent gives that row.
            DynamicObject entry = (DynamicObject)entrys.Parent;

            // A missing material gives master id 0, so such serial numbers are collected under key
            // 0.
            long bomMsterID = entry.GetDynamicValue<DynamicObject>("MaterialId", null)?.GetDynamicValue<long>("MsterID", 0L) ?? 0L;
            long primaryKeyValue = entry.GetDynamicValue<long>("Id", 0L);
            if (mserila.Keys.Contains(bomMsterID))
            {
                mserila[bomMsterID].Add(snNumber);
            }
            else
            {
                mserila.Add(bomMsterID, new List<string>() { snNumber });
            }
            // Like BeforeDeleteRow, the parent's primary key is added only if it is not already
            // present.
            if (!delentryIds.Contains(primaryKeyValue))
            {
                delentryIds.Add(primaryKeyValue);
            }
        }
        #endregion
    }


}
