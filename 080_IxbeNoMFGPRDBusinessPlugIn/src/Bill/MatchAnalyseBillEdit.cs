/*
 * Drives the edit form of a kit-match analysis bill: it keeps the header supply and match flags
 * consistent, fills the stock-scope entry (FMAStkScope) from a template or from the production
 * organization's stocks, and recomputes plan dates through a work-calendar service. The Analyse
 * operation is cancelled as a plain operation and run through PrepareMtrlServiceHelper, either in
 * the same request or through an async analyser. Pushing pick bills or direct transfer bills is
 * handed to server methods inside a loading form. The result list for this bill is embedded in
 * FPPBomEntryPanel under the page id held in pageId. That list is filtered by the selected order
 * rows, and lastlySelectedMoIds skips a reload when the selection is unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Permission;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.Common;
using Kingdee.BOS.Core.Bill;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.ServiceHelper.ENG;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    ///  齐套分析单表单插件
    /// </summary>
    [Description("齐套分析单表单插件")]
    public class MatchAnalyseBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 已供基础和已匹配字段列表
        /// </summary>
        List<string> supply = new List<string>
        {
            "FMoSupplyed",
            "FPurSupplyed",
            "FSubPurSupplyed"
        };
        /// <summary>
        /// Pairs with supply by position: index 0 links FMatchInMoStk to FMoSupplyed, 1 links
        /// FMatchPurInStk to FPurSupplyed, and 2 links FMatchSubInStk to FSubPurSupplyed. Both
        /// rules in OnInitialize depend on the two lists having the same length and order.
        /// </summary>
        List<string> match = new List<string>
        {
            "FMatchInMoStk",
            "FMatchPurInStk",
            "FMatchSubInStk"
        };

        /// <summary>
        /// 工作日历日期计算服务对象
        /// </summary>
        private FormBusinessService workCalendarCalcService;

        /// <summary>
        /// 初始化事件。
        /// </summary>
        /// <remarks>初始化新建对象，设置新建对象的默认值</remarks>
        /// <param name="e">事件参数</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // 勾选已匹配时, 同时勾选对应的已供
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataModified, delegate(BOSActionExecuteContext dataView)
            {
                // Fires when any match field changes and checks every pair, not only the one that
                // changed. Example: FMatchPurInStk becomes true, index 1 is looked up, and
                // FPurSupplyed is set to true. Unchecked match flags leave their supply flag as it
                // is.
                this.supply.ForEach(x=>{
                    if (Model.GetValue(this.match[this.supply.IndexOf(x)]).ConvertTo<bool>(false)) {
                        this.Model.SetValue(x, true);    
                    }
                });
            },  match.ToArray());
            // 取消已供时, 同时取消对应的已匹配
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.DataModified, delegate(BOSActionExecuteContext dataView)
            {
                // This is the reverse rule and fires when a supply field changes. Example:
                // clearing FSubPurSupplyed finds index 2 and clears FMatchSubInStk. Together with
                // the rule above, it keeps the rule that a checked match flag always has its
                // supply flag checked.
                this.match.ForEach(x=>{
                    if (! Model.GetValue(this.supply[this.match.IndexOf(x)]).ConvertTo<bool>(false)) {
                        this.Model.SetValue(x, false);    
                    }
                });
            }, supply.ToArray());
            // 当修改组织/物料/数量/需求日期时,计算日期
            View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.DataModified, new Action<DynamicObject, object>(CalcDateWithCalendar), new string[]
            {
                "FPrdOrgId",
                "FMaterialId",
                "FQty",
                "FPlanStartDate"
            });
            // 启用页签切换事件
            this.View.GetControl<TabControl>("FTab").SetFireSelChanged(true);
        }

        /// <summary>
        /// 转换操作单据显示后事件
        /// </summary>
        public override void OnShowConvertOpForm(Kingdee.BOS.Core.List.PlugIn.Args.ShowConvertOpFormEventArgs e)
        {
            // The base handler runs first, so the bill list it builds is extended below rather
            // than replaced.
            base.OnShowConvertOpForm(e);

            List<ConvertBillElement> convertBillElements = null;
            // Only a push conversion is adjusted; for any other conversion operation e.Bills is
            // left as the base handler set it.
            if (e.ConvertOperation == FormOperationEnum.Push)
            {
                // The existing target list is kept when it is a List<ConvertBillElement>;
                // otherwise a new list is started, and that list is written back into e.Bills at
                // the end.
                convertBillElements = e.Bills as List<ConvertBillElement>;
                if (convertBillElements == null)
                {
                    convertBillElements = new List<ConvertBillElement>();
                }
                // 获取生产领料单组的转换单据
                List<ConvertBillElement> convertBills = ConvertServiceHelper.GetConvertBills(Context, e.ConvertOperation, "PRD_PPBOM", true);
                // Of the conversion targets offered from the PPBOM form, the change, feed and
                // return bill forms are removed, so they are never added to this bill's push list.
                var filteredList = convertBills.Where(element => element.FormID.Equals("PRD_PPBOMChange") || element.FormID.Equals("PRD_FeedMtrl") || element.FormID.Equals("PRD_ReturnMtrl")).ToList();
                filteredList.ForEach(re => convertBills.Remove(re));
                // The remaining PPBOM targets are appended after whatever targets the form already
                // offered.
                convertBillElements.AddRange(convertBills);

                if (convertBills == null)
                {
                    return;
                }

                List<long> tragetLinkId = new List<long>() { };
                e.SelectedRows.ToList().ForEach(k => { tragetLinkId.Add(Convert.ToInt64(k.PrimaryKeyValue)); });
                tragetLinkId = tragetLinkId.Distinct().ToList();

                // 0-BOM计划车间不会下推物料工艺BOM
                // 由于是单据转换, 只需要判断源单行
                DynamicObjectCollection dataEntities = Model.DataObject["Entity"] as DynamicObjectCollection;
                // Rows with a MoEntryId of zero or below are skipped, and each id is kept once.
                // The ids are used below to find the PPBOM entries that belong to this bill's
                // order rows.
                var moEntryIds = dataEntities.Where(x => x.GetDynamicValue<long>("MoEntryId") > 0).Select(x => x.GetDynamicValue<long>("MoEntryId")).Distinct().ToList();

                QueryBuilderParemeter builderParemeter = new QueryBuilderParemeter()
                {
                    FormId = "PRD_PPBOM",
                    SelectItems = SelectorItemInfo.CreateItems("FEntity_FEntryId")
                };
                // Joins the PPBOM's FMoEntryId to the id list split from @fids, so only PPBOM
                // entries whose order entry is in moEntryIds are returned.
                builderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    ScourceKey = "FMoEntryId",
                    TableName = "table(fn_StrSplit(@fids,',',1))",
                    TableNameAs = "ts"
                });
                // The ids are passed as an integer table parameter rather than written into the
                // SQL text.
                var param = new List<SqlParam>() { new SqlParam("@fids", KDDbType.udt_inttable, moEntryIds.ToArray()) };
                DynamicObjectCollection ppbomIds = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builderParemeter, param);

                List<string> tragetLinkIdBillNo = new List<string>();
                tragetLinkIdBillNo.Add(this.Model.DataObject.GetDynamicValue<string>("BillNo"));
                convertBills.ForEach(
                    (ConvertBillElement o) =>
                    {
                        // For each remaining target form, the PPBOM entry ids found above are
                        // registered as replaced by this bill's number, so the push from this bill
                        // uses those PPBOM entries as its source rows.
                        e.AddReplaceRelation(
                            "PRD_PPBOM",
                            o.FormID,
                            ppbomIds.Select(k => k.GetDynamicValue<string>("FEntity_FEntryId")).ToList(),
                            tragetLinkIdBillNo.Select(k => k.ToString()).ToList());
                    });
                // Writes the extended list back; without this the appended targets would not be
                // offered.
                e.Bills = convertBillElements;
            }
        }

        /// <summary>
        /// 创建了新数据之后发生,可以在此引发其他相关事件。
        /// </summary>
        /// <remarks>可以在此获取新建对象，进一步封装新建对象的默认值</remarks>
        /// <param name="e">事件参数</param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // Both switches are user parameters that default to false, so a user who has never set
            // them gets InitData and the stock list of the organization.
            bool enableSetTemplate = this.View.GetUserParam<bool>("EnableTemplate", false);
            if (enableSetTemplate)
            {
                bool showTemplateList = this.View.GetUserParam<bool>("ShowTemplateList", false);
                if (showTemplateList)
                {
                    // Lets the user pick a template from a list; the copy happens in that list's
                    // callback.
                    ShowTemplateBillList();
                }
                else
                {
                    long prdOrgId = this.Model.GetValue<long>("FPrdOrgId");

                    FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_MaTemplate");
                    QueryBuilderParemeter parameter = new QueryBuilderParemeter();
                    parameter.FormId = "PRD_MaTemplate";
                    // Picks the organization's default template that is not forbidden and has
                    // document status C; when several match, only the first loaded is used.
                    parameter.FilterClauseWihtKey = $"FUSEORGID={prdOrgId}AND FDEFAULT='1' AND FFORBIDSTATUS='A' AND FDOCUMENTSTATUS='C' ";
                    DynamicObject[] dataObjects = BusinessDataServiceHelper.Load(this.Context, meta.BusinessInfo.GetDynamicObjectType(), parameter);
                    if (!ListUtils.IsEmpty(dataObjects))
                    {
                        DynamicObject dataObject = dataObjects.First();
                        // Copies every property from the template, except the names in
                        // ignorePropertyOnCopy, through GetFieldValueCallback.
                        this.Model.DataObject.CopyAllPropertyValues(dataObject, GetFieldValueCallback);

                        // 库存方案
                        DynamicObjectCollection dataEntities = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MASTKScope");
                        // The template stores its stock scope under LKScopeEntity, while this bill
                        // uses MASTKScope, so the entry is filled separately from the template's
                        // collection.
                        dataEntities.FromDataSource(dataObject.GetDynamicValue<DynamicObjectCollection>("LKScopeEntity"), true);
                    }
                    else
                    {
                        // With no default template, a message is shown and the form falls back to
                        // the organization's stocks, just as when templates are disabled.
                        this.View.ShowMessage(ResManager.LoadKDString("没有设置默认模板！", "015078000018844", SubSystemType.MFG));
                        InitData();
                    }
                }
            }
            else
            {                
                InitData();
            }
            
        }

        /// <summary>
        /// 动态事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Keys are compared in upper case, so the toolbar keys match whatever case they were
            // given in the form design.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBSETTEMPLATE":
                    //设置齐套模板
                    ShowTemplateBillEdit(e, "PRD_MaTemplate");
                    break;

                case "TBRESERVE":
                    //手工创建预留
                    if (!this.View.IsViewOnlyUser(e)) this.ShowMoReserve(e);
                    break;
            }
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            // Runs before every bind, so FRealityStock shows as checked each time the form binds,
            // whatever value was loaded or copied from a template.
            this.View.Model.SetValue("FRealityStock", true, 0);
            
        }

        /// <summary>
        /// 列表单据初始加载事件
        /// </summary>
        protected void InitData()
        {
            // A copied bill keeps the stock scope it was copied with instead of reloading stocks.
            if (View.OpenParameter.CreateFrom == CreateFrom.Copy)
            {
                // 源单类型为：计划管理-齐套分析预览时, 不需要加载历史数据
                return;
            }
            // Fills FMAStkScope from the organization's stocks only when that entry has no rows.
            LoadStockSolution();
        }

        /// <summary>
        /// 数据绑定后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // In edit status both Analyse buttons are disabled, matching BeforeDoOperation, which
            // ignores Analyse in edit status.
            if (View.OpenParameter.Status == OperationStatus.EDIT)
            {
                // 重写UnForceInvisible, 避免参数控制显示问题
                View.GetBarItem("tbSplitBussinessOpt", "tbAnalyse").Enabled = false; //类型切分按钮
                View.GetBarItem("ToolBar", "tbAnalyse").Enabled = false;
            }

            //显示pmppbom 显示传入的用户参数
            ShowPMPPBomList(null);
        }

        /// <summary>
        /// 加载单据数据完成后发生此事件。
        /// </summary>
        /// <param name="e">事件参数。可以通过IsCopyData属性判断是否拷贝生成的新单,</param>
        public override void AfterLoadData(EventArgs e)
        {
            // Only for bills whose status is neither C nor B are stocks added that the
            // organization has gained since the bill was saved.
            if (Model.DataObject.GetDynamicValue<string>("DocumentStatus") != "C" && Model.DataObject.GetDynamicValue<string>("DocumentStatus") != "B")
            {
                // 增加可能的新仓库
                AppendStockEntry();
                //界面设置属性，保存后提示保存
                Model.DataChanged = false;
            }
        }

        /// <summary>
        /// 执行单据操作后触发的事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // After UnAudit or CancelAssign the bill can be edited again, so stocks gained since
            // then are appended, and the change flag is reset for the same reason as in
            // AfterLoadData.
            switch (e.Operation.Operation)
            {
                case "UnAudit":
                case "CancelAssign":
                    // 增加可能的新仓库
                    AppendStockEntry();
                    // 如果增加了仓库，反审核后内存值是修改过的
                    Model.DataChanged = false;
                    break;
            }
        }

        /// <summary>
        /// 创建新行后发生,可以在此设置新行的默认值
        /// </summary>
        /// <remarks>如果是自定义行体,还需要处理行体的新增,可以在此进行封装</remarks>
        /// <param name="e">事件参数</param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            switch (e.Entity.Key)
            {
                case "FEntity":
                    // Manual rows get a fresh GUID as their row id, and RowType 1 marks them apart
                    // from rows that come from production orders.
                    this.Model.SetValue("FManualRowId", SequentialGuid.NewGuid().ToString(), e.Row);
                    this.Model.SetValue("FRowType", 1, e.Row);
                    var dataEntities = this.Model.DataObject["Entity"] as DynamicObjectCollection;
                    // Takes the largest MoEntryId among RowType 1 rows and adds one. Example:
                    // manual rows holding 3 and 7 give the new row 8, and its bill number becomes
                    // "V00008", because D5 pads the number to five digits. MoId is 0 because the
                    // row belongs to no real order.
                    var manualRowId = dataEntities.Where(x => x["RowType"].ConvertTo<int>(0) == 1).Max(x => x["MOEntryId"].ConvertTo<long>(0));
                    this.Model.SetValue("FMoEntryId", manualRowId + 1, e.Row);
                    this.Model.SetValue("FMoId", 0, e.Row);
                    this.Model.SetValue("FMoBillNo", string.Format("V{0}", (manualRowId + 1).ToString("D5")), e.Row);
                    this.Model.SetValue("FMoEntrySeq", 1, e.Row);
                    break;
            }
        }

        /// <summary>
        /// 数据更新前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // The match quantity may not exceed the row's unprepared quantity, FQty minus
            // FStockReadyQty. Example: FQty 100 and FStockReadyQty 30 allow up to 70, so entering
            // 71 cancels the change and shows the message, and the old value stays.
            if (e.Key == "FMatchQty" && Convert.ToDecimal(e.Value) > this.Model.GetValue<decimal>("FQty", e.Row, 0, "FEntity") - this.Model.GetValue<decimal>("FStockReadyQty", e.Row, 0, "FEntity"))
            {
                e.Cancel = true;
                this.View.ShowMessage(ResManager.LoadKDString("输入的齐套数不能大于生产订单未备料数!", "015078000003346", SubSystemType.MFG));
            }
        }

        /// <summary>
        /// F7之前触发事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Only the order BOM lookup is narrowed, to single selection, so one BOM is returned
            // per row.
            switch (e.FieldKey)
            {
                case "FOrderBomId":
                    ((ListShowParameter)e.DynamicFormShowParameter).MultiSelect = false;
                    break;
            }
        }

        /// <summary>
        /// 值已修改
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Key)
            {
                case "FMaterialId":
                    long prdOrgId = this.Model.GetValue<long>("FPrdOrgId");
                    // The material's master and use-org ids are looked up from the new value (0
                    // when the value is empty). Element 0 of the result, with the production
                    // organization, picks the default BOM for engineering use.
                    long[] masterIdAndUseOrg = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, e.NewValue.ConvertTo<long>(0L));
                    // 为保证关联性, 在选择物料后再找bom
                    long defaultBomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, masterIdAndUseOrg[0], prdOrgId, 0, IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMUse.ENG);
                    // The BOM is written to the same row as the material that changed.
                    this.Model.SetValue("FOrderBomId", defaultBomId, e.Row);
                    break;
                case "FMatchQty":
                case "FLocked":
                case "FMoSelected":
                case "FPriorityType":
                case "FPriority":
                case "FIsResetStockReady":
                    // 齐套分析计算马上就生效(齐套分析页面选择备料), 这里需要重新开始计算
                    this.Model.SetValue("FAnalysised", false);
                    break;
            }
        }

        /// <summary>
        /// 设置控制信息
        /// </summary>
        /// <param name="maOptionObject"></param>
        private void SyncMAOption(DynamicObject maOptionObject)
        {
            // Copies an option object's settings onto the header fields one by one, then rebuilds
            // the stock-scope entry from the option's Entity rows. Date fields take the option's
            // DateTime values as they are.
            this.Model.SetValue("FBusinessType", maOptionObject.GetDynamicValue<string>("BusinessType"));
            this.Model.SetValue("FPriorityType", maOptionObject.GetDynamicValue<string>("PriorityType"));
            this.Model.SetValue("FMaterialScopy", maOptionObject.GetDynamicValue<string>("MaterialScopy"));
            this.Model.SetValue("FReserved", maOptionObject.GetDynamicValue<string>("Reserved"));
            this.Model.SetValue("FSubStituted", maOptionObject.GetDynamicValue<string>("SubStituted"));
            this.Model.SetValue("FTransferPolicy", maOptionObject.GetDynamicValue<string>("TransferPolicy"));
            this.Model.SetValue("FRealityStock", maOptionObject.GetDynamicValue<bool>("RealityStock"));
            this.Model.SetValue("FMatchReceive", maOptionObject.GetDynamicValue<bool>("MatchReceive"));
            this.Model.SetValue("FMoSupplyed", maOptionObject.GetDynamicValue<bool>("MoSupplyed"));
            this.Model.SetValue("FPurSupplyed", maOptionObject.GetDynamicValue<bool>("PurSupplyed"));
            this.Model.SetValue("FSubPurSupplyed", maOptionObject.GetDynamicValue<bool>("SubPurSupplyed"));
            this.Model.SetValue("FIsIncludePPBomStk", maOptionObject.GetDynamicValue<bool>("IsIncludePPBomStk"));
            this.Model.SetValue("FExceptPicks", maOptionObject.GetDynamicValue<bool>("ExceptPicks"));
            this.Model.SetValue("FMatchInMoStk", maOptionObject.GetDynamicValue<bool>("MatchInMoStk"));
            this.Model.SetValue("FMatchPurInStk", maOptionObject.GetDynamicValue<bool>("MatchPurInStk"));
            this.Model.SetValue("FMatchSubInStk", maOptionObject.GetDynamicValue<bool>("MatchSubInStk"));
            this.Model.SetValue("FIsIncludeTransStk", maOptionObject.GetDynamicValue<bool>("IsIncludeTransStk"));
            this.Model.SetValue("FExceptTrans", maOptionObject.GetDynamicValue<bool>("ExceptTrans"));
            this.Model.SetValue("FMoExpiredDate", maOptionObject.GetDynamicValue<DateTime>("MoExpiredDate"));
            this.Model.SetValue("FPurExpiredDate", maOptionObject.GetDynamicValue<DateTime>("PurExpiredDate"));
            this.Model.SetValue("FSubReqExpiredDate", maOptionObject.GetDynamicValue<DateTime>("SubReqExpiredDate"));

            DynamicObjectCollection dynamicObjectCollection = maOptionObject["Entity"] as DynamicObjectCollection;
            string entryKey = "FMAStkScope";
            Entity entity = this.View.BusinessInfo.GetEntity(entryKey);
            // The entry is emptied first, so the rows are replaced rather than appended to.
            this.Model.DeleteEntryData(entryKey);
            // Row creation and value setting happen between BeginIniti and EndIniti, and the view
            // is refreshed once at the end with UpdateView.
            this.Model.BeginIniti();
            int rowIndex = 0;
            foreach (DynamicObject item in dynamicObjectCollection)
            {
                this.Model.CreateNewEntryRow("FMAStkScope");
                // rowIndex counts up from 0 in step with the rows created, which holds only
                // because the entry was emptied just above.
                this.Model.SetValue("FStockOrgId", item.GetDynamicValue<long>("StockOrgId_Id"), rowIndex);
                this.Model.SetValue("FStockId", item.GetDynamicValue<long>("StockId_Id"), rowIndex);
                this.Model.SetValue("FSelected", item.GetDynamicValue<bool>("Selected"), rowIndex);
                rowIndex++;
            }
            this.Model.EndIniti();
            this.View.UpdateView("FMAStkScope");
        }

        /// <summary>
        /// 标签选择
        /// </summary>
        /// <param name="e"></param>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // Only FTAB_P reloads the embedded detail list, and these events arrive only because
            // OnInitialize enabled FireSelChanged on FTab.
            switch (e.TabKey)
            {
                case "FTAB_P":
                    TabSelectChangeShowPMPPBom();
                    break;
                case "FTAB_P0":
                    break;
            }
        }

        /// <summary>
        /// 获取选中的单据体 MoEntryIds
        /// </summary>
        /// <returns></returns>
        private List<long> GetSelectEntryMoIds()
        {
            // Returns the MoEntryIds of the rows ticked in Selected, sorted ascending. With no
            // rows it returns an empty list; with rows but none ticked it returns [-1].
            var list = new List<long>();
            DynamicObjectCollection dynamicObjectCollection = this.View.Model.DataObject["Entity"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(dynamicObjectCollection))
            {
                return list;
            }
            foreach (DynamicObject item in dynamicObjectCollection)
            {
                if (item.GetDynamicValue<bool>("Selected"))
                {
                    list.Add(item.GetDynamicValue<long>("MoEntryId"));
                }
            }
            if (list.Count() != 0)
            {
                // Sorting makes the joined string independent of row order, so the same selection
                // always gives the same key for the check in TabSelectChangeShowPMPPBom.
                list.Sort();
            }
            else
            {
                list.Add(-1);//为了过滤出啥数据都看不到
            }
            return list;
        }

        /// <summary>
        /// 标签切换-显示pmppbom
        /// </summary>
        private void TabSelectChangeShowPMPPBom()
        {
            List<long> moIds = GetSelectEntryMoIds();
            // Example: ticked rows with ids 12 and 5 give "5,12"; no ticked rows give "-1".
            var selectedMoIds = string.Join(",", moIds);
            // 选择的内容不变, 不重新加载
            if (lastlySelectedMoIds.Length != 0 && lastlySelectedMoIds.ToString() == selectedMoIds)
            {
                return;
            }
            // The key is stored before the list is shown, so the next switch with the same
            // selection returns early.
            lastlySelectedMoIds.Clear().Append(selectedMoIds);
            ShowPMPPBomList(moIds);
        }

        /// <summary>
        /// 显示pmppbom
        /// </summary>
        private void ShowPMPPBomList(List<long> moIds = null)
        {
            // pageId starts as a new GUID, so on the first call GetView finds nothing and the list
            // is opened inside the panel. Later calls refresh that same embedded view.
            var view = this.View.GetView(pageId);
            if (view == null)
            {
                //通过子页面方式打开穿透表
                #region 打开页面

                //页面唯一标示
                pageId = SequentialGuid.NewGuid().ToString();
                //要打开组件
                ListShowParameter para = new ListShowParameter();
                //齐套明细
                para.FormId = "PRD_MATCHDETAIL";
                //生产订单日志权限 6e44119a58cb4a8e86f6c385e14a17ad
                para.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
                //通过组件中控件标示设置打开位置
                para.OpenStyle.ShowType = ShowType.InContainer;
                // FPPBomEntryPanel is the container on this form that hosts the embedded list.
                para.OpenStyle.TagetKey = "FPPBomEntryPanel";

                para.PageId = pageId;
                para.MultiSelect = false;  //单选
                //无界面过滤方式
                para.CustomComplexParams.Add("filter", $" FID={ this.Model.DataObject["Id"]} ");
                // moIds can be null here, meaning no order filter; the embedded list reads both
                // the filter and filterMoIds.
                para.CustomComplexParams.Add("filterMoIds", moIds);

                para.CustomComplexParams.Add(FormConst.ShowFilterRow, true);

                para.IsShowQuickFilter = false;
                //打开组件
                this.View.ShowForm(para);
                #endregion
            }
            else
            {
                //刷新pmppbomMatchDetail组件数据
                //无界面过滤方式
                view.OpenParameter.SetCustomParameter("filter", $" FID={ this.Model.DataObject["Id"]} ");
                // Both parameters are reset before Refresh, so the embedded list filters by the
                // current bill id and the new selection.
                view.OpenParameter.SetCustomParameter("filterMoIds", moIds);
                //调用组件pmppbomMatchDetail刷新方法
                view.InvokeFormOperation("Refresh");
                // The embedded view's pending Refresh is passed back through this view so it
                // reaches the client.
                this.View.SendDynamicFormAction(view);
            }
        }

        private void ShowTemplateBillEdit(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e, string formId)
        {
            // Opens the template form in a new tab as a child of this page; the click arguments
            // are not used.
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            para.OpenStyle.ShowType = ShowType.NewTabPage;
            para.FormId = formId;
            para.ParentPageId = View.PageId;
            this.View.ShowForm(para);
        }

        private void ShowTemplateBillList()
        {
            // 使用普通业务对象
            ListSelBillShowParameter formParameter = new ListSelBillShowParameter();
            // Lists templates of the current production organization for a single pick; approved
            // and in-use templates are shown.
            formParameter.FormId = "PRD_MaTemplate";
            formParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad"; // 生产订单日志权限
            formParameter.OpenStyle.ShowType = ShowType.NewTabPage;
            formParameter.ParentPageId = View.PageId;
            formParameter.MultiSelect = false;

            formParameter.IsShowApproved = true;
            formParameter.IsShowUsed = true;

            formParameter.ListFilterParameter = new ListRegularFilterParameter()
            {
                Filter = "FUSEORGID=" + this.Model.GetValue<long>("FPrdOrgId") + " "
            };

            this.View.ShowForm(formParameter, (Action<FormResult>)delegate (FormResult t)
            {
                // Only a returned row collection counts as a pick; closing the list without one
                // drops through to InitData.
                if (t != null && t.ReturnData != null && t.ReturnData is ListSelectedRowCollection)
                {
                    // The first selected row's key loads the full template, which is then copied
                    // in the same way as in AfterCreateNewData.
                    string primaryKeyValue = ((ListSelectedRowCollection)t.ReturnData).First().PrimaryKeyValue;
                    FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_MaTemplate");
                    DynamicObject[] dataobjects = BusinessDataServiceHelper.Load(this.Context, new string[] { primaryKeyValue }, meta.BusinessInfo.GetDynamicObjectType());
                    if (!ListUtils.IsEmpty(dataobjects))
                    {
                        DynamicObject dataobject = dataobjects.First();
                        this.Model.DataObject.CopyAllPropertyValues(dataobject, GetFieldValueCallback);

                        // 库存方案
                        DynamicObjectCollection dataEntities = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MASTKScope");
                        dataEntities.FromDataSource(dataobject.GetDynamicValue<DynamicObjectCollection>("LKScopeEntity"), true);
                    }
                }
                else
                {
                    InitData();
                }
                // Refreshes the whole view after either path, so both the copied header and the
                // stock rows appear.
                this.View.UpdateView();
            });
        }

        /// <summary>
        /// 复制模板属性值回调
        /// </summary>
        private object GetFieldValueCallback(GetFieldValueCallbackParam param)
        {
            // The target property's name is checked against ignorePropertyOnCopy, and IsCancel is
            // set when it matches.
            string fieldKey = ((DynamicMetadata)param.TargetProperty).Name;
            if (ignorePropertyOnCopy.Contains(fieldKey))
            {
                param.IsCancel = true;
            }
            // The value comes from the source entity's property; when the source property or
            // entity is missing, null is returned.
            if ((object)param.SourceProperty != null && (object)param.SourceDataEntity != null)
            {
                return param.SourceProperty.GetValue(param.SourceDataEntity);
            }

            return null;
        }

        /// <summary>
        /// 操作前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Operation names are compared in upper case against the keys below.
            switch (e.Operation.FormOperation.Operation.ToString().ToUpper())
            {
                case "ANALYSE":
                    // Cancelling stops the standard Analyse operation; the analysis is run by the
                    // code below instead.
                    e.Cancel = true;

                    // In edit status nothing runs, and the operation stays cancelled.
                    if (this.View.OpenParameter.Status == OperationStatus.EDIT)
                    {
                        return;
                    }
                    // Unsaved changes block the analysis, because it works on
                    // this.Model.DataObject, which must match the saved bill.
                    if (this.View.Model.DataChanged)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "015078000002343", SubSystemType.MFG));
                        return;
                    }
                    var operateResult = new OperationResult();
                    // IsSync and MatchRoundMode are read from the form's parameter data,
                    // defaulting to false and "2".
                    var isSync = this.Model.ParameterData.GetDynamicObjectItemValue<bool>("IsSync", false);
                    var threadOption = Kingdee.BOS.Orm.OperateOption.Create();
                    var matchRoundMode = this.Model.ParameterData.GetDynamicObjectItemValue<string>("MatchRoundMode", "2"); // 默认采用"上界"
                    threadOption.SetVariableValue("MatchRoundMode", matchRoundMode);
                    // 同步处理齐套分析
                    if (isSync)
                    {
                        // On the synchronous path a new TaskId is made here, the service runs
                        // within this request, and the result is handled at once.
                        threadOption.SetVariableValue("TaskId", Guid.NewGuid().ToString());
                        IxbeNo.MFG.ServiceHelper.PRD.PrepareMtrlServiceHelper.AsyncMatchAnalyse(this.Context, this.Model.DataObject, operateResult, threadOption);
                        DealResult(operateResult);
                    }
                    else
                    {
                        // 异步处理齐套分析
                        // 齐套分析不会出现下推服务直接打开相应的方案界面的情况, 此处没有必要使用TaskProxyItem, 报错是sessionId不存在, 更核心的是没有必要讲界面打开结果传出来
                        var analysisOption =  new PrepareAnalysisOption
                        {
                            PrepareMtrlData = this.Model.DataObject,
                            ClassName = "IxbeNo.MFG.PRD.App.Core.PrepareMtrlService,IxbeNo.MFG.PRD.App.Core",
                            MethodName = "AsyncMatchAnalyse",
                            Title = Kingdee.BOS.Resource.ResManager.LoadKDString("齐套分析", "015078000039584", Kingdee.BOS.Resource.SubSystemType.MFG),
                            Result = operateResult,
                            ExtendOption = threadOption,
                            CallBack = r =>
                            {
                                // The callback may run after the form has closed, so the result is
                                // shown only while View is still there.
                                if (this.View != null)
                                {
                                    DealResult(operateResult);
                                }
                            },
                        };
                        // On the asynchronous path the class and method names in analysisOption
                        // choose the server method to run, and CallBack handles the shared
                        // operateResult.
                        PrepareMtrlAsyncAnalysiser.MatchAnalyse(this.View, analysisOption);
                    }
                    break;
                // The two push cases do not set e.Cancel, unlike Analyse; each starts its own
                // server task.
                case "PUSHPICK":
                    //服务端引用了前端方法时就这样反向调用 生产领料单
                    BuildPickBills();
                    break;
                case "PUSHTRANSFER":
                    //服务端引用了前端方法时就这样反向调用
                    BuildTransBills();
                    break;
            }
        }

        /// <summary>
        /// 齐套分析结果处理
        /// </summary>
        private void DealResult(IOperationResult result)
        {
            // On failure the batch tips form is shown and the view refreshes when it closes; on
            // success a message is shown and the view refreshes at once.
            if (!result.IsSuccess)
            {
                this.View.ShowOperateResult(result.OperateResult, (Action<FormResult>)delegate
                {
                    this.View.Refresh();
                }, "BOS_BatchTips");

            }
            else
            {
                this.View.ShowMessage(ResManager.LoadKDString("分析成功", "015078000018914", SubSystemType.MFG));
                this.View.Refresh();
            }
            // The result is stored as a custom parameter before the Analyse custom event is
            // raised, so listeners can read it under AnalyseResult.
            this.View.OpenParameter.SetCustomParameter("AnalyseResult", result);
            this.View.CustomEvents("Analyse", "Analyse", "AnalyseResult"); // 齐套分析完成后，需要重新计算缺料数（会调活动任务进程处理)
        }

        /// <summary>
        /// 分录单击事件
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>
        /// 可以捕获单据体按钮事件,然后进行逻辑处理
        /// </remarks>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // A click on the order number cell opens the production order named by that row's
            // MoId.
            switch (e.FieldKey.ToUpper())
            {
                case "FMOBILLNO":
                    this.View.ShowBillFormByNumber(e.Row, "ENTITY", "MoId", "PRD_MO");
                    break;
            }
        }

        /// <summary>
        /// 构造领料单
        /// </summary>
        public void BuildPickBills()
        {
            // The TaskId from the TaskProxyItem is put in the option so the server method reports
            // progress under the same task that the loading form watches.
            TaskProxyItem item = new TaskProxyItem();
            OperateOption option = OperateOption.Create();
            IOperationResult result = new OperationResult();
            option.SetVariableValue("TaskId", item.TaskId);

            //获取用户选项
            string pushBillType = this.Model.ParameterData.GetDynamicObjectItemValue<string>("PushBillType", "0");
            // The user's PushBillType is passed to the server and read back in the callback; "1"
            // opens the pushed bills, and any other value only shows a message.
            option.SetVariableValue("PushBillType", pushBillType);
            // The server method PushPickMtrl receives these four values in this order: context,
            // bill data, result, option.
            item.Parameters = new List<object>
                {
                    this.Context,
                    this.Model.DataObject,
                    result,
                    option
                }.ToArray();
            item.ClassName = "IxbeNo.MFG.PRD.App.Core.PrepareMtrlService,IxbeNo.MFG.PRD.App.Core";
            item.MethodName = "PushPickMtrl";
            item.ProgressQueryInterval = 1;
            item.Title = Kingdee.BOS.Resource.ResManager.LoadKDString("正在下推生产领料单", "015078000038956", SubSystemType.MFG);

            // The callback checks the shared result object filled by the server method rather than
            // its own argument r.
            FormUtils.ShowLoadingForm(this.View, item, null, true, (Action<IOperationResult>)delegate (IOperationResult r)
            {
                if (result.IsSuccess)
                {
                    if ("1".EqualsIgnoreCase(option.GetVariableValue<string>("PushBillType", "0"))) // 打开列表
                    {
                        // A FuncResult that is not a List<DynamicObject>, or is empty, opens
                        // nothing and shows no message.
                        List<DynamicObject> objs = result.FuncResult as List<DynamicObject>;
                        if (!ListUtils.IsEmpty(objs))
                        {
                            // 打开相应界面
                            ShowPickBills(objs);
                        }
                    }
                    else
                    {
                        this.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("下推成功", "015078000038957", SubSystemType.MFG));
                    }

                }
                else
                {
                    this.View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
                }
            });
        }

        public void ShowPickBills(List<DynamicObject> pickBills)
        {
            var convertResult = new BillShowParameter();
            convertResult.ParentPageId = View.PageId;
            // 为了保证参数控制下“允许关闭单据”参数的有效性，不同弹出方式
            if (pickBills.Count == 1)
            {
                // A single bill opens as a new pushed bill; its data is handed over in the session
                // under ConverOneResult, which the custom parameter names.
                convertResult.Status = OperationStatus.ADDNEW;
                convertResult.CreateFrom = CreateFrom.Push;

                string _ConvertSessionKey = "_ConvertSessionKey";
                string ConverOneResult = "ConverOneResult";
                convertResult.CustomParams.Add(_ConvertSessionKey, ConverOneResult);
                View.Session[ConverOneResult] = pickBills[0];
                convertResult.FormId = "PRD_PickMtrl";
            }
            else if (pickBills.Count > 1)
            {
                // Several bills go to the conversion result form, which reads the array from the
                // session key ConvertResults and shows them as PRD_PickMtrl.
                convertResult.FormId = "BOS_ConvertResultForm";
                string convertResultDictKey = "ConvertResults";
                View.Session[convertResultDictKey] = pickBills.ToArray();
                convertResult.CustomParams.Add("_ConvertResultFormId", "PRD_PickMtrl");
            }
            else
            {
                // An empty list opens nothing.
                return;
            }
            // Both cases open in a new tab of the main window.
            convertResult.OpenStyle.ShowType = ShowType.MainNewTabPage;

            View.ShowForm(convertResult);
        }

        /// <summary>
        /// 构造直接调拨单
        /// </summary>
        public void BuildTransBills()
        {
            // Follows the same steps as BuildPickBills, but calls PushTransferDirect and shows
            // direct transfer bills.
            TaskProxyItem item = new TaskProxyItem();
            OperateOption option = OperateOption.Create();
            IOperationResult result = new OperationResult();
            option.SetVariableValue("TaskId", item.TaskId);

            //获取用户选项
            string pushBillType = this.Model.ParameterData.GetDynamicObjectItemValue<string>("PushBillType", "0");
            option.SetVariableValue("PushBillType", pushBillType);
            item.Parameters = new List<object>
                {
                    this.Context,
                    this.Model.DataObject,
                    result,
                    option
                }.ToArray();
            item.ClassName = "IxbeNo.MFG.PRD.App.Core.PrepareMtrlService,IxbeNo.MFG.PRD.App.Core";
            item.MethodName = "PushTransferDirect";
            item.ProgressQueryInterval = 1;
            item.Title = Kingdee.BOS.Resource.ResManager.LoadKDString("正在下推直接调拨单", "015078000038958", SubSystemType.MFG);

            FormUtils.ShowLoadingForm(this.View, item, null, true, (Action<IOperationResult>)delegate (IOperationResult r)
            {
                // As with pick bills, success is read from the shared result, and PushBillType "1"
                // opens the pushed bills.
                if (result.IsSuccess)
                {
                    if ("1".EqualsIgnoreCase(option.GetVariableValue<string>("PushBillType", "0"))) // 打开列表
                    {
                        List<DynamicObject> objs = result.FuncResult as List<DynamicObject>;
                        if (!ListUtils.IsEmpty(objs))
                        {
                            // 打开相应界面
                            ShowTransBills(objs);
                        }
                    }
                    else
                    {
                        this.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("下推成功", "015078000038957", SubSystemType.MFG));
                    }

                }
                else
                {
                    this.View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
                }
            });
        }

        public void ShowTransBills(List<DynamicObject> transBills)
        {
            // Same one-versus-many handling as ShowPickBills, with STK_TransferDirect as the
            // target form.
            var convertResult = new BillShowParameter();
            convertResult.ParentPageId = View.PageId;
            // 为了保证参数控制下“允许关闭单据”参数的有效性，不同弹出方式
            if (transBills.Count == 1)
            {
                convertResult.Status = OperationStatus.ADDNEW;
                convertResult.CreateFrom = CreateFrom.Push;

                string _ConvertSessionKey = "_ConvertSessionKey";
                string ConverOneResult = "ConverOneResult";
                convertResult.CustomParams.Add(_ConvertSessionKey, ConverOneResult);
                View.Session[ConverOneResult] = transBills[0];
                convertResult.FormId = "STK_TransferDirect";
            }
            else if (transBills.Count > 1)
            {
                convertResult.FormId = "BOS_ConvertResultForm";
                string convertResultDictKey = "ConvertResults";
                View.Session[convertResultDictKey] = transBills.ToArray();
                convertResult.CustomParams.Add("_ConvertResultFormId", "STK_TransferDirect");
            }
            else
            {
                return;
            }
            convertResult.OpenStyle.ShowType = ShowType.MainNewTabPage;

            View.ShowForm(convertResult);
        }

        /// <summary>
        /// 加载仓库
        /// </summary>
        private void LoadStockSolution()
        {
            var orgIds = new List<long>();
            // The production organization's stocks fill the entry; the same service call is made
            // in AppendStockEntry.
            var prdOrgId = this.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id");
            orgIds.Add(prdOrgId);

            // 获取生产仓库常用组织
            var result = MFGServiceHelper.GetStockInfosByBizOrgRel(this.Context, prdOrgId, 102);
            // With no stocks returned the entry is left untouched.
            if (result == null || result.Count() <= 0)
            {
                return;
            }

            string entryKey = "FMAStkScope";
            Entity entity = this.View.BusinessInfo.GetEntity(entryKey);

            // 方案仓库信息为空时, 才赋值(非修改情况下的)
            this.Model.ClearNoDataRow();

            // Rows remaining after ClearNoDataRow mean a scope already exists, and it is kept.
            if (this.Model.GetEntryRowCount(entryKey) > 0)
            {
                return;
            }

            // Tracks stock ids already added, so a stock returned twice yields one row.
            var newStock = new HashSet<long>();
            foreach (var item in result)
            {
                var stockUseOrgId = item.GetDynamicObjectItemValue<long>("UseOrgId_Id");
                var stockId = item.GetDynamicObjectItemValue<long>("Id");
                var allowMRPPlan = item.GetDynamicObjectItemValue<long>("AllowMrpPlan") == 1;
                var stockProp = item["StockProperty"].ConvertTo<string>(null); //仓库属性（0存储班 1工位货架 2虚仓）
                if (!newStock.Contains(stockId))
                {
                    int rowIndex = 0;
                    this.Model.CreateNewEntryRow(entryKey);
                    // The row index is read after creation, and the values are written straight to
                    // that row's data object, bypassing SetValue.
                    rowIndex = this.Model.GetEntryCurrentRowIndex(entryKey);
                    DynamicObject dataObject = this.Model.GetEntityDataObject(entity, rowIndex);
                    dataObject["StockOrgId_Id"] = stockUseOrgId;
                    dataObject["StockId_Id"] = stockId;
                    // A stock starts selected only when it allows MRP planning, is used by the
                    // production organization itself, and its property is not "2". Example:
                    // AllowMrpPlan 1, same organization and property "0" gives selected; the same
                    // stock with property "2" gives not selected.
                    dataObject["Selected"] = allowMRPPlan && stockUseOrgId == prdOrgId && stockProp != "2";
                    newStock.Add(stockId);
                }

            }
            {
                DynamicObjectCollection dataEntities = this.Model.GetEntityDataObject(entity);
                // The ids were written straight to the data objects, so the referenced stock and
                // organization objects are loaded here for display.
                DBServiceHelper.LoadReferenceObject(this.Context, dataEntities.ToArray(), entity.DynamicObjectType, false);
            }
        }

        /// <summary>
        /// 日期计算方法
        /// </summary>
        /// <param name="raiseEventSource"></param>
        /// <param name="row"></param>
        private void CalcDateWithCalendar(DynamicObject raiseEventSource, object row)
        {
            // The date service is built once, on the first change, and reused for the life of this
            // plugin instance.
            if (this.workCalendarCalcService == null)
            {
                workCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(Context, new DateCalcByCalendarExpr
                {
                    DstDateFieldKey = "FPlanFinishDate",
                    SrcDateFieldKey = "FPlanStartDate",
                    IsForwardCalc = true,
                    CalRefIdFieldKey = "FPrdOrgId",
                    CalRefIdFieldType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.BillOrgLayer,
                    MainOrgFieldKey = "FPrdOrgId",
                    MaterialFieldKey = "FMaterialId",
                    BaseQtyFieldKey = "FBaseUnitQty"
                });
            }
            // Runs on the FEntity row that raised the rule and computes FPlanFinishDate forward
            // from FPlanStartDate, using the calendar of FPrdOrgId, the material and the base-unit
            // quantity.
            FormBusinessServiceUtil.InvokeService(View, raiseEventSource, workCalendarCalcService, "FEntity", raiseEventSource, -1);
        }

        /// <summary>
        /// 显示预留单列表
        /// </summary>
        /// <param name="e"></param>
        private void ShowMoReserve(BarItemClickEventArgs e)
        {
            //是否启用了预留参数
            var isEnableReserve = MFGServiceHelper.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "IsEnableReserve", false);
            // The check uses the planning parameter IsEnableReserve, which defaults to false, so a
            // missing setting also blocks reservation and cancels the click.
            if (!isEnableReserve)
            {
                this.View.ShowErrMessage("计划管理参数未启用预留，无法使用预留创建");
                e.Cancel = true;
                return;
            }
            //判断分录数据
            DynamicObjectCollection dataEntitys = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            // An empty order entry cancels the click with a message.
            if (ListUtils.IsEmpty(dataEntitys))
            {
                this.View.ShowMessage("生产订单明细表体无数据");
                e.Cancel = true;
                return;
            }//筛选条件
            // Every row's MoEntryId is sent, whether or not it is ticked, and duplicates are
            // removed when the parameter is added.
            var ids = dataEntitys.Select(s => s.GetDynamicValue<long>("MoEntryId")).ToList();
            #region 打开窗体
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.OpenStyle.ShowType = ShowType.NewTabPage;
            parameter.FormId = "PRD_REQORDERRESERVE";
            // The reserve form reads the order entry ids under the MOENTRYIDS key.
            parameter.CustomComplexParams.Add("MOENTRYIDS", ids.Distinct().ToList()); //生产订单内码
            parameter.CustomComplexParams.Add("SourceFormId", "PRD_MatchAnalyseBill");//手工创建预留维度，区分正向预留维度
            parameter.ParentPageId = this.View.PageId;
            this.View.ShowForm(parameter);
            #endregion
        }

        /// <summary>
        /// 增加可能增加的新仓库
        /// </summary>
        private void AppendStockEntry()
        {
            // Unlike LoadStockSolution, this appends to an existing scope: only stocks not yet in
            // the entry are added, and existing rows are kept.
            var prdOrgId = this.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id");

            // 获取生产仓库常用组织
            var result = MFGServiceHelper.GetStockInfosByBizOrgRel(this.Context, prdOrgId, 102);
            if (result == null || result.Count() <= 0)
            {
                return;
            }

            string entryKey = "FMAStkScope";
            Entity entity = this.View.BusinessInfo.GetEntity(entryKey);

            // Holds the stock ids already in the entry, and also catches stocks repeated in the
            // service result.
            var currentStocks = new HashSet<long>();
            DynamicObjectCollection dataEntities = this.Model.GetEntityDataObject(entity);
            if (!ListUtils.IsEmpty(dataEntities))
            {
                foreach (var item in dataEntities)
                {
                    var stockId = item.GetDynamicValue<long>("StockId_Id");
                    currentStocks.Add(stockId);
                }
            }

            {
                // Stocks already present are filtered out before any row is created.
                var waiting = result.Where(x => !currentStocks.Contains(x.GetDynamicValue<long>("Id"))).ToList();
                // index starts at the last existing row, so each new row is addressed as index +
                // 1. Example: 3 existing rows start index at 2, and the first new stock goes to
                // row 3.
                var index = this.Model.GetEntryRowCount(entryKey) - 1;
                foreach (var item in waiting)
                {
                    var stockUseOrgId = item.GetDynamicObjectItemValue<long>("UseOrgId_Id");
                    var stockId = item.GetDynamicObjectItemValue<long>("Id");
                    // HashSet.Add returns false for a stock id already seen, so a repeated stock
                    // in the result adds no second row.
                    if (!currentStocks.Add(stockId))
                    {
                        continue;
                    }
                    // New rows get only the organization and stock; Selected is not set, unlike
                    // the rows built in LoadStockSolution.
                    this.Model.CreateNewEntryRow(entryKey);
                    index++;
                    this.Model.SetValue("FStockOrgId", stockUseOrgId, index);
                    this.Model.SetValue("FStockId", stockId, index);
                }
            }
        }

        /// <summary>
        /// 齐套分析模板需要忽略字段
        /// </summary>
        private List<string> ignorePropertyOnCopy = new List<string>()
        {
            "PrdOrgId",
            "PrdOrgId_Id",
            "BillType",
            "BillType_Id",
            "Date",
            "CreatorId",
            "ModifierId",
            "ApproverId",
            "ForbidderId",
            "CreatorId_Id",
            "ModifierId_Id",
            "ApproverId_Id",
            "ForbidderId_Id",
            "CreateDate",
            "ModifyDate",
            "ApproveDate",
            "ForbidDate",
            "ForbidStatus",
            "DocumentStatus",
        };

        /// <summary>
        /// 嵌入齐套明细页面标识
        /// </summary>
        private string pageId = Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString();
        /// <summary>
        /// 上次选中的生产订单分录内码
        /// </summary>
        private StringBuilder lastlySelectedMoIds = new StringBuilder();
    }
}
