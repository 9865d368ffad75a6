/*
 * Property panel for a picture element in the print designer, which loads the selected pictures'
 * settings into WinForms controls and writes edits back to them. The host first calls
 * PrepareSupplyValue, which stores the data manager, creates the bind tool once and lists
 * compatible data sources. It then calls PrepareCtrlValue, which shows the shared values of all
 * selected pictures and a blank state for mixed ones. updateElementValue copies the control state
 * back onto the picture. Font, color and alignment edits go to the shared _saModified style
 * object. Checkbox and radio handlers enable or disable related controls so only the relevant
 * options are editable.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.Resource;
using HorizontalAlignment = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
	/// <summary>
	/// Pane for Picture
	/// </summary>
	public class PanelPicture : AbstractPropertyPanel
	{
		/// <summary>
		/// Data manager from the workspace model, assigned in PrepareSupplyValue; the
		/// field-preparation wrappers and the bind tool both use it.
		/// </summary>
		private IR1DataManager dm = null;
		/// <summary>
		/// Size threshold in bytes (50 × 1024) above which choosing an image shows a warning; the
		/// file is still accepted.
		/// </summary>
		private const int fileLength = 51200;
		/// <summary>
		/// Set only when the user picks a file, and reset on every PrepareCtrlValue, so
		/// updateElementValue rewrites the image source only after an explicit choice.
		/// </summary>
		private bool isPicSourceEdited = false;
		/// <summary>
		/// Mixed style of the current selection, built in PrepareCtrlValue; the font, color and
		/// alignment handlers edit it, and updateElementValue applies it.
		/// </summary>
		private StyleAttributes _saModified = null;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.TextBox txb_ImagePath;
		private System.Windows.Forms.Button btn_SelectImage;
		private System.Windows.Forms.RadioButton rb_Custom;
		private System.Windows.Forms.ComboBox cb_Field;
		private System.Windows.Forms.ComboBox cb_DataSource;
		private System.Windows.Forms.Label lbl_Field;
		private System.Windows.Forms.Label lbl_DataSource;
		private System.Windows.Forms.RadioButton rb_Binding;
		private System.Windows.Forms.Label lbl_Zoom;
		private System.Windows.Forms.ComboBox cb_Zoom;

		private System.Windows.Forms.GroupBox gb_Data;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cmbBaseDataField;
		private System.Windows.Forms.FontDialog fontDialog;
		private System.Windows.Forms.Button btnFont;
		private System.Windows.Forms.Label lbFont;
		private System.Windows.Forms.TextBox txtFont;
		private System.Windows.Forms.Label lbAlignment;
		private System.Windows.Forms.ComboBox cmbAlignment;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.Label lbColor;
		private System.Windows.Forms.TextBox txtColor;
		private System.Windows.Forms.Button btnColor;
		private System.Windows.Forms.CheckBox ckbDrawPic;
		private System.Windows.Forms.Label lbPicText;
		private System.Windows.Forms.TextBox txtPicContent;
		private System.Windows.Forms.Label lbOpacity;
		private System.Windows.Forms.TrackBar tckbOpacity;
		/// <summary>
		/// Created lazily on the first PrepareSupplyValue and reused afterwards; it drives the data
		/// source, base data and field combos together.
		/// </summary>
		private IBindDataSourceTool bindTool;
		private System.Windows.Forms.CheckBox ckbLastActualPrint;
		private System.Windows.Forms.CheckBox ckbUsedWhiteBackground;

		/// <summary>
		/// Construct a picture pane
		/// </summary>
		public PanelPicture()
		{
			// InitControls fills combos that InitializeComponent creates, so it must run second.
			InitializeComponent();
			InitControls();
		}


		private void InitControls()
		{
			// The item order here is the index contract used by updateElementValue and
			// PrepareCtrlValue: 0 none, 1 scale, 2 original, 3 picture-size scale.
			cb_Zoom.Items.Add(ResManager.LoadKDString("原始大小", "002024030006997", SubSystemType.TEMPLET));
			cb_Zoom.Items.Add(ResManager.LoadKDString("按比例缩放", "002024030007000", SubSystemType.TEMPLET));
			cb_Zoom.Items.Add(ResManager.LoadKDString("原图导出", "002024030028653", SubSystemType.TEMPLET));
			cb_Zoom.Items.Add(ResManager.LoadKDString("按图片尺寸等比例缩放", "002024000005875", SubSystemType.TEMPLET));
			
			// This fires Cb_Zoom_SelectedValueChanged, which leaves the white-background option
			// disabled because index 0 is not 3.
			cb_Zoom.SelectedIndex = 0;

			gb_Data.Text = ResManager.LoadKDString("数据", "002024030007003", SubSystemType.TEMPLET);
			label1.Text = ResManager.LoadKDString("基础资料", "002024030006862", SubSystemType.TEMPLET);
			btn_SelectImage.Text = ResManager.LoadKDString("选择图片", "002024030007006", SubSystemType.TEMPLET);
			rb_Custom.Text = ResManager.LoadKDString("自定义", "002024030006475", SubSystemType.TEMPLET);
			lbl_Field.Text = ResManager.LoadKDString("字段", "002024030006856", SubSystemType.TEMPLET);
			lbl_DataSource.Text = ResManager.LoadKDString("数据源", "002024030006886", SubSystemType.TEMPLET);
			rb_Binding.Text = ResManager.LoadKDString("绑定", "002024030007009", SubSystemType.TEMPLET);
			lbl_Zoom.Text = ResManager.LoadKDString("缩放", "002024030007012", SubSystemType.TEMPLET);

			ckbDrawPic.Text = ResManager.LoadKDString("生成图片", "002024000006384", SubSystemType.TEMPLET);
			lbFont.Text = ResManager.LoadKDString("字体", "002024030007066", SubSystemType.TEMPLET);
			lbAlignment.Text = ResManager.LoadKDString("对齐方式", "002425030027219", SubSystemType.TEMPLET);
			lbColor.Text = ResManager.LoadKDString("前景色", "002024000006385", SubSystemType.TEMPLET);
			lbPicText.Text = ResManager.LoadKDString("图片内容", "002024000006386", SubSystemType.TEMPLET);
			lbOpacity.Text = ResManager.LoadKDString("透明度", "002024000006387", SubSystemType.TEMPLET);
			// Index 0, 1 and 2 map to left, center and right in cmbAlignment_SelectedIndexChanged
			// and PrepareCtrlValue, so the order must stay.
			cmbAlignment.Items.AddRange(new object[] {
			ResManager.LoadKDString("向左", "002024000006388", SubSystemType.TEMPLET),
			ResManager.LoadKDString("居中", "002024030007021", SubSystemType.TEMPLET),
			ResManager.LoadKDString("向右","002024000006389", SubSystemType.TEMPLET)});
		}

		private void InitializeComponent()
		{
			this.gb_Data = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbBaseDataField = new System.Windows.Forms.ComboBox();
			this.txb_ImagePath = new System.Windows.Forms.TextBox();
			this.btn_SelectImage = new System.Windows.Forms.Button();
			this.rb_Custom = new System.Windows.Forms.RadioButton();
			this.cb_Field = new System.Windows.Forms.ComboBox();
			this.cb_DataSource = new System.Windows.Forms.ComboBox();
			this.lbl_Field = new System.Windows.Forms.Label();
			this.lbl_DataSource = new System.Windows.Forms.Label();
			this.rb_Binding = new System.Windows.Forms.RadioButton();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.lbl_Zoom = new System.Windows.Forms.Label();
			this.cb_Zoom = new System.Windows.Forms.ComboBox();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.btnFont = new System.Windows.Forms.Button();
			this.lbFont = new System.Windows.Forms.Label();
			this.txtFont = new System.Windows.Forms.TextBox();
			this.lbAlignment = new System.Windows.Forms.Label();
			this.cmbAlignment = new System.Windows.Forms.ComboBox();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.lbColor = new System.Windows.Forms.Label();
			this.txtColor = new System.Windows.Forms.TextBox();
			this.btnColor = new System.Windows.Forms.Button();
			this.ckbDrawPic = new System.Windows.Forms.CheckBox();
			this.lbPicText = new System.Windows.Forms.Label();
			this.txtPicContent = new System.Windows.Forms.TextBox();
			this.lbOpacity = new System.Windows.Forms.Label();
			this.tckbOpacity = new System.Windows.Forms.TrackBar();
			this.ckbLastActualPrint = new System.Windows.Forms.CheckBox();
			this.ckbUsedWhiteBackground = new System.Windows.Forms.CheckBox();
			this.gb_Data.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tckbOpacity)).BeginInit();
			this.SuspendLayout();
			// 
			// gb_Data
			// 
			this.gb_Data.Controls.Add(this.label1);
			this.gb_Data.Controls.Add(this.cmbBaseDataField);
			this.gb_Data.Controls.Add(this.txb_ImagePath);
			this.gb_Data.Controls.Add(this.btn_SelectImage);
			this.gb_Data.Controls.Add(this.rb_Custom);
			this.gb_Data.Controls.Add(this.cb_Field);
			this.gb_Data.Controls.Add(this.cb_DataSource);
			this.gb_Data.Controls.Add(this.lbl_Field);
			this.gb_Data.Controls.Add(this.lbl_DataSource);
			this.gb_Data.Controls.Add(this.rb_Binding);
			this.gb_Data.Dock = System.Windows.Forms.DockStyle.Top;
			this.gb_Data.Location = new System.Drawing.Point(0, 0);
			this.gb_Data.Name = "gb_Data";
			this.gb_Data.Size = new System.Drawing.Size(700, 226);
			this.gb_Data.TabIndex = 0;
			this.gb_Data.TabStop = false;
			this.gb_Data.Text = ResManager.LoadKDString("数据", "002024030007003", SubSystemType.TEMPLET);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(36, 84);
			this.label1.Name = "label1";
			this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.label1.Size = new System.Drawing.Size(55, 14);
			this.label1.TabIndex = 9;
			this.label1.Text = ResManager.LoadKDString("基础资料", "002024030006862", SubSystemType.TEMPLET);
            // 
            // cmbBaseDataField
            // 
            this.cmbBaseDataField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBaseDataField.Enabled = false;
			this.cmbBaseDataField.FormattingEnabled = true;
			this.cmbBaseDataField.Location = new System.Drawing.Point(147, 80);
			this.cmbBaseDataField.Name = "cmbBaseDataField";
			this.cmbBaseDataField.Size = new System.Drawing.Size(373, 22);
			this.cmbBaseDataField.TabIndex = 8;
            // 
            // txb_ImagePath
            // 
            this.txb_ImagePath.Location = new System.Drawing.Point(166, 174);
			this.txb_ImagePath.Name = "txb_ImagePath";
			this.txb_ImagePath.ReadOnly = true;
			this.txb_ImagePath.Size = new System.Drawing.Size(354, 22);
			this.txb_ImagePath.TabIndex = 7;
            // 
            // btn_SelectImage
            // 
            this.btn_SelectImage.Location = new System.Drawing.Point(36, 174);
			this.btn_SelectImage.Name = "btn_SelectImage";
			this.btn_SelectImage.Size = new System.Drawing.Size(122, 27);
			this.btn_SelectImage.TabIndex = 6;
			this.btn_SelectImage.Text = ResManager.LoadKDString("选择图片", "002024030007006", SubSystemType.TEMPLET);
			this.btn_SelectImage.UseVisualStyleBackColor = true;
			this.btn_SelectImage.Click += new System.EventHandler(this.btn_SelectImage_Click);
            // 
            // rb_Custom
            // 
            this.rb_Custom.AutoSize = true;
			this.rb_Custom.Checked = true;
			this.rb_Custom.Location = new System.Drawing.Point(19, 148);
			this.rb_Custom.Name = "rb_Custom";
			this.rb_Custom.Size = new System.Drawing.Size(61, 18);
			this.rb_Custom.TabIndex = 5;
			this.rb_Custom.TabStop = true;
			this.rb_Custom.Text = ResManager.LoadKDString("自定义", "002024030006475", SubSystemType.TEMPLET);
			this.rb_Custom.UseVisualStyleBackColor = true;
			this.rb_Custom.CheckedChanged += new System.EventHandler(this.rb_Custom_CheckedChanged);
            // 
            // cb_Field
            // 
            this.cb_Field.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_Field.Enabled = false;
			this.cb_Field.FormattingEnabled = true;
			this.cb_Field.Location = new System.Drawing.Point(147, 112);
			this.cb_Field.Name = "cb_Field";
			this.cb_Field.Size = new System.Drawing.Size(373, 22);
			this.cb_Field.TabIndex = 4;
            // 
            // cb_DataSource
            // 
            this.cb_DataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_DataSource.Enabled = false;
			this.cb_DataSource.FormattingEnabled = true;
			this.cb_DataSource.Location = new System.Drawing.Point(147, 50);
			this.cb_DataSource.Name = "cb_DataSource";
			this.cb_DataSource.Size = new System.Drawing.Size(373, 22);
			this.cb_DataSource.TabIndex = 3;
            // 
            // lbl_Field
            // 
            this.lbl_Field.AutoSize = true;
			this.lbl_Field.Location = new System.Drawing.Point(64, 115);
			this.lbl_Field.Name = "lbl_Field";
			this.lbl_Field.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.lbl_Field.Size = new System.Drawing.Size(31, 14);
			this.lbl_Field.TabIndex = 2;
			this.lbl_Field.Text = ResManager.LoadKDString("字段", "002024030006856", SubSystemType.TEMPLET);
            // 
            // lbl_DataSource
            // 
            this.lbl_DataSource.AutoSize = true;
			this.lbl_DataSource.Location = new System.Drawing.Point(50, 54);
			this.lbl_DataSource.Name = "lbl_DataSource";
			this.lbl_DataSource.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.lbl_DataSource.Size = new System.Drawing.Size(43, 14);
			this.lbl_DataSource.TabIndex = 1;
			this.lbl_DataSource.Text = ResManager.LoadKDString("数据源", "002024030006886", SubSystemType.TEMPLET);
            // 
            // rb_Binding
            // 
            this.rb_Binding.AutoSize = true;
			this.rb_Binding.Location = new System.Drawing.Point(19, 23);
			this.rb_Binding.Name = "rb_Binding";
			this.rb_Binding.Size = new System.Drawing.Size(49, 18);
			this.rb_Binding.TabIndex = 0;
			this.rb_Binding.Text = ResManager.LoadKDString("绑定", "002024030007009", SubSystemType.TEMPLET);
			this.rb_Binding.UseVisualStyleBackColor = true;
			this.rb_Binding.CheckedChanged += new System.EventHandler(this.rb_Binding_CheckedChanged);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
			this.openFileDialog1.RestoreDirectory = true;
            // 
            // lbl_Zoom
            // 
            this.lbl_Zoom.AutoSize = true;
			this.lbl_Zoom.Location = new System.Drawing.Point(36, 237);
			this.lbl_Zoom.Name = "lbl_Zoom";
			this.lbl_Zoom.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.lbl_Zoom.Size = new System.Drawing.Size(31, 14);
			this.lbl_Zoom.TabIndex = 1;
			this.lbl_Zoom.Text = ResManager.LoadKDString("缩放", "002024030007012", SubSystemType.TEMPLET);
            // 
            // cb_Zoom
            // 
            this.cb_Zoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_Zoom.FormattingEnabled = true;
			this.cb_Zoom.Location = new System.Drawing.Point(84, 233);
			this.cb_Zoom.Name = "cb_Zoom";
			this.cb_Zoom.Size = new System.Drawing.Size(436, 22);
			this.cb_Zoom.TabIndex = 2;
			this.cb_Zoom.SelectedValueChanged += new System.EventHandler(this.Cb_Zoom_SelectedValueChanged);
            // 
            // fontDialog
            // 
            this.fontDialog.Color = System.Drawing.SystemColors.ControlText;
            // 
            // btnFont
            // 
            this.btnFont.Location = new System.Drawing.Point(267, 315);
			this.btnFont.Name = "btnFont";
			this.btnFont.Size = new System.Drawing.Size(50, 23);
			this.btnFont.TabIndex = 3;
			this.btnFont.Text = "...";
			this.btnFont.UseVisualStyleBackColor = true;
			this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // lbFont
            // 
            this.lbFont.AutoSize = true;
			this.lbFont.Location = new System.Drawing.Point(40, 320);
			this.lbFont.Name = "lbFont";
			this.lbFont.Size = new System.Drawing.Size(31, 14);
			this.lbFont.TabIndex = 4;
			this.lbFont.Text = ResManager.LoadKDString("字体", "002024030007066", SubSystemType.TEMPLET);
            // 
            // txtFont
            // 
            this.txtFont.Location = new System.Drawing.Point(130, 317);
			this.txtFont.Name = "txtFont";
			this.txtFont.Size = new System.Drawing.Size(131, 22);
			this.txtFont.TabIndex = 5;
            // 
            // lbAlignment
            // 
            this.lbAlignment.AutoSize = true;
			this.lbAlignment.Location = new System.Drawing.Point(330, 319);
			this.lbAlignment.Name = "lbAlignment";
			this.lbAlignment.Size = new System.Drawing.Size(55, 14);
			this.lbAlignment.TabIndex = 6;
			this.lbAlignment.Text = ResManager.LoadKDString("对齐方式", "002425030027219", SubSystemType.TEMPLET);
            // 
            // cmbAlignment
            // 
            this.cmbAlignment.FormattingEnabled = true;
			this.cmbAlignment.Location = new System.Drawing.Point(444, 315);
			this.cmbAlignment.Name = "cmbAlignment";
			this.cmbAlignment.Size = new System.Drawing.Size(76, 22);
			this.cmbAlignment.TabIndex = 7;
			this.cmbAlignment.SelectedIndexChanged += new System.EventHandler(this.cmbAlignment_SelectedIndexChanged);
            // 
            // lbColor
            // 
            this.lbColor.AutoSize = true;
			this.lbColor.Location = new System.Drawing.Point(21, 349);
			this.lbColor.Name = "lbColor";
			this.lbColor.Size = new System.Drawing.Size(43, 14);
			this.lbColor.TabIndex = 8;
			this.lbColor.Text = ResManager.LoadKDString("前景色", "002024000006385", SubSystemType.TEMPLET);
            // 
            // txtColor
            // 
            this.txtColor.Location = new System.Drawing.Point(130, 346);
			this.txtColor.Name = "txtColor";
			this.txtColor.Size = new System.Drawing.Size(131, 22);
			this.txtColor.TabIndex = 9;
            // 
            // btnColor
            // 
            this.btnColor.Location = new System.Drawing.Point(267, 346);
			this.btnColor.Name = "btnColor";
			this.btnColor.Size = new System.Drawing.Size(50, 23);
			this.btnColor.TabIndex = 10;
			this.btnColor.Text = "...";
			this.btnColor.UseVisualStyleBackColor = true;
			this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // ckbDrawPic
            // 
            this.ckbDrawPic.AutoSize = true;
			this.ckbDrawPic.Location = new System.Drawing.Point(82, 263);
			this.ckbDrawPic.Name = "ckbDrawPic";
			this.ckbDrawPic.Size = new System.Drawing.Size(74, 18);
			this.ckbDrawPic.TabIndex = 11;
			this.ckbDrawPic.Text = ResManager.LoadKDString("生成图片", "002024000006384", SubSystemType.TEMPLET);
			this.ckbDrawPic.UseVisualStyleBackColor = true;
			this.ckbDrawPic.CheckedChanged += new System.EventHandler(this.ckbDrawPic_CheckedChanged);
            // 
            // lbPicText
            // 
            this.lbPicText.AutoSize = true;
			this.lbPicText.Location = new System.Drawing.Point(24, 292);
			this.lbPicText.Name = "lbPicText";
			this.lbPicText.Size = new System.Drawing.Size(55, 14);
			this.lbPicText.TabIndex = 12;
			this.lbPicText.Text = ResManager.LoadKDString("图片内容", "002024000006386", SubSystemType.TEMPLET);
            // 
            // txtPicContent
            // 
            this.txtPicContent.Location = new System.Drawing.Point(130, 287);
			this.txtPicContent.Name = "txtPicContent";
			this.txtPicContent.Size = new System.Drawing.Size(390, 22);
			this.txtPicContent.TabIndex = 13;
            // 
            // lbOpacity
            // 
            this.lbOpacity.AutoSize = true;
			this.lbOpacity.Location = new System.Drawing.Point(330, 350);
			this.lbOpacity.Name = "lbOpacity";
			this.lbOpacity.Size = new System.Drawing.Size(43, 14);
			this.lbOpacity.TabIndex = 14;
			this.lbOpacity.Text = ResManager.LoadKDString("透明度", "002024000006387", SubSystemType.TEMPLET);
            // 
            // tckbOpacity
            // 
            this.tckbOpacity.Location = new System.Drawing.Point(416, 343);
			this.tckbOpacity.Name = "tckbOpacity";
			this.tckbOpacity.Size = new System.Drawing.Size(113, 45);
			this.tckbOpacity.TabIndex = 15;
            // 
            // ckbLastActualPrint
            // 
            this.ckbLastActualPrint.AutoSize = true;
			this.ckbLastActualPrint.Location = new System.Drawing.Point(220, 263);
			this.ckbLastActualPrint.Name = "ckbLastActualPrint";
			this.ckbLastActualPrint.Size = new System.Drawing.Size(98, 18);
			this.ckbLastActualPrint.TabIndex = 16;
			this.ckbLastActualPrint.Text = ResManager.LoadKDString("图片最后导出", "002024000004444", SubSystemType.TEMPLET);
			this.ckbLastActualPrint.UseVisualStyleBackColor = true;
            // 
            // ckbUsedWhiteBackground
            // 
            this.ckbUsedWhiteBackground.AutoSize = true;
			this.ckbUsedWhiteBackground.Location = new System.Drawing.Point(380, 263);
			this.ckbUsedWhiteBackground.Name = "ckbUsedWhiteBackground";
			this.ckbUsedWhiteBackground.Size = new System.Drawing.Size(98, 18);
			this.ckbUsedWhiteBackground.TabIndex = 17;
			this.ckbUsedWhiteBackground.Text = ResManager.LoadKDString("白底图片去黑边", "002024000005224", SubSystemType.TEMPLET);
			this.ckbUsedWhiteBackground.UseVisualStyleBackColor = true;
			this.ckbUsedWhiteBackground.Enabled = false;
			// 
			// PanelPicture
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			this.Controls.Add(this.tckbOpacity);
			this.Controls.Add(this.lbOpacity);
			this.Controls.Add(this.txtPicContent);
			this.Controls.Add(this.lbPicText);
			this.Controls.Add(this.ckbDrawPic);
			this.Controls.Add(this.btnColor);
			this.Controls.Add(this.txtColor);
			this.Controls.Add(this.lbColor);
			this.Controls.Add(this.cmbAlignment);
			this.Controls.Add(this.lbAlignment);
			this.Controls.Add(this.txtFont);
			this.Controls.Add(this.lbFont);
			this.Controls.Add(this.btnFont);
			this.Controls.Add(this.cb_Zoom);
			this.Controls.Add(this.lbl_Zoom);
			this.Controls.Add(this.ckbLastActualPrint);
			this.Controls.Add(this.ckbUsedWhiteBackground);
			this.Controls.Add(this.gb_Data);
			this.Name = "PanelPicture";
			this.gb_Data.ResumeLayout(false);
			this.gb_Data.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.tckbOpacity)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// These three wrappers pass this panel's combos and dm to the base-class helpers; dm stays
		/// null until PrepareSupplyValue has run.
		/// </summary>
		private void PrepareFieldSupplyValue(string dsName)
		{
			PrepareFieldSupplyValue(cmbBaseDataField, cb_Field, dm, dsName);
		}

		private void PrapareFieldsByBaseData(Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field field, string dsName)
		{
			PrepareFieldsByBaseData(cb_Field, dm, field, dsName);
		}

		private void PrapareFieldsByActivity(Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field field, string dsName)
		{
			PrepareFieldsByActivity(cb_Field, dm, field, dsName);
		}

		/// <summary>
		/// Get the property pane's title, used for title of property pane
		/// </summary>
		public override string GetTitle()
		{
			return ResManager.LoadKDString("图片", "002024030006742", SubSystemType.TEMPLET);
		}

		/// <summary>
		/// Get the property pane it self
		/// </summary>
		public override Kingdee.BOS.NotePrinting.Ctrl.Common.KDPanel GetPanel()
		{
			return this;
		}

		protected override void updateElementValue(ElementPath elePath)
		{
			// Writes the panel state back onto the picture; the cast assumes the path ends in a
			// PictureObject.
			PictureObject pic = (PictureObject) elePath.getLastPathComponent();
			// if the structure type is bind data
			if (this.rb_Binding.Checked)
			{
				// With no data source selected, the picture keeps its previous data source name,
				// while the field below is always overwritten, with null when nothing is selected.
				if(this.cb_DataSource.SelectedIndex >= 0)
				{
					DataExtend ds = (DataExtend) this.cb_DataSource.SelectedItem;
					pic.GetDataSource().SetDs(ds.Name);
				}

				// data field
				if (this.cb_Field.SelectedIndex >= 0)
				{
					pic.GetBindField().SetField((Field)this.cb_Field.SelectedItem);
				}
				else
				{
					pic.GetBindField().SetField(null);
				}
			}

			// if the structure type is custom
			if (this.rb_Custom.Checked)
			{
				// Only source text changed, then update layout, 
				// support undo/redo by change pic's imageExp attribute
				if (isPicSourceEdited)
				{
					if (string.Compare(pic.getImageExpression(),  txb_ImagePath.Text, StringComparison.OrdinalIgnoreCase) != 0)
					{
						pic.setImageExpression(this.txb_ImagePath.Text);
					}
					// Choosing a custom file drops any earlier binding, so the picture cannot
					// carry both a file and a bound field.
					pic.GetDataSource().SetDs(null);
					pic.GetBindField().SetField(null);
				}

				//表示是绘制图片
				if (ckbDrawPic.Checked)
				{
					// Drawing mode also clears the binding, even when no new file was chosen.
					pic.GetDataSource().SetDs(null);
					pic.GetBindField().SetField(null);
				}

			}
			// Index -1 means the selection had mixed zoom values; in that case each picture keeps
			// its own scale.
			if (this.cb_Zoom.SelectedIndex >= 0)
			{
				Zoom zoom = Zoom.ZOOM_NONE;
				if (this.cb_Zoom.SelectedIndex == 0)
				{
					zoom = Zoom.ZOOM_NONE;
				}
				else if (this.cb_Zoom.SelectedIndex == 1)
				{
					zoom = Zoom.ZOOM_SCALE;
				}
				else if (this.cb_Zoom.SelectedIndex == 2)
				{
					zoom = Zoom.ZOOM_ORIGINAL;
				}
				else if (this.cb_Zoom.SelectedIndex == 3)
				{
					zoom = Zoom.ZOOM_PICSCALE;
				}

				pic.setScale(Convert.ToInt32(zoom));
			}
			pic.UsedWhiteBackground = this.ckbUsedWhiteBackground.Checked;
			pic.IsDrawPic = ckbDrawPic.Checked;
			// Track bar position is stored as a fraction of its maximum; for example, Value 7 with
			// Maximum 10 gives 0.7.
			pic.PicOpacity = Convert.ToSingle(tckbOpacity.Value) / Convert.ToSingle(tckbOpacity.Maximum);
			// txtFont is empty until PrepareCtrlValue or btnFont_Click fills it, so pictures shown
			// with a mixed draw setting get no style write.
			if (!String.IsNullOrEmpty(txtFont.Text))
			{
				IElement element = (IElement)elePath.getLastPathComponent();
				StyleAttributes sa = element.GetNotNullSA();
				// PrepareCtrlValue cleared the dirty flags of _saModified, so replaceDirty
				// receives only what the font, color and alignment handlers changed afterwards.
				sa.replaceDirty(_saModified);
				element.SetStyleAttribute(sa);
			}

			// Content text is saved only in custom mode; rb_Binding_CheckedChanged empties the box
			// when binding is chosen.
			if (this.rb_Custom.Checked)
			{
				pic.PicContent = txtPicContent.Text;
			}
			pic.LastActualPrint = ckbLastActualPrint.Checked;

		}

		/// <summary>
		/// Update value of panel's controll use objects from designer workspace
		/// </summary>
		/// <param name="core">IR1Workspace object</param>
		/// <param name="eles">Draging objects of designer workspace</param>
		public override void PrepareSupplyValue(PageContainer core, ElementPath[] eles)
		{
			// Must run before PrepareCtrlValue, which uses both dm and bindTool set here; eles
			// must contain at least one element.
			dm = core.GetModel().DataManager;

			if (this.bindTool == null)
			{
				bindTool = BindDataSourceToolFactory.CreateInstance(this.cb_DataSource,
					this.cmbBaseDataField, this.cb_Field, this);
			}
			bindTool.SetCancelEventHandler(true);
			// Compatibility is tested against the first selected picture's data source only.
			PictureObject pic = (PictureObject) eles[0].getLastPathComponent();
			IBindDataSource dataSource = pic.GetDataSource();
			cb_DataSource.Items.Clear();

			DataExtend[] dataExtends = dm.GetDataExtends();
			for (int i = 0; i < dataExtends.Length; i++)
			{
				DataExtend de = dataExtends[i];
				object ds = dm.GetObject(de.Name);
				// A data extend is listed only if its object exists and the data source accepts
				// its runtime type name; others are left out of the combo.
				if (ds != null && dataSource.IsTypeSupport(ds.GetType().Name))
				{
					this.cb_DataSource.Items.Add(de);
				}
			}
			// No source starts selected; PrepareCtrlValue then selects one through
			// bindTool.SetBindValue.
			this.cb_DataSource.SelectedIndex = -1;
		}
        /// <summary>
        /// Show right values in panel controlls by objects from designer workspace
        /// </summary>
        /// <param name="eps">Selected objects</param>
        public override void PrepareCtrlValue(ElementPath[] eps)
		{
			// Merges the style of every selected element, and clearing dirty flags marks this as
			// the unedited baseline.
			_saModified = mixFullSa(eps);
			_saModified.clearDirtyFlag();

			isPicSourceEdited = false;
			this.txb_ImagePath.Text = "";

			// display the mix value of all selected objects in the workarea
			PictureObject pic = (PictureObject) eps[0].getLastPathComponent();
			// The first picture is the reference; the loop below marks each property that differs
			// in any other picture as mixed.
			bool lastBind = pic.isBindData();
			string lastDs = pic.GetDataSource().GetDs();
			Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field lastField = pic.GetBindField().GetField();
			Zoom lastzoom = (Zoom)pic.getScale();
			bool lastIsDrawPic = pic.IsDrawPic;
			float lastOpacity = pic.PicOpacity;

			bool isBindChanged = false;
			bool isDataSourceChanged = false;
			bool isFieldChanged = false;
			bool isZoomChanged = false;
			bool isPicDrawChanged = false;

			// Each flag is set at most once; for example, with three pictures scaled 1, 1 and 2,
			// isZoomChanged becomes true at the third.
			for (int i = 0; i < eps.Length; i++)
			{
				pic = (PictureObject) eps[i].getLastPathComponent();
				if ((!isBindChanged) && (lastBind != pic.isBindData()))
				{
					isBindChanged = true;
				}
				if ((!isDataSourceChanged) && (string.Compare(lastDs, pic.GetDataSource().GetDs(), StringComparison.OrdinalIgnoreCase) != 0))
				{
					isDataSourceChanged = true;
				}
				if ((!isFieldChanged) && (!Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field.Equals(lastField, pic.GetBindField().GetField())))
				{
					isFieldChanged = true;
				}
				if ((!isZoomChanged) && (lastzoom != (Zoom)pic.getScale()))
				{
					isZoomChanged = true;
				}
				if ((!isPicDrawChanged) && (lastIsDrawPic != pic.IsDrawPic))
				{
					isPicDrawChanged = true;
				}
			}
			if (isBindChanged)
			{
				rb_Binding.Checked = false;
				rb_Custom.Checked = false;
			}
			else
			{
				rb_Binding.Checked = lastBind;
				rb_Custom.Checked = !lastBind;
			}

			// The field counts as unknown whenever the bind mode or data source is mixed, because
			// a field only makes sense within a single source.
			bindTool.SetBindValue(dm, (isBindChanged || isDataSourceChanged) ? null : lastDs,
				(isBindChanged || isDataSourceChanged || isFieldChanged) ? null : lastField);

			if (isZoomChanged)
			{
				this.cb_Zoom.SelectedIndex = -1;
			}
			else
			{
				int zoomIndex = -1;
				if (lastzoom == Zoom.ZOOM_NONE)
				{
					zoomIndex = 0;
				}
				else if (lastzoom == Zoom.ZOOM_SCALE)
				{
					zoomIndex = 1;
				}
				else if (lastzoom == Zoom.ZOOM_ORIGINAL)
				{
					zoomIndex = 2;
				}
				else if (lastzoom == Zoom.ZOOM_PICSCALE)
				{
					zoomIndex = 3;
				}
				// Setting the index fires Cb_Zoom_SelectedValueChanged, which may uncheck the
				// white-background box, so the next two lines set it again afterwards.
				this.cb_Zoom.SelectedIndex = zoomIndex;
			}
			ckbUsedWhiteBackground.Enabled = (cb_Zoom.SelectedIndex == 3);
			// After the loop, pic is the last selected picture, so this and LastActualPrint below
			// reflect that picture alone.
			ckbUsedWhiteBackground.Checked = pic.UsedWhiteBackground;

			if (isPicDrawChanged)
			{
				this.ckbDrawPic.Checked = false;
			}
			else
			{
				ckbDrawPic.Checked = pic.IsDrawPic;
				// Reverse of the write in updateElementValue, clamped to Maximum; for example, 1.3
				// × 10 gives 13, which is shown as 10.
				int value = Convert.ToInt32(pic.PicOpacity * tckbOpacity.Maximum);
				tckbOpacity.Value = value > tckbOpacity.Maximum ? tckbOpacity.Maximum : value;
				txtFont.Text = makeFontString(_saModified);
				txtColor.BackColor = _saModified.getFontColor();

				HorizontalAlignment alignValue = _saModified.getHorizontalAlign();
				int selectIndex = 0;
				// Any other alignment, such as NORMAL, falls back to index 0 (left).
				if (alignValue == HorizontalAlignment.LEFT) selectIndex = 0; else if (alignValue == HorizontalAlignment.CENTER) selectIndex = 1; else if (alignValue == HorizontalAlignment.RIGHT) selectIndex = 2;
				cmbAlignment.SelectedIndex = selectIndex;
				txtPicContent.Text = pic.PicContent;

			}

			this.ckbLastActualPrint.Checked = pic.LastActualPrint;

		}

		/// <summary>
		/// Together with rb_Custom_CheckedChanged, this keeps one mode selected: clearing binding
		/// checks custom, and clearing custom checks binding.
		/// </summary>
		private void rb_Binding_CheckedChanged(object sender, EventArgs e)
		{
			if (!rb_Binding.Checked)
			{
				rb_Custom.Checked = true;
			}
			cb_DataSource.Enabled = rb_Binding.Checked;
			cb_Field.Enabled = rb_Binding.Checked;
			cmbBaseDataField.Enabled = rb_Binding.Checked;
			txtPicContent.Enabled = !rb_Binding.Checked;
			if (rb_Binding.Checked) txtPicContent.Text = String.Empty;
		}

		private void rb_Custom_CheckedChanged(object sender, EventArgs e)
		{
			if (!rb_Custom.Checked)
			{
				rb_Binding.Checked = true;
			}
			btn_SelectImage.Enabled = rb_Custom.Checked;
			// Content is editable only in custom mode with drawing turned on;
			// ckbDrawPic_CheckedChanged applies the same rule.
			txtPicContent.Enabled = ckbDrawPic.Checked && rb_Custom.Checked;
		}

		private void btn_SelectImage_Click(object sender, EventArgs e)
		{
			this.openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonPictures);
			this.openFileDialog1.RestoreDirectory = true;
			this.openFileDialog1.FileName = "";
			// The filter limits the dialog to jpg, bmp, gif and png files.
			openFileDialog1.Filter = @"Image File(*.jpg;*.bmp;*.gif;*.png) |*.jpg;*.bmp;*.gif;*.png";
			DialogResult result = this.openFileDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{
				String resourceFile = this.openFileDialog1.FileName;
				FileInfo f = new FileInfo(resourceFile);
				// Oversized files only trigger an advisory message; the path is still stored
				// below.
				if (f.Length > fileLength)
                {
                    KDMessageBox.Show(ResManager.LoadKDString("图片大于50KB,建议使用小于50KB的图片", "002024030007015", SubSystemType.TEMPLET));
				}
				this.txb_ImagePath.Text = resourceFile;
				isPicSourceEdited = true;
			}
		}

		private void cb_DataSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			Object obj = cb_DataSource.SelectedItem;
			String dsName = null;
			// A null or non-DataExtend selection passes a null name to the field preparation.
			if (obj is DataExtend)
			{
				dsName = ((DataExtend)obj).Name;
			}
			PrepareFieldSupplyValue(dsName);
		}

		private void cmbDaseData_SelectedIndexChanged(object sender, EventArgs e)
		{
            object baseDataItem = cmbBaseDataField.SelectedItem;
            object obj = cb_DataSource.SelectedItem;
            Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field field1 = baseDataItem as Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field;
            Kingdee.BOS.NotePrinting.ReportOne.Common.Data.DataExtend dsName = obj as Kingdee.BOS.NotePrinting.ReportOne.Common.Data.DataExtend;
            // Both a base data field and a data source must be selected; otherwise nothing is
            // refreshed.
            if (field1 == null || dsName == null)
                return;
            // Data source names containing "workflow." take the activity field list; all others
            // take the base data field list.
            if (dsName.Name.Contains("workflow."))
            {
                PrapareFieldsByActivity(field1, dsName.Name);
            }
            else
            {
                PrapareFieldsByBaseData(field1, dsName.Name);
            }
        }

		/// <summary>
		/// Only the picture-size scaling mode (index 3) allows the white-background option; other
		/// modes disable and uncheck it so it is not saved.
		/// </summary>
		private void Cb_Zoom_SelectedValueChanged(object sender, EventArgs e)
		{
			if (cb_Zoom.SelectedIndex == 3)
			{
				ckbUsedWhiteBackground.Enabled = true;
			}
			else
			{
				ckbUsedWhiteBackground.Enabled = false;
				ckbUsedWhiteBackground.Checked = false;
			}
		}

		private void btnFont_Click(object sender, EventArgs e)
		{
			// Each font part falls back to a default (the resource font name, 9 pt, regular) when
			// the selection has mixed values for it.
			if (_saModified == null) return;
			string fname = ResManager.LoadKDString("宋体", "002024030006604", SubSystemType.TEMPLET);
			if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_NAME))
			{
				fname = _saModified.getFontName();
			}
			float fszie = 9;
			if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_SIZE))
			{
				fszie = _saModified.getFontSize();
			}
			bool isBold = false;
			if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_BOLD))
			{
				isBold = _saModified.isBold();
			}
			bool isItalic = false;
			if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_ITALIC))
			{
				isItalic = _saModified.isItalic();
			}

			bool isUnderline = false;
			if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_UNDERLINE))
			{
				isUnderline = _saModified.isUnderline();
			}

			bool isStrikeThrough = false;
			if (!_saModified.isUnsureValue(ShareStyleAttributes.FONT_STRIKETHROUGH))
			{
				isStrikeThrough = _saModified.isStrikeThrough();
			}

			FontStyle style = FontStyle.Regular;
			// Bold is assigned rather than OR-ed, but it is first, so it just replaces Regular,
			// which is zero.
			if (isBold) style = FontStyle.Bold;
			if (isItalic) style |= FontStyle.Italic;
			if (isUnderline) style |= FontStyle.Underline;
			if (isStrikeThrough) style |= FontStyle.Strikeout;

			this.fontDialog.Font = new Font(fname, fszie, style);
			if (this.fontDialog.ShowDialog() == DialogResult.OK)
			{
				// Only _saModified changes here; the picture itself is updated later by
				// updateElementValue.
				_saModified.setFont(this.fontDialog.Font);
				this.txtFont.Text = makeFontString(_saModified);
			}
		}

		private void btnColor_Click(object sender, EventArgs e)
		{
			if (this.colorDialog.ShowDialog() == DialogResult.OK)
			{
				Color c = this.colorDialog.Color;
				_saModified.setFontColor(c);
				this.txtColor.BackColor = c;
			}
		}

		/// <summary>
		/// Builds the text shown in txtFont: name, rounded size and optional bold and italic tags,
		/// with placeholders for mixed name or size; for example, size 10.5 rounds away from zero
		/// to "11pt".
		/// </summary>
		private string makeFontString(StyleAttributes sa)
		{
			StringBuilder sb = new StringBuilder();
			if (sa.isUnsureValue(ShareStyleAttributes.FONT_NAME))
			{
				sb.Append(ResManager.LoadKDString("不确定的字体", "002024030007033", SubSystemType.TEMPLET));
			}
			else
			{
				sb.Append(sa.getFontName());
			}
			sb.Append(" ");
			if (sa.isUnsureValue(ShareStyleAttributes.FONT_SIZE))
			{
				sb.Append(ResManager.LoadKDString("不确定的字号", "002024030007036", SubSystemType.TEMPLET));
			}
			else
			{
				sb.Append(Math.Round((double)sa.getFontSize(), MidpointRounding.AwayFromZero).ToString());
				sb.Append("pt");
			}
			if (!sa.isUnsureValue(ShareStyleAttributes.FONT_BOLD) && sa.isBold())
			{
				sb.Append("  ");
				sb.Append(ResManager.LoadKDString("加粗", "002024030007039", SubSystemType.TEMPLET));
			}
			if (!sa.isUnsureValue(ShareStyleAttributes.FONT_ITALIC) && sa.isItalic())
			{
				sb.Append("  ");
				sb.Append(ResManager.LoadKDString("倾斜", "002024030007042", SubSystemType.TEMPLET));
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Collects each element's style, using the composite report's mixed sub-element style when
		/// the root is composite, and skips nulls. It then mixes them, fills gaps from the default
		/// style and returns a fresh StyleAttributes.
		/// </summary>
		public static StyleAttributes mixFullSa(ElementPath[] eps)
		{
			ArrayList list = new ArrayList();
			for (int i = 0; i < eps.Length; i++)
			{
				IReportObject report = (IReportObject)eps[i].getRootPathComponent();
				IElement element = (IElement)eps[i].getLastPathComponent();
				StyleAttributes sa = null;
				if (report is ICompositeObject)
				{
					sa = ((ICompositeObject)report).mixSubElementStyle(element);
				}
				else
				{
					sa = element.GetStyleAttribute();
				}

				if (sa != null)
				{
					list.Add(sa);
				}
			}
			StyleAttributes selectedSa = Styles.mixSA((StyleAttributes[])(list.ToArray(typeof(StyleAttributes))));
			ShareStyleAttributes shareSa = Styles.mergeSSA(new StyleAttributes[] { selectedSa, Styles.getDefaultSA() });
			return Styles.getSA(shareSa);
		}

		private void cmbAlignment_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index -1 (no selection) maps to NORMAL alignment.
			if (cmbAlignment.SelectedIndex == 0) _saModified.setHorizontalAlign(HorizontalAlignment.LEFT);
			else if (cmbAlignment.SelectedIndex == 1) _saModified.setHorizontalAlign(HorizontalAlignment.CENTER);
			else if (cmbAlignment.SelectedIndex == 2) _saModified.setHorizontalAlign(HorizontalAlignment.RIGHT);
			else _saModified.setHorizontalAlign(HorizontalAlignment.NORMAL);
		}

		/// <summary>
		/// Text-drawing controls are enabled only while drawing is on; picture content also
		/// requires custom mode.
		/// </summary>
		private void ckbDrawPic_CheckedChanged(object sender, EventArgs e)
		{
			txtColor.Enabled = ckbDrawPic.Checked;
			btnFont.Enabled = ckbDrawPic.Checked;
			txtFont.Enabled = ckbDrawPic.Checked;
			btnColor.Enabled = ckbDrawPic.Checked;
			txtPicContent.Enabled = rb_Custom.Checked ? ckbDrawPic.Checked : false;
			cmbAlignment.Enabled = ckbDrawPic.Checked;
			tckbOpacity.Enabled = ckbDrawPic.Checked;
		}
	}
}
