/*
 * List plug-in for production pick-material bills that customizes three list interactions. When
 * the user pushes, it rebuilds the list of conversion targets and registers replace relations from
 * PRD_PPBOM to each target. When the user tracks, it rewrites the track result for some target
 * forms. The custom INVENTORYREFRESH operation is gated in BeforeDoOperation and carried out in
 * AfterDoOperation. Both steps reload the selected bills and skip those whose DocumentStatus is
 * "Z". Entry button cells open related bills through a shared helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 生产档案-生产领料 插件类
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    [Description("生产档案-生产领料")]
    public class PickMtrlList : BaseControlList
    {
        #region 转换 后处理OnShowConvertOpForm
        /// <summary>
        /// 处理下推时的目标单据及关联替换关系
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            // Only push is customized; other conversion operations keep whatever the base class
            // set up.
            if (e.ConvertOperation == FormOperationEnum.Push)
            {
                // 如果是下推操作
                List<ConvertBillElement> bills = null;
                if (e.Bills != null)
                {
                    // If e.Bills is a collection of another type, the cast yields null and the
                    // list below starts empty, so existing targets are not carried over.
                    bills = e.Bills as List<ConvertBillElement>;
                }
                if (bills == null)
                {
                    bills = new List<ConvertBillElement>();
                }

                if (!ListUtils.IsEmpty<ConvertBillElement>(bills))
                {
                    // 移除已有的发料通知转换
                    ConvertBillElement remConverter = bills.Where(w => w.FormID == "PRD_ISSUEMTRNOTICE").FirstOrDefault();
                    // Any existing PRD_ISSUEMTRNOTICE target is removed here and added again later
                    // as a new element. List.Remove with a null item just returns false, so a
                    // missing target is harmless.
                    bills.Remove(remConverter);

                }

                ConvertBillElement bill_mo = new ConvertBillElement();
                bill_mo.FormID = "PRD_MO";
                bills.Add(bill_mo);
                // This overload has no entry-id lists, so the PRD_PPBOM to PRD_MO relation is
                // registered at form level only.
                e.AddReplaceRelation("PRD_PPBOM", bill_mo.FormID);

                ConvertBillElement bill_moveMtrl = new ConvertBillElement();
                bill_moveMtrl.FormID = "PRD_MOVEMTRL";
                bills.Add(bill_moveMtrl);

                List<long> entityIds = new List<long>();

                // The user parameter picks how selected rows are turned into ids. It defaults to
                // false when the parameter is not set.
                bool isByBillId = MFGBillUtil.GetUserParam<bool>(this.View, "SelectByBillId", false);
                string entityKey = "FEntity";

                // The helper fills entityIds from the selected rows using the FEntity entity key.
                // Its return value tells the service whether to group by source business bill.
                bool isGroupBySrcBizBill = GetSelectRowsKeyOrList(e.SelectedRows, entityKey, isByBillId, out entityIds);
                DynamicObjectCollection billData = MoveMtrlServiceHelper.GetSourceAndTargetIdsByPickMtrl(this.Context, entityIds, isGroupBySrcBizBill);
                List<string> ppbomEntryIds = new List<string>();
                List<string> srcBizEntryIds = new List<string>();
                // Each returned row adds exactly one id to both lists, so ppbomEntryIds[i] and
                // srcBizEntryIds[i] always describe the same pair. The relation call relies on
                // this index alignment.
                foreach (DynamicObject data in billData)
                {
                    ppbomEntryIds.Add(data["PPBOMENTRYID"].ToString());
                    srcBizEntryIds.Add(data["SRCBIZENTRYID"].ToString());
                }
                e.AddReplaceRelation("PRD_PPBOM", bill_moveMtrl.FormID, ppbomEntryIds, srcBizEntryIds);
                // e.Bills and bills are the same list object from here on. Targets added later
                // still appear in the result, and the final order is PRD_MO, PRD_MOVEMTRL,
                // PRD_MonEndTransfer, PRD_ISSUEMTRNOTICE.
                e.Bills = bills;

                #region 月末结转退料
                ConvertBillElement bill_MonEndTransfer = new ConvertBillElement();
                bill_MonEndTransfer.FormID = "PRD_MonEndTransfer";
                bills.Add(bill_MonEndTransfer);
                {
                    string[] selectPRIs = ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues();
                    // Selected entry keys are converted to long, and a key that cannot be
                    // converted becomes 0. Both pick-material tables are named so the service can
                    // look up which entries are marked for transfer.
                    DynamicObjectCollection forTansferInfo = PRDCommonServiceHelper.GetEntryIsForTansfer(Context, selectPRIs.Select<string, long>((string o) => { return o.ConvertTo<long>(0L); }).ToList(), "T_PRD_PICKMTRLDATA_A", "T_PRD_PICKMTRLDATA");
                    // moveEntryIds and pickMtrlEntryIds come from the same rows in the same order.
                    // The pair passed to AddReplaceRelation therefore stays index-aligned.
                    List<string> moveEntryIds = forTansferInfo.Select<DynamicObject, string>((DynamicObject o) => { return o["FSRCBIZENTRYID"].ToString(); }).ToList();
                    List<string> pickMtrlEntryIds = forTansferInfo.Select<DynamicObject, string>((DynamicObject o) => { return o["FPPbomEntryId"].ToString(); }).ToList();
                    e.AddReplaceRelation("PRD_PPBOM", bill_MonEndTransfer.FormID, pickMtrlEntryIds, moveEntryIds);
                    e.Bills = bills;
                }
                #endregion
                #region 新增转换
                {
                    ConvertBillElement bill_IssueMtrlNotice = new ConvertBillElement();
                    bill_IssueMtrlNotice.FormID = "PRD_ISSUEMTRNOTICE";
                    bills.Add(bill_IssueMtrlNotice);


                    // entityIds and isGroupBySrcBizBill are overwritten with a second selection
                    // helper. The issue-notice lookup does not reuse the ids built for the
                    // move-material relation. The flag is reassigned but is not passed on.
                    isGroupBySrcBizBill = GetSelectRowsKeyList(e.SelectedRows, out entityIds);
                    billData = IssueMtrlServiceHelper.GetSourceAndTargetIdsByPickEntryIds(this.Context, entityIds);
                    List<string> issueMtrlEntryIds = new List<string>();
                    List<string> moveIssueMtrlEntryIds = new List<string>();
                    // As with the move-material relation, each row adds one PPBOM entry id and one
                    // source entry id at the same index.
                    foreach (DynamicObject data in billData)
                    {
                        issueMtrlEntryIds.Add(data["PPBOMENTRYID"].ToString());
                        moveIssueMtrlEntryIds.Add(data["SRCBIZENTRYID"].ToString());
                    }

                    e.AddReplaceRelation("PRD_PPBOM", bill_IssueMtrlNotice.FormID, issueMtrlEntryIds, moveIssueMtrlEntryIds);
                    e.Bills = bills;

                }
                #endregion
            }
        }
        #endregion
        #region 追踪 后处理OnShowTrackResult
        /// <summary>
        /// 处理与单代单的追踪关系
        /// 如当事件没有对数据进行过滤或补充均以梳理的对象过滤数据
        /// </summary>
        /// <param name="e"></param>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);

            // Track results are rewritten only for the push direction and only when a result
            // exists.
            if (e.TrackOperation == FormOperationEnum.Push)
            {
                // 指明点击的是关联单据，而不是关联报表
                if (e.TrackResult != null)
                {
                    // The switch compares the upper-cased target key, so the form ids match
                    // regardless of case.
                    BillNode bn = e.TrackResult as BillNode;
                    switch (e.TargetFormKey.ToUpperInvariant())
                    {
                        case "PRD_MONENDTRANSFER":
                            string[] selectPRIs = ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues();
                            DynamicObjectCollection forTansferInfo = PRDCommonServiceHelper.GetEntryIsForTansfer(Context, selectPRIs.Select<string, long>((string o) => { return o.ConvertTo<long>(0L); }).ToList(), "T_PRD_PICKMTRLDATA_A", "T_PRD_PICKMTRLDATA");
                            // Entry ids that cannot be converted become 0. The base helper then
                            // narrows the track result to these source business entries.
                            List<long> bizEntryIds = (from o in forTansferInfo select o["FSRCBIZENTRYID"].ConvertTo<long>(0)).ToList();
                            e.TrackResult = GetReplacedTrackResult(bn, e.TargetFormKey, bizEntryIds);
                            break;
                        case "PRD_ISSUEMTRNOTICE":
                            // 如果在关联报表上追踪生产领料，则不处理
                            if (bn.FormKey.Equals(e.TargetFormKey, StringComparison.OrdinalIgnoreCase))
                            {
                                return;
                            }
                            e.TrackResult = GetReplacedTrackResultForIssueMtrl(bn, e.TargetFormKey, e.ReplaceRelations);
                            break;
                        default:
                            // 如果在关联报表上追踪生产领料，则不处理
                            if (bn.FormKey.Equals(e.TargetFormKey, StringComparison.OrdinalIgnoreCase))
                            {
                                return;
                            }
                            // Move-material targets use the replace relations carried by the
                            // event, and every other target gets the generic replacement.
                            if (StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_MOVEMTRL"))
                            {
                                e.TrackResult = GetReplacedTrackResultForMoveMtrl(bn, e.TargetFormKey, e.ReplaceRelations);
                            }
                            else
                            {
                                e.TrackResult = GetReplacedTrackResult(bn, e.TargetFormKey);
                            }
                            break;
                    }
                }
            }
        }
        #endregion
        #region 操作 前处理BeforeDoOperation
        /// <summary>
        /// 操作执行前操作，比如校验客户端上控件数据，然后取消当前操作
        /// 可以进行数据校验和取消操作
        /// 设置Cancel为true时，后续的三张表将不会执行，也不会启动事务
        /// </summary>
        /// <param name="e">操作参数</param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // Operation keys are matched upper-case, so "InventoryRefresh" and "INVENTORYREFRESH"
            // both reach the same case.
            switch (e.Operation.FormOperation.Operation.ToString().ToUpper())
            {
                case "INVENTORYREFRESH":
                    long mainkeyvalue = 0;
                    // The current row must exist and its primary key must parse as a positive
                    // long. If any of these checks fails, an advisory message is shown and the
                    // operation is cancelled.
                    if (this.ListView.CurrentSelectedRowInfo == null || !long.TryParse(this.ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out mainkeyvalue) || mainkeyvalue <= 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "015078000013547", SubSystemType.MFG, new object[0]), "", MessageBoxType.Advise);
                        e.Cancel = true;
                        return;
                    }

                    // Several selected rows can belong to one bill, so the keys are de-duplicated
                    // before loading, and each bill is loaded once.
                    IEnumerable<object> pkvaulues = (from s in this.ListView.SelectedRowsInfo.GetPrimaryKeyValues()
                                                     select s).Distinct();

                    List<DynamicObject> data = (from o in BusinessDataServiceHelper.Load(Context, pkvaulues.ToArray(),
                                    this.View.Model.BillBusinessInfo.GetDynamicObjectType()) select o).ToList();

                    // The refresh is refused only when every loaded bill has DocumentStatus "Z". A
                    // mixed selection passes this check.
                    List<DynamicObject> d = (from w in data where w.GetDynamicValue<string>("DocumentStatus")!="Z" select w).ToList();

                    if (ListUtils.IsEmpty(d))
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("生产领料单的单据状态为暂存时，不允许执行库存刷新操作！", "0151515153530000013599", SubSystemType.MFG, new object[0]), "", MessageBoxType.Advise);
                        e.Cancel = true;
                        return;

                    }

                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 操作 后处理AfterDoOperation 
        /// <summary>
        /// 操作执行后操作，数据刷新界面，操作提示的操作，有异常 需要让用户知道等等
        /// 在三张表执行完成之后运行，此时服务端的操作已经完成提交了，存到了数据库了
        /// </summary>
        /// <param name="e">操作参数</param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);

            switch (e.Operation.Operation.ToString().ToUpper())
            {
                case "INVENTORYREFRESH":
                    // The bills are reloaded after the server step, so the refresh works on the
                    // saved state and not on the data read before the operation.
                    IEnumerable<object> pkvaulues = (from s in this.ListView.SelectedRowsInfo.GetPrimaryKeyValues()
                                                     select s).Distinct();

                    List<DynamicObject> data = (from o in BusinessDataServiceHelper.Load(Context, pkvaulues.ToArray(),
                                    this.View.Model.BillBusinessInfo.GetDynamicObjectType()) select o).ToList();

                    // The "Z" filter is applied again, so bills skipped in the gating step are
                    // also left out of the refresh itself.
                    List<DynamicObject> d = (from w in data where w.GetDynamicValue<string>("DocumentStatus") != "Z" select w).ToList();

                    PickMtrlServiceHelper.RefreshInvetoryDatas(this.Context, d);

                    // The list is refreshed after the service call, so the refreshed inventory
                    // data shows in the grid.
                    this.ListView.Refresh();

                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 分录按钮单击 后处理EntryButtonCellClick
        /// <summary>
        /// 字段类型按钮点击事件
        /// </summary>
        /// <param name="e">交互数据</param>
        /// <remarks>
        /// 当字段类型为按钮，并且分录行不为新行，左键点击分录单元格是会触发
        /// </remarks>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);

            // The clicked field key is matched upper-case. Keys other than these two fall through
            // with no extra action.
            switch (e.FieldKey.ToUpper())
            {
                case "FMOBILLNO":
                    // The row's entry id key, its FMoId field and the fixed form PRD_MO are passed
                    // to the shared helper, with PRD_PickMtrl as the calling form.
                    MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FENTRYID", "FMoId", "PRD_MO", new Tuple<string, string>("PRD_PickMtrl", ""), "");
                    break;
                case "FSRCBILLNO":
                    // No fixed form id is passed here. The FSrcBillType field key is given
                    // instead, alongside the row's FEntrySrcInterId field.
                    MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FENTRYID", "FEntrySrcInterId", "", new Tuple<string, string>("PRD_PickMtrl", ""), "FSrcBillType");
                    break;
            }
        }
        #endregion
    }
}
