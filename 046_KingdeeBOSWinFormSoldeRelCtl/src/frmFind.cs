/*
 * Runs a find-and-replace dialog over a ReportCtl workbook, searching the active sheet or the
 * whole workbook and replacing either one hit or all hits. InitializeComponent fetches the
 * controls from the form layout, and OnLoad fills the option lists. Check boxes and combo boxes
 * copy their state into private flags, and the searches pass those flags to ReportCtl.Search or
 * PerformReplaceUndoAction. A shared cursor (rowNavigate, columnNavigate, sheetNavigate) and an
 * optional bounded range (the start and end indexes) carry state between clicks. Each hit advances
 * the cursor through RefreshStartRowAndCol, and ResetSearchRange rebuilds cursor and range when
 * the selection or a search text changes. The form subscribes to the workbook's selection event
 * when constructed and unsubscribes when closing.
 */
using System;
using Kingdee.BOS.WinForm.SoldeRelCtl;
using DevExpress.XtraEditors;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.Resource;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using GARTEDOREnums = Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums;
using GARTEDORUndoAction = Kingdee.BOS.WinForm.GARTEDOR20Lib.GARTEDORUndoAction;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public class frmFind : KDDynamicForm
    {
        /// <summary>
        /// Bounds of the search range. ResetSearchRange fills them from a multi-cell selection and
        /// otherwise sets both ends to -1, the same values these fields start with.
        /// RefreshStartRowAndCol only wraps when an end index is above 0, so -1 means the cursor
        /// just steps to the next cell.
        /// </summary>
        private int startRowIndex = 0;
        private int startColumnIndex = 0;
        private int startSheetIndex = 0;
        private int endRowIndex = -1;
        private int endColumnIndex = -1;
        /// <summary>
        /// Cursor where the next search starts. RefreshStartRowAndCol moves it past each hit,
        /// ResetSearchRange rebuilds it, and SearchInActiveSheet rewinds it to the range start when
        /// a pass finds nothing.
        /// </summary>
        private int rowNavigate = 0;
        private int columnNavigate = 0;
        private int sheetNavigate = 0;

        private KDWorkButton btnReplaceAll;
        private KDWorkButton btnReplace;
        private KDWorkButton btnFindNext;
        private KDWorkButton btnClose;
        private KDWorkButton btnOption;

        private KDComboBox cmbRange;
        private KDComboBox cmbRowOrCol;
        private KDComboBox cmbFindType;
        private KDComboBox cmbFindText;
        private KDComboBox cmbReplaceFindText;
        private KDComboBox cmbRepalceText;

        private KDCheckBox chkULCase;
        private KDCheckBox chkMatchCell;
        private KDCheckBox chkHalf;
        
        private KDPanel panelOption;
        private KDPanel panelDown;
        
        private KDSeparator line;

        private KDTabbedPane tabFindAndReplace;
        private KDTabPage tabFind;
        private KDTabPage tabRepalce;

        private string showTabName;

        /// <summary>
        /// Search options passed to the Search and replace calls. alternateSearch is true for the
        /// by-column order. GetFindType rewrites the four include flags before each find or
        /// replace, so at most one of them is set.
        /// </summary>
        private bool alternateSearch = false;   
        private bool caseSensitive = false;     
        private bool exactMatch = false;        
        private bool diffHalf = false;
        private bool useWildcards = false;       
        private bool includeCellText = false;    
        private bool includeNotes = false;       
        private bool includeTags = false;        
        private bool includeFormula = false;     
        
        private ReportCtl currWorkBook;
        public ReportCtl CurrWorkBook { get { return currWorkBook; } set { currWorkBook = value; } }

        /// <summary>
        /// tabRepalce is read in this body, so InitializeComponent must already have assigned it.
        /// Passing allowEditRpt as false hides the replace page. The selection handler added here
        /// is removed in OnClosing.
        /// </summary>
        public frmFind(ReportCtl mCtrl, string tabName, bool allowEditRpt = true)
            : base("GARTEDOR_frmFind")
        {
            currWorkBook = mCtrl;
            showTabName = tabName;
            this.tabRepalce.PageVisible = allowEditRpt;

            currWorkBook.GARTEDORSelectionChangedHandler += new GARTEDORSelectionChanged(CurrWorkbookSelectionChanged);
        }

        /// <summary>
        /// 重写父类初始化页面
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            btnOption = GetControl<KDWorkButton>("FBtnOption");
            btnOption.Click += new EventHandler(btnOption_Click);

            btnReplaceAll = GetControl<KDWorkButton>("FBtnReplaceAll");
            btnReplaceAll.Click += new EventHandler(btnReplaceAll_Click);

            btnReplace = GetControl<KDWorkButton>("FBtnReplace");
            btnReplace.Click += new EventHandler(btnReplace_Click);

            btnFindNext = GetControl<KDWorkButton>("FBtnFindNext");
            btnFindNext.Click += new EventHandler(btnFindNext_Click);

            btnClose = GetControl<KDWorkButton>("FBtnClose");
            btnClose.Click += new EventHandler(btnClose_Click);

            cmbFindText = (KDComboBox)GetControl<KDItemContainer>("FCmbFindText").Control;
            cmbFindText.TextChanged += new EventHandler(cmbFindText_TextChanged);

            cmbReplaceFindText = (KDComboBox)GetControl<KDItemContainer>("FCmbReplaceFindText").Control;
            cmbReplaceFindText.TextChanged += new EventHandler(cmbReplaceFindText_TextChanged);

            cmbRepalceText = (KDComboBox)GetControl<KDItemContainer>("FCmbRepalceText").Control;
            cmbRepalceText.TextChanged += new EventHandler(cmbRepalceText_TextChanged);

            cmbRange = (KDComboBox)GetControl<KDItemContainer>("FCmbRange").Control;

            cmbRowOrCol = (KDComboBox)GetControl<KDItemContainer>("FCmbRowOrCol").Control;
            cmbRowOrCol.SelectedIndexChanged += new EventHandler(cmbRowOrCol_SelectedIndexChanged);

            cmbFindType = (KDComboBox)GetControl<KDItemContainer>("FCmbFindType").Control;

            chkULCase = (KDCheckBox)GetControl<KDItemContainer>("FChkULCase").Control;
            chkULCase.CheckedChanged += new EventHandler(chkULCase_CheckedChanged);

            chkMatchCell = (KDCheckBox)GetControl<KDItemContainer>("FChkMatchCell").Control;
            chkMatchCell.CheckedChanged += new EventHandler(chkMatchCell_CheckedChanged);

            chkHalf = (KDCheckBox)GetControl<KDItemContainer>("FChkHalf").Control;
            chkHalf.CheckedChanged += new EventHandler(chkHalf_CheckedChanged);

            panelDown = GetControl<KDPanel>("FPanelDown");
            panelOption = GetControl<KDPanel>("FPanelOption");
            
            line = GetControl<KDSeparator>("FLine");

            tabFindAndReplace = GetControl<KDTabbedPane>("FTab");
            tabFind = GetControl<KDTabPage>("FTabFind");
            tabRepalce = GetControl<KDTabPage>("FTabRepalce");

            tabFindAndReplace.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(tabFindAndReplace_SelectedPageChanged);

            this.TopMost = true;
        }

        /// <summary>
        /// Fills the three option lists and opens the options panel, then picks the tab. A
        /// showTabName of "tabReplace" selects page 1 and shows both replace buttons. Any other
        /// value, including null, behaves like "tabFind".
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            InitcmbRange();
            InitCmbRowOrCol();
            InitCmbFindType();
            InitPanelOpen();
            switch (showTabName)
            {
                case "tabFind":
                    tabFindAndReplace.SelectedTabPageIndex = 0;
                    btnReplaceAll.Visible = false;
                    btnReplace.Visible = false;
                    break;
                case "tabReplace":
                    tabFindAndReplace.SelectedTabPageIndex = 1;
                    btnReplaceAll.Visible = true;
                    btnReplace.Visible = true;
                    break;
                default:
                    tabFindAndReplace.SelectedTabPageIndex = 0;
                    btnReplaceAll.Visible = false;
                    btnReplace.Visible = false;
                    break;
            }
        }


        /// <summary>
        /// 重写OnClosing事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method. Without this, the workbook would still invoke this handler on every
            // selection change after the form closes.
            currWorkBook.GARTEDORSelectionChangedHandler -= new GARTEDORSelectionChanged(CurrWorkbookSelectionChanged);
            base.OnClosing(e);
        }


        /// <summary>
        /// 处理工作簿选中单元格发生变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void CurrWorkbookSelectionChanged(object sender, KDSelectionChangedEventArgs arg)
        {
            // Any selection change in the workbook discards the current search position and range.
            ResetSearchRange();
        }


        /// <summary>
        /// 重置查找替换范围
        /// </summary>
        private void ResetSearchRange()
        {
            startSheetIndex = currWorkBook.ActiveSheet.SheetIndex;
            KDRange range = currWorkBook.Selection;
            // A selection larger than one cell bounds the search to it and starts the cursor at
            // its first corner. A single cell leaves the range unbounded and starts from the
            // active cell. Example: a selection with RowIndex 2, RowIndex2 5, ColumnIndex 1 and
            // ColumnIndex2 3 gives start (2,1), end (5,3) and cursor (2,1).
            if (range.ColumnCount > 1 || range.RowCount > 1)
            {
                startRowIndex = range.RowIndex;
                endRowIndex = range.RowIndex2;
                startColumnIndex = range.ColumnIndex;
                endColumnIndex = range.ColumnIndex2;
                rowNavigate = startRowIndex;
                columnNavigate = startColumnIndex;
            }
            else
            {
                startRowIndex = 0;
                endRowIndex = -1;
                startColumnIndex = 0;
                endColumnIndex = -1;
                rowNavigate = currWorkBook.ActiveSheet.ActiveCell.RowIndex;
                columnNavigate = currWorkBook.ActiveSheet.ActiveCell.ColumnIndex;
            }
            sheetNavigate = startSheetIndex;
        }
        /// <summary>
        /// 替换内容变更时重置查找替换范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbRepalceText_TextChanged(object sender, EventArgs e)
        {
            // Editing the replacement text, like editing either find text, restarts from the
            // current selection, so a changed query never continues from a cursor left by an
            // earlier one.
            ResetSearchRange();
        }
        /// <summary>
        /// 查找内容变更时重置查找替换范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbReplaceFindText_TextChanged(object sender, EventArgs e)
        {
            ResetSearchRange();
        }
        /// <summary>
        /// 查找内容变更时重置查找替换范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbFindText_TextChanged(object sender, EventArgs e)
        {
            ResetSearchRange();
        }
        /// <summary>
        /// 按列查找事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbRowOrCol_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is the by-column entry added by InitCmbRowOrCol. Index 0 (by row) and no
            // selection both give row-wise order.
            alternateSearch = cmbRowOrCol.SelectedIndex == 1;
        }
        /// <summary>
        /// 区分全/半角事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkHalf_CheckedChanged(object sender, EventArgs e)
        {
            diffHalf = chkHalf.Checked;
        }
        /// <summary>
        /// 单元格匹配事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkMatchCell_CheckedChanged(object sender, EventArgs e)
        {
            exactMatch = chkMatchCell.Checked;
        }
        /// <summary>
        /// 区分大小写事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkULCase_CheckedChanged(object sender, EventArgs e)
        {
            caseSensitive = chkULCase.Checked;
        }
        /// <summary>
        /// 选项按钮/专业选项按钮处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        private void btnOption_Click(object sender, EventArgs e)
        {
            // The button text holds the toggle state. InitPanelOpen sets the expanded label under
            // the same resource id, so a match means the panel is open and this click closes it;
            // any other text reopens it.
            if (btnOption.Text == ResManager.LoadKDString("选项 <<", "002417030020517", Kingdee.BOS.Resource.SubSystemType.WEBFORM)) InitPanelClose();
            else InitPanelOpen();

            this.Refresh();
        }
        /// <summary>
        /// 查找下一个处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFindNext_Click(object sender, EventArgs e)
        {
            // Hit positions come back through the ref indexes, which start at -1. A non-blank
            // return string is the only sign of success.
            int foundSheetIndex = -1;
            int foundRowIndex = -1;
            int foundColumnIndex = -1;
            string retString = "";
            string findText = "";

            // Option flags are refreshed on every click, since the find-type list can change
            // between clicks. Page 0 reads its own find box, and page 1 reads the find box on the
            // replace page.
            GetFindType();
            if (tabFindAndReplace.SelectedTabPageIndex == 0) findText = cmbFindText.Text;
            else findText = cmbReplaceFindText.Text;

            // An empty query returns without any message.
            if (findText == "") return;
            // Index 0 is the worksheet entry from InitcmbRange, and index 1 is the workbook entry.
            if (cmbRange.SelectedIndex == 0)
            {
                retString = SearchInActiveSheet(findText, ref foundRowIndex, ref foundColumnIndex);
                if (!string.IsNullOrWhiteSpace(retString))
                {
                    currWorkBook.ActiveSheet.SetActiveCell(foundRowIndex, foundColumnIndex, false);
                    // Moving the cursor past the hit makes the next click continue after it
                    // instead of finding the same cell again.
                    RefreshStartRowAndCol(foundRowIndex, foundColumnIndex);
                    AddToCmbFindText(findText);
                    currWorkBook.ActiveSheet.ActiveCell.ShowActiveCell();
                }
            }
            else
            {
                retString = SearchInWorkBook(findText, false, ref foundSheetIndex, ref foundRowIndex, ref foundColumnIndex);
                if (!string.IsNullOrWhiteSpace(retString))
                {
                    // The found sheet is activated before its cell is set, so ActiveSheet, which
                    // ShowActiveCell uses, points at the hit.
                    this.currWorkBook.ActiveSheet = this.currWorkBook.Sheets[foundSheetIndex];
                    this.currWorkBook.Sheets[foundSheetIndex].SetActiveCell(foundRowIndex, foundColumnIndex);
                    RefreshStartRowAndCol(foundRowIndex, foundColumnIndex);
                    AddToCmbFindText(findText);
                    currWorkBook.ActiveSheet.ActiveCell.ShowActiveCell();
                }
            }
            // The not-found message appears only when retString is blank; a hit shows nothing.
            ShowFindResultMsg(retString);
        }


        /// <summary>
        /// 工作簿查找
        /// </summary>
        /// <param name="findText"></param>
        /// <param name="isReplace"></param>
        /// <param name="foundSheetIndex"></param>
        /// <param name="foundRowIndex"></param>
        /// <param name="foundColumnIndex"></param>
        /// <returns></returns>
        private string SearchInWorkBook(string findText, Boolean isReplace, ref int foundSheetIndex, ref int foundRowIndex, ref int foundColumnIndex)
        {
            string retString = "";

            int sheetCount = currWorkBook.Sheets.Count;
            // The sheet cursor is taken from the active sheet on every call, so switching sheets
            // by hand redirects the search while the row and column cursor carry over.
            sheetNavigate = currWorkBook.Sheets.IndexOf(currWorkBook.ActiveSheet);

            retString = this.currWorkBook.Search(sheetNavigate, sheetCount - 1, findText, caseSensitive, exactMatch, 
                alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, includeFormula, rowNavigate, columnNavigate,
                isReplace, 
                ref foundSheetIndex, ref foundRowIndex, ref foundColumnIndex);
            // Trace with 3 sheets and sheet 1 active. The first pass covers sheets 1–2 from the
            // cursor. If it finds nothing, or finds a hit on a sheet other than 1, a second pass
            // covers sheets 2–2 from cell (0,0). If that is also empty, a third pass covers sheets
            // 0–1 from (0,0). With sheet 2 active the next index wraps to 0, so the second pass
            // already covers 0–2 and the third is skipped.
            if (string.IsNullOrWhiteSpace(retString) || sheetNavigate != foundSheetIndex)
            {
                int currentSheetIndex = sheetNavigate;
                rowNavigate = 0;
                columnNavigate = 0;
                sheetNavigate = sheetNavigate + 1 >= sheetCount ? 0 : sheetNavigate + 1;
                retString = this.currWorkBook.Search(sheetNavigate, sheetCount - 1, findText, caseSensitive, exactMatch, 
                    alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, includeFormula, rowNavigate, columnNavigate,
                    isReplace, 
                    ref foundSheetIndex, ref foundRowIndex, ref foundColumnIndex);
                if (string.IsNullOrWhiteSpace(retString) && sheetNavigate > 0)
                {
                    sheetNavigate = 0;
                    retString = this.currWorkBook.Search(sheetNavigate, currentSheetIndex, findText, caseSensitive, exactMatch, 
                        alternateSearch, useWildcards, includeCellText, includeNotes, includeTags, includeFormula, rowNavigate, columnNavigate,
                        isReplace, 
                        ref foundSheetIndex, ref foundRowIndex, ref foundColumnIndex);
                }
            }
            return retString;
        }

        /// <summary>
        /// 活动工作表查找
        /// </summary>
        /// <param name="findText"></param>
        /// <param name="foundRowIndex"></param>
        /// <param name="foundColumnIndex"></param>
        /// <returns></returns>
        private string SearchInActiveSheet(string findText, ref int foundRowIndex, ref int foundColumnIndex)
        {
            string retString = "";

            sheetNavigate = currWorkBook.Sheets.IndexOf(currWorkBook.ActiveSheet);
            // Searches only the one sheet, from the cursor up to the end indexes, and always
            // passes isReplace as false, including when Replace calls it.
            retString = this.currWorkBook.Search(sheetNavigate, findText, caseSensitive, exactMatch, alternateSearch, 
                useWildcards, includeCellText, includeNotes, includeTags, includeFormula, rowNavigate, columnNavigate, endRowIndex, endColumnIndex, false,
                ref foundRowIndex, ref foundColumnIndex);
            // If nothing lies after the cursor, the cursor rewinds to the range start and the
            // search runs once more, so matches before the cursor are found. Example: with range
            // rows 2–5, an empty pass from (5,3) repeats from (2,1). Unbounded, it repeats from
            // (0,0).
            if (string.IsNullOrWhiteSpace(retString))
            {
                rowNavigate = startRowIndex;
                columnNavigate = startColumnIndex;
                retString = this.currWorkBook.Search(sheetNavigate, findText, caseSensitive, exactMatch, alternateSearch, 
                    useWildcards, includeCellText, includeNotes, includeTags, includeFormula, rowNavigate, columnNavigate, endRowIndex, endColumnIndex, false,
                    ref foundRowIndex, ref foundColumnIndex);
            }
            return retString;
        }


            /// <summary>
            /// 添加到查找对话框
            /// </summary>
            /// <param name="findText"></param>
        private void AddToCmbFindText(string findText)
        {
            // A query that found something is added once to the find box's drop-down list; an
            // existing entry is not added again.
            if (!cmbFindText.Properties.Items.Contains(findText)) { cmbFindText.Properties.Items.Add(findText); }
        }


        /// <summary>
        /// 刷新起始行
        /// </summary>
        /// <param name="foundRowIndex"></param>
        /// <param name="foundColumnIndex"></param>
        private void RefreshStartRowAndCol(int foundRowIndex, int foundColumnIndex)
        {
            // By-column order moves down a column and wraps to the next column at endRowIndex.
            // By-row order moves right and wraps to the next row at endColumnIndex.
            if (alternateSearch)
            {
                // By column with range rows 2–5 and columns 1–3: a hit at (3,2) moves the cursor
                // to (4,2), a hit at (5,2) moves it to (2,3), and a hit at (5,3) wraps it to
                // (2,1).
                if (endRowIndex > 0 && (foundRowIndex + 1) > endRowIndex)
                {
                    rowNavigate = startRowIndex;
                    columnNavigate = foundColumnIndex + 1;
                    if (columnNavigate > endColumnIndex) { columnNavigate = startColumnIndex; }
                }
                else
                {
                    rowNavigate = foundRowIndex + 1;
                    columnNavigate = foundColumnIndex;
                }
            }
            else
            {
                // By row with the same range: a hit at (4,3) gives column 4, which is past 3, so
                // the cursor becomes (5,1). A hit at (5,3) gives row 6, which is past 5, so it
                // wraps to (2,1). Unbounded, a hit at (4,3) gives (4,4).
                if (endColumnIndex > 0 && (foundColumnIndex + 1) > endColumnIndex)
                {
                    columnNavigate = startColumnIndex;
                    rowNavigate = foundRowIndex + 1;
                    if (rowNavigate > endRowIndex) { rowNavigate = startRowIndex; }
                }
                else
                {
                    rowNavigate = foundRowIndex;
                    columnNavigate = foundColumnIndex + 1;
                }
            }
        }


        /// <summary>
        /// 未查询到匹配结果时显示信息
        /// </summary>
        /// <param name="retString"></param>
        private void ShowFindResultMsg(string retString)
        {
            if (string.IsNullOrWhiteSpace(retString))
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("在指定区域中没有找到要查找的数据！", "002417030020518", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
            }
        }


        /// <summary>
        /// 查找范围设置
        /// </summary>
        private void GetFindType()
        {
            // All four flags are cleared first, so an earlier choice never stays set. An index of
            // -1 or above 3 leaves every flag false. When AddCmbFindTypeItems lists only the value
            // entry, only case 0 can be selected.
            includeCellText = false;
            includeFormula = false;
            includeNotes = false;
            includeTags = false;
            switch (cmbFindType.SelectedIndex)
            {
                case 0:
                    includeCellText = true;
                    break;
                case 1:
                    includeFormula = true;
                    break;
                case 2:
                    includeNotes = true;
                    break;
                case 3:
                    includeTags = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 替换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReplace_Click(object sender, EventArgs e)
        {
            String findText = cmbReplaceFindText.Text;
            String replaceText = cmbRepalceText.Text;
            int foundSheetIndex = -1;
            int foundRowIndex = -1;
            int foundColumnIndex = -1;
            String retString = "";

            // The cursor moves to the active cell on each Replace click, so replace acts on the
            // next match from the selected cell rather than from where Find Next left off.
            rowNavigate = currWorkBook.ActiveSheet.ActiveCell.RowIndex;
            columnNavigate = currWorkBook.ActiveSheet.ActiveCell.ColumnIndex;

            // Flags are refreshed before DoReplace reads them through GetReplaceType. The handler
            // stops here if the find and replace texts count as equal.
            GetFindType();
            if (!CheckFindAndReplaceText(findText, replaceText)) return;

            if (cmbRange.SelectedIndex == 0)
            {
                retString = SearchInActiveSheet(findText, ref foundRowIndex, ref foundColumnIndex);
                if (!string.IsNullOrWhiteSpace(retString))
                {
                    this.currWorkBook.ActiveSheet.SetActiveCell(foundRowIndex, foundColumnIndex, false);
                    DoReplace(foundRowIndex, foundColumnIndex, findText, replaceText);
                    RefreshStartRowAndCol(foundRowIndex, foundColumnIndex);
                    AddToCmbReplaceFindText(findText);
                    AddToCmbRepalceText(replaceText);
                    //再搜索下一个
                    retString = SearchInActiveSheet(findText, ref foundRowIndex, ref foundColumnIndex);
                    // After replacing, the next match is searched and selected, so the following
                    // click replaces that one.
                    this.currWorkBook.ActiveSheet.SetActiveCell(foundRowIndex, foundColumnIndex, false);
                    currWorkBook.ActiveSheet.ActiveCell.ShowActiveCell();
                }
            }
            else
            {
                retString = SearchInWorkBook(findText, true, ref foundSheetIndex, ref foundRowIndex, ref foundColumnIndex);
                if (!string.IsNullOrWhiteSpace(retString))
                {
                    // ActiveSheet must be the found sheet before DoReplace runs, because DoReplace
                    // takes its sheet index from ActiveSheet.
                    this.currWorkBook.ActiveSheet = this.currWorkBook.Sheets[foundSheetIndex];
                    this.currWorkBook.Sheets[foundSheetIndex].SetActiveCell(foundRowIndex, foundColumnIndex);
                    DoReplace(foundRowIndex, foundColumnIndex, findText, replaceText);
                    RefreshStartRowAndCol(foundRowIndex, foundColumnIndex);
                    AddToCmbReplaceFindText(findText);
                    AddToCmbRepalceText(replaceText);
                    //再搜索下一个
                    retString = SearchInWorkBook(findText, true, ref foundSheetIndex, ref foundRowIndex, ref foundColumnIndex);
                    if (!string.IsNullOrWhiteSpace(retString))
                    {
                        this.currWorkBook.ActiveSheet = this.currWorkBook.Sheets[foundSheetIndex];
                        this.currWorkBook.Sheets[foundSheetIndex].SetActiveCell(foundRowIndex, foundColumnIndex);
                    }
                    currWorkBook.ActiveSheet.ActiveCell.ShowActiveCell();
                    // Returning here skips the not-found message after a successful workbook
                    // replace, whatever the follow-up search returned.
                    return;
                }
            }
            // In the worksheet branch, retString holds the follow-up search, so this message can
            // appear right after a successful replace when no further match exists.
            ShowFindResultMsg(retString);
        }


        /// <summary>
        /// 添加到下拉列表
        /// </summary>
        /// <param name="replaceText"></param>
        private void AddToCmbRepalceText(string replaceText)
        {
            // Same once-only rule as AddToCmbFindText, applied to the replacement history.
            if (!cmbRepalceText.Properties.Items.Contains(replaceText))
            {
                cmbRepalceText.Properties.Items.Add(replaceText);
            }
        }


        /// <summary>
        /// 添加到下拉列表
        /// </summary>
        /// <param name="findText"></param>
        private void AddToCmbReplaceFindText(string findText)
        {
            if (!cmbReplaceFindText.Properties.Items.Contains(findText))
            {
                cmbReplaceFindText.Properties.Items.Add(findText);
            }
        }


        /// <summary>
        /// 检查查找和替换内容是否一致
        /// </summary>
        /// <param name="findText"></param>
        /// <param name="replaceText"></param>
        private bool CheckFindAndReplaceText(string findText, string replaceText)
        {
            // Without case sensitivity, the texts are compared after ToUpper: "abc" against "ABC"
            // is rejected, while the same pair is allowed with the check box on. Both rejections
            // show a message and return false.
            bool checkResult = true;
            if (!this.caseSensitive)
            {
                if (findText.ToUpper() == replaceText.ToUpper())
                {
                    checkResult = false;
                    ShowMsgHelper.ShowMessage(ResManager.LoadKDString("查找内容不区分大小写且和替换内容相同，请重新输入！", "002417030020519", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
                    return checkResult;
                }
            }
            else
            {
                if (findText == replaceText)
                {
                    checkResult = false;
                    ShowMsgHelper.ShowMessage(ResManager.LoadKDString("查找内容和替换内容相同，请重新输入！", "002417030020520", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
                    return checkResult;
                }
            }
            return checkResult;
        }


        /// <summary>
        /// 执行替换操作
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="findText"></param>
        /// <param name="replaceText"></param>
        private void DoReplace(Int32 row, Int32 column, String findText, String replaceText)
        {
            // GetReplaceType derives the replace type from the find-type choice, and caseSensitive
            // is passed along. The sheet index comes from ActiveSheet, so callers activate the
            // hit's sheet first.
            GARTEDORUndoAction.GARTEDORReplaceType replaceType = GetReplaceType();
            this.currWorkBook.PerformReplaceUndoAction(this.currWorkBook.ActiveSheet.SheetIndex, row, column, findText, replaceText, replaceType, caseSensitive);
        }

        private GARTEDORUndoAction.GARTEDORReplaceType GetReplaceType()
        {
            // CellValue is the default and is kept whenever includeCellText is set. Otherwise the
            // first set flag, checked in the order formula, notes, tags, decides. With no flag
            // set, the result is still CellValue.
            GARTEDORUndoAction.GARTEDORReplaceType replaceType = GARTEDORUndoAction.GARTEDORReplaceType.CellValue;
            if (!includeCellText)
            {
                if (includeFormula) { replaceType = GARTEDORUndoAction.GARTEDORReplaceType.CellFormula; }
                else if (includeNotes) { replaceType = GARTEDORUndoAction.GARTEDORReplaceType.CellNotes; }
                else if (includeTags) { replaceType = GARTEDORUndoAction.GARTEDORReplaceType.CellTags; }
            }
            return replaceType;
        }


        /// <summary>
        /// 全部替换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReplaceAll_Click(object sender, EventArgs e)
        {
            String findText = cmbReplaceFindText.Text;
            String replaceText = cmbRepalceText.Text;
            int foundSheetIndex = -1;
            int foundRowIndex = -1;
            int replacedCount = 0;

            GetFindType();
            if (!CheckFindAndReplaceText(findText, replaceText)) return;

            // Calculation mode stays manual during the bulk replace and is set back to automatic
            // at the end of the handler, after the count message closes.
            currWorkBook.CalculationMode = GARTEDOREnums.CalculationMode.Manual;

            GARTEDORUndoAction.GARTEDORReplaceType replaceType = GetReplaceType();
            // The worksheet range passes true and the workbook range passes false. Both pass the
            // range bounds from ResetSearchRange, and both pass foundSheetIndex and foundRowIndex
            // by value as -1.
            if (cmbRange.SelectedIndex == 0)
            {
                replacedCount = currWorkBook.PerformReplaceUndoAction(true, findText, replaceText, 
                    caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, 
                    includeNotes, includeTags, includeFormula, startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, 
                    foundSheetIndex, foundRowIndex,
                    replaceType);
            }
            else
            {
                replacedCount = currWorkBook.PerformReplaceUndoAction(false, findText, replaceText, 
                    caseSensitive, exactMatch, alternateSearch, useWildcards, includeCellText, 
                    includeNotes, includeTags, includeFormula, startRowIndex, startColumnIndex, endRowIndex, endColumnIndex, 
                    foundSheetIndex, foundRowIndex,
                    replaceType);
            }
            //添加下拉提示：查找
            AddToCmbReplaceFindText(findText);
            //添加下拉提示：替换
            AddToCmbRepalceText(replaceText);
            // TopMost is off while the replacement count is shown. It is turned back on only when
            // the message returns OK, so any other result leaves the form not topmost.
            this.TopMost = false;
            if(ShowMsgHelper.ShowMessageWithResult(string.Format(ResManager.LoadKDString("本次完成搜索并进行了{0}次替换！", "002417030020521", Kingdee.BOS.Resource.SubSystemType.WEBFORM), replacedCount)) 
                == DialogResult.OK)
            {
                this.TopMost = true;
            }
            currWorkBook.CalculationMode = GARTEDOREnums.CalculationMode.Auto;
        }


        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// tab页面变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabFindAndReplace_SelectedPageChanged(object sender, EventArgs e)
        {
            // Setting Text on the other box raises its TextChanged handler when the value differs,
            // which calls ResetSearchRange. The find-type list is rebuilt for the active sheet's
            // display model on every page switch.
            if (tabFindAndReplace.SelectedTabPageIndex == 0)
            {
                cmbFindText.Text = cmbReplaceFindText.Text;
                btnReplaceAll.Visible = false;
                btnReplace.Visible = false;
            }
            else
            {
                cmbReplaceFindText.Text = cmbFindText.Text;
                btnReplaceAll.Visible = true;
                btnReplace.Visible = true;
            }
            AddCmbFindTypeItems();
        }


        /// <summary>
        /// 查找范围初始化
        /// </summary>
        private void InitcmbRange()
        {
            // The item order fixes what cmbRange.SelectedIndex means in the handlers: 0 searches
            // the active sheet and 1 searches the whole workbook. Text editing is disabled, so
            // only listed items can be chosen.
            cmbRange.Properties.Items.Add(ResManager.LoadKDString("工作表", "002417030020397", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
            cmbRange.Properties.Items.Add(ResManager.LoadKDString("工作簿", "002417030020522", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
            cmbRange.Text = cmbRange.Properties.Items[0].ToString();
            cmbRange.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        }

        /// <summary>
        /// 查找方式初始化
        /// </summary>
        private void InitCmbRowOrCol()
        {
            // Choosing index 1 (by column) sets alternateSearch in
            // cmbRowOrCol_SelectedIndexChanged.
            cmbRowOrCol.Properties.Items.Add(ResManager.LoadKDString("按行", "002417030020523", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
            cmbRowOrCol.Properties.Items.Add(ResManager.LoadKDString("按列", "002417030020524", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
            cmbRowOrCol.Text = cmbRowOrCol.Properties.Items[0].ToString();
            cmbRowOrCol.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        }

        /// <summary>
        /// 查找内容初始化
        /// </summary>
        private void InitCmbFindType()
        {
            AddCmbFindTypeItems();
            // Item 0 always exists because AddCmbFindTypeItems adds the value entry
            // unconditionally.
            cmbFindType.Text = cmbFindType.Properties.Items[0].ToString();
            cmbFindType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        }

        private void AddCmbFindTypeItems()
        {
            // Items are cleared first so repeated page switches do not stack duplicates. The
            // indexes match GetFindType: 0 is value, 1 is formula, 2 is cell notes and 3 is item
            // formula, which maps to includeTags. Only a sheet in Normal display model gets
            // entries 1–3.
            cmbFindType.Properties.Items.Clear();
            cmbFindType.Properties.Items.Add(ResManager.LoadKDString("值", "002417030022555", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
            if (currWorkBook.ActiveSheet.DisplayModel == GARTEDOREnums.enumSheetDisplayModel.Normal)
            {
                cmbFindType.Properties.Items.Add(ResManager.LoadKDString("公式", "002417030020303", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
                cmbFindType.Properties.Items.Add(ResManager.LoadKDString("单元格批注", "002417030020525", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
                cmbFindType.Properties.Items.Add(ResManager.LoadKDString("项目公式", "002417030020526", Kingdee.BOS.Resource.SubSystemType.WEBFORM));
            }
        }


        private void InitPanelClose()
        {
            // Collapsed layout: the three text boxes become 395 wide, the separator sits 5 px and
            // the buttons 10 px below the options button, and the form shrinks to 212 high.
            // InitPanelOpen does not restore the widths.
            cmbFindText.Width = 395;
            cmbReplaceFindText.Width = 395;
            cmbRepalceText.Width = 395;

            panelOption.Visible = false;

            btnOption.Text = ResManager.LoadKDString("选项 >>", "002417030020527", Kingdee.BOS.Resource.SubSystemType.WEBFORM);
            line.Top = btnOption.Top + btnOption.Height + 5;

            int top = btnOption.Top + btnOption.Height + 10;
            btnFindNext.Top = top;
            btnClose.Top = top;
            btnReplace.Top = top;
            btnReplaceAll.Top = top;

            this.Height = 212;
        }

        private void InitPanelOpen()
        {           
            // Expanded layout places the separator and buttons below the options panel with the
            // same 5 and 10 px gaps and makes the form 264 high. OnLoad calls this, so the dialog
            // opens expanded.
            panelOption.Visible = true;

            btnOption.Text = ResManager.LoadKDString("选项 <<", "002417030020517", Kingdee.BOS.Resource.SubSystemType.WEBFORM);
            line.Top = panelOption.Top + panelOption.Height + 5;
            int top = panelOption.Top + panelOption.Height + 10;
            btnFindNext.Top = top;
            btnClose.Top = top;
            btnReplace.Top = top;
            btnReplaceAll.Top = top;

            this.Height = 264;
        }
    }
}
