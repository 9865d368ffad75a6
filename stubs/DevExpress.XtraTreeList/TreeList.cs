// Stand-in for the DevExpress library's tree list, written from this program's callers: a control
// holding a Windows Forms TreeView that shows the tree list's nodes (their values in the visible
// columns), with focus, state images, hit testing and node operations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList
{
	/// <summary>
	/// Stores these options without reading any of them, and never opens an in-place cell editor.
	/// The DevExpress tree list applies its behavior options, such as Editable and DragNodes.
	/// </summary>
	public class TreeListOptionsBehavior
	{
		public bool Editable { get; set; } = true;

		public bool AutoPopulateColumns { get; set; } = true;

		public bool ReadOnly { get; set; }

		public bool AutoChangeParent { get; set; } = true;

		public bool AutoNodeHeight { get; set; } = true;

		public bool CanCloneNodesOnDrop { get; set; }

		public bool CloseEditorOnLostFocus { get; set; } = true;

		public bool DragNodes { get; set; }

		public bool KeepSelectedOnClick { get; set; } = true;

		public bool ShowEditorOnMouseUp { get; set; }

		public bool SmartMouseHover { get; set; } = true;
	}

	/// <summary>
	/// Of these options only ShowRoot, ShowButtons and ShowCheckBoxes are read, and they are copied
	/// to the TreeView on each rebuild. The DevExpress tree list also applies the others, such as
	/// ShowColumns and ShowIndicator.
	/// </summary>
	public class TreeListOptionsView
	{
		public bool ShowFocusedFrame { get; set; } = true;

		public bool ShowColumns { get; set; } = true;

		public bool ShowHorzLines { get; set; } = true;

		public bool ShowVertLines { get; set; } = true;

		public bool ShowIndicator { get; set; } = true;

		public bool ShowRoot { get; set; } = true;

		public bool ShowButtons { get; set; } = true;

		public bool ShowCheckBoxes { get; set; }

		public bool EnableAppearanceOddRow { get; set; }
	}

	/// <summary>
	/// None of these options is read, so only one node is ever selected even with MultiSelect set.
	/// The DevExpress tree list then allows several selected nodes.
	/// </summary>
	public class TreeListOptionsSelection
	{
		public bool InvertSelection { get; set; }

		public bool MultiSelect { get; set; }

		public bool EnableAppearanceFocusedCell { get; set; } = true;

		public bool EnableAppearanceFocusedRow { get; set; } = true;
	}

	public class FocusedNodeChangedEventArgs : EventArgs
	{
		public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node)
		{
			OldNode = oldNode;
			Node = node;
		}

		public TreeListNode OldNode { get; }

		public TreeListNode Node { get; }
	}

	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

	public enum HitInfoType
	{
		None,
		Empty,
		Button,
		StateImage,
		SelectImage,
		Cell,
		RowIndent,
		Row,
		Column,
		ColumnPanel
	}

	/// <summary>What lies under a point of the tree list.</summary>
	public class TreeListHitInfo
	{
		public HitInfoType HitInfoType { get; internal set; }

		public TreeListNode Node { get; internal set; }

		public TreeListColumn Column { get; internal set; }

		public Point MousePoint { get; internal set; }
	}

	/// <summary>Visits the nodes of a tree list.</summary>
	public class TreeListNodesIterator
	{
		private readonly TreeList treeList;

		public TreeListNodesIterator(TreeList treeList)
		{
			this.treeList = treeList;
		}

		/// <summary>Runs the operation on every node, parents before children.</summary>
		public void DoOperation(TreeListOperation operation)
		{
			DoOperation(operation, treeList.Nodes);
		}

		public void DoOperation(TreeListOperation operation, TreeListNodes nodes)
		{
			foreach (TreeListNode node in nodes.ToArray())
			{
				// Returning here ends only the current sibling list, so after a child returns
				// false the parent's loop goes on to its next node. In the DevExpress iterator,
				// false from CanContinueIteration stops the whole traversal.
				if (!operation.CanContinueIteration(node)) return;
				operation.Execute(node);
				if (operation.NeedsVisitChildren(node)) DoOperation(operation, node.Nodes);
			}
		}
	}

	public class TreeList : UserControl, ISupportInitialize
	{
		private readonly TreeView view;
		private readonly Dictionary<TreeListNode, TreeNode> shown = new Dictionary<TreeListNode, TreeNode>();
		private TreeListNode focusedNode;
		private int updateCount;
		private int nextNodeId;
		private bool syncing;

		public TreeList()
		{
			view = new TreeView { Dock = DockStyle.Fill, HideSelection = false, BorderStyle = System.Windows.Forms.BorderStyle.None, FullRowSelect = true };
			view.BeforeSelect += View_BeforeSelect;
			view.AfterSelect += View_AfterSelect;
			view.AfterExpand += (s, e) => SetExpandedFromView(e.Node, true);
			view.AfterCollapse += (s, e) => SetExpandedFromView(e.Node, false);
			view.KeyDown += (s, e) => OnKeyDown(e);
			view.KeyUp += (s, e) => OnKeyUp(e);
			view.KeyPress += (s, e) => OnKeyPress(e);
			view.MouseDown += (s, e) => OnMouseDown(e);
			view.MouseUp += (s, e) => OnMouseUp(e);
			view.MouseMove += (s, e) => OnMouseMove(e);
			view.MouseClick += (s, e) => OnMouseClick(e);
			view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
			view.Click += (s, e) => OnClick(e);
			view.DoubleClick += (s, e) => OnDoubleClick(e);
			Controls.Add(view);
			Columns = new TreeListColumnCollection(this);
			Nodes = new TreeListNodes(this, null);
			OptionsBehavior = new TreeListOptionsBehavior();
			OptionsView = new TreeListOptionsView();
			OptionsSelection = new TreeListOptionsSelection();
			Appearance = new TreeListAppearance();
			RepositoryItems = new RepositoryItemCollection();
			NodesIterator = new TreeListNodesIterator(this);
			Size = new Size(200, 200);
		}

		public TreeListColumnCollection Columns { get; private set; }

		public TreeListNodes Nodes { get; private set; }

		public TreeListOptionsBehavior OptionsBehavior { get; private set; }

		public TreeListOptionsView OptionsView { get; private set; }

		public TreeListOptionsSelection OptionsSelection { get; private set; }

		public TreeListAppearance Appearance { get; private set; }

		public RepositoryItemCollection RepositoryItems { get; private set; }

		public TreeListNodesIterator NodesIterator { get; private set; }

		/// <summary>
		/// These conditions are never read, so no conditional formatting is drawn. The DevExpress
		/// tree list applies its format conditions to cells.
		/// </summary>
		public ArrayList StyleFormatConditions { get; } = new ArrayList();

		public event FocusedNodeChangedEventHandler FocusedNodeChanged;

		public object StateImageList
		{
			get => view.StateImageList;
			set
			{
				// Only an ImageList is kept, and any other image source, such as a DevExpress
				// ImageCollection, becomes null here. The DevExpress tree list accepts such
				// collections.
				view.StateImageList = value as ImageList;
				RefreshAllNodes();
			}
		}

		public object SelectImageList
		{
			get => view.ImageList;
			set
			{
				// As with state images, anything other than an ImageList becomes null.
				view.ImageList = value as ImageList;
				RefreshAllNodes();
			}
		}

		public int TopVisibleNodeIndex
		{
			get
			{
				TreeNode top = view.TopNode;
				if (top == null) return 0;
				int i = 0;
				foreach (TreeListNode node in GetVisibleNodes())
				{
					if (shown.TryGetValue(node, out TreeNode tn) && tn == top) return i;
					i++;
				}
				return 0;
			}
			set
			{
				List<TreeListNode> nodes = GetVisibleNodes().ToList();
				if (value >= 0 && value < nodes.Count && shown.TryGetValue(nodes[value], out TreeNode tn)) view.TopNode = tn;
			}
		}

		private IEnumerable<TreeListNode> GetVisibleNodes()
		{
			Stack<IEnumerator<TreeListNode>> stack = new Stack<IEnumerator<TreeListNode>>();
			stack.Push(Nodes.GetEnumerator());
			while (stack.Count > 0)
			{
				IEnumerator<TreeListNode> e = stack.Peek();
				if (!e.MoveNext())
				{
					stack.Pop();
					continue;
				}
				yield return e.Current;
				if (e.Current.Expanded) stack.Push(e.Current.Nodes.GetEnumerator());
			}
		}

		internal int NextNodeId()
		{
			return nextNodeId++;
		}

		#region nodes

		/// <summary>Adds a node with the column values (an array, a data row or one value) under the parent.</summary>
		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
		{
			return AppendNode(nodeData, parentNode, null);
		}

		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
		{
			TreeListNodes owner = parentNode == null ? Nodes : parentNode.Nodes;
			TreeListNode node = new TreeListNode(NextNodeId(), owner) { Tag = tag };
			node.SetData(nodeData);
			owner.AddNode(node);
			return node;
		}

		public TreeListNode AppendNode(object nodeData, int parentNodeId)
		{
			return AppendNode(nodeData, FindNodeByID(parentNodeId));
		}

		public void ClearNodes()
		{
			Nodes.Clear();
			nextNodeId = 0;
		}

		public TreeListNode FindNodeByID(int id)
		{
			return AllNodes().FirstOrDefault(n => n.Id == id);
		}

		internal IEnumerable<TreeListNode> AllNodes()
		{
			List<TreeListNode> result = new List<TreeListNode>();
			Collect(Nodes, result);
			return result;
		}

		private static void Collect(TreeListNodes nodes, List<TreeListNode> result)
		{
			foreach (TreeListNode n in nodes)
			{
				result.Add(n);
				Collect(n.Nodes, result);
			}
		}

		public void ExpandAll()
		{
			BeginUpdate();
			foreach (TreeListNode n in AllNodes()) n.Expanded = true;
			EndUpdate();
		}

		public void CollapseAll()
		{
			BeginUpdate();
			foreach (TreeListNode n in AllNodes()) n.Expanded = false;
			EndUpdate();
		}

		public TreeListNode FocusedNode
		{
			get => focusedNode;
			set => SetFocusedNode(value);
		}

		public void SetFocusedNode(TreeListNode node)
		{
			if (node == focusedNode) return;
			bool canFocus = true;
			RaiseBeforeFocusNode(focusedNode, node, ref canFocus);
			if (!canFocus)
			{
				SelectInView(focusedNode);
				return;
			}
			TreeListNode old = focusedNode;
			focusedNode = node;
			SelectInView(node);
			RaiseAfterFocusNode(node);
			FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
		}

		/// <summary>Asks whether a node may take focus; a derived list may refuse.</summary>
		protected virtual void RaiseBeforeFocusNode(TreeListNode oldNode, TreeListNode node, ref bool canFocus)
		{
		}

		/// <summary>
		/// Empty in this stub, which raises no BeforeFocusNode, AfterFocusNode, GetStateImage or
		/// GetSelectImage events. Only an override of these Raise methods can refuse focus or
		/// change images, while the DevExpress tree list passes them to event handlers.
		/// </summary>
		protected virtual void RaiseAfterFocusNode(TreeListNode node)
		{
		}

		/// <summary>Gives the state image of a node; a derived list may change it.</summary>
		protected virtual void RaiseGetStateImage(TreeListNode node, ref int nodeImageIndex)
		{
		}

		protected virtual void RaiseGetSelectImage(TreeListNode node, ref int nodeImageIndex)
		{
		}

		public TreeListHitInfo CalcHitInfo(Point pt)
		{
			TreeListHitInfo info = new TreeListHitInfo { MousePoint = pt };
			Point p = view.PointToClient(PointToScreen(pt));
			TreeViewHitTestInfo hit = view.HitTest(p);
			info.Node = hit.Node?.Tag as TreeListNode;
			// Always the first visible column in collection order, wherever the point lies, and
			// null when no column is visible. DevExpress hit info gives the column under the
			// point.
			info.Column = Columns.Cast<TreeListColumn>().FirstOrDefault(c => c.Visible);
			// The TreeView has no column headers, so Column and ColumnPanel are never produced
			// here. The DevExpress tree list reports them for its header panel.
			switch (hit.Location)
			{
				case TreeViewHitTestLocations.StateImage:
					info.HitInfoType = HitInfoType.StateImage;
					break;
				case TreeViewHitTestLocations.Image:
					info.HitInfoType = HitInfoType.SelectImage;
					break;
				case TreeViewHitTestLocations.PlusMinus:
					info.HitInfoType = HitInfoType.Button;
					break;
				case TreeViewHitTestLocations.Label:
					info.HitInfoType = HitInfoType.Cell;
					break;
				case TreeViewHitTestLocations.Indent:
					info.HitInfoType = HitInfoType.RowIndent;
					break;
				case TreeViewHitTestLocations.RightOfLabel:
					info.HitInfoType = HitInfoType.Row;
					break;
				default:
					info.HitInfoType = info.Node == null ? HitInfoType.Empty : HitInfoType.Row;
					break;
			}
			// A state image drawn by the list sits left of the node image; the TreeView reports the
			// area as indent when it has no state image list of its own.
			if (info.HitInfoType == HitInfoType.RowIndent && hit.Node != null && view.StateImageList != null && p.X >= hit.Node.Bounds.Left - (view.ImageList != null ? view.ImageList.ImageSize.Width : 0) - view.StateImageList.ImageSize.Width)
			{
				info.HitInfoType = HitInfoType.StateImage;
			}
			return info;
		}

		public TreeListHitInfo CalcHitInfo(int x, int y)
		{
			return CalcHitInfo(new Point(x, y));
		}

		#endregion

		#region display

		public void BeginUpdate()
		{
			if (updateCount++ == 0) view.BeginUpdate();
		}

		public void EndUpdate()
		{
			if (updateCount > 0 && --updateCount == 0)
			{
				RefreshAllNodes();
				view.EndUpdate();
			}
		}

		public void BeginUnboundLoad()
		{
			BeginUpdate();
		}

		public void EndUnboundLoad()
		{
			EndUpdate();
		}

		public void BeginInit()
		{
			BeginUpdate();
		}

		public void EndInit()
		{
			EndUpdate();
		}

		public void RefreshDataSource()
		{
			RefreshAllNodes();
		}

		public void LayoutChanged()
		{
			RefreshAllNodes();
		}

		/// <summary>Rebuilds the TreeView's nodes from the tree list's nodes.</summary>
		protected void RefreshAllNodes()
		{
			if (updateCount > 0) return;
			syncing = true;
			try
			{
				view.BeginUpdate();
				view.Nodes.Clear();
				shown.Clear();
				AddTreeNodes(view.Nodes, Nodes);
				view.ShowRootLines = OptionsView.ShowRoot;
				view.ShowPlusMinus = OptionsView.ShowButtons;
				view.CheckBoxes = OptionsView.ShowCheckBoxes;
				if (focusedNode != null && shown.TryGetValue(focusedNode, out TreeNode sel)) view.SelectedNode = sel;
				view.EndUpdate();
			}
			finally
			{
				syncing = false;
			}
		}

		private void AddTreeNodes(TreeNodeCollection target, TreeListNodes nodes)
		{
			foreach (TreeListNode node in nodes)
			{
				if (!node.Visible) continue;
				TreeNode tn = new TreeNode { Tag = node };
				UpdateTreeNode(node, tn);
				shown[node] = tn;
				target.Add(tn);
				AddTreeNodes(tn.Nodes, node.Nodes);
				if (node.Expanded) tn.Expand();
			}
		}

		private void UpdateTreeNode(TreeListNode node, TreeNode tn)
		{
			tn.Text = GetNodeText(node);
			int state = node.StateImageIndex;
			RaiseGetStateImage(node, ref state);
			tn.StateImageIndex = view.StateImageList == null ? -1 : state;
			int image = node.ImageIndex;
			RaiseGetSelectImage(node, ref image);
			tn.ImageIndex = image;
			tn.SelectedImageIndex = node.SelectImageIndex >= 0 ? node.SelectImageIndex : image;
			tn.Checked = node.Checked;
		}

		/// <summary>The node's values in the visible columns, separated by tabs.</summary>
		protected virtual string GetNodeText(TreeListNode node)
		{
			// Each node becomes one TreeView label with its visible columns' texts joined by tabs,
			// so no separate cells or headers are drawn as in the DevExpress tree list. When no
			// column is visible, the first column's text is shown anyway.
			List<TreeListColumn> visible = Columns.Cast<TreeListColumn>().Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
			if (visible.Count == 0 && Columns.Count > 0) visible.Add(Columns[0]);
			return string.Join("\t", visible.Select(c => node.GetDisplayText(c)));
		}

		internal void OnNodesChanged()
		{
			RefreshAllNodes();
		}

		internal void OnNodeChanged(TreeListNode node)
		{
			if (updateCount > 0) return;
			if (shown.TryGetValue(node, out TreeNode tn))
			{
				syncing = true;
				try
				{
					UpdateTreeNode(node, tn);
					if (node.Expanded && !tn.IsExpanded) tn.Expand();
					else if (!node.Expanded && tn.IsExpanded) tn.Collapse();
				}
				finally
				{
					syncing = false;
				}
			}
			else
			{
				RefreshAllNodes();
			}
		}

		internal void OnNodeRemoved(TreeListNode node)
		{
			if (focusedNode != null && (focusedNode == node || focusedNode.HasAsParent(node))) SetFocusedNode(node.ParentNode);
			RefreshAllNodes();
		}

		private void SelectInView(TreeListNode node)
		{
			syncing = true;
			try
			{
				view.SelectedNode = node != null && shown.TryGetValue(node, out TreeNode tn) ? tn : null;
			}
			finally
			{
				syncing = false;
			}
		}

		private void View_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if (syncing) return;
			bool canFocus = true;
			RaiseBeforeFocusNode(focusedNode, e.Node?.Tag as TreeListNode, ref canFocus);
			e.Cancel = !canFocus;
		}

		private void View_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (syncing) return;
			TreeListNode node = e.Node?.Tag as TreeListNode;
			if (node == focusedNode) return;
			TreeListNode old = focusedNode;
			focusedNode = node;
			RaiseAfterFocusNode(node);
			FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
		}

		private void SetExpandedFromView(TreeNode tn, bool expanded)
		{
			if (syncing || !(tn.Tag is TreeListNode node)) return;
			node.SetExpandedCore(expanded);
		}

		#endregion
	}

	public class TreeListAppearance
	{
		public AppearanceObject Row { get; } = new AppearanceObject();

		public AppearanceObject FocusedRow { get; } = new AppearanceObject();

		public AppearanceObject HeaderPanel { get; } = new AppearanceObject();

		public AppearanceObject Empty { get; } = new AppearanceObject();
	}
}

