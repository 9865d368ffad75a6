/*
 * Shows and edits a report's note as rich text inside a dynamic form whose panel and toolbar come
 * from the form definition. On load the note is fetched from the report service and URL-decoded
 * into the RichTextBox; saving URL-encodes the current RTF and sends it back for the same RptID.
 * Toolbar clicks are routed by item name to font, colour, text-file import, attachment, save and
 * close actions. The constructor flag can switch the editor and every toolbar item except close to
 * read-only.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Web;
using System.IO;
using DevExpress.XtraBars;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDORCommon;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public class frmRptShowInfo : KDDynamicForm
    {
        private KDPanel pnlMain;
        private RichTextBox txtContent;
        private FontDialog fontDialog1;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private OpenFileDialog txtDialog;
        private Context _context;
        private GARTEDORContext _gartedorContext;
        public Guid RptID { get; set; }

        /// <summary>
        /// When isEnable is false, the text box and all toolbar items other than close are
        /// disabled, but the close button stays usable.
        /// </summary>
        public frmRptShowInfo(Context context,GARTEDORContext gartedorContext, Guid rptId, bool isEnable = true)
            : base("gartedor_rptshowinfo")
        {
            this.RptID = rptId;
            _context = context;
            _gartedorContext = gartedorContext;
            this.EnableElement(isEnable);
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            MaximizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.StartPosition = FormStartPosition.CenterScreen;
            pnlMain = GetControl<KDPanel>("FPnlMain");

            txtContent = new RichTextBox();

            this.fontDialog1 = new FontDialog();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.txtDialog = new OpenFileDialog();

            txtContent.Dock = DockStyle.Fill;
            txtContent.Location = new System.Drawing.Point(0, 0);
            txtContent.Name = "txtContent";
            txtContent.Size = new System.Drawing.Size(592, 328);
            txtContent.TabIndex = 0;
            txtContent.Text = "";
            this.pnlMain.Controls.Add(txtContent);

            this.txtDialog.FileName = "openFileDialog1";
            this.txtDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.txtDialog_FileOk);
            BarMenu.ItemClick += new ItemClickEventHandler(this.BarMenu_ItemClick);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            #region 获取数据
            GARTEDORRptServiceProxy proxy = new GARTEDORRptServiceProxy();
            // The service returns the RTF URL-encoded, so it is decoded before assignment,
            // mirroring the encoding in Save.
            txtContent.Rtf = HttpUtility.UrlDecode(proxy.GetReprotShowInformation(_gartedorContext, RptID));
            #endregion
        }

        private void EditFont()
        {
            // With nothing selected, the user may apply the font to the whole text; answering No
            // leaves the text unchanged and skips the font dialog.
            if (string.IsNullOrWhiteSpace(txtContent.SelectedText))
            {
                if (ShowMsgHelper.ShowMessage(ResManager.LoadKDString("没有选定文本，是否要全文操作？", "002417030020244", SubSystemType.BOS, new object[0]),MessageBoxButtons.YesNo) == DialogResult.Yes )
                {
                    txtContent.SelectAll();
                }
                else
                    return;
            }
            if (fontDialog1.ShowDialog() == DialogResult.OK)
            {
                txtContent.SelectionFont = fontDialog1.Font;
            }
        }

        private void EditColor()
        {
            // Same choice as in EditFont: either select everything or abort before the colour
            // dialog opens.
            if (string.IsNullOrWhiteSpace(txtContent.SelectedText))
            {
                if (ShowMsgHelper.ShowMessage(ResManager.LoadKDString("没有选定文本，是否要全文操作？", "002417030020244", SubSystemType.BOS, new object[0]),MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    txtContent.SelectAll();
                }
                else
                    return;
            }
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                txtContent.SelectionColor = colorDialog1.Color;
            }
        }

        private void Save()
        {
            GARTEDORRptServiceProxy proxy = new GARTEDORRptServiceProxy();
            // RTF is URL-encoded before sending, and OnLoad decodes it on the way back. The
            // success message shows only after this call returns without throwing.
            proxy.UpdateShowInformation(_gartedorContext, RptID, HttpUtility.UrlEncode(txtContent.Rtf));

            ShowMsgHelper.ShowMessage(ResManager.LoadKDString("保存成功！", "002411030020061", SubSystemType.BOS, new object[0]));
        }

        private void Cancel()
        {
            // Hides rather than closes, so the form instance and its text stay in memory.
            base.Hide();
        }

        private void ImportFromText()
        {
            txtDialog.Title = ResManager.LoadKDString("选择文本文件", "002417030020245", SubSystemType.BOS, new object[0]);
            txtDialog.Filter = ResManager.LoadKDString("*.txt(文本文件)|*.txt", "002417030020246", SubSystemType.BOS, new object[0]);
            // Importing replaces the note, so a non-blank note needs confirmation first; if the
            // user declines, no file dialog opens.
            if (!string.IsNullOrWhiteSpace(txtContent.Text))
            {
                if (ShowMsgHelper.ShowMessage(string.Format(ResManager.LoadKDString("目前报表附注中存在信息，引入文件后，将替换当前信息。{0}是否继续？", "002417000008232", SubSystemType.BOS, new object[0]), Environment.NewLine),MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    txtDialog.ShowDialog();
                }
            }
            else
            {
                txtDialog.ShowDialog();
            }
        }

        private void txtDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // CheckFileExists is the dialog's setting, not a check of the chosen file.
            if (txtDialog.CheckFileExists)
            {
                FileStream fs = File.Open(txtDialog.FileName, FileMode.Open, FileAccess.Read);
                // The whole file is read into memory in one buffer.
                byte[] by = new byte[(int)fs.Length];
                fs.Read(by, 0, (int)fs.Length);
                fs.Close();
                fs.Dispose();

                // Bytes are decoded with the system default encoding, and assigning Text replaces
                // any RTF formatting with plain text.
                this.txtContent.Text = Encoding.Default.GetString(by);
            }

        }

        private void EditAttachment()
        {
            frmRptAttachment frmAttachment = new frmRptAttachment(_context, _gartedorContext, RptID);
            frmAttachment.ShowDialog();
        }

        private void BarMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Item names are upper-cased, so matching ignores case; unknown items fall to default
            // and do nothing.
            switch (e.Item.Name.ToUpperInvariant())
            {
                case "TBFONT":  //设置字体
                    EditFont();
                    break;
                case "TBCOLOR":  //设置颜色
                    EditColor();
                    break;
                case "TBIMPORT":  //从文件读取附注信息
                    ImportFromText();
                    break;
                case "TBATTACHMENT":  //管理附件
                    EditAttachment();
                    break;
                case "TBSAVE":   //保存
                    Save();
                    break;
                case "TBCLOSE":  //退出
                    Cancel();
                    break;
                default:
                    break;
            }
        }

        private void EnableElement(bool enable)
        {
            this.txtContent.Enabled = enable;
            for (int i = 0; i < this.BarMenu.Items.Count; i++)
            {
                BarItem bar = this.BarMenu.Items[i];
                bar.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                // Every item is given caption-plus-glyph style, but the close item never changes
                // its enabled state, so a read-only form can still be closed.
                if (bar.Name.ToLowerInvariant() != "tbclose")
                    bar.Enabled = enable;
            }
        }
    }
}
