/*
 * Asks for a report's lock password and closes with OK when it matches the value stored for the
 * report or its sample. btnOK_Click fetches a two-part "stored,key" reply through the service
 * proxy, derives a value from the typed text and the key, and compares it with the stored part. A
 * mismatch shows a message, clears the field and leaves the dialog open. The reset button appears
 * only in sample mode and opens frmLockReset.
 */
using Kingdee.BOS;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.SyveDor;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessForm
{
    public partial class frmLockPwd : DevExpress.XtraEditors.XtraForm
    {
        private Context _ctx = null;
        private GARTEDORContext _gartedorCtx = null;
        /// <summary>
        /// Decides which id is looked up, FRptID or FSampleID, and whether the reset button is
        /// shown.
        /// </summary>
        private bool _isSample = false;
        private ReportCtl _rptCtrl = null;

        public frmLockPwd(Context ctx, GARTEDORContext gartedorCtx, bool isSample, ReportCtl rptCtrl)
        {
            InitializeComponent();

            _ctx = ctx;
            _gartedorCtx = gartedorCtx;
            _isSample = isSample;
            _rptCtrl = rptCtrl;

            InitForm();
        }

        private void InitForm()
        {
            if (_isSample)
            {
                btnReset.Visible = true;
            }
            else
            {
                btnReset.Visible = false;
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string pwd = txtPwd.Text.Trim();

            //查询密码
            string id = string.Empty;
            GARTEDORRptServiceProxy env = new GARTEDORRptServiceProxy();
            if (_isSample)
            {
                // In sample mode the report's own FRptID is used; otherwise its FSampleID is used.
                Guid sampleId = _rptCtrl.FRptID;
                id = sampleId.ToString();
            }
            else
            {
                id = _rptCtrl.FSampleID.ToString();
            }
            string result = env.GetSampleLockPwd(_gartedorCtx, id).Trim();
            string[] lst = result.Split(',');
            // The reply must split into exactly two parts. "X,Y" passes, while "X" or "X,Y,Z" ends
            // the dialog with Abort.
            if (lst.Length != 2)
            {
                this.DialogResult = DialogResult.Abort;
                return;
            }
            string encryption = lst[0];
            string privateKey = lst[1];

            //判断是否为空
            if (string.IsNullOrWhiteSpace(encryption) && string.IsNullOrWhiteSpace(pwd))
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
            if (string.IsNullOrWhiteSpace(privateKey))
            {
                // A blank key falls back to the shared key from ConfidentialDataSecurityUtil.
                privateKey = ConfidentialDataSecurityUtil.ConfidentialDataSecurityKey;
            }
            // The derived value must match the stored part exactly; Equals here is an ordinal,
            // case-sensitive comparison.
            string encryp = ConfidentialDataSecurityUtil.GenVSecurityPW(pwd, privateKey);
            //判断密码
            if (encryp.Equals(encryption))
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("密码输入不正确，请重新输入！", "002417000002959", SubSystemType.GARTEDOR));
                txtPwd.Text = string.Empty;
            }
        }

        /// <summary>
        /// 确定按钮快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the OK button runs the same check as a click.
            if (e.KeyCode == Keys.Enter)
            {
                btnOK_Click(sender, e);
            }
        }

        /// <summary>
        /// 重置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, EventArgs e)
        {
            frmLockReset frm = new frmLockReset(_ctx, _gartedorCtx, _rptCtrl);
            // The reset dialog's result is not read, and this dialog stays open afterward, so the
            // user must still enter a password.
            frm.ShowDialog();
        }

        /// <summary>
        /// 重置按钮快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                btnReset_Click(sender, e);
            }
        }
    }
}
