/*
 * Shows a modal dialog that sets a new lock password for the report behind the given report
 * control. On OK, the two trimmed entries are checked for a match, and the stored lock value for
 * the report's FRptID is fetched through the service proxy. The second comma-separated part of
 * that value is used as the key for GenVSecurityPW. The result is written back with
 * SetSampleLockPwd. DialogResult tells the caller whether the reset succeeded (OK), was cancelled,
 * or met a malformed stored value (Abort).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessForm
{
    public class frmLockReset : XtraForm
    {
        private Kingdee.BOS.Context    _ctx;
        private Kingdee.BOS.GARTEDORContext _gartedorCtx;
        private ReportCtl              _rptCtrl;
        private IContainer components;
        private LabelControl lblPwd;
        private TextEdit txtPwd;
        private LabelControl lblNewPwd;
        private TextEdit txtNewPwd;
        private SimpleButton btnCancel;
        private SimpleButton btnOK;
        private PanelControl panelDown;
        private PanelControl panelUp;

        /// <summary>
        /// The contexts and report control are kept for the OK handler, which passes _gartedorCtx
        /// and _rptCtrl.FRptID to both service calls.
        /// </summary>
        public frmLockReset(Kingdee.BOS.Context ctx, Kingdee.BOS.GARTEDORContext gartedorCtx, ReportCtl rptCtrl)
        {
            this.InitializeComponent();
            this._ctx     = ctx;
            this._gartedorCtx  = gartedorCtx;
            this._rptCtrl = rptCtrl;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string pwd1 = this.txtPwd.Text.Trim();
            string pwd2 = this.txtNewPwd.Text.Trim();
            var svcProxy = new GARTEDORRptServiceProxy();
            string lockPWD = svcProxy.GetSampleLockPwd(_gartedorCtx, _rptCtrl.FRptID.ToString()).Trim();
            // The stored value must split into exactly two parts on commas: "a,b" gives fc "b",
            // while "a" or "a,b,c" ends the dialog with Abort and no message.
            string[] lockPwdArr = lockPWD.Split(new string[] { "," }, StringSplitOptions.None);
            if (lockPwdArr.Length != 2)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                return;
            }
            string fc = lockPwdArr[1].Trim();
            // A blank second part, as in "a, ", falls back to the shared key, so the new value is
            // always derived with some key.
            if (string.IsNullOrWhiteSpace(fc))
            {
                fc = ConfidentialDataSecurityUtil.ConfidentialDataSecurityKey;
            }
            // Going by the labels, txtPwd holds the new password and txtNewPwd its confirmation; a
            // mismatch leaves the dialog open for another try.
            if (!pwd1.Equals(pwd2))
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("新密码两次输入不一致！", "002417000002961",SubSystemType.SOLDEREL));
                return;
            }
            string newPwd            = ConfidentialDataSecurityUtil.GenVSecurityPW(pwd1, fc);
            // The same fc used to derive newPwd is stored alongside it.
            bool   isSampleLockReset = svcProxy.SetSampleLockPwd(_gartedorCtx, _rptCtrl.FRptID.ToString(), newPwd, fc);
            if (isSampleLockReset)
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("重置密码成功！", "002417000002963", SubSystemType.SOLDEREL));
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            else
            {
                // On failure the dialog stays open and DialogResult is left unchanged.
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("重置密码失败，请联系该Cloud系统管理员！", "002417000002964", SubSystemType.SOLDEREL));
            }
        }

        /// <summary>
        /// Lets Enter on the focused OK button run the same handler as a click.
        /// </summary>
        private void btnOK_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.btnOK_Click(sender, e);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblPwd = new DevExpress.XtraEditors.LabelControl();
            this.txtPwd = new DevExpress.XtraEditors.TextEdit();
            this.lblNewPwd = new DevExpress.XtraEditors.LabelControl();
            this.txtNewPwd = new DevExpress.XtraEditors.TextEdit();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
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
            this.lblPwd.Location = new System.Drawing.Point(25, 30);
            this.lblPwd.Name = "lblPwd";
            this.lblPwd.Size = new System.Drawing.Size(72, 14);
            this.lblPwd.Text = ResManager.LoadKDString("      新密码", "002417000002966",SubSystemType.SOLDEREL);
            // 
            // txtPwd
            // 
            this.txtPwd.Location = new System.Drawing.Point(90, 30);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.TabIndex = 1;
            this.txtPwd.Size = new System.Drawing.Size(170, 21);
            this.txtPwd.Properties.UseSystemPasswordChar = true;
            // 
            // lblNewPwd
            // 
            this.lblNewPwd.Location = new System.Drawing.Point(20, 60);
            this.lblNewPwd.Name = "lblNewPwd";
            this.lblNewPwd.Size = new System.Drawing.Size(72, 14);
            this.lblNewPwd.Text = ResManager.LoadKDString("新密码确认", "002417000002967",SubSystemType.SOLDEREL);
            // 
            // txtNewPwd
            // 
            this.txtNewPwd.Location = new System.Drawing.Point(90, 60);
            this.txtNewPwd.Name = "txtNewPwd";
            this.txtNewPwd.TabIndex = 2;
            this.txtNewPwd.Size = new System.Drawing.Size(170, 21);
            this.txtNewPwd.Properties.UseSystemPasswordChar = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(100, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = ResManager.LoadKDString("确定", "002417030020242",SubSystemType.SOLDEREL);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnOK.KeyDown += new KeyEventHandler(btnOK_KeyDown);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(200, 5);
            this.btnCancel.Name = "btnReset";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = ResManager.LoadKDString("取消", "002417030020241",SubSystemType.SOLDEREL);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panelUp
            // 
            this.panelUp.Controls.Add(this.lblPwd);
            this.panelUp.Controls.Add(this.lblNewPwd);
            this.panelUp.Controls.Add(this.txtPwd);
            this.panelUp.Controls.Add(this.txtNewPwd);
            this.panelUp.Dock = DockStyle.Fill;
            this.panelUp.Location = new Point(0, 0);
            this.panelUp.Name = "panelUp";
            this.panelUp.Size = new System.Drawing.Size(328, 110);
            // 
            // panelDown
            // 
            this.panelDown.Controls.Add(this.btnCancel);
            this.panelDown.Controls.Add(this.btnOK);
            this.panelDown.Dock = DockStyle.Bottom;
            this.panelDown.Location = new Point(0, 166);
            this.panelDown.Name = "panelDown";
            this.panelDown.Size = new System.Drawing.Size(315, 31);
            // 
            // frmLockReset
            // 
            this.Icon = Kingdee.BOS.WinForm.SoldeRelCtl.Properties.Resources.Cloud;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(315, 140);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Controls.Add(this.panelUp);
            this.Controls.Add(this.panelDown);
            this.Name = "frmLockReset";
            this.Text = ResManager.LoadKDString("重置密码", "002417000002968", SubSystemType.SOLDEREL);
            ((System.ComponentModel.ISupportInitialize)(this.panelDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelUp)).EndInit();
            this.panelDown.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
