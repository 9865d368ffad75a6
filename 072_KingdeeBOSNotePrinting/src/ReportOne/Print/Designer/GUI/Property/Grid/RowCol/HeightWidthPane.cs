/*
 * Provides a reusable width/height editor made of two numeric boxes and a read-only prompt. Each
 * box's Tag serves as a dirty flag: a user change sets it to true through the ValueChanged
 * handlers. The setters detach those handlers, so values filled in by code do not count as edits.
 * Callers are expected to call clearState, fill the values, and later ask
 * isWidthCtrlEdited/isHeightCtrlEdited before writing anything back.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.Resource;
// ReSharper disable DoNotCallOverridableMethodsInConstructor

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol
{
	public class HeightWidthPane : KDPanel
	{
        #region Desginer Generated Code
		/// <summary>
		/// Both boxes range from -1 (the decimal bits carry the sign flag) up to int.MaxValue. The
		/// callers use -1 to show that the selected elements have different values.
		/// </summary>
		private System.Windows.Forms.NumericUpDown nudHeight;
		private System.Windows.Forms.NumericUpDown nudWidth;
		private System.Windows.Forms.Label lblHeight;
		private System.Windows.Forms.Label lblWidth;
		private System.Windows.Forms.TextBox txtPrompt;
		private System.Windows.Forms.GroupBox gbWidth;


		public HeightWidthPane()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.gbWidth = new System.Windows.Forms.GroupBox();
			this.txtPrompt = new System.Windows.Forms.TextBox();
			this.nudHeight = new System.Windows.Forms.NumericUpDown();
			this.nudWidth = new System.Windows.Forms.NumericUpDown();
			this.lblHeight = new System.Windows.Forms.Label();
			this.lblWidth = new System.Windows.Forms.Label();
			this.gbWidth.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudWidth)).BeginInit();
			this.SuspendLayout();
			//			
			// gbWidth			
			//			
			this.gbWidth.Controls.Add(this.txtPrompt);
			this.gbWidth.Controls.Add(this.nudHeight);
			this.gbWidth.Controls.Add(this.nudWidth);
			this.gbWidth.Controls.Add(this.lblHeight);
			this.gbWidth.Controls.Add(this.lblWidth);
			this.gbWidth.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbWidth.Location = new System.Drawing.Point(0, 0);
			this.gbWidth.Name = "gbWidth";
			this.gbWidth.Size = new System.Drawing.Size(490,75);
			this.gbWidth.TabIndex = 0;
			this.gbWidth.TabStop = false;
			this.gbWidth.Text = ResManager.LoadKDString("宽度", "002024030006919", SubSystemType.BOSCOMMON);
			//			
			// txtPrompt			
			//			
			this.txtPrompt.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtPrompt.Location = new System.Drawing.Point(168,16);
			this.txtPrompt.Multiline = true;
			this.txtPrompt.Name = "txtPrompt";
			this.txtPrompt.ReadOnly = true;
			this.txtPrompt.Size = new System.Drawing.Size(305, 50);
			this.txtPrompt.TabIndex = 4;
			//			
			// nudHeight			
			//			
			this.nudHeight.Location = new System.Drawing.Point(62, 45);
			this.nudHeight.Maximum = new decimal(new int[] {int.MaxValue,0,0,0});
			this.nudHeight.Minimum = new decimal(new int[] {1, 0,0,int.MinValue});
			this.nudHeight.Name = "nudHeight";
			this.nudHeight.Size = new System.Drawing.Size(100, 21);
			this.nudHeight.TabIndex = 3;
			this.nudHeight.ValueChanged += new System.EventHandler(this.nudHeight_ValueChanged);
			//			
			// nudWidth			
			//			
			this.nudWidth.Location = new System.Drawing.Point(62, 17);
            this.nudWidth.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            this.nudWidth.Minimum = new decimal(new int[] {1,0,0,int.MinValue});
			this.nudWidth.Name = "nudWidth";
			this.nudWidth.Size = new System.Drawing.Size(100, 21);
			this.nudWidth.TabIndex = 2;
			this.nudWidth.ValueChanged += new System.EventHandler(this.nudWidth_ValueChanged);
			//			
			// lblHeight			
			//			
			this.lblHeight.AutoSize = true;
			this.lblHeight.Location = new System.Drawing.Point(15, 49);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new System.Drawing.Size(29, 12);
			this.lblHeight.TabIndex = 1;
			this.lblHeight.Text = ResManager.LoadKDString("高度", "002024030006922", SubSystemType.BOSCOMMON);
			//			
			// lblWidth			
			//			
			this.lblWidth.AutoSize = true;
			this.lblWidth.Location = new System.Drawing.Point(15, 21);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new System.Drawing.Size(29, 12);
			this.lblWidth.TabIndex = 0;
			this.lblWidth.Text = ResManager.LoadKDString("宽度", "002024030006919", SubSystemType.BOSCOMMON);
			//			
			// HeightWidthPane			
			//			
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.Controls.Add(this.gbWidth);
			this.Name = "HeightWidthPane";
			this.Size = new System.Drawing.Size(490, 75);
			this.gbWidth.ResumeLayout(false);
			this.gbWidth.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
       
		/// <summary>
		/// Resets both dirty flags so edits from a previous selection are not applied to the next
		/// one.
		/// </summary>
		public void clearState()
		{
			nudWidth.Tag = null;
			nudHeight.Tag = null;
		}

		public void setPromptText(string text)
		{
			this.txtPrompt.Text = text;
		}

		public void setWidthValue(int w)
		{
			// Unhooking the handler around the assignment keeps a programmatic value from setting
			// Tag to true.
			this.nudWidth.ValueChanged -= new System.EventHandler(this.nudWidth_ValueChanged);
			this.nudWidth.Value = w;
			this.nudWidth.ValueChanged += new System.EventHandler(this.nudWidth_ValueChanged);
		}

		public int getWidthValue()
		{
			// The value is converted through its string form. It always fits in an int because of
			// the box's bounds.
			return int.Parse(this.nudWidth.Value.ToString());
		}

		public void setHeightValue(int h)
		{
			this.nudHeight.ValueChanged -= new System.EventHandler(this.nudHeight_ValueChanged);
			this.nudHeight.Value = h;
			this.nudHeight.ValueChanged += new System.EventHandler(this.nudHeight_ValueChanged);
		}

		public int getHeightValue()
		{
			return int.Parse(this.nudHeight.Value.ToString());
		}

		public void setWidthCtrlEnabled(bool enabled)
		{
			this.nudWidth.Enabled = enabled;
		}

		public void setHeightCtrlEnabled(bool enabled)
		{
			this.nudHeight.Enabled = enabled;
		}
       
		public bool isWidthCtrlEdited()
		{
			bool result = false;
			// The flag is read back through ToString, so a Tag of true yields "True", which
			// TryParse accepts. A null or unparsable Tag counts as not edited.
			if (nudWidth.Tag != null && !string.IsNullOrEmpty(nudWidth.Tag.ToString()))
			{
				bool.TryParse(nudWidth.Tag.ToString(), out result);
			}
			return result;
		}

		public bool isHeightCtrlEdited()
		{
			bool result = false;
			if (nudHeight.Tag != null && !string.IsNullOrEmpty(nudHeight.Tag.ToString()))
			{
				bool.TryParse(nudHeight.Tag.ToString(), out result);
			}
			return result;
		}

		private void nudWidth_ValueChanged(object sender, System.EventArgs e)
		{
			this.nudWidth.Tag = true;
		}

		private void nudHeight_ValueChanged(object sender, System.EventArgs e)
		{
			this.nudHeight.Tag = true;
		}
    }
}
