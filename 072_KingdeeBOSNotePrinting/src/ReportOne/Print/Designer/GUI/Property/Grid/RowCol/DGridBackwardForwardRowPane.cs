/*
 * Property panel for a grid row type that has no settings to edit. It docks one group box over the
 * whole panel, and that box holds a single localized message label. GetTitle returns an empty
 * string.
 */
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol
{
    public class DGridBackwardForwardRowPane : AbstractPropertyPanel
    {
        private PageContainer _core = null;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.GroupBox gbDataRow;

        public DGridBackwardForwardRowPane()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.gbDataRow = new System.Windows.Forms.GroupBox();
            this.lblMessage = new System.Windows.Forms.Label();
            this.gbDataRow.SuspendLayout();
            this.SuspendLayout();
            //
            // gbDataRow
            //
            this.gbDataRow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbDataRow.Location = new System.Drawing.Point(0, 0);
            this.gbDataRow.Controls.Add(this.lblMessage);
            this.gbDataRow.Name = "gbDataRow";
            this.gbDataRow.Size = new System.Drawing.Size(490, 200);
            this.gbDataRow.TabIndex = 0;
            this.gbDataRow.TabStop = false;
            this.gbDataRow.Text = ResManager.LoadKDString("承前过次", "002024030006835", SubSystemType.RPT);
            //lblMessage
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new Point(22, 23);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(72, 16);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = ResManager.LoadKDString("无特殊属性", "002024030006895", SubSystemType.RPT);
            // 
            // DGridBackwardForwardRowPane
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.gbDataRow);
            this.Name = "DGridDetailRowPane";
            this.Size = new System.Drawing.Size(490, 200);
            this.gbDataRow.ResumeLayout(false);
            this.gbDataRow.PerformLayout();
            this.ResumeLayout(false);
        }

        public override string GetTitle()
        {
            return "";
        }
    }
}
