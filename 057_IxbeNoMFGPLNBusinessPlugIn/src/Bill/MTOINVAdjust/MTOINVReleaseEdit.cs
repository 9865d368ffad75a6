/*
 * Fills the release bill's FEntity with MTO inventory rows in two ways. The tbReFresh button
 * clears FEntity and FXTEntity and asks the service for rows that match the header filters, while
 * tbNewInvRow opens a modal selection form and keeps the rows the user returns. Both paths build
 * the same MTOINVOption from the header and end in AppendInvEntrys, which lets the service add
 * serial numbers, appends the rows with continuing Seq values and then loads extended inventory
 * fields for just the new rows. FAVBQty edits are capped at the row's FQty, and the FXTBillNO cell
 * opens the linked stock status conversion bill.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.MTOINVAdjust
{
    /// <summary>
    /// 描述 MTO库存释放-表单
    /// </summary>
    [Description("MTO库存释放 - 表单")]
    public class MTOINVReleaseEdit : MTOINVBaseEdit
    {
        /// <summary>
        /// Only FAVBQty gets the base FQty cap; every other key passes through unchanged.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FAVBQty":
                    this.BeforeAvbQtyUpdate(e);
                    break;
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // 关联物料库存按钮
                case "tbReFresh":
                    // Re-queries inventory from scratch using the current header filters.
                    this.GetFeelMtoInvInfos();
                    break;
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                // 查看库存
                case "tbNewInvRow":
                    // Adds the rows picked in a selection dialog to the existing ones instead of
                    // replacing them.
                    this.ShowMTOINVSelEntity();
                    break;
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Only the status conversion entry has a bill link here; its XTBillId is opened in
            // view mode.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FXTBillNO"))
            {
                var entity = this.Model.DataObject["XTEntity"] as DynamicObjectCollection;
                var row = entity[e.Row];
                var billId = row.GetDynamicValue<string>("XTBillId");
                this.ShowBizBill("STK_StatusConvert", billId);
            }
        }

        public override void AfterSave(AfterSaveEventArgs e)
        {
            base.AfterSave(e);

            // Redraws the status conversion entry so that the data held after saving shows.
            this.View.UpdateView("FXTEntity");
        }

        /// <summary>
        /// Both entries are emptied first, so a refresh replaces earlier rows. If the service
        /// returns nothing, or a result that is not a DynamicObject sequence, both entries stay
        /// empty.
        /// </summary>
        private void GetFeelMtoInvInfos()
        {
            this.View.Model.DeleteEntryData("FEntity");
            this.View.Model.DeleteEntryData("FXTEntity");
            // The option is built once and passed on, so AppendInvEntrys need not rebuild it from
            // the header.
            var mtoInvOption = this.BuildMTOINVOption();
            var result = MTOINVAdjustServiceHelper.GetFeelMtoInvInfos(this.Context, mtoInvOption);
            var invInfos = result.FuncResult as IEnumerable<DynamicObject>;
            if (ListUtils.IsEmpty(invInfos))
            {
                return;
            }
            this.AppendInvEntrys(invInfos, mtoInvOption);
        }

        /// <summary>
        /// The modal form receives the header filters under the key ParentMTOINVOption. Its
        /// callback runs when the form closes, and a null or empty ReturnData adds no rows.
        /// </summary>
        private void ShowMTOINVSelEntity()
        {
            var parentMtoInvOption = this.BuildMTOINVOption();
            var dynamicFormShowParameter = new DynamicFormShowParameter
            {
                FormId = "PLN_MTOINVSelEntity",
                ParentPageId = this.View.PageId
            };
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Modal;
            dynamicFormShowParameter.CustomComplexParams.Add("ParentMTOINVOption", parentMtoInvOption);
            this.View.ShowForm(dynamicFormShowParameter, new Action<FormResult>(result =>
            {
                var selEntrys = result.ReturnData as IEnumerable<DynamicObject>;
                if (!ListUtils.IsEmpty(selEntrys))
                {
                    // No option is passed, so AppendInvEntrys builds one from the header as it
                    // stands when the dialog closes.
                    var invEntrys = this.ConvertToEntrys(selEntrys);
                    this.AppendInvEntrys(invEntrys);
                }
            }));
        }

        /// <summary>
        /// Reads the filters from the header: the MTO number range plus three multi-select lists,
        /// whose elements carry the chosen object under the same property name as the list. Empty
        /// references are skipped; for example, two materials chosen with one left blank adds one
        /// id. Stock organizations add their Id, while materials and stocks add msterID. The
        /// release form metadata is loaded on every call.
        /// </summary>
        protected virtual MTOINVOption BuildMTOINVOption()
        {
            MTOINVOption mtoInvOption = new MTOINVOption();
            mtoInvOption.MtoInvFormMetaData = MetaDataServiceHelper.Load(this.Context, "PLN_MTOINVRelease", true) as FormMetadata;
            DynamicObject mtoInvData = this.View.Model.DataObject;
            mtoInvOption.MtoInvData = mtoInvData;
            mtoInvOption.BeginMtoNo = mtoInvData.GetDynamicValue<string>("BeginMtoNo");
            mtoInvOption.EndMtoNo = mtoInvData.GetDynamicValue<string>("EndMtoNo");
            DynamicObjectCollection stockOrgIds = mtoInvData.GetDynamicValue<DynamicObjectCollection>("StockOrgIds");
            if (!ListUtils.IsEmpty(stockOrgIds))
            {
                foreach (var dynamicObject in stockOrgIds)
                {
                    var stockOrg = dynamicObject.GetDynamicValue<DynamicObject>("StockOrgIds");
                    if (stockOrg is null)
                    {
                        continue;
                    }
                    mtoInvOption.StockOrgIds.Add(stockOrg.GetDynamicValue<long>("Id"));
                }
            }
            DynamicObjectCollection mtrlMasterIds = mtoInvData.GetDynamicValue<DynamicObjectCollection>("MaterialIds");
            if (!ListUtils.IsEmpty(mtrlMasterIds))
            {
                foreach (var dynamicObject in mtrlMasterIds)
                {
                    var mtrlMaster = dynamicObject.GetDynamicValue<DynamicObject>("MaterialIds");
                    if (mtrlMaster is null)
                    {
                        continue;
                    }
                    mtoInvOption.MtrlMasterIds.Add(mtrlMaster.GetDynamicValue<long>("msterID"));
                }
            }
            DynamicObjectCollection stockMasterIds = mtoInvData.GetDynamicValue<DynamicObjectCollection>("StockIds");
            if (!ListUtils.IsEmpty(stockMasterIds))
            {
                foreach (var dynamicObject in stockMasterIds)
                {
                    var stockMaster = dynamicObject.GetDynamicValue<DynamicObject>("StockIds");
                    if (stockMaster is null)
                    {
                        continue;
                    }
                    mtoInvOption.StockMasterIds.Add(stockMaster.GetDynamicValue<long>("msterID"));
                }
            }
            return mtoInvOption;
        }

        /// <summary>
        /// Turns inventory rows into FEntity rows, lets the service attach serial numbers, then
        /// appends what the service returns. When no option is given, one is rebuilt from the
        /// header.
        /// </summary>
        private void AppendInvEntrys(IEnumerable<DynamicObject> mtoInvInfos, MTOINVOption mtoInvOption = null)
        {
            if (ListUtils.IsEmpty(mtoInvInfos))
            {
                return;
            }
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            // objectCol is the bill's own entry collection, so adding to it changes the bill data
            // directly.
            DynamicObjectCollection objectCol = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            List<DynamicObject> invEntrys = new List<DynamicObject>();
            foreach (var invInfo in mtoInvInfos)
            {
                // Each row is rebuilt as an FEntity-typed object with property values copied from
                // the source row.
                DynamicObject newRow = new DynamicObject(entity.DynamicObjectType);
                newRow.CopyPropertyValues(invInfo);
                invEntrys.Add(newRow);
            }
            if (ObjectUtils.IsNullOrEmpty(mtoInvOption))
            {
                mtoInvOption = this.BuildMTOINVOption();
            }
            int invRowCnt;
            // Only the rows the service returns are appended. An empty result adds nothing, but
            // the grid is still redrawn.
            var mtoInvSNNos = MTOINVAdjustServiceHelper.AppendSerialNos(this.Context, invEntrys, mtoInvOption);
            if (!ListUtils.IsEmpty(mtoInvSNNos))
            {
                // Seq continues from the current row count; for example, with 3 rows present, two
                // new rows get Seq 4 and 5.
                invRowCnt = objectCol.Count;
                List<int> rowIndexs = new List<int>();
                foreach (var mtoInvSNNo in mtoInvSNNos)
                {
                    objectCol.Add(mtoInvSNNo);
                    mtoInvSNNo["Seq"] = ++invRowCnt;
                    // The indexes of the appended rows are gathered so that extended fields are
                    // loaded only for these rows.
                    var invRowIndex = objectCol.IndexOf(mtoInvSNNo);
                    rowIndexs.Add(invRowIndex);
                }
                this.LoadEntityInvProperty(rowIndexs);
            }
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// Copies a fixed set of fields by name from the selected rows into new FEntity rows.
        /// Fields not listed keep their defaults, and an empty selection yields an empty list.
        /// </summary>
        private IEnumerable<DynamicObject> ConvertToEntrys(IEnumerable<DynamicObject> selEntrys)
        {
            List<DynamicObject> invEntrys = new List<DynamicObject> { };
            if (ListUtils.IsEmpty(selEntrys))
            {
                return invEntrys;
            }
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            foreach (var selEntry in selEntrys)
            {
                DynamicObject newRow = new DynamicObject(entity.DynamicObjectType);
                newRow["IsSelected"] = selEntry["IsSelected"];
                newRow["MaterialId_Id"] = selEntry["MaterialId_Id"];
                newRow["StockId_Id"] = selEntry["StockId_Id"];
                newRow["StockLocId_Id"] = selEntry["StockLocId_Id"];
                newRow["Lot_Id"] = selEntry["Lot_Id"];
                newRow["Lot_Text"] = selEntry["Lot_Text"];
                newRow["MtoNo"] = selEntry["MtoNo"];
                newRow["BomId_Id"] = selEntry["BomId_Id"];
                newRow["AuxPropId_Id"] = selEntry["AuxPropId_Id"];
                newRow["StockUnitId_Id"] = selEntry["StockUnitId_Id"];
                newRow["Qty"] = selEntry["Qty"];
                newRow["AVBQty"] = selEntry["AVBQty"];
                newRow["StockStatusId_Id"] = selEntry["StockStatusId_Id"];
                newRow["StockOrgId_Id"] = selEntry["StockOrgId_Id"];
                newRow["OwnerTypeId"] = selEntry["OwnerTypeId"];
                newRow["OwnerId_Id"] = selEntry["OwnerId_Id"];
                newRow["BaseUnitId_Id"] = selEntry["BaseUnitId_Id"];
                newRow["BaseQty"] = selEntry["BaseQty"];
                newRow["SecUnitId_Id"] = selEntry["SecUnitId_Id"];
                newRow["SecQty"] = selEntry["SecQty"];
                newRow["InvId"] = selEntry["InvId"];
                newRow["BaseAVBQty"] = selEntry["BaseAVBQty"];
                newRow["InvId"] = selEntry["InvId"];
                newRow["InvFormId_Id"] = selEntry["InvFormId_Id"];
                //序列号
                newRow["SNUnitID_Id"] = selEntry["SNUnitID_Id"];
                newRow["SNQty"] = selEntry["SNQty"];
                invEntrys.Add(newRow);
            }
            // Loads the referenced objects for the copied _Id values, so the new rows carry full
            // reference data rather than bare ids.
            DBServiceHelper.LoadReferenceObject(this.View.Context, invEntrys.ToArray(), entity.DynamicObjectType, false);
            return invEntrys;
        }

        /// <summary>
        /// Does nothing without a view, without form operations, or when no operation is named
        /// EntityInvFieldMaps (matched ignoring case). Otherwise it hands the bill data and the new
        /// row indexes to the service that maps extended inventory fields into FEntity.
        /// </summary>
        protected virtual void LoadEntityInvProperty(List<int> rowIndexs)
        {
            if (ObjectUtils.IsNullOrEmpty(this.View) ||
                ListUtils.IsEmpty(this.View.BusinessInfo.GetForm().FormOperations))
            {
                return;
            }
            var formOp = this.View.BusinessInfo.GetForm().FormOperations
                .Where(w => StringUtils.EqualsIgnoreCase(w.Operation, "EntityInvFieldMaps"))
                .FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(formOp))
            {
                return;
            }
            ExtFieldMapOption extFieldMapOption = new ExtFieldMapOption();
            extFieldMapOption.FormId = "PLN_MTOINVRelease";
            extFieldMapOption.EntryKey = "FEntity";
            extFieldMapOption.EntryProp = "Entity";
            extFieldMapOption.OperationNumber = "EntityInvFieldMaps";
            // The service is pointed at each row's FInvFormId and FInvId fields, which
            // ConvertToEntrys fills from the selected rows' InvFormId and InvId.
            extFieldMapOption.BillFormIdKey = "FInvFormId";
            extFieldMapOption.BillInterIdKey = "FInvId";
            extFieldMapOption.Data = this.View.Model.DataObject;
            extFieldMapOption.rowIndexs = rowIndexs;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.View.Context, extFieldMapOption);
        }
    }
}
