using System.Windows.Forms;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using FarPoint.Win.Spread;
using Kingdee.BOS.WinForm.GARTEDORCommon;
using Kingdee.BOS.Resource;
using FarPoint.Win;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.CellType.Design;
using DevExpress.XtraEditors.DXErrorProvider;
using System;
using Kingdee.BOS.Util;
using DevExpress.XtraTreeList.StyleFormatConditions;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public partial class frmHeaderAndFooterSetting
    {        
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmHeaderAndFooterSetting));
            this.pnlMain = new DevExpress.XtraEditors.PanelControl();
            this.pnlFill = new DevExpress.XtraEditors.PanelControl();
            this.tabHeaderAndFooter = new DevExpress.XtraTab.XtraTabControl();
            this.tabMain = new DevExpress.XtraTab.XtraTabPage();
            this.lblRight = new DevExpress.XtraEditors.LabelControl();
            this.lblCenter = new DevExpress.XtraEditors.LabelControl();
            this.lblLeft = new DevExpress.XtraEditors.LabelControl();
            this.rtxtRight = new System.Windows.Forms.RichTextBox();
            this.rtxtCenter = new System.Windows.Forms.RichTextBox();
            this.rtxtLeft = new System.Windows.Forms.RichTextBox();
            this.btnRptName = new DevExpress.XtraEditors.SimpleButton();
            this.btnSheetName = new DevExpress.XtraEditors.SimpleButton();
            this.btnTime = new DevExpress.XtraEditors.SimpleButton();
            this.btnDate = new DevExpress.XtraEditors.SimpleButton();
            this.btnPageCount = new DevExpress.XtraEditors.SimpleButton();
            this.btnPageIndex = new DevExpress.XtraEditors.SimpleButton();
            this.btnColor = new DevExpress.XtraEditors.SimpleButton();
            this.btnFont = new DevExpress.XtraEditors.SimpleButton();
            this.lblIntroduce = new DevExpress.XtraEditors.LabelControl();
            this.pnlButtom = new DevExpress.XtraEditors.PanelControl();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.pnlMain.SuspendLayout();
            this.pnlFill.SuspendLayout();
            this.tabHeaderAndFooter.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.pnlButtom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.pnlFill);
            this.pnlMain.Controls.Add(this.pnlButtom);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(578, 245);
            this.pnlMain.TabIndex = 1;
            this.pnlMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // 
            // pnlFill
            // 
            this.pnlFill.Controls.Add(this.tabHeaderAndFooter);
            this.pnlFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFill.Location = new System.Drawing.Point(0, 0);
            this.pnlFill.Name = "pnlFill";
            this.pnlFill.Size = new System.Drawing.Size(578, 203);
            this.pnlFill.TabIndex = 2;
            this.pnlFill.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // 
            // tabHeaderAndFooter
            // 
            this.tabHeaderAndFooter.TabPages.Add(this.tabMain);
            this.tabHeaderAndFooter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabHeaderAndFooter.Location = new System.Drawing.Point(0, 0);
            this.tabHeaderAndFooter.Margin = new System.Windows.Forms.Padding(6);
            this.tabHeaderAndFooter.Name = "tabHeaderAndFooter";
            this.tabHeaderAndFooter.SelectedTabPageIndex = 0;
            this.tabHeaderAndFooter.Size = new System.Drawing.Size(578, 203);
            this.tabHeaderAndFooter.TabIndex = 0;
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.lblRight);
            this.tabMain.Controls.Add(this.lblCenter);
            this.tabMain.Controls.Add(this.lblLeft);
            this.tabMain.Controls.Add(this.rtxtRight);
            this.tabMain.Controls.Add(this.rtxtCenter);
            this.tabMain.Controls.Add(this.rtxtLeft);
            this.tabMain.Controls.Add(this.btnRptName);
            this.tabMain.Controls.Add(this.btnSheetName);
            this.tabMain.Controls.Add(this.btnTime);
            this.tabMain.Controls.Add(this.btnDate);
            this.tabMain.Controls.Add(this.btnPageCount);
            this.tabMain.Controls.Add(this.btnPageIndex);
            this.tabMain.Controls.Add(this.btnColor);
            this.tabMain.Controls.Add(this.btnFont);
            this.tabMain.Controls.Add(this.lblIntroduce);
            this.tabMain.Location = new System.Drawing.Point(4, 21);
            this.tabMain.Name = "tabMain";
            this.tabMain.Size = new System.Drawing.Size(570, 178);
            this.tabMain.TabIndex = 0;
            this.tabMain.Text = ResManager.LoadKDString("页眉", "002417030020340", SubSystemType.BOS, new object[0]);
            // 
            // lblRight
            // 
            this.lblRight.AutoSize = true;
            this.lblRight.Location = new System.Drawing.Point(386, 66);
            this.lblRight.Name = "lblRight";
            this.lblRight.Size = new System.Drawing.Size(23, 12);
            this.lblRight.TabIndex = 14;
            this.lblRight.Text = ResManager.LoadKDString("右:", "002417030020342", SubSystemType.BOS, new object[0]);
            // 
            // lblCenter
            // 
            this.lblCenter.AutoSize = true;
            this.lblCenter.Location = new System.Drawing.Point(190, 66);
            this.lblCenter.Name = "lblCenter";
            this.lblCenter.Size = new System.Drawing.Size(23, 12);
            this.lblCenter.TabIndex = 13;
            this.lblCenter.Text = ResManager.LoadKDString("中:", "002417030020343", SubSystemType.BOS, new object[0]);
            // 
            // lblLeft
            // 
            this.lblLeft.AutoSize = true;
            this.lblLeft.Location = new System.Drawing.Point(6, 66);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.Size = new System.Drawing.Size(23, 12);
            this.lblLeft.TabIndex = 12;
            this.lblLeft.Text = ResManager.LoadKDString("左:", "002417030020344", SubSystemType.BOS, new object[0]);
            // 
            // rtxtRight
            // 
            this.rtxtRight.Location = new System.Drawing.Point(380, 87);
            this.rtxtRight.Name = "rtxtRight";
            this.rtxtRight.Size = new System.Drawing.Size(190, 96);
            this.rtxtRight.TabIndex = 11;
            this.rtxtRight.Text = "";
            // 
            // rtxtCenter
            // 
            this.rtxtCenter.Location = new System.Drawing.Point(192, 87);
            this.rtxtCenter.Name = "rtxtCenter";
            this.rtxtCenter.Size = new System.Drawing.Size(190, 96);
            this.rtxtCenter.TabIndex = 10;
            this.rtxtCenter.Text = "";
            // 
            // rtxtLeft
            // 
            this.rtxtLeft.Location = new System.Drawing.Point(1, 87);
            this.rtxtLeft.Name = "rtxtLeft";
            this.rtxtLeft.Size = new System.Drawing.Size(190, 96);
            this.rtxtLeft.TabIndex = 9;
            this.rtxtLeft.Text = "";
            // 
            // btnRptName
            // 
            this.btnRptName.Image = ((System.Drawing.Image)(resources.GetObject("btnRptName.Image")));
            this.btnRptName.Location = new System.Drawing.Point(384, 27);
            this.btnRptName.Name = "btnRptName";
            this.btnRptName.Size = new System.Drawing.Size(28, 24);
            this.btnRptName.TabIndex = 8;
            this.btnRptName.Click += new System.EventHandler(this.btnRptName_Click);
            this.btnRptName.ToolTip = ResManager.LoadKDString("文件名", "002417030020345", SubSystemType.BOS, new object[0]);
            // 
            // btnSheetName
            // 
            this.btnSheetName.Image = ((System.Drawing.Image)(resources.GetObject("btnSheetName.Image")));
            this.btnSheetName.Location = new System.Drawing.Point(357, 27);
            this.btnSheetName.Name = "btnSheetName";
            this.btnSheetName.Size = new System.Drawing.Size(28, 24);
            this.btnSheetName.TabIndex = 7;
            this.btnSheetName.Click += new System.EventHandler(this.btnSheetName_Click);
            this.btnSheetName.ToolTip = ResManager.LoadKDString("页签名", "002417030020346", SubSystemType.BOS, new object[0]);
            // 
            // btnTime
            // 
            this.btnTime.Image = ((System.Drawing.Image)(resources.GetObject("btnTime.Image")));
            this.btnTime.Location = new System.Drawing.Point(308, 27);
            this.btnTime.Name = "btnTime";
            this.btnTime.Size = new System.Drawing.Size(28, 24);
            this.btnTime.TabIndex = 6;
            this.btnTime.Click += new System.EventHandler(this.btnTime_Click);
            this.btnTime.ToolTip = ResManager.LoadKDString("时间", "002417030020347", SubSystemType.BOS, new object[0]);
            // 
            // btnDate
            // 
            this.btnDate.Image = ((System.Drawing.Image)(resources.GetObject("btnDate.Image")));
            this.btnDate.Location = new System.Drawing.Point(281, 27);
            this.btnDate.Name = "btnDate";
            this.btnDate.Size = new System.Drawing.Size(28, 24);
            this.btnDate.TabIndex = 5;
            this.btnDate.Click += new System.EventHandler(this.btnDate_Click);
            this.btnDate.ToolTip = ResManager.LoadKDString("日期", "002417030020240", SubSystemType.BOS, new object[0]);
            // 
            // btnPageCount
            // 
            this.btnPageCount.Image = ((System.Drawing.Image)(resources.GetObject("btnPageCount.Image")));
            this.btnPageCount.Location = new System.Drawing.Point(230, 27);
            this.btnPageCount.Name = "btnPageCount";
            this.btnPageCount.Size = new System.Drawing.Size(28, 24);
            this.btnPageCount.TabIndex = 4;
            this.btnPageCount.Click += new System.EventHandler(this.btnPageCount_Click);
            this.btnPageCount.ToolTip = ResManager.LoadKDString("总页数", "002417030020348", SubSystemType.BOS, new object[0]);
            // 
            // btnPageIndex
            // 
            this.btnPageIndex.Image = ((System.Drawing.Image)(resources.GetObject("btnPageIndex.Image")));
            this.btnPageIndex.Location = new System.Drawing.Point(203, 27);
            this.btnPageIndex.Name = "btnPageIndex";
            this.btnPageIndex.Size = new System.Drawing.Size(28, 24);
            this.btnPageIndex.TabIndex = 3;
            this.btnPageIndex.Click += new System.EventHandler(this.btnPageIndex_Click);
            this.btnPageIndex.ToolTip = ResManager.LoadKDString("页码", "002417030020349", SubSystemType.BOS, new object[0]);
            // 
            // btnColor
            // 
            this.btnColor.Image = ((System.Drawing.Image)(resources.GetObject("btnColor.Image")));
            this.btnColor.Location = new System.Drawing.Point(155, 27);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new System.Drawing.Size(28, 24);
            this.btnColor.TabIndex = 2;
            this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            this.btnColor.Visible = false;
            this.btnColor.ToolTip = ResManager.LoadKDString("颜色", "002417030020350", SubSystemType.BOS, new object[0]);
            this.btnColor.Visible = false;
            // 
            // btnFont
            // 
            this.btnFont.Image = ((System.Drawing.Image)(resources.GetObject("btnFont.Image")));
            this.btnFont.Location = new System.Drawing.Point(128, 27);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(28, 24);
            this.btnFont.TabIndex = 1;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            this.btnFont.ToolTip = ResManager.LoadKDString("字体", "002417030020351", SubSystemType.BOS, new object[0]);
            // 
            // lblIntroduce
            // 
            this.lblIntroduce.AutoSize = true;
            this.lblIntroduce.Location = new System.Drawing.Point(6, 4);
            this.lblIntroduce.Name = "lblIntroduce";
            this.lblIntroduce.Size = new System.Drawing.Size(257, 12);
            this.lblIntroduce.TabIndex = 0;
            this.lblIntroduce.Text = ResManager.LoadKDString("在此可以设置打印页面页眉和页脚的内容、格式", "002417030020352", SubSystemType.BOS, new object[0]);
            // 
            // pnlButtom
            // 
            this.pnlButtom.Controls.Add(this.btnOK);
            this.pnlButtom.Controls.Add(this.btnCancel);
            this.pnlButtom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtom.Location = new System.Drawing.Point(0, 203);
            this.pnlButtom.Name = "pnlButtom";
            this.pnlButtom.Size = new System.Drawing.Size(578, 42);
            this.pnlButtom.TabIndex = 1;
            this.pnlButtom.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(392, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = ResManager.LoadKDString("确定", "002417030020242", SubSystemType.BOS, new object[0]);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(473, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = ResManager.LoadKDString("取消", "002417030020241", SubSystemType.BOS, new object[0]);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmHeaderAndFooterSetting
            // 
            this.Icon = global::Kingdee.BOS.WinForm.SoldeRelCtl.Properties.Resources.Cloud;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(578, 245);
            this.Controls.Add(this.pnlMain);
            this.Name = "frmHeaderAndFooterSetting";
            this.Text = ResManager.LoadKDString("页眉页脚设置", "002417030020353", SubSystemType.BOS, new object[0]);
            this.pnlMain.ResumeLayout(false);
            this.pnlFill.ResumeLayout(false);
            this.tabHeaderAndFooter.ResumeLayout(false);
            this.tabMain.ResumeLayout(false);
            this.tabMain.PerformLayout();
            this.pnlButtom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private DevExpress.XtraEditors.PanelControl pnlMain;
        private DevExpress.XtraEditors.PanelControl pnlFill;
        private DevExpress.XtraTab.XtraTabControl tabHeaderAndFooter;
        private DevExpress.XtraTab.XtraTabPage tabMain;
        private DevExpress.XtraEditors.PanelControl pnlButtom;
        private DevExpress.XtraEditors.LabelControl lblIntroduce;
        private DevExpress.XtraEditors.SimpleButton btnRptName;
        private DevExpress.XtraEditors.SimpleButton btnSheetName;
        private DevExpress.XtraEditors.SimpleButton btnTime;
        private DevExpress.XtraEditors.SimpleButton btnDate;
        private DevExpress.XtraEditors.SimpleButton btnPageCount;
        private DevExpress.XtraEditors.SimpleButton btnPageIndex;
        private DevExpress.XtraEditors.SimpleButton btnColor;
        private DevExpress.XtraEditors.SimpleButton btnFont;
        private DevExpress.XtraEditors.LabelControl lblRight;
        private DevExpress.XtraEditors.LabelControl lblCenter;
        private DevExpress.XtraEditors.LabelControl lblLeft;
        private System.Windows.Forms.RichTextBox rtxtRight;
        private System.Windows.Forms.RichTextBox rtxtCenter;
        private System.Windows.Forms.RichTextBox rtxtLeft;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.ColorDialog colorDialog1;
    }
}
