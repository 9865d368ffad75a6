/*
 * A list plug-in for production orders. When orders are pushed to picking, feeding, return,
 * direct-transfer or QC return-application bills, it swaps the selected order rows for the related
 * PPBOM entry rows, sorted. When the PPBOM-to-direct-transfer rule is in the offered conversion
 * rules, it removes that rule. Clicks on the source-split number and sales-order number cells look
 * up the linked bill and open it, the second after a view-permission check. Private helpers open
 * or create lot/serial-number relation bills for one order entry, check ECNs, collect
 * flexible-production order ids for the chosen organizations, open the scheduling-exception list,
 * and open the split form after permission and selection checks.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.QM;
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.MFG.PRD.Common.EnumConst.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单列表插件
    /// </summary>
    public partial class MOBillList : BaseControlList
    {
        /// <summary>
        /// 选单选中单据体之后触发
        /// </summary>
        /// <param name="e"></param>
        public override void OnTargetBillChanged(TargetBillChangedEventArgs e)
        {
            // The base handler runs first, so anything it sets up exists before this method may
            // replace e.SelectedRows further down.
            base.OnTargetBillChanged(e);
            MFGBillUtil.GetUserParam<bool>(this.View, "isAutoCarryCoby", false);

            // This user parameter is passed on as the third argument of GetSelectRowsKeyOrList.
            // That call fills mos from the FTreeEntity selection, and its boolean result travels
            // with the list into the PPBOM lookup.
            var isHideFinalData = MFGBillUtil.GetUserParam<bool>(this.View, "SelectByBillId", false);
            //投料单等下推请领单进行排序
            if (e.ConvertOperation == FormOperationEnum.Push && (e.TargetFormId.EqualsIgnoreCase(MFGFormIdConst.SubSys_PRD.PickMtrlBill) || e.TargetFormId.EqualsIgnoreCase(MFGFormIdConst.SubSys_PRD.FeedMtrlBill) || e.TargetFormId.EqualsIgnoreCase(MFGFormIdConst.SubSys_PRD.ReturnMtrlBill) || e.TargetFormId == MFGFormIdConst.SubSys_SCM.STK_TransferDirect || e.TargetFormId.EqualsIgnoreCase(MFGFormIdConst.SubSys_QM.ReturnMtrAppQc)))
            {
                // Only pushes to the five target forms in the condition above reach here; any
                // other conversion keeps the selection unchanged.
                List<long> mos;
                bool isEntryIds = base.GetSelectRowsKeyOrList(e.SelectedRows, "FTreeEntity", isHideFinalData, out mos);
                // The order ids are mapped to PPBOM entry ids. If none are found the method
                // returns early, and the push proceeds with the original order rows.
                List<long> mobillIds = PPBOGaldeRoHelper.GetPPBOMEntryIdesByMOEntryID(base.Context, mos, isEntryIds);
                if (mobillIds.Count <= 0)
                {
                    return;
                }
                // The sort keys FMOID and FMOENTRYID are read as strings, so they compare
                // character by character, while FSEQ compares as a number. For example, order id
                // "100" sorts before "99", and within one entry sequence 2 comes before 10.
                DynamicObjectCollection objs = PPBOGaldeRoHelper.GetPPBomEntityForSort(base.Context, mobillIds);
                var query = from o in objs
                            orderby o.GetDynamicValue<string>("FMOID", null) ascending,
                                     o.GetDynamicValue<string>("FMOENTRYID", null) ascending,
                                     o.GetDynamicValue<int>("FSEQ", 0) ascending
                            select o;
                List<DynamicObject> list = query.ToList();

                List<ListSelectedRow> listSelectedRows = new List<ListSelectedRow>();
                foreach (var o in list)
                {
                    // Each new row uses the PPBOM FID as its primary key and FENTRYID as its entry
                    // key, with row index 0, the PPBOM form id and entry entity FEntity. This way
                    // the conversion reads PPBOM entries instead of order entries.
                    listSelectedRows.Add(new ListSelectedRow(o.GetDynamicValue<string>("FID", null), o.GetDynamicValue<string>("FENTRYID", null), 0, MFGFormIdConst.SubSys_PRD.PPBOMBill) { EntryEntityKey = "FEntity" });
                }

                // The sorted PPBOM rows replace the whole selection, so the target bill is built
                // in this order.
                e.SelectedRows = listSelectedRows.ToArray();
            }
        }

        public override void OnChangeConvertRuleEnumList(ChangeConvertRuleEnumListEventArgs e)
        {
            // The enum id is "PRD_PPBOM-" followed by the transfer constant and is compared
            // case-insensitively. Only the first matching rule is passed to Remove.
            base.OnChangeConvertRuleEnumList(e);
            //领料单移除转调拨的下推规则
            e.ConvertRuleEnumList.Remove(e.ConvertRuleEnumList.Where(w => w.EnumId.EqualsIgnoreCase("PRD_PPBOM"+"-" + PkEnumConst.STK_TransferDirect_PM)).FirstOrDefault());
        }

        /// <summary>
        /// 实体按钮列查看源拆分单
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            // The two field checks below are separate ifs, so the key of the clicked cell decides
            // which lookup runs.
            base.EntryButtonCellClick(e);

            // string.Equals here is an exact, case-sensitive match on the field key.
            if (string.Equals(e.FieldKey, "FSrcSplitBillNo"))
            {
                if (e.Row != -1)
                {
                    // The clicked row number is turned into an index into the current page. For
                    // example, with StartRow 20 and e.Row 23 the index is 23 - 20 - 1 = 2.
                    var selectedRowInfo = this.ListView.CurrentPageRowsInfo[e.Row - this.ListView.Model.StartRow - 1];

                    if (selectedRowInfo.IsNullOrEmptyOrWhiteSpace())
                    {
                        return;
                    }

                    // The source split bill number and entry id are read back from the stored
                    // order entry. The filter uses the clicked row's entry id, and Convert.ToInt64
                    // makes sure only a number goes into the filter text.
                    QueryBuilderParemeter builderParemeter = new QueryBuilderParemeter() {
                        FormId = MFGFormIdConst.SubSys_PRD.MOBill,
                        SelectItems = SelectorItemInfo.CreateItems(new string[] { "FSRCSPLITBILLNO", "FSRCSPLITENTRYID" }),
                        FilterClauseWihtKey = $" FTreeEntity_FEntryId={Convert.ToInt64(selectedRowInfo.EntryPrimaryKeyValue)} "
                    };

                    DynamicObjectCollection collectionObj = QueryServiceHelper.GetDynamicObjectCollection(base.Context, builderParemeter);
                    if (ListUtils.IsEmpty(collectionObj))
                    {
                        return;
                    }
                    // Filtering on one entry id is expected to match one row, so only the first
                    // row is read.
                    var obj = collectionObj.First();

                    string srcSplitBillNo = obj.GetDynamicObjectItemValue<string>("FSRCSPLITBILLNO", null);
                    long srcSplitEnryId = obj.GetDynamicObjectItemValue<long>("FSRCSPLITENTRYID", 0);

                    // With no source split number there is nothing to open, so the click is
                    // ignored without a message.
                    if (srcSplitBillNo.IsNullOrEmptyOrWhiteSpace())
                    {
                        return;
                    }
                    // The form id of the source split bill is resolved from its number and entry
                    // id. If it comes back empty, the click again ends silently.
                    string formId = MFGServiceHelper.GetSrcSplitBillFormId(base.Context, srcSplitBillNo, srcSplitEnryId);
                    if (formId.IsNullOrEmptyOrWhiteSpace())
                    {
                        return;
                    }

                    // The helper receives the clicked row, the entry key field, the FSRCSPLITID
                    // field and the resolved form id. The tuple names the order form, with an
                    // empty second item.
                    MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FTreeEntity_FEntryId",
                        "FSRCSPLITID", formId, new Tuple<string, string>(MFGFormIdConst.SubSys_PRD.MOBill, ""));

                }
            }

            // This branch handles clicks on the sales-order number cell and uses the same
            // page-index arithmetic as above.
            if (string.Equals(e.FieldKey, "FSaleOrderNo"))
            {
                ListSelectedRowCollection rows = this.ListView.CurrentPageRowsInfo;
                if (e.Row != -1)
                {
                    ListSelectedRow rowInfo = this.ListView.CurrentPageRowsInfo[e.Row - this.ListView.Model.StartRow - 1];

                    if (rowInfo == null) return;

                    IDataRow rowDyObj = rowInfo.DataRow;
                    // The bill number comes from the list row itself, while the entry id is used
                    // to fetch FREQSRC from the stored order.
                    string saleOrderNo = Convert.ToString(rowDyObj["FSaleOrderNo"]);
                    long entryId = Convert.ToInt64(rowInfo.EntryPrimaryKeyValue);

                    List<string> selectorItems = new List<string>();
                    selectorItems.Add("FREQSRC AS ReqSrc");

                    var parame = new QueryBuilderParemeter
                    {
                        FormId = MFGFormIdConst.SubSys_PRD.MOBill,
                        SelectItems = SelectorItemInfo.CreateItems(selectorItems.ToArray()),
                        FilterClauseWihtKey = $" FTreeEntity_FEntryId={entryId} "
                    };

                    // FREQSRC decides which kind of bill the number in the cell belongs to.
                    var mo = MFGServiceHelper.GetDynamicObjectCollection(base.Context, parame).FirstOrDefault();
                    var reqSrc = mo.GetDynamicValue<string>("ReqSrc", null);

                    // This query has no FormId until the switch below sets it. The bill number
                    // goes in through the @BillNo parameter instead of being written into the
                    // filter text.
                    QueryBuilderParemeter p = new QueryBuilderParemeter
                    {
                        SelectItems = new List<SelectorItemInfo>()
                    {
                        new SelectorItemInfo("FID")
                    },
                        FilterClauseWihtKey = " FBillNo = @BillNo "
                    };
                    List<SqlParam> billNoParams = new List<SqlParam>
                    {
                        new SqlParam("@BillNo", KDDbType.String, saleOrderNo)
                    };

                    string billFormId = string.Empty;
                    string billFormName = string.Empty;
                    // "1" maps to sales order, "2" to forecast order and "3" to inter-organization
                    // requirement. Any other value leaves billFormId empty, so nothing opens and
                    // no message is shown.
                    switch (reqSrc)
                    {
                        case "1":
                            billFormId = MFGFormIdConst.SubSys_SCM.SAL_ORDER;
                            billFormName = ResManager.LoadKDString("销售订单", "015078000038959", SubSystemType.MFG);
                            break;
                        case "2":
                            billFormId = MFGFormIdConst.SubSys_PLN.ForecastOrder;
                            billFormName = ResManager.LoadKDString("预测单", "015078000038960", SubSystemType.MFG);
                            break;
                        case "3":
                            billFormId = MFGFormIdConst.SubSys_PLN.RequirementOrderBill;
                            billFormName = ResManager.LoadKDString("组织间需求单", "015078000038961", SubSystemType.MFG);
                            break;
                        default:
                            break;
                    }
                    p.FormId = billFormId;

                    if (!billFormId.IsNullOrEmptyOrWhiteSpace())
                    {
                        DynamicObjectCollection objs = QueryServiceHelper.GetDynamicObjectCollection(base.Context, p, billNoParams);

                        // If several bills share the number, the FID of the first returned row is
                        // used.
                        if (objs != null && objs.Count > 0)
                        {
                            var bid = Convert.ToInt64(objs[0][0]);

                            // 判断销售订单单据是否有权限
                            PermissionAuthResult authResult = null;
                            var by = new BusinessObject() { Id = billFormId };
                            // Function permission is checked on the target form with the same
                            // permission item id used elsewhere in this file. On failure the
                            // message names the form chosen by the switch.
                            authResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, by, "6e44119a58cb4a8e86f6c385e14a17ad");
                            if (!authResult.Passed)
                            {
                                View.ShowMessage(String.Format(ResManager.LoadKDString("您没有“{0}”的“查看”权限！", "015078000038962", SubSystemType.MFG), billFormName));
                                return;
                            }

                            // The bill opens in VIEW status.
                            MFGBillUtil.ShowBillForm(View, billFormId, bid, OperationStatus.VIEW);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 查看生产订单批号序列号关系
        /// </summary>
        private void ProcessLotSNR()
        {
            // Only the first selected row is used, even when several rows are selected.
            ListSelectedRow selectRow = this.ListView.SelectedRowsInfo.FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(selectRow))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要查看的数据！", "015078000002340", SubSystemType.MFG), "", MessageBoxType.Notice);
                return;
            }
            long entryId = Convert.ToInt64(selectRow.EntryPrimaryKeyValue);
            var moId = selectRow.PrimaryKeyValue;
            // The whole order is loaded by its header id, and then the entry whose Id equals the
            // selected entry id is picked out of TreeEntity.
            DynamicObject[] moBillObjs = BusinessDataServiceHelper.Load(this.Context, new List<string> { moId }.ToArray(), this.ListView.BillBusinessInfo.GetDynamicObjectType());
            if (ListUtils.IsEmpty(moBillObjs))
            {
                return;
            }
            var moEntryObj = moBillObjs.FirstOrDefault().GetDynamicValue<DynamicObjectCollection>("TreeEntity", null)
                                     .Where(w => w.GetDynamicValue<long>("Id", 0) == entryId).FirstOrDefault();
            // The entry sequence number is needed later to build the ListSelectedRow passed to the
            // relation service.
            int moEntrySeq = moEntryObj.GetDynamicValue<int>("Seq", 0);
            // 分录序列号子项存在数据，则说明维护了序列号，则转到序列号检修中
            bool isMaintainSN = false;
            var serialSubEntity = moEntryObj.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
            // 是否维护了序列号
            if (!ListUtils.IsEmpty(serialSubEntity))
            {
                // Only serial sub-rows with a positive SerialId_Id count, so rows that are present
                // but empty do not count as maintained serial numbers.
                var serislCount = serialSubEntity.Where(o => o.GetDynamicValue<long>("SerialId_Id", 0) > 0).Count();
                if (serislCount > 0)
                {
                    isMaintainSN = true;
                }
            }
            // To continue, the entry needs either maintained serial numbers or a positive lot id;
            // otherwise the user gets a message and nothing opens.
            long lotId = moEntryObj.GetDynamicValue<long>("Lot_Id", 0);
            // 如果未维护序列号， 且分录信息中没有有效的批次，则给出提示，不生成批号序列关系单
            if (!isMaintainSN && lotId <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("生产订单未维护序列号并且当前分录批号为空，不能生成批号序列号关系维护！", "015078030041528", SubSystemType.MFG));
                return;
            }
            ListSelectedRow curRow = new ListSelectedRow(moId, entryId.ToString(), moEntrySeq, "PRD_MO");
            // Item2 holds ids of relation bills that already exist, and Item1 holds data for a new
            // one. Existing bills take priority, and Item1 is only looked at when Item2 is empty.
            var tuple = LotSNRelationServiceHelper.GetLotSNRBySrcBillInfos(base.Context, "PRD_MO", entryId, curRow);
            BillShowParameter parameter = new BillShowParameter();
            if (!ListUtils.IsEmpty(tuple.Item2))
            {
                var lotsnrCount = tuple.Item2.Count();
                // When more than one relation bill exists, a list filtered to those ids opens in a
                // new main tab.
                if (lotsnrCount > 1)
                {
                    ListSelBillShowParameter showParam = new ListSelBillShowParameter();
                    showParam.FormId = "QT_LotSNRelation";
                    showParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                    showParam.ParentPageId = this.View.PageId;
                    showParam.IsLookUp = true;
                    showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
                    // The ids are joined with commas into an IN list. For example, ids 5 and 9
                    // give " FID IN (5,9) ".
                    showParam.ListFilterParameter.Filter = $" FID IN ({string.Join(",", tuple.Item2)}) ";
                    this.View.ShowForm(showParam);
                    return;
                }
                else if (lotsnrCount == 1)
                {
                    // A single existing relation opens in EDIT status as a modal dialog with a new
                    // sequential page id, and the "showbeforesave" custom parameter is set to "1".
                    parameter.PKey = tuple.Item2.FirstOrDefault().ToString();
                    parameter.Status = OperationStatus.EDIT;
                    parameter.FormId = "QT_LotSNRelation";
                    parameter.ParentPageId = this.View.PageId;
                    parameter.PageId = SequentialGuid.NewGuid().ToString();
                    parameter.OpenStyle.ShowType = ShowType.Modal;
                    parameter.CustomParams.Add("showbeforesave", "1");
                    this.View.ShowForm(parameter);
                    return;
                }
                return;
            }
            if (!ListUtils.IsEmpty(tuple.Item1))
            {
                // When no relation exists, a new relation bill opens from Item1. If Item1 is empty
                // as well, nothing is shown.
                parameter.CustomComplexParams.Add("LotSNR", tuple.Item1);
                parameter.Status = OperationStatus.ADDNEW;
                parameter.FormId = "QT_LotSNRelation";
                parameter.ParentPageId = this.View.PageId;
                parameter.PageId = SequentialGuid.NewGuid().ToString();
                parameter.OpenStyle.ShowType = ShowType.Modal;
                parameter.CustomParams.Add("showbeforesave", "1");
                this.View.ShowForm(parameter);
            }
        }
        /// <summary>
        /// 验证是否存在有效的ECN
        /// </summary>
        private void ValidateReferenceECN(string optr)
        {
            // The operation name is passed on to ECNValidation, which works on this view.
            ECNValidation.ValidateExistsECN(this.View, optr);
        }

        /// <summary>
        /// 根据业务类型参数获取符合组织柔性生产相关参数生产的生产订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private List<long> GetValidateMos(Context ctx)
        {
            List<long> listMoIds = new List<long>();
            // This finds the PRD_MO bill types whose MoBillTypeParaSetting has FlexibleProduce set
            // to true. If there are none, the method returns an empty list and runs no query.
            var billTypes = BusinessDataServiceHelper.GetBillTypeInfos(ctx, "PRD_MO", "FlexibleProduce", "true", "MoBillTypeParaSetting");
            if (billTypes.Count > 0)
            {
                var strBillTypes = string.Join(",", billTypes.Select(o => o.Id).ToList());
                // Each bill type id is wrapped in quotes for the SQL IN list. For example, ids A,B
                // become 'A','B'.
                var strBillTypeIds = $"'{strBillTypes.Replace(",", "','")}'";
                List<long> permOrgIdLst = new List<long>();
                // The -1 entry means the organization IN list always has at least one value.
                permOrgIdLst.Add(-1);
                // An empty DataFliterPara or the value "A" limits the query to the current
                // organization; any other value uses the permitted organization list.
                var dataFliterPara = MFGBillUtil.GetUserParam<string>(this.View, "DataFliterPara", null);
                // 本组织或默认查询条件
                if (dataFliterPara.IsNullOrEmptyOrWhiteSpace() || dataFliterPara.Equals("A"))
                {
                    // 当前生产组织
                    permOrgIdLst.Add(base.Context.CurrentOrganizationInfo.ID);
                }
                // 授权生产组织范围
                else
                {
                    permOrgIdLst.AddRange(MFGServiceHelper.GetPermtedOrgList(base.Context, MFGFormIdConst.SubSys_PRD.MOBill, "56a88bab7c106c", "104"));
                }

                DynamicObjectCollection objCollection = null;
                // Rows are filtered on production organization, bill type, a document status that
                // is neither 'C' nor 'Z', and a cancel status of 'A'.
                QueryBuilderParemeter parameter = new QueryBuilderParemeter()
                {
                    FormId = MFGFormIdConst.SubSys_PRD.MOBill,
                    SelectItems = SelectorItemInfo.CreateItems("FID"),
                    FilterClauseWihtKey = $@" t0.FPrdOrgId IN ({string.Join(",", permOrgIdLst)}) and t0.FBILLTYPE IN ({strBillTypeIds}) and t0.FDocumentStatus != 'C' 
                            and t0.FDocumentStatus != 'Z' and t0.FCANCELSTATUS = 'A' "
                };
                objCollection = QueryServiceHelper.GetDynamicObjectCollection(ctx, parameter, null);
                // Each FID is converted to long for the caller.
                listMoIds = objCollection.Select(o => Convert.ToInt64(o["FID"])).ToList();
            }
            return listMoIds;
        }
        /// <summary>
        /// 查看排程日志：物料缺料
        /// </summary>
        private void ViewScheduleLog()
        {
            // The scheduling-exception list opens in a new main tab, with multi-select on and not
            // as a lookup.
            var showParameter = new ListShowParameter
            {
                FormId = PkEnumConst.PRD_MoScheduleException,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                MultiSelect = true,
                ParentPageId = base.View.PageId,
                OpenStyle = { ShowType = ShowType.MainNewTabPage },
                IsLookUp = false
            };
            this.View.ShowForm(showParameter);
        }

        /// <summary>
        /// 按订单拆分
        /// </summary>
        /// <param name="e"></param>
        /// <param name="formId"></param>
        private void ShowFormByMoSplit(BarItemClickEventArgs e, string formId)
        {
            // The permission check runs before any selection check. Failing it cancels the click
            // event.
            if (!VaildateIsHavePermission(formId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有“拆分生产订单”的“查看”权限！", "015078000036362", SubSystemType.MFG));
                e.Cancel = true;
                return;
            }

            if (this.ListView.SelectedRowsInfo == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选中要拆分的生产订单！", "015078000036367", SubSystemType.MFG), "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            // Entry ids are de-duplicated, so the same entry selected twice is passed on only
            // once.
            List<long> moEntryIds = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().Select(s => Convert.ToInt64(s)).Distinct().ToList();
            var moInfoColections = MOServiceHelper.GetMoInfoByMoEntryId(base.Context, moEntryIds);

            // If no order info is found, the method returns without a message and without
            // cancelling the event.
            if (ListUtils.IsEmpty(moInfoColections))
            {
                return;
            }

            string message = string.Empty;
            bool isBillMixed = true;

            // 是否是生产组织处理单据类型混合的情况
            isBillMixed = this.ValidateProDuctType(moInfoColections, out message);
            if (!isBillMixed)
            {
                this.View.ShowErrMessage(message, "", MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }

            // The log is written only after validation passes, and before the form opens.
            this.WriteLog(moInfoColections);

            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.OpenStyle.ShowType = ShowType.InContainer;
            parameter.FormId = formId;
            // The split form, shown inside a container, receives the de-duplicated entry ids under
            // the key "MoEntryIds".
            parameter.CustomComplexParams.Add("MoEntryIds", moEntryIds);

            this.View.ShowForm(parameter);
        }
    }
}
