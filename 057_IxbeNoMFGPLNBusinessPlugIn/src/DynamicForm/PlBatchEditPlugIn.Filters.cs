/*
 * Per-row helpers for the batch-edit plug-in on planning orders. Rows are found in the
 * "FBatchEntity" entry list by position. The helpers fill in the production department, owner and
 * release type, lock or unlock fields, and limit the release-type drop-down to what the supplying
 * organization allows. They also load a saved filter scheme or show the filter form, and build SQL
 * condition strings for the supplier, demand organization, material, BOM and supply organization
 * lookups. State shared across calls: displayItems, which is cleared before each SetDisplayItems
 * call and later checked for the current release type, plus filterParam and ColumnSetting.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Enu_ReleaseType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划订单批量维护插件
    /// </summary>
    public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
    {
        /// <summary>
        /// Fills FPrdDeptId from the workshop on the supply material's production data, but only
        /// for materials whose ERP class is "2". Nothing happens when no supply material is set.
        /// </summary>
        private void SetProductDept(DynamicObject dynamicObject, object dynamic)
        {
            // The supply material on the row is a reference object. Its base data is read for the
            // ERP class, and the full material is loaded below to get the production sub-entity.
            var supplyMtrl = DataEntityExtend.GetDynamicObjectItemValue<DynamicObject>(dynamicObject, "SupplyMaterialId");
            if (!ObjectUtils.IsNullOrEmpty(supplyMtrl))
            {
                // 取出物料的ERP类别
                var erpCls = (supplyMtrl["MaterialBase"] as DynamicObjectCollection).FirstOrDefault()["ErpClsID"].ToString();
                // The material form metadata supplies the dynamic object type that LoadWithCache
                // needs to build the full material record from its primary key.
                var materialMeta = MetaDataServiceHelper.Load(Context, "BD_MATERIAL", true) as FormMetadata;
                var materialDy = MFGServiceHelper.LoadWithCache(Context, new object[] { OrmUtils.GetPrimaryKeyValue(supplyMtrl, true) }, materialMeta.BusinessInfo.GetDynamicObjectType(), false, null).FirstOrDefault();

                // Only the first MaterialProduce row is used; its workshop id becomes the
                // candidate production department.
                var productDept = Convert.ToInt64((materialDy["MaterialProduce"] as DynamicObjectCollection).FirstOrDefault()["WorkShopId_Id"]);

                // Both conditions must hold. A material of another ERP class, or with an empty
                // workshop, leaves the department as it was.
                if (erpCls == "2"
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(productDept))
                {
                    var productField = MyBusinessInfo.GetField("FPrdDeptId");
                    View.Model.SetValue(productField, dynamicObject, productDept);
                }
            }
        }

        /// <summary>
        /// Sets editability for the row. The demand organization is editable only while the bill
        /// status is "Z". Material and supply material are locked when DataSource is "1", "3" or
        /// "4", and unlocked for any other value.
        /// </summary>
        private void LockDemandOrg(DynamicObject dynamicObject, object item)
        {
            object status = MyBusinessInfo.GetField(BillStatusFieldKey).GetFieldValue(dynamicObject);
            if (!status.ToString().Equals("Z"))
            {
                View.StyleManager.SetEnabled("FDemandOrgId", dynamicObject, "DemandOrgId", false);
            }
            else
            {
                View.StyleManager.SetEnabled("FDemandOrgId", dynamicObject, "DemandOrgId", true);
            }

            var dataSource = DataEntityExtend.GetDynamicObjectItemValue<string>(dynamicObject, "DataSource");
            if (dataSource == "1" || dataSource == "3" || dataSource == "4")
            {
                View.StyleManager.SetEnabled("FMaterialId", dynamicObject, "MaterialId", false);
                View.StyleManager.SetEnabled("FSupplyMaterialId", dynamicObject, "SupplyMaterialId", false);
            }
            else
            {
                View.StyleManager.SetEnabled("FMaterialId", dynamicObject, "MaterialId", true);
                View.StyleManager.SetEnabled("FSupplyMaterialId", dynamicObject, "SupplyMaterialId", true);
            }
        }

        /// <summary>
        /// Rebuilds this row's FReleaseType drop-down. It lists only the enum items that
        /// SetDisplayItems keeps for the supplying organization's functions, in Seq order.
        /// </summary>
        private void SetReleaseTypeItems(DynamicObject dynamicObject, object dynamic)
        {
            var field = MyBusinessInfo.GetField("FReleaseType") as ComboField;
            var enumObject = field.EnumObject;
            // Sorting by Seq first lets the kept items keep the enum's own display order, whatever
            // order the metadata stores them in.
            var list = DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(enumObject, "Items").OrderBy(g => DataEntityExtend.GetDynamicObjectItemValue<int>(g, "Seq")).ToList();

            var entity = MyBusinessInfo.GetEntryEntity("FBatchEntity");

            DynamicObjectCollection data = View.Model.GetEntityDataObject(entity);
            // Combo editors are addressed by row index, so the row's position in the entry
            // collection is looked up first.
            var editor =
                View.GetFieldEditor<ComboFieldEditor>("FReleaseType", data.IndexOf(dynamicObject));

            var dyPlanOrder = (PlanOrderBillView)dynamicObject;

            var supplyOrg = (DynamicObject)dyPlanOrder.SupplyOrgId;
            // With no supplying organization there are no allowed release types, so the drop-down
            // is emptied and displayItems stays cleared.
            if (supplyOrg == null)
            {
                editor.SetComboItems(new List<EnumItem>());
                return;
            }
            // OrgFunctions is handled as a text of function codes. SetReleaseType tests it with
            // Contains for "102" and "104".
            var functionId = supplyOrg["OrgFunctions"].ToString();
            var mayList = new List<DynamicObject>();
            var stringList = new List<string>();
            displayItems.Clear();
            SetDisplayItems(functionId, mayList, stringList, list);
            var items = new List<EnumItem>();
            // Each kept enum row is copied into an EnumItem with its value, localized caption and
            // sequence, so the editor shows the same labels as the full enum.
            foreach (var m in mayList)
            {
                items.Add(new EnumItem()
                {
                    Value = DataEntityExtend.GetDynamicObjectItemValue<string>(m, "Value"),
                    Caption = DataEntityExtend.GetDynamicObjectItemValue<LocaleValue>(m, "Caption"),
                    Seq = DataEntityExtend.GetDynamicObjectItemValue<int>(m, "Seq")
                });
            }
            editor.SetComboItems(items);
        }

        /// <summary>
        /// Sets the owner type to BD_OwnerOrg on every call. The owner becomes the demand
        /// organization when the release type is "4". Otherwise it becomes the supplying
        /// organization, and stays unchanged if no supplying organization is set (id 0).
        /// </summary>
        private void SetOwnerBySupplyOrg(DynamicObject dynamicObject, object dynamic)
        {
            PlanOrderBillView dynamicPlanOrder = (PlanOrderBillView)dynamicObject;
            var entity = MyBusinessInfo.GetEntryEntity("FBatchEntity");
            DynamicObjectCollection data = View.Model.GetEntityDataObject(entity);

            var supplyOrg = (DynamicObject)dynamicPlanOrder.SupplyOrgId;
            var index = data.IndexOf(dynamicObject);
            View.Model.SetValue("FOwnerTypeId", "BD_OwnerOrg", index);
            if (dynamicPlanOrder.ReleaseType.Equals("4"))
            {
                View.Model.SetValue("FOwnerId", dynamicPlanOrder.DemandOrgId_Id, index);
            }
            else
            {
                if (dynamicPlanOrder.SupplyOrgId_Id != 0)
                {
                    View.Model.SetValue("FOwnerId", dynamicPlanOrder.SupplyOrgId_Id, index);
                }
            }
        }

        /// <summary>
        /// Picks a default release type from the supplying organization's functions and the
        /// material's classification, then falls back to "0" when the result is not in the allowed
        /// list. It requires a supplying organization on the row, because OrgFunctions is read
        /// without a null check.
        /// </summary>
        private void SetReleaseType(DynamicObject dynamicObject)
        {
            var entity = MyBusinessInfo.GetEntryEntity("FBatchEntity");
            DynamicObjectCollection data = View.Model.GetEntityDataObject(entity);

            var field = MyBusinessInfo.GetField("FReleaseType");

            var dyPlanOrder = (PlanOrderBillView)dynamicObject;
            var supplyOrg = (DynamicObject)dyPlanOrder.SupplyOrgId;

            var functionId = supplyOrg["OrgFunctions"].ToString();
            // For Web API calls the allowed list is rebuilt here from the combo's sorted enum
            // items, without touching the editor. The displayItems check below then reflects the
            // current organization.
            if (this.Context.ServiceType == WebType.WebApi)
            {
                var mayList = new List<DynamicObject>();
                var stringList = new List<string>();
                displayItems.Clear();
                var comboField = field as ComboField;
                var enumObject = comboField.EnumObject;
                var list = DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(enumObject, "Items").OrderBy(g => DataEntityExtend.GetDynamicObjectItemValue<int>(g, "Seq")).ToList();
                SetDisplayItems(functionId, mayList, stringList, list);
            }

            DynamicObject material = (DynamicObject)dyPlanOrder.MaterialId;
            long childMtrlId = dyPlanOrder.SupplyMaterialId_Id;
            // An explicit supply material wins. Otherwise the supplying organization's own copy of
            // the demand material is looked up and loaded, so classification comes from the
            // organization that will supply.
            if (childMtrlId > 0)
            {
                material = (DynamicObject)dyPlanOrder.SupplyMaterialId;
            }
            else
            {
                var mtrlId = Convert.ToInt64(material["Id"]);
                var supplyOrgId = dyPlanOrder.SupplyOrgId_Id;
                // The lookup runs only when both ids are non-zero. Otherwise childMtrlId stays 0
                // and the demand material itself is used.
                if (mtrlId != 0 && supplyOrgId != 0)
                {
                    // 对方组织+物料，获取对方组织的物料
                    childMtrlId = PlanOrderServiceHelper.GetMtrl(this.Context, supplyOrgId, mtrlId);
                }

                if (childMtrlId > 0)
                {
                    var materialMeta = MetaDataServiceHelper.Load(Context, "BD_MATERIAL", true) as FormMetadata;
                    var materialDy = MFGServiceHelper.LoadWithCache(Context, new object[] { childMtrlId }, materialMeta.BusinessInfo.GetDynamicObjectType(), false, null).FirstOrDefault();
                    material = materialDy;
                }
            }

            // No material to classify, so the release type is reset to "0".
            if (material == null)
            {
                View.Model.SetValue(field, dynamicObject, "0");
                return;
            }
            var mtrlBase = DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(material, "MaterialBase").FirstOrDefault();
            var mtrlProduce = DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(material, "MaterialProduce").FirstOrDefault();
            var erpCls = DataEntityExtend.GetDynamicObjectItemValue<long>(mtrlBase, "ErpClsID");
            var isProduce = DataEntityExtend.GetDynamicObjectItemValue<bool>(mtrlBase, "IsProduce");
            var isProductLine = DataEntityExtend.GetDynamicObjectItemValue<bool>(mtrlProduce, "IsProductLine");
            var configType = DataEntityExtend.GetDynamicValue<string>(mtrlBase, "CONFIGTYPE", "");

            // Rules run in order, and later matches overwrite earlier ones. Example: with "104" in
            // the functions, ERP class 3 gives "2", but if the material also has IsProduce and
            // IsProductLine set, the final value is "5".
            if (functionId.Contains("102") && erpCls == 1L)
            {
                View.Model.SetValue(field, dynamicObject, "3");
            }

            // ERP classes 9 and 12 are classified by CONFIGTYPE: "A" behaves like class 2 (value
            // "1") and "B" like class 3 (value "2").
            var configList = new List<long>() { 9L, 12L };
            if (functionId.Contains("104"))
            {
                if (erpCls == 2L || (configList.Contains(erpCls) && configType == "A"))
                {
                    View.Model.SetValue(field, dynamicObject, "1");
                }
                else if (erpCls == 3L || (configList.Contains(erpCls) && configType == "B"))
                {
                    View.Model.SetValue(field, dynamicObject, "2");
                }
                // IsProductLine only counts when IsProduce is also set. It then overrides any
                // value set above, including the "3" from the "102" rule.
                if (isProduce)
                {
                    if (isProductLine)
                    {
                        View.Model.SetValue(field, dynamicObject, "5");
                    }
                }
            }

            // Reads the value back from the model, because the rules may have left the previous
            // value in place.
            var releaseType = Convert.ToString(View.Model.GetValue("FReleaseType", data.IndexOf(dynamicObject)));
            // If nothing has filled displayItems yet, SetReleaseTypeItems rebuilds it and the
            // row's drop-down before the membership check.
            if (displayItems.Count == 0)
            {
                SetReleaseTypeItems((DynamicObject)dyPlanOrder, null);
            }
            // A computed or leftover value that the organization does not allow is replaced by
            // "0".
            if (!displayItems.Contains(releaseType))
            {
                View.Model.SetValue(field, dynamicObject, "0");
            }
        }
        /// <summary>
        /// Applies the user's saved "next entry" filter scheme for PLN_PLANORDERBATCH instead of
        /// showing the filter form. Returns true when a scheme record was found, and false when
        /// called from a list, when no scheme id is saved, or when the record does not load.
        /// </summary>
        protected bool GetDirectInScheme(bool isFromList)
        {
            var nextEntrySchemeId = UserParamterServiceHelper.GetNextEntrySchemeId(Context, "PLN_PLANORDERBATCH");
            if (!isFromList && !isFromList && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(nextEntrySchemeId))
            {
                var schemeBusinessInfo = MetaDataServiceHelper.GetFormMetaData(Context, "BOS_FilterScheme").BusinessInfo;
                var filterBusinessInfo = MetaDataServiceHelper.GetFormMetaData(Context, "PLN_PLANORDERBATCHFILTER").BusinessInfo;

                var dyFilterScheme = BusinessDataServiceHelper.Load(Context, new object[] { nextEntrySchemeId }, schemeBusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (dyFilterScheme != null)
                {
                    var filterScheme = new FilterScheme(dyFilterScheme);
                    // A scheme record with blank scheme text counts as applied, but filterParam
                    // and ColumnSetting are left untouched.
                    if (string.IsNullOrWhiteSpace(filterScheme.Scheme))
                    {
                        return true;
                    }

                    var filterParam = new FilterParameter();

                    var formFilterSettings = (SchemeEntity)new DcxmlSerializer(new PreInsertDataDcxmlBinder()).DeserializeFromString(filterScheme.Scheme, null);

                    string sortSetting = formFilterSettings.SortSetting;
                    // SortSetting is a JSON array that is turned into an ORDER BY style string.
                    // Example: [{"FieldName":"FDate","SortType":1},{"FieldName":"FBillNo"}]
                    // becomes "FDate DESC,FBillNo ASC". A missing SortType or any value other than
                    // 1 means ascending.
                    if (!string.IsNullOrEmpty(sortSetting))
                    {
                        var sbSortSetting = new StringBuilder();
                        var jsonArray = new JSONArray(sortSetting);
                        for (int i = 0; i < jsonArray.Count; i++)
                        {
                            var jsonObject = (Dictionary<string, object>)jsonArray[i];
                            var fieldName = DictionaryUtils.GetString(jsonObject, "FieldName");

                            if (i > 0)
                            {
                                sbSortSetting.Append(",");
                            }
                            if (jsonObject.Keys.Contains("SortType") && Convert.ToInt16(jsonObject["SortType"]) == 1)
                            {
                                sbSortSetting.Append(fieldName).Append(" ").Append("DESC");
                            }
                            else
                            {
                                sbSortSetting.Append(fieldName).Append(" ").Append("ASC");
                            }

                        }
                        filterParam.SortString = sbSortSetting.ToString();
                    }


                    // The custom filter is stored as serialized data for the
                    // PLN_PLANORDERBATCHFILTER form, so it is read back with a binder built on
                    // that form's business info. OnlyDbProperty is false so non-database
                    // properties are restored too.
                    var dcxmlSerializer = new DynamicObjectDcxmlBinder(filterBusinessInfo)
                    {
                        OnlyDbProperty = false,
                        Culture = new System.Globalization.CultureInfo(2052)
                    };

                    var binder2 = new DcxmlSerializer(dcxmlSerializer);
                    filterParam.CustomFilter = (DynamicObject)binder2.DeserializeFromString(formFilterSettings.CustomFilterSetting, null);

                    // Stores the rebuilt parameter and column layout on the plug-in before binding
                    // rows.
                    this.filterParam = filterParam;
                    ColumnSetting = formFilterSettings.ColumnSetting;
                    if (!isFromList)
                    {
                        BindItemsToViewByFilter(filterParam);
                    }

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 显示过滤界面
        /// </summary>
        private void Filter()
        {
            // Opens the filter form from an action. Unlike the initialization path, cancelling
            // leaves the view open.
            ShowFilter(false);
        }

        /// <summary>
        /// 显示过滤界面
        /// </summary>
        /// <param name="OnInitialize"></param>
        private void ShowFilter(bool OnInitialize = false)
        {
            //显示过滤界面
            MFGBillUtil.ShowFilterForm(View, "PLN_PLANORDERBATCH", null, (FormResult filterResult) =>
            {
                //如果从过滤界面返回的值类型是FilterParameter，把该值赋值到FilterParameter对象
                if (filterResult.ReturnData is FilterParameter filterParameter)
                {
                    this.filterParam = filterResult.ReturnData as FilterParameter;
                    //过滤时把过滤界面的列带入列表界面,显示过滤后的数据 
                    this.BindItemsToViewByFilter(this.filterParam);
                    this.ColumnSetting = filterParam.SchemeEntity.ColumnSetting;

                    SetEntryFieldVisableByFliter(this.filterParam);
                }
                else if (OnInitialize)//初始化时打开过滤失败，关闭界面
                {
                    this.View.Close();
                }
            }, "PLN_PLANORDERBATCHFILTER", ShowType.Default);
        }

        /// <summary>
        /// Builds the supplier lookup condition from the row's release type. A release type that
        /// parses to 3 allows classifications ZH and CG, 2 allows ZH and WW, and anything else
        /// gives "1=0", which matches no supplier.
        /// </summary>
        private string GetSupplierFilter(string sysFilter, int rowIndex)
        {
            string purchaseRange = "1=0";
            string releaseType = MFGBillUtil.GetValue<string>(this.View.Model, "FReleaseType", rowIndex, null);
            // When parsing fails the enum falls back to 0, which reaches the "1=0" default.
            // Example: release type "2" with sysFilter "A=1" gives "A=1 AND  FSUPPLYCLASSIFY IN
            // ('ZH','WW') ".
            Enum.TryParse(releaseType, out Enu_ReleaseType releaseTypeEnum);
            switch (Convert.ToInt32(releaseTypeEnum))
            {
                case 3:
                    purchaseRange = string.Format(" FSUPPLYCLASSIFY IN ('{0}','{1}') ", "ZH", "CG");
                    break;
                case 2:
                    purchaseRange = string.Format(" FSUPPLYCLASSIFY IN ('{0}','{1}') ", "ZH", "WW");
                    break;
            }
            if (!string.IsNullOrWhiteSpace(sysFilter))
            {
                return sysFilter + " AND " + purchaseRange;
            }
            return purchaseRange;
        }
        /// <summary>
        /// Limits demand organizations to those holding function "101" or "104". Union removes
        /// duplicates: {1,2} and {2,5} give "FORGID IN (1,2,5)". When neither list has any
        /// organization, "1=0" is returned.
        /// </summary>
        private string GetDemandOrgIdSql()
        {
            string demandOrgSql = "1=0";
            var purOrgId = OrganizationServiceHelper.GetOrgIdsByFuncId(Context, "101");
            var productOrgId = OrganizationServiceHelper.GetOrgIdsByFuncId(Context, "104");
            var queryOrgId = purOrgId.Union(productOrgId);
            if (queryOrgId.Count() > 0)
            {
                demandOrgSql = string.Format("FORGID IN ({0})", string.Join(",", queryOrgId));
            }

            return demandOrgSql;
        }
        /// <summary>
        /// Limits materials to the planning strategy set on the row's bill type parameters and to
        /// the row's demand organization as the use organization. A row without a demand
        /// organization gives FUseOrgId = 0.
        /// </summary>
        private string GetMaterialFilterSql(string sysFilter, int rowIndex)
        {
            string materialSql = "1=0";

            //根据单据类型参数获取需求类型
            string billTypeId = MFGBillUtil.GetValue<string>(this.View.Model, "FBillTypeID", rowIndex, null);
            var plnOrderBillTypeInf = BusinessDataServiceHelper.LoadBillTypePara(Context, "PLN_PlanOrderBillTypeParam", billTypeId, true);
            var demandTypeId = plnOrderBillTypeInf["PlanStrategy"].ToString();

            //获取物料范围过滤条件
            materialSql = string.Format("FPlanningStrategy = '{0}'", demandTypeId);

            //需求组织防止引用多组织数据，增加使用组织范围：当前录入行的使用组织
            long demandOrgid = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", rowIndex, 0L);
            // Adding the use organization keeps the lookup from offering the same material once
            // per organization.
            materialSql += string.Format(" and FUseOrgId = {0}", demandOrgid);

            if (!string.IsNullOrWhiteSpace(sysFilter))
            {
                return sysFilter + " AND " + materialSql;
            }

            return materialSql;
        }

        /// <summary>
        /// Builds the BOM lookup condition. The release-type category and use restriction is
        /// combined with a restriction to approved BOMs of the supply material for the supplying
        /// organization and the row's auxiliary property.
        /// </summary>
        private string GetBomFilterSql(int rowIndex)
        {
            string releaseType = MFGBillUtil.GetValue<string>(this.View.Model, "FReleaseType", rowIndex, null);
            string bomSql = GetFilterByReleaseType(releaseType);

            object em = this.View.Model.GetValue("FSupplyMaterialId", rowIndex);
            if (em == null)
            {
                // With no supply material the condition FMATERIALID=0 is added, so the lookup
                // matches no BOM.
                bomSql = SqlConnect($"FMATERIALID={0}", bomSql, "AND");
            }
            else
            {
                // The material key is read from the "msterID" property of the supply material
                // object.
                long materialId = DataEntityExtend.GetDynamicValue<long>(em as DynamicObject, "msterID");
                long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", rowIndex, 0);
                // The auxiliary property is read straight from the row's data object at rowIndex,
                // so the entry order must match the grid rows.
                var batchEntityRowData = (this.View.Model.DataObject["BatchEntity"] as DynamicObjectCollection).ToArray();
                long auxPorpId = Convert.ToInt64(batchEntityRowData[rowIndex]["AuxPropId_Id"]);
                List<long> auditBomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, supplyOrgId, auxPorpId);
                // When no approved BOM exists, FID = 0 is added so the lookup matches nothing,
                // rather than dropping the restriction.
                if (!ListUtils.IsEmpty(auditBomIds))
                {
                    bomSql = SqlConnect($" FID IN ({string.Join(",", auditBomIds)}) ", bomSql, "AND");
                }
                else
                {
                    bomSql = SqlConnect($" FID = {0} ", bomSql, "AND");
                }
            }
            return bomSql;
        }

        /// <summary>
        /// 根据发布类型对应的BOM限制条件
        /// </summary>
        /// <param name="releaseType"></param>
        /// <returns></returns>
        public virtual string GetFilterByReleaseType(string releaseType)
        {
            string filter = string.Empty;

            Enum.TryParse(releaseType, out Enu_ReleaseType releaseTypeEnum);
            switch (Convert.ToInt32(releaseTypeEnum))
            {
                case 3:
                    filter = "FBOMCATEGORY='1'";
                    break;
                case 1:
                case 4:
                case 5:
                    filter = "FBOMCATEGORY='1' AND (FBOMUSE='2' OR FBOMUSE ='99')";
                    break;
                case 2:
                    filter = "FBOMCATEGORY='1' AND (FBOMUSE='3' OR FBOMUSE ='99')";
                    break;
            }
            return filter;
        }

        /// <summary>
        /// 供应组织按需求物料优先级获取
        /// </summary>
        /// <param name="demandOrgId"></param>
        /// <param name="demandMtrlId"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private string GetSupplyOrgFilter(long demandOrgId, long demandMtrlId, int rowIndex)
        {
            string orgSql = "1=0";

            string releaseType = MFGBillUtil.GetValue<string>(this.View.Model, "FReleaseType", rowIndex, null);
            var functionId = GetFunctionByReleaseType(releaseType);

            // 有当前职能的组织
            long[] orgIds = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, functionId);
            // 有当前物料组织分配关系的组织
            long[] mtrlOrgIds = PlanOrderServiceHelper.GetOrgIdByMtrlId(this.Context, demandMtrlId);
            // 当前需求组织的计划关系组织
            List<long> planOrgs = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, demandOrgId, true);
            // 需求组织本身
            List<long> supplyOrgIdByMSOR = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, demandOrgId, false);
            // The results of both planning-relation queries and the demand organization are merged
            // before filtering, so duplicates are possible until Distinct runs.
            planOrgs.AddRange(supplyOrgIdByMSOR);
            planOrgs.Add(demandOrgId);

            var queryOrgIds = planOrgs.Distinct()
                .Where(e => orgIds.Contains(e))
                .ToList();

            queryOrgIds = queryOrgIds.Distinct().Where(e => mtrlOrgIds.Contains(e)).ToList();

            // An empty intersection returns "1=0", so the lookup offers no organization at all
            // rather than every organization.
            if (queryOrgIds.Count > 0)
            {
                orgSql = string.Format("FOrgId in ({0})", string.Join(",", queryOrgIds));
            }
            return orgSql;
        }  
    }
}
