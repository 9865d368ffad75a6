// Stand-in for the DevExpress library's GridControl, written from this program's callers: a control
// holding a DataGridView that its main view fills from the data source.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
	/// <summary>The navigator bar of a grid; kept for its settings.</summary>
	public class ControlNavigator
	{
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Visible only stores its value. This stub draws no navigator, whereas DevExpress shows
		/// the embedded navigator's buttons along the grid's bottom when it is turned on.
		/// </summary>
		public bool Visible { get; set; }
	}

	public class ViewCollection : CollectionBase
	{
		public BaseView this[int index] => (BaseView)List[index];

		public void Add(BaseView view)
		{
			if (!List.Contains(view)) List.Add(view);
		}

		public void AddRange(BaseView[] views)
		{
			foreach (BaseView v in views) Add(v);
		}

		public void Remove(BaseView view)
		{
			List.Remove(view);
		}
	}

	public class GridControl : UserControl, ISupportInitialize
	{
		public const int InvalidRowHandle = int.MinValue;

		private readonly DataGridView grid;
		private BaseView mainView;
		private object dataSource;
		private string dataMember = string.Empty;
		private bool initializing;

		public GridControl()
		{
			grid = new DataGridView
			{
				Dock = DockStyle.Fill,
				AutoGenerateColumns = false,
				ReadOnly = true,
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				AllowUserToResizeRows = false,
				BackgroundColor = SystemColors.Window,
				BorderStyle = BorderStyle.None,
				RowHeadersWidth = 24,
				EditMode = DataGridViewEditMode.EditProgrammatically
			};
			grid.KeyDown += Grid_KeyDown;
			Controls.Add(grid);
			RepositoryItems = new RepositoryItemCollection();
			ViewCollection = new ViewCollection();
			EmbeddedNavigator = new ControlNavigator();
			LookAndFeel = new UserLookAndFeel();
			Size = new Size(400, 200);
		}

		/// <summary>The DataGridView the views draw into.</summary>
		public DataGridView InnerGrid => grid;

		public RepositoryItemCollection RepositoryItems { get; private set; }

		public ViewCollection ViewCollection { get; private set; }

		public ControlNavigator EmbeddedNavigator { get; private set; }

		public UserLookAndFeel LookAndFeel { get; private set; }

		public BaseView MainView
		{
			get
			{
				if (mainView == null && !initializing)
				{
					// A grid without a view gets a table view, as the designer would give it.
					MainView = new GridView();
				}
				return mainView;
			}
			set
			{
				if (mainView == value) return;
				(mainView as ColumnView)?.DetachGrid(grid);
				mainView = value;
				if (value != null)
				{
					ViewCollection.Add(value);
					(value as ColumnView)?.AttachGrid(grid);
					value.GridControl = this;
					value.LayoutChanged();
				}
			}
		}

		public BaseView DefaultView => MainView;

		public object DataSource
		{
			get => dataSource;
			set
			{
				if (ReferenceEquals(dataSource, value)) return;
				dataSource = value;
				DataSourceChanged?.Invoke(this, EventArgs.Empty);
				mainView?.LayoutChanged();
			}
		}

		public string DataMember
		{
			get => dataMember;
			set
			{
				dataMember = value ?? string.Empty;
				mainView?.LayoutChanged();
			}
		}

		public event EventHandler DataSourceChanged;

		/// <summary>Shows the rows of the data source again (after it changed in place).</summary>
		public void RefreshDataSource()
		{
			if (mainView is ColumnView cv) cv.DataChanged();
			grid.Invalidate();
		}

		public void BeginUpdate()
		{
			MainView?.BeginUpdate();
		}

		public void EndUpdate()
		{
			MainView?.EndUpdate();
		}

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			initializing = false;
			MainView?.LayoutChanged();
		}

		private void Grid_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Handled || !(mainView is GridView view)) return;
			if (e.KeyCode == Keys.Down && view.AddRowOnNavigate())
			{
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Enter && view.OptionsNavigation.EnterMoveNextColumn && grid.CurrentCell != null && view.ActiveEditor == null)
			{
				int col = grid.CurrentCell.ColumnIndex + 1;
				while (col < grid.ColumnCount && !grid.Columns[col].Visible) col++;
				// On the last visible column, Enter leaves the focused cell where it is but still
				// marks the key handled. The DevExpress grid moves on to the next row instead.
				if (col < grid.ColumnCount) grid.CurrentCell = grid[col, grid.CurrentCell.RowIndex];
				e.Handled = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				(mainView as ColumnView)?.DetachGrid(grid);
			}
			base.Dispose(disposing);
		}
	}
}
