/*
 * Drives a form page of production-order bill-type parameters. It fills option lists and default
 * values when the page loads, then sets which fields are editable or locked as values change.
 * BeforeBindData builds the receive-type and backflush-return option lists from service items and
 * fills empty fields with defaults. AfterBindData runs InitUI, picks the first receive type when
 * none is set and applies locks taken from the parent bill. DataChanged reacts to edits through
 * the Change* helpers, and BeforeUpdateValue rejects clearing a control item while its intensity
 * is above 1. The two list fields are filled by the Bind methods and read later to pick defaults,
 * so those Bind calls must run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单单据类型特性参数
    /// </summary>
    [Description("生产订单单据类型特性参数")]
    public class MoBillTypeParaSettingEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 批量发料方式选项集合
        /// </summary>
        private List<EnumItem> receiveTypes { get; set; }

        /// <summary>
        /// 倒冲领料方式选项集合
        /// </summary>
        private List<EnumItem> bfReturnTypes { get; set; }

        /// <summary>
        /// 界面数据加载前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // The two option-list binders run before the default assignment below, because that
            // assignment and AfterBindData read the receiveTypes and bfReturnTypes lists they
            // fill.
            this.BindFReceiveType();
            this.BindFBFReturnType();
            // Each of these fills a field only when it is empty, so values already saved on the
            // bill are kept.
            this.BinPpBomType();
            this.BinPickMtrlCountType();
            this.BinReportBackFlush();
            this.BindPPBomControl();
            this.BindBackFlush();

            // 如果没有倒冲领料方式，赋值默认第一条
            if (MFGBillUtil.GetValue<object>(this.View.Model, "FDefaultBFReturn")
                 .IsNullOrEmptyOrWhiteSpace() && this.bfReturnTypes != null
                 && this.bfReturnTypes.Count > 0)
            {
                // The list is non-null only when the binder found at least one item with a
                // non-blank id, so FirstOrDefault cannot return null here; with no list the field
                // stays empty.
                this.View.Model.SetValue(
                     "FDefaultBFReturn", this.bfReturnTypes.FirstOrDefault().EnumId);
            }
        }

        /// <summary>
        /// 界面数据加载后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.InitUI();

            // 如果没有批量发料方式，赋值默认第一条
            if (MFGBillUtil.GetValue<object>(this.View.Model, "FReceiveType") == null
                 && this.receiveTypes != null && this.receiveTypes.Count > 0)
            {
                // Unlike the backflush-return default, this one is checked against null only, and
                // the value is set by item id with row index -1 for a header field.
                this.View.Model.SetItemValueByID(
                     "FReceiveType", this.receiveTypes.FirstOrDefault().EnumId, -1);
            }

            // Because this reset comes after InitUI and the default assignments above, those
            // filled-in values are not treated as user edits either.
            this.View.Model.DataChanged = false; // 表单样式调整事件导致的DataChanged变为了True

            // Only when the page is opened from a parent bill-type form: its Number and
            // DocumentStatus decide the locks below.
            if (this.View.ParentFormView != null)
            {
                DynamicObject model = this.View.ParentFormView.Model.DataObject;
                // Only the SCDD06_SYS type gets FIsEntrust disabled under the "locked" key.
                if ("SCDD06_SYS".Equals(model["Number"]))
                {
                    this.View.StyleManager.SetEnabled("FIsEntrust", "locked", false);
                }
                if ("SCDD03_SYS".Equals(model["Number"]) ||
                    "SCDD04_SYS".Equals(model["Number"]) ||
                    "SCDD05_SYS".Equals(model["Number"]) ||
                    "SCDD06_SYS".Equals(model["Number"]))
                {
                    // 部分系统预置单据类型不允许设置
                    this.View.StyleManager.SetEnabled("FMoRptConfirmSN", "locked", false);
                }
                else
                {
                    // Other bill types get FMoRptConfirmSN enabled again explicitly, so a state
                    // left from an earlier load does not carry over.
                    this.View.StyleManager.SetEnabled("FMoRptConfirmSN", "locked", true);
                }

                // 单据状态为B或C时锁定入库相关字段
                if ("B".Equals(model["DocumentStatus"]) || "C".Equals(model["DocumentStatus"]))
                {
                    // This runs after InitUI, so for statuses B and C it replaces the lock state
                    // InitUI gave these four fields from FIsAutoFinish.
                    this.View.LockField("FMainStkInQtyToLL", false);
                    this.View.LockField("FRelateStkInQtyToLL", false);
                    this.View.LockField("FMainStkQuaInQtyToLL", false);
                    this.View.LockField("FRelateStkQuaInQtyToLL", false);
                }
            }

            if (this.Context.IsStandardEdition())
            {
                // On the standard edition this field is hidden by FormUtils.
                FormUtils.StdHideField(this.View, "FIsAuditPBomSmtWhenRelease");
            }
        }

        /// <summary>
        /// 绑定批量发料方式
        /// </summary>
        private void BindFReceiveType()
        {
            // The page's own receive-type field; if it is not a BillTypeField, nothing is bound
            // and receiveTypes stays null.
            BillTypeField fReceiveType =
                 this.View.BusinessInfo.GetField("FReceiveType") as BillTypeField;

            // 获取单据类型选项名称集合
            var lstItem = PRDSystemParaServiceHelper.GetFReceiveTypeItems(
                 this.View.Context, "PRD_PickMtrl", "FCANBEBACKFLUSHPICK", "True",
                 "PickMtrlBillTypeParaSetting");

            // 过滤单据类型显示
            if (fReceiveType != null && !ListUtils.IsEmpty(lstItem))
            {
                // Loads the PRD_PickMtrl form metadata to get the complete bill-type list of its
                // first BillTypeField.
                FormMetadata billTypeForm =
                     (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_PickMtrl", true);
                BusinessInfo bll = billTypeForm.BusinessInfo;
                BillTypeField field =
                     bll.GetFieldList()
                        .FirstOrDefault(p => p is BillTypeField) as BillTypeField;
                if (field == null || field.BillTypeInfo == null)
                {
                    // An early return leaves receiveTypes null, so AfterBindData assigns no
                    // default receive type.
                    return;
                }

                // Keeps only bill types whose Id is among the service items and whose
                // DocumentStatus is "C". For example, service ids {A, B} against metadata A(C),
                // B(A), X(C) keep only A.
                fReceiveType.BillTypeInfo =
                     field.BillTypeInfo.Where<DynamicObject>(w =>
                     lstItem.Select(s => s.EnumId).Contains(w["Id"]) &&
                     w.GetDynamicObjectItemValue<string>("DocumentStatus", null) == "C")
                     .ToList();
                var receiveTypeEditor =
                     this.View.GetFieldEditor<ComboFieldEditor>(fReceiveType.Key, -1);
                this.receiveTypes = new List<EnumItem>();
                // The enum list is built from the filtered BillTypeInfo set just above, so it
                // contains only the bill types kept there.
                this.receiveTypes = fReceiveType.BuildEnumList(true).ToList();
                // The editor shows the same list that is stored in receiveTypes, so the default
                // chosen in AfterBindData is the first item shown.
                receiveTypeEditor.SetComboItems(receiveTypes);
            }
        }

        /// <summary>
        /// 绑定倒冲领料方式
        /// </summary>
        private void BindFBFReturnType()
        {
            ComboField fBFReturnType =
                 this.View.BusinessInfo.GetField("FDefaultBFReturn") as ComboField;
            // The same service call as the receive types, here for PRD_ReturnMtrl bill types that
            // have FCanBeBackFlush true.
            List<EnumItem> lstItem = PRDSystemParaServiceHelper.GetFReceiveTypeItems(
                 this.View.Context, "PRD_ReturnMtrl", "FCanBeBackFlush", "True",
                 "RetBillTypeParaSetting");

            if (fBFReturnType != null && !lstItem.IsEmpty())
            {
                // Blank ids are dropped so that the default set in BeforeBindData never takes an
                // empty EnumId.
                lstItem = lstItem.Where(x => !x.EnumId.IsNullOrEmptyOrWhiteSpace()).ToList();

                if (lstItem.IsEmpty())
                {
                    // If every id was blank, the editor keeps its existing items and bfReturnTypes
                    // stays unset.
                    return;
                }

                var bfReturnTypeEditor =
                     this.View.GetFieldEditor<ComboFieldEditor>(fBFReturnType.Key, -1);
                bfReturnTypeEditor.SetComboItems(lstItem);
                this.bfReturnTypes = lstItem;
            }
        }

        /// <summary>
        /// 绑定生产BOM类型
        /// </summary>
        private void BinPpBomType()
        {
            // The BOM type is derived from FProductType when it is empty. Product type "1" gives
            // "1", and any other value, null included, gives "2".
            string fProductType =
                 MFGBillUtil.GetValue<string>(this.View.Model, "FProductType", -1, null);
            string fbomType = MFGBillUtil.GetValue<string>(this.View.Model, "FPPBOMType");
            if (fbomType.IsNullOrEmptyOrWhiteSpace())
            {
                fbomType = fProductType == "1" ? "1" : "2";
                this.View.Model.SetValue("FPPBOMType", fbomType);
            }
        }

        /// <summary>
        /// 绑定倒冲领料算法
        /// </summary>
        private void BinPickMtrlCountType()
        {
            // An empty backflush pick algorithm defaults to "1".
            string fmethod = MFGBillUtil.GetValue<string>(this.View.Model, "FPickMtrlCbo");
            if (fmethod.IsNullOrEmptyOrWhiteSpace())
            {
                fmethod = "1";
                this.View.Model.SetValue("FPickMtrlCbo", fmethod);
            }
        }

        /// <summary>
        /// 绑定报告返冲方式
        /// </summary>
        private void BinReportBackFlush()
        {
            // An empty report backflush mode defaults to "1".
            string flush = MFGBillUtil.GetValue<string>(this.View.Model, "FReportBackFlush");
            if (flush.IsNullOrEmptyOrWhiteSpace())
            {
                flush = "1";
                this.View.Model.SetValue("FReportBackFlush", flush);
            }
        }

        /// <summary>
        /// 绑定BOM控制码
        /// </summary>
        private void BindPPBomControl()
        {
            // When the BOM control code is empty it copies FControlIntensity. This runs before
            // InitUI can default that intensity to 1, so if both are empty the copy is empty too.
            string FPPBomSmt = MFGBillUtil.GetValue<string>(this.View.Model, "FPPBOMControl");

            if (FPPBomSmt.IsNullOrEmptyOrWhiteSpace())
            {
                string FControlIntensity =
                     MFGBillUtil.GetValue<string>(this.View.Model, "FControlIntensity");
                this.View.Model.SetValue("FPPBOMControl", FControlIntensity);
            }
        }

        /// <summary>
        /// Defaults FGENEPICKMTRLTIME to "2" and FAuditControlIntensity to "1". InitUI calls
        /// InitControlItem only for the two release intensities, so the audit control item's
        /// enabled state changes only through DataChanged.
        /// </summary>
        private void BindBackFlush()
        {
            string FGENEPICKMTRLTIME =
                 MFGBillUtil.GetValue<string>(this.View.Model, "FGENEPICKMTRLTIME");
            if (FGENEPICKMTRLTIME.IsNullOrEmptyOrWhiteSpace())
            {
                this.View.Model.SetValue("FGENEPICKMTRLTIME", "2");
            }

            // 审核控制强度为空时赋默认值
            string FAuditControlIntensity =
                 MFGBillUtil.GetValue<string>(this.View.Model, "FAuditControlIntensity");
            if (FAuditControlIntensity.IsNullOrEmptyOrWhiteSpace())
            {
                this.View.Model.SetValue("FAuditControlIntensity", "1");
            }
        }

        /// <summary>
        /// 值改变事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // This runs on every field change before the key switch: when HasSavedAutoGetRouting
            // reads 0, FHasSavedAutoGetRouting is set to "1".
            int valueInit =
                 MFGBillUtil.GetValue<int>(this.View.Model, "HasSavedAutoGetRouting", -1);
            if (valueInit == 0)
            {
                this.View.Model.SetValue("FHasSavedAutoGetRouting", "1");
            }
            // Each case reads values from the model, which already holds e.NewValue, so the
            // helpers see the new value.
            switch (e.Key)
            {
                case "FControlIntensity":

                    // 生产订单下达强度选择为不控制时，控制项赋值0，且控制项不可编辑，否则控制项可编辑
                    this.ChangeControlItem("FControlIntensity", "FControlItem");
                    break;
                case "FControlIntensity1":

                    // 生产订单下达强度选择为不控制时，控制项赋值0，且控制项不可编辑，否则控制项可编辑
                    this.ChangeControlItem("FControlIntensity1", "FControlItem1");
                    break;
                case "FAuditControlIntensity":

                    // 审核控制强度选择为不控制时，控制项赋值0，且控制项不可编辑，否则控制项可编辑
                    this.ChangeControlItem("FAuditControlIntensity", "FAuditControlItem");
                    break;
                case "FIsAutoFinish":

                    // 自动完工字段选择为是时锁住工序完工入库数量和关联入库数量
                    this.ChangeMoAutoFinish();
                    break;
                case "FIsReleaseWhenApprove":

                    // 是否审核时自动下达将变更为是时锁住计划BOM审核即下达
                    this.ChangeReleaseWhenApproveItem();
                    break;
                case "FIsProcessTrack":
                    // This runs first, so ticking process tracking also sets FAutoGetRouting to 1
                    // and the full routing scope.
                    this.ChangeAutoGetRouting();

                    // 勾选过程跟踪时扣减时间赋值为1且不可编辑
                    if (Convert.ToBoolean(e.NewValue))
                    {
                        // Ticking sets the deduction time to "1". Unticking only re-enables the
                        // control and leaves the value as it is.
                        this.View.Model.SetValue("FDecuctionTime", "1");
                    }
                    this.View.GetControl("FDecuctionTime").Enabled =
                         !Convert.ToBoolean(e.NewValue);
                    break;
                case "FAutoGetRouting":

                    // 获取时机选择自动获取时获取范围设为全部
                    if (Convert.ToInt32(e.NewValue) == 1)
                    {
                        // Only the value 1 sets the scope to all four codes; other values leave
                        // FRoutingGetScope as it is.
                        this.View.Model.SetValue("FRoutingGetScope", "A,B,C,D");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 值改变前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // The check runs before the new value is stored, so setting e.Cancel keeps the old
            // value.
            switch (e.Key)
            {
                case "FControlItem":
                case "FControlItem1":

                    // 控制强度不为不控制时,控制项必选
                    int fControlIntensity =
                         MFGBillUtil.GetValue<int>(
                              this.View.Model, e.Key == "FControlItem" ? "FControlIntensity" : "FControlIntensity1",
                              -1);
                    // Intensity 1 or lower, including the -1 returned when nothing is read, allows
                    // any control item.
                    if (fControlIntensity <= 1)
                    {
                        break;
                    }
                    // Null, an empty string or 0 all count as no item. For example, with intensity
                    // 2, clearing FControlItem to 0 is cancelled and the message is shown.
                    if (e.Value == null || e.Value.ToString().Length <= 0 ||
                         Convert.ToInt32(e.Value) == 0)
                    {
                        e.Cancel = true;
                        this.View.ShowMessage(
                             ResManager.LoadKDString("控制强度不为不控制时,控制项必选!", "015078000002397",
                                  SubSystemType.MFG, new object[0]));
                        return;
                    }
                    break;
                case "FAuditControlItem":

                    // 审核控制强度不为不控制时,控制项必选
                    int FAuditControlIntensity = MFGBillUtil.GetValue<int>(
                         this.View.Model, "FAuditControlIntensity", -1);
                    // The same rule as the release control items, keyed on the audit intensity.
                    if (FAuditControlIntensity > 1)
                    {
                        if (e.Value == null || e.Value.ToString().Length <= 0 ||
                             Convert.ToInt32(e.Value) == 0)
                        {
                            e.Cancel = true;
                            this.View.ShowMessage(
                                 "审核控制强度不为不控制时,控制项必选!");
                            return;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitUI()
        {
            // 各字段为必填字段，无值则赋予默认值
            int fBackFlushTime =
                 MFGBillUtil.GetValue<int>(this.View.Model, "FBackFlushTime", -1);
            // Any value below 2, for example 0 or 1, is replaced by 3. Both the model and the
            // combo editor are set so that the display matches.
            if (fBackFlushTime < 2)
            {
                this.View.Model.SetValue("FBackFlushTime", 3);
                this.View.GetControl<ComboFieldEditor>("FBackFlushTime").SetValue(3);
            }

            int fBackFlushMode =
                 MFGBillUtil.GetValue<int>(this.View.Model, "FBackFlushMode", -1);
            // Backflush mode values below 1 become 1.
            if (fBackFlushMode < 1)
            {
                this.View.Model.SetValue("FBackFlushMode", 1);
                this.View.GetControl<ComboFieldEditor>("FBackFlushMode").SetValue(1);
            }

            int fDecuctionTime =
                 MFGBillUtil.GetValue<int>(this.View.Model, "FDecuctionTime", -1);
            // Deduction time values below 1 become 1.
            if (fDecuctionTime < 1)
            {
                this.View.Model.SetValue("FDecuctionTime", 1);
                this.View.GetControl<ComboFieldEditor>("FDecuctionTime").SetValue(1);
            }

            // 初始化控制项
            this.InitControlItem("FControlIntensity", "FControlItem");
            // The same initialisation for the second intensity and item pair.
            this.InitControlItem("FControlIntensity1", "FControlItem1");

            // 自动完工锁定工序入库数量和关联入库数量
            if (MFGBillUtil.GetValue<int>(
                 this.View.Model, "FIsAutoFinish", -1) == 1)
            {
                // FMainStkInQtyToLL gets true only while the FControlIntensity editor is enabled;
                // the other three fields get it unconditionally.
                if (this.View.GetControl<ComboFieldEditor>("FControlIntensity").Enabled)
                {
                    this.View.LockField("FMainStkInQtyToLL", true);
                }

                this.View.LockField("FRelateStkInQtyToLL", true);
                this.View.LockField("FMainStkQuaInQtyToLL", true);
                this.View.LockField("FRelateStkQuaInQtyToLL", true);
            }
            else
            {
                this.View.LockField("FMainStkInQtyToLL", false);
                this.View.LockField("FRelateStkInQtyToLL", false);
                this.View.LockField("FMainStkQuaInQtyToLL", false);
                this.View.LockField("FRelateStkQuaInQtyToLL", false);
            }

            // 审核时自动下达时锁定计划BOM审核即下达
            if (MFGBillUtil.GetValue<int>(
                 this.View.Model, "FIsReleaseWhenApprove", -1) == 1)
            {
                // Auto-release on approval gives FIsAuitPPBOMWhenRelease the same false argument
                // that ChangeReleaseWhenApproveItem uses.
                this.View.LockField("FIsAuitPPBOMWhenRelease", false);
            }
            else
            {
                // Otherwise the field is set with true only while the FControlIntensity editor is
                // enabled.
                if (this.View.GetControl<ComboFieldEditor>("FControlIntensity").Enabled)
                {
                    this.View.LockField("FIsAuitPPBOMWhenRelease", true);
                }
            }
        }

        /// <summary>
        /// 初始化控制项
        /// </summary>
        private void InitControlItem(string KEY_FControlIntensity, string KEY_FControlItem)
        {
            // 为空时默认为为单据保存进行赋值
            int fControlIntensity =
                 MFGBillUtil.GetValue<int>(this.View.Model, KEY_FControlIntensity, -1);
            // An intensity below 1 is set to 1 and its item to 0 with the editor disabled. An
            // intensity of exactly 1 that was already saved goes to the else branch instead, where
            // the item is enabled if the intensity editor is enabled.
            if (fControlIntensity < 1)
            {
                this.View.Model.SetValue(KEY_FControlIntensity, 1);
                this.View.GetControl<ComboFieldEditor>(KEY_FControlIntensity).SetValue(1);
                this.View.Model.SetValue(KEY_FControlItem, 0);
                this.View.GetControl<ComboFieldEditor>(KEY_FControlItem).Enabled = false;
            }
            else
            {
                // The item is enabled only while its intensity editor is enabled, so a locked
                // intensity keeps its item disabled.
                if (this.View.GetControl<ComboFieldEditor>(KEY_FControlIntensity).Enabled)
                {
                    this.View.GetControl<ComboFieldEditor>(KEY_FControlItem).Enabled = true;
                }
            }
        }

        /// <summary>
        /// 控制强度不为不控制时,控制项勾选，否则取消
        /// </summary>
        private void ChangeControlItem(string KEY_FControlIntensity, string KEY_FControlItem)
        {
            int fControlIntensity =
                 MFGBillUtil.GetValue<int>(this.View.Model, KEY_FControlIntensity, -1);
            // Above 1 the item becomes editable, and an item of 0 is filled with 1.
            if (fControlIntensity > 1)
            {
                this.View.GetControl<ComboFieldEditor>(KEY_FControlItem).Enabled = true;
                if (MFGBillUtil.GetValue<int>(this.View.Model, KEY_FControlItem, -1) == 0)
                {
                    this.View.Model.SetValue(KEY_FControlItem, 1);
                    this.View.GetControl<ComboFieldEditor>(KEY_FControlItem).SetValue(1);
                    // For the audit pair the 1 just written is overwritten with 3.
                    if (KEY_FControlItem == "FAuditControlItem")
                    {
                        // 审核控制项默认赋值为3
                        this.View.Model.SetValue(KEY_FControlItem, 3);
                        this.View.GetControl<ComboFieldEditor>(KEY_FControlItem).SetValue(3);
                    }
                }
            }
            else if (fControlIntensity == 1)
            {
                // At exactly 1 the item is cleared to 0 and disabled. Values below 1 fall through
                // and change nothing.
                this.View.Model.SetValue(KEY_FControlItem, 0);
                this.View.GetControl<ComboFieldEditor>(KEY_FControlItem).SetValue(0);
                this.View.GetControl<ComboFieldEditor>(KEY_FControlItem).Enabled = false;
            }
        }

        /// <summary>
        /// 自动完工字段选择为是时锁住工序完工入库数量和关联入库数量
        /// </summary>
        private void ChangeMoAutoFinish()
        {
            // Unlike InitUI, this also passes true for FMainStkInQtyToLL whatever the state of the
            // FControlIntensity editor.
            if (MFGBillUtil.GetValue<int>(
                 this.View.Model, "FIsAutoFinish", -1) == 1)
            {
                this.View.LockField("FMainStkInQtyToLL", true);
                this.View.LockField("FRelateStkInQtyToLL", true);
                this.View.LockField("FMainStkQuaInQtyToLL", true);
                this.View.LockField("FRelateStkQuaInQtyToLL", true);
            }
            else
            {
                this.View.LockField("FMainStkInQtyToLL", false);
                this.View.LockField("FRelateStkInQtyToLL", false);
                this.View.LockField("FMainStkQuaInQtyToLL", false);
                this.View.LockField("FRelateStkQuaInQtyToLL", false);
            }
        }

        /// <summary>
        /// 是否审核时自动下达将变更为是时锁住计划BOM审核即下达字段
        /// </summary>
        private void ChangeReleaseWhenApproveItem()
        {
            if (MFGBillUtil.GetValue<int>(
                 this.View.Model, "FIsReleaseWhenApprove", -1) == 1)
            {
                // Turning auto-release on also sets FIsAuitPPBOMWhenRelease to 1. Turning it off
                // changes only the lock argument and keeps the value.
                this.View.Model.SetValue("FIsAuitPPBOMWhenRelease", 1);
                this.View.LockField("FIsAuitPPBOMWhenRelease", false);
            }
            else
            {
                this.View.LockField("FIsAuitPPBOMWhenRelease", true);
            }
        }

        /// <summary>
        /// Acts only when process tracking is ticked; unticking leaves FAutoGetRouting and the
        /// scope as they were.
        /// </summary>
        private void ChangeAutoGetRouting()
        {
            // 勾选过程跟踪时设置赋值获取时机自动获取，并设置范围为全部
            if (MFGBillUtil.GetValue<int>(this.View.Model, "FIsProcessTrack", -1) == 1)
            {
                this.View.Model.SetValue("FAutoGetRouting", 1);
                // The same "A,B,C,D" scope that DataChanged writes when FAutoGetRouting is set to
                // 1 directly.
                this.View.Model.SetValue("FRoutingGetScope", "A,B,C,D");
            }
        }
    }
}
