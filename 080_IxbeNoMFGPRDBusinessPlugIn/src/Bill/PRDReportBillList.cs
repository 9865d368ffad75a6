/*
 * Extends the list view of the PRD_MORPT report bill with toolbar actions, push filtering,
 * audit-result tidying and an entry button link. The backflush action checks the user's rights,
 * keeps only selected rows whose production org the user may view, and then opens the
 * PRD_BackFlush form with an "e," or "b,"-prefixed id string. The lot/serial action loads the
 * first selected bill's entry, asks LotSNRelationServiceHelper for matching or new
 * QT_LotSNRelation data, and opens either a modal list, one existing bill or a new prefilled bill.
 * The other handlers run after their base versions and touch only their own event arguments.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.QM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// List plug-in whose handlers use this.ListView.SelectedRowsInfo for the rows the user picked
    /// and this.View for showing forms and messages.
    /// </summary>
    public class PRDReportBillList : BaseControlList
    {
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string barItemKey;
            // Only the two custom buttons are handled here; every other key does nothing beyond
            // the base handling.
            if ((barItemKey = e.BarItemKey) != null && (barItemKey == "tbShowBackFlush" || barItemKey == "tbLotSNR"))
            {
                if (e.BarItemKey == "tbShowBackFlush")
                {
                    this.ShowBackFlush();
                    return;
                }
                // Reached only for tbLotSNR, because tbShowBackFlush returns above.
                this.ProcessLotSNR();
            }
        }

        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            List<ConvertBillElement> list = e.Bills as List<ConvertBillElement>;
            FormOperationEnum convertOperation = e.ConvertOperation;
            // Filtering applies only to Push; other convert operations and empty lists pass
            // through unchanged.
            if (convertOperation == FormOperationEnum.Push && !ListUtils.IsEmpty<ConvertBillElement>(list))
            {
                // Drops every push target whose FormID equals QT_LotSNRelation in any letter case,
                // so that target is not offered from this list.
                list = (from w in list
                        where !StringUtils.EqualsIgnoreCase(w.FormID, "QT_LotSNRelation")
                        select w).ToList<ConvertBillElement>();
            }
            // The filtered list replaces the event's target list.
            e.Bills = list;
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Only a successful Audit is post-processed; any other operation, or a failed audit,
            // keeps its results as returned.
            if (!e.Operation.IsEqualOperation("Audit") || !e.ExecuteResult)
            {
                return;
            }
            OperateResultCollection operateResultCollection = new OperateResultCollection();
            // GroupBy keeps groups in the order each PKValue first appears, so results for the
            // same bill end up next to each other.
            IEnumerable<IGrouping<object, OperateResult>> enumerable = from p in e.OperationResult.OperateResult
                                                                       group p by p.PKValue;
            foreach (IGrouping<object, OperateResult> source in enumerable)
            {
                foreach (OperateResult item in source)
                {
                    // Skips any result the new collection already reports as contained, so a
                    // repeated entry is added once.
                    if (!operateResultCollection.Contains(item))
                    {
                        operateResultCollection.Add(item);
                    }
                }
            }
            // The regrouped collection replaces the operation's result list.
            e.OperationResult.OperateResult = operateResultCollection;
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            string fieldKey;
            // The key is upper-cased before comparing, so FMoBillNo and FMOBILLNO both match.
            if ((fieldKey = e.FieldKey.ToUpper()) != null && fieldKey == "FMOBILLNO")
            {
                // Passes the clicked row, the entry key name FEntity_FENTRYID, the FMoId field and
                // the PRD_MO form id to MFGBillUtil, together with the PRD_MORPT form id.
                MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FENTRYID", "FMoId", "PRD_MO", new Tuple<string, string>("PRD_MORPT", ""), "");
            }
        }

        private void ProcessLotSNR()
        {
            // Only the first selected row is used, even when several are selected.
            ListSelectedRow listSelectedRow = this.ListView.SelectedRowsInfo.FirstOrDefault<ListSelectedRow>();
            if (ObjectUtils.IsNullOrEmpty(listSelectedRow))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要查看的数据！", "015078000002340", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            long entryId = Convert.ToInt64(listSelectedRow.EntryPrimaryKeyValue);
            string PrimaryKeyValue = listSelectedRow.PrimaryKeyValue;
            // Loads the full bill, with all its entries, for that row's header key.
            DynamicObject[] array = BusinessDataServiceHelper.Load(base.Context, new List<string>
            {
                PrimaryKeyValue
            }.ToArray(), this.ListView.BillBusinessInfo.GetDynamicObjectType());
            if (ListUtils.IsEmpty<DynamicObject>(array))
            {
                return;
            }
            // Picks the entry whose Id equals the selected row's entry key, so the lot and serial
            // unit read below come from the clicked entry.
            DynamicObject dynamicObject = (from w in array.FirstOrDefault<DynamicObject>().GetDynamicValue<DynamicObjectCollection>("PRD_MORPTENTRY", null)
                                           where w.GetDynamicValue("Id", 0L) == entryId
                                           select w).FirstOrDefault<DynamicObject>();
            int dynamicValue = dynamicObject.GetDynamicValue("Seq", 0);
            long snUnitId = dynamicObject.GetDynamicValue("SNUnitID_Id", 0L);
            long lotId = dynamicObject.GetDynamicValue("Lot_Id", 0L);
            // At least one of the serial unit and lot ids must be positive. For example,
            // SNUnitID_Id 0 with Lot_Id 0 shows a notice and stops.
            if (snUnitId <= 0L && lotId <= 0L)
            {
                this.View.ShowMessage(ResManager.LoadKDString("生产订单参数未启用生产汇报单指定序列号选项并且当前分录批号为空，不能生成批号序列号关系维护！", "015078000018912", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }
            // Builds the source row from the bill key, entry id, entry Seq and the PRD_MORPT form
            // id for the lookup below.
            ListSelectedRow entrySelectedRow = new ListSelectedRow(PrimaryKeyValue, entryId.ToString(), dynamicValue, "PRD_MORPT");
            // Item2 holds ids of existing QT_LotSNRelation bills. Item1 holds data for a new one.
            Tuple<List<DynamicObject>, List<long>> lotSNRBySrcBillInfos = LotSNRelationServiceHelper.GetLotSNRBySrcBillInfos(base.Context, "PRD_MORPT", entryId, entrySelectedRow);
            BillShowParameter billShowParameter = new BillShowParameter();
            if (!ListUtils.IsEmpty<long>(lotSNRBySrcBillInfos.Item2))
            {
                int num = lotSNRBySrcBillInfos.Item2.Count<long>();
                if (num > 1)
                {
                    // With several existing bills, opens a modal lookup list restricted to those
                    // ids.
                    ListSelBillShowParameter showParameter = new ListSelBillShowParameter
                    {
                        FormId = "QT_LotSNRelation",
                        PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                        ParentPageId = this.View.PageId,
                        IsLookUp = true
                    };
                    showParameter.OpenStyle.ShowType = ShowType.Modal;
                    // For ids 5 and 9 this gives the filter " FID IN (5,9) ".
                    showParameter.ListFilterParameter.Filter = string.Format(" FID IN ({0}) ", string.Join<long>(",", lotSNRBySrcBillInfos.Item2));
                    this.View.ShowForm(showParameter);
                    return;
                }
                if (num == 1)
                {
                    // With exactly one existing bill, opens it read-only inside the container
                    // under a new page id.
                    billShowParameter.PKey = lotSNRBySrcBillInfos.Item2.FirstOrDefault<long>().ToString();
                    billShowParameter.Status = OperationStatus.VIEW;
                    billShowParameter.FormId = "QT_LotSNRelation";
                    billShowParameter.ParentPageId = base.View.PageId;
                    billShowParameter.PageId = SequentialGuid.NewGuid().ToString();
                    billShowParameter.OpenStyle.ShowType = ShowType.InContainer;
                    billShowParameter.CustomParams.Add("showbeforesave", "1");
                    this.View.ShowForm(billShowParameter);
                    return;
                }
            }
            else if (!ListUtils.IsEmpty<DynamicObject>(lotSNRBySrcBillInfos.Item1))
            {
                billShowParameter.CustomComplexParams.Add("LotSNR", lotSNRBySrcBillInfos.Item1);
                billShowParameter.Status = OperationStatus.ADDNEW;
                billShowParameter.FormId = "QT_LotSNRelation";
                billShowParameter.ParentPageId = base.View.PageId;
                billShowParameter.PageId = SequentialGuid.NewGuid().ToString();
                billShowParameter.OpenStyle.ShowType = ShowType.InContainer;
                billShowParameter.CustomParams.Add("showbeforesave", "1");
                this.View.ShowForm(billShowParameter);
            }
        }

        private void ShowBackFlush()
        {
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = "PRD_BackFlush";
            // The user must first pass the function permission check on PRD_BackFlush. Otherwise
            // an error notice is shown and nothing else runs.
            PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!permissionAuthResult.Passed)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有倒冲领料工作台的查看权限！", "015078000002339", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            ListSelectedRowCollection listSelectedRowCollection = this.ListView.SelectedRowsInfo;
            object[] array = (from x in listSelectedRowCollection
                              select x.DataRow["FId"]).ToArray<object>();
            MetaDataServiceHelper.Load(base.Context, "PRD_MORPT", true);
            // Uses a reduced business info built from GetPrdFields, so this load only needs the
            // bill id and production org.
            DynamicObjectType dynamicObjectType = this.ListView.BillBusinessInfo.GetSubBusinessInfo(this.GetPrdFields()).GetDynamicObjectType();
            // Maps each selected bill id to its production org id.
            Dictionary<long, long> dictionary = BusinessDataServiceHelper.Load(base.Context, array, dynamicObjectType).ToDictionary((DynamicObject x) => x.GetDynamicValue("Id", 0L), (DynamicObject x) => x.GetDynamicValue("PrdOrgId_Id", 0L));
            BusinessObject orgPermissionObject = new BusinessObject();
            orgPermissionObject.Id = "PRD_BackFlush";
            orgPermissionObject.SubSystemId = this.View.Model.SubSytemId;
            // Org ids in which the user holds the same PRD_BackFlush permission. They become
            // dictionary keys for the lookups below.
            List<long> permissionOrg = PermissionServiceHelper.GetPermissionOrg(base.Context, orgPermissionObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            Dictionary<long, long> permittedOrgs = permissionOrg.ToDictionary((long key) => key);
            ListSelectedRowCollection permittedRows = new ListSelectedRowCollection();
            foreach (ListSelectedRow listSelectedRow in listSelectedRowCollection)
            {
                long num;
                // A bill missing from the map leaves num at 0. Its row is then kept only if 0 is
                // one of the permitted org ids.
                dictionary.TryGetValue(Convert.ToInt64(listSelectedRow.DataRow["FID"]), out num);
                if (permittedOrgs.ContainsKey(num))
                {
                    permittedRows.Add(listSelectedRow);
                }
            }
            // From here on only rows from permitted orgs are used.
            listSelectedRowCollection = permittedRows;
            List<string> list = new List<string>();
            List<string> billIds = new List<string>();
            foreach (ListSelectedRow selectedRow in listSelectedRowCollection)
            {
                // Entry keys and bill keys are gathered separately. Rows picked at header level
                // may carry no entry key.
                if (!string.IsNullOrWhiteSpace(selectedRow.EntryPrimaryKeyValue))
                {
                    list.Add(selectedRow.EntryPrimaryKeyValue);
                }
                if (!string.IsNullOrWhiteSpace(selectedRow.PrimaryKeyValue))
                {
                    billIds.Add(selectedRow.PrimaryKeyValue);
                }
            }
            // Both lists are empty when nothing was selected or when the org filter removed every
            // row. Either way one combined error notice is shown.
            if (list.Count <= 0 && billIds.Count <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("未勾选列表数据或该用户在所选单据下的生产组织中不存在倒冲领料的查看权限，请检查！", "015078000028447", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                return;
            }
            // Loads each distinct bill once, with full entry data, to check the backflush flags.
            DynamicObject[] bills = BusinessDataServiceHelper.Load(base.Context, (from e in billIds.Distinct<string>()
                                                                                  select e).ToArray<string>(), this.ListView.BillBusinessInfo.GetDynamicObjectType());
            List<DynamicObject> backflushBills = bills.ToList<DynamicObject>();
            if (list.Count > 0)
            {
                // Removes each selected entry id whose entry is neither ProductType "1" nor marked
                // ISBACKFLUSH. If none are left, the user is told and the form is not opened.
                list.RemoveAll((string e) => (from o in bills
                                              let entry = (o["PRD_MORPTENTRY"] as DynamicObjectCollection).FirstOrDefault((DynamicObject w) => w["Id"].ToString().Equals(e))
                                              where entry != null
                                              select entry).FirstOrDefault((DynamicObject d) => d["ProductType"].ToString().Equals("1") || Convert.ToBoolean(d["ISBACKFLUSH"].ToString())) == null);
                if (list.Count <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当前选择分录【倒冲领料】为否，无法下推倒冲领料单！", "015078000025176", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                    return;
                }
            }
            else
            {
                // Header-level selection: bills with no qualifying entry are dropped. If none
                // remain, the method returns without a message.
                backflushBills.RemoveAll((DynamicObject e) => (from w in e["PRD_MORPTENTRY"] as DynamicObjectCollection
                                                      where w["ProductType"].ToString().Equals("1") || Convert.ToBoolean(w["ISBACKFLUSH"].ToString())
                                                      select w).FirstOrDefault<DynamicObject>() == null);
                if (backflushBills.Count <= 0)
                {
                    return;
                }
            }
            // The prefix tells the form whether entry or bill ids follow. Entries 101 and 102 give
            // "e,101,102". With no entry ids, bills 7 and 8 give "b,7,8".
            string text = (list.Count > 0) ? ("e," + string.Join<string>(",", list)) : ("b," + string.Join<string>(",", billIds));
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = "PRD_BackFlush";
            // The backflush form opens in its own tab, with the id string passed as the custom
            // parameter "ids".
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.SingleTab;
            dynamicFormShowParameter.CustomParams.Add("ids", text);
            this.View.ShowForm(dynamicFormShowParameter);
        }

        /// <summary>
        /// Field keys for the reduced metadata used in ShowBackFlush: the bill id and the
        /// production org.
        /// </summary>
        private List<string> GetPrdFields()
        {
            List<string> result = new List<string>
            {
                "FID",
                "FPrdOrgId"
            };
            return result;
        }
    }
}
