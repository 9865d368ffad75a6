/*
 * Dialog that creates or edits a hyperlink on the active cell. On load it fills a tree with one
 * root node and one child per sheet. It then fills the display text and target cell either with
 * defaults (active sheet, A1) or by parsing the cell's existing hyperlink formula. While the user
 * picks a sheet or types a reference, the display text is kept in "Sheet!Cell" form until the user
 * types into it directly. OK validates the reference and passes the text, sheet, cell and flag to
 * the report control as an undoable hyperlink action.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.WinForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using DevExpress.XtraTreeList.Nodes;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetCellForm
{
    /// <summary>
    /// 超级链接
    /// </summary>
    partial class frmHyperLink : KDDynamicForm
    {
        /// <summary>
        /// Set once a key is pressed in the display-text box, and restored from an existing
        /// hyperlink. While it is true, changes to the tree focus or the link text no longer
        /// rewrite the display text.
        /// </summary>
        private bool blnChangeShowText = false;
        /// <summary>
        /// Target sheet read from an existing hyperlink. When it is empty, focus falls back to the
        /// active sheet.
        /// </summary>
        private string strLinkSheetName;
        #region Properties
        private ReportCtl currWorkBook;

        public ReportCtl CurrWorkBook
        {
            get { return currWorkBook; }
            set { currWorkBook = value; }
        }

        #endregion

        #region Construct
        public frmHyperLink(ReportCtl workBook)
            : base("GARTEDOR_frmHyperLink")
        {
            currWorkBook = workBook;
        }

        #endregion

        #region Private Method

        /// <summary>
        /// 初始化界面控件
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            txtShowText = this.GetControl<KDItemContainer>("FShowText").Control as KDTextField;
            txtShowText.KeyDown += new KeyEventHandler(txtShowText_KeyDown);

            txtLinkText = this.GetControl<KDItemContainer>("FLinkText").Control as KDTextField;
            txtLinkText.TextChanged += new EventHandler(txtLinkText_TextChanged);

            treeView = this.GetControl<KDTreeView>("FTreeView");
            treeView.OptionsBehavior.Editable = false;
            treeView.OptionsSelection.EnableAppearanceFocusedRow = false;
            treeView.OptionsView.ShowColumns = false;
            treeView.OptionsView.ShowHorzLines = false;
            treeView.OptionsView.ShowIndicator = false;
            treeView.OptionsView.ShowVertLines = false;
            treeView.ClearNodes();
            treeView.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(treeView_FocusedNodeChanged);

            btnOK = this.GetControl<KDWorkButton>("FBtnOK");
            btnOK.Click += new EventHandler(btnOK_Click);

            btnCancel = this.GetControl<KDWorkButton>("FBtnCancel");
            btnCancel.Click += new EventHandler(btnCancel_Click);
        }

        private void txtShowText_KeyDown(object sender, KeyEventArgs e)
        {
            blnChangeShowText = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            InitForm();
        }


        private void InitForm()
        {
            BuildTreeView();
            string cellName = "A1";
            // Default display text: a sheet "Sheet1" gives "Sheet1!A1".
            string showText = string.Format("{0}!{1}", currWorkBook.ActiveSheet.FName, cellName);
            if (currWorkBook.ActiveSheet.ActiveCellTypeName == "KDHyperLinkFormat")
            {
                // The formula is split on '|' into display text, sheet, cell and flag, each in
                // brackets. For example, "HyperLink:[Sheet1!B2]|[Sheet1]|[B2]|[False]" gives
                // display "Sheet1!B2", sheet "Sheet1", cell "B2" and flag false.
                string[] strValues = currWorkBook.ActiveCell.ItemFormula.Split('|');
                showText = strValues[0].Replace("HyperLink:[", "").Replace("]", "");
                cellName = strValues[2].Replace("[", "").Replace("]", "");
                strLinkSheetName = strValues[1].Replace("[", "").Replace("]", "");
                blnChangeShowText = Convert.ToBoolean(strValues[3].Replace("[", "").Replace("]", ""));
            }
            // Focusing a node and setting the link text both fire handlers that may rewrite the
            // display text. Assigning txtShowText last keeps the default or parsed value.
            SetFocuseNode();
            txtLinkText.Text = cellName;
            txtShowText.Text = showText;
            
        }

        private void BuildTreeView()
        {
            // The root node's tag is empty and each sheet node is tagged with its sheet name.
            // SetFocuseNode matches on that tag, and the focus handler uses it to tell sheets from
            // the root.
            TreeListNode node = treeView.AppendNode(new object[] { ResManager.LoadKDString("单元格引用", "002417030020528", SubSystemType.ReportCenter) }, null, "");
            for (int i = 0; i < currWorkBook.Sheets.Count; i++)
            {
                string name = currWorkBook.Sheets[i].FName;
                treeView.AppendNode(new object[] { name }, node, name);
            }
            node.Expanded = true;
        }

        private void SetFocuseNode()
        {
            // Searches the children of the top visible node for the node whose tag equals the
            // target sheet name.
            foreach (TreeListNode node in treeView.Nodes[treeView.TopVisibleNodeIndex].Nodes)
            {
                string strCompareName = string.IsNullOrWhiteSpace(strLinkSheetName) ? currWorkBook.ActiveSheet.FName : strLinkSheetName;
                if (node.Tag.ToString() == strCompareName)
                {
                    treeView.SetFocusedNode(node);
                    break;
                }
            }
        }

        private void txtLinkText_TextChanged(object sender, EventArgs e)
        {
            if (!blnChangeShowText)
            {
                // Keeps the part of the display text before the first '!' and replaces the rest
                // with the link text, so "Sheet1!A1" with link "C5" becomes "Sheet1!C5".
                string sheetName = "";
                string[] strValues = txtShowText.Text.Split('!');
                if (strValues != null && strValues.Length > 0)
                {
                    sheetName = strValues[0];
                }
                txtShowText.Text = string.Format("{0}!{1}", sheetName, txtLinkText.Text);
            }
        }

        private void treeView_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
            // OK is disabled on the root node (level 0), so a confirmed link always names a sheet
            // node.
            btnOK.Enabled = e.Node.Level == 0 ? false : true;
            // The root node's empty tag means focusing it never rewrites the display text.
            if (!string.IsNullOrWhiteSpace(e.Node.Tag.ToString()) && !blnChangeShowText)
            {
                txtShowText.Text = string.Format("{0}!{1}", e.Node[0], txtLinkText.Text);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An invalid reference shows a message and keeps the dialog open.
            if (!IsValidReference(txtLinkText.Text))
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("单元格引用不合法.", "002417030020529", SubSystemType.ReportCenter));
                return;
            }
            if (CurrWorkBook.Selection != null)
            {
                // The focused node's value is passed as the sheet name. With no selection nothing
                // is applied, but the dialog still closes with OK.
                CurrWorkBook.PerforHyperLinkUndoAction(txtShowText.Text, treeView.FocusedNode[0].ToString(), txtLinkText.Text, blnChangeShowText);
            }
           
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private bool IsValidReference(string strReference)
        {
            KDRange range = null;
            // The upper-cased reference must resolve through GetRange on every sheet. The first
            // null result rejects it.
            foreach (GARTEDORWorkSheet sheet in currWorkBook.Sheets)
            {
                range = sheet.GetRange(txtLinkText.Text.ToUpper());
                if (range == null)
                {
                    return false;
                }
            }

            // A range such as "A1:B3" needs letters and digits somewhere in each half of the
            // split. A single reference must be letters followed by a number with no leading zero:
            // "AB12" passes, while "A0" and "12A" fail.
            string[] strValue = strReference.Split(':');
            if (strValue.Length > 1)
            {
                System.Text.RegularExpressions.Match matchA = System.Text.RegularExpressions.Regex.Match(strValue[0], @"[A-Za-z]+");
                System.Text.RegularExpressions.Match matchN = System.Text.RegularExpressions.Regex.Match(strValue[0], @"[0-9]+");
                if (matchA.Success && matchN.Success)
                {
                    matchA = System.Text.RegularExpressions.Regex.Match(strValue[1], @"[A-Za-z]+");
                    matchN = System.Text.RegularExpressions.Regex.Match(strValue[1], @"[0-9]+");
                    if (!matchA.Success || !matchN.Success)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                System.Text.RegularExpressions.Match matchStartLetterNumer = System.Text.RegularExpressions.Regex.Match(strReference, @"^[A-Za-z]+[1-9][0-9]*$");
                if (!matchStartLetterNumer.Success)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
