/*
 * Handles production report form events for picking a production order on an entry row, building
 * lookup filters for the serial, material and BOM fields, filling chosen serial numbers, and
 * tidying rows copied in the main entry. When a number is typed into a field,
 * BeforeSetItemValueByNumber asks GetF7AndSetNumberEvent for an extra filter. For the order number
 * fields it opens the order list instead, and the chosen entry then flows through SetReturnValue
 * and LoadMobillReferenceData into the row. The permission result is cached in
 * IsValidatedPermission and shared by every list opening of this form instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.PRD.Common.Core;
using IxbeNo.MFG.ServiceHelper.ENG;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产报告单 表单插件
    /// </summary>
    public partial class PRDReportBillEdit : BaseControlEdit
    {
        /// <summary>
        /// Null means the permission has not been checked yet. Once ValidatePermission stores true
        /// or false, the server check is not repeated for this plugin instance.
        /// </summary>
        private bool? IsValidatedPermission = null;
        /// <summary>
        /// 选完序列号后的处理
        /// </summary>
        /// <param name="selectSerialNos"></param>
        /// <param name="mainEntry"></param>
        /// <param name="rowIndex"></param>
        private void FillSerialNosAfterSelectReturn(List<string> selectSerialNos, DynamicObject mainEntry, int rowIndex)
        {
            // Numbers already on the row are removed from selectSerialNos first, which changes the
            // caller's list. For example, with [A,B,C] chosen and existing rows [B, blank], only A
            // and C go on to be placed.
            DynamicObjectCollection mainSerials = mainEntry.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity");
            if (!mainSerials.IsEmpty())
            {
                var eq = mainSerials.Where(en => !en.GetDynamicValue<string>("SerialNo").IsNullOrEmptyOrWhiteSpace()).Select(en => en.GetDynamicValue<string>("SerialNo")).ToList();
                if (!eq.IsEmpty())
                {
                    eq.ForEach(item => selectSerialNos.Remove(item));
                }
            }
            // Nothing is written, and the grid is not refreshed, when every chosen number was
            // already present.
            if (selectSerialNos.IsEmpty())
            {
                return;
            }
            foreach (var item in selectSerialNos)
            {
                // Blank rows are looked up again on each pass, so each number goes to the first
                // row that is still blank at that moment.
                var blanks = mainSerials.Where(en => en.GetDynamicValue<string>("SerialNo").IsNullOrEmptyOrWhiteSpace()).ToList();
                if (blanks.IsEmpty())
                {
                    // With no blank row left, a row is appended and written at count − 1. For
                    // example, 3 rows become 4 and the value goes to index 3.
                    this.View.Model.CreateNewEntryRow("FSerialSubEntity");
                    var newIdx = this.View.Model.GetEntryRowCount("FSerialSubEntity");
                    this.View.Model.SetValue("FSerialNo", item, newIdx - 1);
                }
                else
                {
                    var pos = mainSerials.IndexOf(blanks.FirstOrDefault());
                    this.View.Model.SetValue("FSerialNo", item, pos);
                }
            }
            // The sub-entry grid is refreshed once, after all values are written.
            this.View.UpdateView("FSerialSubEntity");
        }

        /// <summary>
        /// 在转换序列号字段值前触发，用于动态赋值字段的过滤条件，私有方法，详细描述： 1.取字段所属主/ 子实体; 2.调用动态赋值类的取行过滤条件方法
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // The out parameter always replaces this starting value. Only the filter built for
            // this field key is ANDed onto e.Filter, and an empty or blank result leaves e.Filter
            // as it was.
            string filter = e.Filter;
            this.GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row, out filter);
            if (!string.IsNullOrWhiteSpace(filter))
            {
                e.Filter = base.SqlAppendAnd(e.Filter, filter);
            }
        }

        /// <summary>
        /// 复制行事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCopyRow(AfterCopyRowEventArgs e)
        {
            base.AfterCopyRow(e);
            // Only rows copied in the main entry are handled. The QAIP value is carried over
            // before the order and source fields are cleared.
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity"))
            {
                SetQAIPLabel(e);
                SetMoOrSrcBillFieldValue(e);
            }
        }

        /// <summary>
        /// 获取F7过滤条件和设置单据变化联动显示属性 
        /// </summary>
        private bool GetF7AndSetNumberEvent(string fieldKey, int row, out string filter)
        {
            // Returns true only for the two order number fields. For those, the filter is then
            // forced to " 1 = 0 ", so a typed number matches no row and the value can only come
            // from the list opened by ShowMoListForm.
            bool isSetReturnValue = false;
            filter = null;
            switch (fieldKey)
            {
                case "FSerialId":
                    filter = GetSNFilter();
                    break;
                case "FMoBillNo":
                case "FProxyMoBillNo":
                    isSetReturnValue = true;
                    this.ShowMoListForm(row);
                    break;
                case "FMaterialId":
                    {
                        // 非来源于计划订单的数据，料品必须为联副产品
                        long prdOrgId = this.Model.DataObject["PrdOrgId_Id"].ConvertTo<long>(0);
                        // A row with a source entry id above zero gets no extra filter. Any other
                        // row is limited to co-product or by-product materials (FIsCoby='1') that
                        // also exist in the header production org. For example, org 100 adds
                        // "TM.FUSEORGID = 100".
                        if (this.View.Model.GetValue<long>("FSrcEntryId", row) > 0)
                        {
                           break;
                        }
                        filter = $" FIsCoby='1' AND EXISTS(SELECT 1 FROM T_BD_MATERIAL TM WHERE TM.FMASTERID = T0.FMASTERID AND TM.FUSEORGID = {prdOrgId}) ";
                        break;
                    }
                case "FBomId":
                    // GetBomFilterSql always returns false, so the BOM filter it builds is kept
                    // rather than replaced by " 1 = 0 ".
                    isSetReturnValue = GetBomFilterSql(row, out filter);
                    break;
                default:
                    break;
            }
            if (isSetReturnValue)
            {
                filter = " 1 = 0 ";
            }
            return isSetReturnValue;
        }
        /// <summary>
        /// 显示生产订单列表
        /// </summary>
        /// <param name="row"></param>
        private void ShowMoListForm(int row)
        {
            // Material and production org must both be set on the row, and the view permission
            // must pass, before the list opens. Each failure shows a message and returns without
            // opening it.
            var materialId = this.View.Model.GetValue<long>("FMaterialId", row, 0);
            if (materialId <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择物料", "015078000002331", SubSystemType.MFG)); return;
            }
            var prdorgId = this.View.Model.GetValue<long>("FPrdOrgId", row, 0);
            if (prdorgId <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择生产组织", "015078000002332", SubSystemType.MFG)); return;
            }
            if (!this.ValidatePermission())
            {
                return;
            }
            // The list shows production orders of the row's org, with fixed product type, status,
            // document and cancel conditions. Orders whose material equals the row's material are
            // left out, and the list is sorted by bill number descending.
            var listShowParameter = new ListSelBillShowParameter
            {
                FormId = "PRD_MO",
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = this.View.PageId,
                IsShowApproved = true,
                IsLookUp = true,
                UseOrgId = prdorgId,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = $" FProductType='1' AND FDocumentStatus = 'C' AND FCancelStatus = 'A' AND FIsSuspend ='0' AND FStatus in ('4','5') AND FMaterialId != {materialId} ",
                    OrderBy = " FBILLNO DESC "
                }
            };
            // A workshop set on the header narrows the list to that workshop.
            var workshopId = this.View.Model.DataObject.GetDynamicObjectItemValue<long>("WorkshopId_Id");
            if (workshopId != 0)
            {
                listShowParameter.ListFilterParameter.Filter += $" AND FWORKSHOPID ={workshopId} ";
            }

            // If a bill type mapping from the production order to this report gives any source
            // types for the current bill type, only those types are listed.
            List<string> srcTypes = this.GetSourceBillTypeIdByBillTypeMap("PRD_MO", "PRD_MORPT", this.View.Model.DataObject.GetDynamicValue<string>("BillType_Id", null));
            if (!srcTypes.IsEmpty())
            {
                listShowParameter.ListFilterParameter.Filter += $" AND FBILLTYPE in ('{string.Join("','", srcTypes)}')";
            }
         
            // The callback runs when the list closes, and only acts when at least one row was
            // picked. isMainProduct is passed as false, so SetReturnValue takes the entry-key
            // branch.
            this.View.ShowForm(listShowParameter, delegate (FormResult result)
            {
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection returnData = (ListSelectedRowCollection)result.ReturnData;                    
                    bool isMainProduct = false;

                    this.SetReturnValue(returnData, row, isMainProduct);
                }
            });
        }

        /// <summary>
        /// 验证生产订单查看权限
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            // The first call asks the server. Later calls reuse the cached result, and a message
            // is shown each time it is false.
            if (!IsValidatedPermission.HasValue)
            {
                IsValidatedPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
            }
            var perRet = Convert.ToBoolean(IsValidatedPermission);
            if (!perRet)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！", "015078000002334", SubSystemType.MFG));
            }
            return perRet;
        }

        /// <summary>
        /// isMainProduct decides which key of the first selected row must parse as a positive long:
        /// the bill key or the entry key. If it does not, a message is shown and nothing is
        /// written. Every selected entry id is loaded, but only the first row's values are written
        /// into the target row.
        /// </summary>
        private void SetReturnValue(ListSelectedRowCollection rows, int row, bool isMainProduct)
        {
            long selMainId = 0;
            long selSubId = 0;
            if (isMainProduct)
            {
                if (!long.TryParse(rows[0].PrimaryKeyValue, out selMainId) || selMainId <= 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请选择生产订单", "015078000014430", SubSystemType.MFG));
                    return;
                }
            }
            if (!isMainProduct)
            {
                if (!long.TryParse(rows[0].EntryPrimaryKeyValue, out selSubId) || selSubId <= 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015078000002333", SubSystemType.MFG));
                    return;
                }
            }
            // A null result means no entry was found, so an error is shown and the row is left
            // unchanged.
            Dictionary<long, IGrouping<long, DynamicObject>> moDatas = LoadMobillReferenceData(rows.Select(x => x.EntryPrimaryKeyValue.ConvertTo<long>(0)).ToList());
            if (moDatas == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("生产订单分录信息加载失败", "015078000014431", SubSystemType.MFG), "");
                return;
            }
            // 生产车间
            this.View.Model.SetValue("FWorkshipId", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FWorkShopID"], row);
            // 与MO相关的字段
            this.View.Model.SetValue("FMoBillNo", rows[0].BillNo, row);
            // The bill primary key fills both the order id and the source inter id. The source
            // bill type is fixed to "PRD_MO".
            this.View.Model.SetValue("FMoId", rows[0].PrimaryKeyValue, row);
            this.View.Model.SetValue("FSrcBillType", "PRD_MO", row);
            this.View.Model.SetValue("FSrcBillNo", rows[0].BillNo, row);
            this.View.Model.SetValue("FSrcInterId", rows[0].PrimaryKeyValue, row);
            // The requirement fields come from the sales order columns of the first rows group
            // loaded for the chosen entry id.
            this.View.Model.SetValue("FReqSrc", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FReqSrc"], row);
            this.View.Model.SetValue("FReqBillNo", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FSaleOrderNo"], row);
            this.View.Model.SetValue("FReqBillId", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FSaleOrderId"], row);
            this.View.Model.SetValue("FReqEntryId", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FSaleOrderEntryId"], row);
            this.View.Model.SetValue("FReqEntrySeq", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FSaleOrderEntrySeq"], row);
            if (!isMainProduct)
            {
                // In the entry branch, the entry key fills both entry id fields. The owner, owner
                // type, stock-in org and stock are also copied from the loaded order entry.
                this.View.Model.SetValue("FMoEntryId", rows[0].EntryPrimaryKeyValue, row);
                this.View.Model.SetValue("FMOMAINENTRYID", rows[0].EntryPrimaryKeyValue, row);
                this.View.Model.SetValue("FOwnerId", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FInStockOwnerId"], row);
                this.View.Model.SetValue("FOwnerTypeId", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FInStockOwnerTypeId"], row);
                this.View.Model.SetValue("FStockInOrgId", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FStockInOrgId"], row);
                this.View.Model.SetValue("FStockId", moDatas[rows[0].EntryPrimaryKeyValue.ConvertTo<long>(0)].First()["FStockId"], row);
            }
        }
        /// <summary>
        /// 加载MO的引用数据
        /// </summary>
        /// <param name="moEntryId"></param>
        /// <returns></returns>
        private Dictionary<long, IGrouping<long, DynamicObject>> LoadMobillReferenceData(List<long> moEntryId)
        {
            // These columns are read from the order, and "FTreeEntity_FEntryId" is also used as
            // the grouping key below.
            var tableSchema = new List<string> { "FWorkShopID", "FTreeEntity_FEntryId",
                "FReqSrc", "FSaleOrderNo", "FSaleOrderId", "FSaleOrderEntryId", "FSaleOrderEntrySeq", "FInStockOwnerId", "FInStockOwnerTypeId", "FStockInOrgId", "FStockId"};
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
            {
                FormId = "PRD_MO",
                SelectItems = SelectorItemInfo.CreateItems(tableSchema.ToArray())
            };
            // The extra join is built from the @PKValue parameter and matched on the entry id, so
            // only the listed entries come back.
            var exTable = new ExtJoinTableDescription
            {
                TableName = "table(fn_StrSplit(@PKValue,',',1))",
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = "FTreeEntity_FEntryId"
            };
            // Ids are deduplicated before being passed as an int-table parameter. For example,
            // [7,7,9] is sent as [7,9].
            SqlParam sqlParamIds = new SqlParam("@PKValue", KDDbType.udt_inttable, moEntryId.Distinct().ToArray());
            queryBuilderParemeter.ExtJoinTables.Add(exTable);
            var ret = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParemeter, new List<SqlParam> { sqlParamIds });
            // Rows are grouped by entry id, one key per returned entry. An empty result gives
            // null, which the caller treats as a load failure.
            if (ret.Count > 0)
            {
                return ret.GroupBy(x => x["FTreeEntity_FEntryId"].ConvertTo<long>(0)).ToDictionary(x => x.Key, x => x);
            }
            return null;
        }

        /// <summary>
        /// 获取BOM过滤sql
        /// </summary>
        /// <param name="eRow"></param>
        /// <param name="filter"></param>
        private bool GetBomFilterSql(int eRow, out string filter)
        {
            // The return value is always false. With no material on the row, the filter becomes
            // "FMATERIALID=0".
            filter = null;
            var model = this.View.Model;
            var sourceEntities = model.DataObject["PRD_MORPTENTRY"] as DynamicObjectCollection;
            var materialObject = sourceEntities[eRow]["MaterialId"] as DynamicObject;
            long materialId = 0;
            if (materialObject == null)
            {
                filter = $"FMATERIALID={0}";
                return false;
            }
            else
            {
                materialId = materialObject.GetDynamicValue<long>("msterID", 0);
            }

            // The production org is read from the bill header (row −1 of FBillHead), not from the
            // entry row.
            var prdOrgId = model.GetValue<long>("FPrdOrgId", -1, 0, "FBillHead");
            //辅助属性
            var auxpropID = sourceEntities[eRow].GetDynamicValue<long>("AuxPropId_Id", 0);
            var bomIdList = new List<long>();
            // A positive aux property id is passed to the helper as an id. Otherwise the aux
            // property object itself is passed, and that object may be null.
            if (auxpropID > 0)
            {   //多辅助属性 用ID                
                bomIdList = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, prdOrgId, auxpropID);
            }
            else
            {   //单辅助属性或空辅助
                var auxProperty = sourceEntities[eRow]["AuxPropId"] as DynamicObject;
                bomIdList = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, prdOrgId, auxProperty);
            }

            // For example, BOM ids [11,12] give " FID IN (11,12) ". An empty list gives " FID=0".
            if (!bomIdList.IsEmpty())
            {
                filter = $" FID IN ({string.Join<long>(",", bomIdList)}) ";
            }
            else
            {
                filter = $" FID={ 0}";
            }
            return false;
        }

        /// <summary>
        /// 处理QAIP 标识字段,拷贝行时如果先修改了qaip的值,把复制出来的行的标识值修改为成本党组件拷贝进来的行的值
        /// </summary>
        /// <param name="e"></param>
        private void SetQAIPLabel(AfterCopyRowEventArgs e)
        {
            // The new row takes the source row's FQAIP only when that value is "B". Any other
            // value is left as the copy set it.
            var qaip = this.View.Model.GetValue<string>("FQAIP", e.Row, null);
            if (qaip == "B")
            {
                this.View.Model.SetValue("FQAIP", qaip, e.NewRow);
            }
        }

        /// <summary>
        /// 生产订单和源单编号,ID,类型,拷贝新增行时\清除协同带过来的生产订单和源单信息，便于用户重新选择来源
        /// </summary>
        /// <param name="e"></param>
        private void SetMoOrSrcBillFieldValue(AfterCopyRowEventArgs e)
        {
            // Only when the copied row is marked FISNEW and has a source entry id above zero are
            // the order and source fields on the new row emptied or zeroed. The original row keeps
            // its values, and the new row must be linked to an order again.
            bool isNew = this.View.Model.GetValue<bool>("FISNEW", e.Row, false);
            if (isNew)
            {
                long srcId = this.View.Model.GetValue<long>("FSrcEntryId", e.Row, 0);
                if (srcId > 0)
                {
                    this.View.Model.SetValue("FMoBillNo", "", e.NewRow);
                    this.View.Model.SetValue("FMoEntryId", 0, e.NewRow);
                    this.View.Model.SetValue("FMoEntrySeq", 0, e.NewRow);
                    this.View.Model.SetValue("FSrcBillNo", "", e.NewRow);
                    this.View.Model.SetValue("FSrcBillType", "", e.NewRow);
                    this.View.Model.SetValue("FSrcEntryId", 0, e.NewRow);
                    this.View.Model.SetValue("FSrcEntrySeq", 0, e.NewRow);
                }
            }

        }
    }
}
