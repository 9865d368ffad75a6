/*
 * Recomputes the quantities of one row on a bill-of-materials grid after its use rate changes,
 * then spreads that rate across the row's replacement group. UseRateChange reads the row's bill
 * ID, entry ID, form ID, use rate and picked quantity from the grid. It loads the whole bill
 * through that form's metadata and writes the new rate into the matching entry. A quantity helper
 * chosen by form ID then recalculates five quantities, which are copied back to the grid row.
 * CalUseRate adjusts the use rates of the other rows that share the row's replacement group and
 * bill ID, through the grid model.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SUB;

using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.PCPlatForm
{
    public partial class PCPlatForm : AbstractDynamicFormPlugIn
    {
        private void UseRateChange(int row)
        {
            List<int> rows = new List<int>();
            rows.Add(row);
            List<DynamicObject> ppBomEntrys = new List<DynamicObject>();
            // Reading zero here is the fallback when the row has no bill ID; the load below then
            // gets 0 as the key.
            long ppBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FPPID", rows[0], 0L);
            long ppbomEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FPPBOMENTRYID", rows[0]);
            string ppFormID = MFGBillUtil.GetValue<string>(this.View.Model, "FPPFORMID", rows[0]);
            decimal useRate = MFGBillUtil.GetValue<decimal>(this.View.Model, "FPPUseRate", rows[0]);
            decimal pickQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FPPPICKEDQty", rows[0]);

            // The row's own form ID picks the metadata, so one grid can hold rows from PRD_PPBOM
            // and SUB_PPBOM bills and each is loaded with its own object type.
            FormMetadata metadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, ppFormID, true);
            List<object> ppBomIdTemp = new List<object>();
            ppBomIdTemp.Add(ppBomId);
            // Only one ID is passed, so at most the first loaded object is used below.
            DynamicObject[] objs = BusinessDataServiceHelper.Load(this.Context, ppBomIdTemp.ToArray(), metadata.BusinessInfo.GetDynamicObjectType());
            if (!ListUtils.IsEmpty<DynamicObject>(objs))
            {
                string entryName = (ppFormID == "PRD_PPBOM") ? "PPBomEntry" : "PPBomEntry"; //单据体标识
                //计算标准用量和分子
                DynamicObjectCollection entryCol = objs.FirstOrDefault().GetDynamicValue<DynamicObjectCollection>(entryName);
                if (!ListUtils.IsEmpty<DynamicObject>(entryCol))
                {
                    // The entry is matched by its ID rather than by grid position, because grid
                    // rows and bill entries are not indexed alike.
                    IEnumerable<DynamicObject> entryObjs = entryCol.Where((w) => { return w.GetDynamicValue<long>("ID") == ppbomEntryId; });
                    if (!ListUtils.IsEmpty<DynamicObject>(entryObjs))
                    {
                        // The calculation helpers take the whole bill plus this index and find the
                        // entry themselves.
                        int entryIndex = entryCol.IndexOf(entryObjs.FirstOrDefault());
                        decimal StdQty = 0;
                        decimal needQty = 0;
                        decimal MustQty = 0;
                        decimal ConsumeQty = 0;
                        decimal WipQty = 0;
                        if (ppFormID == "PRD_PPBOM")
                        {
                            // The new rate must sit on the entry before CalStdQty runs. Each
                            // result is also written back to the entry before the next call, so
                            // later calculations receive the entry with earlier results already in
                            // it.
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("UseRate", useRate);
                            StdQty = PPBOMCalQtyServiceHelper.CalStdQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("StdQty", StdQty);
                            this.View.Model.SetValue("FPPSTDQTY", StdQty, rows[0]);
                            needQty = PPBOMCalQtyServiceHelper.CalNeedQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("NeedQty", needQty);
                            this.View.Model.SetValue("FPPNEEDQTY", needQty, rows[0]);
                            MustQty = PPBOMCalQtyServiceHelper.CalMustQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("MustQty", MustQty);
                            this.View.Model.SetValue("FPPMUSTQTY", MustQty, rows[0]);
                            ConsumeQty = PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("ConsumeQty", ConsumeQty);
                            this.View.Model.SetValue("FPPConsumeQty", ConsumeQty, rows[0]);
                            WipQty = PPBOMCalQtyServiceHelper.CalWipQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("WipQty", WipQty);
                            this.View.Model.SetValue("FPPWIPQTY", WipQty, rows[0]);
                        }
                        // Same sequence with the SUB_PPBOM helpers. A form ID matching neither
                        // branch leaves all quantities untouched but still reaches CalUseRate.
                        if (ppFormID == "SUB_PPBOM")
                        {
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("UseRate", useRate);
                            StdQty = SUBPPBOMCalQtyServiceHelper.CalStdQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("StdQty", StdQty);
                            this.View.Model.SetValue("FPPSTDQTY", StdQty, rows[0]);
                            needQty = SUBPPBOMCalQtyServiceHelper.CalNeedQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("NeedQty", needQty);
                            this.View.Model.SetValue("FPPNEEDQTY", needQty, rows[0]);
                            MustQty = SUBPPBOMCalQtyServiceHelper.CalMustQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("MustQty", MustQty);
                            this.View.Model.SetValue("FPPMUSTQTY", MustQty, rows[0]);
                            ConsumeQty = SUBPPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("ConsumeQty", ConsumeQty);
                            this.View.Model.SetValue("FPPConsumeQty", ConsumeQty, rows[0]);
                            WipQty = SUBPPBOMCalQtyServiceHelper.CalWipQty(this.Context, objs.FirstOrDefault(), entryIndex);
                            entryObjs.FirstOrDefault().SetDynamicObjectItemValue("WipQty", WipQty);
                            this.View.Model.SetValue("FPPWIPQTY", WipQty, rows[0]);
                        }
                    }
                }
                // 计算子BOM是一个物料替代组的其他物料
                CalUseRate(row, rows);
            }
        }

        /// <summary>
        /// 计算同一个替代组内其他物料的替代用量
        /// </summary>
        private void CalUseRate(int rowIndex, List<int> rows)
        {
            // Group, key-item flag and bill ID are read from the edited row; rows from other bills
            // with the same group number are excluded below.
            int replaceGroup = MFGBillUtil.GetValue<int>(this.View.Model, "FPPREPLACEGROUP", rowIndex);
            int isKeyItem = MFGBillUtil.GetValue<int>(this.View.Model, "FPPISKEYITEM", rowIndex);
            long ppbomId = MFGBillUtil.GetValue<long>(this.View.Model, "FPPID", rowIndex);
            // Only a key item drives redistribution; editing a non-key row changes nothing else.
            if (isKeyItem != 1)//单档替代时，无需求重新计算其他行
            {
                return;
            }

            // Collects every grid row of the same bill and replacement group, the edited row
            // included.
            List<DynamicObject> dyPOs = (this.View.Model.DataObject["PPBOMEntity"] as DynamicObjectCollection).Where(w =>
                w.GetDynamicObjectItemValue<int>("PPREPLACEGROUP") == replaceGroup
                && w.GetDynamicValue<long>("PPID") == ppbomId
            ).ToList();
            // A group of one has no other rows to adjust.
            if (dyPOs.Count <= 1)
            {
                return;
            }
            //获取分录内部标识
            Entity entity = this.View.BusinessInfo.GetEntity("FPPBOMEntity");
            // Entries are mapped back to grid row indexes because the SetValue calls below address
            // rows by index.
            List<int> allRows = dyPOs.Select(x => this.Model.GetRowIndex(entity, x)).ToList();
            //去掉当前行
            allRows.Remove(rowIndex);

            // Priority decides which non-key rows follow the edited row's rate.
            int rp = MFGBillUtil.GetValue<int>(this.View.Model, "FREPLACEPRIORITY", rowIndex);
            decimal useRate = MFGBillUtil.GetValue<decimal>(this.View.Model, "FPPUseRate", rowIndex);
            List<int> zeroRows = new List<int>(allRows.Count);
            // Running total of key-item rates, seeded with the edited row's rate.
            decimal rateKeyItems = useRate;
            foreach (var item in allRows)
            {
                int isKeyItemTemp = MFGBillUtil.GetValue<int>(this.View.Model, "FPPISKEYITEM", item);
                int irpTemp = MFGBillUtil.GetValue<int>(this.View.Model, "FREPLACEPRIORITY", item);
                // A non-key row at the same priority copies the edited rate unchanged. A non-key
                // row at another priority is skipped.
                if (isKeyItemTemp == 0 && rp == irpTemp)
                {
                    this.View.Model.SetValue("FPPUseRate", useRate, item);
                    continue;
                }
                if (isKeyItemTemp == 1)
                {
                    // With a rate other than 100 and more than one other row, key items are only
                    // summed here. This count includes non-key rows. Example: the edited rate is
                    // 60 and two other key items hold 0 and 15, so the total is 75 and the row
                    // holding 0 is recorded.
                    if (useRate != 100 && allRows.Count > 1)
                    {
                        decimal rateT = MFGBillUtil.GetValue<decimal>(this.Model, "FPPUseRate", item);
                        rateKeyItems += rateT;
                        if (rateT <= 0)//如果没有值
                        {
                            zeroRows.Add(item);
                        }

                        continue;
                    }
                    // Otherwise the remainder goes to the key item. Example: 60 with one other key
                    // row sets it to 40. An edited rate of 100 sets every other key item to 0.
                    this.View.Model.SetValue("FPPUseRate", 100 - useRate, item);
                    // Rows that were changed are added to the caller's list without duplicates.
                    if (!rows.Contains(item))
                    {
                        rows.Add(item);
                    }
                    continue;
                }
            }
            // The remainder is filled only when exactly one key item was empty and the total is
            // under 100. Example: 100 - 75 gives 25 to the empty row. Two empty rows, or a total
            // of 100 or more, leave rates as they are.
            if (zeroRows.Count() == 1 && rateKeyItems < 100)
            {
                this.Model.SetValue("FPPUseRate", 100 - rateKeyItems, zeroRows.FirstOrDefault());
                if (!rows.Contains(zeroRows.FirstOrDefault()))
                {
                    rows.Add(zeroRows.FirstOrDefault());
                }
            }
        }
    }
}
