/*
 * Drives the entry grid of the production material-move bill. The grid holds parent rows, whose
 * row type number equals the bill's business type, and child rows that follow a parent and name it
 * through PARENTROWID. Rows come from production material-list (PRD_PPBOM) entries, chosen in a
 * lookup list whose filter is built from the head fields and the current row.
 * MoveMtrlServiceHelper then draws or moves them into the model's data object, after which the
 * grid is refreshed and row alignment reapplied. Build, anti-build and month-end moves run as
 * background tasks that write pick or return bill numbers back into the rows and save.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MoveMtrl;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Enu_MoveMtrlBusinessType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoveMtrlBusinessType;
using Enu_MoveMtrlEntryRowType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoveMtrlEntryRowType;
using Enu_MoveMtrlMoveInType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoveMtrlMoveInType;
using Enu_MoveMtrlMoveOutType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoveMtrlMoveOutType;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// Bill plug-in for the material-move form. It keeps one piece of state, childViewPageId, so
    /// the embedded material-list panel is opened once and then reused by later row clicks.
    /// </summary>
    [Description("生产挪料单表单插件")]
    public class MoveMtrlEdit : BaseControlEdit
    {
        /// <summary>
        /// Runs only for a Build conversion. It adds the PRD_PPBOM-to-pick and PRD_PPBOM-to-return
        /// conversions to the offered bills and registers relations, so a conversion from the move
        /// bill uses the material-list entries behind the selected move entries as its source.
        /// </summary>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            if (e.ConvertOperation != FormOperationEnum.Build) {
                return;
            }
            // Falls back to an empty list when the framework supplies no bills or a collection
            // that is not a List, so AddRange below always has a target.
            List<ConvertBillElement> list = null;
            if (e.Bills != null) {
                list = (e.Bills as List<ConvertBillElement>);
            }
            if (list == null) {
                list = new List<ConvertBillElement>();
            }
            List<long> tragetLinkId = null;
            // tragetLinkId receives the keys of the selected move entries; the returned flag is
            // passed unchanged to the service.
            bool selectRowsKeyList = this.GetSelectRowsKeyList(e.SelectedRows, out tragetLinkId);
            // Maps the selected move entries to the material-list entry ids they came from; these
            // become the source side of every relation below.
            List<long> sourceLinkId = MoveMtrlServiceHelper.GetPPBOMEntryIdsByMoveMtrlEntryID(base.Context, tragetLinkId, selectRowsKeyList);
            List<ConvertBillElement> convertBills = ConvertServiceHelper.GetConvertBills(base.Context, e.ConvertOperation, "PRD_PPBOM", true);
            // Only pick and return conversions are appended; bills already present in e.Bills are
            // kept.
            list.AddRange(convertBills.Where((ConvertBillElement w) => w.FormID.Equals("PRD_PickMtrl") || w.FormID.Equals("PRD_ReturnMtrl")).ToList<ConvertBillElement>());
            list.ForEach(delegate(ConvertBillElement o)
            {
                // Every bill in the list, including ones the framework supplied, gets the same
                // PRD_PPBOM relation, with both id lists converted to strings.
                e.AddReplaceRelation("PRD_PPBOM", o.FormID, (from k in sourceLinkId
                select k.ToString()).ToList<string>(), (from k in tragetLinkId
                select k.ToString()).ToList<string>());
            });
            e.Bills = list;
        }

        /// <summary>
        /// On a Build track toward pick or return bills, it takes the target ids from the replace
        /// relation registered for that form and asks the base helper to rebuild the track tree as
        /// if it started at the move bill.
        /// </summary>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);
            if (e.TrackOperation != FormOperationEnum.Build) {
                return;
            }
            if (StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_PickMtrl") || StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_ReturnMtrl")) {
                BillNode billNode = e.TrackResult as BillNode;
                List<long> trackEntityIds = (from w in e.ReplaceRelations
                where StringUtils.EqualsIgnoreCase(w.TargetFormId, e.TargetFormKey)
                select w).FirstOrDefault<ReplaceRelation>().TargetLinkId.Select((string o) => Convert.ToInt64(o)).ToList<long>();
                e.TrackResult = this.GetReplacedTrackResultForMoveMtrl(billNode, trackEntityIds, "PRD_MOVEMTRL", e.TargetFormKey);
            }
        }

        /// <summary>
        /// The head lock, bar items and row alignment all depend on loaded data, so they are
        /// recalculated each time data is bound.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.LockBillHeadField();
            this.LockMainBarItem();
            this.SetRowTypeCellTextAlign();
        }

        /// <summary>
        /// Each new row gets a row type that follows the bill's business type (2 for move-in, 1
        /// otherwise) and a new sequential GUID as FROWID. Child rows point to this id through
        /// PARENTROWID, so every row needs its own value.
        /// </summary>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            Enu_MoveMtrlBusinessType value = (Enu_MoveMtrlBusinessType)MFGBillUtil.GetValue<int>(base.View.Model, "FBUSINESSTYPE", -1, 0, null);
            if (value == Enu_MoveMtrlBusinessType.MoveIn) {
                base.View.Model.SetValue("FROWTYPE", 2, e.Row);
            } else {
                base.View.Model.SetValue("FROWTYPE", 1, e.Row);
            }
            base.View.Model.SetValue("FROWID", SequentialGuid.NewGuid().ToString(), e.Row);
        }

        /// <summary>
        /// DeleteInvalidEntry may remove parent rows or cancel the save through e.Cancel before the
        /// framework writes the bill.
        /// </summary>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            this.DeleteInvalidEntry(e);
        }

        /// <summary>
        /// The entity is refreshed after saving, and bar state and alignment are rebuilt, because
        /// status and pick or return numbers may have changed.
        /// </summary>
        public override void AfterSave(AfterSaveEventArgs e)
        {
            base.AfterSave(e);
            base.View.UpdateView("FEntity");
            this.LockMainBarItem();
            this.SetRowTypeCellTextAlign();
        }

        /// <summary>
        /// The pull button is cancelled when the set quantity is zero under a kit-type move, using
        /// the same check as the order lookup.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (!(e.BarItemKey == "tbPull")) {
                return;
            }
            if (!this.CanMoveSetQtyBeZero()) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Clicking an entry row points the embedded material-list panel at that row's PPBOM entry.
        /// </summary>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FEntity")) {
                this.ShowPPbomTabView(e.Row);
            }
        }

        /// <summary>
        /// Entry toolbar dispatcher. Each known key runs one handler and returns; unknown keys fall
        /// through with no action.
        /// </summary>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            if (e.BarItemKey == "tbInsertRow") {
                this.MoveMtrlInsertNewEntry();
                return;
            }
            if (e.BarItemKey == "tbDeleteEntry") {
                this.MoveMtrlDeleteEntry();
                return;
            }
            if (e.BarItemKey == "tbMoveMTRL") {
                this.DoSingleMoveMtrl(e);
                return;
            }
            if (e.BarItemKey == "tbBulkMove") {
                this.ShowBulkMoveMtrl();
                return;
            }
            if (e.BarItemKey == "tbAdjustQty") {
                this.MoveMtrlAdjustQty();
            }
        }

        /// <summary>
        /// For the order-number field, it first applies the zero set quantity check and then opens
        /// the material-list picker. The current row is both the filter reference and the row the
        /// picked entries replace.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string fieldKey = e.FieldKey;
            if (fieldKey != null) {
                if (!(fieldKey == "FMOBILLNO")) {
                    return;
                }
                if (!this.CanMoveSetQtyBeZero()) {
                    e.Cancel = true;
                    return;
                }
                this.ShowPPBOMListForm(e.Row, e.Row, e.FieldKey);
            }
        }

        /// <summary>
        /// Deleting rows can remove the last row with an order, so the move-type head fields may
        /// become editable again.
        /// </summary>
        public override void AfterDeleteEntry(AfterDeleteEntryEventArgs e)
        {
            base.AfterDeleteEntry(e);
            this.LockBillHeadField();
        }

        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            this.LockBillHeadField();
        }

        /// <summary>
        /// Reacts to three head fields: business type, set quantity and workshop. Other fields pass
        /// through.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            string key = e.Field.Key;
            if (key == null) {
                return;
            }
            long num;
            QueryBuilderParemeter queryBuilderParemeter;
            switch (key) {
            // Row types depend on the business type, so changing it removes every row. The panel
            // is then reloaded from row 0, which now has no data.
            case "FBUSINESSTYPE":
                this.ClearEntity();
                return;
            case "FMOVESETQTY":
                if (e.NewValue == e.OldValue) {
                    return;
                }
                // Quantities are recalculated only for a positive set quantity. Zero or a negative
                // value leaves the current can-move and move quantities as they are.
                if (Convert.ToDecimal(e.NewValue) > 0m) {
                    MoveMtrlServiceHelper.RefreshCanMoveQtyAndMoveQty(this.Context, this.View.Model.DataObject);
                }
                return;
            case "FWORKSHOPID":
                // Copies the workshop department's WIP stock and location into the head stock
                // fields. For example, a workshop id of 100 queries BD_Department with FDEPTID=100
                // and writes its FWIPSTOCKID and FWIPLOCATIONID to FStockId and FStockLocId.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue) && Convert.ToInt64(e.NewValue) != 0L) {
                    num = Convert.ToInt64(e.NewValue);
                    if (num == 0L) {
                        return;
                    }
                    queryBuilderParemeter = new QueryBuilderParemeter();
                    queryBuilderParemeter.FormId = "BD_Department";
                    queryBuilderParemeter.FilterClauseWihtKey = string.Format("FDEPTID={0}", num);
                    queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems(new string[]
                    {
                        "FWIPSTOCKID",
                        "FWIPLOCATIONID"
                    });
                    DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(((IDynamicFormView)this.View).Context, queryBuilderParemeter, null);
                    // If no department row is returned, the stock fields keep their previous
                    // values.
                    if (ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection)) {
                        return;
                    }
                    long wipStockId = DataEntityExtend.GetDynamicValue<long>(dynamicObjectCollection.FirstOrDefault<DynamicObject>(), "FWIPSTOCKID", 0L);
                    long dynamicValue = DataEntityExtend.GetDynamicValue<long>(dynamicObjectCollection.FirstOrDefault<DynamicObject>(), "FWIPLOCATIONID", 0L);
                    this.View.Model.SetValue("FStockId", wipStockId);
                    this.View.Model.SetValue("FStockLocId", dynamicValue);
                    return;
                }
                // An empty or zero workshop clears both stock fields.
                this.View.Model.SetValue("FStockId", 0);
                this.View.Model.SetValue("FStockLocId", 0);
                return;
            }
        }

        /// <summary>
        /// Matches the upper-cased operation code. VIEWPPBOM opens the material list,
        /// MOVEMTRL_BUILD creates the target bills and MOVEMTRL_ANTIBUILD deletes them. Other
        /// operations are ignored.
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            string text = e.Operation.FormOperation.Operation.ToString().ToUpper();
            if (text == null) {
                return;
            }
            if (!(text == "VIEWPPBOM")) {
                if (!(text == "MOVEMTRL_BUILD")) {
                    if (!(text == "MOVEMTRL_ANTIBUILD")) {
                        return;
                    }
                    this.DeleteTargetBills();
                    return;
                } else {
                    this.BuildTargetBills();
                }
            } else {
                this.ViewPPBOMBill();
                return;
            }
        }

        /// <summary>
        /// After a successful month-end auto move, the framework message is hidden and the batch
        /// move runs at once only when the bill date is the last day of its month. Otherwise the
        /// user is asked first.
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            string operation = e.Operation.Operation.ToString().ToUpper();
            if (operation != null && operation == "MONAUTOMOVEMTRL" && e.OperationResult.IsSuccess) {
                e.OperationResult.IsShowMessage = false;
                DateTime dynamicValue = this.View.Model.DataObject.GetDynamicValue("Date", default(DateTime));
                DateTime monthStart = new DateTime(dynamicValue.Year, dynamicValue.Month, 1);
                // The first day of the following month minus one day gives the month's last day;
                // for a 30-day month that is day 30. The comparison includes the time of day, so
                // only a date at midnight of that day matches.
                DateTime monthEnd = monthStart.AddMonths(1).AddDays(-1.0);
                if (DateTime.Compare(dynamicValue, monthEnd) == 0) {
                    this.MonAutoBatchMoveMtrl();
                    return;
                }
                this.View.ShowMessage(ResManager.LoadKDString("单据日期不是自然月的最后一天，是否按照当前单据日期进行月末挪料?", "015078000021400", SubSystemType.MFG, new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult ret)
                {
                    // The callback can run after the form has closed, so it stops when the view is
                    // gone.
                    if (ObjectUtils.IsNullOrEmpty(this.View)) {
                        return;
                    }
                    if (ret == MessageBoxResult.Yes) {
                        this.MonAutoBatchMoveMtrl();
                    }
                }, "", MessageBoxType.Notice);
            }
        }

        /// <summary>
        /// The order-number button cell opens the order itself when clicked on a row, and an
        /// approved order selection list when clicked in the header (row -1). The key is
        /// upper-cased first, so case does not matter.
        /// </summary>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            string fieldKey = e.FieldKey.ToUpperInvariant();
            if (fieldKey == null) {
                return;
            }
            if (!(fieldKey == "FMOBILLNO")) {
                return;
            }
            if (e.Row != -1) {
                DynamicObjectCollection dynamicValue = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                if (ListUtils.IsEmpty<DynamicObject>(dynamicValue)) {
                    return;
                }
                // MoId is read from the clicked row of the entity collection and used as the
                // primary key of the order opened in view mode.
                string moId = dynamicValue[e.Row].GetDynamicValue<string>("MoId", null);
                BillShowParameter billShowParameter = new BillShowParameter {
                    FormId = "PRD_MO",
                    Status = OperationStatus.VIEW,
                    PKey = moId
                };
                base.View.ShowForm(billShowParameter);
                return;
            } else {
                ListSelBillShowParameter listSelBillShowParameter = new ListSelBillShowParameter {
                    FormId = "PRD_MO",
                    PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                    ParentPageId = base.View.PageId,
                    IsShowApproved = true
                };
                base.View.ShowForm(listSelBillShowParameter);
                return;
            }
        }

        /// <summary>
        /// Removes every entry row and resets the side panel through row 0.
        /// </summary>
        private void ClearEntity()
        {
            this.View.Model.DeleteEntryData("FEntity");
            this.ShowPPbomTabView(0);
        }

        /// <summary>
        /// Once any row carries an order entry (MOENTRYID &gt; 0), the move-in and move-out type
        /// fields are locked. The lookup filters and the row contents were chosen with those types.
        /// </summary>
        private void LockBillHeadField()
        {
            bool hasData = this.IsExistData();
            this.View.GetFieldEditor("FMOVEINTYPE", -1).Enabled = !hasData;
            this.View.GetFieldEditor("FMOVEOUTTYPE", -1).Enabled = !hasData;
        }

        /// <summary>
        /// Acts only when the document status is 'C'. If the first row has a return or pick bill
        /// number, only anti-build is enabled; otherwise only build is. Other statuses leave both
        /// buttons as they were.
        /// </summary>
        private void LockMainBarItem()
        {
            if (MFGBillUtil.GetValue<char>(this.View.Model, "FDocumentStatus", -1, '\0', null) == 'C') {
                string value = MFGBillUtil.GetValue<string>(this.View.Model, "FRETURNBILLNO", 0, null, null);
                string pickBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FPICKBILLNO", 0, null, null);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(pickBillNo)) {
                    this.View.GetMainBarItem("tbBuild").Enabled = false;
                    this.View.GetMainBarItem("tbAntiBuild").Enabled = true;
                    return;
                }
                this.View.GetMainBarItem("tbBuild").Enabled = true;
                this.View.GetMainBarItem("tbAntiBuild").Enabled = false;
            }
        }

        /// <summary>
        /// True when at least one row of the first entity has a positive MOENTRYID. An empty or
        /// missing collection gives false.
        /// </summary>
        private bool IsExistData()
        {
            DynamicObjectCollection firstEntityData = base.GetFirstEntityData();
            return !ListUtils.IsEmpty<DynamicObject>(firstEntityData) && firstEntityData.Any((DynamicObject w) => w.GetDynamicValue("MOENTRYID", 0L) > 0L);
        }

        /// <summary>
        /// Left-aligns the row-type cell of parent rows (the row type that matches the business
        /// type) and centres it for child rows, so the parent/child blocks stand apart in the grid.
        /// </summary>
        private void SetRowTypeCellTextAlign()
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            Enu_MoveMtrlBusinessType value = (Enu_MoveMtrlBusinessType)MFGBillUtil.GetValue<int>(this.View.Model, "FBUSINESSTYPE", -1, 0, null);
            Enu_MoveMtrlEntryRowType enu_MoveMtrlEntryRowType = (value == Enu_MoveMtrlBusinessType.MoveOut) ? Enu_MoveMtrlEntryRowType.MoveOutRow : Enu_MoveMtrlEntryRowType.MoveInRow;
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
            foreach (DynamicObject dynamicObject in entityDataObject) {
                Enu_MoveMtrlEntryRowType dynamicValue = (Enu_MoveMtrlEntryRowType)DataEntityExtend.GetDynamicValue<int>(dynamicObject, "ROWTYPE", 0);
                if (dynamicValue == enu_MoveMtrlEntryRowType) {
                    this.View.GetControl<EntryGrid>("FEntity").SetCellTextAlign("FROWTYPE", "Left", entityDataObject.IndexOf(dynamicObject));
                } else {
                    this.View.GetControl<EntryGrid>("FEntity").SetCellTextAlign("FROWTYPE", "Center", entityDataObject.IndexOf(dynamicObject));
                }
            }
        }

        /// <summary>
        /// Inserts a blank row in the right place for the block structure. With no current row it
        /// goes to index 0. On a parent row of the bill's kind it goes at that row's index. On a
        /// child row it goes after the end of that child block.
        /// </summary>
        private void MoveMtrlInsertNewEntry()
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            Enu_MoveMtrlBusinessType value = (Enu_MoveMtrlBusinessType)MFGBillUtil.GetValue<int>(this.View.Model, "FBUSINESSTYPE", -1, 0, null);
            int entryCurrentRowIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
            int num = 0;
            if (entryCurrentRowIndex == -1) {
                this.View.Model.CreateNewEntryRow(entryEntity, num);
            } else {
                Enu_MoveMtrlEntryRowType currentRowType = (Enu_MoveMtrlEntryRowType)MFGBillUtil.GetValue<int>(this.View.Model, "FROWTYPE", entryCurrentRowIndex, 0, null);
                if ((value == Enu_MoveMtrlBusinessType.MoveOut && currentRowType == Enu_MoveMtrlEntryRowType.MoveOutRow) || (value == Enu_MoveMtrlBusinessType.MoveIn && currentRowType == Enu_MoveMtrlEntryRowType.MoveInRow)) {
                    num = entryCurrentRowIndex;
                } else {
                    DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
                    int i;
                    // Walks forward to the first row with no PARENTROWID. For example, with rows
                    // P0, C1, C2, P3 and current row 1, the loop stops at 3, so the new row lands
                    // after C2. If only child rows remain, i reaches Count and the row is
                    // appended.
                    for (i = entryCurrentRowIndex; i < entityDataObject.Count; i++) {
                        if (string.IsNullOrWhiteSpace(entityDataObject[i].GetDynamicValue<string>("PARENTROWID", null))) {
                            break;
                        }
                    }
                    num = i;
                }
                this.View.Model.CreateNewEntryRow(entryEntity, num);
            }
            // The new row shifts the indices of later rows, so alignment is reapplied to every
            // row.
            this.SetRowTypeCellTextAlign();
        }

        /// <summary>
        /// Deletes the selected rows together with the child blocks of any selected parent rows. A
        /// first selected index of -1 means nothing is selected.
        /// </summary>
        private void MoveMtrlDeleteEntry()
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
            Enu_MoveMtrlBusinessType moveMtrlBusinessType = (Enu_MoveMtrlBusinessType)MFGBillUtil.GetValue<int>(this.View.Model, "FBUSINESSTYPE", -1, 0, null);
            int[] selectedRows = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            if (selectedRows[0] == -1) {
                this.View.ShowMessage(ResManager.LoadKDString("未选择任何子项明细分录！", "015078000018902", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            List<DynamicObject> deleteRows = this.GetDeleteRows(selectedRows, entityDataObject, moveMtrlBusinessType);
            // Rows are removed by object and their index is looked up again before each delete,
            // because every deletion shifts the rows after it.
            foreach (DynamicObject item in deleteRows) {
                this.View.Model.DeleteEntryRow("FEntity", entityDataObject.IndexOf(item));
            }
            this.SetRowTypeCellTextAlign();
        }

        /// <summary>
        /// Builds the list of row objects to delete. Each selected row is included, and for a
        /// parent row of the bill's kind, so are the rows right after it whose PARENTROWID equals
        /// its FROWID, up to the first row that differs.
        /// </summary>
        private List<DynamicObject> GetDeleteRows(int[] selRows, DynamicObjectCollection entityDatas, Enu_MoveMtrlBusinessType moveMtrlBusinessType)
        {
            List<DynamicObject> list = new List<DynamicObject>();
            List<int> rowIndexes = new List<int>();
            foreach (int num in selRows) {
                rowIndexes.Add(num);
                Enu_MoveMtrlEntryRowType value = (Enu_MoveMtrlEntryRowType)MFGBillUtil.GetValue<int>(this.View.Model, "FROWTYPE", num, 0, null);
                if ((moveMtrlBusinessType == Enu_MoveMtrlBusinessType.MoveOut && value == Enu_MoveMtrlEntryRowType.MoveOutRow) || (moveMtrlBusinessType == Enu_MoveMtrlBusinessType.MoveIn && value == Enu_MoveMtrlEntryRowType.MoveInRow)) {
                    string parentRowId = MFGBillUtil.GetValue<string>(this.View.Model, "FROWID", num, null, null);
                    // For example, if the selected row 0 has ROWID A, rows 1 and 2 have
                    // PARENTROWID A and row 3 does not, then indexes 0, 1 and 2 are collected.
                    for (int j = num + 1; j < entityDatas.Count; j++) {
                        if (entityDatas[j].GetDynamicValue<string>("PARENTROWID", null) != parentRowId) {
                            break;
                        }
                        rowIndexes.Add(j);
                    }
                }
            }
            // A child selected together with its parent would be listed twice (0, 1, 2, 1).
            // Distinct keeps first occurrences in order (0, 1, 2), so no row is deleted twice.
            rowIndexes = (from c in rowIndexes
            select c).Distinct<int>().ToList<int>();
            foreach (int index in rowIndexes) {
                list.Add(entityDatas[index]);
            }
            return list;
        }

        /// <summary>
        /// Runs before saving only when the current user's bill parameter AutoCleanInvalidEntry is
        /// on. It cancels the save when the grid has no child rows at all, and otherwise deletes
        /// each parent row that no child row refers to.
        /// </summary>
        private void DeleteInvalidEntry(BeforeSaveEventArgs e)
        {
            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_MOVEMTRL_BILLPARAM", true);
            DynamicObject dynamicObject = UserParamterServiceHelper.Load(base.Context, formMetadata.BusinessInfo, base.Context.UserId, this.View.BillBusinessInfo.GetForm().Id, "UserParameter");
            bool autoCleanInvalidEntry = false;
            if (dynamicObject != null) {
                // A missing user parameter or a null value counts as off.
                autoCleanInvalidEntry = (dynamicObject["AutoCleanInvalidEntry"] != null && Convert.ToBoolean(dynamicObject["AutoCleanInvalidEntry"]));
            }
            if (!autoCleanInvalidEntry) {
                return;
            }
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            int moveMtrlBusinessType = MFGBillUtil.GetValue<int>(this.View.Model, "FBUSINESSTYPE", -1, 0, null);
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
            // Parent rows are those whose ROWTYPE number equals the business type number, matching
            // the row type given to new rows in AfterCreateNewEntryRow.
            List<DynamicObject> list = (from f in entityDataObject
            where DataEntityExtend.GetDynamicValue<int>(f, "ROWTYPE", 0) == moveMtrlBusinessType
            select f).ToList<DynamicObject>();
            IEnumerable<DynamicObject> source = from f in entityDataObject
            where !string.IsNullOrWhiteSpace(f.GetDynamicValue<string>("PARENTROWID", null))
            select f;
            // With no child rows at all, nothing would remain after cleaning, so the save is
            // cancelled with a message naming both row kinds.
            if (ListUtils.IsEmpty<DynamicObject>(source)) {
                string str = string.Empty;
                string counterpartRowKind = string.Empty;
                // Business type 1 means the parents are move-out rows and their counterparts
                // move-in rows; any other value reverses the labels.
                if (moveMtrlBusinessType == 1) {
                    str = ResManager.LoadKDString("转出行", "015078000039716", SubSystemType.MFG, new object[0]);
                    counterpartRowKind = ResManager.LoadKDString("转入行", "015078000039717", SubSystemType.MFG, new object[0]);
                } else {
                    str = ResManager.LoadKDString("转入行", "015078000039717", SubSystemType.MFG, new object[0]);
                    counterpartRowKind = ResManager.LoadKDString("转出行", "015078000039716", SubSystemType.MFG, new object[0]);
                }
                e.Cancel = true;
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("所有{0}没有相应的{1}，保存不成功！", "015078000039718", SubSystemType.MFG, new object[0]), str, counterpartRowKind), "", MessageBoxType.Notice);
                return;
            }
            // The loop runs over a separate List, so deleting from the model's collection does not
            // disturb it. Child rows are never removed here, so the lazy source query still sees
            // all of them.
            foreach (DynamicObject parentRow in list) {
                string rowId = parentRow.GetDynamicValue<string>("ROWID", null);
                if (!source.Any((DynamicObject f) => f.GetDynamicValue<string>("PARENTROWID", null).Contains(rowId))) {
                    this.View.Model.DeleteEntryRow("FEntity", entityDataObject.IndexOf(parentRow));
                }
            }
        }

        /// <summary>
        /// Moves material for one parent row. It uses the first selected row, which needs an order
        /// and must have the row type that matches the business type, and opens the material-list
        /// picker with the insert index at the end of that row's child block.
        /// </summary>
        private void DoSingleMoveMtrl(BarItemClickEventArgs e)
        {
            int[] selectedRows = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            int num = selectedRows[0];
            if (num == -1) {
                this.View.ShowMessage(ResManager.LoadKDString("未选择任何子项明细分录！", "015078000018902", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            if (MFGBillUtil.GetValue<long>(this.View.Model, "FMOID", num, 0L, null) == 0L) {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择生产订单！", "015078000018903", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
            Enu_MoveMtrlBusinessType value = (Enu_MoveMtrlBusinessType)MFGBillUtil.GetValue<int>(this.View.Model, "FBUSINESSTYPE", -1, 0, null);
            Enu_MoveMtrlEntryRowType startRowType = (Enu_MoveMtrlEntryRowType)MFGBillUtil.GetValue<int>(this.View.Model, "FROWTYPE", num, 0, null);
            int i = num;
            if ((value == Enu_MoveMtrlBusinessType.MoveOut && startRowType == Enu_MoveMtrlEntryRowType.MoveOutRow) || (value == Enu_MoveMtrlBusinessType.MoveIn && startRowType == Enu_MoveMtrlEntryRowType.MoveInRow)) {
                int j;
                // For example, a parent at index 2 with children at 3 and 4 and the next parent at
                // 5 gives i = 5, so moved rows are added after index 4.
                for (j = i + 1; j < entityDataObject.Count; j++) {
                    if (string.IsNullOrWhiteSpace(entityDataObject[j].GetDynamicValue<string>("PARENTROWID", null))) {
                        break;
                    }
                }
                i = j;
            } else {
                this.View.ShowMessage(ResManager.LoadKDString("业务类型与当前行类型不一致，不能进行挪料！", "015078000018904", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            this.ShowPPBOMListForm(num, i, e.BarItemKey);
        }

        /// <summary>
        /// Opens the bulk move dialog for the orders already on the bill. It passes every distinct
        /// positive order entry id, the order entry ids of the rows without a parent, the
        /// production org and the workshop.
        /// </summary>
        private void ShowBulkMoveMtrl()
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
            List<long> list = (from entryId in DataEntityExtend.GetDynamicObjectColumnValues<long>(entityDataObject, "MOENTRYID")
            where entryId > 0L
            select entryId).Distinct<long>().ToList<long>();
            // With no row linked to an order there is nothing to match, so the dialog is not
            // opened.
            if (list.Count == 0) {
                this.View.ShowMessage(ResManager.LoadKDString("没有可进行批量挪料的分录行，请先录入生产订单！", "015078000018905", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            // Parent rows are taken here as rows without PARENTROWID. Their MOENTRYID values are
            // collected with Distinct, and a row without an order contributes 0.
            List<long> parentMoEntryIds = (from s in (from w in entityDataObject
            where string.IsNullOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(w, "PARENTROWID", null))
            select w).ToList<DynamicObject>()
            select DataEntityExtend.GetDynamicValue<long>(s, "MOENTRYID", 0L)).Distinct<long>().ToList<long>();
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
            dynamicFormShowParameter.FormId = "PRD_BulkMoveMtrl";
            dynamicFormShowParameter.CustomParams.Add("FPrdOrgId", MFGBillUtil.GetValue<string>(this.View.Model, "FPrdOrgId", -1, null, null));
            dynamicFormShowParameter.CustomParams.Add("FWORKSHOPID", MFGBillUtil.GetValue<string>(this.View.Model, "FWORKSHOPID", -1, null, null));
            dynamicFormShowParameter.CustomComplexParams.Add("parentRowMoEntryIds", parentMoEntryIds);
            dynamicFormShowParameter.CustomComplexParams.Add("allRowMoEntryIds", list);
            this.View.ShowForm(dynamicFormShowParameter, delegate(FormResult result)
            {
                // A dialog closed without returned data shows the no-matching-data notice.
                // Otherwise the returned parameters run the move on the bill's data object.
                if (result != null && result.ReturnData != null) {
                    BulkMoveMtrlParam bulkMoveMtrlParam = (BulkMoveMtrlParam)result.ReturnData;
                    IOperationResult operationResult = MoveMtrlServiceHelper.DoMoveMtrlWithReturn(base.Context, this.Model.DataObject, bulkMoveMtrlParam);
                    // The grid is refreshed before the result is checked, so rows the service
                    // added are shown even when it reports a failure. The failure shows its first
                    // message.
                    this.View.UpdateView("FEntity");
                    this.SetRowTypeCellTextAlign();
                    if (!operationResult.IsSuccess) {
                        string message = operationResult.OperateResult.FirstOrDefault<OperateResult>().Message;
                        this.View.ShowMessage(message, MessageBoxType.Notice);
                        return;
                    }
                } else {
                    this.View.ShowMessage(ResManager.LoadKDString("选择的订单没有可匹配数据，请重新选择", "015078000016470", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                }
            });
        }

        /// <summary>
        /// Sets each parent row's move quantity from its can-move quantity and its child rows. A
        /// parent with no children gets its own CANMOVEQTY.
        /// </summary>
        private void MoveMtrlAdjustQty()
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            Enu_MoveMtrlBusinessType moveMtrlBusinessType = (Enu_MoveMtrlBusinessType)MFGBillUtil.GetValue<int>(this.View.Model, "FBUSINESSTYPE", -1, 0, null);
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
            List<DynamicObject> list = (from f in entityDataObject
            where DataEntityExtend.GetDynamicValue<int>(f, "ROWTYPE", 0) == Convert.ToInt32(moveMtrlBusinessType)
            select f).ToList<DynamicObject>();
            if (ListUtils.IsEmpty<DynamicObject>(list)) {
                return;
            }
            // Child rows are grouped by PARENTROWID into a dictionary keyed by the parent's ROWID,
            // so each parent finds its children in one lookup.
            Dictionary<string, IGrouping<string, DynamicObject>> childRowGroups = (from w in entityDataObject
            where !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(w, "PARENTROWID", null))
            select w).GroupBy((DynamicObject g) => DataEntityExtend.GetDynamicValue<string>(g, "PARENTROWID", null)).ToDictionary((IGrouping<string, DynamicObject> group) => group.Key);
            foreach (DynamicObject dynamicObject in list) {
                string rowId = DataEntityExtend.GetDynamicValue<string>(dynamicObject, "ROWID", null);
                IGrouping<string, DynamicObject> grouping;
                if (!childRowGroups.TryGetValue(rowId, out grouping)) {
                    this.View.Model.SetValue("FMOVEQTY", DataEntityExtend.GetDynamicValue<decimal>(dynamicObject, "CANMOVEQTY", 0m), entityDataObject.IndexOf(dynamicObject));
                } else {
                    decimal dynamicValue = DataEntityExtend.GetDynamicValue<decimal>(dynamicObject, "CANMOVEQTY", 0m);
                    decimal childMoveQty = grouping.Sum((DynamicObject f) => DataEntityExtend.GetDynamicValue<decimal>(f, "MOVEQTY", 0m));
                    decimal childCanMoveQty = grouping.Sum((DynamicObject f) => DataEntityExtend.GetDynamicValue<decimal>(f, "CANMOVEQTY", 0m));
                    decimal moveQty = 0m;
                    // For example, parent can-move 8, child move total 9 and child can-move total
                    // 12 give 8 for move-in in the default mode, 9 for move-in with
                    // OverControlMode "2" (the parent limit is dropped), and min(8, 9) = 8 for
                    // move-out. Any other business type writes 0.
                    if (moveMtrlBusinessType == Enu_MoveMtrlBusinessType.MoveIn) {
                        string overControlMode = DataEntityExtend.GetDynamicValue<string>(dynamicObject, "OverControlMode", null);
                        if (overControlMode == "2") {
                            moveQty = Math.Min(childMoveQty, childCanMoveQty);
                        } else {
                            moveQty = Math.Min(Math.Min(dynamicValue, childMoveQty), childCanMoveQty);
                        }
                    } else if (moveMtrlBusinessType == Enu_MoveMtrlBusinessType.MoveOut) {
                        moveQty = Math.Min(dynamicValue, childMoveQty);
                    }
                    this.View.Model.SetValue("FMOVEQTY", moveQty, entityDataObject.IndexOf(dynamicObject));
                }
            }
        }

        /// <summary>
        /// Opens the PRD_PPBOM entry list for multi-selection across organisations, showing
        /// approved bills newest first and filtered by GetListFilter. The result depends on the
        /// caller: the order-number field replaces the row at insertRowIndex with drawn rows, while
        /// the move buttons insert matched rows at that index.
        /// </summary>
        private void ShowPPBOMListForm(int curRowIndex, int insertRowIndex, string barItemOrFieldKey)
        {
            if (!this.ValidatePermission()) {
                return;
            }
            ListSelBillShowParameter listSelBillShowParameter = new ListSelBillShowParameter();
            listSelBillShowParameter.FormId = "PRD_PPBOM";
            listSelBillShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            listSelBillShowParameter.ParentPageId = this.View.PageId;
            listSelBillShowParameter.IsShowApproved = true;
            listSelBillShowParameter.IsLookUp = true;
            listSelBillShowParameter.IsIsolationOrg = false;
            listSelBillShowParameter.MultiSelect = true;
            listSelBillShowParameter.ListFilterParameter = new ListRegularFilterParameter {
                Filter = this.GetListFilter(barItemOrFieldKey, curRowIndex),
                OrderBy = " FBILLNO DESC"
            };
            this.View.ShowForm(listSelBillShowParameter, delegate(FormResult result)
            {
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0) {
                    ListSelectedRowCollection listSelectedRowCollection = (ListSelectedRowCollection)result.ReturnData;
                    long num = 0L;
                    // A selection without a positive entry key (a bill picked without an entry) is
                    // rejected with a notice, and nothing changes.
                    if (!long.TryParse(listSelectedRowCollection[0].EntryPrimaryKeyValue, out num) || num <= 0L) {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择生产用料清单的分录", "015078000018906", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                        return;
                    }
                    if (barItemOrFieldKey == "FMOBILLNO") {
                        // The row being edited is deleted first; DrawPPBOM then fills rows from
                        // the chosen entries at that same index. The workshop is refreshed and the
                        // head lock recalculated because the bill now has order rows.
                        this.View.Model.DeleteEntryRow("FEntity", insertRowIndex);
                        MoveMtrlServiceHelper.DrawPPBOM(base.Context, this.View.Model.DataObject, listSelectedRowCollection.GetPKEntryIdValues(), insertRowIndex);
                        this.View.UpdateView("FWORKSHOPID");
                        this.LockBillHeadField();
                    } else {
                        MoveMtrlServiceHelper.DoMoveMtrl(base.Context, this.View.Model.DataObject, listSelectedRowCollection.GetPKEntryIdValues(), insertRowIndex);
                    }
                    // Both branches change the data object directly, so the grid is refreshed and
                    // row alignment reapplied from the model.
                    this.View.UpdateView("FEntity");
                    this.SetRowTypeCellTextAlign();
                }
            });
        }

        /// <summary>
        /// Builds the list filter as concatenated SQL fragments, each starting with a space or AND.
        /// The parts are the issue-type condition, a quantity condition by business and move type,
        /// a material match for move buttons only, an exclusion of entries already on this bill,
        /// and an EXISTS check on the linked order.
        /// </summary>
        private string GetListFilter(string barItemOrFieldKey, int curIndex)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(" FIssueType IN ('{0}','{1}') ", 1, 3);
            Enu_MoveMtrlBusinessType value = (Enu_MoveMtrlBusinessType)MFGBillUtil.GetValue<int>(this.View.Model, "FBUSINESSTYPE", -1, 0, null);
            if (barItemOrFieldKey == "FMOBILLNO") {
                stringBuilder.AppendLine(this.GetQtyFilterForF7Select(value));
            } else {
                stringBuilder.AppendLine(this.GetQtyFilterForMoveMtrl(value));
                stringBuilder.AppendLine(this.GetMtrlFilterForMoveMtrl(curIndex));
            }
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
            // Material-list entries already used by any row are excluded, so the same entry cannot
            // be drawn twice; the "{0}_FENTRYID" pattern gives FEntity_FENTRYID.
            long[] array = (from w in DataEntityExtend.GetDynamicObjectColumnValues<long>(entityDataObject, "PPBOMENTRYID")
            where w > 0L
            select w).Distinct<long>().ToArray<long>();
            if (array.Length != 0) {
                stringBuilder.AppendFormat(" AND {0}_FENTRYID NOT IN ({1})", "FEntity", string.Join<long>(",", array));
            }
            stringBuilder.AppendLine("  AND EXISTS(");
            stringBuilder.AppendLine("            SELECT 1 FROM T_PRD_MO MO INNER JOIN T_PRD_MOENTRY MOE ON MO.FID = MOE.FID");
            stringBuilder.AppendLine("            INNER JOIN T_PRD_MOENTRY_A MOEA  ON MOE.FENTRYID = MOEA.FENTRYID");
            stringBuilder.AppendLine("            WHERE MO.FID=FMOID AND MOE.FENTRYID=FMOENTRYID");
            // The linked order must belong to the bill's production org. The workshop condition is
            // added only when a workshop is set, so a workshop of 0 allows orders from every
            // workshop.
            stringBuilder.AppendFormat("          AND MO.FPRDORGID={0}", MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0L, null));
            long workshopId = MFGBillUtil.GetValue<long>(this.View.Model, "FWORKSHOPID", -1, 0L, null);
            if (workshopId > 0L) {
                stringBuilder.AppendFormat("       AND MOE.FWORKSHOPID={0}", workshopId);
            }
            stringBuilder.AppendFormat("          AND MOE.FISSUSPEND!='1' AND  MOEA.FSTATUS IN ('{0}', '{1}', '{2}')  ", 3, 4, 5);
            stringBuilder.AppendLine("  )");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Quantity condition for the move buttons. Move-out requires
        /// FBASEMUSTQTY-FBASESELPICKEDQTY+FBASEGOODRETURNQTY+FBASEINCDEFECTRETURNQTY to be
        /// positive; any other business type requires positive FBASEWIPQTY.
        /// </summary>
        private string GetQtyFilterForMoveMtrl(Enu_MoveMtrlBusinessType moveMtrlBusinessType)
        {
            string result;
            if (moveMtrlBusinessType == Enu_MoveMtrlBusinessType.MoveOut) {
                result = " AND FBASEMUSTQTY-FBASESELPICKEDQTY+FBASEGOODRETURNQTY+FBASEINCDEFECTRETURNQTY>0";
            } else {
                result = " AND FBASEWIPQTY>0";
            }
            return result;
        }

        /// <summary>
        /// Quantity condition for the order lookup, chosen by the head move-out type for move-out
        /// bills and by the move-in type otherwise. A type not listed in either branch adds no
        /// quantity condition (empty string).
        /// </summary>
        private string GetQtyFilterForF7Select(Enu_MoveMtrlBusinessType moveMtrlBusinessType)
        {
            Enu_MoveMtrlMoveOutType value = (Enu_MoveMtrlMoveOutType)MFGBillUtil.GetValue<int>(this.View.Model, "FMOVEOUTTYPE", -1, 0, null);
            Enu_MoveMtrlMoveInType moveInType = (Enu_MoveMtrlMoveInType)MFGBillUtil.GetValue<int>(this.View.Model, "FMOVEINTYPE", -1, 0, null);
            string result;
            if (moveMtrlBusinessType == Enu_MoveMtrlBusinessType.MoveOut) {
                Enu_MoveMtrlMoveOutType enu_MoveMtrlMoveOutType = value;
                if (enu_MoveMtrlMoveOutType != Enu_MoveMtrlMoveOutType.CLEAR) {
                    if (enu_MoveMtrlMoveOutType != Enu_MoveMtrlMoveOutType.SetMtrlOut) {
                        if (enu_MoveMtrlMoveOutType != Enu_MoveMtrlMoveOutType.QTYCONVERT) {
                            result = "";
                        } else {
                            result = " AND FBASEWIPQTY>0";
                        }
                    } else {
                        result = " AND FBASEPICKEDQTY+FBASEREPICKEDQTY-FBASEGOODRETURNQTY-FBASEINCDEFECTRETURNQTY-FBASEPRCDEFECTRETURNQTY-FBASESCRAPQTY-FBASEMUSTQTY>0";
                    }
                } else {
                    result = " AND FBASEWIPQTY>0";
                }
            } else {
                Enu_MoveMtrlMoveInType enu_MoveMtrlMoveInType = moveInType;
                if (enu_MoveMtrlMoveInType != Enu_MoveMtrlMoveInType.CLEAR) {
                    if (enu_MoveMtrlMoveInType != Enu_MoveMtrlMoveInType.REVERSELOCK) {
                        if (enu_MoveMtrlMoveInType != Enu_MoveMtrlMoveInType.OTHER) {
                            result = "";
                        } else {
                            result = " AND FBASEMUSTQTY-FBASESELPICKEDQTY+FBASEGOODRETURNQTY+FBASEINCDEFECTRETURNQTY>0";
                        }
                    } else {
                        // REVERSELOCK is the only case that selects entries with negative WIP
                        // quantity.
                        result = " AND FBASEWIPQTY<0";
                    }
                } else {
                    result = " AND FBASEMUSTQTY-FBASESELPICKEDQTY+FBASEGOODRETURNQTY+FBASEINCDEFECTRETURNQTY>0";
                }
            }
            return result;
        }

        /// <summary>
        /// Restricts the list to entries that match the current row's material-list entry on
        /// material, auxiliary property, lot, MTO number, stock status, supply org and entrust pick
        /// org, plus BOM and owner under the rules below. If that entry cannot be read, it returns
        /// an empty string and adds no material restriction.
        /// </summary>
        private string GetMtrlFilterForMoveMtrl(int curIndex)
        {
            StringBuilder stringBuilder = new StringBuilder();
            long value = MFGBillUtil.GetValue<long>(this.View.Model, "FPPBOMENTRYID", curIndex, 0L, null);
            List<string> list = new List<string>();
            list.Add("FMaterialID2");
            list.Add("FBomId2");
            list.Add("FAuxPropID");
            list.Add("FLot");
            list.Add("FMTONO");
            list.Add("FStockStatusId");
            list.Add("FSupplyOrg");
            list.Add("FOwnerID");
            list.Add("FEntrustPickOrgId");
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter {
                FormId = "PRD_PPBOM",
                SelectItems = SelectorItemInfo.CreateItems(list.ToArray()),
                FilterClauseWihtKey = string.Format("{0}_FENTRYID = @ppbomEntryId", "FEntity")
            };
            // The current row's PPBOM entry id is passed as a SQL parameter rather than formatted
            // into the query; 0 is used when the row has none.
            SqlParam item = new SqlParam("@ppbomEntryId", KDDbType.Int64, value);
            DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, new List<SqlParam> {
                item
            });
            if (!ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection)) {
                DynamicObject dynamicObject = dynamicObjectCollection.FirstOrDefault<DynamicObject>();
                stringBuilder.AppendFormat(" AND FMaterialID2={0} AND FAUXPROPID={1}", DataEntityExtend.GetDynamicValue<long>(dynamicObject, "FMaterialID2", 0L), DataEntityExtend.GetDynamicValue<long>(dynamicObject, "FAuxPropID", 0L));
                long num = DataEntityExtend.GetDynamicValue<long>(dynamicObject, "FMaterialID2", 0L);
                FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_MATERIAL", true);
                // Only the two inventory-property fields are loaded, which keeps the cached
                // material read small.
                BusinessInfo businessInfo = formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>
                {
                    "FInvPtyId",
                    "FIsEnable"
                });
                DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(base.Context, new object[] {
                    num
                }, businessInfo.GetDynamicObjectType());
                if (!ListUtils.IsEmpty<DynamicObject>(array)) {
                    DynamicObjectCollection dynamicValue = array.FirstOrDefault<DynamicObject>().GetDynamicValue<DynamicObjectCollection>("MaterialInvPty", null);
                    // BOM equality is added only when the material's inventory-property row with
                    // id 10003 is enabled; otherwise entries with any BOM can match.
                    DynamicObject invPropertyRow = (from w in dynamicValue
                    where w.GetDynamicValue("InvPtyId_Id", 0L) == 10003L
                    select w).FirstOrDefault<DynamicObject>();
                    bool invPropertyEnabled = invPropertyRow.GetDynamicValue("IsEnable", false);
                    if (invPropertyEnabled) {
                        stringBuilder.AppendFormat("  AND FBomId2={0}", DataEntityExtend.GetDynamicValue<long>(dynamicObject, "FBomId2", 0L));
                    }
                }
                stringBuilder.AppendFormat(" AND FLOT={0} AND FMTONO='{1}' AND FSTOCKSTATUSID={2} AND FSUPPLYORG={3} AND FEntrustPickOrgId={4} ", new object[] {
                    DataEntityExtend.GetDynamicValue<long>(dynamicObject, "FLot", 0L),
                    (DataEntityExtend.GetDynamicValue<string>(dynamicObject, "FMTONO", null) ?? string.Empty).Replace("'", "''"),
                    DataEntityExtend.GetDynamicValue<long>(dynamicObject, "FStockStatusId", 0L),
                    DataEntityExtend.GetDynamicValue<long>(dynamicObject, "FSupplyOrg", 0L),
                    DataEntityExtend.GetDynamicValue<long>(dynamicObject, "FEntrustPickOrgId", 0L)
                });
                Enu_MoveMtrlEntryRowType curRowType = (Enu_MoveMtrlEntryRowType)MFGBillUtil.GetValue<int>(this.View.Model, "FROWTYPE", curIndex, 0, null);
                long ownerId = DataEntityExtend.GetDynamicValue<long>(dynamicObject, "FOwnerID", 0L);
                // For a move-in row with a positive owner, the owner must match exactly. For other
                // rows, entries with owner 0 or the same owner match.
                if (curRowType == Enu_MoveMtrlEntryRowType.MoveInRow) {
                    if (ownerId > 0L) {
                        stringBuilder.AppendFormat(" AND FOWNERID={0}", ownerId);
                    }
                } else {
                    stringBuilder.AppendFormat(" AND (FOWNERID=0 OR FOWNERID={0}) ", ownerId);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns whether the action may continue. It returns false and shows an error only when
        /// the set quantity is 0 and the bill is a move-out with QTYCONVERT or a move-in with
        /// OTHER.
        /// </summary>
        private bool CanMoveSetQtyBeZero()
        {
            bool result = true;
            Enu_MoveMtrlBusinessType value = (Enu_MoveMtrlBusinessType)MFGBillUtil.GetValue<int>(this.View.Model, "FBUSINESSTYPE", -1, 0, null);
            Enu_MoveMtrlMoveOutType moveOutType = (Enu_MoveMtrlMoveOutType)MFGBillUtil.GetValue<int>(this.View.Model, "FMOVEOUTTYPE", -1, 0, null);
            Enu_MoveMtrlMoveInType moveInTypeOfBill = (Enu_MoveMtrlMoveInType)MFGBillUtil.GetValue<int>(this.View.Model, "FMOVEINTYPE", -1, 0, null);
            if (MFGBillUtil.GetValue<decimal>(this.View.Model, "FMOVESETQTY", -1, default(decimal), null) == 0m) {
                if ((value == Enu_MoveMtrlBusinessType.MoveOut && moveOutType == Enu_MoveMtrlMoveOutType.QTYCONVERT) || (value == Enu_MoveMtrlBusinessType.MoveIn && moveInTypeOfBill == Enu_MoveMtrlMoveInType.OTHER)) {
                    result = false;
                    this.View.ShowErrMessage(ResManager.LoadKDString("当业务类型转出（或转入），转出（或转入）类型为“成套转出（或转入）”时，挪料套数不能为0！", "015078000018907", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the material-list entry of the given row in the FPPBOMPanel container. Both ids
        /// are read as strings with "0" as the default.
        /// </summary>
        private void ShowPPbomTabView(int row)
        {
            string value = MFGBillUtil.GetValue<string>(this.View.Model, "FPPBOMID", row, "0", null);
            string rowPpbomEntryId = MFGBillUtil.GetValue<string>(this.View.Model, "FPPBOMENTRYID", row, "0", null);
            // If the panel page still exists, it is sent a custom event carrying "fid,entryid";
            // for example, bill 5 and entry 7 send "5,7". This refreshes the panel without opening
            // a new page.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.childViewPageId)) {
                IDynamicFormView view = this.View.GetView(this.childViewPageId);
                if (view != null) {
                    (view as IDynamicFormViewService).CustomEvents(this.View.PageId, "PRD_MOVEMTRL", value + "," + rowPpbomEntryId);
                    this.View.SendDynamicFormAction(view);
                    return;
                }
            }
            BillShowParameter billShowParameter = new BillShowParameter();
            billShowParameter.FormId = "PRD_PPBOMEntryForMoveMtrl";
            billShowParameter.ParentPageId = this.View.PageId;
            // A new page id is stored before the form opens, so the next call finds this page and
            // reuses it.
            this.childViewPageId = SequentialGuid.NewGuid().ToString();
            billShowParameter.PageId = this.childViewPageId;
            billShowParameter.OpenStyle.TagetKey = "FPPBOMPanel";
            billShowParameter.OpenStyle.ShowType = ShowType.InContainer;
            billShowParameter.CustomParams.Add("ppbomFid", value);
            billShowParameter.CustomParams.Add("ppbomEntryId", rowPpbomEntryId);
            billShowParameter.CustomParams.Add("showbeforesave", "1");
            this.View.ShowForm(billShowParameter);
        }

        /// <summary>
        /// Opens the current row's material-list bill in view mode. It shows an error when the row
        /// has no PPBOM id and does nothing when no row is current.
        /// </summary>
        private void ViewPPBOMBill()
        {
            int entryCurrentRowIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
            if (entryCurrentRowIndex >= 0) {
                long value = MFGBillUtil.GetValue<long>(this.View.Model, "FPPBOMID", entryCurrentRowIndex, 0L, null);
                if (value > 0L) {
                    BillShowParameter billShowParameter = new BillShowParameter();
                    billShowParameter.FormId = "PRD_PPBOM";
                    billShowParameter.ParentPageId = this.View.PageId;
                    billShowParameter.MultiSelect = false;
                    billShowParameter.Status = OperationStatus.VIEW;
                    billShowParameter.PKey = value.ToString();
                    billShowParameter.CustomParams["INVALIDTIP"] = ResManager.LoadKDString("生产用料清单", "015078000002364", SubSystemType.MFG, new object[0]);
                    billShowParameter.CustomParams["DEFAULTEDITED"] = "true";
                    billShowParameter.CustomParams["ISFROMMOVIEW"] = "true";
                    if (!string.IsNullOrWhiteSpace(billShowParameter.PKey)) {
                        BusinessUtils.ShowBillForm(this.View, billShowParameter, null, null);
                    }
                } else {
                    this.View.ShowErrMessage(ResManager.LoadKDString("所选择的的行没有录入生产订单。", "015078000018908", SubSystemType.MFG, new object[0]), Consts.ERROR_TITLE, MessageBoxType.Notice);
                }
            }
        }

        /// <summary>
        /// Runs the month-end move as a background task after the permission check. The grid is
        /// emptied first. The task receives the bill data, the end of the bill date's day, the
        /// workshop and the production org, and the grid is refreshed only when the task succeeds.
        /// </summary>
        private void MonAutoBatchMoveMtrl()
        {
            if (!this.ValidatePermission()) {
                return;
            }
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
            // All current rows are cleared before the task starts; the task receives the same data
            // object, so the rows it produces replace them.
            entityDataObject.Clear();
            this.View.UpdateView("FEntity");
            MonBatchMoveMtrlOption monBatchMoveMtrlOption = new MonBatchMoveMtrlOption();
            DynamicObject dataObject = this.View.Model.DataObject;
            monBatchMoveMtrlOption.billData = dataObject;
            monBatchMoveMtrlOption.billDate = DateTimeFormatUtils.EndDateTimeOfDay(dataObject.GetDynamicValue("Date", default(DateTime)));
            monBatchMoveMtrlOption.workShopIds = dataObject.GetDynamicValue<long>("WORKSHOPID_Id", 0L);
            monBatchMoveMtrlOption.prdOrgId = dataObject.GetDynamicValue<long>("PrdOrgId_Id", 0L);
            TaskProxyItem taskProxyItem = new TaskProxyItem();
            List<object> list = new List<object>();
            list.Add(base.Context);
            list.Add(monBatchMoveMtrlOption);
            list.Add(taskProxyItem.TaskId);
            // The task id goes in as the last parameter so the server method can report progress
            // to the loading form, which queries it at an interval of 1.
            taskProxyItem.Parameters = list.ToArray();
            taskProxyItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MoveMtrlService,IxbeNo.MFG.PRD.App.Core";
            taskProxyItem.MethodName = "MoAutoMoveMtrl";
            taskProxyItem.ProgressQueryInterval = 1;
            taskProxyItem.Title = ResManager.LoadKDString("月末挪料", "015078000021401", SubSystemType.MFG, new object[0]);
            FormUtils.ShowLoadingForm(this.View, taskProxyItem, null, true, delegate(IOperationResult op)
            {
                // The form may close while the task runs, so the callback first checks that the
                // view still exists.
                if (ObjectUtils.IsNullOrEmpty(this.View)) {
                    return;
                }
                if (op.IsSuccess && !ObjectUtils.IsNullOrEmpty(this.View)) {
                    this.View.UpdateView("FEntity");
                    this.SetRowTypeCellTextAlign();
                }
            });
        }

        /// <summary>
        /// Creates pick and return bills from the move bill in a background task. The dictionary is
        /// passed among the task parameters, and the success callback reads it, so the service
        /// returns move entry id → (bill id, bill number, entry seq) through it.
        /// </summary>
        private void BuildTargetBills()
        {
            Dictionary<long, Tuple<long, string, string>> moveEntryToTargetBill = new Dictionary<long, Tuple<long, string, string>>();
            TaskProxyItem taskProxyItem = new TaskProxyItem();
            List<object> list = new List<object>();
            list.Add(base.Context);
            list.Add(this.View.Model.DataObject);
            list.Add(moveEntryToTargetBill);
            list.Add(taskProxyItem.TaskId);
            taskProxyItem.Parameters = list.ToArray();
            taskProxyItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MoveMtrlService,IxbeNo.MFG.PRD.App.Core";
            taskProxyItem.MethodName = "BuildTargetBills";
            taskProxyItem.ProgressQueryInterval = 1;
            taskProxyItem.Title = ResManager.LoadKDString("生产挪料单-[生成]操作", "015078000018909", SubSystemType.MFG, new object[0]);
            FormUtils.ShowLoadingForm(this.View, taskProxyItem, null, true, delegate(IOperationResult op)
            {
                // The numbers are written into the rows and saved only on success; a failed task
                // leaves the bill unchanged.
                if (op.IsSuccess) {
                    this.FillTargetBillNoForMoveEntry(moveEntryToTargetBill);
                    this.SaveReWriteResult();
                }
            });
        }

        /// <summary>
        /// Copies each move entry's target bill id, number and entry seq into its row. ROWTYPE 1
        /// rows get the return fields and all other rows the pick fields. Rows without a key in the
        /// dictionary keep their values.
        /// </summary>
        private void FillTargetBillNoForMoveEntry(Dictionary<long, Tuple<long, string, string>> moveEntryToTargetBill)
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
            foreach (DynamicObject dynamicObject in entityDataObject) {
                long dynamicValue = DataEntityExtend.GetDynamicValue<long>(dynamicObject, "id", 0L);
                Tuple<long, string, string> tuple;
                if (moveEntryToTargetBill.TryGetValue(dynamicValue, out tuple)) {
                    if (DataEntityExtend.GetDynamicValue<int>(dynamicObject, "ROWTYPE", 0) == 1) {
                        // Values are written straight into the row objects rather than through the
                        // model's SetValue; SaveReWriteResult then persists them.
                        DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "RETURNMTRLID", tuple.Item1);
                        DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "RETURNBILLNO", tuple.Item2);
                        DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "RETURNENTRYSEQ", tuple.Item3);
                    } else {
                        DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "PICKMTRLID", tuple.Item1);
                        DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "PICKBILLNO", tuple.Item2);
                        DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "PICKENTRYSEQ", tuple.Item3);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the bills created by build for this bill's primary key in a background task. On
        /// success it blanks every row's pick and return references and saves.
        /// </summary>
        private void DeleteTargetBills()
        {
            object pkvalue = this.View.Model.GetPKValue();
            TaskProxyItem taskProxyItem = new TaskProxyItem();
            List<object> list = new List<object>();
            list.Add(base.Context);
            list.Add(pkvalue);
            list.Add(taskProxyItem.TaskId);
            taskProxyItem.Parameters = list.ToArray();
            taskProxyItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MoveMtrlService,IxbeNo.MFG.PRD.App.Core";
            taskProxyItem.MethodName = "DeleteTargetBills";
            taskProxyItem.ProgressQueryInterval = 1;
            taskProxyItem.Title = ResManager.LoadKDString("生产挪料单-[反生成]操作", "015078000018910", SubSystemType.MFG, new object[0]);
            FormUtils.ShowLoadingForm(this.View, taskProxyItem, null, true, delegate(IOperationResult op)
            {
                if (op.IsSuccess) {
                    this.ClearTargetBillNo();
                    this.SaveReWriteResult();
                }
            });
        }

        /// <summary>
        /// Blanks every row's pick and return links (ids set to 0, numbers and seqs to empty
        /// strings), which puts the bill back into the state LockMainBarItem treats as not yet
        /// built.
        /// </summary>
        private void ClearTargetBillNo()
        {
            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
            foreach (DynamicObject dynamicObject in entityDataObject) {
                DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "PICKBILLNO", "");
                DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "RETURNBILLNO", "");
                DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "PICKMTRLID", 0);
                DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "RETURNMTRLID", 0);
                DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "PICKENTRYSEQ", "");
                DataEntityExtend.SetDynamicObjectItemValue(dynamicObject, "RETURNENTRYSEQ", "");
            }
        }

        /// <summary>
        /// Saves the written-back bill numbers with warnings ignored, validation info not thrown
        /// and the validate flag off, so these link fields can be stored without the normal save
        /// checks.
        /// </summary>
        private void SaveReWriteResult()
        {
            OperateOption operateOption = OperateOption.Create();
            OperateOptionUtils.SetIgnoreWarning(operateOption, true);
            OperateOptionUtils.SetIsThrowValidationInfo(operateOption, false);
            OperateOptionUtils.SetValidateFlag(operateOption, false);
            this.View.Model.Save(operateOption);
        }

        /// <summary>
        /// Checks the PRD_PPBOM permission item before any material-list or month-end window opens.
        /// Without it, a notice is shown and false is returned, so the caller stops.
        /// </summary>
        private bool ValidatePermission()
        {
            bool hasPermission = true;
            hasPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_PPBOM", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!hasPermission) {
                this.View.ShowMessage(ResManager.LoadKDString("没有生产订单的“查看”权限！", "015078000018911", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                hasPermission = false;
            }
            return hasPermission;
        }

        private List<NetworkCtrlResult> NetworkCtrlResults { get; set; }

        private bool DoStartBomNetworkCtrl(bool isAdit)
        {
            this.NetworkCtrlResults = new List<NetworkCtrlResult>();
            return true;
        }

        /// <summary>
        /// Returns the ids of order bill types with FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A' whose
        /// bill-type parameters have IsOperPickMtrl set. Each type's parameters are loaded one by
        /// one, and an empty query gives an empty list.
        /// </summary>
        protected virtual List<string> GetOptPickBillTypeIds()
        {
            string sql = "SELECT FBILLTYPEID from T_BAS_BILLTYPE WHERE FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND FBILLFORMID = 'PRD_MO'";
            DynamicObjectCollection source = DBServiceHelper.ExecuteDynamicObject(base.Context, sql, null, null, CommandType.Text, new SqlParam[0]);
            List<string> list = (from c in source
            select (string)c["FBILLTYPEID"]).ToList<string>();
            List<string> pickMtrlBillTypes = new List<string>();
            FormMetadata formMetadata = MetaDataServiceHelper.Load(base.Context, "PRD_MO", true) as FormMetadata;
            string billTypePara = formMetadata.BusinessInfo.GetForm().BillTypePara;
            DynamicObject dynamicObject = null;
            foreach (string text in list) {
                dynamicObject = BusinessDataServiceHelper.LoadBillTypePara(base.Context, billTypePara, text, true);
                // Convert.ToBoolean returns false for a null value, so a type without the
                // parameter is left out.
                if (Convert.ToBoolean(dynamicObject["IsOperPickMtrl"])) {
                    pickMtrlBillTypes.Add(text);
                }
            }
            return pickMtrlBillTypes;
        }

        /// <summary>
        /// Page id of the embedded material-list panel. It is empty until ShowPPbomTabView first
        /// opens the panel and is then reused for every later row.
        /// </summary>
        private string childViewPageId = "";
    }
}
