/*
 * Drives two modal flows for elimination reports on a CR workbook. In the first, FillDimensionData
 * or InsertDimensionData stores the range, workbook, callback and insert row. SelectDimensionData
 * then opens a company selector with the range's elimination type, schemes and already chosen
 * company ids. The handler turns each returned company and its packed account dimensions into a
 * one-item dimension group and fills or inserts those groups into the range. In the second,
 * FillTemplateByElimTemplate opens a template form whose result becomes report items and a single
 * company dimension, and the active sheet model is filled from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Client.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.SoldeRelCtl.DynamicModel;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    public class CRFillElimReportWizard
    {
        /// <summary>
        /// These fields are set by the public entry methods and read later by the dialog handlers,
        /// so each entry call replaces the state of any earlier one.
        /// </summary>
        private DynamicRangeModel _rangeModel;
        private CRReportCtl _currentWorkbook;
        private Action _afterFillAction;
        private int _insertStartRow;

        /// <summary>
        /// 弹出对话框选择维度数据
        /// </summary>
        private void SelectDimensionData(string operation, DialogReturnHandler handler)
        {
            Context ctx = _currentWorkbook.Context;
            XPFClientAppProxy client = new XPFClientAppProxy(ctx);

            JSONObject parameters = new JSONObject();
            parameters.Add("Operation", operation);
            parameters.Add("ScopeTypeID", _currentWorkbook.FScopeTypeId);
            parameters.Add("ScopeID", _currentWorkbook.FScopeId);
            parameters.Add("OrgID", _currentWorkbook.FOrgId);
            parameters.Add("ElimTypeID", _rangeModel.EliminationTypeID);
            // The first scheme id is sent on its own alongside the distinct list, so the range
            // needs at least one scheme id or the indexer throws.
            parameters.Add("WizardSchemeId", _rangeModel.WizardSchemeIds[0]);
            parameters.Add("WizardSchemeIds", _rangeModel.WizardSchemeIds.Distinct().ToArray());

            // The companies already placed in the range are sent as SelectedID.
            parameters.Add("SelectedID", GetSelectedCompanyIds(_rangeModel));

            client.ShowClientDynamicForm("CR_ElimCompanySelecotr", handler, parameters, ShowFormType.Modal, "");
        }

        // 获取动态区域中设置的任务单元格中的公司ID
        private List<string> GetSelectedCompanyIds(DynamicRangeModel rangeModel)
        {
            // Takes the ID of the first item in each existing group, one entry per group in group
            // order. Duplicates are kept, and an empty group makes First() throw
            // InvalidOperationException.
            var selectedIds = new List<string>();
            var groups = rangeModel.GetDimensionData();
            foreach (var group in groups)
            {
                selectedIds.Add(group.First().ID);
            }

            return selectedIds;
        }

        /// <summary>
        /// 填充单元格数据
        /// </summary>
        public void FillDimensionData(CRReportCtl currentWorkbook, DynamicRangeModel rangeModel, Action afterFillAction)
        {
            _rangeModel = rangeModel;
            _currentWorkbook = currentWorkbook;
            _afterFillAction = afterFillAction;
            // Opens the selector in Fill mode; the range changes only later, in
            // FillDimensionDataReturnHandler.
            SelectDimensionData("Fill", FillDimensionDataReturnHandler);
        }

        private void FillDimensionDataReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK)
            {
                // An OK with no value returns without running the callback.
                if (dialogReturnArgs.ReturnValue == null)
                {
                    return;
                }

                var groups = GetReturnDimension(dialogReturnArgs.ReturnValue);

                // An empty selection leaves the range unchanged, but the callback below still runs
                // because it sits outside this check.
                if (groups.Count > 0)
                {
                    // True is passed where the other wizard passes its access-formula flag.
                    _rangeModel.FillDimensionData(groups, _currentWorkbook, true);
                }

                _afterFillAction?.Invoke();
            }
        }

        /// <summary>
        /// 内插
        /// </summary>
        public void InsertDimensionData(CRReportCtl currentWorkbook, DynamicRangeModel rangeModel, Int32 row,
            Action afterInsertAction = null)
        {
            _rangeModel = rangeModel;
            _currentWorkbook = currentWorkbook;
            _afterFillAction = afterInsertAction;
            // Stored so InsertDimensionDataReturnHandler can insert at this row after the dialog
            // returns.
            _insertStartRow = row;
            SelectDimensionData("Insert", InsertDimensionDataReturnHandler);
        }

        private void InsertDimensionDataReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK)
            {
                if (dialogReturnArgs.ReturnValue == null)
                {
                    return;
                }

                var groups = GetReturnDimension(dialogReturnArgs.ReturnValue);

                if (groups.Count > 0)
                {
                    // Same handling as fill, but it inserts at the stored row and passes no
                    // formula flag.
                    _rangeModel.InsertDimensionData(groups, _currentWorkbook, _insertStartRow);
                }

                _afterFillAction?.Invoke();
            }
        }

        /// <summary>
        /// 获取选择对话框返回的维度信息
        /// </summary>
        private List<KDDynamicDimensionDataGroup> GetReturnDimension(object data)
        {
            var groups = new List<KDDynamicDimensionDataGroup>();

            // A null parse result yields an empty list, which the handlers treat as nothing
            // selected.
            var jsonArray = StringUtils.ToJSONArray(data.ToString());

            if (jsonArray != null)
            {
                // Each element must be a dictionary with CompanyID, CompanyNumber, CompanyName and
                // AcctDimension, and a missing key throws. CompanyID and CompanyNumber use
                // ToString and throw on null, while Convert.ToString turns a null name or
                // dimension into an empty string.
                foreach (Dictionary<string, object> dict in jsonArray)
                {
                    var group = new KDDynamicDimensionDataGroup();
                    // Every company becomes its own group with one item tied to the range's first
                    // dimension item, so the range needs at least one dimension item.
                    var dimensionData = new KDDynamicDimensionData(_rangeModel.DimensionItemGroup[0],
                        dict["CompanyID"].ToString(),
                        dict["CompanyNumber"].ToString(), Convert.ToString(dict["CompanyName"]));

                    dimensionData.FlexItems = SplitAcctDimensions(Convert.ToString(dict["AcctDimension"]));

                    group.Add(dimensionData);
                    groups.Add(group);
                }
            }

            return groups;
        }

        /// <summary>
        /// 拆解辅助核算包
        /// </summary>
        private List<KDDynamicFlexItem> SplitAcctDimensions(string acctDimensions)
        {
            // Splits on '|' into segments, and each segment's comma fields give the constructor
            // argument, Name, and a colon pair for ValueNumber1 and ValueNumber2. For example
            // "A,Dept,01:05|B" gives item A named Dept with values 01 and 05, and item B with only
            // its first field. Blank segments are skipped; fields past the third and values past
            // the second are ignored.
            var items = new List<KDDynamicFlexItem>();

            if (!string.IsNullOrWhiteSpace(acctDimensions))
            {
                var groups = acctDimensions.Split('|');
                foreach (var group in groups)
                {
                    if (!string.IsNullOrWhiteSpace(group))
                    {
                        var infos = group.Split(',');
                        KDDynamicFlexItem item = new KDDynamicFlexItem(infos[0]);

                        if (infos.Length >= 2)
                        {
                            item.Name = infos[1];
                        }

                        if (infos.Length >= 3)
                        {
                            var @values = infos[2].Split(':');
                            item.ValueNumber1 = values[0];
                            if (values.Length >= 2)
                            {
                                item.ValueNumber2 = values[1];
                            }
                        }

                        items.Add(item);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// 提示通过抵消体系取数
        /// </summary>
        public void FillTemplateByElimTemplate(CRReportCtl currentWorkbook, Int32 elimTypeId)
        {
            // Only the workbook is stored; this flow does not use the range, callback or row
            // fields.
            _currentWorkbook = currentWorkbook;
            XPFClientAppProxy client = new XPFClientAppProxy(_currentWorkbook.Context);
            JSONObject parameters = new JSONObject();
            parameters.Add("ElimTypeID", elimTypeId);
            client.ShowClientDynamicForm("CR_FillByElimTemplate", SelectElimTemplateReturnHandler, parameters,
                ShowFormType.Modal, "");
        }

        private void SelectElimTemplateReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK && dialogReturnArgs.ReturnValue != null)
            {
                var result = StringUtils.ToJSONObject(dialogReturnArgs.ReturnValue.ToString());
                if (result == null)
                {
                    return;
                }

                // Templates and Formulas are re-serialized and re-parsed to obtain arrays of
                // dictionaries.
                var templates = StringUtils.ToJSONArray(Kingdee.BOS.Util.JsonUtil.Serialize(result["Templates"]));
                var formulas = StringUtils.ToJSONArray(Kingdee.BOS.Util.JsonUtil.Serialize(result["Formulas"]));

                // The first template decides the elimination and transaction types for the whole
                // fill, so the result must contain at least one template.
                var first = templates[0] as Dictionary<string, object>;
                var elimType = Convert.ToInt32(first["ElimTypeID"]);
                var transType = Convert.ToInt32(first["TransTypeID"]);
                var reportItemGroup = new KDDynamicReportItemGroup();
                var accessFormulaGroup = new KDDynamicRptAccessFormulaGroup();

                foreach (Dictionary<string, object> template in templates)
                {
                    var dataTypeId = Convert.ToInt32(template["ItemDataTypeID"]);
                    var dataTypeNumber = template["ItemDataTypeNumber"].ToString();

                    // The display name joins item and data type names, e.g. ItemName X and
                    // ItemDataTypeName Y give "X(Y)".
                    var item = new KDDynamicReportItem(Convert.ToInt32(template["ItemID"]),
                        template["ItemNumber"].ToString(), template["ItemDataResource"].ToString(),
                        dataTypeId, dataTypeNumber, string.Format("{0}({1})", template["ItemName"], template["ItemDataTypeName"]));
                    reportItemGroup.Add(item);

                    // Because of the break, only the first formula whose ItemDataTypeID matches
                    // the template's data type is used, and a template with no match gets no
                    // formula. The account expression comes from the template, while the book,
                    // currency, access type, year and periods come from the formula.
                    foreach (Dictionary<string, object> formula in formulas)
                    {
                        if (Convert.ToInt32(formula["ItemDataTypeID"]) != dataTypeId)
                        {
                            continue;
                        }

                        var formulaGroup = new KDDynamicRptAccessFormula()
                        {
                            AccessFormulaParam = new WizardSchemeAcctFormulaParam()
                            {
                                ItemID = Convert.ToInt64(template["ItemID"]),
                                ItemNumber = template["ItemNumber"].ToString(),
                                ItemDataTypeID = dataTypeId,
                                ItemDataTypeNumber = dataTypeNumber,
                                AcctBookNumber = formula["AcctBookNumber"].ToString(),
                                CurrencyNumber = formula["CurrencyNumber"].ToString(),
                                AcctNumberExpression = template["AcctFormula"].ToString(),
                                FormulaFetchType = formula["AccessType"].ToString(),
                                Year = Convert.ToInt32(formula["Year"]),
                                StartPeriod = Convert.ToInt32(formula["StartPeriod"]),
                                EndPeriod = Convert.ToInt32(formula["EndPeriod"])
                            }
                        };

                        accessFormulaGroup.Add(formulaGroup);
                        break;
                    }
                }

                // When the first template's ElimTypeID is 10001, the single dimension item uses
                // number 2, BGWD02_SYS and the first resource label; any other value uses 1,
                // BGWD01_SYS and the second label.
                var companyName = elimType == 10001 ? ResManager.LoadKDString("被投资公司", "002417030020336", SubSystemType.FIN) : ResManager.LoadKDString("关联公司", "002417030020337", SubSystemType.FIN);
                var companyNumber = elimType == 10001 ? 2 : 1;
                var dimensionNumber = elimType == 10001 ? "BGWD02_SYS" : "BGWD01_SYS";
                var dimensionGroup = new KDDynamicDimensionItemGroup();
                dimensionGroup.Add(new KDDynamicDimensionItem(companyNumber, dimensionNumber, companyName));

                // Fills the active sheet model with the dimension group and report items, passing
                // the active cell's row index and 0 as the last two arguments.
                _currentWorkbook.DynamicReportModel.GetActiveSheetModel().FillTemplate(elimType, transType,
                    dimensionGroup, reportItemGroup, _currentWorkbook.ActiveCell.RowIndex, 0);
            }
        }
    }
}
