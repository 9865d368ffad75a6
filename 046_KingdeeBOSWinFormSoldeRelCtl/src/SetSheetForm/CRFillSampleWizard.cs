/*
 * Drives the consolidation report sample-fill wizard for one open workbook. It opens a modal
 * wizard form, deserializes what the form returns and hands it to a caller-supplied callback, with
 * calculation set to manual during that work. AfterClickFillWizardOk fills in one of two ways. It
 * can fill from a saved wizard schema, loaded by id and turned into item, data-type, added-column,
 * cell-formula and custom-formula settings for RptBatchFill. Or it can copy chosen sheets from
 * another single-report sample. Summary-style schemas first lay a dynamic template on the active
 * sheet, and on balance reports they then batch-fill beside it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Client.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.WinForm.SoldeRelCtl.BusinessClass;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GARTEDOREnums = Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    /// <summary>
    /// Holds the login context, the consolidation context and the target workbook. Every fill
    /// method reads the workbook's active sheet and active cell at call time, so those must be set
    /// before a fill runs.
    /// </summary>
    public class CRFillSampleWizard
    {
        private Context context;
        private GARTEDORContext gartedorContext;
        /// <summary>
        /// Target of every fill; its FRptType decides which settings are built and where filling
        /// starts.
        /// </summary>
        private ReportCtl currWorkBook;

        /// <summary>
        /// Stores the three references as given; nothing is loaded until FillSampleWizard is
        /// called.
        /// </summary>
        public CRFillSampleWizard(Context ctx, GARTEDORContext gartedorCtx, ReportCtl rptCtl)
        {
            context = ctx;
            gartedorContext = gartedorCtx;
            currWorkBook = rptCtl;
        }

        #region 样板向导
        /// <summary>
        /// Opens the wizard form modally with the report type, the consolidation context and
        /// customParam as load info. fillTemplateScheme only runs through DialogReturnHandler,
        /// after the form closes.
        /// </summary>
        public void FillSampleWizard(JSONObject customParam, Action<CRFillWizardReturnInfo> fillTemplateScheme)
        {
            XPFClientAppProxy clientAppProxy = new XPFClientAppProxy(this.context);
            CRFillWizardLoadInfo fillWizardLoadInfo = new CRFillWizardLoadInfo()
            {
                ReportType = this.currWorkBook.FRptType,
                GARTEDORContext = this.gartedorContext,
                CustomParam = customParam
            };
            // The lambda captures fillTemplateScheme so the handler can forward the deserialized
            // result to it.
            clientAppProxy.ShowClientDynamicForm("CR_FillSampleWizard",
                (args) => { this.DialogReturnHandler(args, fillTemplateScheme); },
                fillWizardLoadInfo, ShowFormType.Modal);
        }

        /// <summary>
        /// Runs when the wizard closes, whatever the user chose; the callback runs only on OK with
        /// a non-null return value.
        /// </summary>
        private void DialogReturnHandler(KDDialogReturnArgs dialogReturnArgs, Action<CRFillWizardReturnInfo> fillTemplateScheme)
        {
            #region 切换语言
            // Resets the current UI language from the stored context before any messages or
            // resources are loaded during the fill.
            CultureInfoUtils.SetCurrentLanguage(this.context);
            #endregion 切换语言

            // Calculation is set to manual around the fill and back to automatic afterwards. The
            // switch back also happens when the dialog was cancelled.
            currWorkBook.CalculationMode = GARTEDOREnums.CalculationMode.Manual;

            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK && dialogReturnArgs.ReturnValue != null)
            {
                                   
                    // ReturnValue is turned into a string and deserialized, and the resulting
                    // object, with its FillReturnType and ReturnValue, goes to the callback as is.
                    CRFillWizardReturnInfo returnInfo = KDObjectConverter.DeserializeObject<CRFillWizardReturnInfo>(dialogReturnArgs.ReturnValue.ToString());
                    fillTemplateScheme(returnInfo);
                    // Both flags are set after the callback returns, so the workbook counts as
                    // modified and unsaved.
                    currWorkBook.IsWorkBookChanged = true;
                    currWorkBook.IsSaved = false;
                
            }

            currWorkBook.CalculationMode = GARTEDOREnums.CalculationMode.KDAutomatic;
        }

        /// <summary>
        /// Dispatches on FillReturnType: a template schema goes to FillSampleWithShemaInfo, a
        /// single report sample goes to FillSampleWithSampleInfo, and any other value does nothing.
        /// </summary>
        public void AfterClickFillWizardOk(CRFillWizardReturnInfo fillWizardReturnInfo)
        {
            try
            {
            switch (fillWizardReturnInfo.FillReturnType)
            {
                case GARTEDOREnums.enumFillReutrnType.FillTempateShema:
                    this.FillSampleWithShemaInfo(fillWizardReturnInfo);
                    break;
                case GARTEDOREnums.enumFillReutrnType.FillCRSignleReport:
                    FillSampleWithSampleInfo(fillWizardReturnInfo);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from either fill path, such as a failed service call or a failed
                // id conversion, is shown as an error message with its text instead of
                // propagating.
                ShowMsgHelper.ShowErrMessage(ex.Message);
            }
        }

        #region 样式方案
        /// <summary>
        /// Fills from a saved wizard schema whose ids arrive in ReturnValue under SchemaIds. Only
        /// the first schema the business data service returns decides the style and the settings.
        /// For summary samples all ids are passed to the template fill.
        /// </summary>
        public void FillSampleWithShemaInfo(CRFillWizardReturnInfo fillWizardReturnInfo)
        {
            if (fillWizardReturnInfo == null || fillWizardReturnInfo.ReturnValue == null)
            {
                return;
            }

            DynamicRangeModel curRangeModel = null;
            DynamicRangeModel activeRangeModel = currWorkBook.DynamicReportModel.GetActiveRangeModel();
            DynamicSheetModel activeSheet = currWorkBook.DynamicReportModel.GetActiveSheetModel();

            //汇总样板同一页签只允许设置一个模板样式方案
            object summarySampleFillInfo = null;
            // Blocks a second summary template on one sheet. This happens when the sheet is tagged
            // with a SummarySampleFillInfo, the active cell is outside any dynamic range and the
            // sheet already holds at least one range. If the active cell lies inside a range, this
            // check does not block.
            if (currWorkBook.ActiveSheet.GARTEDORSheetTag.TryGetValue("SummarySampleFillInfo", out summarySampleFillInfo) &&
                summarySampleFillInfo is SummarySampleFillInfo && activeRangeModel == null && activeSheet.RangeList.Count > 0)
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("汇总报表不支持同一页签设置多个模板样式方案，请分页签设置。", "002417000003871", SubSystemType.WinForm));
                return;
            }

            // ReturnValue is serialized and parsed back as a JSONObject, so its SchemaIds entry
            // can be read whatever runtime type the wizard returned.
            JSONObject fillSchemaIds = StringUtils.ToJSONObject(JsonUtil.Serialize(fillWizardReturnInfo.ReturnValue));

            object[] selectedSchemaIds = null;
            if (fillSchemaIds.ContainsKey("SchemaIds"))
            {
                // If SchemaIds is missing or is not an object array, selectedSchemaIds stays null
                // and the method returns without a message.
                selectedSchemaIds = fillSchemaIds["SchemaIds"] as object[];
            }

            if (selectedSchemaIds == null)
            {
                return;
            }

            MetadataServiceProxy metadataServiceProxy = new MetadataServiceProxy();
            // Metadata for CR_WizardScheme supplies the dynamic object type the schema rows are
            // loaded as.
            FormMetadata formMeta = metadataServiceProxy.Load("CR_WizardScheme", true) as FormMetadata;
            BusinessDataServiceProxy bdServicdeProxy = new BusinessDataServiceProxy();
            DynamicObject activeFillSchema = bdServicdeProxy.Load(selectedSchemaIds, formMeta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();

            if (activeFillSchema != null)
            {
                // The schema's StypeType field, read as an integer, chooses between the summary
                // sample path and the single sample path.
                GARTEDOREnums.enuRptStyleType styleType = (GARTEDOREnums.enuRptStyleType)Convert.ToInt32(activeFillSchema["StypeType"]);

                if (styleType == GARTEDOREnums.enuRptStyleType.KDSumSample)
                {
                    // Lays the dynamic template for all selected schema ids at the active cell.
                    // The returned range model is used below for its dimension items, end column
                    // and ExistsSummary flag.
                    curRangeModel = activeSheet.FillTemplate(selectedSchemaIds.Select(p => Convert.ToInt64(p)).ToList(), this.currWorkBook.FRptType, this.currWorkBook.ActiveCell.RowIndex, this.currWorkBook.ActiveCell.ColumnIndex);

                    // Only balance and monthly balance reports get a batch fill after the
                    // template; for other report types the summary path ends once the template is
                    // laid.
                    if (currWorkBook.FRptType == GARTEDOREnums.enuReportType.KDBalance ||
                      currWorkBook.FRptType == GARTEDOREnums.enuReportType.KDMonthlyBalance)
                    {
                        int batchFillSelStartRow = this.currWorkBook.ActiveCell.RowIndex;
                        int batchFillSelStartCol = this.currWorkBook.ActiveCell.ColumnIndex;

                        GARTEDOREnums.KDBatchFillDirection fillDirection;
                        // If FillDirection cannot be parsed, fillDirection keeps the enum's
                        // default (zero) value.
                        Enum.TryParse<GARTEDOREnums.KDBatchFillDirection>(activeFillSchema["FillDirection"].ToString(), out fillDirection);

                        // The coordinate along the fill direction is replaced by the GetDiffIndex
                        // count, used as an absolute index, while the other coordinate stays at
                        // the active cell. Example: active cell (10, 2), Row direction and diff
                        // index 5 give a start of (5, 2).
                        int diffCellIndex = GetDiffIndex(curRangeModel);
                        if (fillDirection == GARTEDOREnums.KDBatchFillDirection.Row)
                        {
                            batchFillSelStartRow = diffCellIndex;
                        }
                        else
                        {
                            batchFillSelStartCol = diffCellIndex;
                        }


                        RptBatchFill rptBatchFill = new RptBatchFill(this.currWorkBook, batchFillSelStartRow, batchFillSelStartCol);

                        rptBatchFill.RptItemFillInfo = GetRptItemFilInfo(activeFillSchema);

                        // For column filling the range is widened to one column per report item.
                        // Example: start column 3 and 4 items make EndColumn the column at index
                        // 6.
                        if (fillDirection == GARTEDOREnums.KDBatchFillDirection.Column)
                        {
                            curRangeModel.EndColumn = this.currWorkBook.ActiveSheet.Columns[batchFillSelStartCol + rptBatchFill.RptItemFillInfo.ListRptItemParams.Count - 1];
                        }

                        rptBatchFill.wizardFillItems = activeFillSchema["CR_WizardItem"] as DynamicObjectCollection;
                        // The summary variant of the data-type info carries only the schema flags,
                        // not the per-entry data type list that the single sample path builds.
                        rptBatchFill.ItemDataTypeFillInfo = GetSummaryItemDataTypeFillInfo(activeFillSchema);
                        rptBatchFill.AddItemDataColumnInfo = GetItemDataColumnInfo(activeFillSchema);
                        rptBatchFill.CustomFormulaInfos.AddRange(this.GetCusotmFormulaInfos(rptBatchFill.RptItemFillInfo, rptBatchFill.ItemDataTypeFillInfo));

                        // ExistsSummary from the template range is passed on to the batch fill.
                        rptBatchFill.BatchFill(GARTEDOREnums.enuRptStyleType.KDSumSample, curRangeModel.ExistsSummary);
                    }
                    return;
                }
                else
                {
                    // Any non-summary style value is filled as a single sample.
                    this.FillSampleWithSchemaData(this.currWorkBook, activeFillSchema, GARTEDOREnums.enuRptStyleType.KDSingleSample);
                    return;
                }
            }
            else
            {
                // Reached when the service returns no schema for the given ids.
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("选择的方案为空", "002417030020539", SubSystemType.WinForm));
            }

        }

        /// <summary>
        /// 通过填充方案填充样板
        /// </summary>
        /// <param name="curRpt"></param>
        /// <param name="dyFillSchema"></param>
        private void FillSampleWithSchemaData(ReportCtl curRpt, DynamicObject dyFillSchema, GARTEDOREnums.enuRptStyleType styleType)
        {
            // Filling starts at the active cell, except on balance and monthly balance reports,
            // which always start at row 0, column 0.
            int curRowIndex = curRpt.ActiveCell.RowIndex;
            int curColIndex = curRpt.ActiveCell.ColumnIndex;

            if (curRpt.FRptType == GARTEDOREnums.enuReportType.KDBalance || curRpt.FRptType == GARTEDOREnums.enuReportType.KDMonthlyBalance)
            {
                curRowIndex = 0;
                curColIndex = 0;
            }

            // The batch filler's settings are set one by one, and which ones are set depends on
            // the report type; BatchFill runs only after all are in place.
            RptBatchFill rptBatchFill = new RptBatchFill(curRpt, curRowIndex, curColIndex);

            rptBatchFill.RptItemFillInfo = GetRptItemFilInfo(dyFillSchema);
            rptBatchFill.ItemDataTypeFillInfo = GetItemDataTypeFillInfo(dyFillSchema);

            // Added data columns are only built for balance and monthly balance reports.
            if (curRpt.FRptType == GARTEDOREnums.enuReportType.KDBalance || curRpt.FRptType == GARTEDOREnums.enuReportType.KDMonthlyBalance)
            {
                rptBatchFill.AddItemDataColumnInfo = GetItemDataColumnInfo(dyFillSchema);
            }

            // Cell formula settings are built for cash flow, profit and loss and balance reports,
            // but not for monthly balance.
            if (curRpt.FRptType == GARTEDOREnums.enuReportType.KDCash || curRpt.FRptType == GARTEDOREnums.enuReportType.KDPL || curRpt.FRptType == GARTEDOREnums.enuReportType.KDBalance)
            {
                rptBatchFill.CellFormulaFillInfo = GetCellFormulaFillInfo(dyFillSchema);
            }

            // Custom formulas are appended to the filler's list, and the fill runs with the
            // summary flag false.
            rptBatchFill.CustomFormulaInfos.AddRange(this.GetCusotmFormulaInfos(rptBatchFill.RptItemFillInfo, rptBatchFill.ItemDataTypeFillInfo));
            rptBatchFill.BatchFill(styleType, false);
        }

        /// <summary>
        /// Builds the report-item settings from the schema's CR_WizardItem entries; entries without
        /// a linked item are skipped.
        /// </summary>
        private RptItemFillInfo GetRptItemFilInfo(DynamicObject dyFillSchema)
        {
            RptItemFillInfo itemFillInfo = new RptItemFillInfo();

            itemFillInfo.ListRptItemParams = new List<RptItemParams>();

            GARTEDOREnums.KDBatchFillDirection fillDirection;
            // An unparsable FillDirection leaves the enum default, as in FillSampleWithShemaInfo.
            Enum.TryParse<GARTEDOREnums.KDBatchFillDirection>(dyFillSchema["FillDirection"].ToString(), out fillDirection);
            itemFillInfo.BatchFillDirection = fillDirection;

            itemFillInfo.IsAutoIndent = Convert.ToBoolean(dyFillSchema["IsAutoIndent"]);

            DynamicObjectCollection schemaItems = dyFillSchema["CR_WizardItem"] as DynamicObjectCollection;
            // Sort is called before the loop to order the entries by their Seq field, so the
            // parameter list follows the schema's sequence.
            schemaItems.Sort(dy => dy["Seq"]);

            foreach (var item in schemaItems)
            {
                DynamicObject rptItem = item["ItemId"] as DynamicObject;

                if (rptItem != null)
                {
                    // IsCalculate is the inverse of the item's IsText flag. The text fields are
                    // read with ToString, so each must be present on the linked item.
                    itemFillInfo.ListRptItemParams.Add(new RptItemParams()
                    {
                        IsCalculate = !Convert.ToBoolean(rptItem["IsText"]),
                        IsStartNewRowOrCol = Convert.ToBoolean(item["NewLine"]),
                        ItemCellFormula = rptItem["AcctFormula"].ToString(),
                        ItemDataSource = rptItem["DataResource"].ToString(),
                        ItemShowName = rptItem["RptShowName"].ToString(),
                        RptItemID = Convert.ToInt64(rptItem["Id"]),
                        RptItemName = rptItem["Name"].ToString(),
                        RptItemNumber = rptItem["Number"].ToString(),
                    });
                }
            }

            return itemFillInfo;
        }

        /// <summary>
        /// Builds the data-type settings for single samples. It copies the FillBy grouping and
        /// eleven flags from schema fields, then adds one parameter entry per CR_WizardItemDataType
        /// row that links a data type, ordered by Seq.
        /// </summary>
        private ItemDataTypeFillInfo GetItemDataTypeFillInfo(DynamicObject dyFillSchema)
        {
            ItemDataTypeFillInfo fillInfo = new ItemDataTypeFillInfo();

            fillInfo.ListItemDataTypeParams = new List<ItemDataTypeParams>();
            fillInfo.FillGroupBy = dyFillSchema["FillBy"].ToString();
            fillInfo.IsFirstColumn = Convert.ToBoolean(dyFillSchema["ISFIRSTCOLUMN"]);
            fillInfo.IsFillElimination = Convert.ToBoolean(dyFillSchema["IsElimination"]);
            fillInfo.IsFillCellFormula = Convert.ToBoolean(dyFillSchema["IsAccessFormula"]);
            fillInfo.IsFillCustomFormula = Convert.ToBoolean(dyFillSchema["IsAccFlaIsItemFla"]);
            fillInfo.IsFillConsolidate = Convert.ToBoolean(dyFillSchema["IsConsolidate"]);
            fillInfo.IsFillAdjust = Convert.ToBoolean(dyFillSchema["IsAdjust"]);
            fillInfo.IsFillItemDataType = Convert.ToBoolean(dyFillSchema["IsItemDataType"]);
            fillInfo.IsFillItemFormula = Convert.ToBoolean(dyFillSchema["IsItemFormula"]);
            fillInfo.IsFillRptItem = Convert.ToBoolean(dyFillSchema["IsRptItem"]);
            fillInfo.IsFillSingle = Convert.ToBoolean(dyFillSchema["IsSingle"]);
            fillInfo.IsFillSummary = Convert.ToBoolean(dyFillSchema["IsSummary"]);

            DynamicObjectCollection schemaItemDataTypes = dyFillSchema["CR_WizardItemDataType"] as DynamicObjectCollection;
            schemaItemDataTypes.Sort(dy => dy["Seq"]);

            foreach (var item in schemaItemDataTypes)
            {
                DynamicObject itemDataType = item["ItemDataTypeId"] as DynamicObject;

                if (itemDataType != null)
                {
                    // ItemDate and ItemYear are both read from the entry's Year field, and Period
                    // fills ItemPeriod.
                    fillInfo.ListItemDataTypeParams.Add(new ItemDataTypeParams()
                    {
                        ItemDataTypeID = Convert.ToInt64(itemDataType["Id"]),
                        ItemDataTypeName = itemDataType["Name"].ToString(),
                        ItemDataTypeNumber = itemDataType["Number"].ToString(),
                        ItemDate = Convert.ToInt32(item["Year"]),
                        ItemPeriod = Convert.ToInt32(item["Period"]),
                        ItemYear = Convert.ToInt32(item["Year"]),
                        AutoGetData = Convert.ToBoolean(itemDataType["AutoGetData"]),
                        RefFormula = itemDataType["Formula"].ToString()
                    });
                }
            }

            return fillInfo;
        }

        /// <summary>
        /// Copies the same grouping and flags as GetItemDataTypeFillInfo but builds no
        /// ListItemDataTypeParams; it is used for the summary batch fill.
        /// </summary>
        private ItemDataTypeFillInfo GetSummaryItemDataTypeFillInfo(DynamicObject dyFillSchema)
        {
            return new ItemDataTypeFillInfo()
            {
                FillGroupBy = dyFillSchema["FillBy"].ToString(),
                IsFirstColumn = Convert.ToBoolean(dyFillSchema["ISFIRSTCOLUMN"]),
                IsFillElimination = Convert.ToBoolean(dyFillSchema["IsElimination"]),
                IsFillCellFormula = Convert.ToBoolean(dyFillSchema["IsAccessFormula"]),
                IsFillCustomFormula = Convert.ToBoolean(dyFillSchema["IsAccFlaIsItemFla"]),
                IsFillConsolidate = Convert.ToBoolean(dyFillSchema["IsConsolidate"]),
                IsFillAdjust = Convert.ToBoolean(dyFillSchema["IsAdjust"]),
                IsFillItemDataType = Convert.ToBoolean(dyFillSchema["IsItemDataType"]),
                IsFillItemFormula = Convert.ToBoolean(dyFillSchema["IsItemFormula"]),
                IsFillRptItem = Convert.ToBoolean(dyFillSchema["IsRptItem"]),
                IsFillSingle = Convert.ToBoolean(dyFillSchema["IsSingle"]),
                IsFillSummary = Convert.ToBoolean(dyFillSchema["IsSummary"])
            };
        }


        /// <summary>
        /// Adds one data column per CR_WizardAddDataCol entry, in collection order without sorting,
        /// copying the linked data type's number, name and formula.
        /// </summary>
        private AddItemDataColumnInfo GetItemDataColumnInfo(DynamicObject dyFillSchema)
        {
            AddItemDataColumnInfo addColInfo = new AddItemDataColumnInfo();

            addColInfo.ListAddItemDataTypeInfo = new List<AddItemDataTypeInfo>();

            DynamicObjectCollection schemaItemDataTypes = dyFillSchema["CR_WizardAddDataCol"] as DynamicObjectCollection;

            foreach (var item in schemaItemDataTypes)
            {
                DynamicObject addColDataType = item["AddItemDataTypeId"] as DynamicObject;

                addColInfo.ListAddItemDataTypeInfo.Add(new AddItemDataTypeInfo()
                {
                    ItemDataTypeNumber = addColDataType["Number"].ToString(),
                    ItemDataTypeName = addColDataType["Name"].ToString(),
                    RefFormula = addColDataType["Formula"].ToString()
                });
            }

            return addColInfo;
        }


        /// <summary>
        /// Collects cell formula settings. The account book, currency, currency unit and
        /// organization are each copied only when the schema links one, so absent ones keep the new
        /// object's defaults.
        /// </summary>
        private CellFormulaFillInfo GetCellFormulaFillInfo(DynamicObject dyFillSchema)
        {
            CellFormulaFillInfo fillCellInfo = new CellFormulaFillInfo();

            fillCellInfo.ListCellFormulaParams = new List<CellFormulaParams>();

            var subDy = dyFillSchema["AcctBookId"] as DynamicObject;
            if (subDy != null)
            {
                fillCellInfo.AcctBookID = Convert.ToInt64(subDy["Id"]);
                fillCellInfo.AcctBookNumber = subDy["Number"].ToString();
            }

            subDy = dyFillSchema["CurrencyId"] as DynamicObject;
            if (subDy != null)
            {
                fillCellInfo.CurrencyID = Convert.ToInt64(subDy["Id"]);
                fillCellInfo.CurrencyNumber = subDy["Number"].ToString();
            }

            subDy = dyFillSchema["CurrencyUnitId"] as DynamicObject;
            if (subDy != null)
            {
                fillCellInfo.CurrUnitID = Convert.ToInt64(subDy["Id"]);
                fillCellInfo.CurrUnitNumber = subDy["Number"].ToString();
            }

            // AccessFormula is an index that GetCellFormulaName maps to a formula name.
            fillCellInfo.FormulaName = GetCellFormulaName(Convert.ToInt32(dyFillSchema["AccessFormula"]));

            subDy = dyFillSchema["AcctOrgId"] as DynamicObject;
            if (subDy != null)
            {
                fillCellInfo.OrgID = Convert.ToInt64(subDy["Id"]);
                fillCellInfo.OrgNumber = subDy["Number"].ToString();
            }

            GARTEDOREnums.enuCycle cycle;
            // An unparsable Cycle leaves the enum default.
            Enum.TryParse<GARTEDOREnums.enuCycle>(dyFillSchema["Cycle"].ToString(), out cycle);

            fillCellInfo.RptCycle = cycle;

            // AdjustOption "1" maps to "B", and any other value, including "0", maps to "A".
            fillCellInfo.AdjustOption = dyFillSchema["AdjustOption"].ToString().Equals("1") ? "B" : "A";

            // Formula entries are cast directly, so each must link an access data type; they are
            // ordered by Seq before being read.
            DynamicObjectCollection schemaFormulas = (DynamicObjectCollection)dyFillSchema["CR_WizardFormulaEntry"];
            schemaFormulas.Sort(dy => dy["Seq"]);

            foreach (var item in schemaFormulas)
            {
                fillCellInfo.ListCellFormulaParams.Add(new CellFormulaParams()
                {
                    ItemDataTypeNumber = ((DynamicObject)item["FAccessDataTypeId"])["Number"].ToString(),
                    FormulaDataType = item["AccessType"].ToString(),
                    FormulaEndPeriod = Convert.ToInt32(item["AccessEndPeriod"]),
                    FormulaStartPeriod = Convert.ToInt32(item["AccessStarPeriod"]),
                    FormulaYear = Convert.ToInt32(item["AccessYear"])
                });
            }

            return fillCellInfo;
        }

        /// <summary>
        /// 获取自定义公式
        /// </summary>
        /// <returns></returns>
        /// <param name="rptItemFillInfo"></param>
        /// <param name="itemDataTypeFillInfo"></param>
        private List<CustomFormulaInfo> GetCusotmFormulaInfos(RptItemFillInfo rptItemFillInfo, ItemDataTypeFillInfo itemDataTypeFillInfo)
        {
            #region 补充自定义公式只有在填充为科目公式或科目取数才获取
            // Custom formulas are fetched only when both the cell formula flag and the custom
            // formula flag are set, but management profit reports always fetch them. Example: on a
            // balance report with IsFillCellFormula true and IsFillCustomFormula false, an empty
            // list comes back without a service call.
            if (!itemDataTypeFillInfo.IsFillCellFormula || !itemDataTypeFillInfo.IsFillCustomFormula)
            {
                if (this.currWorkBook.FRptType != GARTEDOREnums.enuReportType.ManageProfit)
                    return new List<CustomFormulaInfo>();
            }
            #endregion

            // Passes every item id and every data type id; the static overload removes duplicates.
            return GetCusotmFormulaInfos(rptItemFillInfo.ListRptItemParams.Select(p => p.RptItemID),
                                         itemDataTypeFillInfo.ListItemDataTypeParams.Select(p => p.ItemDataTypeID),
                                         this.currWorkBook);
        }

        /// <summary>
        /// 根据科目和数据类型获取自定义公式
        /// </summary>
        /// <param name="itemIdList"></param>
        /// <param name="itemDataTypeIdList"></param>
        /// <param name="reportCtl"></param>
        /// <returns></returns>
        internal static List<CustomFormulaInfo> GetCusotmFormulaInfos(IEnumerable<long> itemIdList, IEnumerable<long> itemDataTypeIdList, ReportCtl reportCtl)
        {
            // Ids become comma-separated filter strings with duplicates dropped. Example: item ids
            // 5, 7, 5 give "5,7".
            string filterItemIds = string.Join(",", itemIdList.Distinct());
            string filterItemDataTypeIds = string.Join(",", itemDataTypeIdList.Distinct());
            string filterUseType = GetUseType(reportCtl.FRptType);
            // Use type "3" filters by the report's profit center; other use types filter by its
            // organization.
            long orgOrCenterId = filterUseType == "3" ? reportCtl.FProfitCenterId : reportCtl.FOrgId;
            GARTEDORRptServiceProxy rptService = new GARTEDORRptServiceProxy();

            DynamicObjectCollection customFormulaInfos = rptService.GetCustomFormulas(filterItemIds, filterItemDataTypeIds, filterUseType, orgOrCenterId);

            List<CustomFormulaInfo> formulaInfos = new List<CustomFormulaInfo>();

            //按公式分组，每个自定义公式只处理一次
            foreach (var formulaGroup in customFormulaInfos.GroupBy(p => p["FID"]))
            {
                // Rows are grouped by FID. Item, data type, use type and expression come from the
                // group's first row, and the other rows only add their FOrgOrCenterId.
                DynamicObject customFormulaInfo = formulaGroup.First();

                CustomFormulaInfo cfi = new CustomFormulaInfo
                {

                    ItemId = Convert.ToInt64(customFormulaInfo["FItemId"]),
                    ItemDataTypeId = Convert.ToInt64(customFormulaInfo["FItemDataType"]),
                    UseType = Convert.ToString(customFormulaInfo["FUseType"]),
                    Formual = Convert.ToString(customFormulaInfo["FExpress"]) //自定义公式表达式
                };

                // FFunctionIds is split on underscores. Blank parts and parts containing commas
                // are dropped, and the rest are parsed as longs and deduplicated. Example:
                // "12_34__12" yields 12 and 34. A non-numeric part throws a FormatException.
                cfi.CustomFuncIds = Convert.ToString(customFormulaInfo["FFunctionIds"])
                                           .Split(new char[] { '_' })
                                           .Where(p => !string.IsNullOrWhiteSpace(p) && !(p.Contains(",")))
                                           .Select(p => Convert.ToInt64(p))
                                           .Distinct()
                                           .ToList();

                // Every row's organization or center id in the group is added, to ProfitCenterIds
                // for use type "3" and to OrgIds otherwise; duplicates are kept.
                if (filterUseType == "3")
                {
                    cfi.ProfitCenterIds.AddRange(formulaGroup.Select(p => Convert.ToInt64(p["FOrgOrCenterId"])));
                }
                else
                {
                    cfi.OrgIds.AddRange(formulaGroup.Select(p => Convert.ToInt64(p["FOrgOrCenterId"])));
                }

                formulaInfos.Add(cfi);
            }

            return formulaInfos;
        }

        /// <summary>
        /// 获取报表类型
        /// </summary>
        /// <param name="rptType"></param>
        /// <returns></returns>
        internal static string GetUseType(GARTEDOREnums.enuReportType rptType)
        {
            string filterUseType;
            // Balance, cash, profit and loss and single reports map to "1", the two conversion
            // types map to "2" and the two management types map to "3". Any other type falls back
            // to "1".
            switch (rptType)
            {
                case GARTEDOREnums.enuReportType.KDBalance:
                case GARTEDOREnums.enuReportType.KDCash:
                case GARTEDOREnums.enuReportType.KDPL:
                case GARTEDOREnums.enuReportType.KDSingleRpt:
                    filterUseType = "1";
                    break;
                case GARTEDOREnums.enuReportType.Conversion:
                case GARTEDOREnums.enuReportType.ConversionMon:
                    filterUseType = "2";
                    break;
                case GARTEDOREnums.enuReportType.ManageProfit:
                case GARTEDOREnums.enuReportType.ManageBalance:
                    filterUseType = "3";
                    break;
                default:
                    filterUseType = "1";
                    break;
            }

            return filterUseType;
        }

        public static string GetCellFormulaName(int index)
        {
            // Maps the AccessFormula indexes 0 to 5 to formula names. Out-of-range indexes, such
            // as 7 or -1, give "Acct", the same as index 0.
            switch (index)
            {
                case 0:
                    return "Acct";
                case 1:
                    return "AcctCash";
                case 2:
                    return "Item Formula";
                case 3:
                    return "Bom";
                case 4:
                    return "WRZ";
                case 5:
                    return "CHSF";
                default:
                    return "Acct";
            }
        }
        #endregion

        #region 单表样本
        private void FillSampleWithSampleInfo(CRFillWizardReturnInfo fillWizardReturnInfo)
        {
            // Copies sheets from another single-report sample. ReturnValue is deserialized into
            // CRFillSampleInfo, whose sample id must parse as a GUID and whose sheet list names
            // the sheets to copy.
            CRFillSampleInfo fillSampleInfo = KDObjectConverter.DeserializeObject<CRFillSampleInfo>(fillWizardReturnInfo.ReturnValue.ToString());

            if (fillSampleInfo == null)
            {
                return;
            }

            GARTEDORRptServiceProxy gartedorRptService = new GARTEDORRptServiceProxy();
            // The report detail is loaded with a new context for the CR subsystem, not with the
            // stored consolidation context.
            GARTEDORContext gartedorCtx = new GARTEDORContext() { SubSystemName = "CR" };

            Kingdee.BOS.SyveDor.Entity.EDalvaVia eDalvaVia = gartedorRptService.GetReportDetail(gartedorCtx, Guid.Parse(fillSampleInfo.FCRSingleSampleID));
           
            IEnumerable<string> selectSheetIds = fillSampleInfo.SheetsInfo.Select(sheetInfo => sheetInfo.SheetID);
            // Selected sheet ids are matched against the string form of each sample sheet's
            // FSheetID. The fill receives sheet names, and ids with no match are ignored.
            List<string> selectSheetNames = eDalvaVia.Sheets.Where(sheet => selectSheetIds.Contains(sheet.FSheetID.ToString())).Select(sheet => sheet.FName).ToList();

            // The active sheet index is saved before the fill and restored after it, so the user
            // is left on the sheet they started from.
            int currSheetIndex = currWorkBook.ActiveSheet.FIndex;

            currWorkBook.FillSheetByEDalvaVia(eDalvaVia, selectSheetNames);
            currWorkBook.ActiveSheet = currWorkBook.Sheets[currSheetIndex];
        }

        /// <summary>
        /// Counts the cells the template's dimensions take: one per dimension item plus one per
        /// extend property. Example: two items with 1 and 2 extend properties give 2 + 1 + 2 = 5.
        /// </summary>
        private int GetDiffIndex(DynamicRangeModel rangeModel)
        {
            int diffCellIndex = rangeModel.DimensionItemGroup.Count;

            foreach (KDDynamicDimensionItem item in rangeModel.DimensionItemGroup)
            {
                diffCellIndex += item.ExtendProperties.Count;
            }

            return diffCellIndex;
        }
        #endregion
        #endregion
    }
}
