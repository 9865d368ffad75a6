/*
 * Works out the output value of a text widget and, inside a layout grid cell, splits text that is
 * too long between this page and the next. Executing fills the output copy from the first case
 * that applies. These cases are blank-display text, an empty string once a split text has been
 * fully printed, the remainder kept from the previous split, or a fresh value. A fresh value is
 * the original text run as a formula or a value read from a data source. The long-text step then
 * gives the output copy the part that fits, keeps the rest on this design widget, and sets flags
 * on the cell and its context that the next run of Executing reads.
 */
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using System;
using System.Linq;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
    /// <summary>
    /// 文本Widget，可以用于显示结果值或者二维码
    /// </summary>
    public class PWText : AbstractPrintWidgetText, IAdjustHeightRenderSupport, IWidgetFieldOutPut
    {
        /// <summary>
        /// 文本是否可自动调整高度
        /// </summary>
        public bool IsAdjustHeight = false;

        /// <summary>
        /// Set by the callback that SetFieldValue hands to SetFieldValueUtil; read through
        /// GetFieldValueNotNull.
        /// </summary>
        private bool getFieldValueNotNull = false;

        /// <summary>
        /// Captures the text inside the first parentheses that contain no other parentheses; ASCII
        /// and full-width brackets can be mixed, e.g. "GetMultiField(a_b_c,d_e_f)" gives
        /// "a_b_c,d_e_f".
        /// </summary>
        private static Regex workflowMatch = new Regex(@"(?<=[(（])[^（）()]*(?=[)）])");

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            // The output widget must be a PWText; any other type makes this cast throw.
            PWText output = (PWText)outputWidget;
            //容器类型
            ExecuteContext oec = OutputWidgetContainer.GetContext();
            //与PWLayoutGridCell相同的外层容器
            PWLayoutGridCell lgcWidget = null;
            //在LayoutGridCell容器内
            if (oec != null && oec is LayoutGridCellExecuteContext)
            {
                // lgcWidget stays null outside a layout grid cell, which turns off both
                // continuation branches below.
                lgcWidget = WidgetContainer as PWLayoutGridCell;
            }
            ExecuteContext executeContext = outputWidget.GetContext();
            // Configured blank-display text takes priority over every other source of the value.
            if (executeContext != null && !executeContext.GetBlankDisplayText().IsNullOrEmptyOrWhiteSpace())
            {
                SetBlankDisplayText(helper, output, executeContext.GetBlankDisplayText());
            }
            else if (lgcWidget != null && (oec as LayoutGridCellExecuteContext).isOutputedWhenAdjustHeight())
            {
                // A previous split has already printed all of the text, so this continuation
                // prints nothing rather than printing the value again.
                output.setOutputText("");
            }
            else if (lgcWidget != null && lgcWidget.isRemainContent())
            {
                // Prints the remainder that the long-text step stored on this design widget during
                // the previous split.
                output.setOutputText(getOutputText());
            }
            else
            {
                object outputVal = null;
                // With no data source, the original value is the literal or formula text itself;
                // otherwise it is a field key looked up in the data source.
                bool needGetFromDataHelper = string.IsNullOrEmpty(this.getDatasource());
                if (needGetFromDataHelper)
                {
                    outputVal = output.getOriValue();
                }
                else
                {
                    outputVal = this.GetDataSourceVal(helper, output);
                }

                // A null value leaves the output untouched apart from the long-text step below.
                if (outputVal != null)
                {
                    object formulaResult = null;
                    if (needGetFromDataHelper)
                    {
                        string strOut = ObjectUtils.Object2String(outputVal);

                        //套打：主子报表套打分录打印异常
                        if (strOut.IndexOf("GetPageNumber()") > -1 && strOut.IndexOf("GetPageTotal()") > -1 && helper.GetCurPrintEngine() != null && helper.GetCurPrintEngine().CurrentRuntimeModel != null
                           && helper.GetCurPrintEngine().CurrentRuntimeModel.IsGenerateCatalogue && helper.GetCurPrintEngine().CurrentRuntimeModel.DataProvider is SysReportNoteDataProvider)
                        {
                            SysReportNoteDataProvider dllPro = helper.GetCurPrintEngine().CurrentRuntimeModel.DataProvider as SysReportNoteDataProvider;
                            string para = string.Format("beginkingdee$$page{0}endkingdee$$page", dllPro.pageIndex);
                            outputVal = string.Format("{0}{1}", strOut, para);
                        }
                        else
                        {
                            formulaResult = this.GetFormulaResult(helper, output, outputVal);
                        }
                    }
                    // Values from a data source, and formulas that produce null, are output as raw
                    // values and formatted with the widget's format.
                    if (formulaResult == null)
                    {
                        output.setOutputValue(outputVal);
                        try
                        {
                            output.formatOutput();
                        }
                        catch (Exception ex)
                        {
                            // Format failures are rethrown with a localized hint and the original
                            // message.
                            throw new Exception(ResManager.LoadKDString("请检测文本字段的格式是否正确,错误信息为:", "002024030027964", SubSystemType.BD) + "\r\n" + ex.Message);
                        }
                    }
                    else
                    {
                        output.setValue(formulaResult);
                    }
                }
            }

            if (oec != null && oec is LayoutGridCellExecuteContext)
            {
                this.executingLongTextByLayoutGridCell(output, lgcWidget, oec as LayoutGridCellExecuteContext, AdjustHeightParam.CreateAdjustHeightParam(helper));
            }
        }

        /// <summary>
        /// 获取数据服务提供类中数据源的值
        /// </summary>
        /// <param name="outputText">输出的widget</param>
        /// <returns></returns>
        protected object GetDataSourceVal(IWidgetExecuteHelper helper, PWText outputText)
        {
            // The "context" data source supplies page numbers for four fixed keys; any other key
            // still falls through to the data helper below with "context" as the data source name.
            string dataSource = outputText.getDatasource();
            
            if (dataSource == "context")
            {
                if (outputText.getOriValue() == "pagenumber")
                {
                    return outputText.GetPageNumber();
                }
                else if (outputText.getOriValue() == "pagetotal")
                {
                    return outputText.GetPageTotal();
                }
                else if (outputText.getOriValue() == "pageNumberFormat1")
                {
                    return string.Format(ResManager.LoadKDString("第{0}/{1}页", "002024030007222", SubSystemType.BD), outputText.GetPageNumber(), outputText.GetPageTotal());
                }
                else if (outputText.getOriValue() == "pageNumberFormat2")
                {
                    return string.Format(ResManager.LoadKDString("第{0}页, 共{1}页", "002024030007225", SubSystemType.BD), outputText.GetPageNumber(), outputText.GetPageTotal());
                }
            }
            return GetDataHelper(helper, dataSource).GetFieldValueHandler(dataSource, outputText.getOriValue(), outputText);
        }
        protected object GetFormulaResult(IWidgetExecuteHelper helper, PWText outputText, object outputVal)
        {
            //处理工作流特殊表达式
            string formulaString = outputVal.ToString();
            bool isContainsGetMultiField = false;
            // Only formulas beginning with "=" that contain GetMultiField take this path: the "="
            // is removed and the GetMultiField call is replaced by the joined field values.
            if (formulaString.StartsWith("=") && formulaString.Contains("GetMultiField"))
            {
                isContainsGetMultiField = true;
                formulaString = formulaString.Substring(1);
                Match match = workflowMatch.Match(formulaString);
                // The text that is replaced is rebuilt with ASCII parentheses around the captured
                // arguments.
                var matchGetMultiFieldStr = string.Format("GetMultiField({0})", match.Value);
                var fields = match.Value.Split(',');//01_SYS_Workflow_8701026e66714476bcdc50e4cb46c096
                formulaString = formulaString.Replace(matchGetMultiFieldStr, GetMultiWorkflowField(helper, fields, outputText));
            }
            //考虑文本框可以发布到A3报表模式下
            //应弹性表格功能，新增函数来源“当前页签”，选择“明细表_2”，获取条目内文本时，打印预览错误，原因是优化GenerateCatch模式时，
            //已预先添加了isGenerateCatch属性，通过addrelfunction接口调用时没有完整地获取IWidgetExecuteHelper
            //即helper.DataHelper=null，GetValueFunctionHelper.GetFunctionVal()方法中用到helper.DataHelper
            //此处说明：会出现公式是加号，打印无结果的情况，请查看IExpRuntimeExecute.RunFormulaToObj()
            GetValueFunctionResult funcResult = GetValueFunctionHelper.GetFunctionVal(outputText, helper, formulaString, true);
            // The function result is used when GetMultiField was expanded or a value function ran;
            // any other text is evaluated as a general formula that may also include the page
            // total.
            if (isContainsGetMultiField || funcResult.RunFunction)
            {
                return funcResult.ResultValue;
            }
            else
            {
                return helper.RunFormulaIncludingPageTotal(outputText, formulaString);
            }
        }

        /// <summary>
        /// Joins the non-blank values of the listed fields with commas. Each field must split into
        /// at least three parts on '_': the first part is the data source and the next two, joined
        /// again, are the field, so "ds_F_1_x" reads field "F_1" from "ds" and ignores "x".
        /// </summary>
        private string GetMultiWorkflowField(IWidgetExecuteHelper helper, string[] fields, PWText output)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (string field in fields)
            {
                string[] splitField = field.Split(new char[] { '_' });
                // Entries with fewer than three parts are skipped without any message.
                if (splitField.Count() < 3)
                {
                    continue;
                }
                string ds = splitField[0];
                string oridField = splitField[1] + "_" + splitField[2];
                //兼容针对单节点取值的逻辑，针对ProvideProcessDataProvider中xxxHandler处理方法相同
                object val = GetDataHelper(helper, ds).GetFieldValueHandler(ds, oridField, output);
                if (val != null && !string.IsNullOrWhiteSpace(val.ToString()))
                {
                    builder.Append(val);
                    builder.Append(",");
                }
            }
            if (builder.Length > 0)
            {
                // TrimEnd removes every trailing comma, including any that end the last value
                // itself; the result is an empty string when no value was appended.
                return builder.ToString().TrimEnd(',');
            }
            return string.Empty;
        }

        /// <summary>
        /// 处理长文本，排除原有绑定单元格的逻辑；使用单元格计算文本可消耗的最大高度
        /// </summary>
        private void executingLongText(PWText output, PWDataGridCell widgetContainer, CellExecuteContext cec, AdjustHeightParam param)
        {
            // Runs only when the output container is a data grid cell that allows height
            // adjustment; the cast throws for any other non-null container.
            if (this.OutputWidgetContainer != null && ((PWDataGridCell)this.OutputWidgetContainer).isAdjustHeight())
            {
                int cellWidth = cec.getContainerWidth();
                // Both heights are converted to pixels and reduced by one pixel before measuring.
                int height = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(cec.getContainerHeight()) - 1;
                int maxUseHeightPixel = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(cec.getMaxHeightToAdjust()) - 1;
                int cellWidthPixel = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(cellWidth);
                string outputText = output.getOutputText();
                if (string.IsNullOrEmpty(outputText))
                {
                    // Empty text is replaced by a single space so the renderer still measures one
                    // line.
                    outputText = " ";
                }
                //去掉值换行标记,单元格格式"跳过法"导致\r被错误地显示到文本上
                string text = outputText;
                if (!string.IsNullOrWhiteSpace(outputText))
                {
                    string linefeed = "\\r";//换行符
                    // The pattern "\r" matches carriage-return characters, so every CR is removed
                    // from the value before measuring.
                    text = Regex.Replace(outputText, linefeed, "");
                }
                Result result = AdjustHeightRenderer.AdjustHeight(this, text, StyleAccess.getStyle(output), height, maxUseHeightPixel, cellWidthPixel, param);
                string output1;
                string outputedWidget;
                if (result.IsTextCutOff)
                {
                    int cutPosition = result.CutPosition;
                    // On a cut, the part before CutPosition is output and the rest is kept:
                    // "abcdef" cut at 4 prints "abcd" and keeps "ef".
                    output1 = text.Substring(0, cutPosition);
                    outputedWidget = text.Substring(cutPosition);
                }
                else
                {
                    output1 = text;
                    outputedWidget = null;
                }
                if (result.IsThrowAway)
                {
                    // When the renderer asks to throw away, the kept part is printed instead and
                    // nothing is carried on, so "abcdef" cut at 4 prints "ef". Without a cut this
                    // leaves the output text null.
                    output1 = outputedWidget;
                    outputedWidget = null;
                }
                int heightLom = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.pixel2Lom(result.UsedHeight);
                //刚刚够用的高度
                output.setOutputText(output1);
                output.setOutputValue(output1);
                output.SetIsTextCutOff(result.IsTextCutOff);
                // The output height is shrunk to the pixel height the renderer used, converted
                // back to layout units.
                output.Rectangle = new Rectangle(0, 0, cellWidth, heightLom);
                // The remainder is stored on the design widget itself, where the next Executing
                // picks it up through the remaining-content branch.
                this.setOutputText(outputedWidget);
                this.setOutputValue(outputedWidget);
                this.SetIsTextCutOff(result.IsTextCutOff);
                // The container is flagged as having remaining content while a remainder exists,
                // and the context is marked as done once nothing is left.
                widgetContainer.setRemainContent(!(outputedWidget == null));
                cec.setOutputedWhenAdjustHeight(outputedWidget == null);
            }
        }

        /// <summary>
        /// 处理长文本，排除原有绑定单元格的逻辑；使用单元格计算文本可消耗的最大高度
        /// </summary>
        private void executingLongTextByLayoutGridCell(PWText output, PWLayoutGridCell widgetContainer, LayoutGridCellExecuteContext cec, AdjustHeightParam param)
        {
            // Besides a height-adjustable layout grid cell as output container, this also needs
            // the context's text-adjust-height switch.
            if (this.OutputWidgetContainer != null
                && ((PWLayoutGridCell)this.OutputWidgetContainer).isAdjustHeight()
                && cec.IsTextAdjustHeight)//新架构：单元格内文本，控制单元格内文本是否自适应高度
            {
                int cellWidth = cec.getContainerWidth();
                int height = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(cec.getContainerHeight()) - 1;
                int maxUseHeightPixel = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(cec.getMaxHeightToAdjust()) - 1;
                int cellWidthPixel = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.lom2Pixel(cellWidth);
                string outputText = output.getOutputText();
                if (string.IsNullOrEmpty(outputText))
                {
                    outputText = " ";
                }
                //去掉值换行标记,单元格格式"跳过法"导致\r被错误地显示到文本上
                string text = outputText;
                if (!string.IsNullOrWhiteSpace(outputText))
                {
                    string linefeed = "\\r";//换行符
                    // Carriage returns are removed before measuring, so positions from the
                    // renderer refer to the cleaned text.
                    text = Regex.Replace(outputText, linefeed, "");
                }
                Result result = AdjustHeightRenderer.AdjustHeight(this, text, StyleAccess.getStyle(output), height, maxUseHeightPixel, cellWidthPixel, param);
                string outputString;
                string outputedWidget;
                if (result.IsTextCutOff)
                {
                    int cutPosition = result.CutPosition;
                    // The fitting part goes to the output copy and the rest stays for the next
                    // page.
                    outputString = text.Substring(0, cutPosition);
                    outputedWidget = text.Substring(cutPosition);
                }
                else
                {
                    outputString = text;
                    outputedWidget = null;
                }
                if (result.IsThrowAway)
                {
                    // A throw-away result prints the remaining part and keeps nothing for later.
                    outputString = outputedWidget;
                    outputedWidget = null;
                }
                int heightLom = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util.pixel2Lom(result.UsedHeight);
                //刚刚够用的高度
                output.setOutputText(outputString);
                output.setOutputValue(outputString);
                output.SetIsTextCutOff(result.IsTextCutOff);
                // The output rectangle is resized to the width of the cell and the height that was
                // used.
                output.Rectangle = new Rectangle(0, 0, cellWidth, heightLom);
                this.setOutputText(outputedWidget);
                this.setOutputValue(outputedWidget);
                this.SetIsTextCutOff(result.IsTextCutOff);
                // These two flags drive Executing on its next run: remaining content prints the
                // stored rest, and the done flag prints an empty string.
                widgetContainer.setRemainContent(!(outputedWidget == null));
                cec.setOutputedWhenAdjustHeight(outputedWidget == null);
            }
        }

        #region SetFieldValue

        public bool IsUseAdjustHeightRender()
        {
            return this.IsAdjustHeight;
        }

        public int GetWrapWordVersion()
        {
            return WrapWordVersion;
        }

        public int GetBottomMarginHeight()
        {
            return BottomMarginHeight;
        }

        /// <summary>
        /// During an export run the widget must also not be marked as hidden from export; otherwise
        /// only the printable flag counts.
        /// </summary>
        public override bool CanPrint()
        {
            if (this._executeHelper.GetIsExportRunTime())
                return !this.NotShowInExport && this.IsPrintable;
            else
                return this.IsPrintable;
        }

        public bool GetFieldValueNotNull()
        {
            return this.getFieldValueNotNull;
        }

        /// <summary>
        /// 使用动态参数时使用此方法赋值，account.getBalance(${方案1.科目编码,beginPeriod}, ${方案1.币别编码,beginPeriod}, ${方案2.账簿编码,beginPeriod})
        /// </summary>
        /// <param name="fieldValue"></param>
        public void SetFieldValue(object fieldValue)
        {
            SetFieldValueUtil.WidgetSetFieldValue(this, fieldValue, x => this.getFieldValueNotNull = x);
        }

        /// <summary>
        /// 设置字段值
        /// </summary>
        /// <param name="arg">参数类</param>
        public void SetFieldValue(SetFieldValueArg arg)
        {
            Action<bool> action = x => this.getFieldValueNotNull = x;
            ExecuteContext context = this.GetContext();
            // When blank-display text is configured, no callback is passed, so this call gives the
            // util no way to update the not-null flag.
            if (context != null && !context.GetBlankDisplayText().IsNullOrEmptyOrWhiteSpace())
            {
                action = null;
            }
            SetFieldValueUtil.WidgetSetFieldValue(this, arg, action);
        }

        protected void SetBlankDisplayText(IWidgetExecuteHelper helper, PWText outputWidget, string blankDisplayText)
        {
            // Does nothing when the helper or widget is null or the blank text is blank.
            if (helper == null || outputWidget == null || blankDisplayText.IsNullOrEmptyOrWhiteSpace())
                return;
            // The blank-display text is first run as a formula; a null or blank result falls back
            // to showing the text as written.
            var val = GetFormulaResult(helper, outputWidget, blankDisplayText);
            string strVal = val.IsNullOrEmptyOrWhiteSpace() ? blankDisplayText : ObjectUtils.Object2String(val);
            outputWidget.setOutputText(strVal);
        }
        #endregion
    }
}