namespace DevExpress.XtraTreeList.Nodes
{
	public class TreeListNode
	{
		private readonly Dictionary<object, object> values = new Dictionary<object, object>();
		private bool expanded;
		private bool isChecked;

		public TreeListNode(int id, TreeListNodes owner)
		{
			Id = id;
			Owner = owner;
			Nodes = new TreeListNodes(owner?.TreeList, this);
			Visible = true;
			ImageIndex = -1;
			SelectImageIndex = -1;
			StateImageIndex = -1;
		}

		public int Id { get; }

		public TreeListNodes Owner { get; internal set; }

		public TreeListNodes Nodes { get; private set; }

		public TreeList TreeList => Owner?.TreeList;

		public TreeListNode ParentNode => Owner?.ParentNode;

		public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

		public bool HasChildren => Nodes.Count > 0;

		public object Tag { get; set; }

		/// <summary>
		/// Visible and the image indexes are plain properties here, so a change shows only at the
		/// next rebuild of the view, for example after EndUpdate or another node change. The
		/// DevExpress tree list shows it at once.
		/// </summary>
		public bool Visible { get; set; }

		public int ImageIndex { get; set; }

		public int SelectImageIndex { get; set; }

		public int StateImageIndex { get; set; }

		public bool Focused => TreeList != null && TreeList.FocusedNode == this;

