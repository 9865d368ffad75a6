/*
 * A calculator editor with its buttons removed, so it works as a plain numeric text box. When the
 * configured decimal precision is "0" it masks input to whole numbers.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDFloatTextField : DevExpress.XtraEditors.CalcEdit, IKDControl
    {

        #region IKDControl 成员
        public void LoadSubConfig(JSONObject config)
        {
            // Clearing the Buttons list removes the button that opens the calculator dropdown.
            this.Properties.Buttons.Clear();
            if (config["decimalPrecision"].ToString() == "0")
                this.Properties.EditMask = "N00";
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }

        #endregion
    }
}
