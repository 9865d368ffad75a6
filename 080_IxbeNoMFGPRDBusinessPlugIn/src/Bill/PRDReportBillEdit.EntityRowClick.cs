/*
 * Handles row clicks on a production report bill's entry grid and on its serial-number sub-grid. A
 * click on an entry row refreshes that row's serial menu and empties two result collections. A
 * click on a serial row may first default the inspection fields of the sub-grid's first row. It
 * then acts only when one of three pending flags is set (isSelSNBack, isGeneralSN, IsScanSNBack)
 * and clears that flag. The general flag saves the entry's serials to the material's serial
 * master, and the scan flag checks the scanned serials against the production order's serials.
 * Every pending path then blanks serials duplicated across all entries and, for rows that are
 * neither check-product nor first-inspect, recounts inspection results into the parent entry's
 * quantity fields.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Enu_MoRptInspectType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoRptInspectType;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// Reacts to the grid key in e.Key, which is either "FEntity" for the entry grid or
        /// "FSerialSubEntity" for the serial sub-grid of the current entry row.
        /// </summary>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // An entry-row click only refreshes the serial menu for e.Row and empties sResults and
            // tResults, and then falls through to the shared lookup below.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FEntity"))
            {
                this.ctrSNMenu(e.Row);
                this.sResults.Clear();
                this.tResults.Clear();
            }

            string text;
            Entity entity;
            DynamicObjectCollection entityDataObject;
            DynamicObject dynamicObject;
            bool value;
            decimal qcQty;

            if (StringUtils.EqualsIgnoreCase(e.Key, "FSerialSubEntity"))
            {
                // An empty bill number is one of the conditions for writing the first-click
                // defaults below.
                text = DataEntityExtend.GetDynamicValue<string>(((IDynamicFormModel)base.View.Model).DataObject, "BillNo", null);

                entity = ((IDynamicFormView)base.View).BusinessInfo.Entrys.Where((Entity en) => StringUtils.EqualsIgnoreCase(en.Key, "FSerialSubEntity")).FirstOrDefault<Entity>();
                entityDataObject = ((IDynamicFormModel)base.View.Model).GetEntityDataObject(entity);
                // The sub-grid collection's Parent is the entry row that owns these serial rows,
                // so its CheckProduct and IsFirstInspect flags decide whether defaults apply.
                dynamicObject = (((DataEntityCollection<DynamicObject>)entityDataObject).Parent as DynamicObject);
                value = DataEntityExtend.GetDynamicValue<bool>(dynamicObject, "CheckProduct", false);
                bool isFirstInspectRow = DataEntityExtend.GetDynamicValue<bool>(dynamicObject, "IsFirstInspect", false);
                bool enabled = ((Control)((IDynamicFormView)base.View).GetFieldEditor("FInspectResult", 0)).Enabled;
                qcQty = MFGBillUtil.GetValue<decimal>(((IDynamicFormModel)base.View.Model), "FQCQty", e.Row, 0m, null);

                // Defaults are written once, and only when all of these hold: no QC quantity on
                // the clicked row, an entry that is neither check-product nor first-inspect,
                // isFirstIn still set, and an empty bill number. Clearing isFirstIn makes later
                // clicks skip this block.
                if (qcQty <= 0m && !value && !isFirstInspectRow && this.isFirstIn && ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
                {
                    // isCal is set false before each SetValue and set back to true after the last
                    // one. The values are written to sub-grid row 0, not to e.Row.
                    this.isFirstIn = false;
                    this.isCal = false;
                    ((IDynamicFormModel)base.View.Model).SetValue("FInspectResult", (object)1, 0);
                    this.isCal = false;
                    ((IDynamicFormModel)base.View.Model).SetValue("FQCQty", (object)1, 0);
                    this.isCal = true;
                }
            }

            // This lookup runs for clicks on either grid. For a sub-grid click, reportRow is the
            // entry row whose serials are being edited.
            Entity serialEntity = ((IDynamicFormView)base.View).BusinessInfo.Entrys.Where((Entity en) => StringUtils.EqualsIgnoreCase(en.Key, "FSerialSubEntity")).FirstOrDefault<Entity>();
            DynamicObjectCollection serialRows = ((IDynamicFormModel)base.View.Model).GetEntityDataObject(serialEntity);
            DynamicObject reportRow = ((DataEntityCollection<DynamicObject>)serialRows).Parent as DynamicObject;
            DynamicObject reportMaterial = DataEntityExtend.GetDynamicValue<DynamicObject>(reportRow, "MaterialId", null);

            if (StringUtils.EqualsIgnoreCase(e.Key, "FSerialSubEntity"))
            {
                // Nothing below runs unless one of the three pending flags is set. isSelSNBack is
                // only cleared and adds no work of its own before the duplicate check.
                if (this.isSelSNBack || this.isGeneralSN || this.IsScanSNBack)
                {
                    if (this.isSelSNBack)
                    {
                        this.isSelSNBack = false;
                    }

                    // Because of the else-if, when isGeneralSN and IsScanSNBack are both set, only
                    // the general branch runs and IsScanSNBack stays set for a later click.
                    if (this.isGeneralSN)
                    {
                        this.isGeneralSN = false;

                        // 获取物料主键ID（使用动态获取方式）
                        long serialMainId = DataEntityExtend.GetDynamicValue<long>(reportMaterial, "MsterID", 0L);
                        long materialId = DataEntityExtend.GetDynamicValue<long>(reportRow, "MaterialId_Id", 0L);

                        List<long> fOrgIds = new List<long>();
                        // Row index -1 reads the header production org. The stock-in org is added
                        // only when it is positive and different, so the list holds one or two
                        // distinct orgs.
                        long num = MFGBillUtil.GetValue<long>(((IDynamicFormModel)base.View.Model), "FPrdOrgId", -1, 0L, null);
                        fOrgIds.Add(num);

                        long stockInOrgId = DataEntityExtend.GetDynamicValue<long>(reportRow, "StockInOrgId_Id", 0L);
                        if (stockInOrgId > 0L && !fOrgIds.Contains(stockInOrgId))
                        {
                            fOrgIds.Add(stockInOrgId);
                        }

                        List<string> serialNos = new List<string>();
                        // The serials are sent ordered by sub-grid Seq, and blank rows are
                        // dropped. For example, Seq 1 "A", Seq 2 blank and Seq 3 "B" give
                        // ["A","B"].
                        serialNos = (from o in serialRows.OrderBy((DynamicObject o) => DataEntityExtend.GetDynamicValue<int>(o, "Seq", 0))
                                     where !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(o, "SerialNo", null))
                                     select DataEntityExtend.GetDynamicValue<string>(o, "SerialNo", null)).ToList<string>();

                        // The serials are saved against the material's "MsterID" value, read from
                        // the entry's material object.
                        SCGaldeRoHelperForBD.SaveSerialMain((Context)base.Context, serialMainId, fOrgIds, serialNos);
                    }
                    else if (this.IsScanSNBack)
                    {
                        this.IsScanSNBack = false;

                        // 可汇报序列号集合（目标单据能汇报的序列号）
                        List<string> canRptSNs = new List<string>();

                        // 错误序列号集合
                        List<string> sNCheckIncorrectSNs = new List<string>();

                        // 获取订单Id
                        long moId = DataEntityExtend.GetDynamicValue(reportRow, "MoId", 0L);
                        long moEntryId = DataEntityExtend.GetDynamicValue(reportRow, "MoEntryId", 0L);
                        // 订单类型
                        List<long> moIds = new List<long> { moId };
                        // The order's bill type decides whether serials must come from the order.
                        // If the lookup returns no type for this order, the method returns here
                        // and skips the duplicate check and the quantity recount.
                        Dictionary<long, string> moBillTypeIdDict = MFGServiceHelperForBD.GetMoTypeByMoId((Context)base.Context, moIds);

                        if (!moBillTypeIdDict.TryGetValue(moId, out string moBillTypeId))
                        {
                            return;
                        }

                        // When the bill-type parameters are empty or MoConfirmSN is false, no
                        // serial is rejected, and control goes straight to the duplicate check.
                        DynamicObject moBillTypeParaSet = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", moBillTypeId, true);

                        if (!ObjectUtils.IsNullOrEmpty(moBillTypeParaSet))
                        {
                            // 生产订单指定序列号
                            bool moConfirmSN = Convert.ToBoolean(moBillTypeParaSet["MoConfirmSN"]);
                            if (moConfirmSN)
                            {

                                // The order's serial records are loaded for this one order entry.
                                // Each record carries FSERIALNO, FSNRPTSELQTY, FRPTENTRYID,
                                // FRESENTRYID and FINSPECTRESULT.
                                DynamicObjectCollection moSnList = MoSNServiceHelper.GetMoSNInfo(base.Context, new List<long> { moEntryId });

                                // An empty record set leaves canRptSNs empty, so the check below
                                // then blanks every serial on this entry.
                                if (!(ListUtils.IsEmpty(moSnList)))
                                {
                                    // 获取当前行汇报单分录Id
                                    long rptEntryId = DataEntityExtend.GetDynamicValue<long>(reportRow, "Id", 0L);

                                    // 未被汇报选用的序列号
                                    List<DynamicObject> maxuseSNs = (from o in moSnList where DataEntityExtend.GetDynamicValue<long>(o, "FSNRPTSELQTY", 0L) <= 0L select o).ToList<DynamicObject>();

                                    // Records with FSNRPTSELQTY of zero or less have not been
                                    // chosen by any report, so their serials are always allowed.
                                    if (!ListUtils.IsEmpty(maxuseSNs))
                                    {
                                        canRptSNs.AddRange((maxuseSNs.Select((DynamicObject o) => DataEntityExtend.GetDynamicValue<string>(o, "FSERIALNO", null))).ToList<string>());
                                    }

                                    // Records already chosen by a different report entry are
                                    // grouped per serial number. The current entry's own records
                                    // are left out here and added back further down.
                                    List<DynamicObject> ExistSNs = (from o in moSnList where DataEntityExtend.GetDynamicValue<long>(o, "FSNRPTSELQTY", 0L) > 0L && DataEntityExtend.GetDynamicValue<long>(o, "FRPTENTRYID", 0L) != rptEntryId select o).ToList<DynamicObject>();

                                    IEnumerable<IGrouping<string, DynamicObject>> group = from en in ExistSNs
                                                                                          group en by DataEntityExtend.GetDynamicValue<string>(en, "FSERIALNO", null) into grp
                                                                                          select grp;

                                    foreach (IGrouping<string, DynamicObject> grouping in group)
                                    {
                                        string key = grouping.Key;
                                        // A serial group starts as allowed and is dropped only
                                        // when the count rule inside the loop fails.
                                        bool serialReportable = true;

                                        foreach (DynamicObject fint in grouping)
                                        {
                                            // resEntryCount counts distinct FRESENTRYID values
                                            // and rptEntryCount counts distinct FRPTENTRYID values,
                                            // both ignoring rows with result "4". A serial is
                                            // reportable again only when resEntryCount is not less
                                            // than rptEntryCount. For example, 2
                                            // report entries with 1 res-entry gives 1 < 2, so the
                                            // serial is rejected. Both counts span the whole
                                            // group, so the loop result does not depend on fint.
                                            int resEntryCount = grouping.Where((DynamicObject w) => Convert.ToString(w["FINSPECTRESULT"]) != "4" && Convert.ToInt64(w["FRESENTRYID"]) > 0L).Select((DynamicObject s) => Convert.ToInt64(s["FRESENTRYID"])).Distinct<long>().Count<long>();

                                            int rptEntryCount = grouping.Where((DynamicObject w) => Convert.ToString(w["FINSPECTRESULT"]) != "4" && Convert.ToInt64(w["FRPTENTRYID"]) > 0L)
                                                .Select((DynamicObject s) => Convert.ToInt64(s["FRPTENTRYID"])).Distinct<long>().Count<long>();

                                            if (resEntryCount < rptEntryCount)
                                            {
                                                serialReportable = false;
                                                break;
                                            }
                                        }
                                        // canRptSNs may hold the same serial more than once. Only
                                        // Contains is used on it, so repeats do no harm.
                                        if (serialReportable)
                                        {
                                            canRptSNs.Add(key);
                                        }
                                    }
                                    List<string> list = new List<string>();
                                    // A positive rptEntryId means this entry row already has a
                                    // key. Serials that the order records tie to this entry stay
                                    // allowed, so saved serials are not rejected when the entry is
                                    // rescanned.
                                    if (rptEntryId > 0L)
                                    {
                                        DynamicObjectCollection fintEntitys = moSnList;
                                        list = (from en in fintEntitys where DataEntityExtend.GetDynamicValue<long>(en, "FRPTENTRYID", 0L) == rptEntryId select DataEntityExtend.GetDynamicValue<string>(en, "FSERIALNO", null)).ToList<string>();
                                    }
                                    if (!ListUtils.IsEmpty(list))
                                    {
                                        foreach (string rowSerialNo in list)
                                        {
                                            if (!canRptSNs.Contains(rowSerialNo))
                                            {
                                                canRptSNs.Add(rowSerialNo);
                                            }
                                        }
                                    }
                                }
                                // An empty allowed list blanks every serial row on this entry,
                                // including rows that are already blank, and shows one error.
                                if (ListUtils.IsEmpty(canRptSNs))
                                {
                                    // 不存在可用的序列号，把分录上的所有序列号列全部清空
                                    foreach (DynamicObject serialRowToClear in serialRows)
                                    {
                                        // Model row indexes start at zero and Seq starts at one,
                                        // so Seq 3 is written at index 2.
                                        int clearedSeq = DataEntityExtend.GetDynamicValue<int>(serialRowToClear, "Seq", 0);
                                        ((IDynamicFormModel)base.View.Model).SetValue("FSerialNo", "", clearedSeq - 1);
                                    }
                                    ((IDynamicFormView)base.View).ShowErrMessage(ResManager.LoadKDString("生产订单单据类型勾选生产订单指定序列号且生产订单上不存在满足条件未汇报的序列号，当前单据不允许扫描序列号!", "015078000013074", SubSystemType.MFG, new object[0]), "", (MessageBoxType)0);
                                }
                                else
                                {
                                    // 只清空不在可用序列号列表中的序列号
                                    foreach (DynamicObject serialRowToCheck in serialRows)
                                    {
                                        string serialNoToCheck = DataEntityExtend.GetDynamicValue<string>(serialRowToCheck, "SerialNo", null);

                                        // Only non-blank serials missing from the allowed list are
                                        // blanked and collected for the message. Allowed serials
                                        // keep their rows.
                                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(serialNoToCheck) && !canRptSNs.Contains(serialNoToCheck))
                                        {
                                            // 把序列号不在可用序列号的列表 返回给用户提示
                                            sNCheckIncorrectSNs.Add(serialNoToCheck);
                                            int rejectedSeq = DataEntityExtend.GetDynamicValue<int>(serialRowToCheck, "Seq", 0);
                                            ((IDynamicFormModel)base.View.Model).SetValue("FSerialNo", "", rejectedSeq - 1);
                                        }
                                    }
                                }
                            }
                        }
                        // The rejected serials are joined with commas into one message, for
                        // example "SN01,SN07". This list is filled only by the partial-clear path,
                        // so the all-clear path does not show this second message.
                        if (!ListUtils.IsEmpty(sNCheckIncorrectSNs))
                        {
                            // 提示用户错误的序列号
                            ((IDynamicFormView)base.View).ShowErrMessage(string.Format(ResManager.LoadKDString("生产订单单据类型勾选生产订单指定序列号，序列号{0}不存在于上游生产订单上或者已经汇报，不允许扫描录入！", "015078000013075", SubSystemType.MFG, new object[0]), string.Join(",", sNCheckIncorrectSNs)), "", (MessageBoxType)0);
                        }
                    }
                    {
                        #region 重复性扫描检查

                        // 当前单据当前选择行的序列列表
                        List<DynamicObject> currentSerialEntity = (from o in serialRows orderby DataEntityExtend.GetDynamicValue<int>(o, "Seq", 0)
                                                                   where !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(o, "SerialNo", null))
                                                                   select o).ToList<DynamicObject>();
                        // 所有分录行的序列号列表
                        List<DynamicObject> selectedSerialEntity = new List<DynamicObject>();

                        // The duplicate check pools the non-blank serials of every entry row,
                        // including the current one, so a serial can clash with a row in another
                        // entry or in the same entry.
                        Entity reportEntity = ((IDynamicFormView)base.View).BusinessInfo.Entrys.Where((Entity en) => StringUtils.EqualsIgnoreCase(en.Key, "FEntity")).FirstOrDefault<Entity>();
                        DynamicObjectCollection reportEntryRows = ((IDynamicFormModel)base.View.Model).GetEntityDataObject(reportEntity);
                        foreach (DynamicObject reportEntryRow in reportEntryRows)
                        {
                            // Each entry row carries its own serial sub-collection under
                            // "SerialSubEntity". Rows with a blank serial are left out of the
                            // pool.
                            DynamicObjectCollection entrySerialRows = DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(reportEntryRow, "SerialSubEntity", null);

                            List<DynamicObject> selTemp = (from obj in entrySerialRows
                                                           where !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(obj, "SerialNo", null))
                                                           select obj).ToList<DynamicObject>();
                            selectedSerialEntity.AddRange(selTemp);
                        }

                        // The messages and the Seqs to blank are collected first, and the rows are
                        // blanked only after the loop, so the list being walked does not change
                        // during the walk.
                        StringBuilder stringBuilder = new StringBuilder();
                        List<int> duplicateSeqs = new List<int>();

                        // 序列号分组
                        Dictionary<string, IGrouping<string, DynamicObject>> currentSnGroup = (from o in selectedSerialEntity
                                                                                               group o by DataEntityExtend.GetDynamicValue<string>(o, "SerialNo", null).Trim())
                                                                                  .ToDictionary((IGrouping<string, DynamicObject> s) => s.Key, (IGrouping<string, DynamicObject> s) => s);
                        // 比较，是否有重复序列号，如果有替换为空
                        foreach (DynamicObject currentSerialRow in currentSerialEntity)
                        {
                            string currentSerialNo = DataEntityExtend.GetDynamicObjectItemValue<string>(currentSerialRow, "SerialNo", null);
                            // Each current serial row is checked against the pool, grouped by
                            // trimmed serial. CheckSN returns the row numbers that conflict, and
                            // an empty result means the serial is unique.
                            List<int> conflictRows = CheckSN(currentSerialRow, currentSnGroup, currentSerialNo);

                            if (!ListUtils.IsEmpty<int>(conflictRows))
                            {
                                // Each conflicting serial adds one message line that lists its
                                // conflicting rows once each, for example "2,5" when the returned
                                // list is [2,5,5].
                                stringBuilder.AppendLine(string.Format(ResManager.LoadKDString("序列号{0}与第{1}行分录序列号重复，请重新选择！", "015078000039548", SubSystemType.MFG, new object[0]), currentSerialNo, string.Join<int>(",", conflictRows.Distinct<int>())));
                                duplicateSeqs.Add(DataEntityExtend.GetDynamicValue<int>(currentSerialRow, "Seq", 0));
                            }
                        }
                        // All duplicate lines are shown in a single error, and the rows are
                        // blanked after it.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(stringBuilder))
                        {
                            string message = stringBuilder.ToString();
                            ((IDynamicFormView)base.View).ShowErrMessage(message, "", (MessageBoxType)0);
                        }
                        foreach (int duplicateSeq in duplicateSeqs)
                        {
                            ((IDynamicFormModel)base.View.Model).SetValue("FSerialNo", "", duplicateSeq - 1);
                        }

                        #endregion 重复性扫描检查
                        #region 更新汇报数量分组统计

                        bool checkProduct = DataEntityExtend.GetDynamicValue(reportRow, "CheckProduct", false);
                        bool isFirstInspect = DataEntityExtend.GetDynamicValue(reportRow, "IsFirstInspect", false);

                        // The recount runs only when the entry is neither check-product nor
                        // first-inspect. If either flag is set, the method returns here and the
                        // entry quantities stay as they are.
                        if (!(!checkProduct && !isFirstInspect)) return;

                        // 更新单据头的汇报数量分组统计
                        int rowCount = ((IDynamicFormModel)base.View.Model).GetEntryRowCount("FSerialSubEntity");
                        // Each of these five totals starts at zero and is rebuilt from scratch on
                        // every pass, so the fields written at the end replace their old values.
                        decimal reportQtyGroup = 0m, defectiveQtyGroup = 0m, scrapQtyGroup = 0m, reworkQtyGroup = 0m, restockQtyGroup = 0m;

                        for (int j = 0; j < rowCount; j++)
                        {
                            // status holds the value read before any write in this pass. A row
                            // whose result is reset in the default case is counted once there and
                            // is not counted again by the Qualified test below.
                            var status = (Enu_MoRptInspectType)MFGBillUtil.GetValue<int>(((IDynamicFormModel)base.View.Model), "FInspectResult", j, 0, null);
                            string serial = MFGBillUtil.GetValue<string>(((IDynamicFormModel)base.View.Model), "FSerialNo", j, null, null);

                            // Qualified and ReWork rows keep their result. Scrap, ReMade and
                            // UnQualified rows also keep theirs, because of the test in the
                            // default branch.
                            switch (status)
                            {
                                case Enu_MoRptInspectType.Qualified:
                                case Enu_MoRptInspectType.ReWork:
                                    break;

                                default:
                                    // Any other result on a row with a serial is reset to 1, with
                                    // FQCQty set to 1, and counted toward the reported quantity.
                                    // Rows with a blank serial are never counted.
                                    if (status != Enu_MoRptInspectType.Scrap && status != Enu_MoRptInspectType.ReMade
                                        && status != Enu_MoRptInspectType.UnQualified && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(serial))
                                    {
                                        isCal = false;
                                        ((IDynamicFormModel)base.View.Model).SetValue("FInspectResult", (object)1, j);
                                        isCal = false;
                                        ((IDynamicFormModel)base.View.Model).SetValue("FQCQty", (object)1, j);
                                        isCal = true;
                                        reportQtyGroup += 1m;
                                    }
                                    break;
                            }
                            // Example: rows holding 2 Qualified, 1 UnQualified, 1 Scrap and 1
                            // other result, all with serials, give a reported quantity of 3, a
                            // defective quantity of 1 and a scrap quantity of 1.
                            if (status == Enu_MoRptInspectType.Qualified && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(serial))
                            {
                                reportQtyGroup += 1m;
                            }
                            if (status == Enu_MoRptInspectType.UnQualified && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(serial))
                            {
                                defectiveQtyGroup += 1m;
                            }
                            if (status == Enu_MoRptInspectType.ReWork && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(serial))
                            {
                                reworkQtyGroup += 1m;
                            }
                            if (status == Enu_MoRptInspectType.Scrap && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(serial))
                            {
                                scrapQtyGroup += 1m;
                            }
                            if (status == Enu_MoRptInspectType.ReMade && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(serial))
                            {
                                restockQtyGroup += 1m;
                            }
                        }

                        ((IDynamicFormView)base.View).UpdateView("FSerialSubEntity");
                        // The totals are written onto the parent entry row after the sub-grid is
                        // refreshed. Rework and remade counts go to FReworkQty and FReMadeQty.
                        MFGBillUtil.SetValue(((IDynamicFormView)base.View), "FQuaQty", reportRow, reportQtyGroup);
                        MFGBillUtil.SetValue(((IDynamicFormView)base.View), "FFailQty", reportRow, defectiveQtyGroup);
                        MFGBillUtil.SetValue(((IDynamicFormView)base.View), "FScrapQty", reportRow, scrapQtyGroup);
                        MFGBillUtil.SetValue(((IDynamicFormView)base.View), "FReworkQty", reportRow, reworkQtyGroup);
                        MFGBillUtil.SetValue(((IDynamicFormView)base.View), "FReMadeQty", reportRow, restockQtyGroup);
                        #endregion
                    }
                }
            }
        }
    }
}