		public bool Expanded
		{
			get => expanded;
			set
			{
				if (expanded == value) return;
				expanded = value;
				TreeList?.OnNodeChanged(this);
			}
		}

		internal void SetExpandedCore(bool value)
		{
			expanded = value;
		}

		public bool Checked
		{
			get => isChecked;
			set
			{
				isChecked = value;
				TreeList?.OnNodeChanged(this);
			}
		}

		/// <summary>
		/// Indeterminate is never returned, and setting it unchecks the node. A DevExpress node can
		/// hold an indeterminate check state.
		/// </summary>
		public CheckState CheckState
		{
			get => isChecked ? CheckState.Checked : CheckState.Unchecked;
			set => Checked = value == CheckState.Checked;
		}

		public void ExpandAll()
		{
			TreeList tree = TreeList;
			tree?.BeginUpdate();
			expanded = true;
			foreach (TreeListNode child in Nodes) child.ExpandAll();
			if (tree != null) tree.EndUpdate();
		}

		public void CollapseAll()
		{
			TreeList tree = TreeList;
			tree?.BeginUpdate();
			expanded = false;
			foreach (TreeListNode child in Nodes) child.CollapseAll();
			if (tree != null) tree.EndUpdate();
		}

		public bool HasAsParent(TreeListNode node)
		{
			for (TreeListNode p = ParentNode; p != null; p = p.ParentNode)
			{
				if (p == node) return true;
			}
			return false;
		}

