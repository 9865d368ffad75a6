/*
 * Lets the user choose and order summary fields on a SummaryObject. The upper list shows every
 * caption in SummaryFieldList, and the lower list shows the chosen SummaryRows; each list is
 * refilled when the object raises its change events. Add, delete and move buttons, plus a
 * double-click on either list, call into the SummaryObject, reselect the affected caption and then
 * recompute which buttons are enabled. The move handlers use SummaryObject without a null check,
 * so the property must be set before they can run. Resize stacks the two panels and places the
 * buttons in a column to their right.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.Ctrl;

namespace Kingdee.BOS.WinForm.CommonFilter
{
    public partial class CommonFilterSummaryPanel : UserControl, IKDControl
    {
        public CommonFilterSummaryPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 重置汇总位置和大小
        /// </summary>
        private void CommonFilterSummaryPanel_Resize(object sender, EventArgs e)
        {
            //设置大小
            panelAllSummary.Left = 10;
            panelAllSummary.Top = 10;
            panelSelectSummary.Left = 10;
            panelSelectSummary.Top = 10;
            // Each panel is the control width less a 10-pixel margin on both sides, the button
            // width and a 4-pixel gap. At the designer width of 232 with 65-pixel buttons this is
            // 232 - 20 - 65 - 4 = 143.
            panelAllSummary.Width = this.Width - panelAllSummary.Left * 2 - btnAddSummary.Width - 4;
            panelSelectSummary.Width = this.Width - panelSelectSummary.Left * 2 - btnAddSummary.Width - 4;

            //panel占整体大小的一半
            panelAllSummary.Height = this.Height / 2 - panelAllSummary.Top - panelAllSummary.Top / 2;
            panelSelectSummary.Height = this.Height / 2 - panelAllSummary.Top - panelAllSummary.Top / 2;
            // The lower panel's Top still holds the 10 set above, so it starts one margin below
            // the upper panel. At height 467 each panel is 467/2 - 10 - 5 = 218 high, and the
            // lower one starts at 218 + 10 + 10 = 238.
            panelSelectSummary.Top = panelAllSummary.Height + panelAllSummary.Top + panelSelectSummary.Top;

            listSelectSummary.Height = panelSelectSummary.Height - lblSelectSummary.Height;
            listAllSummary.Height = panelAllSummary.Height - lblAllSummary.Height;

            btnAddSummary.Left = this.Width - panelAllSummary.Left - btnAddSummary.Width + 4;
            btnDeleteSummary.Left = btnAddSummary.Left;
            btnUpSummary.Left = btnAddSummary.Left;
            btnDownSummary.Left = btnAddSummary.Left;
            // Add is centred on the upper panel and raised by one and a half button heights.
            // Delete, Up and Down stack from the same kind of point on the lower panel, with
            // 4-pixel gaps.
            btnAddSummary.Top = panelAllSummary.Top + panelAllSummary.Height / 2 - btnAddSummary.Height * 3 / 2;
            btnDeleteSummary.Top = panelSelectSummary.Top + panelSelectSummary.Height / 2 - btnDeleteSummary.Height * 3 / 2;
            btnUpSummary.Top = btnDeleteSummary.Top + btnDeleteSummary.Height + 4;
            btnDownSummary.Top = btnUpSummary.Top + btnUpSummary.Height + 4;
        }

        private SummaryObject summaryObject;

        public SummaryObject SummaryObject
        {
            get { return summaryObject; }
            set
            {
                // Each handler is removed before it is added, so assigning the same object again
                // does not subscribe it twice. The value must not be null, because it is
                // dereferenced at once. Both lists are then filled so the panel shows the current
                // state without waiting for an event.
                summaryObject = value;
                summaryObject.OnSummaryFieldListChange -= new SummaryFieldListChangeHandler(FillSummaryField);
                summaryObject.OnSelectSummaryFieldChange -= new SummaryFieldListChangeHandler(FillSelectSummaryField);
                summaryObject.OnSummaryFieldListChange += new SummaryFieldListChangeHandler(FillSummaryField);
                summaryObject.OnSelectSummaryFieldChange += new SummaryFieldListChangeHandler(FillSelectSummaryField);
                FillSummaryField(this, new EventArgs());
                FillSelectSummaryField(this, new EventArgs());
            }
        }

        private void FillSummaryField(object sender, EventArgs e)
        {
            // One item is added per SummaryFieldList entry, in the same order. btnAddSummary_Click
            // relies on this to map the selected position back to a field. Add is disabled when
            // there is nothing to pick.
            listAllSummary.Items.Clear();
            if (summaryObject != null)
            {
                foreach (SummaryField s in summaryObject.SummaryFieldList)
                {
                    listAllSummary.Items.Add(s.Caption);
                }
            }
            btnAddSummary.Enabled = listAllSummary.Items.Count > 0;
        }

        private void FillSelectSummaryField(object sender, EventArgs e)
        {
            listSelectSummary.Items.Clear();
            if (summaryObject != null)
            {
                foreach (SummaryField s in summaryObject.SummaryRows)
                {
                    listSelectSummary.Items.Add(s.Caption);
                }
            }
            SetSummaryUpDownBtnEnble();
        }

        private void btnAddSummary_Click(object sender, EventArgs e)
        {
            if ((listAllSummary.SelectedItem != null) && (this.summaryObject != null))
            {
                SummaryField item = summaryObject.SummaryFieldList[listAllSummary.SelectedIndex];
                // A field that is already chosen is not added again; its existing row is selected
                // instead.
                if (!summaryObject.SummaryRows.Contains(item))
                {
                    summaryObject.AddSelectRow(item);
                    // The new row is found by caption, so it is selected only if listSelectSummary
                    // already holds it after AddSelectRow. If two captions are the same, the first
                    // match wins.
                    for (int i = 0; i < listSelectSummary.Items.Count; i++)
                    {
                        if (item.Caption == listSelectSummary.Items[i].ToString())
                        {
                            listSelectSummary.SelectedIndex = i;
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < listSelectSummary.Items.Count; i++)
                    {
                        if (item.Caption == listSelectSummary.Items[i].ToString())
                        {
                            listSelectSummary.SelectedIndex = i;
                            return;
                        }
                    }
                }
            }
            SetSummaryUpDownBtnEnble();
        }

        private void btnDeleteSummary_Click(object sender, EventArgs e)
        {
            if ((listSelectSummary.SelectedItem != null) && (summaryObject != null))
            {
                foreach (SummaryField item in summaryObject.SummaryRows)
                {
                    if (item.Caption == listSelectSummary.SelectedItem.ToString())
                    {
                        // The position is captured before deletion so it can be reselected. Every
                        // branch leaves the loop right after DeleteSelectRow, so enumeration does
                        // not continue over the changed collection.
                        int index = listSelectSummary.SelectedIndex;
                        summaryObject.DeleteSelectRow(item);
                        // The row now at the old position is selected, or the last row if the list
                        // has become shorter than that. For example, with three rows and index 2
                        // deleted, the count becomes 2 and index 1 is selected. An empty list
                        // selects nothing.
                        if ((listSelectSummary.Items.Count > 0) && (index < listSelectSummary.Items.Count))
                        {
                            listSelectSummary.SelectedIndex = index;
                            break;
                        }
                        else if (listSelectSummary.Items.Count > 0)
                        {
                            listSelectSummary.SelectedIndex = listSelectSummary.Items.Count - 1;
                            break;
                        }
                        break;
                    }
                }
            }
            SetSummaryUpDownBtnEnble();
        }

        private void listSelectSummary_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSummaryUpDownBtnEnble();
        }

        /// <summary>
        /// 设置汇总上移下移按钮可用
        /// </summary>
        private void SetSummaryUpDownBtnEnble()
        {
            // Delete needs a selection. Up needs a row above and Down a row below. With three
            // rows, index 0 enables only Down, index 2 only Up, and index 1 both.
            btnDeleteSummary.Enabled = (listSelectSummary.SelectedItem != null) && (listSelectSummary.Items.Count > 0);
            btnDownSummary.Enabled = listSelectSummary.SelectedItem != null;
            btnUpSummary.Enabled = (listSelectSummary.Items.Count > 1) && (listSelectSummary.SelectedIndex > 0);
            btnDownSummary.Enabled = (listSelectSummary.Items.Count > 1) && (listSelectSummary.SelectedIndex >= 0) && (listSelectSummary.SelectedIndex < listSelectSummary.Items.Count - 1);
        }

        /// <summary>
        /// 下移汇总字段
        /// </summary>
        private void btnDownSummary_Click(object sender, EventArgs e)
        {
            // There is no bounds check here, because the button is enabled only when a row below
            // exists. Selecting selIndex + 1 afterwards keeps the moved field highlighted.
            int selIndex = listSelectSummary.SelectedIndex;
            summaryObject.MoveDownloadSelectRow(selIndex);
            listSelectSummary.SelectedIndex = selIndex + 1;
            SetSummaryUpDownBtnEnble();
        }

        /// <summary>
        /// 上移汇总字段
        /// </summary>
        private void btnUpSummary_Click(object sender, EventArgs e)
        {
            int selIndex = listSelectSummary.SelectedIndex;
            summaryObject.MoveUpSelectRow(selIndex);
            listSelectSummary.SelectedIndex = selIndex - 1;
            SetSummaryUpDownBtnEnble();
        }
        private void listAllSummary_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking an available field adds it, just as the Add button does.
            btnAddSummary_Click(sender, e);
        }

        private void listSelectSummary_DoubleClick(object sender, EventArgs e)
        {
            btnDeleteSummary_Click(sender, e);
        }

        #region IKDControl 成员

        /// <summary>
        /// This panel reads nothing from the sub-configuration.
        /// </summary>
        public void LoadSubConfig(JSONObject config)
        {

        }

        #endregion


        private void CommonFilterSummaryPanel_Load(object sender, EventArgs e)
        {

        }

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
