/*
 * A user control built at run time from UI metadata looked up by form id. The constructor fetches
 * the metadata, lays down a full-size transparent panel as the canvas, and lets ExtUIBuilder
 * create the child controls on it. Subclasses then find those controls through GetControl and
 * GetColumn, and show messages with a default caption.
 */
using Kingdee.BOS.Resource;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using System.Drawing;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using DevExpress.XtraGrid.Columns;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDDynamicUserControl : XtraUserControl
    {
        private ExtUIBuilder _uiBuilder;
        private IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        protected string _KDNotes = ResManager.LoadKDString("系统提示", "002427030007486",SubSystemType.WinForm,new object[0]);
        /// <summary>
        /// When formId is null or empty, nothing is built and _uiBuilder stays null, so GetControl,
        /// GetColumn and BarMenu will throw.
        /// </summary>
        public KDDynamicUserControl(string formId)
        {
            if (!string.IsNullOrEmpty(formId))
            {
                JSONObject metadata = MCacheManager.Instance.GetUIMetadata(formId);
                InnerInitializeComponent(metadata);
                // This runs after the builder has created the controls, so a subclass override can
                // already look them up by key.
                InitializeComponent();
            }
        }

        /// <summary>
        /// An empty caption is replaced by the localized default caption stored in _KDNotes.
        /// </summary>
        protected void KDMsgShow(string text, string caption = "")
        {
            if (caption.Length == 0)
            {
                caption = _KDNotes;
            }
            KDMessageBox.Show(text, caption);
        }

        protected DialogResult KDMsgShow(string text, MessageBoxButtons btns, string caption = "")
        {
            if (caption.Length == 0)
            {
                caption = _KDNotes;
            }
            return KDMessageBox.Show(text, caption, btns);
        }

        protected virtual void InitializeComponent()
        {
        }

        /// <summary>
        /// The components container is created here, before the builder gets it, so Dispose can
        /// release whatever the builder registers in it. If the metadata has no width or height,
        /// both default to 100.
        /// </summary>
        protected virtual void InnerInitializeComponent(JSONObject metadata)
        {
            this.components = new System.ComponentModel.Container();
            this.Text = metadata.GetValue<string>("billTitle", "");
            var billRect = metadata.GetValue<JSONObject>("billRect", new JSONObject());
            this.Width = billRect.GetValue<int>("width", 100);
            this.Height = billRect.GetValue<int>("height", 100);
            //基础panel，画布对象
            var panelContainer = new Panel();
            panelContainer.Location = new Point(0, 0);
            panelContainer.BackColor = Color.Transparent;
            panelContainer.Dock = DockStyle.Fill;
            this.Controls.Add(panelContainer);

            //加载子控件
            _uiBuilder = new ExtUIBuilder(metadata, panelContainer, this.components);
            _uiBuilder.AddControls();
        }

        /// <summary>
        /// The cast throws InvalidCastException if the control under the key is not a T.
        /// </summary>
        protected T GetControl<T>(string key) where T : Control
        {
            return (T)(_uiBuilder.GetControl(key));
        }

        protected GridColumn GetColumn(string key)
        {
            return _uiBuilder.GetColumn(key);
        }

        /// <summary>
        /// 获取菜单
        /// </summary>
        public DevExpress.XtraBars.BarManager BarMenu
        {
            get
            {
                return _uiBuilder.BarMenu;
            }
        }
    }
}
