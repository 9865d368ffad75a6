/*
 * Handles the Set and UnSet operations on the supply source list: after either succeeds, the
 * single selected supply source record drives a material selection dialog. Set first checks that
 * the record is audited and not forbidden and keeps it in selectedBaseView. It then opens a
 * material list limited to the record's demand organization. UnSet opens a material list limited
 * to the materials already linked to the record. Both dialogs return their chosen rows to
 * SetMaterialSupplySource. That method writes the link through the service helper and shows one
 * batch result line per material. A positive id means assign and zero means unassign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using static Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using SupplyManager = Kingdee.BOS.Core.List.ListSelectedRow;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// List plugin for supply source records; the loaded supply record is kept between the button
    /// click and the dialog callback.
    /// </summary>
    public class SupplyManagementList : AbstractMFGListPlugIn
    {
        /// <summary>
        /// Filled only by SupplyManagerSet; the assign branch of SetMaterialSupplySource reads its
        /// demand and supply organizations after the dialog closes.
        /// </summary>
        public SupplyManagerView selectedBaseView { get; set; }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // A missing or failed operation result leaves the list untouched, so no dialog opens.
            if (e.OperationResult == null || !e.OperationResult.IsSuccess)
            {
                return;
            }
            // Operation codes are compared case-sensitively; any other operation is ignored.
            if (e.Operation.Operation.Equals("Set"))
            {
                this.SupplyManagerSet();
            }
            else if (e.Operation.Operation.Equals("UnSet"))
            {
                this.SupplyManagerUnSet();
            }
        }

        /// <summary>
        /// 指派供应来源
        /// </summary>
        private void SupplyManagerSet()
        {
            // GetSelectRows has already shown its message when it returns null for zero or several
            // rows.
            ListSelectedRowCollection supplyManagerSelectedRowCollection = this.GetSelectRows();
            if (ListUtils.IsEmpty(supplyManagerSelectedRowCollection))
            {
                return;
            }
            // Only the record's primary key comes from the list row, so the full data object is
            // loaded here to read its status fields, demand organization and supply entries.
            selectedBaseView = (SupplyManagerView)BusinessDataServiceHelper.LoadSingle(this.Context, supplyManagerSelectedRowCollection.FirstOrDefault().PrimaryKeyValue, this.View.BillBusinessInfo.GetDynamicObjectType(), null);
            string forbidStatus = selectedBaseView.ForbidStatus;
            string documentStatus = selectedBaseView.DocumentStatus;
            // Per the message, "B" marks a forbidden record and "C" an audited one; anything else
            // stops before the dialog opens.
            if (forbidStatus.Equals("B") || !documentStatus.Equals("C"))
            {
                //被指派的供应来源必须是审核未禁用状态！
                this.View.ShowErrMessage(ResManager.LoadKDString("被指派的供应来源必须是审核未禁用状态！", "015098000002893", SubSystemType.MFG));
                return;
            }

            // Captured before ShowForm because the callback runs only after the dialog closes.
            long supplyManageId = selectedBaseView.Id;
            ListSelBillShowParameter parameter = new ListSelBillShowParameter();
            parameter.FormId = "BD_MATERIAL";
            parameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            parameter.UseOrgId = selectedBaseView.DemandOrgId_Id;
            parameter.ParentPageId = this.View.PageId;
            parameter.MultiSelect = true;
            parameter.IsIsolationOrg = true;
            // Materials whose FERPCLSID is 13 are left out of the selection list.
            parameter.ListFilterParameter.Filter = string.Format("FERPCLSID !='{0}'", 13);
            this.View.ShowForm(parameter, (selectData) =>
            {
                // ReturnData carries the rows chosen in the dialog and is null-checked in
                // SetMaterialSupplySource.
                SetMaterialSupplySource(selectData.ReturnData, supplyManageId);
            });
        }
        /// <summary>
        /// 反指派供应来源
        /// </summary>
        private void SupplyManagerUnSet()
        {
            ListSelectedRowCollection supplyManagerSelectedRowCollection = this.GetSelectRows();
            if (ListUtils.IsEmpty(supplyManagerSelectedRowCollection))
            {
                return;
            }
            long supplyManageId = Convert.ToInt64(supplyManagerSelectedRowCollection.FirstOrDefault().PrimaryKeyValue);
            // Materials currently linked to this supply source define what may be unassigned.
            List<long> materialIds = SupplyManagementServiceHelper.GetMaterialBySupply(this.View.Context, supplyManageId);
            if (ListUtils.IsEmpty(materialIds))
            {
                // With nothing linked, a list holding only -1 keeps the split parameter non-empty,
                // so the inner join below matches only a material whose id is -1.
                materialIds = new List<long> { -1 };
            }
            ListSelBillShowParameter parameter = new ListSelBillShowParameter();
            parameter.FormId = "BD_MATERIAL";
            parameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            parameter.ParentPageId = this.View.PageId;
            parameter.MultiSelect = true;
            parameter.IsIsolationOrg = false;
            // The inner join on the split id string restricts the material list to the linked
            // materials; organization isolation is off so links in any organization show.
            parameter.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                TableName = "table(fn_StrSplit(@FID,',',1))",
                FieldName = "FID",
                ScourceKey = "FMATERIALID",
                JoinOption = JoinOption.INNER_JOIN,
                TableNameAs = "Tmp",
            });
            var param = new SqlParam("@FID", KDDbType.Udt, materialIds.Distinct().ToArray());
            parameter.SqlParams.Add(param);
            this.View.ShowForm(parameter, (selectData) =>
            {
                // Passing 0 makes SetMaterialSupplySource clear the supply source of the chosen
                // materials.
                SetMaterialSupplySource(selectData.ReturnData, 0);
            });
        }
        /// <summary>
        /// 获取列表中已选中的行
        /// </summary>
        private ListSelectedRowCollection GetSelectRows()
        {
            // Returns the selection only when exactly one row is selected; otherwise it shows the
            // matching message and returns null.
            ListSelectedRowCollection supplyManagerSelectedRowCollection = (this.View as IListView).SelectedRowsInfo;
            if (ListUtils.IsEmpty(supplyManagerSelectedRowCollection))
            {
                // 请选择需要指派的数据！
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要指派的数据！", "015098000002891", SubSystemType.MFG));
                supplyManagerSelectedRowCollection = null;
                return supplyManagerSelectedRowCollection;
            }
            if (supplyManagerSelectedRowCollection.Count > 1)
            {
                // 只能对一笔数据进行指派！
                this.View.ShowErrMessage(ResManager.LoadKDString("只能对一笔数据进行指派！", "015098000002892", SubSystemType.MFG));
                supplyManagerSelectedRowCollection = null;
                return supplyManagerSelectedRowCollection;
            }
            return supplyManagerSelectedRowCollection;
        }
        /// <summary>
        /// mtrlIds is the dialog's ReturnData; supplyManageId above 0 assigns that source, and 0
        /// unassigns.
        /// </summary>
        private void SetMaterialSupplySource(object mtrlIds, long supplyManageId)
        {
            if (mtrlIds == null)
            {
                return;
            }
            if (supplyManageId < 0)
            {
                // Negative ids are treated as 0, the unassign path.
                supplyManageId = 0;
            }
            IEnumerable<SupplyManager> ids = mtrlIds as IEnumerable<SupplyManager>;
            List<long> distids = ids.Select(e => Convert.ToInt64(e.PrimaryKeyValue)).ToList();
            List<SupplyManager> idsToMaterial = ids.ToList();
            IOperationResult operationResult = new OperationResult();
            // 指派
            if (supplyManageId > 0)
            {
                long demandOrgId = selectedBaseView.DemandOrgId_Id;
                List<long> orgIds = selectedBaseView.SUPPLYMANAGEENTRYList.Select(p => p.SupplyOrgId_Id).Distinct().ToList();


                
                // Asks which chosen materials lack an audited, non-forbidden counterpart under the
                // record's supply organizations; those cannot be assigned.
                List<long> exceptMaterial = SupplyManagementServiceHelper.GetNotExistSupplyMaterial(this.Context, distids, demandOrgId, orgIds);
                if (!ListUtils.IsEmpty(exceptMaterial))
                {
                    // Rows are matched back by primary key so the error lines can show each
                    // material's name and number.
                    List<SupplyManager> exceptListRow = ids.Where(p => exceptMaterial.Contains(Convert.ToInt64(p.PrimaryKeyValue))).ToList();
                    // XXX，指派供应来源失败，其供应组织下不存在己审核未禁用的物料!
                    foreach (var listRow in exceptListRow)
                    {
                        OperateResult result = new OperateResult();
                        result.Message = string.Format(ResManager.LoadKDString("{0}，指派供应来源失败，其供应组织下不存在己审核未禁用的物料!", "015098000018519", SubSystemType.MFG), listRow.Name);
                        result.MessageType = MessageType.Error;
                        result.Name = listRow.Number;
                        result.PKValue = listRow.PrimaryKeyValue;
                        result.SuccessStatus = false;
                        operationResult.OperateResult.Add(result);
                    }
                    // Example: 5 chosen and 2 rejected leaves 3 ids to write and 3 rows for
                    // success lines.
                    distids = distids.Except(exceptMaterial).ToList();
                    idsToMaterial = ids.Except(exceptListRow).ToList();
                    // When every material is rejected, only the error lines are shown and no link
                    // is written.
                    if (ListUtils.IsEmpty(distids))
                    {
                        this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
                        return;
                    }
                }
            }
            // Writes the link for the remaining ids; with 0 it clears their supply source.
            SupplyManagementServiceHelper.SetMaterialSupply(this.Context, distids, supplyManageId);
            for (int i = 0; i < idsToMaterial.Count; i++)
            {
                // XXX，指派供应来源成功
                OperateResult result = new OperateResult();
                var listRow = idsToMaterial[i];
                if (supplyManageId <= 0)
                {
                    result.Message = string.Format(ResManager.LoadKDString("{0}，反指派供应来源成功！", "015098000018520", SubSystemType.MFG), listRow.Name);
                }
                else
                {
                    result.Message = string.Format(ResManager.LoadKDString("{0}，指派供应来源成功！", "015098000002890", SubSystemType.MFG), listRow.Name);
                }

                result.MessageType = MessageType.Error;
                result.Name = listRow.Number;
                result.PKValue = listRow.PrimaryKeyValue;
                // RowIndex counts only the rows written here, not the rejected ones.
                result.RowIndex = i;
                result.SuccessStatus = true;
                operationResult.OperateResult.Add(result);
            }
            // Error lines from the assign check and success lines appear together in one batch
            // tips form.
            this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
        }
    }
}
