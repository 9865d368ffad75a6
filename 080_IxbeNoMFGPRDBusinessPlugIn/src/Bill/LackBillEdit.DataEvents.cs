/*
 * Drives the edit form of the shortage-analysis bill. A new bill is filled from a default template
 * for the production org when the user parameters ask for one; otherwise it goes through InitData.
 * On load and after UnAudit or CancelAssign, stock rows are appended again, and the dirty flag is
 * reset afterwards. The Analyse button is rerouted to an asynchronous service call, and the
 * embedded PRD_PMPPBOMENTRY list is refreshed when it succeeds. Field changes on manually added
 * rows keep the material, order type, BOM and auxiliary property consistent with each other.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using Enums = IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.PRD.Common.EnumConst.PRD;

/*******************************************************************
 * 
 * 描    述：缺料分析-单据界面插件
 *  
 ***********************************************************************/

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// 缺料分析单据表单插件
    /// </summary>
    public partial class LackBillEdit : AbstractBillPlugIn
    {
        #region Override
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // With EnableTemplate on, either the template list is shown and nothing else happens,
            // or the org's default template is loaded. When EnableTemplate is off, InitData runs
            // instead.
            var useTemplate = this.View.GetUserParam<bool>("EnableTemplate");
            if (useTemplate)
            {
                var showList = this.View.GetUserParam<bool>("ShowTemplateList");
                if (showList)
                {
                    this.ShowTemplateBillList();
                    return;
                }
                else
                {
                    // The template query filters on the bill's production org, the default flag,
                    // forbid status 'A' and document status 'C'. The first matching template is
                    // used.
                    var fprdorgid = this.Model.GetValue<long>("FPrdOrgId");
                    var templateForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_LackTemplate");
                    QueryBuilderParemeter paramter = new QueryBuilderParemeter();
                    paramter.FormId = "PRD_LackTemplate";//单据名
                    paramter.FilterClauseWihtKey = "FUSEORGID=" + fprdorgid + "" +
                        "AND FDEFAULT='1' " +
                        "AND FFORBIDSTATUS='A' " +
                        "AND FDOCUMENTSTATUS='C' ";//拼接sql，whrere条件
                    var ds = BusinessDataServiceHelper.Load(this.Context, templateForm.BusinessInfo.GetDynamicObjectType(), paramter);
                    if (!ds.IsEmpty())
                    {
                        var template = ds.First();
                        // CopyAllPropertyValues copies the header fields through
                        // GetFieldValueCallback. The BillTypeEntity and LKScopeEntity collections
                        // are then refilled from the template's collections with FromDataSource.
                        this.Model.DataObject.CopyAllPropertyValues(template, GetFieldValueCallback, null);
                        var fbillTypeEntity = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("BillTypeEntity", null);
                        fbillTypeEntity.FromDataSource(template.GetDynamicValue<DynamicObjectCollection>("BillTypeEntity"), true);
                        var flkscopeEntity = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LKScopeEntity", null);
                        flkscopeEntity.FromDataSource(template.GetDynamicValue<DynamicObjectCollection>("LKScopeEntity"), true);
                    }
                    else
                    {
                        // When no default template matches, the user is told so and the bill falls
                        // back to the same InitData path used when templates are disabled.
                        this.View.ShowMessage(ResManager.LoadKDString("没有设置默认模板！", "015078000018844", SubSystemType.MFG));
                        this.InitData();
                    }
                }
            }
            else
            {
                this.InitData();
            }
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            if (e.Entity.Key == "FEntity")
            {
                // Each manual FEntity row gets a fresh sequential GUID and is marked
                // RowType.Manual. The DataChanged handlers later compare FRowType against "0" to
                // decide whether to react.
                this.Model.SetValue("FManualRowId", SequentialGuid.NewGuid().ToString(), e.Row);
                this.Model.SetValue("FRowType", (int)RowType.Manual, e.Row);

                //新增库存行，默认保证一样
                var dyndata = this.Model.DataObject["Entity"] as DynamicObjectCollection;
                // The next number is one above the largest MOEntryId among manual rows. For
                // example, a largest value of 41 gives FMoEntryId 42 and bill number "V00042"; D5
                // zero-pads to five digits.
                var max = dyndata.Where(x => x.GetDynamicValue<int>("RowType") == (int)RowType.Manual).Max(x => x.GetDynamicValue<long>("MOEntryId"));
                this.Model.SetValue("FMoEntryId", max + 1, e.Row);
                // FMoId 0 on manual rows also makes EntryButtonCellClick skip opening a source
                // bill for them.
                this.Model.SetValue("FMoId", 0, e.Row);
                this.Model.SetValue("FMoBillNo", string.Format("V{0}", (max + 1).ToString("D5")), e.Row);
                this.Model.SetValue("FMoEntrySeq", 1, e.Row);
            }
        }

        /// <summary>
        /// 绑定数据事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            //将界面表单模型错赋值到界面
            this.View.Model.SetValue("FRealityStock", true);
            // This runs on every bind, before the data reaches the UI.
            this.HideZoreQtyRowOnLackEntryByUserParam();
        }

        /// <summary>
        /// 绑定数据完成事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // In VIEW status, tbAnalyse is disabled on both toolbars. BeforeDoOperation also
            // ignores ANALYSE in VIEW status.
            if (this.View.OpenParameter.Status == OperationStatus.VIEW)
            {
                //查看状态下，需要隐藏按钮
                this.View.GetBarItem("tbSplitBussinessOpt", "tbAnalyse").Enabled = false;
                this.View.GetBarItem("ToolBar", "tbAnalyse").Enabled = false;
            }
            // Called without filters here, so filterMoIds and filterMOBillNos are passed as null.
            this.ShowPMPPBomList();//新增产品信息
        }

        public override void AfterLoadData(EventArgs e)
        {
            // Stock rows are appended only when DocumentStatus is neither "C" nor "B".
            if (this.Model.DataObject.GetDynamicValue<string>("DocumentStatus") != "C" &&
                this.Model.DataObject.GetDynamicValue<string>("DocumentStatus") != "B")
            {
                //确认后初始化时库存行丢失，所以追加一下。已分配的不追加
                AppendStockEntry();
                // Resetting DataChanged keeps the appended rows from marking the bill as unsaved.
                // Otherwise ANALYSE would refuse to run with "save first".
                this.Model.DataChanged = false;
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // After UnAudit or CancelAssign, the same stock-row append and dirty-flag reset as in
            // AfterLoadData are applied.
            switch (e.Operation.Operation)
            {
                case "UnAudit":
                case "CancelAssign":
                    AppendStockEntry();
                    this.Model.DataChanged = false;
                    break;
            }
        }
        /// <summary>
        /// 重载按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FMOBILLNO":
                    {
                        // Row -1 is skipped. The click opens the source bill only when the row has
                        // a non-zero MoId and a non-blank SelOrderType, which are then passed to
                        // ShowBill.
                        if (e.Row != -1)
                        {
                            var enrtyData = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity(e.EntryKey));
                            if (enrtyData.IsEmpty()) return;
                            var moId = enrtyData[e.Row].GetDynamicValue<string>("MoId");
                            if (Convert.ToInt64(moId) == 0) return;
                            var orderType = enrtyData[e.Row].GetDynamicValue<string>("SelOrderType");
                            if (orderType.IsNullOrEmptyOrWhiteSpace()) return;
                            this.ShowBill(orderType, moId);
                        }
                        break;
                    }
            }
        }
        #endregion

        protected void InitData()
        {
            //关闭插件，不默认库存
            if (this.View.OpenParameter.CreateFrom == CreateFrom.ReportContainer)
            {
                return;
            }
            this.LoadStockSolution();
        }

        /// <summary>
        /// 展现消耗定额表单
        /// </summary>
        private void ShowPMPPBomList(List<long> moIds = null, List<string> billNos = null)
        {
            // pageId remembers the embedded list page. When that page still exists, its filter
            // parameters are replaced and it is refreshed in place. Otherwise a new page is opened
            // into the FPPBomEntryPanel container.
            var rm = this.View.GetView(pageId);
            if (rm != null)
            {
                // Both branches filter the list by this bill's Id through a " FID=<id> " string,
                // plus optional MO id and bill-number lists.
                rm.OpenParameter.SetCustomParameter("filter", string.Format(" FID={0} ", this.Model.DataObject["Id"]));
                rm.OpenParameter.SetCustomParameter("filterMoIds", moIds);
                rm.OpenParameter.SetCustomParameter("filterMOBillNos", billNos);
                rm.InvokeFormOperation("Refresh");
                this.View.SendDynamicFormAction(rm);
            }
            else
            {
                // A new GUID becomes the page id of the embedded list, so later calls can find the
                // same page through GetView.
                pageId = SequentialGuid.NewGuid().ToString();
                var listShowParameter = new ListShowParameter
                {
                    FormId = "PRD_PMPPBOMENTRY",
                    PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                    OpenStyle = { ShowType = ShowType.InContainer, TagetKey = "FPPBomEntryPanel" },
                    PageId = pageId,
                    MultiSelect = false
                };
                listShowParameter.CustomComplexParams.Add("filter", string.Format(" FID={0} ", this.Model.DataObject["Id"]));
                listShowParameter.CustomComplexParams.Add("filterMoIds", moIds);
                listShowParameter.CustomComplexParams.Add("filterMOBillNos", billNos);
                listShowParameter.CustomComplexParams.Add(Kingdee.BOS.Core.FormConst.ShowFilterRow, true);
                listShowParameter.IsShowQuickFilter = false;
                this.View.ShowForm(listShowParameter);
            }
        }
        /// <summary>
        /// 按钮插件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "ANALYSE":
                    // The standard operation is always cancelled; analysis runs only through
                    // PrepareMtrlAsyncAnalysiser below.
                    e.Cancel = true;
                    if (this.View.OpenParameter.Status == OperationStatus.VIEW)
                    {
                        return;
                    }
                    // Unsaved changes block analysis. Because of this, code that only appends rows
                    // resets DataChanged.
                    if (this.View.Model.DataChanged)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "015078000002343", SubSystemType.MFG));
                        return;
                    }

                    //是否不检查直接分析
                    bool isCheckBillData = this.View.GetUserParam<bool>("IsCheckBillData");
                    if (!isCheckBillData)
                    {
                        string msg = string.Empty;
                        ReloadOrCheck(false, out msg);
                        //存在错误时强制执行先提示是否强制执行
                        if (!msg.IsNullOrEmptyOrWhiteSpace())
                        {
                            this.View.ShowErrMessage(msg);
                            return;
                        }
                    }

                    IOperationResult result = new OperationResult();
                    OperateOption extendedOptions = OperateOption.Create();
                    // LackScope (default null) and GetScrapd (default "0") are read from the
                    // parameter data and passed to the service as variables.
                    extendedOptions.SetVariableValue("LackScope", this.Model.ParameterData.GetDynamicObjectItemValue<string>("LackScope", null));
                    extendedOptions.SetVariableValue("GetScrapd", this.Model.ParameterData.GetDynamicObjectItemValue<string>("GetScrapd", "0"));
                    // The service class and method are named as strings and invoked with the
                    // current data object. result is filled before CallBack runs.
                    var analysisOption = new PrepareAnalysisOption
                    {
                        PrepareMtrlData = this.Model.DataObject,
                        ClassName = "IxbeNo.MFG.PRD.App.Core.PrepareMtrlService,IxbeNo.MFG.PRD.App.Core",
                        MethodName = "AsyncLackAnalyse",
                        Title = ResManager.LoadKDString("缺料分析", "015078000038955", SubSystemType.MFG),
                        Result = result,
                        ExtendOption = extendedOptions,
                        CallBack = (x) =>
                        {
                            // The callback may run after the form has closed, so nothing is
                            // touched when View is null.
                            if (this.View != null)
                            {
                                if (!result.IsSuccess)
                                {
                                    this.View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
                                }
                                else
                                {
                                    this.View.ShowMessage(ResManager.LoadKDString("分析成功", "015078000018914", SubSystemType.MFG));
                                    //要刷新视图
                                    this.View.Refresh();
                                    ShowPMPPBomList();//分析成功呼叫消耗定额表题
                                }

                                // The result is published through the AnalyseResult parameter and
                                // the Analyse custom event whether or not the analysis succeeded.
                                this.View.OpenParameter.SetCustomParameter("AnalyseResult", result);
                                ((IDynamicFormViewService)this.View).CustomEvents("Analyse", "Analyse", "AnalyseResult");
                            }
                        }
                    };
                    PrepareMtrlAsyncAnalysiser.LackAnalyse(this.View, analysisOption);

                    break;

                case "SAVE":
                    // On save, RecoveryLackEntryData runs before the save operation itself.
                    RecoveryLackEntryData();
                    break;
            }
        }

        /// <summary>
        /// 改变焦点事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key)
            {
                case "FMaterialId":
                    // These cases return early, but the breaks have the same effect, since nothing
                    // follows the switch.
                    MaterialChange(e);
                    return;
                case "FMoSelected":
                case "FPriorityType":
                case "FPriority":
                    // Changing selection or priority clears FAnalysised.
                    this.Model.SetValue("FAnalysised", false);
                    break;
                case "FSelOrderType":
                    //重新分析
                    var selOrderType = this.Model.GetValue<string>("FSelOrderType", e.Row);
                    var material = this.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
                    if (material == null) return;
                    var materialBase = (material["MaterialBase"] as DynamicObjectCollection)[0];
                    // Order type "A" needs a material flagged IsProduce, and "B" needs one flagged
                    // IsSubContract. When the flag is missing, the material and BOM are both
                    // cleared.
                    if (selOrderType == "A" && !materialBase.GetDynamicValue<bool>("IsProduce")
                        || selOrderType == "B" && !materialBase.GetDynamicValue<bool>("IsSubContract"))
                    {
                        this.Model.SetValue("FMaterialId", 0, e.Row);
                        this.Model.SetValue("FOrderBomId", 0, e.Row);
                        return;
                    }
                    var fOrderBomId = this.Model.GetValue("FOrderBomId", e.Row) as DynamicObject;
                    if (fOrderBomId == null) return;
                    var bomUse = fOrderBomId.GetDynamicValue<string>("BomUse");
                    // A BOM whose BomUse is "99" is always kept. Otherwise "A" needs BomUse "2"
                    // and "B" needs "3". For example, "A" with BomUse "3" clears FOrderBomId.
                    if (bomUse != "99"
                        && ((selOrderType == "A" && bomUse != "2")
                        || (selOrderType == "B" && bomUse != "3")))
                    {
                        this.Model.SetValue("FOrderBomId", 0, e.Row);
                        return;
                    }
                    break;
                case "FAuxPropIdLackMo":
                    AuxPropChange(e);
                    return;
                case "FOrderBomId":
                    BomChange(e);
                    return;
            }
        }

        #region 变动部分
        private void MaterialChange(DataChangedEventArgs e)
        {
            var fRowType = ((IDynamicFormModel)this.View.Model).GetValue<string>("FRowType", e.Row);
            // Rows whose FRowType reads "0" are left alone. The same guard appears in BomChange
            // and AuxPropChange.
            if (fRowType == "0") return;
            //手工录入则获取BOMID、辅助属性ID
            SetAuxPropAndBomByMaterialChange(e);
            SetOrderType(e);
        }

        /// <summary>
        /// 是否根据物料半成品先改变下单类型为自制件计划订单再正常调整订单
        /// </summary>
        private void SetOrderType(DataChangedEventArgs e)
        {
            // This runs only when the SetOrderTypeByErpCls parameter is on. ErpClsID "2" sets
            // order type A and "3" sets B; any other value leaves the order type unchanged.
            var setOrderType = this.Model.ParameterData.GetDynamicObjectItemValue<bool>("SetOrderTypeByErpCls", false);
            if (!setOrderType) return;
            var material = this.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
            if (material == null) return;
            var materialBase = material.GetDynamicValue<DynamicObjectCollection>("MaterialBase");
            if (materialBase.IsEmpty()) return;
            var erpcls = materialBase.First().GetDynamicValue<string>("ErpClsID");
            if (erpcls == "2")
            {
                this.Model.SetValue("FSelOrderType", OrderType.A.ToString(), e.Row);
            }
            else if (erpcls == "3")
            {
                this.Model.SetValue("FSelOrderType", OrderType.B.ToString(), e.Row);
            }
        }

        private void SetAuxPropAndBomByMaterialChange(DataChangedEventArgs e)
        {
            var material = this.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
            if (material == null)
            {
                // Clearing the material clears the auxiliary property and the BOM through
                // SetValueIgnoreChange.
                SetValueIgnoreChange(this.entryFAuxPropId, "", e.Row);
                SetValueIgnoreChange("FOrderBomId", 0, e.Row);
                return;
            }
            var fprdOrgId = this.Model.GetValue<long>("FPrdOrgId");
            var masterOrgId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, e.NewValue.ConvertTo<long>(0));
            var orderType = this.Model.GetValue("FSelOrderType", e.Row).ConvertTo<string>(null);
            // Order type A asks for a ZZBOM default. Any other value, including an empty one, asks
            // for WWBOM. The lookup takes the first entry returned for the material as its org
            // argument, along with the production org.
            var bomId =
                BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, masterOrgId[0], fprdOrgId, 0, orderType == OrderType.A.ToString() ? Enums.Enu_BOMUse.ZZBOM : Enums.Enu_BOMUse.WWBOM);
            // SetValue is used here rather than SetValueIgnoreChange, so the FOrderBomId case of
            // DataChanged can run and set the auxiliary property from the new BOM.
            this.Model.SetValue("FOrderBomId", bomId, e.Row);
        }

        private void BomChange(DataChangedEventArgs e)
        {
            var fRowType = ((IDynamicFormModel)this.View.Model).GetValue<string>("FRowType", e.Row);
            if (fRowType == "0") return;
            SetAuxPropByBomChange(e);
        }

        private void SetAuxPropByBomChange(DataChangedEventArgs e)
        {
            if (e.NewValue.IsNullOrEmpty())
            {
                SetValueIgnoreChange(this.entryFAuxPropId, "", e.Row);
                return;
            }
            // Only the FParentAuxPropId sub-entity of ENG_BOM is loaded for the new BOM id. Its
            // ParentAuxPropId_Id is copied into the row's auxiliary property without raising
            // another change.
            var bomform = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "ENG_BOM");
            var bom = BusinessDataServiceHelper.Load(this.View.Context, new[] { e.NewValue }, bomform.BusinessInfo.GetSubBusinessInfo(new List<string> { "FParentAuxPropId" }).GetDynamicObjectType()).FirstOrDefault();
            // If no BOM is found, the current auxiliary property is kept.
            if (bom.IsNullOrEmpty()) return;
            SetValueIgnoreChange(this.entryFAuxPropId, bom.GetDynamicValue<long>("ParentAuxPropId_Id"), e.Row);
        }

        private void AuxPropChange(DataChangedEventArgs e)
        {
            var fRowType = ((IDynamicFormModel)this.View.Model).GetValue<string>("FRowType", e.Row);
            if (fRowType == "0") return;
            // Rows that pass the FRowType guard hand the new auxiliary property to
            // SetBOMByAuxPropChange.
            SetBOMByAuxPropChange(e);
        }
        #endregion
    }
}
