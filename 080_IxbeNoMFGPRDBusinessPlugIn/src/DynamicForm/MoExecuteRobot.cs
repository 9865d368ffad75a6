/*
 * Runs three batch actions on production data from toolbar buttons: backflushing materials for
 * production in-stock rows, moving production order entries to finished, and moving them to
 * closed. On load it fills three organization combo boxes with supply organizations the user holds
 * permission for, and preselects the current organization when it is listed. Each action reads its
 * selected organizations as a comma-separated id string, plus range or status fields, and asks a
 * service helper for matching rows. An action stops with an error message when nothing is selected
 * or nothing matches. Finish and close share the same state-transfer call and the same result
 * handling through GetOperationResult and GetMessage.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    [Description("生产订单执行机器人")]
    public class MoExecuteRobot : AbstractDynamicFormPlugIn
    {
        protected List<long> lstPrdOrg = new List<long>();

        /// <summary>
        /// The view-only licence check runs during form opening, after the base handling and before
        /// any load or toolbar event.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            //检查是否为仅查看组织
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Each of the three combos repeats the same permission lookup and organization query
            // on its own, so each gets its own item list and its own default value.
            this.InitOrgId("FInstockOrgId");
            this.InitOrgId("FPrdOrgId");
            this.InitOrgId("FCPrdOrgId");
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Every known toolbar key first asks MFGBillUtil.IsViewOnlyUser and returns without
            // running the action when it answers true; unknown keys fall to the default branch and
            // do nothing.
            switch (e.BarItemKey)
            {
                case "tbBackFlush":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.BackFlush();
                    break;
                case "tbFinish":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.MoFinish();
                    break;
                case "tbClose":
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    this.MoClose();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 初始化组织下拉框
        /// </summary>
        /// <param name="fieldkey">下拉框组件标识</param>
        protected void InitOrgId(string fieldkey)
        {
            //获取有权限的组织过滤
            var permissionOrgByOpLst = new List<long>();
            // The permitted organizations come from the parent form's business object, so they are
            // fetched only when a parent view exists; without one the list stays empty and the
            // filter below matches nothing.
            if (this.View.ParentFormView != null)
            {
                permissionOrgByOpLst = this.GetPermissionOrg(this.View.ParentFormView.BillBusinessInfo.GetForm().Id);
            }

            //获取组织过滤条件
            var filterStr = " FDOCUMENTSTATUS ='C' AND FFORBIDSTATUS = 'A'";
            if (!ListUtils.IsEmpty(permissionOrgByOpLst)) //如果有权限组织
            {
                // With permitted ids 100 and 200 the filter becomes " FDOCUMENTSTATUS ='C' AND
                // FFORBIDSTATUS = 'A' AND FORGID IN (100,200)".
                filterStr += this.GetInFilter(" AND FORGID", permissionOrgByOpLst);
            }
            else
            {
                // "1=0" makes the query return no rows, so the combo is left empty and no default
                // is set.
                filterStr += " AND 1=0 ";
            }

            //构造查询数据并绑定下拉框
            var lstOrgItems = this.GetEnumList("BD_SupplyOrg", "FORGID", "FNAME", filterStr);
            // The editor is taken for row 0 of the field.
            var cbOrgSelect = this.View.GetFieldEditor<ComboFieldEditor>(fieldkey, 0);
            cbOrgSelect.SetComboItems(lstOrgItems);

            //根据当前组织默认值
            foreach (var item in lstOrgItems)
            {
                // EnumId is a string and the organization id is numeric, so both are compared as
                // trimmed strings; on a match the field is set to item.Value, which GetEnumList
                // fills with the same id, and the loop stops at the first match.
                if (item.EnumId.ToString().Trim() == this.Context.CurrentOrganizationInfo.ID.ToString().Trim())
                {
                    this.View.Model.SetValue(fieldkey, item.Value.ToString());
                    break;
                }
            }
        }

        /// <summary>
        /// 获取有权限的组织
        /// </summary>
        /// <param name="formId">业务对象标识</param>
        /// <returns></returns>
        private List<long> GetPermissionOrg(string formId)
        {
            // Describes the parent form to the permission service: its id, whether it supports
            // permission control, and the subsystem id from the parent model. The caller
            // guarantees ParentFormView is not null.
            BusinessObject billForm = new BusinessObject()
            {
                Id = formId,
                PermissionControl = this.View.ParentFormView.BillBusinessInfo.GetForm().SupportPermissionControl,
                SubSystemId = this.View.ParentFormView.Model.SubSytemId
            };

            // The same fixed permission item id is also used by GetEnumList when isDataCtrl is
            // true.
            List<long> permissionOrgByOpLst = MFGServiceHelper.GetPermissionOrg(this.Context, billForm,
                "6e44119a58cb4a8e86f6c385e14a17ad");

            return permissionOrgByOpLst;
        }

        /// <summary>
        /// Turns a field prefix and a list of ids into a SQL condition. For example, key " AND
        /// FORGID" with [5, 7] gives " AND FORGID IN (5,7)". A null or empty list gives "key = -1".
        /// The values are longs, so they are joined without quotes.
        /// </summary>
        private string GetInFilter(string key, List<long> valList)
        {
            if (valList == null || valList.Count() == 0)
            {
                return String.Format("{0} = -1 ", key);
            }
            else
            {
                return String.Format("{0} IN ({1})", key, string.Join(",", valList));
            }
        }

        /// <summary>
        /// 获取枚举
        /// </summary>
        /// <param name="formId">业务对象标识</param>
        /// <param name="idField">ID字段名</param>
        /// <param name="nameField">Name字段名</param>
        /// <param name="filter">过滤条件</param>
        /// <param name="isDataCtrl">是否构造控制层的数据源集合</param>
        /// <returns></returns>
        private List<EnumItem> GetEnumList(string formId, string idField, string nameField, string filter = "",
            Boolean isDataCtrl = false)
        {
            // The query selects only the id and name fields. The filter is passed as
            // FilterClauseWihtKey. InitOrgId leaves isDataCtrl false, so it applies permission
            // through its own IN filter rather than through data permission.
            var lstFlex = new List<EnumItem>();
            var selectItems = new List<SelectorItemInfo>();
            selectItems.Add(new SelectorItemInfo(idField));
            selectItems.Add(new SelectorItemInfo(nameField));
            var parameter = new QueryBuilderParemeter
            {
                FormId = formId,
                SelectItems = selectItems,
                FilterClauseWihtKey = filter
            };

            if (isDataCtrl)
            {
                parameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                parameter.RequiresDataPermission = true;
            }

            var dataEntitys = MFGServiceHelper.GetDynamicObjectCollection(this.Context, parameter);
            //构造出
            foreach (var item in dataEntitys)
            {
                // Each row becomes an EnumItem whose EnumId and Value both hold the id as a
                // string, and whose caption is the name in the user's locale.
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                enumItem.EnumId = Convert.ToString(item[idField]);
                enumItem.Value = Convert.ToString(item[idField]);
                enumItem.Caption = new LocaleValue(Convert.ToString(item[nameField]), this.Context.UserLocale.LCID);
                lstFlex.Add(enumItem);
            }

            return lstFlex;
        }

        /// <summary>
        /// 后台倒冲
        /// </summary>
        private void BackFlush()
        {
            // The organization field holds a comma-separated list of ids. An empty or whitespace
            // value stops the action before any query runs.
            var instockOrgStr = MFGBillUtil.GetValue<string>(this.View.Model, "FInstockOrgId");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(instockOrgStr))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请至少选择一个入库组织", "0151515153530000013090",
                    SubSystemType.PRD));
                return;
            }

            // The date range string is passed to the service unchanged; it is not checked here.
            var instockDateRange = MFGBillUtil.GetValue<string>(this.View.Model, "FInstockDateRange");

            // For example, "100,200" becomes [100, 200]. Each piece must parse as a long, because
            // Convert.ToInt64 throws otherwise.
            var instockOrgIdStr = instockOrgStr.Split(',');
            // 转换为long
            var instockIds = instockOrgIdStr.Select(s => Convert.ToInt64(s)).ToList();

            //获取满足条件的生产入库单信息
            var option = new Core.MFG.PRD.ParamOption.MoExecuteRobotOption
            {
                instockIds = instockIds,
                instockDateRange = instockDateRange
            };

            var prdInstockList = MoExecuteRobotServiceHelper.GetInstockDatas(this.Context, option);
            //如果是空，则提示
            if (ListUtils.IsEmpty(prdInstockList))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("不存在需要进行倒冲的生产入库单数据",
                    "0151515153530000013091", SubSystemType.PRD));
                return;
            }

            //构造倒冲界面需要的参数
            var param = new BackFlushParam();
            // All order ids are collected first so that the bill types for every order come back
            // in one service call.
            List<long> moIds = prdInstockList.Select(s => s.GetDynamicValue("FMOID", 0L)).ToList();
            //获取生产订单对应的单据类型
            Dictionary<long, string> moId_MoType = MOServiceHelper.GetMoTypeByMoId(this.Context, moIds);
            foreach (var item in prdInstockList)
            {
                var prdType = item.GetDynamicValue<int>("FPRODUCTTYPE", 0);
                // The bill type is looked up by the row's FMOID, so that id must be a key of the
                // returned dictionary, or the indexer throws KeyNotFoundException.
                var moType = moId_MoType[item.GetDynamicObjectItemValue("FMOID", 0L)];
                DynamicObject billTypeParameterInfo =
                    BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", moType, true);
                var backFlushModel = billTypeParameterInfo.GetDynamicValue<string>("BackFlushMode");

                //如果单据类型的设置为组装拆卸倒冲的，则不进行倒冲
                if (backFlushModel == "2" ||
                    ObjectUtils.IsNullOrEmpty(billTypeParameterInfo))
                {
                    continue;
                }

                //是否领料时机判断
                var IsGenPickMtrlTime = billTypeParameterInfo.GetDynamicValue<string>("GENEPICKMTRLTIME", "2");
                // A blank stored value is treated like a missing one, and both fall back to "2".
                IsGenPickMtrlTime = ObjectUtils.IsNullOrEmptyOrWhiteSpace(IsGenPickMtrlTime) ? "2" : IsGenPickMtrlTime;
                var docStatus = item.GetDynamicValue<string>("FDOCUMENTSTATUS");
                if (IsGenPickMtrlTime == "2" && docStatus == "B")
                {
                    //后领料时机，且单据状态为审核中，则不进行倒冲
                    continue;
                }

                //item为生产入库单单据，prdType:1-普通生产
                if (prdType == 1)
                {
                    FlushItem flushItem = new FlushItem(item.GetDynamicValue<long>("FID", 0L),
                        Convert.ToString(item.GetDynamicObjectItemValue<long>("FENTRYID", 0L)),
                        0L, "PRD_INSTOCK", moType);

                    param.FlushItems.Add(flushItem);
                    continue;
                }

                //item为生产汇报单据
                if (prdType > 1 &&
                    item.GetDynamicValue<Boolean>("FISBACKFLUSH", false))
                {
                    FlushItem flushItem = new FlushItem(item.GetDynamicObjectItemValue<long>("FID", 0L),
                        Convert.ToString(item.GetDynamicObjectItemValue<long>("FENTRYID", 0L)),
                        0L, "PRD_INSTOCK", moType);
                    param.FlushItems.Add(flushItem);
                }
            }

            // If every row was skipped, the backflush service is not called and only this error is
            // shown.
            if (param.FlushItems.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("订单单据类型倒冲方式不为后台倒冲，无法倒冲",
                    "0151515153530000013092", SubSystemType.PRD));
                return;
            }

            //后台倒冲
            var prdRptBackFlushResult = BackFlushServiceHelper.BackFlushMtrl(this.Context, param);
            //显示倒冲的提示
            FormUtils.ShowOperationResult(this.View, prdRptBackFlushResult);
        }

        /// <summary>
        /// 生产订单执行至完工
        /// </summary>
        private void MoFinish()
        {
            // Finishing follows the same selection rules as backflush, using the production
            // organization field and a quantity range string that goes to the service unchanged.
            var prdOrgStr = MFGBillUtil.GetValue<string>(this.View.Model, "FPrdOrgId");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(prdOrgStr))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请至少选择一个生产组织", "0151515153530000013093",
                    SubSystemType.PRD));
                return;
            }

            var prdQtyRange = MFGBillUtil.GetValue<string>(this.View.Model, "FQtyRange");
            var prdOrgIdStr = prdOrgStr.Split(',');
            // 转换为long
            var prdOrgIds = prdOrgIdStr.Select(s => Convert.ToInt64(s)).ToList();

            //获取满足条件的生产订单信息
            var option = new Core.MFG.PRD.ParamOption.MoExecuteRobotOption
            {
                prdOrgIds = prdOrgIds,
                qtyRange = prdQtyRange
            };
            var prdMoList = MoExecuteRobotServiceHelper.GetMoDatas(this.Context, option);

            //如果是空，则提示
            if (ListUtils.IsEmpty(prdMoList))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("未过滤到需要完工的生产订单信息",
                    "0151515153530000013094", SubSystemType.PRD));
                return;
            }

            // An order can return more than one row, so entry ids may repeat. Distinct removes the
            // duplicates before the transfer. GetOperationResult still receives the full list, but
            // only uses it for Contains checks.
            var prdMoEntryIds = prdMoList.Select(s => s.GetDynamicValue("FENTRYID", 0L)).ToList();
            //生产订单执行完工
            OperateOption ignoreInteractOption = OperateOption.Create();
            // A fresh option is built for this single call, with ForceNoTransaction set to true
            // before it is handed to MOStateTransfer.
            ignoreInteractOption.SetVariableValue("ForceNoTransaction", true);
            //调用完工接口 
            var moStauteResult = MOServiceHelper.MOStateTransfer(this.Context, prdMoEntryIds.Distinct(), "ToFinish",
                ignoreInteractOption);
            //执行完工后返回为空时，这里模拟正确消息
            if (moStauteResult.OperateResult.Count == 0)
            {
                // When the transfer returns no result lines, one success line is built for each
                // returned row whose entry is not among the validation errors.
                this.GetOperationResult(moStauteResult, prdMoList, prdMoEntryIds,
                    ResManager.LoadKDString("执行至完工", "0151515153530000013095", SubSystemType.PRD));
            }
            else
            {
                // Otherwise the first result's message is copied into an extra Warning line marked
                // as a success, keyed to the first order's FID. prdMoList is known to be non-empty
                // here, so FirstOrDefault returns a row.
                var message = moStauteResult.OperateResult[0].Message;
                moStauteResult.OperateResult.Add(new OperateResult()
                {
                    SuccessStatus = true,
                    Message = message,
                    MessageType = MessageType.Warning,
                    PKValue = prdMoList.FirstOrDefault().GetDynamicValue<long>("FID", 0L)
                });
            }

            //消除空行
            var l = moStauteResult.OperateResult.Where(w => ObjectUtils.IsNullOrEmpty(w.PKValue)).ToList().FirstOrDefault();
            // Only the first line with an empty or null PKValue is removed. When there is none, l
            // is null.
            moStauteResult.OperateResult.Remove(l);
            FormUtils.ShowOperationResult(this.View, moStauteResult);
        }

        /// <summary>
        /// 生产订单执行至结案
        /// </summary>
        private void MoClose()
        {
            // Closing mirrors MoFinish, but reads the closing organization field, a closing
            // quantity range and an order status, and transfers to "ToClose". The
            // missing-organization message reuses the same resource key as finishing.
            var cPrdOrgStr = MFGBillUtil.GetValue<string>(this.View.Model, "FCPrdOrgId");
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(cPrdOrgStr))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请至少选择一个生产组织", "0151515153530000013093",
                    SubSystemType.PRD));
                return;
            }

            var moStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FMoStatus");
            var cQtyRange = MFGBillUtil.GetValue<string>(this.View.Model, "FCQtyRange");

            var cPrdOrgIdStr = cPrdOrgStr.Split(',');
            // 转换为long
            var cPrgOrgIds = cPrdOrgIdStr.Select(s => Convert.ToInt64(s)).ToList();

            var option = new Core.MFG.PRD.ParamOption.MoExecuteRobotOption
            {
                cPrgOrgIds = cPrgOrgIds,
                cQtyRange = cQtyRange,
                moStatus = moStatus
            };
            // The status and range strings are passed to the service unchanged; rows are filtered
            // there, not here.
            var prdMoList = MoExecuteRobotServiceHelper.GetMoCloseDatas(this.Context, option);

            //如果是空，则提示
            if (ListUtils.IsEmpty(prdMoList))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("未过滤到需要结案的生产订单信息",
                    "0151515153530000013096", SubSystemType.PRD));
                return;
            }

            var prdMoEntryIds = prdMoList.Select(s => s.GetDynamicValue("FENTRYID", 0L)).ToList();
            //生产订单执行至结案
            OperateOption ignoreInteractOption = OperateOption.Create();
            ignoreInteractOption.SetVariableValue("ForceNoTransaction", true);
            //调用结案接口 
            var moStauteResult = MOServiceHelper.MOStateTransfer(this.Context, prdMoEntryIds.Distinct(), "ToClose",
                ignoreInteractOption);
            //执行结案后返回为空时，这里模拟正确消息
            if (moStauteResult.OperateResult.Count == 0)
            {
                // The result lines are built the same way as for finishing, with the close
                // operation name.
                this.GetOperationResult(moStauteResult, prdMoList, prdMoEntryIds,
                    ResManager.LoadKDString("执行至结案", "0151515153530000013097", SubSystemType.PRD));
            }
            else
            {
                var message = moStauteResult.OperateResult[0].Message;
                // As with finishing, the first message is copied into a Warning line marked as a
                // success and keyed to the first order's FID.
                moStauteResult.OperateResult.Add(new OperateResult()
                {
                    SuccessStatus = true,
                    Message = message,
                    MessageType = MessageType.Warning,
                    PKValue = prdMoList.FirstOrDefault().GetDynamicValue<long>("FID", 0L)
                });
            }

            //消除空行
            var l = moStauteResult.OperateResult.Where(w => ObjectUtils.IsNullOrEmpty(w.PKValue)).ToList().FirstOrDefault();
            // Only the first line without a PKValue is removed before the result is shown.
            moStauteResult.OperateResult.Remove(l);
            FormUtils.ShowOperationResult(this.View, moStauteResult);
        }

        /// <summary>
        /// 获取生产订单信息
        /// </summary>
        /// <param name="result"></param>
        /// <param name="moDatas">生产订单</param>
        /// <param name="moEntryIds">生产订单分录</param>
        /// <param name="operationName">操作</param>
        private void GetOperationResult(IOperationResult result, List<DynamicObject> moDatas,
            IEnumerable<long> moEntryIds, string operationName)
        {
            // Validation errors are matched by converting BillPKID to long and comparing it with
            // each row's FENTRYID. For example, with rows for entries 11 and 12 and one error
            // whose BillPKID is 12, only entry 11 gets a success line. A BillPKID that is not
            // numeric would make Convert.ToInt64 throw.
            List<long> failMoEntryIds = result.ValidationErrors.Select(s => Convert.ToInt64(s.BillPKID)).ToList();
            foreach (var item in moDatas)
            {
                var billNo = item.GetDynamicValue<string>("FBILLNO");
                var fId = item.GetDynamicValue<long>("FID", 0L);
                var fEntryId = item.GetDynamicValue<long>("FENTRYID", 0L);
                // Every row passing this check adds a CanIgnore line marked as a success, keyed by
                // the order's FID, so two entries of one order give two lines with the same key.
                if (moEntryIds.Contains(fEntryId) && !failMoEntryIds.Contains(fEntryId))
                {
                    var seq = item.GetDynamicValue<int>("FSEQ", 0);
                    result.OperateResult.Add(new OperateResult()
                    {
                        SuccessStatus = true,
                        Message = this.GetMessage(billNo, seq, operationName),
                        MessageType = MessageType.CanIgnore,
                        PKValue = fId
                    });
                }
            }
        }

        /// <summary>
        /// Fills the localized template with the bill number, the entry's FSEQ and the operation
        /// name. For example, bill "MO001", row 3 and the finish operation name give that order's
        /// row-3 finish message.
        /// </summary>
        private string GetMessage(string billNo, int seq, string operationName)
        {
            var sRet = String.Format(
                ResManager.LoadKDString("生产订单{0}第{1}行分录{2}成功！", "015077000012705", SubSystemType.PRD),
                billNo,
                seq,
                operationName);

            return sRet;
        }
    }
}
