/*
 * Drives the work-order edit form's operations: it checks and enriches each operation before it
 * runs and writes follow-up data after it finishes. AfterSetStatus copies a main product row's
 * FStatus onto its co-product rows, while AfterDoOperation clears or sets close reasons on the
 * selected rows and saves. Status operations use two passes sharing _isInvoked and _executeDate:
 * the first pass cancels, shows a dialog, and its callback stores the result, sets the flag and
 * re-invokes the same operation. The second pass consumes the flag and passes the date as the
 * ExeCuteTime option. forceCloseReason is captured in the force-close dialog callback and written
 * back once FORCECLOSE succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BusinessFlow;
using IxbeNo.MFG.ServiceHelper.PRD;
using MoStatus = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 工单编辑插件
    /// </summary>
    public partial class MOBillEdit : BaseControlEdit
    {
        /// <summary>
        /// After the base status change, it maps the affected entry ids to FTreeEntity row
        /// positions. For every matched main product (KeyPart) row, it pushes that row's FStatus to
        /// the rows linked to it through SyncMasterProductChangedField.
        /// </summary>
        public override void AfterSetStatus(AfterSetStatusEventArgs e)
        {
            base.AfterSetStatus(e);

            DynamicObject dyamicObj = this.View.Model.DataObject;
            //将分录Id转换为List中的Index值（不独立出来获取，可以让主产品的业务状态写入联副产品）
            DynamicObjectCollection dyamicObjList;
            // Stays null unless the event carries entry ids; with a null or empty PkEntryIds list,
            // nothing is synced.
            List<object> detailEntryIds = null;
            int index = 0;
            if (e.PkEntryIds != null && e.PkEntryIds.Count > 0)
            {
                dyamicObjList = dyamicObj["FTreeEntity"] as DynamicObjectCollection;
                // The ids returned here, not e.PkEntryIds itself, drive the matching below; the
                // bill's own Id is passed along as a string.
                detailEntryIds = this.GetEntryIds(e.PkEntryIds, dyamicObj["Id"].ToString());
                foreach (var item in detailEntryIds)
                {
                    // Reset for each id so it counts from the first row again; the scan is one
                    // full pass over the rows per id.
                    index = 0;
                    foreach (DynamicObject obj in dyamicObjList)
                    {
                        // Ids are compared as strings, so a numeric id and its boxed or string
                        // form still match.
                        if (obj["Id"].ToString() == item.ToString())
                        {
                            // Only main product rows trigger the sync; a matched co-product row is
                            // left as it is.
                            if ((Enu_ProductType)obj["FProductType"] == Enu_ProductType.KeyPart)
                            {
                                this.SyncMasterProductChangedField("FStatus", index, true, true);
                            }
                        }
                        // Incremented for every row, matching or not, so index is always the row's
                        // position in the collection, which is what SyncMasterProductChangedField
                        // takes.
                        index++;
                    }
                }
            }

        }

        /// <summary>
        /// 执行时间的生成方式
        /// </summary>
        public string DateGenerationType
        {
            // Read from the form parameters on every access, with null when unset. This file
            // compares it with "0" (no execution time), "1" (date chosen in a dialog) and "2" (the
            // header FDate).
            get
            {
                return this.View.Model.ParameterData.GetDynamicObjectItemValue<string>("DateGenerateType", null);
            }
        }

        /// <summary>
        ///   操作执行前的校验，以及状态变更操作执行时间的确认
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
			// Returning here also skips base.BeforeDoOperation.
			if (ObjectUtils.IsNullOrEmpty(this.View.Model))
            {
                return;
            }
            // Remembers the focused entry row before any case runs, since dialogs and
            // re-invocations below can move the focus.
            this.curCursor = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");

            EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FTreeEntity");
            this.View.Model.GetEntityDataObject(entryEntity);
            // Upper-casing the operation code lets the case labels match regardless of how the
            // code is cased.
            string op = e.Operation.FormOperation.Operation.ToString().ToUpper();
            switch (op)
            {
                case "COPY":
                    // Bill types the service lists for PRD_MO; copying is refused when the current
                    // bill's type is among them.
                    DynamicObjectCollection dynamics = MOServiceHelper.GetBillTypeUnAudit(this.View.Context, "PRD_MO");
                    string currBillTypeId = this.View.Model.GetValue<DynamicObject>("FBillType", -1, null).GetDynamicValue<string>("Id", null);
                    if (!ListUtils.IsEmpty(dynamics))
                    {
                        List<string> listBillTypeId = dynamics.Select(x => x.GetDynamicValue<string>("BillTypeID")).ToList();
                        if (listBillTypeId.Contains(currBillTypeId))
                        {
                            e.Cancel = true;
                            this.View.ShowMessage(ResManager.LoadKDString("该单据类型未审核或被禁用，不允许复制，请检查单据类型！", "015078000028312", SubSystemType.MFG));
                            // Leaves the switch just as the outer break does, so
                            // base.BeforeDoOperation still runs on the cancelled copy.
                            break;
                        }
                    }
                    break;
                case "INSERTENTRY":
                    {
                        int curRow = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");
                        // A new row may go above the first row or above a main product row, but
                        // not above a co-product row. For example, with a main row at 0 and its
                        // co-product at 1, inserting with row 1 focused is cancelled, while row 0
                        // is allowed. A missing type counts as KeyPart.
                        if (curRow >= 1 && this.View.Model.GetValue<int>("FProductType", curRow, (int)Enu_ProductType.KeyPart, "FTreeEntity") != (int)Enu_ProductType.KeyPart)
                        {
                            e.Cancel = true;
                            this.View.ShowErrMessage(ResManager.LoadKDString("不允许在主产品及联副产品之间插入新行!", "015078000002342"
                                , SubSystemType.MFG), Consts.ERROR_TITLE, MessageBoxType.Notice);
                        }
                        break;
                    }
                case "TORELEASE":
                case "TOSTART":
                case "TOFINISH":
                case "TOCLOSE"://当“下达、开工、入库、完工、关闭”等操作时，为了确保修改过的数据的正确性，必须先保存
                    {
                        // For a view-only user, the method returns at once and skips the rest,
                        // including the base call.
                        if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                        {
                            return;
                        }
                        if (this.Model.DataChanged)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "015078000002343", SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }

                        // With "0", no ExeCuteTime is set; with "2", the header FDate is used
                        // without a prompt. Any other value, including "1" or null, falls through
                        // to the dialog.
                        if ("0".Equals(DateGenerationType))
                        {
                            break;
                        }
                        else if ("2".Equals(DateGenerationType))
                        {
                            DateTime exeCuteTime = this.View.Model.GetValue<DateTime>("FDate", -1, default(DateTime));
                            e.Option.SetVariableValue("ExeCuteTime", exeCuteTime);
                            break;
                        }

                        // Second pass after the dialog: the flag is cleared before use, so the
                        // next run by the user prompts again.
                        if (_isInvoked)
                        {
                            _isInvoked = false;
                            e.Option.SetVariableValue("ExeCuteTime", _executeDate);
                            break;
                        }

                        // First pass: the operation is cancelled here and re-run from the dialog
                        // callback.
                        e.Cancel = true;
                        //定义动态表单参数
                        var showParameter = new DynamicFormShowParameter
                        {
                            FormId = "MFG_SetDate",
                            PageId = Guid.NewGuid().ToString()
                        };
                        // A null return (cancel or back) leaves the operation cancelled.
                        // Otherwise, the date is cached and the same op is invoked again,
                        // re-entering this method with _isInvoked true, which lands in the branch
                        // above.
                        this.View.ShowForm(showParameter, x =>
                        {
                            //缓存操作执行时间
                            DateTime? exeCuteTime = (DateTime?)x.ReturnData;
                            //如果是点击“取消”或“返回”按钮，则取消操作
                            if (exeCuteTime == null)
                            {
                                return;
                            }
                            _executeDate = exeCuteTime;
                            _isInvoked = true;
                            this.View.InvokeFormOperation(op);
                        });
                        // Return rather than break, so the cancelled first pass never reaches
                        // base.BeforeDoOperation.
                        return;
                    }
                case "FORCECLOSE":
                    {
                        if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                        {
                            return;
                        }
                        if (this.Model.DataChanged)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "015078000002343", SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }
                        // Unlike the status cases, the flag is checked before the date type. Every
                        // date type therefore goes through the PRD_ForceClose dialog first to
                        // collect a close reason. On the second pass, "1" passes the dialog date,
                        // "2" passes FDate and "0" passes nothing.
                        if (_isInvoked)
                        {
                            _isInvoked = false;
                            if (DateGenerationType.Equals("1"))
                            {
                                e.Option.SetVariableValue("ExeCuteTime", _executeDate);
                                break;
                            }
                            else if ("2".Equals(DateGenerationType))
                            {
                                DateTime exeCuteTime = this.View.Model.GetValue<DateTime>("FDate", -1, default(DateTime));
                                e.Option.SetVariableValue("ExeCuteTime", exeCuteTime);
                                break;
                            }
                            break;
                        }

                        // Force close is allowed only on an audited bill ("C") with at least one
                        // selected main product row whose status is neither KdClose nor
                        // KdCloseAccount. For example, a selection of one closed main row and one
                        // co-product row leaves isCanForceClose false.
                        e.Cancel = true;
                        //单据已审核，且选中行中有未结案的主产品行，才允许强制结案
                        bool isCanForceClose = false;
                        string docStatus = this.View.Model.GetValue<string>("FDocumentStatus", -1, null);
                        // An empty selection leaves isCanForceClose false and ends in the error
                        // message below.
                        int[] selectRows = (this.View.GetControl<EntryGrid>("FTreeEntity")).GetSelectedRows();
                        foreach (int curRow in selectRows)
                        {
                            string newProdType = this.View.Model.GetValue<string>("FProductType", curRow, null);
                            // The status is read as an int and compared as text with the enum
                            // values turned to strings.
                            string curStatus = this.View.Model.GetValue<int>("FStatus", curRow, 0, "FTreeEntity").ToString();
                            if (docStatus == "C"
                                && curStatus != ((int)MoStatus.KdClose).ToString()
                                && curStatus != ((int)MoStatus.KdCloseAccount).ToString())
                            {
                                if (newProdType.Equals(((int)Enu_ProductType.KeyPart).ToString()))
                                {
                                    isCanForceClose = true;
                                }
                            }
                        }
                        if (isCanForceClose)
                        {
                            var showParameter = new DynamicFormShowParameter
                            {
                                FormId = "PRD_ForceClose",
                                PageId = Guid.NewGuid().ToString()
                            };
                            showParameter.OpenStyle.ShowType = ShowType.Modal;
                            // Passes the date-generation type to the dialog under the
                            // ExeCuteTimeType key.
                            showParameter.CustomParams["ExeCuteTimeType"] = DateGenerationType;
                            // ReturnData is read as an object array: element 0 is the date, used
                            // only for type "1", and element 1 is the close reason. The reason is
                            // kept in forceCloseReason for AfterDoOperation, then FORCECLOSE is
                            // invoked again.
                            this.View.ShowForm(showParameter, x =>
                            {
                                //缓存操作执行时间
                                object strParam = x.ReturnData;
                                // An empty return stops here, so the first pass stays cancelled
                                // and nothing is re-invoked.
                                if (ObjectUtils.IsNullOrEmpty(x.ReturnData))
                                {
                                    e.Cancel = true;
                                    return;
                                }
                                if (DateGenerationType.Equals("1"))
                                {
                                    DateTime? exeCuteTime = (DateTime?)((object[])strParam)[0];
                                    _executeDate = exeCuteTime;
                                }
                                forceCloseReason = (LocaleValue)((object[])strParam)[1];
                                _isInvoked = true;
                                this.View.InvokeFormOperation(op);
                            });
                        }
                        else
                        {
                            this.View.ShowErrMessage(ResManager.LoadKDString("生产订单为审核状态，并且产品类型为主产品，业务状态为计划、计划确认、下达、开工、完工才能强制结案!", "015078000013802"
                                , SubSystemType.MFG));
                        }
                        break;
                    }
                case "PLANCONFIRM":
                case "TOPLANCONFIRM":
                case "UNDOTOPLANCONFIRM":
                case "UNRELEASE":
                case "UNPLANCONFIRM":
                case "UNDOTOPLAN":
                case "UNDOTORELEASE":
                case "UNSTART":
                case "UNDOTOFINISH":
                case "UNCLOSEMO"://	 反关闭同反结案
                case "UNDOTOSTART":
                case "UNFINISH":
                case "CLOSEMO":
                case "AUDIT"://行业版根据单据类型设置判断是否提示选择执行时间
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    if (this.Model.DataChanged)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "015078000002343", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    // Besides AUDIT, these operations only need the view-only and unsaved-data
                    // checks.
                    if (!StringUtils.EqualsIgnoreCase(op, "AUDIT"))
                    {
                        break;
                    }
                    // Bill types whose MoBillTypeParaSetting has IsReleaseWhenApprove set to true;
                    // this list is empty when none are configured.
                    List<SimpleBillType> autoAuditList = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PRD_MO", "IsReleaseWhenApprove", "true", "MoBillTypeParaSetting");
                    List<string> autoAuditBillTypeIds = new List<string>();
                    if (!ListUtils.IsEmpty(autoAuditList))
                    {
                        autoAuditBillTypeIds = autoAuditList.Select(x => x.Id).ToList();
                    }
                    string currentBillId = this.View.Model.GetValue<string>("FBillType", -1, null);
                    if (autoAuditBillTypeIds.Contains(currentBillId))//该单据类型审核时会自动下达的时候，就需要确认执行时间
                    {
                        // Only type "2" supplies a time here, from FDate; other types add no
                        // ExeCuteTime on audit.
                        if ("2".Equals(DateGenerationType))
                        {
                            DateTime exeCuteTime = this.View.Model.GetValue<DateTime>("FDate", -1, default(DateTime));
                            e.Option.SetVariableValue("ExeCuteTime", exeCuteTime);
                        }
                    }
                    break;
                case "VIEWPPBOM":
                    if (this.Model.DataChanged)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "015078000002343", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    // The platform operation is cancelled and the form handles the view itself
                    // through ViewPPBOMBill.
                    e.Cancel = true;
                    this.ViewPPBOMBill();
                    break;
                case "EXPANDMO":
                    // Nothing is cancelled, so the operation continues to the base call after
                    // MakeExpandMo.
                    this.MakeExpandMo();
                    break;
                case "SAVE":
                    //将已拆分的主产品行号传给保存操作
                    if (!ListUtils.IsEmpty(splitRowGroup))
                    {
                        // Passed only when rows have been split; otherwise the save gets no
                        // splitRowGroup variable.
                        e.Option.SetVariableValue("splitRowGroup", splitRowGroup);
                    }
                    break;
                case "SUSPEND":
                case "UNSUSPEND":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    if (this.Model.DataChanged)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "015078000002343", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    break;
                case "COPYENTRYROW":
                    //如果分录为空行进行复制分录行操作提示不能复制空行
                    if (this.Model.GetEntryRowCount("FTreeEntity") == 0)
                    {
                        // An empty entry grid cancels silently, without a message.
                        e.Cancel = true;
                    }
                    else
                    {
                        int[] selectRow = (this.View.GetControl<EntryGrid>("FTreeEntity")).GetSelectedRows();
                        bool hasParentRowId = false;
                        // The first selected row with a non-blank FParentRowId is enough to refuse
                        // the copy.
                        foreach (int rowPos in selectRow)
                        {
                            //只要有一行是联副产品行，不能进行行复制操作
                            object obj = this.Model.GetValue("FParentRowId", rowPos);
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj))
                            {
                                hasParentRowId = true;
                                break;
                            }
                        }
                        if (hasParentRowId)
                        {
                            e.Cancel = true;
                            this.View.ShowErrMessage(ResManager.LoadKDString("联副产品行不支持行复制功能，请选择其主产品行进行复制操作。", "015078000014432"
                                , SubSystemType.MFG));
                        }
                    }
                    break;
                case "NEW":
                { 
                    // Marks the form as initialising for handlers elsewhere in the class.
                    isOnInitialize = true;
                    // 用地址栏参数（billtypeid）直接作为单据中的默认单据类型
                    this.View.OpenParameter.DefaultBillTypeId = this.Model.DataObject["BillType_Id"].ConvertTo<string>(null);
                    break;
                }
                case "MOQAIP":
                    {
                        if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                        {
                            return;
                        }
                        string billTypeId = this.View.Model.GetValue<string>("FBillType", -1, null);
                        BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", billTypeId, true);
                        // Builds the distinct entry ids of the selected rows; a row without an Id
                        // contributes 0.
                        List<DynamicObject> selectedRowDatas = this.View.GetSelectedRowDatas("FTreeEntity").ToList();
                        List<long> entryIds = new List<long>();
                        foreach (DynamicObject rowData in selectedRowDatas)
                        {
                            long entryId = rowData.GetDynamicValue<long>("Id", 0L);
                            if (!entryIds.Contains(entryId))
                            {
                                entryIds.Add(entryId);
                            }
                        }
                        //下游存在检验数量不为0的生产汇报单时，不允许紧急放行
                        DynamicObjectCollection rptInfos = MOServiceHelper.GetMoRptInfoByEntryId(this.Context, entryIds);
                        if (!ListUtils.IsEmpty(rptInfos))
                        {
                            // The entry sequence numbers are joined with commas in the message;
                            // for example, sequences 1 and 3 show as "1,3".
                            List<int> moSeqs = rptInfos.GetDynamicObjectColumnValues<int>("MOSEQ");
                            e.Cancel = true;
                            string billNo = this.View.Model.GetValue<string>("FBillNo", -1, null);
                            string errMessage = string.Format(ResManager.LoadKDString("编号为{0}的生产订单第{1}条分录下游存在检验数量不为0的生产汇报单，不可进行紧急放行操作！", "015078000025777"
                                , SubSystemType.MFG), billNo, string.Join(",", moSeqs));
                            this.View.ShowErrMessage(errMessage);
                        }
                        break;
                    }
                case "DELETEENTRY":
                    {
                        //删除主产品行或联副产品行，同时删除掉此主产品行下面所有行（联副产品及子主产品和子联副产品）
                        if (StringUtils.EqualsIgnoreCase(e.Operation.EntityKey, "FTreeEntity"))
                        {
                            // When deletion is not allowed, the operation is cancelled. When it is
                            // allowed, it is cancelled unless ValidateIsPpBomPush returns true.
                            bool canDeleteEntrys = this.IsCanDeleteEntrys();
                            if (canDeleteEntrys)
                            {
                                e.Cancel = !this.ValidateIsPpBomPush();
                            }
                            else
                            {
                                e.Cancel = !canDeleteEntrys;
                            }
                        }
                        // Runs for any entity key and can only add a cancel, never clear one set
                        // above.
                        if (!this.CheckEntryRowUsed())
                        {
                            e.Cancel = true;
                        }
                        break;
                    }
                case "RESERVEEDIT":
                case "MANUALRELEASERESERVE":
                    // These operations are only closed to view-only users.
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    break;
            }
            // Reached only by cases ending in break; the early returns above skip it.
            base.BeforeDoOperation(e);
        }

        /// <summary>
        /// 设置强制结案的原因，同步到所有联副产品行
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // Base processing runs first, whether or not the operation succeeded.
            base.AfterDoOperation(e);
            string op = e.Operation.Operation.ToString().ToUpper();
            if (!ObjectUtils.IsNullOrEmpty(e.OperationResult) && e.OperationResult.IsSuccess)
            {
                // After a successful undo of status, selected rows that are not KdClose but still
                // carry a close reason have it cleared, and the cleared value is pushed to their
                // co-product rows.
                if (op.Equals("UNDOTOPLAN") || op.Equals("UNDOTOPLANCONFIRM") || op.Equals("UNDOTORELEASE") || op.Equals("UNDOTOSTART") || op.Equals("UNDOTOFINISH"))
                {
                    int[] selectRows = (this.View.GetControl<EntryGrid>("FTreeEntity")).GetSelectedRows();
                    if (!ListUtils.IsEmpty(selectRows))
                    {
                        foreach (int curRow in selectRows)
                        {
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCloseReason", curRow)) && Convert.ToInt16(this.View.Model.GetValue("FStatus", curRow)) != (int)MoStatus.KdClose)
                            {
                                this.View.Model.SetValue("FCloseReason", "", curRow);
                                this.SyncMasterProductChangedField("FCloseReason", curRow, true, true);
                            }
                        }

                        // The bill is saved whenever rows are selected, even if no reason changed.
                        // Resetting DataChanged keeps later status operations from stopping at the
                        // "save first" check.
                        this.View.Model.Save(null);
                        this.Model.DataChanged = false;
                    }
                }
            }
            // This switch runs whether or not the operation succeeded.
            switch (op)
            {
                case "SAVE":
                case "SUBMIT":
                    // Refreshes the field and button locks that depend on the bill's new state.
                    this.SetConditionedLock();
                    break;
                case "AUDIT":
					this.SetConditionedLock();
                    break;
                case "UNDOTOPLAN":
                case "UNDOTOPLANCONFIRM":
                case "COPYENTRYROW":
                    {
                        // The focused row is captured before UpdateView so focus can be restored
                        // after the grid reloads.
                        int curRow = this.Model.GetEntryCurrentRowIndex("FTreeEntity");
                        View.UpdateView("FTreeEntity");
                        this.SetConditionedLock();//按钮状态处理
                        View.SetEntityFocusRow("FTreeEntity", curRow);//刷新聚焦当前行
                        break;
                    }
                case "BUSINESSFLOW":
                    BusinessFlowUtils.ViewBusinessFlow(this.View);
                    break;
                case "FORCECLOSE"://当结案操作成功时，往联副产品行回写结案状态和结案原因以及其他信息
                    //主产品结案的时候，必须同理同步子主产品下的所有联副产品的业务状态及结案原因
                    if (e.OperationResult.IsSuccess && e.OperationResult.OperateResult.GetSuccessResult().Count > 0)
                    {
                        int[] selectRows = (this.View.GetControl<EntryGrid>("FTreeEntity")).GetSelectedRows();
                        if (!ListUtils.IsEmpty(selectRows))
                        {
                            foreach (int curRow in selectRows)
                            {
                                if (Convert.ToInt16(this.View.Model.GetValue("FStatus", curRow)) == (int)MoStatus.KdClose)
                                {
                                    this.View.Model.SetValue("FCloseReason", forceCloseReason, curRow);
                                    this.SyncMasterProductChangedField("FCloseReason", curRow, true, true);
                                }
                            }
                            this.View.Model.Save(null);
                            this.Model.DataChanged = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