		/// <summary>Takes the column values from an array (by column position), a data row or one value.</summary>
		internal void SetData(object nodeData)
		{
			TreeList tree = TreeList;
			if (nodeData is object[] array)
			{
				for (int i = 0; i < array.Length; i++) values[i] = array[i];
			}
			else if (nodeData is DataRow row)
			{
				foreach (DataColumn c in row.Table.Columns) values[c.ColumnName] = row[c];
			}
			else if (nodeData != null)
			{
				values[0] = nodeData;
			}
		}

		public object GetValue(TreeListColumn column)
		{
			if (column == null) return null;
			if (!string.IsNullOrEmpty(column.FieldName) && values.TryGetValue(column.FieldName, out object byName)) return byName;
			int index = column.AbsoluteIndex;
			return index >= 0 && values.TryGetValue(index, out object byIndex) ? byIndex : null;
		}

		public object GetValue(string fieldName)
		{
			TreeListColumn column = TreeList?.Columns[fieldName];
			if (column != null) return GetValue(column);
			return values.TryGetValue(fieldName, out object v) ? v : null;
		}

		public object GetValue(int columnIndex)
		{
			TreeListColumn column = TreeList != null && columnIndex >= 0 && columnIndex < TreeList.Columns.Count ? TreeList.Columns[columnIndex] : null;
			if (column != null) return GetValue(column);
			return values.TryGetValue(columnIndex, out object v) ? v : null;
		}

