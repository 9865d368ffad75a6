namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Kingdee.BOS.MeldaRo.Enums;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.WinForm.SoldeRelCtl.Properties;

    partial class frmInsertSheet
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem = new ListViewItem(ResManager.LoadKDString("工作表", "002417030020397", SubSystemType.REPORT), 0);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInsertSheet));
            System.Windows.Forms.ListViewItem BalanceItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("资产负债表", "002417030020544", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem CashFlowItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("现金流量表", "002417030020545", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem OwnerEquityItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("所有者权益变动表", "002417030020546", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem ProfitItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("利润表", "002417030020547", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem ConsolidateProfitYearItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("利润表（本年累计数）", "002417000007351", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem ConsolidateCashFlowPeriodItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("现金流量表（本期发生数）", "002417000007353", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem singleProfitItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("个别报表（利润及分配）", "002417000007311", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem InternalEquityInvestmentItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("内部股权投资明细表", "002409030023695", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem WorkingPaperBalanceItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("工作底稿（资产负债表）", "002409030023697", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem WorkingPaperProfitItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("工作底稿（利润及分配）", "002409030023698", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem WorkingPaperCashFlowItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("工作底稿（现金流量表）", "002417000003973", SubSystemType.REPORT), 0);
            System.Windows.Forms.ListViewItem WorkingPaperOwnerEquityItem = new System.Windows.Forms.ListViewItem(ResManager.LoadKDString("工作底稿（所有者权益变动表）", "002417000007265", SubSystemType.REPORT), 0);

            this.panelAll = new System.Windows.Forms.Panel();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.labelExplain = new System.Windows.Forms.Label();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.listGeneralView = new System.Windows.Forms.ListView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.tabSample = new System.Windows.Forms.TabPage();
            this.tabDynamicSample = new System.Windows.Forms.TabPage();
            this.listSampleView = new System.Windows.Forms.ListView();
            this.listDynamicSampleView = new System.Windows.Forms.ListView();
            this.tabCustomSample = new System.Windows.Forms.TabPage();
            this.listCustomSampleView = new System.Windows.Forms.ListView();
            this.panelDown = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();

            this.panelAll.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabSample.SuspendLayout();
            this.tabDynamicSample.SuspendLayout();
            this.tabCustomSample.SuspendLayout();
            this.panelDown.SuspendLayout();
            this.SuspendLayout();

            #region panelDown
            //
            // panelAll
            //
            this.panelAll.Controls.Add(this.flowLayoutPanel);
            this.panelAll.Controls.Add(this.panelLeft);
            this.panelAll.Controls.Add(this.panelDown);
            this.panelAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAll.Location = new System.Drawing.Point(0, 0);
            this.panelAll.Name = "panelAll";
            this.panelAll.Size = new System.Drawing.Size(468, 254);
            this.panelAll.TabIndex = 0;
            //
            // flowLayoutPanel
            //
            this.flowLayoutPanel.Controls.Add(this.labelExplain);
            this.flowLayoutPanel.Location = new System.Drawing.Point(354, 25);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(111, 180);
            this.flowLayoutPanel.TabIndex = 3;
            //
            // labelExplain
            //
            this.labelExplain.AutoSize = true;
            this.labelExplain.Location = new System.Drawing.Point(3, 0);
            this.labelExplain.Name = "labelExplain";
            this.labelExplain.Size = new System.Drawing.Size(41, 12);
            this.labelExplain.TabIndex = 3;
            this.labelExplain.Text = ResManager.LoadKDString("说明：", "002417030020549", SubSystemType.REPORT);
            //
            // panelLeft
            //
            this.panelLeft.Controls.Add(this.tabControl);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(355, 212);
            this.panelLeft.TabIndex = 2;
            //
            // tabControl
            //
            this.tabControl.Controls.Add(this.tabGeneral);
            if (this.IsTabSampleVisable)
            {
                this.tabControl.Controls.Add(this.tabSample);
            }
            this.tabControl.Controls.Add(this.tabCustomSample);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(355, 212);
            this.tabControl.TabIndex = 1;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            //
            // tabGeneral
            //
            this.tabGeneral.Controls.Add(this.listGeneralView);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(347, 186);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = ResManager.LoadKDString("常用", "002417030020550", SubSystemType.REPORT);
            this.tabGeneral.UseVisualStyleBackColor = true;
            //
            // listGeneralView
            //
            this.listGeneralView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listGeneralView.HideSelection = false;
            listViewItem.Tag = "";
            listViewItem.ToolTipText = ResManager.LoadKDString("工作表", "002417030020397", SubSystemType.REPORT);
            this.listGeneralView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem});
            this.listGeneralView.MultiSelect = true;
            this.listGeneralView.LargeImageList = this.imageList;
            this.listGeneralView.Location = new System.Drawing.Point(3, 3);
            this.listGeneralView.Name = "listGeneralView";
            this.listGeneralView.Size = new System.Drawing.Size(341, 180);
            this.listGeneralView.SmallImageList = this.imageList;
            this.listGeneralView.TabIndex = 0;
            this.listGeneralView.UseCompatibleStateImageBehavior = false;
            this.listGeneralView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listGeneralView_ItemSelectionChanged);
            this.listGeneralView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listGeneralView_MouseDoubleClick);
            //
            // imageList
            //
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "report.png");
            //
            // tabSample
            //
            this.tabSample.Controls.Add(this.listSampleView);
            this.tabSample.Location = new System.Drawing.Point(4, 22);
            this.tabSample.Name = "tabSample";
            this.tabSample.Padding = new System.Windows.Forms.Padding(3);
            this.tabSample.Size = new System.Drawing.Size(347, 186);
            this.tabSample.TabIndex = 1;
            this.tabSample.Text = ResManager.LoadKDString("固定样式", "002417030020551", SubSystemType.REPORT);
            this.tabSample.UseVisualStyleBackColor = true;
            //
            // listSampleView
            //
            this.listSampleView.Dock = System.Windows.Forms.DockStyle.Fill;

            BalanceItem.ToolTipText = ResManager.LoadKDString("资产负债表", "002417030020544", SubSystemType.REPORT); ;
            BalanceItem.Name = "Balance";
            CashFlowItem.ToolTipText = ResManager.LoadKDString("现金流量表", "002417030020545", SubSystemType.REPORT); ;
            CashFlowItem.Name = "CashFlow";
            OwnerEquityItem.ToolTipText = ResManager.LoadKDString("所有者权益变动表", "002417030020546", SubSystemType.REPORT); ;
            OwnerEquityItem.Name = "OwnerEquityChange";
            ProfitItem.ToolTipText = ResManager.LoadKDString("利润表", "002417030020547", SubSystemType.REPORT);
            ProfitItem.Name = "Profit";
            ConsolidateProfitYearItem.ToolTipText = ResManager.LoadKDString("利润表（本年累计数）", "002417000007351", SubSystemType.REPORT);
            ConsolidateProfitYearItem.Name = ConsolidateProfitYear;
            ConsolidateCashFlowPeriodItem.ToolTipText = ResManager.LoadKDString("现金流量表（本期发生数）", "002417000007353", SubSystemType.REPORT);
            ConsolidateCashFlowPeriodItem.Name = ConsolidateCashFlowPeriod;
            singleProfitItem.ToolTipText = ResManager.LoadKDString("个别报表（利润及分配）", "002417000007311", SubSystemType.REPORT); ;
            singleProfitItem.Name = singleProfit;
            InternalEquityInvestmentItem.ToolTipText = ResManager.LoadKDString("内部股权投资明细表", "002409030023695", SubSystemType.REPORT); ;
            InternalEquityInvestmentItem.Name = "InternalEquityInvestment";
            WorkingPaperBalanceItem.ToolTipText = ResManager.LoadKDString("工作底稿（资产负债表）", "002409030023697", SubSystemType.REPORT); ;
            WorkingPaperBalanceItem.Name = "WorkingPaperBalance";
            WorkingPaperProfitItem.ToolTipText = ResManager.LoadKDString("工作底稿（利润及分配）", "002409030023698", SubSystemType.REPORT); ;
            WorkingPaperProfitItem.Name = "WorkingPaperProfit";
            WorkingPaperCashFlowItem.ToolTipText = ResManager.LoadKDString("工作底稿（现金流量表）", "002417000003973", SubSystemType.REPORT); ;
            WorkingPaperCashFlowItem.Name = "WorkingPaperCashFlow";
            WorkingPaperOwnerEquityItem.ToolTipText = ResManager.LoadKDString("工作底稿（所有者权益变动表）", "002417000007265", SubSystemType.REPORT);
            WorkingPaperOwnerEquityItem.Name = workingPaperOwnerEquity;
            switch (this.mGARTEDORCtrl.FRptType)
            {
                case GARTEDOREnums.enuReportType.REPORT_CUSTOM:
                    this.listSampleView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
                        BalanceItem,
                        CashFlowItem,
                        OwnerEquityItem,
                        ProfitItem,
                        singleProfitItem
                    });
                    break;
                case GARTEDOREnums.enuReportType.REPORT_CABINETOPEN:
                    //报表动态交易类型
                    this.listSampleView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
                    BalanceItem,
                    CashFlowItem,
                    OwnerEquityItem,
                    ProfitItem,
                    singleProfitItem
                    });
                    break;
                case GARTEDOREnums.enuReportType.REPORT_CONSOLIDATE:
                    {
                        this.listSampleView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
                            BalanceItem,
                            CashFlowItem,
                            OwnerEquityItem,
                            ProfitItem,
                            ConsolidateProfitYearItem,
                            ConsolidateCashFlowPeriodItem
                        });
                        break;
                    }
                case GARTEDOREnums.enuReportType.REPORT_INTERNALTRADE:
                    {
                        this.listSampleView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
                       InternalEquityInvestmentItem
                        });
                        break;
                    }
                case GARTEDOREnums.enuReportType.REPORT_WP:
                    {
                        this.listSampleView.Items.AddRange(new System.Windows.Forms.ListViewItem[] { WorkingPaperBalanceItem, WorkingPaperProfitItem, WorkingPaperCashFlowItem, WorkingPaperOwnerEquityItem });
                        break;
                    }
            }
            this.listSampleView.CheckBoxes = true;
            this.listSampleView.MultiSelect = true;
            this.listSampleView.LargeImageList = this.imageList;
            this.listSampleView.Location = new System.Drawing.Point(3, 3);
            this.listSampleView.Name = "listSampleView";
            this.listSampleView.Size = new System.Drawing.Size(341, 180);
            this.listSampleView.SmallImageList = this.imageList;
            this.listSampleView.TabIndex = 0;
            this.listSampleView.View = System.Windows.Forms.View.List;
            this.listSampleView.UseCompatibleStateImageBehavior = false;
            this.listSampleView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listSampleView_ItemSelectionChanged);
            this.listSampleView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listSampleView_MouseDoubleClick);
            this.listSampleView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listSampleView_ItemChecked);
            //
            // tabDynamicSample
            //
            this.tabDynamicSample.Controls.Add(this.listDynamicSampleView);
            this.tabDynamicSample.Location = new System.Drawing.Point(4, 22);
            this.tabDynamicSample.Name = "tabDynamicSample";
            this.tabDynamicSample.Padding = new System.Windows.Forms.Padding(3);
            this.tabDynamicSample.Size = new System.Drawing.Size(347, 186);
            this.tabDynamicSample.TabIndex = 2;
            this.tabDynamicSample.Text = ResManager.LoadKDString("动态样式", "002417030020552", SubSystemType.REPORT);
            this.tabDynamicSample.UseVisualStyleBackColor = true;
            //
            // listDynamicSampleView
            //
            this.listDynamicSampleView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listDynamicSampleView.MultiSelect = true;
            this.listDynamicSampleView.LargeImageList = this.imageList;
            this.listDynamicSampleView.Location = new System.Drawing.Point(3, 3);
            this.listDynamicSampleView.Name = "listDynamicSampleView";
            this.listDynamicSampleView.Size = new System.Drawing.Size(341, 180);
            this.listDynamicSampleView.SmallImageList = this.imageList;
            this.listDynamicSampleView.TabIndex = 0;
            this.listDynamicSampleView.UseCompatibleStateImageBehavior = false;
            this.listDynamicSampleView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listDynamicSampleView_ItemSelectionChanged);
            this.listDynamicSampleView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listDynamicSampleView_MouseDoubleClick);
            //
            // tabCustomSample
            //
            this.tabCustomSample.Controls.Add(this.listCustomSampleView);
            this.tabCustomSample.Location = new System.Drawing.Point(4, 22);
            this.tabCustomSample.Name = "tabCustomSample";
            this.tabCustomSample.Padding = new System.Windows.Forms.Padding(3);
            this.tabCustomSample.Size = new System.Drawing.Size(347, 186);
            this.tabCustomSample.TabIndex = 3;
            this.tabCustomSample.Text = ResManager.LoadKDString("自定义样式", "002417000003838", SubSystemType.REPORT);
            this.tabCustomSample.UseVisualStyleBackColor = true;
            this.BindCustomSample();
            //
            // listCustomSampleView
            //
            this.listCustomSampleView.CheckBoxes = true;
            this.listCustomSampleView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listCustomSampleView.MultiSelect = true;
            this.listCustomSampleView.LargeImageList = this.imageList;
            this.listCustomSampleView.Location = new System.Drawing.Point(3, 3);
            this.listCustomSampleView.Name = "listCustomSampleView";
            this.listCustomSampleView.Size = new System.Drawing.Size(341, 180);
            this.listCustomSampleView.SmallImageList = this.imageList;
            this.listCustomSampleView.TabIndex = 0;
            this.listCustomSampleView.View = System.Windows.Forms.View.List;
            this.listCustomSampleView.UseCompatibleStateImageBehavior = false;
            this.listCustomSampleView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listCustomSampleView_ItemSelectionChanged);
            this.listCustomSampleView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listCustomSampleView_MouseDoubleClick);
            this.listCustomSampleView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listCustomSampleView_ItemChecked);
            //
            // panelDown
            //
            this.panelDown.Controls.Add(this.btnCancel);
            this.panelDown.Controls.Add(this.btnOK);
            this.panelDown.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelDown.Location = new System.Drawing.Point(0, 212);
            this.panelDown.Name = "panelDown";
            this.panelDown.Size = new System.Drawing.Size(468, 42);
            this.panelDown.TabIndex = 0;
            //
            // btnCancel
            //
            this.btnCancel.Location = new System.Drawing.Point(375, 12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = ResManager.LoadKDString("取消(&C)", "002417030020553", SubSystemType.REPORT);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // btnOK
            //
            this.btnOK.Location = new System.Drawing.Point(280, 12);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = ResManager.LoadKDString("确定(&O)", "002417030020554", SubSystemType.REPORT);
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            #endregion
            //
            // frmInsertSheet
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(468, 254);
            this.Controls.Add(this.panelAll);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = Resources.Cloud;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInsertSheet";
            this.Location = new System.Drawing.Point(8, mGARTEDORCtrl.Height - this.Height + 120);//调整窗体位置
            this.StartPosition = FormStartPosition.Manual;
            this.Text = ResManager.LoadKDString("插入表页", "002417030020555", SubSystemType.REPORT);

            panelAll.ResumeLayout(false);
            flowLayoutPanel.ResumeLayout(false);
            flowLayoutPanel.PerformLayout();
            panelLeft.ResumeLayout(false);
            tabControl.ResumeLayout(false);
            tabGeneral.ResumeLayout(false);
            tabSample.ResumeLayout(false);
            tabDynamicSample.ResumeLayout(false);
            tabCustomSample.ResumeLayout(false);
            panelDown.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private Panel panelAll;
        private Label labelExplain;
        private Panel panelLeft;
        private TabControl tabControl;
        private TabPage tabGeneral;
        private TabPage tabSample;
        private TabPage tabDynamicSample;
        private TabPage tabCustomSample;
        private Panel panelDown;
        private Button btnCancel;
        private Button btnOK;
        private ListView listGeneralView;
        private ListView listSampleView;
        private ListView listDynamicSampleView;
        private ListView listCustomSampleView;
        private ImageList imageList;
        private FlowLayoutPanel flowLayoutPanel;
    }
}
