/*
 * Adds tree-entry rows to the production task bill for a batch of materials, giving each row a
 * group number, stock owner, material, default auxiliary property and default BOM; for
 * entrust-pick bills it also builds material usage rows from the BOM lines that are in effect
 * today. It recomputes planned finish dates through a work-calendar date service that is created
 * on first use and kept in the workCalendarCalcService field, which both the event path and the
 * row-command callback share. Before computing, the event path checks a per-organization cache of
 * excluded trigger fields that is filled from a system profile. The last three methods check
 * function permission on the PRD_PPBOM form, load its data-rule filter, and query it by primary
 * key under that filter.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillView;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任 务 单 核心功能关键插件
    /// </summary>
    public partial class MOBillEdit
    {
        #region ==== 生产任务单批量创建子项 ====
        /// <summary>
        /// 生产任务单批量创建子项
        /// </summary>
        /// <param name="materialIds">物料Id</param>
        private void BatchCreateEntityEntrys(List<long> materialIds)
        {
            // A null or empty list returns before any model or service call, so no rows change.
            if (materialIds == null || materialIds.Count() <= 0)
            {
                return;
            }
            // This stays empty unless the bill is entrust-pick, so for other bill types the
            // grouping below yields an empty dictionary.
            List<DynamicObject> newEntryBom = new List<DynamicObject>();
            // 维护物料bomId字典
            Dictionary<long, long> dicMaterialBOMId = new Dictionary<long, long>();
            // 获取生产组织
            long prdOrgId = this.Model.GetValue<long>("FPrdOrgId");

            // 从基础资料获取指定物料的默认BOM
            var listMaterialMasterAndUserOrgId = BD.ServiceHelper.MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialIds);
            // Element [0] is the dictionary key (the material id) and element [1] goes to the
            // default-BOM lookup with the production organization; a later element with the same
            // key overwrites an earlier one.
            foreach (var data in listMaterialMasterAndUserOrgId)
            {
                dicMaterialBOMId[data[0]] = BOGaldeRoHelper.GetDefaultBomKey(
                    this.View.Context, data[1], prdOrgId, 0, Enu_BOMUse.ZZBOM);
            }

            // Only entrust-pick bills prefetch BOM lines, in one call covering every resolved BOM
            // id above zero.
            if (moBillType == Enu_MoBillType.Enu_EntrustPickMto)
            {
                DateTime dateNow = MFGServiceHelper.GetSysDate(this.Context);
                newEntryBom = BomQueryServiceHelper.GetBomCobyDataContainNote(this.Context,
                    dicMaterialBOMId.Values.Where(w => w > 0).ToList());
                // Keeps lines whose effective date is on or before the system date and whose
                // expire date is on or after it; a missing value reads as DateTime's default, so a
                // missing effective date passes and a missing expire date fails.
                newEntryBom = newEntryBom.Where(o => o.GetDynamicObjectItemValue<DateTime>("EffectDate", default(DateTime)) <= dateNow
                    && o.GetDynamicObjectItemValue<DateTime>("ExpireDate", default(DateTime)) >= dateNow).ToList();
            }
            // Groups the prefetched lines by BomId so that the loop can take one BOM's lines
            // without another service call; lines without a BomId fall under key 0.
            var dicNewEntryBom = newEntryBom.GroupBy(g => g.GetDynamicValue<long>("BomId", 0)).ToDictionary(d => d.Key);

            #region  ==== 新增子项信息 ====
            var entity = View.BusinessInfo.GetEntryEntity("FTreeEntity");
            // 取当前未保存的子项行序号
            int prevRow = this.Model.GetEntryCurrentRowIndex("FTreeEntity");

            // 是否设置了上级
            bool isSetParentAuxProp = ((DynamicObject)View.Model.ParameterData)
                .GetDynamicObjectItemValue<bool>("IsSetParentAuxProp", false);

            // Index of the row the current material is written to; each iteration assigns it
            // before use.
            int insertRowIndex = -1;
            // Whatever the loop does, including throwing, the finally block moves focus back to
            // CurrentMasterRow.
            try
            {
                // The first material reuses the current row, and each later material gets a new
                // row, either inserted or appended.
                for (int i = 0; i < materialIds.Count(); i++)
                {
                    long materialId = materialIds[i];
                    // 新增分录行
                    if (i > 0)
                    {
                        // Example: with prevRow 2, at i = 1 the focus is still on row 2, so the
                        // target becomes 2 + 1 = 3; at i = 2 the focus is on row 3, which is not
                        // prevRow, so the target becomes 4.
                        insertRowIndex = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");
                        // 如果当前行是子项第一行，则当前行序号加1
                        if (insertRowIndex == prevRow)
                        {
                            insertRowIndex += i;
                        }
                        else
                        {
                            insertRowIndex++;
                        }
                        // The row count decides between appending at the end and inserting in the
                        // middle; the index is read again after either call, because the model's
                        // current row is what the later calls act on.
                        int entryRowCount = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FTreeEntity")).Count();
                        // 如果当前行的新行，则追加新行
                        if (insertRowIndex >= entryRowCount)
                        {
                            this.Model.CreateNewEntryRow("FTreeEntity");
                            insertRowIndex = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");
                        }
                        else // 插入新行
                        {
                            this.Model.InsertEntryRow("FTreeEntity", insertRowIndex);
                            insertRowIndex = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");
                        }
                    }
                    else if (i == 0)
                    {
                        // 取当前行序号
                        insertRowIndex = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");
                        // 第一行， 直接使用当前行，并且删除当前行物料下关联的子项件工单
                        // 获取当前行任务单分组
                        int currentGroup = this.View.Model.GetValue<int>("FGroup", insertRowIndex, 0, "FTreeEntity");
                        // 只有当前行分组大于0的才是批量进来的行
                        if (currentGroup > 0)
                        {
                            // A row with a group above 0 came from an earlier batch, so the rows
                            // linked to that group are removed before the row is reused for the
                            // first new material.
                            DeleteLFProduct(currentGroup, false);
                        }
                    }

                    // 直接定焦到目标行
                    this.View.SetEntityFocusRow("FTreeEntity", insertRowIndex);

                    // 设置分组
                    SetValue("FGroup", GetNewProductGroupNo(), insertRowIndex);

                    // 获取委外仓库货主类型， 是委外单： 货主是委外商+非自有货主, 非委外单： 货主是生产组织+自有货主
                    long ownerId = (this.Model.GetValue<bool>("FIsEntrust") ?
                        this.Model.GetValue<long>("FEnTrustOrgId") : this.Model.GetValue<long>("FPrdOrgId"));
                    // For entrust bills the owner is the entrust organization, and for others the
                    // production organization.
                    SetValue("FInStockOwnerId", ownerId, insertRowIndex);

                    // 重新加载新增的行实体
                    this.Model.GetEntityDataObject(entity, insertRowIndex);

                    // 设置物料
                    var mField = this.View.BusinessInfo.GetField("FMaterialId") as BaseDataField;
                    // The material is set with normal events; the default auxiliary-property call
                    // that follows runs between BeginIniti and EndIniti.
                    this.Model.SetValue("FMaterialId", materialId, insertRowIndex);
                    // 执行默认辅助属性联动
                    this.Model.BeginIniti();
                    mField.Controller.SetDefaulutFlexValue(this.defaultFormBusinessService, insertRowIndex, View.BusinessInfo.GetField("FMaterialId"), this.View.BusinessInfo.GetField("FAuxPropId") as RelatedFlexGroupField, "FAuxPropId", this.View.LayoutInfo.GetAppearance("FAuxPropId") as RelatedFlexGroupFieldAppearance);
                    this.Model.EndIniti();

                    #region 设置父级辅助属性
                    // 重新获取子项分录
                    var treeData = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
                    // Reads the auxiliary property set by the previous step, so that the BOM
                    // lookup below can take it into account.
                    DynamicObject auxPropDynamic = treeData[insertRowIndex]["AuxPropId"] as DynamicObject;

                    // 如果启用辅助属性， 从基础资料获取指定物料的默认辅助属性
                    long[] masterMaterialOrgId = BD.ServiceHelper.MaterialServiceHelper.GetMaterialMasterAndUserOrgId(Context, materialId);
                    // The BOM written to the row comes from this lookup, which uses the material's
                    // first id and the auxiliary property; the batch dictionary only decides
                    // whether a default BOM exists at all.
                    long bomId = GetDefaultBomKey(masterMaterialOrgId[0], prdOrgId, auxPropDynamic);

                    // A material whose batch lookup gave 0 gets no BOM, no parent auxiliary
                    // property and no usage rows; the indexer expects every processed material to
                    // be a dictionary key.
                    if (dicMaterialBOMId[materialId] > 0)
                    {
                        this.View.Model.SetValue("FBomId", bomId, insertRowIndex);

                        // If IsBomChUpdateAux is set, it is cleared and this row skips the parent
                        // auxiliary-property step; the step is also skipped when the
                        // IsSetParentAuxProp parameter is off.
                        if (IsBomChUpdateAux || !isSetParentAuxProp)
                        {
                            IsBomChUpdateAux = false;
                        }
                        else
                        {
                            // Builds a sub-business-info of the ENG_BOM form with only
                            // FParentAuxPropId, so only that field is loaded from cache for bomId.
                            FormMetadata engBomMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "ENG_BOM");
                            DynamicObject engBomData = BusinessDataServiceHelper.LoadFromCache(this.View.Context,
                                new object[] { bomId }, engBomMetadata.BusinessInfo
                                .GetSubBusinessInfo(new List<string> { "FParentAuxPropId" })
                                .GetDynamicObjectType()).FirstOrDefault();
                            if (!engBomData.IsNullOrEmpty())
                            {
                                this.Model.BeginIniti();
                                // The value is set between BeginIniti and EndIniti, so the row
                                // field and the header FProxyAuxPropId are refreshed explicitly
                                // afterwards.
                                this.Model.SetValue("FAuxPropId", engBomData.GetDynamicValue<long>("ParentAuxPropId_Id", 0), insertRowIndex);
                                this.Model.EndIniti();
                                this.View.UpdateView("FAuxPropId", insertRowIndex);
                                this.View.UpdateView("FProxyAuxPropId");
                            }
                        }

                        // 如果是委外单， 则根据bom生成委外用料
                        if (moBillType == Enu_MoBillType.Enu_EntrustPickMto)
                        {
                            List<DynamicObject> mtoBOMs;
                            // Uses the prefetched lines when present; a bomId that is not among
                            // them, for example when the auxiliary property changed the BOM, is
                            // queried on its own with the same date filter.
                            if (dicNewEntryBom.TryGetValue(bomId, out IGrouping<long, DynamicObject> oUsage))
                            {
                                mtoBOMs = oUsage.ToList();
                            }
                            else
                            {
                                DateTime today = MFGServiceHelper.GetSysDate(this.Context);
                                mtoBOMs = BomQueryServiceHelper.GetBomCobyDataContainNote(this.Context, new List<long> { bomId })
                                    .Where(o => o.GetDynamicObjectItemValue<DateTime>("EffectDate", default(DateTime)) <= today
                                    && o.GetDynamicObjectItemValue<DateTime>("ExpireDate", default(DateTime)) >= today).ToList();
                            }

                            if (mtoBOMs.Count > 0)
                            {
                                // Usage rows are created under the target row only when at least
                                // one effective BOM line exists.
                                CreateLCProductByBomCopy(mtoBOMs, insertRowIndex, true);
                            }
                        }
                    }
                    #endregion
                }

                // 批量加载数据源
                var entityData = this.Model.GetEntityDataObject(entity) as DynamicObjectCollection;
                // Once every row is filled, reference objects for the whole entry are loaded in
                // one call instead of one per row.
                DBServiceHelper.LoadReferenceObject(this.View.Context, entityData.ToArray(),
                    entity.DynamicObjectType, true);

            }
            finally
            {
                // 定焦回上次的行
                this.View.SetEntityFocusRow("FTreeEntity", CurrentMasterRow);
            }

            #endregion
        }
        #endregion

        #region ==== 使用班历推算计划完工日期 ====

        /// <summary>
        /// 使用班历推算计划完工日期
        /// </summary>
        private void CalcDateWithCalendar(
            IDynamicFormView view,
            object raiseEventSource,
            IEnumerable<TreeEntity> rows)
        {
            // With no rows there is nothing to compute.
            if (ListUtils.IsEmpty(rows))
            {
                return;
            }
            // A field change that this organization's setting excludes stops the calculation here.
            bool result = this.NeedCalcDateWithCalendar(raiseEventSource);
            if (!result)
            {
                return;
            }
            // The service is built once and then reused; it computes FPlanFinishDate forward from
            // FPlanStartDate using the workshop calendar, the material and the base quantity, and
            // the callback builds the same definition.
            if (null == workCalendarCalcService)
            {
                this.workCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this.Context,
                    new DateCalcByCalendarExpr
                    {
                        DstDateFieldKey = "FPlanFinishDate",
                        SrcDateFieldKey = "FPlanStartDate",
                        IsForwardCalc = true,
                        CalRefIdFieldKey = "FWorkShopID",
                        CalRefIdFieldType = Enu_CalendarOwnerLayerType.KdWorkcenter,
                        MainOrgFieldKey = "FPrdOrgId",
                        MaterialFieldKey = "FMaterialId",
                        BaseQtyFieldKey = "FBaseUnitQty",
                        IgnoreQCLead = true
                    });
            }
            // 分录控件标识
            var entity = this.View.BillBusinessInfo.GetEntryEntity("FTreeEntity");
            // 分录序时簿属性
            var seqProperty = entity.SeqDynamicProperty;
            int rowIdx;
            foreach (TreeEntity row in rows)
            {
                // Reset for each row; -1 is passed when the entity has no sequence property.
                rowIdx = -1;
                if (null != seqProperty)
                {
                    // Seq starts at 1, so Seq 1 maps to row index 0.
                    rowIdx = row.Seq - 1;
                }
                FormBusinessServiceUtil.InvokeService(this.View, raiseEventSource
                    , this.workCalendarCalcService, "FTreeEntity", row.DataEntity, rowIdx);
            }
        }

        /// <summary>
        /// 排除计划完工日期计算表头计算字段
        /// </summary>
        /// <param name="raiseEventSource"></param>
        /// <returns></returns>
        private bool NeedCalcDateWithCalendar(object raiseEventSource)
        {
            long prdOrgId = this.Model.GetValue<long>("FPrdOrgId");
            // 如果当前组织未取值则直接返回
            if (prdOrgId <= 0)
            {
                // With no organization yet, the calculation is allowed and the cache is left
                // untouched.
                return true;
            }
            // 当前组织的参数值为空则给设置值
            if (!this.orgExcludeFieldOnPlanFinishDate.ContainsKey(prdOrgId))
            {
                // The empty list is added before the profile is read, so a blank profile is cached
                // as "exclude nothing" and is not read again for this organization.
                this.orgExcludeFieldOnPlanFinishDate.Add(prdOrgId, new List<string>());
                string jsonExcludeFieldOnPlanFinishDate = MFGServiceHelper.GetSystemProfile<string>(this.Context, prdOrgId,
                    "MFG_ProducutonParameter",
                    "ExcludeFieldOnPlanFinishDate", "");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(jsonExcludeFieldOnPlanFinishDate))
                {
                    // A comma-separated code list, for example "1,3", excludes FWorkShopID,
                    // FBaseUnitQty and FQty; codes must match exactly, so " 3" with a leading
                    // space matches nothing.
                    var excludeFlag = jsonExcludeFieldOnPlanFinishDate.Split(',');
                    if (excludeFlag.Contains("1"))
                    {
                        this.orgExcludeFieldOnPlanFinishDate[prdOrgId].Add("FWorkShopID");
                    }

                    if (excludeFlag.Contains("2"))
                    {
                        this.orgExcludeFieldOnPlanFinishDate[prdOrgId].Add("FPlanStartDate");
                    }

                    if (excludeFlag.Contains("3"))
                    {
                        this.orgExcludeFieldOnPlanFinishDate[prdOrgId].Add("FBaseUnitQty");
                        this.orgExcludeFieldOnPlanFinishDate[prdOrgId].Add("FQty");
                    }
                }
            }

            // 若是更新操作用的是源事件
            if (raiseEventSource is ReadOnlyCollection<BOSRaiseEventSource>)
            {
                // Only the first event source is checked, and only when it is a field change;
                // other sources or event types fall through to true.
                ReadOnlyCollection<BOSRaiseEventSource> dataEntities = raiseEventSource as ReadOnlyCollection<BOSRaiseEventSource>;
                if (!ListUtils.IsEmpty(dataEntities) && dataEntities[0].RaiseEventType == RaiseEventType.Field)
                {
                    string fieldKey = dataEntities[0].Field.Field.Key;
                    // 当前更新字段在排除范围内则不计算
                    if (this.orgExcludeFieldOnPlanFinishDate[prdOrgId].Contains(fieldKey))
                    {
                        return false;
                    }
                }
            }

            // Anything not matched as an excluded field change allows the calculation.
            return true;

        }

        /// <summary>
        /// 子项行命令设置计划完工日期回调
        /// </summary>
        /// <param name="dataEntities"></param>
        private void CalcDateWithCalendarCallback(IEnumerable dataEntities)
        {
            // Same lazy creation as in CalcDateWithCalendar, so whichever path runs first builds
            // the shared service.
            if (null == workCalendarCalcService)
            {
                this.workCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this.Context,
                    new DateCalcByCalendarExpr
                    {
                        DstDateFieldKey = "FPlanFinishDate",
                        SrcDateFieldKey = "FPlanStartDate",
                        IsForwardCalc = true,
                        CalRefIdFieldKey = "FWorkShopID",
                        CalRefIdFieldType = Enu_CalendarOwnerLayerType.KdWorkcenter,
                        MainOrgFieldKey = "FPrdOrgId",
                        MaterialFieldKey = "FMaterialId",
                        BaseQtyFieldKey = "FBaseUnitQty",
                        IgnoreQCLead = true
                    });
            }
            // 分录控件标识
            var entity = View.BillBusinessInfo.GetEntryEntity("FTreeEntity");
            // 分录序时簿属性
            var seqProperty = entity.SeqDynamicProperty;

            foreach (object dataEntity in dataEntities)
            {
                // Only DynamicObject items whose ProductType is 1 are processed; all other items
                // are skipped.
                if (dataEntity is DynamicObject && (dataEntity as DynamicObject).GetDynamicObjectItemValue<int>("ProductType", 0) == 1)
                {
                    DynamicObject row = dataEntity as DynamicObject;
                    int rowIdx = -1;
                    if (null != seqProperty)
                    {
                        // The row index is the item's position in the collection that was passed
                        // in.
                        rowIdx = (dataEntities as DynamicObjectCollection).IndexOf(row);
                    }
                    FormBusinessServiceUtil.InvokeService(View, null, this.workCalendarCalcService, "FTreeEntity",
                        dataEntity as DynamicObject, rowIdx);

                    // 领料状态
                    View.Model.SetValue("FPickMtrlStatus", 1, rowIdx);
                    // After the date is computed and the pick status is set to 1, both plan dates
                    // of this row are passed to SyncMasterProductChangedField.
                    SyncMasterProductChangedField("FPlanStartDate", rowIdx);
                    SyncMasterProductChangedField("FPlanFinishDate", rowIdx);
                }
            }
        }
        #endregion

        #region ==== 生产任务单备料单控制参数-物料清单模块跨占用组织PPBOM表单 ====
        /// <summary>
        /// Asks for function permission on the PRD_PPBOM object, with status used as the permission
        /// item, and returns whether the check passed.
        /// </summary>
        private bool GetPPBomAuthResult(Context ctx, string status)
        {
            PermissionAuthResult authResult = PermissionServiceHelper.FuncPermissionAuth(ctx, new BusinessObject() { Id = "PRD_PPBOM" }, status);
            return authResult.Passed;
        }

        private DataRuleFilterObject GetPPBomFilterByPermisson(Context ctx, string status)
        {
            FormMetadata targetMeta = (FormMetadata)MetaDataServiceHelper.Load(ctx, "PRD_PPBOM");
            DataRuleFilterParamenter ruleParam = new DataRuleFilterParamenter("PRD_PPBOM");
            // The comparison ignores case; only this item id is copied onto the parameter, and any
            // other status leaves PermissionItemId at its default.
            if (string.Equals(status, "f323992d896745fbaab4a2717c79ce2e", StringComparison.OrdinalIgnoreCase))
            {
                ruleParam.PermissionItemId = "f323992d896745fbaab4a2717c79ce2e";
            }
            ruleParam.BusinessInfo = targetMeta.BusinessInfo;
            return PermissionServiceHelper.LoadDataRuleFilter(this.Context, ruleParam);
        }

        private DynamicObjectCollection GetPPBomByPermisson(Context ctx, DataRuleFilterObject ruleFilter, long ppBomPKey)
        {
            QueryBuilderParemeter para = new QueryBuilderParemeter();
            para.FormId = "PRD_PPBOM";
            // Joins the data-rule filter and the FID equality with AND; ppBomPKey is a long, so it
            // is written as a plain number.
            para.FilterClauseWihtKey = StringUtils.JoinFilterString(ruleFilter.FilterString,
                $" FID = {ppBomPKey} ", "AND");
            // Only FID is selected, so each returned row is a record that matches both the key and
            // the data rule.
            para.SelectItems.Add(new SelectorItemInfo("FID"));
            DynamicObjectCollection collection = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, para);

            return collection;
        }
        #endregion
    }
}