		public void SetValue(TreeListColumn column, object value)
		{
			if (column == null) return;
			int index = column.AbsoluteIndex;
			if (values.ContainsKey(column.FieldName ?? string.Empty) || index < 0) values[column.FieldName ?? string.Empty] = value;
			else values[index] = value;
			TreeList?.OnNodeChanged(this);
		}

		public void SetValue(string fieldName, object value)
		{
			TreeListColumn column = TreeList?.Columns[fieldName];
			if (column != null) SetValue(column, value);
			else
			{
				values[fieldName] = value;
				TreeList?.OnNodeChanged(this);
			}
		}

		public void SetValue(int columnIndex, object value)
		{
			values[columnIndex] = value;
			TreeList?.OnNodeChanged(this);
		}

		public object this[object columnId]
		{
			get => columnId is TreeListColumn c ? GetValue(c) : (columnId is int i ? GetValue(i) : GetValue(Convert.ToString(columnId)));
			set
			{
				if (columnId is TreeListColumn c) SetValue(c, value);
				else if (columnId is int i) SetValue(i, value);
				else SetValue(Convert.ToString(columnId), value);
			}
		}

		public string GetDisplayText(TreeListColumn column)
		{
			object value = GetValue(column);
			RepositoryItem item = column?.ColumnEdit;
			return item != null ? item.GetDisplayText(value) : (column != null && !column.Format.IsEmpty ? column.Format.GetDisplayText(value) : Convert.ToString(value));
		}

