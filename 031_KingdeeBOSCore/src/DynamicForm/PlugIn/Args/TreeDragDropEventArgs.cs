/*
 * Event data for a tree drag-and-drop. It holds source and target keys, the current parent id and
 * an Ids string, all fixed at construction.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class TreeDragDropEventArgs
	{
		public string SourceKey
		{
			get;
			private set;
		}

		public string TargetKey
		{
			get;
			private set;
		}

		public string CurParentId
		{
			get;
			private set;
		}

		public string Ids
		{
			get;
			private set;
		}

		public TreeDragDropEventArgs(string sourceKey, string targetKey, string curParentId, string ids)
		{
			this.SourceKey = sourceKey;
			this.TargetKey = targetKey;
			this.CurParentId = curParentId;
			this.Ids = ids;
		}
	}
}
