// Stand-in for the DevExpress library's grid event arguments, enums and hit info, written from this
// program's callers.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
	public enum ScrollVisibility
	{
		Never,
		Always,
		Auto
	}

	public enum ShowFilterPanelMode
	{
		Default,
		ShowAlways,
		Never
	}

	public class CellValueChangedEventArgs : EventArgs
	{
		public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
		{
			RowHandle = rowHandle;
			Column = column;
			Value = value;
		}

		public int RowHandle { get; }

		public GridColumn Column { get; }

		public object Value { get; }
	}

	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

	public class FocusedRowChangedEventArgs : EventArgs
	{
		public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
		{
			PrevFocusedRowHandle = prevFocusedRowHandle;
			FocusedRowHandle = focusedRowHandle;
		}

		public int PrevFocusedRowHandle { get; }

		public int FocusedRowHandle { get; }
	}

	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

	public class FocusedColumnChangedEventArgs : EventArgs
	{
		public FocusedColumnChangedEventArgs(GridColumn prevFocusedColumn, GridColumn focusedColumn)
		{
			PrevFocusedColumn = prevFocusedColumn;
			FocusedColumn = focusedColumn;
		}

		public GridColumn PrevFocusedColumn { get; }

		public GridColumn FocusedColumn { get; }
	}

	public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public enum GridMultiSelectMode
	{
		RowSelect,
		CellSelect,
		CheckBoxRowSelect
	}

	public enum NewItemRowPosition
	{
		None,
		Top,
		Bottom
	}

	public enum DrawFocusRectStyle
	{
		None,
		CellFocus,
		RowFocus,
		RowFullFocus
	}

	public class CustomRowCellEditEventArgs : EventArgs
	{
		public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
		{
			RowHandle = rowHandle;
			Column = column;
			RepositoryItem = repositoryItem;
		}

		public int RowHandle { get; }

		public GridColumn Column { get; }

		public RepositoryItem RepositoryItem { get; set; }
	}

	public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

	/// <summary>
	/// Derives from EventArgs in this stub, unlike the DevExpress class, which is a mouse event
	/// argument, so it can't be passed where MouseEventArgs are expected.
	/// </summary>
	public class RowCellClickEventArgs : EventArgs
	{
		public RowCellClickEventArgs(int rowHandle, GridColumn column, System.Windows.Forms.MouseButtons button, int clicks, Point location)
		{
			RowHandle = rowHandle;
			Column = column;
			Button = button;
			Clicks = clicks;
			Location = location;
		}

		public int RowHandle { get; }

		public GridColumn Column { get; }

		public System.Windows.Forms.MouseButtons Button { get; }

		public int Clicks { get; }

		public Point Location { get; }
	}

	public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	/// <summary>
	/// Has only six hit kinds, while DevExpress also reports parts such as the group panel and
	/// scroll bars.
	/// </summary>
	public enum GridHitTest
	{
		None,
		RowCell,
		RowIndicator,
		Column,
		ColumnPanel,
		EmptyRow
	}

	/// <summary>What lies under a point of the grid.</summary>
	public class GridHitInfo
	{
		public GridHitTest HitTest { get; internal set; }

		public Point HitPoint { get; internal set; }

		public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;

		public GridColumn Column { get; internal set; }

		public bool InRowCell => HitTest == GridHitTest.RowCell;

		public bool IsValid => HitTest != GridHitTest.None;
	}
}
