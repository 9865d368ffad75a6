/*
 * Handles events raised by child forms of the production order edit view, opens the product
 * configuration form for the current entry row, and runs the split-row checks before opening the
 * split form. CustomEvents finds the child view from the event key and routes by its form id. A
 * BOM selection result goes to DoSelBills. A configuration result is written to FBomId on the
 * current FTreeEntity row. BomConfigViewEdit and SplitRow both work on the row that is current in
 * FTreeEntity and read through the same model. Each of their checks shows a message and returns on
 * failure, so the next step runs only when every earlier check has passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MO;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Log;
using IxbeNo.Core.MFG.PRD;
using Kingdee.BOS.Core.BusinessFlow;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using IxbeNo.MFG.ServiceHelper.ENG;
using Kingdee.BOS;
using IxbeNo.Core.MFG.SFC;
using IxbeNo.Core.MFG.ENG.ParamOption;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.SFC;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.BD;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.Utils;
using static IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillView;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 任务单编辑插件维护
    /// 功能描述:任务单编辑维护
    /// </summary>
    public partial class MOBillEdit : BaseControlEdit
    {
        #region CustomEvents
        /// <summary>
        /// 发送自定义事件
        /// </summary>
        /// <param name="e">自定义事件参数</param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            // The event key identifies the child view; when no child view is registered under it,
            // the event is ignored.
            base.CustomEvents(e);
            IDynamicFormView dynamicView = (this.View as IDynamicFormView).GetView((string)e.Key);
            // 业务对象上代表视图View的标识(eg：FormId等)     
            if (dynamicView == null)
            {
                return;
            }
            // A BOM selection form passes its result through the form session under "returnData"
            // rather than through the event arguments.
            if (dynamicView.BusinessInfo.GetForm().Id == "ENG_PRODUCTSTRUCTURE")
            {
                if (e.EventName == "CustomSelBill")
                {
                    // 从表单会话中获取选单参数
                    SelBOMParamByMO mo = MFGBillUtil.GetFormSession<SelBOMParamByMO>((this.View as IDynamicFormView), "returnData", true);

                    DoSelBills(mo);
                }
                // Returning here means a BOM selection form never reaches the configuration branch
                // below, whatever the event name.
                return;
            }
            if (dynamicView.BusinessInfo.GetForm().Id == "ENG_BOMCONFIG")
            {
                // 1. 调用选配成功后，将配置BOM赋值到分录上的“配置BOM”字段
                if (e.EventName == "ReflashBomConfigData")
                {
                    // The configured BOM goes to whichever row is current when the event arrives.
                    int rowIndex = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");

                    // 清除物料配置BOM信息
                    this.View.Model.SetValue("FBomId", 0, rowIndex);

                    // EventArgs carries the configured BOM id; Convert.ToInt64 turns a null
                    // argument into 0, which leaves the field cleared.
                    this.View.Model.SetValue("FBomId", Convert.ToInt64(e.EventArgs), rowIndex);
                }
            }
        }
        #endregion
        /// <summary>
        /// Opens the configuration form for the current row's configuration BOM, in edit mode or
        /// view-only depending on the user's rights.
        /// </summary>
        private void BomConfigViewEdit()
        {
            //查看标准BOM/配置BOM时，如果菜单“产品配置”无“查看”权限提示：没有“产品配置界面”的“查看”权限

            Context ctx = this.Context;

            BusinessObject bizOjbBOM = new BusinessObject { Id = "ENG_BOMCONFIG", SubSystemId = this.View.Model.SubSytemId };

            // This first permission check gates the whole action; failing it shows a message and
            // nothing else happens.
            var authQueRst = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(ctx, bizOjbBOM, "6e44119a58cb4a8e86f6c385e14a17ad");

            if (!authQueRst.Passed)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("没有“产品配置”的“查看”权限！", "015078000002344", SubSystemType.MFG), new object[0]), MessageBoxType.Display);
                return;
            }
            // 获取当前选中行
            int curRow = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");
            // A row without material cannot resolve any BOM, so the user is asked to enter one
            // first.
            DynamicObject material = MFGBillUtil.GetValue<DynamicObject>((this.View.Model), "FMaterialId", curRow, null, "FTreeEntity");
            if (material == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入物料！", "015078000002345", SubSystemType.MFG));
                return;
            }
            // 当前选中行上的标准BOM和配置BOM
            DynamicObject bomHead = null;
            DynamicObject standBomHead = null;
            // A value of 0 or less means the row has no BOM of its own.
            long standBomId = MFGBillUtil.GetValue<long>((this.View.Model), "FBomId", curRow, 0, "FTreeEntity");
            if (standBomId <= 0)
            {
                // Without a row BOM, the default configuration BOMs are looked up by the
                // material's master id, the main org and the row's auxiliary property, and the
                // first one is used.
                long orgId = MFGBillUtil.GetMainOrgId<long>(this.View);
                // The data-object collection is indexed with the same curRow as the view entry, so
                // both must refer to the same row.
                DynamicObjectCollection treeEntity = this.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
                long mtlAuxpropId = treeEntity[curRow].GetDynamicValue<long>("AuxPropId_Id");
                bomHead = BOGaldeRoHelper.GetDefCfgBoms(this.View.Context, material.GetDynamicObjectItemValue<long>("MsterId"), orgId, mtlAuxpropId).FirstOrDefault();
            }
            else
                bomHead = BOGaldeRoHelper.GetConfigBom(((IDynamicFormView)this.View).Context, standBomId, ref standBomHead);
            if (bomHead == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("不存在配置BOM，不能进行产品配置！", "015078000003344", SubSystemType.MFG));
                return;
            }
            if (standBomHead.GetDynamicObjectItemValue<char>("ForbidStatus") == 'B')
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("标准BOM “{0}” 为禁用状态，不能进行产品配置！", "015078000002347", SubSystemType.MFG), standBomHead.GetDynamicObjectItemValue<string>("Number")));
                return;
            }
            // Per the message, a configuration BOM that is not audited, or is disabled, cannot be
            // configured; curRow + 1 shows the row number counting from 1.
            if (!IsUseabled(bomHead))
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("行号为 {0} 的分录对应的配置BOM “{1}” 为非审核或禁用状态，不能进行产品配置！", "015078000002348", SubSystemType.MFG), curRow + 1, bomHead.GetDynamicObjectItemValue<string>("Number")));
                return;
            }

            //界面打开时，如果菜单“产品配置”有“查看”权限但无“修改”权限，提示:没有“产品配置界面”的“修改”权限！

            Context context = this.Context;

            BusinessObject businessObject = new BusinessObject { Id = "ENG_BOMCONFIG", SubSystemId = this.View.Model.SubSytemId };

            // This second check does not block opening the form; it only decides the form status
            // set below.
            var editAuthQueRst = PermissionServiceHelper.FuncPermissionAuth(context, businessObject, "fce8b1aca2144beeb3c6655eaf78bc34");

            //打开动态表单
            var formMeta = MetaDataServiceHelper.GetFormMetaData(this.Context, "ENG_BOMCONFIG");
            // 得到属于这个业务对象的标识
            var cfgForm = formMeta.BusinessInfo.GetForm();
            // new ShowParameter对象
            var showParam = new BillShowParameter();

            showParam.OpenStyle.ShowType = ShowType.Floating;
            showParam.FormId = cfgForm.Id;
            showParam.Caption = (string)cfgForm.Name;
            // The form opens on the configuration BOM record itself, keyed by its Id.
            showParam.PKey = bomHead.GetDynamicObjectItemValue<long>("Id").ToString();
            if (standBomHead != null)
            {
                // The standard BOM id is passed only when a standard BOM head was resolved.
                showParam.CustomParams["STANDBOMID"] = standBomHead.GetDynamicObjectItemValue<long>("Id").ToString();
            }
            // Users who hold view rights but not edit rights still get the form, opened read-only.
            showParam.Status = editAuthQueRst.Passed ? OperationStatus.EDIT : OperationStatus.VIEW;
            this.View.ShowForm(showParam);
        }

        /// <summary>
        /// 拆分行
        /// </summary>
        private void SplitRow()
        {
            Context ctx = this.Context;

            // The split-row right is checked on the production order object before any data checks
            // run.
            BusinessObject bizOjb = new BusinessObject { Id = "PRD_MO", SubSystemId = this.View.Model.SubSytemId };

            var authQueRst = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth(ctx, bizOjb, "61c308592a590f");

            if (!authQueRst.Passed)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有“生产订单”的“拆分行”权限！", "015078030039870", SubSystemType.MFG), MessageBoxType.Display);
                return;
            }

            // 检查分录是否有未保存
            var list = (this.Model.DataObject["TreeEntity"] as DynamicObjectCollection).Where(dym => dym.GetDynamicObjectItemValue<long>("MaterialId_Id") > 0 && dym.GetDynamicObjectItemValue<string>("ProductType").Equals(((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_MO_PrdType.MainPrdType).ToString())
            ).ToList();

            // Only rows that have a material and a ProductType matching the main-product code,
            // compared as a string, are checked for unsaved state.
            foreach (var dym in list)
            {
                // A row blocks the split only when it is new or dirty and the model also reports
                // changes; a dirty row in a model with no reported change passes.
                if ((!dym.DataEntityState.FromDatabase ||
                     //新增' 分录先删除再新建存在新增后不下发
                     dym.DataEntityState.DataEntityDirty) &&
                     this.View.Model.DataChanged)
                {
                    this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("存在未保存分录，请先保存再拆分！", "015078000002356", SubSystemType.MFG));
                    return;
                }
            }

            // Status "B" is the voided state named in the message, and voided orders cannot be
            // split.
            var bizStatus = MFGBillUtil.GetValue<string>(this.Model, "FCANCELSTATUS");
            if (bizStatus == "B")
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("生产订单已经作废，不允许拆分行！", "015078000002349", SubSystemType.MFG));
                return;
            }

            // This row index drives every later row-level check and is passed to the split form.
            int rowIndex = this.View.Model.GetEntryCurrentRowIndex("FTreeEntity");

            #region +功能参数 检查组织下达日期

            //server 保存时已经控制，这里控制提前能提前弹出
            long prdOrg = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1);

            // When this parameter is false, the split is blocked for orders released before the
            // inventory accounting close date.
            bool Param = MFGServiceHelper.GetSystemProfile<bool>(this.Context, prdOrg, "MFG_ProducutonParameter",
                "IsPermitDoConveryBfHSClose", true);
            if (!Param)
            {
                //取生产订单当前行下达日期
                //业务单元和结算组织参加特控制
                var orgIds = new List<long>();
                //取生产发料普通领料，过账日期时获取存货核算系统参数使用的。保持一致
                orgIds.Add(prdOrg);

                //委托组织
                long enOrg = MFGBillUtil.GetValue<long>(this.Model, "FEnTrustOrgId", -1);
                // The entrust org is added only when non-zero; Distinct below drops it again when
                // it equals the production org.
                if (enOrg != 0)
                {
                    orgIds.Add(enOrg);
                }

                List<KeyValuePair<long, string>> lastClosedList = FINServiceHelperForMFG.GetHSLastClosedDate(this.Context,
                    orgIds.Distinct().ToList());
                // When no close dates come back, the close-date check is skipped.
                if (!ListUtils.IsEmpty(lastClosedList))
                {
                    //取当前生产订单当前行的下达日期，和本单位的关账日期相比较，如果当前生产订单 的下达日期 小于组织关账日期 则抛异常。
                    DateTime entyIssueDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FConveyDate", rowIndex,
                        DateTime.Now, "FTreeEntity");
                    if (!ObjectUtils.IsNullOrEmpty(entyIssueDate))
                    {
                        //下达日期转换为用户时区
                        entyIssueDate = this.Context.SystemTimeZone.ConvertTime(entyIssueDate,
                            this.Context.CurrentUserTimeZone);

                        //取生产组织
                        var prdOrgCloseDatezz = lastClosedList.Where(x => x.Key == prdOrg).FirstOrDefault();
                        DateTime prdOrgCloseDate = prdOrgCloseDatezz.Value.ConvertTo(new DateTime());
                        // Both dates are converted to the user's time zone so they are compared on
                        // the same basis.
                        prdOrgCloseDate = this.Context.SystemTimeZone.ConvertTime(prdOrgCloseDate,
                            this.Context.CurrentUserTimeZone);

                        //取生产组织日期和委托组织日期中较大者，作为判断标准
                        string tip = ResManager.LoadKDString(
                            "若您不需要控制，可以进入生产管理系统参数中勾选“允许变更或拆分关账前下达的生产订单”",
                            "015078000028451", SubSystemType.MFG);
                        string str = ResManager.LoadKDString("生产订单下达日期，在关账日期之前，不允许订单拆分行!",
                            "015078000025179", SubSystemType.MFG);
                        string newStr = str + " " + tip;

                        // A release date one day before the close date gives Compare < 0 and
                        // blocks the split; a release date equal to the close date gives 0 and
                        // passes.
                        if (DateTime.Compare(entyIssueDate, prdOrgCloseDate) < 0)
                        {
                            this.View.ShowErrMessage(newStr, "", MessageBoxType.Display);
                            return;
                        }
                        else if (enOrg != prdOrg && enOrg != 0)
                        {
                            DateTime transOrgCloseDate =
                                lastClosedList.Where(x => x.Key == enOrg).FirstOrDefault().Value.ConvertTo(
                                    new DateTime());
                            transOrgCloseDate = this.Context.SystemTimeZone.ConvertTime(transOrgCloseDate,
                                this.Context.CurrentUserTimeZone);

                            if (DateTime.Compare(entyIssueDate, transOrgCloseDate) < 0)
                            {
                                this.View.ShowErrMessage(newStr, "", MessageBoxType.Display);
                                return;
                            }
                        }
                    }
                }
            }

            #endregion

            // A row with no material has no main product to split.
            if (MFGBillUtil.GetValue<int>(this.View.Model, "FMaterialId", rowIndex, 0, "FTreeEntity") == 0)
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("请选择有主产品的行进行拆分行！", "015078000002350", SubSystemType.MFG));
                return;
            }
            // FIsSuspend equal to 1 marks a suspended entry, which cannot be split.
            if (MFGBillUtil.GetValue<long>(this.View.Model, "FIsSuspend", rowIndex, 0, "FTreeEntity") == 1)
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("生产订单分录已经挂起，不允许拆分行！", "015078000002351", SubSystemType.MFG));
                return;
            }

            if (MFGBillUtil.GetValue<decimal>(this.View.Model, "FQty", rowIndex, 0, "FTreeEntity") <= 0)
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("请选择主产品数量大于0的行进行拆分行！", "015078000002352", SubSystemType.MFG));
                return;
            }
            // The default passed is the main-product code, so a row without a product type counts
            // as a main product and passes.
            if (MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", rowIndex, (int)(IxbeNo.Core.MFG.EnumConst.Enums.Enu_MO_PrdType.MainPrdType), "FTreeEntity") != (int)(IxbeNo.Core.MFG.EnumConst.Enums.Enu_MO_PrdType.MainPrdType))
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("请选择主产品进行拆分行！", "015078000002353", SubSystemType.MFG));
                return;
            }

            //业务状态必须为计划、计划确认、下达、开工
            if (MFGBillUtil.GetValue<string>(this.Model, "FStatus", rowIndex) != "1" &&
                MFGBillUtil.GetValue<string>(this.Model, "FStatus", rowIndex) != "2" &&
                MFGBillUtil.GetValue<string>(this.Model, "FStatus", rowIndex) != "3" &&
                MFGBillUtil.GetValue<string>(this.Model, "FStatus", rowIndex) != "4")
            {
                // Status codes 1 to 4 are the planned, plan-confirmed, released and started states
                // named in the message; all others are rejected.
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("生产订单分录的业务状态必须为计划、计划确认、下达、开工，才允许拆分行！", "015078000002355", SubSystemType.MFG));
                return;
            }

            long moEntryId = this.View.Model.GetEntryPKValue("FTreeEntity", rowIndex).ConvertTo<long>();
            // The returned balances are production quantity minus report-selected quantity
            // (FREPQTY) and production quantity minus all stock-in selected quantities
            // (FSTOCKINQTY).
            var qtyDataBalance = MOServiceHelper.GetMoEntrySelQty(base.Context, moEntryId).First();// 获取生产订单的 生产数量-汇报选单数量， 生产数量-合格品入库选单数量-不合格品入库选单数-报废品入库选单数-返工品入库选单数，

            // The row's selection quantities are refreshed from these balances before they are
            // checked, and each balance must stay above zero for the split to go on.
            this.RefreshSelAuxQty(qtyDataBalance, rowIndex);

            // 生产订单分录的生产数量-汇报选单数量<=0,不能进行拆分
            if (qtyDataBalance["FREPQTY"].ConvertTo<decimal>() <= 0)
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("生产订单分录的生产数量-汇报选单数量<=0,不能进行拆分！", "015078000012446", SubSystemType.MFG));
                return;
            }
            // 生产订单分录的生产数量-合格品入库选单数量-不合格品入库选单数-报废品入库选单数-返工品入库选单数<=0,不能进行拆分
            if (qtyDataBalance["FSTOCKINQTY"].ConvertTo<decimal>() <= 0)
            {
                this.View.ShowErrMessage(string.Empty, ResManager.LoadKDString("生产订单分录的生产数量-合格品入库选单数量-不合格品入库选单数-报废品入库选单数-返工品入库选单数<=0,不能进行拆分！", "015078000021672", SubSystemType.MFG));
                return;
            }

            // A true result means an audited operation plan exists downstream of this entry, which
            // blocks the split.
            if (ValidateLowerOperPlaning(moEntryId))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("当前生产订单分录下游存在审核状态的工序计划，不可拆分行!", "015078000028452", SubSystemType.MFG));
                return;
            }

            var entity = View.BusinessInfo.GetEntity("FTreeEntity");

            var entyObj = Model.GetEntityDataObject(entity)[rowIndex];

            //工序处理校验
            var errors = OperationPlanningServiceHelper.MoProcessHandleValidate(Context, new List<DynamicObject>() { entyObj }, "SPLITROW");
            // Only the first error from the process validation is shown.
            if (errors.Count > 0)
            {
                this.View.ShowErrMessage(string.Empty, errors.First().Message);
                return;
            }

            // The wrapped entry is passed along with the raw row object to both the picking check
            // and the split form.
            var currEntry = new TreeEntity(entyObj);

            //存在的变更未审核单据
            var changeEntryIds = new List<Int64>();
            // An entry that has not been saved has id 0, so it skips the pending change bill
            // check.
            if (moEntryId > 0)
            {
                changeEntryIds.Add(moEntryId);
                var keyValuePairs = MOServiceHelper.GetMoChNotAuditDatas(base.Context, changeEntryIds);
                if (!ListUtils.IsEmpty(keyValuePairs))
                {
                    // Only the first group of change records is read; its bill numbers are
                    // deduplicated and joined with commas into the message.
                    var changeEntryId = keyValuePairs.Values.FirstOrDefault().ToList();
                    var chBillNos = changeEntryId.Select(x => x.GetDynamicValue<string>("FBILLNO")).Distinct().ToList();
                    View.ShowErrMessage(string.Format(ResManager.LoadKDString("当前选中行存在未审核的生产订单变更单{0},不允许拆分！", "015078000028453", SubSystemType.MFG), string.Join(",", chBillNos)));
                    return;
                }
            }

            bool pickMtrlSplitRowCheck = PickMtrlControlSplitRowCheck(currEntry, entyObj, moEntryId,prdOrg,rowIndex);

            // A false result from the picking check stops the split here.
            if (!pickMtrlSplitRowCheck) return;

            // The split form opens only after every check above has passed.
            OpenMoBillSplitForm(currEntry, entyObj, rowIndex);
        }
    }
}
