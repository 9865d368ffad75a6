/*
 * Collects the settings for a bulk material move between production orders and hands them back to
 * the window that opened this form. AfterBindData loads product material and BOM IDs for the
 * opener's rows; the production order filter later narrows the list with them. Pressing F7 on FMO
 * opens a filtered, multi-select production order list. The callback stores the chosen entry IDs
 * in selectedMoEntryIds and writes the bill numbers into FMO. Any button click closes the form.
 * BeforeClosed returns a BulkMoveMtrlParam only when FOK was pressed with FMO filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MoveMtrl;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产挪料-批量挪料
    /// </summary>
    [Description("生产挪料-批量挪料")]
    public class BulkMoveMtrl : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 选中行的分录ID
        /// </summary>
        private List<long> selectedMoEntryIds = new List<long>();
        //不同生产订单选中行的产品物料和BOMID
        private DynamicObjectCollection bomIdAndMaterialIds;

        /// <summary>
        /// 是否需要挪料
        /// </summary>
        private bool isNeedMove = false;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The opener supplies these IDs as the "parentRowMoEntryIds" parameter. The stored
            // result is read by GetListFilter, so it must be loaded before the F7 list can be
            // opened.
            var parentRowMoEntryIds = MFGBillUtil.GetParam<List<long>>(this.View, "parentRowMoEntryIds");
            bomIdAndMaterialIds = MoveMtrlServiceHelper.GetMaterialAndBomIdByMoEntryIds(this.Context, parentRowMoEntryIds);
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // 没有点击确定按钮, 不继续执行
            if (!isNeedMove)
            {
                return;
            }

            var isSameProduct = MFGBillUtil.GetValue<bool>(View.Model, "FIsTheSameProduct");
            var isSameBom = MFGBillUtil.GetValue<bool>(View.Model, "FIsTheSameBom");
            // FRadioGroup holds an integer, which is cast directly to the move order enum.
            var order = (IxbeNo.Core.MFG.EnumConst.Enums.Enu_MoveMtrlOrder)MFGBillUtil.GetValue<int>(View.Model, "FRadioGroup");
            // The entry IDs come from the last F7 selection, not from the FMO text. If the user
            // edits FMO by hand, the parent still gets the IDs from that selection.
            View.ReturnToParentWindow(new BulkMoveMtrlParam()
            {
                IsTheSameProduct = isSameProduct,
                IsTheSameBom = isSameBom,
                MoveMtrlOrder = order,
                SelectedMoEntryIds = this.selectedMoEntryIds
            });
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Only the FMO field gets this custom production order list. Every other field keeps
            // the default F7 behaviour.
            switch (e.FieldKey)
            {
                case "FMO":
                    ShowMOListForm(e);
                    break;
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Whichever button was clicked, the handler ends by cancelling the default action and
            // closing the form.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FOK"))
            {
                // 没有填写生产订单,提示
                if (string.IsNullOrWhiteSpace(MFGBillUtil.GetValue<string>(View.Model, "FMO")))
                {
                    // 请选择生产订单的分录
                    View.ShowMessage(ResManager.LoadKDString("请选择生产订单的分录", "015078000018919", SubSystemType.MFG));
                    // Cancelling and returning early keeps the form open so the user can still
                    // pick an order.
                    e.Cancel = true;
                    return;
                }
                isNeedMove = true;
            }
            e.Cancel = true;
            // Closing raises BeforeClosed, which reads isNeedMove to decide whether anything is
            // returned.
            View.Close();
        }

        /// <summary>
        /// 展示生产订单列表
        /// </summary>
        /// <param name="e"></param>
        private void ShowMOListForm(BeforeF7SelectEventArgs e)
        {
            // When the check fails, ValidatePermission has already shown a message, so the list is
            // simply not opened.
            if (!ValidatePermission())
            {
                return;
            }
            // Org isolation is switched off here, so the organization limit comes only from the
            // FPRDORGID clause in GetListFilter.
            var listParameter = new ListSelBillShowParameter
            {
                FormId = "PRD_MO",
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ParentPageId = View.PageId,
                IsShowApproved = true,
                IsLookUp = true,
                IsIsolationOrg = false,
                MultiSelect = true,
                // 数据权限过滤
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = GetListFilter(e),
                    OrderBy = " FBILLNO DESC",
                    SelectFields = new List<string> { "FBILLNO" }
                }
            };
            View.ShowForm(listParameter, delegate (FormResult result)
            {
                if (result == null || result.ReturnData == null)
                {
                    return;
                }
                // An empty selection leaves FMO and selectedMoEntryIds as they were.
                if ((result.ReturnData as ListSelectedRowCollection).Count <= 0)
                {
                    return;
                }
                //生产订单分录内码。可能存在一个生产订单选择了多行，转换为选择多张生产订单的情况
                var selectedRows = result.ReturnData as ListSelectedRowCollection;
                long moEntryId = 0;
                //这是查询出的moEntryId是空的
                if (!long.TryParse(selectedRows[0].EntryPrimaryKeyValue, out moEntryId) || moEntryId <= 0)
                {
                    // 请选择生产订单的分录
                    View.ShowMessage(ResManager.LoadKDString("请选择生产订单的分录", "015078000018919", SubSystemType.MFG));
                    return;
                }
                // Entry IDs and header IDs are read from the same selection. The header IDs are
                // turned into bill numbers for display, for example two orders become
                // "MO001,MO002" in FMO.
                selectedMoEntryIds = selectedRows.GetEntryPrimaryKeyValues().Select(s => Convert.ToInt64(s)).ToList();
                var selectMOIds = selectedRows.GetPrimaryKeyValues().Select(s => Convert.ToInt64(s)).ToList();
                // 获取显示选中的编码显示
                var selectMONos = MOServiceHelper.GetMoBillNOByMoId(this.Context, selectMOIds);
                View.Model.SetValue("FMO", string.Join(",", selectMONos));
            });
        }

        /// <summary>
        /// 验证是否有生产订单的查看权限
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            // Permission is checked against PRD_MO with the same permission item as the PRD_MO
            // list below.
            bool permission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!permission)
            {
                // 没有目标单据的“查看”权限！
                this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！", "015078000002334", SubSystemType.MFG), MessageBoxType.Notice);
                permission = false;
            }
            return permission;
        }

        /// <summary>
        /// 获取列表界面的过滤条件
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string GetListFilter(BeforeF7SelectEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // 使用与界面一致的过滤条件
            sb.AppendFormat("  1=1 AND FPRDORGID={0}", MFGBillUtil.GetParam<long>(this.View, "FPrdOrgId"));
            long workShopId = MFGBillUtil.GetParam<long>(this.View, "FWORKSHOPID");
            // The workshop clause is added only when the opener passed a positive workshop ID.
            if (workShopId > 0)
            {
                sb.AppendFormat("  AND FWORKSHOPID={0}", workShopId);
            }
            // This clause drops suspended orders and keeps only product type '1' with status 3, 4
            // or 5. The statuses are written as quoted strings.
            sb.AppendFormat(" AND FISSUSPEND!='1' AND FPRODUCTTYPE='1'  AND FSTATUS IN ('{0}', '{1}', '{2}')  ", 3, 4, 5);
            if (MFGBillUtil.GetValue<bool>(View.Model, "FIsTheSameProduct"))
            {
                // Duplicate materials are removed before building the list, so parent rows with
                // materials 10, 10 and 12 give "FMATERIALID IN (10,12)".
                var materialIds = bomIdAndMaterialIds.Select(s => s.GetDynamicValue<long>("FMaterialId")).Distinct().ToList();
                sb.AppendFormat(" AND FMATERIALID IN ({0})", string.Join(",", materialIds));
            }
            if (MFGBillUtil.GetValue<bool>(View.Model, "FIsTheSameBom"))
            {
                // The BOM clause is built the same way from the FBomId values of the parent rows.
                var bomIds = bomIdAndMaterialIds.Select(s => s.GetDynamicValue<long>("FBomId")).Distinct().ToList();
                sb.AppendFormat(" AND FBOMID IN ({0})", string.Join(",", bomIds));
            }
            // This reads "allRowMoEntryIds", a different parameter from the one loaded in
            // AfterBindData. Entries already present on the opener are excluded, so they cannot be
            // picked again.
            var parentRowMoEntryIds = MFGBillUtil.GetParam<List<long>>(this.View, "allRowMoEntryIds");
            if (!ListUtils.IsEmpty(parentRowMoEntryIds))
            {
                // With entries 5 and 7 this yields " AND FTreeEntity_FENTRYID NOT IN (5,7) ".
                sb.AppendFormat(" AND {0}_FENTRYID NOT IN ({1}) ", "FTreeEntity", string.Join(",", parentRowMoEntryIds));
            }
            return sb.ToString();
        }

        private List<string> GetOptPickBillTypeIds()
        {
            // This query selects PRD_MO bill types whose document status is 'C' and whose forbid
            // status is 'A'.
            string sql = "SELECT FBILLTYPEID from T_BAS_BILLTYPE WHERE FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND FBILLFORMID = 'PRD_MO'";
            DynamicObjectCollection dyObjCol = DBServiceHelper.ExecuteDynamicObject(this.Context, sql, null, null, CommandType.Text);
            List<string> PrdMoBillTypes = dyObjCol.Select(c => (string)c["FBILLTYPEID"]).ToList();
            List<string> existingInvOutBillTypList = new List<string>();
            FormMetadata prdmoMetaData = MetaDataServiceHelper.Load(this.Context, "PRD_MO", true) as FormMetadata;
            // BillTypePara names the entity under which each bill type's parameters are loaded in
            // the loop below.
            string billTypeEntityKey = prdmoMetaData.BusinessInfo.GetForm().BillTypePara;
            DynamicObject billTypeDataEnity = null;
            foreach (string invOutBillTypId in PrdMoBillTypes)
            {
                // Parameters are loaded once per bill type, so the cost grows with the number of
                // PRD_MO bill types.
                billTypeDataEnity = BusinessDataServiceHelper.LoadBillTypePara(this.Context, billTypeEntityKey, invOutBillTypId, true);
                // Only bill types whose IsOperPickMtrl parameter is true are kept.
                if (Convert.ToBoolean(billTypeDataEnity["IsOperPickMtrl"]))
                {
                    existingInvOutBillTypList.Add(invOutBillTypId);
                }
            }

            return existingInvOutBillTypList;
        }
    }
}
