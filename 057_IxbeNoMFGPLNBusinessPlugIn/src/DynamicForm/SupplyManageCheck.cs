/*
 * Runs a supply management check for the creating organizations chosen on the form and lists the
 * material rows that the planning service returns. OnInitialize builds the check option from this
 * form's metadata. DoSupplyManageCheck fills in the check flags, a new compute id and the
 * organizations, then passes the service result to BindResultToEntry. That method loads the grid
 * and also records each row in _billDataCache by row index, and clicking or double-clicking a
 * material cell uses that cache to open the material form, subject to a permission check.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public class SupplyManageCheck : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Maps a grid row index to its row object, in the same order as the grid; it is cleared
        /// and refilled on every bind.
        /// </summary>
        private Dictionary<long, DynamicObject> _billDataCache = new Dictionary<long, DynamicObject>();

        protected SupplyManageCheckOption supplyManageCheckOption;

        public override void OnInitialize(InitializeEventArgs e)
        {
            FormMetadata formMetaData = MetaDataServiceHelper.GetFormMetaData(base.Context, "PLN_SUPPLYMANAGECHECK");
            supplyManageCheckOption = new SupplyManageCheckOption(formMetaData);
            base.OnInitialize(e);
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // If no creating organization is set, the current organization is used, passed as a
            // one-element array.
            if (MFGBillUtil.GetValue<long>(base.View.Model, "FCreateOrgId") == 0)
            {
                base.View.Model.SetValue("FCreateOrgId", new object[] { base.Context.CurrentOrganizationInfo.ID });
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (e.Key.ToUpper() == "FSUPPLYCHECKBUTTON")
            {
                DoSupplyManageCheck();
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            EntryClickToMaterial(e.FieldKey, e.Row);
            // The default button-cell action is cancelled after the material form has been handled
            // here.
            e.Cancel = true;
        }

        /// <summary>
        ///  分录字段点击物料字段按钮时，直接打开物料的详情
        /// </summary>
        /// <param name="colKey">列标识</param>
        public void EntryClickToMaterial(string colKey, int rowIndex)
        {
            if (colKey.ToUpper() == "FMATERIALID".ToUpper() && VaildatePermission("f323992d896745fbaab4a2717c79ce2e"))
            {
                BillShowParameter billShowParameter = new BillShowParameter();
                billShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
                billShowParameter.FormId = "BD_MATERIAL";
                billShowParameter.ParentPageId = base.View.PageId;
                billShowParameter.MultiSelect = false;
                billShowParameter.Status = OperationStatus.EDIT;
                // The row index must exist in the cache that BindResultToEntry fills; the
                // dictionary indexer throws for an index it does not hold.
                DynamicObject dynamicObject = _billDataCache[rowIndex];
                string text = dynamicObject["MasterID"].ToString();
                // A master id of "0" means the row's own material id is used as the form key.
                billShowParameter.PKey = ((text == "0") ? dynamicObject["MATERIALID_Id"].ToString() : text);
                base.View.ShowForm(billShowParameter);
            }
        }

        /// <summary>
        /// 双击物料编码、名称打开物料详情
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            EntryClickToMaterial(e.ColKey, e.Row);
        }

        /// <summary>
        ///判断是否具有修改该物料权限
        /// </summary>
        /// <param name="strPerItemId"></param>
        /// <returns></returns>
        private bool VaildatePermission(string strPerItemId)
        {
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(base.Context, new BusinessObject
            {
                Id = "BD_MATERIAL",
                SubSystemId = base.View.Model.SubSytemId
            }, strPerItemId);
            if (!permissionAuthResult.Passed)
            {
                string text;
                // The error message is shown only for this one permission item; a failure for any
                // other item just returns false silently.
                if ((text = strPerItemId) != null && text == "f323992d896745fbaab4a2717c79ce2e")
                {
                    base.View.ShowErrMessage(ResManager.LoadKDString("没有物料的修改权限！", "015098000017218", SubSystemType.MFG));
                }
            }
            return permissionAuthResult.Passed;
        }

        protected virtual void DoSupplyManageCheck()
        {
            // Both check flags default to true when unset, and at least one of them must remain
            // selected.
            supplyManageCheckOption.IsCheckMaterialAllot = MFGBillUtil.GetValue<bool>(base.Model, "FMaterialAllotCheck", -1, true);
            supplyManageCheckOption.IsCheckMaterialProperty = MFGBillUtil.GetValue<bool>(base.Model, "FMaterialAuxControlCheck", -1, true);
            // Each run gets a new sequential GUID as its compute id.
            supplyManageCheckOption.ComputeId = SequentialGuid.NewGuid().ToString();
            if (!supplyManageCheckOption.IsCheckMaterialAllot && !supplyManageCheckOption.IsCheckMaterialProperty)
            {
                base.View.ShowErrMessage(ResManager.LoadKDString("请选择检查项！", "015098000018749", SubSystemType.MFG));
                return;
            }
            DynamicObject dataObject = base.Model.DataObject;
            supplyManageCheckOption.CreateOrgIdColl = (dataObject["CreateOrgId"] as DynamicObjectCollection);
            Kingdee.BOS.Core.DynamicForm.IOperationResult supplyManageMaterial = SupplyManageCheckServerHelper.GetSupplyManageMaterial(base.Context, supplyManageCheckOption);
            // The FuncResult is cast to a list; a null or empty list clears the grid instead of
            // binding it.
            List<DynamicObject> list = (List<DynamicObject>)supplyManageMaterial.FuncResult;
            if (list != null && list.Count > 0)
            {
                BindResultToEntry(list);
            }
            else
            {
                base.View.Model.DeleteEntryData("FSupplyCheckEntity");
            }
        }

        private void BindResultToEntry(List<DynamicObject> resultBillEntry)
        {
            // All rows are added between BeginIniti and EndIniti, then the grid is redrawn once
            // and focus moves to the first row.
            base.Model.BeginIniti();
            DynamicObjectCollection entityDataObject = base.Model.GetEntityDataObject(supplyManageCheckOption.SupplyManageCheckEntity);
            entityDataObject.Clear();
            _billDataCache.Clear();
            int num = 0;
            foreach (DynamicObject item in resultBillEntry)
            {
                // Null or empty items are skipped without using up an index, so cache keys match
                // grid positions. For example, [A, null, B] gives A at 0 and B at 1.
                if (!ObjectUtils.IsNullOrEmpty(item))
                {
                    entityDataObject.Add(item);
                    _billDataCache.Add(num++, item);
                }
            }
            base.Model.EndIniti();
            base.View.UpdateView("FSupplyCheckEntity");
            base.View.SetEntityFocusRow("FSupplyCheckEntity", 0);
        }
    }
}
