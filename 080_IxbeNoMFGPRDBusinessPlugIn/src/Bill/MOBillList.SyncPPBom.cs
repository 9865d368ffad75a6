/*
 * Adds three production-order actions to the list view: an audit log for rows entering the order
 * split feature, a check of which selected rows may be split, and the launch of the BOM "sync
 * update" dialog for the selected order entries. ValidateProDuctType collects every failing rule
 * into one message rather than stopping at the first. WriteLog records one entry per row in a
 * single batch write. SynUpdatePPBom checks permission, selection and entry visibility in turn,
 * cancelling the click on the first failure. It then gathers BOM and entry ids from the loaded
 * orders and passes only approved, unforbidden BOMs to the modal form.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class MOBillList : BaseControlList
    {
        /// <summary>
        /// K3 MOSplit
        /// </summary>
        private void WriteLog(DynamicObjectCollection moInfos)
        {
            // Builds one log object per row so that the log is written with one batch call rather
            // than one call per row.
            List<LogObject> list = new List<LogObject>();
            foreach (DynamicObject item in moInfos)
            {
                // The description carries the bill number and the entry sequence, so a bill split
                // on several entries gives several distinct log lines.
                string billNo = item.GetDynamicValue<string>("FBILLNO", null);
                string description = string.Format(ResManager.LoadKDString("生产订单{0}第{1}行分录进入生产订单拆分功能", "015078030041529", SubSystemType.PRD), billNo, item.GetDynamicValue<int>("FSEQ", 0));
                // A fresh GUID is used as the key of each log object, so two rows of the same bill
                // never share one.
                list.Add(new LogObject
                {
                    pkValue = Guid.NewGuid().ToString(),
                    Environment = OperatingEnvironment.Client,
                    Description = description,
                    SubSystemId = base.View.OpenParameter.SubSystemId,
                    ObjectTypeId = "PRD_MO",
                    OperateName = ResManager.LoadKDString("订单拆分", "015078000021397", SubSystemType.PRD)
                });
            }
            // With an empty row collection nothing is written and no service call is made.
            if (!ListUtils.IsEmpty<LogObject>(list))
            {
                LogServiceHelper.BatchWriteLog(base.Context, list);
            }
        }

        /// <summary>
        /// 拆分：生产订单未审核；生产订单分录状态不是计划确认、开工、下达；
        /// </summary>
        private bool ValidateProDuctType(DynamicObjectCollection moInfos, out string errMessage)
        {
            // The result starts true and is only ever set to false, so one failing rule on any row
            // fails the whole selection.
            bool result = true;
            StringBuilder stringBuilder = new StringBuilder();
            // Closed dates are fetched once for the distinct production organisations rather than
            // once per row, and are looked up by organisation id further down.
            List<long> orgIds = (from x in moInfos
                                 select x.GetDynamicValue<long>("FPRDORGID", 0L)).Distinct().ToList();
            List<KeyValuePair<long, string>> hslist = FINServiceHelperForMFG.GetHSLastClosedDate(base.Context, orgIds);
            foreach (DynamicObject moInfo in moInfos)
            {
                string productType = moInfo.GetDynamicValue<string>("FPRODUCTTYPE", null);
                long seq = moInfo.GetDynamicValue<long>("FSEQ", 0L);
                string billNo = moInfo.GetDynamicValue<string>("FBILLNO", null);
                string documentStatus = moInfo.GetDynamicValue<string>("FDOCUMENTSTATUS", null);
                string status = moInfo.GetDynamicValue<string>("FSTATUS", null);
                decimal qty = moInfo.GetDynamicValue<decimal>("FQTY", 0m);
                decimal reportQty = moInfo.GetDynamicValue<decimal>("RPTQTY", 0m);
                decimal repQuaSelQty = moInfo.GetDynamicValue<decimal>("FREPQUASELAUXQTY", 0m);
                DateTime conveyDate = moInfo.GetDynamicValue<DateTime>("FCONVEYDATE", default(DateTime));
                long prdOrgId = moInfo.GetDynamicValue<long>("FPRDORGID", 0L);
                // Rows whose bill is not in status "C" fail; the message treats that status as
                // approved.
                if (!documentStatus.Equals("C"))
                {
                    stringBuilder.AppendFormat(ResManager.LoadKDString("编号{0}的生产订单未审核，不允许拆分。", "015078000036368", SubSystemType.PRD) + "\n", billNo);
                    result = false;
                }
                // Only product type "1" may be split; by the message, every other type is a
                // co-product or by-product.
                if (!productType.Equals("1"))
                {
                    stringBuilder.AppendFormat(ResManager.LoadKDString("编号{0}的生产订单第{1}行分录的产品类型是联副产品，不允许拆分。", "015078000036363", SubSystemType.PRD) + "\n", billNo, seq);
                    result = false;
                }
                // Entry status must be 2, 3 or 4, the three business states the message lists as
                // splittable.
                if (!status.Equals("2") && !status.Equals("3") && !status.Equals("4"))
                {
                    stringBuilder.AppendFormat(ResManager.LoadKDString("编号{0}的生产订单第{1}行分录的业务状态不是计划确认、开工、下达，不允许拆分。", "015078000036364", SubSystemType.PRD) + "\n", billNo, seq);
                    result = false;
                }
                // Production quantity must exceed both selected quantities. For example, qty 100
                // with report quantity 100 fails, and qty 100 with report 60 and inbound selection
                // 40 passes.
                if (qty <= repQuaSelQty || qty <= reportQty)
                {
                    stringBuilder.AppendFormat(ResManager.LoadKDString("编号{0}的生产订单第{1}行分录的生产数量<=汇报选单数量或者<=报废品入库选单数量+不合格品入库选单+合格品入库选单+返工品入库选单数,不允许拆分。", "015078000021673", SubSystemType.PRD) + "\n", billNo, seq);
                    result = false;
                }
                // Only a set release date is checked, and only while the parameter that allows
                // splitting orders released before closing is off (it is on when not set).
                if (conveyDate != default(DateTime)
                    && !MFGServiceHelper.GetSystemProfile<bool>(base.Context, prdOrgId, "MFG_ProducutonParameter", "IsPermitDoConveryBfHSClose", true))
                {
                    // The organisation's closed date is stored as a string and converted; the
                    // first pair whose key matches the row's organisation is used.
                    DateTime closedDate = hslist.Where((KeyValuePair<long, string> x) => x.Key == prdOrgId).FirstOrDefault().Value.ConvertTo<DateTime>(default(DateTime));
                    // Fails only when the release date is strictly earlier than the closed date,
                    // so releasing on the closed date itself is allowed.
                    if (DateTime.Compare(conveyDate, closedDate) < 0)
                    {
                        stringBuilder.AppendFormat(ResManager.LoadKDString("编号{0}的生产订单第{1}行分录下达日期，在关账日期之前，不允许拆分。", "015078000036366", SubSystemType.PRD) + "\n", billNo, seq);
                        result = false;
                    }
                }
            }
            // Each failure adds its own newline-terminated line, so one row can contribute several
            // messages.
            errMessage = stringBuilder.ToString();
            return result;
        }

        /// <summary>
        /// Returns whether the current user passes the function permission check on the given
        /// business object, scoped to the view model's subsystem.
        /// </summary>
        private bool VaildateIsHavePermission(string perItemId)
        {
            return PermissionServiceHelper.FuncPermissionAuth(base.Context, new BusinessObject
            {
                Id = perItemId,
                SubSystemId = base.View.Model.SubSytemId
            }, "6e44119a58cb4a8e86f6c385e14a17ad").Passed;
        }

        /// <summary>
        /// Handles the sync-update bar item, which pushes BOM changes to the selected production
        /// order entries. Each rejection shows a message and sets e.Cancel so the click goes no
        /// further.
        /// </summary>
        private void SynUpdatePPBom(BarItemClickEventArgs e)
        {
            // The permission result is fetched only while the cached value is empty, then reused
            // on later clicks in the same view.
            if (ObjectUtils.IsNullOrEmpty(authSynsResult))
            {
                authSynsResult = PermissionServiceHelper.FuncPermissionAuth(base.View.Context, new BusinessObject
                {
                    Id = "ENG_BOM"
                }, "55488307023b99");
            }
            if (!authSynsResult.Passed)
            {
                base.View.ShowMessage(ResManager.LoadKDString("用户无物料清单中同步更新权限，请检查", "015078000017201", SubSystemType.PRD));
                e.Cancel = true;
                return;
            }
            long selectedId = 0L;
            // Rejects the click when no row is current, or when its primary key is not a positive
            // number.
            if (base.ListView.CurrentSelectedRowInfo == null || !long.TryParse(base.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out selectedId) || selectedId <= 0L)
            {
                base.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015072000002180", SubSystemType.PRD));
                e.Cancel = true;
                return;
            }
            // A blank entry key means the list is showing only headers, so there are no entry ids
            // to work with.
            List<string> entryKeys = (from s in base.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues()
                                      select s).ToList();
            if (entryKeys.Any((string a) => a.IsNullOrEmptyOrWhiteSpace()))
            {
                base.View.ShowErrMessage(ResManager.LoadKDString("当前列表未显示订单明细，过滤方案先勾选显示订单明细表体", "015078000017207", SubSystemType.PRD));
                e.Cancel = true;
                return;
            }
            // The earlier blank check guarantees every entry key is non-blank before it is
            // converted to a long.
            List<long> pEntryIds = base.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().Select((string s) => Convert.ToInt64(s)).ToList();
            IEnumerable<object> billIds = (from s in base.ListView.SelectedRowsInfo.GetPrimaryKeyValues()
                                           select (object)s).Distinct();
            // Whole bills are loaded, because the grouping step below needs entries that were not
            // selected.
            List<DynamicObject> moInfo = BusinessDataServiceHelper.Load(base.Context, billIds.ToArray(), base.View.Model.BillBusinessInfo.GetDynamicObjectType()).ToList();
            List<long> entryIds = new List<long>();
            List<long> bomIds = new List<long>();
            foreach (DynamicObject item in moInfo)
            {
                DynamicObjectCollection treeEntity = item.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
                // Keeps only the selected entries whose status is neither "6" nor "7".
                List<DynamicObject> validEntries = (from w in treeEntity
                                                    where w.GetDynamicValue<string>("Status", null) != "6" && w.GetDynamicValue<string>("Status", null) != "7" && pEntryIds.Contains(w.GetDynamicValue<long>("Id", 0L))
                                                    select w).ToList();
                // A bill with no remaining selected entries adds nothing and is skipped.
                if (ListUtils.IsEmpty<DynamicObject>(validEntries))
                {
                    continue;
                }
                List<DynamicObject> mainEntries = (from w in validEntries
                                                   where w.GetDynamicValue<string>("ProductType", null) == "1"
                                                   select w).ToList();
                List<DynamicObject> coByEntries = (from w in validEntries
                                                   where w.GetDynamicValue<string>("ProductType", null) == "2" || w.GetDynamicValue<string>("ProductType", null) == "3"
                                                   select w).ToList();
                // Co-products and by-products (types "2" and "3") are not synced themselves; their
                // group numbers are used to pull in the main product of each group.
                List<int> groups = (from s in coByEntries
                                    select s.GetDynamicValue<int>("Group", 0) into s2
                                    select s2).Distinct().ToList();
                // Searches the bill's whole entry tree, not just the selection. So selecting only
                // a by-product in group 2 brings in the group-2 main product entry and its BOM.
                List<DynamicObject> groupMainEntries = (from w in treeEntity
                                                        where w.GetDynamicValue<string>("ProductType", null) == "1" && groups.Contains(w.GetDynamicValue<int>("Group", 0))
                                                        select w).ToList();
                // Entries without a BOM version add no BOM id, but their entry ids are still
                // collected on the next line.
                List<long> mainBomIds = (from s in mainEntries.Where((DynamicObject w) => w.GetDynamicValue<long>("BomId_Id", 0L) != 0L)
                                         select s.GetDynamicValue<long>("BomId_Id", 0L)).ToList();
                List<long> mainEntryIds = (from s in mainEntries
                                           select s.GetDynamicValue<long>("Id", 0L)).ToList();
                List<long> groupBomIds = (from s in groupMainEntries.Where((DynamicObject w) => w.GetDynamicValue<long>("BomId_Id", 0L) != 0L)
                                          select s.GetDynamicValue<long>("BomId_Id", 0L)).ToList();
                List<long> groupEntryIds = (from s in groupMainEntries
                                            select s.GetDynamicValue<long>("Id", 0L)).ToList();
                // Ids from every bill go into shared lists; duplicates are removed only when the
                // lists are used.
                bomIds.AddRange(mainBomIds);
                entryIds.AddRange(mainEntryIds);
                bomIds.AddRange(groupBomIds);
                entryIds.AddRange(groupEntryIds);
            }
            // No BOM ids at all means every selected entry lacked a BOM version or was filtered
            // out by status.
            if (!ListUtils.IsEmpty<long>(bomIds))
            {
                FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.View.Context, "ENG_BOM", true);
                IEnumerable<object> bomIdKeys = bomIds.Distinct().Select((long s) => (object)s);
                // BOMs are read from the cache and then narrowed to those in status "C" with
                // forbid status "A".
                List<DynamicObject> bomData = BusinessDataServiceHelper.LoadFromCache(base.View.Context, bomIdKeys.ToArray(), formMetadata.BusinessInfo.GetDynamicObjectType()).ToList();
                bomData = (from w in bomData
                           where w.GetDynamicValue<string>("DocumentStatus", null) == "C" && w.GetDynamicValue<string>("ForbidStatus", null) == "A"
                           select w).ToList();
                if (bomData.Count == 0)
                {
                    base.View.ShowErrMessage(ResManager.LoadKDString("选择生产订单分录对应的BOM数据状态不为已审核或禁用状态为禁用，请重新选择数据", "015078000017206", SubSystemType.PRD));
                    e.Cancel = true;
                }
                else
                {
                    // The id list is rebuilt from the BOMs that passed the filter, so ids of
                    // rejected BOMs are not sent to the dialog.
                    bomIds = (from s in bomData
                              select s.GetDynamicValue<long>("Id", 0L)).Distinct().ToList();
                    // The distinct use organisations of those BOMs are handed to the dialog
                    // alongside the ids.
                    List<long> useOrgIds = (from s in bomData
                                            select s.GetDynamicValue<long>("UseOrgId_Id", 0L)).Distinct().ToList();
                    FormMetadata paramMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.View.Context, "ENG_BOM_BILLPARAM", true);
                    // The reference date and the skip-expand flag come from the current user's BOM
                    // parameters, so the dialog follows the user's own settings.
                    DynamicObject userParam = UserParamterServiceHelper.Load(base.View.Context, paramMetadata.BusinessInfo, base.View.Context.UserId, "ENG_BOM", "UserParameter");
                    userParam.GetDynamicValue<string>("UpdateRange", null);
                    string conSultDate = userParam.GetDynamicValue<string>("ConSultDate", null);
                    bool isSkipExpand = userParam.GetDynamicValue<bool>("IsSkipExpand", false);
                    // The dialog opens modally with the production order list shown and the
                    // subcontract list hidden.
                    DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                    showParameter.OpenStyle.ShowType = ShowType.Modal;
                    showParameter.FormId = "ENG_SYNSUPDATEPPBOM";
                    showParameter.CustomComplexParams.Add("BomData", bomData);
                    showParameter.CustomComplexParams.Add("BomId", bomIds);
                    showParameter.CustomComplexParams.Add("UserOrgId", useOrgIds);
                    showParameter.CustomComplexParams.Add("IsShowPrdList", true);
                    showParameter.CustomComplexParams.Add("IsShowSubList", false);
                    showParameter.CustomComplexParams.Add("ConSultDate", conSultDate);
                    showParameter.CustomComplexParams.Add("IsSkipExpand", isSkipExpand);
                    // Passes the de-duplicated entry ids, including main product entries that were
                    // added through grouping.
                    showParameter.CustomComplexParams.Add("EntryIds", entryIds.Distinct().ToList());
                    showParameter.ParentPageId = "PRD_MO";
                    base.View.ShowForm(showParameter);
                }
            }
            else
            {
                // Reached when no bill contributed a BOM id, either because no entry had a BOM or
                // because every selected entry was excluded by status.
                base.View.ShowErrMessage(ResManager.LoadKDString("所选的生产订单分录未填入BOM版本或订单状态是结案、结算状态，不允许更新用料清单操作", "015078000017208", SubSystemType.PRD));
                e.Cancel = true;
            }
        }
    }
}
