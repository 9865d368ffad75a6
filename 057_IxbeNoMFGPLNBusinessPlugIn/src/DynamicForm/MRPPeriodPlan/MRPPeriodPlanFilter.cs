/*
 * Filter dialog for the MRP period plan report. It runs in one of two ways. If the parent view
 * puts a scheme id in its session under "FormInputParam", that scheme is selected, its filter
 * parameter is written back to the parent session as "returnData", and the dialog closes.
 * Otherwise the user edits the filter interactively. The MRP bill number drives the hidden compute
 * id and the plan strategy, and defaults to the latest compute result on load. The time-zone entry
 * is seeded with week and month rows for the default scheme, and each row's keep-natural-cycle
 * editor is enabled only on the first week row and the first month row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.DataEntity.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Core.Validation;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.DynamicReport;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MRPPeriodPlan
{
    /// <summary>
    /// MRP周计划，过滤
    /// </summary>
    [Description("MRP周计划 - 过滤")]
    public class MRPPeriodPlanFilter : BaseControlFilter
    {
        /// <summary>
        /// 打开查询界面的时候，传递过来的选择方案id
        /// </summary>
        protected string OpenSelectSechemeId
        {
            get;
            set;
        }

        /// <summary>
        /// Registers SetComputeId as a value-changed rule on the header, so every edit of
        /// FMrpBillNo recomputes FComputeId and FPlanStrategy.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            View.RuleContainer.AddPluginRule("FBillHead",
                RaiseEventType.ValueChanged,
                SetComputeId, "FMrpBillNo");
        }
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitOrgId("FOrgIds", false);
            // Runs after the base load, so a bill number already restored from the scheme is kept
            // and only a blank one gets the default.
            InitMrpBillNo();
        }

        public override void FireBeforeSelectTreeNodeScheme(TreeNodeArgs e)
        {
            base.FireBeforeSelectTreeNodeScheme(e);
            object formInputParam;
            // The scheme id can only come from the parent view's session; without a parent view,
            // OpenSelectSechemeId keeps whatever value it already holds.
            if (!ObjectUtils.IsNullOrEmpty(View.ParentFormView) &&
                View.ParentFormView.Session.TryGetValue("FormInputParam", out formInputParam) &&
                !ObjectUtils.IsNullOrEmpty(formInputParam))
            {
                OpenSelectSechemeId = Convert.ToString(formInputParam);
            }
            // Forcing the node here makes the tree open on the passed scheme instead of the user's
            // usual one.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string> { OpenSelectSechemeId };
            }
        }
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);

            // While a passed scheme id is pending, any click is redirected back to that scheme and
            // its check box is ticked.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                e.NodeId = OpenSelectSechemeId;
                e.SelectNodeIds = new List<string> { OpenSelectSechemeId };
                this.View.Model.SetValue("FChkScheme", true);
            }
            else
            {
                // Outside that case, FChkScheme is true only when the clicked node equals the
                // user's next-entry scheme for PLN_MRPPeriodPlan; it is cleared for every other
                // node, including when no such scheme is stored.
                string sysDefTemplateId = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.GetNextEntrySchemeId(Context, "PLN_MRPPeriodPlan");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sysDefTemplateId) && e.NodeId == sysDefTemplateId)
                {
                    this.View.Model.SetValue("FChkScheme", true);
                }
                else
                {
                    this.View.Model.SetValue("FChkScheme", false);
                }
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Changing a row's unit can change which row is the first week or month row, so the
            // editor states are recomputed.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FUnit"))
            {
                ControlField();
            }
        }

        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FMaterialIds":
                    {
                        e.IsIsolationOrg = false;      //物料不按组织隔离，展示多组织的
                    }
                    break;
                default:
                    break;
            }
        }
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            var currentFilter = string.Empty;
            switch (e.BaseDataFieldKey)
            {
                case "FMaterialIds":
                    {
                        // Number text longer than 1000 characters cancels the lookup outright
                        // instead of being filtered.
                        if (!string.IsNullOrWhiteSpace(e.CurrentSetNumber) && e.CurrentSetNumber.Length > 1000)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // Only materials with FDOCUMENTSTATUS 'C' and FFORBIDSTATUS 'A' are
                        // accepted, matching the filter used for the F7 list below, and the
                        // condition is added to any existing filter.
                        currentFilter = string.Format(" FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ");
                        e.Filter = AppendFilter(currentFilter, e.Filter);
                    }
                    break;
                default:
                    break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            var currentFilter = String.Empty;
            switch (e.FieldKey)
            {
                case "FMaterialIds":
                    {
                        currentFilter = string.Format(" FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A' ");
                        e.ListFilterParameter.Filter = AppendFilter(currentFilter, e.ListFilterParameter.Filter);

                    }
                    break;
                case "FMrpBillNo":
                    {
                        // The standard picker is cancelled and ShowMrpBilllist is called instead,
                        // with FComputeId passed as the second field key.
                        e.Cancel = true;
                        ShowMrpBilllist(e.FieldKey, "FComputeId");
                    }
                    break;
            }
        }

        /// <summary>
        /// 删除行后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);

            // Deleting a row shifts positions, so the first week and month rows must be found
            // again.
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity"))
            {
                ControlField();
            }
        }

        /// <summary>
        /// 绑定数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //关闭界面的时候，如果选择方案id不为空，说明是从列表进来的，这个时候，应该是要把过滤的方案信息带出去
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(OpenSelectSechemeId))
            {
                // The filter parameter is read after binding, so it reflects the scheme chosen in
                // FireBeforeSelectTreeNodeScheme.
                FilterParameter returnParam = (this.Model as ICommonFilterModelService).GetFilterParameter();
                if (!ObjectUtils.IsNullOrEmpty(View.ParentFormView))
                {
                    View.ParentFormView.Session["returnData"] = returnParam;
                }
                // Cleared before closing so that later tree clicks in this view no longer redirect
                // to the passed scheme.
                OpenSelectSechemeId = string.Empty;
                View.Close();
            }

            if (Context.IsStandardEdition())//标准版
            {
                FormUtils.StdLockField(this.View, "FOrgIds");
            }

            View.GetControl<FieldShowHide>("FFieldShowHideSet").SetUpDownButtonVisible(false);
            View.GetControl<FieldShowHide>("FFieldShowHideSet").SetWidthColumnVisible(false);

            // Default time-zone rows are only seeded for the scheme named "DEFAULT SCHEME"
            // (case-insensitive); saved schemes keep their own rows.
            if ((this.View.Model as ICommonFilterModelService).SchemeEntity.Name.ToUpperInvariant()
                != "DEFAULT SCHEME")
            {
                return;
            }

            InitTimeZone();

        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    {
                        break;
                    }
            }
        }
        /// <summary>
        /// Looks up the compute id for the current bill number and sets the plan strategy. A blank
        /// bill number sets FComputeId to an empty string and leaves FPlanStrategy unchanged.
        /// </summary>
        public void SetComputeId(BOSActionExecuteContext bosActionContext)
        {
            string result = string.Empty;

            var mrpBillno = MFGBillUtil.GetValue<string>(this.Model, "FMrpBillNo");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpBillno))
            {
                 result = MrpComputeServiceHelper.GetMrpComputeIdByBillNo(View.Context, mrpBillno);

                // The check is case-sensitive and matches "MPS" anywhere in the bill number; such
                // bills get strategy "0", all others "0,1".
                if (mrpBillno.IndexOf("MPS") >= 0)
                {
                    this.View.Model.SetValue("FPlanStrategy", "0");
                }
                else
                {
                    this.View.Model.SetValue("FPlanStrategy", "0,1");
                }

            }
            this.Model.SetValue("FComputeId", result);
        }

        /// <summary>
        /// 获取最新的运算单，并返回数据
        /// </summary>
        private void InitMrpBillNo()
        {
            // Only a blank bill number is replaced, so a value loaded from a scheme survives.
            var mrpBillno = MFGBillUtil.GetValue<string>(this.Model, "FMrpBillNo", defValue: string.Empty);

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpBillno))
            {
                var result = MrpComputeServiceHelper.GetLatestMrpResultId(this.View.Context);
                if (!ListUtils.IsEmpty(result))
                {
                    // Only the first pair returned is used: its Key becomes the compute id and its
                    // Value the displayed bill number.
                    var first = result.FirstOrDefault();
                    this.Model.SetValue("FMrpBillNo", first.Value); //运算单号
                    this.Model.SetValue("FComputeId", first.Key);
                }
            }
        }

        /// <summary>
        /// 根据预置数据初始化表格数据
        /// </summary>
        private void InitTimeZone()
        {
            var entedata = View.BusinessInfo.GetEntity("FEntity");
            var entityCol = this.Model.GetEntityDataObject(entedata);
            // Existing rows, such as those loaded from a scheme, are never overwritten or merged.
            if (entityCol.Count > 0)
            {
                return;
            }

            var defaultValue = new List<Tuple<int, string, int, bool>>();
            // Tuple fields are Length, Unit, Number and IsKeepNatural in that order, giving rows
            // Seq 1 (1, W, 4, true) and Seq 2 (1, M, 3, true).
            defaultValue.Add(new Tuple<int, string, int, bool>(1, "W", 4, true));  //本周为起始时区，为周，显示4周
            defaultValue.Add(new Tuple<int, string, int, bool>(1, "M", 3, true));  //本月为起始时区，为月，显示3月

            var seq = 1;
            foreach (var item in defaultValue)
            {
                var objNew = new DynamicObject(entityCol.DynamicCollectionItemPropertyType); // 创建单据分录实体对象
                objNew.SetDynamicObjectItemValue("Seq", seq);  //序号
                objNew.SetDynamicObjectItemValue("Length", item.Item1);  //长度
                objNew.SetDynamicObjectItemValue("Unit", item.Item2);  //单位
                objNew.SetDynamicObjectItemValue("Number", item.Item3);  //显示数量
                objNew.SetDynamicObjectItemValue("IsKeepNatural", item.Item4);  //保持自然周期

                entityCol.Add(objNew);
                seq++;
            }

            // ControlField is not called here, so editor states for these seeded rows are only set
            // by a later unit change or row deletion.
            this.View.UpdateView("FEntity");

        }

        /// <summary>
        /// 控制字段
        /// </summary>
        public void ControlField()
        {
            var entedata = View.BusinessInfo.GetEntity("FEntity");
            var entityCol = this.Model.GetEntityDataObject(entedata);
            if (ListUtils.IsEmpty(entityCol))
            {
                return;
            }

            // A value of 0 means no row of that unit; since Seq starts at 1, 0 never matches a
            // position.
            int weekEndSeq = 0;
            var weekCol = entityCol.Where(w => w.GetDynamicValue<string>("Unit") == "W").ToList();
            if (!ListUtils.IsEmpty(weekCol))
            {
                //如果有的话，取最小的
                weekEndSeq = weekCol.Min(m => m.GetDynamicValue<int>("Seq"));
            }

            int monthEndSeq = 0;
            var monthCol = entityCol.Where(w => w.GetDynamicValue<string>("Unit") == "M").ToList();
            if (!ListUtils.IsEmpty(monthCol))
            {
                //如果有的话，取最小的
                monthEndSeq = monthCol.Min(m => m.GetDynamicValue<int>("Seq"));
            }

            for (int i = 0; i < entityCol.Count; i++)
            {
                bool isEnable = false;

                var unit = entityCol[i].GetDynamicValue<string>("Unit");
                // Seq is compared with the 1-based row position. For units W, W, M with Seq 1, 2,
                // 3, weekEndSeq is 1 and monthEndSeq is 3, so rows 1 and 3 are enabled and row 2
                // is not. If Seq values do not match positions, the first row of a unit may not be
                // enabled.
                if (unit == "W" && weekEndSeq == (i + 1))
                {
                    isEnable = true;
                }
                if (unit == "M" && monthEndSeq == (i + 1))
                {
                    isEnable = true;
                }

                // The lock is applied per row through the "LockIsKeepNatural" key, so rows
                // unlocked earlier are locked again when they are no longer the first of their
                // unit.
                this.View.GetFieldEditor("FIsKeepNatural", i).SetEnabled("LockIsKeepNatural", isEnable);
            }

        }


        /// <summary>
        /// Checks that a compute id is set and still has a row in PLN_MRPLOG. It returns false with
        /// a localized message if not, and true with an empty errMsg otherwise.
        /// </summary>
        protected bool CheckFilterData(out string errMsg)
        {
            bool result = true;

            StringBuilder sb = new StringBuilder();

            //检验运算编号是否已经删除了。
            var isExist = false;
            var mrpCompuateId = MFGBillUtil.GetValue<string>(this.View.Model, "FComputeId");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpCompuateId))
            {
                var selectorItems = new List<SelectorItemInfo>();
                selectorItems.Add(new SelectorItemInfo("FID"));
                string filter = "FCOMPUTEID=@ComputeId";

                QueryBuilderParemeter builder = new QueryBuilderParemeter()
                {
                    FormId = "PLN_MRPLOG",
                    SelectItems = selectorItems,
                    FilterClauseWihtKey = filter
                };

                List<SqlParam> param = new List<SqlParam>();
                // The compute id is bound as a parameter rather than concatenated into the filter
                // text.
                param.Add(new SqlParam("@ComputeId", KDDbType.AnsiString, mrpCompuateId));

                var data = QueryServiceHelper.GetDynamicObjectCollection(Context, builder, param);
                // The flag is set true when the log query returns no rows, and that case is
                // reported together with a blank id.
                isExist = ListUtils.IsEmpty(data);
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mrpCompuateId) || isExist)
            {
                sb.AppendLine(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG));
                result = false;
            }


            // At most one message line is ever appended, so errMsg is either empty or that single
            // line.
            errMsg = sb.ToString();
            return result;
        }
    }
}
