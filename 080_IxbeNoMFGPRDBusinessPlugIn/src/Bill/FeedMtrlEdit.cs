/*
 * Runs the entry form of a production feed-material bill. It filters lookup lists, fills rows from
 * a chosen production order and its material list (PRD_PPBOM), converts issued quantities between
 * unit, stock unit and auxiliary unit, and drops empty rows before saving. DataChanged handles
 * each field edit by key: it may default a BOM version, set the currency or run one of three
 * quantity conversions, and the isReValue flag keeps those conversions from nesting. Opening a
 * lookup (BeforeF7Select) and typing a number (BeforeSetItemValueByNumber) both go through
 * GetF7AndSetNumberEvent, so they get the same filters and checks. A save deletes rows without
 * positive base quantities, then back-fills order data into rows where only an order number and
 * line were typed, and AfterDoOperation undoes that back-fill if the save fails. Picking an order
 * from the list, batch filling and the save back-fill all write through SetValueForSelectedMo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.SCM.Args;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// Form plug-in built on BaseControlEdit. The overridden key properties and the Get...FieldKey
    /// methods hand field keys to the inherited owner, VMI and MTO-lock handling, and the event
    /// overrides carry this bill's own behavior.
    /// </summary>
    public class FeedMtrlEdit : BaseControlEdit
    {
        /// <summary>
        /// 是否正在重算数量
        /// </summary>
        private bool isReValue;

        /// <summary>
        /// 保存时被回填生产订单信息的分录
        /// </summary>
        private List<DynamicObject> copyEntryDatas = new List<DynamicObject>();

        /// <summary>
        /// 默认BOM版本缓存
        /// </summary>
        private Dictionary<string, long> _defaultBomCache = new Dictionary<string, long>();

        /// <summary>
        /// 可锁定计划跟踪号内容的父物料字段标识
        /// </summary>
        protected override string LockMtoNoField_MaterialFieldKey => "FMaterialId";

        /// <summary>
        /// 可锁定计划跟踪号内容的关联字段标识
        /// </summary>
        protected override string[] LockMtoNoField_FieldList => new string[] {"FMtoNo"};

        /// <summary>
        /// 锁定计划跟踪号所依赖的字段列表
        /// </summary>
        protected override string[] LockMtoNoField_DependencyFields => new string[] { "FMaterialId" };

        /// <summary>
        /// 需求影响计划属性字段集合(用于设置需求影响计划属性锁定功能)
        /// </summary>
        protected override List<string> SrcLockField_ByAffectPlan_FlexField
        {
            get
            {
                // Only the auxiliary property field takes part in the plan-affecting lock. A new
                // list is built on every read, so a caller that changes the list does not change
                // later reads.
                List<string> List_TargetField = new List<string>();
                List_TargetField.Add("FAuxPropId");
                return List_TargetField;
            }
        }

        /// <summary>
        ///  特征内容前事件。
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            // The base handler runs first. Then, for the aux field only, the row's current aux id
            // is saved in lastAuxpropId, so AuxpropDataChanged can tell after the picker closes
            // whether the value really changed.
            base.BeforeFlexSelect(e);
            //特征属性字段
            if (string.Equals(e.FieldKey, "FAuxPropId", StringComparison.OrdinalIgnoreCase))
            {
                //获取当前用料清单明细对象
                DynamicObjectCollection dyBaseData =
                    Model.DataObject["Entity"] as DynamicObjectCollection;
                //记录选择前的特征属性，便于后续该值发生改变时才设置BOM版本
                lastAuxpropId = dyBaseData[e.Row].GetDynamicValue<long>("AuxPropId_Id");
            }

            // For a row not linked to a material list entry (PPBomEntryId 0), the inherited
            // AffectPlanAuxPty set is emptied before the picker opens. Linked rows keep the set.
            long PPBomEntryId = this.Model.GetValue("FPPBomEntryId", e.Row).ConvertTo<long>();
            if (PPBomEntryId == 0 && this.AffectPlanAuxPty != null)
            {
                this.AffectPlanAuxPty.Clear();
            }
        }

        /// <summary>
        /// 创建新数据事件。
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
        }

        /// <summary>
        /// 表单转换操作的转换窗体显示前事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            // Only push conversions are extended. For any other operation the target list from the
            // base handler is left as it is.
            if (e.ConvertOperation != FormOperationEnum.Push)
            {
                return;
            }
            List<ConvertBillElement> convertBillEles = null;
            if (e.Bills != null)
            {
                //获取表单转换的目标单据
                convertBillEles = e.Bills as List<ConvertBillElement>;
            }  

            // If the platform passed no list, or a collection that is not a
            // List<ConvertBillElement> (the as cast then yields null), a fresh list is started so
            // the extra targets below are still offered.
            if (convertBillEles == null)
            {
                convertBillEles = new List<ConvertBillElement>();
            }
 
            // 添加一个新的转换目标
            var newConvert = new ConvertBillElement
            {
                FormID = "PRD_MO"
            };
            convertBillEles.Add(newConvert);
            // Registers PRD_PPBOM as the replace relation for the added PRD_MO target, and e.Bills
            // is reassigned so the platform sees the extended list. The month-end transfer target
            // below gets the same relation.
            e.AddReplaceRelation("PRD_PPBOM", newConvert.FormID);
            e.Bills = convertBillEles;

            // Only row 0 of FEntity decides whether the month-end transfer target is offered. For
            // example, if row 0 came from PRD_MonEndTransfer, both PRD_MO and PRD_MonEndTransfer
            // are added, whatever the other rows hold.
            string bizType = MFGBillUtil.GetValue<string>(this.View.Model, "FSrcBizBillType", 0, null, "FEntity");
            if (bizType == "PRD_MonEndTransfer")
            {
                //添加一个新的转换目标
                var newConvert2 = new ConvertBillElement
                {
                    FormID = "PRD_MonEndTransfer"
                };
                convertBillEles.Add(newConvert2);
                e.AddReplaceRelation("PRD_PPBOM", newConvert2.FormID);
                e.Bills = convertBillEles;
            }
        }

        /// <summary>
        /// 单据关联关系窗口打开前事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);
            // Track results are only replaced for push tracking. A null TrackResult is also left
            // untouched by the check below.
            if (e.TrackOperation != FormOperationEnum.Push)
            {
                return;
            }

            if (e.TrackResult != null)
            {
                BillNode billNode = e.TrackResult as BillNode;

                // The target key is upper-cased, so the month-end transfer case matches however
                // the key is spelled.
                switch (e.TargetFormKey.ToUpperInvariant())
                {
                    case "PRD_MONENDTRANSFER":
                        {
                            //获取当前用料清单明细对象
                            var entity = this.View.BusinessInfo.GetEntity("FEntity");
                            var dyBaseData = this.Model.GetEntityDataObject(entity);
                            // The source business entry id of every row is collected in row order.
                            // These ids go to the inherited GetReplacedTrackResult together with
                            // the node and the target key.
                            var listSrcBizEntryId = dyBaseData.Select(x => x.GetDynamicValue<Int64>("SrcBizEntryId")).ToList();

                            //替换单据追踪结果
                            e.TrackResult = GetReplacedTrackResult(billNode, e.TargetFormKey, listSrcBizEntryId);
                            break;
                        }
                    default:
                        {
                            // 来源单据关联关系与查看关联关系窗体类型不一致需替换
                            if (!billNode.FormKey.Equals(e.TargetFormKey, StringComparison.OrdinalIgnoreCase))
                            {
                                // For any other target, the result is replaced only when the
                                // node's form key differs from the target key, compared without
                                // case. A node that already matches is shown unchanged.
                                e.TrackResult = GetReplacedTrackResult(billNode, e.TargetFormKey);
                            }
                            break;
                        }
                }
            }
        }

        protected override string PushEnityKey
        {
            get
            {
                // Pushes work on the first entity of the bill, whatever its key, as returned by
                // GetFirstEntityKey.
                return GetFirstEntityKey();
            }
        }

        /// <summary>
        /// 操作执行前
        /// </summary>
        /// <remarks></remarks>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);

            // Operation codes are upper-cased, so only the save operation, in any casing, triggers
            // the steps below.
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "SAVE":
                    // The dirty-row tags recorded by DataChanged through RecordEntityDataDirtyTag
                    // are handed to the save as an option variable named DataDirtyTagList.
                    e.Option.SetVariableValue("DataDirtyTagList",this.DataDirtyTagList);
                    // Empty rows are deleted before the back-fill, so SaveSetValueForSelectedMo
                    // only looks at rows that remain. A row goes when its base applied, actual and
                    // scrap quantities are all 0 or less.
                    FilterEntityDatas();
                    //保存时,回填所选生产订单的数据
                    SaveSetValueForSelectedMo();
                    break;
            }
        }

        /// <summary>
        /// 点击工具栏按钮事件
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbSplitPull":
                    {
                        // Both pull buttons are cancelled unless the issuing stock organization
                        // and the production organization are filled. ValidatePush shows the error
                        // message itself.
                        if (!ValidatePush())
                        {
                            e.Cancel = true;
                        }
                        break;
                    }
                case "tbPull":
                    {
                        if (!ValidatePush())
                        {
                            e.Cancel = true;
                        }
                        break;
                   }
            }
        }

        /// <summary>
        /// 单据体行单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            //判断“是否已进行质检”字段是否为空，并赋默认值“否”
            if (e.Key.EqualsIgnoreCase("FSerialSubEntity"))
            {
                // 找到实体
                var childEntity =
                    this.View.BusinessInfo.Entrys.Where(en => en.Key.EqualsIgnoreCase("FSerialSubEntity"))
                        .FirstOrDefault();
                // 找到实体的数据
                DynamicObjectCollection entrys = this.Model.GetEntityDataObject(childEntity);
                foreach (DynamicObject entry in entrys)
                {
                    var appInspect = entry.GetDynamicValue<string>("IsAppInspect", null);
                    if (appInspect.IsNullOrEmptyOrWhiteSpace())
                    {
                        var Seq = entry.GetDynamicValue<int>("Seq", 0);
                        // Seq is 1-based and SetValue takes a 0-based index, so a sub-entry row
                        // with Seq 3 is written at index 2.
                        this.Model.SetValue("FIsAppInspect", "0", Seq - 1);
                    }
                }
            }
        }

        /// <summary>
        /// 单据体行工具栏单击
        /// </summary>
        /// <param name="e"></param>
        /// <remarks></remarks>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbNewEntry":
                case "tbInsertEntryRow":
                    {
                        // Adding or inserting a row is refused until both organizations are
                        // filled. The method returns here, so the batch-fill handling below never
                        // runs for these buttons.
                        e.Cancel = !ValidatePush();
                        return;
                    }
                case "tbBatchFill":
                    {
                        break;
                    }
                default:
                    // Every other entry button keeps the standard handling, with nothing done
                    // here.
                    return;
            }
            //批量填充生产订单编号时
            string fieldKey = this.View.GetControl<EntryGrid>("FEntity").GetFocusField().ToString();
            // Custom batch fill applies only when the focused column is the production order
            // number. For any other column the standard batch fill continues, because e.Cancel is
            // not set.
            if (StringUtils.EqualsIgnoreCase(fieldKey, "FMoBillNo"))
            {
                TextField comboField = this.View.BillBusinessInfo.GetField("FMoBillNo") as TextField;
                // The FUNCONTROL_BATCHFILL bit of the field's function control must be set. When
                // FunControl contains that bit, the bitwise AND equals the flag and the custom
                // fill runs; otherwise a message is shown.
                if ((comboField.FunControl & Field.FUNCONTROL_BATCHFILL) == Field.FUNCONTROL_BATCHFILL)
                {
                    int currentBatchFillIndex = this.View.GetControl<EntryGrid>("FEntity").GetFocusRowIndex();
                    this.SetBatchFillValue(currentBatchFillIndex);//执行批量填充逻辑
                    // The event is cancelled in both branches, so for this column only
                    // SetBatchFillValue changes rows and the platform's own copy does not follow.
                    e.Cancel = true;//取消后面的批量填充
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("生产订单编号字段不允许批量填充，请BOSIDE修改功能控制允许批量填充！", "015078000018843", SubSystemType.MFG));
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 数据绑定前
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            // Organization editors are locked before binding, so the form shows them disabled as
            // soon as any row has a material.
            base.BeforeBindData(e);
            //是否锁定组织
            LockOrgOwner();
        }

        /// <summary>
        /// 数据绑定后事件。
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            //设置明细币别 
            this.SetCurrId("FPrdOrgId", "FCurrId");

            // The user parameter IsSetPicker (false when unset) picks which default person is
            // filled: the picker when true, otherwise the stocker. Both helpers act only on new
            // bills.
            bool isSetPicker = MFGBillUtil.GetUserParam<bool>(this.View, "IsSetPicker", false);
            if (isSetPicker)
            {
                //设置领料人
                this.SetPickerId();
            }
            else
            {
                //设置保管员
                this.SetStockerId();
            }
        }

        /// <summary>
        /// 单据体按钮单元格点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            switch (e.FieldKey.ToUpper())
            {
                case "FMOBILLNO":
                    // The order number cell opens the PRD_MO bill whose id is in the row's MoId.
                    // The source bill number cell opens the bill in SrcInterId, with the form
                    // taken from the row's SrcBillType.
                    MFGBillUtil.ShowBillFormByNumber(View, e.Row, "ENTITY", "MoId", "PRD_MO", "");
                    break;
                case "FENTRYSRCBILLNO":
                    MFGBillUtil.ShowBillFormByNumber(View, e.Row, "ENTITY", "SrcInterId", "", "SrcBillType");
                    break;
            }
        }

        #region 功能方法

        /// <summary>
        /// 设置保管员
        /// </summary>
        private void SetStockerId()
        {
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                //设置保管员
                long stockerId = this.Model.DataObject.GetDynamicValue<long>("FSTOCKERID_Id");
                // An existing stocker, for example one filled by a conversion, is kept. Only a
                // value of 0 or less triggers a lookup of the current user's operator under the
                // header stock organization, with the operator type code passed as given.
                if (stockerId <= 0)
                {
                    long stockOrgId = this.Model.DataObject.GetDynamicValue<long>("StockOrgId_Id");
                    stockerId = StaffServiceHelper.GetUserOperatorId(Context, Context.UserId, stockOrgId, "WHY");
                    this.Model.SetValue("FSTOCKERID", stockerId);
                }
            }
        }

        /// <summary>
        /// 设置领料员
        /// </summary>
        private void SetPickerId()
        {
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                List<DynamicObject> staffList = MFGServiceHelper.GetUserLinkInfo(Context, Context.UserId);
                // When the user has linked staff, the first entry's staff id becomes the picker.
                // With no linked staff, the field is left as it is.
                if (!staffList.IsEmpty())
                {
                    long staffId = staffList.FirstOrDefault().GetDynamicValue<long>("FSTAFFID");
                    this.Model.SetValue("FPickerId", staffId);
                }
            }
        }

        #endregion 功能方法

        /// <summary>
        /// 数据改变
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            if (e.OldValue == e.NewValue)
            {
                return;
            }
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            var dyBaseData = this.Model.GetEntityDataObject(entity);
            //当前行的实体
            var dy = dyBaseData.Where(z => z.GetDynamicValue<int>("Seq") == e.Row + 1).FirstOrDefault();
            switch (e.Field.Key)
            {
                case "FMaterialId":
                    {
                        //根据物料带出默认BOM版本
                        long mainOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
                        // Cached defaults are keyed by main organization and the new material id.
                        // For example, organization 100 and material 2001 give "100_2001".
                        string cacheKey = string.Format("{0}_{1}", mainOrgId, e.NewValue.ConvertTo<long>());
                        long defaultBomId = 0;
                        // When the key is not in _defaultBomCache, the default BOM is looked up
                        // for the row's material object with aux property 0. The result is written
                        // to FBomId even when it is 0.
                        if (!_defaultBomCache.TryGetValue(cacheKey, out defaultBomId))
                        {
                            defaultBomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context,
                                MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", e.Row, null),
                                mainOrgId, 0);
                        }
                        this.View.Model.SetValue("FBomId", defaultBomId, e.Row);
                    }
                    break;
                case "FPrdOrgId":
                    //设置明细币别 
                    this.SetCurrId("FPrdOrgId", "FCurrId");
                    break;
                // The three quantity cases feed one another: each update writes the other two
                // quantities, and isReValue stops those writes from starting another round of
                // conversion.
                case "FActualQty":
                    if (!dy.IsNullOrEmptyOrWhiteSpace())
                    {
                        //更新实发基本数量
                        UpdateActualQtyQty(dy);
                    }
                    break;
                case "FStockActualQty":
                    if (!dy.IsNullOrEmptyOrWhiteSpace())
                    {
                        //更新实发发料数量
                        UpdateStockActualQtyQty(dy);
                    }
                    break;
                case "FSecActualQty":
                    if (!dy.IsNullOrEmptyOrWhiteSpace())
                    {
                        //更新实发辅助数量
                        UpdateSecActualQtyQty(dy);
                    }
                    break;
            }

            // base.DataChanged runs after this bill's own handling. The dirty tag is recorded for
            // every changed field, including fields the switch does not handle.
            base.DataChanged(e);

            // 记录分录数据脏标记
            this.RecordEntityDataDirtyTag(e.Field, e.Row);
        }

        /// <summary>
        /// 执行操作之后
        /// </summary>
        /// <param name="e"></param>
        /// <remarks></remarks>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            switch (e.Operation.Operation.ToUpperInvariant())
            {
                case "SAVE":
                    // After every save, successful or not, each row of the Entity collection is
                    // revisited.
                    var rowDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
                    foreach (var billentry in rowDatas)
                    {
                        var ppbomEntryId = billentry.GetDynamicValue<long>("PPBomEntryId", 0);
                        // Rows linked to a material list entry get material, unit, order number
                        // and order line disabled under the "locked" key, while scrap quantity is
                        // enabled.
                        if (ppbomEntryId > 0)
                        {
                            //设置关联用料清单分录的字段编辑状态
                            View.StyleManager.SetEnabled("FMaterialId", billentry, "locked", false);
                            View.StyleManager.SetEnabled("FUnitID", billentry, "locked", false);
                            View.StyleManager.SetEnabled("FMoBillNo", billentry, "locked", false);
                            View.StyleManager.SetEnabled("FScrapQty", billentry, "locked", true);
                            View.StyleManager.SetEnabled("FMoEntrySeq", billentry, "locked", false);
                        }

                        // Undoes the save back-fill. If the save failed, a row that
                        // SaveSetValueForSelectedMo filled and that still has no material list
                        // entry gets its order id, order entry id and material list number
                        // cleared. Its typed order number and line stay, so the next save matches
                        // it again.
                        if (e.OperationResult.IsSuccess == false && !copyEntryDatas.IsEmpty() && copyEntryDatas.Contains(billentry) && ppbomEntryId == 0 )
                        {
                            int index = rowDatas.IndexOf(billentry);
                            View.Model.SetValue("FMoId", 0, index);
                            View.Model.SetValue("FMoEntryId", 0, index);
                            View.Model.SetValue("FPPBomBillNo", string.Empty, index);
                        }
                    }
                    // The list is emptied after each save, so rows filled in one save are never
                    // rolled back by a later one.
                    copyEntryDatas.Clear();

                    break;
            }
        }

        /// <summary>
        /// 弹性域窗体返回后
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// 特征属性改变时，需设置对应行的BOM版本
        /// </remarks>
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            // Only an OK result on the aux property field re-evaluates the BOM. Cancelling the
            // picker, or closing the picker of another flex field, changes nothing.
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK &&
                StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxPropId"))
            {
                AuxpropDataChanged(e.Row);
            }
        }

        /// <summary>
        /// 记录上次已设置的特征属性值,便于后续进行对比
        /// </summary>
        private long lastAuxpropId = 0;

        /// <summary>
        /// 处理特征改变带出的BOM版本
        /// </summary>
        /// <param name="row">当前行</param>
        private void AuxpropDataChanged(int row)
        {
            //获取当前用料清单明细对象
            DynamicObjectCollection dyBaseData =
                this.Model.DataObject["Entity"] as DynamicObjectCollection;
            // The row index from the flex event is used directly on the Entity collection, the
            // same way BeforeFlexSelect read the old value.
            long auxPropId = dyBaseData[row].GetDynamicValue<long>("AuxPropId_Id");

            // 特征属性未变化
            if (auxPropId == lastAuxpropId)
            {
                return;
            }

            //获取当前行的BOM版本
            long sourceBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", row, 0);
            // 当前物料
            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row, 0);
            // 主组织
            long prdOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
            //获取物料主属性id
            long[] materailIds = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
            // 获取默认BOM版本
            long defaultBomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context,
                materailIds[0], prdOrgId,
                auxPropId);
            if (defaultBomId != sourceBomId)
            {
                // 设置BOM版本
                this.View.Model.SetValue("FBomId", defaultBomId, row);
            }

            //记录当前已设置的信息
            this.lastAuxpropId = auxPropId;
        }

        /// <summary>
        /// 单据体字段F7/F8过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // The initial value is discarded, because the helper assigns filter as an out
            // parameter before reading it.
            string filter = e.ListFilterParameter.Filter;
            // A true return cancels the lookup entirely. Otherwise a non-blank extra filter is
            // joined onto the existing one with SqlAppendAnd.
            if (this.GetF7AndSetNumberEvent(e.FieldKey, e.Row, out filter))
            {
                e.Cancel = true;
            }
            else if (!string.IsNullOrWhiteSpace(filter))
            {
                e.ListFilterParameter.Filter = this.SqlAppendAnd(e.ListFilterParameter.Filter, filter);
            }
            if (e.FieldKey == "FBomId")
            {
                // The BOM lookup returns a single version, matching the single-valued FBomId
                // field.
                e.DynamicFormShowParameter.MultiSelect = false;//不允许多选
            }

            if (e.FieldKey == "FLot")
            {
                // The lot filter is built by F8GetLotForStockBill from the row values of the
                // fields named here: material, organization, owner, keeper, aux property, BOM,
                // stock, location, status, MTO number and project.
                LotF8InvFilterArgBD param = new LotF8InvFilterArgBD();
                param.MaterialFieldKey = "FMaterialId";
                param.StockOrgFieldKey = "FStockOrgId";
                param.OwnerTypeFieldKey = "FOwnerTypeId";
                param.OwnerFieldKey = "FOwnerId";
                param.KeeperTypeFieldKey = "FKeeperTypeId";
                param.KeeperFieldKey = "FKeeperId";
                param.AuxpropFieldKey = "FAuxPropId";
                param.BomFieldKey = "FBomId";
                param.StockFieldKey = "FStockId";
                param.StockLocFieldKey = "FStockLocId";
                param.StockStatusFieldKey = "FStockStatusId";
                param.MtoFieldKey = "FMtoNo";
                param.ProjectFieldKey = "FProjectNo";
                filter = F8GetLotForStockBill.GetLotF8InvFilter(this, param, e.Row);
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    // The lot filter is appended with a literal AND, or used alone when the list
                    // had no filter yet.
                    if (string.IsNullOrEmpty(e.ListFilterParameter.Filter))
                    {
                        e.ListFilterParameter.Filter = filter;
                    }
                    else
                    {
                        e.ListFilterParameter.Filter += " AND " + filter;
                    }
                }
            }
        }

        /// <summary>
        /// 过滤基础资料
        /// </summary>
        /// <param name="key"></param>
        /// <param name="filter"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetFilterBaseData(string key, string filter, int row)
        {
            string filterStr = "";
            switch (key.ToUpper())
            {
                case "FUNITID":
                    DynamicObject baseuint = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FBaseUnitId", row, null, "FEntity");
                    if (baseuint != null)
                    {
                        long destUnitId = Convert.ToInt64(baseuint["Id"]);
                        long unitgroupid = Convert.ToInt64(baseuint["UnitGroupId_Id"]);
                        long unitkey = Convert.ToInt64(MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", row, null, "FEntity")["Id"]);
                        if (destUnitId > 0)
                        {
                            filterStr =
                                $"FUNITGROUPID = {unitgroupid}" +
                                $" OR FUNITGROUPID IN (SELECT distinct tu2.FUNITGROUPID FROM T_BD_UNITCONVERTRATE tuv2 INNER JOIN T_BD_UNIT tu2 ON tuv2.FCURRENTUNITID=tu2.FUNITID WHERE  FDESTUNITID={destUnitId} AND FMATERIALID = {unitkey})";
                        }
                    }
                    break;
            }

            filter = (string.IsNullOrEmpty(filter) || string.IsNullOrEmpty(filterStr) ? "" : " AND ") + filterStr;
            return filter;
        }

        /// <summary>
        /// 按编码录入基础资料前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            //处理过滤条件
            string filter = e.Filter;
            // The cancel result is ignored here, but a cancelled check still leaves filter as " 1
            // = 0 ". That condition is ANDed in, so the typed number matches no record. For the
            // order number field, the order list form opens here as well.
            GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row, out filter);
            if (!string.IsNullOrWhiteSpace(filter))
            {
                e.Filter = this.SqlAppendAnd(e.Filter, filter);
            }

            // 特殊处理父物料的审核控制
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FParentMaterialId"))
            {
                // IsShowApproved is turned off for the parent material field only. Every other
                // field keeps the platform default.
                e.IsShowApproved = false;
            }
        }

        /// <summary>
        /// 保存之前
        /// </summary>
        public override void BeforeSave(BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // ClearZeroRow returns false when the detail is or becomes empty, and the save is then
            // cancelled.
            if (ClearZeroRow() == false)
            {
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// F7/F8过滤及生产订单特殊事件处理
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="eRow"></param>
        /// <param name="filter"></param>
        private bool GetF7AndSetNumberEvent(string fieldKey, int eRow, out string filter)
        {
            //处理过滤条件
            bool cancel = false;
            filter = null;
            switch (fieldKey)
            {
                case "FProxyField11":
                case "FMoBillNo":
                    {
                        // Either order number key opens the order list form. cancel stays false
                        // and filter stays null, so the caller's lookup is neither cancelled nor
                        // filtered.
                        this.ShowMoListForm(eRow);
                        break;
                    }
                case "FMaterialId":
                    {
                        // Choosing a material requires both organizations, checked through
                        // ValidatePush with its error message.
                        if (!ValidatePush())
                        {
                            cancel = true;
                        }
                    }
                    break;
                case "FPrdOrgId":
                    {
                        // Choosing the production organization needs the header stock organization
                        // first. With none, the lookup is cancelled after a message.
                        long stockOrgId = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1, 0);
                        if (stockOrgId <= 0)
                        {
                            cancel = true;
                            //请先录入发料组织
                            this.View.ShowMessage(ResManager.LoadKDString("请先录入发料组织", "015078000002328", SubSystemType.MFG));
                        }
                    }
                    break;
                case "FOwnerId":
                    // Owner filtering comes from the inherited GetOwnerFilterStr, using the owner
                    // type field and the header stock organization; the numeric argument is passed
                    // as given. Its boolean result becomes the cancel flag.
                    cancel = this.GetOwnerFilterStr("FOwnerTypeId", "FStockOrgId", 112, out filter, false, -1);
                    break;
                case "FProxyStockStatusId":
                case "FStockStatusId":
                    // Stock status choices are filtered by the inherited helper using the row's
                    // stock field.
                    cancel = this.GetStockStatusFilterStr(eRow, "FStockId", out filter);
                    break;
                case "FBomId":
                    cancel = GetBomFilterSql(eRow, out filter);
                    break;
            }

            // Any cancel replaces the filter with " 1 = 0 ", a condition no row meets, so even a
            // caller that ignores the return shows nothing.
            if (cancel)
            {
                //不显示数据
                filter = " 1 = 0 ";
            }
            return cancel;
        }

        /// <summary>
        /// 获取BOM版本F7过滤
        /// </summary>
        /// <param name="eRow">行号</param>
        /// <param name="filter">查询语句</param>
        /// <returns>是否终止后续事件</returns>
        private bool GetBomFilterSql(int eRow, out string filter)
        {
            filter = null;
            DynamicObjectCollection dyBaseData =
               this.Model.DataObject["Entity"] as DynamicObjectCollection;
            var materialOb = dyBaseData[eRow]["MaterialId"] as DynamicObject;
            long materialId = 0;
            if (materialOb == null)
            {//物料为空时，BOM过滤为没有数据
                // Without a material, the filter FMATERIALID=0 is returned with false. The lookup
                // still opens, but only for material id 0.
                filter = string.Format("FMATERIALID={0}", 0);
                return false;
            }
            else
            {
                // BOMs are matched on the material's msterID value, not on the row's material id.
                materialId = materialOb.GetDynamicValue<long>("msterID");
            }
            // The use organization is the header stock organization, read from FBillHead.
            long useOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FStockOrgId", -1, 0, "FBillHead");
            long auxPropId = dyBaseData[eRow].GetDynamicValue<long>("AuxPropId_Id");//取当前投料特征属性值
            List<long> bomIds = new List<long>();
            // With an aux property id above 0, the id overload is used. Otherwise the aux property
            // object is passed, and it may be null.
            if (auxPropId > 0)
            {
                //在有特征情况下，使用当前行特征字段来过滤
                bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, useOrgId, auxPropId);
            }
            else
            {
                DynamicObject auxProb = dyBaseData[eRow]["AuxPropId"] as DynamicObject;
                bomIds = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, materialId, useOrgId, auxProb);
            }
            // Found ids become an IN list: ids 11 and 12 give " FID IN (11,12) ", and no ids gives
            // " FID=0". The method always returns false, so BOM lookups are never cancelled here.
            if (!ListUtils.IsEmpty(bomIds))
            {
                filter = $" FID IN ({string.Join(",", bomIds)}) ";
            }
            else
            {
                filter = $" FID={0}";
            }
            return false;
        }

        /// <summary>
        /// 删除申请、实发及报废基本数量均不大于0的行
        /// </summary>
        private void FilterEntityDatas()
        {
            DynamicObjectCollection dyBaseData = GetFirstEntityData();
            // Rows are walked from the end, so deleting row i never shifts rows still to be
            // checked. With rows 0 to 2, row 2 is tested first. A row survives if any one of its
            // three base quantities is above 0.
            for (int i = dyBaseData.Count - 1; i >= 0; i--)
            {
                if (dyBaseData[i].GetDynamicObjectItemValue("BaseAppQty", 0M) <= 0M
                    && dyBaseData[i].GetDynamicObjectItemValue("BaseActualQty", 0M) <= 0M
                    && dyBaseData[i].GetDynamicObjectItemValue("BaseScrapQty", 0M) <= 0M)
                {
                    this.Model.DeleteEntryRow("FEntity", i);
                }
            }
        }

        /// <summary>
        /// 验证发料组织和生产组织是否已录入
        /// </summary>
        /// <returns></returns>
        private bool ValidatePush()
        {
            // Header values are read (row -1). The stock organization is checked first, so when
            // both are empty only its message appears.
            long stockOrgId = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1, 0);
            if (stockOrgId <= 0)
            {
                //请先录入发料组织的内容！
                View.ShowErrMessage(ResManager.LoadKDString("请先录入发料组织的内容！", "015078000002329", SubSystemType.MFG), "");
                return false;
            }
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0);
            if (prdOrgId <= 0)
            {
                //请先录入生产组织的内容！
                View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG), "");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 锁定字段
        /// </summary>
        /// <param name="StringField"></param>
        /// <param name="ObjectEntity"></param>
        /// <param name="lockKey"></param>
        /// <param name="islock"></param>
        private void LockField(string StringField, DynamicObject ObjectEntity, string lockKey, bool islock)
        {
            //取默认的fieldEditor
            FieldEditor editor = this.View.GetFieldEditor(StringField, -1);

            FieldAppearance appearance = (FieldAppearance)editor.ControlAppearance;
            this.View.StyleManager.SetEnabled(appearance, ObjectEntity, lockKey, islock);
        }

        /// <summary>
        /// 锁定组织,有普通记录的时候锁定组织
        /// </summary>
        private void LockOrgOwner()
        {
            //是否含有普通记录 物料主键不为空
            bool isExistNormalData = this.IsExistNormalData();
            //发料组织
            this.View.GetFieldEditor("FStockOrgId", -1).Enabled = isExistNormalData == false;
            //生产组织
            this.View.GetFieldEditor("FPrdOrgId", -1).Enabled = isExistNormalData == false;
        }

        /// <summary>
        /// 是否存在物料不为空的明细数据
        /// </summary>
        /// <returns></returns>
        private bool IsExistNormalData()
        {
            // A null or empty collection counts as having no data. Otherwise the result is true
            // once any row's MaterialId_Id is above 0, and LockOrgOwner then disables both
            // organization editors.
            DynamicObjectCollection entityds = GetFirstEntityData();
            if (entityds == null || entityds.Count() <= 0)
            {
                return false;
            }
            var datas = entityds.Where(w => w.GetDynamicObjectItemValue("MaterialId_Id", 0) > 0);
            if (datas.Count() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 显示生产订单列表
        /// </summary>
        /// <param name="row">当前行</param>
        private void ShowMoListForm(int row)
        {
            // Material and production organization are read from the given row. Each missing value
            // stops the method with its own message, before the permission check.
            long materialId = MFGBillUtil.GetValue<long>(this.Model, "FMaterialId", row, 0);
            if (materialId <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择物料", "015078000002331", SubSystemType.MFG));
                return;
            }
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", row, 0);
            if (prdOrgId <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择生产组织", "015078000002332", SubSystemType.MFG));
                return;
            }
            //校验查看权限
            if (!this.ValidatePermission())
            {
                return;
            }

            // The bill type list feeds GetExtMoFilter; it is an empty string when no bill type is
            // returned.
            string moBillType = this.GetBillType();

            // The list opens as a lookup of approved orders, not isolated by organization, newest
            // bill number first. It uses the same permission item that ValidatePermission checks.
            ListSelBillShowParameter listPara = new ListSelBillShowParameter
            {
                FormId = "PRD_MO",
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = this.View.PageId,
                IsShowApproved = true,
                IsLookUp = true,
                IsIsolationOrg = false,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = this.GetMoFilter(materialId, prdOrgId, moBillType),
                    OrderBy = " FBILLNO DESC "
                }
            };
            //只显示当前车间的生产订单
            long workshopId = this.Model.DataObject.GetDynamicObjectItemValue<long>("WorkShopId_Id", 0);
            // A header workshop id other than 0 further limits the list to orders of that
            // workshop.
            if (workshopId != 0)
            {
                listPara.ListFilterParameter.Filter += string.Format(" AND FWORKSHOPID ={0} ", workshopId);
            }
            // The callback runs when the list closes. A null result, null return data or an empty
            // selection changes nothing.
            this.View.ShowForm(listPara, (FormResult result) =>
            {
                //点击确定按钮时
                if (result != null && result.ReturnData != null &&
                    (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection rowList = (ListSelectedRowCollection)result.ReturnData;
                    long moEntryId = 0;
                    // Only the first selected row is used, and its entry key must be a positive
                    // number. A missing, non-numeric or zero key shows a message instead.
                    if (!long.TryParse(rowList[0].EntryPrimaryKeyValue,out moEntryId) || moEntryId <= 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015078000002333", SubSystemType.MFG));
                        return;
                    }
                    //设置单据体的值
                    this.SetReturnValue(moEntryId, prdOrgId, row);
                }
            });
        }
        /// <summary>
        /// 获取生产订单列表的过滤条件
        /// </summary>
        /// <param name="mtrlId"></param>
        /// <param name="moBillType"></param>
        /// <param name="prdOrgId"></param>
        /// <returns></returns>
        private string GetMoFilter(long mtrlId, long prdOrgId, string moBillType)
        {
            // 已审核、未作废、未挂起、指定业务状态且已有审核用料清单的生产订单，生产组织或委托组织为当前生产组织
            StringBuilder str = new StringBuilder();
            // The EXISTS part requires an approved material list for the listed order entry,
            // through FTreeEntity_FENTRYID. AppendLine puts a line break between this condition
            // and the extra one, which the SQL text treats as whitespace.
            str.AppendLine(string.Format("FDocumentStatus = 'C' AND FCancelStatus != 'B' AND FIsSuspend !='1' AND FStatus in ('3','4','5')  AND EXISTS (SELECT 1 FROM T_PRD_PPBOM p WHERE p.FDocumentStatus='C' AND p.FMOENTRYID=FTreeEntity_FENTRYID) And (FPrdOrgId = {0} OR (FIsEntrust='1' And FEntrustOrgId={0}))", prdOrgId));
            str.AppendLine(GetExtMoFilter(moBillType, mtrlId));
            return str.ToString();
        }

        /// <summary>
        /// 获取附加的生产订单条件
        /// </summary>
        protected virtual string GetExtMoFilter(string moBillType, long mtrlId)
        {
            // Adds a NOT EXISTS condition built from the quoted bill type list and the material
            // id. A derived class can override it to change the extra order condition.
            return string.Format(@" AND NOT EXISTS (SELECT  1 FROM  T_PRD_MO  WHERE FBILLTYPE NOT IN ({0}) AND FMATERIALID={1})", moBillType, mtrlId);
        }
        private string GetBillType()
        {
            // MoBillTypeParaSetting为生产订单单据类型参数的标识
            List<SimpleBillType> billTypes = BusinessDataServiceHelper.GetBillTypeInfos(Context,
                "PRD_MO", "ProductType", "2", "MoBillTypeParaSetting");

            string args = string.Empty;
            if (billTypes.Count > 0)
            {
                string resultMoBillType = string.Join(",", billTypes.Select(o => o.Id).ToList());
                // The ids are joined and each one wrapped in quotes, so ids A and B become 'A','B'
                // for use inside an IN list. With no bill types the result stays empty.
                args = string.Format("'{0}'", resultMoBillType.Replace(",", "','"));
            }
            return args;
        }

        /// <summary>
        /// 校验生产订单的查看权限
        /// </summary>
        private bool ValidatePermission()
        {
            bool hasPermission = true;
            // The check uses the same PRD_MO permission item as the order list, so the list never
            // opens for a user who could not view it.
            hasPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!hasPermission)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！", "015078000002334", SubSystemType.MFG));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置用料清单的字段值
        /// </summary>
        private void SetReturnValue(long entryKeyId, long prdOrgId, int row)
        {
            // The material list row is looked up by the chosen order entry id. When there is none,
            // an error is shown and the row keeps its values.
            DynamicObject ppbomData = this.GetPPBomDataForSelectedMo(entryKeyId);
            if (ppbomData == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("所选择生产订单分录没有对应的用料清单记录！", "015078000002335", SubSystemType.MFG), "");
                return;
            }

            //设置值
            this.SetValueForSelectedMo(ppbomData, row);
        }
        /// <summary>
        /// 批量填充
        /// </summary>
        /// <param name="currentBatchFillIndex">当前行</param>
        private void SetBatchFillValue(int currentBatchFillIndex)
        {
            // 获取当前行的生产订单分录id
            long moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FMOENTRYID", currentBatchFillIndex, 0);
            // The source is the order entry already on the focused row. If no material list row
            // matches, nothing is filled.
            DynamicObject ppbomData = this.GetPPBomDataForSelectedMo(moEntryId);
            if (ppbomData == null)
            {
                return;
            }

            // 获取生产订单单据类型参数
            string MOType = ppbomData.GetDynamicValue<string>("FMOType", null);
            DynamicObject moBillTypeSet = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", MOType, true);
            // ProductType other than 1 sets isReturn, with 1 assumed when the value is missing.
            // isReturn drops the material comparison below.
            bool isReturn = (moBillTypeSet.GetDynamicValue<int>("ProductType", 1) != 1) ? true : false;

            Entity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection feedmaters = this.Model.GetEntityDataObject(entryEntity);
            int currentBatchFillSeq = currentBatchFillIndex + 1;

            // Target rows have a Seq above the focused row's: focus index 1 is Seq 2, so Seq 3
            // onward. They also have no material list entry yet and a material entered, and,
            // unless isReturn, a material different from the material list's parent material.
            var datasToChange = feedmaters.Where(o => Convert.ToInt32(o["Seq"]) > currentBatchFillSeq // 排除当前行及上边的行
                && o.GetDynamicValue<long>("PPBomEntryId", 0) == 0  // 未关联用料清单分录
                && o.GetDynamicValue<long>("MaterialId_Id", 0)>0// 物料已录入
                && (
                    (!isReturn && o.GetDynamicValue<long>("MaterialId_Id", 0) != ppbomData.GetDynamicObjectItemValue<long>("FMaterialID", 0))
                    || isReturn )).ToList();
            
            foreach (var dy in datasToChange)
            {
                // IndexOf maps each row object back to its index, because SetValueForSelectedMo
                // writes by row index.
                var findindex = feedmaters.IndexOf(dy);
                this.SetValueForSelectedMo(ppbomData, findindex);
            }
            //刷新单据
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 获取选中生产订单分录的用料清单数据
        /// </summary>
        private DynamicObject GetPPBomDataForSelectedMo(long moEntryId)
        {
            // 查询用料清单中可回填的信息
            List<string> listSelectInfo = new List<string>();
            // The aliases here are the keys that SetValueForSelectedMo and SetBatchFillValue read
            // back, for example FMoType for the order type and ReqSrc for the requirement source.
            listSelectInfo.Add(string.Format("FWorkshopID as FWorkshopID"));
            listSelectInfo.Add(string.Format("FMaterialID as FMaterialID"));
            listSelectInfo.Add(string.Format("FParentOwnerId as FParentOwnerId"));
            listSelectInfo.Add(string.Format("FParentOwnerTypeId as FParentOwnerTypeId"));
            listSelectInfo.Add(string.Format("FPrdOrgId as FPrdOrgId"));
            listSelectInfo.Add(string.Format("FMoId as FMoId"));
            listSelectInfo.Add(string.Format("FMoBillNo as FMoBillNo"));
            listSelectInfo.Add(string.Format("FMoEntryId as FMoEntryId"));
            listSelectInfo.Add(string.Format("FMoEntrySeq as FMoEntrySeq"));
            listSelectInfo.Add(string.Format("FBillNo as FBillNo"));
            listSelectInfo.Add(string.Format("FId as FId"));
            listSelectInfo.Add(string.Format("FMOTYPE as FMoType"));
            listSelectInfo.Add(string.Format("FENTRUSTORGID as FEntrustOrgId"));
            //增加需求字段
            listSelectInfo.Add(string.Format("FReqSrc as {0}", "ReqSrc"));
            listSelectInfo.Add(string.Format("FSALEORDERNO as {0}", "SALEORDERNO"));
            listSelectInfo.Add(string.Format("FSALEORDERID as {0}", "SaleOrderId"));
            listSelectInfo.Add(string.Format("FSALEORDERENTRYID as {0}", "SaleOrderEntryId"));
            listSelectInfo.Add(string.Format("FSALEORDERENTRYSEQ as {0}", "SaleOrderEntrySeq"));
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                FormId = "PRD_PPBOM",
                SelectItems = SelectorItemInfo.CreateItems(listSelectInfo.ToArray()),
                FilterClauseWihtKey = string.Format(" {0}={1} ", "FMOEntryID", moEntryId)
            };
            // Only the first material list row matching the order entry id is used; the result is
            // null when none matches.
            return MFGServiceHelper.GetDynamicObjectCollection(Context, queryParam).FirstOrDefault();
        }

        /// <summary>
        /// 根据选择的生产订单设置投料数据
        /// </summary>
        /// <param name="ppbomData">投料数据</param>
        /// <param name="row">行号</param>
        private void SetValueForSelectedMo(DynamicObject ppbomData, int row)
        {
            // 赋值
            this.View.Model.SetValue("FMoId", ppbomData.GetDynamicObjectItemValue<long>("FMOID", 0), row);
            this.View.Model.SetValue("FMoBillNo", ppbomData.GetDynamicObjectItemValue<string>("FMOBILLNO", null), row);
            this.View.Model.SetValue("FMoEntryId", ppbomData.GetDynamicObjectItemValue<long>("FMOENTRYID",0), row);
            this.View.Model.SetValue("FMoEntrySeq", ppbomData.GetDynamicObjectItemValue<int>("FMOENTRYSEQ", 0), row);
            var srcId = ppbomData.GetDynamicObjectItemValue<long>("FID", 0);
            var srcNo = ppbomData.GetDynamicObjectItemValue<string>("FBILLNO", null);
            // The material list id and number fill both the entry source fields and FPPBomBillNo.
            // FPPBomBillNo is one of the values AfterDoOperation clears after a failed save.
            this.View.Model.SetValue("FEntrySrcInterId", srcId, row);
            this.View.Model.SetValue("FEntrySrcBillNo", srcNo, row);
            this.View.Model.SetValue("FPPBomBillNo", srcNo, row);

            //父项货主类型
            this.View.Model.SetValue("FParentOwnerTypeId", "BD_OwnerOrg", row);
            // The order type's bill type parameter decides the parent owner. With IsEntrust (false
            // when missing) the entrust organization is used, otherwise the production
            // organization; the owner type above is always an organization.
            string MOType = ppbomData.GetDynamicValue<string>("FMOType", null);
            DynamicObject moBillTypeSet = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", MOType, true);
            //如果是委外，父项货主取委托组织，否则取生产组织
            bool isEntrust = moBillTypeSet.GetDynamicValue<bool>("IsEntrust", false);
            if (isEntrust)
            {
                this.View.Model.SetValue("FParentOwnerId", ppbomData.GetDynamicObjectItemValue<long>("FEntrustOrgId", 0), row);
            }
            else
            {
                this.View.Model.SetValue("FParentOwnerId", ppbomData.GetDynamicObjectItemValue<long>("FPrdOrgId", 0), row);
            }
            this.View.Model.SetValue("FParentMaterialId", ppbomData.GetDynamicObjectItemValue<long>("FMaterialID", 0), row);
            this.View.Model.SetValue("FEntryWorkShopId", ppbomData.GetDynamicObjectItemValue<long>("FWorkshopID", 0), row);

            //增加需求字段
            this.View.Model.SetValue("FReqSrc", ppbomData.GetDynamicObjectItemValue<long>("ReqSrc", 0), row);
            // The requirement fields are copied from the sale order columns selected in
            // GetPPBomDataForSelectedMo.
            this.View.Model.SetValue("FReqBillNo", ppbomData.GetDynamicObjectItemValue<string>("SALEORDERNO", null), row);
            this.View.Model.SetValue("FReqBillId", ppbomData.GetDynamicObjectItemValue<string>("SaleOrderId", null), row);
            this.View.Model.SetValue("FReqEntryId", ppbomData.GetDynamicObjectItemValue<long>("SaleOrderEntryId", 0), row);
            this.View.Model.SetValue("FReqEntrySeq", ppbomData.GetDynamicObjectItemValue<int>("SaleOrderEntrySeq",0), row);
        }

        /// <summary>
        /// 删除实发数量、报废数量均为0的行
        /// </summary>
        private bool ClearZeroRow()
        {
            DynamicObject dynParameter = this.Model.ParameterData;
            // Runs only when the bill parameter IsClearZeroRow is on. Otherwise the method returns
            // true and all rows are kept.
            if (dynParameter != null && dynParameter["IsClearZeroRow"].ConvertTo<bool>(false))
            {
                DynamicObjectCollection entryDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
                // An empty detail is rejected before anything is removed, with the required-detail
                // message.
                if (entryDatas.IsEmpty())
                {
                    this.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG));
                    return false;
                }
                bool isRemoved = false;
                // Rows are removed from the end. A row goes when both ActualQty and ScrapQty are
                // exactly 0, whatever its applied quantity, so a row with applied 5, actual 0 and
                // scrap 0 is dropped. FilterEntityDatas, by contrast, tests base quantities for 0
                // or less.
                for (int row = entryDatas.Count - 1; row >= 0; row--)
                {
                    decimal baseActualQty = entryDatas[row].GetDynamicValue<decimal>("ActualQty", 0);
                    decimal baseScrapQty = entryDatas[row].GetDynamicValue<decimal>("ScrapQty", 0);
                    if (baseActualQty == 0 && baseScrapQty == 0)
                    {
                        entryDatas.RemoveAt(row);
                        isRemoved = true;
                    }
                }
                // Sequence numbers are rebuilt and the grid view refreshed only when at least one
                // row was removed.
                if (isRemoved)
                {
                    // 重排序号
                    MFGBillUtil.UpdateViewAndSeq(this.View, "FEntity", "Entity", true);
                }
                // If every row was removed, the save is refused with the same required-detail
                // message.
                if (entryDatas.Count == 0)
                {
                    this.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 保存时，按录入的生产订单编号和分录行号回填生产订单及用料清单信息
        /// </summary>
        private void SaveSetValueForSelectedMo()
        {
            // 获取投料数据
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            var dyBaseData = this.Model.GetEntityDataObject(entity);
            //需回填的投料行
            var listBaseDatas = dyBaseData.Where(w => w.GetDynamicValue<Int64>("MaterialId_Id", 0) > 0 //物料已填
                && !w.GetDynamicValue<string>("MoBillNo", null).IsNullOrEmptyOrWhiteSpace() //生产订单编号已填
                && w.GetDynamicValue<int>("MoEntrySeq", 0) > 0 //生产订单行号已填
                && w.GetDynamicValue<Int64>("MoId", 0) == 0 //生产订单为0
                && w.GetDynamicValue<Int64>("MoEntryId", 0) == 0).ToList(); //生产订单分录为0
            //没有可回填的行,则返回
            if (listBaseDatas.IsEmpty())
            {
                return;
            }
            // 根据投料数据找到匹配的用料清单
            List<DynamicObject> listPPBomData = FeedMtrlServiceHelper.GetPPBOMDatasByFeedData(base.Context, listBaseDatas, this.Model.DataObject);

            if (listPPBomData.IsEmpty())
            {
                return;
            }
            //按生产订单编号和分录行号分组
            var ppBomDictionary = new Dictionary<String, IGrouping<String, DynamicObject>>();
            if (!listPPBomData.IsEmpty())
            {
                ppBomDictionary = listPPBomData.GroupBy(g => g.GetDynamicValue<String>("FMoBillNo", null) + "&" + g.GetDynamicValue<int>("FMoEntrySeq", 0)).ToDictionary(d => d.Key);
            }
            // 循环匹配的生产订单
            this.copyEntryDatas.Clear();
            foreach (var ppBom in listBaseDatas)
            {
                String fMoBillNo = ppBom.GetDynamicValue<String>("MoBillNo", null);
                int fMoEntrySeq = ppBom.GetDynamicValue<int>("MoEntrySeq", 0);
                string dicKey = fMoBillNo + "&" + fMoEntrySeq;

                IGrouping<String, DynamicObject> ppBomList;

                if (ppBomDictionary.TryGetValue(dicKey, out ppBomList))
                {
                    //车间过滤逻辑
                    long currentMoWorkShopId = MFGBillUtil.GetValue<long>(this.Model, "FWorkShopId", -1);
                    //如果车间不为空,只处理相同车间的用料清单
                    if (currentMoWorkShopId != 0)
                    {
                        long currentPPBomWorkShopId = ppBomList.FirstOrDefault().GetDynamicValue<long>("FWorkshopID", 0);
                        //如果不是同一车间,则不处理
                        if (currentMoWorkShopId != currentPPBomWorkShopId)
                        {
                            continue;
                        }
                    }

                    // dyBaseData holds the same row objects as the candidate list, so IndexOf
                    // gives the row index SetValueForSelectedMo needs.
                    int index = dyBaseData.IndexOf(ppBom);
                    // 设置值
                    this.SetValueForSelectedMo(ppBomList.FirstOrDefault(), index);
                    //记录被回填的行，以便保存失败时清空回填的生产订单信息
                    this.copyEntryDatas.Add(ppBom);
                }
            }
        }
        /// <summary>
        /// 初始化，注册货主变化时设置VMI业务的规则
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Whenever FOwnerId changes on an FEntity row, the inherited SetVMIByOwnerId runs. The
            // rule is registered once, when the form initializes.
            this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ValueChanged, SetVMIByOwnerId, new string[] { "FOwnerId" });
        }

        #region 计算数量
        /// <summary>
        /// 更新实发基本数量
        /// </summary>
        /// <param name="dataEntity"></param>
        private void UpdateActualQtyQty(DynamicObject dataEntity)
        {
            // Nested calls during a recalculation return at once. isReValue is set just before the
            // SetValue calls below and cleared after them.
            if (this.isReValue)
                return;

            FeedBillView.Entity entity = (FeedBillView.Entity)dataEntity;
            // Rows without a material have nothing to convert.
            if (entity.MaterialId_Id == 0)
            {
                return;
            }

            DynamicObject parameter = this.Model.ParameterData;

            // IsCalStockQty from the bill parameters decides whether floating rates are applied;
            // it is false when there are no parameters.
            bool isCalStockQty = false;
            if (!ObjectUtils.IsNullOrEmpty(parameter))
            {
                isCalStockQty = parameter.GetDynamicObjectItemValue<bool>("IsCalStockQty", false);
            }

            // Two rates are fetched from the row's unit, one to the stock unit and one to the
            // auxiliary unit, both keyed by material id and master id.
            GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs();
            arg.MaterialId = entity.MaterialId_Id;
            arg.MasterId = entity.MaterialId.MsterID;
            arg.SourceUnitId = entity.UnitId_Id;      // -- 源单位 
            arg.DestUnitId = entity.StockUnitId_Id;   // -- 目标单位
            UnitConvert uconvert = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, arg);

            arg = new GetUnitConvertRateArgs();
            arg.MaterialId = entity.MaterialId_Id;
            arg.MasterId = entity.MaterialId.MsterID;
            arg.SourceUnitId = entity.UnitId_Id;   // -- 源单位 
            arg.DestUnitId = entity.SecUnitId_Id;    // -- 目标单位
            UnitConvert uconvert1 = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, arg);

            // The row index is found from the row object itself, since SetValue needs an index.
            int row = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
            this.isReValue = true;
            // ActualQty is the source for both targets. A fixed rate always converts, a floating
            // rate converts only when IsCalStockQty is on, and any other conversion type writes
            // nothing.
            if (uconvert.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                //固定换算时按源单位数量换算
                this.Model.SetValue("FStockActualQty", uconvert.ConvertQtyEx(entity.ActualQty, ""), row);
            }
            if (uconvert.ConvertType == UnitConvert.EnumConvertType.Unsteady)
            {
                //浮动换算时按参数决定是否换算
                if (isCalStockQty)
                {
                    this.Model.SetValue("FStockActualQty", uconvert.ConvertQtyEx(entity.ActualQty, ""), row);
                }
            }
            if (uconvert1.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                //固定换算时按源单位数量换算
                this.Model.SetValue("FSecActualQty", uconvert1.ConvertQtyEx(entity.ActualQty, ""), row);
            }
            if (uconvert1.ConvertType == UnitConvert.EnumConvertType.Unsteady)
            {
                //浮动换算时按参数决定是否换算
                if (isCalStockQty)
                {
                    this.Model.SetValue("FSecActualQty", uconvert1.ConvertQtyEx(entity.ActualQty, ""), row);
                }
            }
            this.isReValue = false;
        }

        /// <summary>
        /// 更新实发发料数量
        /// </summary>
        /// <param name="dataEntity"></param>
        private void UpdateStockActualQtyQty(DynamicObject dataEntity)
        {
            if (this.isReValue)
                return;

            FeedBillView.Entity entity = (FeedBillView.Entity)dataEntity;
            if (entity.MaterialId_Id == 0)
            {
                return;
            }

            DynamicObject parameter = this.Model.ParameterData;
            bool isCalStockQty = false;
            if (!ObjectUtils.IsNullOrEmpty(parameter))
            {
                isCalStockQty = parameter.GetDynamicObjectItemValue<bool>("IsCalStockQty", false);
            }

            // Three rates are fetched: stock unit to auxiliary unit, stock unit to unit, and unit
            // to auxiliary unit.
            GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs();
            arg.MaterialId = entity.MaterialId_Id;
            arg.MasterId = entity.MaterialId.MsterID;
            arg.SourceUnitId = entity.StockUnitId_Id;//-- 源单位 库存单位
            arg.DestUnitId = entity.SecUnitId_Id;    // -- 目标单位 辅助单位
            UnitConvert uconvert = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, arg);

            arg = new GetUnitConvertRateArgs();
            arg.MaterialId = entity.MaterialId_Id;
            arg.MasterId = entity.MaterialId.MsterID;
            arg.SourceUnitId = entity.StockUnitId_Id;//-- 源单位 库存单位
            arg.DestUnitId = entity.UnitId_Id;       // -- 目标单位 基本单位
            UnitConvert uconvert1 = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, arg);

            arg = new GetUnitConvertRateArgs();
            arg.MaterialId = entity.MaterialId_Id;
            arg.MasterId = entity.MaterialId.MsterID;
            arg.SourceUnitId = entity.UnitId_Id; //-- 源单位 基本单位
            arg.DestUnitId = entity.SecUnitId_Id;   // -- 目标单位 辅助单位
            UnitConvert uconvert2 = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, arg);

            int row = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
            this.isReValue = true;
            // The unit quantity follows the stock quantity only with a fixed rate; a floating rate
            // never updates it here.
            if (uconvert1.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                //固定换算时按源单位数量换算
                this.Model.SetValue("FActualQty", uconvert1.ConvertQtyEx(entity.StockActualQty, ""), row);
            }
            if (uconvert.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.Model.SetValue("FSecActualQty", uconvert.ConvertQtyEx(entity.StockActualQty, ""), row);
            }
            if (uconvert.ConvertType == UnitConvert.EnumConvertType.Unsteady)
            {
                //浮动换算时按参数决定是否换算
                if (isCalStockQty)
                {
                    this.Model.SetValue("FSecActualQty", uconvert.ConvertQtyEx(entity.StockActualQty, ""), row);
                }
            }
            // This write comes last. With a fixed unit-to-auxiliary rate, the auxiliary quantity
            // is taken from the row's ActualQty and replaces the value converted from the stock
            // quantity above.
            if (uconvert2.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.Model.SetValue("FSecActualQty", uconvert2.ConvertQtyEx(entity.ActualQty, ""), row);
            }
            this.isReValue = false;
        }

        /// <summary>
        /// 更新实发辅助数量
        /// </summary>
        /// <param name="dataEntity"></param>
        private void UpdateSecActualQtyQty(DynamicObject dataEntity)
        {
            if (this.isReValue)
                return;

            FeedBillView.Entity entity = (FeedBillView.Entity)dataEntity;
            if (entity.MaterialId_Id == 0)
            {
                return;
            }

            // An auxiliary change converts to the unit quantity and the stock quantity with fixed
            // rates only. The IsCalStockQty parameter is not consulted here.
            GetUnitConvertRateArgs arg = new GetUnitConvertRateArgs();
            arg.MaterialId = entity.MaterialId_Id;
            arg.MasterId = entity.MaterialId.MsterID;
            arg.SourceUnitId = entity.SecUnitId_Id;//辅助
            arg.DestUnitId = entity.UnitId_Id; //-- 目标单位 基本单位
            UnitConvert uconvert = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, arg);

            arg = new GetUnitConvertRateArgs();
            arg.MaterialId = entity.MaterialId_Id;
            arg.MasterId = entity.MaterialId.MsterID;
            arg.SourceUnitId = entity.SecUnitId_Id;//-- 源单位 辅助
            arg.DestUnitId = entity.StockUnitId_Id;//-- 目标单位 库存单位
            UnitConvert uconvert1 = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, arg);

            int row = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
            this.isReValue = true;
            if (uconvert.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                //固定换算时按源单位数量换算
                this.Model.SetValue("FActualQty", uconvert.ConvertQtyEx(entity.SecActualQty, ""), row);
            }
            if (uconvert1.ConvertType == UnitConvert.EnumConvertType.Steady)
            {
                this.Model.SetValue("FStockActualQty", uconvert1.ConvertQtyEx(entity.SecActualQty, ""), row);
            }
            this.isReValue = false;
        }
        #endregion

        #region 控制平台字段支持
        /// <summary>
        /// 获取货主类型字段
        /// </summary>
        /// <returns></returns>
        protected override string GetOwnTypeFieldKey()
        {
            // Names the owner type field for the inherited owner and VMI handling.
            return "FOwnerTypeId";
        }

        /// <summary>
        /// 获取货主字段
        /// </summary>
        /// <returns></returns>
        protected override string GetOwnIdFieldKey()
        {
            // Names the owner field; OnInitialize watches the same key to trigger SetVMIByOwnerId.
            return "FOwnerId";
        }

        /// <summary>
        /// 获取VMI业务字段
        /// </summary>
        /// <returns></returns>
        protected override string GetVMIFieldKey()
        {
            // Names the VMI business field of the rows for the inherited handling.
            return "FEntryVmiBusiness";
        }
        /// <summary>
        /// 获取单据体实体标识
        /// </summary>
        /// <returns></returns>
        protected override string GetEntityFieldKey()
        {
            // Names the entity whose rows the owner, owner type and VMI fields above belong to.
            return "FEntity";
        }
        #endregion
    }
}
