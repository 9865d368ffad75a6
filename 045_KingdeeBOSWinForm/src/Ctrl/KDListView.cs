using DevExpress.XtraEditors;
using System.Windows.Forms;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// A simple list box; it takes nothing from its config.
    /// </summary>
    public class KDListView : ListBoxControl, IKDControl
    {
        public void LoadSubConfig(JSONObject config)
        {
            //不需要实现，用于移动端需要加load items的
        }

        public Control GetControl()
        {
            // The border style is set every time the control is fetched, not once at construction.
            this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            return this;
        }


        public LocaleValue LocalText { get; set; }

        /// <summary>The number of items in the list.</summary>
        public int ItemCount
        {
            get { return this.Items.Count; }
        }

        /// <summary>
        /// Closes a BeginUpdate block. The list box has no way to leave it without redrawing, so this ends it as
        /// EndUpdate does.
        /// </summary>
        public void CancelUpdate()
        {
            this.EndUpdate();
        }
    }

}
