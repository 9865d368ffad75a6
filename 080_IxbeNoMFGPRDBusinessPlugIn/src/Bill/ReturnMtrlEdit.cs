/*
 * Edit-form plug-in for the production material return bill. It reacts to form events to fill
 * header staff fields, keep each entry's base, stock and secondary quantities consistent, narrow
 * lookups with SQL filters, and copy production-order and material-list data into entry rows.
 * Picking a production order through the order-number lookup, batch-filling that column, and
 * saving with a typed order number and sequence all end in SetValueForSelectedMo. Rows deleted
 * before a save and rows filled during a save are kept in instance lists until AfterDoOperation
 * sees the save result. The isReValue flag stops the three quantity recalculations from
 * re-entering each other when their own SetValue calls raise DataChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.PRD.Common.Core;
using IxbeNo.MFG.ServiceHelper.PRD;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using Kingdee.BOS.BusinessEntity;
using System.ComponentModel;
using static IxbeNo.Core.MFG.EnumConst.Enums;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产退料单编辑插件
    /// </summary>
    [Description("生产退料单编辑插件")]
    [HotUpdate]
    public class ReturnMtrlEdit : BaseControlEdit
    {
        /// <summary>
        /// 用于记录改变前的辅助属性ID
        /// </summary>
        private long lastAuxpropId;

        /// <summary>
        /// 删除的退料单分录数据
        /// </summary>
        private List<DynamicObject> deleteEntrys = new List<DynamicObject>();

        /// <summary>
        /// 复制的退料单分录数据
        /// </summary>
        private List<DynamicObject> copyEntryDatas = new List<DynamicObject>();

        /// <summary>
        /// 是否重置值
        /// </summary>
        private bool isReValue = false;

        /// <summary>
        /// 生产订单缓存的物料类型。某些单据的分录很多时，不加缓存会导致某些时候分录的循环非常耗时。
        /// </summary>
        private Dictionary<long, Enu_BOMChildType> _cacheMaterialType = new Dictionary<long, Enu_BOMChildType>();

        /// <summary>
        /// 推进的锁定字段设置-Mto
        /// </summary>
        protected override string LockMtoNoField_MaterialFieldKey
        {
            // Material field whose value the base class pairs with the MTO-number lock settings
            // below.
            get { return "FMaterialId"; }
        }
        protected override string[] LockMtoNoField_FieldList
        {
            // Only the MTO number field is covered by this lock setting.
            get { return new string[] { "FMtoNo" }; }
        }
        protected override string[] LockMtoNoField_DependencyFields
        {
            // The MTO lock setting depends on the material field.
            get { return new string[] { "FMaterialId" }; }
        }

        /// <summary>
        /// 推进的锁定字段设置-SrcBill
        /// </summary>
        protected override string SrcLockField_ActiveEntityKey
        {
            // The source-bill lock settings below all apply to rows of the FEntity entry.
            get { return "FEntity"; }
        }

        protected override string SrcLockField_SrcBillTypeFieldKey
        {
            // Field holding the source bill type of each entry row.
            get { return "FSrcBillType"; }
        }

        protected override string SrcLockField_SrcEntryIdFieldKey
        {
            // Field holding the source entry id of each entry row.
            get { return "FEntrySrcEnteryId"; }
        }

        protected override string[] SrcLockField_FieldList
        {
            // The BOM field is the one field listed for the source-bill lock.
            get { return new string[] { "FBomId" }; }
        }

        protected override List<string> SrcLockField_FlexField
        {
            // The auxiliary property is handled as a flex field in the source-bill lock.
            get { return new List<string> { "FAuxPropId" }; }
        }

        protected override string[] SrcLockField_DependencyFields
        {
            // The source-bill lock setting depends on the material field.
            get { return new string[] { "FMaterialId" }; }
        }

        /// <summary>
        /// 推进的锁定字段的前置条件
        /// </summary>
        /// <returns></returns>
        protected override Predicate<DynamicObjectView4Model> SrcLockField_PreCondition()
        {
            // The source-bill lock applies to a row only when its source bill type equals
            // "PRD_PPBOM" exactly; the comparison is case-sensitive, so any other spelling or a
            // null type gives false. SetValueForSelectedMo writes this value, so rows filled from
            // a production order meet the condition.
            return o =>
            {
                IxbeNo.MFG.Common.BusinessEntity.PRD.ReturnBillView.Entity entity = new IxbeNo.MFG.Common.BusinessEntity.PRD.ReturnBillView.Entity((DynamicObject)o.DataEntity);
                return entity.SrcBillType == "PRD_PPBOM";
            };
        }

        /// <summary>
        /// 创建分录后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
        }

        /// <summary>
        /// 模型数据绑定完毕
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //是否自动获取拣货员
            bool isSetPicker = MFGBillUtil.GetUserParam<bool>(this.View, "IsSetPicker", false);
            if (isSetPicker)
            {
                SetPickerId();
            }
            else 
            {
                SetStockerId();
            }
            // Row 0 sets the initial state of the serial-number batch button; row clicks and
            // view-state updates later re-evaluate it for whichever row is current.
            CtrSNMenu(0);
        }

        /// <summary>
        /// 界面状态改变后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);
            DynamicObject entryData = null;
            int currentRow;
            // When FEntity has no current row the call returns false and the button state is left
            // unchanged.
            if (this.View.Model.TryGetEntryCurrentRow("FEntity", out entryData, out currentRow))
            {
                CtrSNMenu(currentRow);
            }
        }

        /// <summary>
        /// 单据体有值改变前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            //序列号为空判断
            if (e.Key.EqualsIgnoreCase("FSerialNo"))
            {
                // Convert.ToString of a null value gives an empty string, so Trim does not fail; a
                // blank serial number is accepted without any check.
                string serialNo = Convert.ToString(e.Value).Trim();
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(serialNo))
                {
                    return;
                }
                //如果是检验单的序列号，检查序列号是否属性检验单的序列号
                bool result = true;
                DynamicObject serialDy = null;
                int currentRow;
                // The current row of the serial sub-entry is fetched, and its Parent is the return
                // entry row that owns the serial number, from which id, source type, source entry
                // id and return type are read.
                this.View.Model.TryGetEntryCurrentRow("FSerialSubEntity", out serialDy, out currentRow);
                DynamicObject returnRow = serialDy.Parent as DynamicObject;
                //退料单据体行
                long entryId = returnRow!=null?returnRow.GetDynamicValue<long>("Id",0): 0;
                //来源类型
                string sourceType = returnRow != null ? returnRow.GetDynamicValue<string>("SrcBillType", null) : null;
                //来源ID
                long srcEntryId = returnRow != null ? returnRow.GetDynamicValue<long>("SrcEnteryId", 0) : 0;
                //退料类型
                string returnType = returnRow != null ? returnRow.GetDynamicValue<string>("ReturnType", null) : null;
                // Only rows whose source is a return-material inspection request are checked; any
                // other source type accepts the typed value as it is.
                if (!sourceType.EqualsIgnoreCase("QM_ReturnMtrAppQc"))//来源类型不等生产退料请检单时不处理
                {
                    return;
                }
                //退料请检单的序列号信息
                var reportInspect = ReturnMtrServiceHelper.GetReturnMtrlStkAppSNInfo(this.Context, new List<long>() { srcEntryId });
                // With no serial records upstream there is nothing to compare against, so the
                // value is accepted.
                if (ListUtils.IsEmpty(reportInspect))
                {
                    return;
                }
                List<DynamicObject> reportInspectSNs = new List<DynamicObject>();
                // A saved row (entryId above 0) may use serials already linked to itself as well
                // as unlinked ones (FREENTRYID 0 or less); a new row may use only unlinked ones.
                // Example: for entryId 10, records with FREENTRYID 10 or 0 are kept and those with
                // 11 are dropped.
                if (entryId > 0)//已经存在的行
                {
                    reportInspectSNs = reportInspect.Where(o => Convert.ToInt64(o["FREENTRYID"]) == entryId || Convert.ToInt64(o["FREENTRYID"]) <= 0).ToList();
                }
                else
                {
                    reportInspectSNs = reportInspect.Where(o => Convert.ToInt64(o["FREENTRYID"]) <= 0).ToList();
                }
                if (ListUtils.IsEmpty(reportInspectSNs))
                {
                    result = false;
                }
                else
                {
                    // Kept records are narrowed to the source entry whose inspection result text
                    // equals the row's return type and that carry a non-blank serial; the distinct
                    // serials must then contain the trimmed input exactly, so a case difference
                    // also rejects it.
                    var sn = reportInspectSNs.Where(w => Convert.ToInt64(w["FENTRYID"]) == srcEntryId && Convert.ToString(w["FINSPECTRESULT"]) == returnType
                    && w["FSERIALNO"] != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(w["FSERIALNO"])))
                      .Select(s => Convert.ToString(s["FSERIALNO"])).Distinct().ToList();
                    if (ListUtils.IsEmpty(sn))
                    {
                        result = false;
                    }
                    else if (!sn.Contains(serialNo))
                    {
                        result = false;
                    }
                }

                // Any failed check shows the notice and cancels the update, so the cell keeps its
                // previous value.
                if (!result)
                {
                    {
                        String sFormat = ResManager.LoadKDString("该序列号不存在于上游生产退料请检单上或退料请检单上检验结果与当前退料类型不一致，请重新输入！",
                    "015078000021192",
                    SubSystemType.MFG);
                        this.View.ShowMessage(sFormat, MessageBoxType.Notice);
                        e.Cancel = true;
                    }
                }

            }
        }

        /// <summary>
        /// 行删除前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            base.BeforeDeleteRow(e);
            if (e.EntityKey.EqualsIgnoreCase("FEntity"))
            {
                DynamicObject entryData = null;
                int currentRow;
                // The row current in FEntity when the event fires is recorded; the list is sent
                // with the next save in BeforeDoOperation and cleared only after a save succeeds.
                this.View.Model.TryGetEntryCurrentRow("FEntity", out entryData, out currentRow);
                deleteEntrys.Add(entryData);
            }
        }

        /// <summary>
        /// 单据体行点击后
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            if (e.Key.EqualsIgnoreCase("FEntity"))
            {
                // Clicking a row re-evaluates the serial-number batch button for that row.
                this.CtrSNMenu(e.Row);
            }
        }

        /// <summary>
        /// 触发下推界面让插件处理，获取影响的参数
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            switch (e.ConvertOperation)
            {
                // Only track-up gets extra target forms; all other convert operations keep the
                // base behaviour.
                case FormOperationEnum.TrackUp: //反查选用
                    List<ConvertBillElement> formIds = null;
                    // An existing bill list is reused only when it is a List of
                    // ConvertBillElement; otherwise an empty list is started so the added targets
                    // are not lost.
                    if (e.Bills != null)
                    {
                        formIds = e.Bills as List<ConvertBillElement>;
                    }
                    if (formIds == null)
                    {
                        formIds = new List<ConvertBillElement>();
                    }
                    ConvertBillElement convertBillElementMO = new ConvertBillElement();
                    convertBillElementMO.FormID = "PRD_MO";
                    formIds.Add(convertBillElementMO);
                    // Links found through PRD_PPBOM are reported under the production order form
                    // instead.
                    e.AddReplaceRelation("PRD_PPBOM", convertBillElementMO.FormID);

                    //生产物料移转单
                    ConvertBillElement convertBillElement = new ConvertBillElement();
                    convertBillElement.FormID = "PRD_MOVEMTRL";
                    formIds.Add(convertBillElement);
                    List<long> ppbomEntryIds = null;
                    // Keys of the selected rows are gathered and sent to the service as return
                    // entry ids to find related move-material records.
                    GetSelectRowsKeyList(e.SelectedRows, out ppbomEntryIds);
                    DynamicObjectCollection srcData = MoveMtrlServiceHelper.GetSourceAndTargetIdsByReturnEntryIds(this.Context, ppbomEntryIds);
                    List<string> sourceIds = new List<string>();
                    List<string> targetIds = new List<string>();
                    // Each returned record pairs a material-list entry id with a source business
                    // entry id; both lists are filled in the same order so the replacement maps
                    // ids one to one.
                    foreach (DynamicObject dynamicObject in srcData)
                    {
                        sourceIds.Add(dynamicObject["PPBOMENTRYID"].ToString());
                        targetIds.Add(dynamicObject["SRCBIZENTRYID"].ToString());
                    }
                    e.AddReplaceRelation("PRD_PPBOM", convertBillElement.FormID, sourceIds, targetIds);
                    e.Bills = formIds;

                    //月末结转单
                    string srcBizBillType = MFGBillUtil.GetValue<string>(this.View.Model, "FSrcBizBillType", 0, null, "FEntity");
                    switch (srcBizBillType)
                    {
                        case "PRD_MonEndTransfer":
                            ConvertBillElement convertBillElementMON = new ConvertBillElement();
                            convertBillElementMON.FormID = "PRD_MonEndTransfer";
                            formIds.Add(convertBillElementMON);
                            e.AddReplaceRelation("PRD_PPBOM", convertBillElementMON.FormID);
                            e.Bills = formIds;
                            break;
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 替换追溯结果
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);
            switch (e.TrackOperation)
            {
                case FormOperationEnum.TrackUp://反查选用
                    // A null track result leaves the event untouched.
                    if (e.TrackResult != null)
                    {
                        BillNode billNodeRes = e.TrackResult as BillNode;
                        // The target key is upper-cased before matching, so month-end transfer is
                        // found in any case.
                        switch (e.TargetFormKey.ToUpperInvariant())
                        {
                            case "PRD_MONENDTRANSFER":
                                Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                                DynamicObjectCollection entityDys = Model.GetEntityDataObject(entity);
                                // Every entry row contributes its SrcBizEntryId (0 when missing),
                                // and these ids are passed on to narrow the replaced result.
                                var ppbomIds = entityDys.Select(x => x.GetDynamicValue<long>("SrcBizEntryId", 0)).ToList();
                                e.TrackResult = GetReplacedTrackResult(billNodeRes, e.TargetFormKey, ppbomIds);
                                break;
                            default:
                                // Replacement happens only when the result node belongs to a
                                // different form than the target, compared without case;
                                // move-material targets use the replace relations added in
                                // OnShowConvertOpForm.
                                if (!billNodeRes.FormKey.Equals(e.TargetFormKey, StringComparison.OrdinalIgnoreCase))
                                {
                                    e.TrackResult = e.TargetFormKey.EqualsIgnoreCase("PRD_MOVEMTRL") ?
                                        GetReplacedTrackResultForMoveMtrl(billNodeRes, e.TargetFormKey, e.ReplaceRelations) :
                                        GetReplacedTrackResult(billNodeRes, e.TargetFormKey);
                                }
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 另存用，返回实体标识
        /// </summary>
        protected override string PushEnityKey
        {
            // Entity key returned by the base helper for the first entity of the bill.
            get { return this.GetFirstEntityKey(); }
        }

        /// <summary>
        /// 数据改变
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            // The entry row whose Seq equals e.Row plus 1 is looked up, because Seq is 1-based
            // while the event row index is 0-based; for example row index 2 matches Seq 3, and a
            // header field change finds no row and leaves entryData null.
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            //明细集合DynamicObject
            var entryData = this.Model.GetEntityDataObject(entity).Where(z => z.GetDynamicValue<int>("Seq", 0)
                 == e.Row + 1).FirstOrDefault();
            long ownerOrgId = 0;
            long bomId = 0;
            switch (e.Field.Key)
            {
                case "FPrdOrgId":
                    // A production organization change refreshes the currency through the base
                    // helper.
                    SetCurrId("FPrdOrgId", "FCurrId");
                    break;
                case "FMaterialId":
                    // A new material gets the default BOM for the bill's main organization, with
                    // no auxiliary property passed in.
                    ownerOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
                    bomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context,
                        MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", e.Row), ownerOrgId, 0, 0);
                    // Writing FBomId raises DataChanged again for FBomId, which falls into the
                    // default branch and only records the dirty tag.
                    this.View.Model.SetValue("FBomId", bomId, e.Row);
                    break;
                case "FQty":
                    // Quantity recalculation needs a matching entry row; without one the change is
                    // ignored.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryData))
                    {
                        break;
                    }
                    UpdateActualQtyQty(entryData);
                    break;
                case "FStockQty":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryData))
                    {
                        break;
                    }
                    UpdateStockActualQtyQty(entryData);
                    break;
                case "FSecStockQty":
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryData))
                    {
                        UpdateSecActualQtyQty(entryData);
                    }
                    break;
                default:
                    break;
            }
            // Every changed field and row is recorded in the dirty list, which BeforeDoOperation
            // hands to the save operation.
            RecordEntityDataDirtyTag((Field)e.Field, e.Row);
        }

        /// <summary>
        /// 按钮类型单元格/单据体超链接点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // The field key is upper-cased so the cases below match whatever case the layout uses.
            switch (e.FieldKey.ToUpper())
            {
                case "FMOBILLNO":            //生产订单
                    // The production order is opened by the row's MoId value.
                    this.View.ShowBillFormByNumber(e.Row, "ENTITY", "MoId", "PRD_MO");
                    break;
                case "FSRCBILLNO":           //源单编号
                    // No form id is given here; the form to open is taken from the row's
                    // SrcBillType value.
                    this.View.ShowBillFormByNumber(e.Row, "ENTITY", "SrcInterId", "", "SrcBillType");
                    break;
                case "FLOT":                    //批号
                    // The lot is opened in the batch master file form.
                    this.View.ShowBillFormByNumber(e.Row, "ENTITY", "Lot_Id", "BD_BatchMainFile");
                    break;
            }
        }

        /// <summary>
        /// 辅助属性字段值改变之前，调用下拉页面前触发
        /// </summary>
        /// <remarks>此事件可在调用辅助属性界面之前执行其他操作，如弹出提示等</remarks>
        /// <param name="e"></param>
        public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            base.BeforeFlexSelect(e);

            if (e.FieldKey.EqualsIgnoreCase("FAuxPropId"))
            {
                DynamicObjectCollection entryDataObject = this.Model.DataObject["Entity"] as DynamicObjectCollection;
                // The auxiliary property id is stored before the dialog opens so
                // AuxpropDataChanged can tell whether it actually changed.
                lastAuxpropId = entryDataObject[e.Row].GetDynamicValue<long>("AuxPropId_Id", 0);
            }
        }

        /// <summary>
        /// 辅单属性字段值改变之后
        /// </summary>
        /// <remarks>调用辅助属性界面，保存并关闭后</remarks>
        /// <param name="e"></param>
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            // Only a saved-and-closed auxiliary property dialog triggers the BOM refresh; a
            // cancelled dialog changes nothing.
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.SaveAndClosed &&
                e.FlexField.Key.EqualsIgnoreCase("FAuxPropId"))
            {
                AuxpropDataChanged(e.Row);
            }
        }

        /// <summary>
        /// 界面保存时触发按钮
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // A false result from ClearZeroRow means the bill would be left with no entry rows, so
            // the save is cancelled.
            if (!ClearZeroRow())
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// 设置序列号批量菜单的可用状态
        /// </summary>
        private void CtrSNMenu(int row)
        {
            // The source type check is case-sensitive; rows not sourced from a return-material
            // inspection request leave the button as it is.
            string srcBillType = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.View.Model, "FSrcBillType", row);
            //来源类型为生产退料请检单时判断
            if (srcBillType != "QM_ReturnMtrAppQc")
            {
                return;
            }
            long materialId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FSNUnitID", row, 0);
            // A non-positive FSNUnitID or source entry id also leaves the button state unchanged.
            if (materialId <= 0)
            {
                return;
            }
            long entryId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FEntrySrcEnteryId", row, 0);
            if (entryId <= 0)
            {
                return;
            }
            //退料请检单的序列号信息
            var reportInspect = ReturnMtrServiceHelper.GetReturnMtrlStkAppSNInfo(this.View.Context, new List<long>() { entryId });
            // When the inspection request already holds serial records the batch serial button is
            // disabled, so serials are typed one by one and checked in BeforeUpdateValue;
            // otherwise it is enabled.
            if (!ListUtils.IsEmpty(reportInspect))
            {
                 this.View.GetBarItem("FSerialSubEntity", "tbBatch S/N").Enabled = false;
            }
            else {
                 this.View.GetBarItem("FSerialSubEntity", "tbBatch S/N").Enabled = true;
            }
        }

        #region 私有方法

        /// <summary>
        /// 设置单据头仓管员信息
        /// </summary>
        private void SetStockerId()
        {
            // Only new bills are filled; opening an existing bill never changes its stocker.
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                //仓管员
                long stockerId = this.Model.DataObject.GetDynamicValue<long>("FSTOCKERID_Id", 0);
                // A stocker already present, for example from a conversion, is kept.
                if (stockerId <= 0)
                {
                    //收料组织下获取当前用户对应仓管员信息
                    long stockOrgId = this.Model.DataObject.GetDynamicValue<long>("StockOrgId_Id", 0);
                    //仓管员
                    stockerId = StaffServiceHelper.GetUserOperatorId(this.Context, this.Context.UserId, stockOrgId, "WHY");//入库员类型
                    this.Model.SetValue("FSTOCKERID", stockerId);
                }
                
            }
        }

        /// <summary>
        /// 设置单据头拣货员信息
        /// </summary>
        private void SetPickerId()
        {
            // As with the stocker, only new bills get a returner filled in.
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                //获取当前用户的拣货员
                var users = MFGServiceHelper.GetUserLinkInfo(this.Context, this.Context.UserId);
                if (!ListUtils.IsEmpty(users))
                {
                    //职员
                    var _staffId = users.FirstOrDefault().GetDynamicValue<long>("FSTAFFID", 0);
                    this.Model.SetValue("FReturnerId", _staffId);
                }
            }
        }

        /// <summary>
        /// 辅助属性字段值改变之后值处理
        /// </summary>
        /// <param name="row">改变的行</param>
        private void AuxpropDataChanged(int row)
        {
            DynamicObjectCollection entryDataObject = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            long aux_props_id = entryDataObject[row].GetDynamicValue<long>("AuxPropId_Id", 0);
            // An unchanged auxiliary property needs no BOM refresh.
            if (aux_props_id == lastAuxpropId)
            {
                return;
            }
            long bomId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", row);
            long materialId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row);
            long ownerOrgId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetMainOrgId<long>(this.View);
            long[] orgIds = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
            // The default BOM is recomputed with the new auxiliary property value.
            var defaultMain = BOGaldeRoHelper.GetDefaultBomKey(
                    this.View.Context,
                    orgIds[0], ownerOrgId,
                    aux_props_id,
                    0);
            // FBomId is written only when the default differs, which avoids a redundant change
            // event.
            if (defaultMain != bomId)
            {
                this.View.Model.SetValue("FBomId", defaultMain, row);
            }
            // The remembered value is updated so the next comparison starts from the current
            // property.
            lastAuxpropId = aux_props_id;
        }

        /// <summary>
        /// 模型数据绑定完之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            //是否存在数据
            bool isExistData = IsExistData();
            // The stock and production organization fields stay editable only while no entry row
            // has a material; once any row has one, both are locked.
            LockHeadData(!isExistData);
        }

        /// <summary>
        /// 基础资料F7选择前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string filter = e.ListFilterParameter.Filter;
            // The helper builds an extra filter for the field being looked up and reports whether
            // the lookup must be stopped.
            bool cancelLookup = GetF7AndSetNumberEvent(e.FieldKey, e.Row, out filter);

            // A stopped lookup is cancelled; otherwise a non-blank extra filter is joined to the
            // existing one with AND.
            if (cancelLookup)
            {
                e.Cancel = true;
            }
            else if (!string.IsNullOrWhiteSpace(filter))
            {
                e.ListFilterParameter.Filter =
                        SqlAppendAnd((e.ListFilterParameter.Filter),
                        filter);//添加过滤条件
            }

            // The BOM lookup allows a single selection only.
            if (e.FieldKey == "FBomId")
            {
                e.DynamicFormShowParameter.MultiSelect = false;
            }
        }

        /// <summary>
        /// 收到编码通知前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string filter = e.Filter;
            // Typing a code applies the same extra filters as the lookup dialog, so a typed code
            // outside them is not found.
            bool lookupCancelled = GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row, out filter);
            if (!string.IsNullOrWhiteSpace(filter))
            {
                e.Filter = SqlAppendAnd(e.Filter, filter);//添加过滤条件
            }
            // Typed parent material codes may also match materials that are not approved.
            if (e.BaseDataFieldKey.EqualsIgnoreCase("FParentMaterialId"))
            {
                e.IsShowApproved = false;
            }
        }

        /// <summary>
        /// 单据操作前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Extra data is attached only for the save operation.
            if (e.Operation.FormOperation.Operation.ToUpperInvariant() == "SAVE")
            {
                // The dirty tags collected in DataChanged are handed to the save operation.
                e.Option.SetVariableValue("DataDirtyTagList", this.DataDirtyTagList);

                //所有删除的分录数据
                List<DynamicObject> allDelReturnMtrlEntryInfo = new List<DynamicObject>();
                // A copy of the deleted rows is sent, so the instance list stays available if this
                // save fails.
                allDelReturnMtrlEntryInfo.AddRange(deleteEntrys);
                e.Option.SetVariableValue("AllDelReturnMtrlEntryInfo", allDelReturnMtrlEntryInfo);

                //根据录入的生产订单号和行号带出生产订单信息
                SaveSetValueForSelectedMo();
            }
        }

        /// <summary>
        /// 工具栏标识的单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // Both pull buttons need the receiving and production organizations first.
                case "tbSplitPull":
                    e.Cancel = !ValidatePush();
                    break;
                case "tbPull":
                    e.Cancel = !ValidatePush();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 工具栏标识的单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbNewEntry":
                case "tbInsertEntryRow":
                    // New and inserted rows likewise require both organizations.
                    e.Cancel = !ValidatePush();
                    break;
                case "tbBatchFill":
                    string currentBatchFillField = this.View.GetControl<EntryGrid>("FEntity").GetFocusField().ToString();
                    // Only the order-number column gets the custom batch fill; other columns use
                    // the standard one.
                    if (currentBatchFillField.EqualsIgnoreCase("FMoBillNo"))//批量填充只填充生产订单单号
                    {
                        int currentBatchFillIndex = this.View.GetControl<EntryGrid>("FEntity").GetFocusRowIndex();
                        SetBatchFillValue(currentBatchFillIndex);
                        // The standard fill is cancelled after the custom one has run, so the two
                        // do not both write the column.
                        e.Cancel = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 操作后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            switch (e.Operation.Operation.ToUpperInvariant())
            {
                case "SAVE":
                    //保存后处理分录的锁定状态及复制数据的还原
                    DynamicObjectCollection entryDatas = ((DynamicObject)this.View.Model.DataObject)
                        .GetDynamicValue<DynamicObjectCollection>("Entity", null);
                    foreach (DynamicObject entryData in entryDatas)
                    {
                        // A non-zero material-list entry id means the row is bound to a material
                        // list.
                        long bomId = entryData.GetDynamicValue<long>("PPBOMEntryId", 0);
                        //用料清单分录ID大于0时，锁住备料信息的字段
                        if (bomId > 0)
                        {
                            // Material, unit, order number and order sequence of such rows are
                            // locked under the "locked" style key.
                            View.StyleManager.SetEnabled("FMaterialId", entryData, "locked", false);
                            View.StyleManager.SetEnabled("FUnitID", entryData, "locked", false);
                            View.StyleManager.SetEnabled("FMoBillNo", entryData, "locked", false);
                            View.StyleManager.SetEnabled("FMoEntrySeq", entryData, "locked", false);
                        }
                        // Rows filled by SaveSetValueForSelectedMo during a failed save, and still
                        // without a material-list entry, get their order id, order entry id and
                        // material-list number reset to 0.
                        if (!e.OperationResult.IsSuccess && !ListUtils.IsEmpty(copyEntryDatas)
                            && copyEntryDatas.Contains(entryData) && bomId == 0)//如果复制的数据，保存不成功，要还原回去
                        {
                            var entryIdx = entryDatas.IndexOf(entryData);
                            Model.SetValue("FMoId", 0, entryIdx);
                            Model.SetValue("FMoEntryId", 0, entryIdx);
                            Model.SetValue("FPPBomBillNo", 0, entryIdx);
                        }
                    }
                    // The filled-row list is cleared in every case; the deleted rows are kept
                    // after a failed save so the next attempt still sends them.
                    copyEntryDatas.Clear();
                    if (e.OperationResult.IsSuccess)
                    {
                        deleteEntrys.Clear();
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 锁定单据头字段
        /// </summary>
        /// <param name="IsLock"></param>
        private void LockHeadData(bool IsLock)
        {
            //库存组织
            ((Control)this.View.GetFieldEditor("FStockOrgId", -1)).Enabled = IsLock;
            //生产组织
            ((Control)this.View.GetFieldEditor("FPrdOrgId", -1)).Enabled = IsLock;

        }
        /// <summary>
        /// 检查是否存在数据
        /// </summary>
        /// <returns>true-存在，false-不存在</returns>
        private bool IsExistData()
        {
            // An empty or missing entry collection counts as no data.
            DynamicObjectCollection items = GetFirstEntityData();
            if (items == null || items.Count() <= 0)
            {
                return false;
            }

            // Rows count as data only when their material id is above 0; blank rows do not lock
            // the header.
            IEnumerable<DynamicObject> exsitItem = items.Where(w => w.GetDynamicObjectItemValue(
                        "MaterialId_Id", 0) > 0);
            if (exsitItem.Count() <= 0)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// 获取基础资料过滤字符串
        /// </summary>
        /// <param name="fieldKey">字段键</param>
        /// <param name="eRow">行号</param>
        /// <param name="filter">输出-过滤字符串</param>
        /// <returns>true-终止，false-未终止</returns>
        private bool GetF7AndSetNumberEvent(string fieldKey, int eRow, out string filter)
        {
            // Cases that do not set cancel or filter leave the lookup unchanged.
            bool cancel = false;
            filter = null;
            switch (fieldKey)
            {
                case "FProxyMoBillNo1":
                case "FMoBillNo":
                    //生产订单
                    this.ShowMoListForm(eRow);
                    // For the order-number fields a custom order list is shown in place of the
                    // standard lookup; no cancel flag is set here.
                    break;

                case "FMaterialId":
                    // A material lookup is stopped until both organizations are filled.
                    if (!ValidatePush())
                    {
                        cancel = true;
                    }
                    break;
                case "FKeeperId":
                    // The keeper lookup is stopped until the keeper type of the same row is
                    // filled.
                    string keeperTypeId = MFGBillUtil.GetValue<string>(this.Model, "FKeeperTypeId", eRow, string.Empty);
                    if (string.IsNullOrEmpty(keeperTypeId))
                    {
                        cancel = true;
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入保管者类型的内容！",
                            "015078000002384",
                            SubSystemType.MFG));
                    }
                    break;

                case "FPrdOrgId":
                    // Row -1 reads the header receiving organization, which must be filled before
                    // the production organization can be chosen.
                    long stockOrgId = MFGBillUtil.GetValue<long>(this.Model,
                        "FStockOrgId",
                        -1);
                    if (stockOrgId <= 0)
                    {
                        cancel = true;
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先录入收料组织的内容！",
                        "015078000002385",
                        SubSystemType.MFG));
                    }
                    break;

                case "FOwnerId":
                    // The owner filter is built by the base helper from the owner type and
                    // receiving organization fields of the header.
                    cancel = GetOwnerFilterStr("FOwnerTypeId", "FStockOrgId",
                        112L, out filter, false, -1);
                    break;

                case "FLot":
                    long ppbomEntryId = MFGBillUtil.GetValue<long>(this.Model, "FPPBOMEntryId", eRow, 0);
                    // The material type is taken from the cache keyed by the row's material-list
                    // entry id.
                    Enu_BOMChildType biType = GetMtrlType(ppbomEntryId);
                    // For return-type materials the lot lookup gets no extra filter.
                    if (biType == Enu_BOMChildType.KdBOMChildReturn)
                    {
                        return cancel;
                    }
                    // Other materials may only use lots that have trace records from the
                    // PRD_PickMtrl or PRD_FeedMtrl forms.
                    filter = string.Format(@" EXISTS (SELECT 1 FROM T_BD_LOTMASTER t JOIN T_BD_LOTMASTERBILLTRACE te ON t.FLOTID = te.FLOTID WHERE t.FLOTID=FLOTID AND (te.FBILLFORMID = '{0}' OR te.FBILLFORMID = '{1}')) ", 
                        "PRD_PickMtrl", "PRD_FeedMtrl");
                    break;

                // The stock status filter is built by the base helper from the row's stock field.
                case "FStockStatusId":
                    cancel = GetStockStatusFilterStr(eRow, "FStockId", out filter);
                    break;

                case "FBomId":
                    cancel = GetBomFilterSql(eRow, out filter);
                    break;

            }
            // A stopped lookup gets the always-false filter " 1 = 0 ", so a typed code also finds
            // nothing.
            if (cancel)
            {
                filter = " 1 = 0 ";
            }
            return cancel;
        }

        /// <summary>
        /// 获取BOM过滤条件
        /// </summary>
        /// <param name="eRow">行索引</param>
        /// <param name="filter">输出-过滤字符串</param>
        /// <returns>true-有异常，false-没异常</returns>
        private bool GetBomFilterSql(int eRow, out string filter)
        {
            filter = null;
            DynamicObjectCollection entryData = this.Model.DataObject["Entity"] as DynamicObjectCollection;
            // The material of the requested row is read directly from the entry collection.
            DynamicObject mtrl = entryData[eRow]["MaterialId"] as DynamicObject;
            long materialId = 0;
            if (mtrl == null)
            {
                // With no material, the filter FMATERIALID=0 is returned and the lookup is not
                // stopped.
                filter = string.Format("FMATERIALID={0}", 0);
                return false;
            }
            // The BOM search uses the material's master id read under the key "msterID".
            materialId = mtrl.GetDynamicValue<long>("msterID", 0);
            // The header receiving organization is used as the organization for approved BOMs.
            long mainOrgId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FStockOrgId", -1, 0, "FBillHead");
            long AuxPropItemID = entryData[eRow].GetDynamicValue<long>("AuxPropId_Id", 0);
            List<long> bomIds = new List<long>();
            // A positive auxiliary property id is passed as an id; otherwise the auxiliary
            // property object itself is passed to the other overload.
            if (AuxPropItemID > 0)
            {
                bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, mainOrgId, AuxPropItemID);
            }
            else
            {
                DynamicObject auxPropDy = entryData[eRow]["AuxPropId"] as DynamicObject;
                bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, mainOrgId, auxPropDy);
            }
            // Found BOM ids become an IN list, for example ids 5 and 8 give " FID IN (5,8) "; with
            // none found, " FID=0" is used so the list shows nothing.
            if (!ListUtils.IsEmpty(bomIds))
            {
                filter = string.Format(" FID IN ({0}) ", string.Join(",", bomIds));
            }
            else
            {
                filter = string.Format(" FID={0}", 0);
            }
            // This method never stops the lookup; it only narrows it.
            return false;
        }

        /// <summary>
        /// 获取物料的类型
        /// </summary>
        /// <param name="ppbomEntryId"></param>
        /// <returns></returns>
        public Enu_BOMChildType GetMtrlType(long ppbomEntryId)
        {
            Enu_BOMChildType result;
            // Each material-list entry id hits the service once per plug-in instance; later calls,
            // including for id 0, return the cached type.
            if (!this._cacheMaterialType.TryGetValue(ppbomEntryId, out result))
            {
                result = PPBOGaldeRoHelper.GetMaterialType(this.Context, ppbomEntryId);
                this._cacheMaterialType.Add(ppbomEntryId, result);
            }
            return result;
        }


        /// <summary>
        /// 选择前校验引出操作的参数
        /// </summary>
        /// <returns></returns>
        private bool ValidatePush()
        {
            //收料组织
            long stockOrgId = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1);
            // The receiving organization is checked first, so with both missing only its message
            // is shown.
            if (stockOrgId <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入收料组织的内容！",
                        "015078000002385",
                        SubSystemType.MFG));
                return false;
            }
            //生产组织
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1);
            if (prdOrgId <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！",
                        "015078000002330",
                        SubSystemType.MFG));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 显示生产订单列表界面
        /// </summary>
        private void ShowMoListForm(int row)
        {
            //物料ID
            long materialId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row);
            // A material must be chosen before orders can be listed.
            if (materialId <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择物料",
                "015078000002331",
                    SubSystemType.MFG));
                return;
            }
            //生产组织
            long prdOrgId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", row);
            //收料组织
            long stockOrgId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", row);
            // Both organizations are required; the order filter uses the production organization.
            if (prdOrgId <= 0 || stockOrgId <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先录入生产组织、请先录入收料组织",
                "015078000011680",
                SubSystemType.MFG));
                return;
            }
            //验证权限
            if (!ValidatePermission())
            {
                return;
            }
            // The quoted list of order bill type ids feeds the NOT EXISTS clause of the filter.
            string moBillType = GetBillType();
            //车间
            long workShopId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FWorkShopId", -1);
            // The filter text still holds the placeholders that the Format call below fills.
            StringBuilder moFilter = GetMoFilter(materialId, prdOrgId, moBillType, workShopId);
            // The Format call fills {0} to {4} with fixed values compared to the document, cancel
            // and status columns, {5} with the workshop and {6} and {7} both with the production
            // organization; the list is sorted by bill number descending.
            ListSelBillShowParameter listFormPar = new ListSelBillShowParameter()
            {
                FormId = "PRD_MO",
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = this.View.PageId,
                IsShowApproved = true,
                IsLookUp = true,
                IsIsolationOrg = false,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format(moFilter.ToString(), 'C', 'B', 3, 4, 5, workShopId, prdOrgId, prdOrgId),
                    OrderBy = " FBILLNO DESC "
                }
            };

            // The selection is handled in the callback after the list closes; closing without a
            // selection does nothing.
            this.View.ShowForm(listFormPar, delegate (FormResult result)
            {
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection moList = result.ReturnData as ListSelectedRowCollection;
                    long entryId = 0;
                    // Only the first selected row is used, and its entry key must parse as a
                    // positive number, which fails when a whole order header was picked instead of
                    // an entry.
                    if (!long.TryParse(moList[0].EntryPrimaryKeyValue, out entryId) || entryId <= 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", 
                            "015078000002333", 
                            SubSystemType.MFG));
                        return;
                    }
                    SetReturnValue(entryId,prdOrgId, row);
                }
            });
        }

        private StringBuilder GetMoFilter(long mtrlId, long prdOrgId, string moBillType, long workShopId)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // Placeholders are left in this text for the caller's Format call to fill.
            stringBuilder.AppendLine("FDocumentStatus = '{0}' AND FCancelStatus != '{1}' AND FIsSuspend!='1' AND FStatus in ('{2}','{3}','{4}') ");
            // The workshop condition is added only when a workshop is set.
            if (workShopId != 0)
            {
                stringBuilder.AppendLine(" AND FWorkShopId ='{5}'");
            }
            // An order qualifies only when it has a material list with the same document status as
            // {0} and its production organization matches, or it is entrusted and its entrust
            // organization matches.
            stringBuilder.AppendLine(" AND EXISTS (SELECT 1 FROM T_PRD_PPBOM p WHERE p.FDocumentStatus='{0}' AND p.FMOENTRYID=FTreeEntity_FENTRYID) And (FPrdOrgId = {6} OR (FIsEntrust='1' And FEntrustOrgId={7}))");            
            //不能操作多个类型物料不同的生产订单
            stringBuilder.AppendLine(string.Format(" AND NOT EXISTS (SELECT  1 FROM  T_PRD_MO  WHERE FBILLTYPE NOT IN ({0}) AND FMATERIALID={1})", moBillType, mtrlId));
            return stringBuilder;
        }

        /// <summary>
        /// 选单据类型
        /// </summary>
        /// <returns></returns>
        private string GetBillType()
        {
            //选择子类型范围为只生产订单类型
            var moBillTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PRD_MO", "ProductType", "2", "MoBillTypeParaSetting");
            string moBillType = string.Empty;
            if (moBillTypes.Count > 0)
            {
                // Ids are joined and quoted one by one; ids x and y become 'x','y'. With no bill
                // types the result stays an empty string.
                string moBillTypeIds = string.Join(",", moBillTypes.Select(o => o.Id).ToList());
                moBillType = string.Format("'{0}'", moBillTypeIds.Replace(",", "','"));
            }
            return moBillType;
        }

        /// <summary>
        /// 验证权限
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            //验证生产订单查看权限
            bool isValid = true;
            // The view permission on production orders is checked before the list is opened.
            isValid = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO",
                "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!isValid)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！",
                "015078000002334",
                SubSystemType.MFG));
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// 设置返回值
        /// </summary>
        /// <param name="entryKeyId"></param>
        /// <param name="prdOrgId"></param>
        /// <param name="row"></param>
        private void SetReturnValue(long entryKeyId, long prdOrgId, int row)
        {
            //生产BOM数据
            DynamicObject ppbomData = GetPPBomDataForSelectedMo(entryKeyId);
            // An order entry without a material list record cannot fill the row, so an error is
            // shown instead.
            if (ppbomData == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("所选择生产订单分录没有对应的用料清单记录！",
                  "015078000002335",
                  SubSystemType.MFG));
                return;
            }
            SetValueForSelectedMo(ppbomData, row);
        }

        /// <summary>
        /// 获取选中生产订单对应的生产BOM统计数据
        /// </summary>
        /// <param name="moEntryId">生产订单分录Id</param>
        /// <returns></returns>
        private DynamicObject GetPPBomDataForSelectedMo(long moEntryId)
        {
            // Each field is aliased so the result can be read by the names used in
            // SetValueForSelectedMo.
            List<string> selectFields = new List<string>();
            selectFields.Add("FWorkshopID as FWorkshopID");
            selectFields.Add("FMaterialID as FMaterialID");
            selectFields.Add("FParentOwnerId as FParentOwnerId");
            selectFields.Add("FParentOwnerTypeId as FParentOwnerTypeId");
            selectFields.Add("FPrdOrgId as FPrdOrgId");
            selectFields.Add("FMoId as FMoId");
            selectFields.Add("FMoBillNo as FMoBillNo");
            selectFields.Add("FMoEntryId as FMoEntryId");
            selectFields.Add("FMoEntrySeq as FMoEntrySeq");
            selectFields.Add("FBillNo as FBillNo");
            selectFields.Add("FId as FId");
            selectFields.Add("FMOTYPE as FMoType");
            selectFields.Add("FENTRUSTORGID as FEntrustOrgId");
            selectFields.Add(string.Format("FReqSrc as {0}", "ReqSrc"));
            selectFields.Add(string.Format("FSALEORDERNO as {0}", "SALEORDERNO"));
            selectFields.Add(string.Format("FSALEORDERID as {0}", "SaleOrderId"));
            selectFields.Add(string.Format("FSALEORDERENTRYID as {0}", "SaleOrderEntryId"));
            selectFields.Add(string.Format("FSALEORDERENTRYSEQ as {0}", "SaleOrderEntrySeq"));

            //查询其他字段
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                FormId = "PRD_PPBOM",
                SelectItems = SelectorItemInfo.CreateItems(selectFields.ToArray()),
                FilterClauseWihtKey = string.Format(" {0}={1} ", "FMOEntryID", moEntryId)//按照生产订单分录ID关联生产BOM,不与物料关联
            };

            // The material list is matched by production order entry id only, not by material.
            DynamicObjectCollection ppbomDatas = MFGServiceHelper.GetDynamicObjectCollection(this.Context, queryParam);

            // Only the first matching record is used; null is returned when none match.
            return ppbomDatas.FirstOrDefault();
        }

        /// <summary>
        /// 设置选中生产订单的值
        /// </summary>
        /// <param name="ppbomData"></param>
        /// <param name="row"></param>
        private void SetValueForSelectedMo(DynamicObject ppbomData, int row)
        {
            // Each SetValue can raise DataChanged for the field written.
            this.View.Model.SetValue("FMoId", ppbomData.GetDynamicObjectItemValue<long>("FMOID", 0), row);
            this.View.Model.SetValue("FMoBillNo", ppbomData.GetDynamicObjectItemValue<string>("FMOBILLNO"), row);
            this.View.Model.SetValue("FMoEntryId", ppbomData.GetDynamicObjectItemValue<long>("FMOENTRYID", 0), row);
            this.View.Model.SetValue("FMoEntrySeq", ppbomData.GetDynamicObjectItemValue<int>("FMOENTRYSEQ", 0), row);

            long ffId = ppbomData.GetDynamicObjectItemValue<long>("FID", 0);//非表内主键ID
            string billNo = ppbomData.GetDynamicObjectItemValue<string>("FBILLNO");
            // The material list header id and number become the row's source, and PRD_PPBOM as
            // source type makes the source-bill lock precondition true for the row.
            this.View.Model.SetValue("FEntrySrcEnteryId", ffId, row);
            this.View.Model.SetValue("FSrcBillNo", billNo, row);
            this.View.Model.SetValue("FSrcBillType", "PRD_PPBOM", row);
            this.View.Model.SetValue("FPPBomBillNo", billNo, row);
            //需求组织类型设置为组织
            this.View.Model.SetValue("FParentOwnerTypeId", "BD_OwnerOrg", row);
            string moType = ppbomData.GetDynamicValue<string>("FMOType");
            // The order's bill type settings decide whether the order is entrusted.
            DynamicObject moBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(this.View.Context, "MoBillTypeParaSetting", moType, true);
            bool isEntrust = moBillTypePara.GetDynamicValue<bool>("IsEntrust", false);
            // Entrusted orders use the entrust organization as parent owner; others use the
            // production organization.
            if (isEntrust)
            {
                this.View.Model.SetValue("FParentOwnerId", ppbomData.GetDynamicObjectItemValue<long>("FEntrustOrgId", 0), row);
            }
            else
            {
                this.View.Model.SetValue("FParentOwnerId", ppbomData.GetDynamicObjectItemValue<long>("FPrdOrgId", 0), row);
            }
            this.View.Model.SetValue("FParentMaterialId", ppbomData.GetDynamicObjectItemValue<long>("FMaterialID", 0), row);
            this.View.Model.SetValue("FWorkShopId1", ppbomData.GetDynamicObjectItemValue<long>("FWorkshopID", 0), row);
            // Demand source fields are copied from the sales order data selected with the material
            // list.
            this.View.Model.SetValue("FReqSrc", ppbomData.GetDynamicObjectItemValue<long>("ReqSrc", 0), row);
            this.View.Model.SetValue("FReqBillNo", ppbomData.GetDynamicObjectItemValue<string>("SALEORDERNO"), row);
            this.View.Model.SetValue("FReqBillId", ppbomData.GetDynamicObjectItemValue<string>("SaleOrderId"), row);
            this.View.Model.SetValue("FReqEntryId", ppbomData.GetDynamicObjectItemValue<long>("SaleOrderEntryId", 0), row);
            this.View.Model.SetValue("FReqEntrySeq", ppbomData.GetDynamicObjectItemValue<int>("SaleOrderEntrySeq", 0), row);
        }

        /// <summary>
        /// 设置批量填充的值
        /// </summary>
        /// <param name="currentBatchFillIndex"></param>
        private void SetBatchFillValue(int currentBatchFillIndex)
        {
            // The order entry id comes from the row that has focus in the order-number column.
            var moEntryId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FMOENTRYID", currentBatchFillIndex, 0);
            //生产BOM数据
            DynamicObject ppbomData = GetPPBomDataForSelectedMo(moEntryId);
            // No material list for that order entry means nothing is filled.
            if (ppbomData == null)
            {
                return;
            }

            var moType = ppbomData.GetDynamicValue<string>("FMOType");
            DynamicObject moBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(this.View.Context, "MoBillTypeParaSetting", moType, true);
            // A ProductType of 1, also used when the setting is missing, gives isReturn false; any
            // other value gives true.
            bool isReturn = (moBillTypePara.GetDynamicValue<int>("ProductType", 1) == 1 ? false : true);
            EntryEntity entity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entityDys = Model.GetEntityDataObject(entity);
            // Only rows after the focused one are filled: with focus index 2, Seq 3 is the focused
            // row and rows from Seq 4 on are considered.
            int currentBatchFillSeq = currentBatchFillIndex + 1;
            // A row is filled only when it has a material and no material-list entry yet; unless
            // isReturn is true, rows whose material equals the order's product are skipped.
            List<DynamicObject> batchFillRows = entityDys.Where(o => Convert.ToInt32(o["Seq"]) > currentBatchFillSeq
            && o.GetDynamicValue<long>("PPBomEntryId", 0) == 0 && o.GetDynamicValue<long>("MaterialId_Id", 0) > 0
                && ((!isReturn && o.GetDynamicValue<long>("MaterialId_Id", 0) != ppbomData.GetDynamicObjectItemValue<long>("FMaterialID", 0)) || isReturn)).ToList();
            foreach (var batchFillRow in batchFillRows)
            {
                var currentBatchFillRowIdex = entityDys.IndexOf(batchFillRow);
                SetValueForSelectedMo(ppbomData, currentBatchFillRowIdex);
            }
            // The entry grid is refreshed once after all rows are written.
            this.View.UpdateView("FEntity");
        }

       

        /// <summary>
        /// 保存时，选择生产订单删除行功能
        /// </summary>
        private bool ClearZeroRow()
        {
            var paramterDy = this.Model.ParameterData;

            // Zero-quantity rows are removed only when the bill parameter IsClearZeroRow is on;
            // otherwise the check passes at once.
            if (paramterDy != null && paramterDy["IsClearZeroRow"].ConvertTo<bool>(false))
            {
                var entrys = ((DynamicObject)View.Model.DataObject)
                    .GetDynamicValue<DynamicObjectCollection>("Entity", null);
                if (ListUtils.IsEmpty(entrys))
                {
                    this.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG));
                    return false;
                }
                bool needRemove = false;
                // Rows are walked from the end so RemoveAt does not shift rows not yet visited.
                for(int i = entrys.Count - 1; i >= 0; i--)
                {
                    var entry = entrys[i];
                    var qty = entry.GetDynamicValue<decimal>("Qty", 0);
                    // Only a quantity of exactly 0 removes a row.
                    if (qty == 0)
                    {
                        entrys.RemoveAt(i);
                        needRemove = true;
                    }
                }
                if (needRemove)
                {
                    // Row sequence numbers are rebuilt and the grid refreshed only when at least
                    // one row was removed.
                    MFGBillUtil.UpdateViewAndSeq(this.View, "FEntity", "Entity", true);
                }
                // A bill left with no rows fails, which cancels the save in BeforeSave.
                if (entrys.Count == 0)
                {
                    this.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 保存时，选择生产订单功能
        /// </summary>
        private void SaveSetValueForSelectedMo()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityDys = Model.GetEntityDataObject(entity);
            // Rows qualify when they have a material, a typed order number and a positive order
            // sequence, but no order id or order entry id yet.
            var selectMoDatas = entityDys.Where(w => w.GetDynamicValue<long>("MaterialId_Id", 0) > 0
                        && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(w.GetDynamicValue<string>("MoBillNo"))
                        && w.GetDynamicValue<int>("MoEntrySeq", 0) > 0
                        && w.GetDynamicValue<long>("MoId", 0) == 0
                        && w.GetDynamicValue<long>("MoEntryId", 0) == 0).ToList();
            if (ListUtils.IsEmpty(selectMoDatas))
            {
                return;
            }
            // The service returns material-list data for the qualifying rows.
            var ppbomEntryDyns = ReturnMtrServiceHelper.GetPPBOMDatasByReturnData(this.View.Context, selectMoDatas, this.Model.DataObject);
            if (ListUtils.IsEmpty(ppbomEntryDyns))
            {
                return;
            }
            Dictionary<string, IGrouping<string, DynamicObject>> dicPPBomInfo = new Dictionary<string, IGrouping<string, DynamicObject>>();
            // Records are grouped by order number and sequence joined with "&", so number MO1 with
            // sequence 2 gives the key "MO1&2"; the rows build the same key to find their group.
            dicPPBomInfo = ppbomEntryDyns.GroupBy(g => g.GetDynamicValue<string>("FMoBillNo") + "&" + g.GetDynamicValue<int>("FMoEntrySeq", 0)).ToDictionary(d => d.Key, d => d);
            // The filled-row list is reset before each save so AfterDoOperation sees only rows
            // filled by this attempt.
            copyEntryDatas.Clear();
            foreach (var entryDy in selectMoDatas)
            {
                var moBillNo = entryDy.GetDynamicValue<string>("MoBillNo");
                var moEntrySeq = entryDy.GetDynamicValue<int>("MoEntrySeq", 0);
                string key = moBillNo+"&"+ moEntrySeq;
                IGrouping<string, DynamicObject> data;
                if (dicPPBomInfo.TryGetValue(key, out data))
                {
                    // When the header workshop is set, a row is skipped if its group's first
                    // record has a different workshop.
                    var workShopId = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<long>(this.View.Model, "FWorkShopId", -1);
                    if (workShopId!= 0)
                    {
                        var workshopId1 = data.FirstOrDefault().GetDynamicValue<long>("FWorkshopID", 0);
                        if (workShopId != workshopId1)
                        {
                            continue;
                        }
                    }
                    var entryIdx = entityDys.IndexOf(entryDy);
                    // The first record of the group fills the row.
                    SetValueForSelectedMo(data.FirstOrDefault(), entryIdx);
                    // Filled rows are remembered so a failed save can reset them in
                    // AfterDoOperation.
                    copyEntryDatas.Add(entryDy);
                }
            }
        }

        protected override string GetOwnTypeFieldKey()
        {
            // Field key of the owner type, supplied to the base class.
            return "FOwnerTypeId";
        }

        protected override string GetOwnIdFieldKey()
        {
            // Field key of the owner, supplied to the base class.
            return "FOwnerId";
        }

        protected override string GetVMIFieldKey()
        {
            // Field key of the VMI business flag, supplied to the base class.
            return "FEntryVmiBusiness";
        }

        protected override string GetEntityFieldKey()
        {
            // Entity key used by the base class and by the rule registered in OnInitialize.
            return "FEntity";
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // Whenever FOwnerId changes on an FEntity row, SetVMIByOwnerId runs for that row.
            this.View.RuleContainer.AddPluginRule(this.GetEntityFieldKey(), RaiseEventType.ValueChanged, new Action<DynamicObject, object>(SetVMIByOwnerId), new string[]
				{
					"FOwnerId"
				});
        }

        private void UpdateActualQtyQty(DynamicObject dataEntity)
        {
            // A recalculation already in progress returns here, which stops the SetValue calls
            // below from starting another round through DataChanged.
            if (this.isReValue)
            {
                return;
            }

            IxbeNo.MFG.Common.BusinessEntity.SUB.ReturnBillView.Entity row = (IxbeNo.MFG.Common.BusinessEntity.SUB.ReturnBillView.Entity)dataEntity;
            // Rows without a material are skipped, since unit conversion needs one.
            if (row.MaterialId_Id == 0)
            {
                return;
            }
            // The bill parameter IsCalStockQty decides whether floating conversions are
            // recalculated; it is false when no parameters are loaded.
            DynamicObject ppBomParam = this.Model.ParameterData;
            bool isCalStockQ = false;
            if (!ObjectUtils.IsNullOrEmpty(ppBomParam))
            {
                isCalStockQ = ppBomParam.GetDynamicObjectItemValue<bool>("IsCalStockQty", false);
            }
            // Conversion from the base unit to the stock unit of the row's material.
            GetUnitConvertRateArgs getConverRateArgs = new GetUnitConvertRateArgs
            {
                MaterialId = row.MaterialId_Id,
                MasterId = row.MaterialId.MsterID,
                SourceUnitId = row.UnitID_Id,
                DestUnitId = row.StockUnitId_Id
            };
            UnitConvert convertInventoryQty;
            convertInventoryQty = UnitConvertServiceHelper.GetUnitConvertRate(
                         this.Context,
                         getConverRateArgs);
            // Conversion from the base unit to the secondary unit.
            getConverRateArgs = new GetUnitConvertRateArgs
            {
                MaterialId = row.MaterialId_Id,
                MasterId = row.MaterialId.MsterID,
                SourceUnitId = row.UnitID_Id,
                DestUnitId = row.SecUnitId_Id
            };
            UnitConvert convertSecInventoryQty;
            convertSecInventoryQty = UnitConvertServiceHelper.GetUnitConvertRate(
                         this.Context,
                         getConverRateArgs);
            // The flag is set before the writes so the DataChanged events they raise return early.
            this.isReValue = true;
            // The row index is found by position of this row object in the entry collection.
            int index = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
            // Stock quantity is written unconditionally only for a fixed (steady) conversion; for a
            // floating (unsteady) conversion it is recalculated only when the IsCalStockQty parameter is on,
            // otherwise the user's stock quantity is left as entered.
            if (convertInventoryQty.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.View.Model.SetValue("FStockQty", convertInventoryQty.ConvertQtyEx(row.Qty), index);
            }
            else if (convertInventoryQty.ConvertType == UnitConvert.EnumConvertType.Unsteady)
            {
                if (isCalStockQ)
                {
                    this.View.Model.SetValue("FStockQty", convertInventoryQty.ConvertQtyEx(row.Qty), index);
                }
            }

            // The secondary quantity follows the same rule: fixed conversions always, floating
            // ones only with IsCalStockQty.
            if (convertSecInventoryQty.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.View.Model.SetValue("FSecStockQty", convertSecInventoryQty.ConvertQtyEx(row.Qty), index);
            }
            else if (convertSecInventoryQty.ConvertType == UnitConvert.EnumConvertType.Unsteady)
            {
                if (isCalStockQ)
                {
                    this.View.Model.SetValue("FSecStockQty", convertSecInventoryQty.ConvertQtyEx(row.Qty), index);
                }
            }
            // The flag is cleared so the next user edit is handled again.
            this.isReValue = false;
        }

        private void UpdateStockActualQtyQty(DynamicObject dataEntity)
        {
            // Skipped while another recalculation is writing values.
            if (this.isReValue)
            {
                return;
            }

            IxbeNo.MFG.Common.BusinessEntity.SUB.ReturnBillView.Entity row = (IxbeNo.MFG.Common.BusinessEntity.SUB.ReturnBillView.Entity)dataEntity;
            // Rows without a material are skipped.
            if (row.MaterialId_Id == 0)
            {
                return;
            }
            // IsCalStockQty matters here only for the floating stock-to-secondary conversion.
            DynamicObject ppBomParam = this.Model.ParameterData;
            bool isCalStockQ = false;
            if (!ObjectUtils.IsNullOrEmpty(ppBomParam))
            {
                isCalStockQ = ppBomParam.GetDynamicObjectItemValue<bool>("IsCalStockQty", false);
            }
            // Conversion from the stock unit back to the base unit.
            GetUnitConvertRateArgs getConverRateArgs = new GetUnitConvertRateArgs
            {
                MaterialId = row.MaterialId_Id,
                MasterId = row.MaterialId.MsterID,
                SourceUnitId = row.StockUnitId_Id,
                DestUnitId = row.UnitID_Id
            };
            UnitConvert convertBaseUnitQty;

            convertBaseUnitQty = UnitConvertServiceHelper.GetUnitConvertRate(
                         this.Context,
                         getConverRateArgs);
            // Conversion from the base unit to the secondary unit, applied to the quantity before
            // this method writes FQty.
            getConverRateArgs = new GetUnitConvertRateArgs
            {
                MaterialId = row.MaterialId_Id,
                MasterId = row.MaterialId.MsterID,
                SourceUnitId = row.UnitID_Id,
                DestUnitId = row.SecUnitId_Id
            };

            
            UnitConvert convertSecInventoryQty;
            convertSecInventoryQty = UnitConvertServiceHelper.GetUnitConvertRate(
                         this.Context,
                         getConverRateArgs);
            // Conversion from the stock unit to the secondary unit.
            getConverRateArgs = new GetUnitConvertRateArgs
            {
                MaterialId = row.MaterialId_Id,
                MasterId = row.MaterialId.MsterID,
                SourceUnitId = row.StockUnitId_Id,
                DestUnitId = row.SecUnitId_Id
            };


            UnitConvert convertSecStockQty;

            convertSecStockQty = UnitConvertServiceHelper.GetUnitConvertRate(
                         this.Context,
                         getConverRateArgs);

            int index = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
            // The flag is set so the writes below do not start the other recalculations.
            this.isReValue = true;
            // Going back from stock unit to base unit only happens for a fixed conversion; a
            // floating one never rewrites FQty from here.
            if (convertBaseUnitQty.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.View.Model.SetValue("FQty", convertBaseUnitQty.ConvertQtyEx(row.StockQty), index);
            }
            // FSecStockQty may be set twice in this method: first from StockQty via the
            // stock-to-secondary rate, then below from Qty via the base-to-secondary rate, and the
            // later write wins when both are fixed.
            if (convertSecStockQty.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.View.Model.SetValue("FSecStockQty", convertSecStockQty.ConvertQtyEx(row.StockQty), index);
            }
            else if (convertSecStockQty.ConvertType == UnitConvert.EnumConvertType.Unsteady)
            {
                if (isCalStockQ)
                {
                    this.View.Model.SetValue("FSecStockQty", convertSecStockQty.ConvertQtyEx(row.StockQty), index);
                }
            }
            if (convertSecInventoryQty.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.View.Model.SetValue("FSecStockQty", convertSecInventoryQty.ConvertQtyEx(row.Qty), index);
            }
            // The flag is cleared once all writes are done.
            this.isReValue = false;
        }

        private void UpdateSecActualQtyQty(DynamicObject dataEntity)
        {
            // Skipped while another recalculation is writing values.
            if (this.isReValue)
            {
                return;
            }
            IxbeNo.MFG.Common.BusinessEntity.SUB.ReturnBillView.Entity row = (IxbeNo.MFG.Common.BusinessEntity.SUB.ReturnBillView.Entity)dataEntity;
            // Rows without a material are skipped.
            if (row.MaterialId_Id == 0)
            {
                return;
            }
            // Conversion from the secondary unit to the base unit.
            GetUnitConvertRateArgs getConverRateArgs = new GetUnitConvertRateArgs
            {
                MaterialId = row.MaterialId_Id,
                MasterId = row.MaterialId.MsterID,
                SourceUnitId = row.SecUnitId_Id,
                DestUnitId = row.UnitID_Id
            };
            UnitConvert convertBaseUnitQty;
            convertBaseUnitQty = UnitConvertServiceHelper.GetUnitConvertRate(
                         this.Context,
                         getConverRateArgs);
             // Conversion from the secondary unit to the stock unit.
             getConverRateArgs = new GetUnitConvertRateArgs
            {
                MaterialId = row.MaterialId_Id,
                MasterId = row.MaterialId.MsterID,
                SourceUnitId = row.SecUnitId_Id,
                DestUnitId = row.StockUnitId_Id
            };
                
            UnitConvert convertInventoryQty;
            convertInventoryQty = UnitConvertServiceHelper.GetUnitConvertRate(
                         this.Context,
                         getConverRateArgs);
            int index = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
            // The flag is set so the FQty and FStockQty writes below do not trigger their own
            // recalculations.
            this.isReValue = true;
            // Editing the secondary quantity pushes values back to base and stock units only for
            // fixed conversions; floating ones leave both untouched regardless of
            // IsCalStockQty.
            if (convertBaseUnitQty.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.View.Model.SetValue("FQty", convertBaseUnitQty.ConvertQtyEx(row.SecStockQty), index);
            }
            if (convertInventoryQty.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.View.Model.SetValue("FStockQty", convertInventoryQty.ConvertQtyEx(row.SecStockQty), index);
            }
            // The flag is cleared so later user edits recalculate again.
            this.isReValue = false;
        }

        #endregion
    }
}
