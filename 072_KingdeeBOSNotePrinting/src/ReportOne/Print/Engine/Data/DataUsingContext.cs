/*
 * Keeps, per data-set name, a tree path of print widgets that marks the data set as overflowing,
 * plus a flag that pins the mark. RemoveOverdoData(widget) shortens unpinned paths to the part
 * above a matching widget. RemoveOverdoData(page) then drops unpinned entries that were never
 * shortened or that now end at the page. Pinned entries stay until ClearAll.
 */
using System.Collections;
 using Kingdee.BOS.NotePrinting.ReportOne.Common;
 using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

 namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data
 {

	public class DataUsingContext
	{
		/// <summary>
		/// Holds the path given at creation as a baseline next to a current path that ModifyPath
		/// replaces, and IsModified reports whether the two differ under TreePath.Equals.
		/// </summary>
		private class OverdoInfo
		{
			private TreePath _oriPath;
			private TreePath _path;
			private bool _isKeepOverdoAlways;
			public OverdoInfo(TreePath path,bool isKeepOverdoAlways)
			{
				_isKeepOverdoAlways = isKeepOverdoAlways;
				_oriPath = new TreePath(path.getPath());
				_path = path;
			}
			public TreePath getOriOPath()
			{
				return _oriPath;
			}
			public TreePath getPath()
			{
				return _path;
			}
			public void ModifyPath(TreePath path)
			{
				_path = path;
			}
			public bool IsModified()
			{
				return !_oriPath.Equals(_path);
			}
			public bool IsKeepOverdoAlways()
			{
				return _isKeepOverdoAlways;
			}
		}

		private IDictionary _dataOverdo = new Hashtable();

		public void ClearAll()
		{
			_dataOverdo.Clear();
		}

		public void AddOverdoData(string ds, TreePath path,bool isKeepOverdoAlways)
		{
			if(ds == null)return;
			// Adding a name that already exists replaces its entry, which resets both the baseline
			// path and the pinned flag.
			if(_dataOverdo.Contains(ds))
			{
				_dataOverdo.Remove(ds);
			}
			_dataOverdo.Add(ds, new OverdoInfo(path,isKeepOverdoAlways));
		}

		// 判断该数据集是否可以被渲染
		public bool IsOverdoData(string ds)
		{
			if(ds == null)return false;
			return _dataOverdo.Contains(ds);
		}

		// 从树中移除不同节点相关的内容
        public void RemoveOverdoData(IPrintWidget widget)
        {
            IDictionary removedData = new Hashtable();
            // 把所有修改路径的添加到一个哈希表中，等待统一操作
            foreach(object key in _dataOverdo.Keys)
            {
                string ds = (string)key;
                OverdoInfo info = (OverdoInfo)_dataOverdo[ds];

                if(info.IsKeepOverdoAlways())
                {
                    continue;
                }

                TreePath path = info.getPath();
                path = CutPath(path, widget);
                // Entries whose path contains no widget with this ID keep their current path.
                if (path == null)
                    continue;

                removedData.Add(ds, path);
            }
            foreach(object key in removedData.Keys)
            {
                string ds = (string)key;
                OverdoInfo info = (OverdoInfo)_dataOverdo[ds];
                info.ModifyPath((TreePath)removedData[ds]);
            }
		}

		// 移除因数据集跨节点移动而变为无效的数据溢出标记
		public void RemoveOverdoData(PWPage page)
		{
			ArrayList removedKeys = new ArrayList();
			foreach(object key in _dataOverdo.Keys)
			{
				string ds = (string)key;
				OverdoInfo info = (OverdoInfo)_dataOverdo[ds];                

                // 始终保持溢出，跳过
			    if(info.IsKeepOverdoAlways())continue;

			    // A path that was never shortened is dropped outright, and a shortened one is
			    // dropped only when it now ends at a widget with this page's ID.
			    if(info.IsModified())
				{

					IPrintWidget widget = (IPrintWidget)info.getPath().getLastPathComponent();
					if(widget.ID == page.ID)
					{
						removedKeys.Add(ds);
					}
				}
				else
				{
					removedKeys.Add(ds);
				}

			}
			// Removal waits until after the scan because a Hashtable cannot be changed while its
			// Keys are being enumerated.
			foreach(object key in removedKeys)
			{
				string ds = (string)key;
				_dataOverdo.Remove(ds);
			}
		}


        /// <summary>
        /// Returns the parent of the deepest component whose ID matches, because the step to the
        /// parent runs before the loop test. For [A,B,C] and B's ID, C is read and path becomes
        /// [A,B], then B is read and path becomes [A], and [A] is returned. Without a match the
        /// loop ends only once path is null.
        /// </summary>
        private static TreePath CutPath(TreePath path, IPrintWidget widget)
        {
            IPrintWidget lastWidget = null;

            for (string widgetID = null; path != null && widgetID != widget.ID; path = path.GetParentPath())
            {
                lastWidget = (IPrintWidget)path.getLastPathComponent();
                widgetID = lastWidget.ID;
            }

            return path;
        }
    }
}
