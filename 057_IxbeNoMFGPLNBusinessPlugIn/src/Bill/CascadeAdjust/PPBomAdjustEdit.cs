/*
 * Runs a popup editor for adjusting a production material list during a cascade adjustment. The
 * parent form opens it with the parent bill info, a cascade data manager and, optionally, XML from
 * an earlier edit. On load the editor either restores that XML snapshot or asks a data policy,
 * chosen from the parent bill, to build fresh adjustment data. While the user edits, field events
 * fill in each entry row's BOM, stock, stock status, MTO number and quantities, and the lookups
 * for child material, BOM, supply org and stock status are filtered from the row's own values.
 * Pressing OK drops rows that have no material, re-serializes the data if it changed and returns
 * the XML string to the parent window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust.PPBomDataPolicy;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
    /// <summary>
    /// Popup plug-in whose state is set once in OnLoad and then read by the row-level handlers and
    /// by ReturnData.
    /// </summary>
    public class PPBomAdjustEdit : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// Policy picked from the parent bill in OnLoad. It builds the initial adjustment data and
        /// supplies the header values stamped onto new rows. SetPPBomInfo quietly does nothing
        /// while it is null.
        /// </summary>
        private AbstractPPBomDatapolicy ppbomDataPolicy;
        /// <summary>
        /// Serialized snapshot of the data object. It holds the XML passed in on open and is
        /// replaced in ReturnData only when the model changed, so an unchanged edit hands the
        /// original XML back.
        /// </summary>
        private string xmlData = string.Empty;
        private CascadeDataManage casdateDataMange;
        /// <summary>
        /// Parent bill info from the open parameters. Both the data policy and the cache lookup for
        /// parentData are keyed on it.
        /// </summary>
        private OriBillInfo parentInfo;
        /// <summary>
        /// Parent bill data read from the cascade cache. Its PlanStartDate gives new rows their
        /// need date, and its MtoNo is copied to rows whose material plans by order.
        /// </summary>
        private DynamicObject parentData;
        /// <summary>
        /// Aux property id of the row captured just before the aux property dialog opens.
        /// AuxpropDataChanged compares the result against it so the BOM is reselected only when the
        /// value really changed.
        /// </summary>
        private long lastAuxpropId;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Dictionary<string, object> customParameters = this.View.OpenParameter.GetCustomParameters();
            // Without custom parameters there is no parent context, so the form keeps whatever
            // default data object it has.
            if (ListUtils.IsEmpty(customParameters))
            {
                return;
            }
            // The XML key is read before the other parameters, so a reopened editor can restore
            // the user's earlier edits instead of rebuilding from the parent.
            xmlData = customParameters["PPBomAdjXmlData"] == null ? string.Empty : customParameters["PPBomAdjXmlData"].ToString();
            parentInfo = customParameters["ParentBillInfo"] as OriBillInfo;
            casdateDataMange = customParameters["CASDATAMANAGE"] as CascadeDataManage;
            // The policy and parentData are resolved before the XML branch because new rows and
            // material changes still need them after a snapshot is restored.
            ppbomDataPolicy = AbstractPPBomDatapolicy.GetPPbomDatapolicy(this.View.Context, this.View.BusinessInfo, parentInfo);
            parentData = casdateDataMange.GetBillDataFromCache(new ReserveQueryBillInfo(parentInfo, false, string.Empty));
            // A non-blank snapshot takes priority: its deserialized object replaces the model's
            // data, and no fresh data is built.
            if (!string.IsNullOrWhiteSpace(xmlData))
            {
                DcxmlSerializer dcxmlSerializer = GetXmlSerializer();

                DynamicObject dataObject = dcxmlSerializer.DeserializeFromString(xmlData, null) as DynamicObject;
                this.View.Model.DataObject = dataObject;
                return;
            }
            if (parentInfo == null)
            {
                return;
            }
            DynamicObject ppbomAdjData = this.CreatePPbomAdjDataByParentInfo();
            // Built data without a header material has nothing to adjust, so the editor closes
            // instead of showing an empty bill.
            if (ppbomAdjData.GetDynamicValue<long>("FMaterialID_Id", 0) == 0)
            {
                this.View.Close();
                return;
            }
            this.View.Model.DataObject = ppbomAdjData;
        }
        /// <summary>
        /// 工具条单击按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // Only the OK button is handled; it serializes the edits and closes the form, so there
            // is no separate save step.
            switch (e.BarItemKey)
            {
                case "tbOk":
                    {
                        ReturnData();
                        break;
                    }
            }
        }
        /// <summary>
        /// 数据改变事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                // Material2Changed runs first so the BOM and stock follow the new material before
                // MaterialChanged sets the MTO number.
                case "FMaterialID2":
                    Material2Changed(e.Row, e.Field.Key);
                    MaterialChanged(e.Row);
                    break;
                // Changing either the stock or the source transfer stock refreshes the row's
                // default stock status.
                case "FStockID":
                    SetStockStatus(e);
                    break;
                case "FSrcTransStockId":
                    SetStockStatus(e);
                    break;
                // Any input to the dosage formula triggers a full recalculation of standard and
                // required quantities.
                case "FNumerator":
                case "FDenominator":
                case "FFixScrapQty":
                case "FScrapRate":
                case "FDosageType":
                    NummeratorChanged(e.Row);
                    break;
                case "FIsGetScrap":
                    IsGetScrapChanged(e.Row);
                    break;
                // The BOM depends on the supply org, so a supply org change re-runs the BOM and
                // stock defaulting without touching the MTO number.
                case "FChildSupplyOrgId":
                    Material2Changed(e.Row, e.Field.Key);
                    break;
            }
        }
        /// <summary>
        /// F7过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The header material is excluded from the child material lookup, so a row cannot pick
            // the parent product itself. The condition is joined with AND only when a filter
            // already exists.
            if (e.FieldKey.Equals("FMaterialID2", StringComparison.OrdinalIgnoreCase))
            {
                long materialID = MFGBillUtil.GetValue<long>(this.View.Model, "FMATERIALID");
                if (e.ListFilterParameter.Filter.Length > 0)
                {
                    e.ListFilterParameter.Filter += " AND t0.FMATERIALID <> " + materialID.ToString();
                }
                else
                {
                    e.ListFilterParameter.Filter += " t0.FMATERIALID <> " + materialID.ToString();
                }
            }
            // BOM selection is limited to a single pick, and GetBomId2Filter restricts it to
            // approved BOMs of the row's material.
            if (e.FieldKey == "FBomId2")
            {
                e.DynamicFormShowParameter.MultiSelect = false;
                e.ListFilterParameter.Filter = GetBomId2Filter(e.ListFilterParameter.Filter, e.Row);
            }
            if (e.FieldKey == "FChildSupplyOrgId")
            {
                e.ListFilterParameter.Filter = GetChildSupplyOrgFilter(e.ListFilterParameter.Filter, e.Row);
            }
            // Stock status choices are narrowed to the status types allowed by the row's stock and
            // source transfer stock.
            if (e.FieldKey.ToUpperInvariant() == "FSTOCKSTATUSID")
            {
                long stockId = MFGBillUtil.GetValue<long>(this.View.Model, "FStockID", e.Row);
                long strSrcStockId = MFGBillUtil.GetValue<long>(this.View.Model, "FSrcTransStockId", e.Row);
                // With neither stock set there is nothing to derive, so the lookup stays
                // unfiltered.
                if (stockId == 0 && strSrcStockId == 0)
                {
                    return;
                }
                // 反建仓库对象
                QueryBuilderParemeter parameter = new QueryBuilderParemeter
                {
                    FormId = "BD_STOCK",
                    SelectItems = SelectorItemInfo.CreateItems(new string[] { "FSTOCKID", "FSTOCKSTATUSTYPE" }),
                    FilterClauseWihtKey = string.Format("FSTOCKID IN ({0},{1})", stockId, strSrcStockId)
                };
                DynamicObjectCollection stockObjs = MFGServiceHelper.GetDynamicObjectCollection(base.Context, parameter);
                List<string> stockStatusIds = stockObjs.Select(s => s.GetDynamicValue<string>("FSTOCKSTATUSTYPE", null)).ToList();
                List<string> stockStatusIdList = new List<string>();
                // Each stock stores its allowed status types as a comma-separated string. They are
                // split and merged without duplicates, so "A,B" and "B,C" give A, B, C.
                foreach (string stockStatusId in stockStatusIds)
                {
                    List<string> temp = new List<string>(Convert.ToString(stockStatusId).Split(','));
                    foreach (string tempStatus in temp)
                    {
                        if (!stockStatusIdList.Contains(tempStatus))
                        {
                            stockStatusIdList.Add(tempStatus);
                        }
                    }
                }

                if (stockStatusIdList.Count == 0)
                {
                    return;
                }
                // 获取物料状态的ID 
                List<long> statusIds = PPBOGaldeRoHelper.GetStatusId(base.Context, stockStatusIdList);

                // If the types map to no status ids, the lookup is left unfiltered rather than
                // given an empty IN list.
                if (ListUtils.IsEmpty(statusIds))
                {
                    return;
                }
                if (e.ListFilterParameter.Filter.Length > 0)
                {
                    e.ListFilterParameter.Filter += string.Format(" AND FStockStatusId IN ({0}) ", string.Join(",", statusIds));
                }
                else
                {
                    e.ListFilterParameter.Filter += string.Format(" FStockStatusId IN ({0}) ", string.Join(",", statusIds));
                }

            }
        }
        /// <summary>
        /// Builds the supply org lookup filter: the production org plus the orgs in a business
        /// relation with it, fetched for the listed relation types.
        /// </summary>
        private string GetChildSupplyOrgFilter(string filter, int row)
        {
            if (filter == null)
            {
                filter = string.Empty;
            }
            long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId");
            List<long> supplyOrgTypeFilter = new List<long> { 102L, 112L, 101L, 104L, 103L, 109L };
            List<long> orgIdList = new List<long>();
            List<long> supplyOrgFilterList;
            // Results are cached per production org for the life of this form, including empty
            // ones, so repeated lookups do not call the service again.
            if (!_bufSupplyOrgFilter.TryGetValue(orgId, out supplyOrgFilterList))
            {
                supplyOrgFilterList = MFGServiceHelper.GetOrgByBizRelationOrgs(base.Context, orgId, supplyOrgTypeFilter);
                _bufSupplyOrgFilter.Add(orgId, supplyOrgFilterList);
            }
            // When the production org has no related orgs, the incoming filter is returned
            // unchanged and the lookup is not restricted.
            if (supplyOrgFilterList == null || supplyOrgFilterList.Count < 1)
            {
                return filter;
            }
            orgIdList.AddRange(supplyOrgFilterList);
            orgIdList.Add(orgId);
            // The production org is appended after the related orgs. For example, related orgs 5
            // and 7 with production org 1 give "FORGID in (5,7,1)".
            filter += filter.Length > 0 ? " AND " + string.Format("FORGID in ({0})", string.Join(",", orgIdList)) : string.Format("FORGID in ({0})", string.Join(",", orgIdList));
            return filter;
        }
        /// <summary>
        /// 值更新前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FNumerator":
                    // A positive numerator needs a unit to be meaningful. The edit is refused only
                    // when a material is set and its unit is still empty.
                    if (Convert.ToDecimal(e.Value) > 0)
                    {
                        Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObject dy = this.View.Model.GetEntityDataObject(entryEntity, e.Row);
                        // 子项单位ID
                        long unitid = dy.GetDynamicObjectItemValue<long>("UnitID_Id", 0);
                        // 子项物料ID
                        long materialId = dy.GetDynamicObjectItemValue<long>("MaterialID_Id", 0);

                        if (unitid <= 0 && materialId > 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先录入子项单位！", "0151515153521000016597", SubSystemType.MFG));
                            e.Cancel = true;
                        }
                    }
                    break;
                case "FUnitID2":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("子项单位不能清空！", "0151515153521000016598", SubSystemType.MFG));
                        e.Cancel = true;
                    }
                    break;
                case "FMaterialType":
                    if (!IsCanBCTypeUpdate(e))
                    {
                        e.Cancel = true;
                    }
                    break;
                case "FDosageType":
                    if (!IsCanNeedDosageType(e))
                    {
                        e.Cancel = true;
                    }
                    break;
                case "FScrapRate":
                    if (!IsCanUpdScrapRate(e))
                    {
                        e.Cancel = true;
                    }
                    break;
            }
            // After any cancel the field is redrawn, so the screen shows the kept value and not
            // the rejected input.
            if (e.Cancel)
            {
                this.View.UpdateView(e.Key, e.Row);
            }
        }
        /// <summary>
        /// 删除单据体行前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            base.BeforeDeleteRow(e);
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity"))
            {
                // Rows with an entry id greater than 0 came from an existing material list entry
                // and cannot be deleted. Rows added in this editor carry 0 and can be deleted.
                long ppbomEntryId1 = MFGBillUtil.GetValue<long>(this.View.Model, "FPPBomEntryId1", e.Row);
                if (ppbomEntryId1 > 0)
                {
                    e.Cancel = true;
                }
            }
        }
        /// <summary>
        /// 选择基础资料字段带出数据（根据编码）
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Typed numbers pass through the same filters as the F7 lookups in BeforeF7Select, so
            // neither entry path can bypass them.
            if (e.BaseDataFieldKey.Equals("FMaterialID2", StringComparison.OrdinalIgnoreCase))
            {
                long materialID = MFGBillUtil.GetValue<long>(this.View.Model, "FMATERIALID");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Filter))
                {
                    e.Filter += " AND t0.FMATERIALID <> " + materialID.ToString();
                }
                else
                {
                    e.Filter += " t0.FMATERIALID <> " + materialID.ToString();
                }
            }
            if (e.BaseDataFieldKey == "FBomId2")
            {
                e.Filter = GetBomId2Filter(e.Filter, e.Row);
            }
            if (e.BaseDataFieldKey == "FChildSupplyOrgId")
            {
                e.Filter = GetChildSupplyOrgFilter(e.Filter, e.Row);
            }
        }
        /// <summary>
        /// Cache of supply org lookups keyed by production org id, filled by
        /// GetChildSupplyOrgFilter.
        /// </summary>
        private Dictionary<long, List<long>> _bufSupplyOrgFilter = new Dictionary<long, List<long>>();
        /// <summary>
        /// 辅助属性F7待打开
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            base.BeforeFlexSelect(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAuxPropID"))
            {
                // The row's current aux property id is recorded before the dialog opens.
                // AfterShowFlexForm then compares against it.
                DynamicObjectCollection entryData = this.View.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
                lastAuxpropId = entryData[e.Row].GetDynamicValue<long>("AuxPropID_Id", 0);
            }
        }
        /// <summary>
        /// 辅助属性框执行完毕后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            // Only an OK result on the aux property field reselects the BOM; a cancelled dialog
            // leaves the row alone.
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK && StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxPropID"))
            {
                AuxpropDataChanged(e.Row);
            }
        }
        /// <summary>
        /// 辅助属性数据更新
        /// </summary>
        /// <param name="row"></param>
        private void AuxpropDataChanged(int row)
        {
            DynamicObjectCollection entryData = this.View.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;

            long newAuxpropId = entryData[row].GetDynamicValue<long>("AuxPropID_Id", 0);
            if (newAuxpropId == lastAuxpropId)
            {
                return;
            }
            long oldBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId2", row);
            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID2", row);
            long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FChildSupplyOrgId", row);
            // Default BOMs are looked up by material master id, so the first element of the
            // returned pair is used together with the row's supply org and new aux property.
            long[] materialInfo = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(base.Context, materialId);
            long newBomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialInfo[0], supplyOrgId, newAuxpropId, 2);
            // The BOM is written only when it differs, which avoids raising a change event for the
            // same value.
            if (newBomId != oldBomId)
            {
                this.View.Model.SetValue("FBomId2", newBomId, row);
            }
            // The baseline is updated so a later dialog on the same row is compared with the value
            // now on the row.
            lastAuxpropId = newAuxpropId;
        }
        /// <summary>
        /// 复制行操作
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCopyRow(AfterCopyRowEventArgs e)
        {
            base.AfterCopyRow(e);
        }
        /// <summary>
        /// 创建一行新行
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            switch (e.Entity.Key)
            {
                // New entry rows get a fresh sequential GUID row id and default values in a fixed
                // order. Replace group and material list header info are filled last, after the
                // row exists in the collection.
                case "FEntity":
                    this.Model.SetValue("FRowId", SequentialGuid.NewGuid().ToString(), e.Row);
                    this.Model.SetValue("FRowExpandType", 16, e.Row);
                    SetNeedDateDef(e.Row);
                    SetOwnerId(e);
                    SetReplaceGroup(e.Row);
                    SetPPBomInfo(e.Row);
                    break;
            }
        }
        /// <summary>
        /// 设置货主为生产组织
        /// </summary>
        /// <param name="e"></param>
        protected void SetOwnerId(CreateNewEntryEventArgs e)
        {
            string ownertypeid = MFGBillUtil.GetValue<string>(this.View.Model, "FOWNERTYPEID", e.Row, "", "FEntity");
            // The owner defaults to the header production org only when the owner type is
            // BD_OwnerOrg and no owner is set yet, so a chosen owner is never overwritten.
            if (ownertypeid.Equals("BD_OwnerOrg", StringComparison.InvariantCultureIgnoreCase) && MFGBillUtil.GetValue<long>(this.View.Model, "FOWNERID", e.Row, 0L, "FEntity") == 0)
            {
                this.View.Model.SetValue("FOWNERID", MFGBillUtil.GetValue<long>(this.View.Model, "FPRDORGID", 0), e.Row);
            }
        }
        private void SetReplaceGroup(int row)
        {
            DynamicObjectCollection mainData = this.View.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
            // Each new row starts its own replace group one above the highest in the entry; for
            // example, existing groups 1, 2 and 3 give the new row group 4.
            int maxReplaceGroup = mainData.Max(p => p.GetDynamicValue<int>("ReplaceGroup", 0));
            this.View.Model.SetValue("FReplaceGroup", maxReplaceGroup + 1, row);
        }
        /// <summary>
        /// Stamps the policy's material list form id, header id and bill number onto a new row.
        /// Entry id and sequence are set to 0 to mark a row that links to no existing material list
        /// entry.
        /// </summary>
        private void SetPPBomInfo(int row)
        {
            if (ppbomDataPolicy == null)
            {
                return;
            }
            DynamicObject ppbomData = ppbomDataPolicy.GetPPBomDataByParentInfo(parentInfo);
            if (ppbomData == null)
            {
                return;
            }
            DynamicObjectCollection mainData = this.View.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
            DynamicObject rowData = mainData[row];
            rowData["FPPBomType_Id"] = ppbomDataPolicy.PPBomFormId;
            rowData["PPBomId"] = Convert.ToInt64(ppbomData["Id"]);
            rowData["PPBomEntryId"] = 0;
            rowData["PPBomBillno"] = ppbomData["BillNo"];
            rowData["PPBomEntrySeq"] = 0;
        }
        /// <summary>
        /// The need date of a new row defaults to the parent bill's planned start date.
        /// </summary>
        protected void SetNeedDateDef(int row)
        {
            if (parentData != null)
            {
                // 仅在有上层主单数据时赋值
                this.View.Model.SetValue("FNeedDate2", parentData.GetDynamicValue<DateTime>("PlanStartDate"), row);
            }
        }
        /// <summary>
        /// 根据上层单据信息创建用料调整数据
        /// </summary>
        /// <returns></returns>
        public DynamicObject CreatePPbomAdjDataByParentInfo()
        {
            return ppbomDataPolicy.CreatePPbomAdjDataByParentInfo();
        }
        #region BD_BOM - GetBomId2Filter
        /// <summary>
        /// 子项BOMId通过物料F7过滤
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetBomId2Filter(string filter, int row)
        {
            if (filter == null)
            {
                filter = string.Empty;
            }
            string bomSqlFilter = string.Empty;
            DynamicObjectCollection mainData = this.View.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
            DynamicObject materialData = mainData[row]["MaterialID"] as DynamicObject;
            long masterId = 0;
            // With no material on the row the filter becomes FMATERIALID=0, which restricts the
            // lookup instead of leaving it open.
            if (materialData == null)
            {
                bomSqlFilter = string.Format("FMATERIALID={0}", 0);
            }
            else
            {
                masterId = materialData.GetDynamicValue<long>("msterID", 0);
                long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FChildSupplyOrgId", row, 0L, "FEntity");
                long auxpropId = mainData[row].GetDynamicValue<long>("AuxPropID_Id", 0);
                List<long> orgBomIdList = new List<long>();
                // A saved aux property id is matched by id; otherwise the aux property object
                // itself is passed, so an aux value without an id can still be matched.
                if (auxpropId > 0)
                {
                    orgBomIdList = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, masterId, orgId, auxpropId);
                }
                else
                {
                    DynamicObject auxProp = mainData[row]["AuxPropID"] as DynamicObject;
                    orgBomIdList = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, masterId, orgId, auxProp);
                }
                // No approved BOM gives FID=0, which restricts the list rather than removing the
                // filter; two BOMs, say 11 and 12, give " FID IN (11,12) ".
                if (!ListUtils.IsEmpty(orgBomIdList))
                {
                    bomSqlFilter = string.Format(" FID IN ({0}) ", string.Join(",", orgBomIdList));
                }
                else
                {
                    bomSqlFilter = string.Format(" FID={0}", 0);
                }
            }
            filter += filter.Length > 0 ? " AND " + bomSqlFilter : bomSqlFilter;
            return filter;
        }
        #endregion
        #region 属性变动时处理事件
        /// <summary>
        /// Standard quantity is set before required quantity because both come from the same model
        /// data. Rows created in this editor, with entry id 0, then copy the required quantity into
        /// the not-yet-picked quantity.
        /// </summary>
        protected void NummeratorChanged(int row)
        {
            this.View.Model.SetValue("FStdQty", CalStdQty(base.Context, this.View.Model.DataObject, row), row);
            this.View.Model.SetValue("FMustQty", CalNeedQty(base.Context, this.View.Model.DataObject, row), row);
            long ppbomEntryId1 = MFGBillUtil.GetValue<long>(this.View.Model, "FPPBomEntryId1", row);
            if (ppbomEntryId1 == 0)
            {
                // Rows linked to an existing entry keep their not-yet-picked quantity, since part
                // of it may already have been picked.
                this.View.Model.SetValue("FNoPickedQty", MFGBillUtil.GetValue<decimal>(this.View.Model, "FMustQty", row), row);
            }
        }
        /// <summary>
        /// Switching scrap handling changes only the required quantity, so the standard quantity is
        /// not recalculated here.
        /// </summary>
        protected void IsGetScrapChanged(int row)
        {
            this.View.Model.SetValue("FMustQty", CalNeedQty(base.Context, this.View.Model.DataObject, row), row);
            long ppbomEntryId1 = MFGBillUtil.GetValue<long>(this.View.Model, "FPPBomEntryId1", row);
            if (ppbomEntryId1 == 0)
            {
                this.View.Model.SetValue("FNoPickedQty", MFGBillUtil.GetValue<decimal>(this.View.Model, "FMustQty", row), row);
            }
        }
        #region  计算需求数量
        /// <summary>
        /// 计算标准数量
        /// </summary>
        /// <returns></returns>
        public decimal CalStdQty(Context ctx, DynamicObject ppbomData, int row)
        {
            return CascadeAdjustServiceHelper.CalStdQty(ctx, ppbomData, row);
        }
        /// <summary>
        /// 计算合计数量
        /// </summary>
        /// <returns></returns>
        public decimal CalNeedQty(Context ctx, DynamicObject ppbomData, int row)
        {
            return CascadeAdjustServiceHelper.CalNeedQty(ctx, ppbomData, row);
        }
        #endregion
        /// <summary>
        /// Sets the row's MTO number from the manufacturing policy in the material's first planning
        /// record.
        /// </summary>
        protected void MaterialChanged(int row)
        {
            EntryEntity enrty = this.Model.BillBusinessInfo.GetEntryEntity("FEntity");
            DynamicObject entryRow = this.View.Model.GetEntityDataObject(enrty, row);
            DynamicObject material = entryRow.GetDynamicObjectItemValue<DynamicObject>("MaterialID", null);
            if (ObjectUtils.IsNullOrEmpty(material))
            {
                return;
            }
            //获取当前物料的计划策略
            DynamicObject materialPlanObj = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault();//物料只配置了一个组织内的计划数据，FirstOrDefault取第1个
            //获取计划策略内容
            DynamicObject MfgPolicyIdObj = materialPlanObj.GetDynamicValue<DynamicObject>("MfgPolicyId", null);
            // A material with no manufacturing policy keeps its current MTO number.
            string MfgPolicyId = MfgPolicyIdObj.GetDynamicValue<string>("Id", null);//判断是否填写了制造策略
            if (ObjectUtils.IsNullOrEmpty(MfgPolicyId))
            {
                return;
            }
            else
            {
                FormMetadata metadataMfgPolicy = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_MANUFACTUREPOLICY", true);
                DynamicObject manufacturepolicy = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { MfgPolicyId }, metadataMfgPolicy.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                string PlanMode = manufacturepolicy.GetDynamicValue<string>("PlanMode", null);//获取计划模式判断是否为按订单计划
                // Plan modes "1" and "2" take the parent bill's MTO number; any other mode clears
                // it. Without parent data the row is left unchanged.
                if (PlanMode.Equals("1") || PlanMode.Equals("2"))
                {
                    if (parentData == null) return;
                    this.View.Model.SetValue("FMTONO", parentData.GetDynamicValue<string>("MtoNo", null), row);
                }
                else
                {
                    this.View.Model.SetValue("FMTONO", string.Empty, row);
                }
            }
        }
        /// <summary>
        /// Resets the row's child BOM, stock and bin after its material or supply org changes.
        /// </summary>
        protected void Material2Changed(int row, string key)
        {
            EntryEntity enrty = this.Model.BillBusinessInfo.GetEntryEntity("FEntity");
            DynamicObject entryRow = this.View.Model.GetEntityDataObject(enrty, row);
            DynamicObject material = entryRow.GetDynamicObjectItemValue<DynamicObject>("MaterialID", null);
            if (material == null)
            {
                return;
            }
            long supplyOrgId = MFGBillUtil.GetValue<long>(this.Model, "FChildSupplyOrgId", row);
            long auxpropId = entryRow.GetDynamicValue<long>("AuxPropID_Id", 0);
            // The check uses the material master, the supply org and the fixed code 10003. When it
            // passes, the highest BOM version for the current aux property is applied; otherwise
            // the BOM is cleared.
            bool isCntBOMenable = MFGServiceHelper.IsMaterialInvptyAffectPlan(base.Context, material.GetDynamicObjectItemValue<long>("MsterId", 0), supplyOrgId, 10003, 0);
            if (isCntBOMenable)
            {
                long highVerBomId = BOGaldeRoHelper.GetHightVersionBomKey(base.Context, material.GetDynamicObjectItemValue<long>("MsterId", 0), supplyOrgId, auxpropId);
                this.View.Model.SetValue("FBomId2", highVerBomId, row);
            }
            else
            {
                this.View.Model.SetValue("FBomId2", 0, row);
            }
            // Stock and bin are cleared first, so the row ends up empty when the material defines
            // neither a pick stock nor a default stock.
            this.Model.SetValue("FStockID", 0, row);
            this.Model.SetValue("FStockLOCID", 0, row);
            //获取生产组织根据物料的生产数据
            DynamicObject produceData = material.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault();
            //如果发料仓库和仓位为空，则获取默认仓库
            if (ObjectUtils.IsNullOrEmpty(produceData)
                || produceData.GetDynamicValue<long>("PickStockId_Id") == 0)
            {
                DynamicObject stock = material.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null).FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(stock))
                {
                    Model.SetValue("FStockID", stock.GetDynamicValue<long>("StockId_Id"), row);
                    Model.SetValue("FStockLOCID", stock.GetDynamicValue<long>("StockPlaceId_Id"), row);
                    return;
                }

            }
            else
            {
                //从当前物料带出发料仓库, 发料仓位
                Model.SetValue("FStockID", produceData.GetDynamicValue<long>("PickStockId_Id"), row);
                Model.SetValue("FStockLOCID", produceData.GetDynamicValue<long>("PickBinId_Id"), row);
            }
        }
        /// <summary>
        /// 带出状态
        /// </summary>
        /// <param name="e"></param>
        private void SetStockStatus(DataChangedEventArgs e)
        {
            // The changed field's new value is tried first. If it is 0, the row's stock id and
            // then its source transfer stock id are used as fallbacks.
            long stockId = Convert.ToInt64(e.NewValue);
            long stockId2 = MFGBillUtil.GetValue<long>(this.View.Model, "FStockID", e.Row);
            long stockId3 = MFGBillUtil.GetValue<long>(this.View.Model, "FSrcTransStockId", e.Row);
            // When all three are 0 the status is cleared, so a stale status cannot outlive a
            // removed stock.
            if (stockId == 0 && stockId2 == 0 && stockId3 == 0)
            {
                this.View.Model.SetValue("FStockStatusId", 0, e.Row);
                return;
            }
            if (stockId == 0)
            {
                stockId = stockId2 == 0 ? stockId3 : stockId2;
            }
            // 反建仓库对象
            QueryBuilderParemeter parameter = new QueryBuilderParemeter
            {
                FormId = "BD_STOCK",
                SelectItems = SelectorItemInfo.CreateItems(new string[] { "FSTOCKID", "FDEFSTOCKSTATUSID", "FSTOCKSTATUSTYPE" }),
                FilterClauseWihtKey = string.Format("FSTOCKID={0}", stockId)
            };

            DynamicObjectCollection stockObjs = MFGServiceHelper.GetDynamicObjectCollection(base.Context, parameter);

            // Only the first stock row is read, because the query filters on a single stock id.
            long defaultStatusId = stockObjs.Select(s => s.GetDynamicValue<long>("FDEFSTOCKSTATUSID", 0)).FirstOrDefault();
            string material_type = stockObjs.Select(s => s.GetDynamicValue<string>("FSTOCKSTATUSTYPE", null)).FirstOrDefault();
            List<string> typeList = new List<string>();
            typeList = new List<string>(Convert.ToString(material_type).Split(','));
            // The stock's own default status wins. Otherwise the first status id mapped from its
            // allowed status types is used.
            if (defaultStatusId != 0)
            {
                this.View.Model.SetValue("FStockStatusId", defaultStatusId, e.Row);
            }
            else if (defaultStatusId == 0 && typeList != null)
            {
                // 获取物料状态的ID 
                List<long> statusIdsl = PPBOGaldeRoHelper.GetStatusId(base.Context, typeList);
                if (!ListUtils.IsEmpty(statusIdsl))
                {
                    this.View.Model.SetValue("FStockStatusId", statusIdsl[0], e.Row);
                }
            }
        }
        #endregion
        #region 值更新前事件：判断是否可以进行值更新以及值更新的逻辑
        /// <summary>
        /// 判断是否可以进行替代类型的修改
        /// </summary>
        /// <param name="e">值更新参数</param>
        /// <returns>true:替代类型修改无异常;false:发生异常</returns>
        protected bool IsCanBCTypeUpdate(BeforeUpdateValueEventArgs e)
        {
            bool result = true;
            int materialType = MFGBillUtil.GetValue<int>(this.View.Model, "FMaterialType", e.Row, 0, "FEntity");
            int updValue = 0;
            // Input that does not parse leaves updValue at 0, so it is never treated as 3 and
            // passes.
            int.TryParse(Convert.ToString(e.Value), out updValue);
            if (materialType == 1 || materialType == 2)
            {
                if (updValue == 3)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("标准件或返还件不允许修改为替代件！", "015078000002317", SubSystemType.MFG), "", MessageBoxType.Notice);
                    this.View.Model.SetValue("FMaterialType", materialType, e.Row);
                    result = false;
                    //更新反写
                    if ((this.View.BusinessInfo.GetForm().Id).Equals("PRD_PPBOMChange"))
                    {
                        this.View.UpdateView("FProxyMaterialType", e.Row);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 判断是否可以进行用料方式的修改
        /// </summary>
        /// <param name="e">值更新参数</param>
        /// <returns>true:用料方式修改无异常;false:发生异常</returns>
        protected bool IsCanNeedDosageType(BeforeUpdateValueEventArgs e)
        {
            bool result = true;
            int dosageType = MFGBillUtil.GetValue<int>(this.View.Model, "FDOSAGETYPE", e.Row, 0, "FEntity");
            int updValue = 0;
            int.TryParse(Convert.ToString(e.Value), out updValue);
            if (updValue == 3)//3为阶梯，不允许使用该类型
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("用料清单分录行不允许改为阶梯,请重新选择！", "015078000003406", SubSystemType.MFG), "", MessageBoxType.Notice);
                this.View.Model.SetValue("FDOSAGETYPE", dosageType, e.Row);
                result = false;
                //更新反写
                if ((this.View.BusinessInfo.GetForm().Id).Equals("PRD_PPBOMChange"))
                {
                    this.View.UpdateView("FProxyDosageType", e.Row);
                }
            }
            return result;
        }

        /// <summary>
        /// 针对变动损耗录入判断是否符合业务规则
        /// </summary>
        /// <param name="e">值更新参数</param>
        /// <returns>true:变动损耗录入无异常;false:发生异常</returns>
        protected bool IsCanUpdScrapRate(BeforeUpdateValueEventArgs e)
        {
            bool result = true;
            decimal updValue = 0.00M;
            decimal.TryParse(Convert.ToString(e.Value), out updValue);
            if (updValue == 100)
            {
                //若损耗率公式为:损耗率 = 1/( 1-变动损耗%)，则变动损耗不能为100%
                long ErpOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
                Enu_ScrapRateType scrapRateType = (Enu_ScrapRateType)MFGServiceHelper.GetSystemProfile<int>(base.Context, ErpOrgId, "MFG_EngParameter", "LossFormula", 1);
                if (scrapRateType == Enu_ScrapRateType.STScrapRateType)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当损耗率公式为:1/(1-损耗率)时，变动损耗不能为100%！", "015078000002323", SubSystemType.MFG), "", MessageBoxType.Notice);
                    result = false;
                }
            }
            return result;
        }
        #endregion
        #region 保存数据并退出单据编辑界面
        /// <summary>
        /// 保存数据并退出单据编辑界面
        /// </summary>
        private void ReturnData()
        {
            // Only a changed model is cleaned and re-serialized; otherwise the XML received on
            // open goes back as it is.
            if (this.View.Model.DataChanged)
            {
                // Rows without material are removed before serializing, so empty placeholder rows
                // never reach the parent.
                RemoveNoMaterialRow();
                //重新进行序列化
                DcxmlSerializer dcxmlSerializer = GetXmlSerializer();
                xmlData = dcxmlSerializer.SerializeToString(this.View.Model.DataObject, null);
            }

            var result = new Dictionary<string, object>();
            result["ppbomAdjData"] = this.View.Model.DataObject;
            result["ppbomAdjXmlData"] = xmlData;
            FormResult formRt = new FormResult(result);
            //保存已经维护数据到上层界面
            this.View.ReturnToParentWindow(xmlData);
            this.View.Close();
        }
        /// <summary>
        /// 移除无物料得数据
        /// </summary>
        private void RemoveNoMaterialRow()
        {
            DynamicObjectCollection entryData = this.View.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
            // The matching rows are collected into a list first, so removal does not happen while
            // Where is still enumerating the collection.
            List<DynamicObject> noMaterialRows = entryData.Where(p => p.GetDynamicValue<long>("MaterialID_Id", 0) <= 0).ToList();
            if (ListUtils.IsEmpty(noMaterialRows))
            {
                return;
            }
            noMaterialRows.ForEach(p => entryData.Remove(p));
        }
        /// <summary>
        /// 获取序列化对象
        /// </summary>
        /// <returns></returns>
        protected DcxmlSerializer GetXmlSerializer()
        {
            DynamicObjectDcxmlBinder dynamicObjectDcxmlBinder = new DynamicObjectDcxmlBinder(this.View.BusinessInfo);
            DcxmlSerializer dcxmlSerializer = new DcxmlSerializer(dynamicObjectDcxmlBinder);
            CultureInfo culture = new CultureInfo(2052);
            dynamicObjectDcxmlBinder.Culture = culture;
            return dcxmlSerializer;
        }
        #endregion
    }
}
