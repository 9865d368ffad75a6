// Stand-in for the DevExpress library's DevExpress.XtraGrid.Views.Grid namespace, written from this
// program's callers: the table view and its option groups, applied to the grid's DataGridView.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
	/// <summary>
	/// Only the indicator, headers, auto width, grid lines, row auto height and odd-row settings
	/// reach the DataGridView. The group panel, footer, auto-filter row, detail buttons and filter
	/// panel are stored but never drawn, unlike in DevExpress.
	/// </summary>
	public class GridOptionsView
	{
		public bool ShowGroupPanel { get; set; } = true;

		public bool ShowIndicator { get; set; } = true;

		public bool ShowColumnHeaders { get; set; } = true;

		public bool ColumnAutoWidth { get; set; } = true;

		public bool ShowFooter { get; set; }

		public bool EnableAppearanceOddRow { get; set; }

		public bool ShowHorzLines { get; set; } = true;

		public bool ShowVertLines { get; set; } = true;

		public bool ShowAutoFilterRow { get; set; }

		public bool ShowDetailButtons { get; set; } = true;

		public bool ShowChildrenInGroupPanel { get; set; }

		public bool RowAutoHeight { get; set; }

		public NewItemRowPosition NewItemRowPosition { get; set; } = NewItemRowPosition.None;

		public ShowFilterPanelMode ShowFilterPanelMode { get; set; } = ShowFilterPanelMode.Default;
	}

	public class GridOptionsSelection : ColumnViewOptionsSelection
	{
		public GridMultiSelectMode MultiSelectMode { get; set; } = GridMultiSelectMode.RowSelect;

		public bool UseIndicatorForSelection { get; set; } = true;

		public bool InvertSelection { get; set; }
	}

	public class GridOptionsNavigation
	{
		public bool EnterMoveNextColumn { get; set; }

		public bool UseTabKey { get; set; } = true;
	}

	public class GridOptionsBehavior : ColumnViewOptionsBehavior
	{
		public bool AllowIncrementalSearch { get; set; }
	}

	public class GridOptionsCustomization
	{
		public bool AllowFilter { get; set; } = true;

		public bool AllowSort { get; set; } = true;

		public bool AllowGroup { get; set; } = true;
	}

	public class GridView : ColumnView
	{
		public GridView()
		{
			OptionsView = new GridOptionsView();
			OptionsSelection = new GridOptionsSelection();
			OptionsNavigation = new GridOptionsNavigation();
			OptionsCustomization = new GridOptionsCustomization();
		}

		public GridView(GridControl grid)
			: this()
		{
			GridControl = grid;
		}

		public GridOptionsView OptionsView { get; private set; }

		public GridOptionsSelection OptionsSelection { get; private set; }

		public GridOptionsNavigation OptionsNavigation { get; private set; }

		public GridOptionsCustomization OptionsCustomization { get; private set; }

		public ScrollVisibility HorzScrollVisibility { get; set; } = ScrollVisibility.Auto;

		public ScrollVisibility VertScrollVisibility { get; set; } = ScrollVisibility.Auto;

		public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;

		public int RowHeight { get; set; } = -1;

		public int IndicatorWidth { get; set; } = -1;

		public GridHitInfo CalcHitInfo(Point pt)
		{
			return CalcHitInfoCore(pt);
		}

		public GridHitInfo CalcHitInfo(int x, int y)
		{
			return CalcHitInfoCore(new Point(x, y));
		}

		protected override void ApplyViewOptions(DataGridView grid)
		{
			base.ApplyViewOptions(grid);
			GridOptionsView v = OptionsView;
			grid.RowHeadersVisible = v.ShowIndicator;
			if (IndicatorWidth > 0) grid.RowHeadersWidth = IndicatorWidth;
			grid.ColumnHeadersVisible = ShowHeaders;
			grid.AutoSizeColumnsMode = v.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
			grid.CellBorderStyle = v.ShowHorzLines && v.ShowVertLines ? DataGridViewCellBorderStyle.Single : (v.ShowHorzLines ? DataGridViewCellBorderStyle.SingleHorizontal : (v.ShowVertLines ? DataGridViewCellBorderStyle.SingleVertical : DataGridViewCellBorderStyle.None));
			grid.AllowUserToAddRows = false;
			grid.AutoSizeRowsMode = v.RowAutoHeight ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None;
			if (RowHeight > 0) grid.RowTemplate.Height = RowHeight;
			if (v.EnableAppearanceOddRow)
			{
				grid.AlternatingRowsDefaultCellStyle.BackColor = Appearance.OddRow.Options.UseBackColor ? Appearance.OddRow.BackColor : Color.FromArgb(245, 245, 250);
			}
			grid.MultiSelect = OptionsSelection.MultiSelect;
			grid.SelectionMode = OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
			grid.StandardTab = !OptionsNavigation.UseTabKey;
			grid.ScrollBars = HorzScrollVisibility == ScrollVisibility.Never ? (VertScrollVisibility == ScrollVisibility.Never ? ScrollBars.None : ScrollBars.Vertical) : (VertScrollVisibility == ScrollVisibility.Never ? ScrollBars.Horizontal : ScrollBars.Both);
		}

		protected virtual bool ShowHeaders => OptionsView.ShowColumnHeaders;

		/// <summary>Appends a row when the focused row is the last one and the new-item row is shown.</summary>
		internal bool AddRowOnNavigate()
		{
			// No new-item row is ever drawn. Instead, Down on the last row (or on an empty view)
			// appends a row at once, where DevExpress shows a separate new-item row at the chosen
			// position.
			if (OptionsView.NewItemRowPosition == NewItemRowPosition.None || !OptionsBehavior.AllowAddRows || !OptionsBehavior.Editable) return false;
			if (!IsLastRow && RowCount > 0) return false;
			AddNewRow();
			return true;
		}
	}
}
