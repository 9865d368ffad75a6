namespace Kingdee.BOS.WinForm.CommonFilter
{
    partial class CommonFilterSummaryPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.lblSelectSummary = new System.Windows.Forms.Label();
            this.lblAllSummary = new System.Windows.Forms.Label();
            this.btnDownSummary = new System.Windows.Forms.Button();
            this.listSelectSummary = new System.Windows.Forms.ListBox();
            this.btnUpSummary = new System.Windows.Forms.Button();
            this.btnDeleteSummary = new System.Windows.Forms.Button();
            this.listAllSummary = new System.Windows.Forms.ListBox();
            this.btnAddSummary = new System.Windows.Forms.Button();
            this.panelSelectSummary = new System.Windows.Forms.Panel();
            this.panelAllSummary = new System.Windows.Forms.Panel();
            this.panelSelectSummary.SuspendLayout();
            this.panelAllSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSelectSummary
            // 
            this.lblSelectSummary.AutoSize = true;
            this.lblSelectSummary.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSelectSummary.Location = new System.Drawing.Point(0, 0);
            this.lblSelectSummary.Name = "lblSelectSummary";
            this.lblSelectSummary.Size = new System.Drawing.Size(67, 15);
            this.lblSelectSummary.TabIndex = 5;
            this.lblSelectSummary.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("汇总字段", "002427030012322", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.lblSelectSummary.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblAllSummary
            // 
            this.lblAllSummary.AutoSize = true;
            this.lblAllSummary.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblAllSummary.Location = new System.Drawing.Point(0, 0);
            this.lblAllSummary.Name = "lblAllSummary";
            this.lblAllSummary.Size = new System.Drawing.Size(112, 15);
            this.lblAllSummary.TabIndex = 3;
            this.lblAllSummary.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("可供汇总的字段", "002427030012325", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.lblAllSummary.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnDownSummary
            // 
            this.btnDownSummary.Location = new System.Drawing.Point(164, 398);
            this.btnDownSummary.Name = "btnDownSummary";
            this.btnDownSummary.Size = new System.Drawing.Size(65, 30);
            this.btnDownSummary.TabIndex = 21;
            this.btnDownSummary.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("下移", "002427030012304", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.btnDownSummary.UseVisualStyleBackColor = true;
            this.btnDownSummary.Click += new System.EventHandler(this.btnDownSummary_Click);
            // 
            // listSelectSummary
            // 
            this.listSelectSummary.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listSelectSummary.FormattingEnabled = true;
            this.listSelectSummary.ItemHeight = 15;
            this.listSelectSummary.Items.AddRange(new object[] {
                Kingdee.BOS.Resource.ResManager.LoadKDString("部门", "002427030012328", Kingdee.BOS.Resource.SubSystemType.BOS),
                Kingdee.BOS.Resource.ResManager.LoadKDString("职员", "002427030012331", Kingdee.BOS.Resource.SubSystemType.BOS),
                Kingdee.BOS.Resource.ResManager.LoadKDString("组织机构", "002427030012334", Kingdee.BOS.Resource.SubSystemType.BOS)});
            this.listSelectSummary.Location = new System.Drawing.Point(0, 34);
            this.listSelectSummary.Name = "listSelectSummary";
            this.listSelectSummary.Size = new System.Drawing.Size(130, 124);
            this.listSelectSummary.TabIndex = 4;
            this.listSelectSummary.SelectedIndexChanged += new System.EventHandler(this.listSelectSummary_SelectedIndexChanged);
            this.listSelectSummary.DoubleClick += new System.EventHandler(this.listSelectSummary_DoubleClick);
            // 
            // btnUpSummary
            // 
            this.btnUpSummary.Location = new System.Drawing.Point(164, 341);
            this.btnUpSummary.Name = "btnUpSummary";
            this.btnUpSummary.Size = new System.Drawing.Size(65, 30);
            this.btnUpSummary.TabIndex = 20;
            this.btnUpSummary.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("上移", "002427030012316", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.btnUpSummary.UseVisualStyleBackColor = true;
            this.btnUpSummary.Click += new System.EventHandler(this.btnUpSummary_Click);
            // 
            // btnDeleteSummary
            // 
            this.btnDeleteSummary.Location = new System.Drawing.Point(164, 283);
            this.btnDeleteSummary.Name = "btnDeleteSummary";
            this.btnDeleteSummary.Size = new System.Drawing.Size(65, 30);
            this.btnDeleteSummary.TabIndex = 19;
            this.btnDeleteSummary.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("删除", "002427030012262", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.btnDeleteSummary.UseVisualStyleBackColor = true;
            this.btnDeleteSummary.Click += new System.EventHandler(this.btnDeleteSummary_Click);
            // 
            // listAllSummary
            // 
            this.listAllSummary.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listAllSummary.FormattingEnabled = true;
            this.listAllSummary.ItemHeight = 15;
            this.listAllSummary.Items.AddRange(new object[] {
                Kingdee.BOS.Resource.ResManager.LoadKDString("部门", "002427030012328", Kingdee.BOS.Resource.SubSystemType.BOS),
                Kingdee.BOS.Resource.ResManager.LoadKDString("职员", "002427030012331", Kingdee.BOS.Resource.SubSystemType.BOS),
                Kingdee.BOS.Resource.ResManager.LoadKDString("组织机构", "002427030012334", Kingdee.BOS.Resource.SubSystemType.BOS)});
            this.listAllSummary.Location = new System.Drawing.Point(0, 52);
            this.listAllSummary.Name = "listAllSummary";
            this.listAllSummary.Size = new System.Drawing.Size(130, 139);
            this.listAllSummary.TabIndex = 2;
            this.listAllSummary.DoubleClick += new System.EventHandler(this.listAllSummary_DoubleClick);
            // 
            // btnAddSummary
            // 
            this.btnAddSummary.ImageIndex = 13;
            this.btnAddSummary.Location = new System.Drawing.Point(164, 120);
            this.btnAddSummary.Name = "btnAddSummary";
            this.btnAddSummary.Size = new System.Drawing.Size(65, 30);
            this.btnAddSummary.TabIndex = 18;
            this.btnAddSummary.Text = Kingdee.BOS.Resource.ResManager.LoadKDString("增加", "002427030012319", Kingdee.BOS.Resource.SubSystemType.BOS);
            this.btnAddSummary.UseVisualStyleBackColor = true;
            this.btnAddSummary.Click += new System.EventHandler(this.btnAddSummary_Click);
            // 
            // panelSelectSummary
            // 
            this.panelSelectSummary.Controls.Add(this.lblSelectSummary);
            this.panelSelectSummary.Controls.Add(this.listSelectSummary);
            this.panelSelectSummary.Location = new System.Drawing.Point(8, 280);
            this.panelSelectSummary.Name = "panelSelectSummary";
            this.panelSelectSummary.Size = new System.Drawing.Size(130, 158);
            this.panelSelectSummary.TabIndex = 17;
            // 
            // panelAllSummary
            // 
            this.panelAllSummary.Controls.Add(this.lblAllSummary);
            this.panelAllSummary.Controls.Add(this.listAllSummary);
            this.panelAllSummary.Location = new System.Drawing.Point(8, 54);
            this.panelAllSummary.Name = "panelAllSummary";
            this.panelAllSummary.Size = new System.Drawing.Size(130, 191);
            this.panelAllSummary.TabIndex = 16;
            // 
            // CommonFilterSummaryPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnDownSummary);
            this.Controls.Add(this.btnUpSummary);
            this.Controls.Add(this.btnDeleteSummary);
            this.Controls.Add(this.btnAddSummary);
            this.Controls.Add(this.panelSelectSummary);
            this.Controls.Add(this.panelAllSummary);
            this.Name = "CommonFilterSummaryPanel";
            this.Size = new System.Drawing.Size(232, 467);
            this.Load += new System.EventHandler(this.CommonFilterSummaryPanel_Load);
            this.Resize += new System.EventHandler(this.CommonFilterSummaryPanel_Resize);
            this.panelSelectSummary.ResumeLayout(false);
            this.panelSelectSummary.PerformLayout();
            this.panelAllSummary.ResumeLayout(false);
            this.panelAllSummary.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblSelectSummary;
        private System.Windows.Forms.Label lblAllSummary;
        private System.Windows.Forms.Button btnDownSummary;
        private System.Windows.Forms.ListBox listSelectSummary;
        private System.Windows.Forms.Button btnUpSummary;
        private System.Windows.Forms.Button btnDeleteSummary;
        private System.Windows.Forms.ListBox listAllSummary;
        private System.Windows.Forms.Button btnAddSummary;
        private System.Windows.Forms.Panel panelSelectSummary;
        private System.Windows.Forms.Panel panelAllSummary;
    }
}
