/*
 * Wraps one menu or toolbar item and exposes its properties as named entries in the form state,
 * addressed by parent bar key and item key. Nothing is cached, so each read asks the form state
 * again. Getters map a missing entry to a default: Visible is true, and IsMergeCommitData,
 * IsDefineShow and CommitValidation are false.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
	/// <summary>
	/// 菜单项控件
	/// </summary>
	public class BarItemControl
	{
		/// <summary>
		/// 表单的状态对象
		/// </summary>
		protected IDynamicFormState FormState
		{
			get;
			private set;
		}

		/// <summary>
		/// 名称
		/// </summary>
		protected string Key
		{
			get;
			private set;
		}

		/// <summary>
		/// 父级或根级的键值
		/// </summary>
		protected string BarKey
		{
			get;
			private set;
		}

		/// <summary>
		/// Builds a control with no parent bar key.
		/// </summary>
		public BarItemControl(IDynamicFormState formState, string barItemName)
			: this(formState, barItemName, null)
		{
		}

		public BarItemControl(IDynamicFormState formState, string barItemName, string parentKey)
		{
			this.FormState = formState;
			this.Key = barItemName;
			this.BarKey = parentKey;
		}

		/// <summary>
		/// 获取或者是设置文本
		/// </summary>
		public string Text
		{
			get
			{
				// No default is applied here, so a text entry must exist before Text is read.
				return this.FormState.GetBarItemProperty(BarKey, Key, "text").ToString();
			}
			set
			{
				this.FormState.SetBarItemProperty(BarKey, Key, "text", value);
			}
		}

		/// <summary>
		/// 获取或设置启用
		/// </summary>
		public bool Enabled
		{
			get
			{
				object s = this.FormState.GetBarItemProperty(BarKey, Key, "disabled");
				// A missing value is read as not disabled, so an item whose property was never set
				// reports Enabled as true.
				return !bool.Parse(s == null ? "false" : s.ToString());
			}
			set
			{
				// Stored inverted under "disabled", so setting Enabled to false writes true.
				this.FormState.SetBarItemProperty(BarKey, Key, "disabled", !value);
			}
		}

		/// <summary>
		/// 获取或者设置是否可见
		/// </summary>
		public bool Visible
		{
			get
			{
				object s = this.FormState.GetBarItemProperty(BarKey, Key, "visible");
                // A stored value must parse as a boolean string, or bool.Parse throws.
                return bool.Parse(null == s ? "true" : s.ToString());
			}
			set
			{
				this.FormState.SetBarItemProperty(BarKey, Key, "visible", value);
			}
		}

        /// <summary>
        /// 替换菜单项中的子菜单
        /// </summary>
        /// <param name="items"></param>
        public void SetItems(JSONArray items)
        {
            // Replaces the whole child item array at once. It does not merge with existing items.
            this.FormState.SetBarItemProperty(BarKey, Key, "items", items);
        }

        /// <summary>
        /// 设置图标的提示
        /// </summary>
        public string ToolTip
        {
            // Write-only. The tooltip is sent to the form state and cannot be read back through
            // this class.
            set
            {
                this.FormState.SetBarItemProperty(BarKey, Key, "tooltip", value);
            }
        }


        /// <summary>
        /// 如果在点击工具条的按钮上根据实体标识来区分提交操作时是否合并不同对象标识的数据包
        /// </summary>
        public bool IsMergeCommitData
        {
            get
            {
                object s = this.FormState.GetBarItemProperty(BarKey, Key, "isMergeCommitData");
                return bool.Parse(null == s ? "false" : s.ToString());
            }
            set
            {
                this.FormState.SetBarItemProperty(BarKey, Key, "isMergeCommitData", value);
            }
        }

        /// <summary>
        /// 是否动态显示
        /// </summary>
        public bool IsDefineShow
        {
            get
            {
                object o = this.FormState.GetBarItemProperty(BarKey, Key, "isdefineshow");
                // Short-circuits, so a missing entry yields false without parsing.
                return null != o && bool.Parse(o.ToString());
            }
            set
            {
                this.FormState.SetBarItemProperty(BarKey, Key, "isdefineshow", value );
            }
        }


        /// <summary>
        /// 客户端是否校验数据
        /// </summary>
        public bool CommitValidation
        {
            get
            {
                object o = this.FormState.GetBarItemProperty(BarKey, Key, "validation");
                // Same missing-means-false rule as IsDefineShow, under the "validation" entry.
                return null != o && bool.Parse(o.ToString());
            }
            set
            {
                this.FormState.SetBarItemProperty(BarKey, Key, "validation", value );
            }
        }

	}
}