		public string GetDisplayText(string fieldName)
		{
			TreeListColumn column = TreeList?.Columns[fieldName];
			return column == null ? Convert.ToString(GetValue(fieldName)) : GetDisplayText(column);
		}

		public TreeListNode FirstNode => Nodes.FirstNode;

		public TreeListNode LastNode => Nodes.LastNode;
	}

	public class TreeListNodes : IEnumerable<TreeListNode>, IEnumerable
	{
		private readonly List<TreeListNode> list = new List<TreeListNode>();
		private TreeList treeList;

		public TreeListNodes(TreeList treeList, TreeListNode parentNode)
		{
			this.treeList = treeList;
			ParentNode = parentNode;
		}

		public TreeList TreeList => treeList ?? ParentNode?.TreeList;

		public TreeListNode ParentNode { get; }

		public int Count => list.Count;

		public TreeListNode this[int index] => list[index];

		public TreeListNode FirstNode => list.Count > 0 ? list[0] : null;

		public TreeListNode LastNode => list.Count > 0 ? list[list.Count - 1] : null;

		public TreeListNode Add(object nodeData)
		{
			TreeList tree = TreeList;
			if (tree != null) return tree.AppendNode(nodeData, ParentNode);
			TreeListNode node = new TreeListNode(0, this);
			node.SetData(nodeData);
			AddNode(node);
			return node;
		}

