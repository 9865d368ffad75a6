/*
 * Turns a design-time grid cell into one output cell per printed row and fills it by the kind of
 * value it holds: text, formula or function, data field, dynamic field, group statistic, or
 * computed expression. Execute copies the design cell, runs the pre-script, and calls Executing to
 * pick the output. Long text is then split to fit the row height, children run (against an empty
 * data helper on blank rows), and the post-script runs. Header rows take their values from a cache
 * in the CellExecuteContext that data rows fill, keyed by field name, statistic key or expression.
 * When text is split, the unprinted tail stays on the design cell and comes out on its next
 * Execute, with a context flag recording whether anything is still pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Stat;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.Util;
using System.Text.RegularExpressions;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
    /// <summary>
    /// 表格Cell格，
    /// </summary>
    public class PWDataGridCell : AbstractPrintWidgetText, IPrintWidgetContainer, IAdjustHeightSupport, IAdjustHeightRenderSupport, IWidgetFieldOutPut
    {
        #region Member

        /// <summary>
        ///     显示分组统计最后一行的扩展属性ID
        /// </summary>
        private const String ExtProp_ShowGroupStatLast = "showGroupStatLast";

        /// <summary>
        /// 当被合并时候的标记头
        /// </summary>
        internal const String MarkThrowAway = "ThrowAway";

        /// <summary>
        ///     格式值
        /// </summary>
        private CellValue.ACellValue _cellValue;

        /// <summary>
        /// 子元素
        /// </summary>
        private ArrayList _children;

        /// <summary>
        /// 指向合并的单元格
        /// </summary>
        private RowColIdx _referCell;

        /// <summary>
        /// 是否调整高度
        /// </summary>
        private bool _isAdjustHeight;

        /// <summary>
        /// 调整高度的参数(最大高度)
        /// </summary>
        private int _maxHeightToAdjust;

        /// <summary>
        /// 是否存在剩余内容（用于调整高度的情况时使用）
        /// </summary>
        private bool _isRemainContent;

        /// <summary>
        /// 字段值是否不为空
        /// </summary>
        internal bool getFieldValueNotNull=false;

        /// <summary>
        /// 是否设计时首列合并
        /// </summary>
        internal bool IsMergeSameRow { get; set; }

        /// <summary>
        /// 是否设计被合并
        /// </summary>
        private bool _isBeMerged = false;


        /// <summary>
        /// Set only through SetPictureNotAdjustHeight and read only through
        /// GetPicturNotAdjustHeight; no other code in this class looks at it.
        /// </summary>
        private bool isPictureNotAdjustHeight = false;
        #endregion

        #region Method

        /// <summary>
        ///     构造
        /// </summary>
        public PWDataGridCell()
        {
            // The setter stores this in the base class, but the overridden getter below returns
            // true whatever was assigned, so horizontal fill cannot be turned off for a grid cell.
            IsHorizontalFill = true;
            IsVerticalFill = true;
        }

        /// <summary>
        ///     设置格里的值
        /// </summary>
        /// <param name="cellValue">cell值</param>
        public void setCellValue(CellValue.ACellValue cellValue)
        {
            _cellValue = cellValue;
        }

        /// <summary>
        ///     获取格里的值
        /// </summary>
        /// <returns>格里的值</returns>
        public CellValue.ACellValue getCellValue()
        {
            return _cellValue;
        }

        /// <summary>
        ///     设置是否调整
        /// </summary>
        /// <param name="isAdjustHeight"> 是否调整</param>
        public void setAdjustHeight(bool isAdjustHeight)
        {
            _isAdjustHeight = isAdjustHeight;
        }

        /// <summary>
        ///     获取是否调整高度
        /// </summary>
        /// <returns>是否调整高度</returns>
        public bool isAdjustHeight()
        {
            return _isAdjustHeight;
        }

        /// <summary>
        ///     得到是否水平扩展
        /// </summary>
        /// <returns>水平扩展</returns>
        public override bool IsHorizontalFill
        {
            get
            {
                return true; // is allways fill because of datagrid
            }

            set
            {
                // The assigned value is kept by the base class but has no effect on what this
                // getter returns.
                base.IsHorizontalFill = value;
            }
        }

        /// <summary>
        ///     拷贝方法
        /// </summary>
        /// <returns>拷贝</returns>
        public override IPrintWidget Copy()
        {
            PWDataGridCell copy = null;
            // A merged-away cell that is not a same-row merge and has no child widgets is copied
            // as a MergeOutputDataGridCell, which records its needed height and pagination state
            // in OutputAfterExecute. Every other cell becomes a plain PWDataGridCell.
            if (isBeMerged() && !IsMergeSameRow && HasChildren() == false)
            {
                // The as-cast yields null if the base copy is not a PWDataGridCell; the property
                // assignments below rely on it being one.
                copy = base.Copy(typeof(MergeOutputDataGridCell)) as PWDataGridCell;
            }
            else
            {
                copy = (PWDataGridCell)base.Copy();
            }

            // 拷贝属性            
            copy.IsShowFirstZero = IsShowFirstZero;
            // setCellValue only stores the reference, so the copy and the design cell share the
            // same cell value object, which Executing later reads back from the copy.
            copy.setCellValue(getCellValue());
            copy.setDivideModel(getDivideModel());

            return copy;
        }

        /// <summary>
        ///     获得cell的具体执行相关的数据，如数据源等（由on-line设计器指定）
        /// </summary>
        /// <returns>具体的执行数据的上下文</returns>
        public override ExecuteContext GetContext()
        {
            // The context is created on first use and kept, so every later call on this instance
            // returns the same CellExecuteContext, which Executing, GetPageNumber and the
            // row-number methods cast to.
            if (_executeContext == null)
            {
                _executeContext = new CellExecuteContext();
            }
            
            return _executeContext;
        }

        #region 处理设计器上的cell，生成输出用的cell

        /// <summary>
        /// 设计器上的cell在该方面处理执行成显示cell
        /// </summary>
        /// <param name="helper">立场状态的保存</param>
        /// <param name="outputWidget">输出的widget</param>
        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            // outputWidget is the copy made in Execute, so this cast holds for both PWDataGridCell
            // and MergeOutputDataGridCell copies.
            PWDataGridCell outputCell = (PWDataGridCell)outputWidget;
            
            // The context belongs to the design cell (this), not the copy; it carries row type,
            // level, blank-row state, container size and the shared cache.
            CellExecuteContext cellCtx = (CellExecuteContext)GetContext();
            ACellValue cellvalue = getCellValue();

            if (cellvalue == null)//若表达式为空，则输出空白
            {
                // A configured blank-row text that evaluates becomes the whole output; this return
                // skips the resizing below, long-text handling and OutputAfterExecute.
                if (SetBlankRowOutput(cellCtx, helper, outputCell))
                {
                    return;
                }

                // Without a blank-row text, the empty cell is sized to fill its container; this
                // return also skips long-text handling and OutputAfterExecute.
                int conWidth = cellCtx.getContainerWidth();
                int conHeight = cellCtx.getContainerHeight();
                outputCell.Rectangle = new Rectangle(0, 0, conWidth, conHeight);
                
                return;
            }
            else if (outputCell.isAdjustHeight()
                && cellCtx.isOutputedWhenAdjustHeight())
            {
                // The context flag is set true once a split text has no remainder left (see
                // executingLongText and setRemainContent), so an adjust-height cell whose text has
                // already gone out prints empty here.
                outputCell.setOutputText("");
            }
            else if (isRemainContent()
                && !cellCtx.GetWholeRowFormFeedWhilePagination())
            {
                // The design cell still holds the unprinted tail of a split text, stored on it by
                // executingLongText; that tail is printed instead of evaluating the value again,
                // unless the whole row is to move to the next page, in which case later branches
                // evaluate the value from the data.
                outputCell.setOutputText(getOutputText());
            }
            else if (!cellCtx.isBlankRow())
            {
                // Only non-blank rows reach the value evaluation; blank rows fall to the two
                // branches below.
                executingCellValue(helper, outputCell, cellCtx);
            }
            else if (outputCell.GetDivideCharNums() >= 0)//空白行时,若需要分割线，则仍需输出当前行单元格分割线,保证分割线不会被空白行覆盖
            {
                // A negative divide-character count means no divider, so the blank row then goes
                // to SetBlankRowOutput instead.
                outputCell.setValue(" ");
            }
            else
            {
                // The boolean result is ignored here; when no blank text applies, the cell simply
                // gets no new output value in this step.
                SetBlankRowOutput(cellCtx, helper, outputCell);
            }
            
            //长文本处理--在生成处理后，才会知道是否是长文本
            executingLongText(outputCell, cellCtx, AdjustHeightParam.CreateAdjustHeightParam(helper));

            // Called after the long-text split so any override sees the final Rectangle; empty in
            // this class and overridden by MergeOutputDataGridCell.
            outputCell.OutputAfterExecute(this, helper, cellCtx);
        }

        internal virtual void OutputAfterExecute(PWDataGridCell designCell, IWidgetExecuteHelper helper, CellExecuteContext cellCtx)
        {
        }

        /// <summary>
        /// 输出空白行的显示值
        /// </summary>
        /// <param name="cellCtx"></param>
        /// <param name="helper"></param>
        /// <param name="outputCell"></param>
        /// <returns></returns>
        private bool SetBlankRowOutput(CellExecuteContext cellCtx, IWidgetExecuteHelper helper, PWDataGridCell outputCell)
        {
            // Returns true only when all inputs are present, the row is blank, a blank display
            // text is configured and the function helper returns a result; any false lets the
            // caller fall back to its own blank handling.
            if (cellCtx == null || helper == null || outputCell == null)
                return false;
            if (!cellCtx.isBlankRow())
                return false;
            string containsFunctionValue = cellCtx.GetBlankDisplayText();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(containsFunctionValue))
                return false;
            var funcRs = Function.GetValueFunctionHelper.GetFunctionVal(outputCell, helper, containsFunctionValue, true);
            if (funcRs == null)
                return false;
            // The function result, converted to a string, is used directly as output text without
            // going through formatOutput.
            outputCell.setOutputText(ObjectUtils.Object2String(funcRs.ResultValue));
            return true;
        }

        /// <summary>
        /// 执行单元格的取值
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="outputCell"></param>
        /// <param name="cec"></param>
        private void executingCellValue(IWidgetExecuteHelper helper, PWDataGridCell outputCell, CellExecuteContext cec)
        {
            // Read from the output copy, which Copy gave the same value object as the design cell.
            ACellValue cellValueWidget = outputCell.getCellValue();
            switch (cellValueWidget.getCellType())
            {
                case ACellValue.TYPE_TEXT:
                    String text = ((CellValueText)cellValueWidget).getValue();
                    // Text that passes FastValidate is treated as a value function; its result
                    // either carries its own format and is used as text as is, or is formatted the
                    // cell's normal way.
                    if(Function.GetValueFunctionHelper.FastValidate(text))
                    {
                        Function.GetValueFunctionResult fcRs = Function.GetValueFunctionHelper.GetFunctionVal(outputCell, helper, text,false);
                        outputCell.setOutputValue(fcRs.ResultValue);
                        if(fcRs.FunctionFormat)
                        {
                            outputCell.setOutputText(ObjectUtils.Object2String(fcRs.ResultValue));
                        }
                        else
                        {
                            outputCell.formatOutput();
                        }
                    }
                    else
                    {
                        // Other text is evaluated as a formula, with page totals taken into
                        // account.
                        object rsv = helper.RunFormulaIncludingPageTotal(outputCell, text);
                        if (rsv == null)//null表明函数执行抛错，或没有匹配到自定义函数
                        {
                            //公式错误啊
                            outputCell.setOutputValue(text);
                            outputCell.formatOutput();
                        }
                        else
                        {
                            outputCell.setValue(rsv);
                        }
                    }
                        break;

                case ACellValue.TYPE_FIELD:
                        // Header rows do not read the data source; they reuse the output value of
                        // the cell a data row last cached under the same field name. If nothing is
                        // cached, the header cell gets no value.
                        if (cec.getRowType() == CellExecuteContext.ROW_TYPE_HEADER)
                        {
                            CellValueField cvf = ((CellValueField)cellValueWidget);
                            String f = cvf.getField();
                            if (cec.getBackwardForwardCache().ContainsKey(f))
                            {
                                PWDataGridCell foreCell = (PWDataGridCell)cec.getBackwardForwardCache()[f];

                                if (foreCell != null)
                                {
                                    outputCell.setOutputValue(foreCell.getOutputValue());
                                    outputCell.formatOutput();
                                }
                            }
                        }
                        else
                        {
                            // Non-header rows read the field from the design cell's data source;
                            // only data rows then update the cache, so other row types read
                            // without affecting what headers later show.
                            CellValueField cvf = ((CellValueField)cellValueWidget);
                            String f = cvf.getField();
                            outputCell.setOutputValue(helper.DataHelper.GetFieldValueHandler(getDatasource(), f, outputCell));
                            outputCell.formatOutput();
                            if (cec.getRowType() == CellExecuteContext.ROW_TYPE_DATA)
                            {
                                Hashtable backforward = cec.getBackwardForwardCache();
                                if (backforward != null)
                                {
                                    // Hashtable.Add throws on an existing key, so the old entry is
                                    // removed first; the cache always holds the latest data-row
                                    // cell for each field.
                                    if (backforward.Contains(f))
                                    {
                                        backforward.Remove(f);
                                    }
                                    backforward.Add(f, outputCell);
                                }
                            }
                        }
                    break;

                case ACellValue.TYPE_DYNAMIC_FIELD:
                        // Same handling as TYPE_FIELD, applied to dynamic field values.
                        if (cec.getRowType() == CellExecuteContext.ROW_TYPE_HEADER)
                        {
                            CellValueDynamicField cvf = ((CellValueDynamicField)cellValueWidget);
                            String f = cvf.getField();
                            if (cec.getBackwardForwardCache().ContainsKey(f))
                            {
                                PWDataGridCell foreCell = (PWDataGridCell)cec.getBackwardForwardCache()[f];

                                if (foreCell != null)
                                {
                                    outputCell.setOutputValue(foreCell.getOutputValue());
                                    outputCell.formatOutput();
                                }
                            }
                        }
                        else
                        {
                        CellValueDynamicField cvf = ((CellValueDynamicField)cellValueWidget);
                        String f = cvf.getField();
                        outputCell.setOutputValue(helper.DataHelper.GetFieldValueHandler(getDatasource(), f, outputCell));
                        outputCell.formatOutput();
                        if (cec.getRowType() == CellExecuteContext.ROW_TYPE_DATA)
                        {
                            Hashtable backforward = cec.getBackwardForwardCache();
                            if (backforward != null)
                            {
                                if (backforward.Contains(f))
                                {
                                    backforward.Remove(f);
                                }
                                backforward.Add(f, outputCell);
                            }
                        }
                    }
                    break;

                case ACellValue.TYPE_STAT:
                    if (cec.getRowType() == CellExecuteContext.ROW_TYPE_HEADER)
                    {
                        // The header looks up the cache with a StatRuntimeValue built for its own
                        // level and cell, so it finds a value only if that key matches the one a
                        // data row stored; Hashtable returns null for a missing key, leaving the
                        // header without a value.
                        StatRuntimeValue statRuntimeValue = StatSet.createStatRuntimeValue(cec.getLevel(), outputCell);//一定是设计时分组数量对应value 的CELL
                        PWDataGridCell foreCell = (PWDataGridCell)cec.getBackwardForwardCache()[statRuntimeValue];//使用上一个output 分组统计头的值
                        if (foreCell != null)
                        {
                            outputCell.setOutputValue(foreCell.getOutputValue());
                            outputCell.formatOutput();
                        }
                    }
                    else
                    {
                        //分组统计末是否统计
                        bool runthis = true;
                        // With a sum statistic and showGroupStatLast set, statistics run only when
                        // the current level is at least the group-end level and that level is not
                        // negative. Example: group end 2, level 1 is skipped, while levels 2 and 3
                        // run; with group end -1 nothing runs.
                        if (((CellValueStat)cellValueWidget).isContain(CellValueStat.TYPE_SUM) && outputCell.getExtProps().getBoolean(ExtProp_ShowGroupStatLast, false))
                        {
                            bool isOnlyLastLevel = cec.getLevel() >= cec.getLevelOfGroupEnd() && !(cec.getLevelOfGroupEnd() < 0);
                            if (!isOnlyLastLevel)
                            {
                                runthis = false;
                            }
                        }
                        if (runthis)
                        {
                            // Statistics are computed by the context's StatSet for the current
                            // level, which sets this cell's value.
                            cec.getStatSet().RunStatCell(cec.getLevel(), outputCell);
                        }

                        // Only data rows replace the cached entry for this level and cell, so
                        // headers read statistics from data rows.
                        if (cec.getRowType() == CellExecuteContext.ROW_TYPE_DATA)
                        {
                            StatRuntimeValue statRuntimeValue = StatSet.createStatRuntimeValue(cec.getLevel(), outputCell);
                            Hashtable backforward = cec.getBackwardForwardCache();
                            if (backforward.Contains(statRuntimeValue))
                            {
                                backforward.Remove(statRuntimeValue);
                            }
                            backforward.Add(statRuntimeValue, outputCell);//collect all backward stat number value
                        }
                    }
                    break;

                case ACellValue.TYPE_COMPUTE:

                        if (cec.getRowType() == CellExecuteContext.ROW_TYPE_HEADER)
                        {
                            CellValueCompute cvc = (CellValueCompute)cellValueWidget;
                            // Computed cells are cached under their expression string, so the
                            // header looks them up by the same string.
                            PWDataGridCell foreCell = (PWDataGridCell)cec.getBackwardForwardCache()[cvc.getExpr()];

                            if (foreCell != null)
                            {
                                outputCell.setOutputValue(foreCell.getOutputValue());
                                outputCell.formatOutput();
                            }
                        }
                        else
                        {
                            //分组统计末是否统计
                            bool runthis = true;
                            // Same last-level rule as for statistics, but it applies when the
                            // expression contains a group statistic at the current level rather
                            // than a sum.
                            if (((CellValueCompute)cellValueWidget).isExistGroupStat(cec.getLevel()) && outputCell.getExtProps().getBoolean(ExtProp_ShowGroupStatLast, false))
                            {
                                bool isOnlyLastLevel = cec.getLevel() >= cec.getLevelOfGroupEnd() && !(cec.getLevelOfGroupEnd() < 0);
                                if (!isOnlyLastLevel)
                                {
                                    runthis = false;
                                }

                            }
                            
                            if (runthis)
                            {
                                // The cell is registered with the computed set rather than
                                // evaluated here.
                                cec.getComputedSet().mark(outputCell);
                            }
                    

                            if (cec.getRowType() == CellExecuteContext.ROW_TYPE_DATA)
                            {
                                CellValueCompute cvc = (CellValueCompute)cellValueWidget;
                                // Unlike the other cases, a data row clears the whole cache before
                                // storing its entry, so field and statistic entries cached before
                                // this point are dropped and only this expression's cell remains.
                                cec.getBackwardForwardCache().Clear();
                                cec.getBackwardForwardCache().Add(cvc.getExpr(), outputCell);
                            }
                        }
                        break;

                default:
                    break;
            }
        }
        /// <summary>
        /// 处理表达式类字段的多语言问题
        /// </summary>
        /// <param name="lvObjs"></param>
        /// <returns></returns>
        private string GetMultiLanguageValue(List<LocaleValue> lvObjs)
        {
            // Uses the current thread culture's LCID as the language id.
            return GetMultiLanguageValue(lvObjs, System.Globalization.CultureInfo.CurrentCulture.LCID);
        }
        private string GetMultiLanguageValue(List<LocaleValue> lvObjs, int languageId)
        {
            List<string> relValues = new List<string>();
            List<int> cParms = new List<int>();
            // A positive id selects just that language; zero or a negative id falls back to the
            // three fixed ids below, tried in the listed order.
            if (languageId > 0)
            {
                cParms.Add(languageId);
            }
            else
            {
                cParms.Add(2052);
                cParms.Add(3076);
                cParms.Add(1033);
            }
            // Every non-empty match for every candidate id is kept, so in the fallback case one
            // LocaleValue can contribute up to three strings.
            foreach (LocaleValue lvObj in lvObjs)
            {
                for (int i = 0; i < cParms.Count; i++)
                {
                    string theValue = String.Empty;
                    // A missing id leaves theValue empty or null, and such values are skipped
                    // below.
                    lvObj.TryGetValue(cParms[i], out theValue);

                    if (!String.IsNullOrEmpty(theValue))
                    {
                        relValues.Add(theValue);
                    }
                }
            }

            // Example: a given id with two LocaleValues holding "A" and "B" yields "A,B"; an empty
            // list yields an empty string.
            return string.Join(",", relValues.ToArray());
        }

        /// <summary>
        /// 长文本处理
        /// </summary>
        /// <param name="outputCell">要处理的Cell</param>
        /// <param name="cec">CellExecuteContext上下文</param>
        private void executingLongText(PWDataGridCell outputCell, CellExecuteContext cec,AdjustHeightParam param)
        {
            // Nothing happens unless the output cell adjusts its height; otherwise its text and
            // size stay as Executing left them.
            if (outputCell.isAdjustHeight())//调整高度
            {            
                int containerWidth = cec.getContainerWidth();
                // Sizes are converted from logic units to pixels with lom2Pixel, and each one is
                // reduced by one pixel.
                int containerHeight = ReportOne.Common.Utils.Util.lom2Pixel(cec.getContainerHeight()) - 1;
                // The fill limit is taken ten logic units below the maximum height before
                // conversion; adjustLeft is the pixel gap between the full maximum and that fill
                // limit.
                int maxFillHeight = ReportOne.Common.Utils.Util.lom2Pixel(cec.getMaxHeightToAdjust()-10) - 1;
                int maxAdjustHeight = ReportOne.Common.Utils.Util.lom2Pixel(cec.getMaxHeightToAdjust()) - 1;
                int adjustLeft = maxAdjustHeight - maxFillHeight;
                int pwidth = ReportOne.Common.Utils.Util.lom2Pixel(containerWidth);
                string cutText = outputCell.getOutputText();//获取该单元格的文本

                // Empty text is replaced by one space so AdjustHeight always receives at least one
                // character to measure.
                if (string.IsNullOrEmpty(cutText))
                    cutText = " ";
                string wLogic = cutText;
                if (!string.IsNullOrWhiteSpace(cutText))
                {
                    // Carriage returns are removed before measuring, so the cut position refers to
                    // this stripped text, and output and remain are substrings of it, not of the
                    // original text.
                    string pattern = "\\r";
                    wLogic = Regex.Replace(cutText, pattern, "");   //处理\r
                }
                // The design cell (this) is passed to the renderer, not the output copy.
                Result r = AdjustHeightRenderer.AdjustHeight(this, wLogic, StyleAccess.getStyle(outputCell), containerHeight, maxFillHeight, pwidth, param, adjustLeft);
                
                String output, remain;
                if (r.IsTextCutOff)
                {
                    // Example: wLogic "abcdef" with CutPosition 4 gives output "abcd" and remain
                    // "ef".
                    int cutOff = r.CutPosition;
                    output = wLogic.Substring(0, cutOff);
                    remain = wLogic.Substring(cutOff);
                }
                else
                {
                    output = wLogic;
                    remain = null;
                }
                // When the renderer throws the text away, the output becomes the marker constant
                // while any remainder is still kept on the design cell.
                if (r.IsThrowAway)
                {
                    output = MarkThrowAway;
                }
                // The used height is converted back to logic units for the rectangle; in the cut
                // case adjustLeft is then taken off.
                int rectHeight = ReportOne.Common.Utils.Util.pixel2Lom(r.UsedHeight);
                if (r.IsTextCutOff) rectHeight -= adjustLeft;//文本被截断情况下，rectHeight减去maxAdjustHeight-maxFillHeight 等于 当前行所能容纳的高度
                outputCell.setOutputText(output);//这里最终设置的是前宽格式化后的值，可能不是原始值
                outputCell.SetIsTextCutOff(r.IsTextCutOff);
                outputCell.Rectangle = new Rectangle(0, 0, containerWidth, rectHeight);
                // The remainder is stored on the design cell, not the copy, so the next Execute of
                // this design cell takes the remaining-content branch in Executing and prints it.
                this.setOutputText(remain);
                // setRemainContent also updates the context flag, which the next line then sets
                // from the same condition.
                this.setRemainContent(remain != null);
                this.SetIsTextCutOff(r.IsTextCutOff);
                // True when nothing remains, which makes later adjust-height passes of this cell
                // print empty text through the first branch in Executing.
                cec.setOutputedWhenAdjustHeight(remain == null);
            }
        }

        #endregion

        /// <summary>
        /// 增加子元素
        /// </summary>
        /// <param name="w">cell格</param>
        public void AddChild(IPrintWidget w)
        {
           // GetChildren creates the list on first use, so adding never meets a null list.
           GetChildren().Add(w);
        }

        /// <summary>
        /// 得到子元素
        /// </summary>
        /// <returns>子元素</returns>
        public IList GetChildren()
        {
            if (_children == null)
            {
                _children = new ArrayList();
            }

            return _children;
        }

        /// <summary>
        /// 判断是否有子元素
        /// </summary>
        /// <returns>true if children table has any column.</returns>
        public bool HasChildren()
        {
            // Does not create the list, unlike GetChildren, so checking for children allocates
            // nothing.
            if (_children == null || _children.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 设置合并的格子bin
        /// </summary>
        /// <param name="xy">合并可点</param>
        public void setReferCell(RowColIdx xy)
        {
            // Stores the row/column of the cell this one is merged into.
            _referCell = xy;
        }

        /// <summary>
        /// 得到合并的格子
        /// </summary>
        /// <returns>合并的cell</returns>
        public RowColIdx getReferCell()
        {
            return _referCell;
        }

        /// <summary>
        /// 设置是否被合并
        /// </summary>
        /// <param name="flag">被合并的true</param>
        public void setBeMerged(bool flag)
        {
            _isBeMerged = flag;
        }

        /// <summary>
        /// 查询是否被合并
        /// </summary>
        /// <returns>ture被合并</returns>
        public bool isBeMerged()
        {
            return _isBeMerged;
        }

        /// <summary>
        /// 设置是否有内容剩余
        /// </summary>
        /// <param name="isRemain">是否有内容剩余</param>
        public void setRemainContent(bool isRemain)
        {
            _isRemainContent = isRemain;
            // Keeps the context flag the opposite of isRemain: while text is pending the flag is
            // false, so Executing does not take its empty-text branch.
            CellExecuteContext cellctx = GetContext() as CellExecuteContext;
            if(cellctx == null)
                return;
            if(isRemain)
            {
                cellctx.setOutputedWhenAdjustHeight(false);
            }
            else
            {
                cellctx.setOutputedWhenAdjustHeight(true);
            }
        }

        /// <summary>
        /// 是否有内容剩余
        /// </summary>
        /// <returns>是否有内容剩余</returns>
        public bool isRemainContent()
        {
            return _isRemainContent;
        }

        /// <summary>
        /// 设置最大的调整高度
        /// </summary>
        /// <param name="maxHeight">最大的调整高度</param>
        public void setMaxHeightToAdjust(int maxHeight)
        {
            _maxHeightToAdjust = maxHeight;
        }

        /// <summary>
        /// 得到最大的高度
        /// </summary>
        /// <returns>最大的高度</returns>
        public int getMaxHeightToAdjust()
        {
            return _maxHeightToAdjust;
        }

        /// <summary>
        /// 输出的时候是否用调整高度的输出机制
        /// </summary>
        /// <returns>是否用调整高度的输出机制</returns>
        public bool IsUseAdjustHeightRender()
        {
            return isAdjustHeight();
        }

        /// <summary>
        /// 取得页码。
        /// </summary>
        /// <returns>页码。</returns>
        /// <remarks>
        /// {@inheritDoc}
        /// </remarks>
        public override int GetPageNumber()
        {
            // The page index of the owning output page is mapped to a group page number for the
            // current grouping level.
            int page = this.GetOwnerOutputPage().PageIndex;

            //get current level from CellExecuteContext
            CellExecuteContext cellCtx = (CellExecuteContext)GetContext();
            GroupPageNumberManager gpnm = cellCtx.getGroupPageNumberManager();

            return gpnm.getGroupPageNumber(gpnm.getCurrentLevel(), page);
        }

        /// <summary>
        /// 得到当前level的行数
        /// </summary>
        /// <param name="level">统计的级别，level 之后的级别都相加，若传0，就是就当前totalrow,若传-1，就相当于只除前的行数，若传-2，就相当于除当前行数，还除了前一行，依此类推</param>
        /// <returns>行数</returns>
        public int getRowNumber(int level)
        {
            // The StatSet of this cell's context resolves the level offsets described above.
            return ((CellExecuteContext)GetContext()).getStatSet().getRowNumber(level);
        }

        /// <summary>
        /// 取得当前级别的统计行数。
        /// <p>在expression中，作为__rownumber__（double underscope）被使用。</p>
        /// </summary>
        /// <returns>当前组的统计行数。</returns>
        public int getRowNumber()
        {
            CellExecuteContext cec = (CellExecuteContext)GetContext();
            // Uses the context's current level, so the result depends on which group is being
            // executed.
            return cec.getStatSet().getRowNumber(cec.getLevel());
        }

        /// <summary>
        /// 获取当前级别的组数，包括空白行对应的组
        /// </summary>
        /// <returns>当前组的统计组数。</returns>
        public int getGroupNumber()
        {
            CellExecuteContext cec = (CellExecuteContext)GetContext();
            return cec.getStatSet().getGroupNumber(cec.getLevel());
        }

        /// <summary>
        /// 取得当前级别的组行数。
        /// <p>在expression中，作为__grouprownumber__（double underscope）被使用。</p>
        /// </summary>
        /// <returns>当前组的统计行数。</returns>
        public int getGroupNumberRowNum()
        {
            CellExecuteContext cec = (CellExecuteContext)GetContext();
            // Reading the count also sets IncreaseGroupRowNumber on the context; the counter
            // itself is not changed here.
            int count = cec.getStatSet().GetGroupNumberRowNum(cec.getLevel());
            cec.IncreaseGroupRowNumber = true;
            return count;
        }

        /// <summary>
        /// 判断是否为空单元格 
        /// 当单元格里的内容经过设计器上设置的数据模型、前后表达式、取值表达式后的值为空，空格，null都认为是空单元格
        /// </summary>
        /// <returns></returns>
        public bool IsNullOutPut()
        {
            // The cell is not empty if its own output text has any non-whitespace character, or if
            // any child is a text, barcode, picture or currency widget with a non-empty output.
            if (!string.IsNullOrWhiteSpace(getOutputText()))
                return false;
            if (_children != null && _children.Count>0)
            {
                foreach (IPrintWidget pw in _children)
                {
                    // Child widgets of other types are ignored.
                    if ((pw is PWText && !string.IsNullOrWhiteSpace(((PWText)pw).getOutputText()))
                        || (pw is PWBarcode && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(((PWBarcode)pw).getOutputValue()))
                        || (pw is PWPicture && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(((PWPicture)pw).getOutputValue()))
                        || (pw is PWCurrency && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(((PWCurrency)pw).getOutputValue())))
                    {
                        return false;
                    }
                    else if (pw is PWESignature) {
                        // An e-signature child counts as content only when its value is a list
                        // with at least one entry.
                        if (((PWESignature)pw).getValue() is IList &&
                            (((PWESignature)pw).getValue() as IList).Count>0)
                            return false;
                    }
                }
            }
            return true;
        }

        public void SetPictureNotAdjustHeight(bool result)
        {
            this.isPictureNotAdjustHeight = result;
        }


        /// <summary>
        /// 返回一个布尔型的值确定该图片是否为自适应
        /// </summary>
        /// <returns></returns>
        public bool GetPicturNotAdjustHeight() {
            return this.isPictureNotAdjustHeight;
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
        ///     返回字段内容是否不为空
        /// </summary>
        /// <returns>字段内容是否不为空</returns>
        public bool GetFieldValueNotNull()
        {
            // A true own flag returns at once; otherwise the first child implementing
            // IWidgetFieldOutPut that reports true makes the result true.
            if (this.getFieldValueNotNull)
            {
                return this.getFieldValueNotNull;
            }

            if (_children != null && _children.Count > 0)
            {
                foreach (IPrintWidget widget in _children)
                {
                    IWidgetFieldOutPut lab = widget as IWidgetFieldOutPut;
                    if (lab == null)
                    {
                        continue;
                    }

                    if (lab.GetFieldValueNotNull())
                        return lab.GetFieldValueNotNull();

                }
            }

            return false;
        }

        /// <summary>
        ///     根据字段值设置该widget以及widget的children的显示状态
        /// </summary>
        /// <param name="fieldValue">字段值</param>
        public void SetFieldValue(object fieldValue)
        {
           // The callback writes the result into getFieldValueNotNull, which GetFieldValueNotNull
           // reads.
           SetFieldValueUtil.WidgetSetFieldValue(this,fieldValue,(x) => {this.getFieldValueNotNull = x;});
        }

        public void SetFieldValue(SetFieldValueArg arg)
        {
            var action = new System.Action<bool>((x) => { this.getFieldValueNotNull = x; });
            CellExecuteContext cellCtx = GetContext() as CellExecuteContext;
            if (cellCtx != null)
            {
                // On a blank row with blank display text configured, null is passed instead of the
                // callback, so the field flag is not updated from the field value.
                if (cellCtx.isBlankRow() && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(cellCtx.GetBlankDisplayText()))
                    action = null;
            }
            SetFieldValueUtil.WidgetSetFieldValue(this, arg, action);
        }
        /// <summary>
        ///     执行widget。
        /// </summary>
        /// <param name="helper">打印语境</param>
        /// <returns>输出的widget</returns>
        public override IPrintWidget Execute(IWidgetExecuteHelper helper)
        {
            // Kept on the design cell for code that runs during this execution.
            _executeHelper = helper;
            bool isBlankRow = false;
            // The blank-row flag is read only when the context implements IBlankRowContext;
            // otherwise the row is treated as a data row.
            if (GetContext() is IBlankRowContext)
            {
                isBlankRow = ((IBlankRowContext)GetContext()).isBlankRow();
            }
            // The copy is the output widget; the design cell itself is only changed by long-text
            // handling and the helper calls below.
            AbstractPrintWidget curOutputedWidget = (AbstractPrintWidget)Copy();

            // Pre- and post-scripts are skipped on blank rows.
            if (!isBlankRow)
                helper.RunScript(curOutputedWidget, IWidgetExecuteHelperConst.ScriptType_Pre);

            curOutputedWidget.LayoutBeforeExecute();

            // The owner page and outputed parent come from the design cell's context and are set
            // before Executing and the children run.
            curOutputedWidget._ownerOutputPage = GetContext().getOwner();
            curOutputedWidget._outputedParent = GetContext().getOutputedParent();

            curOutputedWidget.FormatOption = this.CreateFormatOption(helper);

            // 登记打印输出对象
            helper.MarkOutputId(curOutputedWidget);

            // 执行当前Widget内容。
            Executing(helper, curOutputedWidget);

            if (this != null)
            {
                DataHelperExchanger bdhe = null;
                // On blank rows the children run against an EmptyDataHelper wrapping the real data
                // helper, and UnExchange restores the original once they finish.
                if (isBlankRow)
                {
                    bdhe = new DataHelperExchanger();
                    EmptyDataHelper newDh = new EmptyDataHelper(helper.DataHelper);
                    bdhe.Exchange(helper, newDh);
                }
                // Runs before the children so BeforeExecute can pass the blank-row text on to each
                // child's context.
                this.DoBeforeExecuteChildren(curOutputedWidget);
                helper.ExecutChildren(this, (IPrintWidgetContainer)curOutputedWidget);
                if (isBlankRow)
                {
                    bdhe.UnExchange();
                }
            }

            // Layout after execution runs once the children have been added to the output cell.
            curOutputedWidget.LayoutAfterExecute();

            if (!isBlankRow)
                helper.RunScript(curOutputedWidget, IWidgetExecuteHelperConst.ScriptType_Post);

            return curOutputedWidget;
        }

        internal override void BeforeExecute(BeforeExecuteArg arg)
        {
            // Returns without change when there is no design child or either context is missing.
            if (arg == null || arg.DesignChildWidget == null)
                return;
            CellExecuteContext cellCtx = GetContext() as CellExecuteContext;
            ExecuteContext ec = arg.DesignChildWidget.GetContext();
            if (ec == null || cellCtx == null)
                return;
            // Children get the blank display text only on blank rows, and null otherwise, so
            // children on data rows never show blank-row text.
            ec.SetBlankDisplayText(!cellCtx.isBlankRow() ? null : cellCtx.GetBlankDisplayText());
        }
        #endregion

        #region 批量打印生成有多行单元格的时候重写该方法用于设置行高
        /// <summary>
        /// 设置行高
        /// </summary>
        /// <param name="realMaxHeight">行高</param>
        internal virtual void SetRectangleByRowHeight(int realMaxHeight)
        {
            // Example: a height of 300 with realMaxHeight 450 gives adjustHeight 150; the
            // rectangle becomes 450 high and the 150 difference goes to RecursionChildrenFill.
            // Equal heights change nothing.
            int adjustHeight = realMaxHeight - this.Rectangle.Height;
            if (adjustHeight != 0)
            {
                this.Rectangle = new Rectangle(this.Rectangle.Location, new Size(this.Rectangle.Width, realMaxHeight));
                this.RecursionChildrenFill(false, 0, true, adjustHeight);
            }
        }
        #endregion
    }

    /// <summary>
    /// Output cell used for merged-away cells; after execution it records the height it used and
    /// whether its design cell still holds remaining text.
    /// </summary>
    internal class MergeOutputDataGridCell : PWDataGridCell
    {
        /// <summary>
        /// Not set anywhere in this class.
        /// </summary>
        public ReportOne.Common.Element.Grid.Merge.MergeBlock LinkDesignMergeBlock;
        public int MergeCellNeedHeight;
        public bool IsNeedPagination;

        internal override void OutputAfterExecute(PWDataGridCell designCell, IWidgetExecuteHelper helper, Context.CellExecuteContext cellCtx)
        {
            // Taken after the long-text split, so it is the height this row actually used.
            MergeCellNeedHeight = this.Rectangle.Height;
            // IsNeedPagination is only ever set to true here and never reset in this class.
            if (designCell.isRemainContent())
            {
                IsNeedPagination = true;
            }
        }

        internal override void SetRectangleByRowHeight(int realMaxHeight)
        {
            // Only calls the base resize, so merged output cells resize like any other cell.
            base.SetRectangleByRowHeight(realMaxHeight);
        }
    }
}
