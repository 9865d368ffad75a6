/*
 * Produces the printed copy of one layout grid cell. It evaluates the cell value, either as
 * formula text or as a data field, and formats it. When the cell adjusts its height, it fits the
 * text into the height available and splits off what does not fit. The part that fits goes to the
 * output cell. The rest is stored on the design cell as its output text with the remain-content
 * flag set, and the next Executing call prints that rest instead of evaluating again. The cell's
 * LayoutGridCellExecuteContext records when nothing is left, so later runs print an empty cell.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid.Context;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid
{
    public class PWLayoutGridCell : AbstractPrintWidgetText, IPrintWidgetContainer, IAdjustHeightRenderSupport
    {
        private IList _children;
        private bool _isBeMerged = false;
        private bool _isAdjustHeight;
        private int _maxHeightToAdjust;
        private bool _isRemainContent;
        private RowColIdx _referCell;
        private ACellValue _cellValue;
        private bool isPictureNotAdjustHeight = false;

        public PWLayoutGridCell()
        {
            IsHorizontalFill = true;
            IsVerticalFill = true;
        }

        public void setCellValue(ACellValue cellValue)
        {
            _cellValue = cellValue;
        }

        public ACellValue getCellValue()
        {
            return _cellValue;
        }

        public void setAdjustHeight(bool isAdjustHeight)
        {
            _isAdjustHeight = isAdjustHeight;
        }

        public bool isAdjustHeight()
        {
            return _isAdjustHeight;
        }

        /// <summary>
        /// The copy gets the same ACellValue instance through setCellValue.
        /// </summary>
        public override IPrintWidget Copy()
        {
            PWLayoutGridCell copy = (PWLayoutGridCell)base.Copy();
            copy.setCellValue(getCellValue());
            return copy;
        }

        /// <summary>
        /// Creates the LayoutGridCellExecuteContext on first use and returns the same one
        /// afterwards, so the paging flags last between executions.
        /// </summary>
        public override ExecuteContext GetContext()
        {
            if (_executeContext == null)
            {
                _executeContext = new LayoutGridCellExecuteContext();
            }

            return _executeContext;
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            PWLayoutGridCell outputCell = (PWLayoutGridCell)outputWidget;
            LayoutGridCellExecuteContext cec = (LayoutGridCellExecuteContext)GetContext();

            ACellValue cv = getCellValue();
            // A cell with no value gets no text and skips height fitting entirely.
            if (cv == null)
            {
                return;
            }

            // In adjust-height mode, once the context says all the text has been placed, later
            // pages get an empty cell rather than a repeat.
            if (outputCell.isAdjustHeight() && cec.isOutputedWhenAdjustHeight())
            {
                outputCell.setOutputText("");
            }
            else
            {
                // Text left over from an earlier split is printed as it is, without running the
                // formula or field lookup again.
                if (isRemainContent())
                {
                    outputCell.setOutputText(getOutputText());
                }
                else
                {
                    executingCellValue(helper, outputCell);
                }
            }

            // Runs after the text is set, so fitting measures the final string. It does nothing
            // unless the output cell adjusts its height.
            executingLongText(outputCell, cec, AdjustHeightParam.CreateAdjustHeightParam(helper));
        }

        /// <summary>
        /// Fills the output cell by value type: type 1 is formula text and type 2 is a data field.
        /// Any other type leaves the output untouched.
        /// </summary>
        private void executingCellValue(IWidgetExecuteHelper helper, PWLayoutGridCell outputCell)
        {
            ACellValue cv = outputCell.getCellValue();
            switch (cv.getCellType())
            {
                case 1:
                    {
                        String script = ((CellValueText)cv).getValue();

                        // A non-null page-total result is stored as the value and the method
                        // returns early, skipping setOutputValue and formatOutput.
                        object pageTotalValue = helper.RunFormulaIncludingPageTotal(outputCell, script);
                        if (pageTotalValue != null)
                        {
                            outputCell.setValue(pageTotalValue);

                            return;
                        }

                        outputCell.setOutputValue(script);
                        outputCell.formatOutput();

                        break;
                    }

                case 2:
                    {
                        String fieldName = ((CellValueField)cv).getField();
                        // Reads the field from this cell's data source through the helper chosen
                        // by GetDataHelper. A null value becomes an empty string before
                        // formatting.
                        object value = GetDataHelper(helper, getDatasource()).GetFieldValue(getDatasource(), fieldName);
                        // 如果输出值为空, 则赋值为空
                        if (value != null)
                        {
                            outputCell.setOutputValue(value);
                        }
                        else
                        {
                            outputCell.setOutputValue("");
                        }

                        outputCell.formatOutput();

                        break;
                    }
            }
        }

        /// <summary>
        /// Fits the output text into the container height and records the split. Heights and width
        /// are converted to pixels for the renderer, and the used height is converted back
        /// afterwards.
        /// </summary>
        private void executingLongText(PWLayoutGridCell outputCell, LayoutGridCellExecuteContext cec, AdjustHeightParam param)
        {
            if (outputCell.isAdjustHeight())
            {
                // 获得宽度
                int width = cec.getContainerWidth();
                // 获得高 -1防止自身所占的1px会被算进去?
                int height = ReportOne.Common.Utils.Util.lom2Pixel(cec.getContainerHeight()) - 1;
                int maxHeight = ReportOne.Common.Utils.Util.lom2Pixel(cec.getMaxHeightToAdjust()) - 1;
                int pWidth = ReportOne.Common.Utils.Util.lom2Pixel(width);

                string outValue = outputCell.getOutputText();
                // Empty text becomes a single space, so the renderer is never given an empty
                // string.
                if (string.IsNullOrEmpty(outValue))
                {
                    outValue = " ";
                }

                String tempOutValue = outValue;

                // Carriage returns are removed only from text with visible characters.
                // Whitespace-only text is passed unchanged.
                if (!string.IsNullOrWhiteSpace(outValue))
                {
                    string pattern = "\\r";
                    tempOutValue = Regex.Replace(outValue, pattern, "");
                }

                // The renderer gets this design cell, the output cell's style, the available and
                // maximum pixel heights, and the pixel width.
                Result result = AdjustHeightRenderer.AdjustHeight(
                         this, tempOutValue, 
                         StyleAccess.getStyle(outputCell), 
                         height, 
                         maxHeight, 
                         pWidth,
                         param,
                         0);

                String curText, remainText;

                // Example: for "ABCDEF" with CutPosition 4, "ABCD" is printed now and "EF" is kept
                // for the next execution.
                if (result.IsTextCutOff)
                {
                    int cutPosition = result.CutPosition;
                    curText = tempOutValue.Substring(0, cutPosition);
                    remainText = tempOutValue.Substring(cutPosition);
                }
                else
                {
                    curText = tempOutValue;
                    remainText = null;
                }

                int actH = ReportOne.Common.Utils.Util.pixel2Lom(result.UsedHeight);

                outputCell.setOutputText(curText);
                outputCell.SetIsTextCutOff(result.IsTextCutOff);

                // The output cell sits at the origin, with the container width and only the height
                // the text used.
                outputCell.Rectangle = new Rectangle(0
                    , 0
                    , width
                    , actH);

                // The remainder, or null when everything fit, is stored on this design cell.
                // getOutputText and isRemainContent read it on the next Executing call.
                this.setOutputText(remainText);
                this.setRemainContent(remainText != null);
                this.SetIsTextCutOff(result.IsTextCutOff);

                // This is true only when nothing remains, which makes the next adjust-height run
                // print an empty cell. The children-paginating flag tells the parent whether more
                // output follows.
                cec.setOutputedWhenAdjustHeight(remainText == null);
                cec.setChildrenPaginating(isRemainContent());
            }
        }

        /// <summary>
        /// Returns false both when the child list was never created and when it is empty.
        /// </summary>
        public bool HasChildren()
        {
            if (_children == null || _children.Count == 0)
            {
                return false;
            }

            return true;
        }

        public void AddChild(IPrintWidget w)
        {
            GetChildren().Add(w);
        }

        /// <summary>
        /// Creates the list lazily, so callers always get a non-null list.
        /// </summary>
        public IList GetChildren()
        {
            if (_children == null)
            {
                _children = new ArrayList();
            }

            return _children;
        }

        public void setRemainContent(bool isRemain)
        {
            _isRemainContent = isRemain;
        }

        public bool isRemainContent()
        {
            return _isRemainContent;
        }

        public void setBeMerged(bool flag)
        {
            _isBeMerged = flag;
        }

        public bool isBeMerged()
        {
            return _isBeMerged;
        }

        public void setReferCell(RowColIdx xy)
        {
            this._referCell = xy;
        }

        public RowColIdx getReferCell()
        {
            return _referCell;
        }

        public void setMaxHeightToAdjust(int maxHeight)
        {
            _maxHeightToAdjust = maxHeight;
        }

        public int getMaxHeightToAdjust()
        {
            return _maxHeightToAdjust;
        }

        /// <summary>
        /// The height-adjust renderer is used only when the cell adjusts its height.
        /// </summary>
        public bool IsUseAdjustHeightRender() 
        {
            return this.isAdjustHeight();
        }

        public void SetPictureNotAdjustHeight(bool result)
        {
            this.isPictureNotAdjustHeight = result;
        }

        public bool GetPicturNotAdjustHeight()
        {
            return this.isPictureNotAdjustHeight;
        }

        public int GetWrapWordVersion()
        {
            return base.WrapWordVersion;
        }

        public int GetBottomMarginHeight()
        {
            return base.BottomMarginHeight;
        }
    }
}
