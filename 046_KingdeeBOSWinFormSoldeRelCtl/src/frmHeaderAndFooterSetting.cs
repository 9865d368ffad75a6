/*
 * Provides a dialog for editing a print header or footer as three rich-text sections (left, center
 * and right), which callers read and write as RTF strings. Whichever box last got focus becomes
 * the target of the toolbar buttons. The font and color buttons restyle that whole box. The other
 * buttons insert an ampersand-prefixed keyword from HeaderAndFooterParser at its caret. OK sets
 * the result and hides the form, while Cancel sets the result and closes it.
 */
using Kingdee.BOS.WinForm.GARTEDORCommon;
using Kingdee.BOS.Resource;
using System;
using DevExpress.XtraEditors;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public partial class frmHeaderAndFooterSetting : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set once by the constructor. A value of 0 titles the tab as header and 1 as footer; any
        /// other value keeps the designer's header caption.
        /// </summary>
        public int HeaderOrFooter { get; private set; }
        /// <summary>
        /// Stays null until one of the three boxes receives focus.
        /// </summary>
        private System.Windows.Forms.RichTextBox _activeTextBox;

        /// <summary>
        /// Passes RTF straight through to the box, so a font or color chosen in the dialog is kept
        /// in the string the caller reads back.
        /// </summary>
        public string LeftRTF
        {
            get { return this.rtxtLeft.Rtf; }
            set { this.rtxtLeft.Rtf = value;}
        }
        public string CenterRTF
        {
            get { return this.rtxtCenter.Rtf; }
            set { this.rtxtCenter.Rtf = value; }
        }
        public string RightRTF
        {
            get { return this.rtxtRight.Rtf; }
            set { this.rtxtRight.Rtf = value; }
        }

        /// <summary>
        /// Falls back to the left box while no box has had focus yet, so a button pressed first
        /// acts on the left section.
        /// </summary>
        private System.Windows.Forms.RichTextBox ActiveTextBox
        {
            get {
                if (this._activeTextBox == null)
                {
                    this._activeTextBox = this.rtxtLeft;
                }
                return this._activeTextBox;
            }
            set {
                _activeTextBox = value;
            }
        }

        public frmHeaderAndFooterSetting(int headerOrFooter)
        {
            InitializeComponent();
            HeaderOrFooter = headerOrFooter;
            switch (headerOrFooter)
            {
                case 0:
                    this.tabMain.Text = ResManager.LoadKDString("页眉", "002417030020340", SubSystemType.BOS, new object[0]);
                    break;
                case 1:
                    this.tabMain.Text = ResManager.LoadKDString("页脚", "002417030020341", SubSystemType.BOS, new object[0]);
                    break;
            }
            // All three boxes share one handler, which records the sender as the target for later
            // button clicks.
            rtxtLeft.GotFocus += rtxt_GotFocus;
            rtxtRight.GotFocus += rtxt_GotFocus;
            rtxtCenter.GotFocus += rtxt_GotFocus;
        }

        private void btnFont_Click(object sender, EventArgs e)
        {
            if (this.fontDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Assigning Font on the control restyles all of its text, not only the current
                // selection.
                ActiveTextBox.Font = this.fontDialog1.Font;
            }
        }
        private void btnColor_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                ActiveTextBox.ForeColor = this.colorDialog1.Color;
            }
        }
        private void btnPageIndex_Click(object sender, EventArgs e)
        {
            // Setting SelectedText replaces the selection, or inserts at the caret when nothing is
            // selected, with an ampersand followed by the parser's keyword.
            ActiveTextBox.SelectedText = string.Format("&{0}", HeaderAndFooterParser.KEYWORD_PAGE_INDEX );
        }
        private void btnPageCount_Click(object sender, EventArgs e)
        {
            ActiveTextBox.SelectedText = string.Format("&{0}", HeaderAndFooterParser.KEYWORD_PAGE_COUNT);
        }
        private void btnDate_Click(object sender, EventArgs e)
        {
            ActiveTextBox.SelectedText = string.Format("&{0}", HeaderAndFooterParser.KEYWORD_DATE );
        }
        private void btnTime_Click(object sender, EventArgs e)
        {
            ActiveTextBox.SelectedText = string.Format("&{0}", HeaderAndFooterParser.KEYWORD_TIME);
        }
        private void btnSheetName_Click(object sender, EventArgs e)
        {
            ActiveTextBox.SelectedText = string.Format("&{0}", HeaderAndFooterParser.KEYWORD_SHEET_NAME);
        }
        private void btnRptName_Click(object sender, EventArgs e)
        {
            ActiveTextBox.SelectedText = string.Format("&{0}", HeaderAndFooterParser.KEYWORD_REPORT_NAME);
        }

        private void rtxt_GotFocus(object sender, EventArgs e)
        {
            // The cast relies on this handler being attached only to the three RichTextBox
            // controls, as the constructor does.
            this.ActiveTextBox = (System.Windows.Forms.RichTextBox)sender;
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // Hides rather than closes after setting OK.
            this.Hide();
        }
    }
}
