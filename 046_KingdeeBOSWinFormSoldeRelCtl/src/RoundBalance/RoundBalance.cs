/*
 * Converts a saved report's amounts into another amount unit and saves the result as a new report.
 * CreateInstance loads the report by id, checks its status and each sheet's round-balance
 * settings, and builds the report control. The constructor then caches the conversion factors of
 * the old and new unit. DoRoundBalance checks for an existing report with the same attribute
 * identity and asks before replacing it; DoRoundBalanceRpt rescales the qualifying numeric cells,
 * rebuilds the style data, deletes the replaced report and saves the new one. CheckBalance
 * evaluates each sheet's balance formulas afterwards. HaveSameReport must run before AllowReplace
 * and SaveReport, because it sets the id they read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDORFunc;
using Kingdee.BOS;
using Kingdee.BOS.SyveDor;
using System.Data;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Expressions.ValidateParam;
using System.Xml;
using GARTEDOREnums = Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.RoundBalance
{
    /// <summary>
    /// 舍位平衡
    /// </summary>
    public class RoundBalance
    {
        /// <summary>
        /// 操作成功的消息类型
        /// </summary>
        private const MessageType SuccessMessageType = (MessageType)(-1);

        /// <summary>
        /// Set by HaveSameReport on each call, and reset to Guid.Empty when no match is found.
        /// AllowReplace queries this report, and both SaveReport overloads delete it before saving.
        /// </summary>
        Guid _repeatedRptId = Guid.Empty;  // 要被替换掉的相同属性报表的ID
        GARTEDORRptServiceProxy _rptProxy = new GARTEDORRptServiceProxy();
        RoundBalanceParam _roundBalanceParam = null;
        ReportCtl _targetGARTEDOR = null;
        /// <summary>
        /// Unit conversion factors from LoadConvsFactor. A value of 0 means the factor could not be
        /// read, and both conversion paths stop with an error in that case.
        /// </summary>
        decimal _oldRatio, _newRatio; // 原金额单位与新金额单位的换算值

        /// <summary>
        /// These are static, so every instance shares them. Each CreateInstance call replaces them,
        /// even when that call returns null.
        /// </summary>
        private static Context _ctx;
        private static GARTEDORContext _gartedorContext;

        /// <summary>
        /// Private because CreateInstance validates the report and the settings of every sheet
        /// before building an instance.
        /// </summary>
        private RoundBalance(RoundBalanceParam param)
        {
            this._roundBalanceParam = param;
            this._targetGARTEDOR = param.SourceGARTEDOR;

            // The unit is taken from the first sheet whose configured unit id is nonzero. Every
            // later sheet then gets that same unit, even if it has its own setting.
            long currUnitId = 0;
            foreach (GARTEDORWorkSheet sheet in _targetGARTEDOR.Sheets)
            {
                if (currUnitId == 0)
                {
                    currUnitId = this._roundBalanceParam.GetCurrencyUnitId(sheet.FSheetID.ToString());
                }
                sheet.FCurrUnit = (int)currUnitId;
            }

            this._oldRatio = this.LoadConvsFactor(_targetGARTEDOR.FCurrUnitID);
            this._newRatio = this.LoadConvsFactor(currUnitId);
            this._targetGARTEDOR.FCurrUnitID = currUnitId;
            this._targetGARTEDOR.FDocumentStatus = "A";   // 状态为暂存
        }

        /// <summary>
        /// 检查舍位平衡设置，并对表页设置赋值
        /// </summary>
        /// <param name="sourceRptId"></param>
        /// <param name="ctx"></param>
        /// <param name="gartedorContext"></param>
        /// <returns></returns>
        public static RoundBalance CreateInstance(Guid sourceRptId, Context ctx, GARTEDORContext gartedorContext)
        {
            // An empty id returns null without any message, and it does so before the static
            // contexts are assigned.
            if (sourceRptId == Guid.Empty) { return null; }
            _ctx = ctx;
            _gartedorContext = gartedorContext;
            GARTEDORRptServiceProxy rptProxy = new GARTEDORRptServiceProxy();
            EDalvaVia eReport = rptProxy.GetReportDetail(gartedorContext, sourceRptId);
            if (eReport == null)
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("报表不存在！", "002417030020441", SubSystemType.GARTEDOR));
                return null;
            }
            if (eReport.Sheets.Count == 0)
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("报表不存在任何表页！", "002417030020442", SubSystemType.GARTEDOR));
                return null;
            }
            // Only forbid status "A" is accepted. Any other value, including null, shows the
            // disabled-report message.
            if (eReport.FForbidStatus != "A")
            {
                ShowMsgHelper.ShowMessage(string.Format(ResManager.LoadKDString("选中报表[{0}({1})]处于禁用状态，不允许进行舍位平衡！", "002417030020443", SubSystemType.GARTEDOR), eReport.FName, eReport.FNumber));
                return null;
            }
            // 转换并加载到KDS
            ReportCtl targetGARTEDOR = null;
            // The control type depends on IsFromCR. Both kinds are filled from the same EDalvaVia
            // by InitFromEDalvaVia.
            if (gartedorContext.IsFromCR)
            {
                targetGARTEDOR = new CRReportCtl(_ctx, _gartedorContext);
            }
            else
            {
                targetGARTEDOR = new SoldeRelCtl(_ctx, _gartedorContext);
            }
            targetGARTEDOR.InitFromEDalvaVia(ctx, eReport);

            // 加载舍位平衡设置
            RoundBalanceParam param = new RoundBalanceParam() { SourceGARTEDOR = targetGARTEDOR };
            // Checks run sheet by sheet, in this order: settings exist, currency unit is greater
            // than 0, decimal digits are between 2 and 16, and the ITEM-only option is ticked. The
            // first failing check on any sheet shows its message and returns null. No instance is
            // built unless every sheet passes.
            foreach (GARTEDORWorkSheet sheet in targetGARTEDOR.Sheets)
            {
                string sheetId = sheet.FSheetID.ToString();
                if (!param.HaveParam(sheetId))
                {
                    ShowMsgHelper.ShowMessage(ResManager.LoadKDString("未设置[舍位平衡设置]信息，请设置后再进行舍位平衡", "002417030020444", SubSystemType.GARTEDOR));
                    return null;
                }
                if (param.GetCurrencyUnitId(sheetId) <= 0)
                {
                    ShowMsgHelper.ShowMessage(ResManager.LoadKDString("未设置[金额单位]字段", "002417030020445", SubSystemType.GARTEDOR));
                    return null;
                }
                int decimalDigit = param.GetDecimalDigit(sheetId);
                if (decimalDigit < 2 || decimalDigit > 16)
                {
                    ShowMsgHelper.ShowMessage(ResManager.LoadKDString("[小数位数]字段设置有误，其范围为2至16", "002417030020446", SubSystemType.GARTEDOR));
                    return null;
                }
                // Since this option is required, the first branch of NeedRound is enabled on every
                // sheet. So a cell whose ITEM formula contains "Item(" always qualifies for
                // conversion.
                if (!param.GetRoundBySetedItem(sheetId))
                {
                    ShowMsgHelper.ShowMessage(ResManager.LoadKDString("必勾选[只对存在ITEM公式的单元格进行舍位平衡]字段", "002417030020447", SubSystemType.GARTEDOR));
                    return null;
                }
            }

            return new RoundBalance(param);
        }

        /// <summary>
        /// 舍位平衡主流程
        /// </summary>
        /// <returns></returns>
        public IOperationResult DoRoundBalance()
        {
            // Starts as success. It becomes a failure only when the user cancels, when replacement
            // is refused, or when DoRoundBalanceRpt reports a failure.
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;

            // 覆盖检查
            if (HaveSameReport())
            {
                string errMessage;
                if (!this.AllowReplace(out errMessage))
                {
                    ShowMsgHelper.ShowMessage(errMessage);
                    result.IsSuccess = false;
                    return result;
                }
                string message = ResManager.LoadKDString("已经存在相同属性标识的报表，继续执行舍位平衡将用新转换的数据替换原报表，请确定是否继续执行舍位平衡转换？", "002417030020448", SubSystemType.GARTEDOR);
                // Any answer other than Yes cancels the run before any cell is changed.
                if (ShowMsgHelper.ShowMessage(message, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    result.IsSuccess = false;
                    return result;
                }
            }

            // 舍位平衡并重算所有表页
            result = DoRoundBalanceRpt();

            return result;
        }

        /// <summary>
        /// 舍位平衡并重算所有表页
        /// </summary>
        /// <returns></returns>
        private IOperationResult DoRoundBalanceRpt()
        {
            IOperationResult operResult = new OperationResult();
            operResult.IsSuccess = true;

            // All sheets are converted in memory first. The report is then recalculated and saved
            // once, after the loop.
            for (int i = 0; i < _targetGARTEDOR.Sheets.Count; i++)
            {
                #region 舍位平衡
                GARTEDORWorkSheet sheet = _targetGARTEDOR.Sheets[i];
                // Only the valid used area is scanned. The obsolete single-sheet overload scans
                // the full RowCount and ColumnCount instead.
                int rowCount = sheet.ValidRowCount;
                int colCount = sheet.ValidColumnCount;

                // 小数位数设置
                KDRange range = null;

                // The ratios are the same for every sheet, so this check either fails on the first
                // sheet, before any cell changes, or never fails.
                if (_oldRatio <= 0 || _newRatio <= 0)
                {
                    AddOperationResult(operResult, ResManager.LoadKDString("舍位平衡", "002417030020449", SubSystemType.GARTEDOR), ResManager.LoadKDString("读取换算值失败", "002417030020450", SubSystemType.GARTEDOR));
                    operResult.IsSuccess = false;

                    return operResult;
                }

                #region 取值是否符合计算的规则
                // A cell formula that passes this validation is kept. It uses only +, -, *, / and
                // the functions sum, max, min, average, count and ref, with value, parameter and
                // unary expressions forbidden. Such a formula is left to derive its value from the
                // converted cells. A formula that fails validation is replaced by its converted
                // value.
                ExpressionValidateParameters validPara = new ExpressionValidateParameters();
                validPara.ValueExpressionValidateParameter.Forbit = true;
                validPara.ParameterExpressionValidateParameter.Forbit = true;
                validPara.UnaryExpressionValidateParameter.Forbit = true;
                validPara.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Add);
                validPara.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Minus);
                validPara.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Multiple);
                validPara.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Divide);
                validPara.FunctionExpressionValidateParameter.AddAllowFunctions("sum,max,min,average,count,ref");
                // For sum, max, min and average, the first argument may not be a value expression,
                // so a call such as sum on literal numbers fails validation and is converted to a
                // fixed value.
                validPara.FunctionExpressionValidateParameter.RegistedDescripions["sum"].ArgumentDescriptions[0].ForbitValueExpression = true;
                validPara.FunctionExpressionValidateParameter.RegistedDescripions["max"].ArgumentDescriptions[0].ForbitValueExpression = true;
                validPara.FunctionExpressionValidateParameter.RegistedDescripions["min"].ArgumentDescriptions[0].ForbitValueExpression = true;
                validPara.FunctionExpressionValidateParameter.RegistedDescripions["average"].ArgumentDescriptions[0].ForbitValueExpression = true;
                #endregion

                int decimalDigit = _roundBalanceParam.GetDecimalDigit(sheet.FSheetID.ToString());

                for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                {
                    for (int colIndex = 0; colIndex < colCount; colIndex++)
                    {
                        range = sheet.GetRange(rowIndex, colIndex);
                        var oldValue = range.Value;
                        decimal srcValue = new Decimal(0);
                        decimal newValue = new Decimal(0);

                        // 是否需要进行舍位平衡
                        if (!this.NeedRound(sheet.FSheetID.ToString(), range))
                        {
                            continue;
                        }

                        #region 取消字母格式，设为数值格式
                        // Format is set before the numeric and percent checks. So a qualifying
                        // cell with a formula but a non-numeric value, or a percent value, still
                        // gets the decimal-digit format even though it is not converted.
                        if (!string.IsNullOrWhiteSpace(range.Formula) || IsNumeric(range.Value))
                        {
                            range.SetDesc(decimalDigit);
                        }
                        #endregion

                        // 转换值
                        if (!IsNumeric(oldValue)) continue;
                        // Percent is judged on the displayed Text, while the numeric test above
                        // uses Value. A cell showing "12.5%" is skipped even if its value is
                        // numeric.
                        if (IsPercent(range.Text)) continue;
                        if (string.IsNullOrWhiteSpace(range.Formula) || !ExpressionValidator.Validate(range.Formula, validPara))
                        {
                            // If parsing fails, srcValue stays 0 and the cell is written as 0.
                            decimal.TryParse(oldValue.ToString(), out srcValue);
                            // Example: value 12345.678 with old factor 1, new factor 1000 and 2
                            // decimal digits gives 12345.678 × 1 / 1000 = 12.345678, which rounds
                            // to 12.35.
                            newValue = (srcValue * _oldRatio) / _newRatio;
                            newValue = MathUtil.Round(newValue, decimalDigit, RoundMode.Round);
                            range.Value = newValue;

                            // The formula is cleared so the cell keeps the converted fixed number
                            // instead of a formula result.
                            range.Formula = "";
                        }
                    }
                } // end row
                #endregion
            }   // end sheet

            #region 去掉局部格式
            // Filled through the out parameter of GetReportStyleInfo, which also returns the
            // per-sheet format dictionary used below.
            Dictionary<string, FarPoint.Win.Spread.StyleInfo> dctStyleInfo = new Dictionary<string, FarPoint.Win.Spread.StyleInfo>();
            Dictionary<string, Dictionary<int, List<EKDSelection>>> newFormatDic =
                this._targetGARTEDOR.GetReportStyleInfo(out dctStyleInfo);

            // 命名样式除掉
            this._targetGARTEDOR.GARTEDORCtrl.NamedStyles.Clear();
            foreach (var sheet in this._targetGARTEDOR.Sheets)
            {
                sheet.GARTEDORSheet.NamedStyles.Clear();
            }
            JSONArray styles = new JSONArray();
            JSONArray pair = new JSONArray();
            // Each style becomes a pair [key, XML], where the XML wraps the serialized StyleInfo
            // in a Style element. All pairs are gathered into the styles array.
            foreach (string key in dctStyleInfo.Keys)
            {
                pair = new JSONArray();
                pair.Add(key);
                StringWriter sWriter = new StringWriter();
                XmlTextWriter xWriter = new XmlTextWriter(sWriter);
                xWriter.Formatting = System.Xml.Formatting.Indented;
                xWriter.Indentation = 2;           // Default value is 2
                xWriter.WriteStartDocument();
                xWriter.WriteStartElement("Style");
                (dctStyleInfo[key]).Serialize(xWriter);
                xWriter.WriteEndElement();
                xWriter.WriteEndDocument();
                xWriter.Close();
                pair.Add(sWriter.ToString());
                styles.Add(pair);
            }
            #endregion

            EDalvaVia oldEKD = _targetGARTEDOR.GetEDalvaVia();
            // When there are no local formats, FRptStyle is left exactly as GetEDalvaVia produced
            // it, and the styles array built above is not stored.
            if (newFormatDic.Count > 0)
            {
                // 加载原始报表后取消局部格式

                JSONArray targetReportJson = new JSONArray();
                // The style data is a two-element JSON array, styles then formats. It is
                // serialized, UTF-8 encoded and zipped before being stored in FRptStyle.
                targetReportJson.Add(styles);
                targetReportJson.Add(newFormatDic);

                KDZipLib krz = new KDZipLib();
                byte[] znByteRptStyle = krz.Zip(Encoding.UTF8.GetBytes(KDObjectConverter.SerializeObject(targetReportJson)));
                oldEKD.FRptStyle = znByteRptStyle;
            }

            // 保存
            EDalvaVia ekdResult = _rptProxy.RecalculateReport(_gartedorContext, _ctx, GARTEDORRecalcType.NotRecalc, oldEKD);
            this.SaveReport(ekdResult);
            // The success entry carries the -1 message type and the control as its key value.
            // Because its success flag is true, it leaves IsSuccess unchanged.
            AddOperationResult(operResult, ResManager.LoadKDString("舍位平衡", "002417030020449", SubSystemType.GARTEDOR), this.GetSuccessMessage(), SuccessMessageType, this._targetGARTEDOR, true);

            return operResult;
        }

        /// <summary>
        /// 舍位平衡流程，目前用DoRoundBalanceRpt代替
        /// </summary>
        /// <param name="needSave"></param>
        /// <returns></returns>
        [Obsolete("对报表中的1个Sheet舍位，性能太差不再使用")]
        public IOperationResult DoRoundBalance(int sheetIndex, bool needSave = true)
        {
            // Old single-sheet path. It does the same cell conversion as DoRoundBalanceRpt but
            // recalculates and saves only the one sheet.
            IOperationResult operResult = new OperationResult();
            operResult.IsSuccess = true;
            // An index past the end fails silently, with no message and no operation entry.
            if (sheetIndex >= _targetGARTEDOR.Sheets.Count)
            {
                operResult.IsSuccess = false;
                return operResult;
            }
            // With needSave false, both the replacement check and the save are skipped. Only the
            // in-memory sheet is converted and recalculated.
            if (needSave && this.HaveSameReport())      // 同属性报表是否存在
            {
                string errMessage;
                if (!this.AllowReplace(out errMessage))
                {
                    ShowMsgHelper.ShowMessage(errMessage);
                    operResult.IsSuccess = false;
                    return operResult;
                }
                string message = ResManager.LoadKDString("已经存在相同属性标识的报表，继续执行舍位平衡将用新转换的数据替换原报表，请确定是否继续执行舍位平衡转换？", "002417030020448", SubSystemType.GARTEDOR);
                if (ShowMsgHelper.ShowMessage(message, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    operResult.IsSuccess = false;
                    return operResult;
                }
            }

            #region 舍位平衡
            GARTEDORWorkSheet sheet = _targetGARTEDOR.Sheets[sheetIndex];
            int rowCount = sheet.RowCount;
            int colCount = sheet.ColumnCount;

            // 小数位数设置
            KDRange range = null;

            if (_oldRatio <= 0 || _newRatio <= 0)
            {
                AddOperationResult(operResult, ResManager.LoadKDString("舍位平衡", "002417030020449", SubSystemType.GARTEDOR), ResManager.LoadKDString("读取换算值失败", "002417030020450", SubSystemType.GARTEDOR));
                operResult.IsSuccess = false;

                return operResult;
            }

            #region 取值是否符合计算的规则
            ExpressionValidateParameters validPara = new ExpressionValidateParameters();
            validPara.ValueExpressionValidateParameter.Forbit = true;
            validPara.ParameterExpressionValidateParameter.Forbit = true;
            validPara.UnaryExpressionValidateParameter.Forbit = true;
            validPara.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Add);
            validPara.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Minus);
            validPara.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Multiple);
            validPara.BinaryExpressionValidateParameter.AllowType.Add(BinaryExpressionType.Divide);
            validPara.FunctionExpressionValidateParameter.AddAllowFunctions("sum,max,min,average,count,ref");
            validPara.FunctionExpressionValidateParameter.RegistedDescripions["sum"].ArgumentDescriptions[0].ForbitValueExpression = true;
            validPara.FunctionExpressionValidateParameter.RegistedDescripions["max"].ArgumentDescriptions[0].ForbitValueExpression = true;
            validPara.FunctionExpressionValidateParameter.RegistedDescripions["min"].ArgumentDescriptions[0].ForbitValueExpression = true;
            validPara.FunctionExpressionValidateParameter.RegistedDescripions["average"].ArgumentDescriptions[0].ForbitValueExpression = true;
            #endregion

            int decimalDigit = _roundBalanceParam.GetDecimalDigit(sheet.FSheetID.ToString());

            #region 转换值
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                for (int colIndex = 0; colIndex < colCount; colIndex++)
                {
                    range = sheet.GetRange(rowIndex, colIndex);
                    var oldValue = range.Value;
                    decimal srcValue = new Decimal(0);
                    decimal newValue = new Decimal(0);

                    // 是否需要进行舍位平衡
                    if (!this.NeedRound(sheet.FSheetID.ToString(), range))
                    {
                        continue;
                    }

                    #region 取消字母格式，设为数值格式
                    if (!string.IsNullOrWhiteSpace(range.Formula) || IsNumeric(range.Value))
                    {
                        range.SetDesc(decimalDigit);
                    }
                    #endregion

                    // 转换值
                    if (!this.IsNumeric(oldValue)) { continue; }
                    if (IsPercent(range.Text)) continue;
                    if (string.IsNullOrWhiteSpace(range.Formula) || !ExpressionValidator.Validate(range.Formula, validPara))
                    {
                        decimal.TryParse(oldValue.ToString(), out srcValue);
                        newValue = (srcValue * _oldRatio) / _newRatio;
                        newValue = MathUtil.Round(newValue, decimalDigit, RoundMode.Round);
                        range.Value = newValue;

                        range.Formula = "";
                    }
                }
            } // end row
            #endregion
            #endregion

            #region 重算
            EDalvaVia edalvaVia = _targetGARTEDOR.GetEDalvaVia();
            // Only this sheet is recalculated on the service side. UpdateSheetModelAfterCalculate
            // then copies the resulting cell values back into the sheet shown on screen.
            EKDSheet rtSheet = _rptProxy.RecalculateSheet(_gartedorContext, _ctx, GARTEDORRecalcType.NotRecalc, edalvaVia, sheetIndex);
            this.UpdateSheetModelAfterCalculate(rtSheet, sheet);
            #endregion

            // 保存
            if (needSave)
            {
                // The parameterless overload rebuilds the EDalvaVia from the control, so the
                // values copied back above are what gets saved.
                this.SaveReport();
                AddOperationResult(operResult, ResManager.LoadKDString("舍位平衡", "002417030020449", SubSystemType.GARTEDOR), this.GetSuccessMessage(), SuccessMessageType, this._targetGARTEDOR, true);
            }

            return operResult;
        }

        /// <summary>
        /// 取得转换后提示信息
        /// </summary>
        /// <returns></returns>
        public string GetSuccessMessage()
        {
            StringBuilder sbMsg = new StringBuilder();

            // Each lookup falls back to empty strings when the row is missing, so missing data
            // leaves blank parts in the message instead of failing.
            string amountUnitName = this.LoadBillNumberName("GARTEDOR_AmountUnit", "FId", _targetGARTEDOR.FCurrUnitID.ToString()).Item2;
            string accountSystem = this.LoadBillNumberName("Org_AccountSystem", "FACCTSYSTEMID", _targetGARTEDOR.FAcctSystemId.ToString()).Item2;
            string orgName = this.LoadBillNumberName("ORG_Organizations", "FOrgID", _targetGARTEDOR.FOrgId.ToString()).Item2;
            string strNumber = _targetGARTEDOR.FNumber;
            string strName = _targetGARTEDOR.FName;
            int nYear = _targetGARTEDOR.FYear;
            int nPeriod = _targetGARTEDOR.FPeriod;
            string strCycleName = this.GetCycleName(_targetGARTEDOR.FCycleID);
            Tuple<string, string> tuCurrency = this.LoadBillNumberName("BD_Currency", "FCURRENCYID", _targetGARTEDOR.FCurrencyID.ToString());
            string currencyNumber = tuCurrency.Item1;
            string currencyName = tuCurrency.Item2;

            // 单行
            if (_targetGARTEDOR.FRptType == GARTEDOREnums.enuReportType.Common)
            {
                sbMsg.Append(string.Format(ResManager.LoadKDString("舍位平衡成功生成报表。{10}报表：{1}/{2}/{3}/{4}-{5}年{6}期{7}({8}.{9}){10}金额单位：{0}", "002417000008234", SubSystemType.GARTEDOR), amountUnitName, accountSystem, orgName, strNumber, strName, nYear, nPeriod, strCycleName, currencyNumber, currencyName, "\r\n"));
            }
            else
            {
                sbMsg.Append(string.Format(ResManager.LoadKDString("舍位平衡成功生成报表。{3}报表：{1}/{2}{3}金额单位：{0}", "002417000008233", SubSystemType.GARTEDOR), amountUnitName, strNumber, strName, "\r\n"));
            }

            return sbMsg.ToString();
        }

        /// <summary>
        /// 平衡检查
        /// </summary>
        /// <returns></returns>
        public IOperationResult CheckBalance()
        {
            IOperationResult operResult = new OperationResult();
            operResult.IsSuccess = true;

            // Works on the current in-memory report. CheckBalance sets up a calculator context
            // from the workbook, but each formula is evaluated by a SimpleFormulaCalculator
            // created for its own sheet.
            EDalvaVia eReport = _targetGARTEDOR.GetEDalvaVia();
            GARTEDORCalContext calculatorContext = new GARTEDORCalContext();
            calculatorContext.WorkBook = eReport.WorkBook;
            calculatorContext.Settings = eReport.WorkBook.Settings;
            calculatorContext.CacheData = new Dictionary<string, object>();
            IDictionary<string, IList<string>> dctBalRestlt = new Dictionary<string, IList<string>>();
            // 检查各表页平衡公式结果
            for (int i = 0; i < _targetGARTEDOR.Sheets.Count; i++)
            {
                GARTEDORWorkSheet sheet = _targetGARTEDOR.Sheets[i];
                // Sheets without balance formulas are skipped. Formulas are stored as one text
                // block with one formula per CRLF-separated line.
                if (!string.IsNullOrWhiteSpace(_roundBalanceParam.GetBalFormula(sheet.FSheetID.ToString())))
                {
                    SimpleFormulaCalculator simpleFormulaCalculator = new SimpleFormulaCalculator(sheet);

                    string[] lstBalFormu = _roundBalanceParam.GetBalFormula(sheet.FSheetID.ToString()).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    #region 平衡计算

                    // 不是true的平衡公式
                    var lstResult = lstBalFormu.Where((string formula) =>
                    {
                        return !string.IsNullOrWhiteSpace(formula);
                    }).Select((string formula) =>
                    {
                        return new { formula = formula, tempValue = (object)simpleFormulaCalculator.Calculate(formula, 2) };
                    }).Where(a =>
                    {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(a.tempValue))
                        {
                            if (StringUtils.EqualsIgnoreCase(a.tempValue.ToString(), "true") || StringUtils.EqualsIgnoreCase(a.tempValue.ToString(), "false"))
                            {
                                return !Convert.ToBoolean(a.tempValue);
                            }
                        }
                        return true;
                    }).Select(a =>
                    {
                        return a.formula.Trim();
                    }).ToList<string>();

                    if (lstResult.Count > 0)
                    {
                        // Keyed by sheet name. Dictionary.Add throws ArgumentException if two
                        // sheets with the same name both have unbalanced formulas.
                        dctBalRestlt.Add(sheet.FName, lstResult);
                    }
                    #endregion
                }
            } // end sheet for
            if (dctBalRestlt.Count > 0)
            {
                // Each sheet becomes "[name sheet]f1; f2", sheets are joined with two spaces, and
                // the list is placed between CRLFs. Adding it as a non-success entry sets
                // IsSuccess to false.
                string err = string.Format(ResManager.LoadKDString("下列舍位平衡公式转换后的结果不平衡：{1}{0}{1}请检查！", "002417000008241", SubSystemType.GARTEDOR)
                    , string.Join("  ",
                    dctBalRestlt.Select((KeyValuePair<string, IList<string>> item) =>
                                {
                                    return new
                                    {
                                        item = item,
                                        dctKey = item.Key
                                    };
                                })
                    .Select(a =>
                    {
                        return new { a, dctVal = a.item.Value };
                    })
                    .Select(a =>
                    {
                        return string.Format(ResManager.LoadKDString("[{0}表页]{1}", "002417030020454", SubSystemType.GARTEDOR), a.a.dctKey, string.Join("; ", a.dctVal));
                    })
                )
                , "\r\n");
                this.AddOperationResult(operResult, ResManager.LoadKDString("平衡检查", "002417030020455", SubSystemType.GARTEDOR), err);
            }

            return operResult;
        }

        #region 私有函数
        /// <summary>
        /// 属性标识相同报表是否存在
        /// </summary>
        /// <returns></returns>
        private bool HaveSameReport()
        {
            // Only Common and Custom report types are looked up. Any other type leaves rptId
            // empty, so it never finds a duplicate and the stored id is cleared.
            GARTEDORRptServiceProxy proxy = new GARTEDORRptServiceProxy();
            Guid rptId = Guid.Empty;
            if (_targetGARTEDOR.FRptType == GARTEDOREnums.enuReportType.Common)
            {
                rptId = proxy.CheckSingleExist(_gartedorContext, _targetGARTEDOR.GetEDalvaVia());
            }
            else if (_targetGARTEDOR.FRptType == GARTEDOREnums.enuReportType.Custom)
            {
                rptId = proxy.CheckCustReportExist(_gartedorContext, _targetGARTEDOR.GetEDalvaVia());
            }

            _repeatedRptId = rptId;
            return rptId != Guid.Empty;
        }

        /// <summary>
        /// 读取金额单位的换算值
        /// </summary>
        private decimal LoadConvsFactor(long amountUnitId)
        {
            // Unit id 0, a missing row, a null FConversion value or an unparsable FConversion
            // value all return 0. DoRoundBalanceRpt treats 0 as a read failure.
            if (amountUnitId == 0) { return new Decimal(0); }
            var qParam = new QueryBuilderParemeter
            {
                FormId = "GARTEDOR_AmountUnit",
                SelectItems = SelectorItemInfo.CreateItems("FId,FConversion"),
                FilterClauseWihtKey = string.Format("FId={0}", amountUnitId)
            };
            var dyColl = CommonHelper.GetDyCollectionWithQueryService("GARTEDOR_AmountUnit", "FId,FConversion", string.Format("FId={0}", amountUnitId));
            if (dyColl == null || dyColl.Count == 0) return new Decimal(0);
            var dy = dyColl[0];
            if (dy == null) return new Decimal(0);
            object convertVal = dy["FConversion"];
            if (convertVal == null) return new Decimal(0);
            decimal factor = new decimal(0);
            decimal.TryParse(convertVal.ToString(), out factor);
            return factor;
        }

        /// <summary>
        /// 读取账套、核算体系的编码+名字
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="strId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private Tuple<string, string> LoadBillNumberName(string formId, string strId, string id)
        {
            // Returns a pair of number and name. Both are empty strings when formId or id is
            // blank, when no row is found, or when a field is null.
            Tuple<string, string> retTuple = new Tuple<string, string>(string.Empty, string.Empty);
            if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(id))
            {
                return retTuple;
            }
            // The filter is built as "{strId}={id}", so the id is matched against the given key
            // column of formId.
            var dyColl = CommonHelper.GetDyCollectionWithQueryService(formId, "FNumber,FName", string.Format("{0}={1}", strId, id));
            if (dyColl == null || dyColl.Count == 0) return retTuple;
            var dy = dyColl[0];
            if (dy == null) return retTuple;

            object objNumber = dy["FNumber"];
            object objName = dy["FName"];
            string number = objNumber == null ? string.Empty : objNumber.ToString();
            string name = objName == null ? string.Empty : objName.ToString();

            return new Tuple<string, string>(number, name);
        }

        /// <summary>
        /// Maps cycle values 1, 2, 4, 5, 6 and 7 to localized names. Any other value, such as 3,
        /// gives an empty string.
        /// </summary>
        private string GetCycleName(GARTEDOREnums.enuCycle cycleId)
        {
            #region
            string cycleName = string.Empty;
            switch ((int)cycleId)
            {
                case 1:
                    cycleName = ResManager.LoadKDString("会计期间", "002417030020263", SubSystemType.GARTEDOR);
                    break;
                case 2:
                    cycleName = ResManager.LoadKDString("日报", "002417030020264", SubSystemType.GARTEDOR);
                    break;
                case 4:
                    cycleName = ResManager.LoadKDString("月报", "002417030020265", SubSystemType.GARTEDOR);
                    break;
                case 5:
                    cycleName = ResManager.LoadKDString("季报", "002417030020266", SubSystemType.GARTEDOR);
                    break;
                case 6:
                    cycleName = ResManager.LoadKDString("半年报", "002417030020267", SubSystemType.GARTEDOR);
                    break;
                case 7:
                    cycleName = ResManager.LoadKDString("年报", "002417030020268", SubSystemType.GARTEDOR);
                    break;
                default:
                    break;
            }
            return cycleName;
            #endregion
        }

        /// <summary>
        /// 保存表页
        /// </summary>
        private void SaveReport()
        {
            // Both overloads follow the same steps: delete the replaced report, set ReCalc mode,
            // clear report and sheet ids so Save creates a new record, mark the create style as
            // Rebalance, set status "A", then store the id returned by Save back on the control.
            GARTEDORRptServiceProxy proxy = new GARTEDORRptServiceProxy();
            if (_repeatedRptId != Guid.Empty)
            {
                proxy.Delete(_gartedorContext, _repeatedRptId);
            }
            this._targetGARTEDOR.CalculationMode = GARTEDOREnums.CalculationMode.ReCalc;
            EDalvaVia edalvaVia = this._targetGARTEDOR.GetEDalvaVia();
            foreach (EKDSheet eSheet in edalvaVia.Sheets)
            {
                eSheet.FSheetID = Guid.Empty;
                eSheet.FRptID = Guid.Empty;
            }
            edalvaVia.FRptID = Guid.Empty;
            edalvaVia.FCreateStyle = GARTEDOREnums.GARTEDORCreateStyle.Rebalance;  // gartedor_rpt.FCreateStyle
            edalvaVia.FDocumentStatus = "A";
            // Only CR reports also carry FReportStatus, which is set to "A" as well.
            if (edalvaVia is CREDalvaVia)
            {
                (edalvaVia as CREDalvaVia).FReportStatus = "A";
            }
            this._targetGARTEDOR.FRptID = proxy.Save(_gartedorContext, edalvaVia);
        }

        /// <summary>
        /// Saves a report that was already recalculated, rather than one rebuilt from the control,
        /// and applies the same id clearing and status settings.
        /// </summary>
        private void SaveReport(EDalvaVia eReport)
        {
            GARTEDORRptServiceProxy proxy = new GARTEDORRptServiceProxy();
            if (_repeatedRptId != Guid.Empty)
            {
                proxy.Delete(_gartedorContext, _repeatedRptId);
            }
            this._targetGARTEDOR.CalculationMode = GARTEDOREnums.CalculationMode.ReCalc;

            foreach (EKDSheet eSheet in eReport.Sheets)
            {
                eSheet.FSheetID = Guid.Empty;
                eSheet.FRptID = Guid.Empty;
            }
            eReport.FRptID = Guid.Empty;
            eReport.FCreateStyle = GARTEDOREnums.GARTEDORCreateStyle.Rebalance;  // gartedor_rpt.FCreateStyle
            eReport.FDocumentStatus = "A";
            if (eReport is CREDalvaVia)
            {
                (eReport as CREDalvaVia).FReportStatus = "A";
            }
            this._targetGARTEDOR.FRptID = proxy.Save(_gartedorContext, eReport);

        }

        /// <summary>
        /// 单元格是否要参与转换
        /// </summary>
        /// <param name="sheetId"></param>
        /// <param name="cell"></param>
        /// <returns></returns>
        private bool NeedRound(string sheetId, KDRange cell)
        {
            // && binds tighter than ||, so a cell qualifies if it has an Item( formula with the
            // ITEM option on, or if it is unlocked with the unlocked option on.
            if (_roundBalanceParam.GetRoundBySetedItem(sheetId) && HaveSetedItem(cell)
                || _roundBalanceParam.GetRoundByUnlocked(sheetId) && !cell.Locked)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 指标取数公式中是否存在Item
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private bool HaveSetedItem(KDRange cell)
        {
            string itemFormula = cell.ItemFormula;
            // The match ignores case and only looks for the text "Item(" anywhere in ItemFormula,
            // so it also matches when that text appears inside a longer name.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(itemFormula) && itemFormula.IndexOf("Item(", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是数值
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private bool IsNumeric(object val)
        {
            // Null, empty or whitespace values are not numeric. Anything else is converted to a
            // string and checked with StringUtils.IsNumeric.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
            {
                string tmpStr = val.ToString();
                return ((tmpStr.Length > 0) && StringUtils.IsNumeric(tmpStr));
            }
            return false;
        }

        /// <summary>
        /// 是否是百分比数据
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private bool IsPercent(string val)
        {
            // Needs at least two characters, a trailing "%" and a numeric prefix. For example,
            // "12.5%" is true, while "%" and "abc%" are false.
            return !ObjectUtils.IsNullOrEmptyOrWhiteSpace(val) && val.Length >= 2 && (val.EndsWith("%") && StringUtils.IsNumeric(val.Substring(0, val.Length - 1)));
        }

        /// <summary>
        /// 添加返回结果
        /// </summary>
        /// <param name="operResult">操作结果集对象</param>
        /// <param name="name">操作名称</param>
        /// <param name="message">操作消息内容</param>
        /// <param name="MessageType">操作消息类型</param>
        /// <param name="pkValue">主键内码值</param>
        /// <param name="successStatus">成功状态</param>
        private void AddOperationResult(IOperationResult operResult, string name, string message, MessageType messageType = MessageType.Normal, object pkValue = null, bool successStatus = false)
        {
            // Every call appends one entry. Any entry whose success flag is false sets the overall
            // IsSuccess to false, and nothing here sets it back to true.
            OperateResult operateResult = new OperateResult()
            {
                Name = name,
                Message = message,
                MessageType = messageType,
                PKValue = pkValue,
                RowIndex = 0,
                SuccessStatus = successStatus
            };
            operResult.OperateResult.Add(operateResult);
            if (!successStatus)
            {
                operResult.IsSuccess = false;
            }
        }

        /// <summary>
        /// 根据计算后的居EKDSheet，重算sheet
        /// </summary>
        /// <param name="ekdSheet"></param>
        /// <param name="sheet"></param>
        private void UpdateSheetModelAfterCalculate(EKDSheet ekdSheet, GARTEDORWorkSheet sheet)
        {
            KDDefaultSheetDataModel dataModel = ekdSheet.GetDefaultDataModel();
            XmlDocument xDoc = new XmlDocument();
            // The data model is read through its XML. Every Cell element's row and column
            // attributes select a value to copy, so cells absent from the XML keep their current
            // value.
            xDoc.LoadXml(dataModel.GetXml());
            XmlNodeList nodes = xDoc.SelectNodes("//Cell");
            foreach (XmlNode node in nodes)
            {
                int row = Convert.ToInt32(node.Attributes["row"].Value);
                int col = Convert.ToInt32(node.Attributes["column"].Value);
                sheet.DataModel.SetValue(row, col, dataModel.GetValue(row, col));
            }
        }

        /// <summary>
        /// 读取已经存在的相同属性报表的信息
        /// </summary>
        /// <returns></returns>
        private bool AllowReplace(out string errorMsg)
        {
            // Returns true, allowing replacement, when the existing report can no longer be found.
            // Otherwise the checks run in order: forbid status, then document status, then whether
            // the report is open. The first failing check sets the message and returns false.
            errorMsg = string.Empty;
            // 取选中报表的基本信息
            var qParam = new QueryBuilderParemeter
            {
                FormId = "GARTEDOR_Report",
                SelectItems = SelectorItemInfo.CreateItems("FNumber,FRptName,FCycleID,FYear,FPeriod,FCurrencyID.FName as FCyName,FCurrUnitID.FName as FCyUnitName,FForbidStatus,FDocumentStatus"),
                FilterClauseWihtKey = string.Format("FRptID='{0}'", _repeatedRptId)
            };
            var queryProxy = new Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData.QueryServiceProxy();
            var dyColl = queryProxy.GetDynamicObjectCollection(qParam);
            if (dyColl == null || dyColl.Count == 0) return true;
            var dy = dyColl[0];  // 有且只有1行
            // Builds the description of the existing report from number, name, cycle, year,
            // period, currency and unit. Each null field becomes an empty string.
            string repeatedRptMsg = string.Format(ResManager.LoadKDString("[{0}-{1}-{2}-{3}-{4}-{5}-{6}]的报表已经存在，", "002417030020456", SubSystemType.GARTEDOR)
                                    , dy["FNumber"] == null ? string.Empty : dy["FNumber"].ToString()
                                    , dy["FRptName"] == null ? string.Empty : dy["FRptName"].ToString()
                                    , dy["FCycleID"] == null ? string.Empty : this.GetCycleName((GARTEDOREnums.enuCycle)Convert.ToInt32(dy["FCycleID"].ToString()))
                                    , dy["FYear"] == null ? string.Empty : dy["FYear"].ToString()
                                    , dy["FPeriod"] == null ? string.Empty : dy["FPeriod"].ToString()
                                    , dy["FCyName"] == null ? string.Empty : dy["FCyName"].ToString()
                                    , dy["FCyUnitName"] == null ? string.Empty : dy["FCyUnitName"].ToString());
            // 禁用状态是审核的 
            if (dy["FForbidStatus"].ToString() == "B")
            {
                errorMsg = string.Format(ResManager.LoadKDString("{0}且处于禁用状态，舍位平衡失败。", "002417030020457", SubSystemType.GARTEDOR), repeatedRptMsg);
                return false;
            }
            // 审核状态是暂存的，审核中的，已审核的
            if (dy["FDocumentStatus"].ToString() == "B")
            {
                errorMsg = string.Format(ResManager.LoadKDString("{0}且处于待审核状态，舍位平衡失败。", "002417030020458", SubSystemType.GARTEDOR), repeatedRptMsg);
                return false;
            }
            else if (dy["FDocumentStatus"].ToString() == "C")
            {
                errorMsg = string.Format(ResManager.LoadKDString("{0}且处于审核状态，舍位平衡失败。", "002417030020459", SubSystemType.GARTEDOR), repeatedRptMsg);
                return false;
            }
            // 已被他人打开
            var openedRpts = GetOpenedRpts(_repeatedRptId.ToString());
            if (openedRpts.Length > 0)
            {
                errorMsg = repeatedRptMsg + string.Format(ResManager.LoadKDString("且已经被用户{0}打开，", "002417030020460", SubSystemType.GARTEDOR), string.Join("、", openedRpts));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 取报表打开日志
        /// </summary>
        /// <param name="strRptID"></param>
        /// <returns></returns>
        public string[] GetOpenedRpts(string strRptID)
        {
            List<int> lstUserID = new List<int>();
            // 从日志表中取报表打开日志
            string fixedColumns = "FOpenerID";
            Guid rptId;
            // An id that does not parse as a Guid skips the query, so an empty id list is passed
            // to the name lookup.
            if (Guid.TryParse(strRptID, out rptId))
            {
                string qry = string.Format("FRptID = '{0}'", rptId);
                DataTable dt = CommonHelper.GetInfoWithQueryService("gartedor_rptopenmoderecord", fixedColumns, qry, "");
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each row's first column holds an opener user id, which is converted to
                        // int before the names are looked up.
                        lstUserID.Add(Convert.ToInt32(dr[0]));
                    }
                }
            }
            return UserHelper.GetUserNamesByIDs(lstUserID);
        }

        #endregion
    }
}
