/*
 * Shows the nesting-check results that the parent form keeps in its session under "ResultData". It
 * shows either a plan-area grid or the BOM child and substitute grids. Before binding, ShowResult
 * reads the operation result, whose FuncResult is a dictionary of three result lists. A non-empty
 * plan-area list is bound on its own and hides the other two tabs. Otherwise the BOM and
 * substitute lists are each bound, and a tab is hidden when its list is empty. Double-clicking a
 * material cell checks the material view permission and then opens that material in view status.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 层次校验显示界面
    /// </summary>
    public class PlanAreaNestingCheck : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 界面绑定数据前事件
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // ShowResult runs here so the entry grids are filled before the form first binds them.
            this.ShowResult();
        }

        /// <summary>
        /// 明细双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            long materialId = 0;
            // Column keys are compared case-insensitively. FMaterial belongs to the substitute
            // grid, while the parent and child columns are read through e.ColKey itself.
            if (e.ColKey.ToUpper() == "FMaterial".ToUpper())
            {
                materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterial", e.Row, 0, null);
                this.ShowMaterialForEdit(materialId);
            }
            else if (e.ColKey.ToUpper() == "FFatherMaterial".ToUpper()
                  || e.ColKey.ToUpper() == "FSonMaterial".ToUpper())
            {
                materialId = MFGBillUtil.GetValue<long>(this.View.Model, e.ColKey, e.Row, 0, null);
                this.ShowMaterialForEdit(materialId);
            }
        }

        /// <summary>
        /// 显示物料编辑界面
        /// </summary>
        /// <param name="materialId"></param>
        private void ShowMaterialForEdit(long materialId)
        {
            Context ctx = this.Context;
            // The permission check runs before the id check, so a user without rights sees the
            // warning even when the clicked cell is empty.
            PermissionAuthResult result = PermissionServiceHelper.FuncPermissionAuth(
                                                                        ctx,
                                                                        new Kingdee.BOS.Core.Permission.BusinessObject
                                                                        {
                                                                            Id = "BD_MATERIAL"
        }, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!result.Passed)
            {

                View.ShowWarnningMessage(ResManager.LoadKDString("当前用户没有物料的查看权限！", "015098000002920", SubSystemType.MFG), "");
                return;
            }
            // When the cell holds no material id there is no record to open.
            if (materialId == 0) return;
            BillShowParameter param = new BillShowParameter();
            param.FormId = "BD_MATERIAL";
            param.ParentPageId = this.View.PageId;
            param.MultiSelect = false;
            param.Status = OperationStatus.VIEW;//BOS的状态机设置为了查看态，避免编辑后保存操作
            param.PKey = materialId.ToString();
            this.View.ShowForm(param);
        }

        /// <summary>
        /// 绑定子项层次校验数据
        /// </summary>
        protected virtual void BindBomNestingCheckData(List<DynamicObject> lstNestingResult)
        {
            //数据变更前调用
            this.Model.BeginIniti();
            Entity entity = this.Model.BillBusinessInfo.GetEntryEntity("FEntity");
            List<KeyValuePair<int, string>> rows = new List<KeyValuePair<int, string>>();
            // A null or empty list leaves FEntity untouched and hides the BOM tab instead.
            if (lstNestingResult != null && lstNestingResult.Count > 0)
            {
                DynamicObjectCollection dyOC = this.Model.GetEntityDataObject(entity);
                // The entry is cleared first, so rebinding replaces the rows rather than adding to
                // them.
                dyOC.Clear();
                int iRow = 0;
                foreach (var result in lstNestingResult)
                {
                    dyOC.Add(result);
                    // iRow follows insertion order, so each grid row index is paired with the blue
                    // colour that is later applied to its material cells.
                    rows.Add(new KeyValuePair<int, string>(iRow++, "#0000FF"));
                }
                // BOM results are shown in this mode, so the plan-area tab is hidden.
                this.View.GetControl<Container>("FTabPlanArea").Visible = false;
            }
            else
            {
                this.View.GetControl<Container>("FTabBom").Visible = false;
            }
            //数据变更完成后调用
            this.Model.EndIniti();
            //界面刷新
            this.View.UpdateView("FEntity");//子项明细
            //界面定位
            this.View.SetEntityFocusRow("FEntity", 0);
            //设置单元格前景色
            this.View.GetControl<EntryGrid>("FEntity").SetCellsForecolor("FFatherMaterial", rows);
            this.View.GetControl<EntryGrid>("FEntity").SetCellsForecolor("FSonMaterial", rows);
        }

        /// <summary>
        /// 绑定替代料层次校验数据
        /// </summary>
        /// <param name="lstSubsgResult"></param>
        protected virtual void BindSubsNestingCheckData(List<DynamicObject> lstSubsgResult)
        {
            //数据变更前调用
            this.Model.BeginIniti();
            // This follows the same pattern as the BOM binding, but for FEntitySubs and the
            // FTabSubs tab, and it colours only the FMaterial column.
            Entity entity = this.Model.BillBusinessInfo.GetEntryEntity("FEntitySubs");
            List<KeyValuePair<int, string>> rows = new List<KeyValuePair<int, string>>();
            if (lstSubsgResult != null && lstSubsgResult.Count > 0)
            {
                DynamicObjectCollection dyOC = this.Model.GetEntityDataObject(entity);
                dyOC.Clear();
                int iRow = 0;
                foreach (var result in lstSubsgResult)
                {
                    dyOC.Add(result);
                    rows.Add(new KeyValuePair<int, string>(iRow++, "#0000FF"));
                }
                this.View.GetControl<Container>("FTabPlanArea").Visible = false;
            }
            else
            {
                this.View.GetControl<Container>("FTabSubs").Visible = false;
            }
            //数据变更完成后调用
            this.Model.EndIniti();
            //界面刷新
            this.View.UpdateView("FEntitySubs");//Subs替代料明细
            //界面定位
            this.View.SetEntityFocusRow("FEntitySubs", 0);
            //设置单元格前景色
            this.View.GetControl<EntryGrid>("FEntitySubs").SetCellsForecolor("FMaterial", rows);
        }

        /// <summary>
        /// 绑定单据体数据
        /// </summary>
        protected virtual void BindPlanAreaNestingData(List<DynamicObject> lstPlanAreaResult)
        {
            //数据变更前调用
            this.Model.BeginIniti();
            // There is no null or empty check here because ShowResult calls this only with a
            // non-empty list.
            Entity entity = this.Model.BillBusinessInfo.GetEntryEntity("FPaNestEntity");
            DynamicObjectCollection dyOC = this.Model.GetEntityDataObject(entity);
            dyOC.Clear();
            foreach (var result in lstPlanAreaResult)
            {
                dyOC.Add(result);
            }
            // The plan-area tab is made visible explicitly and both BOM tabs are hidden, so only
            // this grid shows.
            this.View.GetControl<Container>("FTabPlanArea").Visible = true;
            this.View.GetControl<Container>("FTabBom").Visible = false;
            this.View.GetControl<Container>("FTabSubs").Visible = false;
            //数据变更完成后调用
            this.Model.EndIniti();
            //界面刷新
            this.View.UpdateView("FPaNestEntity");
            //界面定位
            this.View.SetEntityFocusRow("FPaNestEntity", 0);
        }

        /// <summary>
        /// 显示校验结果
        /// </summary>
        private void ShowResult()
        {
            object obj = null;
            // Without a parent view, obj stays null.
            if (this.View.ParentFormView != null)
            {
                this.View.ParentFormView.Session.TryGetValue("ResultData", out obj);
            }
            IOperationResult result = (OperationResult)obj;
            // FuncResult holds result lists keyed by the kind of check.
            Dictionary<string, List<DynamicObject>> resultData = (Dictionary<string, List<DynamicObject>>)result.FuncResult;
            List<DynamicObject> lstPlanAreaResult = new List<DynamicObject>();
            List<DynamicObject> lstBomResult = new List<DynamicObject>();
            List<DynamicObject> lstSubsgResult = new List<DynamicObject>();
            // TryGetValue sets the out variable to null when a key is missing, replacing the new
            // list. The bind methods treat null as empty.
            resultData.TryGetValue("PlanAreaResult", out lstPlanAreaResult);
            resultData.TryGetValue("BomResult", out lstBomResult);
            resultData.TryGetValue("SubsResult", out lstSubsgResult);
            // Plan-area results take priority. For example, with 2 plan-area rows and 5 BOM rows,
            // only the plan-area grid is shown and the BOM rows are never bound.
            if (lstPlanAreaResult != null && lstPlanAreaResult.Count > 0)
            {
                this.BindPlanAreaNestingData(lstPlanAreaResult);
            }
            else
            {
                this.BindBomNestingCheckData(lstBomResult);
                this.BindSubsNestingCheckData(lstSubsgResult);
            }
        }
    }
}
