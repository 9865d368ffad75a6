/*
 * Drives the plan order list page. Toolbar clicks and list operations arrive through BarItemClick,
 * BeforeDoOperation and AfterDoOperation and are routed to private handlers. Each handler checks
 * the selected rows, calls an MFG service helper and often opens a follow-up form whose callback
 * finishes the work. Release and merge hand a TaskProxyItem to a loading form. Split holds a
 * network-control lock from StartNetworkCtrl until CommitNetworkCtrl runs in the split form's
 * close callback. A release-type change runs TransReleaseType, then TransToPurAndClosePO and
 * TransBackExecute or TransOrgEntrust, ending in TransExecute; the purchase path shares
 * TransOriBillInfos so TransExecute can free the reservations of the converted entries.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.SCM.Args;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// <para>计划订单列表插件</para>
    /// </summary>
    [Description("计划订单列表插件")]
    public class PlanOrderList : IxbeNo.MFG.BusinessCommon.BillPlugIn.AbstractMFGListPlugIn
    {
        #region 字段

        /// <summary>
        /// BillBatchEdit stores the list's own form id under this key among the batch-edit form's
        /// complex parameters.
        /// </summary>
        public const string CONST_PARM_TARGETEDITFORMID = "TargetFormId";
        /// <summary>
        /// Set by StartNetworkCtrl, read by BillSplit right after, and handed to CommitNetworkCtrl
        /// in the split form's close callback. BillSplit reads only the first element, so the list
        /// must hold at least one result when a split starts.
        /// </summary>
        public List<NetworkCtrlResult> NetworkCtrlResults { get; set; }
        /// <summary>
        /// Maps a plan order's FDemandType code to a tuple of the demand bill's form id, header
        /// table, bill-number field and key field. EntryButtonCellClick reads Item1, Item3 and
        /// Item4. The property is virtual so a derived list can supply another map; by default it
        /// returns the private dictionary declared at the end of the class.
        /// </summary>
        public virtual Dictionary<string, Tuple<string, string, string, string>> DicDemandFormHeadTable
        {
            get
            {
                return dicDemandFormHeadTable;
            }
            set
            {
                dicDemandFormHeadTable = value;
            }
        }
        /// <summary>
        /// 权限验证结果
        /// </summary>
        private PermissionAuthResult authSynsResult { get; set; }
        /// <summary>
        /// 转制转采购时，关联的上层需求单据信息
        /// </summary>
        protected List<OriBillInfo> TransOriBillInfos { get; set; }
        #endregion

        #region 事件

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Dispatches on the toolbar key and uses two kinds of user guard.
            // MFGBillUtil.IsViewOnlyUser makes the handler return when it reports a view-only
            // user. The local IsOnlyQueryUser shows its own error, and the branch then sets
            // e.Cancel when it returns false. A key not listed here falls through with no action.
            switch (e.BarItemKey)
            {
                case "tbMerge":
                    {
                        //若是查询管理员用户，不能执行操作
                        if (MFGBillUtil.IsViewOnlyUser(this.View, e)) return;
                        this.BillMerge();
                        break;
                    }
                // Splitting is refused for query-only licence users. Otherwise BillSplit applies
                // its own permission, single-order and status checks.
                case "tbSplit":
                    {
                        if (IsOnlyQueryUser(ResManager.LoadKDString("拆分", "015098000002905",
                            SubSystemType.MFG, new object[0])))
                        {
                            this.BillSplit();
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                        break;
                    }
                // Batch edit has no user check here; it only needs a non-empty selection, which
                // BillBatchEdit checks itself.
                case "tbBatchEdit":
                    {
                        this.BillBatchEdit();
                        break;
                    }
                // The four conversion buttons pass the target release type as a string code:
                // tbTransToPRD "1", tbTransToSUB "2", tbTransToPUR "3" and tbTransToEntrust "4".
                // TransReleaseType has special branches for "3" and "4" and handles "1" and "2"
                // alike.
                case "tbTransToPRD":
                    {
                        if (IsOnlyQueryUser(ResManager.LoadKDString("转自制", "015098000016602",
                            SubSystemType.MFG, new object[0])))
                        {
                            TransReleaseType("1");
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                        break;
                    }
                case "tbTransToSUB":
                    {
                        if (IsOnlyQueryUser(ResManager.LoadKDString("转委外", "015098000016603",
                            SubSystemType.MFG, new object[0])))
                        {
                            TransReleaseType("2");
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                        break;
                    }
                case "tbTransToPUR":
                    {
                        if (IsOnlyQueryUser(ResManager.LoadKDString("转采购", "015098000016604",
                            SubSystemType.MFG, new object[0])))
                        {
                            TransReleaseType("3");
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                        break;
                    }
                case "tbTransToEntrust":
                    {
                        if (MFGBillUtil.IsViewOnlyUser(this.View, e)) return;
                        // Also stops when e.Cancel is already set on entry to this step, so the
                        // entrust conversion never starts on a cancelled click.
                        if (e.Cancel) return;
                        TransReleaseType("4");
                        break;
                    }
                case "tbnMtrlSupplyDemandRpt":
                    {
                        // false opens the summary supply and demand report and true opens the
                        // detail report. Both go through the same grouping of the selected orders
                        // by compute id.
                        ShowMtrlSupplyDemandRpt(false);
                        break;
                    }
                case "tbnMtrlSupplyDemandDetailRpt":
                    {
                        ShowMtrlSupplyDemandRpt(true);
                        break;
                    }
                case "tbLUpdatePLBOM":
                    {
                        if (MFGBillUtil.IsViewOnlyUser(this.View, e)) return;
                        SynUpdatePLBom(e);
                        break;
                    }
                // This case runs with no user check before the MRP reservation query opens.
                case "tblMrpReserveQuery":
                    ShowMrpReserveLinkQuery();
                    break;
                case "tbScheduleDelete":
                    {
                        //若是查询管理员用户，不能执行操作
                        if (MFGBillUtil.IsViewOnlyUser(this.View, e)) return;
                        DeleteClosedPOSet(e);
                        break;
                    }
            }
        }
        /// <summary>
        /// 在操作执行之前触发。
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // The base handler runs first, so a cancel it sets is kept even if the checks below
            // pass.
            base.BeforeDoOperation(e);
            switch (e.Operation.FormOperation.Id)
            {
                case "MrpCalc":
                    ListSelectedRowCollection selectedRows = this.ListView.SelectedRowsInfo;
                    // MrpCalc needs at least one selected row. With none, the operation is
                    // cancelled and the user is asked to pick a plan order whose business status
                    // is plan, demand confirm or supply confirm.
                    if (selectedRows.IsEmpty())
                    {
                        e.Cancel = true;
                        this.View.ShowErrMessage(ResManager.LoadKDString("请至少选择一条“业务状态”为“计划/需求确认/供应确认”的MPS计划订单进行计划运算！", "015098000016605",
                        SubSystemType.MFG, new object[0]));
                        return;
                    }
                    //需求单自制类型单据类型
                    List<SimpleBillType> billTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PLN_PLANORDER", "PlanStrategy", "0", "PLN_PlanOrderBillTypeParam");
                    if (billTypes == null || billTypes.IsEmpty())
                    {
                        e.Cancel = true;
                        return;
                    }
                    IEnumerable<string> ctrlList = billTypes.Select((SimpleBillType s) => { return s.Id; });
                    //上面对选中行进行检验只能选”业务状态”为“计划/需求确认/供应确认”的运算，
                    //这里需要对选中行检验是否超出此范围，如果有数据不符合则要控制不能做后续操作
                    string[] ids = selectedRows.Select((ListSelectedRow s) =>
                    {
                        return s.PrimaryKeyValue;
                    }).ToArray();

                    FormMetadata planOrderMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_PLANORDER", true);
                    QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
                    queryParam.BusinessInfo = planOrderMeta.BusinessInfo;
                    queryParam.SelectItems = SelectorItemInfo.CreateItems("FID as Id, FBillTypeID as billTypeId");
                    // Re-checks the selection in the database. A row survives only if its id was
                    // selected, its FReleaseStatus is 0, 1 or 2 and its bill type is in ctrlList.
                    // Ids and type ids are joined straight into the filter text: ids 101 and 102
                    // with types a and b give FId in (101,102) and FBillTypeID in ('a','b').
                    queryParam.FilterClauseWihtKey = string.Format("FId in ({0}) And FReleaseStatus in ('0','1','2') And FBillTypeID in ('{1}') ",
                        string.Join(",", ids), string.Join("','", ctrlList));
                    DynamicObjectCollection filterData = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam);
                    // If no selected row meets all three conditions, the calculation is cancelled
                    // with the same message as for an empty selection. If at least one row passes,
                    // e.Cancel stays false and the operation goes on.
                    if (ListUtils.IsEmpty(filterData))
                    {
                        e.Cancel = true;
                        this.View.ShowErrMessage(ResManager.LoadKDString("请至少选择一条“业务状态”为“计划/需求确认/供应确认”的MPS计划订单进行计划运算！", "015098000016605",
                        SubSystemType.MFG, new object[0]));
                        return;
                    }
                    List<long> ids2 = filterData.Select(s =>
                    {
                        return s.GetDynamicValue<long>("Id");
                    }).Distinct().ToList();
                    break;
                case "DemandConfirm":
                case "ReDemandConfirm":
                case "SupplyConfirm":
                case "ReSupplyConfirm":
                    //若是查询管理员用户，不能执行操作
                    MFGBillUtil.IsViewOnlyUser(this.View, e);
                    break;
                default:
                    break;
            } 
        }
        /// <summary>
        /// 在操作执行之后触发。
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            switch (e.Operation.Operation)
            {
                case "Audit":
                    // After an audit, the audited orders are released at once through BillRelease
                    // when the user parameter AuditAndRelease exists and is true. A result counts
                    // only when it has a primary key, a non-blank message and SuccessStatus true.
                    // A successful line with an empty message is therefore not released.
                    if (e.OperationResult.OperateResult.Count > 0)
                    {
                        // The user parameter object is loaded with the PLN_PlanOrderParam
                        // metadata, but it is stored under form id PLN_PLANORDER with the key
                        // UserParameter.
                        FormMetadata supersedeFormMetadata = MetaDataServiceHelper.Load(this.Context, "PLN_PlanOrderParam", true) as FormMetadata;
                        DynamicObject paraObj = UserParamterServiceHelper.Load(this.Context, supersedeFormMetadata.BusinessInfo, this.Context.UserId, "PLN_PLANORDER", "UserParameter");
                        if (!ObjectUtils.IsNullOrEmpty(paraObj) && DynamicObjectUtils.Contains(paraObj, "AuditAndRelease"))
                        {
                            if (Convert.ToBoolean(paraObj["AuditAndRelease"]))
                            {
                                List<string> successPkIds = new List<string>();
                                foreach (OperateResult item in e.OperationResult.OperateResult)
                                {
                                    if (item.PKValue != null && !item.Message.IsNullOrEmptyOrWhiteSpace() && item.SuccessStatus)
                                    {
                                        successPkIds.Add(Convert.ToString(item.PKValue));
                                    }
                                }

                                if (!ListUtils.IsEmpty(successPkIds))
                                {
                                    BillRelease(successPkIds);
                                }
                            }
                        }
                    }
                    break;
                case "Release":
                    //若是查询管理员用户，不能执行操作
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e)) return;
                    List<string> successPkIds2 = new List<string>();
                    // When the whole Release succeeded, the primary key of every selected list row
                    // is released. Repeated keys from rows of the same order are removed later, in
                    // BillRelease, with Distinct.
                    if (e.OperationResult.IsSuccess)
                    {
                        //前台界面操作，多据更改业务状态为“投放”
                        ListSelectedRowCollection selectedRows = this.ListView.SelectedRowsInfo;
                        if (selectedRows.IsEmpty())
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请选择需要投放的数据！", "015098000013666",
                                SubSystemType.MFG, new object[0]));
                            return;
                        }
                        successPkIds2 = selectedRows.Select(p => { return p.PrimaryKeyValue; }).ToList();
                    }
                    else
                    {
                        // On a partial failure, only the entities in SuccessDataEnity are
                        // released. Each validation error is shown as a warning line in the
                        // BOS_BatchTips result form, keyed by the failing bill's id.
                        if (!ListUtils.IsEmpty(e.OperationResult.SuccessDataEnity))
                        {
                            successPkIds2 = e.OperationResult.SuccessDataEnity.Select(s =>
                            {
                                return s.GetDynamicValue<string>("Id");
                            }).ToList();
                        }
                        if (!ListUtils.IsEmpty(e.OperationResult.ValidationErrors))
                        {
                            IOperationResult opeationResult = new OperationResult();
                            opeationResult.IsSuccess = false;
                            foreach (var error in e.OperationResult.ValidationErrors)
                            {
                                OperateResult result = new OperateResult();
                                result.Message = error.Message;
                                result.MessageType = MessageType.Warning;
                                result.PKValue = error.BillPKID;
                                result.SuccessStatus = false;
                                opeationResult.OperateResult.Add(result);
                            }
                            this.View.ShowOperateResult(opeationResult.OperateResult, "BOS_BatchTips");
                        }
                    }
                    if (!ListUtils.IsEmpty(successPkIds2))
                    {
                        BillRelease(successPkIds2);
                    }
                    break;
                case "GetInvStockOperation":
                    // GetInvStockOperation writes the returned available stock quantities back
                    // onto the selected plan orders through UpdateInvQty.
                    UpdateInvQty(e.Operation, e.OperationResult);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 在绑定列表的数据源之前触发，可以对过滤条件参数进行操作
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // A filter may carry the literal N'LastestResult' as a value. It is replaced by a
            // subquery that returns the FNUMBER of the newest T_PLN_MRPLOG row by FCREATEDATE,
            // among rows with FISSIMUMRP '0' whose FNUMBER does not start with DS. ROW_NUMBER
            // ordered by FCREATEDATE descending, with FROWNUMBER<=1, keeps a single row, so the
            // condition compares against that one number.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.FilterString) && e.FilterString.IndexOf("LastestResult") >= 0)
            {
                e.FilterString = e.FilterString.Replace("N'LastestResult'",
                    " (SELECT FNUMBER FROM (SELECT FNUMBER, ROW_NUMBER() OVER(ORDER BY FCREATEDATE DESC) AS FROWNUMBER FROM T_PLN_MRPLOG WHERE FISSIMUMRP='0' AND FNUMBER NOT LIKE 'DS%') TNTST WHERE TNTST.FROWNUMBER<=1) ");
            }
            // Unless the user parameter DisAutoClosePlanOrder is true, orders with FReleaseStatus
            // '8' are hidden. Unless DisZeroQtyPlanOrder is true, orders with FFirmQty of zero or
            // less are hidden. Both parameters default to false, so by default both conditions are
            // ANDed onto the list filter.
            if (!MFGBillUtil.GetUserParam<bool>(this.View, "DisAutoClosePlanOrder", false))
            {
                e.FilterString = StringUtils.JoinFilterString(e.FilterString, " FReleaseStatus<>'8' ", "AND");
            }
            if (!MFGBillUtil.GetUserParam<bool>(this.View, "DisZeroQtyPlanOrder", false))
            {
                e.FilterString = StringUtils.JoinFilterString(e.FilterString, " FFirmQty>0 ", "AND");
            }
        }

        /// <summary>
        /// 绑定完数据后触发，单据界面为绑定完从单据体实体把数据填充到界面之后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // The split business query button is made visible on every data bind, whenever the
            // toolbar contains it.
            BarItemControl splitQueryItem = this.ListView.GetMainBarItem("tbSplitBussinessQuery");
            if (splitQueryItem != null)
            {
                splitQueryItem.Visible = true;
            }

            // TransToPurAndClosePO sets FromTransToPur to "true" when it opens this list as a
            // lookup of child orders. In that mode the user is prompted to pick the orders to
            // close and return.
            object fromTransToPur = View.OpenParameter.GetCustomParameter("FromTransToPur", true);
            if (!fromTransToPur.IsNullOrEmpty()
                && StringUtils.EqualsIgnoreCase(Convert.ToString(fromTransToPur), "true"))
            {
                View.ShowMessage(ResManager.LoadKDString("请选择要关闭的计划订单并返回。", "015098000014061",
                    SubSystemType.MFG, new object[0]));
                return;
            }
        }
        #endregion
        #region 业务事件

        public FormResult result { get; set; }

        /// <summary>
        /// 跳转到批量修改界面显示
        /// </summary>
        private void BillBatchEdit()
        {
            // Does nothing when no row is selected. The batch-edit form receives the selected
            // rows, this list's form id, the current sort string and the scheme's column settings.
            // The list is refreshed whenever that form closes, whatever it returns.
            if (this.ListView.SelectedRowsInfo.IsEmpty())
                return;
            var parameter = new DynamicFormShowParameter();
            parameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            parameter.FormId = "PLN_PLANORDERBATCH";
            parameter.CustomComplexParams.Add("SelectedItems", this.ListView.SelectedRowsInfo);
            parameter.CustomComplexParams.Add(CONST_PARM_TARGETEDITFORMID, this.ListView.BillBusinessInfo.GetForm().Id);
            parameter.CustomComplexParams.Add("StrSort", this.ListModel.FilterParameter.SortString);
            parameter.CustomComplexParams.Add("ListColumnSetting", this.ListModel.FilterParameter.SchemeEntity.ColumnSetting);
            this.View.ShowForm(parameter, delegate (FormResult result)
            {
                this.ListView.Refresh();
            });
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);

            //打开需求单据
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FSaleOrderNo"))
            {
                ListSelectedRowCollection rows = this.ListView.CurrentPageRowsInfo;
                // Clicking the FSaleOrderNo cell opens the demand bill the order came from. e.Row
                // of -1 is ignored. The current page's rows are indexed from zero, so the index is
                // e.Row minus StartRow minus one: StartRow 20 and e.Row 23 give index 2.
                if (e.Row == -1)
                { return; }

                ListSelectedRow currRow = rows[(e.Row - this.ListModel.StartRow - 1)];
                string fid = currRow.PrimaryKeyValue;

                // Reads the order's FDemandType and FSaleOrderNo with a parameterised FID. A key
                // that does not parse as a long becomes 0 and matches nothing.
                QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
                {
                    FormId = "PLN_PLANORDER",
                    SelectItems = SelectorItemInfo.CreateItems("FDemandType", "FSaleOrderNo"),
                    FilterClauseWihtKey = "FID=@FID"
                };
                List<SqlParam> queryParams = new List<SqlParam>();

                queryParams.Add(new SqlParam("@FID", KDDbType.Int64, fid.ConvertTo<long>(0)));

                DynamicObjectCollection dataInfo = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam, queryParams);

                if (ListUtils.IsEmpty(dataInfo))
                { return; }
                //需求单类型ID
                string demandType = dataInfo.FirstOrDefault().GetDynamicValue<string>("FDemandType", null);
                if (string.IsNullOrWhiteSpace(demandType))
                { return; }
                string saleOrderNo = dataInfo.FirstOrDefault().GetDynamicValue<string>("FSaleOrderNo", null);
                Tuple<string, string, string, string> tableInfo = null;
                // The demand type picks the demand bill from DicDemandFormHeadTable; an unknown or
                // blank type does nothing. Item3 is the field filtered by the number and Item4 the
                // field returned as the key. Type "1" queries SAL_SaleOrder where FBillNo equals
                // the order's FSaleOrderNo and returns FID. Type "4" matches FNumber in
                // BD_SAFESTOCKBILL and returns FMaterialId.
                if (DicDemandFormHeadTable.TryGetValue(demandType, out tableInfo))
                {
                    queryParam = new QueryBuilderParemeter()
                    {
                        FormId = tableInfo.Item1,
                        SelectItems = SelectorItemInfo.CreateItems(tableInfo.Item4),
                        FilterClauseWihtKey = string.Format("{0}=@BillNo", tableInfo.Item3)
                    };
                    List<SqlParam> billNoParams = new List<SqlParam>();
                    billNoParams.Add(new SqlParam("@BillNo", KDDbType.String, saleOrderNo));
                    DynamicObjectCollection dataInfo2 = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParam, billNoParams);
                    // An empty result means no demand bill with that number was found, and the
                    // user gets a notice instead of an empty form.
                    if (ListUtils.IsEmpty(dataInfo2))
                    {
                        string warningContent = ResManager.LoadKDString("您要读取的数据在系统中不存在,可能已经被删除！", "015099000029314", SubSystemType.MFG, new object[0]);
                        this.View.ShowMessage(warningContent, MessageBoxType.Notice);
                        return;
                    }
                    string pkIds = dataInfo2.FirstOrDefault().GetDynamicValue<string>(tableInfo.Item4);
                    string message = string.Empty;
                    // The bill opens only when MFGCommonUtil returns a show parameter for this
                    // user. Otherwise the message it returns is shown as a notice.
                    BillShowParameter parameter = MFGCommonUtil.CreateBillShowParameterByPermission(Context, tableInfo.Item1,
                        pkIds, out message);
                    if (parameter != null)
                    {
                        this.ListView.ShowForm(parameter);
                    }
                    else
                    {
                        this.ListView.ShowMessage(message, MessageBoxType.Notice);
                    }
                }
            }
        }
        /// <summary>
        /// 按选中行显示物料对应的供需详细情况表/物料供需情况表
        /// </summary>
        private void ShowMtrlSupplyDemandRpt(bool isDetailRpt)
        {
            ListSelectedRowCollection selectedRows = this.ListView.SelectedRowsInfo;
            if (selectedRows.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("请至少选择一条数据进行查询！", "015098000012775",
                    SubSystemType.MFG, new object[0]));
                return;
            }
            //计划订单根据运算编号分组，然后再取每组中物料ID去重后的，最后去掉空的运算编号，方便后续显示供需详细情况表
            Dictionary<string, List<string>> dicComId_MtrlIds = new Dictionary<string, List<string>>();
            Dictionary<string, string> dicComId_ComNum = new Dictionary<string, string>();
            // Primary keys are made distinct and loaded as full plan order objects; orders without
            // a compute id are ignored. Material ids are gathered per compute id, and each compute
            // id keeps the compute number of the first order seen with it.
            IEnumerable<object> pkValues = selectedRows.GetPrimaryKeyValues().Select(s => { return (object)s; }).Distinct();
            //多子单据体查询时如果只查部分子单据体的关键字段时，会造成数据重复，这是ORM使用过程中注意
            List<DynamicObject> dyObjs = BusinessDataServiceHelper.Load(Context, pkValues.ToArray(), this.View.Model.BillBusinessInfo.GetDynamicObjectType()).ToList();
            foreach (DynamicObject dyObj in dyObjs)
            {
                string comId = dyObj.GetDynamicValue<string>("ComputeId");
                string comNum = dyObj.GetDynamicValue<string>("ComputerNo");
                if (!comId.IsNullOrEmptyOrWhiteSpace())
                {
                    //先根据运算ID，这样可以统计所有相关的物料了，统计出运算编号相同的所有物料
                    string mtrlId = dyObj.GetDynamicValue<string>("MaterialId_Id");
                    if (dicComId_MtrlIds.Keys.Contains(comId))
                    {
                        dicComId_MtrlIds[comId].Add(mtrlId);
                    }
                    else
                    {
                        List<string> mtrlIds = new List<string>();
                        mtrlIds.Add(mtrlId);
                        dicComId_MtrlIds.Add(comId, mtrlIds);
                    }
                    if (!dicComId_ComNum.Keys.Contains(comId))
                    {
                        dicComId_ComNum.Add(comId, comNum);
                    }
                }
            }
            List<string> comIds = new List<string>();
            foreach (KeyValuePair<string, List<string>> pair in dicComId_MtrlIds)
            {
                comIds.Add(pair.Key);
            }
            //先取得真正存在的运算编号，如都为空表示运算编号为空或运算编号已删除
            //循环生成报表时只显示有效运算编号的报表，一次最多显示15张报表
            List<string> validComIds = MRPLogServiceHelper.GetValidComputeIds(this.Context, comIds);
            if (ListUtils.IsEmpty(validComIds))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG, new object[0]));
                return;
            }
            int limit = 0;
            // Opens one floating report per valid compute id, in the dictionary's insertion order,
            // and stops after 15. limit counts only reports actually opened, so invalid ids do not
            // use up the quota. With 20 valid ids, 15 reports open and the other 5 are skipped
            // without a message.
            foreach (KeyValuePair<string, List<string>> pair in dicComId_MtrlIds)
            {
                if (limit >= 15)
                {
                    return;
                }
                if (validComIds.Contains(pair.Key))
                {
                    SysReportShowParameter parameter = new SysReportShowParameter();
                    if (isDetailRpt)
                    {
                        parameter.FormId = "PLN_MtrlSupplyDemandDetailRpt";
                    }
                    else
                    {
                        parameter.FormId = "PLN_MtrlSupplyDemandRpt";
                    }
                    parameter.ParentPageId = this.View.PageId;
                    // Each report gets a new page id so several can be open side by side. The
                    // compute id, compute number and that id's material list go in as parameters,
                    // and the filter dialog is suppressed.
                    parameter.PageId = SequentialGuid.NewGuid().ToString();
                    parameter.OpenStyle.ShowType = ShowType.Floating;
                    parameter.IsShowFilter = false;
                    parameter.CustomParams.Add("ParentFormId", ViewUtils.GetFormId(this.View));
                    parameter.CustomParams.Add("ComputeId", pair.Key);
                    parameter.CustomParams.Add("ComputerNo", dicComId_ComNum[pair.Key]);
                    parameter.CustomComplexParams.Add("LstMaterialId", pair.Value);
                    this.View.ShowForm(parameter);
                    limit += 1;
                }
            }
        }
        /// <summary>
        /// 显示MRP影响分析
        /// </summary>
        protected virtual void ShowMrpReserveLinkQuery()
        {
            ListSelectedRowCollection selectedRows = this.ListView.SelectedRowsInfo;
            if (selectedRows.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("请至少选择一条数据进行查询！", "015098000012775",
                    SubSystemType.MFG, new object[0]));
                return;
            }
            // Collects the ComputerNo of each selected order, plus an OriBillInfo naming the order
            // with an empty entry id. Orders without a number are left out of both lists.
            IEnumerable<object> pkValues = selectedRows.GetPrimaryKeyValues().Select(s => { return (object)s; }).Distinct();
            //多子单据体查询时如果只查部分子单据体的关键字段时，会造成数据重复，这是ORM使用过程中注意
            List<DynamicObject> dyObjs = BusinessDataServiceHelper.Load(Context, pkValues.ToArray(), this.View.Model.BillBusinessInfo.GetDynamicObjectType()).ToList();
            List<OriBillInfo> oriBillInfos = new List<OriBillInfo>();
            List<string> comIds = new List<string>();
            foreach (DynamicObject dyObj in dyObjs)
            {
                string comNum = dyObj.GetDynamicValue<string>("ComputerNo");
                if (!comNum.IsNullOrEmptyOrWhiteSpace())
                {
                    comIds.Add(comNum);
                    oriBillInfos.Add(new OriBillInfo("PLN_PLANORDER", dyObj["Id"].ToString(), string.Empty));
                }
            }
            if (ListUtils.IsEmpty(comIds))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("运算编号为空或运算编号已删除！", "015098000012770", SubSystemType.MFG, new object[0]));
                return;
            }
            // After de-duplication exactly one compute number must remain. Several orders of run A
            // go through together, but a mix of runs A and B is rejected.
            comIds = comIds.Distinct().ToList();
            if (comIds.Count > 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("只能选择同一运算编号的单据进行查询!", "015098030041074", SubSystemType.MFG, new object[0]));
                return;
            }
            string comComputeNumber = comIds.FirstOrDefault();
            MFGBillUtil.ShowMrpReserveLinkByComNumber(this.View, oriBillInfos, comComputeNumber);
        }
        /// <summary>
        /// 组织间受托
        /// </summary>
        /// <param name="ploData"></param>
        /// <param name="orgId"></param>
        private void TransOrgEntrust(List<DynamicObject> ploData, DynamicObject orgId)
        {
            // Reads the entrust organisation's name in the current user's language, for the
            // messages below.
            string name = orgId.GetDynamicValue<LocaleValue>("Name")[Context.UserLocale.LCID];
            //计划订单ID对应转换摘要
            var dicBill = ploData.GroupBy(g => { return g.GetDynamicValue<long>("FID"); }).ToDictionary(x => x.Key, y => y.FirstOrDefault());
            List<long> materialIds = ploData.Select(s => { return s.GetDynamicValue<long>("FMaterialId"); }).Distinct().ToList();
            string msg = string.Empty;
            // The service returns rows describing the given materials in the chosen organisation;
            // grouping by FMATERIALID turns them into a lookup. A material with no row in that
            // lookup is reported as not producible in the organisation.
            List<DynamicObject> materialValidates = PlanOrderServiceHelper.ValidatorMtrlInEntrustOrg(Context, materialIds, orgId.GetDynamicValue<long>("Id"));
            Dictionary<long, IGrouping<long, DynamicObject>> dicMaterialInfo = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(materialValidates))
            {
                dicMaterialInfo = materialValidates.GroupBy(g => { return g.GetDynamicValue<long>("FMATERIALID"); })
                      .ToDictionary(x => x.Key);
            }
            OperateResultCollection results = new OperateResultCollection();
            IGrouping<long, DynamicObject> xx = null;
            foreach (DynamicObject bill in ploData)
            {
                long fid = bill.GetDynamicValue<long>("FId");
                long fMaterialId = bill.GetDynamicValue<long>("FMaterialId");
                if (!dicMaterialInfo.TryGetValue(fMaterialId, out xx))
                {
                    msg = string.Format(ResManager.LoadKDString("计划订单{0}的物料{1}在受托组织{2}下不可生产，不能转组织间受托!", "015098000022706", SubSystemType.MFG, new object[0]),
                        bill.GetDynamicValue<string>("FBillNo"), bill.GetDynamicValue<string>("FMaterialName"), name);
                    OperateResult xxx = new OperateResult
                    {
                        SuccessStatus = false,
                        Message = msg,
                        MessageType = MessageType.Normal,
                        PKValue = fid
                    };
                    results.Add(xxx);
                    dicBill.Remove(fid);
                }
                else
                {
                    // A material found in the organisation also needs at least one row with BOMID
                    // above zero. Otherwise the order is rejected with the message that no
                    // audited, enabled BOM exists there.
                    if (xx.Where(w => { return w.GetDynamicValue<long>("BOMID") > 0; }).Count() == 0)
                    {
                        msg = string.Format(ResManager.LoadKDString("计划订单{0}的物料{1}在受托组织{2}下无已审核未禁用BOM，不能转组织间受托!", "015098030042731", SubSystemType.MFG, new object[0]),
                        bill.GetDynamicValue<string>("FBillNo"), bill.GetDynamicValue<string>("FMaterialName"), name);
                        OperateResult xxx = new OperateResult
                        {
                            SuccessStatus = false,
                            Message = msg,
                            MessageType = MessageType.Normal,
                            PKValue = fid
                        };
                        results.Add(xxx);
                        dicBill.Remove(fid);
                    }
                }
            }

            // The service is called with release type "4" only when some order passed both checks.
            // Its validation errors and result lines are merged with the rejections above into one
            // list, which is shown in BOS_BatchTips when not empty.
            if (!ListUtils.IsEmpty(dicBill))
            {
                //暂时不记录日志
                IOperationResult result = PlanOrderServiceHelper.TransOrgEntrust(Context, dicBill.Keys.ToList(), "4", orgId);
                if (!ListUtils.IsEmpty(result.ValidationErrors))
                {
                    foreach (var item in result.ValidationErrors)
                    {
                        OperateResult errorResult = new OperateResult
                        {
                            SuccessStatus = false,
                            Message = item.Message,
                            MessageType = MessageType.Normal,
                            PKValue = item.BillPKID
                        };
                        results.Add(errorResult);
                    }
                }
                if (!ListUtils.IsEmpty(result.OperateResult))
                {
                    foreach (var item in result.OperateResult)
                    {
                        results.Add(item);
                    }
                }
            }
            //界面在列表界面兼容旧版本
            if (!ListUtils.IsEmpty(results) && this.View != null)
            {
                this.View.ShowOperateResult(results, "BOS_BatchTips");
            }
        }
        /// <summary>
        /// 按投放类型转换
        /// </summary>
        /// <param name="tgtReleaseType"></param>
        private void TransReleaseType(string tgtReleaseType)
        {
            // TransOriBillInfos is reset on every conversion so TransExecute never frees
            // reservations collected for an earlier purchase conversion. Only the "3" branch fills
            // it again.
            TransOriBillInfos = new List<OriBillInfo>();

            ListSelectedRowCollection selectedRows = this.ListView.SelectedRowsInfo;
            if (selectedRows.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015098000017213",
                    SubSystemType.MFG, new object[0]));
                return;
            }
            //构建转自制查询参数
            QueryBuilderParemeter queryParm = new QueryBuilderParemeter();
            queryParm.FormId = "PLN_PLANORDER";
            queryParm.SelectItems = SelectorItemInfo.CreateItems("FID", "FReleaseStatus", "FReleaseType",
                "FDemandOrgId", "FSupplyOrgId", "FMaterialId", "FMaterialName", "FBillNo", "FEntity_FEntryID");
            string[] ploIds = selectedRows.Select(s =>
            {
                return s.PrimaryKeyValue;
            }).Distinct().ToArray();
            // The id filter scales with the selection. One id gives FID=x, two to ten give FID
            // IN(...), and more than ten join a temporary table built from the @PkIds integer
            // table parameter; for example, 12 selected orders use the join.
            if (ploIds.Length == 1)
            {
                queryParm.FilterClauseWihtKey = string.Format(" FID={0} ", ploIds.First());
            }
            else if (ploIds.Length <= 10)
            {
                queryParm.FilterClauseWihtKey = string.Format(" FID IN({0}) ", string.Join(",", ploIds));
            }
            else
            {
                //新建临时表
                string tableName = StringUtils.GetSqlWithCardinality(ploIds.Length, "@PkIds", 1, true);
                queryParm.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    TableName = tableName,
                    TableNameAs = "SP",
                    FieldName = "FID",
                    ScourceKey = "FID",
                });
                queryParm.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, ploIds));
            }
            DynamicObjectCollection filterData = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParm);
            //只能投放计划状态的计划订单，同组织间的计划订单
            List<long> constraintPloIds = new List<long>();
            //转采购关闭需要传递的对象
            List<OriBillInfo> oriBillInfos = new List<OriBillInfo>();
            List<DynamicObject> ploData = new List<DynamicObject>();
            //筛选不符合转换操作的计划订单
            var plGroups = filterData.GroupBy(g => { return g.GetDynamicValue<long>("FID"); }).ToList();
            foreach (IGrouping<long, DynamicObject> groupBy in plGroups)
            {
                DynamicObject first = groupBy.First();
                string fReleaseStatus = first.GetDynamicValue<string>("FReleaseStatus");
                string fReleaseType = first.GetDynamicValue<string>("FReleaseType");
                //根据转自制的源
                foreach (DynamicObject s in groupBy)
                {
                    long fid = s.GetDynamicValue<long>("FID");
                    long entryId = s.GetDynamicValue<long>("FEntity_FEntryID");
                    if (entryId != 0 && fReleaseStatus.EqualsIgnoreCase("0")
                        && !fReleaseType.EqualsIgnoreCase(tgtReleaseType))
                    {
                        OriBillInfo xx = new OriBillInfo("PLN_PLANORDER", fid.ToString(), entryId.ToString());
                        oriBillInfos.Add(xx);
                    }
                }
                if (fReleaseStatus.EqualsIgnoreCase("0")
                    && !fReleaseType.EqualsIgnoreCase(tgtReleaseType))
                {
                    constraintPloIds.Add(groupBy.Key);
                    ploData.Add(first);
                }
            }
            // If no selected order qualifies, nothing is converted and one notice explains the
            // status and type conditions.
            if (ListUtils.IsEmpty(constraintPloIds))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择业务状态为计划状态且投放类型不为目标类型数据！", "015098000012776",
                    SubSystemType.MFG, new object[0]));
                return;
            }

            // Purchase conversion keeps the entry infos for reservation release and may first ask
            // which child orders to close. Entrust conversion needs one demand organisation and
            // asks for the target organisation. The other types convert directly with distinct
            // ids.
            if (tgtReleaseType.EqualsIgnoreCase("3"))
            {
                TransOriBillInfos = oriBillInfos;
                TransToPurAndClosePO(constraintPloIds.Select(s => { return (object)s; }).ToArray(), tgtReleaseType,
                    oriBillInfos);
            }
            else if (tgtReleaseType.EqualsIgnoreCase("4"))
            {
                List<long> demandOrgIds = ploData.Select(s => { return s.GetDynamicValue<long>("FDemandOrgId"); }).Distinct().ToList();
                // Orders from two demand organisations, for example 100 and 200, stop the whole
                // batch. The single organisation id is passed to the picker as demandOrgId.
                if (demandOrgIds.Count() > 1)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("所选计划订单存在不同需求组织，不支持批量转换！", "015098000022708", SubSystemType.MFG, new object[0]));
                    return;
                }

                //选择受托组织
                DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
                formShowParameter.Context = this.Context;
                formShowParameter.FormId = "PLN_EntrustOrgSelected";
                formShowParameter.ParentPageId = this.View.PageId;
                formShowParameter.OpenStyle.ShowType = ShowType.Modal;
                formShowParameter.CustomComplexParams.Add("demandOrgId", demandOrgIds.FirstOrDefault());
                // The conversion runs only when the picker returns an organisation object; closing
                // it without a choice does nothing. The lambda uses ploData as built above, so the
                // orders checked here are the ones converted.
                this.View.ShowForm(formShowParameter, delegate (FormResult r)
                {
                    //FormResult里的ReturnData就是返回的值
                    if (r.ReturnData != null)
                    {
                        //获取相关信息  
                        DynamicObject dy = ((DynamicObject)r.ReturnData);
                        TransOrgEntrust(ploData, dy);
                        if (this.ListView != null)
                        {
                            this.ListView.Refresh();
                        }
                    }
                });

            }
            else
            {
                TransExecute(constraintPloIds.Select(s => { return (object)s; }).Distinct().ToArray(), tgtReleaseType);
            }

        }

        /// <summary>
        /// 转自制转采购时，根据配置(是否启动关闭计划订单->是否关闭已投放自制类型的下级计划订单)让用户选择关闭相应计划订单
        /// </summary>
        /// <param name="ploIdsArr"></param>
        /// <param name="tgtReleaseType"></param>
        /// <param name="oriBillInfos"></param>
        private void TransToPurAndClosePO(object[] ploIdsArr, string tgtReleaseType, List<OriBillInfo> oriBillInfos)
        {
            // Looks up child plan orders linked to the entries being converted and keeps those the
            // service reports as closable. If there is no candidate, or every candidate is itself
            // being converted, the conversion runs at once with no prompt.
            List<DynamicObject> plForCloses = PlanOrderServiceHelper.GetChildPlByRl(this.Context, oriBillInfos);
            if (ListUtils.IsEmpty(plForCloses))
            {
                TransExecute(ploIdsArr, tgtReleaseType);
                return;
            }
            //过滤出可以关闭的计划送单
            List<DynamicObject> plCanCloses = PlanOrderServiceHelper.GetCanClosePl(this.Context, plForCloses);
            if (ListUtils.IsEmpty(plCanCloses))
            {
                TransExecute(ploIdsArr, tgtReleaseType);
                return;
            }

            // 页面打开
            ListShowParameter showParameter = new ListShowParameter();
            showParameter.FormId = "PLN_PLANORDER";
            showParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            showParameter.IsLookUp = true;
            showParameter.IsShowApproved = false;
            showParameter.IsShowUsed = false;
            showParameter.IsIsolationOrg = false;
            showParameter.ListType = 1;
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            showParameter.ParentPageId = this.View.PageId;
            // 设置返回多选
            showParameter.MultiSelect = true;
            showParameter.SyncCallBackAction = true;
            showParameter.CustomParams.Add("FromTransToPur", "true");

            //从计划订单列表返回的，剔除掉前面已转的计划订单，
            List<long> ids = new List<long>();
            HashSet<long> transIds = new HashSet<long>(ploIdsArr.Select(s =>
            {
                return Convert.ToInt64(s);
            }));
            foreach (DynamicObject plCanClose in plCanCloses)
            {
                long planBillId = plCanClose.GetDynamicValue<long>("FID");
                if (!transIds.Contains(planBillId))
                {
                    ids.Add(planBillId);
                }
            }
            if (ListUtils.IsEmpty(ids))
            {
                TransExecute(ploIdsArr, tgtReleaseType);
                return;
            }

            long[] idsArr = ids.Distinct().ToArray();
            // Uses the same one, up to ten, or temporary-table rule as TransReleaseType: with 11
            // candidates the @PkIds join is used.
            if (idsArr.Length == 1)
            {
                showParameter.ListFilterParameter.Filter = string.Format("FID={0}", idsArr[0]);
            }
            else if (idsArr.Length <= 10)
            {
                showParameter.ListFilterParameter.Filter = string.Format("FID IN({0})", string.Join(",", idsArr));
            }
            else
            {
                //新建临时表
                string tableName = StringUtils.GetSqlWithCardinality(idsArr.Length, "@PkIds", 1, true);
                showParameter.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    TableName = tableName,
                    TableNameAs = "SP",
                    FieldName = "FID",
                    ScourceKey = "FID",
                });
                showParameter.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_inttable, idsArr));
            }

            // The chosen rows come back in ReturnData. Anything that is not a
            // ListSelectedRowCollection becomes null, which TransBackExecute treats like an empty
            // choice.
            this.View.ShowForm(showParameter, new Action<FormResult>(formResult =>
            {
                ListSelectedRowCollection plListSelectRows = formResult.ReturnData as ListSelectedRowCollection;
                TransBackExecute(ploIdsArr, tgtReleaseType, plListSelectRows);
            }));
        }
        /// <summary>
        /// 转自制转采购，关闭下层计划订单返回之后
        /// </summary>
        /// <param name="tgtReleaseType"></param>
        /// <param name="plListSelectRows"></param>
        protected virtual void TransBackExecute(object[] ploIdsArr, string tgtReleaseType, Kingdee.BOS.Core.List.ListSelectedRowCollection plListSelectRows)
        {
            // The view may be gone by the time the lookup returns; in that case nothing happens.
            if (ObjectUtils.IsNullOrEmpty(View))
            {
                return;
            }
            // With child orders chosen, the conversion runs without its own refresh. The chosen
            // orders are set to HandClose only if it succeeds, and the list is then refreshed
            // once. A failed conversion closes nothing.
            if (plListSelectRows != null && plListSelectRows.IsEmpty() == false)
            {
                //转换与关闭下级计划订单
                IOperationResult result = TransExecute(ploIdsArr, tgtReleaseType, false);
                if (result.IsSuccess)
                {
                    List<KeyValuePair<object, object>> pkIds = new List<KeyValuePair<object, object>>();
                    foreach (ListSelectedRow row in plListSelectRows)
                    {
                        pkIds.Add(new KeyValuePair<object, object>(row.PrimaryKeyValue, ""));
                    }
                    BusinessDataServiceHelper.SetBillStatus(Context, View.BillBusinessInfo, pkIds, null, "HandClose");
                    this.ListView.Refresh();
                }
            }
            else
            {
                // With nothing chosen, the user is asked whether to go on. Yes converts without
                // closing any order; No leaves everything as it is.
                View.ShowMessage(ResManager.LoadKDString("未选择任何要关闭的下级计划订单，是否继续此操作?",
                            "015098000014062", SubSystemType.MFG, new object[0]),
                    MessageBoxOptions.YesNo, new Action<MessageBoxResult>(result => {
                        if (result == MessageBoxResult.Yes)
                        {
                            TransExecute(ploIdsArr, tgtReleaseType);
                        }
                    }));
            }
        }
        /// <summary>
        /// 按投放类型转换
        /// </summary>
        /// <param name="ploIdsArr"></param>
        /// <param name="tgtReleaseType"></param>
        /// <param name="isRefresh"></param>
        /// <returns></returns>
        private IOperationResult TransExecute(object[] ploIdsArr, string tgtReleaseType, bool isRefresh = true)
        {
            // Converts the given orders in one service call. After a successful purchase
            // conversion, each entry in TransOriBillInfos becomes a ReleaseRowInfo, and their
            // reservation links and link logs are released together. The success message shows for
            // every target type. isRefresh lets TransBackExecute delay the refresh until it has
            // closed the child orders.
            IOperationResult transResult = PlanOrderServiceHelper.TransReleaseType(this.Context, ploIdsArr, tgtReleaseType);
            if (transResult.IsSuccess)
            {
                if (tgtReleaseType.EqualsIgnoreCase("3")
                    && !ListUtils.IsEmpty(TransOriBillInfos))
                {
                    List<ReleaseRowInfo> releaseRows = new List<ReleaseRowInfo>();
                    //释放预留的关系（考虑HA、一单多行及部分释放的情况）
                    foreach (OriBillInfo item in TransOriBillInfos)
                    {
                        ReleaseRowInfo releaseRow = new ReleaseRowInfo("PLN_PLANORDER", item.InterID, item.EntryID);
                        releaseRows.Add(releaseRow);
                    }

                    ReserveArgs<ReleaseRowInfo> args = new ReserveArgs<ReleaseRowInfo>();
                    args.SelectRows = releaseRows;
                    ReserveLinkServiceHelper.ReleaseReserveLinkAndCleanLinkLog(View.Context, args, OperateOption.Create());
                }
                View.ShowMessage(ResManager.LoadKDString("转制成功！", "015098000012777",
                SubSystemType.MFG, new object[0]));
                if (isRefresh)
                {
                    this.ListView.Refresh();
                }
            }
            else
            {
                FormUtils.ShowOperationResult(View, transResult);
            }
            return transResult;
        }
        #endregion

        #region 计划订单投放(有界面)

        /// <summary>
        /// 按照ListView中的CheckedRows进行投放操作
        /// </summary>
        /// <param name="successPkIds"></param>
        private void BillRelease(List<string> successPkIds)
        {
            // Release options come from the list model's parameter data. When that is absent,
            // fixed default bill type ids are used, with purchase status A and entry limits of 500
            // for purchase and 50 each for production and subcontract.
            DynamicObject dy = this.View.Model.ParameterData;
            ReleaseOption option = new ReleaseOption();
            if (dy == null)
            {
                option.MOBillType = "123f39178eb2424c8449f992e1fff1ee";
                option.EntrustBillType = "00505694499eb16411e3cd16dc62e287";
                option.SubRequestBillType = "93904bf745d84ae0ad08da30949754e0";
                option.PurchaseBillType = "93591469feb54ca2b08eb635f8b79de3";
                option.PurchaseStatus = "A";
                option.MaxPurEntryCount = 500;
                option.MaxProEntryCount = 50;
                option.MaxSubEntryCount = 50;
                option.IsCarryReplace = false;
            }
            else
            {
                // With parameter data, each bill type falls back to the same default id when its
                // field is blank. Purchase status and the three entry limits are read as stored;
                // Convert.ToInt32 turns a null limit into 0.
                option.MOBillType = dy["MOBillTypeId_Id"].IsNullOrEmptyOrWhiteSpace() ? "123f39178eb2424c8449f992e1fff1ee" : dy["MOBillTypeId_Id"].ToString();
                option.EntrustBillType = dy["TrustTypeId_Id"].IsNullOrEmptyOrWhiteSpace() ? "00505694499eb16411e3cd16dc62e287" : dy["TrustTypeId_Id"].ToString();
                option.SubRequestBillType = dy["SubBillTypeId_Id"].IsNullOrEmptyOrWhiteSpace() ? "93904bf745d84ae0ad08da30949754e0" : dy["SubBillTypeId_Id"].ToString();
                option.PurchaseBillType = dy["POBillTypeId_Id"].IsNullOrEmptyOrWhiteSpace() ? "93591469feb54ca2b08eb635f8b79de3" : dy["POBillTypeId_Id"].ToString();
                option.PurchaseStatus = dy["POReleaseStatus"].ToString();
                option.MaxPurEntryCount = Convert.ToInt32(dy["PrMaxEntryNo"]);
                option.MaxProEntryCount = Convert.ToInt32(dy["ProMaxEntryNo"]);
                option.MaxSubEntryCount = Convert.ToInt32(dy["SubMaxEntryNo"]);
                option.IsCarryReplace = dy.GetDynamicObjectItemValue<bool>("IsCarryReplace", false);
            }

            // The option carries the same task id as the proxy that runs the release.
            option.AutoRelease = false;
            option.ActionOption = OperateOption.Create();
            option.ActionOption.SetVariableValue("StartNetCtrl", true);//startNetCtrl 没啥大意义，肯定会进行网控
            
            var taskProxyItem = new IxbeNo.Core.MFG.Common.TaskProxyItem();
            option.ActionOption.SetVariableValue("__TASKID__", taskProxyItem.TaskId);

            // The arguments for PlanOrderActionProxy.ReleaseBatch are, in order, the context, the
            // distinct order ids and the options. The class and method are named by strings, so a
            // rename on the server side is not caught at compile time.
            var parameters = new List<object>();
            parameters.Add(Context);
            parameters.Add(successPkIds.Distinct());
            parameters.Add(option);
            taskProxyItem.Parameters = parameters.ToArray();
            taskProxyItem.ClassName = "IxbeNo.MFG.PLN.App.Core.PlanOrderActionProxy,IxbeNo.MFG.PLN.App.Core";
            taskProxyItem.MethodName = "ReleaseBatch";
            var isSelRule = MFGBillUtil.GetUserParam<bool>(View, "SelReleaseConvertRule", false);
            // When the user parameter SelReleaseConvertRule is set, the user first picks
            // conversion rules. Each non-blank rule is stored in FormIdConvertRuleIdMaps under its
            // target form: PRD_MO, SUB_SUBREQORDER or PUR_Requisition. Closing the picker without
            // data cancels the release.
            if (isSelRule)
            {
                var parameter = new DynamicFormShowParameter();
                parameter.FormId = "PLN_ReleaseConvertRules";
                parameter.ParentPageId = this.View.PageId;
                this.View.ShowForm(parameter, formResult =>
                {
                    if (formResult.ReturnData != null)
                    {
                        var ret = formResult.ReturnData as DynamicObject;
                        var dicConvertRule = new Dictionary<string, string>();
                        //生产订单转换规则
                        string proConvert = ret.GetDynamicValue<string>("ReleaseMOConvertRule");
                        if (!proConvert.IsNullOrEmptyOrWhiteSpace())
                        {
                            dicConvertRule.Add("PRD_MO", proConvert);
                        }
                        //委外订单转换规则
                        string subConvert = ret.GetDynamicValue<string>("ReleaseROConvertRule");
                        if (!subConvert.IsNullOrEmptyOrWhiteSpace())
                        {
                            dicConvertRule.Add("SUB_SUBREQORDER", subConvert);
                        }
                        //采购申请单转换规则
                        string poConvert = ret.GetDynamicValue<string>("ReleasePRConvertRule");
                        if (!poConvert.IsNullOrEmptyOrWhiteSpace())
                        {
                            dicConvertRule.Add("PUR_Requisition", poConvert);
                        }
                        option.ActionOption.SetVariableValue("FormIdConvertRuleIdMaps", dicConvertRule);
                        ShowLoadingFormForRelease(taskProxyItem);
                    }
                });
            }
            else
            {
                ShowLoadingFormForRelease(taskProxyItem);
            }
        }

        private void ShowLoadingFormForRelease(IxbeNo.Core.MFG.Common.TaskProxyItem taskProxyItem)
        {
            FormUtils.ShowLoadingForm(this.View,
                taskProxyItem, null, true,
                result =>
                {
                    // A null result ends the callback. Successful ids are gathered with the same
                    // rule as after Audit (key present, non-blank message, success) and passed to
                    // the AfterBillRelease hook before the view refreshes.
                    if (result == null)
                    {
                        return;
                    }

                    List<string> successPkIds = new List<string>();
                    foreach (OperateResult item in result.OperateResult)
                    {
                        if (item.PKValue != null && !item.Message.IsNullOrEmptyOrWhiteSpace() && item.SuccessStatus)
                        {
                            successPkIds.Add(Convert.ToString(item.PKValue));
                        }
                    }
                    //投放后刷新单据界面
                    AfterBillRelease(successPkIds);

                    if (!ObjectUtils.IsNullOrEmpty(this.View))
                    {
                        this.View.Refresh();
                    }
                });
        }

        /// <summary>
        /// 单据投放处理
        /// </summary>
        protected virtual void AfterBillRelease(List<string> pkIds)
        {

        }
        /// <summary>
        /// 根据字符串组装日志
        /// </summary>
        protected LogObject GetLogObject(string strDesc, string pkValue = "")
        {
            // Builds a client-side log entry for the release operation, taking the object type and
            // subsystem from the loaded PLN_PLANORDER metadata. pkValue defaults to an empty
            // string.
            FormMetadata formMeta = MetaDataServiceHelper.Load(Context, "PLN_PLANORDER", true) as FormMetadata;
            return new LogObject()
            {
                pkValue = pkValue,
                Description = strDesc,
                OperateName = ResManager.LoadKDString("投放", "015098000033571", SubSystemType.MFG, new object[0]),
                ObjectTypeId = formMeta.BusinessInfo.GetForm().Id,
                SubSystemId = formMeta.BusinessInfo.GetForm().SubsysId,
                Environment = Kingdee.BOS.Core.Log.OperatingEnvironment.Client
            };
        }
        #endregion

        #region 计划订单合并(客户端控制静默合并)

        /// <summary>
        /// 计划订单合并
        /// </summary>
        private void BillMerge()
        {

            //权限验证
            PermissionAuthResult result = PermissionServiceHelper.FuncPermissionAuth(Context, new BusinessObject()
            {
                Id = "PLN_PLANORDER"
            }, "fce8b1aca2144beeb3c6655eaf78bc34");
            // Merging needs the plan order function permission that the error message calls the
            // new-order right; without it the merge stops before any data is read.
            if (!result.Passed)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有计划订单的新增权限，不能进行合并！", "015098000002906", SubSystemType.MFG, new object[0]));
                return;
            }

            // At least two rows must be selected, and more than one object must load. Orders
            // missing from the database can leave fewer, which is reported as deleted data.
            ListSelectedRowCollection selectedInfos = (this.View as IListView).SelectedRowsInfo;
            OperateOption option = OperateOption.Create();
            //参数校验
            if (selectedInfos.Count <= 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要合并的多行数据！", "015098000002907", SubSystemType.MFG, new object[0]));
                return;
            }

            DynamicObject[] selectedObjs = BusinessDataServiceHelper.Load(Context, selectedInfos.Select(e => e.PrimaryKeyValue).ToArray(), (this.View as IListView).BillBusinessInfo.GetDynamicObjectType());
            if (!selectedObjs.IsCountGreaterThan(1))
                {  
                this.View.ShowErrMessage(ResManager.LoadKDString("您选择的数据在系统中不存在,可能已经被删除！", "015098000019494", SubSystemType.MFG, new object[0]));
                return;
            }

            // MergeAction runs a first pass on the server with the shared option. If it asks for a
            // user decision, the interaction form is shown, and Merge runs with a second
            // MergeAction call only when the user confirms. Without an interaction, a failed pass
            // shows its result and a passing one goes straight to Merge.
            IOperationResult operationResult = PlanOrderServiceHelper.MergeAction(Context, selectedInfos, option);
            var interactionContext = operationResult as IInteractionResult;
            if (interactionContext != null && interactionContext.InteractionContext != null)
            {
                InteractionUtil.DoInteraction(this.View, interactionContext, option, (O, Result, Option) =>
                {
                    if ((O is InteractionFormResult) && ((O as InteractionFormResult).IsOK))
                    {
                        Merge(operationResult, selectedInfos, option, true);
                    }
                });
            }
            else
            {
                if (!operationResult.IsSuccess)
                {
                    FormUtils.ShowOperationResult(View, operationResult);
                }
                else
                    Merge(operationResult, selectedInfos, option);
            }           
        }

        private void Merge(IOperationResult result, ListSelectedRowCollection selectedInfos, OperateOption option, bool isAsk = false)
        {
            // After a confirmed interaction, MergeAction is called again with the same option
            // before the merge items are read.
            if (isAsk)
            {
                result = PlanOrderServiceHelper.MergeAction(Context, selectedInfos, option);
            }
            IEnumerable<DynamicObject> actionItems;
            // The items to merge are read from ActionItems in that option. If they are missing or
            // empty, the merge stops with the same message as a too-small selection.
            if (!option.TryGetVariableValue<IEnumerable<DynamicObject>>("ActionItems", out actionItems) || actionItems.IsEmpty())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要合并的多行数据！", "015098000002907", SubSystemType.MFG, new object[0]));
                return;
            }

            option.SetVariableValue("StartNetCtrl", true);//startNetCtrl 没啥大意义，肯定会进行网控
            // MergeService.ExecuteMerge runs as a background task with the context, the option and
            // the task id as separate arguments, while the release proxy carries the task id
            // inside the option. The view refreshes when the loading form ends, whatever the
            // result.
            var taskProxyItem = new IxbeNo.Core.MFG.Common.TaskProxyItem();
            var parameters = new List<object>();
            parameters.Add(Context);
            parameters.Add(option);
            parameters.Add(taskProxyItem.TaskId);
            taskProxyItem.Parameters = parameters.ToArray();
            taskProxyItem.ClassName = "IxbeNo.MFG.PLN.App.Core.MergeService,IxbeNo.MFG.PLN.App.Core";
            taskProxyItem.MethodName = "ExecuteMerge";
            FormUtils.ShowLoadingForm(this.View,
            taskProxyItem, null, false,
            operationResult =>
            {              
                this.View.Refresh();
            });
        }

        /// <summary>
        /// 显示合并结果
        /// </summary>
        /// <param name="operationResult"></param>
        private void ShowMergeResult(IOperationResult operationResult)
        {
            // Validation errors become failed result lines carrying their title. A single line is
            // shown as a plain message and several lines in BOS_BatchTips.
            foreach (var error in operationResult.ValidationErrors)
            {
                operationResult.OperateResult.Add(new OperateResult()
                {
                    SuccessStatus = false,
                    Message = error.Message,
                    PKValue = error.BillPKID,
                    Name = error.Title
                });
            }
            if (operationResult.OperateResult.Count == 1)
            {
                this.View.ShowMessage(operationResult.OperateResult.FirstOrDefault().Message);
                return;
            }
            this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
        }
        #endregion

        #region  计划订单拆分（客户端静默拆分）

        /// <summary>
        /// 计划订单拆分
        /// </summary>
        private void BillSplit()
        {

            //权限验证
            PermissionAuthResult result = PermissionServiceHelper.FuncPermissionAuth(Context, new BusinessObject()
            {
                Id = "PLN_PLANORDER"
            }, "fce8b1aca2144beeb3c6655eaf78bc34");
            // Splitting is checked against the same function permission as merging.
            if (!result.Passed)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有计划订单的新增权限，不能进行拆分！", "015098000002901", SubSystemType.MFG, new object[0]));
                return;
            }

            ListSelectedRowCollection selectedInfos = (this.View as IListView).SelectedRowsInfo;
            // A split works on one plan order. All selected rows must share one primary key, so
            // several entries of one order pass while two orders fail.
            if (selectedInfos.Select(e => e.PrimaryKeyValue).Distinct().Count() != 1)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("计划订单的拆分只支持一张计划订单。", "015098000002908", SubSystemType.MFG, new object[0]));
                return;               
            }
            var pkId = selectedInfos.Select(e => e.PrimaryKeyValue).FirstOrDefault();
            DynamicObject selectedObj = BusinessDataServiceHelper.LoadSingle(Context, pkId, (this.View as IListView).BillBusinessInfo.GetDynamicObjectType());
            PlanOrderBillView view = (PlanOrderBillView)selectedObj;
            string documentStatus = view.DocumentStatus;
            // A draft order with document status Z cannot be split. Business status must also be
            // 0, 1 or 2, which the message names as plan, demand confirm and supply confirm.
            if (documentStatus.EqualsIgnoreCase("Z"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("单据状态为暂存，不能进行拆分操作。", "015098030041072", SubSystemType.MFG, new object[0]));
                return;
            }

            string relaStatus = view.ReleaseStatus;
            if (!relaStatus.Equals("0")
                && !relaStatus.Equals("1")
                && !relaStatus.Equals("2"))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("业务状态不为计划、需求确认、供应确认，不能进行拆分操作。", "015098030041073", SubSystemType.MFG, new object[0]));
                return;
            }
            //拆分
            StartNetworkCtrl(Context, selectedInfos);
            if (!this.NetworkCtrlResults.FirstOrDefault().StartSuccess)
            {
                this.View.ShowMessage(this.NetworkCtrlResults.FirstOrDefault().Message);
                return;
            }

            // The loaded order reaches the split form through the session under
            // PlanOrder_SessionKey, and that key's name travels in SPLITFORM_PARAMETER. Any entry
            // left from an earlier split is removed before the new order is stored.
            this.View.Session.Remove("PlanOrder_SessionKey");
            this.View.Session.Add("PlanOrder_SessionKey", selectedObj);
            DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
            formShowParameter.FormId = "PLN_PLANORDERSPLIT";
            formShowParameter.CustomParams.Add("SPLITFORM_PARAMETER", "PlanOrder_SessionKey");
            formShowParameter.OpenStyle.ShowType = ShowType.InContainer;
            formShowParameter.ParentPageId = this.View.PageId;
            // When the form closes, the split is created from the returned rows. The network
            // control is then committed in every case, including a close with no data.
            this.View.ShowForm(formShowParameter, delegate (FormResult resultData)
            {
                CreateSplitPlanOrder(resultData);
                CommitNetworkCtrl(Context, NetworkCtrlResults);//流程结束后要提交网控，释放网控，保证每个操作之间的独立性，避免死锁等待。
            });
        }

        /// <summary>
        /// 拆分子页面关闭FormResult resutData
        /// </summary>      
        public virtual void CreateSplitPlanOrder(FormResult formResult)
        {
            //根据界面信息生成拆分后的订单信息
            if (formResult.ReturnData != null)
            {
                // Runs only when the split form returned its rows. The order id is taken again
                // from the first selected row, which BillSplit already checked to be the only
                // order, and the returned collection is passed to SplitAction with that id.
                var selectedInfos = (View as IListView).SelectedRowsInfo;
                var selectedRow = selectedInfos.FirstOrDefault();
                if (selectedRow == null)
                {
                    return;
                }
                var id = selectedRow.PrimaryKeyValue;
                if (id == null) return;
                var dynamicObjCollection = (DynamicObjectCollection)formResult.ReturnData;
                var result = PlanOrderServiceHelper.SplitAction(this.Context, Convert.ToInt64(id), dynamicObjCollection);
                // On failure, validation errors are added to the result lines and shown. On
                // success the lines are shown, and the list refreshes after the user closes them.
                if (!result.IsSuccess)
                {
                    foreach (var error in result.ValidationErrors)
                    {
                        result.OperateResult.Add(new OperateResult()
                        {
                            SuccessStatus = false,
                            Message = error.Message,
                            PKValue = error.BillPKID,
                            Name = error.Title
                        });
                    }
                    this.View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
                }
                else
                {
                    this.View.ShowOperateResult(result.OperateResult, showResult =>
                    {
                        this.View.Refresh();
                    }, "BOS_BatchTips");
                }
            }
        }
        #endregion

        #region 计划订详细情况表/供应情况表
        /// <summary>
        /// 关联单据链接打开
        /// </summary>
        /// <param name="obj">动态对象</param>
        /// <param name="targetFormId">关联的目标单据标识</param>
        /// <param name="action">打开选项</param>
        private void ShowResultForm(DynamicObject obj, string targetFormId, Action<FormResult> action = null)
        {
            // Opens the bill of targetFormId whose primary key is the object's Id, read-only in a
            // new main tab. action, if given, receives that tab's result.
            BillShowParameter parameter = new BillShowParameter();
            parameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.MainNewTabPage;
            parameter.ParentPageId = this.View.PageId;
            parameter.FormId = targetFormId;
            parameter.Status = OperationStatus.VIEW;
            parameter.PKey = obj["Id"].ToString();
            //打开单据
            this.View.ShowForm(parameter, action);
        }
        #endregion

        /// <summary>
        /// 投放等类型，启动网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="selectedRows"></param>
        protected virtual void StartNetworkCtrl(Context ctx, ListSelectedRowCollection selectedRows)
        {
            //网控动态参数准备
            //-查询出网控方案
            string strCtrlWhere = string.Format(" FMetaObjectID = '{0}' and FoperationID = '{1}'  and ftype={2}  and FStart = '1'  ",
                                       "PLN_PLANORDER", "SplitBill", 6);
            var dycNetCtrls = NetworkCtrlServiceHelper.GetNetCtrlList(ctx, strCtrlWhere);
            NetworkCtrlObject networkCtrlObj = dycNetCtrls.FirstOrDefault();

            //-组装网控方案的运行时参数
            List<NetWorkRunTimeParam> runTimeParams = new List<NetWorkRunTimeParam>();
            // One runtime parameter is built per selected row, naming the plan order and the split
            // operation, with a description such as plan order, bill number and split joined by
            // hyphens. The names use locale id 2052.
            foreach (ListSelectedRow selectedRow in selectedRows)
            {
                NetWorkRunTimeParam runTimeParam = new NetWorkRunTimeParam();
                runTimeParam.BillName = new LocaleValue(ResManager.LoadKDString("计划订单", "015098000002904", SubSystemType.MFG, new object[0]), 2052);
                runTimeParam.InterID = selectedRow.PrimaryKeyValue;
                runTimeParam.OperationDesc = ResManager.LoadKDString("计划订单", "015098000002904", SubSystemType.MFG, new object[0])
                    + "-" + selectedRow.BillNo + "-" + ResManager.LoadKDString("拆分", "015098000002905", SubSystemType.MFG, new object[0]);
                runTimeParam.OperationName = new LocaleValue(ResManager.LoadKDString("拆分", "015098000002905", SubSystemType.MFG, new object[0]), 2052);
                runTimeParams.Add(runTimeParam);
            }

            //网控校验
            NetworkCtrlResults = NetworkCtrlServiceHelper.BatchBeginNetCtrl(ctx, networkCtrlObj, runTimeParams, false);//发起通知并使用通知服务结束
        }
        /// <summary>
        /// 提交网控
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="NetworkCtrlResults"></param>
        protected virtual void CommitNetworkCtrl(Context ctx, List<NetworkCtrlResult> NetworkCtrlResults)
        {
            //提交网控
            NetworkCtrlServiceHelper.BatchCommitNetCtrl(ctx, NetworkCtrlResults);
        }
        /// <summary>
        /// 判断是否仅查询用户，如果是则给出操作提示
        /// </summary>
        /// <returns></returns>
        private bool IsOnlyQueryUser(string operationName)
        {
            // When the licence is query-only, shows an error naming the user and the operation and
            // returns false. A true result means the caller may go on with the action.
            if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “{1}” 操作，请联系系统管理员！", "015098000016606",
                    SubSystemType.MFG, new object[0]), this.Context.UserName, operationName));
                return false;
            }
            return true;
        }
        /// <summary>
        /// 同步更新物料清单时，判断当前登录人是否有权限
        /// </summary>
        /// <param name="e"></param>
        private void SynUpdatePLBom(BarItemClickEventArgs e)
        {
            // The ENG_BOM function permission is checked on the first click and kept in
            // authSynsResult; later clicks on this list reuse the stored result.
            if (ObjectUtils.IsNullOrEmpty(authSynsResult))
            {
                authSynsResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new BusinessObject()
                {
                    Id = "ENG_BOM"
                }, "55488307023b99");
            }
            //验证是否拥有权限
            if (!authSynsResult.Passed)
            {
                this.View.ShowMessage(ResManager.LoadKDString("用户无物料清单中同步更新权限，请检查", "015098000016607",
                           SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }

            long id = 0;
            // The focused row must carry a positive numeric primary key, or only an error is
            // shown. The checks below then use all selected rows, not only the focused one.
            if (this.ListView.CurrentSelectedRowInfo == null ||
                !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out id) || id <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015072000002180",
                                   SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }

            IEnumerable<object> pkValues = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues().Select(s => { return (object)s; }).Distinct();
            //多子单据体查询时如果只查部分子单据体的关键字段时，会造成数据重复，这是ORM使用过程中注意
            List<DynamicObject> dyObjs = BusinessDataServiceHelper.Load(Context, pkValues.ToArray(), this.View.Model.BillBusinessInfo.GetDynamicObjectType()).ToList();
            //先过滤业务状态不合规的数据
            List<DynamicObject> filterSatusData = dyObjs.Where(w => {
                return w.GetDynamicValue<string>("ReleaseStatus") == "0" || w.GetDynamicValue<string>("ReleaseStatus") == "1" || w.GetDynamicValue<string>("ReleaseStatus") == "2";
            })
                .ToList();
            if (ListUtils.IsEmpty(filterSatusData))
            {
                this.View.ShowMessage(ResManager.LoadKDString("所选的计划订单业务状态不为计划、需求确认、供应确认，不允许同步计划BOM", "015098000016608",
                           SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }
            //BOM版本为空的将不允许执行同步更新计划BOM操作
            List<long> bomIds = new List<long>();
            List<long> planIds = new List<long>();
            List<DynamicObject> filterBomData = filterSatusData.Where(w => { return w.GetDynamicValue<long>("BomId_Id") != 0; }).ToList();
            if (ListUtils.IsEmpty(filterBomData))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("所选的计划订单未填入BOM版本，不允许同步更新计划BOM操作", "015098000016609",
                           SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }
            else
            {
                bomIds = filterBomData.Select(s => { return s.GetDynamicValue<long>("BomId_Id"); }).ToList();
                planIds = filterBomData.Select(s => { return s.GetDynamicValue<long>("ID"); }).ToList();
            }

            //BOM当前业务状态不为已审核的或禁用状态--“禁用”或含“禁用”，也不允许执行操作
            List<long> userOrgId = new List<long>();
            List<DynamicObject> bomViewDatas = new List<DynamicObject>();
            FormMetadata bomMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "ENG_BOM", true);
            // BOMs are read from cache and kept only when DocumentStatus is C and ForbidStatus is
            // A. Their distinct ids and use organisations go to the sync form.
            bomViewDatas = BusinessDataServiceHelper.LoadFromCache(this.View.Context,
                 bomIds.Distinct().Select(s => { return (object)s; }).ToArray(), bomMetadata.BusinessInfo.GetDynamicObjectType()).ToList();
            //过滤出已审核或状态不为禁用的
            bomViewDatas = bomViewDatas.Where(w =>
              {
                  return w.GetDynamicValue<string>("DocumentStatus") == "C" && w.GetDynamicValue<string>("ForbidStatus") == "A";

              })
                .ToList();
            if (bomViewDatas.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("计划订单对应的BOM数据状态不为已审核或禁用状态为禁用，请重新选择数据", "015098000016610",
                         SubSystemType.MFG, new object[0]));
                e.Cancel = true;
                return;
            }

            //如果都是符合的数据，那后面调用显示界面页面时从前面筛选的数据过滤
            bomIds = bomViewDatas.Select(x => x.GetDynamicValue<long>("Id")).Distinct().ToList();
            userOrgId = bomViewDatas.Select(x => x.GetDynamicValue<long>("UseOrgId_Id")).Distinct().ToList();

            //获取同步更新BOM的单据参数
            FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "ENG_BOM_BILLPARAM", true);
            // The sync options come from the current user's ENG_BOM UserParameter: consult date
            // and whether expanded BOMs are skipped are passed on below.
            DynamicObject parameterData = UserParamterServiceHelper.Load(this.View.Context, formMetadata.BusinessInfo, this.View.Context.UserId, "ENG_BOM", "UserParameter");
            //同步更新范围
            string range = parameterData.GetDynamicValue<string>("UpdateRange");
            //咨询日期
            string consultDate = parameterData.GetDynamicValue<string>("ConSultDate");
            //是否跳过已展BOM
            bool isSkipEle = parameterData.GetDynamicValue<bool>("IsSkipExpand");

            // The sync form opens modally with the plan order list shown and the production and
            // subcontract lists hidden. It receives the BOM objects, their ids, the plan order ids
            // and the user's options.
            DynamicFormShowParameter formShowParameter = new DynamicFormShowParameter();
            formShowParameter.OpenStyle.ShowType = ShowType.Modal;
            formShowParameter.FormId = "ENG_SYNSUPDATEPPBOM";
            formShowParameter.CustomComplexParams.Add("BomData", bomViewDatas);
            formShowParameter.CustomComplexParams.Add("BomId", bomIds);
            formShowParameter.CustomComplexParams.Add("UserOrgId", userOrgId);
            formShowParameter.CustomComplexParams.Add("IsShowPlnList", true);
            formShowParameter.CustomComplexParams.Add("IsShowPrdList", false);
            formShowParameter.CustomComplexParams.Add("IsShowSubList", false);
            formShowParameter.CustomComplexParams.Add("ConSultDate", consultDate);
            formShowParameter.CustomComplexParams.Add("IsSkipExpand", isSkipEle);
            formShowParameter.CustomComplexParams.Add("PlnOrderIds", planIds.Distinct().ToList());
            formShowParameter.ParentPageId = "PLN_PLANORDER";
            this.View.ShowForm(formShowParameter);
        }
        /// <summary>
        /// 计划订单清理界面
        /// </summary>
        /// <param name="e"></param>
        private void DeleteClosedPOSet(BarItemClickEventArgs e)
        {
            // Query-only users are refused with their own message, and the click is cancelled.
            if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “调度删除” 操作，请联系系统管理员！", "015098000016592",
                    SubSystemType.MFG, new object[0]), this.Context.UserName));
                e.Cancel = true;
                return;
            }
            // The schedule set-up form opens with a name for the closed plan order clean-up, an
            // empty description and the class name of the schedule plug-in.
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "PLN_DeleteClosedPOSet";
            parameter.ParentPageId = this.View.PageId;
            parameter.CustomParams.Add("MFG_ScheduleParams_Name", ResManager.LoadKDString("清理已关闭计划订单", "015098030042733", SubSystemType.MFG, new object[0]));
            parameter.CustomParams.Add("MFG_ScheduleParams_Description", string.Empty);
            parameter.CustomParams.Add("MFG_ScheduleParams_PluginClass", "IxbeNo.MFG.PLN.App.Core.BacksageSchedule.DeleteClosedPOSchedule,IxbeNo.MFG.PLN.App.Core");
            this.View.ShowForm(parameter);
        }
        /// <summary>
        /// 更新可用库存数量
        /// </summary>
        /// <param name="operationResult"></param>
        private void UpdateInvQty(FormOperation formOperation, IOperationResult operationResult)
        {
            // Acts only on a successful GetInvStock operation whose FuncResult is a non-empty list
            // of GetInvStockResult.
            if (!operationResult.IsSuccess || !(formOperation is GetInvStockOperationMeta))
            {
                return;
            }

            List<GetInvStockResult> results = operationResult.FuncResult as List<GetInvStockResult>;
            if (ListUtils.IsEmpty(results))
            {
                return;
            }
            GetInvStockOperationMeta getInvStock = formOperation as GetInvStockOperationMeta;
            FormMetadata planOrderMeta = MetaDataServiceHelper.Load(this.Context, "PLN_PLANORDER", true) as FormMetadata;
            //获取属性
            QtyField stockQtyProperty = planOrderMeta.BusinessInfo.GetField(getInvStock.StockQtyField) as QtyField;
            if (ObjectUtils.IsNullOrEmpty(stockQtyProperty)
                || stockQtyProperty.FieldName.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            List<string> fieldKeys = new List<string>() { "FID", stockQtyProperty.Key };
            //辅助单位
            QtyField extAuxQtyField = planOrderMeta.BusinessInfo.GetField(getInvStock.ExtAuxQtyField) as QtyField;
            if (!ObjectUtils.IsNullOrEmpty(extAuxQtyField)
                && !stockQtyProperty.FieldName.IsNullOrEmptyOrWhiteSpace())
            {
                fieldKeys.Add(extAuxQtyField.Key);
            }
            var pkValues = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues();
            //只查库存数量字段、辅助库存数量字段，不查表体单位、基本单位，因为他们始终不会被更新
            DynamicObjectType dynamicObjectType = planOrderMeta.BusinessInfo.GetSubBusinessInfo(fieldKeys).GetDynamicObjectType();

            DynamicObject[] dyObjs = BusinessDataServiceHelper.Load(this.View.Context, pkValues, dynamicObjectType);
            if (ListUtils.IsEmpty(dyObjs))
            {
                return;
            }
            // Loaded orders are keyed by Id. Each result's EntryId is parsed as a long and matched
            // against that key: EntryId "1001" updates order 1001, while a non-numeric or
            // unmatched value is skipped.
            Dictionary<long, DynamicObject> dicDyObjs = dyObjs.GroupBy(g => { return g.GetDynamicValue<long>("Id"); }).ToDictionary(d => d.Key, v => v.First());
            //更新库存数量，其实界面点“库存”按钮要弹出其它界面显示，然后选择行后再返回计划订单界面当前行的库存数量也会更新，只不过此处是批量更新没有界面操作了
            foreach (GetInvStockResult item in results)
            {
                //库存查询处理前会根据FSeqNo分组，这样保证统一的一行；对于计划订单中获取可用库存无论基本库存还是辅助库存只有一个行数据，因此返回的FSeqNo都不重复；
                //返回的FSeqNo及分录Id字符串，要转成计划订单的分录
                long FSeqNo = 0;
                string fSeqNo = Convert.ToString(item.EntryId);
                if (long.TryParse(fSeqNo, out FSeqNo) && dicDyObjs.TryGetValue(FSeqNo, out DynamicObject dyObj))
                {
                    dyObj.SetDynamicObjectItemValue(stockQtyProperty.PropertyName, item.StockQty);
                    if (!ObjectUtils.IsNullOrEmpty(extAuxQtyField)
                        && !stockQtyProperty.FieldName.IsNullOrEmptyOrWhiteSpace())
                    {
                        dyObj.SetDynamicObjectItemValue(extAuxQtyField.PropertyName, item.ExtAuxUnitQty);
                    }
                }
            }
            // Every loaded order is saved, including any that no result matched.
            BusinessDataServiceHelper.Save(this.Context, dyObjs);
        }

        /// <summary>
        /// 关联单据链接打开 单据类型以及物料类型 key为类型编码 value值分别为单据类型标识，表头表名，单据编码字段，关键字段
        /// </summary>
        private Dictionary<string, Tuple<string, string, string, string>> dicDemandFormHeadTable = new Dictionary<string, Tuple<string, string, string, string>>()
        {
             {"1",new Tuple<string, string, string, string>("SAL_SaleOrder", "T_SAL_ORDER", "FBillNo", "FID") },
             {"2",new Tuple<string, string, string, string>("PLN_FORECAST", "T_PLN_FORECAST", "FBillNo", "FID") },
             {"3",new Tuple<string, string, string, string>("PLN_REQUIREMENTORDER", "T_PLN_REQUIREMENTORDER", "FBillNo", "FID") },
             {"4",new Tuple<string, string, string, string>("BD_SAFESTOCKBILL", "BD_SAFESTOCKBILL","FNumber","FMaterialId") },
            {"5",new Tuple<string, string, string, string>("PRD_MO","T_PRD_MO", "FBillNo", "FID") },
            {"6",new Tuple<string, string, string, string>("SUB_SUBREQORDER", "T_SUB_REQORDER", "FBillNo", "FID") },
            {"7",new Tuple<string, string, string, string>("PLN_PLANORDER", "T_PLN_PLANORDER", "FBillNo", "FID") },
        };
    }
}
