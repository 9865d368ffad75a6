/*
 * Pane that names the data source of a custom data grid. PrepareSupplyValue must run first: it
 * keeps the page container and loads the first selected grid's data source name into the text box,
 * remembering that name as the old one. updateElementValue then removes the old data extend when
 * the name changed. If no extend with the new name exists, it registers a new custom one and
 * points the grid at it.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.CustomGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.Resource;
using System;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid
{
    public class PanelCustomDataGrid : AbstractPropertyPanel
    {
        private bool _isSingleSelected = false;
        private PageContainer _core;
        private Label label5;
        private RichTextBox txtDataSource;
        private Panel pnlTop;

        /// <summary>
        /// Name read from the first selected grid; it is used for every grid updated afterwards.
        /// </summary>
        private string oldDsName = null;

        public PanelCustomDataGrid()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pnlTop = new Panel();
            this.label5 = new Label();
            this.txtDataSource = new RichTextBox();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.label5);
            this.pnlTop.Controls.Add(this.txtDataSource);
            this.pnlTop.Dock = DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(700, 373);
            this.pnlTop.TabIndex = 2;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(42, 36);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(67, 14);
            this.label5.TabIndex = 13;
            this.label5.Text = ResManager.LoadKDString("数据源名称", "002425000001256", SubSystemType.PRINTDESIGNER);
            // 
            // txtDataSource
            // 
            this.txtDataSource.Location = new System.Drawing.Point(115, 27);
            this.txtDataSource.Name = "txtDataSource";
            this.txtDataSource.Size = new System.Drawing.Size(319, 28);
            this.txtDataSource.TabIndex = 12;
            this.txtDataSource.Text = "";
            // 
            // PanelCustomDataGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.pnlTop);
            this.Name = "PanelCustomDataGrid";
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);
        }

        public override string GetTitle()
        {
            return ResManager.LoadKDString("数据源", "002024030006886", SubSystemType.PRINTDESIGNER);
        }

        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            this._core = core;

            CustomDataGrid gsel = (CustomDataGrid)eps[0].getLastPathComponent();
            txtDataSource.Text = gsel.GetDataSource().GetDs();
            oldDsName = gsel.GetDataSource().GetDs();
        }

        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            this._isSingleSelected = (eps.Length == 1);
        }

        protected override void updateElementValue(ElementPath elePath)
        {
            CustomDataGrid gsel = (CustomDataGrid)elePath.getLastPathComponent();

            String newName = this.txtDataSource.Text;
            DataExtend oldds = this._core.DataManager.GetDataExtend(oldDsName);
            if (oldds != null)
            {
                // Case is ignored here, so a rename that changes only the case keeps the old
                // extend.
                if (!newName.Equals(oldDsName, StringComparison.OrdinalIgnoreCase))
                {
                    this._core.DataManager.RemveData(oldds);
                }
            }

            // Example: renaming A to B removes A, creates a custom extend B and sets the grid to
            // B; if B already exists, nothing is created and the grid's data source is left as it
            // was.
            DataExtend ds = this._core.DataManager.GetDataExtend(newName);
            if (ds == null)
            {
                // 新建自定义数据源节点，建立数据
                DataExtend pext = new DataExtend(DataSourceType.Custom);
                pext.Name = newName;
                pext.Alias = newName;
                pext.setInfo("CustomDataSource");
                this._core.DataManager.AddData(pext, null);
                
                gsel.GetDataSource().SetDs(newName);
            }
        }

    }
}
