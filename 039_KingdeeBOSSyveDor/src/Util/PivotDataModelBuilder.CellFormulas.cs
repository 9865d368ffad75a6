/*
 * Builds and rewrites the formulas of pivot data cells. AutoFillFormula picks, per data cell,
 * between a stored formula or value and dimension filling. FillAcctOrAcctCashParameter fills the
 * account argument of an ACCT or ACCTCASH formula from the cell's dimensions or from a report
 * item's account formula, parses it with AnalyseFunction, rebuilds it with GetCellFormula, then
 * restores or recomputes the period arguments. FillItemDataTypeParameter turns an item number into
 * a cell reference through the model's ItemDataPositions, a map of the kind GetItemDataPostion
 * builds. Lookups share the model's BaseDataDynamicObject, keyed by form id and then by record id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.SyveDor.Pivot;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Expressions;
namespace Kingdee.BOS.SyveDor.Util 
{
    using Expression = Kingdee.BOS.SyveDor.Expressions.Expression; // not the namespace Kingdee.BOS.Expression
    public partial class PivotDataModelBuilder:AbstractDataModelBuilder
    {
        /// <summary>
        /// 填充科目、现金流量项目的基础数据
        /// 如果是科目信用余额，公式当中需要加上ACCTCREDIT
        /// 如果是现金流方向，公式当中需要加上ACCTCASH
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="cell"></param>
        /// <param name="pivotDataModel"></param>
        /// <returns></returns>
        private string FillAcctOrAcctCashParameter(string formula, PivotCell cell, PivotDataModel pivotDataModel, ReportProperty reportProperty, bool isActual, bool preActual, string acctFormula = null)
        {
            // An empty or whitespace formula yields an empty string, not null.
            if (string.IsNullOrWhiteSpace(formula)) { return string.Empty; }
            Formula expression = new Formula(formula);
            // Formulas with fewer than seven parameters are returned unchanged, because indexes 4
            // to 6 (the period arguments) are read further down.
            if (expression.parameters.Count() < 7) { return formula; }
            // The account argument at index 1 is filled only when it is blank; an account written
            // into the formula is kept as is.
            if (string.IsNullOrWhiteSpace(expression[1]))
            {
                string bdAccountName = string.Empty;
                string glCashFlowName = string.Empty;
                string gartedorRptItemName = string.Empty;
                string fid = string.Empty;
                // Base data keys holding the BD_Account, GARTEDOR_RptItem or GL_CashFlow marker
                // give, once the marker is removed, the dimension group number to match on the
                // cell. If several keys hold the same marker, the last one wins. For the report
                // item, the full key is also kept in fid to index the base data dictionary.
                foreach (var dynamicObject in pivotDataModel.BaseDataDynamicObject)
                {
                    if (dynamicObject.Key.Contains("BD_Account"))
                    {
                        bdAccountName = dynamicObject.Key.Replace("BD_Account", "");
                    }
                    if (dynamicObject.Key.Contains("GARTEDOR_RptItem"))
                    {
                        fid = dynamicObject.Key;
                        gartedorRptItemName = dynamicObject.Key.Replace("GARTEDOR_RptItem", "");
                    }
                    if (dynamicObject.Key.Contains("GL_CashFlow"))
                    {
                        glCashFlowName = dynamicObject.Key.Replace("GL_CashFlow", "");
                    }
                }
                // acctFormula is passed only by the recursive calls below, where it supplies one
                // account segment directly.
                if (!string.IsNullOrWhiteSpace(acctFormula))
                {
                    expression[1] = acctFormula;
                }
                else if ((expression.name.ToUpperInvariant().Equals("ACCT")) && cell.Property.LstDimensionData.Any(h => h.DimensionGroupNumber == bdAccountName))
                {
                    // For ACCT, the Number of the cell's account dimension becomes the account
                    // argument.
                    string acctNumber = Convert.ToString(cell.Property.LstDimensionData.Where(h => h.DimensionGroupNumber == bdAccountName).FirstOrDefault().Number);
                    expression[1] = acctNumber;
                }
                else if ((expression.name.ToUpperInvariant().Equals("ACCTCASH")) && cell.Property.LstDimensionData.Any(h => h.DimensionGroupNumber == glCashFlowName))
                {
                    // For ACCTCASH, the Number of the cell's cash flow dimension is used in the
                    // same way.
                    string expressionAcctNumber = Convert.ToString(cell.Property.LstDimensionData.Where(h => h.DimensionGroupNumber == glCashFlowName).FirstOrDefault().Number);
                    expression[1] = expressionAcctNumber;
                }
                else if (cell.Property.LstDimensionData.Any(h => h.DimensionGroupNumber == gartedorRptItemName))
                {

                    //查找数据桥接的科目名称
                    string result = string.Empty;                   
                    string itemNumber = cell.Property.LstDimensionData.Where(h => h.DimensionGroupNumber == gartedorRptItemName).Select(p => Convert.ToString(p.ID)).FirstOrDefault();
                    string formulaRpt = string.Empty;
                    DynamicObject dy = pivotDataModel.BaseDataDynamicObject[fid][itemNumber];
                    // For ACCT with DataResource "1", the item's AcctFormula is split on brackets.
                    // For example, "[1001]+[1002]" splits into "", "1001", "+", "1002", "". The
                    // loop stops before the last piece and skips blanks. Each account piece makes
                    // a recursive call that returns a full formula, and "+" or "-" is appended
                    // between them. The result is ACCT(...1001...)+ACCT(...1002...).
                    if (expression.name.ToUpperInvariant().Equals("ACCT")
                        && dy != null 
                        && Convert.ToString(dy["DataResource"]) == "1" 
                        && !string.IsNullOrWhiteSpace(Convert.ToString(dy["AcctFormula"])))
                    {
                        formulaRpt = Convert.ToString(dy["AcctFormula"]);
                        string[] arrStr = formulaRpt.Split(new char[] { '[', ']' });
                        for (int i = 0; i < arrStr.Length - 1; i++)
                        {
                            string strFormula = arrStr[i].ToString();
                            if (!string.IsNullOrWhiteSpace(strFormula))
                            {
                                if (strFormula == ("+") || strFormula == ("-"))
                                {
                                    result += strFormula;
                                }
                                else
                                {
                                    result += FillAcctOrAcctCashParameter(formula, cell, pivotDataModel, reportProperty, isActual, preActual, strFormula);
                                }
                            }
                        }
                        // If every piece was blank, control falls through to the single-formula
                        // path below with the account still blank.
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            return result;
                        }
                    }
                    else if (expression.name.ToUpperInvariant().Equals("ACCTCASH")
                        && dy != null
                        && Convert.ToString(dy["DataResource"]) == "2"
                        && !string.IsNullOrWhiteSpace(Convert.ToString(dy["AcctFormula"])))
                    {
                        formulaRpt = Convert.ToString(dy["AcctFormula"]);
                        string[] arrStr = formulaRpt.Split(new char[] { '[', ']' });
                        for (int i = 0; i < arrStr.Length - 1; i++)
                        {
                            string strFormula = arrStr[i].ToString();
                            if (!string.IsNullOrWhiteSpace(strFormula))
                            {
                                if (strFormula == ("+") || strFormula == ("-"))
                                {
                                    result += strFormula;
                                }
                                else
                                {
                                    result += FillAcctOrAcctCashParameter(formula, cell, pivotDataModel, reportProperty, isActual, preActual, strFormula);
                                }
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            return result;
                        }
                    }
                }
            }

            #region 修改公式周期
            // The period arguments are saved here because GetCellFormula regenerates the whole
            // text; they are written back onto the new formula. acctParameter keeps the raw
            // account argument, trailing '|' included, for the checks further down.
            string endPeriod = expression[4];
            string startPeriod = expression[5];
            string increasePeriod = expression[6];
            string acctParameter = expression.parameters[1];
            // A trailing '|' on the account argument is removed before parsing, so "1001|" becomes
            // "1001".
            if (!string.IsNullOrWhiteSpace(expression.parameters[1]) && expression.parameters[1].TrimEnd().Last() == '|')
            {
                expression.parameters[1] = expression.parameters[1].TrimEnd().Remove(expression.parameters[1].TrimEnd().Count() - 1, 1);
            }

            // AnalyseFunction returns null when parsing fails; GetCellFormula then returns "".
            Expression functionExpression = AnalyseFunction(expression.ToString());

            // The report scheme record for the model's RptSchemeId supplies the cycles and the
            // lists of dimensions not to fill.
            Dictionary<string, DynamicObject> dicRpt = pivotDataModel.BaseDataDynamicObject["BM_RPTSCHEME"];
            DynamicObject dynamicObject = dicRpt[System.Convert.ToString(pivotDataModel.RptSchemeId)];
            List<string> lstNotFillDim = new List<string>();
            string cycles = "";
            if (dynamicObject != null)
            {
                DynamicObjectCollection dynamicObjectCollection = dynamicObject["ItemDataTypeEntity"] as DynamicObjectCollection;
                // cycles is the largest entry of the comma-separated Cycles value compared as
                // strings, so "9" ranks above "10".
                string[] arrCycles = Convert.ToString(dynamicObject["Cycles"]).Split(new[] { ',' });
                cycles = arrCycles.Max<string>();
                // preActual switches to the actual entity collection of the scheme.
                if (preActual)
                {
                    dynamicObjectCollection = dynamicObject["ItemDataTypeActualEntity"] as DynamicObjectCollection;
                }
                // Picks the row whose item data type and business type match the cell's item data
                // type.
                var obj = dynamicObjectCollection.Where(p => Convert.ToInt32(p["ItemDataType_Id"]) == cell.Property.ItemDataType.Key && Convert.ToInt32(p["BusinessType_Id"]) == cell.Property.ItemDataType.BusinessType).FirstOrDefault();
                if (obj != null)
                {
                    string strValue = string.Empty;
                    // isActual and preActual together choose one of four columns; for example
                    // isActual true with preActual false reads BudgetSJNotFillDim.
                    if (isActual)
                    {
                        if (preActual)
                        {
                            strValue = Convert.ToString(obj["ActualSJNotFillDim"]);
                        }
                        else
                        {
                            strValue = Convert.ToString(obj["BudgetSJNotFillDim"]);
                        }
                    }
                    else if (preActual)
                    {
                        strValue = Convert.ToString(obj["ActualBGNotFillDim"]);
                    }
                    else
                    {
                        strValue = Convert.ToString(obj["BudgetBGNotFillDim"]);
                    }
                    if (!string.IsNullOrWhiteSpace(strValue))
                    {
                        // The comma-separated entries are passed to GetCellFormula as dimensions
                        // that must not be filled.
                        lstNotFillDim.AddRange(strValue.Split(new[] { ',' }).ToList());
                    }
                }
            }


            // Rebuilds the formula text from the parsed expression and the cell's dimension data.
            formula = GetCellFormula(functionExpression, cell, lstNotFillDim, pivotDataModel.DicFlexNumAndName);

            Formula expression1 = new Formula(formula);
            // Puts the saved period arguments back onto the rebuilt formula.
            expression1[4] = endPeriod;
            expression1[5] = startPeriod;
            expression1[6] = increasePeriod;

            // These report types override the restored periods with the cell's own period and
            // year.
            if (reportProperty.ReportType == 63 || reportProperty.ReportType == 61)
            {
                //增长分析以及明细表，只能单周期，其他都默认为按月
                expression1[6] = cell.Property.Period.ToString();
                expression1[5] = cell.Property.Period.ToString();
                expression1[4] = cell.Property.Year.ToString();
            }
            else if (reportProperty.ReportType == 60 || reportProperty.ReportType == 62)
            {
                //多周期同比分析报表，默认按月，通用表按月
                if (pivotDataModel.PeriodInfo.MinReportCycle == "0")
                {
                    expression1[6] = "1";
                    expression1[5] = "1";
                }
                else
                {
                    expression1[6] = cell.Property.Period.ToString();
                    expression1[5] = cell.Property.Period.ToString();
                }
            }

            // Non-empty arguments 0, 2 and 3 of the original formula replace the rebuilt ones, so
            // values written into the formula win. The account at index 1 is handled separately
            // below.
            for (int i = 0; i < 4; i++)
            {
                if (!string.IsNullOrEmpty(expression.parameters[i]) && (i != 1))
                {
                    expression1.parameters[i] = expression.parameters[i];
                }
            }
            // The original account argument is kept when the raw text held '|' without ending in
            // it, as in "1001|1002".
            if (!string.IsNullOrWhiteSpace(expression.parameters[1]))
            {
                if (acctParameter.Contains("|") && acctParameter.TrimEnd().Last() != '|')
                {
                    expression1.parameters[1] = expression.parameters[1];
                }
            }
            // If any dimension has a non-null but blank Number, the original account argument is
            // kept unless it contains '|'. Here it is the value after the trailing '|' was
            // removed.
            if (cell.Property.LstDimensionData != null)
            {
                int count = 0;
                count = cell.Property.LstDimensionData.Where(h => h.Number != null)
                                          .Where(p => string.IsNullOrWhiteSpace(p.Number)).Count();
                if (count > 0 && !expression.parameters[1].Contains("|"))
                {
                    expression1.parameters[1] = expression.parameters[1];
                }
            }
            // Period arguments that start with '-', '+' or '0' are treated as relative and
            // resolved against the scheme calendar. IsReset stays true only while they are
            // rewritten.
            if (DicRptSchemeCalendar != null)
            {
                string fisrt = expression1[5].Length > 0 ? expression1[5].Substring(0, 1) : "";
                string first = expression1[6].Length > 0 ? expression1[6].Substring(0, 1) : "";
                
                if (fisrt.Equals("-") || fisrt.Equals("+") || fisrt.Equals("0") || first.Equals("-") || first.Equals("+") || first.Equals("0"))
                {
                    expression1.IsReset = true;
                    // The calendar periods for the year at index 4 are read first. Each relative
                    // value is then passed with the cell's period to GetBudgetPeriod.
                    List<int> lstPeriod = GetCalendarPeriod(expression1[4], cycles, pivotDataModel.RptSchemeId);
                    expression1[5] = GetBudgetPeriod(expression1[5], cell.Property.Period, lstPeriod, true);
                    expression1[6] = GetBudgetPeriod(expression1[6], cell.Property.Period, lstPeriod, true);
                    expression1.IsReset = false;
                }
            }
            return expression1.ToString();
            #endregion
        }
        /// <summary>
        /// 加载编码字段的编码值
        /// </summary>
        /// <param name="pivotDataModel"></param>
        /// <returns></returns>
        public string LoadmNumberFromBaseDataDynamicObject(PivotDataModel pivotDataModel, string formId, string fid)
        {
            string Number = string.Empty;
            // Returns an empty string when either the form id or the record id is missing.
            // Otherwise it returns the record's "number" field as a string.
            if (!pivotDataModel.BaseDataDynamicObject.Keys.Contains(formId)) { return Number; }
            Dictionary<string, DynamicObject> Dic = pivotDataModel.BaseDataDynamicObject[formId];
            if (!Dic.ContainsKey(fid))
            {
                return Number;
            }
            Number = Convert.ToString(Dic[fid]["number"]);
            return Number;
        }

        /// <summary>
        /// 解析函数成类
        /// </summary>
        public Expression AnalyseFunction(string formula)
        {
            // The text is adjusted with FixedOrcalXMLString before parsing. Any exception from the
            // constructor is swallowed, so callers receive null on bad input.
            formula = formula.FixedOrcalXMLString();
            Expression funcExpression = null;
            try
            {

                funcExpression = new Expression(formula);

            }
            catch
            { }

            return funcExpression;


        }
        /// <summary>
        /// 获得单元格组装单表的公示
        /// </summary>
        /// <param name="exp">函数解析后的类</param>
        /// <returns>返回组装好的公式</returns>
        public string GetCellFormula(Expression exp, PivotCell cellValue, List<string> lstNotFillDim,
            Dictionary<string, Tuple<string, string>> dicFlexNumAndName)
        {
            // A null expression, for example after a failed parse, gives an empty formula.
            if (exp == null)
            {
                return "";
            }
            string strFormula = "";

            // Only ACCT and ACCTCASH functions produce text. Each match overwrites strFormula, so
            // with several such functions only the last one's result is returned.
            foreach (var item in exp.ListFunctions)
            {
                DynamicDimensionFormula dynamicDimensionFormula = new DynamicDimensionFormula(item.Name.ToUpperInvariant());
                switch (item.Name.ToUpperInvariant())
                {
                    case "ACCT":
                    case "ACCTCASH":
                        Dictionary<int, string> dicParameter = new Dictionary<int, string>();
                        // Each argument's text, with double quotes removed, is stored by position.
                        // The first four map to book, account, data type and currency, so at least
                        // four arguments are expected.
                        for (int i = 0; i < item.Expressions.Count; i++)
                        {
                            var pExpression = item.Expressions[i] as Kingdee.BOS.SyveDor.Expressions.ValueExpression;
                            string parameter = pExpression.Text.Replace("\"", "");
                            if (string.IsNullOrEmpty(parameter))
                            {
                                parameter = "";
                            }
                            dicParameter.Add(i, parameter);
                        }
                        dynamicDimensionFormula.AcctBookNumber = dicParameter[0];
                        dynamicDimensionFormula.AccountNumber = dicParameter[1];
                        dynamicDimensionFormula.AccessDataType = dicParameter[2];
                        dynamicDimensionFormula.CurrencyNumber = dicParameter[3];
                        //获取核算维度ID和编码、名字的关系
                        foreach (var dimension in cellValue.Property.LstDimensionData)
                        {
                            if (dicFlexNumAndName.ContainsKey(Convert.ToString(dimension.TypeID)))
                            {

                                dimension.FlexName = dicFlexNumAndName[Convert.ToString(dimension.TypeID)].Item2;
                                dimension.FlexNumber = dicFlexNumAndName[Convert.ToString(dimension.TypeID)].Item1;
                            }

                        }
                        // The formula text is built from the updated dimension data, and
                        // lstNotFillDim is passed along.
                        strFormula = dynamicDimensionFormula.GetAcctFormulaExpression(cellValue.Property.LstDimensionData, lstNotFillDim);
                        break;
                }
            }
            return strFormula;
        }


        /// <summary>
        /// 自动填充数据,修改此公式，把外面的计算搬至此
        /// </summary>
        /// <param name="cellData">单元格信息</param>
        /// <param name="pivotDataModel">数据模型</param>
        /// <param name="dicCellFormulaValue">公式和数据的对应的字典</param>
        public void AutoFillFormula(PivotCell cellData, PivotDataModel pivotDataModel, Dictionary<string, CellFomulaValue> dicCellFormulaValue, ReportProperty reportProperty, bool preActual)
        {
            // Only non-total cells in the data or attached data area are processed; other cells
            // are left as they are.
            if (cellData.PivotArea == PivotArea.DataArea || cellData.PivotArea == PivotArea.AttachDataArea)
            {
                if (!cellData.IsTotal)
                {
                    CellFomulaValue value;
                    //如果不是自动取数,直接取数
                    if ((!cellData.Property.ItemDataType.AutoGetData) && dicCellFormulaValue.TryGetValue(cellData.Tag, out value))
                    {
                        #region 得到一个值,同时赋值给公式和数值
                        // FirstFillDim and OverlapFillDim refill the dimensions. NotOverlapFillDim
                        // copies the stored Formula and SJFormula only when they are not blank.
                        if (pivotDataModel.FillDimType == FillDimType.FirstFillDim
                            || pivotDataModel.FillDimType == FillDimType.OverlapFillDim)
                        {
                            cellData = AutoFillFormulaDimension(cellData, pivotDataModel, reportProperty, preActual);
                        }
                        else if (pivotDataModel.FillDimType == FillDimType.NotOverlapFillDim)
                        {
                            if (!string.IsNullOrWhiteSpace(value.Formula))
                            {
                                cellData.Formula = value.Formula;
                            }
                            if (!string.IsNullOrWhiteSpace(value.SJFormula))
                            {
                                cellData.SJFormula = value.SJFormula;
                            }
                        }
                        // The stored value is copied only when neither the cell nor the entry has
                        // a formula and the value is neither blank nor "0".
                        if (string.IsNullOrWhiteSpace(cellData.Formula) && string.IsNullOrWhiteSpace(value.Formula))
                        {
                            if (!string.IsNullOrWhiteSpace(value.Value) && !object.Equals(value.Value, "0"))
                            {
                                cellData.Value = value.Value;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        //自动取数的全部进行维度填充操作
                        cellData = AutoFillFormulaDimension(cellData, pivotDataModel, reportProperty, preActual);
                    }
                }
            }
        }





        #region  私有方法之自动填充数据
        /// <summary>
        /// 替换数据模块中"指标所在位置"函数
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="cell"></param>
        /// <param name="pivotDataModel"></param>
        /// <returns></returns>
        private string FillItemDataTypeParameter(string formula, PivotCell cell, PivotDataModel pivotDataModel, bool preActual)
        {
            // An empty formula yields "". A formula without parameters is returned unchanged.
            if (string.IsNullOrWhiteSpace(formula)) { return string.Empty; }
            Formula expression = new Formula(formula);
            if (expression.parameters.Count() <= 0) { return formula; }
            string itemDataTypeNumber = Convert.ToString(expression[0]).Trim();
            // With preActual and a known item number, the position stored under "<number>TOTAL" is
            // used. The column is DataRange StartX plus that position, mapped to a letter by
            // DicNumberToChar. The row is YAbsolutePosition + 1, turning a zero-based row into a
            // one-based one. For example, StartX 3, position 2 and Y 9 give the letter for 5
            // followed by "10".
            if (preActual && pivotDataModel.RptSchemeInfo.ItemDataTypes.Any(p => p.Number == itemDataTypeNumber))
            {
                itemDataTypeNumber = itemDataTypeNumber + "TOTAL";
                ItemDataPosition itemDataTypePosition;
                if (pivotDataModel.ItemDataPositions.TryGetValue(itemDataTypeNumber, out itemDataTypePosition))
                {
                    formula = pivotDataModel.DicNumberToChar[pivotDataModel.DataRange.Position.StartX + itemDataTypePosition.Position] + (cell.YAbsolutePosition + 1).ToString();
                }
            }
            else
            {
                ItemDataPosition itemDataTypePosition;
                if (pivotDataModel.ItemDataPositions.TryGetValue(itemDataTypeNumber, out itemDataTypePosition))
                {
                    // Actual-range items are placed from the start of the data range. Plan items
                    // in the data area are placed from the cell's own column: subtracting the
                    // cell's Seq gives the first column of its group. For example, X 12, Seq 2 and
                    // position 0 give column 10. If the item is missing, or the cell is in the
                    // attached area, the formula is returned unchanged.
                    if (itemDataTypePosition.IsActualRange)
                    {
                        formula = pivotDataModel.DicNumberToChar[pivotDataModel.DataRange.Position.StartX + itemDataTypePosition.Position] + (cell.YAbsolutePosition + 1).ToString();
                    }
                    else if (cell.PivotArea == PivotArea.DataArea)
                    {
                        formula = pivotDataModel.DicNumberToChar[cell.XAbsolutePosition - cell.Property.ItemDataType.Seq + itemDataTypePosition.Position] + (cell.YAbsolutePosition + 1).ToString();
                    }
                }
            }
            return formula;
        }
        /// <summary>
        /// 重新生成指标位置
        /// </summary>
        /// <param name="pivotDataModel"></param>
        /// <returns></returns>
        private Dictionary<string, ItemDataPosition> GetItemDataPostion(PivotDataModel pivotDataModel)
        {
            // Pre-actual items take positions from 0, then plan items restart at 0. A plan item
            // with the same Number as a pre-actual item replaces its entry.
            Dictionary<string, ItemDataPosition> itemDataTypes = new Dictionary<string, ItemDataPosition>();
            int position = 0;
            foreach (var item in pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes)
            {
                itemDataTypes[item.Number] = new ItemDataPosition() { ItemData = item, IsActualRange = true, Position = position++ };
            }
            position = 0;
            foreach (var item in pivotDataModel.RptSchemeInfo.ItemDataTypes)
            {
                itemDataTypes[item.Number] = new ItemDataPosition() { ItemData = item, IsActualRange = false, Position = position++ };
            }
            // Actual items start after the pre-actual columns plus one block of plan-item columns
            // per fill column dimension, or a single block if there are none. For example, 2
            // pre-actual items, 3 plan items and 4 fill column dimensions give 2 + 12 = 14.
            position = pivotDataModel.RptSchemeInfo.ItemPreActualDataTypes.Count;
            if (pivotDataModel.DicFillColumnDimension.Count > 0)
            {
                position = position + pivotDataModel.DicFillColumnDimension.Count * pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
            }
            else
            {
                position = position + pivotDataModel.RptSchemeInfo.ItemDataTypes.Count;
            }
            int count = pivotDataModel.RptSchemeInfo.ItemDataTypes.Where(p => !p.IsTotal).Count();
            int countTotal = pivotDataModel.RptSchemeInfo.ItemDataTypes.Count();
            int mccolTotalChildrenCount = 0;
            int mccolTotalCount = 0;
            // Subtotal column dimensions shrink that start. A subtotal that is not a total, has
            // exactly one detail with DetailCount 1, and whose totals are not placed ahead removes
            // countTotal columns (all plan items). Any other subtotal removes count columns (the
            // non-total plan items).
            foreach (var item in pivotDataModel.DicFillColumnDimension)
            {
                FillDimension fillDimension = item.Value;
                if (fillDimension.IsSubTotal)
                {
                    if (!fillDimension.IsTotal && fillDimension.LstDetail.Count == 1
                 && fillDimension.DetailCount == 1
                 && pivotDataModel.RptSchemeInfo.ColTotalType != TotalType.Ahead)
                    {
                        mccolTotalChildrenCount++;
                    }
                    else
                    {
                        mccolTotalCount++;
                    }
                }
            }
            position = position - mccolTotalChildrenCount * countTotal - mccolTotalCount * count;
            foreach (var item in pivotDataModel.RptSchemeInfo.ItemActualDataTypes)
            {
                itemDataTypes[item.Number] = new ItemDataPosition() { ItemData = item, IsActualRange = true, Position = position++ };
            }
            // TOTAL positions start at Item1 of the last ColumnRange cell position when any plan
            // item is not a total. Otherwise they start at the column count, minus two per actual
            // item, minus the number of total plan items.
            if (pivotDataModel.RptSchemeInfo.ItemDataTypes.Any(p => !p.IsTotal))
            {
                var v = pivotDataModel.ColumnRange.CellPosition.LastOrDefault();
                if (v.Value != null)
                {
                    position = v.Value.Item1;
                }
            }
            else
            {
               
                position = pivotDataModel.ColumnRange.Position.ColumnCount - pivotDataModel.RptSchemeInfo.ItemActualDataTypes.Count * 2;
                position = position - pivotDataModel.RptSchemeInfo.ItemDataTypes.Where(p => p.IsTotal == true).Select(p => p).ToList().Count;
            }
            foreach (var item in pivotDataModel.RptSchemeInfo.ItemDataTypes)
            {
                // Keys are the item number plus "TOTAL", the suffix FillItemDataTypeParameter
                // looks up for preActual cells.
                itemDataTypes[item.Number + "TOTAL"] = new ItemDataPosition() { ItemData = item, IsActualRange = false, Position = position++ };
            }
            return itemDataTypes;
        }
        #endregion

    }
}
