/*
 * Mirrors the page's element structure in a TreeView and keeps tree selection and model selection
 * in step. Update rebuilds the whole tree under a localized root node through UpdateUtil, and the
 * other Update methods patch single branches. node2ElementPath maps a node to an element path by
 * walking node parents, and element2TreePath maps back by walking report-object parents up to the
 * page. Structural changes and SelectNode turn off the static fireTreeListener flag, so the
 * AfterSelect handler does not push those changes back into the selection model.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.Resource;
using System;
using System.Collections;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
	public class StructureTree
	{
		private TreeView _treeView;

		private PageContainer _core;

		/// <summary>
		/// Static, so all StructureTree instances share it; while it is false, the select and
		/// Delete-key handlers do nothing.
		/// </summary>
		private static bool fireTreeListener = true;

		public StructureTree(PageContainer core, TreeView tree)
		{
			_core = core;
			_treeView = tree;
		}

		public void AddTreeEvent()
		{
			if (_treeView != null)
			{
				_treeView.AfterSelect += tree_AfterSelect;
				_treeView.KeyDown += tree_KeyDown;
			}
		}

		public void RemoveTreeEvent()
		{
			if (_treeView != null)
			{
				_treeView.AfterSelect -= tree_AfterSelect;
				_treeView.KeyDown -= tree_KeyDown;
			}
		}

		private void tree_KeyDown(object sender, KeyEventArgs e)
		{
			// The Delete key is handled only for a selected Node and is passed on as a deletion of
			// the page container's current selection.
			if (fireTreeListener && e.KeyCode == Keys.Delete && _treeView.SelectedNode is Node)
			{
				_core.DeleteSelection();
			}
		}

		private void tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (!fireTreeListener)
			{
				return;
			}
			Node node = (Node)e.Node;
			// The root navigation node holds no element, so selecting it leaves the model
			// selection unchanged.
			if (node != null && node != _treeView.Nodes[0])
			{
				ArrayList arrayList = new ArrayList();
				arrayList.Add(node2ElementPath(node));
				_core.GetSelectionModel().set((ElementPath[])arrayList.ToArray(typeof(ElementPath)));
				_core.FireSelectedChanged((ElementPath[])arrayList.ToArray(typeof(ElementPath)));
				_core.Invalidate();
			}
		}

		/// <summary>
		/// Walks up from the node, prepending each UserObject, and stops after the first
		/// IReportObject. For a node under report object R the path is [R, …, element], and a node
		/// whose element is itself a report object gives a one-element path.
		/// </summary>
		public static ElementPath node2ElementPath(Node node)
		{
			ArrayList arrayList = new ArrayList();
			IElement element;
			Node currentNode = node;
			do
			{
				element = (IElement)currentNode.UserObject;
				arrayList.Insert(0, element);
				currentNode = (Node)currentNode.Parent;
			}
			while (!(element is IReportObject));
			return new ElementPath(arrayList.ToArray());
		}

		public void Clear()
		{
			fireTreeListener = false;
			if (_treeView == null)
			{
				return;
			}
			try
			{
				_treeView.BeginUpdate();
				_treeView.Nodes.Clear();
			}
			finally
			{
				fireTreeListener = true;
				_treeView.EndUpdate();
			}
		}

		public void Update()
		{
			fireTreeListener = false;
			if (_treeView == null)
			{
				return;
			}
			try
			{
				_treeView.BeginUpdate();
				_treeView.Nodes.Clear();
				Node node = new Node(null);
				node.Prompt = ResManager.LoadKDString("导航树", "002024030006733", SubSystemType.FORM);
				_treeView.Nodes.Add(node);
				new UpdateUtil().UpdateReportObject(node, _core.GetModel().Page);
				_treeView.ExpandAll();
			}
			finally
			{
				fireTreeListener = true;
				_treeView.EndUpdate();
			}
		}

		public void UpdateAddNode(ElementPath ep)
		{
			fireTreeListener = false;
			try
			{
				_treeView.BeginUpdate();
				object lastComponent = ep.getLastPathComponent();
				object rootComponent = ep.getRootPathComponent();
				// If the path has more than one component, the node for its root report object is
				// taken out before rebuilding, so that object is not listed twice.
				if (rootComponent != lastComponent)
				{
					Node treeElement = element2Node(new ElementPath(rootComponent));
					_treeView.Nodes.Remove(treeElement);
				}
				IReportObject reportObject = (IReportObject)rootComponent;
				ElementPath ep2 = reportObject.getParent();
				// The root report object's subtree is rebuilt under the node of its parent; if
				// that parent has no node, nothing is added.
				Node node = element2Node(ep2);
				if (node != null)
				{
					new UpdateUtil().UpdateReportObject(node, reportObject);
				}
			}
			finally
			{
				fireTreeListener = true;
				_treeView.EndUpdate();
			}
		}

		public void UpdateRemoveNode(ElementPath ep)
		{
			Node node = element2Node(ep);
			if (node != null)
			{
				fireTreeListener = false;
				try
				{
					_treeView.Nodes.Remove(node);
				}
				finally
				{
					fireTreeListener = true;
				}
			}
		}

		public void UpdateNodeText(ElementPath ep)
		{
			Node node = element2Node(ep);
			if (node != null)
			{
				node.UpdateView();
			}
		}

		public void SelectNode()
		{
			fireTreeListener = false;
			if (_treeView == null)
			{
				return;
			}
			try
			{
				ElementPath[] all = _core.GetSelectionModel().getAll();
				TreePath[] array = new TreePath[all.Length];
				for (int i = 0; i < all.Length; i++)
				{
					array[i] = element2TreePath(all[i]);
				}
				// A TreeView holds one selected node, so only the last selected path is shown; if
				// that path has no node, the tree selection is left as it was.
				if (array.Length > 0 && array[array.Length - 1] != null)
				{
					_treeView.SelectedNode = (Node)array[array.Length - 1].getLastPathComponent();
				}
			}
			finally
			{
				fireTreeListener = true;
			}
		}

		private Node element2Node(ElementPath elementPath)
		{
			TreePath treePath = element2TreePath(elementPath);
			if (treePath == null)
			{
				return null;
			}
			return (Node)treePath.getLastPathComponent();
		}

		/// <summary>
		/// Collects the elements from the page down to the target by stepping to parent paths until
		/// a report object, then jumping to that object's parent path, until an IR1Page is reached.
		/// Starting from the root node, the list is matched level by level against child
		/// UserObjects by reference, and any level without a match gives null.
		/// </summary>
		private TreePath element2TreePath(ElementPath elementPath)
		{
			if (_treeView == null)
			{
				return null;
			}
			ElementPath elementPath2 = elementPath;
			ArrayList arrayList = new ArrayList();
			IElement element = (IElement)elementPath2.getLastPathComponent();
			arrayList.Add(element);
			while (!(element is IR1Page))
			{
				while (!(element is IReportObject))
				{
					elementPath2 = elementPath2.getParentPath();
					element = (IElement)elementPath2.getLastPathComponent();
					arrayList.Insert(0, element);
				}
				elementPath2 = ((IReportObject)element).getParent();
				if (elementPath2 != null)
				{
					element = (IElement)elementPath2.getLastPathComponent();
					arrayList.Insert(0, element);
				}
			}
			if (element is LayerObject)
			{
				elementPath2 = ((IReportObject)element).getParent();
				if (elementPath2 != null)
				{
					element = (IElement)elementPath2.getLastPathComponent();
					arrayList.Insert(0, element);
				}
			}
			ArrayList pathNodes = new ArrayList();
			Node node = (Node)_treeView.Nodes[0];
			pathNodes.Add(node);
			int i = 0;
			int count = arrayList.Count;
			while (i < count)
			{
				object obj = arrayList[i];
				bool childFound = false;
				int j = 0;
				int childCount = node.Nodes.Count;
				while (j < childCount)
				{
					Node childNode = (Node)node.Nodes[j];
					if (obj == childNode.UserObject)
					{
						pathNodes.Add(childNode);
						node = childNode;
						childFound = true;
						break;
					}
					j++;
				}
				if (!childFound)
				{
					return null;
				}
				i++;
			}
			return new TreePath(pathNodes.ToArray());
		}

		public void UpdateNode(IReportObject ro)
		{
			fireTreeListener = false;
			if (_treeView == null)
			{
				return;
			}
			try
			{
				Node node = element2Node(new ElementPath(ro));
				ElementPath ep = ro.getParent();
				Node parentNode = element2Node(ep);
				// The old index is kept because UpdateReportObject appends the rebuilt node at the
				// end. The new node is then moved back, e.g. from last place back to index 2, so
				// sibling order is kept.
				int num = parentNode.Nodes.IndexOf(node);
				parentNode.Nodes.Remove(node);
				new UpdateUtil().UpdateReportObject(parentNode, ro);
				node = element2Node(new ElementPath(ro));
				parentNode.Nodes.Remove(node);
				parentNode.Nodes.Insert(num, node);
			}
			finally
			{
				fireTreeListener = true;
			}
		}
	}
}