		internal void AddNode(TreeListNode node)
		{
			node.Owner = this;
			list.Add(node);
			TreeList?.OnNodesChanged();
		}

		public void Remove(TreeListNode node)
		{
			if (!list.Remove(node)) return;
			node.Owner = null;
			TreeList?.OnNodeRemoved(node);
		}

		public void RemoveAt(int index)
		{
			Remove(list[index]);
		}

		public void Clear()
		{
			foreach (TreeListNode n in list) n.Owner = null;
			list.Clear();
			TreeList?.OnNodesChanged();
		}

		public int IndexOf(TreeListNode node)
		{
			return list.IndexOf(node);
		}

		public bool Contains(TreeListNode node)
		{
			return list.Contains(node);
		}

		internal TreeListNode NextOf(TreeListNode node)
		{
			int i = list.IndexOf(node);
			return i >= 0 && i + 1 < list.Count ? list[i + 1] : null;
		}

		internal TreeListNode PrevOf(TreeListNode node)
		{
			int i = list.IndexOf(node);
			return i > 0 ? list[i - 1] : null;
		}

		public TreeListNode[] ToArray()
		{
			return list.ToArray();
		}

		public IEnumerator<TreeListNode> GetEnumerator()
		{
			return list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
	/// <summary>An action run on each node by a nodes iterator.</summary>
	public abstract class TreeListOperation
	{
		public abstract void Execute(TreeListNode node);

		public virtual bool NeedsVisitChildren(TreeListNode node)
		{
			return true;
		}

		public virtual bool CanContinueIteration(TreeListNode node)
		{
			return true;
		}
	}
}

namespace DevExpress.XtraTreeList.Columns
{
	public class TreeListOptionsColumn
	{
		public bool AllowEdit { get; set; } = true;

		public bool ReadOnly { get; set; }

		public bool AllowFocus { get; set; } = true;

		public bool AllowSort { get; set; } = true;

		public bool AllowSize { get; set; } = true;

