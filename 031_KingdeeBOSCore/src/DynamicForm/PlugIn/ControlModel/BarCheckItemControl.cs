/*
 * Adds a checked state to a menu item. The state is read and written through the form state under
 * the item's key, with no parent bar key.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{

	/// <summary>
	/// 格式条的可选择菜单
	/// </summary>
	public class BarCheckItemControl : BarItemControl
	{

		internal const string FS_CHECKED = "checked";

		public BarCheckItemControl(IDynamicFormState formState, string barItemName)
			: base(formState, barItemName, null)
		{

		}


        /// <summary>
        /// 获取或者设置选中状态
        /// </summary>
        public bool Checked
        {
            get
            {
                object s = this.FormState.GetBarItemProperty(BarKey, Key, FS_CHECKED);
                // A missing property reads as checked. A stored value must be a boolean string
                // such as "False", or bool.Parse throws FormatException.
                return bool.Parse(s == null ? "true" : s.ToString());
            }
            set
            {
                this.FormState.SetBarItemProperty(BarKey, Key, FS_CHECKED, value);
            }
        }
	}
}
