/*
 * Maintains a supply-source bill whose entry rows list supply organizations for one header demand
 * organization, and assigns or unassigns materials to that bill. Changing the demand organization
 * clears every entry row, and the same demand organization drives each supply-org lookup, default
 * and check. Lookups and typed entry for FSupplyOrgId are narrowed to organizations that both
 * relate to the demand organization through plan relations and belong to function "102" or "104".
 * After a successful "Set" or "UnSet" operation a material list opens. Its selection flows into
 * SetMaterialSupplySource, which calls the service and shows per-material results in one batch
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;
using KDResManager = Kingdee.BOS.Resource.ResManager;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Base
{
    /// <summary>
    /// 供应来源单据插件
    /// </summary>
    [Description("供应来源单据插件")]
    public class SupplyManagementEdit : AbstractMFGBillPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Whenever header field FDemandOrgId changes, SetSupplyFilter runs and deletes all
            // FEntity rows, so supply organizations chosen under the previous demand organization
            // never remain on the bill.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, this.SetSupplyFilter, new string[]
            {
                "FDemandOrgId"
            });
        }
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // On the standard edition the add, copy, delete and insert entry buttons are disabled,
            // so users cannot add or remove rows through the toolbar.
            if (this.Context.IsStandardEdition())
            {
                this.View.GetBarItem("FEntity", "tbAddEntry").Enabled = false;
                this.View.GetBarItem("FEntity", "tbCopyEntry").Enabled = false;
                this.View.GetBarItem("FEntity", "tbDeleteEntry").Enabled = false;
                this.View.GetBarItem("FEntity", "tbInsertEntry").Enabled = false;
            }
        }
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            // Only the first row gets a default: its supply organization becomes the demand
            // organization, and only when the demand organization is among the orgs of function
            // "102" or "104". Later rows start empty.
            if (e.Row == 0)
            {
                long value = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", -1, 0L, null);
                List<long> list = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "102").ToList<long>();
                List<long> collection = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "104").ToList<long>();
                list.AddRange(collection);
                // The flag is true when the demand organization is outside the combined list; with
                // no demand organization the value is 0 and the row is left unchanged unless 0 is
                // in the list.
                bool flag = !list.Contains(value);
                if (!flag)
                {
                    this.Model.SetValue("FSupplyOrgId", value, e.Row);
                }
            }
        }
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (e.BaseDataField.Key.Equals("FSupplyOrgId"))
            {
                bool noDemandOrg = Convert.ToInt64(MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", -1, 0L, null)) == 0L;
                // Without a demand organization the supply-org lookup is cancelled with a notice,
                // because the filter below is built from the demand organization.
                if (noDemandOrg)
                {
                    this.View.ShowErrMessage(KDResManager.LoadKDString("请先输入需求组织！", "015098000002884", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    e.Cancel = true;
                }
                else
                {
                    // The UI cache is turned off so each opening rebuilds the list with the
                    // current demand organization instead of reusing a list filtered for an
                    // earlier one.
                    e.EnableUICache = false;
                    this.SetSourceFieldFilter4F7(e);
                }
            }
        }
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (e.BaseDataField.Key.Equals("FSupplyOrgId"))
            {
                // Typed numbers get the same organization restriction as the lookup list, so a
                // supply organization outside the allowed set cannot be entered by code either.
                this.SetSourceFieldFilter4SetItem(e);
            }
        }
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            string key;
            if ((key = e.Key) != null && key == "FSupplyType")
            {
                // Only FSupplyType changes are checked; a failed check cancels the change and
                // UpdateView redraws the cell so it shows the previous value again.
                e.Cancel = !this.SupplyOrgCheck(e.Value.ToString(), e.Row);
                if (e.Cancel)
                {
                    this.View.UpdateView(e.Key, e.Row);
                }
            }
        }
        /// <summary>
        /// Returns whether a supply type may be used on a row, showing a notice at the first failed
        /// check. Type "0" always passes. Any other type needs a demand organization and a supply
        /// organization on the row. Type "2" also needs the demand organization among the "103"
        /// orgs, and type "1" needs the supply organization there. Example: type "1", demand org 3,
        /// supply org 8 not among the "103" orgs, so the result is false. A type such as "3" only
        /// needs both organizations filled.
        /// </summary>
        private bool SupplyOrgCheck(string supplyType, int row)
        {
            bool result;
            if (supplyType.Equals("0"))
            {
                result = true;
            }
            else
            {
                long value = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", -1, 0L, null);
                if (Convert.ToInt64(value) == 0L)
                {
                    this.View.ShowErrMessage(KDResManager.LoadKDString("请先录入需求组织！", "015098000002885", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    result = false;
                }
                else
                {
                    long[] orgIdsByFuncId = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "103");
                    // Checked before the supply organization, so with type "2" a demand
                    // organization outside the list fails even when the row has no supply
                    // organization yet.
                    bool demandOrgCannotStock = !orgIdsByFuncId.Contains(value) && supplyType.Equals("2");
                    if (demandOrgCannotStock)
                    {
                        this.View.ShowErrMessage(KDResManager.LoadKDString("需求组织不具有库存职能，不可选择跨组织入库！", "015098000002886", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                        result = false;
                    }
                    else
                    {
                        long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", row, 0L, null);
                        bool noSupplyOrg = Convert.ToInt64(supplyOrgId) == 0L;
                        if (noSupplyOrg)
                        {
                            this.View.ShowErrMessage(KDResManager.LoadKDString("请先录入供应组织！", "015098000002887", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                            result = false;
                        }
                        else
                        {
                            // The same "103" list fetched once above is reused for the
                            // supply-organization test.
                            bool supplyOrgCannotStock = !orgIdsByFuncId.Contains(supplyOrgId) && supplyType.Equals("1");
                            if (supplyOrgCannotStock)
                            {
                                this.View.ShowErrMessage(KDResManager.LoadKDString("供应组织不具有库存职能，不可选择跨组织领料！", "015098000002888", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                                result = false;
                            }
                            else
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }
        private void SetSupplyFilter(DynamicObject supplyManagerObject, object managerObject)
        {
            this.Model.DeleteEntryData("FEntity");
        }
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Nothing happens unless the operation returned a result that reports success.
            if (!(e.OperationResult == null || !e.OperationResult.IsSuccess))
            {
                bool isSet = e.Operation.Operation.Equals("Set");
                if (isSet)
                {
                    string value = MFGBillUtil.GetValue<string>(this.View.Model, "FForbidStatus", -1, null, null);
                    // A status of "B" blocks assignment with a notice and no list opens.
                    bool isForbidden = value.Equals("B");
                    if (isForbidden)
                    {
                        this.View.ShowErrMessage(KDResManager.LoadKDString("供应来源已经禁用，不能被指派！", "015098000002889", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    }
                    else
                    {
                        // The primary key is captured before the list opens, so the callback
                        // assigns the selected materials to this bill's key.
                        long pkId = Convert.ToInt64(this.View.Model.GetPKValue());
                        ListSelBillShowParameter assignShowParameter = new ListSelBillShowParameter();
                        assignShowParameter.FormId = "BD_MATERIAL";
                        assignShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                        // The material list is isolated to the demand organization as its use
                        // organization, allows multiple selection, and excludes rows whose
                        // FERPCLSID is 13.
                        assignShowParameter.UseOrgId = Convert.ToInt64((this.View.Model.GetValue("FDemandOrgId") as DynamicObject)["Id"]);
                        assignShowParameter.ParentPageId = this.View.PageId;
                        assignShowParameter.MultiSelect = true;
                        assignShowParameter.IsIsolationOrg = true;
                        assignShowParameter.ListFilterParameter.Filter = string.Format("FERPCLSID !='{0}'", 13);
                        this.View.ShowForm(assignShowParameter, delegate(FormResult selectData)
                        {
                            // The callback also runs when the list closes without a selection;
                            // SetMaterialSupplySource then receives null ReturnData and does
                            // nothing.
                            this.SetMaterialSupplySource(selectData.ReturnData, pkId);
                        });
                    }
                }
                else
                {
                    bool isUnSet = e.Operation.Operation.Equals("UnSet");
                    if (isUnSet)
                    {
                        object pkvalue = this.View.Model.GetPKValue();
                        bool noPkValue = pkvalue == null;
                        // Unassignment needs a saved bill: a null or non-positive key means no
                        // materials can be linked to it, so no list opens.
                        if (!noPkValue)
                        {
                            long num = Convert.ToInt64(pkvalue);
                            bool noSupplyId = num <= 0L;
                            if (!noSupplyId)
                            {
                                List<long> list = SupplyManagementServiceHelper.GetMaterialBySupply(this.View.Context, num);
                                bool noMaterials = ListUtils.IsEmpty<long>(list);
                                if (noMaterials)
                                {
                                    // With no linked materials the list still gets a non-empty
                                    // parameter; -1 is the only id the join can match, so the list
                                    // shows only a material with that id.
                                    list = new List<long>
                                    {
                                        -1L
                                    };
                                }
                                ListSelBillShowParameter unassignShowParameter = new ListSelBillShowParameter();
                                unassignShowParameter.FormId = "BD_MATERIAL";
                                unassignShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                                unassignShowParameter.ParentPageId = this.View.PageId;
                                unassignShowParameter.MultiSelect = true;
                                unassignShowParameter.IsIsolationOrg = false;
                                // The inner join against the split id list limits the material
                                // list to materials currently linked to this supply record, so
                                // only those can be picked for unassignment.
                                unassignShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
                                {
                                    FieldName = "FID",
                                    JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                                    ScourceKey = "FMATERIALID",
                                    TableName = "table(fn_StrSplit(@FID,',',1))",
                                    TableNameAs = "Tmp"
                                });
                                SqlParam item = new SqlParam("@FID", KDDbType.udt_inttable, list.Distinct<long>().ToArray<long>());
                                unassignShowParameter.SqlParams.Add(item);
                                this.View.ShowForm(unassignShowParameter, delegate(FormResult selectData)
                                {
                                    // A key of 0 tells SetMaterialSupplySource to unassign rather
                                    // than assign.
                                    this.SetMaterialSupplySource(selectData.ReturnData, 0L);
                                });
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies a material selection to the supply record pkId, or unassigns when pkId is 0 or
        /// negative, and reports one result per material. When assigning, materials that the
        /// service reports as missing under the bill's supply organizations are removed from the
        /// list and reported as failures first. Only the remaining ids go to SetMaterialSupply. If
        /// none remain, only the failures are shown and the service is not called.
        /// </summary>
        private void SetMaterialSupplySource(object mtrlIds, long pkId)
        {
            if (!(mtrlIds == null))
            {
                bool isNegativeId = pkId < 0L;
                if (isNegativeId)
                {
                    // A negative key is turned into 0, so it is treated the same as unassignment
                    // here and in the service call.
                    pkId = 0L;
                }
                IEnumerable<ListSelectedRow> enumerable = mtrlIds as IEnumerable<ListSelectedRow>;
                List<long> list = enumerable.Select((ListSelectedRow e) => Convert.ToInt64(e.PrimaryKeyValue)).ToList<long>();
                List<ListSelectedRow> selectedRows = enumerable.ToList<ListSelectedRow>();
                IOperationResult operationResult = new OperationResult();
                bool isAssign = pkId > 0L;
                if (isAssign)
                {
                    long value = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", -1, 0L, null);
                    DynamicObjectCollection dynamicObjectCollection = base.Model.DataObject["SUPPLYMANAGEENTRY"] as DynamicObjectCollection;
                    // All distinct supply organizations from the entry rows are sent to the
                    // service; for example rows with orgs 5, 5 and 7 give [5, 7].
                    List<long> orgIds = dynamicObjectCollection.Select((DynamicObject p) => Convert.ToInt64(p["SupplyOrgId_Id"])).Distinct<long>().ToList<long>();
                    List<long> exceptMaterial = SupplyManagementServiceHelper.GetNotExistSupplyMaterial(this.Context, list, value, orgIds);
                    bool hasExceptMaterial = !ListUtils.IsEmpty<long>(exceptMaterial);
                    if (hasExceptMaterial)
                    {
                        List<ListSelectedRow> exceptionList = (from p in enumerable
                                                               where exceptMaterial.Contains(Convert.ToInt64(p.PrimaryKeyValue))
                                                               select p).ToList<ListSelectedRow>();
                        foreach (ListSelectedRow current in exceptionList)
                        {
                            OperateResult operateResult = new OperateResult();
                            operateResult.Message = string.Format(KDResManager.LoadKDString("{0}，指派供应来源失败，其供应组织下不存在己审核未禁用的物料!", "015098000018519", SubSystemType.MFG, new object[0]), current.Name);
                            operateResult.MessageType = MessageType.Normal;
                            operateResult.Name = current.Number;
                            operateResult.PKValue = current.PrimaryKeyValue;
                            operateResult.SuccessStatus = false;
                            operationResult.OperateResult.Add(operateResult);
                        }
                        list = list.Except(exceptMaterial).ToList<long>();
                        // Except removes the very row objects taken from the same sequence in the
                        // query above, so selectedRows stays aligned with the filtered id list.
                        selectedRows = enumerable.Except(exceptionList).ToList<ListSelectedRow>();
                        bool noneLeft = ListUtils.IsEmpty<long>(list);
                        if (noneLeft)
                        {
                            this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
                            return;
                        }
                    }
                }
                // The same call serves both directions; only the key differs (0 for unassignment).
                SupplyManagementServiceHelper.SetMaterialSupply(this.Context, list, pkId);
                for (int i = 0; i < selectedRows.Count; i++)
                {
                    OperateResult successResult = new OperateResult();
                    ListSelectedRow listSelectedRow = selectedRows[i];
                    bool isUnassign = pkId <= 0L;
                    if (isUnassign)
                    {
                        successResult.Message = string.Format(KDResManager.LoadKDString("{0}，反指派供应来源成功！", "015098000018520", SubSystemType.MFG, new object[0]), listSelectedRow.Name);
                    }
                    else
                    {
                        successResult.Message = string.Format(KDResManager.LoadKDString("{0}，指派供应来源成功！", "015098000002890", SubSystemType.MFG, new object[0]), listSelectedRow.Name);
                    }
                    successResult.MessageType = MessageType.Normal;
                    successResult.Name = listSelectedRow.Number;
                    successResult.PKValue = listSelectedRow.PrimaryKeyValue;
                    // RowIndex is the position among the rows that were actually sent to the
                    // service, not the position in the original selection.
                    successResult.RowIndex = i;
                    successResult.SuccessStatus = true;
                    operationResult.OperateResult.Add(successResult);
                }
                // Success entries follow any failure entries already in the result, so one batch
                // dialog shows both.
                this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
            }
        }
        /// <summary>
        /// Restricts the supply-org lookup list to organizations that relate to the demand
        /// organization through plan relations, plus the demand organization itself, and that are
        /// among the "102" or "104" orgs. Example: plan relations [5, 7] plus demand org 3 give [5,
        /// 7, 3]. The function lists give [3, 5, 9], so the join yields [5, 3] in the order of the
        /// first list.
        /// </summary>
        private void SetSourceFieldFilter4F7(BeforeF7SelectEventArgs e)
        {
            long value = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", -1, 0L, null);
            List<long> orgByPlanRelation = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, value, true);
            // The demand organization is added so it can be chosen as its own supply organization
            // when it holds one of the two functions.
            orgByPlanRelation.Add(value);
            List<long> list = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "102").ToList<long>();
            List<long> collection = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "104").ToList<long>();
            list.AddRange(collection);
            // The join keeps duplicates from the plan-relation side, such as a demand org also
            // returned by plan relations, which is why Distinct is applied again when building the
            // parameter.
            IEnumerable<long> second = (from x in orgByPlanRelation
                                        join y in list.Distinct<long>()
                                        on x equals y
                                        select x);
            if (e.DynamicFormShowParameter is ListShowParameter)
            {
                ListShowParameter listShowParameter = e.DynamicFormShowParameter as ListShowParameter;
                // Both collections are replaced rather than appended to, so joins or parameters
                // already on the show parameter are discarded before the new join is added.
                listShowParameter.ExtJoinTables = new List<ExtJoinTableDescription>();
                listShowParameter.SqlParams = new List<SqlParam>();
                bool hasCandidates = second.Count<long>() > 0;
                if (hasCandidates)
                {
                    listShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        FieldName = "FID",
                        JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                        ScourceKey = "FORGID",
                        TableName = "table(fn_StrSplit(@FID,',',1))",
                        TableNameAs = "Tmp"
                    });
                    SqlParam sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, second.Distinct<long>().ToArray<long>());
                    listShowParameter.SqlParams.Add(sqlParam);
                }
                else
                {
                    // With no allowed organizations the filter "1=0" makes the lookup list empty
                    // instead of unfiltered.
                    listShowParameter.ListFilterParameter.Filter = " 1=0 ";
                }
            }
        }
        /// <summary>
        /// Repeats the lookup filter for values entered by number, adding the join to the query
        /// parameter; with no allowed organization the "1=0" filter makes every typed number fail
        /// to resolve.
        /// </summary>
        private void SetSourceFieldFilter4SetItem(BeforeSetItemValueByNumberArgs e)
        {
            long value = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", -1, 0L, null);
            List<long> orgByPlanRelation = PLNCommonServiceHelper.GetOrgByPlanRelation(this.Context, value, true);
            orgByPlanRelation.Add(value);
            List<long> list = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "102").ToList<long>();
            List<long> collection = OrganizationServiceHelper.GetOrgIdsByFuncId(this.Context, "104").ToList<long>();
            list.AddRange(collection);
            IEnumerable<long> second = (from x in orgByPlanRelation
                                        join y in list.Distinct<long>()
                                        on x equals y
                                        select x);
            // The query is lazy: it is evaluated here for the count and again below when the
            // parameter array is built.
            if (second.Count<long>() > 0)
            {
                e.QueryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
                {
                    FieldName = "FID",
                    JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                    ScourceKey = "FORGID",
                    TableName = "table(fn_StrSplit(@FID,',',1))",
                    TableNameAs = "Tmp"
                });
                SqlParam item = new SqlParam("@FID", KDDbType.udt_inttable, second.Distinct<long>().ToArray<long>());
                e.QueryBuilderParemeter.SqlParams.Add(item);
            }
            else
            {
                e.Filter = " 1=0 ";
            }
        }
    }
}
