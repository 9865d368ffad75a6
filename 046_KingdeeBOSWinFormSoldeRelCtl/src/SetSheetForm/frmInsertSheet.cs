/*
 * Runs the insert-sheet dialog for a ReportCtl, where the user picks a blank worksheet, a fixed
 * sample or a custom sample, and the chosen sheets are added to the control's workbook. While the
 * form is built, the control's report type decides whether the fixed-sample tab appears and which
 * items it lists. BindCustomSample downloads the custom samples, writes each one as an XML file in
 * the application's startup folder and lists it. On OK, btnOK_Click routes by tab: the fixed and
 * custom paths map checked items to display names, validate them against the workbook's existing
 * sheets, then insert each item that passes from its StartupPath XML file through InsertOneSheet.
 * Every outcome goes into a display-name-to-message dictionary that ShowInsertResult shows, and
 * the dialog closes with OK only when an insert path reports success.
 */
namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetSheetForm
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;
    using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
    using Kingdee.BOS.MeldaRo.Enums;
    using Kingdee.BOS.SyveDor.BusinessClass;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.WinForm.GARTEDOR20Lib;
    using Kingdee.BOS.WinForm.GARTEDORCommon;
    using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
    using Kingdee.BOS.WinForm.SoldeRelCtl.Properties;

    /// <summary>
    /// 插入表页工具
    /// </summary>
    public partial class frmInsertSheet : Form
    {
        #region FormDefine
        /// <summary>
        /// These constants serve twice: the designer assigns them as ListViewItem.Name, and the
        /// insert code passes them to InsertOneSheet as the base name of
        /// StartupPath\&lt;name&gt;.xml. workingPaperOwnerEquity also turns on the column scan in
        /// InsertOneSheet, compared case-insensitively.
        /// </summary>
        private const string workingPaperOwnerEquity = "WorkingPaperOwnerEquity";
        private const string singleProfit = "SingleProfit";
        /// <summary>
        /// Also matched in GetCheckedSheetName to pick the localized display name for these two
        /// consolidate items.
        /// </summary>
        private const string ConsolidateProfitYear = "ConsolidateProfitYear";
        private const string ConsolidateCashFlowPeriod = "ConsolidateCashFlowPeriod";
        /// <summary>
        /// Shared by every method, read both directly and through the GARTEDORCtrl property; if it
        /// is null, InitializeComponent throws NullReferenceException at its first read of
        /// FRptType.
        /// </summary>
        private ReportCtl mGARTEDORCtrl = null;
        public ReportCtl GARTEDORCtrl
        {
            set { mGARTEDORCtrl = value; }
            get { return mGARTEDORCtrl; }
        }
        #endregion

        #region Constructor
        public frmInsertSheet(ReportCtl oGARTEDORCtrl)
        {
            // InitializeComponent reads mGARTEDORCtrl through IsTabSampleVisable, the sample switch,
            // BindCustomSample and the form placement, so the control has to be assigned before it
            // runs.
            this.GARTEDORCtrl = oGARTEDORCtrl;
            InitializeComponent();
        }

        /// <summary>
        /// Same setup as the first constructor, then switches tab; assigning SelectedIndex after
        /// InitializeComponent means that, when the index changes, tabControl_SelectedIndexChanged
        /// runs against fully built lists.
        /// </summary>
        public frmInsertSheet(ReportCtl oGARTEDORCtrl, int selectedTabindex)
        {
            this.GARTEDORCtrl = oGARTEDORCtrl;
            InitializeComponent();
            this.tabControl.SelectedIndex = selectedTabindex;
        }
        #endregion
        
        #region 窗口初始化事件
        /// <summary>
        /// Runs once the form is first displayed. listGeneralView always holds the single worksheet
        /// item added in the designer, so Items[0] exists and becomes the default choice.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.listGeneralView.Items[0].Selected = true;
            this.listGeneralView.Focus();
        }
        #endregion

        /// <summary>
        /// Index of the item last selected in listGeneralView, recorded by SetLableExplainText and
        /// restored when tab 0 is shown again; -1 means nothing has been recorded yet.
        /// </summary>
        private int generalSelectedIndex = -1;
        /// <summary>
        /// Same role for listSampleView and tab 1.
        /// </summary>
        private int sampleSelectedIndex = -1;

        #region tabControl 的 SelectIndex 改变事件
        /// <summary>
        /// Restores the remembered selection when the user returns to a tab and moves focus to its
        /// list, so the explain label and OK act on that selection at once. Only tabs 0 and 1 are
        /// handled; on any other tab the list keeps whatever state it had.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedIndex = this.tabControl.SelectedIndex;
            switch (selectedIndex)
            {
                case 0:
                    if (this.generalSelectedIndex!=-1)
                    {

                        // Setting Selected raises listGeneralView_ItemSelectionChanged, which
                        // refreshes the explain label.
                        this.listGeneralView.Items[this.generalSelectedIndex].Selected = true; 
                    }
                    else
                    {
                        this.listGeneralView.Items[0].Selected = true;
                    }

                    this.listGeneralView.Focus();
                    break;

                // The sample list is empty when FRptType matches none of the designer's cases, so
                // the Count guard stops Items[0] from being read on an empty list.
                case 1:
                    if (this.sampleSelectedIndex!=-1)
                    {

                        this.listSampleView.Items[this.sampleSelectedIndex].Selected = true;
                    }
                    else if (this.listSampleView.Items.Count>0)
                    {
                        this.listSampleView.Items[0].Selected = true;
                    }

                    this.listSampleView.Focus();
                    break;
            }
        }
        #endregion

        #region BindCustomSample
        /// <summary>
        /// Fills listCustomSampleView from the service. Each dictionary key is an '&amp;'-separated
        /// list of names and each value is a zipped XML document. The XML is unzipped, parsed and
        /// saved as StartupPath\&lt;first segment&gt;, overwriting any file of that name, and later
        /// code finds it again from the item Name plus ".xml".
        /// </summary>
        private void BindCustomSample()
        {
            GARTEDORRptServiceProxy proxy = new GARTEDORRptServiceProxy();

            Dictionary<string, byte[]> dctCustom = proxy.GetUpgradeXMLSample(GARTEDORCtrl.FRptType);
            // Nothing here catches exceptions, so a failure in the service call, UnZip or Load
            // leaves InitializeComponent and stops the form from being built.
            KDZipLib zip = new KDZipLib();
            ListViewItem item;
            string location = System.Windows.Forms.Application.StartupPath;
            string f;
            string[] u = null;
            string strName = string.Empty;
            this.listCustomSampleView.BeginUpdate();
            // The locale picks which key segment labels the item. For example, the key
            // "Sample.xml&SampleB.xml&SampleC.xml" gives f = StartupPath\Sample.xml and the text
            // "Sample" for 2052, "SampleB" for 1033 and "SampleC" for 3076.
            int lcid = GARTEDORCtrl.Context.UserLocale.LCID;
            foreach (KeyValuePair<string, byte[]> kv in dctCustom)
            {
                u = kv.Key.Split('&');
                byte[] resultByte = zip.UnZip(kv.Value);
                XmlDocument d = new XmlDocument();
                // With no resolver set, XmlDocument does not fetch external DTDs or entities that
                // the sample refers to.
                d.XmlResolver = null;
                using (MemoryStream stream = new MemoryStream(resultByte))
                {
                    d.Load(stream);
                }

                f = location + "\\" + u[0];
                d.Save(f);
                // For any other LCID no case matches, and strName keeps its value from the
                // previous entry, or string.Empty for the first entry.
                switch (lcid)
                {
                    case 2052:
                        strName = Path.GetFileNameWithoutExtension(f);
                        break;
                    case 1033:
                        // The key needs at least two '&' segments here. Split('.')[0] cuts at the
                        // first dot, so "Name.v2.xml" yields "Name".
                        strName = u[1].Split('.')[0];
                        break;
                    case 3076:
                        strName = u[2].Split('.')[0];
                        break;
                }
                item = new ListViewItem(strName,0);
                item.ToolTipText = strName;
                // Name is always the file base name, whatever the locale. GetCheckedSheetName,
                // IsExistSheetName and InsertOneSheet all rebuild StartupPath\<Name>.xml from it,
                // so u[0] must carry a .xml extension for those lookups to reach the saved file.
                item.Name = Path.GetFileNameWithoutExtension(f);
                this.listCustomSampleView.Items.Add(item);
            }
            this.listCustomSampleView.EndUpdate();
        }
        #endregion

        #region listView的各种事件
        #region 响应 ListView 的 ItemSelectionChanged 事件
        /// <summary>
        /// Keeps a sample item's check mark equal to its selection, and listSampleView_ItemChecked
        /// does the reverse. Clicking an item and ticking its box both mark it for insertion, which
        /// btnOK_Click reads from CheckedItems.
        /// </summary>
        private void listSampleView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            SetLableExplainText();
            e.Item.Checked = e.Item.Selected;
        }
        #endregion

        #region 响应 listGeneralView 的 ItemSelectionChanged 事件
        private void listGeneralView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            SetLableExplainText();
        }
        #endregion

        #region 响应 listDynamicSampleView 的 ItemSelectionChanged 事件
        private void listDynamicSampleView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            SetLableExplainText();
        }
        #endregion

        #region 响应 listCustomSampleView 的 ItemSelectionChanged 事件
        /// <summary>
        /// Same selection-to-check pairing as listSampleView, applied to the custom list.
        /// </summary>
        private void listCustomSampleView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            SetLableExplainText();
            e.Item.Checked = e.Item.Selected;
        }
        #endregion

        #region  listSampleView 的 ItemChecked 事件
        /// <summary>
        /// Shows every checked item in the label, not only the one just clicked, then mirrors the
        /// check into the selection.
        /// </summary>
        private void listSampleView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            SetLableExplainText(this.listSampleView);
            e.Item.Selected = e.Item.Checked;
        }
        #endregion

        #region 响应 listCustomSampleView 的 ItemChecked 事件
        private void listCustomSampleView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            SetLableExplainText(this.listCustomSampleView);
            e.Item.Selected = e.Item.Checked;
        }
        #endregion

        #region 更改右下角的说明
        /// <summary>
        /// 更改右下角的说明
        /// </summary>
        private void SetLableExplainText()
        {
            // Works from the tab index rather than the sender, so it covers tabs 0 and 1 only.
            // While it reads the first selected item, it stores that item's index for
            // tabControl_SelectedIndexChanged. With no selection itemName stays empty and the
            // label keeps its previous text.
            string itemName = string.Empty;
            switch (this.tabControl.SelectedIndex)
            {
                case 0:
                    if (listGeneralView.SelectedItems.Count > 0)
                    {
                        itemName = listGeneralView.SelectedItems[0].Text;
                        this.generalSelectedIndex = this.listGeneralView.SelectedItems[0].Index;
                    }
                    break;
                case 1:
                    if (listSampleView.SelectedItems.Count > 0)
                    {
                        itemName = listSampleView.SelectedItems[0].Text;
                        this.sampleSelectedIndex = this.listSampleView.SelectedItems[0].Index;
                    }
                    break;

            }

            if (!string.IsNullOrWhiteSpace(itemName))
            {
                labelExplain.Text = string.Format(ResManager.LoadKDString("说明：插入{0}。", "002417030020540", SubSystemType.REPORT), itemName);
            }
        }

        /// <summary>
        /// 更改右下角的说明
        /// </summary>
        private void SetLableExplainText(ListView lstView)
        {
            // Joins the checked texts with commas: items "A" and "B" build "A,B,", which TrimEnd
            // turns into "A,B". With nothing checked, the label is left unchanged.
            string itemName = string.Empty;
            for (int i = 0; i < lstView.CheckedItems.Count; i++)
            {
                itemName += lstView.CheckedItems[i].Text + ",";
            }
            itemName = itemName.TrimEnd(',');
            if (!string.IsNullOrWhiteSpace(itemName))
            {
                labelExplain.Text = string.Format(ResManager.LoadKDString("说明：插入{0}。", "002417030020540", SubSystemType.REPORT), itemName);
            }
        }
        #endregion

        #region listView的MouseDoubleClick
        /// <summary>
        /// 工作表双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listGeneralView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click in any list acts like OK on the current choice.
            this.btnOK_Click(sender, e);
        }
        /// <summary>
        /// 样表双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listSampleView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.btnOK_Click(sender, e);
        }
        /// <summary>
        /// 动态样表双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listDynamicSampleView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.btnOK_Click(sender, e);
        }
        /// <summary>
        /// 用户自定义双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listCustomSampleView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.btnOK_Click(sender, e);
        }
        #endregion
        #endregion

        #region 右下角按钮所触发的事件
        #region 响应 btnOK 的 Click 事件
        /// <summary>
        /// Refuses to go on unless something is chosen in at least one of the three lists, even one
        /// on another tab, then routes by tab. The designer adds the General tab, then the Sample
        /// tab only when IsTabSampleVisable, then the Custom tab, so index 1 is the custom tab
        /// whenever the sample tab is hidden, which the conditional for index 1 follows.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            bool isSheetInserted = false;
            if (this.listGeneralView.SelectedItems.Count <= 0
                && this.listSampleView.CheckedItems.Count <= 0
                && this.listCustomSampleView.CheckedItems.Count <= 0)
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择表页类型!", "002417030020541", SubSystemType.REPORT));
                return;
            }

            //结果字典
            Dictionary<string, string> dctInsertMsg = new Dictionary<string, string>();

            switch (this.tabControl.SelectedIndex)
            {
                case 0:
                    isSheetInserted = InsertNormalSheet(dctInsertMsg);
                    break;
                case 1:
                    isSheetInserted = IsTabSampleVisable ? InsertSampleSheet(dctInsertMsg) : InsertCustomSheet(dctInsertMsg);
                    break;
                case 2:
                    isSheetInserted = InsertCustomSheet(dctInsertMsg);
                    break;
            }

            // Shown whatever the outcome, so rejected items are reported too; the blank-sheet path
            // adds no messages, so nothing is shown for it.
            ShowInsertResult(ResManager.LoadKDString("插入表页", "002417030020555", SubSystemType.REPORT), dctInsertMsg);

            // The dialog stays open when no checked item passed validation, so the user can change
            // the choice.
            if (isSheetInserted)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        #endregion

        #region 插入相应的表页
        /// <summary>
        /// 插入空白工作表
        /// </summary>
        /// <param name="dctInsertMsg"></param>
        /// <returns></returns>
        private bool InsertNormalSheet(Dictionary<string, string> dctInsertMsg)
        {
            // dctInsertMsg is left empty on this path.
            return InsertEmptySheet();
        }

        /// <summary>
        /// 插入空白表页
        /// </summary>
        private bool InsertEmptySheet()
        {
            try
            {
                // Falls back to the first sheet when none is active, which needs the workbook to
                // have at least one sheet.
                if (GARTEDORCtrl.ActiveSheet == null)
                {
                    this.GARTEDORCtrl.ActiveSheet = this.GARTEDORCtrl.Sheets[0];
                }
                // The position is recorded before Sheets.Add and used afterwards to select a sheet
                // by position.
                int index = this.GARTEDORCtrl.ActiveSheet.FIndex;
                GARTEDORCtrl.Sheets.Add(GARTEDORCtrl.ActiveSheet, null, null, 1, null, "");//增加第index工作表

                GARTEDORCtrl.ActiveSheet = this.GARTEDORCtrl.Sheets[index];
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// 插入样表
        /// </summary>
        /// <param name="dctInsertMsg"></param>
        /// <returns></returns>
        private bool InsertSampleSheet(Dictionary<string, string> dctInsertMsg)
        {
            //dctInsertValidate 存储能插入的情况，结果是该索引能否被插入,不存在的Key说明表页已存在，封装了，返回了
            Dictionary<int, bool> dctInsertValidate = new Dictionary<int, bool>();
            // Validation puts one entry per checked index into dctInsertValidate and the reasons
            // for rejected items into dctInsertMsg. A false result means no item passed and
            // nothing is inserted.
            Dictionary<int, string> dctCheckedSheetName = GetCheckedSheetName(listSampleView);
            if (!IsValideBeforeInsertSheet(dctInsertMsg, dctInsertValidate, listSampleView, dctCheckedSheetName))
            {
                return false;
            }

            // The wait cursor is shown on both the dialog and the control, and calculation is
            // manual while sheets load; both are put back after the loop.
            Cursor oldCursor = mGARTEDORCtrl.GetCursor();
            Cursor curCursor = Cursors.WaitCursor;
            this.Cursor = curCursor;
            mGARTEDORCtrl.SetCursor(curCursor);

            mGARTEDORCtrl.CalculationMode = GARTEDOREnums.CalculationMode.ExcelTManual;

            string strMsgKey = "";
            string location = System.Windows.Forms.Application.StartupPath;
            int index = GARTEDORCtrl.ActiveSheet.FIndex;//新插入表页的索引
            // index starts at the active sheet's position and advances once per item that passed
            // validation, and InsertOneSheet reads Sheets[index] as the sheet just inserted.
            // Example: with active FIndex 2 and two valid items, the first is read at Sheets[2],
            // the second at Sheets[3], and Sheets[4] becomes active afterwards.
            switch (mGARTEDORCtrl.FRptType)
            {
                case GARTEDOREnums.enuReportType.REPORT_CUSTOM:
                case GARTEDOREnums.enuReportType.REPORT_CABINETOPEN:
                    // CheckedIndices here is the same checked set that validation walked, so each
                    // dctInsertValidate lookup finds its key.
                    foreach (int indexChk in this.listSampleView.CheckedIndices)
                    {
                        if (dctInsertValidate[indexChk]) //能插入的表页
                        {
                            strMsgKey = dctCheckedSheetName[indexChk];
                            // For these two report types the item Name is also the XML file base
                            // name.
                            switch (listSampleView.Items[indexChk].Name)
                            {
                                case "Balance":
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "Balance", index));
                                    break;
                                case "CashFlow":
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "CashFlow", index));
                                    break;
                                case "OwnerEquityChange":
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "OwnerEquityChange", index));
                                    break;
                                case "Profit":
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "Profit", index));
                                    break;
                                case singleProfit:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, singleProfit, index));
                                    break;
                            }
                            index++;
                        }
                    }
                    break;
                case GARTEDOREnums.enuReportType.REPORT_CONSOLIDATE:
                    foreach (int indexChk in this.listSampleView.CheckedIndices)
                    {
                        if (dctInsertValidate[indexChk]) //能插入的表页
                        {
                            strMsgKey = dctCheckedSheetName[indexChk];
                            // Picks the file by list position, not by Name, so it relies on the
                            // designer's order for REPORT_CONSOLIDATE: Balance, CashFlow,
                            // OwnerEquityChange, Profit, ConsolidateProfitYear,
                            // ConsolidateCashFlowPeriod. The first four map to
                            // Consolidate-prefixed file names.
                            switch (indexChk)
                            {
                                case 0:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "ConsolidateBalance", index));
                                    break;
                                case 1:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "ConsolidateCashFlow", index));
                                    break;
                                case 2:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "ConsolidateOwnerEquity", index));
                                    break;
                                case 3:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "ConsolidateProfit", index));
                                    break;
                                case 4:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, ConsolidateProfitYear, index));
                                    break;
                                case 5:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, ConsolidateCashFlowPeriod, index));
                                    break;
                            }
                            index++;
                        }
                    }
                    break;
                case GARTEDOREnums.enuReportType.REPORT_INTERNALTRADE:
                    foreach (int indexChk in this.listSampleView.CheckedIndices)
                    {
                        if (dctInsertValidate[indexChk]) //能插入的表页
                        {
                            strMsgKey = dctCheckedSheetName[indexChk];
                            // The designer lists a single item for this report type, so only
                            // position 0 is mapped.
                            switch (indexChk)
                            {
                                case 0:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "InternalEquityInvestment", index));
                                    break;
                            }
                            index++;
                        }
                    }
                    break;
                case GARTEDOREnums.enuReportType.REPORT_WP:
                    foreach (int indexChk in this.listSampleView.CheckedIndices)
                    {
                        if (dctInsertValidate[indexChk]) //能插入的表页
                        {
                            strMsgKey = dctCheckedSheetName[indexChk];
                            // Positions follow the designer's order for REPORT_WP: balance,
                            // profit, cash flow, then owner equity.
                            switch (indexChk)
                            {
                                case 0:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "WorkingPaperBalance", index));
                                    break;
                                case 1:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "WorkingPaperProfit", index));
                                    break;
                                case 2:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, "WorkingPaperCashFlow", index));
                                    break;
                                case 3:
                                    dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, workingPaperOwnerEquity, index));
                                    break;
                            }
                            index++;
                        }
                    }
                    break;
            }
            // Activates the position just past the block of inserted sheets.
            GARTEDORCtrl.ActiveSheet = GARTEDORCtrl.Sheets[index];
            // Marks the workbook as changed and not saved.
            mGARTEDORCtrl.IsWorkBookChanged = true;
            mGARTEDORCtrl.IsSaved = false;

            //将控件修改为自动模式
            mGARTEDORCtrl.CalculationMode = GARTEDOREnums.CalculationMode.ExcelTAutomatic;

            // The form goes back to the default cursor and the control to the cursor it had
            // before.
            this.Cursor = Cursors.Default;
            mGARTEDORCtrl.SetCursor(oldCursor);
            return true;
        }

        /// <summary>
        /// 插入自定义表页
        /// </summary>
        /// <param name="dctInsertMsg"></param>
        /// <returns></returns>
        private bool InsertCustomSheet(Dictionary<string, string> dctInsertMsg)
        {
            //dctInsertValidate 存储能插入的情况，结果是该索引能否被插入,不存在的Key说明表页已存在，封装了，返回了
            Dictionary<int, bool> dctInsertValidate = new Dictionary<int, bool>();
            // Same validate, insert and restore sequence as InsertSampleSheet, but each custom
            // item's Name is already its file base name, so no mapping by report type is needed.
            Dictionary<int, string> dctCheckedSheetName = GetCheckedSheetName(listCustomSampleView);
            if (!IsValideBeforeInsertSheet(dctInsertMsg, dctInsertValidate, listCustomSampleView, dctCheckedSheetName))
            {
                return false;
            }

            Cursor oldCursor = mGARTEDORCtrl.GetCursor();
            Cursor curCursor = Cursors.WaitCursor;
            this.Cursor = curCursor;
            mGARTEDORCtrl.SetCursor(curCursor);

            mGARTEDORCtrl.CalculationMode = GARTEDOREnums.CalculationMode.ExcelTManual;

            string strMsgKey = "";
            string location = System.Windows.Forms.Application.StartupPath;
            int index = GARTEDORCtrl.ActiveSheet.FIndex;//新插入表页的索引

            string strSheetName;
            foreach (int indexChk in this.listCustomSampleView.CheckedIndices)
            {
                if (dctInsertValidate[indexChk]) //能插入到表页 以表页显示名作为Key
                {
                    strMsgKey = dctCheckedSheetName[indexChk];
                    strSheetName = listCustomSampleView.Items[indexChk].Name;
                    // Two items can share a display name, and only the first is inserted. index
                    // advances only for sheets actually inserted, so the inserted block stays
                    // contiguous.
                    if (!dctInsertMsg.ContainsKey(strMsgKey))
                    {
                        dctInsertMsg.Add(strMsgKey, InsertOneSheet(location, strSheetName, index));
                        index++;
                    }
                }
            }
            GARTEDORCtrl.ActiveSheet = GARTEDORCtrl.Sheets[index];
            mGARTEDORCtrl.IsWorkBookChanged = true;
            mGARTEDORCtrl.IsSaved = false;

            mGARTEDORCtrl.CalculationMode = GARTEDOREnums.CalculationMode.ExcelTAutomatic;

            this.Cursor = Cursors.Default;
            mGARTEDORCtrl.SetCursor(oldCursor);
            return true;
        }

        /// <summary>
        /// 获取插入表页的表页名字集
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, string> GetCheckedSheetName(ListView lvType)
        {
            // Returns display names keyed by list position, for checked items only. Fixed items
            // take their localized names from resources, and any other Name is treated as a custom
            // sample named from its XML. An index is left out when that file or its name is
            // missing, and IsValideBeforeInsertSheet then reports it as a template error.
            Dictionary<int, string> returnValue = new Dictionary<int, string>();
            string name = string.Empty;
            string tmpSheetName = string.Empty;
            foreach (int indexChk in lvType.CheckedIndices)
            {
                name = lvType.Items[indexChk].Name;
                switch (name)
                {
                    case "Balance":
                        returnValue.Add(indexChk, ResManager.LoadKDString("资产负债表", "002417030020544", SubSystemType.REPORT));
                        break;
                    case "CashFlow":
                        returnValue.Add(indexChk, ResManager.LoadKDString("现金流量表", "002417030020545", SubSystemType.REPORT));
                        break;
                    case "OwnerEquityChange":
                        returnValue.Add(indexChk, ResManager.LoadKDString("所有者权益变动表", "002417030020546", SubSystemType.REPORT));
                        break;
                    case "Profit":
                        returnValue.Add(indexChk, ResManager.LoadKDString("利润表", "002417030020547", SubSystemType.REPORT));
                        break;
                    case ConsolidateProfitYear:
                        returnValue.Add(indexChk, ResManager.LoadKDString("利润表（本年累计数）", "002417000007351", SubSystemType.REPORT));
                        break;
                    case ConsolidateCashFlowPeriod:
                        returnValue.Add(indexChk, ResManager.LoadKDString("现金流量表（本期发生数）", "002417000007353", SubSystemType.REPORT));
                        break;
                    case singleProfit:
                        returnValue.Add(indexChk, ResManager.LoadKDString("个别报表（利润及分配）", "002417000007311", SubSystemType.REPORT));
                        break;
                    case "InternalEquityInvestment":
                        returnValue.Add(indexChk, ResManager.LoadKDString("内部股权投资明细表", "002409030023695", SubSystemType.REPORT));
                        break;
                    case "WorkingPaperBalance":
                        returnValue.Add(indexChk, ResManager.LoadKDString("工作底稿（资产负债表）", "002409030023697", SubSystemType.REPORT));
                        break;
                    case "WorkingPaperProfit":
                        returnValue.Add(indexChk, ResManager.LoadKDString("工作底稿（利润及分配）", "002409030023698", SubSystemType.REPORT));
                        break;
                    case "WorkingPaperCashFlow":
                        returnValue.Add(indexChk, ResManager.LoadKDString("工作底稿（现金流量表）", "002417000003973", SubSystemType.REPORT));
                        break;
                    case workingPaperOwnerEquity:
                        returnValue.Add(indexChk, ResManager.LoadKDString("工作底稿（所有者权益变动表）", "002417000007265", SubSystemType.REPORT));
                        break;
                    default:
                        //企业账套样表
                        tmpSheetName = GetSheetName(name);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tmpSheetName))
                        {
                            returnValue.Add(indexChk, tmpSheetName);
                        }
                        break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 取得表页显示名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetSheetName(string name)
        {
            // Reads the first SheetName element of StartupPath\<name>.xml. A missing file gives
            // string.Empty, and a file that exists must contain at least one SheetName element.
            string strFullFilePath = string.Format("{0}\\{1}.xml", Application.StartupPath, name);
            if (File.Exists(strFullFilePath))
            {
                XDocument xdoc = XDocument.Load(strFullFilePath);
                var query = from el in xdoc.Descendants("SheetName")
                            select el;
                return query.First().Value;
            }
            return string.Empty;
        }
        #endregion

        #region 响应 btnCancel 的 Click 事件
        /// <summary>
        /// Closes with Cancel; nothing has been inserted on this path.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion
        #endregion

        #region 以下是这个窗口的功能性实现函数功能
        /// <summary>
        /// True for REPORT_CABINETOPEN with the collapse style, and for REPORT_CUSTOM, REPORT_WP
        /// and REPORT_CONSOLIDATE. REPORT_INTERNALTRADE never shows the tab, although the designer
        /// still fills listSampleView for it. Read by the designer to add the tab and by
        /// btnOK_Click to route tab 1.
        /// </summary>
        private bool IsTabSampleVisable
        {
            get 
            {
                bool isVisable = false;
                if ((this.GARTEDORCtrl.FRptType == GARTEDOREnums.enuReportType.REPORT_CABINETOPEN
                    && this.GARTEDORCtrl.FRptStyleType == GARTEDOREnums.enuRptStyleType.REPORT_STYLE_COLLAPSE)
                    || this.GARTEDORCtrl.FRptType == GARTEDOREnums.enuReportType.REPORT_CUSTOM //模拟科目账套总账报表，报表动态表样
                    || this.GARTEDORCtrl.FRptType == GARTEDOREnums.enuReportType.REPORT_WP
                    || this.GARTEDORCtrl.FRptType == GARTEDOREnums.enuReportType.REPORT_CONSOLIDATE)
                {
                    isVisable = true;
                    // A day cycle overrides the type check and hides the tab for every report
                    // type.
                    if (this.GARTEDORCtrl.FCycleID == GARTEDOREnums.enuCycle.CYCLE_DAY)
                    {
                        isVisable = false;
                    }
                }
                return isVisable;
            }
        }

        /// <summary>
        /// GARTEDORCtrl 是否存在SheetName
        /// </summary>
        /// <param name="strSelectSheetName">当前选中的表页名称</param>
        /// <returns></returns>
        private bool WorkBookContainsSheet(string strSelectSheetName)
        {
            // Looks up by display name, and the indexer result is null when no sheet has that
            // name.
            if (mGARTEDORCtrl.Sheets[strSelectSheetName] != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 插入表页之前的判断
        /// </summary>
        /// <param name="dctInsertMsg">判断后的返回信息</param>
        /// <param name="dctInsertValidate">Key表示能够插入的索引(Key Insert)，Value表示对应索引的Sheet能否插入</param>
        /// <param name="lvType">ListView</param>
        /// <param name="dctCheckedSheetName">返回选中的表页名称及其对应的索引</param>
        /// <returns></returns>
        private bool IsValideBeforeInsertSheet(Dictionary<string, string> dctInsertMsg, Dictionary<int, bool> dctInsertValidate, ListView lvType
            , Dictionary<int, string> dctCheckedSheetName)
        {
            //已存在的Sheet的名字集合
            IList<string> exitSheetNames = new List<string>();
            // Names of the existing sheets, later compared with the SheetName stored in each
            // candidate's XML file.
            foreach (GARTEDORWorkSheet sheet in mGARTEDORCtrl.Sheets)
            {
                exitSheetNames.Add(sheet.FName);
            }
            string checkSheetName = "";
            //存储，如果为非可插入的表页则Add(checkSheetName,"已存在当前表页")
            List<int> listCheckSheetIndex = new List<int>();

            //第一次的时候先进行插入判断能否满足综合表页展现的需要
            string existSheetName = string.Empty;
            // Each checked index gets exactly one dctInsertValidate entry. It is true only if the
            // item has a display name, no sheet already has that name, and the SheetName in its
            // XML file is not already in use.
            foreach (int indexChk in lvType.CheckedIndices)
            {
                if (!dctCheckedSheetName.TryGetValue(indexChk, out checkSheetName))
                {
                    dctInsertValidate.Add(indexChk, false);
                    // With no display name available, the item's list text becomes the key of the
                    // error message.
                    dctInsertMsg[lvType.Items[indexChk].Text] = ResManager.LoadKDString("报表模板内容错误,插入报表模板失败。", "002417030020543", SubSystemType.REPORT);
                    continue;
                }
                if (WorkBookContainsSheet(checkSheetName))
                {
                    dctInsertValidate.Add(indexChk, false);
                    //用索引器赋值，避免dctInsertMsg中的key重复
                    dctInsertMsg[checkSheetName] = string.Format(ResManager.LoadKDString("当前报表已经存在{0}。", "002417030020542", SubSystemType.REPORT), checkSheetName);
                }
                else if (IsExistSheetName(exitSheetNames, lvType.Items[indexChk].Name, out existSheetName))
                {
                    // This second check uses the name stored inside the sample file, which can
                    // differ from the display name checked just above.
                    dctInsertValidate.Add(indexChk, false);
                    dctInsertMsg[checkSheetName] = string.Format(ResManager.LoadKDString("该报表已存在表页名称“{0}”，插入失败。", "002417000007988", SubSystemType.REPORT), existSheetName);
                }
                else
                {
                    dctInsertValidate.Add(indexChk, true);
                    listCheckSheetIndex.Add(indexChk);
                }
            }

            //如果无可插入的表页，则出现值了值的表页已经插入了，结果全部见dctInsertMsg中的value，Add(SheetName,"当前报表已经存在XX");
            return listCheckSheetIndex.Count > 0;
        }

        /// <summary>
        /// 返回当前表页名是否已经存在
        /// </summary>
        /// <param name="existSheetName"></param>
        /// <param name="preSheetName"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        private bool IsExistSheetName(IList<string> existSheetName, string preSheetName, out string sheetName)
        {
            // Requires StartupPath\<preSheetName>.xml to exist and to hold a SheetName element.
            string strFullFilePath = string.Format("{0}\\{1}.xml", Application.StartupPath, preSheetName);
            XDocument xdoc = XDocument.Load(strFullFilePath);
            var query = from el in xdoc.Descendants("SheetName")
                        select el;
            sheetName = query.First().Value;
            // Contains does an exact, case-sensitive match against the collected FName values.
            return existSheetName.Contains(sheetName);
        }

        /// <summary>
        /// 插入一个Sheet，返回插入的SheetName，根据具体的业务，在某些具体的表页中增加表页属性类似WorkingPaperSampleFillInfo,供给口径指定使用
        /// </summary>
        /// <param name="strFilePath">表页配置文件所在的文件夹路径</param>
        /// <param name="strSheetSampleName">表页配置文件的名称</param>
        /// <param name="index">插入表页的位置</param>
        private string InsertOneSheet(string strFilePath, string strSheetSampleName, int index)
        {
            string strMsg = string.Empty;
            try
            {
                // The control loads the sample file and returns the new sheet's name for the
                // success message, and Sheets[index] is taken to be that new sheet.
                string strSheetName = mGARTEDORCtrl.InsertSampleSheet(GARTEDORCtrl.Context, (string.Format("{0}\\{1}.xml", strFilePath, strSheetSampleName)));
                GARTEDORWorkSheet ws = GARTEDORCtrl.Sheets[index];
                //特殊表页底稿表页，需要设置fillMultiOrgSingleInfo的属性。考虑扩展性写死。
                WokingPaperSampleFillInfo wokingPaperSampleFillInfo = null;
                // Only the owner-equity working paper gets fill info, which is stored in the
                // sheet's tag.
                if (StringUtils.EqualsIgnoreCase(strSheetSampleName, workingPaperOwnerEquity))
                {
                    wokingPaperSampleFillInfo = new WokingPaperSampleFillInfo();
                    wokingPaperSampleFillInfo.HasFillSingle = true;
                    wokingPaperSampleFillInfo.HasFillAdjust = true;
                    wokingPaperSampleFillInfo.WorkingPaperSingleDataTypes = new List<WorkingPaperSingleDataType>();
                    //这儿要获取单体的实际内容
                    string strCaption = string.Empty;//标题，格式为  xxx(Single)
                    // Scans every column, with row 1 holding the formula and row 0 the caption.
                    // Example: formula "P,Q,Single)" with caption "Total(Item)" passes the check
                    // and adds number "Q" and name "Item".
                    for (int colIndex = 0; colIndex < ws.ColumnCount; colIndex++)
                    {
                        //取公式
                        string[] strFormula = ws.GetItemFormula(1, colIndex).Split(',');
                        //如果没有算式则是穿插的空列
                        if (strFormula.Length > 0 && StringUtils.EqualsIgnoreCase(strFormula[strFormula.Length - 1], "Single)"))
                        {
                            strCaption = ObjectUtils.IsNullOrEmptyOrWhiteSpace(ws.GetValue(0, colIndex)) ? string.Empty : (ws.GetValue(0, colIndex)).ToString();
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strCaption))
                            {
                                // A blank caption skips the column. For a caption with no '(',
                                // IndexOf returns -1, so the name becomes the whole caption with
                                // trailing ')' trimmed.
                                wokingPaperSampleFillInfo.WorkingPaperSingleDataTypes.Add(new WorkingPaperSingleDataType
                                {
                                    Row = 0,
                                    Column = colIndex,
                                    //业务类型的编码
                                    ItemDataTypeNumber = strFormula[strFormula.Length - 2], //可能存在负数的情况 eg:LJJF((-Varchar))
                                    ItemDataTypeName = strCaption.Substring(strCaption.IndexOf('(') + 1).TrimEnd(')')
                                });
                            }
                        }
                    }

                    Dictionary<string, object> sheetTag = new Dictionary<string, object>();
                    sheetTag.Add("WokingPaperSampleFillInfo", wokingPaperSampleFillInfo);
                    // Replaces any GARTEDORSheetTag the new sheet had with a dictionary holding only
                    // this entry.
                    ws.GARTEDORSheetTag = sheetTag;
                }
                strMsg = string.Format(ResManager.LoadKDString("插入表页{0}成功", "002417030026186", SubSystemType.REPORT), strSheetName);
            }
            catch (Exception)
            {
                // Any failure, in loading or in the column scan, becomes the template-error
                // message instead of an exception, so the remaining checked items are still
                // inserted.
                strMsg = ResManager.LoadKDString("报表模板内容错误,插入报表模板失败。", "002417030020543", SubSystemType.REPORT);
            }
            return strMsg;
        }

        private bool IsNumeric(object val)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
            {
                string strVal = val.ToString();
                return (strVal.Length > 0) && StringUtils.IsNumeric(strVal);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 显示插入的结果
        /// </summary>
        /// <param name="strMsgTitle"></param>
        /// <param name="dctMsg"></param>
        private void ShowInsertResult(string strMsgTitle, Dictionary<string, string> dctMsg)
        {
            //初始化显示列名
            List<KDMsgColumn> listMsgCol = new List<KDMsgColumn>();
            // The column keys are the same strings as the DataTable column names added below.
            KDMsgColumn MsgCol1 = new KDMsgColumn("SheetName", ResManager.LoadKDString("表页名称", "002417030020206", SubSystemType.REPORT), 100);
            KDMsgColumn MsgCol2 = new KDMsgColumn("InsertMessage", ResManager.LoadKDString("插入状态", "002417030026187", SubSystemType.REPORT), 300);
            listMsgCol.Add(MsgCol1);
            listMsgCol.Add(MsgCol2);

            //绑定数据源
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("SheetName");
            dt.Columns.Add("InsertMessage");

            // Several results are shown as a table keyed by sheet name, a single result as a plain
            // message, and an empty dictionary shows nothing.
            if (dctMsg.Count > 1)//插入表页存在多张
            {
                foreach (KeyValuePair<string, string> kv in dctMsg)
                {
                    dt.Rows.Add(kv.Key, kv.Value);
                }
                ShowMsgHelper.ShowMessageListWithTitle(strMsgTitle, listMsgCol, dt, false); //单视图
            }
            else if (dctMsg.Count == 1)
            {
                ShowMsgHelper.ShowMessage(dctMsg.Values.First());
            }
        }
        #endregion
    }
}
