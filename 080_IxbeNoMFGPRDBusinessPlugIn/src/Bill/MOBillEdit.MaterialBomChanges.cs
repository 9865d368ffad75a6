/*
 * Keeps a production order's entry rows in step when a master product's material, auxiliary
 * property or BOM changes, and opens the production material list (PRD_PPBOM) for the focused
 * entry. A material change passes PreCheckPrepare, clears FBomId and may pick a default BOM
 * through GetDefaultBomKey. BomIdDataChanged deletes the group's earlier lower-level rows and
 * expands the new BOM through CreateLCProductByBomId, CreateLCProductByBomCopy and
 * CopyLCProductByBomData, inserting rows under the master that share its FGroup number. Class
 * fields carry state between these steps: isBatchFillMaterialOrBom, lastAuxpropId,
 * IsBomChUpdateAux, IsCreatingLCProduct and CurrentMasterRow.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using System;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using Kingdee.BOS.Core.Bill;
using ENGBOM=IxbeNo.Core.MFG.ENG;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.MFG.BusinessCommon;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PRD;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单编辑插件维护
    /// </summary>
    public partial class MOBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 查看生产用料清单
        /// </summary>
        private void ViewPPBOMBill()
        {
            // A negative index means no entry row has focus; in that case nothing is opened and no
            // message is shown.
            int currentRow = this.Model.GetEntryCurrentRowIndex("FTreeEntity");
            if (currentRow >= 0)
            {
                // The focused row's group number, or 0 when unset. Every row of one master product
                // and its expansion shares this number.
                int iGroupNo = MFGBillUtil.GetValue<int>(View.Model, "FGroup", currentRow, 0, "FTreeEntity");
                DynamicObjectCollection dyCollection = Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FTreeEntity"));

                // The list is looked up through the group's master (KeyPart) row, so focusing a
                // lower-level row still opens its master's list. If several rows match, the first
                // one is used.
                DynamicObject viewDyObject = (dyCollection.Where(o => o.GetDynamicObjectItemValue<int>("Group", -1) == iGroupNo && o.GetDynamicObjectItemValue<int>("ProductType", 0) == (int)Enu_ProductType.KeyPart)).FirstOrDefault();
                if (viewDyObject != null)
                {
                    long moEntryId = viewDyObject.GetDynamicObjectItemValue<long>("Id", 0L);
                    // A result of 0 or less means the entry has no material list, which falls to
                    // the error at the else branch below.
                    var ppbomId = PPBOGaldeRoHelper.GetPPBOMPKeyByMOEntryID(base.Context,moEntryId);
                    BillShowParameter showParameter = new BillShowParameter();
                    showParameter.FormId = "PRD_PPBOM";

                    showParameter.ParentPageId = View.PageId;
                    showParameter.MultiSelect = false;
                    // PKey is filled before ppbomId is tested, but the form is only shown inside
                    // the ppbomId > 0 branch.
                    showParameter.PKey = ppbomId.ToString();
                    showParameter.CustomParams["INVALIDTIP"] = ResManager.LoadKDString("生产用料清单", "015078000002364", SubSystemType.PRD, new object[0]);
                    showParameter.CustomParams["ISFROMMOVIEW"] = "true";
                    // The form opens in one of three ways. If the first permission item grants the
                    // header under its data rules, it opens in edited state. If only the second
                    // item grants it, it opens without DEFAULTEDITED. If neither grants it, a
                    // warning is shown. A user without the first item skips these checks and goes
                    // straight to the detail-rule check.
                    if (ppbomId > 0)
                    {
                        //查看默认值是修改， 那么当前用户有修改权限的时候默认以修改态打开，否则以查看态打开
                        //获取查看权限
                        if (GetPPBomAuthResult(this.Context, "f323992d896745fbaab4a2717c79ce2e"))
                        {
                            // Builds the data-rule filter for the given permission item and then
                            // loads only the list rows that pass it. An empty result means this
                            // user may not see this list under that item.
                            DataRuleFilterObject dataRuleFilterObject  = GetPPBomFilterByPermisson(this.Context, "f323992d896745fbaab4a2717c79ce2e");
                            var ppboms = GetPPBomByPermisson(this.Context, dataRuleFilterObject, ppbomId);
                            // When the first item's rules reject the list and the user also lacks
                            // the second item, no warning is shown and the code continues to the
                            // detail check.
                            if (ppboms.IsEmpty())
                            {
                                //查看权限没有通过， 检查是否有修改权限
                                if (GetPPBomAuthResult(this.Context, "6e44119a58cb4a8e86f6c385e14a17ad"))
                                {
                                    DataRuleFilterObject dataRuleFilterObject1 = GetPPBomFilterByPermisson(this.Context, "6e44119a58cb4a8e86f6c385e14a17ad");
                                    var ppboms1 = GetPPBomByPermisson(this.Context, dataRuleFilterObject1, ppbomId);
                                    if (ppboms1.IsEmpty())
                                    {
                                        // Neither permission item's data rules let the user see
                                        // this list, so the form is not opened.
                                        this.View.ShowWarnningMessage(ResManager.LoadKDString("你没有当前用料清单的权限!", "015078000012656", SubSystemType.PRD));
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                //查看权限通过， 那么直接已修改态打开
                                showParameter.CustomParams["DEFAULTEDITED"] = "true";
                            }
                        }
                        //还要再判断下是否存在无权限的明细数据
                        bool passed = MFGCommonUtil.GetAuthDetailDataRulePassed(this.Context, "PRD_PPBOM", new List<long> { ppbomId });
                        // This check runs even when the header passed. A list with any entry the
                        // user may not see is refused here and has to be opened from the list view
                        // instead.
                        if (!passed)
                        {
                            string desc = "单据内容存在无权限明细数据，不允许查看，请从列表查看。";
                            this.View.ShowWarnningMessage(desc);
                            return;
                        }
                        // Reached only when ppbomId > 0 and the detail data rules passed.
                        BusinessUtils.ShowBillForm(View, showParameter, null);
                    }
                    else
                    {
                        // Shown when the master entry exists but has no material list id.
                        this.View.ShowErrMessage(ResManager.LoadKDString("生产订单分录没有对应的生产用料清单!", "015078000002365", SubSystemType.PRD),
                            Consts.ERROR_TITLE);
                    }
                }
                else
                {
                    // Shown when the focused row's group has no master (KeyPart) row.
                    this.View.ShowErrMessage(ResManager.LoadKDString("生产订单分录没有对应的生产用料清单!", "015078000002365", SubSystemType.PRD),
                            Consts.ERROR_TITLE);
                }
            }
        }


        /// <param name="e"></param>
        /// <param name="bIsRelease"></param>
        /// <returns></returns>
        private bool Release(BeforeDoOperationEventArgs e, bool bIsRelease)
        {  
             return false;
        }



        #region 数量、BOM、物料等联动

        /// <summary>
        /// 【公用方法】主产品物料/BOMid变更时的检查，必要时为主产品分配产品组号
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lOldValue"></param>
        /// <param name="lNewValue"></param>
        private bool PreCheckPrepare(DataChangedEventArgs e, ref long lOldValue, ref long lNewValue)
        {
            // The result tells the caller whether to go on. Non-master rows and changes rejected
            // by CheckBaseDataChanged stop here, before any group number is assigned. The ref
            // values carry the old and new ids out to the caller.
            bool execute = true;
            if (!IsMasterProduct(e.Row))
            {
                execute = false;
                return execute;
            }
            bool checkPass = CheckBaseDataChanged(e,ref lOldValue, ref lNewValue);
            if (!checkPass)
            { 
                execute = false;
                return execute;
            }
            int masterGroup = MFGBillUtil.GetValue<int>(Model, "FGroup", e.Row, 0, "FTreeEntity");
            // A master row without a group (0 or less) gets one here. In a batch fill, 0 is
            // written explicitly; otherwise a fresh number comes from GetNewProductGroupNo.
            // Callers re-read FGroup afterwards, because only the continue flag is returned.
            if (masterGroup <= 0)
            {
                if (isBatchFillMaterialOrBom)
                {
                    // 如果是批量填充的情况，根据BOM带出的底层产品其父项ID值一定等于0
                    this.SetValue("FGroup", 0, e.Row, true, true);
                }
                else
                {
                    masterGroup = GetNewProductGroupNo();
                    this.SetValue("FGroup", masterGroup, e.Row, true, true);
                }
            }
            return execute;
        }

        /// <summary>
        /// 物料变更后的处理
        /// </summary>
        /// <param name="e"></param>
        private void MaterialIdDataChanged(DataChangedEventArgs e)
        {
            long lOldValue = 0, lNewValue = 0;
            if(!PreCheckPrepare(e,ref lOldValue,ref lNewValue))
            { 
                return;
            }         
            // 尝试清空BOMId
            this.View.Model.SetValue("FBomId", 0, e.Row);
            if (lNewValue <= 0)
            { 
                return;
            }
            var prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", 0, 0L, null);
            // orgIds[0] is passed as the master organization to the default-BOM lookup together
            // with the header production organization.
            long[] orgIds = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, lNewValue);
            // The common parameter IsSetBom, defaulting to true, decides whether a default BOM is
            // looked up at all. When it is false, bomId stays 0 and FBomId stays cleared.
            var ifProductChangeBom = MFGServiceHelper.GetMfgCommonParamByMeta<bool>(this.Context, "MFG_COMMONPARAMSET", "MoSetBOM", "IsSetBom", true);
            long bomId = 0;
            if (ifProductChangeBom)
            {
                // The first lookup uses auxiliary property 0, meaning the material's default
                // without a property value.
                bomId = GetDefaultBomKey(orgIds[0], prdOrgId, 0);
            }
            long moAuxpropId = MFGBillUtil.GetValue<long>(this.View.Model, "FAuxPropId", e.Row, 0L, null);
            // The lookup is repeated only when the row has no auxiliary property id and the
            // material has at least one enabled auxiliary property. The row's AuxPropId object is
            // then passed as it stands, and it may be null.
            if (moAuxpropId == 0)
            {
                var material = this.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
                if (material != null)
                {
                    var materialAuxPty = material["MaterialAuxPty"] as DynamicObjectCollection;
                    var enableMaterialAuxPty = materialAuxPty.FirstOrDefault(x => x.GetDynamicValue<bool>("IsEnable1"));
                    if (enableMaterialAuxPty != null)
                    {
                        DynamicObjectCollection collection = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
                        DynamicObject auxpropData = collection[e.Row]["AuxPropId"] as DynamicObject;
                        if (ifProductChangeBom)
                        {
                            bomId = GetDefaultBomKey(orgIds[0], prdOrgId, auxpropData);
                        }
                    }
                }
            }

            // FBomId is written only when a BOM was found; otherwise it stays cleared from the
            // step above.
            if (bomId > 0)
            {
                View.Model.SetValue("FBomId", bomId, e.Row);
            }                    
        }
        /// <summary>
        /// 辅助属性变更后的处理
        /// </summary>
        /// <param name="row"></param>
        private void AuxpropDataChanged(int row)
        {
            // When the IsModifyBOMID parameter is set, auxiliary property changes never change the
            // row's BOM.
            bool isModifyBomId = this.View.Model.ParameterData.GetDynamicObjectItemValue("IsModifyBOMID", false);
            if (isModifyBomId)
            {
                return;
            }
            DynamicObjectCollection collection = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            long moAuxpropId = collection[row].GetDynamicValue<long>("AuxPropId_Id");
            // lastAuxpropId holds the last property id handled, so a repeat of the same value
            // skips the lookup. It is updated only at the end of the method, not on the early
            // return above.
            if (moAuxpropId == this.lastAuxpropId)
            {
                return;
            }
            var moBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", row, 0L, null);
            var materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row, 0L, null);
            var prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", 0, 0L, null);
            long[] orgIds = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
            var bomId = GetDefaultBomKey(orgIds[0], prdOrgId, moAuxpropId);
            // The product type is compared as a string, and it defaults to "1" when the row has no
            // value.
            string productType = MFGBillUtil.GetValue<string>(this.View.Model, "FProductType", row, "1", null);
            var isBackFlush = MFGBillUtil.GetValue<bool>(this.View.Model, "FISBACKFLUSH", row, false, null);
            // Nothing is written when the default BOM for the new property equals the row's
            // current BOM.
            if (bomId != moBomId)
            {
                // Master rows always take the new BOM. Other rows take it only when FISBACKFLUSH
                // is set; for example, a co-product row with backflush off keeps its BOM.
                if (productType == Convert.ToInt32(Enu_ProductType.KeyPart).ToString()) // 1 主产品
                {
                    this.View.Model.SetValue("FBomId", bomId, row);
                }
                else if (isBackFlush && productType != Convert.ToInt32(Enu_ProductType.KeyPart).ToString())
                {
                    // 倒冲联副产品更新BomId
                    this.View.Model.SetValue("FBomId", bomId, row);
                }
            }
            lastAuxpropId = moAuxpropId;
        }



        /// <summary>
        /// 根据辅助属性ID取得默认BOM内码
        /// </summary>
        protected virtual long GetDefaultBomKey(long masterOrgId, long prdOrgId, long auxpropId)
        {
            // The lookup is restricted to the ZZBOM use. The method is virtual, so a derived edit
            // plugin can override it.
            return BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, masterOrgId, prdOrgId, auxpropId, Enu_BOMUse.ZZBOM);
        }

        /// <summary>
        /// 根据辅助属性ID取得默认BOM内码
        /// </summary>
        protected virtual long GetDefaultBomKey(long masterOrgId, long prdOrgId, DynamicObject newAuxpropData)
        {
            // Same lookup as the overload above, but keyed by the auxiliary property data object
            // instead of its id.
            return BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, masterOrgId, prdOrgId, newAuxpropData, Enu_BOMUse.ZZBOM);
        }

        /// <summary>
        /// 辅助属性变更后的处理
        /// </summary>
        /// <param name="newAuxpropData"></param>
        /// <param name="row"></param>
        private void AuxpropDataChanged(DynamicObject newAuxpropData, int row)
        {
            // Same parameter guard as the id-based overload. This overload does not read or update
            // lastAuxpropId.
            bool isModifyBomId = this.View.Model.ParameterData.GetDynamicObjectItemValue("IsModifyBOMID", false);
            if (isModifyBomId)
            {
                return;
            }
            DynamicObjectCollection collection = this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // The argument is replaced by the row's current AuxPropId object, so the lookup always
            // uses what the model holds.
            newAuxpropData = collection[row]["AuxPropId"] as DynamicObject;
            var materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row, 0L, null);
            var prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", 0, 0L, null);
            long[] orgIds = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
            var bomId = GetDefaultBomKey(orgIds[0], prdOrgId, newAuxpropData);
            var curProBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", row, 0L, null);
            string productType = MFGBillUtil.GetValue<string>(this.View.Model, "FProductType", row, "1", null);
            var isBackFlush = MFGBillUtil.GetValue<bool>(this.View.Model, "FISBACKFLUSH", row, false, null);

            if (bomId != curProBomId)
            {
                if (productType == Convert.ToInt32(Enu_ProductType.KeyPart).ToString()) // 1 主产品
                {
                    // The flag is set before FBomId changes. BomIdDataChanged then skips copying
                    // the BOM's parent auxiliary property back onto the row and resets the flag,
                    // so the property the user just chose stays in place.
                    IsBomChUpdateAux = true;
                    this.View.Model.SetValue("FBomId", bomId, row);
                    this.View.UpdateView("FBomId", row);
                }
                else
                {
                    // For non-master rows, the BOM follows the auxiliary property only for
                    // backflush rows.
                    if (isBackFlush && bomId != curProBomId)
                    {
                        this.View.Model.SetValue("FBomId", bomId, row);
                        this.View.UpdateView("FBomId", row);
                    }
                }
            }
        }

        /// <summary>
        /// BOMId变更后的处理
        /// </summary>
        /// <param name="e"></param>
        private void BomIdDataChanged(DataChangedEventArgs e)
        {
            // 批量填充BOM时，不要创建底层产品！
            if (isBatchFillMaterialOrBom)
            {
                // A batch fill handles expansion itself, so no lower-level rows are created per
                // row here.
                return;
            }
            long lOldValue = 0, lNewValue = 0;
            int masterGroup = 0;
            if (!PreCheckPrepare(e,ref lOldValue,ref lNewValue))
            {
                return;
            }
            // Re-read after PreCheckPrepare, which may have just assigned the group.
            masterGroup = MFGBillUtil.GetValue<int>(Model, "FGroup", e.Row, 0, "FTreeEntity");
            if (lOldValue != 0)
            {
                // A previous non-zero BOM means this group already has expanded rows, and these
                // are removed before the new BOM is expanded.
                DeleteLFProduct(masterGroup);
            }

            if (lNewValue <= 0)
            {
                return;
            }
            // Expands the new BOM into rows inserted below e.Row.
            CreateLCProductByBomId(lNewValue, e.Row);
            //根据BOM设置产品辅助属性的值
            var isSetParentAuxProp = this.View.Model.ParameterData.GetDynamicObjectItemValue("IsSetParentAuxProp", false);
            // The flag is consumed here whether it was set or not. The BOM's parent auxiliary
            // property is copied only when IsSetParentAuxProp is on and the change did not come
            // from an auxiliary property change.
            if (IsBomChUpdateAux || !isSetParentAuxProp)
            {
                IsBomChUpdateAux = false;
                return;
            }
            // Only the FParentAuxPropId sub-entity of the BOM metadata is used, and the BOM is
            // read from cache.
            var bomDyView = MetaDataServiceHelper.Load(this.View.Context, "ENG_BOM", true) as FormMetadata;
            var bomPropertys = bomDyView.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FParentAuxPropId" }).GetDynamicObjectType();
            var bomDyObject = BusinessDataServiceHelper.LoadFromCache(View.Context, new object[] { lNewValue }, bomPropertys).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(bomDyObject))
            {
                return;
            }
            // FAuxPropId is set between BeginIniti and EndIniti. The view is then refreshed by
            // hand for the row's field and the header FProxyAuxPropId.
            Model.BeginIniti();
            this.Model.SetValue("FAuxPropId", bomDyObject.GetDynamicValue<long>("ParentAuxPropId_Id"), e.Row);
            Model.EndIniti();
            View.UpdateView("FAuxPropId", e.Row);
            View.UpdateView("FProxyAuxPropId");
        }
        #endregion

        #region 物料清单展开

        /// <summary>
        /// Returns the index of the last row it added, or currentRow when nothing is expanded.
        /// </summary>
        private int CreateLCProductByBomId(long bomId, int currentRow)
        {
            // For callback orders, expansion runs only when the bill type's MoBillTypeParaSetting
            // has IsReturnCarryRelate on. A missing parameter set also stops expansion.
            if (moBillType == Enu_MoBillType.CallbackOrder)
            {
                string billType = MFGBillUtil.GetValue<string>(this.View.Model, "FBillType", -1, null, null);
                var billTypeParaSett = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", billType, true);
                if ((billTypeParaSett != null && !(billTypeParaSett.GetDynamicObjectItemValue<bool>("IsReturnCarryRelate", false)))
                    || billTypeParaSett == null)
                {
                    // 不展开下层产品，到这里就结束
                    return currentRow;
                }
            }

            List<DynamicObject> lBomCopyData = null;
            if (bomId > 0)
            {
                // BOM lines are kept only if the system date falls between EffectDate and
                // ExpireDate, both ends inclusive. For example, a line effective and expiring on
                // today's date is kept.
                lBomCopyData = BomQueryServiceHelper.GetBomCobyDataContainNote(this.Context, new List<long>() { bomId });
                lBomCopyData = lBomCopyData.Where(o =>
             o.GetDynamicObjectItemValue<DateTime>("EffectDate") <= MFGServiceHelper.GetSysDate(this.Context) &&
             o.GetDynamicObjectItemValue<DateTime>("ExpireDate") >= MFGServiceHelper.GetSysDate(this.Context)).ToList();
            }
            // No BOM, or no line in effect today, means no rows are added.
            if (lBomCopyData == null || lBomCopyData.Count <= 0)
            {
                return currentRow;
            }
            return this.CreateLCProductByBomCopy(lBomCopyData, currentRow, false);
        }

        /// <summary>
        /// 物料清单拷贝到底层产品
        /// </summary>
        /// <param name="lBomCopyData">BOM行拷贝数据</param>
        /// <param name="currentRow">正在创建BOM对应的子项时，主项的物料对应的行号</param>
        /// <param name="isBatchCreate">是否批量设置BOM=true</param>
        /// <returns>最后一个新增行的行索引</returns>
        private int CreateLCProductByBomCopy(List<DynamicObject> lBomCopyData, int currentRow, bool isBatchCreate = false)
        {
            // The callback-order check is repeated here, so callers reaching this method directly
            // keep the same rule.
            if (moBillType == Enu_MoBillType.CallbackOrder)
            {
                string billType = MFGBillUtil.GetValue<string>(this.View.Model, "FBillType", -1, null, null);
                var billTypeParaSett = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", billType, true);
                if ((billTypeParaSett != null && !(billTypeParaSett.GetDynamicObjectItemValue<bool>("IsReturnCarryRelate", false)))
                    || billTypeParaSett == null)
                {
                    // 不展开下层产品，到这里就结束
                    return currentRow;
                }
            }
            if (lBomCopyData == null || lBomCopyData.Count <= 0)
            {
                return currentRow;
            }
            var rowIndex = currentRow;
            // IsCreatingLCProduct stays true for the whole copy and is reset in finally, even if a
            // step throws. CurrentMasterRow records the master row being expanded.
            IsCreatingLCProduct = true;
            this.CurrentMasterRow = rowIndex;
            try
            {
                #region 拷贝底层产品
                // rowIndex starts at the master row and comes back as the index of the last
                // inserted row.
                CopyLCProductByBomData(lBomCopyData, isBatchCreate, ref rowIndex);
                #endregion

                // 按BOM用量、损耗计算底层部件数量，并且根据损耗计算最大需求数量和最小需求数量
                // 默认应该把母项的数量数量带入子项然后按BOM用量和报废率计算数量
                if (!isBatchCreate)
                {
                    // 批量设置BOM时取消该行为
                    this.SyncMasterProductQty(
                        "FQty", currentRow, true,
                        lBomCopyData, 0, 0,
                        true);
                }
                // 最后执行，因为要根据表头物料的BOM带出底层产品
                SyncMasterProductFields(currentRow, !isBatchCreate);
            }
            finally
            {
                IsCreatingLCProduct = false;
                //扩展BOM结束后 手工设置需要扩展的行为焦点行， 因为扩展BOM过程中会对焦点行进行切换， 但是NewEntryRow后不会对焦点行进行切换，需要手工设置
                if (!isBatchCreate)
                {
                    // Expansion moves the focused row, so focus is set back on the master row in
                    // single expansion.
                    View.SetEntityFocusRow("FTreeEntity", currentRow);
                }
            }
            // Equals currentRow when no BOM line was copied.
            return rowIndex;
        }

        /// <summary>
        /// 去掉不拷贝的字段：计划订单编号，以及和主产品内相同的字段
        /// </summary>
        /// <param name="lBomCopyData"></param>
        /// <param name="isBatchCreate"></param>
        /// <param name="rowIndex"></param>
        private void CopyLCProductByBomData(List<DynamicObject> lBomCopyData, bool isBatchCreate, ref int rowIndex)
        {
            var entryEntity = this.Model.BillBusinessInfo.GetEntryEntity("FTreeEntity");
            // The master row's group, which every inserted row receives.
            var group = MFGBillUtil.GetValue<int>(this.Model, "FGroup", rowIndex, 0, "FTreeEntity");
            var entryRowCount = this.Model.GetEntryRowCount("FTreeEntity");
            foreach (var dyObject in lBomCopyData)
            {
                // Re-read on every pass, because each insert grows the entry.
                entryRowCount = this.Model.GetEntryRowCount("FTreeEntity");
                var productType = this.GetEntityFieldValue<object>("FProductType", dyObject);
                // BOM lines whose product type is null or 0 are skipped, and no row is added for
                // them.
                if (productType != null && Convert.ToInt32(productType) != 0)
                {
                    // Each copied line goes directly after the previous one, so children stay
                    // together under the master. For example, with the master at index 2 of 5
                    // rows, the first child is inserted at 3. With the master at index 4 of 5,
                    // rowIndex becomes 5, equal to the count, so a row is appended instead.
                    rowIndex++;
                    if (rowIndex == entryRowCount)
                    {
                        this.Model.CreateNewEntryRow("FTreeEntity");
                    }
                    else
                    {
                        this.Model.InsertEntryRow("FTreeEntity", rowIndex);
                    }
                    this.View.Model.SetValue("FGroup", group, rowIndex);
                    // The order row's product type is the BOM line's type plus one; for example,
                    // BOM type 1 becomes 2 here.
                    this.View.Model.SetValue("FProductType", Convert.ToInt32(productType) + 1, rowIndex);
                    foreach (var field in entryEntity.Fields)
                    {
                        // NeedCopyBomLCField decides, per field and BOM product type, which fields
                        // are copied; the others keep their defaults or group values.
                        if (NeedCopyBomLCField(field.Key, (Enu_ProductType)Convert.ToInt32(productType)))
                        {
                            this.SetEntityFieldValue(
                                    field.Key,
                                    rowIndex,
                                    dyObject,
                                    fieldKey =>
                                    {
                                        // The predicate given to SetEntityFieldValue returns true
                                        // only for base-property fields, looked up by field key.
                                        Field fd = this.Model.BillBusinessInfo.GetField(fieldKey);
                                        if (fd is BasePropertyField)
                                        {
                                            return true;
                                        }
                                        return false;
                                    },
                                    !isBatchCreate);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
