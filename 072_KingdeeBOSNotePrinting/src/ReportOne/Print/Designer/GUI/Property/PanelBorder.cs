/*
 * Edits the borders of whatever is selected in a report designer and writes the changes back to
 * the selected elements. PrepareCtrlValue sorts each selected element into one of sixteen buckets
 * by where it sits in the selection, then mixes the borders of the buckets that touch the outer
 * edge into one style set and the inner lines into another, and hands both to the base pane.
 * updateElementValue later writes each changed set back to every element in the matching buckets.
 * The buckets are shared state, so PrepareCtrlValue must run for a selection before
 * updateElementValue is called for it.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    public class PanelBorder : BorderPane, IPropertyPanel
    {
        /// <summary>
        /// Mixed outer borders of the selection, given to the base pane through setSA;
        /// updateElementValue compares it with _saBorderOri, the value Styles.getSA returned for it
        /// at the end of PrepareCtrlValue, and writes outer borders only when they differ.
        /// </summary>
        private StyleAttributes _saBorder = null;
        private StyleAttributes _saBorderOri = null;
        /// <summary>
        /// Mixed inner lines, with the vertical line kept in the LEFT slot and the horizontal line
        /// in the TOP slot.
        /// </summary>
        private StyleAttributes _saInnerBorder = null;

        /// <summary>
        /// Indexed by the S_ constants, so it holds sixteen buckets; PrepareCtrlValue rebuilds it
        /// for each selection.
        /// </summary>
        private BorderSorter[] _borderSorters = null;

        private StyleAttributes sa = null;

        /// <summary>
        /// Bucket indexes: Single for a lone or non-rectangular selection; NorthWest through
        /// SouthEast for the nine zones of a block spanning several rows and columns; Top, Middle
        /// and Bottom for a one-column strip; Left, Center and Right for a one-row strip.
        /// </summary>
        private static int S_Single = 0;
        private static int S_NorthWest = 1;
        private static int S_North = 2;
        private static int S_NorthEast = 3;
        private static int S_West = 4;
        private static int S_Navel = 5;
        private static int S_East = 6;
        private static int S_SouthWest = 7;
        private static int S_South = 8;
        private static int S_SouthEast = 9;
        private static int S_Top = 10;
        private static int S_Middle = 11;
        private static int S_Bottom = 12;
        private static int S_Left = 13;
        private static int S_Center = 14;
        private static int S_Right = 15;

        /// <summary>
        /// Buckets whose own left, right, top or bottom border lies on the matching outer edge of
        /// the selection; in a one-column strip, for example, Top, Middle and Bottom cells all
        /// touch both the left and right edges.
        /// </summary>
        private static int[] B_Left = new int[]{ S_NorthWest, S_West, S_SouthWest,
			S_Top, S_Middle, S_Bottom,
			S_Left, S_Single};
        private static int[] B_Right = new int[]{ S_NorthEast, S_East, S_SouthEast,
			S_Top, S_Middle, S_Bottom,
			S_Right, S_Single};
        private static int[] B_Top = new int[]{ S_NorthWest, S_North, S_NorthEast,
			S_Top, S_Left, S_Center, S_Right,
			S_Single};
        private static int[] B_Bottom = new int[]{ S_SouthWest, S_South, S_SouthEast,
			S_Bottom, S_Left, S_Center, S_Right,
			S_Single};
        /// <summary>
        /// Buckets whose border on the named side is an inner line: Vertical_Left holds cells not
        /// in the first column, Vertical_Right cells not in the last column, Horizontal_Top cells
        /// not in the first row, and Horizontal_Bottom cells not in the last row.
        /// </summary>
        private static int[] B_Vertical_Left = new int[]{ S_North, S_Navel, S_South,
			S_NorthEast, S_East, S_SouthEast,
			S_Center, S_Right};
        private static int[] B_Vertical_Right = new int[]{ S_NorthWest, S_West, S_SouthWest,
			S_North, S_Navel, S_South,
			S_Left, S_Center};
        private static int[] B_Horizontal_Top = new int[]{ S_West, S_Navel, S_East,
			S_SouthWest, S_South, S_SouthEast,
			S_Middle, S_Bottom};
        private static int[] B_Horizontal_Bottom = new int[]{ S_NorthWest, S_North, S_NorthEast,
			S_West, S_Navel, S_East,
			S_Top, S_Middle};

        public PanelBorder()
            : base()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Name = "PanelBorder";
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Collects the elements of one bucket in the order they are added.
        /// </summary>
        private class BorderSorter
        {
            #region inner variable
            private List<IElement> elements = new List<IElement>();
            #endregion

            #region method for public

            public void addElement(IElement ele) {
                elements.Add(ele);
            }

            public IElement[] getElements() {
                return elements.ToArray();
            }
            #endregion
        }

        /// <summary>
        /// For every element in the listed buckets, reads its border at posSource and mixes it into
        /// sa at posTarget; PrepareCtrlValue then asks isUnsureValue of the result.
        /// </summary>
        private void mixBorder(StyleAttributes sa, int[] suffix,
            Position posSource, Position posTarget) {
            for (int i = 0; i < suffix.Length; i++) {
                BorderSorter bs = _borderSorters[suffix[i]];
                IElement[] elements = bs.getElements();
                int j = 0;
				for (; j < elements.Length; j++)
				{
					Border tempBorder = Styles.getStyle(elements[j].GetNotNullSA()).getBorder(posSource);
					sa.mixBorder(tempBorder, posTarget);
				}
            }
        }

        private StyleAttributes mixBorder() {
            StyleAttributes sa = Styles.getEmptySA();
            mixBorder(sa, B_Left, Position.LEFT, Position.LEFT);
            mixBorder(sa, B_Right, Position.RIGHT, Position.RIGHT);
            mixBorder(sa, B_Top, Position.TOP, Position.TOP);
            mixBorder(sa, B_Bottom, Position.BOTTOM, Position.BOTTOM);
            return sa;
        }

        /// <summary>
        /// First marks every selected cell in a row-by-column flag matrix. A row or column marks
        /// its whole line, and the grid itself marks every cell and ends the scan. The point from
        /// getIndexOfCell is used with X as the row and Y as the column.
        /// </summary>
        private void sortGridBorder(AbstractGrid grid, ElementPath[] eps) {
			int rowsCount = grid.getRowsCount();
			int columnsCount = grid.getColumnsCount();

			bool[,] flags = new bool[rowsCount, columnsCount];

			int k = 0;
			int length = eps.Length;
            for (; k < length; k++) {
				IElement eo = (IElement)eps[k].getLastPathComponent();
				if (eo is AbstractCell) {
					System.Drawing.Point point = grid.getIndexOfCell((AbstractCell)eo);
					flags[point.X, point.Y] = true;
				}
				else if (eo is AbstractRow) {
					int r = grid.getIndexOfRow((AbstractRow)eo);
					for (int j = 0; j < columnsCount; j++) {
						flags[r, j] = true;
					}
				}
				else if (eo is AbstractColumn) {
					int c = grid.getIndexOfColumn((AbstractColumn)eo);
					for (int i = 0; i < rowsCount; i++) {
						flags[i, c] = true;
					}
				}
				else if (eo == grid) {
					for (int i = 0; i < rowsCount; i++) {
						for (int j = 0; j < columnsCount; j++) {
							flags[i, j] = true;
						}
					}
					break;
				}
			}

            // Finds the first flagged row scanning forward and the last one scanning back from the
            // opposite corner. For example, with cells (1,1) and (2,2) flagged in a 4x3 grid, row
            // 1 sets minRow, row 2 sets maxRow, and the loop stops after k=1.
            int minRow = -1;
			int maxRow = -1;
			bool hasBegin = false;
			bool hasEnd = false;
			k = 0;
			for (; k < rowsCount; k++) {
                int i = 0;
				for (; i < columnsCount; i++) {
					if (flags[k, i] && !hasBegin) {
						hasBegin = true;
						minRow = k;
					}
					if (flags[rowsCount - k - 1, columnsCount - i - 1] && !hasEnd) {
						hasEnd = true;
						maxRow = rowsCount - k - 1;
					}
				}
				if (hasBegin && hasEnd) {
					break;
				}
			}

			// Does the same by columns to get minColumn and maxColumn.
			int minColumn = -1;
			int maxColumn = -1;
			hasBegin = false;
			hasEnd = false;
			int j0 = 0;
			for (; j0 < columnsCount; j0++) {
                int i = 0;
				for (; i < rowsCount; i++) {
					if (flags[i, j0] && !hasBegin) {
						hasBegin = true;
						minColumn = j0;
					}
					if (flags[rowsCount - i - 1, columnsCount - j0 - 1] && !hasEnd) {
						hasEnd = true;
						maxColumn = columnsCount - j0 - 1;
					}
				}
				if (hasBegin && hasEnd) {
					break;
				}
			}

			// Checks whether the bounding rectangle is completely flagged. In the example above,
			// (1,2) is not flagged, so the result is false.
			bool finalBoolean = true;
			if (!flags[minRow, minColumn] || !flags[maxRow, maxColumn]) {
				finalBoolean = false;
			} else {
                int i = minRow;
				for (; i <= maxRow; i++) {
					int j1 = minColumn;
					for (; j1 <= maxColumn; j1++) {
						if (!flags[i, j1]) {
							finalBoolean = false;
							break;
						}
					}
					if (!finalBoolean) {
						break;
					}
				}
			}

			// When the selection is not a full rectangle, each flagged cell inside the bounds goes
			// to Single, so it is treated as a lone cell with all four sides outer.
			if (!finalBoolean) {
                int i = minRow;
				for (; i <= maxRow; i++) {
					AbstractRow row = grid.getRow(i);
					int j1 = minColumn;
					for (; j1 <= maxColumn; j1++) {
						if (flags[i, j1]) {
							_borderSorters[S_Single].addElement(row.getCell(j1));
						}
					}
				}
			} else {
				// When the selection is a full rectangle, cells are placed by position. A 1x1
				// block goes to Single. A 1x2 row gives Left and Right with no Center. In a 3x4
				// block, (0,0) is NorthWest, (0,1) and (0,2) are North, (1,1) is Navel, and (2,3)
				// is SouthEast.
				bool rowSingle = minRow == maxRow;
				bool columnSingle = minColumn == maxColumn;
				if (rowSingle) {
					AbstractRow row = grid.getRow(minRow);
					if (columnSingle) {
						_borderSorters[S_Single].addElement(row.getCell(minColumn));
					}
					else {
						_borderSorters[S_Left].addElement(row.getCell(minColumn));
						_borderSorters[S_Right].addElement(row.getCell(maxColumn));
						int j1 = minColumn + 1;
						for (; j1 <= maxColumn - 1; j1++) {
							_borderSorters[S_Center].addElement(row.getCell(j1));
						}
					}
				}
                else {
					if (columnSingle) {
						_borderSorters[S_Top].addElement(grid.getCell(minRow, minColumn));
						_borderSorters[S_Bottom].addElement(grid.getCell(maxRow, minColumn));
                        int i = minRow + 1;
						for (; i <= maxRow - 1; i++) {
							_borderSorters[S_Middle].addElement(grid.getCell(i, minColumn));
						}
					}
					else {
                        int i = minRow;
						for (; i <= maxRow; i++) {
							AbstractRow row = grid.getRow(i);
							int j1 = minColumn;
							for (; j1 <= maxColumn; j1++) {
								int what;
								if (i == minRow) {
									what = (j1 == minColumn) ? S_NorthWest
											: (j1 == maxColumn) ? S_NorthEast : S_North;
								} 
                                else if (i == maxRow) {
									what = (j1 == minColumn) ? S_SouthWest
											: (j1 == maxColumn) ? S_SouthEast : S_South;
								} 
                                else 
                                {
									what = (j1 == minColumn) ? S_West
											: (j1 == maxColumn) ? S_East : S_Navel;
								}
								_borderSorters[what].addElement(row.getCell(j1));
							}
						}
					}
				}
			}
        }

        /// <summary>
        /// The first path decides the mode. If its last element is not a report object, all paths
        /// are sorted as one grid selection within the first root, or, when that root is no grid,
        /// only the first element goes to Single. Otherwise each path is sorted alone: a grid has
        /// all its cells classified, and any other object goes to Single.
        /// </summary>
        private void sortBorder(ElementPath[] eps) {
			IElement eo = (IElement)eps[0].getLastPathComponent();
			IReportObject root = (IReportObject)eps[0].getRootPathComponent();
			if (!(eo is IReportObject)) {
				if (root is AbstractGrid) {
					sortGridBorder((AbstractGrid)root, eps);
				}
				else {
					_borderSorters[S_Single].addElement(eo);
				}
			}
			else {
                int i = 0;
				for (; i < eps.Length; i++) {
					eo = (IElement)eps[i].getLastPathComponent();
					root = (IReportObject)eps[i].getRootPathComponent();
					if (eo is AbstractGrid) {
						sortGridBorder((AbstractGrid)root, new ElementPath[] { eps[i] });
					}
					else {
						_borderSorters[S_Single].addElement(eo);
					}
				}
			}
        }

        /// <summary>
        /// A right border of one cell and the left border of its neighbour are the same line, so
        /// right borders are mixed into the LEFT slot and bottom borders into the TOP slot.
        /// </summary>
        private StyleAttributes mixInnerBorder() {
            StyleAttributes sa = Styles.getEmptySA();
            mixBorder(sa, B_Vertical_Left, Position.LEFT, Position.LEFT);
            mixBorder(sa, B_Vertical_Right, Position.RIGHT, Position.LEFT);
            mixBorder(sa, B_Horizontal_Top, Position.TOP, Position.TOP);
            mixBorder(sa, B_Horizontal_Bottom, Position.BOTTOM, Position.TOP);
            return sa;
        }

        /// <summary>
        /// Writes a side only when its line style, pen style and colour are all determined;
        /// otherwise that side of each element keeps its own border.
        /// </summary>
        private void updateBorder() {

			if (!_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_LINESTYLE)
					&& !_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_PENSTYLE)
					&& !_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_COLOR)) {
				updateBorder(_saBorder, B_Left, Position.LEFT, Position.LEFT);
			}
			if (!_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_LINESTYLE)
					&& !_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_PENSTYLE)
					&& !_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_COLOR)) {
				updateBorder(_saBorder, B_Right, Position.RIGHT, Position.RIGHT);
			}
			if (!_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_TOP_LINESTYLE)
					&& !_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_TOP_PENSTYLE)
					&& !_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_TOP_COLOR)) {
				updateBorder(_saBorder, B_Top, Position.TOP, Position.TOP);
			}
			if (!_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_LINESTYLE)
					&& !_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_PENSTYLE)
					&& !_saBorder.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_COLOR)) {
				updateBorder(_saBorder, B_Bottom, Position.BOTTOM, Position.BOTTOM);
			}
        }

        /// <summary>
        /// The inner vertical line kept as LEFT goes to the left border of Vertical_Left cells and
        /// the right border of Vertical_Right cells; the horizontal line kept as TOP is handled the
        /// same way for top and bottom borders.
        /// </summary>
        private void updateInnerBorder() {
			if (!_saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_LINESTYLE)
					&& !_saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_PENSTYLE)
					&& !_saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_COLOR)) {
				updateBorder(_saInnerBorder, B_Vertical_Left, Position.LEFT, Position.LEFT);
				updateBorder(_saInnerBorder, B_Vertical_Right, Position.LEFT, Position.RIGHT);
			}
			if (!_saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_TOP_LINESTYLE)
					&& !_saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_TOP_PENSTYLE)
					&& !_saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_TOP_COLOR)) {
				updateBorder(_saInnerBorder, B_Horizontal_Top, Position.TOP, Position.TOP);
				updateBorder(_saInnerBorder, B_Horizontal_Bottom, Position.TOP, Position.BOTTOM);
			}
        }

        /// <summary>
        /// Reads the border once from sa at posSource and sets it at posTarget on every element in
        /// the listed buckets.
        /// </summary>
        private void updateBorder(StyleAttributes sa, int[] suffix,
            Position posSource, Position posTarget) {
			Border border = Styles.getStyle(sa).getBorder(posSource);
            for (int i = 0; i < suffix.Length; i++) {
				BorderSorter bs = _borderSorters[suffix[i]];
				IElement[] elements = bs.getElements();
                int j = 0;
				for (; j < elements.Length; j++)
				{
					elements[j].GetNotNullSA().setBorder(border, posTarget);
				}
			}
        }

        #region IPropertyPanel 成员

        public string GetTitle()
        {
            return ResManager.LoadKDString("边框", "002024030006415", SubSystemType.BOS, new object[0]);
        }

        public KDPanel GetPanel()
        {
            return this;
        }

        /// <summary>
        /// New buckets are created for every call, so elements from an earlier selection do not
        /// stay in them.
        /// </summary>
        public void PrepareCtrlValue(ElementPath[] eps)
        {
            _borderSorters = new BorderSorter[16];
            for (int i = 0; i < _borderSorters.Length; i++) {
                _borderSorters[i] = new BorderSorter();
            }
            sortBorder(eps);
            _saBorder = mixBorder();
            // Dirty flags are cleared after mixing, so the mix itself does not count as an edit.
            _saBorder.clearDirtyFlag();
            setSA(_saBorder);
            _saInnerBorder = mixInnerBorder();
            _saInnerBorder.clearDirtyFlag();
            //判断内部内线边框是否确定
			if (_saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_LINESTYLE)
				|| _saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_PENSTYLE)
				|| _saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_COLOR))
			{
				// A mixed value enables the inner vertical line; a determined one enables it only
				// if a line style is present. The horizontal line below follows the same rule.
				setInnerVEnabled(true);
			} else {
				setInnerVEnabled(_saInnerBorder.getBorderLineStyle(Position.LEFT) != null);
			}

			if (_saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_TOP_LINESTYLE)
					|| _saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_TOP_PENSTYLE)
					|| _saInnerBorder.isUnsureValue(ShareStyleAttributes.BORDER_TOP_COLOR)) {
				setInnerHEnabled(true);
			} else {
				setInnerHEnabled(_saInnerBorder.getBorderLineStyle(Position.TOP) != null);
			}
			setInnerSA(_saInnerBorder);
            _saBorderOri = Styles.getSA(_saBorder);
        }

        /// <summary>
        /// Outer borders are written only if they changed since PrepareCtrlValue. For inner lines,
        /// the base pane's current value is compared and stored before writing, so the write uses
        /// the edited lines.
        /// </summary>
        public void updateElementValue(ElementPath[] eps)
        {
            if (!_saBorder.Equals(_saBorderOri)) {
                updateBorder();
            }
            StyleAttributes sa = getInnerBorder().getSA();
			if (!_saInnerBorder.Equals(sa)) {
                _saInnerBorder = sa;
                updateInnerBorder();
            }
        }

        /// <summary>
        /// The remaining interface members do nothing, and verify always accepts.
        /// </summary>
        public void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
        }

        public bool verify()
        {
            return true;
        }

        public void setContext(object context) {
        }

        public void outTab() {
        }

        public void intoTab() {
        }
        #endregion
   
    }
}
