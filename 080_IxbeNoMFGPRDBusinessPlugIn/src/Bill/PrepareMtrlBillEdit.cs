/*
 * Runs the material-preparation bill's form. Each work-order row in FEntity expands into
 * demand-detail rows: normal rows load the work order's saved PPBOM by MoEntryId, and manually
 * added rows get a PPBOM simulated from a virtual work order. The added rows are tagged so that
 * unchecking or editing the source row deletes exactly those rows. Header rules keep the paired
 * supply and match flags consistent, and a business-type change empties the work-order,
 * demand-detail and lack entries. Analyse is refused on unsaved bills and can run in the
 * background. Push and downstream tracking go through PPBOM conversions, with replace relations
 * that point back to this bill.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    /// <summary>
    /// Form plug-in for the preparation bill. Every handler casts Model.DataObject to
    /// PrepareMtrlBillView, so the bill's data object must be of that view type or the casts throw.
    /// </summary>
    [System.ComponentModel.Description("生产备料单单据插件")]
    public class PrepareMtrlBillEdit : BaseControlEdit
    {
        /// <summary>
        /// 齐套数的字段跟齐套数的关键字匹配
        /// </summary>
        private List<string> supply = new List<string>() { "FMoSupplyed", "FPurSupplyed", "FSubPurSupplyed" };
        /// <summary>
        /// Paired with supply by index: FMatchInMoStk goes with FMoSupplyed, FMatchPurInStk with
        /// FPurSupplyed and FMatchSubInStk with FSubPurSupplyed. Both rules in OnInitialize look
        /// the partner up with IndexOf, so reordering either list would pair the wrong flags.
        /// </summary>
        private List<string> match = new List<string>() { "FMatchInMoStk", "FMatchPurInStk", "FMatchSubInStk" };

        /// <summary>
        /// Gives the base class the demand-detail entry key instead of FEntity, so the base class
        /// works with demand-detail rows wherever it uses this key.
        /// </summary>
        protected override string PushEnityKey
        {
            get
            {
                return "FPrepareMatrlPPbomlEntity";
            }
        }

        /// <summary>
        /// Handles push and downstream lookup. The conversions defined from PRD_PPBOM are fetched
        /// instead of those defined from this bill, and the PPBOM-change, feed, return and
        /// return-QC targets are dropped. The rest are appended to e.Bills, and each remaining
        /// target gets a replace relation. Through that relation the PPBOM entries listed on this
        /// bill count as the source and this bill's number counts as the target.
        /// </summary>
        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            
            if (e.ConvertOperation == FormOperationEnum.Push ||
                e.ConvertOperation == FormOperationEnum.Targets)
            {
                // e.Bills may be null or not a List; in that case an empty list is used so the
                // append below still works.
                List<ConvertBillElement> listFormNames = e.Bills as List<ConvertBillElement>;
                if (listFormNames == null)
                {
                    listFormNames = new List<ConvertBillElement>();
                }

                //下推生产领料单正常领料+补料
                var convertListFormNames = ConvertServiceHelper.GetConvertBills(Context, e.ConvertOperation, "PRD_PPBOM", true);
                // Each lookup takes at most the first conversion with that form ID. When none
                // exists, FirstOrDefault yields null and List.Remove(null) removes nothing, so an
                // absent target is harmless.
                var convertPM = convertListFormNames.Where(element => element.FormID.Equals("PRD_PPBOMChange")).ToList().FirstOrDefault(); 
                convertListFormNames.Remove(convertPM);
                var convertFM = convertListFormNames.Where(element => element.FormID.Equals("PRD_FeedMtrl")).ToList().FirstOrDefault();
                convertListFormNames.Remove(convertFM);
                var convertRM = convertListFormNames.Where(element => element.FormID.Equals("PRD_ReturnMtrl")).ToList().FirstOrDefault();
                convertListFormNames.Remove(convertRM);

                var convertRQ = convertListFormNames.Where(element => element.FormID.Equals("QM_ReturnMtrAppQc")).ToList().FirstOrDefault();
                convertListFormNames.Remove(convertRQ);
                // Surviving conversions are appended after anything already in e.Bills, not
                // merged, so a target already present would appear twice.
                listFormNames.AddRange(convertListFormNames);
 

                if (convertListFormNames == null)
                {
                    return;
                }

                //记录生产备料单的选中行
                List<long> tragetLinkId = new List<long>();
                e.SelectedRows.ToList().ForEach(k => tragetLinkId.Add(Convert.ToInt64(k.PrimaryKeyValue)));
                tragetLinkId = tragetLinkId.Distinct().ToList();

                //记录需求子项的Id
                var dataView = (PrepareMtrlBillView)Model.DataObject;
                // Takes the PPBomEntryId of every demand-detail row, selected or not, in entry
                // order and without removing duplicates.
                List<long> sourceLinkId = dataView.PrepareMatrlPPbomlEntityList.Select(o => o.PPBomEntryId).ToList();

                List<string> tragetLinkIdBillNo = new List<string>();
                // The target side is always just this bill's number. Example: rows with
                // PPBomEntryId 101 and 102 on a bill numbered N give each target form the sources
                // ["101","102"] and the target ["N"].
                tragetLinkIdBillNo.Add(dataView.BillNo);

                convertListFormNames.ForEach(o =>
                {
                    // One relation is registered per remaining target form ID, and each uses the
                    // same source and target lists.
                    e.AddReplaceRelation("PRD_PPBOM", o.FormID, sourceLinkId.Select(k => k.ToString()).ToList(), tragetLinkIdBillNo.Select(k => k.ToString()).ToList());
                });

                e.Bills = listFormNames;
            }
        }

        /// <summary>
        /// Forces a specific conversion rule for two targets, comparing form and rule IDs
        /// case-insensitively: the pick-material target gets the preparation-bill rule and the
        /// direct-transfer target gets the _PM rule. If the wanted ID is not among e.Rules,
        /// FirstOrDefault sets e.Rule to null. Other targets keep whatever the base chose.
        /// </summary>
        public override void OnGetConvertRule(GetConvertRuleEventArgs e)
        {
            base.OnGetConvertRule(e);
            if (e.TargetFormId.ToUpper() == "PRD_PICKMTRL")
            {
                e.Rule = (e.Rules as List<ConvertRuleElement>).FirstOrDefault(o => o.Id.ToUpper() == "PRD_PPBOM2PICKMTRL_PREPAREMTRL");
            }
            else if (e.TargetFormId.ToUpper() == "STK_TRANSFERDIRECT")
            {
                e.Rule = (e.Rules as List<ConvertRuleElement>).FirstOrDefault(o => o.Id.ToUpper() == "PRD_PPBOM-STK_TRANSFERDIRECT_PM");
            }
        }

        /// <summary>
        /// Only downstream lookups that target the pick-material form are rewritten. The target
        /// link IDs of the first replace relation for that form, the bill number registered in
        /// OnShowConvertOpForm, go to GetReplacedTrackResultFORPM together with the current track
        /// tree, tagged as PRD_PREPAREMTRL.
        /// </summary>
        public override void OnShowTrackResult(ShowTrackResultEventArgs e)
        {
            base.OnShowTrackResult(e);
            //BillNode 是下游单据的数据结构
            switch (e.TrackOperation)
            {
                case FormOperationEnum.Targets:
                    if (StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_PickMtrl"))
                    {
                        BillNode billNode = e.TrackResult as BillNode;

                        var targetLinkId = e.ReplaceRelations.Where(
                            o => StringUtils.EqualsIgnoreCase(o.TargetFormId, e.TargetFormKey))
                            .FirstOrDefault().TargetLinkId.Select(o => o).ToList();
                        e.TrackResult = GetReplacedTrackResultFORPM(billNode, targetLinkId, "PRD_PREPAREMTRL", e.TargetFormKey);
                    }
                    break;
            }
        }

        //重写BeforeF7Select，设置是否允许多选
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                // FOrderBomId holds one BOM id per row, read later as a single long in
                // DoExpandForBomOrMtrlChanged, so its lookup must return a single choice.
                case "FOrderBomId":
                    {
                        //设置物料清单F7禁止多选操作
                        e.DynamicFormShowParameter.MultiSelect = false;
                        break;
                    }
            }
        }

       /// <summary>
       /// Caps the match quantity on an FEntity row at that row's FQty minus FStockReadyQty, and
       /// missing values read as 0. Example: quantity 100 and ready 30 allow 70, while 80 is
       /// cancelled with a notice. A value equal to the limit is accepted.
       /// </summary>
       public override void BeforeUpdateValue(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            if (e.Key == "FMatchQty")
            {
                if (Convert.ToDecimal(e.Value) > (MFGBillUtil.GetValue<decimal>(this.Model, "FQty", e.Row, 0, "FEntity") - MFGBillUtil.GetValue<decimal>(this.Model, "FStockReadyQty", e.Row, 0, "FEntity")))
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("输入的齐套数不能大于生产订单未备料数!", "015078000003346",SubSystemType.MFG,new object[0]),MessageBoxType.Notice);
                }
            }
        }

        /// <summary>
        /// Dispatches field changes. Only the keys listed below do anything here; all other changes
        /// only run the base handler.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Key)
            {
                // A change of material scope recolors the demand-detail rows but passes false, so
                // the grid is not forced to refresh its data.
                case "FMaterialScopy":
                    {
                        BatchSetColor(false);
                        break;
                    }
                case "FMoSelected":
                    {
                        // RowType 1 marks rows created manually in AfterCreateNewEntryRow. Such
                        // rows have no saved PPBOM, so checking one simulates an expansion and
                        // unchecking deletes the rows tagged with its ManualRowId. Other rows load
                        // or drop the real PPBOM rows by MoEntryId.
                        if (this.Model.GetValue("FRowType", e.Row).ConvertTo<int>(0) == 1)
                        {
                            if (e.NewValue.ConvertTo<bool>(false))
                            {
                                DoExpand(e);
                            }
                            else
                            {
                                var reqEntryId = this.Model.GetValue("FManualRowId", e.Row).ToString();
                                ClearRelatePPBomEntryRow(reqEntryId);
                            }
                        }
                        else
                        {
                            RefreshPPBomEntityDetail(e.Row, e.NewValue.ConvertTo<bool>(false));
                        }
                        break;
                    }
                case "FMaterialId":
                    {
                        // Row -1 reads the header's production org. The material's master and
                        // user-org IDs are resolved, and the first element is used to look up that
                        // org's default work-order BOM, which replaces the row's FOrderBomId.
                        var prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0L);
                        var materialIds = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, e.NewValue.ConvertTo<long>(0));
                        var oldValue = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialIds[0], prdOrgId, 0, Enu_BOMUse.FMO);
                        this.Model.SetValue("FOrderBomId", oldValue, e.Row);
                        break;
                    }
                case "FBaseUnitQty":
                case "FPlanStartDate":
                case "FPlanFinishDate":
                    {
                        // A quantity or date change affects the simulated expansion only for
                        // manual rows. DoExpand removes their previous demand-detail rows first,
                        // so a re-expansion does not add duplicates.
                        if (this.Model.GetValue("FRowType", e.Row).ConvertTo<int>(0) == 1)
                        {
                            DoExpand(e);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Any change to FBusinessType empties the work-order, demand-detail and lack entries
            // through EmptyBillEntryData, so rows built under one business type never remain under
            // another.
            View.RuleContainer.AddPluginRule<PrepareMtrlBillView>("FBillHead", RaiseEventType.DynamicAndStatic,
                EmptyBillEntryData, "FBusinessType");
            // Without this, TabItemSelectedChange would not be raised and switching tabs would not
            // move the demand-detail focus.
            View.GetControl<TabControl>("FTab").SetFireSelChanged(true);
            View.GetControl<EntryGrid>("FEntity").SimplizationAllColumns();
            // Fires when any match flag changes and walks all three pairs. Every checked match
            // flag turns its paired supply flag on. Example: checking FMatchSubInStk sets
            // FSubPurSupplyed.
            View.RuleContainer.AddPluginRule<PrepareMtrlBillView>("FBillHead", RaiseEventType.DynamicAndStatic, delegate (PrepareMtrlBillView dataView)
            {
                supply.ForEach(delegate (string x)
                {
                    bool flagValue; //勾选了供应类型
                    flagValue = Model.GetValue(match[supply.IndexOf(x)]).ConvertTo<bool>(false);
                    if (flagValue)
                    {
                        Model.SetValue(x, true);
                    }
                });
            }, match.ToArray());

            // The reverse rule fires on any supply flag change: every cleared supply flag also
            // clears its match flag. Together the two rules keep a match flag from staying checked
            // while its supply flag is clear.
            View.RuleContainer.AddPluginRule<PrepareMtrlBillView>("FBillHead", RaiseEventType.DynamicAndStatic, delegate (PrepareMtrlBillView dataView)
            {
                match.ForEach(delegate (string x)
                {
                    bool flagValue;//未勾选供应类型
                    flagValue = Model.GetValue(supply[match.IndexOf(x)]).ConvertTo<bool>(false);
                    if (!flagValue)
                    {
                        Model.SetValue(x, false);
                    }
                });
            }, supply.ToArray());
        }

        /// <summary>
        /// Sets the same round type on three quantity fields of this view's business info. A field
        /// missing from the metadata yields null from the 'as' cast and is skipped.
        /// </summary>
        public override void OnBillInitialize(BillInitializeEventArgs e)
        {
            base.OnBillInitialize(e);
            //调整数量进度条dot方式
            QtyField fieldMatchTotalQty = View.BusinessInfo.GetField("FMatchTotalQty") as QtyField;
            if (fieldMatchTotalQty != null)
            {
                fieldMatchTotalQty.RoundType = 3;
            }
            QtyField fieldMatchQty = View.BusinessInfo.GetField("FMatchQty") as QtyField;
            if (fieldMatchQty != null)
            {
                fieldMatchQty.RoundType = 3;
            }
            BaseQtyField fieldBaseMatchQty = View.BusinessInfo.GetField("FBaseMatchQty") as BaseQtyField;
            if (fieldBaseMatchQty != null)
            {
                fieldBaseMatchQty.RoundType = 3;
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            //不是从生产备料单预览过来的单据，需要加载默认的仓库+仓位
            if (View.OpenParameter.CreateFrom == CreateFrom.PreView)
            {
                return;
            }
            InitData();
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Runs on every bind, including bills loaded from the database, so the flag always
            // shows as checked.
            Model.SetValue("FRealityStock", true);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            DynamicFormOpenParameter parameter = this.View.OpenParameter as DynamicFormOpenParameter;
            // In view mode the analyse buttons in both toolbars are disabled, matching the
            // view-mode cancel of ANALYSE in BeforeDoOperation.
            if (parameter.Status == OperationStatus.VIEW)
            {
                View.GetBarItem("tbSplitBussinessOpt", "tbAnalyse").Enabled = false;
                View.GetBarItem("ToolBar", "tbAnalyse").Enabled = false;
            }
        }

        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Operation codes are upper-cased before matching, so any casing reaches the same
            // case. The early returns in ANALYSE exit before base.BeforeDoOperation at the end
            // runs.
            switch (e.Operation.FormOperation.Operation.ToString().ToUpper())
            {
                case "ANALYSE":
                    {
                        DynamicFormOpenParameter parameter = this.View.OpenParameter as DynamicFormOpenParameter;
                        if (parameter.Status == OperationStatus.VIEW)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // Analysis works on saved data, so any unsaved edit cancels it with a
                        // prompt to save first.
                        if (this.Model.DataChanged)
                        {
                            View.ShowMessage(ResManager.LoadKDString("请先保存单据！", "015078000002343",SubSystemType.MFG,new object[0]));
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            // Limits the demand-detail row count. Exactly 50000 rows are allowed
                            // and 50001 are refused with the limit shown in the message.
                            int limitRowCount = 50000;
                            var pRow = ((PrepareMtrlBillView)this.Model.DataObject).PrepareMatrlPPbomlEntityList.Count;
                            if (pRow > limitRowCount)
                            {
                                View.ShowMessage(
                                    string.Format(
                                        ResManager.LoadKDString("您正在处理的数据量太大，请把子项明细分录减少到{0}条以内！",
                                                                "015078000013026",SubSystemType.MFG,new object[0]),
                                        limitRowCount));
                                e.Cancel = true;
                                return;
                            }
                            // With the user parameter FIsAsync on, the normal operation is
                            // cancelled and the analysis is started in the background. The service
                            // class and method are named by string, and the current data object is
                            // passed along. The callback reads opResult: on failure it shows the
                            // batch result dialog, and on success it shows a message and refreshes
                            // the view.
                            if (MFGBillUtil.GetUserParam<bool>(View, "FIsAsync", false))
                            {
                                e.Cancel = true;
                                IOperationResult opResult = new OperationResult();
                                PrepareAnalysisOption paOption = new PrepareAnalysisOption
                                {
                                    PrepareMtrlData = Model.DataObject,
                                    ClassName = "IxbeNo.MFG.PRD.App.Core.PrepareMtrlService,IxbeNo.MFG.PRD.App.Core",
                                    MethodName = "AsyncPrepareMtrlAnalyse",
                                    Title = ResManager.LoadKDString("生产备料分析", "015078000018913",SubSystemType.MFG,new object[0]),
                                    Result = opResult,
                                    CallBack = x =>
                                    {
                                        if (!opResult.IsSuccess)
                                        {
                                            View.ShowOperateResult(opResult.OperateResult, "BOS_BatchTips");
                                            return;
                                        }
                                        View.ShowMessage(ResManager.LoadKDString("分析成功", "015078000018914",SubSystemType.MFG,new object[0]));
                                        View.Refresh();
                                    }
                                };
                                PrepareMtrlAsyncAnalysiser.Analysis(View, paOption);
                            }
                        }
                        break;
                    }
                case "SAVE":
                case "SUBMIT":
                    {
                        // Analysised is only ever cleared here, never set. One new row, or one row
                        // with any dirty property, is enough to mark the bill as needing analysis
                        // again on save or submit.
                        List<DynamicObject> objList = this.Model.GetEntityDataObject(View.BusinessInfo.GetEntity("FEntity")).ToList();
                        objList.ForEach(delegate (DynamicObject item)
                        {
                            //新建单据，没有数据变更，也需要分析
                            if (!item.DataEntityState.FromDatabase)
                            {
                                ((PrepareMtrlBillView)this.Model.DataObject).Analysised = false;
                            }
                            //修改单据，若有变更的数据，需要分析
                            if (item.DataEntityState.GetDirtyProperties().Count() > 0)
                            {
                                ((PrepareMtrlBillView)this.Model.DataObject).Analysised = false;
                            }
                    
                        });
                        break;
                    }
                case "PUSH":
                    {
                        // Gives the conversion the bill Id and the whole demand-detail collection,
                        // since the push runs from PRD_PPBOM conversions rather than from this
                        // bill.
                        e.Option.SetVariableValue("PushBillId", this.Model.DataObject["Id"].ConvertTo<long>(0));
                        e.Option.SetVariableValue("PushPPBomEntry", this.Model.DataObject["PrepareMatrlPPbomlEntity"]);
                        break;
                    }
                default:
                    break;
            }
           
            // The base runs after the switch, so the option variables and the Analysised flag are
            // already set when it runs.
            base.BeforeDoOperation(e);
        }

        /// <summary>
        /// Rebuilds the export list. The header is put first if it was missing, with empty headers
        /// and the current data object as its source. The stock entry and the link entity are left
        /// out, and matching ignores case. Example: [FEntity, FEntity_Link,
        /// FPreparemtrlStockEntity] becomes [FBillHead, FEntity]. An empty list is returned
        /// unchanged.
        /// </summary>
        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            base.BeforeEntityExport(e);
            if (e.ExportEntityKeyList.Count <= 0)
            {
                return;
            }
            List<string> removeKeys = new List<string>();
            removeKeys.AddRange(e.ExportEntityKeyList);
            e.ExportEntityKeyList.Clear();
            if (!removeKeys.Any(w => StringUtils.EqualsIgnoreCase(w, "FBillHead")))
            {
                e.ExportEntityKeyList.Add("FBillHead");
                e.Headers.Add("FBillHead", new List<ExcelField>());
                e.DataSource.Add("FBillHead", new List<DynamicObject> { View.Model.DataObject });
            }
            foreach (var key in removeKeys)
            {
                if (!StringUtils.EqualsIgnoreCase(key, "FPreparemtrlStockEntity") && !StringUtils.EqualsIgnoreCase(key, "FEntity_Link"))
                {
                    e.ExportEntityKeyList.Add(key);
                }
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            switch (e.Operation.Operation.ToString().ToUpper())
            {
                case "ANALYSE":
                    {
                        // After an analysis the work-order rows are re-sorted and renumbered by
                        // priority type, then the whole view is redrawn.
                        ReOrderPrepareMoEntities(true);
                        View.UpdateView();
                        break;
                    }
                default:
                    break;
            }
        }

        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Deleting a work-order row removes its demand-detail rows by MoEntryId. The loop
            // walks a ToList copy, so removing from the live list does not disturb the
            // enumeration. Manual rows get their own MoEntryId in AfterCreateNewEntryRow, so their
            // rows are matched too.
            if (e.EntityKey == "FEntity")
            {
                //这里可以根据当前选择的工单分录行删除需求的细节parent。
                ((PrepareMtrlBillView)Model.DataObject).PrepareMatrlPPbomlEntityList.ToList().ForEach(o =>
                {
                    if (o.MoEntryId == ((PrepareMtrlBillView.Entity)e.DataEntity).MoEntryId)
                        ((PrepareMtrlBillView)Model.DataObject).PrepareMatrlPPbomlEntityList.Remove(o);
                });

                // Once no work-order rows remain, the lack entry and the header workshop are
                // cleared as well. Otherwise only the demand-detail grid is redrawn.
                if (((PrepareMtrlBillView)Model.DataObject).EntityList.Count <= 0)
                {
                    //删除的行是lst中唯一的一行，也清空分录信息。
                    ((PrepareMtrlBillView)Model.DataObject).PrepareMatrlLackEntityList.Clear();
                    Model.SetValue("FWorkShopID0", 0);                   
                    View.UpdateView("FPrepareMatrlPPbomlEntity");
                    View.UpdateView("FPrepareMatrlLackEntity");
                }
                else
                    View.UpdateView("FPrepareMatrlPPbomlEntity");
            }
        }
         
        //在单据主表刷新
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // Only in fluid mode: clicking a work-order row moves the demand-detail focus to the
            // first row whose MoEntryId matches.
            if (ViewUtils.IsFluidMode(View))
            {
                switch (e.Key.ToUpperInvariant())
                {
                    case "FENTITY":
                        {
                            var moEntityId = MFGBillUtil.GetValue<long>(this.Model, "FMoEntryId", this.Model.GetEntryCurrentRowIndex("FEntity"), 0L);
                            PrepareMtrlBillView dataView = (PrepareMtrlBillView)this.Model.DataObject;
                            var ppBomEntrys = dataView.PrepareMatrlPPbomlEntityList.FirstOrDefault(o => o.MoEntryId == moEntityId);
                            var index = dataView.PrepareMatrlPPbomlEntityList.IndexOf(ppBomEntrys);
                            View.SetEntityFocusRow("FPrepareMatrlPPbomlEntity", index);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // Tab index 1 repeats the focus step of EntityRowClick without the fluid-mode check.
            // It relies on SetFireSelChanged in OnInitialize.
            switch (e.TabIndex)
            {
                case 1:
                    {
                        var moEntityId = MFGBillUtil.GetValue<long>(this.Model, "FMoEntryId", this.Model.GetEntryCurrentRowIndex("FEntity"), 0L);
                        PrepareMtrlBillView dataView = (PrepareMtrlBillView)this.Model.DataObject;
                        var ppBomEntrys = dataView.PrepareMatrlPPbomlEntityList.FirstOrDefault(o => o.MoEntryId == moEntityId);
                        var index = dataView.PrepareMatrlPPbomlEntityList.IndexOf(ppBomEntrys);
                        View.SetEntityFocusRow("FPrepareMatrlPPbomlEntity", index);
                        break;
                    }
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FMOBILLNO":
                case "FMOBILLNOSUB":
                    {
                        // For a data row, the work order is opened read-only by its MoId. Manual
                        // rows carry MoId 0 and bill number "-" from AfterCreateNewEntryRow, so
                        // the click is cancelled for them, as it is for an empty id.
                        if (e.Row != -1)
                        {
                            var entryDataObjects = this.Model.GetEntityDataObject(View.BusinessInfo.GetEntity(e.EntryKey));
                            if (ListUtils.IsEmpty(entryDataObjects))
                            {
                                return;
                            }
                            var moId = entryDataObjects.ElementAt(e.Row).GetDynamicValue<string>("MoId", null);
                            if (moId == null || moId == "0" || moId == "-")
                            {
                                e.Cancel = true;
                                return;
                            }

                            var parameter = new BillShowParameter
                            {
                                FormId = "PRD_MO",
                                Status = OperationStatus.VIEW,
                                PKey = moId,
                            };
                            View.ShowForm(parameter);
                        }
                        else
                        {
                            // Row -1 has no row to read, so a work-order list selection opens
                            // instead, limited to approved bills, parented to this page and
                            // checked against the given permission item.
                            var parameter = new ListSelBillShowParameter
                            {
                                FormId = "PRD_MO",
                                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                                ParentPageId = View.PageId,
                                IsShowApproved = true,
                            };
                            View.ShowForm(parameter);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs from the business-type rule and empties three collections. The stock entry is left
        /// untouched.
        /// </summary>
        private void EmptyBillEntryData(PrepareMtrlBillView billDataView)
        {
            var SelectedRowIndex = Model.GetEntryCurrentRowIndex("FEntity");

            billDataView.EntityList.Clear();
            billDataView.PrepareMatrlPPbomlEntityList.Clear();
            billDataView.PrepareMatrlLackEntityList.Clear();
        }

        private void InitData()
        {
            //加载默认库存方案
            LoadStockSolution();
            // The default stock rows are loaded first, then the reality-stock flag is set, so a
            // new bill starts with both.
            Model.SetValue("FRealityStock", true, 0);
        }

        private void BatchSetColor(bool refreshColor)
        {
            //先将所有物料的物料属性（库存方案>推荐仓库>物料类型）取出来
            PrepareMtrlBillView billDataView = (PrepareMtrlBillView)Model.DataObject;
            // Colors only business type "1". Row background pairs are gathered in colors and sent
            // in one call. #F3F3F3 marks rows in the chosen material scope and #FFFFFF marks the
            // others.
            if (billDataView.BusinessType == "1")
            {
                var entity = View.BusinessInfo.GetEntity("FPrepareMatrlPPbomlEntity");
                // First pass: rows with no replace policy are colored one by one. Scope "1" takes
                // rows whose substitute material's first production entry is a complete set. Scope
                // "2" takes issue types other than "2" and "4", and scope "3" takes all rows. Any
                // other scope selects nothing, so every row turns white.
                var ppbomEntrys = billDataView.PrepareMatrlPPbomlEntityList.Where(x => x.ReplacePolicy.IsNullOrEmptyOrWhiteSpace()).ToList();
                List<PrepareMtrlBillView.PrepareMatrlPPbomlEntity> copyPPBomEntities = new List<PrepareMtrlBillView.PrepareMatrlPPbomlEntity>();
                List<PrepareMtrlBillView.PrepareMatrlPPbomlEntity> otherColoredEntities = new List<PrepareMtrlBillView.PrepareMatrlPPbomlEntity>();
                List<KeyValuePair<int, string>> colors = new List<KeyValuePair<int, string>>();
                switch (billDataView.MaterialScopy)
                {
                    case "1"://齐套物料
                        copyPPBomEntities = ppbomEntrys.Where(o => o.MaterialIdSub.MaterialProduceList.FirstOrDefault().IsCompleteSet).ToList();
                        break;
                    case "2"://关键物料
                        copyPPBomEntities = ppbomEntrys.Where(o => (o.IssueType != "2" && o.IssueType != "4")).ToList();
                        break;
                    case "3"://所有物料
                        copyPPBomEntities = ppbomEntrys;
                        break;
                }
                if (!ListUtils.IsEmpty(copyPPBomEntities))
                {
                    colors.AddRange(SetColor(entity, copyPPBomEntities, "#F3F3F3"));
                }

                // Every row of this pass not picked by the scope gets white, so each
                // non-replacement row gets exactly one color entry.
                otherColoredEntities = ppbomEntrys.Where(o => !copyPPBomEntities.Contains(o)).ToList();
                if (!ListUtils.IsEmpty(otherColoredEntities))
                {
                    colors.AddRange(SetColor(entity, otherColoredEntities, "#FFFFFF"));
                }
                // In scope "3" copyPPBomEntities is the same list object as ppbomEntrys, so this
                // Clear also empties ppbomEntrys. That only works because ppbomEntrys is
                // reassigned on the next step.
                otherColoredEntities.Clear();
                copyPPBomEntities.Clear();

                //可替代组齐套性判断
                //关键物料是齐套的，标记关键物料为可替代组齐套
                ppbomEntrys = billDataView.PrepareMatrlPPbomlEntityList.Where(x => !x.ReplacePolicy.IsNullOrEmptyOrWhiteSpace()).ToList();
                // Second pass: rows with a replace policy are grouped by ReplaceGroup. The group's
                // key item, the first row that is a key item and not material type "3", decides
                // the color of the whole group.
                var ppEntryGroup = from p in ppbomEntrys group p by p.ReplaceGroup; //根据可替代组分组
                foreach (var item in ppEntryGroup)
                {
                    var itemEntryList = item.ToList();
                    // Reset for each group, so a group whose branch assigns nothing adds no
                    // group-wide color.
                    otherColoredEntities = null;
                    copyPPBomEntities = null;
                    //可替代组中关键物料【非可替代料，并且是关键物料】
                    PrepareMtrlBillView.PrepareMatrlPPbomlEntity keyMaterialEntry = itemEntryList.FirstOrDefault(o => o.MaterialType != "3" && o.IsKeyItem);
                    switch (billDataView.MaterialScopy)
                    {
                        case "1"://齐套物料
                            //勾选了齐套物料取数逻辑，取值为齐套料的为关键物料，其他为非关键物料
                            if (keyMaterialEntry != null && keyMaterialEntry.MaterialIdSub.MaterialProduceList.FirstOrDefault().IsCompleteSet)
                            {
                                copyPPBomEntities = itemEntryList; //关键物料子项标记为可替代组齐套                          
                            }
                            else
                            {
                                otherColoredEntities = itemEntryList; //关键物料子项标记为可替代组未齐套    
                            }
                            break;
                        case "2"://关键物料
                            // Scope "2" needs a key item whose trimmed issue type is non-empty and
                            // is neither "2" nor "4". Example: key issue type "1" turns the group
                            // gray, "2" turns it white, and a group with no key item is white.
                            if (keyMaterialEntry != null && keyMaterialEntry.IssueType.Trim().Length > 0 && (keyMaterialEntry.IssueType != "2") && (keyMaterialEntry.IssueType != "4"))
                            {
                                copyPPBomEntities = itemEntryList;
                            }
                            else 
                            {
                                otherColoredEntities = itemEntryList;
                            }
                            break;
                        case "3"://所有物料
                            copyPPBomEntities = itemEntryList;
                            break;
                    }
                    if (!ListUtils.IsEmpty(copyPPBomEntities))
                    {
                        colors.AddRange(SetColor(entity, copyPPBomEntities, "#F3F3F3"));
                    }
                    if (!ListUtils.IsEmpty(otherColoredEntities))
                    {
                        colors.AddRange(SetColor(entity, otherColoredEntities, "#FFFFFF"));
                    }
                    
                    //可替代组中非关键物料子项都是未齐套物料
                    otherColoredEntities = itemEntryList.Where(o => !o.IsKeyItem).ToList();
                    if (!ListUtils.IsEmpty(otherColoredEntities))
                    {
                        colors.AddRange(SetColor(entity, otherColoredEntities, "#FFFFFF"));
                    }
                }
                // All pairs go to the grid at once, but only a caller passing true also redraws
                // the entry. DataChanged passes false.
                View.GetControl<EntryGrid>("FPrepareMatrlPPbomlEntity").SetRowBackcolor(colors);
                if (refreshColor)
                {
                    View.UpdateView("FPrepareMatrlPPbomlEntity");
                }
            }
        }

        /// <summary>
        /// Finds each entry's current row index in the given entity and pairs it with the same
        /// color string. The result follows the input order, and the input is not changed.
        /// </summary>
        public List<KeyValuePair<int, string>> SetColor(Entity ppbomEntity, List<PrepareMtrlBillView.PrepareMatrlPPbomlEntity> ppbomEntrys, string colorString)
        {
            List<KeyValuePair<int, string>> colors = new List<KeyValuePair<int, string>>();
            ppbomEntrys.ForEach(delegate (PrepareMtrlBillView.PrepareMatrlPPbomlEntity o)
            {
                int rowIndex = this.Model.GetRowIndex(ppbomEntity, o.DataEntity);
                KeyValuePair<int, string> color = new KeyValuePair<int, string>(rowIndex, colorString);
                colors.Add(color);
            });
            return colors;
        }

        public override void AfterDeleteEntry(AfterDeleteEntryEventArgs e)
        {
            base.AfterDeleteEntry(e);
        }

        private void LoadStockSolution()
        {
            PrepareMtrlBillView billDataView = (PrepareMtrlBillView)this.Model.DataObject;
            // 找BOS基础数据：定义查询基础数据的条件
            // 条件：生产组织关联的库存组织
            // 只需要找库存组织，存在库存组织下的仓库
            List<long> prodOrgs = new List<long>();
            prodOrgs.Add(billDataView.PrdOrgId_Id);
            // Fetches the stock records related to the bill's production org. Without any, the
            // stock entry is left as it is.
            List<DynamicObject> stockInfos = MFGServiceHelper.GetStockInfosByBizOrgRel(this.Context, billDataView.PrdOrgId_Id, 102, true);
            if (stockInfos == null || stockInfos.Count() <= 0)
            {
                return;
            }
            var entityFullKey = "FPreparemtrlStockEntity";
            var realEntity = View.BusinessInfo.GetEntity(entityFullKey);

            foreach (var item in stockInfos)
            {
                var stockOrgId = item.GetDynamicObjectItemValue("UseOrgId_Id", 0L); //上级组织或者生产组织下的仓库
                long stockId = item.GetDynamicObjectItemValue("Id", 0L);
                bool supportMrpPlan = item.GetDynamicObjectItemValue("AllowMrpPlan", 0L) == 1;
                // Each stock is added once. Stocks already in the entry are skipped, so calling
                // this again adds no duplicates.
                if (!(billDataView.PreparemtrlStockEntityList.Any(o => o.StockId_Id == stockId)))
                {
                    int rowIndex = 0;
                    // The new row's index is read back as the current row, which relies on
                    // CreateNewEntryRow making the new row current.
                    this.Model.CreateNewEntryRow(entityFullKey);
                    rowIndex = Model.GetEntryCurrentRowIndex(entityFullKey);
                    DynamicObject objData = Model.GetEntityDataObject(realEntity, rowIndex);
                    objData["StockOrgId_Id"] = stockOrgId;
                    objData["StockId_Id"] = stockId;
                    // A stock is preselected only if it allows MRP planning and belongs to the
                    // production org itself. Example: a planning stock of the bill's org is
                    // checked, while the same kind of stock of a parent org is not.
                    objData["Selected"] = (supportMrpPlan && stockOrgId == billDataView.PrdOrgId_Id) ? true : false;
                }
            }

            DynamicObjectCollection addedRows = Model.GetEntityDataObject(realEntity);
            // Reference data is loaded for every row of the stock entry, old and new, so lookup
            // fields of the added rows can show their values.
            DBServiceHelper.LoadReferenceObject(Context, addedRows.ToArray(), realEntity.DynamicObjectType, false);
        }

        protected void ReOrderPrepareMoEntities(bool refreshData)
        {
            var prepareMtrlView = (PrepareMtrlBillView)this.Model.DataObject;
            var priorityType = Convert.ToInt32(prepareMtrlView.PriorityType);
            if (refreshData == true)
            {
                int newSeq = 1;
                List<PrepareMtrlBillView.Entity> entityLst = prepareMtrlView.EntityList.ToList();
                // Each case sorts twice, and both sorts are stable, so the second sort key is the
                // main one and the first only breaks ties. Case 1: priority descending, then
                // earliest start date. Case 2: earliest start date, then priority. Case 3:
                // earliest finish date, then priority. For any other priority type the current
                // order is kept.
                switch (priorityType)
                {
                    case 1:
                        {
                            entityLst = prepareMtrlView.EntityList.OrderBy(o => o.PlanStartDate).ToList();
                            entityLst = entityLst.OrderByDescending(o => o.Priority).ToList();
                            break;
                        }
                    case 2:
                        {
                            entityLst = prepareMtrlView.EntityList.OrderByDescending(o => o.Priority).ToList();
                            entityLst = entityLst.OrderBy(o => o.PlanStartDate).ToList();
                            break;
                        }
                    case 3:
                        {
                            entityLst = prepareMtrlView.EntityList.OrderByDescending(o => o.Priority).ToList();
                            entityLst = entityLst.OrderBy(o => o.PlanFinishDate).ToList();
                            break;
                        }
                }

                // The live collection is emptied and refilled from the sorted copy, and Seq is
                // renumbered from 1. Example: rows sorted to B, A, C get Seq 1, 2, 3, so the grid
                // order and the numbers agree.
                prepareMtrlView.EntityList.Clear();
                entityLst.ForEach(o =>
                {
                    o.Seq = newSeq++;
                    prepareMtrlView.EntityList.Add(o);
                });

                this.Model.DataObject = prepareMtrlView.DataEntity as DynamicObject;
            }

            if (refreshData == true)
            {
                View.UpdateView("FEntity");
            }
        }

        /// <summary>
        /// Used for work-order rows that are not manual. Checking appends the rows from the saved
        /// PPBOM for that MoEntryId and redraws the grid. Unchecking removes the untagged rows with
        /// that MoEntryId.
        /// </summary>
        private void RefreshPPBomEntityDetail(int rowIndex, bool isAnalysis)
        {
            var prepareMtrlView = (PrepareMtrlBillView)this.Model.DataObject;
            var moEntryId = this.Model.GetValue("FMoEntryId", rowIndex).ConvertTo<long>(0L);
            if (isAnalysis)
            {
                FillPrepareMtrlPPBom(prepareMtrlView, moEntryId);
                View.UpdateView("FPrepareMatrlPPbomlEntity");
            }
            else
            {
                ClearRelatePPBomEntryRow(moEntryId);
            }
        }

        private void FillPrepareMtrlPPBom(PrepareMtrlBillView prepareMtrlBillView, long moEntryId)
        {
            List<long> entryIds = new List<long> { moEntryId };
            //加载生产用料表数据
            List<DynamicObject> ppbomDatas = PPBOGaldeRoHelper.LoadPPBomData(this.Context, entryIds).ToList();
            if (ppbomDatas == null || ppbomDatas.Count() <= 0)
            {
                return;
            }
            // One field map turns each PPBOM entry into a demand-detail row. It is fetched once
            // and reused for every PPBOM.
            var ppbomEntry_PrepareMtrlFieldMap = MFGServiceHelper.GetFieldMapping(this.Context, "PPBOMEntry_PrepareMtrlDetail");
            ppbomDatas.ForEach(
                delegate (DynamicObject ppbomData)
                {
                    PPBomDetailToPrepareMtrlPPBom(prepareMtrlBillView, (PPBomBillView)ppbomData, ppbomEntry_PrepareMtrlFieldMap);
                });
            DynamicObjectCollection addedRows = this.Model.GetEntityDataObject(this.Model.BusinessInfo.GetEntity("FPrepareMatrlPPbomlEntity"));
            var entryEntity = this.Model.BusinessInfo.GetEntryEntity("FPrepareMatrlPPbomlEntity");
            // Reference data is reloaded for the whole demand-detail entry, including rows that
            // existed before, so the new rows' lookup fields resolve.
            DBServiceHelper.LoadReferenceObject(this.Context, addedRows.ToArray(), entryEntity.DynamicObjectType, true);
        }

        private void PPBomDetailToPrepareMtrlPPBom(PrepareMtrlBillView prepareMtrlBillView, PPBomBillView ppBomDataView, DynamicObject ppbomEntry_PrepareMtrlFieldMap)
        {
            string entityFullKey = "FPrepareMatrlPPbomlEntity";
            var ppbomEntrys = ppBomDataView.PPBomEntryList.ToList();

            // Entries of issue type "7" and entries whose BaseNumerator is not positive never
            // become demand-detail rows.
            ppbomEntrys = ppbomEntrys.Where(o => o.IssueType != "7").ToList();

            //工单信息
            var prepareMtrlEntry = prepareMtrlBillView.EntityList.FirstOrDefault(o => o.MoEntryId == ppBomDataView.MOEntryID);
            ppbomEntrys = ppbomEntrys.Where(o => o.BaseNumerator > 0).ToList();
            string manualPPBomEntryId = "";
            long replaceGroup = -1L;
            // Each entry is appended through the model, filled by the field map, then partly
            // overwritten. The parent is the PPBOM's header material, and the MO unit and quantity
            // come from the work-order row when one matches.
            foreach (PPBomBillView.PPBomEntry ppBomEntry in ppbomEntrys)
            {
                this.Model.CreateNewEntryRow(entityFullKey);
                int newRowIndex = this.Model.GetEntryCurrentRowIndex(entityFullKey);
                DynamicObject dyObj = this.Model.GetEntityDataObject(this.Model.BusinessInfo.GetEntity(entityFullKey), newRowIndex);
                PrepareMtrlBillView.PrepareMatrlPPbomlEntity ppbomEntryEnity = (PrepareMtrlBillView.PrepareMatrlPPbomlEntity)dyObj;
                MFGServiceHelper.DoFieldMapping(this.Context, ppbomEntry_PrepareMtrlFieldMap, dyObj, ppBomEntry.DataEntity);
                if (prepareMtrlEntry != null)
                {
                    //这些信息是传入的，是生产备料单档案维护的
                    ppbomEntryEnity.MOUnitID_Id = prepareMtrlEntry.UnitID_Id;
                    ppbomEntryEnity.DataEntity["PRDQty"] = prepareMtrlEntry.Qty;
                }
                ppbomEntryEnity.MaterialId_Id = ppBomDataView.MaterialID_Id;
                ppbomEntryEnity.AuxPropId_Id = ppBomEntry.AuxPropID_Id;
                ppbomEntryEnity.Selected = true;
                //需求时间
                ppbomEntryEnity.DataEntity["NeedDate"] = ppBomEntry.NeedDate;
                //父项跟踪号为工单传入值，非传入值时父项跟踪号保存工单表体行跟踪号。
                if (prepareMtrlEntry != null)
                {
                    ppbomEntryEnity.DataEntity["PARENTMTONO"] = prepareMtrlEntry.DataEntity["MTONOM"];
                }
                ppbomEntryEnity.DataEntity["MTONOSUB"] = ppBomEntry.MTONO;
                ppbomEntryEnity.DataEntity["BOMIDSUB_Id"] = ppBomEntry.BOMID_Id;

                // Every row gets a fresh sequential GUID as RowId, which substitute rows below use
                // as their ParentRowId.
                ppbomEntryEnity.RowId = SequentialGuid.NewGuid().ToString();
                // Picked quantities are net of good and defect returns. Example: a mapped base
                // picked quantity of 100 with 10 good and 5 defect returned becomes 85.
                ppbomEntryEnity.BasePickedQty -= ppBomEntry.BaseGoodReturnQty;
                ppbomEntryEnity.BasePickedQty -= ppBomEntry.BaseIncDefectReturnQty;
                ppbomEntryEnity.PickedQty -= ppBomEntry.GoodReturnQty;
                ppbomEntryEnity.PickedQty -= ppBomEntry.INCDefectReturnQty;

                ppbomEntryEnity.RowExpandType = 0L;
                //分录行父子添加
                if (!string.IsNullOrWhiteSpace(ppbomEntryEnity.ReplacePolicy))
                {
                    //关键物料先于替代件插入到分录，需注意替代组ID回传问题
                    if ((ppbomEntryEnity.MaterialType != "3") && ppbomEntryEnity.IsKeyItem)
                    {
                        manualPPBomEntryId = ppbomEntryEnity.RowId;
                        replaceGroup = ppbomEntryEnity.ReplaceGroup;
                    }
                    else if ((ppbomEntryEnity.MaterialType == "3") || ppbomEntryEnity.IsKeyItem)
                    {
                        // Example: a key row with RowId R in group 5, followed by a type "3" row
                        // in group 5, links to R. The same row in group 6 stays without a parent.
                        if (ppbomEntryEnity.ReplaceGroup == replaceGroup)
                        {
                            ppbomEntryEnity.ParentRowId = manualPPBomEntryId;
                        }
                    }
                }
                else
                {
                    manualPPBomEntryId = "";
                    replaceGroup = -1;
                }
                // Rows expanded from a manual work-order row are tagged with its ManualRowId. This
                // lets the string overload of ClearRelatePPBomEntryRow find and delete exactly
                // them.
                if (prepareMtrlEntry != null && prepareMtrlEntry.RowType == "1")
                {
                    ppbomEntryEnity.ManualRowIdS = prepareMtrlEntry.ManualRowId;
                }
            }
        }

        /// <summary>
        /// Loads the work-order form metadata on first use and keeps it in _moMeta for the
        /// plug-in's lifetime. CreateVirtualOrderEntry uses it to build blank work-order rows.
        /// </summary>
        private FormMetadata MOMeta
        {
            get
            {
                if (this._moMeta == null)
                {
                    this._moMeta = MetaDataServiceHelper.Load(this.Context, "PRD_MO", true) as FormMetadata;
                }
                return this._moMeta;
            }
        }

        private FormMetadata _moMeta = null;

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            switch (e.Entity.Key)
            {
                // A new work-order row is marked manual: it gets a fresh ManualRowId, RowType 1,
                // MoId 0 and bill number "-". These values decide how expansion, deletion and the
                // bill-number button treat it.
                case "FEntity":
                    {
                        this.Model.SetValue("FManualRowId", SequentialGuid.NewGuid().ToString(), e.Row);
                        this.Model.SetValue("FRowType", 1, e.Row);

                        DynamicObjectCollection rows = this.Model.DataObject["Entity"] as DynamicObjectCollection;
                        //获取已经保存到单据体的数据，为了生成最大的 当前行号
                        long row = rows.Where(x => x["RowType"].ConvertTo<int>(0) == 1).Max(x => x["MOEntryId"].ConvertTo<long>(0));
                        this.Model.SetValue("FMoEntryId", row + 1, e.Row);
                        this.Model.SetValue("FMoId", 0, e.Row);
                        //新增的非预制单据
                        this.Model.SetValue("FMoBillNo", "-", e.Row);
                        break;
                    }
                default:
                    break;
            }
        }

        private void DoExpand(DataChangedEventArgs e)
        {
            int rowIndex = e.Row;
            var entryRows = (this.Model.DataObject["Entity"] as DynamicObjectCollection);
            var dataRow = entryRows[rowIndex];
            // Only these four keys lead to an expansion. Each expansion is followed by one redraw
            // of the demand-detail grid.
            switch (e.Key)
            {
                case "FPlanStartDate"://计划开工日期
                case "FPlanFinishDate"://计划完工日期
                case "FBaseUnitQty"://基本单位数量
                case "FMoSelected":
                    DoExpandForBomOrMtrlChanged(rowIndex, dataRow);
                    View.UpdateView("FPrepareMatrlPPbomlEntity");
                    break;
                default:
                    break;
            }
        }

        private void DoExpandForBomOrMtrlChanged(int rowIndex, DynamicObject currentRow)
        {
            // Without a BOM there is nothing to simulate. The method returns before clearing, so
            // the row's earlier demand-detail rows stay.
            long orderBomIdOld = currentRow["OrderBomId_Id"].ConvertTo<long>(0);
            if (orderBomIdOld == 0)
            {
                return;
            }
            string entryTag = currentRow["ManualRowId"].ToString();
            // Removes the rows tagged with this row's ManualRowId before expanding again, so
            // repeated edits replace the rows instead of piling them up.
            ClearRelatePPBomEntryRow(entryTag);

            DynamicObject virtualBillDataObjView = CreateVirtualOrderEntry(currentRow);

            // The simulation is requested as an "add" of the virtual row only. Its Id is the
            // manual row's MoEntryId, set in CreateVirtualOrderEntry. The other change lists are
            // passed as null.
            var unBomDataKeys = new Dictionary<string, List<long>>
            {
                {"lstAdd", new List<long> {virtualBillDataObjView["Id"].ConvertTo<long>(0)}},
                {"lstUpdateBom", null},
                {"lstUnBomQty", null},
                {"lstUnBomSimpleFieldKey", null},
                {"lstUnBomWorkShop", null}
            };
            OperateOption option = OperateOption.Create();

            if (currentRow.GetDynamicValue<bool>("IsExpandAll", false))
            {
                option.SetVariableValue("IsExpandAll", true);
            }
            var result = MOServiceHelper.GetSimulatedPPBOM(this.Context,
                    new List<DynamicObject> { virtualBillDataObjView }, unBomDataKeys,
                    option);
            // Only a successful simulation adds rows. On failure the old rows are already deleted
            // and nothing replaces them.
            if (result.IsSuccess)
            {
                var i = 0;
                var ppbomBillView = (PPBomBillView)result.SuccessDataEnity.FirstOrDefault();
                foreach (var ppbomEntryView in ppbomBillView.PPBomEntryList)
                {
                    // Gives each simulated entry a distinct Id 0, 1, 2, … in list order before it
                    // is mapped.
                    ppbomEntryView.Id = i++;
                }
                var ppbomEntry_PrepareMtrlFieldMap = MFGServiceHelper.GetFieldMapping(this.Context, "PPBOMEntry_PrepareMtrlDetail");
                PPBomDetailToPrepareMtrlPPBom((PrepareMtrlBillView)this.View.Model.DataObject, ppbomBillView, ppbomEntry_PrepareMtrlFieldMap);
                DynamicObjectCollection addedRows = this.Model.GetEntityDataObject(this.Model.BusinessInfo.GetEntity("FPrepareMatrlPPbomlEntity"));
                var entryEntity = this.Model.BusinessInfo.GetEntryEntity("FPrepareMatrlPPbomlEntity");
                DBServiceHelper.LoadReferenceObject(this.Context, addedRows.ToArray(), entryEntity.DynamicObjectType, true);
            }
        }

        /// <summary>
        /// Builds one blank work-order row from the work-order metadata and fills it from the
        /// manual row and the bill header. The org is both the stock-in org and the owner, and the
        /// workshop comes from the header. The parent bill gets the org and the number "-", and the
        /// row object is returned.
        /// </summary>
        private DynamicObject CreateVirtualOrderEntry(DynamicObject currentRow)
        {
            var prepareMtrlBillView = (PrepareMtrlBillView.Entity)currentRow;
            //暂时拼造一个工单的虚拟行
            var materialId = currentRow["MaterialId_Id"].ConvertTo<long>(0);
            long prdOrgId = this.Model.DataObject["PrdOrgId_Id"].ConvertTo<long>(0);
            long workShopId = this.Model.DataObject["WorkShopID_Id"].ConvertTo<long>(0);//常规工单退料单在汇总单据行头层级录入，故此处可取单头的车间
            long bomId = currentRow["OrderBomId_Id"].ConvertTo<long>(0);

            MoBillView.TreeEntity viritualOrder = (MoBillView.TreeEntity)MOServiceHelper.GetMORowDataObject(this.Context, MOMeta, 1).FirstOrDefault();
            viritualOrder.MaterialId_Id = materialId;
            viritualOrder.BomId_Id = bomId;
            viritualOrder.UnitId_Id = prepareMtrlBillView.UnitID_Id;
            viritualOrder.BaseUnitId_Id = prepareMtrlBillView.BaseUnitId_Id;
            viritualOrder.Qty = prepareMtrlBillView.Qty;
            viritualOrder.BaseUnitQty = prepareMtrlBillView.BaseUnitQty;
            viritualOrder.PlanStartDate = prepareMtrlBillView.PlanStartDate;
            viritualOrder.Id = prepareMtrlBillView.MoEntryId;
            viritualOrder.StockInOrgId_Id = prdOrgId;
            viritualOrder.InStockOwnerId_Id = prdOrgId;
            viritualOrder.InStockOwnerTypeId = "BD_OwnerOrg";
            viritualOrder.WorkShopID_Id = workShopId;
            MoBillView virtualBill = (MoBillView)(viritualOrder.DataEntity.Parent as DynamicObject);
            virtualBill.PrdOrgId_Id = prdOrgId;
            virtualBill.BillNo = "-";
            return viritualOrder.DataEntity as DynamicObject;
        }

        private void ClearRelatePPBomEntryRow(string manualRowId)
        {
            var dataRow = (this.Model.DataObject["PrepareMatrlPPbomlEntity"] as DynamicObjectCollection);
            // Groups only rows that carry a ManualRowIdS tag, so rows from saved PPBOMs are never
            // deleted here.
            var toDelRow = dataRow.Where(x => !x["ManualRowIdS"].ConvertTo<string>(null).IsNullOrEmptyOrWhiteSpace())
                .GroupBy(x => x["ManualRowIdS"].ConvertTo<string>(null)).ToDictionary(k => k.Key);
            IGrouping<string, DynamicObject> CombinePPBomEntrys;
            var enityEntry = View.BusinessInfo.GetEntity("FPrepareMatrlPPbomlEntity");
            if (toDelRow.TryGetValue(manualRowId, out CombinePPBomEntrys))
            {
                // The row index is looked up again for every deletion, because each DeleteEntryRow
                // shifts the indices of the rows after it.
                foreach (var ppbomEntry in CombinePPBomEntrys)
                {
                    Model.DeleteEntryRow("FPrepareMatrlPPbomlEntity",
                        Model.GetRowIndex(enityEntry, ppbomEntry));
                }
            }
        }

        private void ClearRelatePPBomEntryRow(long reqEntryId)
        {
            var dataRow = (this.Model.DataObject["PrepareMatrlPPbomlEntity"] as DynamicObjectCollection);
            // The reverse filter keeps only untagged rows, grouped by MoEntryId. Rows expanded
            // from a manual row are left alone even if their MoEntryId matches.
            var toDelRow = dataRow.Where(x => x["ManualRowIdS"].ConvertTo<string>(null).IsNullOrEmptyOrWhiteSpace())
                .GroupBy(x => x["MoEntryId"].ConvertTo<long>(0)).ToDictionary(k => k.Key);
            IGrouping<long, DynamicObject> CombinePPBomEntrys;
            var enityEntry = View.BusinessInfo.GetEntity("FPrepareMatrlPPbomlEntity");
            if (toDelRow.TryGetValue(reqEntryId, out CombinePPBomEntrys))
            {
                foreach (var ppbomEntry in CombinePPBomEntrys)
                {
                    // As in the string overload, each index is found right before its deletion, so
                    // shifting indices cannot hit the wrong row.
                    Model.DeleteEntryRow("FPrepareMatrlPPbomlEntity",
                        Model.GetRowIndex(enityEntry, ppbomEntry));
                }
            }
        }
    }
}
