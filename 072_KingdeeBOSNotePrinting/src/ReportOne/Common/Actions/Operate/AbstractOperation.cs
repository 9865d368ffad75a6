/*
 * Base for editor commands: holds the PageContainer they act on and gives helpers over its
 * selection model, parent control, model dirty flag and a localized prompt title. SetCore has to
 * run before any other member, since every helper dereferences the stored container and would
 * throw NullReferenceException on null.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using System.Windows.Forms;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Actions.Operate
{
	public abstract class AbstractOperation : IOperation
	{

		private PageContainer _core;

		public virtual void SetCore(PageContainer core)
		{
			this._core = core;
		}

		protected PageContainer getCore()
		{
			return _core;
		}	

		protected Control GetParentCtrl()
		{
			return getCore().Parent;
		}

		/// <summary>
		/// Selection-count helpers: at least one, exactly one, more than one path selected.
		/// </summary>
		protected bool IsSelected()
		{
			return getCore().GetSelectionModel().size() > 0;
		}


		protected bool IsSingleSelected()
		{	
			return getCore().GetSelectionModel().size() == 1;
		}
	
		protected bool IsMultiSelected()
		{	
			return getCore().GetSelectionModel().size() > 1;
		}
	
		/// <summary>
		/// Callers such as DeleteOperate and PropertyOperate read a null result as no selection.
		/// </summary>
		protected ElementPath GetSelected()
		{
			return getCore().GetSelectionModel().getCurrent();
		}

		protected ElementPath[] GetSelecteds()
		{
			return getCore().GetSelectionModel().getAll();
		}
		
		protected string GetPromptTitle()
		{
			return ResManager.LoadKDString("星河提示", "002024030006625", SubSystemType.KD);
		}

		protected void SetDirty(bool isDirty)
		{
			getCore().GetModel().IsDirty = isDirty;
		}
		
		public abstract bool Operate();

		public abstract bool IsValid();

		public abstract bool IsNeedShowUI();
	}
}
