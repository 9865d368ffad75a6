/*
 * Handles editing events for a planning order bill. Before a lookup list opens (BeforeF7Select) or
 * a typed code is resolved (BeforeSetItemValueByNumber), it checks that prerequisite fields are
 * filled and narrows the candidate records with filters built from the current header or entry
 * values. The two handlers mirror each other: the lookup path cancels the event on a missing
 * prerequisite, while the typed-code path mostly sets the filter to "1=0" so no record can match.
 * DataChanged rescales co-product quantities, resets BOM, owner and planner defaults, and clears
 * the bomMaterialIds and BomExpandResultGroups collections. EntityRowClick and BeforeDeleteRow
 * read bomMaterialIds to decide whether BOM entry rows may be deleted.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    public partial class PlanOrderEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Runs before a base-data lookup list opens for a field. It either leaves the list's
        /// filter as it is, adds conditions to it, or cancels the lookup after showing an error
        /// message when a prerequisite field is empty.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // FFirmQty needs no lookup filtering, so it returns right after the base handler and
            // never reads the demand organization.
            if (e.FieldKey.Equals("FFirmQty"))
            {
                return;
            }
            // Reads the header demand organization id; row -1 addresses the header and 0 is
            // returned when the field is empty. Only the FMaterialId and FInStockOrgId cases use
            // this value.
            long value = MFGBillUtil.GetValue<long>(base.View.Model, "FDemandOrgId", -1, 0L, (string)null);
            // For a base-data field, the data field's own key is used; otherwise the event's field
            // key is used. A null result means there is nothing to filter.
            string text = ObjectUtils.IsNullOrEmpty(e.BaseDataField) ? e.FieldKey : e.BaseDataField.Key;
            string fieldKey = text;
            if (fieldKey == null)
            {
                return;
            }
            long childMaterialId;
            long cobyMaterialId;
            long headMaterialId;
            long headSupplyOrgId;
            object supplyOrg;
            // Any key not listed below hits the default branch and returns with the lookup
            // unchanged.
            switch (fieldKey)
            {
                default:
                    return;
                case "FDemandOrgId":
                    {
                        // The UI cache is turned off so the lookup list is rebuilt from the filter
                        // computed for the current values instead of reusing a cached list.
                        e.EnableUICache = false;
                        GetDemandOrgIdSql4F7(e);
                        break;
                    }
                case "FBOMIdChild":
                    {
                        // Child-BOM lookups are checked per entry row: the row's material must be
                        // set first, then the row's supply organization. Only when both are set is
                        // the row filter applied.
                        childMaterialId = MFGBillUtil.GetValue<long>(base.View.Model, "FMaterialIdChild", e.Row, 0L, (string)null);
                        if (childMaterialId == 0)
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                            e.Cancel = true;
                        }
                        else
                        {
                            long childSupplyOrgId = MFGBillUtil.GetValue<long>(base.View.Model, "FChildSupplyOrgId", e.Row, 0L, (string)null);
                            if (childSupplyOrgId == 0)
                            {
                                base.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                                e.Cancel = true;
                            }
                            else
                            {
                                // The entity-row BOM filter is built from the filter already on
                                // the list and replaces it, so existing conditions are kept only
                                // if the helper carries them over.
                                e.ListFilterParameter.Filter = GetBomId2FilterForEntity(e.Row, e.ListFilterParameter.Filter);
                            }
                        }
                        break;
                    }
                case "FBOMIDCopy":
                    {
                        cobyMaterialId = MFGBillUtil.GetValue<long>(base.View.Model, "FMaterialIdCoby", e.Row, 0L, (string)null);
                        if (cobyMaterialId != 0)
                        {
                            // Restricts co-product BOMs to the row's material. For example, a
                            // co-product material id of 1001 appends "FMATERIALID=1001" with AND
                            // to any existing filter.
                            e.ListFilterParameter.Filter = SqlAppendAnd(e.ListFilterParameter.Filter, string.Format("FMATERIALID={0}", cobyMaterialId));
                        }
                        else
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                            e.Cancel = true;
                        }
                        break;
                    }
                case "FMaterialId":
                    {
                        // A material lookup without a demand organization is refused, because the
                        // material filter depends on the header's organizations.
                        if (value == 0)
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入需求组织！", "015098000002885", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                            e.Cancel = true;
                        }
                        else
                        {
                            e.ListFilterParameter.Filter = GetMaterialFilterSql(e.ListFilterParameter.Filter);
                        }
                        break;
                    }
                case "FSupplierId":
                    {
                        e.ListFilterParameter.Filter = GetSupplierFilter(e.ListFilterParameter.Filter);
                        break;
                    }
                case "FBomId":
                    {
                        // The header BOM lookup checks four prerequisites in order: header
                        // material, supply organization, supply-side material and release type.
                        // The first one that is missing shows its message and cancels, so later
                        // checks are skipped.
                        headMaterialId = MFGBillUtil.GetValue<long>(base.View.Model, "FMaterialId", -1, 0L, (string)null);
                        if (headMaterialId != 0)
                        {
                            headSupplyOrgId = MFGBillUtil.GetValue<long>(base.View.Model, "FSupplyOrgId", -1, 0L, (string)null);
                            if (headSupplyOrgId == 0)
                            {
                                base.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                                e.Cancel = true;
                            }
                            else
                            {
                                // FSupplyMaterialId being zero means no matching material record
                                // exists in the supply organization, so no BOM can be looked up.
                                long equalValue = MFGBillUtil.GetValue<long>(base.View.Model, "FSupplyMaterialId", -1, 0L, (string)null);
                                if (equalValue == 0)
                                {
                                    base.View.ShowErrMessage(ResManager.LoadKDString("供应组织下不存在对应的物料，无法查找对应的BOM！", "015098000002896", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                                    e.Cancel = true;
                                }
                                else
                                {
                                    string releaseType = MFGBillUtil.GetValue<string>(base.View.Model, "FReleaseType", -1, (string)null, (string)null);
                                    // An empty release type and the value "0" are both treated as
                                    // not yet entered.
                                    if (string.IsNullOrEmpty(releaseType) || releaseType == "0")
                                    {
                                        base.View.ShowErrMessage(ResManager.LoadKDString("请先录入投放类型！", "015098000014526", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                                        e.Cancel = true;
                                    }
                                    else
                                    {
                                        e.ListFilterParameter.Filter = GetBomId2FilterForHead(e.ListFilterParameter.Filter);
                                    }
                                }
                            }
                        }
                        else
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                            e.Cancel = true;
                        }
                        break;
                    }
                case "FInStockOrgId":
                    {
                        // The supply organization is read as the whole base-data object; its "Id"
                        // property gives the id passed to the filter builders.
                        supplyOrg = base.View.Model.GetValue("FSupplyOrgId");
                        if (supplyOrg == null)
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                            e.Cancel = true;
                        }
                        else
                        {
                            e.EnableUICache = false;
                            // The in-stock organization filter receives both the demand
                            // organization id read at the top and the supply organization id.
                            GetInStockOrgFilter(e, value, Convert.ToInt64((supplyOrg as DynamicObject)["Id"]));
                        }
                        break;
                    }
                case "FChildSupplyOrgId":
                    {
                        supplyOrg = base.View.Model.GetValue("FSupplyOrgId");
                        if (supplyOrg == null)
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                            e.Cancel = true;
                        }
                        else
                        {
                            e.EnableUICache = false;
                            // The child supply organization lookup depends only on the header
                            // supply organization, not on the demand organization.
                            GetChildSupplyOrgIdFilter(e, Convert.ToInt64((supplyOrg as DynamicObject)["Id"]));
                        }
                        break;
                    }
                case "FReleaseBillType":
                    {
                        e.EnableUICache = false;
                        GetFilterForReleaseBillType4F7(e);
                        break;
                    }
            }
        }

        /// <summary>
        /// 基础资料字段的权限过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Runs when a user types a code into a base-data field instead of using the lookup
            // list. It applies the same filters as BeforeF7Select so that typed codes are held to
            // the same limits. Where the lookup handler would cancel, this handler usually sets
            // the filter to "1=0", which matches no record.
            long value = MFGBillUtil.GetValue<long>(base.View.Model, "FDemandOrgId", -1, 0L, (string)null);
            string key = e.BaseDataField.Key;
            long bomChildMaterialId;
            long bomChildSupplyOrgId;
            long typedMaterialId;
            long typedSupplyOrgId;
            object typedSupplyOrg;
            switch (key)
            {
                default:
                    // Fields without a case keep the incoming filter untouched.
                    return;
                case "FDemandOrgId":
                    GetDemandOrgIdSql4SetItem(e);
                    break;
                case "FMaterialId":
                    e.Filter = GetMaterialFilterSql(e.Filter);
                    break;
                case "FSupplierId":
                    e.Filter = GetSupplierFilter(e.Filter);
                    break;
                case "FBOMIdChild":
                    {
                        bomChildMaterialId = MFGBillUtil.GetValue<long>(base.View.Model, "FMaterialIdChild", e.Row, 0L, (string)null);
                        bomChildSupplyOrgId = MFGBillUtil.GetValue<long>(base.View.Model, "FChildSupplyOrgId", e.Row, 0L, (string)null);
                        // Unlike the lookup path, this case has no zero checks on the row's
                        // material or supply organization. The built filter also replaces e.Filter
                        // rather than being combined with it.
                        e.Filter =this.GetChildBomFilterSql(bomChildMaterialId, bomChildSupplyOrgId);
                        break;
                    }
                case "FBomId":
                    {
                        typedMaterialId = MFGBillUtil.GetValue<long>(base.View.Model, "FMaterialId", -1, 0L, (string)null);
                        if (typedMaterialId != 0)
                        {
                            typedSupplyOrgId = MFGBillUtil.GetValue<long>(base.View.Model, "FSupplyOrgId", -1, 0L, (string)null);
                            if (typedSupplyOrgId == 0)
                            {
                                base.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                                // "1=0" is always false, so no record matches and the typed code
                                // cannot resolve to a BOM.
                                e.Filter = "1=0";
                            }
                            else
                            {
                                long equalValue = MFGBillUtil.GetValue<long>(base.View.Model, "FSupplyMaterialId", -1, 0L, (string)null);
                                if (equalValue == 0)
                                {
                                    base.View.ShowErrMessage(ResManager.LoadKDString("供应组织下不存在对应的物料，无法查找对应的BOM！", "015098000002896", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                                    e.Filter = "1=0";
                                }
                                else
                                {
                                    string text = MFGBillUtil.GetValue<string>(base.View.Model, "FReleaseType", -1, (string)null, (string)null);
                                    if (string.IsNullOrEmpty(text) || text == "0")
                                    {
                                        base.View.ShowErrMessage(ResManager.LoadKDString("请先录入投放类型！", "015098000014526", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                                        // A missing release type cancels the event here, while the
                                        // other missing-prerequisite branches in this handler set
                                        // an empty-result filter instead.
                                        e.Cancel = true;
                                    }
                                    else
                                    {
                                        // This uses the same header BOM filter builder as the
                                        // lookup path, so typed and selected BOMs are limited by
                                        // the same conditions.
                                        e.Filter = this.GetBomId2FilterForHead(e.Filter);
                                    }
                                }
                            }
                        }
                        else
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015098000002895", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                            e.Filter = "1=0";
                        }
                        break;
                    }
                case "FInStockOrgId":
                    {
                        typedSupplyOrg = base.View.Model.GetValue("FSupplyOrgId");
                        if (typedSupplyOrg == null)
                        {
                            base.View.ShowErrMessage(ResManager.LoadKDString("请先录入供应组织！", "015098000002887", (Kingdee.BOS.Resource.SubSystemType)7, new object[0]), "", (MessageBoxType)0);
                            e.Filter = "1=0";
                        }
                        else
                        {
                            // The in-stock organization uses the event-args variant of the filter
                            // builder, with the same demand and supply organization ids as the
                            // lookup path.
                            GetInStockOrgFilter4F7(e, value, Convert.ToInt64((typedSupplyOrg as DynamicObject)["Id"]));
                        }
                        break;
                    }
                case "FReleaseBillType":
                    GetFilterForReleaseBillType4SetItem(e);
                    break;
            }
        }

        /// <summary>
        /// Adjusts a freshly copied bill before it is shown.
        /// </summary>
        public override void AfterCopyData(CopyDataEventArgs e)
        {
            base.AfterCopyData(e);
            PlanOrderBillView planOrderBillView = (PlanOrderBillView)e.DataObject;
            // Both child collections are emptied, so the copy starts with no BOM entry rows and no
            // co-product rows.
            planOrderBillView.PLBOMENTRYList.Clear();
            planOrderBillView.PLCOBYENTRYList.Clear();
            // Plan and firm start dates are set to the server's system date with the time part
            // dropped, for example 14:30 on a given day becomes midnight of that day.
            planOrderBillView.PlanStartDate = new DateTime?(MFGServiceHelper.GetSysDate(base.Context).Date);
            planOrderBillView.FirmStartDate = new DateTime?(MFGServiceHelper.GetSysDate(base.Context).Date);
            // The three finish-date resets receive the same data object whose start dates were
            // just set above.
            ResetPlanFinishDate(e.DataObject);
            ResetPlanFinishDateSingleOrg(e.DataObject);
            ResetFirmFinishDate(e.DataObject);
        }

        /// <summary>
        /// Can veto an edit before the new value is stored.
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            string key = e.Key;
            string text = key;
            if (text != null)
            {
                if (text == "FMaterialTypeChild")
                {
                    // Only the child material type field is checked; IsCanBCTypeUpdate decides,
                    // and a false result cancels the update.
                    e.Cancel = !IsCanBCTypeUpdate(e);
                }
            }
            if (e.Cancel)
            {
                // After a cancel, the cell for that field and row is redrawn so the screen shows
                // the stored value again instead of the rejected input.
                View.UpdateView(e.Key, e.Row);
            }
        }

        /// <summary>
        /// Reacts to a stored value change for the fields listed below; all other fields return
        /// after the base handler.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            string key = e.Field.Key;
            switch (key)
            {
                default:
                    return;
                case "FUnitId":
                    {
                        long oldUnitId;
                        if (e.OldValue != null)
                        {
                            oldUnitId = Convert.ToInt64(e.OldValue);
                        }
                        else
                        {
                            oldUnitId = 0L;
                        }
                        // Only the previous unit id is remembered here, with 0 when the field had
                        // no value before.
                        _oldUnitId = oldUnitId;
                        break;
                    }
                case "FBaseFirmQty":
                    {
                        // A change to the base firm quantity rescales every co-product row in
                        // FEntityCoby. When there are no co-product rows, nothing happens.
                        Entity fEntityCoby = View.BusinessInfo.GetEntity("FEntityCoby");
                        DynamicObjectCollection entityDataObject = View.Model.GetEntityDataObject(fEntityCoby);
                        if (!ListUtils.IsEmpty(entityDataObject))
                        {
                            Field baseCobyQtyField = View.BusinessInfo.GetField("FBaseFirmQtyCoby");
                            Field cobyQtyField = View.BusinessInfo.GetField("FFirmQtyCoby");
                            decimal oldBaseQty = Convert.ToDecimal(e.OldValue);
                            decimal newBaseQty = Convert.ToDecimal(e.NewValue);
                            decimal currFirmBaseQty = 0m;
                            DynamicObject dynamicObject = null;
                            // For each co-product row, the new base quantity is computed first,
                            // then converted to the row's own unit, and then both are written
                            // back.
                            foreach (DynamicObject item in entityDataObject)
                            {
                                long num = Convert.ToInt64(item["MaterialId_Id"]);
                                dynamicObject = (item["MaterialId"] as DynamicObject);
                                decimal currHisBaseQty = Convert.ToDecimal(item["BaseFirmQty"]);
                                if (oldBaseQty == 0m)
                                {
                                    decimal d = Convert.ToDecimal(item["KeyBaseQty"]);
                                    decimal d2 = Convert.ToDecimal(item["CobyBaseQty"]);
                                    // When the old base firm quantity is zero there is no previous
                                    // ratio to scale by, so the co-product quantity is rebuilt
                                    // from its own ratio. For example, a co-product base quantity
                                    // of 2 per key base quantity of 10 and a new base quantity of
                                    // 50 gives 2 / 10 * 50 = 10. A row with a zero KeyBaseQty has
                                    // no ratio and gets 0.
                                    currFirmBaseQty = d == 0m ? 0m : d2 / d * newBaseQty;
                                }
                                else
                                {
                                    // With a non-zero old quantity, each row keeps its proportion.
                                    // For example, old 100, new 150 and a row base quantity of 20
                                    // give 150 / 100 * 20 = 30.
                                    currFirmBaseQty = newBaseQty / oldBaseQty * currHisBaseQty;
                                }
                                // The conversion rate is looked up for the row's material and its
                                // master id, going from the row's base unit to the row's entry
                                // unit.
                                GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
                                getUnitConvertRateArgs.MaterialId = num;
                                getUnitConvertRateArgs.MasterId = Convert.ToInt64(dynamicObject["msterID"]);
                                getUnitConvertRateArgs.SourceUnitId = Convert.ToInt64(item["BaseUnitID_Id"]);
                                getUnitConvertRateArgs.DestUnitId = Convert.ToInt64(item["UnitID_Id"]);
                                GetUnitConvertRateArgs rateArgs = getUnitConvertRateArgs;
                                UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, rateArgs);
                                decimal currFirmQty = unitConvertRate.ConvertQty(currFirmBaseQty, "");
                                // Writes through the model so the base and converted quantity
                                // fields both take the new values.
                                base.View.Model.SetValue(baseCobyQtyField, item, currFirmBaseQty);
                                base.View.Model.SetValue(cobyQtyField, item, currFirmQty);
                            }
                        }
                        break;
                    }
                case "FSupplyMaterialId":
                    // A new supply-side material resets the header BOM to its default; true is
                    // passed here, while the release type change passes false.
                    SetBomIdDefault(true);
                    break;
                case "FReleaseType":
                    {
                        // The BOM default is reset when the new release type is not "3", unless a
                        // BOM is already set whose BOMUSE is "99". When the new release type is
                        // "3", the BOM is left as it is.
                        DynamicObject dynamicObject = View.Model.DataObject.GetDynamicValue<DynamicObject>("BomId", null);
                        string releaseTypeVlaue = Convert.ToString(e.NewValue).Trim();
                        if (ObjectUtils.IsNullOrEmpty(dynamicObject) || !(releaseTypeVlaue != "3"))
                        {
                            if (releaseTypeVlaue != "3")
                            {
                                SetBomIdDefault(false);
                            }
                        }
                        else
                        {
                            string bomUseVluaue = dynamicObject.GetDynamicValue<string>("BOMUSE", null);
                            if (bomUseVluaue != "99")
                            {
                                SetBomIdDefault(false);
                            }
                        }
                        // Owner rule: if no owner is set and the new type is not "4", the supply
                        // organization becomes the owner. If an owner is set, switching to "4"
                        // makes the demand organization the owner, and leaving "4" restores the
                        // supply organization. Any other change leaves the owner alone.
                        long planOrgId = MFGBillUtil.GetValue<long>(View.Model, "FOwnerId", 0, 0L, (string)null);
                        long supplyOrgId = MFGBillUtil.GetValue<long>(View.Model, "FSupplyOrgId", 0, 0L, (string)null);
                        long demandOrgId = MFGBillUtil.GetValue<long>(View.Model, "FDemandOrgId", 0, 0L, (string)null);
                        if (planOrgId == 0L)
                        {
                            if (releaseTypeVlaue != "4")
                            {
                                // The owner type is always set to BD_OwnerOrg before the owner id
                                // is assigned.
                                View.Model.SetValue("FOwnerTypeId", "BD_OwnerOrg");
                                View.Model.SetValue("FOwnerId", supplyOrgId);
                            }
                        }
                        else
                        {
                            string oldReleaseTypeValue = Convert.ToString(e.OldValue).Trim();
                            if (releaseTypeVlaue == "4")
                            {
                                View.Model.SetValue("FOwnerTypeId", "BD_OwnerOrg");
                                View.Model.SetValue("FOwnerId", demandOrgId);
                            }
                            else if (oldReleaseTypeValue == "4")
                            {
                                View.Model.SetValue("FOwnerTypeId", "BD_OwnerOrg");
                                View.Model.SetValue("FOwnerId", supplyOrgId);
                            }
                        }
                        break;
                    }
                case "FMaterialId":
                    {
                        // A new header material recomputes the release type and the planner.
                        // Between those two steps it clears the collected BOM material ids and BOM
                        // expansion results, which belong to the previous material.
                        SetReleaseType();
                        bomMaterialIds.Clear();
                        BomExpandResultGroups.Clear();
                        SetPlanerId();
                        break;
                    }
                case "FBomId":
                    // A new BOM makes the collected BOM material ids and expansion results stale,
                    // so both are cleared. This also affects row-deletion checks, which read
                    // bomMaterialIds.
                    bomMaterialIds.Clear();
                    BomExpandResultGroups.Clear();
                    break;
            }
        }

        #region 分配查找代办默认计划员
                
        /// <summary>
        /// Sets the default planner from the header material. With no material, the planner is
        /// cleared to 0. When the material's first planning row already names a planner, this
        /// method leaves FPlanerId unchanged.
        /// </summary>
        private void SetPlanerId()
        {
            DynamicObject headMaterial = MFGBillUtil.GetValue<DynamicObject>(base.View.Model, "FMaterialId", -1, (DynamicObject)null, (string)null);
            if (ObjectUtils.IsNullOrEmpty(headMaterial))
            {
                base.View.Model.SetValue("FPlanerId", 0);
                return;
            }
            DynamicObjectCollection objectCollection = headMaterial["MaterialPlan"] as DynamicObjectCollection;
            if (Convert.ToInt64(objectCollection.FirstOrDefault()["PlanerID_Id"]) == 0L)
            {
                long num = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", 0, 0L, (string)null);
                // With no planner on the material, the operator of type "JHY" linked to the
                // current user in the supply organization is looked up and assigned.
                long userOperatorId = IxbeNo.BD.ServiceHelper.StaffServiceHelper.GetUserOperatorId(this.Context, this.Context.UserId, num, "JHY");
                base.View.Model.SetValue("FPlanerId", userOperatorId);
            }
        }
        #endregion
                
        /// <summary>
        /// Moves focus to every newly created entry row.
        /// </summary>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            View.SetEntityFocusRow(e.Entity.Key, e.Row);
            if (e.Entity.Key == "FEntity")
            {
                // Only rows added to the BOM entry FEntity are flagged with FISHandNew = 1.
                Model.SetValue("FISHandNew", 1, e.Row);
            }
        }

        /// <summary>
        /// Enables the BOM entry delete button only if the bill's status is not "C" and at least
        /// one selected row has BOMEntryID 0 or a child material that is not in bomMaterialIds.
        /// Otherwise the button is disabled.
        /// </summary>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            if (!e.Key.ToUpperInvariant().Equals("FEntity".ToUpperInvariant()))
            {
                return;
            }
            List<DynamicObject> list = View.GetSelectedRowDatas(e.Key).ToList();
            // Each selected row is viewed as a BOM entry to read its BOM entry id and child
            // material id.
            List<long> bomEntryIds = list.Select((DynamicObject row) => ((PlanOrderBillView.PLBOMENTRY)row).BOMEntryID).ToList();
            List<long> childIDList = list.Select((DynamicObject row) => ((PlanOrderBillView.PLBOMENTRY)row).MaterialIdChild_Id).ToList();
            bool enable = false;
            if (MFGBillUtil.GetValue<string>(base.View.Model, "FDocumentStatus", -1, (string)null, (string)null).Equals("C"))
            {
                enable = false;
            }
            else if (bomEntryIds.Contains(0L) || !childIDList.All((long t) => bomMaterialIds.Any((long b) => b == t)))
            {
                enable = true;
            }
            ((IDynamicFormView)View).GetBarItem("FEntity", "tbDeleteEntry").Enabled = enable;
        }

        /// <summary>
        /// Runs before a row is deleted and can block it. It only acts on FEntity.
        /// </summary>
        public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            base.BeforeDeleteRow(e);
            if (!StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity"))
            {
                return;
            }
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            // If no data object exists at the row index, the deletion is allowed without further
            // checks.
            DynamicObject bomRow = Model.GetEntityDataObject(entity, e.Row);
            if (bomRow == null)
            {
                return;
            }
            PlanOrderBillView.PLBOMENTRY pLBOMENTRY = bomRow;
            long materialIdChild_Id = pLBOMENTRY.MaterialIdChild_Id;
            long bOMEntryID = pLBOMENTRY.BOMEntryID;
            // Rows with a BOMEntryID of zero or less can always be deleted.
            if (bOMEntryID <= 0)
            {
                return;
            }
            // A row with a positive BOMEntryID is protected when its child material is in
            // bomMaterialIds; the deletion is cancelled without a message.
            if (bomMaterialIds.Contains(materialIdChild_Id))
            {
                e.Cancel = true;
            }
        }
        
    }
}
