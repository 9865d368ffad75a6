/*
 * A blank 355 by 377 user control, scaled by font, with no child controls and no behaviour beyond
 * standard setup and disposal.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.CommonFilter
{
	/// <summary>
	/// 通用过滤控件——自定义面板，用户添加这个面板到Panel中，可对父FilterGridControl中的过滤字段进行读写和展现
	/// </summary>
	public class CommonFilterCustomPanel : UserControl
	{
		private System.ComponentModel.IContainer components;

		public CommonFilterCustomPanel()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			// components is never assigned in this class, so it stays null and only the base
			// disposal runs.
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CommonFilterCustomPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CommonFilterCustomPanel";
			this.Size = new System.Drawing.Size(355, 378);
			this.ResumeLayout(false);

		}
	}
}
