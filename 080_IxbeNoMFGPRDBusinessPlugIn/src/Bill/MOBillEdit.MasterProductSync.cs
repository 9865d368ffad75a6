/*
 * Keeps the rows of one product group in the "FTreeEntity" grid consistent when a main product row
 * changes. MasterProductFieldDataChanged is the dispatcher. Material, BOM and auxiliary-property
 * edits go to their own handlers and return early. Other edits pass IsNeedSync and then either
 * scale the group's quantities or copy the changed field to every other row that has the same
 * FGroup number. The flags bCancelSyncDataEvent and isCreatingLCProduct stop this sync while rows
 * are being generated, and AfterEntryBarItemClick rebuilds groups and co/by-product rows after a
 * batch fill.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MOBillEdit : BaseControlEdit
    {
        #region IBillPlugIn

        /// <summary>
        /// After an entry toolbar action this runs only if a batch fill of materials or BOMs has
        /// set isBatchFillMaterialOrBom. In that case, every row added after currentBatchFillSeq
        /// gets a product group and co/by-product rows built from its BOM.
        /// </summary>
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            #region  【筛选条件填充多行数据】批量填充功能后，需重新计算辅助属性、副产品
            if (this.isBatchFillMaterialOrBom)
            {
                // The flag is cleared before the rows are processed, so a later toolbar click does
                // not handle the same rows again.
                this.isBatchFillMaterialOrBom = false;
                //需求：:物料相同辅助属性不相同，需要拆分新增多行数据！处理辅助属件及联动副产品
                EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FTreeEntity");
                DynamicObjectCollection entryEntity01 = this.Model.GetEntityDataObject(entryEntity);
                // Only rows whose Seq is above the recorded sequence came from the batch fill. For
                // example, with currentBatchFillSeq at 3, only rows with Seq 4 and above are
                // processed.
                List<DynamicObject> newEntryAuxprops = entryEntity01.Where(o => Convert.ToInt32(o["Seq"]) > this.currentBatchFillSeq).ToList();
                foreach (var entryRow in newEntryAuxprops)
                {
                    // The row's position in the collection is the row index used for the model
                    // reads and writes below.
                    int rowIndex = entryEntity01.IndexOf(entryRow);

                    //由批量数据填充行产生的新数据，需要产生新的产业组与母项行
                    int iGroupNo = this.View.Model.GetValue<int>("FGroup", rowIndex);
                    // A row that already carries a group number is passed to DeleteLFProduct with
                    // that number. A row with 0 or less is given the next unused group number
                    // instead.
                    if (iGroupNo > 0)
                    {
                        this.DeleteLFProduct(iGroupNo, false);
                    }
                    else
                    {
                        this.SetValue("FGroup", this.GetNewProductGroupNo(), rowIndex);
                    }
                    //由批量填充生成新的生产BOM，需要新增副产品数据
                    long bomId = this.View.Model.GetValue<long>("FBomId", rowIndex);
                    // Each new row then gets co/by-product rows from the BOM currently on that
                    // row.
                    this.CreateLCProductByBomId(bomId, rowIndex);
                }
                // The whole grid is refreshed once after the loop, rather than once per row.
                this.View.UpdateView("FTreeEntity");
                //发布字段状态锁定，倒冲率、基本数量只有条件满足才可编辑 
                this.SetConditionedLock();
            }
            #endregion
        }
        /// <summary>
        /// 产品行物料、Bom、辅助属性、任务单的任意变化需要都是可能引起其产业组的其他行变化建议在此统一处理，该方法放在最前面加载
        /// </summary>
        private void MasterProductFieldDataChanged(DataChangedEventArgs e)
        {
            // Either flag means the change comes from code that is already generating or syncing
            // rows, so returning here keeps the sync from re-entering itself.
            if (this.bCancelSyncDataEvent ||     // 是否需要取消变更事件
                this.isCreatingLCProduct)       // 正在批量生成副产品，则不触发数据同步事件
            {
                return;
            }
            #region 产品行物料、Bom、辅助属性的任意变化需要处理
            //产品行物料、Bom、辅助属性的任意变化都可能引起产品行关闭和详细的变化
            string fieldKey = e.Field.Key;  
            // Material, BOM and auxiliary-property changes each return inside this switch, so they
            // never reach the group field sync further down.
            switch (e.Field.Key)
            {
                case "FMaterialId":
                    DynamicObject newMaterial = this.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
                    if (newMaterial != null)
                    {
                        // The default auxiliary property for the new material is written between
                        // BeginIniti and EndIniti, the same bracket the cleared-material branch
                        // uses. Only this row's FAuxPropId is then refreshed.
                        this.Model.BeginIniti();//锁数据包  
                        (e.Field as BaseDataField).Controller.SetDefaulutFlexValue(this.defaultFormBusinessService,
                                                                                  e.Row,
                                                                                  e.Field,
                                                                                  (View.BusinessInfo.GetField("FAuxPropId") as RelatedFlexGroupField),
                                                                                  "FAuxPropId",
                                                                                  (View.LayoutInfo.GetAppearance("FAuxPropId") as RelatedFlexGroupFieldAppearance));
                        this.Model.EndIniti();
                        View.UpdateView("FAuxPropId", e.Row);//只刷新单行辅助属性
                        View.UpdateView("FProxyAuxPropId");//支持物料变更后，刷新代辅助
                    }
                    else
                    {
                        this.Model.BeginIniti();//锁数据包  
                        // A cleared material also resets the auxiliary property to 0, so the row
                        // cannot keep a value that belonged to the previous material.
                        this.Model.SetValue("FAuxPropId", 0, e.Row);//支持物料置空后辅助属性置空
                        this.Model.EndIniti();
                        View.UpdateView("FAuxPropId", e.Row);//只刷新单行辅助属性
                        View.UpdateView("FProxyAuxPropId");//支持物料变更后，刷新代辅助
                    }
                    // The material handler runs whether the material was set or cleared.
                    this.MaterialIdDataChanged(e);
                    return;
                case "FBomId":
                    this.BomIdDataChanged(e);
                    return; //以主变化为主，退出数据变更，让系统走辅助属性数据变化
                case "FAuxPropId":
                    //辅助属性变化引起的联动变化处理
                    DynamicObject oldAuxpropObj = e.OldValue as DynamicObject;//旧辅助属性
                    // Linked auxiliary-property handling needs a material on the row, and that
                    // material's MaterialAuxPty collection must contain an entry with IsEnable1
                    // true. Otherwise the change is left to the normal flow.
                    DynamicObject materialObj = this.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
                    if (materialObj != null)
                    {
                        DynamicObjectCollection materialAuxPtys = materialObj["MaterialAuxPty"] as DynamicObjectCollection;
                        DynamicObject auxPty = materialAuxPtys.FirstOrDefault(x => x.GetDynamicValue("IsEnable1", false));
                        if (auxPty != null)
                        {
                            // The previous auxiliary-property object from the event is passed
                            // along with the row, so the handler can compare the old value with
                            // the new one.
                            this.AuxpropDataChanged(oldAuxpropObj, e.Row);//联动变化
                        }
                    }
                    return; //辅助属性变化联动处理后，走系统的辅助属性变化流程
            }
            #endregion

            #region 功能：【产品类型行】联动影响整产业组其他行物料详情字段:状态、计划开始、计划完工、暂停、工作中心、联副产品 、项目号、计划类型
            int rowIndex = e.Row;
            // Any field not handled above reaches the group sync only when IsNeedSync accepts the
            // row.
            if (!this.IsNeedSync(rowIndex))
                return;//不是必须联动的字段

            switch (fieldKey)
            {
                case "FBaseUnitQty"://获母项数量带动联副产品数量
                    // A change to the main row's base quantity rescales the quantities of the
                    // other rows in its group.
                    this.SyncMasterProductQty(e);
                    break;
                    //产品行相关字段 联动联副产品行的相关字段
                case "FWorkShopID":
                case "FPlanStartDate":
                case "FStatus":
                case "FPlanFinishDate":
                case "FIsSuspend":
                case "FMTONO":
                case "FProjectNo":
                case "FReqType":
                case "FPriority":
                    // Each of these keys is copied from the main row to every other row of its
                    // group.
                    this.SyncMasterProductChangedField(e);
                    break;
            }
            #endregion
        }
        #endregion

        #region 辅助属性变化
        /// <summary>
        /// 记录原数据值 辅助属性带详细弹框
        /// </summary>
        public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            base.BeforeFlexSelect(e);

            if (e.FieldKey.EqualsIgnoreCase("FAuxPropId"))
            {
                DynamicObjectCollection entryRows = this.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
                // The row's current auxiliary-property id is kept in lastAuxpropId, a field shared
                // with the rest of the class, before the flex picker opens.
                lastAuxpropId = entryRows[e.Row].GetDynamicValue<long>("AuxPropId_Id");

            }

        }

        /// <summary>
        /// 辅助属性变化事件
        /// </summary>
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);

            // Only a confirmed (OK) choice on FAuxPropId starts the linked handling. Cancelling
            // the picker changes nothing here.
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK && e.FlexField.Key.EqualsIgnoreCase("FAuxPropId"))
            {
                this.AuxpropDataChanged(e.Row);
            }

        }
        #endregion
        /// <summary>
        /// 返回需同步的产品行/联产品 字段
        /// </summary>
        /// <returns></returns>
        List<string> GetNeedSyncFields()
        {
            // These are the fields that SyncMasterProductFields copies from a main row to the rest
            // of its group. A new list is built on each call.
            List<string> needSyncFields = new List<string>()
            {
                    "FPlanStartDate",
                    "FPlanFinishDate",
                    "FStatus",
                    "FIsSuspend",
                    "FWorkShopID",
                    "FStockInOrgId",
                    "FMTONO",                 
                    "FProjectNo",
                    "FReqType",
                    "FPriority",
                    "FInStockOwnerId"
                };
            return needSyncFields;
        }
        /// <summary>
        /// 同步产品行相关字段到联副产品行
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="useModel"></param>
        private void SyncMasterProductFields(int rowIndex, bool useModel = true)
        {
            // Each sync field is copied in turn with bUpdateView true and the caller's useModel,
            // after the same IsNeedSync check the event path uses.
            if (!IsNeedSync(rowIndex))
            {
                return;
            }
            List < string> needSyncFields = GetNeedSyncFields();
            needSyncFields.ForEach(fieldKey =>
            {
                this.SyncMasterProductChangedField(fieldKey, rowIndex, true, useModel);
            });
        }

        #region 母产品行 数量变化联动 整产业组联副产品数量
        /// <summary>
        /// 母项数量变化 带动整个产业组联副产品数量变化
        /// </summary>
        /// <param name="e">产品行基本数量变化事件参数</param>
        private void SyncMasterProductQty(DataChangedEventArgs e, bool bUpdateView = true)
        {
            string fieldKey = e.Field.Key;
            int rowIndex = e.Row;
            #region 检查辅助条件
            if (!this.IsNeedSync(rowIndex))
                return;//不是必须联动的字段
            #endregion

            #region 获取产品行基本数量
            //NewValue、OldValue的Decimal值，做非NULL处理
            //此处不可用e.NewValue、e.OldValue，此接口有动态值需要类型转换
            bool valueIsZero = false;
            decimal oldDecimal = 0;
            decimal dNewProductQty = 0;
            // A null or zero old quantity sets valueIsZero. That value is passed on as
            // bRefreshLCProduct, so with nothing to scale from, the ratios are reloaded from the
            // BOM. For example, an old value of 0 means the BOM is reloaded, while an old value of
            // 100 changed to 150 means each row is scaled by 150/100.
            if (e.OldValue == null || (e.OldValue != null && Convert.ToDecimal(e.OldValue) == 0))
            {
                valueIsZero = true;
            }
            else
            {
                oldDecimal = Convert.ToDecimal(e.OldValue);
            }
            // A null new value converts to 0, which the overload below treats as "read
            // FBaseUnitQty from the model".
            dNewProductQty = Convert.ToDecimal(e.NewValue);
            #endregion

            this.SyncMasterProductQty(fieldKey, rowIndex, valueIsZero, null, dNewProductQty, oldDecimal, bUpdateView);
        }
        #endregion

        /// <summary>
        /// 同步母项值到联副产品
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="rowIndex"></param>
        /// <param name="bRefreshLCProduct">true,表示联副产品基本数量要按照主产品变化保持系数加载</param>
        /// <param name="lBomCopyData">BOM联副产品数据，为空时按BOM重新获取</param>
        /// <param name="dNewProductQty">假如无值则按照Model中获取</param>
        /// <param name="dOldProductQty">回写计算时需要传入旧值</param>
        /// <param name="bUpdateView">界面字段更新</param>
        private void SyncMasterProductQty(string fieldKey, int rowIndex, bool bRefreshLCProduct = true,
            List<DynamicObject> lBomCopyData = null,
            decimal dNewProductQty = 0, decimal dOldProductQty = 0, bool bUpdateView = true)
        {
            #region 基本检查
            //产品类型
            int iProductType = this.View.Model.GetValue<int>("FProductType", rowIndex, 1, "FTreeEntity");
            //1代表是主产品
            if (iProductType != (int)Enu_ProductType.KeyPart || this.View.Model.GetValue<long>("FBomId", rowIndex, 0L, "FTreeEntity") == 0)
            {
                // Quantity sync is driven only by a main-product row that has a BOM. Any other row
                // returns without change.
                return;
            }
            //关联的主产业组
            int iGroupNo = this.View.Model.GetValue<int>("FGroup", rowIndex, 1, "FTreeEntity");
            DynamicObjectCollection dynamicObjectCollection = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FTreeEntity"));
            // Returns when the group has no rows other than product-type-1 rows, since there is
            // nothing to rescale.
            if (dynamicObjectCollection.Where(o => o.GetDynamicObjectItemValue<int>("Group", 0) == iGroupNo && o.GetDynamicObjectItemValue<int>("ProductType", 0) != 1).Count() <= 0)
            {
                return;
            }
            #endregion
            #region 需要重新生成BOM副产品时
            // In refresh mode the BOM's co/by-product data is loaded, unless the caller has
            // already supplied a non-empty list.
            if (bRefreshLCProduct)
            {
                //取BOM的联副产品数据【产量要按正配比数量加载】
                long bomId = this.View.Model.GetValue<long>("FBomId", rowIndex, 0L, "FTreeEntity");

                if (bomId <= 0) return;

                if (lBomCopyData == null ||  lBomCopyData.Count <= 0)
                {
                    lBomCopyData = BomQueryServiceHelper.GetBomCobyDataContainNote(this.Context, new List<long>() { bomId });
                }
            }
            #endregion

            #region 母项数量re-loop 每行副产品关联基本数量存在碰字段

            // A zero new quantity means none was given, so the row's current FBaseUnitQty is used.
            if (dNewProductQty == 0)
            {
                dNewProductQty = this.View.Model.GetValue<decimal>("FBaseUnitQty", rowIndex, 0M, "FTreeEntity");
            }

            int rowCount = this.Model.GetEntryRowCount("FTreeEntity");
            for (int i = 0; i < rowCount; i++)
            {
                // This visits every other row of the same group. In the non-refresh branch, a
                // row's own quantity is multiplied by new/old; for example, 20 with the main row
                // going from 100 to 150 becomes 150*20/100 = 30. That branch needs dOldProductQty
                // to be non-zero, which the event overload ensures by choosing refresh mode when
                // the old value is zero.
                if (this.View.Model.GetValue<int>("FGroup", i, 1, "FTreeEntity") == iGroupNo && i != rowIndex)
                {
                    //需要重新生成BOM副产品时
                    if (bRefreshLCProduct)
                    {
                        decimal rbQty = 1.0M;
                        decimal topRbQty = 1.0M;
                        //依据联副产品行的FCopyEntryId找到BOM联副产品中对应的项取值
                        long copyEntryID = this.View.Model.GetValue<long>("FCopyEntryId", i, 0L, "FTreeEntity");

                        // Each group row is matched to its BOM co/by-product entry by
                        // FCopyEntryId. A row with no matching entry keeps its quantity.
                        DynamicObject byProductEntry = lBomCopyData.FirstOrDefault(o => copyEntryID == this.GetEntityFieldValue<long>("FCopyEntryId", o));
 
                        if (byProductEntry != null)
                        {
                            rbQty = this.GetEntityFieldValue<decimal>("FBaseUnitQty", byProductEntry);
                            topRbQty = Convert.ToDecimal(byProductEntry["KeyProductBaseQty"]);
                            // The BOM ratio is applied to the main row's quantity. For example, a
                            // BOM entry with 2 units per KeyProductBaseQty 10 and a main quantity
                            // of 150 gives 150*(2/10) = 30.
                            this.View.Model.SetValue("FBaseUnitQty", dNewProductQty * (rbQty / topRbQty), i);
                            // The field's update service is run on that row, so values that depend
                            // on FBaseUnitQty are recalculated there.
                            this.View.InvokeFieldUpdateService("FBaseUnitQty", i);
                        }
                    }
                    else //否则常规方式: 按基础数量等比 同步设置联副产品数量
                    {
                        //母项数量历史值 / 副产品系数
                        this.View.Model.SetValue("FBaseUnitQty", dNewProductQty * this.View.Model.GetValue<decimal>("FBaseUnitQty", i, 0M, "FTreeEntity") / dOldProductQty, i);
                        this.View.InvokeFieldUpdateService("FBaseUnitQty", i);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 产品行详情变化 联动整产业组除产品行外相应字段
        /// 成品的详细计划变化，会需要体现到联产品行
        /// </summary>
        /// <param name="e"></param>
        /// <param name="bUpdateView"></param>
        private void SyncMasterProductChangedField(DataChangedEventArgs e, bool bUpdateView = true)
        {
            // An empty grid has no rows to sync.
            if (this.Model.GetEntryRowCount("FTreeEntity") <= 0)
            {
                return;
            }
            string fieldKey = e.Field.Key;
            int rowIndex = e.Row;
            #region 基本变量准备
            //产品类型
            int iProductType = this.View.Model.GetValue<int>("FProductType", rowIndex, 1, "FTreeEntity");
            long materialId = this.View.Model.GetValue<long>("FMaterialId", rowIndex, 0L, "FTreeEntity");
            //1代表是主产品
            if (iProductType != (int)Enu_ProductType.KeyPart || (materialId == 0 && DataEntityExtend.GetDynamicObjectItemValue<long>((this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection)[rowIndex], "MaterialId_Id", 0L) == 0))
            {
                return;
            }
            #endregion

            // The overload below repeats these checks, so it can also be called directly by key
            // and row.
            this.SyncMasterProductChangedField(fieldKey, rowIndex, bUpdateView);
        }

        /// <summary>
        /// 产品行详情变化 联动整产业组除产品行外相应字段
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="rowIndex"></param>
        /// <param name="bUpdateView"></param>
        private void SyncMasterProductChangedField(String fieldKey, int rowIndex, bool bUpdateView = true, bool useModel = true)
        {
            if (this.Model.GetEntryRowCount("FTreeEntity") <= 0)
            {
                return;
            }
            #region 基本变量准备
            //产品类型
            int iProductType = this.View.Model.GetValue<int>("FProductType", rowIndex, 1, "FTreeEntity");
            long materialId = this.View.Model.GetValue<long>("FMaterialId", rowIndex, 0L, "FTreeEntity");
            //1代表是主产品
            if (iProductType != (int)Enu_ProductType.KeyPart || (materialId == 0 && DataEntityExtend.GetDynamicObjectItemValue<long>((this.View.Model.DataObject["TreeEntity"] as DynamicObjectCollection)[rowIndex], "MaterialId_Id", 0L) == 0))
            {
                return;
            }
            //关联的主产业组
            int iGroupNo = this.View.Model.GetValue<int>("FGroup", rowIndex, 1, "FTreeEntity");
            DynamicObjectCollection dynamicObjectCollection = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FTreeEntity"));
            // Nothing is copied when the group contains only product-type-1 rows.
            if (dynamicObjectCollection.Where(o => o.GetDynamicObjectItemValue<int>("Group", 0) == iGroupNo && o.GetDynamicObjectItemValue<int>("ProductType", 0) != 1).Count() <= 0)
            {
                return;
            }
            #endregion
            #region 产品行(指定字段)变化 联副产品更新
            object fieldValue = this.View.Model.GetValue<object>(fieldKey, rowIndex, null, "FTreeEntity");
            EntryEntity treeEntity = this.View.BusinessInfo.GetEntryEntity("FTreeEntity");
            Field field = this.Model.BillBusinessInfo.GetField(fieldKey);
            // When the model returns null, the value is read straight from the row's data object
            // through the field's DynamicProperty.
            if (fieldValue == null)
            {
                fieldValue = field.DynamicProperty.GetValue(this.View.Model.GetEntityDataObject(treeEntity)[rowIndex]);
            }
            int rowCount = this.Model.GetEntryRowCount("FTreeEntity");
            for (int i = 0; i < rowCount; i++)
            {
                if (this.View.Model.GetValue<int>("FGroup", i, 1, "FTreeEntity") == iGroupNo && i != rowIndex)
                {
                    // With useModel, SetValue writes the value through the model on each target
                    // row. With useModel false and a base-data field, only the reference id
                    // property is written, and a data-changed rule is raised for that one field.
                    if (useModel)
                    {
                        this.View.Model.SetValue(fieldKey, fieldValue, i);
                    }
                    else if (field is BaseDataField)
                    {
                        DynamicObject row = this.Model.GetEntityDataObject(treeEntity, i);
                        BaseDataField baseField = field as BaseDataField;
                        baseField.RefIDDynamicProperty.SetValue(row, fieldValue);
                        this.View.RuleContainer.RaiseDataChanged(baseField.Key, row, new BOSActionExecuteContext(this.View));
                    }
                    else
                    {
                        this.View.Model.SetValue(fieldKey, fieldValue, i);
                    }
                    // After FMTONO is copied, it may be cleared again on that row, depending on
                    // the row material's plan strategy.
                    if (fieldKey.EqualsIgnoreCase("FMTONO")) //同步单个行
                    {
                        this.SynMtoToLCByLCPlanMode(i);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 改为 需求追溯号跟随联副产品行用料方案物料控制策
        /// </summary>
        /// <param name="rowindex"></param>
        private void SynMtoToLCByLCPlanMode(int rowindex)
        {
            long MaterialId = this.Model.GetValue<long>("FMaterialId", rowindex);
            // The plan strategy is loaded for the row's own material.
            DynamicObject mpmObj = PlanForecastServiceHelper.GetMaterialPlanStratgy(this.Context, MaterialId);

            DynamicObject currentRecord = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntryEntity("FTreeEntity"), rowindex);//获取当前行数据
            if (mpmObj != null)//如果配置了物料策略
            {
                
                // A missing FPLANMODE counts as "0". Mode "0", or having no strategy at all,
                // clears FMTONO on this row; any other mode keeps the value just copied from the
                // main row.
                string PlanMode = mpmObj["FPLANMODE"] == null ? "0" : mpmObj["FPLANMODE"].ToString();
                if (PlanMode == "0")//0 非计划对象
                {
                    MFGBillUtil.SetValue(this.View, "FMTONO", currentRecord, "");//清空追溯号 
                    return;
                }
                // 暂时逻辑是 当 非计划对象的 清空 其他走的同步产品的追溯号；
            }
            else
            {
                MFGBillUtil.SetValue(this.View, "FMTONO", currentRecord, "");//清空追溯号    
            }

        }

        /// <summary>
        /// 获取单据类型
        /// </summary>
        private void GetBillType()
        {
            //取单据类型
            DynamicObject typeObj = BusinessDataServiceHelper.LoadBillTypePara(this.View.Context,
                                                                               this.View.BusinessInfo.GetForm().BillTypePara,
                                                                               this.Model.GetValue<string>("FBillType", -1),
                                                                               true);
            // The bill type's ProductType is stored in moBillType; it is 0 when the bill type
            // object has no value.
            moBillType = (Enu_MoBillType)DataEntityExtend.GetDynamicObjectItemValue<int>(typeObj, "ProductType", 0);
        }
        /// <summary>
        /// 从源数据实体中设置字段值
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="rowIndex"></param>
        /// <param name="dataEntity"></param>
        /// <param name="fieldIgnore"></param>
        private void SetEntityFieldValue(String fieldKey, int rowIndex, DynamicObject dataEntity, Func<String, bool> fieldIgnore, bool useModel = true)
        {
            // The caller's fieldIgnore predicate can skip any key before anything is read.
            if (fieldIgnore(fieldKey))
            {
                return;
            }
            // The value is read from the source entity using its own property names, so
            // FProductType and FBomId come from different properties than the field normally uses
            // (see GetEntityFieldValue).
            object value = this.GetEntityFieldValue<object>(fieldKey, dataEntity);
            Field field = this.Model.BillBusinessInfo.GetField(fieldKey);
            // An unknown field key sets nothing.
            if (field != null)
            {
                if (field is BaseDataField && IsEmptyValue(field, value))
                {
                    return;
                }
                // Empty source values are skipped, so a blank or zero in the source never
                // overwrites the row. Empty means null, whitespace, or text exactly "0", except
                // that the string "0" on a text field counts as a real value.
                if (IsEmptyValue(field, value))//当值为空时不设置字段值
                {
                    return;
                }

                // The write paths match the group field sync: model SetValue, or for base-data
                // fields with useModel false, a direct write of the reference id followed by one
                // raised rule.
                if (useModel)
                {
                    this.View.Model.SetValue(fieldKey, value, rowIndex);
                }
                else if (field is BaseDataField)
                {
                    Entity treeEntity = this.View.BusinessInfo.GetEntryEntity("FTreeEntity");
                    //该种方式单据转换
                    DynamicObject row = this.Model.GetEntityDataObject(treeEntity, rowIndex);
                    BaseDataField baseField = field as BaseDataField;
                    baseField.RefIDDynamicProperty.SetValue(row, value);
                     this.View.RuleContainer.RaiseDataChanged(baseField.Key, row, new BOSActionExecuteContext(this.View));
                }
                else
                {
                    this.View.Model.SetValue(fieldKey, value, rowIndex);
                }

            }
        }
        /// <summary>
        /// 从源数据实体中获取设置字段值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fieldKey"></param>
        /// <param name="dataEntity"></param>
        /// <returns></returns>
        private T GetEntityFieldValue<T>(string fieldKey, DynamicObject dataEntity)
        {
            // The field's metadata supplies the property name to read from the source entity. A
            // field without a DynamicProperty gives default(T).
            Field field = this.Model.BillBusinessInfo.GetField(fieldKey);
            if (field.DynamicProperty != null)
            {
                string propertyName = field.PropertyName;
                switch (fieldKey)
                {
                    // The source entity stores product type under "Type".
                    case "FProductType":
                        propertyName = "Type";
                        break;
                    case "FBomId":
                        bool isBackFlush = DataEntityExtend.GetDynamicObjectItemValue<bool>(dataEntity, "ISBACKFLUSH", false);
                        // A source row flagged ISBACKFLUSH supplies its BOM from "BOMIdCoby_Id".
                        // Other rows use the field's normal property name.
                        if (isBackFlush)
                        {
                            propertyName = "BOMIdCoby_Id";
                        }
                        break;
                }
                return DataEntityExtend.GetDynamicObjectItemValue<T>(dataEntity, propertyName, default(T));
            }
            return default(T);
        }
        /// <summary>
        /// 判断字段值是否为空值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsEmptyValue(Field field, object value)
        {
            if (field is TextField && "0".Equals(value))
            {
                return false;
            }
            // The value is empty when it is null, whitespace, or prints as "0". So integer or long
            // zero id values count as empty.
            return value == null || string.IsNullOrWhiteSpace(value.ToString()) || value.ToString() == "0";
        }

        /// <summary>
        /// 取新产业组号
        /// </summary>
        /// <returns></returns>
        private int GetNewProductGroupNo()
        {
            int newGroupNo = 0;
            DynamicObjectCollection entryRows = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FTreeEntity"));
            // The new number is the highest Group in the grid plus one. For example, groups 1, 1
            // and 2 give 3. Max needs at least one row, because it throws on an empty collection.
            newGroupNo = entryRows.Max(o => o.GetDynamicObjectItemValue<int>("Group", 0));
            newGroupNo++;
            return newGroupNo;
        }

        /// <summary>
        /// 是否产品行
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool IsMasterProduct(int rowIndex)
        {
            // A negative index is never a product row.
            if (rowIndex < 0) { return false; }
            bool result = true;
            //产品类型
            var productType = (Enu_ProductType)this.View.Model.GetValue<int>("FProductType", rowIndex, 1, "FTreeEntity");
            if (productType != Enu_ProductType.KeyPart)
                result = false;
            return result;
        }
    }
}
