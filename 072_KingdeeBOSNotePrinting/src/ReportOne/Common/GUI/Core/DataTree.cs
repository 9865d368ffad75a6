/*
 * Keeps a WinForms TreeView in step with the data sources of the page container's model. Update
 * clears every node and refills the tree through the virtual InvokeUpdate, between BeginUpdate and
 * EndUpdate so the control repaints once at the end. Clear only empties the tree while the
 * fireTreeListener flag is switched off.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
	public class DataTree
	{
		private class PackOperate
		{
		}

		protected PageContainer _core;

		protected TreeView _treeView;

		/// <summary>
		/// Static, so the flag is shared by every DataTree instance rather than held per tree.
		/// </summary>
		private static bool fireTreeListener = true;

		private object _dsNode;

		private object _selectedNode;

		private bool isCanDrop = false;

		private ElementPath targetEp;

		private Point ptAtPageContainer;

		public object DSNode
		{
			get
			{
				return _dsNode;
			}
			set
			{
				_dsNode = value;
			}
		}

		public object SelectedNode
		{
			get
			{
				return _selectedNode;
			}
			set
			{
				_selectedNode = value;
			}
		}

		public DataTree(PageContainer core, TreeView tree)
		{
			_core = core;
			_treeView = tree;
			init();
			initListener();
		}

		private void init()
		{
		}

		private void initListener()
		{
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

		/// <summary>
		/// Runs after the nodes were cleared and while painting is suspended; a subclass can
		/// override it to fill the tree another way.
		/// </summary>
		protected virtual void InvokeUpdate()
		{
			DataUtil.UpdataDataTree(_treeView, _core.GetModel().DataManager, _treeView);
		}

		public void Update()
		{
			if (_treeView == null)
			{
				return;
			}
			try
			{
				_treeView.BeginUpdate();
				_treeView.Nodes.Clear();
				InvokeUpdate();
			}
			finally
			{
				// EndUpdate sits in finally so the tree resumes painting even if the refill
				// throws.
				_treeView.EndUpdate();
			}
		}

		public virtual void Dispose()
		{
		}

		public void updateReportParam()
		{
			if (_core.GetModel().DataManager.IsSupportReportParameters())
			{
			}
		}

		public void addData(DataExtend ext, object data)
		{
		}

		public void insertDataNode(DataExtend ext, object data, int idx)
		{
		}

		public void removeData(DataExtend ext)
		{
		}

		public void renameData(DataExtend ext)
		{
		}

		public DataExtend[] getSelectedData()
		{
			return null;
		}
	}
}
