/*
 * Customizes the list of PRD_INSTOCK bills in four ways. It hides rows with a nonzero
 * FEntrustInStockId unless a list setting allows them. A click on the FMoBillNo cell opens the
 * linked PRD_MO bill. Two toolbar buttons open the PRD_BackFlush workbench or the QT_LotSNRelation
 * form. The last part adjusts push and trace. For a ViewMftTrace request, OnShowConvertOpForm
 * registers a replacement relation from the upstream report or transfer to PRD_MO.
 * OnShowTrackResult later reads that relation and shows the order ids as the trace result. The
 * authResult field caches one permission check for the lifetime of the plugin instance.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.QM;
using System.Data;
using Kingdee.BOS.Core.List.PlugIn.Args;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using static IxbeNo.Core.MFG.EnumConst.Enums;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产. 入库单列表插件
    /// </summary>
    [Description("生产.入库单列表插件")]
    public class InStockList : BaseControlList
    {
        /// <summary>
        /// 权限判断结果
        /// </summary>
        private PermissionAuthResult authResult;

        /// <summary>
        /// 前端过滤参数处理
        /// </summary>
        /// <param name="e">参数</param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // The base filter runs first, so the condition below is appended to whatever it
            // produced. The user parameter is read from the PRD_INSTOCK_BILLPARAM metadata, keyed
            // by the current user and this list's form id.
            base.PrepareFilterParameter(e);
            FormMetadata param = (FormMetadata)MetaDataServiceHelper.Load(Context, "PRD_INSTOCK_BILLPARAM", true);
            DynamicObject userParam = UserParamterServiceHelper.Load(Context, param.BusinessInfo, Context.UserId, this.View.BillBusinessInfo.GetForm().Id, "UserParameter");
            // ShowIosBill stays false when no user parameter exists or its ShowIosBill value is
            // null.
            bool ShowIosBill = false;
            if (userParam != null)
            {
                ShowIosBill = userParam["ShowIosBill"] != null && Convert.ToBoolean(userParam["ShowIosBill"]);
            }
            // The extra condition is skipped in three cases: a ListType of 4, an OverOrgView
            // custom parameter equal to "1", or ShowIosBill turned on. Otherwise only rows whose
            // FEntrustInStockId is 0 stay visible.
            if (this.ListView.OpenParameter.ListType != 4
                && (((DynamicFormOpenParameter)this.ListView.OpenParameter).GetCustomParameter("OverOrgView").ConvertTo<string>("")) != "1"
                && ! ShowIosBill)
            {
                // AND is added only when a filter already exists. A blank filter becomes "
                // FEntrustInStockId=0 ", and "FA=1" becomes "FA=1 AND FEntrustInStockId=0 ".
                e.FilterString += e.FilterString.IsNullOrEmptyOrWhiteSpace() ? " FEntrustInStockId=0 " : " AND FEntrustInStockId=0 ";
            }
        }
        /// <summary>
        /// 工具条点击事件
        /// </summary>
        /// <param name="e">参数</param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Keys other than the two buttons are left to the base class, which has already run.
            switch (e.BarItemKey)
            {
                case "tbShowBackFlush":
                    this.ShowBackFlush(); break; //倒冲领料工作台
                case "tbLotSNR":
                    this.ProcessLotSNR(); break; //查看批号物料属性表
                default: break;
            }
        }
        /// <summary>
        /// 列表按钮单元格点击事件
        /// </summary>
        /// <param name="e">参数</param>
        public override void EntryButtonCellClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Only the production order number cell is handled; clicks on other button cells
            // return after the base handling.
            if (!e.FieldKey.EqualsIgnoreCase("FMoBillNo"))
            {
                return;
            }
            var selectedRows = this.ListView.CurrentPageRowsInfo;
            var startRow = this.ListModel.StartRow;
            if (e.Row != -1)
            {
                // The clicked row is turned into an index into the current page's rows. With
                // StartRow 20 and e.Row 21, row is 1 and index 0 is read.
                var row = e.Row - startRow;
                var data = selectedRows[row - 1];
                if (data == null)
                {
                    return;
                }
                // The entry key of the clicked list row is used to look up the order id stored on
                // that stock entry.
                var entryid = Convert.ToInt64(data.EntryPrimaryKeyValue);
                var qpm = new QueryBuilderParemeter();
                qpm.SelectItems.Add(new SelectorItemInfo("FMOID AS MoId"));
                qpm.FilterClauseWihtKey = string.Format(" FEntryID = {0} ", entryid);
                var formId = "PRD_MO";
                // The localized form name is loaded here so it can be put into the no-permission
                // message.
                var mobillno = ResManager.LoadKDString("生产订单", "015078000012568", SubSystemType.MFG);
                qpm.FormId = "PRD_INSTOCK";
                if (!formId.IsNullOrEmptyOrWhiteSpace())
                {
                    // The query runs against PRD_INSTOCK for that single entry. Only the first
                    // returned row's MoId is used, and nothing happens if the query returns no
                    // rows.
                    var morow = QueryServiceHelper.GetDynamicObjectCollection(Context, qpm);
                    if (morow != null && !ListUtils.IsEmpty(morow))
                    {
                        var moid = (morow.FirstOrDefault()).GetDynamicValue<long>("MoId");
                        //检查用户是否有查看生产订单的权限
                        PermissionAuthResult controllDataPR = null;
                        PermissionAuthResult viewPR = null;
                        var businessObject = new BusinessObject { Id = formId };
                        controllDataPR = PermissionServiceHelper.FuncPermissionAuth(View.Context, businessObject, "f323992d896745fbaab4a2717c79ce2e");
                        viewPR = PermissionServiceHelper.FuncPermissionAuth(View.Context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
                        // If the check stored in controllDataPR passes, the order opens in EDIT
                        // status. If only viewPR passes, it opens in VIEW status. If neither
                        // passes, a message naming the form is shown and nothing opens.
                        if (!controllDataPR.Passed)
                        {
                            if (!viewPR.Passed)
                            {
                                View.ShowMessage(string.Format(ResManager.LoadKDString("您没有“{0}”的权限！",
                              "015078000021011", SubSystemType.MFG),
                              mobillno));
                                return;
                            }
                            else
                            {
                                MFGBillUtil.ShowBillForm(this.View, formId, moid, OperationStatus.VIEW);
                            }
                        }
                        else
                        {
                            MFGBillUtil.ShowBillForm(this.View, formId, moid, OperationStatus.EDIT);
                        }

                    }
                }
            }
        }
        /// <summary>打开转换表单小窗口之前 </summary>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            // The bills are cast with as, so a collection that is not a List gives null here, and
            // that null is written back at the end.
            List<Kingdee.BOS.Core.Metadata.ConvertElement.ConvertBillElement> bills = e.Bills as List<Kingdee.BOS.Core.Metadata.ConvertElement.ConvertBillElement>;
            switch (e.ConvertOperation)
            {
                case FormOperationEnum.Push://“按行业方案下推”，需要特殊处理
                    if (!ListUtils.IsEmpty(bills))
                    {
                        // For a push, the QT_LotSNRelation target is dropped from the offered
                        // conversion targets. The filtered list only takes effect through the
                        // e.Bills assignment at the end.
                        bills = bills.Where(w => !w.FormID.EqualsIgnoreCase("QT_LotSNRelation")).ToList();
                    }
                    break;
                case FormOperationEnum.ViewMftTrace://按关联桥追溯
                    List<long> selectedRowsId = new List<long>();
                    // The SelectByBillId user parameter and the selected rows decide whether
                    // selectedRowsId holds entry keys or bill keys. The returned flag says which
                    // kind it holds.
                    bool selectByBillId = MFGBillUtil.GetUserParam<bool>(this.View, "SelectByBillId");
                    //获取列表选择行
                    string entryKeyName = "FEntity";
                    bool selectByEntryKey = GetSelectRowsKeyOrList(e.SelectedRows, entryKeyName, selectByBillId, out selectedRowsId);
                    //构建查询器
                    QueryBuilderParemeter qbp = new QueryBuilderParemeter()
                    {
                        FormId = "PRD_INSTOCK",
                        SelectItems = SelectorItemInfo.CreateItems("FSRCBILLTYPE", "FMOENTRYID", "FSRCINTERID", "FSRCENTRYID")
                    };
                    // The ids are passed as one integer-table parameter and split by fn_StrSplit.
                    // The joined key is FENTRYID when entry keys were selected and FID otherwise,
                    // so either kind of selection matches the right stock rows.
                    qbp.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        FieldName = "FID",
                        ScourceKey = selectByEntryKey ? "FENTRYID" : "FID",
                        TableName = "table(fn_StrSplit(@FID,',',1))",
                        TableNameAs = "ts"
                    });
                    //参数
                    List<SqlParam> sqlParams = new List<SqlParam>()
                    {
                        new SqlParam("@FID",KDDbType.udt_inttable,selectedRowsId.Distinct().ToArray()),
                    };
                    //查询
                    var queryResult = QueryServiceHelper.GetDynamicObjectCollection(Context, qbp, sqlParams);
                    if (!ListUtils.IsEmpty(queryResult))
                    {
                        //提取各个来源得主键值
                        ////选择行所对应的生产订单分录
                        var moid = queryResult.Select(f => f.GetDynamicValue<long>("FMOENTRYID")).ToList().Distinct().ToList();
                        ////选择行所对应的操作分录
                        var prptOperationId = queryResult.Where(f => f.GetDynamicValue<string>("FSRCBILLTYPE").EqualsIgnoreCase("SFC_OperationTransfer")).Select(f => f.GetDynamicValue<long>("FSRCINTERID")).ToList();
                        ////选择行来源于生产汇报
                        var sourceFromPrpt = queryResult.Where(f => f.GetDynamicValue<string>("FSRCBILLTYPE").EqualsIgnoreCase("PRD_MORPT")).Select(f => f.GetDynamicValue<long>("FSRCENTRYID")).ToList();
                        ////选择行来源于工艺汇报
                        var sourceFromOperation = queryResult.Where(f => f.GetDynamicValue<string>("FSRCBILLTYPE").EqualsIgnoreCase("SFC_OperationReport")).Select(f => f.GetDynamicValue<long>("FSRCENTRYID")).ToList();
                        //如果选择行对应的上游是直接由生产汇报创建那么，系统替换单据关联桥
                        if (sourceFromPrpt.Count() > 0)
                        {
                            e.AddReplaceRelation("PRD_MORPT", "PRD_MO", sourceFromPrpt.Select(k => k.ToString()).ToList(), moid.Select(k => k.ToString()).ToList());
                        }
                        else if (sourceFromOperation.Count() > 0)
                        {
                            e.AddReplaceRelation("SFC_OperationReport", "PRD_MO", sourceFromOperation.Select(k => k.ToString()).ToList(), moid.Select(k => k.ToString()).ToList());

                        }
                        else if (prptOperationId.Count() > 0)
                        {
                            e.AddReplaceRelation("SFC_OperationTransfer", "PRD_MO", prptOperationId.Select(k => k.ToString()).ToList(), moid.Select(k => k.ToString()).ToList());

                        }

                    }
                    break;
                default: break;
            }
            // Writing the list back makes the push filter visible to the platform. For other
            // operations it writes back the same list it read.
            e.Bills = bills;
        }

        /// <summary>
        /// 处理查看批号物料属性表
        /// </summary>
        private void ProcessLotSNR()
        {
            // This later holds the Seq of the selected entry.
            int entityKeyField = 0;
            //1.获取选中行
            ListSelectedRow selectRow = this.ListView.SelectedRowsInfo.FirstOrDefault();
            // Only the first selected row is used. An empty selection shows an error and stops.
            if (selectRow.IsNullOrEmpty())//判断是否选择了数据
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要查看的数据！"
                    , "015078000002340", SubSystemType.MFG));
                return;
            }
            var entryId = Convert.ToInt64(selectRow.EntryPrimaryKeyValue);
            var billKeyValue = selectRow.PrimaryKeyValue;
            var billKeyValues = new List<string> { billKeyValue };
            // The whole bill is loaded so the selected entry can be found by its Id and its Seq
            // read.
            var objs = BusinessDataServiceHelper.Load(Context, billKeyValues.ToArray(),
                this.ListView.BillBusinessInfo.GetDynamicObjectType());
            if (ListUtils.IsEmpty(objs))
            {
                return;
            }
            var entryObj = objs.FirstOrDefault().GetDynamicValue<DynamicObjectCollection>("Entity")
                .Where(w => w.GetDynamicValue<long>("Id") == entryId).FirstOrDefault();
            entityKeyField = entryObj.GetDynamicValue<int>("Seq");
            // The selected row is rebuilt from the bill key, the entry id and the Seq, with
            // "PRD_MORPT" as the form id, and passed to the lot relation service.
            var parentKeyArray = new ListSelectedRow(billKeyValue, entryId.ToString(), entityKeyField, "PRD_MORPT");
            // The result tuple is used in two ways. Item2 holds ids of existing QT_LotSNRelation
            // records, and Item1 holds data for a new record. If both are empty, nothing opens.
            var show = LotSNRelationServiceHelper.GetLotSNRBySrcBillInfos(Context, "PRD_INSTOCK", entryId, parentKeyArray);
            //3.判断是否有展现批号物料属性表数据，如果有，选择打开方式
            var billShowParam = new BillShowParameter();
            if (!ListUtils.IsEmpty(show.Item2))
            {
                var c = show.Item2.Count();
                // Several existing records open as a floating lookup list filtered to their FID
                // values. For ids 7 and 9 the filter is " FID IN (7,9) ".
                if (c > 1)
                {
                    var listShowParam = new ListSelBillShowParameter();
                    listShowParam.FormId = "QT_LotSNRelation";
                    listShowParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                    listShowParam.ParentPageId = this.View.PageId;
                    listShowParam.IsLookUp = true;
                    listShowParam.OpenStyle.ShowType = ShowType.Floating;
                    listShowParam.ListFilterParameter.Filter = string.Format(" FID IN ({0}) ", string.Join(",", show.Item2));
                    this.View.ShowForm(listShowParam);
                }
                else if (c == 1)
                {
                    // A single existing record opens in EDIT status on its own page, in the
                    // existing tab.
                    billShowParam.PKey = show.Item2.FirstOrDefault().ToString();
                    billShowParam.Status = OperationStatus.EDIT;
                    billShowParam.FormId = "QT_LotSNRelation";
                    billShowParam.ParentPageId = this.View.PageId;
                    billShowParam.PageId = SequentialGuid.NewGuid().ToString();
                    billShowParam.OpenStyle.ShowType = ShowType.Existing;
                    billShowParam.CustomParams.Add("showbeforesave", "1");
                    this.View.ShowForm(billShowParam);
                }
            }
            else
            {
                // With no existing record, a new one is opened in ADDNEW status and prefilled
                // through the LotSNR complex parameter.
                if (!ListUtils.IsEmpty(show.Item1))
                {
                    billShowParam.CustomComplexParams.Add("LotSNR", show.Item1);
                    billShowParam.Status = OperationStatus.ADDNEW;
                    billShowParam.FormId = "QT_LotSNRelation";
                    billShowParam.ParentPageId = this.View.PageId;
                    billShowParam.PageId = SequentialGuid.NewGuid().ToString();
                    billShowParam.OpenStyle.ShowType = ShowType.Existing;
                    billShowParam.CustomParams.Add("showbeforesave", "1");
                    this.View.ShowForm(billShowParam);
                }
            }
        }
        /// <summary>
        /// 显示倒冲工作台
        /// </summary>
        private void ShowBackFlush()
        {
            //检查用户有无当前操作的查看权限
            if (authResult == null)
            {
                // The check runs only on the first click. Later clicks reuse the cached result
                // until the plugin instance is gone.
                authResult = PermissionServiceHelper.FuncPermissionAuth(View.Context, new BusinessObject() { Id = "PRD_BackFlush" }, "6e44119a58cb4a8e86f6c385e14a17ad");
            }
            if (!authResult.Passed)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有倒冲领料工作台的查看权限！"
                    , "015078000002339", SubSystemType.MFG));
                return;
            }
            var selectRows = this.ListView.SelectedRowsInfo;
            // Each selected row's FId value from the list data is collected here, so one bill
            // selected through several entries appears more than once.
            var entryIds = selectRows.Select(x => x.DataRow["FId"]).ToArray();
            var prdFields = GetPrdFields();
            // Only FID and FPrdOrgId are loaded here, which keeps this load small; GetPrdFields
            // lists them.
            var loadEntity = this.ListView.BillBusinessInfo.GetSubBusinessInfo(prdFields).GetDynamicObjectType();
            var list = BusinessDataServiceHelper.Load(Context, entryIds, loadEntity);
            #region 按生产组织过滤当前用户有查看权限的数据

            // Maps each loaded bill id to its production organization, read from PrdOrgId_Id.
            var orgs = list.ToDictionary(x => x.GetDynamicValue<long>("Id"), y => y.GetDynamicValue<long>("PrdOrgId_Id"));
            // These are the organizations where the user holds the queried permission item on
            // PRD_BackFlush. The dictionary below only speeds up the membership test.
            var queryOrgs = PermissionServiceHelper.GetPermissionOrg(Context, new BusinessObject()
            {
                Id = "PRD_BackFlush",
                SubSystemId = View.Model.SubSytemId,
            }, "6e44119a58cb4a8e86f6c385e14a17ad");//查看权限
            var queryOrgsdic = queryOrgs.ToDictionary(key => key, value => value);
            var newSelectRows = new ListSelectedRowCollection();
            foreach (var item in selectRows)
            {
                // If a row's bill was not loaded, organizeID stays 0. Such a row is kept only if 0
                // is among the permitted organizations.
                long organizeID = 0;
                orgs.TryGetValue(Convert.ToInt64(item.DataRow["FID"]), out organizeID);
                if (queryOrgsdic.ContainsKey(organizeID))
                {
                    newSelectRows.Add(item);
                }
            }
            // From here on, only rows whose production organization is permitted are considered.
            selectRows = newSelectRows;
            #endregion
            var pids = new List<string>();
            var ids = new List<string>();
            foreach (var item in selectRows)
            {
                // Entry keys and bill keys are gathered separately. If any entry key exists, the
                // workbench is opened by entry rather than by bill.
                if (!string.IsNullOrWhiteSpace(item.EntryPrimaryKeyValue))
                {
                    pids.Add(item.EntryPrimaryKeyValue);
                }
                if (!string.IsNullOrWhiteSpace(item.PrimaryKeyValue))
                {
                    ids.Add(item.PrimaryKeyValue);
                }
            }
            // The message covers both cases: nothing selected, or every selected row filtered out
            // by organization.
            if (pids.Count <= 0 && ids.Count <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("未勾选列表数据或该用户在所选单据下的生产组织中不存在倒冲领料的查看权限，请检查！","015078000028447", SubSystemType.MFG));
                return;
            }
            // 查询数据
            DynamicObject[] rows = BusinessDataServiceHelper.Load(Context, ids.Distinct().ToArray(), this.ListView.BillBusinessInfo.GetDynamicObjectType());
            List<DynamicObject> dynamicObjectCollection = rows.ToList();
            // 获取搜索条件
            if (pids.Count > 0)
            {
                // 按行移除
                pids.RemoveAll(e =>
                {
                    foreach (var bill in rows)
                    {
                        var ee = bill["Entity"] as DynamicObjectCollection;
                        var ee1 = ee.Where(o => o["Id"].ToString().Equals(e)).FirstOrDefault();
                        if (ee1 != null && (ee1["ProductType"].ToString().Equals("1") || Convert.ToBoolean(ee1["ISBACKFLUSH"].ToString())))
                        {
                            return false;
                        }
                    }
                    return true; //去除个数
                });
                if (pids.Count <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当前选择分录【倒冲领料】为否，无法下推倒冲领料单！", "015078000025176", SubSystemType.MFG));

                    return;
                }
            }
            else
            {
                // With bill keys only, a bill is dropped when none of its entries has ProductType
                // "1" or ISBACKFLUSH true. If every bill is dropped, the method returns without a
                // message.
                dynamicObjectCollection.RemoveAll(e =>
                {
                    var ee = e["Entity"] as DynamicObjectCollection;
                    foreach (var ee1 in ee)
                    {
                        if (ee1["ProductType"].ToString().Equals("1") || Convert.ToBoolean(ee1["ISBACKFLUSH"].ToString()))
                        {
                            return false;
                        }
                    }
                    return true; //去除个数
                });
                if (dynamicObjectCollection.Count <= 0)
                {
                    return;
                }
            }
            // The prefix tells the workbench which kind of key follows. Entry ids 101 and 102 give
            // "e,101,102", and bill ids 5 and 5 give "b,5,5", because ids are not deduplicated
            // here.
            var value = pids.Count > 0 ? "e," + string.Join(",", pids.ToArray()) : "b," + string.Join(",", ids.ToArray());
            //打开倒冲领料工作台
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "PRD_BackFlush";
            // The workbench opens in a new main tab and receives the key string as its "ids"
            // custom parameter.
            parameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            parameter.CustomParams.Add("ids", value);
            this.View.ShowForm(parameter);
        }

        /// <summary>替换单据关联之前 </summary>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            // Only a ViewMftTrace request that targets PRD_MO is changed. All other trace requests
            // keep the platform's result.
            base.OnShowTrackResult(e);
            switch (e.TrackOperation)
            {
                case FormOperationEnum.ViewMftTrace://追溯来源“按关联桥”，需要特殊处理
                    //要显示生产订单，判断生产订单关联桥是否存在，如果不存在，则按查询结果显示
                    if (e.TargetFormKey.EqualsIgnoreCase("PRD_MO"))
                    {
                        //查找生产订单关联桥
                        var replaceOne = e.ReplaceRelations.Where(o => o.TargetFormId.EqualsIgnoreCase(e.TargetFormKey))
                            .FirstOrDefault();
                        //如果生产订单关联桥为空，则直接显示
                        if (replaceOne.IsNullOrEmpty()
                            || replaceOne.TargetLinkId.IsNullOrEmptyOrWhiteSpace())
                        {
                            break;
                        }

                        // The target link ids are the order entry ids collected during
                        // OnShowConvertOpForm, converted back to numbers.
                        var mo = replaceOne.TargetLinkId.Select(o => Convert.ToInt64(o)).ToList();
                        //如果生产订单关联桥不为空，则判断来源单据类型
                        var key = e.ReplaceRelations.Where(o => o.TargetFormId.EqualsIgnoreCase(e.TargetFormKey))
                            .Select(f => f.SourceFormId).FirstOrDefault().ToString();

                        //如果不是上游生产汇报、工序汇报或工序转移产生，则按查询结果显示
                        if (!e.TargetFormKey.Equals("PRD_MO", StringComparison.OrdinalIgnoreCase)
                            ||
                            !(key.Equals("PRD_MORPT", StringComparison.OrdinalIgnoreCase)
                            || key.Equals("SFC_OperationReport", StringComparison.OrdinalIgnoreCase)
                            || key.Equals("SFC_OperationTransfer", StringComparison.OrdinalIgnoreCase)))
                        {
                            break;
                        }
                        // A node for PRD_MO is built with the order ids as its link data, and
                        // assigning it to TrackResult replaces the default result. Links "5001"
                        // and "5002" produce a node listing those two ids.
                        var nodeData = Kingdee.BOS.BusinessEntity.BillTrack.BillNode.Create(e.TargetFormKey, "", null);

                        nodeData.AddLinkCopyData(mo.Select(o => o.ToString()).ToList());
                        e.TrackResult = nodeData;
                    }
                    
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 获取加载生产组织所需的字段
        /// </summary>
        /// <returns></returns>
        private List<string> GetPrdFields()
        {
            // FPrdOrgId is the field whose value ShowBackFlush reads as PrdOrgId_Id. FID is
            // included so each loaded bill carries its Id.
            return new List<string> { "FID", "FPrdOrgId" };
        }
    }
}
