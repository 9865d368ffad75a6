// Stand-in for the DevExpress library's DevExpress.XtraGrid.Views.BandedGrid namespace, written from
// this program's callers: bands group the columns; the grid shows each column under its band path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Views.BandedGrid
{
	public class BandedGridColumn : GridColumn
	{
		public GridBand OwnerBand { get; internal set; }

		public int RowIndex { get; set; }

		public int ColIndex { get; set; }
	}

	public class BandedGridColumnCollection : CollectionBase, IEnumerable<BandedGridColumn>
	{
		private readonly GridBand band;

		public BandedGridColumnCollection(GridBand band)
		{
			this.band = band;
		}

		public BandedGridColumn this[int index] => (BandedGridColumn)List[index];

		public void Add(BandedGridColumn column)
		{
			if (column == null || List.Contains(column)) return;
			column.OwnerBand?.Columns.Remove(column);
			List.Add(column);
			column.OwnerBand = band;
			band.View?.LayoutChanged();
		}

		public void AddRange(BandedGridColumn[] columns)
		{
			foreach (BandedGridColumn c in columns) Add(c);
		}

		public void Remove(BandedGridColumn column)
		{
			if (!List.Contains(column)) return;
			List.Remove(column);
			column.OwnerBand = null;
			band.View?.LayoutChanged();
		}

		public bool Contains(BandedGridColumn column)
		{
			return List.Contains(column);
		}

		IEnumerator<BandedGridColumn> IEnumerable<BandedGridColumn>.GetEnumerator()
		{
			foreach (BandedGridColumn c in List) yield return c;
		}
	}

	public class GridBand
	{
		public GridBand()
		{
			Columns = new BandedGridColumnCollection(this);
			Children = new GridBandCollection(null, this);
			AppearanceHeader = new AppearanceObject();
			Name = string.Empty;
			Caption = string.Empty;
		}

		public string Name { get; set; }

		public string Caption { get; set; }

		public bool Visible { get; set; } = true;

		public int Width { get; set; } = 75;

		public object Tag { get; set; }

		public AppearanceObject AppearanceHeader { get; private set; }

		public BandedGridColumnCollection Columns { get; private set; }

		public GridBandCollection Children { get; private set; }

		public GridBand ParentBand { get; internal set; }

		public BandedGridView View { get; internal set; }

		internal void SetView(BandedGridView view)
		{
			View = view;
			foreach (GridBand child in Children) child.SetView(view);
		}

		/// <summary>Captions from the root band down to this one.</summary>
		public string GetCaptionPath()
		{
			return ParentBand == null ? Caption : ParentBand.GetCaptionPath() + " / " + Caption;
		}

		public override string ToString()
		{
			return Caption;
		}
	}

	public class GridBandCollection : CollectionBase, IEnumerable<GridBand>
	{
		private readonly BandedGridView view;
		private readonly GridBand owner;

		public GridBandCollection(BandedGridView view, GridBand owner)
		{
			this.view = view;
			this.owner = owner;
		}

		public GridBand this[int index] => (GridBand)List[index];

		public GridBand this[string name] => List.Cast<GridBand>().FirstOrDefault(b => b.Name == name);

		private BandedGridView View => view ?? owner?.View;

		public GridBand Add(GridBand band)
		{
			if (band != null && !List.Contains(band)) List.Add(band);
			return band;
		}

		public void AddRange(GridBand[] bands)
		{
			foreach (GridBand b in bands) Add(b);
		}

		public void Remove(GridBand band)
		{
			List.Remove(band);
		}

		public bool Contains(GridBand band)
		{
			return List.Contains(band);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			GridBand band = (GridBand)value;
			band.ParentBand = owner;
			band.SetView(View);
			View?.LayoutChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			GridBand band = (GridBand)value;
			band.ParentBand = null;
			band.SetView(null);
			View?.LayoutChanged();
		}

		protected override void OnClearComplete()
		{
			View?.LayoutChanged();
		}

		IEnumerator<GridBand> IEnumerable<GridBand>.GetEnumerator()
		{
			foreach (GridBand b in List) yield return b;
		}
	}

	/// <summary>
	/// Empty in this stub, so band options that DevExpress's BandedGridOptionsView has, such as
	/// ShowBands, cannot be set here and band headers follow only the base options.
	/// </summary>
	public class BandedGridOptionsView : GridOptionsView
	{
	}

	public class BandedGridView : GridView
	{
		public BandedGridView()
		{
			Bands = new GridBandCollection(this, null);
		}

		public GridBandCollection Bands { get; private set; }

		protected internal override GridColumn CreateColumn()
		{
			return new BandedGridColumn();
		}

		/// <summary>Columns in band order (bands depth first), then the visible columns without a band.</summary>
		protected override IEnumerable<GridColumn> GetDisplayedColumns()
		{
			List<GridColumn> result = new List<GridColumn>();
			foreach (GridBand band in Bands) CollectColumns(band, result);
			foreach (GridColumn c in base.GetDisplayedColumns())
			{
				if (!result.Contains(c) && !(c is BandedGridColumn bc && bc.OwnerBand != null)) result.Add(c);
			}
			return result;
		}

		private void CollectColumns(GridBand band, List<GridColumn> result)
		{
			if (!band.Visible) return;
			foreach (GridBand child in band.Children) CollectColumns(child, result);
			foreach (BandedGridColumn c in band.Columns.Cast<BandedGridColumn>().OrderBy(c => c.RowIndex).ThenBy(c => c.ColIndex))
			{
				if (c.Visible && Columns.Contains(c)) result.Add(c);
			}
		}

		protected override string GetHeaderText(GridColumn column)
		{
			if (column is BandedGridColumn bc && bc.OwnerBand != null)
			{
				string path = bc.OwnerBand.GetCaptionPath();
				return OptionsView.ShowColumnHeaders && path != column.GetTextCaption() ? path + " / " + column.GetTextCaption() : path;
			}
			return base.GetHeaderText(column);
		}

		protected override bool ShowHeaders => OptionsView.ShowColumnHeaders || Bands.Count > 0;
	}

	/// <summary>
	/// Adds nothing in this stub; in DevExpress this view lays band columns out over several rows,
	/// while here the only row handling is the RowIndex and ColIndex sort order inherited from
	/// BandedGridView.
	/// </summary>
	public class AdvBandedGridView : BandedGridView
	{
	}
}
