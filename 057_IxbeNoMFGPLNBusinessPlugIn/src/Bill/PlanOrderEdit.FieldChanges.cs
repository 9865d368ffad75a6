/*
 * Keeps the plan order's dependent fields in line when the release type, supply organization,
 * supply material or start dates change. SetDefaultReleaseBillType reads the first produce,
 * subcontract or purchase settings row of the supply material. From it, the method picks a default
 * release bill type number and decides whether that field can be edited. The owner helpers fill
 * the owner type and owner organization. SetReleaseTypeItems rebuilds the release-type dropdown
 * from the supply organization's function codes and records the allowed values in the shared
 * displayItems list. The start-date handlers pass the row to the Reset methods; the QtyChange
 * variants first require the material's first planning row to have a nonzero VarLeadTime.
 */
#region 命名空间
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using Enu_ReleaseType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType;

#endregion

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 计划订单单据插件
    /// </summary>
    public partial class PlanOrderEdit : AbstractMFGBillPlugIn
    {
        #region 基类方法重写
        /// <summary>
        /// 设置缺省投放单据类型
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        public virtual void SetDefaultReleaseBillType(DynamicObject dynamicObject, dynamic dynamic)
        {
            // 获取订单当前对象
            PlanOrderBillView planOrder = (PlanOrderBillView)dynamicObject;

            //订单类型，参见枚举：Enu_ReleaseType
            string relType = MFGBillUtil.GetValue<string>(this.View.Model, "FReleaseType");
            // The TryParse result is not used, so an empty or unparsable FReleaseType leaves
            // relName at the enum's default value, and the checks and switch below act on that
            // value.
            Enu_ReleaseType relName;
            Enum.TryParse(relType, out relName);

            // With no supply material there is nothing to take a default from, so the bill type is
            // cleared and only the lock state is decided, based on the release type alone.
            if (planOrder.SupplyMaterialId_Id == 0)
            {
                //没有指定供应物料时，投放类型为SMTProduction则投放单据类型不锁定
                if (relName == Enu_ReleaseType.SMTProduction)
                {
                    this.View.StyleManager.SetEnabled("FReleaseBillType", "LOCKRELEASEBILLTYPE", false);
                }
                else
                {
                    this.View.StyleManager.SetEnabled("FReleaseBillType", "LOCKRELEASEBILLTYPE", true);
                }
                this.View.Model.SetItemValueByNumber("FReleaseBillType", "");
                return;
            }

            // The view wrapper is turned back into the raw material object so its settings
            // collections can be read by key.
            DynamicObject supplyMater = (DynamicObject)(DynamicObjectView)planOrder.SupplyMaterialId;
            DynamicObject productmaterial = null;//排产投放类型物料
            // materialProduceCol also holds the subcontract and purchase collections in the later
            // switch cases.
            DynamicObjectCollection materialProduceCol;
            // Only the first MaterialProduce row is used, and that one row serves both the Plan
            // and OrgEnTrust cases.
            if (!ObjectUtils.IsNullOrEmpty(supplyMater)
                && supplyMater["MaterialProduce"] != null
                && (supplyMater["MaterialProduce"] as DynamicObjectCollection).Count() > 0)
            {
                materialProduceCol = supplyMater["MaterialProduce"] as DynamicObjectCollection;
                productmaterial = materialProduceCol.FirstOrDefault();
            }
            // The field is enabled whenever a supply material exists; only the SMTProduction case
            // disables it again below.
            this.View.StyleManager.SetEnabled("FReleaseBillType", "LOCKRELEASEBILLTYPE", true);

            // Stays empty when the settings row or its bill type reference is missing, and the
            // empty value then clears the field at the end.
            string releaseBillType = "";
            switch (relName)
            {
                #region 从物料缺省取值
                case Enu_ReleaseType.Plan://计划投放
                    if (!ObjectUtils.IsNullOrEmpty(productmaterial))
                    {
                        // Plan takes the Number of the produce row's ProduceBillType reference.
                        DynamicObject produceBillType = (DynamicObject)productmaterial["ProduceBillType"];
                        if (!ObjectUtils.IsNullOrEmpty(produceBillType))
                        {
                            releaseBillType = (produceBillType["Number"]).ToString();
                        }
                    }
                    break;
                // OrgEnTrust reads the same produce row but uses its OrgTrustBillType reference
                // instead.
                case Enu_ReleaseType.OrgEnTrust:
                    if (!ObjectUtils.IsNullOrEmpty(productmaterial))
                    {
                        DynamicObject orgTrustbillType = (DynamicObject)productmaterial["OrgTrustBillType"];
                        if (!ObjectUtils.IsNullOrEmpty(orgTrustbillType))
                        {
                            releaseBillType = (orgTrustbillType["Number"]).ToString();
                        }
                    }
                    break;
                case Enu_ReleaseType.SubRequest:// 委外：取物料委外投放设置下的委外投放单据类型缺省值
                    DynamicObject outsourcingSet = null;
                    if (!ObjectUtils.IsNullOrEmpty(supplyMater)
                        && supplyMater["MaterialSubcon"] != null
                        && (supplyMater["MaterialSubcon"] as DynamicObjectCollection).Count() > 0)
                    {
                        // Subcontract settings come from the first MaterialSubcon row, independent
                        // of the produce row found above.
                        materialProduceCol = supplyMater["MaterialSubcon"] as DynamicObjectCollection;
                        outsourcingSet = materialProduceCol.FirstOrDefault();
                    }
                    if (!ObjectUtils.IsNullOrEmpty(outsourcingSet))
                    {
                        DynamicObject suBillType = (DynamicObject)outsourcingSet["SubBillType"];
                        if (!ObjectUtils.IsNullOrEmpty(suBillType))
                        {
                            releaseBillType = suBillType["Number"].ToString();
                        }
                    }
                    break;
                case Enu_ReleaseType.Purchase:
                    DynamicObject purchase = null;
                    if (!ObjectUtils.IsNullOrEmpty(supplyMater)
                        && supplyMater["MaterialPurchase"] != null
                        && (supplyMater["MaterialPurchase"] as DynamicObjectCollection).Count() > 0)
                    {
                        materialProduceCol = supplyMater["MaterialPurchase"] as DynamicObjectCollection;
                        purchase = materialProduceCol.FirstOrDefault();
                    }
                    // With no purchase row at all the value stays empty; if the row exists but has
                    // no POBillTypeId, this class's purBillType value is used instead.
                    if (!ObjectUtils.IsNullOrEmpty(purchase))
                    {
                        DynamicObject _PurBillType = (DynamicObject)purchase["POBillTypeId"];
                        releaseBillType = ObjectUtils.IsNullOrEmpty(_PurBillType) ? this.purBillType : Convert.ToString(_PurBillType["Number"]);
                    }
                    break;
                // SMTProduction locks the field and leaves releaseBillType empty, so the field is
                // also cleared.
                case Enu_ReleaseType.SMTProduction:
                    this.View.StyleManager.SetEnabled("FReleaseBillType", "LOCKRELEASEBILLTYPE", false);
                    break;
                default:
                    break;
                    #endregion
            }
            // Every path that found no bill type writes an empty string here, so an old value
            // never survives a release-type or material change.
            this.View.Model.SetItemValueByNumber("FReleaseBillType", releaseBillType);
        }

        /// <summary>
        /// 初始化时，货主为空则设置货主
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetBillHeadOwner4Init(DynamicObject dynamicObject, dynamic dynamic)
        {
            PlanOrderBillView planOrder = (PlanOrderBillView)dynamicObject;
            // A nonzero OwnerId_Id means an owner is already present, so initialization leaves it
            // untouched.
            if (planOrder.OwnerId_Id != 0)
            {
                return;
            }
            this.SetBillHeadOwner(dynamicObject, dynamic);
        }

        /// <summary>
        /// 供应组织改变时，设置货主
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetBillHeadOwner4Change(DynamicObject dynamicObject, dynamic dynamic = null)
        {
            // Unlike the Init variant, this does not check for an existing owner, so a supply
            // organization change always recomputes the owner.
            this.SetBillHeadOwner(dynamicObject, dynamic);
        }

        /// <summary>
        /// 设置货主
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetBillHeadOwner(DynamicObject dynamicObject, dynamic dynamic)
        {
            PlanOrderBillView planOrder = (PlanOrderBillView)dynamicObject;
            // The owner type is reset to organization before the owner id is chosen, so the id
            // written below is read as an organization.
            this.Model.SetValue("FOwnerTypeId", "BD_OwnerOrg");
            // ReleaseType is compared as a string against the enum's integer value, for example
            // "4" for OrgEnTrust. For that type the demand organization owns the goods; any
            // other type uses the supply organization.
            if (planOrder.ReleaseType.Equals(((int)Enu_ReleaseType.OrgEnTrust).ToString()))
            {
                this.Model.SetValue("FOwnerId", planOrder.DemandOrgId_Id);
                return;
            }
            // When the supply organization is still empty, FOwnerId keeps its previous value
            // instead of being set to zero.
            if (planOrder.SupplyOrgId_Id != 0)
            {
                this.Model.SetValue("FOwnerId", planOrder.SupplyOrgId_Id);
            }
        }

        /// <summary>
        /// 设置订单可选范围
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetReleaseTypeItems(DynamicObject dynamicObject, dynamic dynamic = null)
        {
            //先根据界面获取订单类型
            ComboField releaseTypeField = this.View.BusinessInfo.GetField("FReleaseType") as ComboField;
            DynamicObject enumObject = releaseTypeField.EnumObject;
            // Sorting by Seq here makes the filtered groups built later keep the configured
            // dropdown order within each group.
            IEnumerable<DynamicObject> enumList = enumObject.GetDynamicObjectItemValue<DynamicObjectCollection>("Items", null).OrderBy(g => g.GetDynamicObjectItemValue<int>("Seq", 0)).ToList();

            //根据供应组织的组织特型调整单据类型可选范围
            ComboFieldEditor comboFieldEde = this.View.GetFieldEditor<ComboFieldEditor>("FReleaseType", 0);
            PlanOrderBillView planOrder = (PlanOrderBillView)dynamicObject;
            // The supply organization, not a creating one, is what decides which release types may
            // be offered.
            DynamicObject createOrg = (DynamicObject)(DynamicObjectView)planOrder.SupplyOrgId;
            // With no supply organization the dropdown is emptied completely, and not even the
            // blank entry is added.
            if (createOrg == null)
            {
                comboFieldEde.SetComboItems(new List<EnumItem>());
                return;
            }
            // OrgFunctions is read as one string and searched for function codes by substring in
            // SetDisplayItems.
            string orgFunctions = createOrg["OrgFunctions"].ToString();

            var boundEnumItems = new List<DynamicObject>();
            List<string> lstDisplayItems = new List<string>();
            // The shared displayItems list is cleared first, so it holds only the values allowed
            // for the current organization; SetDisplayItems appends to it.
            displayItems.Clear();
            this.SetDisplayItems(orgFunctions, boundEnumItems, lstDisplayItems, enumList);

            var newEnumItems = new List<EnumItem>();
            //加一个空值
            newEnumItems.Add(new EnumItem { Value = "0", Caption = new LocaleValue(""), Seq = 0 });
            // Each bound item copies Value, Caption and Seq, and items keep the order
            // SetDisplayItems appended them rather than being sorted again.
            boundEnumItems.ForEach(o => newEnumItems.Add(new EnumItem
            {
                Value = o.GetDynamicObjectItemValue("Value", (string)null),
                Caption = o.GetDynamicObjectItemValue("Caption", (LocaleValue)null),
                Seq = o.GetDynamicObjectItemValue("Seq", 0)
            }));
            // The blank entry always comes first, so an organization whose functions match neither
            // code gets a dropdown with only the blank choice.
            comboFieldEde.SetComboItems(newEnumItems);
        }

        /// <summary>
        /// 根据组织职能确定可显示的订单类型
        /// </summary>
        /// <param name="orgFunctions"></param>
        /// <param name="useItems"></param>
        /// <param name="lstDisplayItems"></param>
        /// <param name="items"></param>
        private void SetDisplayItems(string orgFunctions, List<DynamicObject> useItems, List<string> lstDisplayItems,
            IEnumerable<DynamicObject> items)
        {
            // The two checks are independent, so an organization with both codes gets values 1, 2,
            // 4, 5 followed by 3, each group in Seq order; with neither code, useItems and
            // displayItems stay empty.
            if (orgFunctions.Contains(("104")))
            {
                //工厂
                lstDisplayItems = new List<string> { "1", "2", "4", "5" };
                displayItems.AddRange(lstDisplayItems);
                // Only enum items whose Value appears in the list are kept, but every listed value
                // goes into displayItems whether or not a matching enum item exists.
                useItems.AddRange(items.Where(w => lstDisplayItems.Contains(w.GetDynamicObjectItemValue("Value", (string)null))).ToList());
            }

            if (orgFunctions.Contains("102"))
            {
                //采购
                lstDisplayItems = new List<string> { "3" };
                displayItems.AddRange(lstDisplayItems);
                // Appends after any factory items rather than replacing them.
                useItems.AddRange(items.Where(w => lstDisplayItems.Contains(w.GetDynamicObjectItemValue("Value", (string)null))).ToList());
            }
        }

        /// <summary>
        /// 计划开始日期变化
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void PlanStartDateChange(DynamicObject dynamicObject, dynamic dynamic)
        {
            this.ResetPlanFinishDate(dynamicObject);
        }

        /// <summary>
        /// 计划开始日期变化
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SingleOrgPlanStartDateChange(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Same trigger as PlanStartDateChange, but the row goes to the single-organization
            // reset.
            this.ResetPlanFinishDateSingleOrg(dynamicObject);
        }

        /// <summary>
        /// 下达日期修改
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void FirmStartDateChange(DynamicObject dynamicObject, dynamic dynamic)
        {
            this.ResetFirmFinishDate(dynamicObject);
        }

        /// <summary>
        /// 批量新增时，如果订单数量有关联关系，则进度跟随
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void PlanStartDateQtyChange(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Each guard ends the handler quietly: no material, no planning row, or a zero
            // VarLeadTime means the finish date is not reset.
            DynamicObject material = dynamicObject.GetDynamicValue<DynamicObject>("MaterialId", null);
            if (material == null)
            {
                return;
            }
            // Only the first MaterialPlan row is checked.
            DynamicObject materialPlan = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault();
            if (materialPlan == null)
            {
                return;
            }
            decimal varLeadTime = materialPlan.GetDynamicValue<decimal>("VarLeadTime", 0);
            // Zero is also the default when VarLeadTime is missing, so an absent value skips the
            // reset as well.
            if (varLeadTime == 0)
            {
                return;
            }
            this.ResetPlanFinishDate(dynamicObject);
        }

        //组织内
        private void SingleOrgPlanStartDateQtyChange(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Same guards as PlanStartDateQtyChange; only the final reset call differs.
            DynamicObject material = dynamicObject.GetDynamicValue<DynamicObject>("MaterialId", null);
            if (material == null)
            {
                return;
            }
            DynamicObject materialPlan = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault();
            if (materialPlan == null)
            {
                return;
            }
            decimal varLeadTime = materialPlan.GetDynamicValue<decimal>("VarLeadTime", 0);
            if (varLeadTime == 0)
            {
                return;
            }
            this.ResetPlanFinishDateSingleOrg(dynamicObject);
        }

        /// <summary>
        /// 批量新增时，如果订单数量有关联关系，则进度跟随
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void FirmStartDateQtyChange(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Same guards as the plan-date variant, applied before the firm finish date is reset.
            DynamicObject material = dynamicObject.GetDynamicValue<DynamicObject>("MaterialId", null);
            if (material == null)
            {
                return;
            }
            DynamicObject materialPlan = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault();
            if (materialPlan == null)
            {
                return;
            }
            decimal varLeadTime = materialPlan.GetDynamicValue<decimal>("VarLeadTime", 0);
            if (varLeadTime == 0)
            {
                return;
            }
            this.ResetFirmFinishDate(dynamicObject);
        }

        /// <summary>
        /// 设置供应材料
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetSupplyMaterialId(DynamicObject dynamicObject, dynamic dynamic = null)
        {
            // Stays 0 unless both the material and the supply organization are set and the lookup
            // returns an id.
            long suppyMaterialId = 0;
            long materialId = Convert.ToInt64((dynamicObject["MaterialId_Id"]));
            long supplyOrgId = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
            if (materialId != 0 && supplyOrgId != 0)
            {
                // The supply material id comes from PlanOrderServiceHelper.GetMtrl for this supply
                // organization and material pair.
                suppyMaterialId = PlanOrderServiceHelper.GetMtrl(this.Context, supplyOrgId, materialId);
            }

            // Defaults to 0, so when no supply material is found the production department is
            // cleared along with it.
            long prdDeptId = 0;
            if (suppyMaterialId > 0)
            {
                // The BD_MATERIAL metadata provides the object type that the cached loader needs
                // to build the material object.
                FormMetadata materialdete = MetaDataServiceHelper.Load(this.Context, "BD_MATERIAL", true) as FormMetadata;
                DynamicObject material = MFGServiceHelper.LoadWithCache(this.Context, new object[] { suppyMaterialId }, materialdete.BusinessInfo.GetDynamicObjectType(), false)
                    .FirstOrDefault();
                DynamicObjectCollection materialCols = material["MaterialProduce"] as DynamicObjectCollection;
                // Only the first MaterialProduce row supplies the workshop used as production
                // department.
                DynamicObject materialCol = materialCols.FirstOrDefault();
                //根据供应材料获取生产部门
                prdDeptId = Convert.ToInt64(materialCol["WorkShopId_Id"]);
            }
            // Both fields are written on every call, including zero values, so stale department
            // and supply material ids are cleared.
            this.Model.SetValue("FPrdDeptId", prdDeptId);
            this.Model.SetValue("FSupplyMaterialId", suppyMaterialId);
        }
        #endregion
    }
}
