/*
 * Lets a user edit the issue quantities and use rates of production material list entries, or of
 * returned-part entries on the change form, and then saves them back to the source bills. OnLoad
 * reads the values passed by the calling form: entry IDs, the source bill objects grouped by Id,
 * the use-rate tolerance and the target form id. It then fills the grid and, for PRD_PPBOM, links
 * combined-replacement rows under a shared group id. Edits to FMustQty and FUseRate recompute the
 * row's derived quantities in the grid and in the cached source entries of dicppbomDatas. The
 * return button checks use-rate sums per replace group, adjusts one row per group, copies grid
 * values onto the cached bills, saves them and hands the result to the parent window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产用料清单应发数量修改
    /// </summary>
    [Description("生产用料清单应发数量修改插件")]
    public class PPBOMMQModify : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// True only while DataChanged is setting FIsSelect across a replacement group. The
        /// FIsSelect events raised by those SetValue calls then return early instead of spreading
        /// the selection again.
        /// </summary>
        private bool isReValue;

        /// <summary>
        /// 用料清单主表内码集合
        /// </summary>
        private List<long> ppbomIds { get; set; }

        /// <summary>
        /// 用料清单分录ID集合
        /// </summary>
        private List<long> ppbomEntryIds { get; set; }

        /// <summary>
        /// 用料清单ID集合
        /// </summary>
        private Dictionary<long, List<long>> dicPPBOMIdS { get; set; }

        /// <summary>
        /// 使用比例范围
        /// </summary>
        private decimal useRateRange { get; set; }

        /// <summary>
        /// 用料清单集合
        /// </summary>
        private Dictionary<long, IGrouping<long, DynamicObject>> dicppbomDatas { get; set; }

        /// <summary>
        /// 表单
        /// </summary>
        private string formId { get; set; }

        /// <summary>
        /// 用料清单返还件分录ID集合
        /// </summary>
        private List<long> ppbomCHEntryIds { get; set; }

        /// <summary>
        /// Reads every custom open parameter before FillPPBOMDatas and SetComReplace run, because
        /// both depend on formId and the cached bills.
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Each parameter is cast with "as", so a missing value or one of another type leaves
            // the field null.
            dicPPBOMIdS = View.OpenParameter.GetCustomParameter("DICPPBOMIDS") as Dictionary<long, List<long>>;
            ppbomIds = View.OpenParameter.GetCustomParameter("PPBOMIDS") as List<long>;
            ppbomEntryIds = View.OpenParameter.GetCustomParameter("PPBOMENTRYIDS") as List<long>;
            // Convert.ToDecimal turns a missing parameter into 0, which makes the tolerance zero,
            // so WriteBackPPBOM then accepts only sums of exactly 100.
            useRateRange = Convert.ToDecimal(View.OpenParameter.GetCustomParameter("UseRateRange"));
            var ppbomDatas = View.OpenParameter.GetCustomParameter("ppbomDatas") as List<DynamicObject>;
            // Keys the passed bill objects by their Id. Later code reads and saves only the first
            // object of each group, and it changes those objects in place.
            dicppbomDatas = ppbomDatas.GroupBy(g => g.GetDynamicValue("Id", 0L)).ToDictionary(d => d.Key, d => d);
            formId = Convert.ToString(View.OpenParameter.GetCustomParameter("FORMID"));
            ppbomCHEntryIds = View.OpenParameter.GetCustomParameter("PPBOMCHENTRYIDS") as List<long>;
            // Must run after formId is read, because it picks the data source by form.
            // SetComReplace must follow it, because it walks the rows loaded here.
            FillPPBOMDatas();
            if (formId == "PRD_PPBOM")
            {
                SetComReplace();
            }

        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Upper-casing the key matches the must-quantity field whatever its casing.
            // DataChanged, by contrast, compares keys case-sensitively.
            switch (e.Key.ToUpperInvariant())
            {
                case "FMUSTQTY":
                    // Reads the row's stored values, not the incoming one. Example: fixed scrap 5
                    // with IsGetScrap set and an entered value of 3 gives an error naming row
                    // e.Row+1, because the message shows rows 1-based.
                    var isGetScrap = MFGBillUtil.GetValue<bool>(View.Model, "FIsGetScrap", e.Row, false, "FEntity");
                    var fixQty = MFGBillUtil.GetValue<decimal>(View.Model, "FFixScrapQty", e.Row, 0M, "FEntity");
                    if (isGetScrap && Convert.ToDecimal(e.Value) < fixQty)
                    {
                        View.ShowErrMessage(string.Format(ResManager.LoadKDString("第{0}行分录，当发损耗时应发数量不能小于固定损耗", "015078000038986", SubSystemType.MFG, new object[0]), e.Row + 1));
                        // Cancelling keeps the old quantity, so MustQtyChange does not run for the
                        // rejected value.
                        e.Cancel = true;
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Routes field changes to the recalculation helpers and, for the select checkbox, spreads
        /// the selection across a replacement group.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FMustQty":
                    MustQtyChange(e.Row);
                    break;
                case "FUseRate":
                    UseRateChanged(e.Row);
                    break;
                case "FIsSelect":

                    // On the change form, selection stays per row.
                    if (formId == "PRD_PPBOMChange")
                    {
                        return;
                    }
                    if (isReValue)
                    {
                        return;
                    }
                    /*组合替代行列，其中有选中的行，自动选出关联的行*/
                    var entity = View.BusinessInfo.GetEntity("FEntity");
                    var entryDatas = View.Model.GetEntityDataObject(entity);
                    // Keys rows as "PPBOMID_ReplaceGroup", for example "1001_2", so that all rows
                    // of one replace group in one bill share a key.
                    Dictionary<string, IGrouping<string, DynamicObject>> dictEntrys =
                        entryDatas.GroupBy(g => $@"{g.GetDynamicValue("PPBOMID", 0L)}_{g.GetDynamicValue("ReplaceGroup", null as string)}").ToDictionary(d => d.Key, d => d);
                    var replaceGroup = MFGBillUtil.GetValue<int>(View.Model, "FReplaceGroup", e.Row, 0, "FEntity");
                    var ppBomId = MFGBillUtil.GetValue<long>(View.Model, "FPPBOMID", e.Row, 0L, "FEntity");
                    var replaceKey = $"{ppBomId}_{replaceGroup}";
                    dictEntrys.TryGetValue(replaceKey, out var entryGroup);
                    // A group of one row needs no propagation.
                    if (entryGroup.Count() > 1)
                    {
                        // Set before the loop because every SetValue below raises DataChanged for
                        // FIsSelect again; it is cleared once the whole group is done.
                        isReValue = true;
                        foreach (var item in entryGroup)
                        {
                            var seq = item.GetDynamicValue("Seq", 0);
                            // Seq is 1-based, so Seq - 1 is taken as the row index to update.
                            View.Model.SetValue("FIsSelect", e.NewValue, seq - 1);
                        }
                        isReValue = false;
                    }
                    break;
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbReturnData":
                    if (formId == "PRD_PPBOM")
                    {
                        WriteBackPPBOM(e);
                    }
                    else
                    {
                        WriteBackPPBOMCH();
                    }
                    break;
                case "tbDelEntryRow":
                    DeleteEntryRow();
                    break;
            }
        }

        /// <summary>
        /// 填充目标表单
        /// </summary>
        private void FillPPBOMDatas()
        {
            // Rebuilds the grid from scratch with the rows fetched for the current form.
            var entity = View.BusinessInfo.GetEntity("FEntity");
            var entryDatas = View.Model.GetEntityDataObject(entity);
            // Clearing first keeps rows from a previous load from staying alongside the new ones.
            entryDatas.Clear();
            List<DynamicObject> entrys = new List<DynamicObject>();
            if (formId == "PRD_PPBOM")
            {
                // PRD_PPBOM fetches by bill dictionary, header IDs and entry IDs; any other form
                // fetches only by the returned-part entry IDs.
                entrys = PPBOGaldeRoHelper.GetPPBOMEntryDatas(this.Context, dicPPBOMIdS, ppbomIds, ppbomEntryIds).ToList();
            }
            else
            {
                entrys = PPBOGaldeRoHelper.GetPPBOMCHEntryDatas(this.Context, ppbomCHEntryIds).ToList();
            }
            // With no rows, the user sees why, and the grid is left empty.
            if (ListUtils.IsEmpty(entrys))
            {
                View.ShowMessage(ResManager.LoadKDString("生产用料清单选中行子项类型是返还件或分录属于组合替代的被替代料或替代料", "015078000038987", SubSystemType.MFG, new object[0]));
                return;
            }
            // Rows are added between BeginIniti and EndIniti, and the grid is then refreshed
            // through UpdateView.
            Model.BeginIniti();
            foreach (var entry in entrys)
            {
                entryDatas.Add(entry);
            }
            Model.EndIniti();
            View.UpdateView("FEntity");
        }

        /// <summary>
        /// 设置组合替代
        /// </summary>
        private void SetComReplace()
        {
            // For each grid row with MaterialType "3" whose source entry is a key item, finds
            // other source entries with the same ReplaceGroup and ReplacePriority. It gives them
            // and the key row one new FGroup value and locks the bound rows.
            var entryDatas = View.Model.DataObject.GetDynamicValue("Entity", null as DynamicObjectCollection);
            // A local list that shadows the property of the same name. It collects entry IDs
            // already bound to a key row, so they are not handled again as key rows.
            var ppbomEntryIds = new List<long>();
            foreach (var entry in entryDatas)
            {
                var ppbomEntryId = entry.GetDynamicValue("PPBOMEntryId", 0L);
                //看是否已经处理过，则跳过
                if (ppbomEntryIds.Contains(ppbomEntryId))
                {
                    continue;
                }
                var ppbomId = entry.GetDynamicValue("PPBOMID", 0L);
                var replaceGroup = entry.GetDynamicValue("ReplaceGroup", 0);
                var materialType = entry.GetDynamicValue("MaterialType", null as string);
                // Only rows whose MaterialType is "3" can start a combined group.
                if (materialType != "3")
                {
                    continue;
                }
                // Rows whose bill is not in the cache are skipped.
                if (!dicppbomDatas.TryGetValue(ppbomId, out var ppbom))
                {
                    continue;
                }
                // The source entry is looked up in the cached bill, because IsKeyItem and
                // ReplacePriority are read from there, not from the grid.
                var ppbomEntrys = ppbom.FirstOrDefault().GetDynamicValue("PPBomEntry", null as DynamicObjectCollection);
                var entryObj = ppbomEntrys.Where(w => w.GetDynamicValue("Id", 0L) == ppbomEntryId).FirstOrDefault();
                var replacePriority = entryObj.GetDynamicValue("ReplacePriority", 0);
                var primatItem = entryObj.GetDynamicValue("IsKeyItem", false);
                // Only a key item gathers partners. Example: key entry 501 in group 2 with
                // priority 1 binds entries 502 and 503 (group 2, priority 1) but not 504 (priority
                // 2).
                if (primatItem)
                {
                    //找出组合替代的行
                    var bindEntryObject = ppbomEntrys.Where(w => w.GetDynamicValue("ReplaceGroup", 0) == replaceGroup
                    && w.GetDynamicValue("ReplacePriority", 0) == replacePriority
                    && w.GetDynamicValue("Id", 0L) != ppbomEntryId).ToList();
                    if (!ListUtils.IsEmpty(bindEntryObject))
                    {
                        var binEntryIds = bindEntryObject.Select(s => s.GetDynamicValue("Id", 0L)).ToList();
                        ppbomEntryIds.AddRange(binEntryIds);
                        // One sequential GUID string is shared by the key row and its bound rows.
                        var groupid = SequentialGuid.NewGuid().ToString();

                        //自己就是优先级最高的
                        var entryIndex = entryDatas.IndexOf(entry);
                        // The key row gets the group id but stays unlocked, so its must quantity
                        // stays editable.
                        this.View.Model.SetValue("FGroup", groupid, entryIndex);
                        foreach (var item in binEntryIds)
                        {
                            // Bound entries are found in the grid by PPBOMEntryId. Locking them
                            // sends later use-rate changes through UseRateChanged, keeps
                            // MustQtyChange from recalculating them, and leaves them out of
                            // WriteBackPPBOM's sum check.
                            DynamicObject sameEntry = entryDatas.Where(w => w.GetDynamicValue("PPBOMEntryId", 0L) == item).FirstOrDefault();
                            entryIndex = entryDatas.IndexOf(sameEntry);
                            this.View.Model.SetValue("FGroup", groupid, entryIndex);
                            this.View.Model.SetValue("FIsLock", true, entryIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 应发数量变动
        /// </summary>
        /// <param name="row"></param>
        private void MustQtyChange(int row)
        {
            // A missing lock value counts as locked, so only rows explicitly unlocked are
            // recalculated from a new must quantity.
            var isLock = MFGBillUtil.GetValue<bool>(View.Model, "FIsLock", row, true, "FEntity");
            if (isLock)
            {
                return;
            }
            var entity = View.BusinessInfo.GetEntity("FEntity");
            var entryDatas = View.Model.GetEntityDataObject(entity);
            var newValue = MFGBillUtil.GetValue<decimal>(View.Model, "FMustQty", row, 0M, "FEntity");
            var replaceGroup = MFGBillUtil.GetValue<int>(View.Model, "FReplaceGroup", row, 0, "FEntity");
            var ppBomId = MFGBillUtil.GetValue<long>(View.Model, "FPPBOMID", row, 0L, "FEntity");
            // The cached source bill is the one that is recalculated and later saved, so changes
            // below are made on it as well as on the grid.
            dicppbomDatas.TryGetValue(ppBomId, out var ppBom);
            var ppBomEntryId = MFGBillUtil.GetValue<long>(View.Model, "FPPBOMEntryId", row, 0L, "FEntity");
            var ppBomEntrys = ppBom.FirstOrDefault().GetDynamicValue("PPBomEntry", null as DynamicObjectCollection);
            var ppbomEntryObj = ppBomEntrys.Where(w => w.GetDynamicValue("Id", 0L) == ppBomEntryId).FirstOrDefault();

            // The position of the entry within the source bill's entries is what the
            // PPBOMCalQtyServiceHelper calls take.
            var ppbomEntryIndex = ppBomEntrys.IndexOf(ppbomEntryObj);
            var dosageType = MFGBillUtil.GetValue<string>(View.Model, "FDosageType", row, "2", "FEntity");
            var isGetScrap = MFGBillUtil.GetValue<bool>(View.Model, "FIsGetScrap", row, false, "FEntity");
            var fixQty = MFGBillUtil.GetValue<decimal>(View.Model, "FFixScrapQty", row, 0M, "FEntity");
            var scrapRate = MFGBillUtil.GetValue<decimal>(View.Model, "FScrapRate", row, 0M, "FEntity");
            // Percent to fraction: 10 becomes 0.10. The use rate is converted the same way three
            // lines below.
            scrapRate = scrapRate / 100;
            var stdQty = MFGBillUtil.GetValue<decimal>(View.Model, "FQty", row, 0M, "FEntity");
            var useRate = MFGBillUtil.GetValue<decimal>(View.Model, "FUseRate", row, 0M, "FEntity");
            useRate = useRate / 100;
            var useRateNumerator = MFGBillUtil.GetValue<decimal>(View.Model, "FNumerator", row, 0M, "FEntity");
            var useRateDenominator = MFGBillUtil.GetValue<decimal>(View.Model, "FDenominator", row, 0M, "FEntity");
            var replaceKey = $"{ppBomId}_{replaceGroup}";
            // True when more than one grid row shares this row's bill and replace group; the new
            // quantity is then expressed through the use rate.
            var existReplace = IsReplace(replaceKey, entryDatas);
            /* 如果是替代料并且存在相同替代组里不为单行变动过，则自动调整剩余行，已配设置每个行数量之和应为100%
             * 变更单里理论上不可能一样
             */
            if (formId == "PRD_PPBOMChange")
            {
                // The change form always takes the numerator/denominator path.
                existReplace = false;
            }
            if (existReplace)
            {
                /* 自由替代料，计算量走固定损耗和损耗率扣减
                 * useRate*scrapRate+useRate+fixQty=newValue
                 *  
                 * 一般替代料，计算量不用扣除固定损耗和损耗率
                 * useRate+=newValue
                 */
                if (dosageType != "1" && isGetScrap)
                {
                    // Non-"1" dosage with scrap: 110 entered, fixed 0, FQty 100, scrap 10%, ratio
                    // 1/1 gives (110 - 0) / (100 × 1.1 × 1) = 1, so the use rate is 100%.
                    useRate = (newValue - fixQty) / (stdQty * (1 + scrapRate) * useRateNumerator / useRateDenominator);
                }
                else if (dosageType != "1" && !isGetScrap)
                {
                    // Non-"1" dosage without scrap: 50 entered, FQty 100, ratio 1/1 gives 0.5, so
                    // the use rate is 50%.
                    useRate = newValue / (stdQty * useRateNumerator / useRateDenominator);

                }
                else if (dosageType == "1" && isGetScrap)
                {
                    // Dosage "1" ignores FQty: 12 entered, fixed 2, scrap 0, ratio 10/1 gives (12
                    // - 2) × 1 / (10 × 1) = 1.
                    useRate = (newValue - fixQty) * useRateDenominator / (useRateNumerator * (1 + scrapRate));
                }
                else
                {
                    useRate = newValue * useRateDenominator / useRateNumerator;
                }
                // Written back as a percent. The DataChanged this raises reaches UseRateChanged,
                // which returns at once because this row is unlocked. SetComReplaceMustQty then
                // copies the same percent to the locked rows of this row's FGroup.
                this.View.Model.SetValue("FUseRate", useRate * 100, row);

                /**
                 *  同组行的应发数量联动
                 *  自由替代料，计算量走固定损耗和损耗率扣减
                 * 
                 * useRate*scrapRate+useRate+fixQty
                 *  
                 * 一般替代料，计算量不用扣除固定损耗和损耗率
                 * 
                 * useRate
                 */
                SetComReplaceMustQty(row, entryDatas, useRate * 100);
            }
            else
            {
                // Without other rows in the group, the new quantity is folded into the
                // numerator/denominator pair instead. Here useRate is already a fraction.
                if (dosageType != "1" && isGetScrap)
                {
                    useRateNumerator = newValue - fixQty;
                    // Example: 22 entered, fixed 2, FQty 100, use rate 1, scrap 0.1 gives
                    // numerator 20 and denominator 110.
                    useRateDenominator = stdQty * useRate * (1 + scrapRate);
                }
                else if (dosageType != "1" && !isGetScrap)
                {
                    // Without scrap, the pair is simply the quantity over FQty, for example
                    // 30/100.
                    useRateNumerator = newValue;
                    useRateDenominator = stdQty;
                }
                else if (dosageType == "1" && isGetScrap)
                {
                    // Dosage "1" with scrap keeps the denominator at 1. Example: 12 entered, fixed
                    // 2, use rate 1, scrap 0 gives numerator 10.
                    useRateNumerator = (newValue - fixQty) / (useRate * (1 + scrapRate));
                    useRateDenominator = 1;
                }
                else
                {
                    useRateNumerator = newValue;
                    useRateDenominator = 1;
                }
                var tempNumerator = 0;
                // Convert.ToInt32 rounds, so comparing the result with the original shows whether
                // each value is whole. For example, 20.5 becomes 20, which makes isInt false.
                tempNumerator = Convert.ToInt32(useRateNumerator);
                var tempDenominator = Convert.ToInt32(useRateDenominator);
                var isInt = (decimal)tempNumerator == useRateNumerator && (decimal)tempDenominator == useRateDenominator;

                if (isInt)
                {
                    // GetPureDecimalGcb is called only when both parts are whole, and it writes
                    // both back through ref.
                    PRDCommonServiceHelper.GetPureDecimalGcb(this.Context, useRateNumerator, useRateDenominator, ref useRateNumerator, ref useRateDenominator);
                }
                View.Model.SetValue("FNumerator", useRateNumerator, row);
                View.Model.SetValue("FDenominator", useRateDenominator, row);
            }

            // With scrap, the entered value becomes the need quantity and the standard quantity is
            // backed out: 22 entered, fixed 2, scrap 0.1 gives 20 / 1.1 ≈ 18.18.
            if (isGetScrap)
            {
                View.Model.SetValue("FNeedQty", newValue, row);
                var stdQtyTemp = (newValue - fixQty) / (scrapRate + 1);
                View.Model.SetValue("FStdQty", stdQtyTemp, row);
                // The cached source entry is updated too, so the consumption and WIP calculations
                // below run against the bill holding the new standard quantity.
                ppbomEntryObj.SetDynamicObjectItemValue("StdQty", stdQtyTemp);
            }
            else
            {
                View.Model.SetValue("FStdQty", newValue, row);
                ppbomEntryObj.SetDynamicObjectItemValue("StdQty", newValue);
                // Without scrap, the entered value is the standard quantity and need is built up:
                // 20 × 1.1 + 2 = 24.
                var needQty = newValue * (scrapRate + 1) + fixQty;
                View.Model.SetValue("FNeedQty", needQty, row);
            }

            // Consumption is written to the grid and the cached entry. WIP is written to the grid
            // only.
            var consumeQty = PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, ppBom.FirstOrDefault(), ppbomEntryIndex);
            View.Model.SetValue("FConsumeQty", consumeQty, row);
            ppbomEntryObj.SetDynamicObjectItemValue("ConsumeQty", consumeQty);
            var wipQty = PPBOMCalQtyServiceHelper.CalWipQty(this.Context, ppBom.FirstOrDefault(), ppbomEntryIndex);
            View.Model.SetValue("FWipQty", wipQty, row);
        }

        /// <summary>
        /// 此行有没修改应发数量的替代件是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <param name="entryDatas"></param>
        /// <returns></returns>
        private bool IsReplace(string key, DynamicObjectCollection entryDatas)
        {
            // Groups grid rows by bill and integer replace group, so the key built by
            // MustQtyChange finds this row's group. More than one row in it means other
            // replacement rows exist.
            var dictEntrys = entryDatas.GroupBy(g => $@"{g.GetDynamicValue("PPBOMID", 0L)}_{g.GetDynamicValue("ReplaceGroup", 0)}").ToDictionary(d => d.Key, d => d);
            dictEntrys.TryGetValue(key, out var entryGroup);
            if (entryGroup.Count() > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 同步用料清单
        /// </summary>
        /// <param name="e"></param>
        private void WriteBackPPBOM(BarItemClickEventArgs e)
        {
            // Only checked rows are validated and saved; other grid rows are ignored.
            var entity = View.BusinessInfo.GetEntity("FEntity");
            var selectEntrys = View.Model.GetEntityDataObject(entity).Where(w => w.GetDynamicValue("IsSelect", false)).ToList();
            /*若没有选择分录 则默认不变动*/
            if (ListUtils.IsEmpty(selectEntrys))
            {
                return;
            }
            /* 根据分组规则判断
             * 按分组用料清单汇总和比率范围，范围量为100% + 或-比率范围，调整最大的一行替代件如果范围不在，则提示 请检查，
             * 如果范围合法且不为100%，则把相等优先级同内码的第一行替代件参与运算 优先第一行的替代件   
             */

            var selectEntryDatas = selectEntrys.GroupBy(g => $@"{g.GetDynamicValue("PPBOMID", 0L)}_{g.GetDynamicValue("ReplaceGroup", null as string)}").ToDictionary(d => d.Key, d => d);
            // Gathers one numbered line per failing group, so every error is shown together.
            string msgStr = string.Empty;
            // Maps the PPBOMEntryId of the row chosen for adjustment to its new use rate.
            var unchangeUseRate = new Dictionary<long, decimal>();
            var orgIndex = 1;
            foreach (var keyvalues in selectEntryDatas)
            {
                // A single-row group has no sum to balance.
                if (keyvalues.Value.Count() == 1)
                {
                    continue;
                }
                // Locked rows copy their key row's rate, so they are left out of the sum.
                var replaceEntryDatas = keyvalues.Value.Where(w => !w.GetDynamicValue("IsLock", false)).ToList();
                var sum = replaceEntryDatas.Sum(s => s.GetDynamicValue("UseRate", 0M));
                // Example with a tolerance of 5: a sum of 94 or 106 is an error, a sum of 97 is
                // adjusted, and a sum of exactly 100 is left as it is.
                if (sum > 100 + useRateRange || sum < 100 - useRateRange)
                {
                    var seqStr = string.Empty;
                    foreach (var item in replaceEntryDatas)
                    {
                        var seq = item.GetDynamicValue("Seq", 0);
                        seqStr += seq + ",";
                    }
                    // Each error line lists the Seq numbers of the group's unlocked rows joined by
                    // commas, with the allowed range.
                    msgStr += $"{ "\n"}{orgIndex}、{string.Format(ResManager.LoadKDString("第{0}行使用比例之和不在{1}~{2}范围内,请检查", "015078000038988", SubSystemType.MFG, new object[0]), seqStr.TrimEnd(','), 100 - useRateRange, 100 + useRateRange)}";
                    orgIndex++;
                }
                else if (sum <= 100 + useRateRange && sum >= 100 - useRateRange && sum != 100)        //在范围内，但是不是100%
                {
                    //找出最大索引的一行,且应发数量不为0
                    var maxSeq = replaceEntryDatas.Where(w => w.GetDynamicValue("MustQty", 0M) > 0).Max(m => m.GetDynamicValue("Seq", 0));
                    //不参与字段的和
                    var useRate = replaceEntryDatas.Where(w => w.GetDynamicValue("Seq", 0) != maxSeq).Sum(s => s.GetDynamicValue("UseRate", 0M));
                    // The adjusted row is the unlocked row with the highest Seq among those with a
                    // must quantity above 0. useRate holds the sum of the group's other unlocked
                    // rows.
                    var ppbomEntryId = replaceEntryDatas.Where(w => w.GetDynamicValue("Seq", 0) == maxSeq).FirstOrDefault().GetDynamicValue("PPBOMEntryId", 0L);

                    // Example: rates 40, 30 and 28 (sum 98) with 28 on the highest Seq: the others
                    // total 70, so that row becomes 30. If the others total 103, the value stored
                    // is 3.
                    unchangeUseRate.Add(ppbomEntryId, useRate < 100 ? 100 - useRate : useRate - 100);
                }
            }
            // Any failing group cancels the whole write-back before anything is changed or saved.
            if (msgStr.Length > 0)
            {
                View.ShowErrMessage(msgStr);
                e.Cancel = true;
                return;
            }

            // Adjustments are applied to the selected grid row objects. SaveTargetDatas then
            // copies them onto the source entries.
            foreach (var item in unchangeUseRate)
            {
                var entry = selectEntrys.Where(w => w.GetDynamicValue("PPBOMEntryId", 0L) == item.Key).FirstOrDefault();
                /*同组的行，相应变更*/
                var groupId = entry.GetDynamicValue("Group", null as string);
                List<DynamicObject> unChangeEntries = new List<DynamicObject>();
                unChangeEntries.Add(entry);
                if (!groupId.IsNullOrEmptyOrWhiteSpace())
                {
                    var linkEntries = selectEntrys.Where(w => w.GetDynamicValue("Group", null as string) == groupId && w.GetDynamicValue("IsLock", false)).ToList();
                    unChangeEntries.AddRange(linkEntries);
                }
                foreach (var unChangeEntry in unChangeEntries)
                {
                    var ppbomEntryID = unChangeEntry.GetDynamicValue("PPBOMEntryId", 0L);
                    var entryObj = selectEntrys.Where(w => w.GetDynamicValue("PPBOMEntryId", 0L) == ppbomEntryID).FirstOrDefault();
                    // Only the use rate is replaced; quantities are not recalculated here, except
                    // that they are zeroed when the rate is 0.
                    entryObj.SetDynamicObjectItemValue("UseRate", item.Value);
                    // A zero rate clears the must, need and standard quantities in both units.
                    if (item.Value == 0)
                    {
                        entryObj.SetDynamicObjectItemValue("MustQty", 0);
                        entryObj.SetDynamicObjectItemValue("BaseMustQty", 0);
                        entryObj.SetDynamicObjectItemValue("NeedQty", 0);
                        entryObj.SetDynamicObjectItemValue("BaseNeedQty", 0);
                        entryObj.SetDynamicObjectItemValue("StdQty", 0);
                        entryObj.SetDynamicObjectItemValue("BaseStdQty", 0);
                    }
                }
            }
            // The selected rows, including those not adjusted, are copied to the source bills and
            // saved.
            SaveTargetDatas(selectEntrys);
        }

        /// <summary>
        /// 用料清单返还件
        /// </summary>
        private void WriteBackPPBOMCH()
        {
            // The change form saves the selected rows as edited, without any group-sum check.
            var entity = View.BusinessInfo.GetEntity("FEntity");
            var selectEntrys = View.Model.GetEntityDataObject(entity).Where(w => w.GetDynamicValue("IsSelect", false)).ToList();
            /*若没有选择分录 则默认不变动*/
            if (ListUtils.IsEmpty(selectEntrys))
            {
                return;
            }
            // Validation is skipped here, so every selected row goes straight to the save.
            SaveTargetDatas(selectEntrys);
        }

        /// <summary>
        /// 回写并保存用料清单
        /// </summary>
        /// <param name="entrys"></param>
        private void SaveTargetDatas(List<DynamicObject> entrys)
        {
            // Collects each touched source bill once, so a bill with several edited entries is
            // saved once.
            var modifyObjs = new List<DynamicObject>();
            foreach (var item in entrys)
            {
                var ppbomId = item.GetDynamicValue("PPBOMID", 0L);
                var ppbomEntryId = item.GetDynamicValue("PPBOMEntryId", 0L);
                dicppbomDatas.TryGetValue(ppbomId, out var ppbom);
                // Grid rows whose bill or entry is not in the cache are skipped and not saved.
                if (ListUtils.IsEmpty(ppbom))
                {
                    continue;
                }
                var ppbomEntrys = ppbom.FirstOrDefault().GetDynamicValue("PPBomEntry", null as DynamicObjectCollection);
                var ppBomEntry = ppbomEntrys.Where(w => w.GetDynamicValue("Id", 0L) == ppbomEntryId).ToList();
                if (ListUtils.IsEmpty(ppBomEntry))
                {
                    continue;
                }

                // Copies the rate, ratio and quantity fields from the grid row onto the matching
                // source entry, each in both units where present.
                var useRate = item.GetDynamicValue("UseRate", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("UseRate", useRate);
                var numberator = item.GetDynamicValue("Numerator", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("Numerator", numberator);
                var baseNumberator = item.GetDynamicValue("BaseNumerator", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("BaseNumerator", baseNumberator);
                var denominator = item.GetDynamicValue("Denominator", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("Denominator", denominator);
                var baseDenominator = item.GetDynamicValue("BASEDENOMINATOR", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("BaseDenominator", baseDenominator);
                var mustQty = item.GetDynamicValue("MustQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("MustQty", mustQty);
                var baseMustQty = item.GetDynamicValue("BaseMustQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("BaseMustQty", baseMustQty);
                var stdQty = item.GetDynamicValue("StdQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("StdQty", stdQty);
                var baseStdQty = item.GetDynamicValue("BaseStdQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("BaseStdQty", baseStdQty);
                var needQty = item.GetDynamicValue("NeedQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("NeedQty", needQty);
                var baseNeedQty = item.GetDynamicValue("BaseNeedQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("BaseNeedQty", baseNeedQty);
                var consumeQty = item.GetDynamicValue("ConsumeQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("ConsumeQty", consumeQty);
                var baseConsumeQty = item.GetDynamicValue("BaseConsumeQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("BaseConsumeQty", baseConsumeQty);
                var wipQty = item.GetDynamicValue("WipQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("WipQty", wipQty);
                var baseWipQty = item.GetDynamicValue("BaseWipQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("BaseWipQty", baseWipQty);

                // These reads come after the copies above, so MustQty here is the value just taken
                // from the grid. Example: must 100, picked 60, good returns 5, defect returns 0
                // gives 45 not yet picked.
                var oldMustQty = ppBomEntry.FirstOrDefault().GetDynamicValue("MustQty", 0M);
                var baseOldMustQty = ppBomEntry.FirstOrDefault().GetDynamicValue("BaseMustQty", 0M);
                var oldPickedQty = ppBomEntry.FirstOrDefault().GetDynamicValue("PickedQty", 0M);
                var baseOldPickedQty = ppBomEntry.FirstOrDefault().GetDynamicValue("BasePickedQty", 0M);
                var oldGoodReturnQty = ppBomEntry.FirstOrDefault().GetDynamicValue("GoodReturnQty", 0M);
                var oldBaseGoodReturnQty = ppBomEntry.FirstOrDefault().GetDynamicValue("BaseGoodReturnQty", 0M);
                var oldIncDefectReturnQty = ppBomEntry.FirstOrDefault().GetDynamicValue("INCDefectReturnQty", 0M);
                var oldBaseIncDefectReturnQty = ppBomEntry.FirstOrDefault().GetDynamicValue("BaseIncDefectReturnQty", 0M);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("NoPickedQty", oldMustQty - oldPickedQty + oldGoodReturnQty + oldIncDefectReturnQty);
                ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("BaseNoPickedQty", baseOldMustQty - baseOldPickedQty + oldBaseGoodReturnQty + oldBaseIncDefectReturnQty);
                // Only the material list itself gets the ISMODIFYMQ flag.
                if (formId == "PRD_PPBOM")
                {
                    ppBomEntry.FirstOrDefault().SetDynamicObjectItemValue("ISMODIFYMQ", true);
                }
                // Contains compares by reference, and the same cached bill object is seen for
                // every entry of that bill.
                if (!modifyObjs.Contains(ppbom.FirstOrDefault()))
                {
                    modifyObjs.Add(ppbom.FirstOrDefault());
                }
            }

            // Loads the metadata of the target form, saves all touched bills with the "Save"
            // operation, passes the result to the parent window and closes this form.
            var bomMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, formId, true);
            var bomResult = BusinessDataServiceHelper.Save(this.Context, bomMetadata.BusinessInfo, modifyObjs.ToArray(), OperateOption.Create(), "Save");
            View.ReturnToParentWindow(bomResult);
            View.Close();
        }

        /// <summary>
        /// 删除行
        /// </summary>
        private void DeleteEntryRow()
        {
            // Deletes the selected rows, widening each selection to its whole replace group, and
            // then renumbers Seq.
            var entity = View.BusinessInfo.GetEntryEntity("FEntity");
            var selectIndex = View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            // A first selected index below 0 means nothing is selected, so nothing is deleted.
            if (selectIndex[0] < 0)
            {
                return;
            }
            var entryDatas = View.Model.GetEntityDataObject(entity);
            Dictionary<string, IGrouping<string, DynamicObject>> dictEntrys =
                        entryDatas.GroupBy(g => $@"{g.GetDynamicValue("PPBOMID", 0L)}_{g.GetDynamicValue("ReplaceGroup", null as string)}").ToDictionary(d => d.Key, d => d);

            List<DynamicObject> deleteObjs = new List<DynamicObject>();
            // Example: selecting one row of a three-row group queues all three rows for deletion.
            foreach (var index in selectIndex)
            {
                var entryDYobj = View.Model.GetEntityDataObject(entity, index);
                // Rows already queued through an earlier group are not queued again.
                if (deleteObjs.Contains(entryDYobj))
                {
                    continue;
                }
                var ppBomId = MFGBillUtil.GetValue<long>(View.Model, "FPPBOMID", index, 0L, "FEntity");
                var replaceGroup = MFGBillUtil.GetValue<decimal>(View.Model, "FReplaceGroup", index, 0M, "FEntity");
                var replaceKey = $"{ppBomId}_{replaceGroup}";
                dictEntrys.TryGetValue(replaceKey, out var entryGroup);
                // A row whose key is not found in the dictionary is not deleted.
                if (!ListUtils.IsEmpty(entryGroup))
                {
                    //组合替代 可以删除整组
                    if (entryGroup.Count() == 1)
                    {
                        deleteObjs.Add(entryDYobj);
                    }
                    else
                    {
                        foreach (var item in entryGroup)
                        {
                            deleteObjs.Add(item);
                        }
                    }
                }
            }
            // The index is looked up again for each row, because every deletion shifts the rows
            // below it.
            foreach (var item in deleteObjs)
            {
                View.Model.DeleteEntryRow("FEntity", entryDatas.IndexOf(item));
            }
            // After the deletions, Seq values are renumbered to run 1 to n again.
            ReSetSeq();
        }

        /// <summary>
        /// 重排行的序号
        /// </summary>
        private void ReSetSeq()
        {
            // Renumbers Seq from 1 by bill number, then replace group, then material type. The
            // values are set directly on the row objects.
            var entity = View.BusinessInfo.GetEntryEntity("FEntity");
            var entryDatas = View.Model.GetEntityDataObject(entity);
            var bigjectOrders =
                entryDatas.OrderBy(o => o.GetDynamicValue("BILLNO", null as string))
                .ThenBy(t => t.GetDynamicValue("ReplaceGroup", 0M))
                .ThenBy(n => n.GetDynamicValue("MaterialType", null as string));

            var seq = 1;
            foreach (var item in bigjectOrders)
            {
                item.SetDynamicObjectItemValue("Seq", seq);
                seq++;
            }
        }

        /// <summary>
        /// 设置同组行使用比例
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="entryDatas"></param>
        /// <param name="useRate"></param>
        private void SetComReplaceMustQty(int rowIndex, DynamicObjectCollection entryDatas, decimal useRate)
        {
            // Only PRD_PPBOM links rows by FGroup.
            if (formId == "PRD_PPBOM")
            {
                var groupId = MFGBillUtil.GetValue<string>(View.Model, "FGroup", rowIndex, "", "FEntity");
                if (!groupId.IsNullOrEmptyOrWhiteSpace())
                {
                    // Only locked partners get the new rate. Each SetValue raises DataChanged for
                    // FUseRate, and UseRateChanged then recalculates that locked row.
                    var groupEntrys = entryDatas.Where(w => w.GetDynamicValue("Group", null as string) == groupId && w.GetDynamicValue("IsLock", false)).ToList();
                    if (!ListUtils.IsEmpty(groupEntrys))
                    {
                        foreach (var item in groupEntrys)
                        {
                            var index = entryDatas.IndexOf(item);
                            View.Model.SetValue("FUseRate", useRate, index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 使用比例变化
        /// </summary>
        /// <param name="row"></param>
        protected void UseRateChanged(int row)
        {
            // Only locked rows continue, which are the combined partners set by SetComReplace; a
            // missing value counts as locked.
            var isLock = MFGBillUtil.GetValue<bool>(View.Model, "FIsLock", row, true, "FEntity");
            if (!isLock)
            {
                return;
            }
            var ppBomId = MFGBillUtil.GetValue<long>(View.Model, "FPPBOMID", row, 0L, "FEntity");
            // Rows whose bill is not in the cache are not recalculated.
            dicppbomDatas.TryGetValue(ppBomId, out var ppBom);
            if (ObjectUtils.IsNullOrEmpty(ppBom))
            {
                return;
            }
            var ppBomEntryId = MFGBillUtil.GetValue<long>(View.Model, "FPPBOMEntryId", row, 0L, "FEntity");
            var ppBomEntrys = ppBom.FirstOrDefault().GetDynamicValue("PPBomEntry", null as DynamicObjectCollection);
            var ppbomEntryObj = ppBomEntrys.Where(w => w.GetDynamicValue("Id", 0L) == ppBomEntryId).FirstOrDefault();

            var ppbomEntryIndex = ppBomEntrys.IndexOf(ppbomEntryObj);
            var useRate = MFGBillUtil.GetValue<decimal>(View.Model, "FUseRate", row, 0M, "FEntity");
            // The new rate goes onto the cached entry first. Each helper result is stored on the
            // cached entry before the next helper is called with the same bill.
            ppbomEntryObj.SetDynamicObjectItemValue("UseRate", useRate);
            var stdQty = PPBOMCalQtyServiceHelper.CalStdQty(this.Context, ppBom.FirstOrDefault(), ppbomEntryIndex);
            View.Model.SetValue("FStdQty", stdQty, row);
            ppbomEntryObj.SetDynamicObjectItemValue("StdQty", stdQty);
            var needQty = PPBOMCalQtyServiceHelper.CalNeedQty(this.Context, ppBom.FirstOrDefault(), ppbomEntryIndex);
            View.Model.SetValue("FNeedQty", needQty, row);
            ppbomEntryObj.SetDynamicObjectItemValue("NeedQty", needQty);

            // Setting FMustQty raises DataChanged, and MustQtyChange then returns at its lock
            // check, so the two handlers do not call each other in a loop.
            View.Model.SetValue("FMustQty", PPBOMCalQtyServiceHelper.CalMustQty(this.Context, ppBom.FirstOrDefault(), ppbomEntryIndex), row);
            // The consumption result is stored on the cached entry. The grid receives a second
            // call's result for the same row.
            var consumeQty = PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, ppBom.FirstOrDefault(), ppbomEntryIndex);
            View.Model.SetValue("FConsumeQty", PPBOMCalQtyServiceHelper.CalConsumeQty(this.Context, ppBom.FirstOrDefault(), ppbomEntryIndex), row);
            ppbomEntryObj.SetDynamicObjectItemValue("ConsumeQty", consumeQty);
            // WIP is shown in the grid but not stored on the cached entry.
            View.Model.SetValue("FWipQty", PPBOMCalQtyServiceHelper.CalWipQty(this.Context, ppBom.FirstOrDefault(), ppbomEntryIndex), row);
        }
    }
}
