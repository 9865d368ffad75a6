/*
 * Drives the exception-message adjustment filter form, limiting its combos, defaulting its MRP
 * compute bill and query objects, and syncing FComputeId with FMrpBillNo. When the parent view's
 * session carries "FormInputParam", that scheme id is forced as the selected tree node. After
 * binding, the form writes its filter parameter into the parent session as "returnData" and closes
 * itself, so the parent gets a filter without user interaction. OpenSelectSechemeId is the state
 * shared between the scheme-selection, node-click and after-bind events, and it is cleared once
 * used. Otherwise the form behaves as an interactive filter, with a custom lookup for the MRP bill
 * field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.ExpMsgAdjust
{
    /// <summary> 例外信息调整 - 过滤 </summary>
    [Description("例外信息调整 - 过滤")]
    public class ExpMsgAdjustFilter : BaseControlFilter
    {
        /// <summary> 需要打开的方案标识 </summary>
        protected string OpenSelectSechemeId
        {
            get;
            set;
        }

        /// <summary>
        /// 事件 - 界面初始化后触发
        /// </summary>
        public override void OnInitialize(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Registers SetComputeId to run whenever FMrpBillNo changes on the header, so a typed
            // or picked bill number always refreshes FComputeId.
            this.View.RuleContainer.AddPluginRule(
            "FBillHead",
            Kingdee.BOS.Core.DependencyRules.RaiseEventType.ValueChanged,
            new Action<Kingdee.BOS.Core.DependencyRules.BOSActionExecuteContext>(this.SetComputeId),
            new string[] {
                "FMrpBillNo"
            });
        }

        /// <summary>
        /// 初始化默认值（单据不能为空）
        /// 执行时机:在业务对象初始化后直接触发一次,该动作在OnCreateModelData后执行
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Defaults are set before the status combos are narrowed. All three run once the model
            // already exists.
            this.InitDefaultValue();
            this.InitMOStutusItems();
            this.InitWOStutusItems();

        }

        /// <summary>
        /// 在选择方案之前
        /// 执行时机:选择方案时，树型单据节点改变后触发
        /// </summary>
        public override void FireBeforeSelectTreeNodeScheme(TreeNodeArgs e)
        {
            base.FireBeforeSelectTreeNodeScheme(e);
            // The scheme id is taken only when the parent view exists and its session holds a
            // non-empty "FormInputParam". Otherwise any value already stored in
            // OpenSelectSechemeId is kept.
            if (!ObjectUtils.IsNullOrEmpty(this.View.ParentFormView) &&
                    this.View.ParentFormView.Session.TryGetValue("FormInputParam", out object value) &&
                    !ObjectUtils.IsNullOrEmpty(value))
            {
                this.OpenSelectSechemeId = Convert.ToString(value);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                // Overrides the node the framework would select, so the requested scheme opens
                // instead of the user's usual one.
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string> { OpenSelectSechemeId };
            }
        }

        /// <summary>
        /// 事件 - 单据列表节点被点击后触发
        /// 执行时机: 在选择某一节点时除了调用方法TreeNodeClick，
        /// 另外还会调用方法OnBeforeTreeNodeClick以及OnAfterTreeNodeClick方法， 
        /// 这两个方法仅仅是从客户端回调服务端相应的方法，
        /// 插件可以根据此方法中传进的TreeNode判断是否是添加新方案的分组点击或者常用方案分组的点击
        /// </summary>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // FChkScheme is checked when a scheme was requested by the parent, or when the clicked
            // node is the user's saved next-entry scheme for this form. In every other case it is
            // unchecked.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string> { OpenSelectSechemeId };
                this.View.Model.SetValue("FChkScheme", true);
            }
            else
            {
                // A blank saved scheme id never matches, so FChkScheme becomes false.
                string schemeId = UserParamterServiceHelper.GetNextEntrySchemeId(this.Context, "PLN_ExpMsgAdjust");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(schemeId) && e.NodeId == schemeId)
                {
                    this.View.Model.SetValue("FChkScheme", true);
                }
                else
                {
                    this.View.Model.SetValue("FChkScheme", false);
                }
            }
        }

        /// <summary>
        /// 在绑定数据之后
        /// 执行时机:执行完绑定数据之后执行该操作
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 例外类型列表过滤
            this.SetExpTypes();

            // 设置组织默认值
            if (this.Context.IsStandardEdition())
            {
                // Under the standard edition, FOrgIds defaults to the current organization only
                // when it holds no value, and it is then locked through FormUtils.StdLockField.
                if (MFGBillUtil.GetValue<string>(this.View.Model, "FOrgIds") == null)
                {
                    this.View.Model.SetValue("FOrgIds", this.Context.CurrentOrganizationInfo.ID);
                }

                FormUtils.StdLockField(this.View, "FOrgIds");
            }
            var mInitWidthGrid = this.View.GetControl<FieldShowHide>("FFieldShowHideSet");
            // The field show/hide grid keeps only the visibility settings. The up/down buttons and
            // the width column are hidden.
            mInitWidthGrid.SetUpDownButtonVisible(false);
            mInitWidthGrid.SetWidthColumnVisible(false);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                // This branch runs only for a parent-requested scheme: the bound scheme's filter
                // parameter becomes "returnData" in the parent session.
                var filterInfo = ((ICommonFilterModelService)Model).GetFilterParameter();
                if (View.ParentFormView != null)
                {
                    View.ParentFormView.Session["returnData"] = filterInfo;
                }
                // The id is cleared before closing so that later events on this view do not repeat
                // the hand-off.
                OpenSelectSechemeId = string.Empty;
                View.Close();
            }
        }

        /// <summary>
        /// 基础资料F7选择前
        /// 执行时机:点击基础资料字段的F7按钮弹出F7选择窗口之前触发
        /// </summary>
        /// <param name="e">事件参数</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case ("FQueryObject"):
                    // 标准版去除"需求直接结果表"的选项
                    if (this.Context.IsStandardEdition())
                    {
                        // Under the standard edition, the query-object list excludes
                        // PLN_REQUIREMENTORDER, and this is ANDed onto any existing filter.
                        e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, " FID <> 'PLN_REQUIREMENTORDER' ", "AND");
                    }
                    return;
                case "FMrpBillNo":  // 列表过滤
                    // Cancels the standard F7 window and opens the custom compute-bill lookup
                    // instead. Calls from this class bind to the private ShowMrpBilllist below.
                    e.Cancel = true;
                    this.ShowMrpBilllist("FMrpBillNo", "FComputeId");
                    return;
                case "FOrgIds":
                    bool isEnabledForbidOrgQuery = MFGServiceHelper.IsEnabledForbidOrgQuery(Context);
                    if (isEnabledForbidOrgQuery)
                    {
                        // When the forbid-org query option is on, the F7 list for organizations is
                        // opened with IsShowUsed off.
                        e.IsShowUsed = false;
                    }
                    return;
            }
        }

        #region Private
        /// <summary>
        /// MRP计算单
        /// </summary>
        private void InitDefaultValue()
        {
            // Both defaults apply only to the scheme named "DEFAULT SCHEME" (the test ignores
            // case).
            if (((ICommonFilterModelService)this.Model).SchemeEntity.Name.ToUpperInvariant() != "DEFAULT SCHEME") return;
            // 默认MRP计算单，取最新结果
            var  mrpBillNo = MFGBillUtil.GetValue<string>(this.Model, "FMrpBillNo", -1, string.Empty);
            if (string.IsNullOrWhiteSpace(mrpBillNo))
            {
                // Only the first entry of the latest-result dictionary is used. Its key becomes
                // FComputeId and its value becomes FMrpBillNo.
                Dictionary<string, string> latestMrpResult = MrpComputeServiceHelper.GetLatestMrpResultId(this.View.Context);
                if (!ListUtils.IsEmpty(latestMrpResult))
                {
                    KeyValuePair<string, string> latest = latestMrpResult.FirstOrDefault();
                    this.Model.SetValue("FMrpBillNo", latest.Value);
                    this.Model.SetValue("FComputeId", latest.Key);
                }
            }
            // The query objects are reset to these five forms on the default scheme even when a
            // bill number is already present.
            List<String> queryObjects = new List<string>() { "PRD_MO", "PLN_PLANORDER", "PUR_Requisition", "SUB_SUBREQORDER", "PUR_PurchaseOrder" };
            this.View.Model.SetValue("FQueryObject", queryObjects);
        }

        private void SetComputeId(BOSActionExecuteContext obj)
        {
            string computeId = string.Empty;
            // A blank bill number clears FComputeId to an empty string instead of keeping a stale
            // id.
            string mrpBillNo = (string)MFGBillUtil.GetValue<string>(this.Model, "FMrpBillNo");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpBillNo))
            {
                computeId = MrpComputeServiceHelper.GetMrpComputeIdByBillNo(this.View.Context, mrpBillNo);
            }
            this.Model.SetValue("FComputeId", computeId);
        }

        /// <summary> 设置例外类型允许选择列表 </summary>
        protected virtual void SetExpTypes()
        {
            // Only these exception-type codes are offered. Any other code in the field's enum is
            // dropped from the combo.
            var disExpTypeCodes = new HashSet<string>
            {
                "10", "11", "15", "16",
                "21",
                "20"
            };
            MulComboField mulComboField = this.View.BusinessInfo.GetField("FExceptionType") as MulComboField;
            var enumObject = mulComboField.EnumObject;
            // Items are sorted by Seq before filtering, so the combo keeps the enum's own order
            // and not the order of the set above.
            var items = enumObject.GetDynamicValue<DynamicObjectCollection>("Items", null).OrderBy(g => g.GetDynamicValue<int>("Seq", 0)).ToList();
            var enumItems = items.Where(w => disExpTypeCodes.Contains(w.GetDynamicValue<string>("Value", null))).ToList();
            var comboItems = new List<EnumItem>();
            foreach (var item in enumItems)
            {
                comboItems.Add(new EnumItem()
                {
                    Value = item.GetDynamicValue<string>("Value", null),
                    Caption = item.GetDynamicValue<LocaleValue>("Caption", null),
                    Seq = item.GetDynamicValue<int>("Seq", 0)
                });
            }
            var mulCombo = this.View.GetControl<ComboFieldEditor>("FExceptionType");
            mulCombo.SetComboItems(comboItems);
        }

        #region PLN列表数据过滤
        /// <summary>
        /// 弹出MRP计算清单
        /// </summary>
        private void ShowMrpBilllist(string computeNoKey, string computeIdKey)
        {
            // Builds the same condition as the base class lookup, then shows a single-select
            // compute-bill list. The picked bill number and primary key are written to the two
            // given fields.
            var subOrgSql = " AND FIsSimCal='0' ";
            var dynamicFilter = string.Format(" FStatus='3' AND FPlanSchemaId>0 {0} ", subOrgSql);
            var showParameter = new ListShowParameter();
            showParameter.FormId = "PLN_MRPCALCBILL";
            if (!string.IsNullOrWhiteSpace(dynamicFilter))
            {
                showParameter.ListFilterParameter.Filter = dynamicFilter;
            }

            showParameter.ListType = 3;
            showParameter.IsShowApproved = false;
            showParameter.IsShowUsed = false;
            showParameter.MultiSelect = false;
            showParameter.IsLookUp = true;
            showParameter.IsIsolationOrg = false;
            showParameter.IsShowQuickFilter = true;
            showParameter.IsShowFilter = false;
            showParameter.ParentPageId = this.View.PageId;
            // The callback runs after the list closes. A closed list without rows leaves both
            // fields unchanged.
            this.View.ShowForm(showParameter, (formResult) =>
            {
                object returnData = formResult.ReturnData;
                if (returnData is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection list = returnData as ListSelectedRowCollection;
                    ListSelectedRow listSelectedRow = list.FirstOrDefault();
                    if (listSelectedRow != null)
                    {
                        this.Model.SetValue(computeNoKey, listSelectedRow.BillNo);
                        this.Model.SetValue(computeIdKey, listSelectedRow.PrimaryKeyValue);
                    }
                }
            });
        }
        #endregion

        private void InitMOStutusItems()
        {
            // The production-order status combo is narrowed to these three enum values.
            var orderStatus = new List<string> { "2", "3", "4" };
            List<EnumItem> items = GetNewStutusItems(orderStatus);
            ComboFieldEditor mTo = this.View.GetFieldEditor<ComboFieldEditor>("FMoStatus", -1);
            mTo.SetComboItems(items);
        }

        private void InitWOStutusItems()
        {
            // The work-order status combo gets its items from the FMoStatus enum, limited to these
            // two values, because GetNewStutusItems always reads FMoStatus.
            var orderStatus = new List<string> { "2", "3" };
            List<EnumItem> items = GetNewStutusItems(orderStatus);
            ComboFieldEditor mTo = this.View.GetFieldEditor<ComboFieldEditor>("FWOStatus", -1);
            mTo.SetComboItems(items);
        }

        private List<EnumItem> GetNewStutusItems(List<string> statusItemValues)
        {
            List<EnumItem> items = new List<EnumItem>();
            // Items are taken from the FMoStatus field's enum whatever the target combo is. Values
            // not present in that enum are skipped, and the result follows enum Seq order, not the
            // order of statusItemValues.
            ComboField field = this.View.Model.BusinessInfo.GetField("FMoStatus") as ComboField;
            var enumObject = field.EnumObject;
            var enumItems = enumObject.GetDynamicValue<DynamicObjectCollection>("Items", null).OrderBy(g => g.GetDynamicValue<int>("Seq", 0)).ToList();
            foreach (var item in enumItems)
            {
                var value = item.GetDynamicValue<string>("Value", null);
                if (statusItemValues.Contains(value))
                {
                    items.Add(new EnumItem()
                    {
                        Value = value,
                        Caption = item.GetDynamicValue<LocaleValue>("Caption", null),
                        Seq = item.GetDynamicValue<int>("Seq", 0)
                    });
                }
            }
            return items;
        }

        #endregion
    }
}