		public bool FixedWidth { get; set; }
	}

	public class TreeListColumn
	{
		private bool visible;
		private int visibleIndex = -1;

		public TreeListColumn()
		{
			OptionsColumn = new TreeListOptionsColumn();
			AppearanceCell = new AppearanceObject();
			AppearanceHeader = new AppearanceObject();
			Format = new FormatInfo();
			Name = string.Empty;
			Caption = string.Empty;
			FieldName = string.Empty;
			Width = 75;
		}

		public string Name { get; set; }

		public string Caption { get; set; }

		public string FieldName { get; set; }

		public int Width { get; set; }

		public int MinWidth { get; set; } = 20;

		public object Tag { get; set; }

		public RepositoryItem ColumnEdit { get; set; }

		public TreeListOptionsColumn OptionsColumn { get; private set; }

		public AppearanceObject AppearanceCell { get; private set; }

		public AppearanceObject AppearanceHeader { get; private set; }

		public FormatInfo Format { get; private set; }

		public TreeList TreeList { get; internal set; }

		public int AbsoluteIndex => TreeList == null ? -1 : TreeList.Columns.IndexOf(this);

		public bool Visible
		{
			get => visible;
			set
			{
				visible = value;
				if (value && visibleIndex < 0) visibleIndex = 0;
				if (!value) visibleIndex = -1;
				TreeList?.LayoutChanged();
			}
		}

		public int VisibleIndex
		{
			get => visibleIndex;
			set
			{
				visibleIndex = value;
				visible = value >= 0;
				TreeList?.LayoutChanged();
			}
		}

		public string GetTextCaption()
		{
			return string.IsNullOrEmpty(Caption) ? FieldName : Caption;
		}

		public override string ToString()
		{
			return GetTextCaption();
		}
	}

	public class TreeListColumnCollection : CollectionBase, IEnumerable<TreeListColumn>
	{
		private readonly TreeList treeList;

		public TreeListColumnCollection(TreeList treeList)
		{
			this.treeList = treeList;
		}

		public TreeListColumn this[int index] => (TreeListColumn)List[index];

		public TreeListColumn this[string fieldName] => ColumnByFieldName(fieldName) ?? ColumnByName(fieldName);

		public TreeListColumn Add()
		{
			TreeListColumn c = new TreeListColumn();
			Add(c);
			return c;
		}

		public void Add(TreeListColumn column)
		{
			if (column != null && !List.Contains(column)) List.Add(column);
		}

		public void AddRange(TreeListColumn[] columns)
		{
			foreach (TreeListColumn c in columns) Add(c);
		}

		public TreeListColumn AddField(string fieldName)
		{
			TreeListColumn c = new TreeListColumn { FieldName = fieldName, Caption = fieldName };
			Add(c);
			return c;
		}

		public TreeListColumn AddVisible(string fieldName)
		{
			TreeListColumn c = AddField(fieldName);
			c.Visible = true;
			return c;
		}

		public void Remove(TreeListColumn column)
		{
			List.Remove(column);
		}

		public int IndexOf(TreeListColumn column)
		{
			return List.IndexOf(column);
		}

		public bool Contains(TreeListColumn column)
		{
			return List.Contains(column);
		}

		public TreeListColumn ColumnByFieldName(string fieldName)
		{
			foreach (TreeListColumn c in List)
			{
				if (c.FieldName == fieldName) return c;
			}
			return null;
		}

		public TreeListColumn ColumnByName(string name)
		{
			foreach (TreeListColumn c in List)
			{
				if (c.Name == name) return c;
			}
			return null;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((TreeListColumn)value).TreeList = treeList;
			treeList?.LayoutChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((TreeListColumn)value).TreeList = null;
			treeList?.LayoutChanged();
		}

		protected override void OnClearComplete()
		{
			treeList?.LayoutChanged();
		}

		IEnumerator<TreeListColumn> IEnumerable<TreeListColumn>.GetEnumerator()
		{
			foreach (TreeListColumn c in List) yield return c;
		}
	}
}
