/*
 * Event data for the step before a form opens. It carries the context, open parameter and optional
 * parent view, plus a Cancel flag and CancelMessage.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class PreOpenFormEventArgs
	{
		public bool Cancel
		{
			get;
			set;
		}

		public string CancelMessage
		{
			get;
			set;
		}

		public Context Context
		{
			get;
			private set;
		}

		public DynamicFormOpenParameter OpenParameter
		{
			get;
			private set;
		}

		public IDynamicFormView ParentView
		{
			get;
			private set;
		}

		/// <summary>
		/// ParentView stays null with this constructor, and Cancel starts false with CancelMessage
		/// null.
		/// </summary>
		public PreOpenFormEventArgs(Context context, DynamicFormOpenParameter para)
		{
			this.Context = context;
			this.OpenParameter = para;
		}

		public PreOpenFormEventArgs(Context context, DynamicFormOpenParameter para, IDynamicFormView parentView)
		{
			this.Context = context;
			this.OpenParameter = para;
			this.ParentView = parentView;
		}
	}
}
