/*
 * Dialog that changes the purchase/production organization of planned orders opened from a parent
 * form. At initialization it remembers the parent's current organization. It limits the
 * organization lookup to organizations where the user holds a given permission on planned orders.
 * On OK it compares the new choice with the remembered one: an unchanged organization just closes
 * the dialog. A changed one asks for confirmation (the BOM version is re-fetched and the plan BOM
 * regenerated), then writes an operation log naming the affected bill numbers and returns the new
 * organization object to the parent.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 修改计划订单采购/生产组织插件
    /// </summary>
    [Description("修改计划订单采购/生产组织插件")]
    public class AlterSupplyOrg : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Organization id read from the parent view's session at initialization; the OK handler
        /// compares the user's choice against it.
        /// </summary>
        private Int64 oldOrgId;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Convert.ToInt64 gives 0 when the session entry is null, and in that case any nonzero
            // choice counts as a change.
            this.oldOrgId = Convert.ToInt64(this.View.ParentFormView.Session["CURRENTORGID"]);
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpper())
            {
                case "FBTNOK":
                    DynamicObject newOrgInfo = this.View.Model.GetValue<DynamicObject>("FOrgId");
                    // A null value and an object whose Id is 0 both count as empty, and e.Cancel
                    // keeps the dialog open.
                    if (newOrgInfo == null || Convert.ToInt64(newOrgInfo["Id"]) == 0)
                    {
                        this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("采购/生产组织不能为空！", "015098000018077", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    var newOrgId = Convert.ToInt64(newOrgInfo["Id"]);
                    // Same organization: the dialog closes without returning data, so the parent
                    // gets no new organization and no log is written.
                    if (newOrgId.CompareTo(oldOrgId) == 0)
                    {
                        this.View.Close();
                        return;
                    }
                    // The user's answer arrives in the callback. Only OK writes the log, returns
                    // the new organization and closes; Cancel leaves the dialog open.
                    this.View.ShowMessage(ResManager.LoadKDString("采购/生产组织变更，将重新获取BOM版本，并重新生成计划BOM，确认继续？", "015098000018078", SubSystemType.MFG),
                                 MessageBoxOptions.OKCancel, delegate (MessageBoxResult result)
                                 {
                                     if (result == MessageBoxResult.OK)
                                     {
                                         //执行操作之前先写日志
                                         this.WriteOperationLog();
                                         this.View.ReturnToParentWindow(newOrgInfo);
                                         this.View.Close();
                                     }
                                     else if (result == MessageBoxResult.Cancel)
                                     {
                                         e.Cancel = true;
                                     }
                                 }, string.Empty, MessageBoxType.Notice);
                    break;
                case "FBTNCANCEL":
                    this.View.Close();
                    break;
                default: break;
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            switch (e.BaseDataField.Key)
            {
                case "FOrgId":
                    // Organizations in which the current user holds the given permission item on
                    // the planned-order business object.
                    var materialOrgIDs = PermissionServiceHelper.GetPermissionOrg(this.Context, new BusinessObject { Id = "PLN_PLANORDER" }, "f323992d896745fbaab4a2717c79ce2e");
                    // Inner-joining the lookup query on FORGID against the split @FID list keeps
                    // only rows whose organization is among the permitted ids.
                    var extJoinTable = new ExtJoinTableDescription
                    {
                        FieldName = "FID",
                        JoinOption = Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter.JoinOption.INNER_JOIN,
                        ScourceKey = "FORGID",
                        TableName = "table(fn_StrSplit(@FID,',',1))",
                        TableNameAs = "Tmp",
                    };
                    var sqlparam = new Kingdee.BOS.SqlParam("@FID", Kingdee.BOS.KDDbType.udt_inttable, materialOrgIDs.ToArray());
                    var lsParam = e.DynamicFormShowParameter as ListShowParameter;
                    lsParam.ExtJoinTables.Add(extJoinTable);
                    // Assigns a new list, which replaces any SQL parameters already on the show
                    // parameter; the name @FID must match the one used in the join table
                    // expression.
                    lsParam.SqlParams = new List<Kingdee.BOS.SqlParam> { sqlparam };
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 写操作日志
        /// </summary>
        private void WriteOperationLog()
        {
            OperateResultCollection operaterResults = new OperateResultCollection();
            string billNos = string.Empty;
            // When the parent is the batch-edit form, bill numbers come from every ticked row of
            // its batch entity; otherwise the parent's single FBILLNO is used.
            if (this.View.ParentFormView.UserParameterKey == "PLN_PLANORDERBATCH")
            {
                // 批量修改计划订单，启用 
                Entity batchEntryEntity = this.View.ParentFormView.BusinessInfo.GetEntity("FBatchEntity");
                DynamicObjectCollection batchEntryObjs = this.View.ParentFormView.Model.GetEntityDataObject(batchEntryEntity);
                List<string> billNoCollection = new List<string>();
                foreach (DynamicObject entry in batchEntryObjs)
                {
                    bool isSelected = (bool)entry["Choose"];
                    if (isSelected)
                    {
                        string billNo = Convert.ToString(entry["BillNo"]);
                        // Blank bill numbers are skipped. Example: ticked rows "PO1", "" and "PO2"
                        // produce "PO1,PO2".
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billNo))
                        {
                            billNoCollection.Add(billNo);
                        }
                    }
                }
                billNos = string.Join(",", billNoCollection);
            }
            else
            {
                // 修改本计划订单
                billNos = this.View.ParentFormView.Model.GetValue<string>("FBILLNO");
            }
            OperateResult operateResult = new OperateResult();
            // A single log entry covers all bills; its message embeds the comma-joined list.
            operateResult.Message = string.Format(ResManager.LoadKDString("单据{0}进行采购/生产组织修改", "015098000013594", SubSystemType.MFG), billNos);
            operaterResults.Add(operateResult);
            // The log is filed under the parent bill's subsystem and form id, not under this
            // dialog's.
            MFGCommonUtil.WriteSystemOperateLog(this.View.Context, this.View.ParentFormView.BillBusinessInfo.GetForm().SubsysId,
                this.View.ParentFormView.BillBusinessInfo.GetForm().Id,
                ResManager.LoadKDString("修改采购/生产组织", "015098000013595", SubSystemType.MFG),
                operaterResults);
        }
    }
}
