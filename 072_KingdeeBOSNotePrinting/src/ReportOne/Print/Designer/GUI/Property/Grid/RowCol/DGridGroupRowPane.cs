/*
 * Provides a property panel for a data grid group row with two check boxes, one for height
 * adjustment and one for hiding blank rows. PrepareCtrlValue loads the boxes from the first
 * selected path. updateElementValue writes them back to a given path's element. Paths whose last
 * component is not a DataGridGroupRow are skipped in both directions.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol
{
    /// <summary />
    public class DGridGroupRowPane : AbstractPropertyPanel
    {
		private System.Windows.Forms.CheckBox chkAdjustHeight;
		private System.Windows.Forms.CheckBox chkHideBlankRow;
		private System.Windows.Forms.GroupBox gbGroupRow;

        /// <summary />
		public DGridGroupRowPane ()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
            
			InitializeComponent();
            // Must come after InitializeComponent, because it sets captions on controls created
            // there.
            InitMultiLanguage();
		}
		
		#region IDesignTimeAware Methods

		/// <summary />
		private void InitializeComponent() {
			this.gbGroupRow = new System.Windows.Forms.GroupBox();
			this.chkAdjustHeight = new System.Windows.Forms.CheckBox();
			this.chkHideBlankRow = new System.Windows.Forms.CheckBox();
			this.gbGroupRow.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbGroupRow
			// 
			this.gbGroupRow.Controls.Add(this.chkHideBlankRow);
			this.gbGroupRow.Controls.Add(this.chkAdjustHeight);
			this.gbGroupRow.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbGroupRow.Location = new System.Drawing.Point(0, 0);
			this.gbGroupRow.Name = "gbGroupRow";
			this.gbGroupRow.Size = new System.Drawing.Size(572, 233);
			this.gbGroupRow.TabIndex = 0;
			this.gbGroupRow.TabStop = false;
			this.gbGroupRow.Text = "gbGroupRow";
			// 
			// chkAdjustHeight
			// 
			this.chkAdjustHeight.AutoSize = true;
			this.chkAdjustHeight.Location = new System.Drawing.Point(25, 30);
			this.chkAdjustHeight.Name = "chkAdjustHeight";
			this.chkAdjustHeight.Size = new System.Drawing.Size(116, 18);
			this.chkAdjustHeight.TabIndex = 5;
			this.chkAdjustHeight.Text = "chkAdjustHeight";
			this.chkAdjustHeight.UseVisualStyleBackColor = true;
			// 
			// chkHideBlankRow
			// 
			this.chkHideBlankRow.AutoSize = true;
			this.chkHideBlankRow.Location = new System.Drawing.Point(25, 66);
			this.chkHideBlankRow.Name = "chkHideBlankRow";
			this.chkHideBlankRow.Size = new System.Drawing.Size(121, 18);
			this.chkHideBlankRow.TabIndex = 6;
			this.chkHideBlankRow.Text = "chkHideBlankRow";
			this.chkHideBlankRow.UseVisualStyleBackColor = true;
			// 
			// DGridGroupRowPane
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			this.Controls.Add(this.gbGroupRow);
			this.Name = "DGridGroupRowPane";
			this.Size = new System.Drawing.Size(572, 233);
			this.gbGroupRow.ResumeLayout(false);
			this.gbGroupRow.PerformLayout();
			this.ResumeLayout(false);
		}
		
		#endregion

        /// <summary />
        public override string GetTitle()
        {
            // An empty title gives this panel's tab in PropertyDialog no caption text.
            return "";
        }

        /// <summary />
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            // Only the first path is read, so with several rows selected the boxes show that row's
            // values.
            DataGridGroupRow element = eps[0].getLastPathComponent() as DataGridGroupRow;
            if (element == null)
            {
                return;
            }

            // The check box means adjustable height, which is the inverse of the element's
            // fixed-height flag.
            chkAdjustHeight.Checked = !element.isFixedHeight();
            chkHideBlankRow.Checked = element.IsHideBlankRow;
        }

        /// <summary />
        protected override void updateElementValue(ElementPath elePath)
        {
            DataGridGroupRow element = elePath.getLastPathComponent() as DataGridGroupRow;
            if (element == null)
            {
                return;
            }
            
            // Writes the inverse back, so a checked box clears the fixed height.
            element.setFixedHeight(!chkAdjustHeight.Checked);
            element.IsHideBlankRow = chkHideBlankRow.Checked;
        }

        private void InitMultiLanguage()
        {
            // The group box caption is a literal, while both check box captions come from
            // ResManager.
            this.gbGroupRow.Text = "分组行";
            this.chkAdjustHeight.Text = ResManager.LoadKDString("行高自适应", "002024030006904", SubSystemType.DESIGN, new object[0]);
            this.chkHideBlankRow.Text = ResManager.LoadKDString("不打印空行", "002024030006910", SubSystemType.DESIGN, new object[0]);
        }
    }
}
