using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner
{
    /// <summary>
    /// A plain modal dialog around editing controls (e.g. the divide-line style pane of the style
    /// panel): the controls given to AddUserControls fill the top, OK and Cancel close it with
    /// DialogResult.OK / Cancel.
    /// </summary>
    public class SimpleDialog : Form
    {
        private readonly Panel _content;

        public SimpleDialog()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;

            Button btnOk = new Button();
            btnOk.Text = ResManager.LoadKDString("确定", "002427030024222", SubSystemType.MFGWINDOWS);
            btnOk.DialogResult = DialogResult.OK;
            Button btnCancel = new Button();
            btnCancel.Text = ResManager.LoadKDString("取消", "002427030024223", SubSystemType.MFGWINDOWS);
            btnCancel.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 34;
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);

            _content = new Panel();
            _content.Dock = DockStyle.Fill;

            this.Controls.Add(_content);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
        }

        public void AddUserControls(params Control[] controls)
        {
            _content.Controls.AddRange(controls);
        }
    }
}
