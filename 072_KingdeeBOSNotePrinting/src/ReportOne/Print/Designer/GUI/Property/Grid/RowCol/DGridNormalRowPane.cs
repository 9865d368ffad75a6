/*
 * Builds and runs the panel of row options for data-grid normal rows. It offers three mutually
 * exclusive print modes (default, repeat on every page, auto-adjusted height) and a "do not print
 * blank rows" check box. PrepareCtrlValue reads the selected rows and sets the controls. A radio
 * button or the check box is cleared when the selected rows disagree on that setting.
 * updateElementValue later writes the chosen mode and the check box back to one row at a time.
 */
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol
{
    public class DGridNormalRowPane : AbstractPropertyPanel
	{
        #region Desginer Generated Code
		private System.Windows.Forms.CheckBox chkHideBlankRow;
		private System.Windows.Forms.RadioButton radioButtonAutoAdjustHeight;
		private System.Windows.Forms.RadioButton radioButtonEveryPage;
		private System.Windows.Forms.RadioButton radioButtonDefault;
		private System.Windows.Forms.GroupBox gbNormalRow;

		private void InitializeComponent()
		{
			this.gbNormalRow = new System.Windows.Forms.GroupBox();
			this.radioButtonAutoAdjustHeight = new System.Windows.Forms.RadioButton();
			this.radioButtonEveryPage = new System.Windows.Forms.RadioButton();
			this.radioButtonDefault = new System.Windows.Forms.RadioButton();
			this.chkHideBlankRow = new System.Windows.Forms.CheckBox();
			this.gbNormalRow.SuspendLayout();
			this.SuspendLayout();
			//
			// gbNormalRow
			//
			this.gbNormalRow.Controls.Add(this.radioButtonAutoAdjustHeight);
			this.gbNormalRow.Controls.Add(this.radioButtonEveryPage);
			this.gbNormalRow.Controls.Add(this.radioButtonDefault);
			this.gbNormalRow.Controls.Add(this.chkHideBlankRow);
			this.gbNormalRow.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbNormalRow.Location = new System.Drawing.Point(0, 0);
			this.gbNormalRow.Name = "gbNormalRow";
			this.gbNormalRow.Size = new System.Drawing.Size(572, 233);
			this.gbNormalRow.TabIndex = 0;
			this.gbNormalRow.TabStop = false;
			this.gbNormalRow.Text = "gbNormalRow";
			//
			// radioButtonAutoAdjustHeight
			//
			this.radioButtonAutoAdjustHeight.AutoSize = true;
			this.radioButtonAutoAdjustHeight.Location = new System.Drawing.Point(23, 122);
			this.radioButtonAutoAdjustHeight.Name = "radioButtonAutoAdjustHeight";
			this.radioButtonAutoAdjustHeight.Size = new System.Drawing.Size(187, 18);
			this.radioButtonAutoAdjustHeight.TabIndex = 4;
			this.radioButtonAutoAdjustHeight.TabStop = true;
			this.radioButtonAutoAdjustHeight.Text = "radioButtonAutoAdjustHeight";
			this.radioButtonAutoAdjustHeight.UseVisualStyleBackColor = true;
			//
			// radioButtonEveryPage
			//
			this.radioButtonEveryPage.AutoSize = true;
			this.radioButtonEveryPage.Location = new System.Drawing.Point(23, 73);
			this.radioButtonEveryPage.Name = "radioButtonEveryPage";
			this.radioButtonEveryPage.Size = new System.Drawing.Size(146, 18);
			this.radioButtonEveryPage.TabIndex = 3;
			this.radioButtonEveryPage.TabStop = true;
			this.radioButtonEveryPage.Text = "radioButtonEveryPage";
			this.radioButtonEveryPage.UseVisualStyleBackColor = true;
			//
			// radioButtonDefault
			//
			this.radioButtonDefault.AutoSize = true;
			this.radioButtonDefault.Location = new System.Drawing.Point(23, 26);
			this.radioButtonDefault.Name = "radioButtonDefault";
			this.radioButtonDefault.Size = new System.Drawing.Size(128, 18);
			this.radioButtonDefault.TabIndex = 2;
			this.radioButtonDefault.TabStop = true;
			this.radioButtonDefault.Text = "radioButtonDefault";
			this.radioButtonDefault.UseVisualStyleBackColor = true;
			//
			// chkHideBlankRow
			//
			this.chkHideBlankRow.AutoSize = true;
			this.chkHideBlankRow.Location = new System.Drawing.Point(261, 27);
			this.chkHideBlankRow.Name = "chkHideBlankRow";
			this.chkHideBlankRow.Size = new System.Drawing.Size(86, 18);
			this.chkHideBlankRow.TabIndex = 1;
			this.chkHideBlankRow.Text = "chkHideBlankRow";
			this.chkHideBlankRow.UseVisualStyleBackColor = true;
			//
			// DGridNormalRowPane
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			this.Controls.Add(this.gbNormalRow);
			this.Name = "DGridNormalRowPane";
			this.Size = new System.Drawing.Size(572, 233);
			this.gbNormalRow.ResumeLayout(false);
			this.gbNormalRow.PerformLayout();
			this.ResumeLayout(false);
		}
        #endregion

		#region Interface to extend.

		public DGridNormalRowPane()
		{
			InitializeComponent();
			InitMultiLanguage();
		}

		public override string GetTitle()
		{
		    return "";
		}

		public override void PrepareCtrlValue( ElementPath[] eps)
		{
			// The first selected row seeds the reference values. The loops then compare only
			// elements 1..n-1 against it, and every path's last component must be a
			// DataGridNormalRow or the cast throws.
			DataGridNormalRow dgnr = ( DataGridNormalRow ) eps[ 0 ].getLastPathComponent();
			bool isDisplayEveryPage = dgnr.isDisplayEveryPage();
			bool radio1Disabled = false;
			// This local holds the negation, so it means "auto-adjust height" rather than "fixed
			// height". That is why the auto-adjust radio is later set straight from it.
			bool isFixedHeight = ! dgnr.isFixedHeight();
			bool radio2Disabled = false;
			for ( int i = 1; i < eps.Length; i++ )
			{
				dgnr = ( DataGridNormalRow ) eps[ i ].getLastPathComponent();
				if (!radio1Disabled && ( isDisplayEveryPage != dgnr.isDisplayEveryPage() ))
				{
					radio1Disabled = true;
				}
				// Because the reference is negated, equality here means the two rows differ.
				// Example: first row fixed=true gives a reference of false; a second row with
				// fixed=false equals it, so radio2Disabled becomes true.
				if ( ! radio2Disabled && isFixedHeight == dgnr.isFixedHeight() )
				{
					radio2Disabled = true;
				}
			}
			if ( radio1Disabled )
			{
				radioButtonEveryPage.Checked = false;
			} else {
				radioButtonEveryPage.Checked = isDisplayEveryPage;
			}
			if ( radio2Disabled )
			{
				radioButtonAutoAdjustHeight.Checked = false;
			} else {
				radioButtonAutoAdjustHeight.Checked = isFixedHeight;
			}
			// Default is checked only when neither special mode is checked and no setting was
			// mixed. A mixed selection therefore leaves all three radios unchecked.
			if (radioButtonAutoAdjustHeight.Checked || radioButtonEveryPage.Checked || radio1Disabled || radio2Disabled)
			{
				radioButtonDefault.Checked = false;
			}else
			{
				radioButtonDefault.Checked = true;

			}


			// A separate pass compares the blank-row flag the same way. It starts again from the
			// first path, because dgnr now points at the last element.
			bool IsHideBlankRow = ((DataGridNormalRow)eps[0].getLastPathComponent()).IsHideBlankRow;
			bool bHideBlankRow1Disabled = false;
			for (int i = 1; i < eps.Length; i++)
			{
				dgnr = (DataGridNormalRow)eps[i].getLastPathComponent();
				if (!bHideBlankRow1Disabled && ( IsHideBlankRow != dgnr.IsHideBlankRow ))
				{
					bHideBlankRow1Disabled = true;
				}
			}
			if (bHideBlankRow1Disabled)
			{
				chkHideBlankRow.Checked = false;
			}
			else
			{
				chkHideBlankRow.Checked = IsHideBlankRow;
			}
		}

		protected override void updateElementValue( ElementPath elePath)
		{
			DataGridNormalRow dgnr = ( DataGridNormalRow ) elePath.getLastPathComponent();
			// Every-page implies fixed height, auto-adjust clears both flags, and default means
			// fixed height without repetition. If no radio is checked, as after a mixed selection,
			// both flags stay untouched.
			if ( radioButtonEveryPage.Checked == true )
			{
				dgnr.setDisplayEveryPage( true );
				dgnr.setFixedHeight( true );
			}
			else if ( radioButtonAutoAdjustHeight.Checked == true )
			{
				dgnr.setFixedHeight( false );
				dgnr.setDisplayEveryPage( false );
			}
			else if (radioButtonDefault.Checked == true)
			{
				dgnr.setFixedHeight(true);
				dgnr.setDisplayEveryPage(false);
			}


			// Unlike the radios, the check box state is written to the row unconditionally.
			dgnr.IsHideBlankRow = chkHideBlankRow.Checked;
		}

		#endregion

        private void InitMultiLanguage()
        {
            // Captions are fetched by resource key, replacing the placeholder texts set in
            // InitializeComponent.
            this.gbNormalRow.Text = ResManager.LoadKDString("普通行", "002024030006841", SubSystemType.BOSCOMMON);
            this.radioButtonDefault.Text = ResManager.LoadKDString("常规", "002024030006442", SubSystemType.BOSCOMMON);
            this.radioButtonAutoAdjustHeight.Text = ResManager.LoadKDString("行高自适应", "002024030006904", SubSystemType.BOSCOMMON);
            this.radioButtonEveryPage.Text = ResManager.LoadKDString("每页出现", "002024030006916", SubSystemType.BOSCOMMON);
            this.chkHideBlankRow.Text = ResManager.LoadKDString("不打印空行", "002024030006910", SubSystemType.BOSCOMMON);
        }

        
    }
}
