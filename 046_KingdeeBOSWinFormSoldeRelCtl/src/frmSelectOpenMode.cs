/*
 * Asks the user whether to open a report in Mutex or Share mode. Click handlers keep the two radio
 * buttons exclusive, and the constructor preselects Share. The OpenMode property maps whichever
 * button is checked to an enum value. OK and Cancel set DialogResult and hide the form rather than
 * close it, so the caller can still read OpenMode from the same instance.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.MeldaRo.Enums;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public class frmSelectOpenMode : Kingdee.BOS.WinForm.Ctrl.KDDynamicForm
    {
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnOK;
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnCancel;
        private Kingdee.BOS.WinForm.Ctrl.KDRadioButton rbtMutex;
        private Kingdee.BOS.WinForm.Ctrl.KDRadioButton rbtShare;

        public frmSelectOpenMode() : base("GARTEDOR_frmSelectOpenMode")
        {
            // The radio fields are assigned only in InitializeComponent, so this body depends on
            // that override having run during base construction.
            this.rbtShare.Checked = true;
            this.rbtMutex.Checked = false;
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.btnOK = this.GetControl<Ctrl.KDWorkButton>("FBtnOK");
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel = this.GetControl<Ctrl.KDWorkButton>("FBtnCancel");
            this.btnCancel.Click += new EventHandler(btnCancel_Click);
            this.rbtMutex = (Kingdee.BOS.WinForm.Ctrl.KDRadioButton)this.GetControl<Ctrl.KDItemContainer>("FRdoMutex").Control;
            this.rbtShare = (Kingdee.BOS.WinForm.Ctrl.KDRadioButton)this.GetControl<Ctrl.KDItemContainer>("FRdoShare").Control;
            this.rbtMutex.Click += new EventHandler(rbtMutex_Click);
            this.rbtShare.Click += new EventHandler(rbtShare_Click);
        }

        private void rbtMutex_Click(object sender, EventArgs e)
        {
            // Both buttons are set explicitly, so after either click exactly one is checked.
            this.rbtMutex.Checked = true;
            this.rbtShare.Checked = false;
        }

        private void rbtShare_Click(object sender, EventArgs e)
        {
            this.rbtMutex.Checked = false;
            this.rbtShare.Checked = true;
        }

        /// <summary>
        /// 获取当前使用的打开模式
        /// </summary>
        public GARTEDOREnums.enumReportOpenMode OpenMode
        {
            get
            {
                // Mutex is tested first, so it wins if both are checked; None is returned only
                // when neither is checked.
                if (this.rbtMutex.Checked)
                {
                    return GARTEDOREnums.enumReportOpenMode.Mutex;
                }
                else if (this.rbtShare.Checked)
                {
                    return GARTEDOREnums.enumReportOpenMode.Share;
                }
                else
                {
                    return GARTEDOREnums.enumReportOpenMode.None;
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            // Hiding leaves the instance alive for the caller to read OpenMode.
            this.Hide();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }
    }
}
