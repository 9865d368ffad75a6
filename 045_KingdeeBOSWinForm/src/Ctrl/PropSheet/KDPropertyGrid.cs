/*
 * A property sheet with a drop-down object list at the top, a vertical property grid in the middle
 * and a description label at the bottom. When the focused grid row changes, the label shows that
 * row's tooltip, or its caption when it has none. The change is then passed on to subscribers of
 * FocusedRowChanged. Each property is added as one row bound to a data field by name.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;

namespace Kingdee.BOS.WinForm.Ctrl.PropSheet
{
    /// <summary>
    /// 属性表：上方对象列表，中间属性网格，下方当前属性的说明
    /// </summary>
    public class KDPropertyGrid : UserControl
    {
        /// <summary>
        /// 属性网格
        /// </summary>
        public VGridControl PropertyGrid;

        private ComboBox objectList;

        private Label description;

        /// <summary>
        /// 焦点行改变
        /// </summary>
        public event FocusedRowChangedEventHandler FocusedRowChanged;

        public KDPropertyGrid()
        {
            this.PropertyGrid = new VGridControl();
            this.PropertyGrid.Name = "PropertyGrid";
            this.PropertyGrid.Dock = DockStyle.Fill;
            // Handled here so the description is updated before outside subscribers hear of the
            // change.
            this.PropertyGrid.FocusedRowChanged += new DevExpress.XtraVerticalGrid.FocusedRowChangedEventHandler(this.PropertyGridControl_FocusedRowChanged);
            this.objectList = new ComboBox();
            this.objectList.Dock = DockStyle.Top;
            this.objectList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.description = new Label();
            this.description.Dock = DockStyle.Bottom;
            this.description.Height = 40;
            this.description.BackColor = SystemColors.Info;
            // The Fill control is added first, so docking places the list and label at the edges
            // and gives the grid the space that remains.
            this.Controls.Add(this.PropertyGrid);
            this.Controls.Add(this.objectList);
            this.Controls.Add(this.description);
        }

        /// <summary>
        /// 是否显示属性说明
        /// </summary>
        public bool ShowDescription
        {
            get { return this.description.Visible; }
            set { this.description.Visible = value; }
        }

        /// <summary>
        /// 是否显示对象列表
        /// </summary>
        public bool ShowLookUpEditObjectList
        {
            get { return this.objectList.Visible; }
            set { this.objectList.Visible = value; }
        }

        /// <summary>
        /// 是否显示分类行的展开按钮
        /// </summary>
        public bool ShowButtons
        {
            get { return this.PropertyGrid.OptionsView.ShowButtons; }
            set { this.PropertyGrid.OptionsView.ShowButtons = value; }
        }

        /// <summary>
        /// 属性行数
        /// </summary>
        public int PropertyCount
        {
            get { return this.PropertyGrid.Rows.Count; }
        }

        /// <summary>
        /// 增加一个属性行
        /// </summary>
        public virtual void AddProperty(string sName, string sCaption, string sFieldName)
        {
            // Name identifies the row, Caption is the text shown, and FieldName binds the row to
            // the field of that name in the grid's data.
            EditorRow row = new EditorRow();
            row.Name = sName;
            row.Properties.Caption = sCaption;
            row.Properties.FieldName = sFieldName;
            this.PropertyGrid.Rows.Add(row);
        }

        protected virtual void PropertyGridControl_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // A null row clears the label. The event is re-raised with the grid, not this control,
            // as sender.
            this.description.Text = (e.Row == null) ? "" : (e.Row.Properties.ToolTip ?? e.Row.Properties.Caption);
            if (this.FocusedRowChanged != null)
            {
                this.FocusedRowChanged(sender, e);
            }
        }
    }
}
