/*
 * Production order form logic for the serial-number sub-entry FSerialSubEntity, which hangs under
 * the main entry FTreeEntity. ValidatePrdSN checks a serial number against the traceability serial
 * master and against other order entries. The operation hooks block or prepare delete, save,
 * submit and batch-generate actions. Before Save or Submit, the pending deletions held in
 * delentryIds and mserila are snapshotted into the DelSerialInfo option variable; AfterDoOperation
 * clears them only after the operation succeeds. AfterUpdateViewState calls CtrSNMenu, which uses
 * the three SetSN* helpers to enable, disable, show or hide the serial toolbar items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.QM;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MoSNEdit : BaseControlEdit
    {
        /// <summary>
        /// Returns (valid, message) from two checks run in order, and a failure in the second
        /// overwrites the message of the first. The master check is keyed on organization, serial
        /// number and the material's master id. The duplicate check uses mtrlSNDic, keyed on the
        /// entry's material id. Example: a serial missing from the master and also used by another
        /// entry ends with false and the occupation message. Rework orders skip only the duplicate
        /// check.
        /// </summary>
        private Tuple<bool, string> ValidatePrdSN(string serialNo, DynamicObject mainEntry, long prdOrgId, Dictionary<long, IGrouping<long, DynamicObject>> mtrlSNDic, bool isReWork)
        {
            bool snValid = true;
            string snError = string.Empty;
            DynamicObject snMaterial = mainEntry.GetDynamicValue<DynamicObject>("MaterialId", (DynamicObject) null);
            // The master lookup is queried and keyed by the material master id, not by the
            // organization-specific material id read on the next line.
            long snMaterialMasterId = snMaterial.GetDynamicValue<long>("MsterID");
            long snMaterialId = mainEntry.GetDynamicValue<long>("MaterialId_Id");
            // Stays empty unless the master query returns rows. In that case the else branch below
            // reports the error.
            Dictionary<MoSNEdit.groupKey, IGrouping<MoSNEdit.groupKey, DynamicObject>> dictionary = new Dictionary<MoSNEdit.groupKey, IGrouping<MoSNEdit.groupKey, DynamicObject>>();
            DynamicObjectCollection serialInfoFromPrdSerial = MoRptServiceHelper.GetSerialInfoFromPrdSerialMaster(this.Context, new List<long>()
      {
        prdOrgId
      }, new List<long>() { snMaterialMasterId });
            if (!ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>)serialInfoFromPrdSerial))
            {
                // GroupBy yields one group per distinct composite key, so ToDictionary cannot meet
                // a duplicate key. TryGetValue below depends on groupKey's equality to match org,
                // serial and material.
                dictionary = Enumerable.ToDictionary<IGrouping<groupKey, DynamicObject>, groupKey>(Enumerable.GroupBy<DynamicObject, groupKey>((IEnumerable<DynamicObject>)serialInfoFromPrdSerial, (Func<DynamicObject, groupKey>)(o => new groupKey()
                {
                    orgId = o.GetDynamicValue<long>("FORGID"),
                    serialNo = o.GetDynamicValue<string>("FNUMBER"),
                    materialId = o.GetDynamicValue<long>("FMATERIALID")
                })), (Func<IGrouping<groupKey, DynamicObject>, groupKey>)(k => k.Key));
                IGrouping<groupKey, DynamicObject> grouping;
                if (!dictionary.TryGetValue(new groupKey()
                {
                    orgId = prdOrgId,
                    serialNo = serialNo,
                    materialId = snMaterialMasterId
                }, out grouping))
                {
                    snValid = false;
                    snError = string.Format(ResManager.LoadKDString("当前物料在生产追溯序列号主档不存在使用组织为当前生产组织且编号为{0}的序列号，请重新输入！", "015078000025209", SubSystemType.MFG, new object[0]), (object)serialNo);
                }
            }
            else
            {
                // No master rows at all for this organization and material gives the same message
                // as a missing serial.
                snValid = false;
                snError = string.Format(ResManager.LoadKDString("当前物料在生产追溯序列号主档不存在使用组织为当前生产组织且编号为{0}的序列号，请重新输入！", "015078000025209", SubSystemType.MFG, new object[0]), (object)serialNo);
            }
            long mainEntryId = mainEntry.GetDynamicValue<long>("Id");
            IGrouping<long, DynamicObject> materialSNRows;
            // A material absent from mtrlSNDic has no serial rows on other entries, so the
            // duplicate check is skipped and the master result stands.
            if (mtrlSNDic.TryGetValue(snMaterialId, out materialSNRows))
            {
                List<DynamicObject> list = Enumerable.ToList<DynamicObject>((IEnumerable<DynamicObject>)materialSNRows);
                // Rows of the entry being validated are excluded, so an entry's own serial never
                // counts as a clash. The serial match uses string.Equals, which is ordinal and
                // case-sensitive.
                List<DynamicObject> dynamicObjectList = Enumerable.ToList<DynamicObject>(Enumerable.Where<DynamicObject>((IEnumerable<DynamicObject>)list, (o => o.GetDynamicValue<long>("FENTRYID") != mainEntryId && o.GetDynamicValue<string>("FSERIALNO").Equals(serialNo))));
                if (!ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>)dynamicObjectList) && !isReWork)
                {
                    snValid = false;
                    // Only the first conflicting row is reported, by its bill number and row
                    // sequence.
                    DynamicObject first = Enumerable.FirstOrDefault<DynamicObject>((IEnumerable<DynamicObject>)dynamicObjectList);
                    snError = string.Format(ResManager.LoadKDString("该序列号{0}已被生产订单{1}第{2}行分录占用，请重新输入序列号！", "015078000028266", SubSystemType.MFG, new object[0]), (object)serialNo, (object)first.GetDynamicValue<string>("FBILLNO"), (object)first.GetDynamicValue<int>("FSEQ"));
                }
            }
            return new Tuple<bool, string>(snValid, snError);
        }

        /// <summary>
        /// Each branch can set e.Cancel, which stops the operation before it runs. Save and Submit
        /// instead attach state for the operation to consume.
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            string operation = e.Operation.FormOperation.Operation;
            if (operation == "DeleteSNEntry")
            {
                // If no serial rows are selected, the method returns without cancelling, so the
                // delete proceeds on nothing.
                IEnumerable<DynamicObject> selectedRowDatas = this.View.GetSelectedRowDatas("FSerialSubEntity");
                if (ListUtils.IsEmpty<DynamicObject>(selectedRowDatas))
                    return;
                foreach (DynamicObject dynamicObject in selectedRowDatas)
                {
                    decimal snRptSelQty = dynamicObject.GetDynamicValue<decimal>("SNRptSelQty", 0M);
                    decimal snStockInSelQty = dynamicObject.GetDynamicValue<decimal>("SNStockInSelQty", 0M);
                    // One selected row that already has quantity selected by a report or a
                    // stock-in cancels the whole delete. The loop stops at that row, so only one
                    // message is shown.
                    if (snRptSelQty > 0M || snStockInSelQty > 0M)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("所选序列号已关联汇报或关联入库，不允许删除", "015078000011678", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                        e.Cancel = true;
                        break;
                    }
                }
            }
            else if (operation == "Save" || operation == "Submit")
            {
                // The list and dictionary are new containers, so clearing delentryIds and mserila
                // after success does not empty what was passed. The dictionary values are still
                // the same List<string> instances held in mserila.
                List<long> longList = new List<long>();
                longList.AddRange((IEnumerable<long>)this.delentryIds);
                Dictionary<long, List<string>> dictionary = new Dictionary<long, List<string>>();
                foreach (long key in this.mserila.Keys)
                    dictionary.Add(key, this.mserila[key]);
                this.deSetialInfo = new Tuple<List<long>, Dictionary<long, List<string>>>(longList, dictionary);
                e.Option.SetVariableValue("DelSerialInfo", (object)this.deSetialInfo);
            }
            else if (operation == "GenSerialOnBill")
            {
                DynamicObject currentRow;
                int index;
                // The check runs only when FTreeEntity has a current row; with no current row the
                // batch generation is not blocked. A stock-in org id of zero or missing cancels
                // it.
                if (this.View.Model.TryGetEntryCurrentRow("FTreeEntity", out currentRow, out index) && currentRow.GetDynamicValue<long>("StockInOrgId_Id", 0L) <= 0L)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当前生产订单分录入库组织为空，不允许执行批量S/N操作，请先维护入库组织！", "015078030040617", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Sets flags read by other handlers of this form. Only the successful outcome of Save or
        /// Submit resets the pending-deletion state.
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (e.Operation.IsEqualOperation("SelectSerial"))
            {
                this.IsSelSNBack = true;
                // Finds the FSerialSubEntity entity definition and takes the parent of its data
                // object, the main entry row that owns the serial rows. SNQty is then read from
                // that row.
                DynamicObject dynamicObject = this.View.Model.GetEntityDataObject(Enumerable.FirstOrDefault<Entity>((IEnumerable<Entity>)Enumerable.Where<Entity>((IEnumerable<Entity>)this.View.BusinessInfo.Entrys, (Func<Entity, bool>)(en => StringUtils.EqualsIgnoreCase(en.Key, "FSerialSubEntity"))))).Parent as DynamicObject;
                this.snQty = dynamicObject.GetDynamicValue<decimal>("SNQty", 0M);
            }
            else if (e.Operation.IsEqualOperation("GenSerialOnBill"))
                this.IsGeneralSN = true;
            else if (e.Operation.IsEqualOperation("Save") || e.Operation.IsEqualOperation("Submit"))
            {
                // A failed save or submit keeps delentryIds and mserila, so the next attempt sends
                // the same pending deletions again.
                if (!e.OperationResult.IsSuccess)
                    return;
                this.delentryIds.Clear();
                this.mserila.Clear();
            }
        }

        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);
            DynamicObject currentRow;
            int index;
            // Without a current main-entry row the toolbar state is left as it was.
            if (!this.View.Model.TryGetEntryCurrentRow("FTreeEntity", out currentRow, out index))
                return;
            this.CtrSNMenu(index);
        }

        /// <summary>
        /// Runs only for new or copied bills. For each row that has a material with stock data, the
        /// first stock record's serial unit is written to FSNUnitID. FBaseUnitQty is converted from
        /// the row's base unit to the serial unit's precision and written to FSNQty. Rows without a
        /// material or stock data are left unchanged.
        /// </summary>
        private void FillSNUnitId()
        {
            int entryRowCount = this.View.Model.GetEntryRowCount("FTreeEntity");
            if (this.View.OpenParameter.CreateFrom != CreateFrom.CopyBill && this.View.OpenParameter.CreateFrom != CreateFrom.CreateBill)
                return;
            for (int entryIndex = 0; entryIndex < entryRowCount; ++entryIndex)
            {
                DynamicObject obj = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", entryIndex, (DynamicObject)null, (string)null);
                if (obj != null)
                {
                    DynamicObjectCollection dynamicValue = obj.GetDynamicValue<DynamicObjectCollection>("MaterialStock", (DynamicObjectCollection)null);
                    if (!ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>)dynamicValue))
                    {
                        DynamicObject dynamicObject = Enumerable.First<DynamicObject>((IEnumerable<DynamicObject>)dynamicValue);
                        long snUnitId = dynamicObject.GetDynamicValue<long>("SNUnit_Id", 0L);
                        DynamicObject snUnit = dynamicObject.GetDynamicValue<DynamicObject>("SNUnit", (DynamicObject)null);
                        DynamicObject baseUnit = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FBaseUnitId", entryIndex, (DynamicObject)null, (string)null);
                        long materialMasterId = obj.GetDynamicValue<long>("MsterId", 0L);
                        decimal num = MFGCommonUtil.GetToDestPrecisionQty(this.Context, materialMasterId, snUnit, MFGBillUtil.GetValue<decimal>(this.View.Model, "FBaseUnitQty", entryIndex, new decimal(0), (string)null), baseUnit);
                        this.View.Model.SetValue("FSNUnitID", (object)snUnitId, entryIndex);
                        this.View.Model.SetValue("FSNQty", (object)num, entryIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless row is the current FTreeEntity row, so calls for other rows cannot
        /// change the shared toolbar.
        /// </summary>
        private void CtrSNMenu(int row)
        {
            DynamicObject currentRow;
            int index;
            if (!this.View.Model.TryGetEntryCurrentRow("FTreeEntity", out currentRow, out index) || index != row)
                return;
            int entryStatus = MFGBillUtil.GetValue<int>(this.View.Model, "FStatus", row, 0, (string)null);
            bool snManaged = false;
            bool isSNPrdTracy = false;
            DynamicObject dynamicObject = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", row, (DynamicObject)null, (string)null);
            if (dynamicObject != null)
            {
                // Only the first stock record decides the serial flags. A null record leaves both
                // flags false, which disables the menu in edit mode.
                DynamicObject first = Enumerable.First<DynamicObject>((IEnumerable<DynamicObject>)dynamicObject.GetDynamicValue<DynamicObjectCollection>("MaterialStock", (DynamicObjectCollection)null));
                if (first != null)
                {
                    snManaged = first.GetDynamicValue<bool>("IsSNManage");
                    isSNPrdTracy = first.GetDynamicValue<bool>("IsSNPRDTracy");
                }
            }
            // In view status the serial toolbar is read-only. Only viewing the master file stays
            // enabled, and only for serial-managed materials.
            if (this.View.OpenParameter.Status == OperationStatus.VIEW)
            {
                this.View.GetBarItem("FSerialSubEntity", "tbChoseSN").Enabled = false;
                this.SetSNNewAndDeleteEnable(false);
                this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = false;
                if (snManaged)
                {
                    this.SetSNMenuVisible(true);
                    this.View.GetBarItem("FSerialSubEntity", "tbViewSNMainFile").Enabled = true;
                }
                else
                    this.SetSNMenuVisible(false);
            }
            else
            {
                // A missing bill type parameter counts as MoConfirmSN off.
                int moConfirmSN = this.MoBillTypePara == null || !this.MoBillTypePara.GetDynamicValue<bool>("MoConfirmSN") ? 0 : 1;
                // Any one condition disables everything: entry status 5 or above, a material
                // neither serial-managed nor serial-traced, or MoConfirmSN off. This branch
                // changes only enabled state, so the items keep their previous visibility.
                // Example: status 4, traced but not managed, parameter on → new, delete and batch
                // are enabled, while choose and view are hidden and disabled.
                if (entryStatus >= 5 || (!snManaged && !isSNPrdTracy) || moConfirmSN == 0)
                {
                    this.SetSNMenuEnable(false);
                    this.SetSNNewAndDeleteEnable(false);
                    this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = false;
                }
                else
                {
                    this.SetSNNewAndDeleteEnable(true);
                    this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = true;
                    if (snManaged)
                    {
                        this.SetSNMenuVisible(true);
                        this.SetSNMenuEnable(true);
                    }
                    else
                    {
                        this.SetSNMenuVisible(false);
                        this.SetSNMenuEnable(false);
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables the choose-serial and view-master items together.
        /// </summary>
        private void SetSNMenuEnable(bool enable)
        {
            this.View.GetBarItem("FSerialSubEntity", "tbChoseSN").Enabled = enable;
            this.View.GetBarItem("FSerialSubEntity", "tbViewSNMainFile").Enabled = enable;
        }

        /// <summary>
        /// The FSerialNo edit button is shown exactly when the choose and view items are hidden, so
        /// one of the two entry routes is offered. Row -1 targets the field editor for all rows.
        /// </summary>
        private void SetSNMenuVisible(bool enable)
        {
            this.View.GetBarItem("FSerialSubEntity", "tbChoseSN").Visible = enable;
            this.View.GetBarItem("FSerialSubEntity", "tbViewSNMainFile").Visible = enable;
            this.View.GetFieldEditor("FSerialNo", -1).SetEditButtonVisible(!enable);
        }

        /// <summary>
        /// The scan box FScanBox receives the same flag as the new, delete and toolbar items.
        /// </summary>
        private void SetSNNewAndDeleteEnable(bool enable)
        {
            this.View.GetBarItem("FSerialSubEntity", "tbNewSN").Enabled = enable;
            this.View.GetBarItem("FSerialSubEntity", "tbDelSN").Enabled = enable;
            this.View.GetBarItem("FSerialSubEntity", "ToolBarSN").Enabled = enable;
            this.View.LockField("FScanBox", enable);
        }

        /// <summary>
        /// Locates lot/serial relation bills for the selected serial row, identified by this
        /// order's FID, the row's Id and its Seq. More than one relation bill opens a floating
        /// lookup list filtered to those ids; for example, ids 11 and 12 give " FID IN (11,12) ".
        /// Exactly one opens that bill modally in view status. None, with relation rows returned,
        /// opens a new modal relation bill prefilled through the LotSNR parameter. None with no
        /// rows does nothing.
        /// </summary>
        private void ProcessLotSNR(DynamicObject selObj)
        {
            long lotSnrSrcId = selObj.GetDynamicValue<long>("Id", 0L);
            int lotSnrSrcSeq = selObj.GetDynamicValue<int>("Seq", 0);
            long num = MFGBillUtil.GetValue<long>(this.View.Model, "FID", -1, 0L, (string)null);
            ListSelectedRow listSelectedRow = new ListSelectedRow(num.ToString(), lotSnrSrcId.ToString(), lotSnrSrcSeq, "PRD_MO");
            Tuple<List<DynamicObject>, List<long>> lotSnrbySrcBillInfos = LotSNRelationServiceHelper.GetLotSNRBySrcBillInfos(this.Context, "PRD_MO", lotSnrSrcId, listSelectedRow);
            // Created before the branches because the single-bill and new-bill paths both fill it.
            BillShowParameter billShowParameter = new BillShowParameter();
            if (!ListUtils.IsEmpty<long>((IEnumerable<long>)lotSnrbySrcBillInfos.Item2))
            {
                int relationBillCount = Enumerable.Count<long>((IEnumerable<long>)lotSnrbySrcBillInfos.Item2);
                if (relationBillCount > 1)
                {
                    ListSelBillShowParameter showParameter = new ListSelBillShowParameter();
                    ((DynamicFormShowParameter)showParameter).FormId = "QT_LotSNRelation";
                    ((DynamicFormShowParameter)showParameter).PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                    ((DynamicFormShowParameter)showParameter).ParentPageId = this.View.PageId;
                    showParameter.IsLookUp = true;
                    ((DynamicFormShowParameter)showParameter).OpenStyle.ShowType = ShowType.Floating;
                    showParameter.ListFilterParameter.Filter = string.Format(" FID IN ({0}) ", (object)string.Join<long>(",", (IEnumerable<long>)lotSnrbySrcBillInfos.Item2));
                    this.View.ShowForm((DynamicFormShowParameter)showParameter);
                }
                else
                {
                    if (relationBillCount != 1)
                        return;
                    // The single relation bill id becomes the primary key of the bill opened for
                    // viewing.
                    billShowParameter.PKey = Enumerable.FirstOrDefault<long>((IEnumerable<long>)lotSnrbySrcBillInfos.Item2).ToString();
                    billShowParameter.Status = OperationStatus.VIEW;
                    ((DynamicFormShowParameter)billShowParameter).FormId = "QT_LotSNRelation";
                    ((DynamicFormShowParameter)billShowParameter).ParentPageId = this.View.PageId;
                    ((DynamicFormShowParameter)billShowParameter).PageId = SequentialGuid.NewGuid().ToString();
                    ((DynamicFormShowParameter)billShowParameter).OpenStyle.ShowType = ShowType.Modal;
                    ((DynamicFormShowParameter)billShowParameter).CustomParams.Add("showbeforesave", "1");
                    this.View.ShowForm((DynamicFormShowParameter)billShowParameter);
                }
            }
            else
            {
                if (ListUtils.IsEmpty<DynamicObject>((IEnumerable<DynamicObject>)lotSnrbySrcBillInfos.Item1))
                    return;
                ((DynamicFormShowParameter)billShowParameter).CustomComplexParams.Add("LotSNR", (object)lotSnrbySrcBillInfos.Item1);
                // ADDNEW status with the returned rows passed in LotSNR makes the relation form
                // start as a new, prefilled bill instead of loading an existing one.
                billShowParameter.Status = OperationStatus.ADDNEW;
                ((DynamicFormShowParameter)billShowParameter).FormId = "QT_LotSNRelation";
                ((DynamicFormShowParameter)billShowParameter).ParentPageId = this.View.PageId;
                ((DynamicFormShowParameter)billShowParameter).PageId = SequentialGuid.NewGuid().ToString();
                ((DynamicFormShowParameter)billShowParameter).OpenStyle.ShowType = ShowType.Modal;
                ((DynamicFormShowParameter)billShowParameter).CustomParams.Add("showbeforesave", "1");
                this.View.ShowForm((DynamicFormShowParameter)billShowParameter);
            }
        }
    }
}
