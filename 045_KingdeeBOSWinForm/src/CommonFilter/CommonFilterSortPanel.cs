/*
 * A WinForms user control for choosing sort fields: a list box shows the caption of every
 * SortField in the assigned SortObject, and a grid shows its SortRows, one caption column and one
 * ASC/DESC combo column. Buttons and double-clicks call SortObject methods to add, delete or move
 * rows. Both lists are filled only by FillSortField and FillSelectSortField, which run as handlers
 * of the SortObject's change events. After each call, the handlers reselect a grid row by index
 * and SetSortUpDownBtnEnble recomputes which buttons are enabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm.Ctrl;

namespace Kingdee.BOS.WinForm.CommonFilter
{
    public class CommonFilterSortPanel : UserControl, IKDControl
    {
        /// <summary>
        /// Model behind both lists; null until the SortObject property is set, so most handlers
        /// check it before use.
        /// </summary>
        private SortObject sortObject;
        private IContainer components;
        private Button btnDownSort;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn3;
        private Label lblAllSort;
        private DataGridViewTextBoxColumn dataGridViewComboBoxColumn2;
        private Panel panelAllSort;
        private ListBox listAllSort;
        private DataGridView listSelectSort;
        private Button btnUpSort;
        private Button btnDeleteSort;
        private Panel panelSelectSort;
        private Label lblSelectSort;
        private Button btnAddSort;

        public CommonFilterSortPanel()
        {
            InitializeComponent();
            // Wired here rather than in InitializeComponent, alongside the designer-wired RowEnter
            // and CellDoubleClick, so that selection changes also refresh the button states.
            this.listSelectSort.CellEndEdit +=
                new DataGridViewCellEventHandler(this.listSelectSort_CellEndEdit);
            this.listSelectSort.SelectionChanged +=
                new EventHandler(this.listSelectSort_SelectionChanged);
        }

        private void listSelectSort_SelectionChanged(object sender, EventArgs e)
        {
            SetSortUpDownBtnEnble();
        }

        private void listSelectSort_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Column 1 is the ASC/DESC combo column. The edited value goes to the SortRow at the
            // same index, which depends on FillSelectSortField adding grid rows in SortRows order.
            if (e.ColumnIndex == 1 && this.sortObject.SortRows.Count >= e.RowIndex)
            {
                // The cell text is either a SortType.ToString() written by FillSelectSortField or
                // one of the combo's items, "ASC" or "DESC".
                Enu_SortType type = (Enu_SortType)Enum.Parse(typeof(Enu_SortType), this.listSelectSort.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                this.sortObject.SortRows[e.RowIndex].SortType = type;
            }
        }

        /// <summary>
        /// Stacks the two panels vertically and puts the buttons in a column on the right. At the
        /// default 280x484 size with 69-wide buttons, each panel is 187 wide and 227 high (484/2 -
        /// 10 - 5), the lower panel starts at 247, and the buttons sit at left 205.
        /// </summary>
        private void CommonFilterSortPanel_Resize(object sender, EventArgs e)
        {
            int spaceWidth = 10;
            int spaceHeight = 10;

            panelAllSort.Left = spaceWidth;
            panelAllSort.Top = spaceHeight;
            panelSelectSort.Left = spaceWidth;
            panelAllSort.Width = this.Width - this.btnAddSort.Width - (spaceWidth * 2) - 4;
            panelSelectSort.Width = this.Width - this.btnAddSort.Width - (spaceWidth * 2) - 4;
            panelAllSort.Height = this.Height / 2 - spaceHeight - 5;
            panelSelectSort.Height = this.Height / 2 - spaceHeight - 5;
            panelSelectSort.Top = panelAllSort.Height + spaceHeight + 10;

            // The list and grid are docked to the bottom under a label docked to the top, so they
            // take the panel height minus the label.
            this.listSelectSort.Height = this.panelSelectSort.Height - lblSelectSort.Height;
            this.listAllSort.Height = this.panelAllSort.Height - lblAllSort.Height;

            btnAddSort.Top = panelAllSort.Top + (panelAllSort.Height / 2) - btnAddSort.Height / 2;
            // Starting one and a half button heights above the panel's middle roughly centres the
            // delete, up and down buttons, with 4-pixel gaps, on the lower panel.
            btnDeleteSort.Top = panelSelectSort.Top + (panelSelectSort.Height / 2) - btnDeleteSort.Height * 3 / 2;
            btnUpSort.Top = btnDeleteSort.Top + btnDeleteSort.Height + 4;
            btnDownSort.Top = btnUpSort.Top + btnUpSort.Height + 4;

            btnAddSort.Left = this.Width - panelAllSort.Left - btnAddSort.Width + 4;
            btnDeleteSort.Left = btnAddSort.Left;
            btnUpSort.Left = btnDeleteSort.Left;
            btnDownSort.Left = btnUpSort.Left;
        }

        public SortObject SortObject
        {
            get
            {
                return sortObject;
            }
            set
            {
                // Removing the handlers before adding them keeps a repeated assignment of the same
                // object from subscribing twice. The setter fills nothing itself; the lists change
                // only when the object raises its events.
                this.sortObject = value;
                if (this.sortObject != null)
                {
                    sortObject.OnSelectSortFieldChange -= new SortFieldListChangeHandler(FillSelectSortField);
                    sortObject.OnSortFieldListChange -= new SortFieldListChangeHandler(FillSortField);
                    sortObject.OnSelectSortFieldChange += new SortFieldListChangeHandler(FillSelectSortField);
                    sortObject.OnSortFieldListChange += new SortFieldListChangeHandler(FillSortField);
                }
            }
        }

        /// <summary>
        /// Rebuilds the caption list from scratch, and disables the add button when there are no
        /// fields to add.
        /// </summary>
        private void FillSortField(object sender, EventArgs e)
        {
            this.listAllSort.Items.Clear();
            if (this.sortObject != null)
            {
                foreach (SortField item in this.sortObject.SortFields)
                {
                    this.listAllSort.Items.Add(item.Caption);
                }
            }
            this.btnAddSort.Enabled = this.listAllSort.Items.Count > 0;
        }

        /// <summary>
        /// Rebuilds one grid row per SortRow in order. Column 0 takes the field caption and column
        /// 1 the sort type text, which CellEndEdit later parses back.
        /// </summary>
        private void FillSelectSortField(object sender, EventArgs e)
        {
            this.listSelectSort.Rows.Clear();
            if (this.sortObject != null)
            {
                foreach (SortRow field in this.sortObject.SortRows)
                {
                    this.listSelectSort.Rows.Add();
                    this.listSelectSort.Rows[this.listSelectSort.Rows.Count - 1].Cells[0].Value = field.SortField.Caption;
                    this.listSelectSort.Rows[this.listSelectSort.Rows.Count - 1].Cells[1].Value = field.SortType.ToString();
                }
            }
            SetSortUpDownBtnEnble();
        }

        /// <summary>
        /// Up is enabled only when the selected row is not the first, and down only when it is not
        /// the last. Delete needs only a non-empty grid.
        /// </summary>
        private void SetSortUpDownBtnEnble()
        {
            btnDeleteSort.Enabled = (listSelectSort.SelectedRows != null) && listSelectSort.Rows.Count > 0;
            btnUpSort.Enabled = listSelectSort.SelectedRows.Count > 0 && listSelectSort.Rows.Count > 1 && listSelectSort.SelectedRows[0].Index > 0;
            btnDownSort.Enabled = listSelectSort.SelectedRows.Count > 0 && listSelectSort.Rows.Count > 1 && listSelectSort.SelectedRows[0].Index < listSelectSort.Rows.Count - 1;
        }

        /// <summary>
        /// The selected caption is matched against SortFields by text, so if two fields share a
        /// caption the first one wins. New rows always start as ascending.
        /// </summary>
        private void btnAddSort_Click(object sender, EventArgs e)
        {
            SortField sortField = null;

            if (this.listAllSort.SelectedItem != null && this.sortObject != null)
            {
                foreach (SortField item in this.sortObject.SortFields)
                {
                    if (item.Caption == this.listAllSort.SelectedItem.ToString())
                    {
                        sortField = item;
                        break;
                    }
                }

                if (sortField != null)
                {
                    this.sortObject.AddSortRow(sortField, Enu_SortType.ASC);

                    // Looks the new row up by caption in the grid, which FillSelectSortField
                    // refilled during AddSortRow's event.
                    for (int i = 0; i < listSelectSort.Rows.Count; i++)
                    {
                        if (listSelectSort.Rows[i].Cells[0].Value.ToString() == sortField.Caption)
                        {
                            listSelectSort.Rows[i].Selected = true;
                        }
                    }
                }
            }
            SetSortUpDownBtnEnble();
        }

        /// <summary>
        /// After deletion the same index stays selected, which is now the following row. If the
        /// last row was removed, the new last row is picked instead: with 3 rows, deleting index 2
        /// leaves 2 rows, so row 1 is selected.
        /// </summary>
        private void btnDeleteSort_Click(object sender, EventArgs e)
        {
            if (this.listSelectSort.SelectedRows.Count > 0 && this.sortObject != null)
            {
                int seletedIndex = listSelectSort.SelectedRows[0].Index;
                this.sortObject.DeleteSortRows(seletedIndex);
                if (listSelectSort.Rows.Count > 0 && seletedIndex < listSelectSort.Rows.Count)
                {
                    listSelectSort.Rows[seletedIndex].Selected = true;
                }
                else if (listSelectSort.Rows.Count > 0)
                {
                    listSelectSort.Rows[listSelectSort.Rows.Count - 1].Selected = true;
                }
                SetSortUpDownBtnEnble();
            }
        }

        private void listSelectSort_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            SetSortUpDownBtnEnble();
        }

        private void btnUpSort_Click(object sender, EventArgs e)
        {
            if (this.listSelectSort.SelectedRows.Count > 0)
            {
                // The selection follows the moved row to index - 1; the up button is disabled at
                // index 0.
                int selectIndex = this.listSelectSort.SelectedRows[0].Index;
                this.sortObject.MoveUpSelectRow(selectIndex);
                this.listSelectSort.Rows[selectIndex - 1].Selected = true;
                SetSortUpDownBtnEnble();
            }
        }

        private void btnDownSort_Click(object sender, EventArgs e)
        {
            if (this.listSelectSort.SelectedRows.Count > 0)
            {
                // The selection follows the moved row to index + 1; the down button is disabled on
                // the last row.
                int selectIndex = this.listSelectSort.SelectedRows[0].Index;
                this.sortObject.MoveDownloadSelectRow(selectIndex);
                this.listSelectSort.Rows[selectIndex + 1].Selected = true;
                SetSortUpDownBtnEnble();
            }
        }

        private void listAllSort_DoubleClick(object sender, EventArgs e)
        {
            btnAddSort_Click(sender, e);
        }

        private void listSelectSort_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only the caption column deletes on a double-click, leaving column 1 free to edit the
            // sort type. RowIndex -1 is the header row.
            if (e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                btnDeleteSort_Click(sender, e);
            }
        }

        #region IKDControl 成员

        /// <summary>
        /// Ignores the configuration; data reaches the control only through SortObject.
        /// </summary>
        public void LoadSubConfig(JSONObject config)
        {
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }

        #endregion

        private void CommonFilterSortPanel_Load(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The text column is added before the combo column, which gives the
        /// column indexes 0 and 1 that the handlers use. Captions come from ResManager.LoadKDString
        /// by resource key.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDownSort = new Button();
            this.dataGridViewComboBoxColumn3 = new DataGridViewComboBoxColumn();
            this.lblAllSort = new Label();
            this.dataGridViewComboBoxColumn2 = new DataGridViewTextBoxColumn();
            this.panelAllSort = new Panel();
            this.listAllSort = new ListBox();
            this.listSelectSort = new DataGridView();
            this.btnUpSort = new Button();
            this.btnDeleteSort = new Button();
            this.panelSelectSort = new Panel();
            this.lblSelectSort = new Label();
            this.btnAddSort = new Button();
            this.panelAllSort.SuspendLayout();
            ((ISupportInitialize)(this.listSelectSort)).BeginInit();
            this.panelSelectSort.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnDownSort
            // 
            this.btnDownSort.Location = new System.Drawing.Point(212, 378);
            this.btnDownSort.Name = "btnDownSort";
            this.btnDownSort.Size = new System.Drawing.Size(69, 30);
            this.btnDownSort.TabIndex = 25;
            this.btnDownSort.Text = ResManager.LoadKDString("下移", "002427030012304", SubSystemType.BOS, new object[0]);
            this.btnDownSort.UseVisualStyleBackColor = true;
            this.btnDownSort.Click += new EventHandler(this.btnDownSort_Click);
            // 
            // dataGridViewComboBoxColumn3
            // 
            this.dataGridViewComboBoxColumn3.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            this.dataGridViewComboBoxColumn3.HeaderText = ResManager.LoadKDString("比较操作符", "002427030012307", SubSystemType.BOS, new object[0]);
            this.dataGridViewComboBoxColumn3.Items.AddRange(new object[] { "ASC", "DESC" });
            this.dataGridViewComboBoxColumn3.Name = "dataGridViewComboBoxColumn3";
            // 
            // lblAllSort
            // 
            this.lblAllSort.AutoSize = true;
            this.lblAllSort.Dock = DockStyle.Top;
            this.lblAllSort.Location = new System.Drawing.Point(0, 0);
            this.lblAllSort.Name = "lblAllSort";
            this.lblAllSort.Size = new System.Drawing.Size(112, 15);
            this.lblAllSort.TabIndex = 3;
            this.lblAllSort.Text = ResManager.LoadKDString("可供排序的字段", "002427030012310", SubSystemType.BOS, new object[0]);
            this.lblAllSort.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // dataGridViewComboBoxColumn2
            // 
            this.dataGridViewComboBoxColumn2.Frozen = true;
            this.dataGridViewComboBoxColumn2.HeaderText = ResManager.LoadKDString("排序字段", "002427030012313", SubSystemType.BOS, new object[0]);
            this.dataGridViewComboBoxColumn2.Name = "dataGridViewComboBoxColumn2";
            this.dataGridViewComboBoxColumn2.ReadOnly = true;
            this.dataGridViewComboBoxColumn2.Resizable = DataGridViewTriState.True;
            this.dataGridViewComboBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // panelAllSort
            // 
            this.panelAllSort.Controls.Add(this.lblAllSort);
            this.panelAllSort.Controls.Add(this.listAllSort);
            this.panelAllSort.Location = new System.Drawing.Point(0, 40);
            this.panelAllSort.Name = "panelAllSort";
            this.panelAllSort.Size = new System.Drawing.Size(175, 191);
            this.panelAllSort.TabIndex = 20;
            // 
            // listAllSort
            // 
            this.listAllSort.Dock = DockStyle.Bottom;
            this.listAllSort.FormattingEnabled = true;
            this.listAllSort.ItemHeight = 15;
            this.listAllSort.Items.AddRange(new object[0]);
            this.listAllSort.Location = new System.Drawing.Point(0, 82);
            this.listAllSort.Name = "listAllSort";
            this.listAllSort.Size = new System.Drawing.Size(175, 109);
            this.listAllSort.TabIndex = 2;
            this.listAllSort.DoubleClick += new EventHandler(this.listAllSort_DoubleClick);
            // 
            // listSelectSort
            // 
            this.listSelectSort.AllowUserToAddRows = false;
            this.listSelectSort.AllowUserToDeleteRows = false;
            this.listSelectSort.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.listSelectSort.Columns.AddRange(new DataGridViewColumn[] {
                this.dataGridViewComboBoxColumn2,
                this.dataGridViewComboBoxColumn3});
            this.listSelectSort.Dock = DockStyle.Bottom;
            this.listSelectSort.Location = new System.Drawing.Point(0, 53);
            this.listSelectSort.MultiSelect = false;
            this.listSelectSort.Name = "listSelectSort";
            this.listSelectSort.RowTemplate.Height = 27;
            this.listSelectSort.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.listSelectSort.Size = new System.Drawing.Size(175, 145);
            this.listSelectSort.TabIndex = 6;
            this.listSelectSort.CellDoubleClick += new DataGridViewCellEventHandler(this.listSelectSort_CellDoubleClick);
            this.listSelectSort.RowEnter += new DataGridViewCellEventHandler(this.listSelectSort_RowEnter);
            // 
            // btnUpSort
            // 
            this.btnUpSort.Location = new System.Drawing.Point(212, 317);
            this.btnUpSort.Name = "btnUpSort";
            this.btnUpSort.Size = new System.Drawing.Size(69, 30);
            this.btnUpSort.TabIndex = 24;
            this.btnUpSort.Text = ResManager.LoadKDString("上移", "002427030012316", SubSystemType.BOS, new object[0]);
            this.btnUpSort.UseVisualStyleBackColor = true;
            this.btnUpSort.Click += new EventHandler(this.btnUpSort_Click);
            // 
            // btnDeleteSort
            // 
            this.btnDeleteSort.Location = new System.Drawing.Point(212, 263);
            this.btnDeleteSort.Name = "btnDeleteSort";
            this.btnDeleteSort.Size = new System.Drawing.Size(69, 30);
            this.btnDeleteSort.TabIndex = 23;
            this.btnDeleteSort.Text = ResManager.LoadKDString("删除", "002427030012262", SubSystemType.BOS, new object[0]);
            this.btnDeleteSort.UseVisualStyleBackColor = true;
            this.btnDeleteSort.Click += new EventHandler(this.btnDeleteSort_Click);
            // 
            // panelSelectSort
            // 
            this.panelSelectSort.Controls.Add(this.listSelectSort);
            this.panelSelectSort.Controls.Add(this.lblSelectSort);
            this.panelSelectSort.Location = new System.Drawing.Point(0, 247);
            this.panelSelectSort.Name = "panelSelectSort";
            this.panelSelectSort.Size = new System.Drawing.Size(175, 198);
            this.panelSelectSort.TabIndex = 21;
            // 
            // lblSelectSort
            // 
            this.lblSelectSort.AutoSize = true;
            this.lblSelectSort.Dock = DockStyle.Top;
            this.lblSelectSort.Location = new System.Drawing.Point(0, 0);
            this.lblSelectSort.Name = "lblSelectSort";
            this.lblSelectSort.Size = new System.Drawing.Size(67, 15);
            this.lblSelectSort.TabIndex = 5;
            this.lblSelectSort.Text = ResManager.LoadKDString("排序字段", "002427030012313", SubSystemType.BOS, new object[0]);
            this.lblSelectSort.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnAddSort
            // 
            this.btnAddSort.Location = new System.Drawing.Point(208, 64);
            this.btnAddSort.Name = "btnAddSort";
            this.btnAddSort.Size = new System.Drawing.Size(69, 30);
            this.btnAddSort.TabIndex = 22;
            this.btnAddSort.Text = ResManager.LoadKDString("增加", "002427030012319", SubSystemType.BOS, new object[0]);
            this.btnAddSort.UseVisualStyleBackColor = true;
            this.btnAddSort.Click += new EventHandler(this.btnAddSort_Click);
            // 
            // CommonFilterSortPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnDownSort);
            this.Controls.Add(this.panelAllSort);
            this.Controls.Add(this.btnUpSort);
            this.Controls.Add(this.btnDeleteSort);
            this.Controls.Add(this.panelSelectSort);
            this.Controls.Add(this.btnAddSort);
            this.Name = "CommonFilterSortPanel";
            this.Size = new System.Drawing.Size(280, 484);
            this.Load += new EventHandler(this.CommonFilterSortPanel_Load);
            this.Resize += new EventHandler(this.CommonFilterSortPanel_Resize);
            this.panelAllSort.ResumeLayout(false);
            this.panelAllSort.PerformLayout();
            ((ISupportInitialize)(this.listSelectSort)).EndInit();
            this.panelSelectSort.ResumeLayout(false);
            this.panelSelectSort.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
