using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessForm
{
    partial class frmLockPwd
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

        private void InitializeComponent()
        {
            this.lblPwd = new DevExpress.XtraEditors.LabelControl();
            this.txtPwd = new DevExpress.XtraEditors.TextEdit();
            this.btnReset = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.panelDown = new DevExpress.XtraEditors.PanelControl();
            this.panelUp = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelUp)).BeginInit();
            this.panelDown.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPwd
            // 
            this.lblPwd.Location = new System.Drawing.Point(40, 33);
            this.lblPwd.Name = "lblPwd";
            this.lblPwd.Size = new System.Drawing.Size(72, 14);
            this.lblPwd.Text = ResManager.LoadKDString("密   码", "002417000002956", SubSystemType.GARTEDOR);
            // 
            // txtPwd
            // 
            this.txtPwd.Enabled = true;
            this.txtPwd.Location = new System.Drawing.Point(90, 33);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.TabIndex = 0;
            this.txtPwd.Size = new System.Drawing.Size(170, 21);
            this.txtPwd.Properties.UseSystemPasswordChar = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(127, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = ResManager.LoadKDString("确定", "002417030020242", SubSystemType.GARTEDOR);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnOK.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnOK_KeyDown);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(223, 5);
            this.btnReset.Name = "btnCancel";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 2;
            this.btnReset.Text = ResManager.LoadKDString("重置", "002417000002957", SubSystemType.GARTEDOR);
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            this.btnReset.KeyDown += new System.Windows.Forms.KeyEventHandler(this.btnReset_KeyDown);
            // 
            // panelUp
            // 
            this.panelUp.Controls.Add(this.lblPwd);
            this.panelUp.Controls.Add(this.txtPwd);
            this.panelUp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelUp.Location = new System.Drawing.Point(0, 0);
            this.panelUp.Name = "panelUp";
            this.panelUp.Size = new System.Drawing.Size(328, 90);
            // 
            // panelDown
            // 
            this.panelDown.Controls.Add(this.btnReset);
            this.panelDown.Controls.Add(this.btnOK);
            this.panelDown.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelDown.Location = new System.Drawing.Point(0, 166);
            this.panelDown.Name = "panelDown";
            this.panelDown.Size = new System.Drawing.Size(315, 31);
            // 
            // frmLockPwd
            // 
            this.Icon = global::Kingdee.BOS.WinForm.SoldeRelCtl.Properties.Resources.Cloud;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(315, 110);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Controls.Add(this.panelUp);
            this.Controls.Add(this.panelDown);
            this.Name = "frmLockPwd";
            this.Text = ResManager.LoadKDString("密码", "002417000002958", SubSystemType.GARTEDOR);
            ((System.ComponentModel.ISupportInitialize)(this.panelDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelUp)).EndInit();
            this.panelDown.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl lblPwd;
        private DevExpress.XtraEditors.TextEdit txtPwd;
        private DevExpress.XtraEditors.SimpleButton btnReset;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.PanelControl panelDown;
        private DevExpress.XtraEditors.PanelControl panelUp;
    }
}
