/*
 * Builds a form's menus and controls from UI metadata looked up by form id. The constructor first
 * runs InnerInitializeComponent, which sizes the form from the metadata and has ExtUIBuilder fill
 * a full-size panel. Only then does it run InitializeComponent, so subclass code there can fetch
 * the generated controls by key.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 动态表单：按表单标识取界面元数据（MCacheManager.GetUIMetadata），由 ExtUIBuilder 在窗体上生成菜单和控件；
    /// 子类在 InitializeComponent 中用 GetControl/GetColumn 取得生成的控件。
    /// </summary>
    public class KDDynamicForm : frmBase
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

        public KDDynamicForm(string formId)
        {
            // An empty id builds nothing and leaves _uiBuilder null, so the accessors below throw
            // if called.
            if (!string.IsNullOrEmpty(formId))
            {
                JSONObject metadata = MCacheManager.Instance.GetUIMetadata(formId);
                InnerInitializeComponent(metadata);
                InitializeComponent();
            }
        }

        protected virtual void InitializeComponent()
        {
        }

        protected virtual void InnerInitializeComponent(JSONObject metadata)
        {
            this.components = new System.ComponentModel.Container();
            this.Text = metadata.GetValue<string>("billTitle", "");
            var billRect = metadata.GetValue<JSONObject>("billRect", new JSONObject());
            this.ClientSize = new Size(billRect.GetValue<int>("width", 100), billRect.GetValue<int>("height", 100));
            this.StartPosition = FormStartPosition.CenterParent;
            //基础panel，画布对象
            var panelContainer = new Panel();
            panelContainer.Location = new Point(0, 0);
            panelContainer.BackColor = Color.Transparent;
            panelContainer.Dock = DockStyle.Fill;
            this.Controls.Add(panelContainer);

            //加载菜单和子控件
            _uiBuilder = new ExtUIBuilder(metadata, panelContainer, this.components);
            _uiBuilder.AddControls();
        }

        /// <summary>
        /// The cast throws InvalidCastException when the control stored under key is not a T.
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
