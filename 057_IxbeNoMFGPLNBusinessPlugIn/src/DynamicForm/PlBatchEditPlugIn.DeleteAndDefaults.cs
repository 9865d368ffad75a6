/*
 * Deletes selected planned-order rows from the batch-edit grid and fills per-row defaults: demand,
 * supply and in-stock organisations, release type, supply material with its workshop, and BOM.
 * Delete asks for confirmation, then splits the selection: saved rows are deleted on the server by
 * Id, and unsaved rows are only taken out of the grid. If the server returns a single push
 * warning, the user is asked again and the delete is retried with warnings ignored.
 * AttachDeleteOperiationResult then brings BillDataCache, network control, the entry rows and
 * their Seq values in line with the result. The defaulting helpers read the row, the material and
 * the user parameters, and several return early when OperationNumber is "CopyEntryRow".
 * GetFilterForReleaseBillType builds a bill-type filter from a row's release type, using the
 * shared prdBillTypes and subBillTypes lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using Enu_ReleaseType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType;
using Kingdee.BOS.BusinessEntity.BillType;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划订单批量维护插件
    /// </summary>
    public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
    {
        #region 基础事件

        public override void Delete()
        {
            List<DynamicObject> lstChooseEntryRow = base.GetSelectedItems();
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择需要删除的数据！", "015065000012549", SubSystemType.MFG), "");
                return;
            }
            // The deletion itself runs in this callback; any answer other than Yes returns without
            // changing data or grid.
            View.ShowMessage(
                ResManager.LoadKDString("是否确认删除？", "015065000012550", SubSystemType.MFG),
                MessageBoxOptions.YesNo,
                result =>
                {
                    if (result != MessageBoxResult.Yes)
                    {
                        return;
                    }
                    List<DynamicObject> removeRows = new List<DynamicObject>();
                    List<object> pkIds = new List<object>();
                    // Selected rows are keyed by Id so that bill ids reported as deleted can be
                    // mapped back to grid rows; all unsaved rows share the key 0.
                    Dictionary<long, IGrouping<long, DynamicObject>> chooseEntryRowGroup = lstChooseEntryRow.GroupBy(g => Convert.ToInt64(g["Id"])).ToDictionary(k => k.Key);
                    // A row whose Id is not "0" exists in the database and is deleted by primary
                    // key; a row with Id "0" exists only in the grid and is queued for local
                    // removal.
                    foreach (DynamicObject selectRowData in lstChooseEntryRow)
                    {
                        //新增未保存的数据直接移除
                        if (!selectRowData["Id"].ToString().Equals("0"))
                        {
                            pkIds.Add(selectRowData["Id"]);
                            continue;
                        }
                        removeRows.Add(selectRowData);
                    }
                    IOperationResult deleteResult = BusinessDataServiceHelper.Delete(this.Context, _oriTargetFormMetadata.BusinessInfo, pkIds.ToArray(), OperateOption.Create(), "");
                    // Only a result with exactly one validation error, and that error the
                    // "isPushWarning" warning, leads to the second question; any other error set
                    // goes straight to the normal result path below.
                    if (!ListUtils.IsEmpty(deleteResult.ValidationErrors)&&deleteResult.ValidationErrors.Count == 1)
                    {
                        var errInfo = deleteResult.ValidationErrors.FirstOrDefault();
                        if (errInfo.Id == "isPushWarning" && errInfo.Level == Kingdee.BOS.Core.Validation.ErrorLevel.Warning)
                        {
                            View.ShowMessage(errInfo.Message, MessageBoxOptions.YesNo, boxResult =>
                            {
                                // Answering No here leaves everything as it is, including unsaved
                                // rows queued in removeRows.
                                if (boxResult != MessageBoxResult.Yes)
                                {
                                    return;
                                }
                                OperateOption operateOption = OperateOption.Create();
                                // The retry sends the same ids with warnings ignored, so the push
                                // warning does not stop it again.
                                OperateOptionUtils.SetIgnoreWarning(operateOption, true);
                                deleteResult = BusinessDataServiceHelper.Delete(this.Context, _oriTargetFormMetadata.BusinessInfo, pkIds.ToArray(), operateOption, "");
                                // This second call runs inside the second message box callback,
                                // after the user answers. The result of the first attempt is
                                // not applied, so unsaved rows go through removeRows only here.
                                AttachDeleteOperiationResult(deleteResult, chooseEntryRowGroup, removeRows);

                            }, "");
                            // Returning here keeps the first, warning-only result from also being
                            // applied below.
                            return;
                        }
                    }
                    // This runs right after the first attempt when no pushed-order question is
                    // shown. Unsaved rows are removed from the grid here.
                    AttachDeleteOperiationResult(deleteResult, chooseEntryRowGroup, removeRows);
                },
                ResManager.LoadKDString("是否确认删除？", "015065000012550", SubSystemType.MFG));

        }

       
        /// <summary>
        /// 附加删除操作的结果
        /// </summary>
        /// <param name="deleteResult"></param>
        /// <param name="chooseEntryRowGroup"></param>
        /// <param name="removeRows"></param>
        private void AttachDeleteOperiationResult(IOperationResult deleteResult, Dictionary<long, IGrouping<long, DynamicObject>> chooseEntryRowGroup, List<DynamicObject> removeRows)
        {
            // This becomes true only when the server reports at least one deleted entity. It and
            // any removed rows decide whether the entry grid is refreshed at the end.
            bool unlockSucess = false;
            // Only entities the server reports as deleted are handled here; ids that failed keep
            // their rows and cache entries.
            if (!ListUtils.IsEmpty(deleteResult.SuccessDataEnity))
            {
                //关闭网控
                List<object> closeBillIds = new List<object>();
                foreach (var data in deleteResult.SuccessDataEnity)
                {
                    long billId = Convert.ToInt64(data["Id"]);
                    closeBillIds.Add(billId);
                    // Cached data of a bill that was deleted is discarded.
                    if (BillDataCache.TryGetValue(billId, out DynamicObject cacheData))
                    {
                        BillDataCache.Remove(billId);
                    }
                    // Only the first selected row with a deleted bill's id is queued for removal.
                    chooseEntryRowGroup.TryGetValue(billId, out IGrouping<long, DynamicObject> chooserows);
                    if (chooserows != null && chooserows.Count() > 0)
                    {
                        removeRows.Add(chooserows.FirstOrDefault());
                    }
                }
                unlockSucess = true;
                // Network control is released for all deleted bills in one call, after the loop
                // has collected their ids.
                StopNetworkCtrl(closeBillIds);
            }

            Entity entity = MyBusinessInfo.GetEntity("FBatchEntity");
            DynamicObjectCollection entityRow = this.View.Model.GetEntityDataObject(entity);
            foreach (DynamicObject removeRow in removeRows)
            {
                // Rows are removed first and Seq is renumbered afterwards, so the sequence stays
                // contiguous: with rows 1 to 4, removing row 2 leaves rows numbered 1, 2, 3.
                entityRow.Remove(removeRow);
            }
            //重置序号
            for (int index = 0; index < entityRow.Count; index++)
            {
                entityRow[index]["Seq"] = index + 1;
            }
            // Field enabled states are recomputed for the rows that remain.
            SetEntryFieldEnabledByStatus();
            ShowOperateResult(deleteResult, ResManager.LoadKDString("删除", "015065000012551", SubSystemType.MFG));
            // The entry grid is refreshed only when a bill was deleted or a row was removed.
            if (unlockSucess || removeRows.Count > 0)
            {
                View.UpdateView("FBatchEntity");
            }
        }
        #endregion

        /// <summary>
        /// Builds a filter on bill types that matches the release type of the row at rowIndex.
        /// Returns an empty string when the value does not parse as Enu_ReleaseType or matches no
        /// case.
        /// </summary>
        public virtual string GetFilterForReleaseBillType(int rowIndex)
        {
            string filterStr = "";
            string releaseType = MFGBillUtil.GetValue<string>(this.View.Model, "FReleaseType", rowIndex);
            List<SimpleBillType> billTypes = new List<SimpleBillType>();
            // Enum.TryParse accepts either an enum member name or its numeric text.
            if (Enum.TryParse(releaseType, out Enu_ReleaseType eReleaseType))
            {
                switch (eReleaseType)
                {
                    case Enu_ReleaseType.Assemble:
                        // Assemble keeps PRD_MO bill types whose IsEntrust is false. With two such
                        // types numbered X and Y, the result is FBILLFORMID='PRD_MO' And FNUMBER
                        // IN ('X','Y').
                        filterStr = string.Format("FBILLFORMID='{0}'", "PRD_MO");
                        
                        foreach (var unit in prdBillTypes)
                        {
                            DynamicObject typepara = unit.BillTypePara;
                            // IsEntrust is turned into text and then parsed, so the parameter
                            // value must read as "True" or "False".
                            bool isEntrust = Convert.ToBoolean(typepara["IsEntrust"].ToString());

                            if (!isEntrust)
                            {
                                billTypes.Add(unit);
                            }
                        }

                        filterStr += $" And {"FNUMBER"} IN ('{string.Join("','", billTypes.Select(o => o.Number))}')";
                        break;
                    case Enu_ReleaseType.OrgEnTrust:
                        // OrgEnTrust is the mirror case: it keeps only the PRD_MO bill types whose
                        // IsEntrust is true.
                        filterStr = string.Format("FBILLFORMID='{0}'", "PRD_MO");
                        foreach (var unit in prdBillTypes)
                        {
                            DynamicObject typepara = unit.BillTypePara;
                            bool isEntrust = Convert.ToBoolean(typepara["IsEntrust"].ToString());

                            if (isEntrust)
                            {
                                billTypes.Add(unit);
                            }
                        }
                        filterStr += $" And {"FNUMBER"} IN ('{string.Join("','", billTypes.Select(o => o.Number))}')";
                        break;
                    case Enu_ReleaseType.SubRequest:
                        filterStr = string.Format("FBILLFORMID='{0}'", "SUB_SUBREQORDER");
                        // Every entry of subBillTypes is listed, without filtering.
                        filterStr += $" And {"FNUMBER"} IN ('{string.Join("','", subBillTypes.Select(o => o.Number))}')";
                        break;
                    case Enu_ReleaseType.PurChase:
                        // Purchase restricts only by form id, with no bill-type number list.
                        filterStr = string.Format("FBILLFORMID='{0}'", "PUR_Requisition");
                        break;
                    default:
                        break;
                }

            }
            return filterStr;
        }
        /// <summary>
        /// 需求组织默认值
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetDemandOrgDefault(DynamicObject dynamicObject, dynamic dynamic)
        {
            // A value of zero or less counts as unset and gets the current organisation; an
            // existing demand organisation is kept.
            var demandOrgid = Convert.ToInt64(dynamicObject["DemandOrgId_Id"]);
            if (demandOrgid <= 0)
            {
                Field demandField = MyBusinessInfo.GetField("FDemandOrgId");
                this.View.Model.SetValue(demandField, dynamicObject, this.View.Context.CurrentOrganizationInfo.ID);
            }
        }

        private void SetProductLine(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Copied rows keep the values they were copied with.
            if (OperationNumber.Equals("CopyEntryRow"))
            {
                return;
            }
            var model = dynamicObject["MaterialId"] as DynamicObject;
            Field BusinessField = MyBusinessInfo.GetField("FReleaseType");
            // Without a material there is nothing to derive, and the release type is left as it
            // is.
            if (model == null)
            {
               
                return;
            }

            // Flags are read from the first MaterialBase row and the first MaterialProduce row of
            // the material.
            string isProduce = (model["MaterialBase"] as DynamicObjectCollection).FirstOrDefault()["IsProduce"].ToString();

            bool isProductLine = Convert.ToBoolean((model["MaterialProduce"] as DynamicObjectCollection).FirstOrDefault()["IsProductLine"].ToString());

            // Only a material that is both produced and flagged as product line gets
            // ProductionLine; in every other case the release type keeps its current value.
            if (Convert.ToBoolean(isProduce))
            {
                if (isProductLine)
                {
                    this.View.Model.SetValue(BusinessField, dynamicObject, Enu_ReleaseType.ProductionLine);
                }
                return;
            }

        }
        /// <summary>
        /// 供应组织默认值
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dynamic"></param>
        private void SetSupplyOrgDefault(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Works the same way as the demand organisation default: a value of zero or less is
            // replaced by the current organisation.
            var supplyOrgid = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
            if (supplyOrgid <= 0)
            {
                Field supplyField = MyBusinessInfo.GetField("FSupplyOrgId");
                this.View.Model.SetValue(supplyField, dynamicObject, this.View.Context.CurrentOrganizationInfo.ID);
            }
        }
        #region 入库组织

        /// <summary>
        /// 入库组织默认值
        /// </summary>
        /// <param name="dynamicObject"></param>
        private void SetInStockOrgIdDefault(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Copied rows keep the in-stock organisation they were copied with.
            if (OperationNumber.Equals("CopyEntryRow"))
            {
                return;
            }
            //需求组织
            var demandOrgid = Convert.ToInt64(dynamicObject["DemandOrgId_Id"]);
            //供应组织
            var supplyOrgId = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
            Field inStockOrgField = MyBusinessInfo.GetField("FInStockOrgId");
            
            // The per-user PLN_PLANORDER parameter, if it has DefInStockOrg, takes precedence over
            // all rules below.
            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_PlanOrderParam");
            //当前用户参数
            DynamicObject userParamterDynamic = UserParamterServiceHelper.Load(this.Context, formMetadata.BusinessInfo, Context.UserId, "PLN_PLANORDER", "UserParameter");
     
            //如果当前用户参数存在特定属性
            if (userParamterDynamic != null && userParamterDynamic.DynamicObjectType.Properties.Contains("DefInStockOrg"))
            {
                //获取默认入库组织类型
                var defaultInStockType = userParamterDynamic.GetDynamicValue<string>("DefInStockOrg");
                //如果组织类型为需求组织，则设置入库组织为需求组织ID
                if (StringUtils.EqualsIgnoreCase("B", defaultInStockType))
                {
                    // A value of "B" (any case) selects the demand organisation; any other value,
                    // empty included, selects the supply organisation. This branch does not check
                    // the organisation function list.
                    View.Model.SetValue(inStockOrgField, dynamicObject, demandOrgid);
                    return;
                }
                View.Model.SetValue(inStockOrgField, dynamicObject, supplyOrgId);
                return;
            }
            //如果供应组织 为0 返回为0
            long resultValue = 0L;
            // From here on, each case that cannot be resolved writes 0 into the field, so no
            // earlier value is left behind.
            if (supplyOrgId == 0)
            {
                View.Model.SetValue(inStockOrgField, dynamicObject, resultValue);
                return;
            }
            //获取入库组织的字段，并尝试将其转换为OrgField类型
            OrgField orgField = (OrgField)inStockOrgField;

            //根据组织职能和FuncId
            long[] hasAuthOrgList = OrganizationServiceHelper.GetOrgIdsByFuncId(Context, orgField.OrgFuncs);
            //如果需求组织和供应组织相同，则设置入库组织为供应组织ID
            if (demandOrgid == supplyOrgId)
            {
                // When demand and supply are the same organisation, it becomes the in-stock
                // organisation only if it has the in-stock field's org functions.
                if (hasAuthOrgList.Contains(demandOrgid))
                {
                    resultValue = supplyOrgId;
                }
                View.Model.SetValue(inStockOrgField, dynamicObject, resultValue);
                return;
            }

            //物料ID 为0 ，返回0
            long materialId = Convert.ToInt64(dynamicObject["MaterialId_Id"]);
            if (0 == materialId)
            {
                View.Model.SetValue(inStockOrgField, dynamicObject, resultValue);
                return;
            }
            //规划属性
            var materialPlanCollection = ((dynamicObject["MaterialId"] as DynamicObject)["MaterialPlan"] as DynamicObjectCollection);
            // The supply source is taken from the first MaterialPlan row of the material.
            long supplyManagerEID = Convert.ToInt64(materialPlanCollection.FirstOrDefault()["SupplySourceId_Id"]);
            if (0 == supplyManagerEID)
            {
                View.Model.SetValue(inStockOrgField, dynamicObject, resultValue);
                return;
            }

            // The supply source must exist and belong to this row's demand organisation; otherwise
            // the field is cleared.
            DynamicObject supplyManagerDataEntity = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { supplyManagerEID }, SupplyManagerMeta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
            //获取供应源
            if (supplyManagerDataEntity == null || Convert.ToInt64(supplyManagerDataEntity["DemandOrgId_Id"]) != demandOrgid)
            {
                View.Model.SetValue(inStockOrgField, dynamicObject, 0);
                return;
            }
            var supplyManagerEntry = supplyManagerDataEntity["SUPPLYMANAGEENTRY"] as DynamicObjectCollection;
            //供应类型：如果当前记录的供应组织与供应源的供应组织一致,返回供应源的供应类型；否则返回空字符串
            string supplyType = supplyManagerEntry.Where(e =>
            {
                // Only supply source entries whose supply organisation matches the row's supply
                // organisation count; the first match provides the supply type.
                var sourceOrgId = Convert.ToInt64(e["SupplyOrgId_Id"]);
                if (sourceOrgId != supplyOrgId)
                {
                    return false;
                }
                return true;
            }).Select(p => p["SupplyType"].ToString()).FirstOrDefault();

            // Example: demand 100, supply 200, and a matching entry with SupplyType "1" gives 200;
            // any other non-empty type gives 100. Either value is kept only if it appears in
            // hasAuthOrgList, and no matching entry gives 0.
            resultValue = 0;
            if (!string.IsNullOrEmpty(supplyType))
            {
                resultValue = supplyType.Equals("1") ? supplyOrgId : demandOrgid;
                resultValue = hasAuthOrgList.Contains(resultValue) ? resultValue : 0;
            }
            View.Model.SetValue(inStockOrgField, dynamicObject, resultValue);
        }
        #endregion

        /// <summary>
        /// 供应物料
        /// </summary>
        /// <param name="dynamicObject"></param>
        private void SetSupplyMaterialId(DynamicObject dynamicObject, dynamic dynamic)
        {
            // Copied rows keep their supply material and department.
            if (OperationNumber.Equals("CopyEntryRow"))
            {
                return;
            }
            long supplyMaterialId = 0;
            long materialId = Convert.ToInt64(dynamicObject["MaterialId_Id"]);
            long supplyOrgId = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
            Field supplyMaterialField = MyBusinessInfo.GetField("FSupplyMaterialId");
            Field prdDeptIdField = MyBusinessInfo.GetField("FPrdDeptId");

            // The supply material is looked up only when both the material and the supply
            // organisation are set; otherwise it stays 0.
            if (materialId != 0 && supplyOrgId != 0)
            {
                supplyMaterialId = PlanOrderServiceHelper.GetMtrl(this.Context, supplyOrgId, materialId);
            }
            long deptValue = 0;
            if (supplyMaterialId > 0)
            {
                FormMetadata materialMetaData = MetaDataServiceHelper.Load(this.Context, "BD_MATERIAL") as FormMetadata;
                // The department is the WorkShopId of the first MaterialProduce row of the supply
                // material.
                DynamicObject suppleMaterial = MFGServiceHelper.LoadWithCache(this.Context, new object[] { supplyMaterialId }, materialMetaData.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();

                //物料生产属性 获取车间
                DynamicObjectCollection materialProduceDyc = suppleMaterial["MaterialProduce"] as DynamicObjectCollection;
                DynamicObject materialProduceDataEntity = materialProduceDyc.FirstOrDefault();
                deptValue = Convert.ToInt64(materialProduceDataEntity["WorkShopId_Id"]);
            }
            //更新车间
            View.Model.SetValue(prdDeptIdField, dynamicObject, deptValue);
            // Both fields are always written, so a missing supply material also clears the
            // department to 0.
            View.Model.SetValue(supplyMaterialField, dynamicObject, supplyMaterialId);
        }

        /// <summary>
        /// Bom版本
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="dyn"></param>
        private void SetBomIdByReleaseType(DynamicObject dynamicObject, dynamic dyn)
        {
            // Nothing is changed when the release type is "3".
            DynamicObject bomIdBaseObject = dynamicObject["BomId"] as DynamicObject;
            string releaseType = dynamicObject.GetDynamicValue<string>("ReleaseType");

            if (!ObjectUtils.IsNullOrEmpty(bomIdBaseObject) && releaseType != "3")
            {
                string bomUse = bomIdBaseObject.GetDynamicValue<string>("BOMUSE");
                // A BOM whose BOMUSE is "99" is kept; any other BOM is replaced with the default.
                if (bomUse != "99")
                {
                    SetBomIdDefault(dynamicObject, dyn);
                    return;
                }
            }
           
           else if (releaseType != "3")
            {
                // A row with no BOM gets the default BOM.
                SetBomIdDefault(dynamicObject, dyn);
            }
        }

    }
}
