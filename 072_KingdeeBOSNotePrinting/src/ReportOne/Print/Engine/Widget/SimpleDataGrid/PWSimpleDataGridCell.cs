/*
 * Turns one grid cell template into a printed output cell, chosen by the kind of its cell value.
 * Constant text has its GetValue("...") placeholders replaced, or is run as a formula. Field cells
 * read the template's data source, stat cells are left for later filling, and compute cells are
 * marked in the context's computed set or copied from a cached cell. When height adjustment is on,
 * executingLongText measures the text, prints the part that fits and stores the rest on the
 * template itself. The next Executing call then prints that rest first. Per-run state, such as
 * container size, row type, level and the done flag, lives in a lazily created CellExecuteContext.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Stat;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid
{
    using Kingdee.BOS.Util;
    using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
    using Util = Kingdee.BOS.NotePrinting.ReportOne.Common.Utils.Util;

    public class PWSimpleDataGridCell : AbstractPrintWidgetText, IPrintWidgetContainer, IAdjustHeightSupport, IAdjustHeightRenderSupport
    {
        private const string ExtProp_ShowGroupStatLast = "showGroupStatLast";
        /// <summary>
        /// Text printed in place of the real text when the height renderer reports the content as
        /// thrown away.
        /// </summary>
        internal const String MarkThrowAway = "ThrowAway";
        private ACellValue _cellValue = null;

        private ArrayList _children = null;
        private RowColIdx _referCell = null;
        private bool _isBeMerged = false;
        private bool _isAdjustHeight = false;
        /// <summary>
        /// True while the template holds text left over from an earlier cut, kept in the template's
        /// own output text.
        /// </summary>
        private bool _isRemainContent = false;
        private bool isPictureNotAdjustHeight = false;
        /// <summary>
        /// Height limit in the same units as the container height; executingLongText reads its
        /// limit from the context rather than from this field.
        /// </summary>
        private int _maxHeightToAdjust = 0;

        public PWSimpleDataGridCell()
        {
            IsHorizontalFill = true;
            IsVerticalFill = true;
        }

        public void setCellValue(ACellValue cellValue)
        {
            this._cellValue = cellValue;
        }

        public ACellValue getCellValue()
        {
            return _cellValue;
        }

        public void setAdjustHeight(bool isAdjustHeight)
        {
            this._isAdjustHeight = isAdjustHeight;
        }

        public bool isAdjustHeight()
        {
            return _isAdjustHeight;
        }

        /// <summary>
        /// The getter reports true whatever was set, while the setter still forwards the value to
        /// the base widget.
        /// </summary>
        public override bool IsHorizontalFill
        {
            get
            {
                return true;
            }
            set
            {
                base.IsHorizontalFill = value;
            }
        }

        public override IPrintWidget Copy()
        {
            // The copy gets the same ACellValue reference as this template, so all outputs of one
            // template share one cell value object.
            PWSimpleDataGridCell cell = (PWSimpleDataGridCell)base.Copy();
            cell.setCellValue(this.getCellValue());
            return cell;
        }

        public override ExecuteContext GetContext()
        {
            // Created once per widget and stored in the inherited context field, so every later
            // call sees the same CellExecuteContext.
            if (_executeContext == null)
            {
                _executeContext = new CellExecuteContext();
            }
            return _executeContext;
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            PWSimpleDataGridCell outputCell = (PWSimpleDataGridCell)outputWidget;
            CellExecuteContext cec = (CellExecuteContext)GetContext();
            if (getCellValue() == null)
            {
                // A cell with no value prints nothing and simply takes the full container size.
                int width = cec.getContainerWidth();
                int height = cec.getContainerHeight();
                outputCell.Rectangle = new Rectangle(0, 0, width, height);

            }
            else
            {
                // Once a height-adjusted cell has printed all of its text, later executions print
                // an empty string, so the text is not repeated on following rows.
                if (outputCell.isAdjustHeight() && cec.isOutputedWhenAdjustHeight())
                {
                    outputCell.setOutputText("");
                }
                else if (isRemainContent())
                {
                    // Prints the tail that the last cut left in this template's output text,
                    // without evaluating the cell value again.
                    outputCell.setOutputText(this.getOutputText());
                }
                else
                {
                    // Blank rows skip evaluation; if the divide character count is zero or more, a
                    // single space is set instead.
                    if (!cec.isBlankRow())
                    {
                        executingCellValue(helper, outputCell, cec);
                    }
                    else if (outputCell.GetDivideCharNums() >= 0)
                    {
                        outputCell.setValue(" ");
                    }
                }
                // Runs for every cell with a value, but it only changes anything when height
                // adjustment is on.
                executingLongText(outputCell, cec, AdjustHeightParam.CreateAdjustHeightParam(helper));
            }
        }

        private void executingCellValue(IWidgetExecuteHelper helper, PWSimpleDataGridCell outputCell, CellExecuteContext cec)
        {
            ACellValue cellValue = outputCell.getCellValue();
            switch (cellValue.getCellType())
            {
                case ACellValue.CELLTYPE_CONST:
                    {
                        String text = ((CellValueText)cellValue).getValue();
                        // Any text containing "GetValue" is treated as a template of
                        // GetValue("id") calls, not as a formula.
                        if (text.Contains("GetValue"))
                        {

                            var style = StyleAccess.getStyle(outputCell);
                            var languageID = string.Empty;
                            if (style != null)
                            {
                                languageID = style.getLanguageID();
                            }

                            // Captures the id between `("` and `")` lazily, so `A GetValue("x") B
                            // GetValue("y")` gives the two matches x and y. Each match is later
                            // replaced in its full `GetValue("id")` form.
                            var regx = new Regex("(?<=[(]\").*?(?=\"[)])", RegexOptions.None);
                            var matches = regx.Matches(text);
                            // Stays empty until some function result is a list. Then the template
                            // is cloned once per list item, giving one text per item, and these
                            // are joined with commas at the end.
                            var texts = new List<StringBuilder>();
                            GetValueFunction function = GetValueFunctionFactory.CreateInstance(outputCell, helper);
                            foreach (Match mch in matches)
                            {//支持多值函数
                                var iden = mch.Value.ToString();
                                object val = function.Execute(iden);
                                var old = $"GetValue(\"{iden}\")";
                                if (val is List<LocaleValue>)
                                {
                                    var localeValues = val as List<LocaleValue>;
                                    // An empty list removes the placeholder from the plain text or
                                    // from every clone made so far.
                                    if (localeValues.Count == 0)
                                    {
                                        if (texts.Count == 0)
                                            text = text.Replace(old, string.Empty);
                                        else
                                        {
                                            for (var i = 0; i < texts.Count; i++) texts[i].Replace(old, string.Empty);
                                        }

                                    }
                                    else
                                    {
                                        // For example, if x returns [a, b] and y returns "c", two
                                        // clones are made, x becomes a and b, y becomes c in both,
                                        // and the output is "A a B c,A b B c".
                                        if (localeValues.Count > 0 && texts.Count == 0)
                                        {
                                            for (var i = 0; i < localeValues.Count; i++) texts.Add(new StringBuilder(text));
                                        }
                                        // A list whose length differs from the number of clones
                                        // already made is skipped, so its placeholder stays in
                                        // place.
                                        if (localeValues.Count != texts.Count) continue;
                                        for (var i = 0; i < texts.Count; i++)
                                        {
                                            var list = new List<LocaleValue>() { localeValues[i] };
                                            // Each clone gets the multi-language output of just
                                            // its own locale value.
                                            var outputlocaleValues = GetOutPutMultiLanguageValue(false, list);
                                            texts[i].Replace(old, outputlocaleValues);
                                        }
                                    }


                                }
                                else if (val is List<object>)
                                {
                                    var objects = val as List<object>;
                                    if (objects.Count > 0 && texts.Count == 0)
                                    {
                                        for (var i = 0; i < objects.Count; i++) texts.Add(new StringBuilder(text));
                                    }
                                    if (objects.Count != texts.Count) continue;
                                    for (var i = 0; i < texts.Count; i++) texts[i].Replace(old, objects[i].Object2String());
                                }
                                else
                                {
                                    // Scalar results replace the placeholder in the plain text, or
                                    // in every clone if clones exist.
                                    var outputval = val.Object2String();
                                    if (texts.Count == 0) text = text.Replace(old, outputval);
                                    else
                                    {
                                        for (var i = 0; i < texts.Count; i++) texts[i].Replace(old, outputval);
                                    }

                                }
                            }

                            if (texts.Count > 0)
                            {
                                var textString = string.Join(",", texts);
                                outputCell.setOutputValue(textString);
                            }
                            else
                            {
                                outputCell.setOutputValue(text);
                            }

                            // Results from functions that are not flagged newVersion go through
                            // the cell's formatting. Otherwise the output text is the raw string
                            // of the value.
                            if (!function.newVersion)
                            {
                                outputCell.formatOutput();
                            }
                            else
                            {
                                outputCell.setOutputText(outputCell.getOutputValue().Object2String());
                            }

                        }
                        else
                        {
                            // A formula that returns null falls back to printing the literal text,
                            // formatted.
                            Object value = helper.RunFormulaIncludingPageTotal(outputCell, text);
                            if (value == null)
                            {
                                outputCell.setOutputValue(text);
                                outputCell.formatOutput();
                            }
                            else
                            {
                                outputCell.setValue(value);
                            }
                        }
                    }
                    break;
                case ACellValue.CELLTYPE_FIELD:
                    {
                        String field = ((CellValueField)cellValue).getField();
                        // The value is read from this template's data source, with the output
                        // cell's merged-data flag passed to both the read and the formatting.
                        outputCell.setOutputValue(helper.DataHelper.GetFieldValue(getDatasource(), field, outputCell.IsMergedData));
                        outputCell.formatOutput(outputCell.IsMergedData);
                    }
                    break;
                // Stat cells get no value here; StatSet keeps a list of output cells to receive
                // stat values.
                case ACellValue.CELLTYPE_STAT:
                    break;
                case ACellValue.CELLTYPE_COMPUTE: //计算表达式
                    {
                        // Row type -1 copies the output value of the cell cached under the same
                        // expression. If no cell is cached, the output is left unset.
                        if (cec.getRowType() == -1)
                        {
                            CellValueCompute valueCompute = (CellValueCompute)cellValue;
                            PWSimpleDataGridCell oldCell = (PWSimpleDataGridCell)cec.getBackwardForwardCache()[valueCompute.getExpr()];
                            if (oldCell != null)
                            {
                                outputCell.setOutputValue(oldCell.getOutputValue());
                                outputCell.formatOutput();
                            }
                        }
                        else
                        {
                            bool isShowStat = true;
                            // With showGroupStatLast set and a group stat at the current level,
                            // the cell is marked only when a group ended at this row. That means
                            // the group-end level is zero or more and at most the current level.
                            // For example, level 2 with group-end level 1 is marked, and group-end
                            // level -1 is not.
                            if (((CellValueCompute)cellValue).isExistGroupStat(cec.getLevel())
                                && outputCell.getExtProps().getBoolean(ExtProp_ShowGroupStatLast, false))
                            {
                                bool isStatHappenedCurrentRow = (cec.getLevel() >= cec.getLevelOfGroupEnd() && cec.getLevelOfGroupEnd() >= 0);
                                if (!isStatHappenedCurrentRow)
                                {
                                    isShowStat = false;
                                }
                            }
                            if (isShowStat)
                            {
                                cec.getComputedSet().mark(outputCell);
                            }
                            // Row type 1 leaves this output cell as the only cache entry, keyed by
                            // its expression, for a later -1 row to copy.
                            if (cec.getRowType() == 1)
                            {
                                CellValueCompute cellValueCompute = (CellValueCompute)cellValue;
                                cec.getBackwardForwardCache().Clear();
                                cec.getBackwardForwardCache().Add(cellValueCompute.getExpr(), outputCell);
                            }
                        }
                    }
                    break;
            }


        }
        /// <summary>
        /// Called after the output text is set. It divides the text into what fits now and a tail
        /// that the template carries to its next execution.
        /// </summary>
        private void executingLongText(PWSimpleDataGridCell outputCell, CellExecuteContext cec, AdjustHeightParam param)
        {
            if (outputCell.isAdjustHeight())
            {
                int width = cec.getContainerWidth();
                // Height and limit are converted with Util.lom2Pixel and reduced by one pixel
                // before measuring; width is converted without the reduction.
                int height = Util.lom2Pixel(cec.getContainerHeight()) - 1;
                int maxHeight = Util.lom2Pixel(cec.getMaxHeightToAdjust()) - 1;

                int pixelWidth = Util.lom2Pixel(width);
                string outputText = outputCell.getOutputText();
                if (string.IsNullOrEmpty(outputText))
                {
                    // Empty text is replaced by one space, so the renderer always measures at
                    // least one character.
                    outputText = " ";
                }
                Result result = AdjustHeightRenderer.AdjustHeight(this, outputText, StyleAccess.getStyle(outputCell), height, maxHeight, pixelWidth, param, 0);
                string printText;
                string cutText;
                if (result.IsTextCutOff)
                {
                    // For example, "ABCDEFG" with a cut position of 4 prints "ABCD" and keeps
                    // "EFG".
                    int pos = result.CutPosition;
                    printText = outputText.Substring(0, pos);
                    cutText = outputText.Substring(pos);
                }
                else
                {
                    printText = outputText;
                    cutText = null;
                }

                if (result.IsThrowAway)
                {
                    // The marker replaces only the printed part; any cut tail is still kept from
                    // the original text.
                    printText = MarkThrowAway;
                }
                int usedHeight = Util.pixel2Lom(result.UsedHeight);
                outputCell.setOutputText(printText);
                outputCell.SetIsTextCutOff(result.IsTextCutOff);

                // The output's height becomes the renderer's used height converted back with
                // Util.pixel2Lom, not the container height.
                outputCell.Rectangle = new Rectangle(0, 0, width, usedHeight);
                // These lines write to the template, not to the output. The tail becomes this
                // template's output text and turns on the remain flag for the next Executing call.
                // The done flag is set only when nothing was cut.
                setOutputText(cutText);
                setRemainContent(cutText != null);
                SetIsTextCutOff(result.IsTextCutOff);
                cec.setOutputedWhenAdjustHeight(cutText == null);
            }
        }

        public void AddChild(IPrintWidget w)
        {
            GetChildren().Add(w);
        }

        public IList GetChildren()
        {
            // The list is created on first access, so HasChildren can report false without
            // creating one.
            if (_children == null)
            {
                _children = new ArrayList();
            }
            return _children;
        }

        public bool HasChildren()
        {
            if (_children == null || _children.Count == 0)
            {
                return false;
            }
            return true;
        }

        public void setReferCell(RowColIdx xy)
        {
            _referCell = xy;
        }

        public RowColIdx getReferCell()
        {
            return _referCell;
        }

        public void setBeMerged(bool flag)
        {
            _isBeMerged = flag;
        }

        public bool isBeMerged()
        {
            return _isBeMerged;
        }

        public void setRemainContent(bool isRemain)
        {
            _isRemainContent = isRemain;
        }

        public bool isRemainContent()
        {
            return _isRemainContent;
        }

        public void setMaxHeightToAdjust(int maxHeight)
        {
            _maxHeightToAdjust = maxHeight;
        }

        public int getMaxHeightToAdjust()
        {
            return _maxHeightToAdjust;
        }

        #region IAdjustHeightRenderSupport 成员

        public bool IsUseAdjustHeightRender()
        {
            return isAdjustHeight();
        }
        #endregion

        public override int GetPageNumber()
        {
            // Converts the output page index into a page number counted within the group at the
            // context's current level.
            int page = GetOwnerOutputPage().PageIndex;
            CellExecuteContext cec = (CellExecuteContext)GetContext();
            GroupPageNumberManager gpnm = cec.getGroupPageNumberManager();
            return gpnm.getGroupPageNumber(gpnm.getCurrentLevel(), page);
        }

        public int getRowNumber(int level)
        {
            // Reads the row counter kept by the context's StatSet. The result is -1 if that level
            // has no counter.
            return ((CellExecuteContext)GetContext()).getStatSet().getRowNumber(level);
        }

        public int getRowNumber()
        {
            CellExecuteContext cec = (CellExecuteContext)GetContext();
            return cec.getStatSet().getRowNumber(cec.getLevel());
        }

        public int getGroupNumber()
        {
            // Returns the 1-based number of the current group at the context's level.
            CellExecuteContext cec = (CellExecuteContext)GetContext();
            return cec.getStatSet().getGroupNumber(cec.getLevel());
        }

        public void SetPictureNotAdjustHeight(bool result)
        {
            isPictureNotAdjustHeight = result;
        }

        public bool GetPicturNotAdjustHeight()
        {
            return isPictureNotAdjustHeight;
        }

        public int GetWrapWordVersion()
        {
            return WrapWordVersion;
        }

        public int GetBottomMarginHeight()
        {
            return BottomMarginHeight;
        }
    }
}
