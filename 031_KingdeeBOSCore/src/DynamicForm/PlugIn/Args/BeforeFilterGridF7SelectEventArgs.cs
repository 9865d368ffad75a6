/*
 * Adapts the selection event data to a filter grid control. It adds a control key and a common
 * filter model, and exposes Key as a second name for the inherited FieldKey.
 */
using Kingdee.BOS.Core.CommonFilter;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
	public class BeforeFilterGridF7SelectEventArgs : BeforeF7SelectEventArgs
	{
		public string ControlKey
		{
			get;
			private set;
		}

		public string Key
		{
			get
			{
				return base.FieldKey;
			}
			private set
			{
				base.FieldKey = value;
			}
		}

		public ICommonFilterModel CommonFilterModel
		{
			get;
			set;
		}

		/// <summary>
		/// Implicitly chains to the base parameterless constructor, so all base defaults apply and
		/// Row stays 0.
		/// </summary>
		public BeforeFilterGridF7SelectEventArgs(string controlkey, string key)
		{
			this.ControlKey = controlkey;
			this.FieldKey = key;
		}
	}
}
