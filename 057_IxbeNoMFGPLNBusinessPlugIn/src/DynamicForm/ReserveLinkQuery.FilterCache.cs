/*
 * Filter, cache and navigation logic of the reserve-link query form. Applying a saved default
 * scheme, taking a filter-dialog result or opening from another form all follow the same order.
 * Each sets the demand date range, clears the in-memory caches and the three tree and top entries,
 * then rebuilds the material tree. CreateReserveLinkCache indexes the currently loaded link rows
 * by demand, parent, source and supply keys. ReloadDataFromDb refills the top list for one
 * material and restores the focused row before filling trace data. IsReturnType maps BOM and
 * plan-order entries to their owning order. The remaining helpers build field lists from the MRP
 * calculation bill and reserve-link metadata.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 预留关系综合查询插件
    /// </summary>
    public partial class ReserveLinkQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 默认展示方案
        /// </summary>
        protected bool GetDirectInScheme()
        {
            // Returns true only when the user's next-entry scheme for this form yields a non-empty
            // custom filter; in that case the filter is applied and the tree rebuilt. Every other
            // path returns false and changes nothing.
            var userDefaultScheme = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.GetNextEntrySchemeId(this.Context, "PLN_RESERVELINKQUERY");
            if (!ObjectUtils.IsNullOrEmpty(userDefaultScheme))
            {
                var filterFormMeta = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(this.Context, "BOS_FilterScheme");
                var filterCustomMeta = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_RESERVELINKQUERYFILTER");
                var dObj = BusinessDataServiceHelper.Load(this.Context, new object[] { userDefaultScheme }, filterFormMeta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (dObj != null)
                {
                    var schemeDynamic = new FilterScheme(dObj);
                    // A scheme named "Default Scheme", or one with null or empty content, returns
                    // false before any deserialization.
                    if (schemeDynamic.SchemeName.Equals("Default Scheme") || schemeDynamic.Scheme == null || schemeDynamic.Scheme.Equals(String.Empty))
                    {
                        return false;
                    }
                    // Decoding takes two steps: the scheme text becomes a SchemeEntity, then its
                    // CustomFilterSetting is deserialized against the custom filter form's
                    // metadata into a DynamicObject.
                    var schemeEntity = (SchemeEntity)new Kingdee.BOS.Serialization.DcxmlSerializer(new Kingdee.BOS.Core.Metadata.PreInsertData.PreInsertDataDcxmlBinder()).DeserializeFromString(schemeDynamic.Scheme, null);

                    var customDcxmlBinder = new DynamicObjectDcxmlBinder(filterCustomMeta.BusinessInfo)
                    {
                        OnlyDbProperty = false,
                        Culture = new CultureInfo(2052),
                    };
                    var customDcxml = new Kingdee.BOS.Serialization.DcxmlSerializer(customDcxmlBinder);
                    var customFilter = (DynamicObject)customDcxml.DeserializeFromString(schemeEntity.CustomFilterSetting, null);
                    if (!ObjectUtils.IsNullOrEmpty(customFilter))
                    {
                        filterParam.CustomFilter = customFilter;
                        // Missing date fields fall back to DateTime.MinValue and
                        // DateTime.MaxValue, which leaves that side of the demand date range open.
                        this.startTime = filterParam.CustomFilter.GetDynamicObjectItemValue<DateTime>("DemandDateFrom", DateTime.MinValue);
                        this.endTime = filterParam.CustomFilter.GetDynamicObjectItemValue<DateTime>("DemandDateTo", DateTime.MaxValue);
                        this.currentMaterialId = String.Empty;
                        // Caches and entries are cleared before CallMaterialTree, so the rebuilt
                        // tree cannot reuse links or rows loaded under the previous filter.
                        ClearCache();
                        ClearTraceEnity();
                        CallMaterialTree();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 显示筛选框
        /// </summary>
        protected virtual void ShowFilter(bool OnInitialize = false)
        {
            // The callback repeats the reset sequence of GetDirectInScheme whenever the dialog
            // returns a FilterParameter.
            MFGBillUtil.ShowFilterForm(this.View, "PLN_RESERVELINKQUERY", null, delegate (FormResult filterResult)
            {
                if (filterResult.ReturnData is FilterParameter)
                {
                    filterParam = (filterResult.ReturnData as FilterParameter);
                    this.startTime = filterParam.CustomFilter.GetDynamicObjectItemValue<DateTime>("DemandDateFrom", DateTime.MinValue);
                    this.endTime = filterParam.CustomFilter.GetDynamicObjectItemValue<DateTime>("DemandDateTo", DateTime.MaxValue);
                    this.currentMaterialId = String.Empty;
                    ClearCache();
                    ClearTraceEnity();
                    CallMaterialTree();
                }
                else if (OnInitialize)
                {
                    View.Close();
                }
            }, "PLN_RESERVELINKQUERYFILTER");
        }

        /// <summary>
        /// 从其他单据打开综合预留关系表单
        /// </summary>
        protected virtual void ShowFromOtherForm()
        {
            // filterParam is set to null before the rebuild, so CallMaterialTree runs without any
            // scheme or dialog filter.
            this.filterParam = null;
            this.currentMaterialId = String.Empty;
            ClearCache();
            ClearTraceEnity();
            CallMaterialTree();
        }

        /// <summary>
        /// 打开预留追溯查询
        /// </summary>
        private void ShowTraceBackForm()
        {
            // A function permission on PLN_ReserveTraceBack is checked first; without it, the user
            // sees a warning and no form opens.
            Context ctx = this.Context;
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = "PLN_ReserveTraceBack";
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(ctx, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!permissionAuthResult.Passed)
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有预留追溯查询的查看权限！", "015098000002947", SubSystemType.MFG, new object[0]), "", MessageBoxOptions.OK);
                return;
            }
            List<ReserveQueryBillInfo> list = new List<ReserveQueryBillInfo>();
            ReserveQueryOption reserveQueryOption = new ReserveQueryOption();
            reserveQueryOption.IsShowLeftTree = false;
            reserveQueryOption.IsShowMenu = false;
            // The bill to trace comes from row 0 of FFromId, FFromBillInterId and
            // FFromBillEntryId; an empty form id returns without opening anything.
            string value = MFGBillUtil.GetValue<string>(View.Model, "FFromId", 0, null, null);
            string fromBillInterId = MFGBillUtil.GetValue<string>(View.Model, "FFromBillInterId", 0, null, null);
            string fromBillEntryId = MFGBillUtil.GetValue<string>(View.Model, "FFromBillEntryId", 0, null, null);
            bool ifSupply = true;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                return;
            }
            // The form ids listed here are passed with ifSupply false; any other form id keeps the
            // default of true.
            if (value == "PLN_PLANORDER" || value == "PRD_MO" || value == "STK_Inventory" || value == "STK_MISCELLANEOUS" ||
                value == "STK_TRANSFERIN" || value == "PUR_PurchaseOrder" || value == "PUR_Requisition" ||
                value == "PLN_REQUIREMENTORDER" || value == "SUB_SUBREQORDER")
            {
                ifSupply = false;
            }
            list.Add(new ReserveQueryBillInfo(value, fromBillInterId, fromBillEntryId, ifSupply, ""));
            reserveQueryOption.BillInfos = list;
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.ParentPageId = View.PageId;
            dynamicFormShowParameter.FormId = "PLN_ReserveTraceBack";
            if (reserveQueryOption != null)
            {
                // The query option reaches the trace form through the view session under
                // FormInputParam. The close callback removes it so a later form does not pick up a
                // stale option.
                View.Session["FormInputParam"] = reserveQueryOption;
            }
            View.ShowForm(dynamicFormShowParameter, delegate (FormResult results)
            {
                if (reserveQueryOption != null)
                {
                    View.Session.Remove("FormInputParam");
                }
            });
        }

        /// <summary>
        /// 组织预留追溯缓存
        /// </summary>
        private void CreateReserveLinkCache()
        {
            // All six index dictionaries are emptied first, so a call with no current link rows
            // leaves them empty rather than holding old data.
            dicSrcSupplyLinkCache.Clear();
            dicSupplyLinkCache.Clear();
            dicSrcDemandLinkCache.Clear();
            dicDemandLinkCache.Clear();
            dicSrcParentLinkCache.Clear();
            dicParentLinkCache.Clear();
            if (ListUtils.IsEmpty(this.currentReserveLinkInfo))
            {
                return;
            }
            // Each row is indexed under its demand key and its parent key. Rows with a source form
            // are also indexed under combined keys. For example, a row with source S, demand D and
            // parent P lands in dicDemandLinkCache[D], dicParentLinkCache[P],
            // dicSrcDemandLinkCache["S_D"] and dicSrcParentLinkCache["S_P"], where each letter is
            // that bill's GetPkKey value.
            foreach (ReserveLinkView reserveLinkView in this.currentReserveLinkInfo)
            {
                OriBillInfo billInfoSrc = new OriBillInfo(reserveLinkView.SrcFormID_Id, reserveLinkView.SrcInterID, reserveLinkView.SrcEntryID);
                OriBillInfo billInfoDemand = new OriBillInfo(reserveLinkView.DemandFormID_Id, reserveLinkView.DemandInterID, reserveLinkView.DemandEntryID);
                OriBillInfo billInfoParent = new OriBillInfo(reserveLinkView.ParentFormID_Id, reserveLinkView.ParentInterID, reserveLinkView.ParentEntryID);
                List<ReserveLinkView> demandLinks = new List<ReserveLinkView>();
                // On a miss, TryGetValue sets the pre-built list to null, so a fresh list is
                // created and stored. The same row object can sit in several buckets at once.
                if (dicDemandLinkCache.TryGetValue(billInfoDemand.GetPkKey(), out demandLinks))
                {
                    demandLinks.Add(reserveLinkView);
                }
                else
                {
                    demandLinks = new List<ReserveLinkView>();
                    demandLinks.Add(reserveLinkView);
                    dicDemandLinkCache[billInfoDemand.GetPkKey()] = demandLinks;
                }
                List<ReserveLinkView> parentLinks = new List<ReserveLinkView>();
                if (dicParentLinkCache.TryGetValue(billInfoParent.GetPkKey(), out parentLinks))
                {
                    parentLinks.Add(reserveLinkView);
                }
                else
                {
                    parentLinks = new List<ReserveLinkView>();
                    parentLinks.Add(reserveLinkView);
                    dicParentLinkCache[billInfoParent.GetPkKey()] = parentLinks;
                }
                if (!String.IsNullOrWhiteSpace(reserveLinkView.SrcFormID_Id))
                {
                    var key = billInfoSrc.GetPkKey() + "_" + billInfoDemand.GetPkKey();
                    List<ReserveLinkView> srcDemandLinks = new List<ReserveLinkView>();
                    if (dicSrcDemandLinkCache.TryGetValue(key, out srcDemandLinks))
                    {
                        srcDemandLinks.Add(reserveLinkView);
                    }
                    else
                    {
                        srcDemandLinks = new List<ReserveLinkView>();
                        srcDemandLinks.Add(reserveLinkView);
                        dicSrcDemandLinkCache[key] = srcDemandLinks;
                    }


                    key = billInfoSrc.GetPkKey() + "_" + billInfoParent.GetPkKey();
                    List<ReserveLinkView> srcParentLinks = new List<ReserveLinkView>();
                    if (dicSrcParentLinkCache.TryGetValue(key, out srcParentLinks))
                    {
                        srcParentLinks.Add(reserveLinkView);
                    }
                    else
                    {
                        srcParentLinks = new List<ReserveLinkView>();
                        srcParentLinks.Add(reserveLinkView);
                        dicSrcParentLinkCache[key] = srcParentLinks;
                    }
                }

                // Each supply entry of the row adds the row under the key
                // ReserveQueryBillInfo.GetKey returns for that supply form, id, entry id and
                // entity key. One row can therefore be listed under several supplies.
                foreach(var se in reserveLinkView.EntityList)
                {
                    ReserveQueryBillInfo billInfoSupply = new ReserveQueryBillInfo(se.SupplyFormID_Id, se.SupplyInterID, se.SupplyEntryID,false ,se.SupplyEntityKey);
                    List<ReserveLinkView> supplyLinks = new List<ReserveLinkView>();
                    if (dicSupplyLinkCache.TryGetValue(billInfoSupply.GetKey(), out supplyLinks))
                    {
                        supplyLinks.Add(reserveLinkView);
                    }
                    else
                    {
                        supplyLinks = new List<ReserveLinkView>();
                        supplyLinks.Add(reserveLinkView);
                        dicSupplyLinkCache[billInfoSupply.GetKey()] = supplyLinks;
                    }
                    if (!String.IsNullOrWhiteSpace(reserveLinkView.SrcFormID_Id))
                    {
                        var key = billInfoSrc.GetPkKey() + "_" + billInfoSupply.GetKey();
                        List<ReserveLinkView> srcSupplyLinks = new List<ReserveLinkView>();
                        if (dicSupplyLinkCache.TryGetValue(key, out srcSupplyLinks))
                        {
                            srcSupplyLinks.Add(reserveLinkView);
                        }
                        else
                        {
                            srcSupplyLinks = new List<ReserveLinkView>();
                            srcSupplyLinks.Add(reserveLinkView);
                            dicSupplyLinkCache[key] = srcSupplyLinks;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        private void ClearCache()
        {
            // Empties the per-material bill lists, the per-bill trace cache, the bill data cache
            // and all six link indexes; grid rows are handled separately by ClearTraceEnity.
            this.billListByMaterialId.Clear();
            this.traceReserveLinkCacheDataByBillInfo.Clear();
            this.billDataCache.Clear();
            dicSupplyLinkCache.Clear();
            dicSrcSupplyLinkCache.Clear();
            dicSrcDemandLinkCache.Clear();
            dicDemandLinkCache.Clear();
            dicSrcParentLinkCache.Clear();
            dicParentLinkCache.Clear();
        }

        /// <summary>
        /// 清除预留关系
        /// </summary>
        private void ClearTraceEnity()
        {
            // Rows of both tree entries and the top entry are deleted in the model, then each
            // entry is refreshed so the grids show the empty state.
            base.Model.DeleteEntryData("FTreeFromEntry");
            base.Model.DeleteEntryData("FTreeToEntry");
            base.Model.DeleteEntryData("FTopEntity");
            base.View.UpdateView("FTreeFromEntry");
            base.View.UpdateView("FTreeToEntry");
            base.View.UpdateView("FTopEntity");
        }

        /// <summary>
        /// 重新从数据库数据导入
        /// </summary>
        /// <param name="material"></param>
        protected virtual void ReloadDataFromDb(string material)
        {
            // The focused top row is read before the refill so the same position can be refocused
            // afterwards.
            int num = base.View.Model.GetEntryCurrentRowIndex("FTopEntity");
            // A blank material returns before any cache is cleared.
            if (string.IsNullOrWhiteSpace(material))
            {
                return;
            }
            this.ClearCache();
            this.FillBillOrderList(material);
            int entryRowCount = base.View.Model.GetEntryRowCount("FTopEntity");
            if (entryRowCount <= 0)
            {
                return;
            }
            // The index falls back to 0 when the old row no longer exists; for example, old index
            // 5 with only 3 rows after the reload focuses row 0.
            if (entryRowCount < num + 1)
            {
                num = 0;
            }
            base.Model.SetEntryCurrentRowIndex("FTopEntity", num);
            base.View.SetEntityFocusRow("FTopEntity", num);
            // FShowAllReserve chooses between filling trace data for all rows and filling it for
            // the focused row only.
            bool value = Model.GetValue("FShowAllReserve").ConvertTo<bool>();
            if (value)
            {
                FillMultiTraceData();
            }
            else
            {
                this.FillTraceData(num);
            }
        }

        /// <summary>
        /// 是否返回父项
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="bill"></param>
        /// <param name="newReserveQeryBillInfo"></param>
        /// <returns></returns>
        private bool IsReturnType(string formId,ReserveQueryBillInfo bill, ref ReserveQueryBillInfo newReserveQeryBillInfo)
        {
            // For PRD_PPBOM, SUB_PPBOM and PLN_PLANORDER, this reads the material type of the
            // entry whose id equals bill.BillInfo.EntryID. Material type 2 returns true and leaves
            // newReserveQeryBillInfo untouched. Any other type points newReserveQeryBillInfo to
            // the owning order and returns false. Any other form id, a null result or no matching
            // row returns true.
            if (formId == "PRD_PPBOM")
            {
                QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
                {
                    FormId = formId,
                    SelectItems = SelectorItemInfo.CreateItems("FMaterialType as FMaterialType", "FMoId as FInterId", "FMOEntryID as FEntryId"),
                    FilterClauseWihtKey = string.Format(" {0}_FEntryId  = {1} ", "FEntity", Convert.ToInt64(bill.BillInfo.EntryID))
                };
                DynamicObjectCollection dynamicObjectCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(base.View.Context, queryBuilderParemeter, null);
                if (dynamicObjectCollection == null)
                {
                    return true;
                }
                DynamicObject dynamicObject = dynamicObjectCollection.FirstOrDefault();
                if (dynamicObject == null)
                {
                    return true;
                }
                bool isReturnPart = Convert.ToInt32(dynamicObject["FMaterialType"]) == 2;
                if (isReturnPart)
                {
                    return isReturnPart;
                }
                
                // The replacement points to the production order and entry that the BOM entry's
                // FMoId and FMOEntryID name.
                newReserveQeryBillInfo = new ReserveQueryBillInfo("PRD_MO", Convert.ToString(dynamicObject["FInterId"]), Convert.ToString(dynamicObject["FEntryId"]),false,"");
                return isReturnPart;
            }
            else if (formId == "SUB_PPBOM")
            {
                QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
                {
                    FormId = formId,
                    SelectItems = SelectorItemInfo.CreateItems("FMaterialType as FMaterialType", "FSubReqId as FInterId", "FSubReqEntryId as FEntryId"),
                    FilterClauseWihtKey = string.Format(" {0}_FEntryId  = {1} ", "FEntity", Convert.ToInt64(bill.BillInfo.EntryID))
                };
                DynamicObjectCollection dynamicObjectCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(base.View.Context, queryBuilderParemeter, null);
                if (dynamicObjectCollection == null)
                {
                    return true;
                }
                DynamicObject dynamicObject = dynamicObjectCollection.FirstOrDefault();
                if (dynamicObject == null)
                {
                    return true;
                }
                bool isReturnPart = Convert.ToInt32(dynamicObject["FMaterialType"]) == 2;
                if (isReturnPart)
                {
                    return isReturnPart;
                }
                
                // For subcontract BOMs, the replacement is the subcontract requisition entry read
                // from FSubReqId and FSubReqEntryId.
                newReserveQeryBillInfo = new ReserveQueryBillInfo("SUB_SUBREQORDER", Convert.ToString(dynamicObject["FInterId"]), Convert.ToString(dynamicObject["FEntryId"]),false,"");
                return isReturnPart;
            }else if(formId == "PLN_PLANORDER")
            {
                QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
                {
                    FormId = formId,
                    SelectItems = SelectorItemInfo.CreateItems("FMaterialTypeChild as FMaterialType", "FID as FInterId"),
                    FilterClauseWihtKey = string.Format(" {0}_FEntryId  = {1} ", "FEntity", Convert.ToInt64(bill.BillInfo.EntryID))
                };
                DynamicObjectCollection dynamicObjectCollection = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(base.View.Context, queryBuilderParemeter, null);
                if (dynamicObjectCollection == null)
                {
                    return true;
                }
                DynamicObject dynamicObject = dynamicObjectCollection.FirstOrDefault();
                if (dynamicObject == null)
                {
                    return true;
                }
                bool isReturnPart = Convert.ToInt32(dynamicObject["FMaterialType"]) == 2;
                if (isReturnPart)
                {
                    return isReturnPart;
                }
                // For plan orders, the replacement carries only the header id FID, with an empty
                // entry id.
                newReserveQeryBillInfo = new ReserveQueryBillInfo("PLN_PLANORDER", Convert.ToString(dynamicObject["FInterId"]), "",false, "");
                return isReturnPart;
            }
            return true;
        }
        /// <summary>
        /// A fixed list of demand-side (FD) and supply-side (FS) field keys of the MRP calculation
        /// bill. A new list is built on each call, so callers may modify it freely.
        /// </summary>
        public List<string> GetMrpCalBillQueryField()
        {
            return new List<string>
            {
                "FDRelationFormId",
                "FDRelationInterId",
                "FDRelationEntryId",
                "FDRelationBillNo",
                "FDRelationEntrySeq",
                "FDUnitId",
                "FDBaseUnitID",
                "FDMaterialId",
                "FDBaseQty",
                "FDBaseDemandQty",
                "FDBomId",
                "FDDemandDate",
                "FDPlanStartDate",
                "FDDemandOrgId",
                "FDMtoNo",
                "FDLot",
                "FDAuxPropId",
                "FDStockId",
                "FDStockLocId",
                "FDDemandQty",
                "FDOrgId",
                "FDDate",
                "FDCustId",
                "FSRelationFormId",
                "FSRelationInterId",
                "FSRelationEntryId",
                "FSRelationBillNo",
                "FSRelationEntrySeq",
                "FSUnitId",
                "FSBaseUnitID",
                "FSMaterialId",
                "FSBaseQty",
                "FSBaseSupplyQty",
                "FSBomId",
                "FSSupplyDate",
                "FSPlanStartDate",
                "FSSupplyOrgId",
                "FSMtoNo",
                "FSLot",
                "FSAuxPropId",
                "FSStockId",
                "FSStockLocId",
                "FSOrgId",
                "FSDate",
                "FSSupplierId"
            };
        }

        /// <summary>
        /// 获取预留追溯表头中非固定字段
        /// </summary>
        /// <param name="lstContainField">固定字段</param>
        /// <returns></returns>
        public List<string> GetMrpCalBillExceptField(List<string> lstContainField)
        {
            // Collects the key of every field in FDemandEntity, then FSupplyEntity, of
            // PLN_MRPCALCBILL that is not in lstContainField, using case-sensitive matching. For
            // example, passing a list that holds "FDMaterialId" leaves out only that field. Demand
            // keys come before supply keys.
            var queryList = new List<string>();
            FormMetadata metadata = MetaDataServiceHelper.Load(this.View.Context, "PLN_MRPCALCBILL", true) as FormMetadata;
            Entity demandEntity = metadata.BusinessInfo.GetEntity("FDemandEntity");
            Entity supplyEntity = metadata.BusinessInfo.GetEntity("FSupplyEntity");
            foreach (Field field in demandEntity.Fields)
            {
                if (!lstContainField.Contains(field.Key))
                {
                    queryList.Add(field.Key);
                }

            }

            foreach (Field field in supplyEntity.Fields)
            {
                if (!lstContainField.Contains(field.Key))
                {
                    queryList.Add(field.Key);
                }
            }
            return queryList;
        }

        /// <summary>
        /// 预留关系表子业务信息对象
        /// </summary>
        /// <returns></returns>
        private BusinessInfo GetLinkQuerySubBusinessInfo()
        {
            // Narrows the link form's business info to these keys; linkMetaData must already be
            // loaded before this runs.
            List<string> keys = new List<string>
            {
                "FDEMANDBILLNO",
                "FDEMANDINTERID",
                "FDemandENTRYID",
                "FDEMANDFORMID",
                "FPARENTBILLNO",
                "FPARENTINTERID",
                "FPARENTENTRYID",
                "FPARENTFORMID",
                "FSRCFORMID",
                "FSRCINTERID",
                "FSRCENTRYID",
                "FSRCBILLNO",
                "FRESERVETYPE",
                "FBASEDEMANDQTY",
                "FDEMANDDATE",
                "FDEMANDORGID",
                "FMATERIALID",
                "FSUPPLYFORMID",
                "FSUPPLYINTERID",
                "FSUPPLYENTRYID",
                "FSUPPLYBILLNO",
                "FSupplyEntityKey",
                "FSTOCKFORMID",
                "FSTOCKINTERID",
                "FSTOCKENTRYID",
                "FSUPPLYDATE",
                "FBASESUPPLYQTY",
                "FLINKTYPE",
                "FSUPPLYORGID",
                "FSUPPLYMATERIALID"
            };
            return this.linkMetaData.BusinessInfo.GetSubBusinessInfo(keys);
        }
        /// <summary>
        /// 预留档案元数据
        /// </summary>
        /// <returns></returns>
        protected virtual FormMetadata GetReserveLinkMeta()
        {
            // Loads metadata for whichever id GetReserveLinkFormId returns, so an override of that
            // id also changes the metadata loaded here.
            return (FormMetadata)MetaDataServiceHelper.Load(base.View.Context, this.GetReserveLinkFormId(), true);
        }
        /// <summary>
        /// 预留追溯典单据标识
        /// </summary>
        /// <returns></returns>
        protected virtual string GetReserveLinkFormId()
        {
            return "PLN_RESERVELINK";
        }
    }

}
