/*
 * Works out how many units of a production order entry its materials support, judged from the net
 * quantities already picked against its BOM child rows. The query methods return null in this
 * class, and subclasses can override them. GetBaseQty takes one entry's rows from a pre-grouped
 * dictionary and, under key-material control, narrows them to key components. GetQtyFromPpbom then
 * evaluates three cases: rows without a replace policy, replace groups of count 2, and replace
 * groups with a larger count. Each row's net quantity is converted by GetOnePickedQty, and each
 * case takes the minimum, or the maximum in max-pick mode. As a side effect, one PickedMtrlParam
 * per valid row or group is appended to the caller's lstPmp list.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.PickedMtrl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// Base class for picked-material calculations; only the quantity arithmetic below is
    /// implemented here.
    /// </summary>
    public abstract class AbtractCalPickMtrlQty
    {
        /// <summary>
        /// 获取工单分录已领料信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lstRoEntryId">工单分录ID集合</param>
        /// <param name="withoutBfItem">没有形态转换的</param>
        /// <param name="isReport">是否查报表</param>
        /// <returns>工单分录已领料信息</returns>
        public virtual DynamicObjectCollection GetPpbomPickedInfo(Context ctx, List<long> lstRoEntryId, bool withoutBfItem = false, bool isReport = false)
        {
            // Returns null in this class, so callers must handle null unless a subclass overrides
            // it.
            return null;
        }
        /// <summary>
        /// 获取累计已领料信息(材料)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="listMoEntryId">工单分录ID集合</param>
        /// <param name="beginInstkDate">出库开始时间</param>
        /// <param name="endInstkDate">出库结束时间</param>
        /// <param name="ctrlItem">MO累计领料管控依据</param>
        /// <param name="isReport">是否查报表</param>
        /// <returns>材料累计已领料信息</returns>
        public virtual DynamicObjectCollection GetPpbomPickedMtlInfo(Context ctx, List<long> listMoEntryId, DateTime beginInstkDate, DateTime endInstkDate, int instkType, Enums.Enu_MOPMCtrlItem ctrlItem, bool isReport = false)
        {
            return null;
        }

        /// <summary>
        /// Overload that also takes getUnAuditBill; like the other query methods here, it returns
        /// null unless overridden.
        /// </summary>
        public virtual DynamicObjectCollection GetPpbomPickedMtlInfo(Context ctx, List<long> listMoEntryId, DateTime beginInstkDate, DateTime endInstkDate, int instkType, Enums.Enu_MOPMCtrlItem ctrlItem, bool getUnAuditBill, bool isReport = false)
        {
            return null;
        }
        /// <summary>
        /// 获取累计已领料信息(材料)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="listMoEntryId">工单分录ID集合</param>
        /// <param name="beginInstkDate">出库开始时间</param>
        /// <param name="endInstkDate">出库结束时间</param>
        /// <param name="ctrlItem">MO累计领料管控依据</param>
        /// <param name="isReport">是否查报表</param>
        /// <returns>材料累计已领料信息</returns>
        public virtual DynamicObjectCollection GetPpbomPickedMtlInfoForFin(Context ctx, List<long> listMoEntryId, DateTime beginInstkDate, DateTime endInstkDate, Enums.Enu_MOPMCtrlItem ctrlItem, bool isReport = false)
        {
            return null;
        }

        /// <summary>
        /// ppbomInfoList must be grouped by production order entry id, because moEntryId is used as
        /// the lookup key. The result is 0 when the entry has no rows, or when no key components
        /// remain under key-material control.
        /// </summary>
        public virtual decimal GetBaseQty(Context ctx, Dictionary<long, IGrouping<long, DynamicObject>> ppbomInfoList, long moEntryId,
            Enums.Enu_MOPMCtrlItem ctrlItem, List<PickedMtrlParam> lstPmp, bool isMoPickQty, bool isMaxPickQty)
        {
            decimal basePickedQty = 0;
            IGrouping<long, DynamicObject> ppboms = null;
            // A missing key leaves ppboms null, and the emptiness check below is what returns 0
            // for it.
            ppbomInfoList.TryGetValue(moEntryId, out ppboms);
            if (ListUtils.IsEmpty<DynamicObject>(ppboms))
            {
                return 0;
            }
            List<DynamicObject> allPpboms = ppboms.ToList();
            // ppbomCtrl decides which replace groups count, while allPpboms is still passed on so
            // that a group's non-key substitutes are summed with its key rows.
            List<DynamicObject> ppbomCtrl = allPpboms;
            if (ctrlItem == Enums.Enu_MOPMCtrlItem.KeyMtrl)
            {
                // FIsKeyComponent is read as a char flag; only '1' marks a key component, and a
                // missing value defaults to '\0'.
                ppbomCtrl = allPpboms.Where(w => w.GetDynamicObjectItemValue<char>("FIsKeyComponent", '\0') == '1').ToList();
            }
            if (ppbomCtrl == null || ppbomCtrl.Count == 0)
            {
                return basePickedQty;
            }
            // basePickedQty is overwritten through the out parameter, so the 0 above only survives
            // the early returns.
            GetQtyFromPpbom(ctx, ppbomCtrl, allPpboms, moEntryId, lstPmp, out basePickedQty, isMoPickQty, isMaxPickQty);
            return basePickedQty;
        }
        /// <summary>
        /// 获取领料数量信息
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="ppboms">ppboms</param>
        /// <param name="basePickedQty">基本单位领料数量</param>
        /// <param name="isMoPickQty">是否取工单分录中的数据</param>
        /// <param name="isMaxPickedQty">是否最多可领数量</param>
        private void GetQtyFromPpbom(Context ctx, List<DynamicObject> ppbomCtrl,
            List<DynamicObject> ppboms, long moEntryId, List<PickedMtrlParam> lstPmp, out decimal basePickedQty, bool isMoPickQty, bool isMaxPickedQty)
        {
            // isValidQty is reused for each of the three cases, and each call resets it before it
            // is tested.
            bool isValidQty = true;
            basePickedQty = 0;
            List<decimal> lstDecPickQty = new List<decimal>();
            //非替代料
            decimal nonRepQty = GetNonRepQty(ppbomCtrl, moEntryId, lstPmp, out isValidQty, isMoPickQty, isMaxPickedQty);
            // A case with no rows reports isValidQty false and is left out, so its 0 cannot pull
            // the overall minimum down to zero.
            if (isValidQty)
            {
                lstDecPickQty.Add(nonRepQty);
            }
            //二选一
            decimal singleRepQty = GetSingleRepQty(ppbomCtrl, ppboms, moEntryId, lstPmp, out isValidQty, isMoPickQty, isMaxPickedQty);
            if (isValidQty)
            {
                lstDecPickQty.Add(singleRepQty);
            }
            //组合
            decimal combRepQty = GetGroupRepQty(ppbomCtrl, ppboms, moEntryId, lstPmp, out isValidQty, isMoPickQty, isMaxPickedQty);
            if (isValidQty)
            {
                lstDecPickQty.Add(combRepQty);
            }
            // If none of the three cases applies, the result stays 0.
            if (lstDecPickQty.Count > 0)
            {
                // For example, non-replacement 50, two-choice 40 and combination 60 give 40; in
                // max-pick mode the Min result is replaced by 60.
                basePickedQty = lstDecPickQty.Min();
                if (isMaxPickedQty)
                {
                    basePickedQty = lstDecPickQty.Max();
                }
            }
        }
        /// <summary>
        /// 非替代料领料数量
        /// </summary>
        private decimal GetNonRepQty(List<DynamicObject> ppbomCtrl, long moEntryId, List<PickedMtrlParam> lstPmp, out bool isValidQty, bool isMoPickQty, bool isMaxPickedQty)
        {
            decimal baseQty = 0;
            isValidQty = true;
            // Rows whose FREPLACEPOLICY is null or whitespace count as non-replacement materials;
            // each one is limited on its own.
            List<DynamicObject> singleItems = ppbomCtrl.Where(w => string.IsNullOrWhiteSpace(w.GetDynamicObjectItemValue<string>("FREPLACEPOLICY", null))).ToList();
            if (singleItems == null || singleItems.Count == 0)
            {
                isValidQty = false;
                return baseQty;
            }
            List<decimal> lstDecPickQty = new List<decimal>();
            foreach (DynamicObject ppbom in singleItems)
            {
                bool isValid = false;
                // Rows for which GetOnePickedQty reports invalid (zero numerator or zero standard
                // quantity) are left out of both the minimum and lstPmp.
                decimal pickedQty = GetOnePickedQty(ppbom, out isValid, isMoPickQty);
                if (isValid)
                {
                    lstDecPickQty.Add(pickedQty);
                    PickedMtrlParam pmp = new PickedMtrlParam();
                    pmp.MoEntryId = moEntryId;
                    // ChildMtrlNo is written as "replaceGroup:materialNumber", for example "3:"
                    // followed by the number.
                    pmp.ChildMtrlNo = ppbom.GetDynamicObjectItemValue<int>("FREPLACEGROUP", 0) + ":" + ppbom.GetDynamicObjectItemValue<string>("FMATERIALNUMBER", null);
                    pmp.BasePickedQty = pickedQty;
                    lstPmp.Add(pmp);
                }
            }
            if (lstDecPickQty.Count > 0)
            {
                // The tightest material limits the entry: limits of 12 and 8 give 8, or 12 in
                // max-pick mode.
                baseQty = lstDecPickQty.Min();
                if (isMaxPickedQty)
                {
                    baseQty = lstDecPickQty.Max();
                }
            }
            return baseQty;
        }
        /// <summary>
        /// 二选一可领数量
        /// </summary>
        private decimal GetSingleRepQty(List<DynamicObject> ppbomCtrl, List<DynamicObject> ppboms, long moEntryId, List<PickedMtrlParam> lstPmp, out bool isValidQty, bool isMoPickQty, bool isMaxPickedQty)
        {
            decimal baseQty = 0;
            isValidQty = true;
            // Group ids are taken only from the controlled rows. A group id can appear more than
            // once, which does not change the Contains filter below.
            List<int> singleGroups = ppbomCtrl.Where(w => w.GetDynamicObjectItemValue<int>("FREPLACECOUNT", 0) == 2).Select(s => s.GetDynamicObjectItemValue<int>("FReplaceGroup", 0)).ToList();
            if (singleGroups == null || singleGroups.Count == 0)
            {
                isValidQty = false;
                return baseQty;
            }
            // Members are drawn from all rows, not just the controlled ones, so every alternative
            // in a chosen group is summed.
            List<IGrouping<int, DynamicObject>> singleItems = ppboms.Where(w => singleGroups.Contains(w.GetDynamicObjectItemValue<int>("FReplaceGroup", 0))).GroupBy(g => g.GetDynamicObjectItemValue<int>("FReplaceGroup", 0)).ToList();
            decimal baseSingleQty = 0;
            List<decimal> lstDecPickQty = new List<decimal>();
            PickedMtrlParam pmp;
            foreach (IGrouping<int, DynamicObject> singleItem in singleItems)
            {
                baseSingleQty = 0;
                pmp = new PickedMtrlParam();
                foreach (DynamicObject ppbom in singleItem)
                {
                    bool isValid = false;
                    decimal pickedQty = GetOnePickedQty(ppbom, out isValid, isMoPickQty);
                    if (isValid)
                    {
                        // In a two-choice group the alternatives replace each other, so their
                        // converted quantities add up; for example, 30 from one and 15 from the
                        // other give 45.
                        baseSingleQty += pickedQty;
                        // Only rows flagged FIsKeyItem '1' are named in ChildMtrlNo, joined by
                        // commas when more than one is.
                        if (ppbom.GetDynamicObjectItemValue<char>("FIsKeyItem", '\0') == '1')
                        {
                            pmp.ChildMtrlNo = ObjectUtils.IsNullOrEmptyOrWhiteSpace(pmp.ChildMtrlNo) ? ppbom.GetDynamicObjectItemValue<int>("FREPLACEGROUP", 0) + ":" + ppbom.GetDynamicObjectItemValue<string>("FMATERIALNUMBER", null) : pmp.ChildMtrlNo + "," + ppbom.GetDynamicObjectItemValue<int>("FREPLACEGROUP", 0) + ":" + ppbom.GetDynamicObjectItemValue<string>("FMATERIALNUMBER", null);
                        }
                    }
                }
                // A group is added even when none of its members was valid, and it then
                // contributes 0 to the minimum.
                lstDecPickQty.Add(baseSingleQty);
                pmp.MoEntryId = moEntryId;
                pmp.BasePickedQty = baseSingleQty;
                lstPmp.Add(pmp);
            }
            if (lstDecPickQty.Count > 0)
            {
                baseQty = lstDecPickQty.Min();
                if (isMaxPickedQty)
                {
                    baseQty = lstDecPickQty.Max();
                }
            }
            return baseQty;
        }
        /// <summary>
        /// 组合可领数量
        /// </summary>
        private decimal GetGroupRepQty(List<DynamicObject> ppbomCtrl, List<DynamicObject> ppboms, long moEntryId, List<PickedMtrlParam> lstPmp, out bool isValidQty, bool isMoPickQty, bool isMaxPickedQty)
        {
            decimal baseQty = 0;
            isValidQty = true;
            // A replace count above 2 marks a combination group, so groups of count 2 are left to
            // GetSingleRepQty.
            List<int> combGroups = ppbomCtrl.Where(w => w.GetDynamicObjectItemValue<int>("FREPLACECOUNT", 0) > 2).Select(s => s.GetDynamicObjectItemValue<int>("FReplaceGroup", 0)).ToList();
            if (combGroups == null || combGroups.Count == 0)
            {
                isValidQty = false;
                return baseQty;
            }
            // As in the two-choice case, group members come from all rows, so substitutes that are
            // not key components are included.
            List<IGrouping<int, DynamicObject>> combGroupItems = ppboms.Where(w => combGroups.Contains(w.GetDynamicObjectItemValue<int>("FReplaceGroup", 0))).GroupBy(g => g.GetDynamicObjectItemValue<int>("FReplaceGroup", 0)).ToList();
            List<decimal> lstDecPickQty = new List<decimal>();
            foreach (IGrouping<int, DynamicObject> item in combGroupItems)
            {
                // Within a combination group, rows that share a FREPLACEPRIORITY are evaluated
                // together as one priority set.
                List<IGrouping<int, DynamicObject>> combSameItems = item.GroupBy(g => g.GetDynamicObjectItemValue<int>("FREPLACEPRIORITY", 0)).ToList();
                decimal baseGroupQty = 0;
                PickedMtrlParam pmp = new PickedMtrlParam();
                foreach (IGrouping<int, DynamicObject> subItem in combSameItems)
                {
                    decimal baseSubQty = 0;
                    List<decimal> subPickedQty = new List<decimal>();
                    foreach (DynamicObject ppbom in subItem)
                    {
                        bool isValid = false;
                        decimal pickedQty = GetOnePickedQty(ppbom, out isValid, isMoPickQty);
                        if (isValid)
                        {
                            subPickedQty.Add(pickedQty);
                            if (ppbom.GetDynamicObjectItemValue<char>("FIsKeyItem", '\0') == '1')
                            {
                                pmp.ChildMtrlNo = ObjectUtils.IsNullOrEmptyOrWhiteSpace(pmp.ChildMtrlNo) ? ppbom.GetDynamicObjectItemValue<int>("FREPLACEGROUP", 0) + ":" + ppbom.GetDynamicObjectItemValue<string>("FMATERIALNUMBER", null) : pmp.ChildMtrlNo + "," + ppbom.GetDynamicObjectItemValue<int>("FREPLACEGROUP", 0) + ":" + ppbom.GetDynamicObjectItemValue<string>("FMATERIALNUMBER", null);
                            }
                        }
                    }
                    if (subPickedQty.Count > 0)
                    {
                        // Inside one priority set the scarcest row limits that set, or the largest
                        // row does in max-pick mode.
                        baseSubQty = subPickedQty.Min();
                        if (isMaxPickedQty)
                        {
                            baseSubQty = subPickedQty.Max();
                        }
                    }
                    // Priority sets replace each other, so their limits add up. For example,
                    // priority 1 rows of 30 and 20 plus a priority 2 row of 10 give 20 + 10 = 30,
                    // or 30 + 10 = 40 in max-pick mode.
                    baseGroupQty += baseSubQty;
                } // end of 组合内循环
                // As with two-choice groups, the entry is limited by its weakest combination
                // group, unless max-pick mode takes the strongest.
                lstDecPickQty.Add(baseGroupQty);
                pmp.MoEntryId = moEntryId;
                pmp.BasePickedQty = baseGroupQty;
                lstPmp.Add(pmp);
            }
            if (lstDecPickQty.Count > 0)
            {
                baseQty = lstDecPickQty.Min();
                if (isMaxPickedQty)
                {
                    baseQty = lstDecPickQty.Max();
                }
            }
            return baseQty;
        }
        /// <summary>
        /// 单个领料数量
        /// </summary>
        /// <param name="ppbom">ppbom</param>
        /// <param name="isValid">是否计算有效</param>
        /// <param name="isMoPickQty">是否取工单分录中的值</param>
        /// <returns>单个领料数量</returns>
        private decimal GetOnePickedQty(DynamicObject ppbom, out bool isValid, bool isMoPickQty)
        {
            // isValid stays false unless the row reaches the ratio conversion; callers use it to
            // skip rows that cannot be converted.
            isValid = false;
            decimal pickedQty = 0;
            decimal denominator = ppbom.GetDynamicObjectItemValue<decimal>("FBASEDENOMINATOR", 0);
            decimal numerator = ppbom.GetDynamicObjectItemValue<decimal>("FBaseNumerator", 0);
            decimal ppbomStdQty = ppbom.GetDynamicObjectItemValue<decimal>("FBaseStdQty", 0);
            // FDosageType 1 selects the fixed-dosage formula below, which scales by FBaseQty over
            // the standard quantity instead of by the usage ratio.
            bool isFixedProc = ppbom.GetDynamicObjectItemValue<int>("FDosageType", 0) == 1;
            if (!isMoPickQty)
            {
                // This branch runs only when both temp fields are present, the ratio is non-zero
                // and the row is not fixed dosage. Each defect return deducts the larger of the
                // recorded return and the temp quantity times numerator/denominator: for example,
                // a temp material quantity of 4 with ratio 2/1 gives 8, which beats a recorded
                // return of 5.
                if (ppbom.Contains("FBASETEMPMTRLQTY") && ppbom.Contains("FBASETEMPPROCQTY") && numerator != 0 && denominator != 0 && !isFixedProc)
                {
                    pickedQty = ppbom.GetDynamicObjectItemValue<decimal>("FBasePickedQty", 0) + ppbom.GetDynamicObjectItemValue<decimal>("FBaseRepickedQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBaseScrapQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBaseGoodReturnQty", 0) - Math.Max(ppbom.GetDynamicObjectItemValue<decimal>("FBaseIncDefectReturnQty", 0), ppbom.GetDynamicObjectItemValue<decimal>("FBASETEMPMTRLQTY", 0) * numerator / denominator) - Math.Max(ppbom.GetDynamicObjectItemValue<decimal>("FBasePrcDefectReturnQty", 0), ppbom.GetDynamicObjectItemValue<decimal>("FBASETEMPPROCQTY", 0) * numerator / denominator);
                }
                else
                {
                    // Net picked equals picked plus repicked, minus scrap, good returns and both
                    // kinds of defect returns. On this path a negative result is not clamped.
                    pickedQty = ppbom.GetDynamicObjectItemValue<decimal>("FBasePickedQty", 0) + ppbom.GetDynamicObjectItemValue<decimal>("FBaseRepickedQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBaseScrapQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBaseGoodReturnQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBaseIncDefectReturnQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBasePrcDefectReturnQty", 0);
                }
            }
            else
            {
                pickedQty = ppbom.GetDynamicObjectItemValue<decimal>("FBasePickedQty", 0) + ppbom.GetDynamicObjectItemValue<decimal>("FBaseRepickedQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBaseScrapQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBaseGoodReturnQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBaseIncDefectReturnQty", 0) - ppbom.GetDynamicObjectItemValue<decimal>("FBasePrcDefectReturnQty", 0);
                // Only the production-order-quantity mode clamps a negative net quantity to 0.
                if (pickedQty < 0)
                {
                    pickedQty = 0;
                }
            }
            // With a zero numerator or zero standard quantity, the raw net quantity is returned
            // with isValid still false, so callers discard it.
            if (numerator == 0 || ppbomStdQty == 0) //无子项BOM不考虑分子分母的情况
            {
                return pickedQty;
            }
            decimal consumVolatility = ppbom.GetDynamicObjectItemValue<decimal>("FCONSUMVOLATILITY", 0);
            // A consumption volatility of 100 or more would make the divisor 1 - v/100 zero or
            // negative, so the row is rejected with a business exception that names the material.
            if (consumVolatility >= 100)
            {
                string materialNumber = ppbom.GetDynamicObjectItemValue<string>("FMATERIALNUMBER", null);
                string errStr = string.Format(ResManager.LoadKDString("物料【{0}】波动损耗率为100%，请修正！", "015064000015682", SubSystemType.MFG), materialNumber);
                throw new KDBusinessException("", errStr);
            }
            isValid = true;
            if (isFixedProc)
            {
                // For example, a net quantity of 90 with FBaseQty 10, standard quantity 20 and 10%
                // volatility gives 90 * 10 / 20 / 0.9 = 50.
                pickedQty = pickedQty * ppbom.GetDynamicObjectItemValue<decimal>("FBaseQty", 0) / ppbomStdQty / (1 - ppbom.GetDynamicObjectItemValue<decimal>("FCONSUMVOLATILITY", 0) / 100);
            }
            else
            {
                // Dividing by numerator/denominator converts material into supported units: 90
                // picked with ratio 2/1 and 10% volatility gives 90 * 1 / 2 / 0.9 = 50.
                pickedQty = pickedQty * denominator / numerator / (1 - ppbom.GetDynamicObjectItemValue<decimal>("FCONSUMVOLATILITY", 0) / 100);
            }
            return pickedQty;
        }
    }
}
