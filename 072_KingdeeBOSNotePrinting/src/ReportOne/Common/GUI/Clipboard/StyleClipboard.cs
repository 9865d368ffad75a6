/*
 * Copies the visual style of selected report elements and pastes it onto other selections, working
 * as a format painter rather than a content clipboard. copy reads the selection of the
 * PageContainer given by setCore and stores a combined Style in _copyStyle. It also stores four
 * extra settings (PDF stretch, word-wrap version, bottom margin, shrink version) in
 * _copyOtherProperty. paste later applies both to whatever is selected at that time. When several
 * plain elements or grid cells are selected, their styles are mixed, and their borders are sorted
 * by where each cell sits in the selection so that outer and inner border lines are merged
 * separately. setCore must be called before any member that reads _core, and paste acts only after
 * a copy has produced a style.
 */
using System;
using System.Collections;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.Util;
using System.Collections.Concurrent;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Clipboard
{
    /// <summary>
    /// PageContainer内部的剪切板实现. 可以在PageContainer之间复制风格, 但不能直接复制内容.
    /// </summary>
    public class StyleClipboard : IR1Clipboard
    {
        /// <summary>
        /// One list of elements per placement slot, indexed by the S_ constants (0 to 15). Each
        /// mixFullSaStyle call rebuilds it with 16 fresh sorters; sortBorder then fills it and the
        /// two mixBorder passes read it.
        /// </summary>
        private BorderSorter[] _borderSorters = null;

        /// <summary>
        /// Container whose selection model and document model every copy and paste works on; null
        /// until setCore is called.
        /// </summary>
        protected PageContainer _core;
        /// <summary>
        /// Style captured by the last successful copy; while it is null, isCanPaste reports false.
        /// </summary>
        protected Style _copyStyle;
        /// <summary>
        /// Extra non-style settings captured alongside _copyStyle; reset to null at the start of
        /// each copy and applied by PasteOtherProperty.
        /// </summary>
        protected StyleOtherProperty _copyOtherProperty;

        public StyleClipboard()
        {
        }

        public virtual string checkCanAddChild(ElementPath parent, IReportObject child, Point mousePoint)
        {
            // Returns null for every parent, child and point.
            return null;
        }

        /// <summary>
        /// Captures the style of the current selection. A composite object at the end of the
        /// current path supplies its own mixed sub-element style and properties; anything else is
        /// treated as a multi-selection mixed across every selected path, borders included. Returns
        /// true only when a style was produced.
        /// </summary>
        public virtual bool copy()
        {
            if (!isCanCopy())
            {
                return false;
            }

            // Clear Property
            _copyOtherProperty = null;

            // Only the current path decides which branch runs, even when more paths are selected.
            Object last = _core.GetSelectionModel().getCurrent().getLastPathComponent();

            if (last is ICompositeObject)
            {
                // The composite mixes the styles of its own sub-elements; mixFullSaStyle is not
                // used on this branch, so the border sorting does not apply.
                _copyStyle = Styles.getStyle(((ICompositeObject)last).mixSubElementStyle((IElement)last));

                // Extra properties come from the composite's own cells, with no root passed.
                CopyCompositeObjectOtherProperty(last);
            }
            else
            {
                // Mixes styles and sorted borders over every selected path, not just the current
                // one.
                ShareStyleAttributes ssa = mixFullSaStyle(_core.GetSelectionModel().getAll());
                _copyStyle = Styles.getStyle(ssa);
                // Extra properties are gathered over the same full selection as the mixed style.
                CopyCommonOtherProperty(_core.GetSelectionModel().getAll());
            }

            return _copyStyle != null;
        }

        /// <summary>
        /// Cut is not supported; both cut and isCanCut return false.
        /// </summary>
        public virtual bool cut()
        {
            return false;
        }

        public virtual bool isCanCopy()
        {
            // Copy is refused as soon as any selected path ends at an IR1Page; an empty selection
            // passes and yields true.
            ElementPath[] eps = _core.GetSelectionModel().getAll();
            for (int i = 0; i < eps.Length; i++)
            {
                Object last = eps[i].getLastPathComponent();
                if (last is IR1Page)
                {
                    return false;
                }
            }

            return true;
        }

        public virtual bool isCanCut()
        {
            return false;
        }

        /// <summary>
        /// Paste needs a prior copy and a current path that does not end at a page; unlike
        /// isCanCopy, only the current path is checked, not the whole selection.
        /// </summary>
        public virtual bool isCanPaste()
        {
            if (_copyStyle == null)
            {
                return false;
            }

            Object last = _core.GetSelectionModel().getCurrent().getLastPathComponent();
            if (last is IR1Page)
            {
                return false;
            }

            return true;
        }

        public virtual bool paste()
        {
            if (!isCanPaste())
            {
                return false;
            }

            // Builds a StyleAttributes from the copied style; this one instance is reused for
            // every target below.
            StyleAttributes sa = Styles.getSA(_copyStyle);
            // Do not paste NUMBER_FORMAT
            sa.put(ShareStyleAttributes.NUMBER_FORMAT, ShareStyleAttributes.UNKOWN_VALUE);

            // Every selected path is a target, each end cast to IElement.
            ElementPath[] eps = _core.GetSelectionModel().getAll();
            for (int i = 0; i < eps.Length; i++)
            {
                // 找到选中的可编辑元素.
                IElement ele = (IElement)eps[i].getLastPathComponent();

                if (ele is ICompositeObject)
                {
                    // Flags every attribute bit of sa as dirty before handing it to the composite;
                    // redone for each target because the same sa is shared.
                    sa.setDirty(sa.getAttrsBits());
                    ((ICompositeObject)ele).applySubElementStyle(ele, sa);
                    _core.GetModel().IsDirty = true;
                }
                else if (ele is AbstractColumn || ele is AbstractRow)
                {
                    sa.setDirty(sa.getAttrsBits());
                    // Rows and columns are styled through the composite at the root of their path;
                    // the cast requires that root to be an ICompositeObject.
                    ICompositeObject o = (ICompositeObject)eps[i].getRootPathComponent();
                    o.applySubElementStyle(ele, sa);
                    _core.GetModel().IsDirty = true;
                }
                else
                {
                    // A plain element keeps its existing attributes, has them overwritten by the
                    // copied ones through replace, and then the merged set is stored back.
                    StyleAttributes tempSa = ele.GetNotNullSA();
                    tempSa.replace(sa);
                    ele.SetStyleAttribute(tempSa);
                    _core.GetModel().IsDirty = true;
                }
            }

            //Paste other properties
            PasteOtherProperty();

            // Redraws the container once, after all targets and extra properties are updated.
            _core.Invalidate();

            return true;
        }

        /// <summary>
        /// Must be called before copy, paste or the isCan checks, which all read _core.
        /// </summary>
        public virtual void setCore(PageContainer core)
        {
            _core = core;
        }

        /// <summary>
        /// Builds one StyleAttributes for a multi-selection. The styles of all selected elements
        /// are mixed and merged with the default style. The border slots are then overwritten with
        /// borders worked out from each cell's place in the selection. Elements whose style is null
        /// are left out of the mix.
        /// </summary>
        private StyleAttributes mixFullSaStyle(ElementPath[] eps)
        {
            StyleAttributes saCen;

            // Mix Style
            ArrayList styleSAs = new ArrayList();
            for (int i = 0; i < eps.Length; i++)
            {
                IReportObject root = (IReportObject)eps[i].getRootPathComponent();
                IElement ele = (IElement)eps[i].getLastPathComponent();

                StyleAttributes tempSa = null;
                if (root is ICompositeObject)
                {
                    // Elements inside a composite get their effective style from the composite
                    // rather than from their own attributes.
                    tempSa = ((ICompositeObject)root).mixSubElementStyle(ele);
                }
                else
                {
                    tempSa = ele.GetStyleAttribute();
                }

                if (tempSa != null)
                {
                    styleSAs.Add(tempSa);
                }
            }

            // Mixes all collected styles into one, then merges it with Styles.getDefaultSA through
            // Styles.mergeSSA and turns the result back into a StyleAttributes.
            StyleAttributes unshareSa = Styles.mixSA((StyleAttributes[])styleSAs.ToArray(typeof(StyleAttributes)));
            ShareStyleAttributes shareSa = Styles.mergeSSA(new StyleAttributes[] { unshareSa, Styles.getDefaultSA() });

            saCen = Styles.getSA(shareSa);

            // Restore Border.
            _borderSorters = new BorderSorter[16];
            // Sixteen slots, one per S_ index from S_Single (0) to S_Right (15); fresh sorters
            // each call, so elements from an earlier copy are not counted again.
            for (int i = 0; i < _borderSorters.Length; i++)
            {
                _borderSorters[i] = new BorderSorter();
            }

            // Sort Border.
            sortBorder(eps);

            // Style.
            _saBorder = mixBorder();
            // Dirty flags on the border result are cleared before it is merged in.
            _saBorder.clearDirtyFlag();
            // Outer border slots that hold a sure value overwrite the mixed style's slots.
            saCen = mergeSSA(saCen, _saBorder);

            // The inner pass is merged after the outer one, so in any slot where both hold a sure
            // value the inner value is the one kept.
            _saInnerBorder = mixInnerBorder();
            _saInnerBorder.clearDirtyFlag();
            saCen = mergeSSA(saCen, _saInnerBorder);

            return saCen;
        }

        /// <summary>
        /// Outer and inner border results of the last mixFullSaStyle call.
        /// </summary>
        private StyleAttributes _saBorder;
        private StyleAttributes _saInnerBorder;

        /// <summary>
        /// S_ constants index _borderSorters. S_Single holds cells styled on their own: a lone
        /// cell, a non-rectangular selection or a non-grid element. Slots 1 to 9 are the compass
        /// places of a block of at least two rows and two columns, S_Navel being its interior.
        /// Slots 10 to 12 are the top, middle and bottom of a one-column strip, and 13 to 15 the
        /// left, centre and right of a one-row strip.
        /// </summary>
        private static int S_Single = 0;

        private static int S_Top = 10;
        private static int S_Middle = 11;
        private static int S_Bottom = 12;
        private static int S_Left = 13;
        private static int S_Center = 14;
        private static int S_Right = 15;

        private static int S_NorthWest = 1;
        private static int S_North = 2;
        private static int S_NorthEast = 3;
        private static int S_West = 4;
        private static int S_Navel = 5;
        private static int S_East = 6;
        private static int S_SouthWest = 7;
        private static int S_South = 8;
        private static int S_SouthEast = 9;

        /// <summary>
        /// Slots whose cells lie on the selection's outer left edge, so their LEFT border feeds the
        /// outer LEFT; B_Right, B_Top and B_Bottom do the same for the other three sides.
        /// </summary>
        private static int[] B_Left = new int[] { S_NorthWest, S_West, S_SouthWest
                                                , S_Top, S_Middle, S_Bottom
                                                , S_Left, S_Single };

        private static int[] B_Right = new int[] { S_NorthEast, S_East, S_SouthEast
                                                 , S_Top, S_Middle, S_Bottom
                                                 , S_Right, S_Single };

        private static int[] B_Top = new int[] { S_NorthWest, S_North, S_NorthEast
                                               , S_Top, S_Left, S_Center, S_Right
                                               , S_Single };

        private static int[] B_Bottom = new int[] { S_SouthWest, S_South, S_SouthEast
                                                  , S_Bottom, S_Left, S_Center, S_Right
                                                  , S_Single };

        /// <summary>
        /// Slots whose cells have another selected cell to their left, so their LEFT border is an
        /// inner vertical line; B_Vertical_Right lists the cells that have a selected neighbour to
        /// their right.
        /// </summary>
        private static int[] B_Vertical_Left = new int[]{S_North, S_Navel, S_South, 
                                                          S_NorthEast, S_East, S_SouthEast, 
                                                          S_Center, S_Right};

        private static int[] B_Vertical_Right = new int[]{S_NorthWest, S_West, S_SouthWest, 
                                                           S_North, S_Navel, S_South,
                                                           S_Left, S_Center};

        /// <summary>
        /// Slots whose cells have a selected cell above them, so their TOP border is an inner
        /// horizontal line; B_Horizontal_Bottom lists the cells that have one below.
        /// </summary>
        private static int[] B_Horizontal_Top = new int[]{S_West, S_Navel, S_East,
                                                           S_SouthWest, S_South, S_SouthEast,
                                                           S_Middle, S_Bottom};

        private static int[] B_Horizontal_Bottom = new int[]{S_NorthWest, S_North, S_NorthEast, 
                                                              S_West, S_Navel, S_East, 
                                                              S_Top, S_Middle};

        /// <summary>
        /// Collects the elements assigned to one placement slot, in the order sortBorder adds them.
        /// </summary>
        private class BorderSorter
        {
            private System.Collections.Generic.List<IElement> elements = new System.Collections.Generic.List<IElement>();

            public void addElement(IElement ele)
            {
                elements.Add(ele);
            }

            public IElement[] getElements()
            {
                return elements.ToArray();
            }
        }

        /// <summary>
        /// Assigns selected elements to placement slots, with the first path deciding the mode. If
        /// its element is not itself a report object (a cell, row or column) and its root is a
        /// grid, the whole selection is laid out as one grid area. If its root is not a grid, only
        /// that first element is placed, in S_Single. Otherwise each path is handled alone, with
        /// grids sorted on their own and any other object going to S_Single.
        /// </summary>
        private void sortBorder(ElementPath[] eps)
        {
            IElement ele = (IElement)eps[0].getLastPathComponent();
            IReportObject root = (IReportObject)eps[0].getRootPathComponent();

            if (!(ele is IReportObject))
            {
                if (root is AbstractGrid)
                {
                    sortGridBorder((AbstractGrid)root, eps);
                }
                else
                {
                    _borderSorters[S_Single].addElement(ele);
                }
            }
            else 
            {
                for (int i = 0; i < eps.Length; i++)
                {
                    ele = (IElement)eps[i].getLastPathComponent();
                    root = (IReportObject)eps[i].getRootPathComponent();

                    if (ele is AbstractGrid)
                    {
                        // A selected grid is sorted alone with a one-path array, so its cells form
                        // their own rectangle apart from the other selected objects.
                        sortGridBorder((AbstractGrid)root, new ElementPath[] { eps[i] });
                    }
                    else
                    {
                        _borderSorters[S_Single].addElement(ele);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the selected cells of the grid in a row-by-column map, finds their bounding box
        /// and places each cell. A full rectangle is split by shape: one cell, a one-row strip, a
        /// one-column strip, or a block with compass places. A map with holes puts every selected
        /// cell in S_Single.
        /// </summary>
        private void sortGridBorder(AbstractGrid grid, ElementPath[] eps)
        {
            int rows = grid.getRowsCount();
            int cols = grid.getColumnsCount();

            bool[,] selected = new bool[rows, cols];
            int len = eps.Length;
            for (int i = 0; i < len; i++)
            {
                IElement ele = (IElement)eps[i].getLastPathComponent();

                if (ele is AbstractCell)
                {
                    // The returned point's X is used as the row index and its Y as the column
                    // index.
                    Point point = grid.getIndexOfCell((AbstractCell)ele);
                    selected[point.X, point.Y] = true;
                }
                else if (ele is AbstractRow)
                {
                    int rowIndex = grid.getIndexOfRow((AbstractRow)ele);
                    for (int colIndex = 0; colIndex < cols; colIndex++)
                    {
                        selected[rowIndex, colIndex] = true;
                    }
                }
                else if (ele is AbstractColumn)
                {
                    int columnIndex = grid.getIndexOfColumn((AbstractColumn)ele);
                    for (int rowIndex = 0; rowIndex < rows; rowIndex++)
                    {
                        selected[rowIndex, columnIndex] = true;
                    }
                }
                else if (ele == grid)
                {
                    // Selecting the grid itself marks every cell, so no further path needs to be
                    // read.
                    for (int rowIndex = 0; rowIndex < rows; rowIndex++)
                    {
                        for (int colIndex = 0; colIndex < cols; colIndex++)
                        {
                            selected[rowIndex, colIndex] = true;
                        }
                    }

                    break;
                }
            }

            // topBorder is the first row with a selected cell, and bottomBorder is found in the
            // same pass by reading the map backwards from the last cell; the loop stops once both
            // are known. In a 4x3 grid with cells (1,1) and (2,2) selected, bottomBorder is set to
            // 2 at i=1, j=0 and topBorder to 1 at i=1, j=1.
            int topBorder = -1;
            int bottomBorder = -1;

            bool start = false;
            bool end = false;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (selected[i, j] && !start)
                    {
                        start = true;
                        topBorder = i;
                    }

                    if (selected[rows - i - 1, cols - j - 1] && !end)
                    {
                        end = true;
                        bottomBorder = rows - i - 1;
                    }
                }

                if (start && end)
                {
                    break;
                }
            }

            // Same search by columns: leftBorder is the first column holding a selected cell and
            // rightBorder the last. In the example above they come out as 1 and 2.
            int leftBorder = -1;
            int rightBorder = -1;

            start = false;
            end = false;
            for (int j = 0; j < cols; j++)
            {
                for (int i = 0; i < rows; i++)
                {
                    if (selected[i, j] && !start)
                    {
                        start = true;
                        leftBorder = j;
                    }

                    if (selected[rows - i - 1, cols - j - 1] && !end)
                    {
                        end = true;
                        rightBorder = cols - j - 1;
                    }
                }

                if (start && end)
                {
                    break;
                }

            }

            bool isRect = true;
            // Rejects at once when either corner of the box is unselected; otherwise every cell in
            // the box is checked. In the example, corners (1,1) and (2,2) pass, but (1,2) is
            // unselected, so isRect ends false.
            if (!selected[topBorder, leftBorder] || !selected[bottomBorder, rightBorder])
            {
                isRect = false;
            }
            else
            {
                for (int i = topBorder; i <= bottomBorder; i++)
                {
                    for (int j = leftBorder; j <= rightBorder; j++)
                    {
                        if (!selected[i, j])
                        {
                            isRect = false;
                            break;
                        }
                    }

                    if (!isRect)
                    {
                        break;
                    }
                }
            }

            if (!isRect)
            {
                // Without a full rectangle no placement is used, and each selected cell in the box
                // is styled as a single cell.
                for (int i = topBorder; i <= bottomBorder; i++)
                {
                    AbstractRow row = grid.getRow(i);
                    for (int j = leftBorder; j <= rightBorder; j++)
                    {
                        if (selected[i, j])
                        {
                            _borderSorters[S_Single].addElement(row.getCell(j));
                        }
                    }
                }
            }
            else 
            {
                // Both flags true means one cell. The strip cases put the two end cells in the
                // edge slots and every cell between them in the middle slot.
                bool isOneRow = (topBorder == bottomBorder);
                bool isOneColumn = (leftBorder == rightBorder);
                if (isOneRow)
                {
                    AbstractRow row = grid.getRow(topBorder);
                    if (isOneColumn)
                    {
                        _borderSorters[S_Single].addElement(row.getCell(leftBorder));
                    }
                    else 
                    {
                        _borderSorters[S_Left].addElement(row.getCell(leftBorder));
                        _borderSorters[S_Right].addElement(row.getCell(rightBorder));

                        for (int col = leftBorder + 1; col <= rightBorder - 1; col++)
                        {
                            _borderSorters[S_Center].addElement(row.getCell(col));
                        }
                    }
                }
                else 
                {
                    if (isOneColumn)
                    {
                        _borderSorters[S_Top].addElement(grid.getCell(topBorder, leftBorder));
                        _borderSorters[S_Bottom].addElement(grid.getCell(bottomBorder, leftBorder));

                        for (int i = topBorder + 1; i <= bottomBorder - 1; i++)
                        {
                            _borderSorters[S_Middle].addElement(grid.getCell(i, leftBorder));
                        }
                    }
                    else 
                    {
                        // A block of at least two rows and two columns: the first and last rows
                        // map to the north and south slots, the first and last columns to west and
                        // east, and the rest to S_Navel. A 2x3 block has no navel, west or east
                        // cells; its top row gives NorthWest, North, NorthEast and its bottom row
                        // SouthWest, South, SouthEast.
                        for (int i = topBorder; i <= bottomBorder; i++)
                        {
                            AbstractRow row = grid.getRow(i);
                            for (int j = leftBorder; j <= rightBorder; j++)
                            {
                                int index;
                                if (i == topBorder)
                                {
                                    index = (j == leftBorder) ? S_NorthWest :
                                            (j == rightBorder) ? S_NorthEast :
                                            S_North;
                                }
                                else if (i == bottomBorder)
                                {
                                    index = (j == leftBorder) ? S_SouthWest :
                                            (j == rightBorder) ? S_SouthEast :
                                            S_South;
                                }
                                else
                                {
                                    index = (j == leftBorder) ? S_West :
                                            (j == rightBorder) ? S_East :
                                            S_Navel;
                                }
                                _borderSorters[index].addElement(row.getCell(j));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the posSource border of every element in the listed slots and mixes it into sa at
        /// posTarget. Differing source and target positions let the right or bottom borders of
        /// inner cells be folded into the LEFT or TOP slot.
        /// </summary>
        private void mixBorder(StyleAttributes sa, int[] suffix, Position posSource, Position posTarget)
        {
            for (int i = 0; i < suffix.Length; i++)
            {
                BorderSorter borderSorter = _borderSorters[suffix[i]];
                IElement[] eles = borderSorter.getElements();
                for (int j = 0; j < eles.Length; j++)
                {
                    Border border = Styles.getStyle(eles[j].GetNotNullSA()).getBorder(posSource);
                    sa.mixBorder(border, posTarget);
                }
            }
        }

        /// <summary>
        /// Outer frame of the selection: each side's border is mixed only from cells lying on that
        /// side.
        /// </summary>
        private StyleAttributes mixBorder()
        {
            StyleAttributes sa = Styles.getEmptySA();

            mixBorder(sa, B_Left, Position.LEFT, Position.LEFT);
            mixBorder(sa, B_Right, Position.RIGHT, Position.RIGHT);

            mixBorder(sa, B_Top, Position.TOP, Position.TOP);
            mixBorder(sa, B_Bottom, Position.BOTTOM, Position.BOTTOM);

            return sa;
        }

        /// <summary>
        /// Inner lines of the selection. All inner vertical borders, from both the left side of one
        /// cell and the right side of its neighbour, are mixed into LEFT, and all inner horizontal
        /// borders into TOP.
        /// </summary>
        private StyleAttributes mixInnerBorder()
        {
            StyleAttributes sa = Styles.getEmptySA();
            mixBorder(sa, B_Vertical_Left, Position.LEFT, Position.LEFT);
            mixBorder(sa, B_Vertical_Right, Position.RIGHT, Position.LEFT);

            mixBorder(sa, B_Horizontal_Top, Position.TOP, Position.TOP);
            mixBorder(sa, B_Horizontal_Bottom, Position.BOTTOM, Position.TOP);

            return sa;
        }

        /// <summary>
        /// Overwrites styleSa slot by slot with borderSa's values, skipping slots that are null or
        /// flagged unsure, and returns the same styleSa instance it changed.
        /// </summary>
        private StyleAttributes mergeSSA(StyleAttributes styleSa, StyleAttributes borderSa)
        {
            for (int i = 0; i < borderSa._attrs.Length; i++)
            {
                if (borderSa._attrs[i] != null && !borderSa.isUnsureValue(i))
                {
                    styleSa._attrs[i] = borderSa._attrs[i];
                }
            }

            return styleSa;
        }

        /// <summary>
        /// Gathers the distinct values of the four extra properties over every selected path. Each
        /// property is copied only when all elements agree, that is, when exactly one distinct
        /// value was seen; one with more values keeps the fresh StyleOtherProperty's starting
        /// value.
        /// </summary>
        private void CopyCommonOtherProperty(ElementPath[] eps)
        {
            if (ListUtils.IsEmpty(eps)) return;

            if (_copyOtherProperty == null)
                _copyOtherProperty = new StyleOtherProperty();

            // One list per property, each holding the distinct values seen across the selection.
            System.Collections.Generic.List<string> listUseStretchInPdfExport = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<int> listWrapWordVersion = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<decimal> listBottomMargin = new System.Collections.Generic.List<decimal>();
            System.Collections.Generic.List<int> listShrinkVersion = new System.Collections.Generic.List<int>();

            for (int i = 0; i < eps.Length; i++)
            {
                object last = eps[i].getLastPathComponent();

                AbstractElement ele = last as AbstractElement;
                // A path ending at something other than an AbstractElement stops the gathering,
                // and no property is copied, which leaves _copyOtherProperty at its starting
                // values.
                if (ele == null) return;

                IReportObject ro = (IReportObject)eps[i].getRootPathComponent();
                mixSubElementStyleOtherProperty(ele, ro, ref listUseStretchInPdfExport, ref listWrapWordVersion, ref listBottomMargin, ref listShrinkVersion);
            }

            if (listUseStretchInPdfExport.Count == 1)
            {
                // Values were stored with bool.ToString, so the comparison ignores case.
                _copyOtherProperty.UseStretchInPdfExport = StringUtils.EqualsIgnoreCase(listUseStretchInPdfExport[0], "true");
            }

            if (listWrapWordVersion.Count == 1)
            {
                _copyOtherProperty.WrapWordVersion = Convert.ToInt32(listWrapWordVersion[0]);
            }

            if (listBottomMargin.Count == 1)
            {
                _copyOtherProperty.BottomMargin = Convert.ToDecimal(listBottomMargin[0]);
            }

            if (listShrinkVersion.Count == 1)
            {
                _copyOtherProperty.ShrinkVersion = Convert.ToInt32(listShrinkVersion[0]);
            }
        }

        /// <summary>
        /// Applies the same agreement rule as CopyCommonOtherProperty, but to the single composite
        /// object at the end of the current path. A null root is passed, so a column reaching
        /// mixSubElementStyleOtherProperty from here adds nothing.
        /// </summary>
        private void CopyCompositeObjectOtherProperty(object ele)
        {
            if (ele == null) return;

            if (_copyOtherProperty == null)
                _copyOtherProperty = new StyleOtherProperty();

            AbstractElement ae = ele as AbstractElement;
            if (ae == null) return;

            System.Collections.Generic.List<string> listUseStretchInPdfExport = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<int> listWrapWordVersion = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<decimal> listBottomMargin = new System.Collections.Generic.List<decimal>();
            System.Collections.Generic.List<int> listShrinkVersion = new System.Collections.Generic.List<int>();

            mixSubElementStyleOtherProperty(ae, null, ref listUseStretchInPdfExport, ref listWrapWordVersion, ref listBottomMargin, ref listShrinkVersion);

            if (listUseStretchInPdfExport.Count == 1)
            {
                // ToLowerInvariant brings the stored bool text to lower case before the
                // comparison.
                _copyOtherProperty.UseStretchInPdfExport = (listUseStretchInPdfExport[0].ToLowerInvariant() == "true");
            }

            if (listWrapWordVersion.Count == 1)
            {
                _copyOtherProperty.WrapWordVersion = Convert.ToInt32(listWrapWordVersion[0]);
            }

            if (listBottomMargin.Count == 1)
            {
                _copyOtherProperty.BottomMargin = Convert.ToDecimal(listBottomMargin[0]);
            }

            if (listShrinkVersion.Count == 1)
            {
                _copyOtherProperty.ShrinkVersion = Convert.ToInt32(listShrinkVersion[0]);
            }
        }

        /// <summary>
        /// Expands one element into the cells whose extra properties are read. A grid gives all its
        /// cells and a row its cells; a column gives the cell at its index in each row of ro; any
        /// other element gives itself. A column needs ro to be the containing grid, otherwise
        /// nothing is added. Cells are walked from last to first, which does not change the
        /// distinct-value sets the callers test.
        /// </summary>
        public void mixSubElementStyleOtherProperty(AbstractElement ele, IReportObject ro, ref System.Collections.Generic.List<string> listUseStretchInPdfExport, ref System.Collections.Generic.List<int> listWrapWordVersion, ref System.Collections.Generic.List<decimal> listBottomMargin, ref System.Collections.Generic.List<int> listShrinkVersion)
        {
            if (ele is AbstractGrid)
            {
                AbstractGrid grid = ele as AbstractGrid;
                if (grid == null) return;
                for (int i = grid.getRowsCount() - 1; i >= 0; i--)
                {
                    AbstractRow row = grid.getRow(i);
                    if (row == null) continue;
                    for (int j = row.getCellCount() - 1; j >= 0; j--)
                    {
                        AbstractCell cell = row.getCell(j);
                        if (cell == null) continue;
                        GetElementStyleOtherProperty(cell, ref listUseStretchInPdfExport, ref listWrapWordVersion, ref listBottomMargin, ref listShrinkVersion);
                    }
                }
            }
            else if (ele is AbstractRow)
            {
                AbstractRow row = (AbstractRow)ele;
                if (row == null) return;
                for (int j = row.getCellCount() - 1; j >= 0; j--)
                {
                    AbstractCell cell = row.getCell(j) as AbstractCell;
                    if (cell == null) continue;
                    GetElementStyleOtherProperty(cell, ref listUseStretchInPdfExport, ref listWrapWordVersion, ref listBottomMargin, ref listShrinkVersion);
                }
            }
            else if (ele is AbstractColumn)
            {
                AbstractColumn column = (AbstractColumn)ele;
                if (column == null) return;
                AbstractGrid grid = ro as AbstractGrid;
                if (grid == null) return;
                int colIndex = grid.getIndexOfColumn(column);
                for (int r = grid.getRowsCount() - 1; r >= 0; r--)
                {
                    AbstractCell cell = grid.getCell(r, colIndex);
                    if (cell == null) continue;
                    GetElementStyleOtherProperty(cell, ref listUseStretchInPdfExport, ref listWrapWordVersion, ref listBottomMargin, ref listShrinkVersion);
                }
            }
            else if (ele is AbstractCell)
            {
                AbstractCell cell = ele as AbstractCell;
                GetElementStyleOtherProperty(cell, ref listUseStretchInPdfExport, ref listWrapWordVersion, ref listBottomMargin, ref listShrinkVersion);
            }
            else
            {
                //非表格Element
                GetElementStyleOtherProperty(ele, ref listUseStretchInPdfExport, ref listWrapWordVersion, ref listBottomMargin, ref listShrinkVersion);
            }
        }

        /// <summary>
        /// Adds each property's value to its list only when it is not already present, so the lists
        /// hold distinct values and a count of 1 means every element agrees. A missing PropMap
        /// entry counts as 0: a cell with BottomMargin 2 plus one with no entry give {2, 0}, so the
        /// margin is not copied.
        /// </summary>
        private void GetElementStyleOtherProperty(AbstractElement element, ref System.Collections.Generic.List<string> listUseStretchInPdfExport, ref System.Collections.Generic.List<int> listWrapWordVersion, ref System.Collections.Generic.List<decimal> listBottomMargin, ref System.Collections.Generic.List<int> listShrinkVersion)
        {
            if (element != null)
            {
                bool useStretchInPdfExport = element.GetUseStretchInPdfExport();
                if (!listUseStretchInPdfExport.Contains(useStretchInPdfExport.ToString()))
                {
                    listUseStretchInPdfExport.Add(useStretchInPdfExport.ToString());
                }

                int wrapWordVersion = element.WrapWordVersion;
                if (!listWrapWordVersion.Contains(wrapWordVersion))
                {
                    listWrapWordVersion.Add(wrapWordVersion);
                }

                ConcurrentDictionary<string, object> ConcurrentDictionary = element.PropMap;
                decimal bottomMargin = new decimal(0);
                int shrinkVersion = 0;
                if (ConcurrentDictionary != null)
                {
                    if (ConcurrentDictionary.ContainsKey("BottomMargin"))
                    {
                        bottomMargin = Convert.ToDecimal(ConcurrentDictionary["BottomMargin"]);
                    }

                    if (ConcurrentDictionary.ContainsKey("ShrinkVersion"))
                    {
                        shrinkVersion = ObjectUtils.Object2Int(ConcurrentDictionary["ShrinkVersion"], 0);
                    }
                }

                if (!listBottomMargin.Contains(bottomMargin))
                {
                    listBottomMargin.Add(bottomMargin);
                }

                if (!listShrinkVersion.Contains(shrinkVersion))
                {
                    listShrinkVersion.Add(shrinkVersion);
                }
            }
        }

        /// <summary>
        /// Writes the copied extra properties to every selected AbstractElement and skips other
        /// path ends. Rows and columns pass their root composite so that column cells can be found
        /// in the grid.
        /// </summary>
        private void PasteOtherProperty()
        {
            if (_copyOtherProperty == null) return;

            ElementPath[] eps = _core.GetSelectionModel().getAll();
            for (int i = 0; i < eps.Length; i++)
            {
                object last = eps[i].getLastPathComponent();

                AbstractElement ele = last as AbstractElement;
                if (ele == null) continue;

                if (ele is AbstractColumn || ele is AbstractRow)
                {
                    ICompositeObject o = (ICompositeObject)eps[i].getRootPathComponent();
                    PasteSubElementStyleOtherProperty(ele, o);
                }
                else
                {
                    PasteSubElementStyleOtherProperty(ele, null);
                }

                // The model is flagged dirty for each element written.
                _core.GetModel().IsDirty = true;
            }
        }

        /// <summary>
        /// Expands the target the same way as mixSubElementStyleOtherProperty. A column writes the
        /// cell at its index in every row of the grid co, a row writes its cells, a grid writes all
        /// its cells, and anything else writes itself. A column whose grid is missing or whose
        /// index is negative is left unchanged.
        /// </summary>
        private void PasteSubElementStyleOtherProperty(AbstractElement ele, ICompositeObject co)
        {
            if (ele == null) return;

            if (ele is AbstractColumn)
            {
                AbstractColumn column = (AbstractColumn)ele;
                if (column == null) return;
                AbstractGrid grid = co as AbstractGrid;
                if (grid == null) return;
                int colIndex = grid.getIndexOfColumn(column);

                if (colIndex < 0)
                {
                    return;
                }

                for (int rowIndex = grid.getRowsCount() - 1; rowIndex >= 0; rowIndex--)
                {
                    AbstractCell cell = grid.getCell(rowIndex, colIndex);
                    if (cell == null) continue;

                    SetElementStyleOtherProperty(cell);
                }
            }
            else if (ele is AbstractRow)
            {
                AbstractRow row = (AbstractRow)ele;
                if (row == null) return;

                for (int colIndex = row.getCellCount() - 1; colIndex >= 0; colIndex--)
                {
                    AbstractCell cell = row.getCell(colIndex);
                    if (cell == null) continue;
                    SetElementStyleOtherProperty(cell);
                }
            }
            else if (ele is AbstractGrid)
            {
                AbstractGrid grid = ele as AbstractGrid;
                for (int rowIndex = grid.getRowsCount() - 1; rowIndex >= 0; rowIndex--)
                {
                    AbstractRow row = grid.getRow(rowIndex);
                    if (row == null) continue;
                    for (int colIndex = row.getCellCount() - 1; colIndex >= 0; colIndex--)
                    {
                        AbstractCell cell = row.getCell(colIndex);
                        if (cell == null) continue;
                        SetElementStyleOtherProperty(cell);
                    }
                }
            }
            else
            {
                SetElementStyleOtherProperty(ele);
            }
        }

        /// <summary>
        /// Writes all four properties, including those copy did not set because the selection
        /// disagreed; those get whatever value the StyleOtherProperty instance started with. A
        /// missing PropMap is created first so the two keyed entries can be stored.
        /// </summary>
        private void SetElementStyleOtherProperty(IElement ele)
        {
            AbstractElement element = ele as AbstractElement;
            if (element == null) return;

            if (_copyOtherProperty == null) return;

            element.SetUseStretchInPdfExport(_copyOtherProperty.UseStretchInPdfExport);
            element.WrapWordVersion = _copyOtherProperty.WrapWordVersion;

            if (element.PropMap == null)
            {
                element.PropMap = new ConcurrentDictionary<string, Object>();
            }
            element.PropMap["BottomMargin"] = _copyOtherProperty.BottomMargin;
            element.PropMap["ShrinkVersion"] = _copyOtherProperty.ShrinkVersion;
        }
    }
}
