/*
 * Checks production order list operations before they run, cancelling them or passing extra data
 * to them. Copy is blocked for bill types returned by the unaudited bill type lookup. Most status
 * operations pass through a view-only check. Status operations that need an execution time store
 * it under "ExeCuteTime" on e.Option, taking it from the order's Date or from a date the user
 * picks. DateGenerationType decides which source is used. Operations that need user input run
 * twice: the first pass cancels, opens a dialog, saves its result in _executeDate, billDate and
 * related fields, sets _isInvoked, and calls the same operation again, and the second pass lets it
 * through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using MOStatus = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单列表插件
    /// </summary>
    public partial class MOBillList
    {
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // The operation code is upper-cased so that the case labels below match however the
            // operation is spelled in metadata.
            var oper = e.Operation.FormOperation.Operation.ToString().ToUpper();
            List<long> CloseMoEntryIds;
            switch (oper)
            {
                case "COPY":
                    // Only the first selected row's bill type is checked, so a multi-row copy is
                    // judged by its first row alone.
                    var selBillTypeId = this.ListView.SelectedRowsInfo.Select(x => x.BillTypeID).ToList()[0];
                    DynamicObjectCollection unAuditBillTypes = MOServiceHelper.GetBillTypeUnAudit(this.View.Context, "PRD_MO");
                    // If no bill types come back, copying goes ahead unchecked.
                    if (ListUtils.IsEmpty(unAuditBillTypes))
                    {
                        return;
                    }
                    var unAuditBillTypeIds = unAuditBillTypes.Select(x => x.GetDynamicValue<string>("BillTypeID", null)).ToList();
                    if (unAuditBillTypeIds.Contains(selBillTypeId))  //选择的单据类型在“单据类型未审核集合”中
                    {
                        e.Cancel = true;
                        View.ShowMessage(ResManager.LoadKDString("该单据类型未审核或被禁用，不允许复制，请检查单据类型！", "015078000028312", SubSystemType.PRD));
                        break;
                    }
                    break;
                case "TORELEASE":
                case "TOSTART":
                case "TOFINISH":
                case "TOCLOSE":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e) == true)
                    {
                        return;
                    };
                    // With mode "0" no execution time is set and the operation proceeds unchanged.
                    if ("0".Equals(DateGenerationType)) return;
                    if ("2".Equals(DateGenerationType))
                    {
                        var keyValues = ListView.SelectedRowsInfo.GetPrimaryKeyValues();
                        // Selected rows are entries, so several rows can share one order id. For
                        // example, three rows from orders 10, 10 and 11 give two distinct ids and
                        // are rejected, while three rows from order 10 alone pass.
                        if (!ListUtils.IsEmpty(keyValues) && keyValues.Distinct().Count() > 1)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("执行日期方式为单据日期，请分别选择每张单执行，不能多张单一起执行！", "015078000013073", SubSystemType.PRD), MessageBoxType.Notice);
                            e.Cancel = true;
                            return;
                        }
                        var targetForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO", true);
                        var targetObj = BusinessDataServiceHelper.Load(this.Context, keyValues, targetForm.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                        // If the order can no longer be loaded, the operation is cancelled
                        // silently.
                        if (targetObj.IsNullOrEmpty())
                        {
                            e.Cancel = true;
                            return;
                        }
                        billDate = targetObj.GetDynamicValue<DateTime>("Date");
                        e.Option.SetVariableValue("ExeCuteTime", billDate);
                    }
                    else {
                        // Mode "1" (and any value other than "0" or "2") needs a user-chosen date,
                        // so this branch is entered twice: first with _isInvoked false to show the
                        // dialog, then again from InvokeFormOperation with _isInvoked true.
                        if (_isInvoked)
                        {
                            if (!this.ListView.CanDealWithRows.GetSelectRowsKeyList(out List<long> canDealList, out List<long> entryIds)
                              || canDealList.IsEmpty())
                            {
                                this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行生产订单明细分录！", "015078000002370", SubSystemType.PRD));
                                e.Cancel = true;
                                return;
                            }
                            // The flag is cleared before the operation continues so that the next
                            // click opens the date dialog again instead of reusing the old date.
                            _isInvoked = false;
                            e.Option.SetVariableValue("ExeCuteTime", _executeDate);
                        }
                        else
                        {
                            // The first pass always cancels, because the real operation is
                            // re-triggered from the dialog callback only after a date is chosen.
                            e.Cancel = true;
                            var param = new DynamicFormShowParameter()
                            {
                                FormId = "MFG_SetDate",
                                PageId = Guid.NewGuid().ToString(),
                            };
                            this.View.ShowForm(param, x =>
                            {
                                var result = (DateTime?)x.ReturnData;
                                // A null return, such as closing the dialog without a date, ends
                                // the flow with the operation already cancelled.
                                if (result == null) return;
                                _executeDate = result;
                                _isInvoked = true;
                                this.View.InvokeFormOperation(oper);
                            });

                        }
                    }
                    break;
                case "FORCECLOSE":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e) == true)
                    {
                        return;
                    };

                    // As with the status operations, bill-date mode allows only one order per
                    // force close, because a single billDate is used.
                    if ("2".Equals(DateGenerationType))
                    {
                        var keyValues = ListView.SelectedRowsInfo.GetPrimaryKeyValues();
                        if (!ListUtils.IsEmpty(keyValues) && keyValues.Distinct().Count() > 1)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("执行日期方式为单据日期，请分别选择每张单执行，不能多张单一起执行！", "015078000013073", SubSystemType.PRD), MessageBoxType.Notice);
                            e.Cancel = true;
                            return;
                        }
                    }

                    // This is the second pass, re-invoked from the force-close dialog below. In
                    // mode "1" the execution time is the date picked in that dialog. In mode "2"
                    // it is billDate, captured while the orders were checked in the first pass. In
                    // mode "0" nothing is set.
                    if (_isInvoked)
                    {
                        _isInvoked = false;
                        if (this.DateGenerationType.Equals("1"))//指定日期
                        {
                            e.Option.SetVariableValue("ExeCuteTime", _executeDate);
                        }
                        else if ("2".Equals(DateGenerationType))//单据日期
                        {
                            e.Option.SetVariableValue("ExeCuteTime", billDate);
                        }
                        break;
                    }
                    // The first pass always cancels. The operation runs only if the dialog
                    // callback re-invokes it.
                    e.Cancel = true;
                    //判断所选择是否符合强制结案的状态
                    bool hasRight = false;
                    if (this.ListView.SelectedRowsInfo.Count == 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行生产订单明细分录！", "015078000002370", SubSystemType.PRD));
                        break;
                    }
                    string[] moSelIds = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues();
                    // Selected entry ids are keyed as long so they can be matched against each
                    // entry's "Id" below. The original string is kept as the value.
                    Dictionary<long, string> moEntryIds = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues().ToDictionary(x => x.ConvertTo<long>(0));
                    DynamicObject[] prodocts;
                    var moForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO", true);
                    prodocts = BusinessDataServiceHelper.Load(this.Context, moSelIds, moForm.BusinessInfo.GetDynamicObjectType());
                    foreach (DynamicObject item in prodocts)
                    {
                        var docStatus = item.GetDynamicValue<string>("DocumentStatus");
                        // billDate is overwritten for each order visited. In bill-date mode only
                        // one order can be selected, so it ends up holding that order's date.
                        billDate = item.GetDynamicValue<DateTime>("Date");
                        // Any order whose DocumentStatus is not "C" stops the scan and refuses the
                        // whole selection.
                        if (docStatus != "C")
                        {
                            hasRight = false;
                            break;
                        }
                        var entryrow = item.GetDynamicValue<DynamicObjectCollection>("TreeEntity").ToList();
                        foreach (var row in entryrow)
                        {
                            if (!moEntryIds.ContainsKey(row.GetDynamicValue<long>("Id")))
                            {
                                continue;
                            }
                            // Each selected entry must have ProductType "1" and must not already
                            // be in KdClose or KdCloseAccount status. For example, if order A's
                            // entries pass but order B has a selected entry in KdClose, the loop
                            // stops at B and the error message is shown.
                            if (row.GetDynamicValue<string>("ProductType") != "1" || row.GetDynamicValue<int>("Status") == (int)MOStatus.KdClose || row.GetDynamicValue<int>("Status") == (int)MOStatus.KdCloseAccount)
                            {
                                hasRight = false;
                                break;
                            }
                            hasRight = true;
                        }
                        if (!hasRight)
                        {
                            break;
                        }
                    }
                    if (hasRight)
                    {
                        //注意只能取任务单的数据来进行处理
                        var param = new DynamicFormShowParameter();
                        param.FormId = "PRD_ForceClose";
                        param.PageId = Guid.NewGuid().ToString();
                        param.OpenStyle.ShowType = ShowType.Modal;     // 模态窗口
                        // The date mode is passed on, so the dialog knows which kind of execution
                        // time, if any, to ask for.
                        param.CustomParams["ExeCuteTimeType"] = this.DateGenerationType;   // 记录执行日期类型，方便在强制结案界面中不进行多选时间类型的选择

                        this.View.ShowForm(param, x =>
                        {
                            // An empty return means the dialog was dismissed, so the force close
                            // stays cancelled.
                            if (x.ReturnData.IsNullOrEmpty())
                            {
                                e.Cancel = true;
                                return;
                            };
                            if (this.DateGenerationType.Equals("1"))//指定日期
                            {
                                // ReturnData is read as an object array. Element 0 is the chosen
                                // date, used only in mode "1", and element 1 is the close reason
                                // as a LocaleValue.
                                var executeDate = (DateTime?)((object[])x.ReturnData)[0];
                                this._executeDate = executeDate;
                            }
                            forceCloseReason = (LocaleValue)((object[])x.ReturnData)[1];
                            _isInvoked = true;
                            // The selected order and entry ids are saved in fields alongside the
                            // reason before re-invoking, so the second pass and the rest of the
                            // class can work with this exact selection.
                            closeMoIds = moSelIds;
                            dicCloseMoEntryIds = moEntryIds;
                            this.View.InvokeFormOperation(oper);
                        });
                    }
                    else
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("生产订单为审核状态，并且产品类型为主产品，业务状态为计划、计划确认、下达、开工、完工才能强制结案!", "015078000013802", SubSystemType.PRD));
                    }
                    break;
                case "PLANCONFIRM":
                case "TOPLANCONFIRM":
                case "UNDOTOPLANCONFIRM":
                case "UNRELEASE":
                case "UNPLANCONFIRM":
                case "UNDOTOPLAN":
                case "RELEASE":
                case "UNDOTORELEASE":
                case "UNSTART":
                case "UNDOTOFINISH":
                case "UNCLOSEMO":
                case "FINISH":
                case "UNDOTOSTART":
                case "UNFINISH":
                case "START":
                case "CLOSEMO":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e) == true)
                    {
                        return;
                    };

                    // 强制校验单选
                    if (!this.ListView.CanDealWithRows.GetSelectRowsKeyList(out List<long> selectionsKeys, out CloseMoEntryIds) || selectionsKeys.IsEmpty())
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请选择一行生产订单明细分录！", "015078000002370", SubSystemType.PRD));
                        e.Cancel = true;
                        break;
                    }
                    List<string> openeFormMoIds = new List<string>();
                    //用于判断点击操作的时候是否还有人在引用,openeFormMoIds.Count大于0才允许点点击操作按钮
                    openeFormMoIds = CloseMoEntryIds.ConvertAll(delegate (long x) { return x.ToString(); });
                    if (MFGServiceHelper.GetNetworkCtrl(this.Context, openeFormMoIds, "4981e167322045f0807135140e554b54").Count() > 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("当前修改生产订单操作与业务操作-“修改”冲突，请稍后再使用。", "015078000038344", SubSystemType.PRD));
                        e.Cancel = true;
                        break;
                    }
                    if (!ListUtils.IsEmpty(selectionsKeys))
                    {
                        // The selected keys are saved in the closeMoEntryIds field; note the case
                        // difference from the local CloseMoEntryIds.
                        closeMoEntryIds = selectionsKeys;
                    }

                    break;
                case "AUDIT":
                    // Audit is only checked in bill-date mode. Other modes let it run without an
                    // execution time.
                    if (!"2".Equals(DateGenerationType)) break;
                    // These are the PRD_MO bill types whose MoBillTypeParaSetting has
                    // IsReleaseWhenApprove set to true.
                    var returnBilltypes = Kingdee.BOS.ServiceHelper
                        .BusinessDataServiceHelper
                        .GetBillTypeInfos(this.Context, "PRD_MO", "IsReleaseWhenApprove", "true", "MoBillTypeParaSetting");
                    var returnBilltypIds = new List<string>();
                    if (!ListUtils.IsEmpty(returnBilltypes))
                    {
                        returnBilltypIds = returnBilltypes.Select(x => x.Id).ToList();
                    }
                    var billtypids = this.ListView.SelectedRowsInfo.Select(x => x.BillTypeID).ToList();
                    var selectedFid = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues();
                    if (billtypids.Any(x => returnBilltypIds.Contains(x)))
                    {
                        var manageForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MO", true);
                        var targetObjs = Kingdee.BOS.ServiceHelper
                            .BusinessDataServiceHelper
                            .Load(this.Context, selectedFid, manageForm.BusinessInfo.GetDynamicObjectType()).Where(x => returnBilltypIds.Contains(x.GetDynamicObjectItemValue<string>("BillType_Id"))).ToList();
                        var count = targetObjs.IsEmpty() ? 0 : targetObjs.Count();
                        // Only orders of those bill types need a date. For example, if three
                        // orders are selected and two have such bill types, the count is 2 and the
                        // audit is refused. With one, that order's Date becomes the execution
                        // time. With none, the audit runs without one.
                        if (count > 1)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("执行日期方式为单据日期，且勾选的单据中单据类型存在勾选审核自动下达的生产订单存在多个，请分别选择每张单执行，不能多张单一起执行！", "015078030041527", SubSystemType.PRD), MessageBoxType.Notice);
                            e.Cancel = true;
                            return;
                        }
                        else if (count == 1)
                        {
                            billDate = targetObjs.FirstOrDefault().GetDynamicValue<DateTime>("Date");
                            e.Option.SetVariableValue("ExeCuteTime", billDate);
                            break;
                        }
                    }
                    break;
                case "VIEWPPBOM":
                    // The list operation is cancelled and replaced by ViewPPBOMBill.
                    e.Cancel = true;
                    this.ViewPPBOMBill();
                    break;
                case "EXPANDMO":
                    // MakeExpandMo runs first, and then the operation continues, since nothing
                    // cancels it here.
                    this.MakeExpandMo();
                    break;
                case "MOQAIP":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e) == true)
                    {
                        return;
                    };
                    // A false result from Validate cancels the operation.
                    if (!this.Validate())
                    {
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "CALCSCHESEQ":
                    // The license check runs before the sequence calculation proceeds, and its
                    // result message is set to be shown.
                    LicenseVerifierServiceHelper.CheckWisdomWorkshop(this.Context);
                    e.Result.IsShowMessage = true;
                    break;
                case "MOSCHEDULE":
                    e.Result.IsShowMessage = true;
                    break;
                case "SUSPEND":
                case "UNSUSPEND":
                case "RESERVEEDIT":
                case "MANUALRELEASERESERVE":
                    // These operations get only the view-only check and are otherwise left
                    // unchanged.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e) == true)
                    {
                        return;
                    };
                    break;
                default:
                    break;
            }
        }
    }
}
