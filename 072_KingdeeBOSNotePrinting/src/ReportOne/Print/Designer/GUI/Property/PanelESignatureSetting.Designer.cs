using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using HorizontalAlignment = Kingdee.BOS.NotePrinting.ZENTEDEX.Style.HorizontalAlignment;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
	public class PanelESignatureSetting : AbstractPropertyPanel
	{
		#region 变量

		private Label lblRightButtomX;
		private NumericUpDown nudImageWidth;
		private NumericUpDown nudTextHeight;
		private Label lblLeftTopY;
		private Label lblRightButtomY;
		private Label lblLeftTopX;
		private NumericUpDown nudImageHeight;
		private NumericUpDown nudTextWidth;
		private GroupBox gbCommon;
		private RadioButton rd_OrientationV;
		private Label label1;
		private RadioButton rd_OrientationH;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private RadioButton rdUserDefined;
		private RadioButton rdFixedHeight;
		private RadioButton rdFixedWidth;
		private RadioButton rdOriginalSize;
		private Label label2;
		private NumericUpDown numPreviewAmount;
		private CheckBox chkAutoBreak;
		private CheckBox chkOverflowHidden;
		private CheckBox chkTextVisible;
		private ComboBox cmbVAlign;
		private ComboBox cmbHAlign;
		private Label labelVAlign;
		private Label labelHAlign;
		public static readonly string NSP_NoPrint = "noprint";
		private bool _isHResizable = false, _isVResizable = false, _isMultiSelected = false;
		private PageContainer m_Core = null;
		private IElement m_CurrentEle = null;

		#endregion

		#region 构造

		public PanelESignatureSetting()
		{
			InitializeComponent();
		}

		#endregion

		#region 重载AbstractPropertyPanel 
		public override string GetTitle()
		{
			return ResManager.LoadKDString("电子签章", "002425000006728",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
		}

		public override Kingdee.BOS.NotePrinting.Ctrl.Common.KDPanel GetPanel()
		{
			return this;
		}
		public override void PrepareSupplyValue(PageContainer core, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath[] eps)
		{
			m_Core = core;
			m_CurrentEle = (IElement)eps[0].getLastPathComponent();
		}

		public override void PrepareCtrlValue(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath[] eps)
		{
			if (eps == null || eps.Length == 0) return;
			IElement element = eps[0].getLastPathComponent() as IElement;
			if (element == null) return;
			rd_OrientationH.Checked = true;
			ESignatureObject cparts = (ESignatureObject)(eps[0].getLastPathComponent());
			rd_OrientationH.Checked = (cparts.Orientation == 1);
			rd_OrientationV.Checked = (cparts.Orientation == 2);
			numPreviewAmount.Value = int.Parse(cparts.PreviewAmount.ToString());
			nudTextWidth.Value = cparts.TextWidth;
			nudTextHeight.Value = cparts.TextHeight;
			nudImageWidth.Value = cparts.ImageWidth;
			nudImageHeight.Value = cparts.ImageHeight;
			chkAutoBreak.Checked = cparts.IsAutoBreak;
			chkOverflowHidden.Checked = cparts.IsOverflowHidden;
			chkTextVisible.Checked = cparts.IsTextVisible;
			SetImageSizeMode(cparts.ImageSizeMode);

			InitControl();

			// 水平对齐
			for (int i = 0, sizei = cmbHAlign.Items.Count; i < sizei; i++)
			{
				if (cparts.ImageHorizontalAlignment == ((HAlignmentItem)cmbHAlign.Items[i]).value)
				{
					cmbHAlign.SelectedIndex = i;
					break;
				}
			}
			// 垂直对齐
			for (int i = 0, sizei = cmbVAlign.Items.Count; i < sizei; i++)
			{
				if (cparts.ImageVerticalAlignment == ((VAlignmentItem)cmbVAlign.Items[i]).value)
				{
					cmbVAlign.SelectedIndex = i;
					break;
				}
			}
		}

		protected override void updateElementValue(Kingdee.BOS.NotePrinting.ReportOne.Common.Element.ElementPath elePath)
		{
			ESignatureObject cparts = (ESignatureObject)(elePath.getLastPathComponent());
			cparts.Orientation = rd_OrientationH.Checked ? 1 : 2;
			cparts.PreviewAmount = (int)numPreviewAmount.Value;
			cparts.ImageSizeMode = GetImageSizeMode();
			cparts.TextWidth = (int)nudTextWidth.Value;
			cparts.TextHeight = (int)nudTextHeight.Value;
			cparts.ImageWidth = (int)nudImageWidth.Value;
			cparts.ImageHeight = (int)nudImageHeight.Value;
			cparts.IsAutoBreak = chkAutoBreak.Checked;
			cparts.IsOverflowHidden = chkOverflowHidden.Checked;
			cparts.IsTextVisible = chkTextVisible.Checked;
			// 水平对齐
			HAlignmentItem hi = cmbHAlign.SelectedItem as HAlignmentItem;
			if (hi != null)
				cparts.ImageHorizontalAlignment = hi.value;
			// 垂直对齐
			VAlignmentItem vi = cmbVAlign.SelectedItem as VAlignmentItem;
			if (vi != null)
				cparts.ImageVerticalAlignment = vi.value;
		}

		private ESignatureImageSizeMode GetImageSizeMode()
		{
			ESignatureImageSizeMode imageSizeMode = ESignatureImageSizeMode.UserDefined;
			if (rdOriginalSize.Checked)
				imageSizeMode = ESignatureImageSizeMode.OriginalSize;
			if (rdFixedWidth.Checked)
				imageSizeMode = ESignatureImageSizeMode.FixedWidth;
			if (rdFixedHeight.Checked)
				imageSizeMode = ESignatureImageSizeMode.FixedHeight;
			if (rdUserDefined.Checked)
				imageSizeMode = ESignatureImageSizeMode.UserDefined;
			return imageSizeMode;
		}

		private void SetImageSizeMode(ESignatureImageSizeMode sizeMode)
		{
			rdOriginalSize.Checked = sizeMode == ESignatureImageSizeMode.OriginalSize;
			rdFixedWidth.Checked = sizeMode == ESignatureImageSizeMode.FixedWidth;
			rdFixedHeight.Checked = sizeMode == ESignatureImageSizeMode.FixedHeight;
			rdUserDefined.Checked = sizeMode == ESignatureImageSizeMode.UserDefined;
		}

		public override bool verify()
		{
			return true;
		}
		#endregion

		#region 组件初始化
		private void InitializeComponent()
		{
			lblRightButtomX = new Label();
			nudImageWidth = new NumericUpDown();
			nudTextHeight = new NumericUpDown();
			lblLeftTopY = new Label();
			lblRightButtomY = new Label();
			lblLeftTopX = new Label();
			nudImageHeight = new NumericUpDown();
			nudTextWidth = new NumericUpDown();
			gbCommon = new GroupBox();
			chkAutoBreak = new CheckBox();
			chkOverflowHidden = new CheckBox();
			numPreviewAmount = new NumericUpDown();
			label2 = new Label();
			groupBox2 = new GroupBox();
			labelVAlign = new Label();
			labelHAlign = new Label();
			cmbVAlign = new ComboBox();
			cmbHAlign = new ComboBox();
			rdUserDefined = new RadioButton();
			rdFixedHeight = new RadioButton();
			rdFixedWidth = new RadioButton();
			rdOriginalSize = new RadioButton();
			groupBox1 = new GroupBox();
			chkTextVisible = new CheckBox();
			rd_OrientationV = new RadioButton();
			label1 = new Label();
			rd_OrientationH = new RadioButton();
			((System.ComponentModel.ISupportInitialize)nudImageWidth).BeginInit();
			((System.ComponentModel.ISupportInitialize)nudTextHeight).BeginInit();
			((System.ComponentModel.ISupportInitialize)nudImageHeight).BeginInit();
			((System.ComponentModel.ISupportInitialize)nudTextWidth).BeginInit();
			gbCommon.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)numPreviewAmount).BeginInit();
			groupBox2.SuspendLayout();
			groupBox1.SuspendLayout();
			SuspendLayout();
			// 
			// lblRightButtomX
			// 
			lblRightButtomX.AutoSize = true;
			lblRightButtomX.Location = new System.Drawing.Point(21, 104);
			lblRightButtomX.Name = "lblRightButtomX";
			lblRightButtomX.Size = new System.Drawing.Size(31, 14);
			lblRightButtomX.TabIndex = 10;
			lblRightButtomX.Text = ResManager.LoadKDString("高度", "002024030006922",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			// 
			// nudImageWidth
			// 
			nudImageWidth.Location = new System.Drawing.Point(74, 96);
			nudImageWidth.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
			nudImageWidth.Name = "nudImageWidth";
			nudImageWidth.Size = new System.Drawing.Size(73, 22);
			nudImageWidth.TabIndex = 5;
			nudImageWidth.ValueChanged += new EventHandler(nudImageWidth_ValueChanged);
			// 
			// nudTextHeight
			// 
			nudTextHeight.Location = new System.Drawing.Point(68, 103);
			nudTextHeight.Maximum = new decimal(new int[] { 200000, 0, 0, 0 });
			nudTextHeight.Name = "nudTextHeight";
			nudTextHeight.Size = new System.Drawing.Size(73, 22);
			nudTextHeight.TabIndex = 11;
			nudTextHeight.ValueChanged += new EventHandler(nudTextHeight_ValueChanged);
			// 
			// lblLeftTopY
			// 
			lblLeftTopY.AutoSize = true;
			lblLeftTopY.Location = new System.Drawing.Point(27, 98);
			lblLeftTopY.Name = "lblLeftTopY";
			lblLeftTopY.Size = new System.Drawing.Size(31, 14);
			lblLeftTopY.TabIndex = 4;
			lblLeftTopY.Text = ResManager.LoadKDString("宽度", "002024030006919",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			// 
			// lblRightButtomY
			// 
			lblRightButtomY.AutoSize = true;
			lblRightButtomY.Location = new System.Drawing.Point(169, 98);
			lblRightButtomY.Name = "lblRightButtomY";
			lblRightButtomY.Size = new System.Drawing.Size(31, 14);
			lblRightButtomY.TabIndex = 12;
			lblRightButtomY.Text = ResManager.LoadKDString("高度", "002024030006922",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			// 
			// lblLeftTopX
			// 
			lblLeftTopX.AutoSize = true;
			lblLeftTopX.Location = new System.Drawing.Point(21, 66);
			lblLeftTopX.Name = "lblLeftTopX";
			lblLeftTopX.Size = new System.Drawing.Size(31, 14);
			lblLeftTopX.TabIndex = 2;
			lblLeftTopX.Text = ResManager.LoadKDString("宽度", "002024030006919",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			// 
			// nudImageHeight
			// 
			nudImageHeight.Location = new System.Drawing.Point(222, 98);
			nudImageHeight.Maximum = new decimal(new int[] { 200000, 0, 0, 0 });
			nudImageHeight.Name = "nudImageHeight";
			nudImageHeight.Size = new System.Drawing.Size(73, 22);
			nudImageHeight.TabIndex = 13;
			nudImageHeight.ValueChanged += new EventHandler(nudImageHeight_ValueChanged);
			// 
			// nudTextWidth
			// 
			nudTextWidth.Location = new System.Drawing.Point(68, 64);
			nudTextWidth.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
			nudTextWidth.Name = "nudTextWidth";
			nudTextWidth.Size = new System.Drawing.Size(73, 22);
			nudTextWidth.TabIndex = 3;
			nudTextWidth.ValueChanged += new EventHandler(nudTextWidth_ValueChanged);
			// 
			// gbCommon
			// 
			gbCommon.Controls.Add(chkAutoBreak);
			gbCommon.Controls.Add(chkOverflowHidden);
			gbCommon.Controls.Add(numPreviewAmount);
			gbCommon.Controls.Add(label2);
			gbCommon.Controls.Add(groupBox2);
			gbCommon.Controls.Add(groupBox1);
			gbCommon.Controls.Add(rd_OrientationV);
			gbCommon.Controls.Add(label1);
			gbCommon.Controls.Add(rd_OrientationH);
			gbCommon.Dock = System.Windows.Forms.DockStyle.Top;
			gbCommon.Location = new System.Drawing.Point(0, 0);
			gbCommon.Name = "gbCommon";
			gbCommon.Size = new System.Drawing.Size(700, 373);
			gbCommon.TabIndex = 16;
			gbCommon.TabStop = false;
			// 
			// chkAutoBreak
			// 
			chkAutoBreak.AutoSize = true;
			chkAutoBreak.Location = new System.Drawing.Point(20, 323);
			chkAutoBreak.Name = "chkAutoBreak";
			chkAutoBreak.Size = new System.Drawing.Size(74, 18);
			chkAutoBreak.TabIndex = 22;
			chkAutoBreak.Text = ResManager.LoadKDString("自动换行", "002024030007057",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			chkAutoBreak.UseVisualStyleBackColor = true;
			// 
			// chkOverflowHidden
			// 
			chkOverflowHidden.AutoSize = true;
			chkOverflowHidden.Location = new System.Drawing.Point(120, 323);
			chkOverflowHidden.Name = "chkOverflowHidden";
			chkOverflowHidden.Size = new System.Drawing.Size(98, 18);
			chkOverflowHidden.TabIndex = 21;
			chkOverflowHidden.Text = ResManager.LoadKDString("隐藏溢出内容", "002425000006719",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			chkOverflowHidden.UseVisualStyleBackColor = true;
			// 
			// numPreviewAmount
			// 
			numPreviewAmount.Location = new System.Drawing.Point(200, 279);
			numPreviewAmount.Maximum = new decimal(new int[] { 200000, 0, 0, 0 });
			numPreviewAmount.Name = "numPreviewAmount";
			numPreviewAmount.Size = new System.Drawing.Size(93, 22);
			numPreviewAmount.TabIndex = 20;
			numPreviewAmount.Value = new decimal(new int[] { 3, 0, 0, 0 });
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(17, 281);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(91, 14);
			label2.TabIndex = 19;
			label2.Text = ResManager.LoadKDString("打印预览节点数", "002425000006720",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(labelVAlign);
			groupBox2.Controls.Add(labelHAlign);
			groupBox2.Controls.Add(cmbVAlign);
			groupBox2.Controls.Add(cmbHAlign);
			groupBox2.Controls.Add(rdUserDefined);
			groupBox2.Controls.Add(rdFixedHeight);
			groupBox2.Controls.Add(rdFixedWidth);
			groupBox2.Controls.Add(rdOriginalSize);
			groupBox2.Controls.Add(lblLeftTopY);
			groupBox2.Controls.Add(nudImageWidth);
			groupBox2.Controls.Add(lblRightButtomY);
			groupBox2.Controls.Add(nudImageHeight);
			groupBox2.Location = new System.Drawing.Point(200, 49);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(375, 215);
			groupBox2.TabIndex = 18;
			groupBox2.TabStop = false;
			groupBox2.Text = ResManager.LoadKDString("签章图片", "002425000006721",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			// 
			// labelVAlign
			// 
			labelVAlign.AutoSize = true;
			labelVAlign.Location = new System.Drawing.Point(27, 162);
			labelVAlign.Name = "labelVAlign";
			labelVAlign.Size = new System.Drawing.Size(55, 14);
			labelVAlign.TabIndex = 24;
			labelVAlign.Text = ResManager.LoadKDString("垂直对齐", "002024030007060",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			// 
			// labelHAlign
			// 
			labelHAlign.AutoSize = true;
			labelHAlign.Location = new System.Drawing.Point(27, 132);
			labelHAlign.Name = "labelHAlign";
			labelHAlign.Size = new System.Drawing.Size(55, 14);
			labelHAlign.TabIndex = 23;
			labelHAlign.Text = ResManager.LoadKDString("水平对齐", "002024030007063",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			// 
			// cmbVAlign
			// 
			cmbVAlign.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbVAlign.FormattingEnabled = true;
			cmbVAlign.Location = new System.Drawing.Point(159, 162);
			cmbVAlign.Name = "cmbVAlign";
			cmbVAlign.Size = new System.Drawing.Size(120, 22);
			cmbVAlign.TabIndex = 22;
			// 
			// cmbHAlign
			// 
			cmbHAlign.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbHAlign.FormattingEnabled = true;
			cmbHAlign.Location = new System.Drawing.Point(159, 132);
			cmbHAlign.Name = "cmbHAlign";
			cmbHAlign.Size = new System.Drawing.Size(120, 22);
			cmbHAlign.TabIndex = 21;
			// 
			// rdUserDefined
			// 
			rdUserDefined.AutoSize = true;
			rdUserDefined.Location = new System.Drawing.Point(169, 64);
			rdUserDefined.Name = "rdUserDefined";
			rdUserDefined.Size = new System.Drawing.Size(61, 18);
			rdUserDefined.TabIndex = 18;
			rdUserDefined.TabStop = true;
			rdUserDefined.Text = ResManager.LoadKDString("自定义", "002024030006475",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			rdUserDefined.UseVisualStyleBackColor = true;
			rdUserDefined.CheckedChanged += new EventHandler(ImageSizeModeChanged);
			// 
			// rdFixedHeight
			// 
			rdFixedHeight.AutoSize = true;
			rdFixedHeight.Location = new System.Drawing.Point(27, 64);
			rdFixedHeight.Name = "rdFixedHeight";
			rdFixedHeight.Size = new System.Drawing.Size(73, 18);
			rdFixedHeight.TabIndex = 17;
			rdFixedHeight.TabStop = true;
			rdFixedHeight.Text = ResManager.LoadKDString("固定高度", "002425000006722",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			rdFixedHeight.UseVisualStyleBackColor = true;
			rdFixedHeight.CheckedChanged += new EventHandler(ImageSizeModeChanged);
			// 
			// rdFixedWidth
			// 
			rdFixedWidth.AutoSize = true;
			rdFixedWidth.Location = new System.Drawing.Point(169, 31);
			rdFixedWidth.Name = "rdFixedWidth";
			rdFixedWidth.Size = new System.Drawing.Size(73, 18);
			rdFixedWidth.TabIndex = 16;
			rdFixedWidth.TabStop = true;
			rdFixedWidth.Text = ResManager.LoadKDString("固定宽度", "002425000006723",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			rdFixedWidth.UseVisualStyleBackColor = true;
			rdFixedWidth.CheckedChanged += new EventHandler(ImageSizeModeChanged);
			// 
			// rdOriginalSize
			// 
			rdOriginalSize.AutoSize = true;
			rdOriginalSize.Location = new System.Drawing.Point(27, 31);
			rdOriginalSize.Name = "rdOriginalSize";
			rdOriginalSize.Size = new System.Drawing.Size(73, 18);
			rdOriginalSize.TabIndex = 15;
			rdOriginalSize.TabStop = true;
			rdOriginalSize.Text = ResManager.LoadKDString("原图尺寸", "002425000006724",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			rdOriginalSize.UseVisualStyleBackColor = true;
			rdOriginalSize.CheckedChanged += new EventHandler(ImageSizeModeChanged);
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(chkTextVisible);
			groupBox1.Controls.Add(nudTextWidth);
			groupBox1.Controls.Add(lblRightButtomX);
			groupBox1.Controls.Add(nudTextHeight);
			groupBox1.Controls.Add(lblLeftTopX);
			groupBox1.Location = new System.Drawing.Point(20, 49);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(175, 215);
			groupBox1.TabIndex = 17;
			groupBox1.TabStop = false;
			groupBox1.Text = ResManager.LoadKDString("节点名称", "002425000006725",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});

			// 
			// chkTextVisible
			// 
			chkTextVisible.AutoSize = true;
			chkTextVisible.Location = new System.Drawing.Point(24, 31);
			chkTextVisible.Name = "chkTextVisible";
			chkTextVisible.Size = new System.Drawing.Size(74, 18);
			chkTextVisible.TabIndex = 22;
			chkTextVisible.Text = ResManager.LoadKDString("文本显示", "002425000006726",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			chkTextVisible.UseVisualStyleBackColor = true;
			// 
			// rd_OrientationV
			// 
			rd_OrientationV.AutoSize = true;
			rd_OrientationV.Location = new System.Drawing.Point(178, 16);
			rd_OrientationV.Name = "rd_OrientationV";
			rd_OrientationV.Size = new System.Drawing.Size(49, 18);
			rd_OrientationV.TabIndex = 16;
			rd_OrientationV.TabStop = true;
			rd_OrientationV.Text = ResManager.LoadKDString("纵向", "002425000001478",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			rd_OrientationV.UseVisualStyleBackColor = true;
			rd_OrientationV.CheckedChanged += new EventHandler(ImageSizeModeChanged);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(17, 18);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(55, 14);
			label1.TabIndex = 15;
			label1.Text = ResManager.LoadKDString("排列方向", "002425000006727",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			// 
			// rd_OrientationH
			// 
			rd_OrientationH.AutoSize = true;
			rd_OrientationH.Location = new System.Drawing.Point(78, 16);
			rd_OrientationH.Name = "rd_OrientationH";
			rd_OrientationH.Size = new System.Drawing.Size(49, 18);
			rd_OrientationH.TabIndex = 14;
			rd_OrientationH.TabStop = true;
			rd_OrientationH.Text = ResManager.LoadKDString("横向", "002425000001479",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				});
			rd_OrientationH.UseVisualStyleBackColor = true;
			rd_OrientationH.CheckedChanged += new EventHandler(ImageSizeModeChanged);
			// 
			// PanelESignatureSetting
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			Controls.Add(gbCommon);
			Name = "PanelESignatureSetting";
			((System.ComponentModel.ISupportInitialize)nudImageWidth).EndInit();
			((System.ComponentModel.ISupportInitialize)nudTextHeight).EndInit();
			((System.ComponentModel.ISupportInitialize)nudImageHeight).EndInit();
			((System.ComponentModel.ISupportInitialize)nudTextWidth).EndInit();
			gbCommon.ResumeLayout(false);
			gbCommon.PerformLayout();
			((System.ComponentModel.ISupportInitialize)numPreviewAmount).EndInit();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
		}
		#endregion

		private void InitControl()
		{
			// 水平对齐
			cmbHAlign.Items.Clear();
			HAlignmentItem leftItem = new HAlignmentItem(HorizontalAlignment.LEFT, ResManager.LoadKDString("左对齐", "002024030007018",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				}));
			HAlignmentItem middleItem = new HAlignmentItem(HorizontalAlignment.CENTER, ResManager.LoadKDString("居中", "002024030007021",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				}));
			HAlignmentItem rightItem = new HAlignmentItem(HorizontalAlignment.RIGHT, ResManager.LoadKDString("右对齐", "002024030007024",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				}));
			cmbHAlign.Items.Add(leftItem);
			cmbHAlign.Items.Add(middleItem);
			cmbHAlign.Items.Add(rightItem);

			// 垂直对齐
			cmbVAlign.Items.Clear();
			VAlignmentItem topItem = new VAlignmentItem(VerticalAlignment.TOP, ResManager.LoadKDString("上对齐", "002024030007027",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				}));
			VAlignmentItem middlevItem = new VAlignmentItem(VerticalAlignment.MIDDLE, ResManager.LoadKDString("居中", "002024030007021",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				}));
			VAlignmentItem bottomItem = new VAlignmentItem(VerticalAlignment.BOTTOM, ResManager.LoadKDString("下对齐", "002024030007030",
				Kingdee.BOS.Resource.SubSystemType.PRINT, new Object[] {
				}));
			cmbVAlign.Items.Add(topItem);
			cmbVAlign.Items.Add(middlevItem);
			cmbVAlign.Items.Add(bottomItem);
		}

		private void ImageSizeModeChanged(object sender, EventArgs e)
		{
			var mode = GetImageSizeMode();
			var disableControls = new List<NumericUpDown>();
			bool isHorizontalDirection = rd_OrientationH.Checked;

			switch (mode)
			{
				case ESignatureImageSizeMode.OriginalSize:
					disableControls.Add(nudImageWidth);
					disableControls.Add(nudImageHeight);
					break;
				case ESignatureImageSizeMode.FixedWidth:
					disableControls.Add(nudImageHeight);
					if (isHorizontalDirection) {
						disableControls.Add(nudTextWidth);
						nudImageWidth.Value = nudTextWidth.Value;
					}
					break;
				case ESignatureImageSizeMode.FixedHeight:
					disableControls.Add(nudImageWidth);
					if (!isHorizontalDirection) {
						disableControls.Add(nudTextHeight);
						nudImageHeight.Value = nudTextHeight.Value;
					}
					break;
				case ESignatureImageSizeMode.UserDefined:
				default:
					if (isHorizontalDirection) {
						disableControls.Add(nudTextWidth);
						nudImageWidth.Value = nudTextWidth.Value;
					}
					else {
						disableControls.Add(nudTextHeight);
						nudImageHeight.Value = nudTextHeight.Value;
					}
					break;
			}

			var allControls = new List<NumericUpDown>() { nudTextWidth, nudTextHeight, nudImageWidth, nudImageHeight };
			allControls.ForEach(nud => nud.Enabled = true);
			disableControls.ForEach(nud => nud.Enabled = false);
		}

		private void nudTextWidth_ValueChanged(object sender, EventArgs e)
		{
			if (rd_OrientationH.Checked) {
				if (nudImageWidth.Enabled && nudTextWidth.Enabled)
					nudImageWidth.Value = nudTextWidth.Value;
			}
		}

		private void nudTextHeight_ValueChanged(object sender, EventArgs e)
		{
			if (!rd_OrientationH.Checked) {
				if (nudImageHeight.Enabled && nudTextHeight.Enabled)
					nudImageHeight.Value = nudTextHeight.Value;
			}
		}

		private void nudImageWidth_ValueChanged(object sender, EventArgs e)
		{
			if (rd_OrientationH.Checked) {
				if (nudImageWidth.Enabled && nudTextWidth.Enabled)
					nudTextWidth.Value = nudImageWidth.Value;
			}
		}

		private void nudImageHeight_ValueChanged(object sender, EventArgs e)
		{
			if (!rd_OrientationH.Checked) {
				if (nudImageHeight.Enabled && nudTextHeight.Enabled)
					nudTextHeight.Value = nudImageHeight.Value;
			}
		}
	}
}
