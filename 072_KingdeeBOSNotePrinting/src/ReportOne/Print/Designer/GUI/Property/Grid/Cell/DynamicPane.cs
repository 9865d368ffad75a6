/*
 * Pane that edits the dynamic field of one or more selected grid cells through a multiline text
 * box. PrepareCtrlValue fills the box from the selection and clears the edited flag. Typing, text
 * changes or a call to enter() set the flag again. updateElementValue writes a new dynamic field
 * built from the text only when the flag is set, so a pane that was only shown and left untouched
 * does not overwrite the cells.
 */
using System;
using System.Windows.Forms;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.Cell
{
    /// <summary>

    /// 普通单元动态字段设置。

    /// 原项目名称：DynamicAttributePane。

    /// 2007-4-17 15:54。

    /// </summary>

    public class DynamicPane : ACellPane
    {
        private Label lblDynamicName;
        private TextBox txtDynamicID;
        /// <summary>
        /// True once the user has touched the text box or enter() was called; updateElementValue
        /// writes to a cell only while this is set.
        /// </summary>
        private bool _isTxtEdited = false;

        /// <summary>

        /// Create panel.

        /// </summary>
        public DynamicPane()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblDynamicName = new Label();
            this.txtDynamicID = new TextBox();
            this.SuspendLayout();

            // 
            // lblFieldName
            // 
            this.lblDynamicName.AutoSize = true;
            this.lblDynamicName.Location = new System.Drawing.Point(3, 12);
            this.lblDynamicName.Name = "lblFieldName";
            this.lblDynamicName.Size = new System.Drawing.Size(65, 12);
            this.lblDynamicName.TabIndex = 0;
            this.lblDynamicName.Text = ResManager.LoadKDString("字段标示","002425030028716",SubSystemType.PRINTDESIGNER);
            // 
            // txtFieldID
            // 
            this.txtDynamicID.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.txtDynamicID.Location = new System.Drawing.Point(3, 28);
            this.txtDynamicID.Multiline = true;
            this.txtDynamicID.Name = "txtFieldID";
            this.txtDynamicID.ScrollBars = ScrollBars.Both;
            this.txtDynamicID.Size = new System.Drawing.Size(484, 169);
            this.txtDynamicID.TabIndex = 1;
            this.txtDynamicID.KeyPress += new KeyPressEventHandler(this.txtText_KeyPress);
            this.txtDynamicID.TextChanged += new EventHandler(this.txtText_TextChanged);
            // 
            // DynamicPane
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.txtDynamicID);
            this.Controls.Add(this.lblDynamicName);
            this.Name = "DynamicPane";
            this.Size = new System.Drawing.Size(490, 200);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            _isTxtEdited = false;
            var gsel = (AbstractDataGridCell)eps[0].getLastPathComponent();
            var fv = (DynamicField)(gsel.getValue());
            bool allSame = false;
            var grid = (AbstractDataGrid)eps[0].getRootPathComponent();
            String ds = grid.GetDataSource().GetDs();

            for (int i = 0; i < eps.Length; i++)
            {
                gsel = ((AbstractDataGridCell)eps[i].getLastPathComponent());
                // Once any cell's value differs from the first cell's, this flag latches true and
                // no later cells are compared; for example, fields X, X, Y give true and an empty
                // box.
                if (!allSame && !Field.Equals(fv, (DynamicField)gsel.getValue()))
                {
                    allSame = true;
                }
            }

            if (allSame)
            {
                this.txtDynamicID.Text = "";

            }
            else
            {
                this.txtDynamicID.Text = ((DynamicField)(gsel.getValue())).Name;
            }
            // Assigning Text above raises TextChanged, which sets the flag, so the flag is cleared
            // again here after the box is filled.
            _isTxtEdited = false;
        }

        protected override void updateElementValue(ElementPath elePath)
        {
            var valueField = Field.ValueOf(this.txtDynamicID.Text, this.txtDynamicID.Text);
            if (_isTxtEdited)
            {
                var gsel = (AbstractDataGridCell)elePath.getLastPathComponent();
                gsel.setValue(DynamicField.create(valueField));
            }
        }

        public override void enter()
        {
            _isTxtEdited = true;
        }

        public override void initCtrlValue()
        {
            base.initCtrlValue();
            // If the box held text, clearing it raises TextChanged and marks the pane as edited.
            this.txtDynamicID.Text = "";
        }

        private void txtText_KeyPress(object sender, KeyPressEventArgs e)
        {
            _isTxtEdited = true;
        }

        private void txtText_TextChanged(object sender, EventArgs e)
        {
            _isTxtEdited = true;
        }
    }

}
