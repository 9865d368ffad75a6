/*
 * Shows a ColumnObject's fields in a grid, one row per field, with a read-only caption, a Show
 * check box and a width cell. Each row's ColumnField is kept in the Tag of the hidden FieldName
 * cell. Edits to Show and width are written back to the field at the same position in FieldList. A
 * context menu ticks or clears every Show box, or moves the selected row by swapping ColIndex
 * values, asking the ColumnObject to reorder and refilling both rows.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.Core.CommonFilter;
using System.Text.RegularExpressions;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.Ctrl;

namespace Kingdee.BOS.WinForm.CommonFilter
{
    public partial class CommonFilterVisiblePanel : UserControl, IKDControl
    {
        public CommonFilterVisiblePanel()
        {
            InitializeComponent();
        }
        private ColumnObject columnFieldLst;
        /// <summary>
        /// 显示列集合
        /// </summary>
        public ColumnObject ColumnFieldLst
        {
            get { return columnFieldLst; }
            set
            {
                columnFieldLst = value;

                FillColmnFieldRows();
            }
        }
        /// <summary>
        /// 自动调整控件的大小
        /// </summary>
        private void CommonFilterVisiblePanel_Resize(object sender, EventArgs e)
        {
            dataGrid.Left = 10;
            // The grid keeps a 10-pixel margin on every side, so at width 468 it is 448 wide.
            dataGrid.Width = this.Width - dataGrid.Left * 2;
            dataGrid.Top = 10;
            dataGrid.Height = this.Height - dataGrid.Top * 2;
        }

        /// <summary>
        /// 填充集合字段
        /// </summary>
        private void FillColmnFieldRows()
        {
            int RowIndex = 0;
            dataGrid.Rows.Clear();
            foreach (ColumnField item in ColumnFieldLst.FieldList)
            {
                dataGrid.Rows.Add();
                RowIndex = dataGrid.Rows.Count - 1;
                // Each value set by FillColmnFieldRow also raises CellValueChanged, which writes
                // it back to the FieldList entry at the same index, the one it was read from.
                FillColmnFieldRow(RowIndex, item);
            }
            MenuClear.Enabled = dataGrid.Rows.Count > 0;
            MenuSelectAll.Enabled = dataGrid.Rows.Count > 0;

            //增加禁止编辑
            dataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Full-row selection is what fills the SelectedRows that the move items read.
            // EditOnEnter lets a single click toggle a Show box.
            dataGrid.EditMode = DataGridViewEditMode.EditOnEnter;
        }

        /// <summary>
        /// 填充行集合，并且增加其它属性
        /// </summary>
        /// <param name="currRowIndex"></param>
        /// <param name="item"></param>
        private void FillColmnFieldRow(int currRowIndex, ColumnField item)
        {
            dataGrid.Rows[currRowIndex].Cells[ColFieldName.Name].Value = item.Key;
            // The Tag carries the ColumnField itself, so MoveColumnField can recover it from the
            // row.
            dataGrid.Rows[currRowIndex].Cells[ColFieldName.Name].Tag = item;
            dataGrid.Rows[currRowIndex].Cells[ColField.Name].Value = item.Caption;
            dataGrid.Rows[currRowIndex].Cells[ColShow.Name].Value = item.Visible;
            dataGrid.Rows[currRowIndex].Cells[ColWidth.Name].Value = item.ColWidth;
        }

        #region 隐藏列集合及上下移
        /// <summary>
        /// 共用菜单调用启用上下移及全选,全清
        /// </summary>
        private void SetColumnFieldShow(bool bShow)
        {
            // Pending edits are committed first. Each assignment raises CellValueChanged for
            // column 2, which copies the value to the field's Visible.
            dataGrid.EndEdit();
            for (int i = 0; i < dataGrid.Rows.Count; i++)
            {
                dataGrid.Rows[i].Cells[ColShow.Name].Value = bShow;
            }
            if (dataGrid.CurrentRow != null)
            {
                // The current cell moves to the read-only caption cell, so no Show box is left as
                // the current, editing cell.
                dataGrid.CurrentCell = dataGrid.CurrentRow.Cells[1];
            }
        }


        private void MenuSelectAll_Click(object sender, EventArgs e)
        {
            SetColumnFieldShow(true);
        }

        private void MenuClear_Click(object sender, EventArgs e)
        {
            SetColumnFieldShow(false);
        }

        /// <summary>
        /// 上移列字段
        /// </summary>
        private void MenuUp_Click(object sender, EventArgs e)
        {
            int currentRos = 0;
            if (dataGrid.SelectedRows.Count > 0 & dataGrid.Rows.Count > 0)
            {
                currentRos = dataGrid.SelectedRows[0].Index;
                if (currentRos > 0)
                {
                    MoveColumnField(currentRos, currentRos - 1);
                }
            }
        }

        /// <summary>
        /// 移动列
        /// </summary>
        private void MoveColumnField(int currentRos, int nextRos)
        {
            dataGrid.EndEdit();
            ColumnField curentField = dataGrid.Rows[currentRos].Cells[ColFieldName.Name].Tag as ColumnField;
            ColumnField nextField = dataGrid.Rows[nextRos].Cells[ColFieldName.Name].Tag as ColumnField;
            // The ColIndex values are exchanged before ReSetFieldShowSeq runs. For example, moving
            // row 2 up gives its field ColIndex 1 and gives the former row-1 field ColIndex 2. The
            // two rows are then refilled from their tags in swapped positions.
            curentField.ColIndex = nextRos;
            nextField.ColIndex = currentRos;
            columnFieldLst.ReSetFieldShowSeq();
            //重填列
            FillColmnFieldRow(nextRos, curentField);
            FillColmnFieldRow(currentRos, nextField);

            //重置当前光标显示行
            dataGrid.ClearSelection();
            // The moved field stays selected and current, and the menu items reflect its new
            // position.
            dataGrid.Rows[nextRos].Selected = true;
            dataGrid.CurrentCell = dataGrid.Rows[nextRos].Cells[1];
            MenuUp.Enabled = nextRos > 0;
            MenuDown.Enabled = nextRos < dataGrid.Rows.Count - 1;

        }

        /// <summary>
        /// 下移列字段
        /// </summary>
        private void MenuDown_Click(object sender, EventArgs e)
        {
            int currentRos = 0;
            if (dataGrid.SelectedRows.Count > 0 & dataGrid.Rows.Count > 0)
            {
                currentRos = dataGrid.SelectedRows[0].Index;
                if (currentRos < dataGrid.Rows.Count - 1)
                {
                    MoveColumnField(currentRos, currentRos + 1);
                }
            }
        }

        /// <summary>
        /// 行单击事件
        /// </summary>
        private void dataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A header click arrives with RowIndex -1, which disables Up. With five rows, clicking
            // row 4 enables Up and disables Down.
            MenuUp.Enabled = e.RowIndex > 0 & dataGrid.Rows.Count > 0;
            MenuDown.Enabled = e.RowIndex < dataGrid.Rows.Count - 1 & dataGrid.Rows.Count > 0;
        }

        /// <summary>
        /// 单元格改变,,修改对应列表信息
        /// </summary>
        private void dataGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                // The row index is used as the index into FieldList. Columns 2 and 3 are Show and
                // ColWidth, in the order the grid columns were added.
                ColumnField curentField = columnFieldLst.FieldList[e.RowIndex];
                if (e.ColumnIndex == 2)
                {
                    curentField.Visible = (bool)dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                }
                if (e.ColumnIndex == 3)
                {
                    string strWidth = dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                    int width;
                    // The pattern admits digits with one optional dot, but int.TryParse then
                    // accepts only whole numbers. "120" is stored, while "12.5" or "abc" puts
                    // DefaultColWidth back in the cell, which raises this handler once more.
                    if (Regex.IsMatch(strWidth, @"^\d*[.]?\d*$") && int.TryParse(strWidth, out width))
                    {
                        curentField.ColWidth = width;
                    }
                    else
                    {
                        dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = curentField.DefaultColWidth;
                    }
                }
            }
        }
        #endregion

        #region IKDControl 成员

        /// <summary>
        /// No sub-configuration is read.
        /// </summary>
        public void LoadSubConfig(JSONObject config)
        {

        }

        #endregion

        #region IKDControl 成员

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText
        {
            get;
            set;
        }

        #endregion
    }
}
