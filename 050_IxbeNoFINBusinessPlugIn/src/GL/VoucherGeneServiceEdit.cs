using Kingdee.BOS;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ProductModel;
using static IxbeNo.Core.FINEnumsCom;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Bill;


namespace IxbeNo.FIN.Business.PlugIn.GL
{
    /// <summary>
    /// 生成凭证插件
    /// </summary>
    [Description("凭证生成服务插件"), HotUpdate]
    public class VoucherGeneServiceEdit : AbstractDynamicFormPlugIn
    {
        #region 变量声明
        /// <summary>
        /// Constants come in pairs. The F-prefixed upper-case forms are field keys, matched against
        /// event keys after ToUpperInvariant and passed to Model.SetValue. The unprefixed forms are
        /// property names used to read entry-row DynamicObjects directly, so a key renamed in the
        /// form metadata has to be changed in both.
        /// </summary>
        private const string KEY_AcctBook = "ACCTBOOKID";

        private const string KEY_FAcctBook = "FACCTBOOKID";

        /// <summary>
        /// The _ID form reads the raw book ID of the row, while KEY_AcctBook reads the referenced
        /// book object itself; most code checks the ID for null before touching the object.
        /// </summary>
        private const string KEY_AcctBook_ID = "ACCTBOOKID_ID";

        private const string KEY_FAcctBook_ID = "FACCTBOOKID_ID";

        private const string KEY_SelectBook = "SelectBook";

        private const string KEY_FSelectBook = "FSelectBook";

        private const string KEY_Period = "PERIOD";

        private const string KEY_FPeriod = "FPERIOD";

        private const string KEY_FActionType = "FACTIONTYPE";

        private const string KEY_ActionType = "ACTIONTYPE";

        private const string KEY_FGenerateType = "FGENERATETYPE";

        private const string KEY_GenerateType = "GENERATETYPE";

        private const string KEY_FMatchName = "FMATCHNAME";

        private const string KEY_MatchName = "MATCHNAME";

        private const string KEY_FMatchValue = "FMATCHVALUE";

        private const string KEY_MatchValue = "MATCHVALUE";

        private const string ENTITY_FEntity = "FEntity";

        /// <summary>
        /// Kept in lower case because ButtonClick lowers e.Key before its switch; SetViewEnabel
        /// uses the same key to toggle the button control.
        /// </summary>
        private const string Key_Btn_FVoucherGene = "fvouchergene";

        private const string KEY_APFinTpye = "APFINTYPE";

        private const string KEY_ARFinTpye = "ARFINTYPE";

        /// <summary>
        /// Property name of the book grid's collection on the model data object, used to read rows;
        /// ENTITY_FEntity is the entity key used for row operations on the same grid, and code
        /// mixes the two freely, e.g. indexing this collection with
        /// GetEntryCurrentRowIndex(ENTITY_FEntity).
        /// </summary>
        private const string FEntry_Name = "VchGeneEntry";

        /// <summary>
        /// Set when the modal progress form opens and cleared in its close callback; BeforeClosed
        /// checks it while generation is running.
        /// </summary>
        private bool IsGenerating = false;

        /// <summary>
        /// Read once from the IsPreViewVoucher open parameter. Preview forces action and generate
        /// type 0, single book selection and auto-filled periods, and it stores user settings under
        /// a separate "_pre" path.
        /// </summary>
        private bool isPreViewVoucher = false;

        /// <summary>
        /// 记录选中的会计日历分录信息
        /// </summary>
        private DynamicObjectCollection calendarObject;

        /// <summary>
        /// 缓存指定账簿的信息
        /// </summary>
        private List<DynamicObject> allBook;

        /// <summary>
        /// 记录有权限的账簿
        /// </summary>
        private List<DynamicObject> authAcctBook;

        /// <summary>
        /// 记录当前业务单据的主键信息
        /// </summary>
        private string[] BillIDLst;

        /// <summary>
        /// 记录凭证模板的元数据信息
        /// </summary>
        private FormMetadata vchTemplateMeta;

        /// <summary>
        /// 记录获取的有权限的账簿ID
        /// </summary>
        private List<string> AuthBookID = new List<string>();

        /// <summary>
        /// 记录各账簿的当前期间信息
        /// </summary>
        private List<BookPeriodInfo> BookPeriodLst = new List<BookPeriodInfo>();

        /// <summary>
        /// 来源单据标识
        /// </summary>
        private string FormID = string.Empty;

        /// <summary>
        /// 子系统标识
        /// </summary>
        private string SubSystemID = string.Empty;

        /// <summary>
        /// 界面打开类型
        /// </summary>
        private string viewType = string.Empty;
        #endregion

        #region 属性
        /// <summary>
        /// 当前确定的凭证方案
        /// </summary>
        public VchSelectBookInfor CurrentSelectBook { get; set; }

        /// <summary>
        /// 记录生成凭证的参数信息
        /// </summary>
        private BizVchMakeSchemeInfor VchMakParaInfor { get; set; }

        /// <summary>
        /// 通过界面获取当前选中的方案分录行，以判断使用的账簿
        /// </summary>
        public int CurrentEntryRow
        {
            get
            {
                // Several members act on this focused row rather than on an explicit row:
                // CurrentBookID, CurrentAcctBook, FillDefaultBillMatchField, ShowMatchName and
                // GetPeriodResult. JudgePeriodRight moves focus first for this reason.
                return this.View.Model.GetEntryCurrentRowIndex(ENTITY_FEntity);
            }
        }

        /// <summary>
        /// 界面加载的数据包
        /// </summary>
        public DynamicObject ViewData
        {
            get { return View.Model.DataObject; }
        }

        /// <summary>
        /// 获取界面已经选择的各账簿信息
        /// </summary>
        public DynamicObjectCollection AllBooksInfo
        {
            get
            {
                if (this.ViewData == null)
                {
                    return null;
                }
                return ViewData[FEntry_Name] as DynamicObjectCollection;
            }
        }

        /// <summary>
        /// 获取界面选择的账簿的ID
        /// </summary>
        public long CurrentBookID
        {
            get
            {
                // -1 is the "no book" sentinel. It is returned for an empty grid or a row without
                // a book ID, and JudgePeriodRight and ShowPeriodSelect check for it before using
                // the value.
                if ((AllBooksInfo == null) || (AllBooksInfo.Count == 0))
                {
                    return -1;
                }
                DynamicObject selEntry;
                // A focus index past the last row falls back to the first row; with two rows and
                // focus index 5, the book of row 0 is returned.
                if (CurrentEntryRow > AllBooksInfo.Count - 1)
                {
                    selEntry = AllBooksInfo[0];
                }
                else
                {
                    selEntry = AllBooksInfo[CurrentEntryRow];
                }
                if (selEntry[KEY_AcctBook_ID] == null)
                {
                    return -1;
                }
                // The ID is parsed from its text form, so any non-numeric value throws here.
                return long.Parse(selEntry[KEY_AcctBook_ID].ToString());
            }
        }

        /// <summary>
        /// 返回生成凭证的结果信息
        /// </summary>
        private List<IOperationResult> resultLst { get; set; }

        /// <summary>
        /// 当前分录行选择的账簿
        /// </summary>
        public DynamicObject CurrentAcctBook
        {
            get
            {
                if (this.ViewData != null && this.ViewData[FEntry_Name] != null)
                {
                    var lstEntry = this.ViewData[FEntry_Name] as DynamicObjectCollection;
                    // Unlike CurrentBookID, an out-of-range focus row yields null here instead of
                    // falling back to row 0.
                    if (this.CurrentEntryRow >= lstEntry.Count())
                    {
                        return null;
                    }
                    DynamicObject selEntry = lstEntry[this.CurrentEntryRow];
                    return selEntry[KEY_AcctBook] as DynamicObject;
                }
                return null;
            }
        }

        /// <summary>
        /// 界面已选择的账簿ID集合
        /// </summary>
        public List<long> BookIDList
        {
            get
            {
                // Returns null rather than an empty list when the grid has no rows. Rows without a
                // book are skipped, so the list can be shorter than the row count.
                if (this.AllBooksInfo == null || this.AllBooksInfo.Count == 0)
                {
                    return null;
                }
                List<long> bookIDs = new List<long>();
                foreach (DynamicObject entry in this.AllBooksInfo)
                {
                    if (entry[KEY_AcctBook_ID] != null)
                    {
                        bookIDs.Add(long.Parse(entry[KEY_AcctBook_ID].ToString()));
                    }
                }
                return bookIDs;
            }
        }

        #endregion

        #region 界面加载

        /// <summary>
        /// 界面加载后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // The authorized book list is loaded before any branch, because the notice fill, the
            // default fill and period validation all look books up in allBook.
            this.allBook = this.GetAllBookInfor();
            // When opened from the internal notice form, the grid is built from the notices'
            // receiving books and the default fill below is skipped.
            // PageValueAndStatusFromNoticeBill does its own default fill when no bill IDs were
            // passed.
            if (StringUtils.EqualsIgnoreCase(this.FormID, "GL_InternalComNotice"))
            {
                this.PageValueAndStatusFromNoticeBill();
                return;
            }
            else if (this.isPreViewVoucher)
            {
                this.PageSettingsWhenPreVch();
            }
            // Preview also reaches this line after its UI changes. In preview SetDefaultBookInfor
            // restores only saved preview settings and otherwise leaves the grid empty.
            this.SetDefaultBookInfor(false);
        }
        #endregion

        #region 事件
        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Every open parameter is read here, before AfterBindData. The book fill, the template
            // lookup and the saved-settings path all depend on FormID and on the preview flag.
            // BillIDLst holds the source bill primary keys as strings.
            this.BillIDLst = View.OpenParameter.GetCustomParameter("BillIDLst") as string[];
            this.FormID = View.OpenParameter.GetCustomParameter("FormID") as string;
            this.SubSystemID = View.OpenParameter.GetCustomParameter("SubSystemID") as string;
            this.viewType = View.OpenParameter.GetCustomParameter("ViewType") as string;
            // Template metadata is kept for the life of the page; LoadVchTemplateInfor,
            // SelectVchTplForBook and GetSourceBillDate read template fields through it.
            this.vchTemplateMeta = FormMetaDataCache.GetCachedFormMetaData(this.Context, "BAS_VchTemplate");
            this.isPreViewVoucher = View.OpenParameter.GetCustomParameter<bool>("IsPreViewVoucher", false);
        }

        /// <summary>
        /// 界面关闭前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            if (this.IsGenerating)
            {
                e.Cancel = true;
            }
            // Settings are persisted on every close, so the grid a user leaves is what
            // SetUserDefaultParamter restores next time for the same organization, language and
            // source form.
            this.SaveUserParamter();
            FormResult result = new FormResult(null);
            // Results and the built parameters reach the parent through its open parameters, not
            // through the FormResult, which carries null. resultLst stays null unless the progress
            // form has closed, so a parent sees null when the user closes without generating.
            this.View.ParentFormView.OpenParameter.SetCustomParameter("GenerateResult", this.resultLst);
            this.View.ParentFormView.OpenParameter.SetCustomParameter("VchMakParaInfo", this.VchMakParaInfor);
            this.View.ReturnToParentWindow(result);
        }

        /// <summary>
        /// 更新字段值之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Only the period field is validated. The key is upper-cased so it matches KEY_FPeriod
            // whatever case the event supplies.
            if (e.Value != null && e.Key.ToUpperInvariant() == KEY_FPeriod)
            {
                // CheckPeriodIsRight returns a three-way string. "TRUE" accepts the edit, "FALSE"
                // means the period lies outside the allowed future range, and any other value is
                // the book's current period to use in place of a malformed or too-early entry.
                string judgeResult = this.CheckPeriodIsRight(e.Value.ToString(), e.Row);

                if (judgeResult != "TRUE")
                {
                    e.Cancel = true;
                    if (judgeResult != "FALSE")
                    {
                        // The edit is cancelled and the book's current period is written into the
                        // cell instead, so an invalid period never stays in the row.
                        e.Value = judgeResult;
                        View.Model.SetValue(
                            "FPeriod", judgeResult, e.Row);
                        View.UpdateView("FPeriod", e.Row);

                    }
                    else
                    {
                        // "FALSE" is only returned after JudgePeriodRight has found a book on the
                        // row; the message names that book by looking it up in the authorized book
                        // list.
                        var data = this.AllBooksInfo[e.Row];
                        long bookID = data.GetValue<long>(KEY_AcctBook_ID, 0);

                        var book = this.allBook.FirstOrDefault(b => b.GetValue<long>("FBOOKID", 0) == bookID);
                        if (book != null)
                        {
                            this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("当前账簿【{0}】选择的会计期间不在凭证允许录入未来期间数范围内，请重新选择！", "003192000038991", SubSystemType.FIN), book.GetValue<string>("FNAME", "")));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 字段值修改后
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // A book change resets the row's period and recorded current period; an action-type
            // change reloads the default match fields for the focused row.
            string fieldKey = e.Field.Key.ToUpperInvariant();
            switch (fieldKey)
            {
                case KEY_FAcctBook:
                    this.OnAcctBookChange(e.Row);
                    break;
                case KEY_FActionType:
                    this.FillDefaultBillMatchField();
                    break;
            }
        }

        /// <summary>
        /// F7 选择前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string fieldKey = e.FieldKey.ToUpperInvariant();
            switch (fieldKey)
            {
                case KEY_FAcctBook:
                    {
                        // Preview handles one book at a time, so multi-select is offered only
                        // outside preview. Organization isolation is off so that authorized books
                        // of other accounting organizations can be picked.
                        e.DynamicFormShowParameter.MultiSelect = !this.isPreViewVoucher;
                        e.DynamicFormShowParameter.IsIsolationOrg = false;
                        // The filter limits the picker to authorized books that are not already on
                        // the grid.
                        e.ListFilterParameter.Filter = this.GetSelectBookFilter();
                    }
                    break;
                case KEY_FPeriod:
                    // The period and match-name fields open their own selection forms, filled by
                    // GetPeriodResult and OnCloseUnoinFieldForm.
                    this.ShowPeriodSelect(e.Row);
                    break;
                case KEY_FMatchName:
                    this.ShowMatchName();
                    break;
            }
        }


        /// <summary>
        /// 工具栏事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToLowerInvariant())
            {
                case Key_Btn_FVoucherGene:      //开始生成凭证
                    // Before generation, the linked voucher form is passed to the licence control
                    // service together with a record-count callback.
                    Kingdee.BOS.ProductModel.KDElement.LinkedFormId elementLinked = new Kingdee.BOS.ProductModel.KDElement.LinkedFormId("GL_VOUCHER", "GL", new Func<string, string>(FormMetaDataCache.GetFromIdById), new Func<Context, string, Kingdee.BOS.ProductModel.KDElement.FormInfo>(FormMetaDataCache.GetFormInfoByFormId));
                    DataCenterService.DemoLicControl(this.Context, elementLinked, new Func<Context, string, long>(FormMetaDataCache.GetFormRecordsCount));
                    //判断是否是组织级接口，如果是组织级，需要把 业务单据的ID传递到dll中进行相关处理
                    bool isBuildByScheme = this.View.Model.DataObject.GetValue<bool>("FIsBuildByScheme");
                    // When building by scheme from a list, the parent list's selected rows replace
                    // the IDs passed at open. The keys are de-duplicated because several selected
                    // rows can share one primary key.
                    if (isBuildByScheme && this.View.ParentFormView != null && this.View.ParentFormView.Model != null)
                    {
                        DynamicObjectCollection SelectedRows = ((IListModel)this.View.ParentFormView.Model).GetPKData();

                        string strPkFieldName = this.View.ParentFormView.BillBusinessInfo.GetForm().PkFieldName;
                        this.BillIDLst = SelectedRows.Select(p => ((object)p[strPkFieldName]).ToString()).Distinct().ToArray();
                    }
                    // GetBookPara validates the grid and builds VchMakParaInfor. On failure it has
                    // already shown a warning, so the button stays enabled and nothing is
                    // generated.
                    if (!GetBookPara())
                    {
                        return;
                    }
                    //设置控件不可用
                    this.SetViewEnabel(false);
                    // The button stays disabled until CloseProcessBar enables it again.
                    this.MakeVoucher();
                    break;
            }
        }

        /// <summary>
        /// 分录工具栏事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            switch (e.BarItemKey)
            {
                case "BatchesDelete":      //删除勾选的账簿
                    var lstEntry = this.ViewData[FEntry_Name] as DynamicObjectCollection;
                    // Rows are deleted from the end backward so that removing a row does not shift
                    // the rows still to be checked. With rows 0–3 and rows 1 and 2 ticked, row 2
                    // is removed first and row 1 still holds the right data.
                    for (int i = lstEntry.Count - 1; i >= 0; i--)
                    {
                        // The select flag is parsed from its text form, so every row is expected
                        // to carry a boolean value.
                        if (bool.Parse(lstEntry[i][KEY_SelectBook].ToString()))
                        {
                            this.View.Model.DeleteEntryRow(ENTITY_FEntity, i);
                        }
                    }
                    break;
                case "LoadDefaultBook":    //加载常用设置
                    this.SetDefaultBookInfor(true);
                    break;
            }
        }

        /// <summary>
        /// 新增分录行后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            if (this.isPreViewVoucher)
            {
                // In preview every new row is fixed to action type 0 and generate type 0; the
                // focused row index is used as the new row's index.
                this.View.Model.SetValue(KEY_FActionType, "0", this.View.Model.GetEntryCurrentRowIndex(ENTITY_FEntity));
                this.View.Model.SetValue(KEY_FGenerateType, "0", this.View.Model.GetEntryCurrentRowIndex(ENTITY_FEntity));
            }
        }
        #endregion

        #region 页面处理

        /// <summary>
        /// 方案生成凭证显示进度条界面
        /// </summary>
        private void ShowProgressBar()
        {
            // Setting the flag first means the page cannot close while the modal progress form is
            // open.
            this.IsGenerating = true;
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            para.FormId = "GL_BuildVoucherProgress";
            LogType logType = LogType.CheckError;
            this.VchMakParaInfor.LogType = logType;
            para.ParentPageId = View.PageId;
            para.OpenStyle.ShowType = ShowType.Modal;
            // The progress form receives the complete parameter object built by GetBookPara, so
            // GetBookPara must have succeeded before this method runs. This page does no
            // generation itself and learns that the run finished only through CloseProcessBar.
            para.CustomComplexParams.Add("VchMakParaInfor", this.VchMakParaInfor);
            para.CustomComplexParams.Add("DiffSourceTypeBuildVch", false);
            para.CustomParams.Add("SubSystemID", this.SubSystemID);
            this.View.ShowForm(para, this.CloseProcessBar);

        }
        /// <summary>
        /// 关闭进度条页面
        /// </summary>
        /// <param name="formResult"></param>
        private void CloseProcessBar(FormResult formResult)
        {
            // Runs whatever the progress form returns. It enables the button again and records
            // exactly one successful result.
            this.IsGenerating = false;
            this.SetViewEnabel(true);
            this.resultLst = new List<IOperationResult>();
            IOperationResult result = new SaveOperationResult();
            OperateResult optResult = new OperateResult();
            optResult.Message = ResManager.LoadKDString("操作完成", "003197000006991", SubSystemType.FIN);
            // Every selected book shares one transaction ID from GetBookPara, so the first book's
            // ID identifies the whole run. SelectBooks is not empty here because GetBookPara
            // refuses an empty list.
            optResult.PKValue = this.VchMakParaInfor.SelectBooks[0].TransactionID;
            result.OperateResult.Add(optResult);
            result.IsSuccess = true;
            this.resultLst.Add(result);
            // Closing triggers BeforeClosed, which now sees IsGenerating false and hands resultLst
            // to the parent.
            base.View.Close();
        }

        /// <summary>
        /// 判断录入的会计期间是否正确
        /// </summary>
        /// <param name="sPeriod">录入的期间，格式为：XXXX.XX</param>
        /// <param name="rowIndex">录入期间所在分类的索引</param>
        /// <returns></returns>
        private string CheckPeriodIsRight(string sPeriod, int rowIndex)
        {
            // 1、 先确保期间的格式是正确的
            // 2、 录入的期间得大于等于当前期间
            long curYear, curPeriod;
            string curYearPeriod;
            // After the first call GetAllBookInfor returns its cached list, so this reload runs no
            // query.
            this.allBook = this.GetAllBookInfor();
            DynamicObject selBookEntry = this.AllBooksInfo[rowIndex];
            long bookID = selBookEntry.GetValue<long>("ACCTBOOKID_ID", 0);

            var book = this.allBook.FirstOrDefault(b => b.GetValue<long>("FBOOKID", 0) == bookID);

            if (book == null)
            {
                // A book outside the authorized list is not validated; the edit is accepted as
                // entered.
                return "TRUE";
            }
            curYear = book.GetValue<int>("FCURRENTYEAR", 0);
            curPeriod = book.GetValue<int>("FCURRENTPERIOD", 0);
            // curYearPeriod is the fallback returned for every rejected input. It uses the same
            // unpadded "year.period" text the grid uses.
            curYearPeriod = curYear.ToString() + "." + curPeriod.ToString();

            long selectYear = 0;
            string[] dates = sPeriod.Split('.');
            // The input has to split on '.' into exactly two parts; a value with no dot or with
            // two dots is rejected and the current period is returned.
            if (dates.Length != 2 && dates.ToString().ToUpperInvariant() != "TRUE")
            {
                this.View.ShowNotificationMessage(ResManager.LoadKDString("录入的期间异常，请重新录入！", "003198000010321", SubSystemType.FIN));
                return curYearPeriod;
            }
            // A part that fails to parse stays 0, which the range checks below then reject.
            long.TryParse(sPeriod.Split('.')[0], out selectYear);
            long selectPeriod = 0;
            long.TryParse(sPeriod.Split('.')[1], out selectPeriod);
            // The period must be 1 to 12 and the year 1900 to 9999, whatever the book's calendar
            // defines.
            if (selectPeriod < 1 || selectPeriod > 12)
            {
                this.View.ShowNotificationMessage(ResManager.LoadKDString("录入的期间异常，请重新录入！", "003198000010321", SubSystemType.FIN));
                return curYearPeriod;
            }
            if (selectYear < 1900 || selectYear > 9999)
            {
                this.View.ShowNotificationMessage(ResManager.LoadKDString("录入的期间异常，请重新录入！", "003198000010321", SubSystemType.FIN));
                return curYearPeriod;
            }
            // Year and period are packed into one comparable number. With the book at year Y
            // period 11, entry "Y.12" gives Y*100+12 and passes, while "Y.10" gives Y*100+10 and
            // is replaced by the current period. Period 12 of year Y still sorts before period 1
            // of year Y+1 because periods stay below 100.
            if (selectYear * 100 + selectPeriod < curYear * 100 + curPeriod)
            {
                this.View.ShowNotificationMessage(string.Format(ResManager.LoadKDString("录入的期间必须大于等于账簿当前期间{0}年{1}月！", "003198000010322", SubSystemType.FIN), curYear, curPeriod));
                return curYearPeriod;
            }

            // Only the format and the lower bound are checked above; the upper bound from the
            // book's future-period setting is checked in JudgePeriodRight.
            return JudgePeriodRight(sPeriod, rowIndex);
        }

        /// <summary>
        /// 判断录入的期间是否在凭证允许录入的未来期间范围内
        /// </summary>
        /// <param name="sPeriod">录入的期间</param>
        /// <param name="rowIndex">录入期间所在分录的索引</param>
        /// <returns></returns>
        private string JudgePeriodRight(string sPeriod, int rowIndex)
        {
            // Moving focus to the edited row makes CurrentBookID, which reads the focused row,
            // refer to that row's book.
            this.View.SetEntityFocusRow(ENTITY_FEntity, rowIndex);
            if (this.CurrentBookID == -1)
            {
                this.View.ShowNotificationMessage(ResManager.LoadKDString("请选择账簿！", "003032000001576", SubSystemType.FIN));
                // A missing book, calendar or recorded current period all return "TRUE". This
                // check rejects only when it can show that the period lies outside the allowed
                // window.
                return "TRUE";
            }
            var selBookEntry = this.AllBooksInfo[rowIndex];
            var book = selBookEntry[KEY_AcctBook] as DynamicObject;
            if (book == null)
            {
                this.View.ShowNotificationMessage(ResManager.LoadKDString("请选择账簿！", "003032000001576", SubSystemType.FIN));
                return "TRUE";
            }
            if (this.calendarObject == null)
            {
                this.GetCalendarInfor();
            }
            if (this.calendarObject == null)
            {
                return "TRUE";
            }
            var periodInfo = this.BookPeriodLst.Find(p => p.BookID == this.CurrentBookID);
            if (periodInfo == null)
            {
                return "TRUE";
            }
            // PeriodFuture is read from the book's general-ledger parameters. Adding 1 counts the
            // current period itself, so a setting of 2 allows the current period and the next two.
            int bookPeroid = CommonServiceHelper.GetParamter<int>(this.Context, this.CurrentBookID, "GL_SystemParameter", "PeriodFuture", 0);
            bookPeroid += 1;
            long calenID = book["AccountCalendar_Id"] == null ? 0 : long.Parse(book["AccountCalendar_Id"].ToString());
            // Takes the book calendar's rows from the recorded current period onward, in the FID,
            // FYEAR, FPERIOD order GetCalendarInfor loaded them. Packing as year*1000+period
            // orders them the same way as the *100 packing in CheckPeriodIsRight.
            var lstCalendar = this.calendarObject.Where(cal => long.Parse(cal["FID"].ToString()) == calenID && long.Parse(cal["FYEAR"].ToString()) * 1000 + long.Parse(cal[KEY_FPeriod].ToString()) >= periodInfo.CurrentYear * 1000 + periodInfo.CurrentPeriod);
            // The window is capped at the number of calendar rows left. A setting of 2 gives 3,
            // but when only 2 rows remain in the calendar the loop stops after those 2.
            bookPeroid = lstCalendar.Count() > bookPeroid ? bookPeroid : lstCalendar.Count();      //会计期间大于未来期间数时
            int count = 0;
            bool isInRange = false;
            foreach (var item in lstCalendar)
            {
                count++;
                // Matching compares unpadded "year.period" text, so an entered period has to be
                // written without leading zeros to match. Calendar rows with period 0 count toward
                // the window but never match.
                if (long.Parse(item[KEY_FPeriod].ToString()) > 0 && item["FYEAR"].ToString() + "." + item[KEY_FPeriod].ToString() == sPeriod)
                {
                    isInRange = true;
                }
                if (count == bookPeroid)
                {
                    break;
                }
            }
            if (!isInRange)
            {
                return "FALSE";
            }
            return "TRUE";
        }
        #endregion

        #region 处理数据
        /// <summary>
        /// 获取选择账簿界面的过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetSelectBookFilter()
        {
            string filterStr = string.Empty;
            List<string> tempBookIDLst = new List<string>();
            tempBookIDLst.AddRange(this.AuthBookID);
            // Books already on the grid are removed so that each book can be added only once.
            // Authorized 11, 12 and 13 with 12 on the grid give " FBOOKID  in (11,13)".
            if (this.AuthBookID != null && this.AuthBookID.Count > 0 && this.BookIDList != null && this.BookIDList.Count > 0)
            {
                this.BookIDList.ForEach(e => tempBookIDLst.Remove(e.ToString()));
            }
            if (tempBookIDLst != null && tempBookIDLst.Count > 0)
            {
                filterStr = string.Format(" FBOOKID  in ({0})", string.Join(",", tempBookIDLst));
            }
            else
            {
                // "1 = 0" matches no rows, so the picker shows an empty list when no authorized
                // book is left to add.
                filterStr = "1 = 0";
            }
            return filterStr;
        }

        /// <summary>
        /// 当账簿改变后，期间等进行缺省填充
        /// </summary>
        /// <param name="row"></param>
        private void OnAcctBookChange(int row)
        {
            if (this.allBook == null)
            {
                this.allBook = this.GetAllBookInfor();
            }
            // Out-of-range rows and rows without a book object change nothing; the period is only
            // set when the row resolves to a book.
            DynamicObject rowEntry = (this.AllBooksInfo != null && row >= 0 && row < this.AllBooksInfo.Count) ? this.AllBooksInfo[row] : null;
            DynamicObject rowBook = rowEntry == null ? null : rowEntry[KEY_AcctBook] as DynamicObject;
            if (rowBook != null)
            {
                // The new book's current year and period become the row's default period. They are
                // also stored in BookPeriodLst, which later sets the lower bound of the period
                // picker and of the future-range check.
                long year = rowBook.GetValue<int>("CURRENTYEAR", 0);
                long period = rowBook.GetValue<int>("CURRENTPERIOD", 0);
                string accountID = rowBook.GetValue<string>("FACCTTABLEID", "");
                string yearPeriod = string.Format("{0}.{1}", year.ToString(), period.ToString());
                this.View.Model.SetValue(KEY_FPeriod, yearPeriod, row);
                // An existing BookPeriodLst entry is updated in place, so the list keeps one entry
                // per book ID.
                long rowBookID = rowEntry[KEY_AcctBook_ID] == null ? -1 : long.Parse(rowEntry[KEY_AcctBook_ID].ToString());
                var periodInfo = this.BookPeriodLst.Find(p => p.BookID == rowBookID);
                if (periodInfo != null)
                {
                    periodInfo.CurrentYear = year;
                    periodInfo.CurrentPeriod = period;
                }
                else
                {
                    periodInfo = new BookPeriodInfo() { BookID = rowBookID, CurrentYear = year, CurrentPeriod = period };
                    this.BookPeriodLst.Add(periodInfo);
                }

            }
        }

        /// <summary>
        /// 获取界面已选中的账簿信息
        /// </summary>
        private bool GetBookPara()
        {
            // Checks run in this order: the grid is not empty, at least one ticked row has a
            // non-zero book, every kept row has a period, and the source bills pass the status
            // check. The first failure shows a warning and returns false.
            var lstEntry = this.ViewData[FEntry_Name] as DynamicObjectCollection;
            int currentIndex = this.Model.GetEntryCurrentRowIndex(ENTITY_FEntity);

            if (lstEntry == null || lstEntry.Count() == 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("请选择账簿！", "003032000001576", SubSystemType.FIN));
                return false;
            }
            List<DynamicObject> lstSelBooks = new List<DynamicObject>();
            foreach (var entry in lstEntry)
            {
                if (bool.Parse(entry[KEY_SelectBook].ToString()) && entry[KEY_AcctBook_ID] != null && entry[KEY_AcctBook_ID].ToString() != "0")
                {
                    lstSelBooks.Add(entry);
                }
            }
            if (lstSelBooks == null || lstSelBooks.Count == 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("请选择账簿！", "003032000001576", SubSystemType.FIN));
                return false;
            }
            this.VchMakParaInfor = new BizVchMakeSchemeInfor();
            this.VchMakParaInfor.JumpFromWhere = this.isPreViewVoucher ? JumpFromWhere.FIN_PreVoucher : JumpFromWhere.NormalProcess;
            // One transaction ID is shared by every book in this run; CloseProcessBar later
            // returns it as the result's key.
            string TransactionID = System.Guid.NewGuid().ToString();
            List<VchSelectBookInfor> selBooks = new List<VchSelectBookInfor>();
            foreach (var entry in lstSelBooks)
            {
                if (entry[KEY_AcctBook] == null)
                {
                    continue;
                }
                var bookDy = entry[KEY_AcctBook] as DynamicObject;
                if (bookDy == null)
                {
                    continue;
                }
                // A ticked book without a period aborts the whole run rather than skipping that
                // one book.
                string period = entry.GetValue<string>(KEY_Period, "");
                if (string.IsNullOrWhiteSpace(period))
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("请选择期间！", "003198000010318", SubSystemType.FIN));
                    return false;
                }
                VchSelectBookInfor selectBook = new VchSelectBookInfor();
                selectBook.BookID = bookDy.GetValue<long>("Id", 0);
                selectBook.Period = entry.GetValue<string>(KEY_Period, "");
                selectBook.BookName = bookDy.GetValue<LocaleValue>("Name", new LocaleValue("", this.Context.UserLocale.LCID)).ToString();
                selectBook.AcctSystemID = bookDy.GetValue<long>("AcctSystemID_Id", 0);
                selectBook.AcctOrgID = bookDy.GetValue<long>("AccountOrgID_Id", 0);
                selectBook.AcctBookCalID = bookDy.GetValue<long>("AccountCalendar_Id", 0);
                selectBook.AcctPolicyID = bookDy.GetValue<long>("AcctPolicyID_Id", 0);
                selectBook.AccountTableID = bookDy.GetValue<long>("AccountTable_Id", 0);
                selectBook.DefaultVoucherTypeID = bookDy.GetValue<long>("DefaultvoucherType_Id", 0);
                selectBook.NeedCheckSelectBillID = true;
                // The row's action type is copied into GenerateType; GetSourceBillDate later
                // treats "1" as meaning that BillIDS are business voucher IDs.
                object oActionType = entry.GetValue<int>(KEY_ActionType);
                if (oActionType != null)
                {
                    selectBook.GenerateType = oActionType.ToString();
                }
                else
                {
                    selectBook.GenerateType = "2";
                }
                selectBook.APFinType = bookDy.GetValue<string>(KEY_APFinTpye, "");
                selectBook.ARFinType = bookDy.GetValue<string>(KEY_ARFinTpye, "");
                selectBook.TransactionID = TransactionID;
                // This call must come after Period and AcctBookCalID are set, because it finds the
                // calendar row by both to fill SelectDateStart and SelectDateEnd.
                this.SetSelectBookInfor(selectBook);
                selectBook.SelectSourceBills = new List<VchSelectSourceBillInfor>();
                // Carries this row's bill IDs (for action type 1, the business voucher IDs found
                // for them), together with the union type and match fields.
                VchSelectSourceBillInfor curSelectBill = this.GetSchemeInfor(this.FormID, entry);

                // Outside preview, a true IsBillStatu result blocks the run. An empty ID list
                // means no business vouchers were found for the period; otherwise some selected
                // bill has a document status other than 'C'.
                if (!this.isPreViewVoucher && IsBillStatu(curSelectBill))
                {
                    if (curSelectBill.BillIDS.Count() == 0)
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("在凭证生成所选期间内，单据不存在业务凭证或业务凭证异常，无法根据业务凭证生成总账凭证！", "003192030037870", SubSystemType.FIN));
                    }
                    else
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("所选单据未全部审核！", "003192000017677", SubSystemType.FIN));
                    }
                    return false;
                }
                if (curSelectBill != null)
                {
                    selectBook.SelectSourceBills.Add(curSelectBill);
                }
                // Books without source bill info are dropped. GetSchemeInfor always returns an
                // object, so each book that passes the checks above is kept.
                if (selectBook.SelectSourceBills.Count > 0)
                {
                    selBooks.Add(selectBook);
                }
            }

            // With auto-fill on, a book can be split into several entries, one per calendar period
            // that its bills fall in; with it off, the books go through with their chosen periods.
            bool isAutoFill = this.View.Model.DataObject.GetValue<bool>("FIsAutoFillPeriod");      //获取启用智能填充期间
            if (isAutoFill)
            {
                AutoFillPeriod(selBooks);
            }
            else
            {
                this.VchMakParaInfor.SelectBooks = selBooks;
            }
            // The final list can be empty even when books were chosen, e.g. when auto-fill finds
            // templates but no bills to group.
            if (this.VchMakParaInfor.SelectBooks.Count == 0)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("所选账簿下没有选择来源单据！", "003198000010319", SubSystemType.FIN));
                return false;
            }
            return true;
        }


        #region 启用是否智能填充期间
        /// <summary>
        /// 此处宪章智能选择期间的凭证模板推送范围限定在账簿的会计政策上
        /// </summary>
        /// <param name="lstVchSelectBookInfor"></param>
        private void AutoFillPeriod(List<VchSelectBookInfor> lstVchSelectBookInfor)
        {
            // Templates are loaded once for the source form and then narrowed for each book.
            var vchTempInfos = LoadVchTemplateInfor();
            for (int i = 0; i < lstVchSelectBookInfor.Count; i++)
            {
                var xTempInfo = SelectVchTplForBook(vchTempInfos, lstVchSelectBookInfor[i]);

                if (xTempInfo != null && xTempInfo.Count > 0)
                {
                    List<DynamicObjectCollection> lstBillSourceDataInfo = new List<DynamicObjectCollection>();
                    foreach (DynamicObject tempInfo in xTempInfo)
                    {
                        // Each matching template runs its own bill-date query, because templates
                        // can name different date fields. The same bill can appear in several
                        // result sets; grouping into HashSets keeps each ID once per period.
                        lstBillSourceDataInfo.Add(GetSourceBillDate(tempInfo, lstVchSelectBookInfor[i]));
                    }

                    Dictionary<Tuple<string, DateTime, DateTime>, HashSet<string>> dictBillInfo = new Dictionary<Tuple<string, DateTime, DateTime>, HashSet<string>>();
                    dictBillInfo = ParsingSourceBillData(lstBillSourceDataInfo, lstVchSelectBookInfor[i]);

                    foreach (var item in dictBillInfo)          //根据会计期间分类
                    {
                        // The group whose period equals the book's chosen period reuses the
                        // original object. Every other period gets a copy made by CreateCopy,
                        // carrying that period's bill IDs and date range. A book chosen at "Y.3"
                        // with bills in Y.3 and Y.4 therefore yields the original for Y.3 and one
                        // copy for Y.4.
                        if (item.Key.Item1 == lstVchSelectBookInfor[i].Period)     //期间一样时不需要深拷贝重复
                        {
                            lstVchSelectBookInfor[i].SelectSourceBills[0].BillIDS = item.Value.ToArray();
                            this.VchMakParaInfor.SelectBooks.Add(lstVchSelectBookInfor[i]);
                        }
                        else
                        {
                            VchSelectBookInfor copyVchInfo = Kingdee.BOS.MeldaRo.Util.ObjectUtils.CreateCopy(lstVchSelectBookInfor[i]) as VchSelectBookInfor;
                            copyVchInfo.SelectSourceBills[0].BillIDS = item.Value.ToArray();
                            copyVchInfo.Period = item.Key.Item1;
                            copyVchInfo.SelectDateStart = item.Key.Item2;
                            copyVchInfo.SelectDateEnd = item.Key.Item3;
                            this.VchMakParaInfor.SelectBooks.Add(copyVchInfo);
                        }
                    }
                }
                else if (lstVchSelectBookInfor[i].SelectSourceBills.Count > 0)            //没有凭证模板时，是操作账簿上的日期
                {
                    // Without a matching template, the book keeps its chosen period and all of its
                    // bills.
                    this.VchMakParaInfor.SelectBooks.Add(lstVchSelectBookInfor[i]);
                }

            }
        }

        /// <summary>
        /// 获取凭证模板信息
        /// </summary>
        /// <returns></returns>
        private DynamicObject[] LoadVchTemplateInfor()
        {
            QueryBuilderParemeter tempParame = new QueryBuilderParemeter();
            tempParame.FormId = "BAS_VchTemplate";
            // Single quotes in FormID are doubled before being embedded in the filter. Only
            // templates for this source form that match the listed status values are loaded.
            tempParame.FilterClauseWihtKey = string.Format("FSOURCEBILL='{0}' And FIsBackData='0' And FDocumentstatus = 'A' And FForbidStatus='A' ", (this.FormID ?? string.Empty).Replace("'", "''"));
            return BusinessDataServiceHelper.Load(this.Context, this.vchTemplateMeta.BusinessInfo.GetDynamicObjectType(), tempParame);
        }

        /// <summary>
        /// 根据模板列表和账簿信息选择模板对象
        /// </summary>
        /// <param name="tplObjs"></param>
        /// <param name="bookInfo"></param>
        /// <returns></returns>
        private List<DynamicObject> SelectVchTplForBook(DynamicObject[] tplObjs, VchSelectBookInfor bookInfo)
        {
            if (tplObjs == null || tplObjs.Count() == 0)
            {
                return null;
            }

            // Groups are keyed by the template's FAcctOrgID value. Item1 holds templates whose
            // book list names this book; Item2 holds templates with no book list.
            Dictionary<string, Tuple<List<DynamicObject>, List<DynamicObject>>> dictMatched = new Dictionary<string, Tuple<List<DynamicObject>, List<DynamicObject>>>();

            MulBaseDataField dataField = this.vchTemplateMeta.BusinessInfo.GetField("FAccountBookId") as MulBaseDataField;
            BaseDataField accTableField = this.vchTemplateMeta.BusinessInfo.GetField("FAcctTableId") as BaseDataField;
            var accSystemField = this.vchTemplateMeta.BusinessInfo.GetField("FAcctOrgID");

            foreach (DynamicObject tplInfor in tplObjs)          //获取全部的凭证模板
            {
                long tplAcctTableID = Convert.ToInt64(accTableField.RefIDDynamicProperty.GetValueFast(tplInfor));
                // Templates for a different account table are ignored entirely.
                if (tplAcctTableID == bookInfo.AccountTableID)     //先筛选账簿的会计核算体系
                {
                    var multiBooks = dataField.RefEntityDynamicProperty.GetValueFast(tplInfor) as DynamicObjectCollection;
                    string acctSystemID = Convert.ToString(accSystemField.DynamicProperty.GetValueFast(tplInfor));
                    Tuple<List<DynamicObject>, List<DynamicObject>> tplItems;
                    if (!dictMatched.TryGetValue(acctSystemID, out tplItems))
                    {
                        var matchedList = new List<DynamicObject>();
                        var otherList = new List<DynamicObject>();
                        tplItems = new Tuple<List<DynamicObject>, List<DynamicObject>>(matchedList, otherList);
                        dictMatched[acctSystemID] = tplItems;
                    }
                    // A template without a book restriction is only a fallback candidate for its
                    // group; templates that list other books only are never added.
                    if (multiBooks == null || multiBooks.Count == 0)
                    {
                        tplItems.Item2.Add(tplInfor);
                        continue;
                    }

                    foreach (var info in multiBooks)
                    {
                        if (dataField.DynamicProperty.GetValue(info) != null)
                        {
                            long curBookID = Convert.ToInt64(((DynamicObject)(dataField.DynamicProperty.GetValue(info)))["Id"]);
                            if (curBookID == bookInfo.BookID)
                            {
                                tplItems.Item1.Add(tplInfor);
                            }
                        }
                    }
                }
            }

            {
                // In each group, book-specific templates win and unrestricted ones are used only
                // when none names the book. A group with template A for this book and template B
                // with no books yields just A; a group with only B yields B. The result is empty,
                // not null, when no template matches the account table.
                var matchTpls = new List<DynamicObject>();
                foreach (var system in dictMatched.Keys)
                {
                    if (dictMatched[system].Item1.Count > 0)
                    {
                        matchTpls.AddRange(dictMatched[system].Item1);
                    }
                    else
                    {
                        matchTpls.AddRange(dictMatched[system].Item2);
                    }
                }

                return matchTpls;
            }
        }

        /// <summary>
        /// 获取业务单据数据包集合
        /// </summary>
        /// <param name="tplInfo"></param>
        /// <param name="bookInfor"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetSourceBillDate(DynamicObject tplInfo, VchSelectBookInfor bookInfor)
        {
            Field dateField = this.vchTemplateMeta.BusinessInfo.GetField("FVoucherDate");
            // The template stores the key of the bill's date field as data, so each template can
            // date bills by a different field.
            string dateFieldKey = Convert.ToString(dateField.DynamicProperty.GetValueFast(tplInfo));
            string formID = this.FormID;


            // GenerateType "1" comes from action type 1, where BillIDS hold business voucher IDs.
            // The query therefore reads those vouchers and their FDate instead of the source form.
            if (bookInfor.GenerateType == "1")
            {
                dateFieldKey = "FDate";
                formID = "BAS_BusinessVoucher";
            }

            FormMetadata normalFormMeta = FormMetaDataCache.GetCachedFormMetaData(this.Context, formID);
            string pkFieldName = normalFormMeta.BusinessInfo.GetForm().PkFieldName;
            QueryBuilderParemeter paramer = new QueryBuilderParemeter();
            paramer.FormId = formID;
            // The primary key and the date are aliased FId and FDate so that ParsingSourceBillData
            // reads every form the same way.
            paramer.SelectItems = new List<SelectorItemInfo>() { new SelectorItemInfo(string.Format("{0} as FId", pkFieldName)), new SelectorItemInfo(string.Format("{0} as FDate", dateFieldKey)) };


            // The IDs are passed as one table-valued parameter and joined on the primary key
            // through fn_StrSplit; the cardinality hint uses the distinct ID count.
            ExtJoinTableDescription table = new ExtJoinTableDescription()
            {
                TableName = string.Format("(select /*+ cardinality(b {0})*/fid from table(fn_StrSplit(@PKValue, ',', 1)) b)", bookInfor.SelectSourceBills[0].BillIDS.Distinct().Count()),
                TableNameAs = "sp",
                FieldName = "fid",
                ScourceKey = pkFieldName,
            };

            paramer.ExtJoinTables.Add(table);
            SqlParam pTableName = new SqlParam("@PKValue", KDDbType.udt_inttable, bookInfor.SelectSourceBills[0].BillIDS.Distinct().ToArray());
            paramer.SqlParams.Add(pTableName);

            paramer.OrderByClauseWihtKey = pkFieldName;
            return QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, paramer);
        }

        /// <summary>
        /// 解析生成凭证的选中的单据时间
        /// </summary>
        /// <param name="lstBillSourceDataInfo"></param>
        /// <param name="bookInfo"></param>
        /// <returns></returns>
        private Dictionary<Tuple<string, DateTime, DateTime>, HashSet<string>> ParsingSourceBillData(List<DynamicObjectCollection> lstBillSourceDataInfo, VchSelectBookInfor bookInfo)
        {
            DateTime sourceBillDate;
            var dictBillInfo = new Dictionary<Tuple<string, DateTime, DateTime>, HashSet<string>>();
            // Calendar rows are loaded lazily and shared with the period checks and pickers.
            if (this.calendarObject == null)
            {
                this.GetCalendarInfor();
            }

            if (this.AllBooksInfo != null)
            {
                // The book's current year and period are taken from its grid row, so the window
                // starts at the book's current period.
                var curBook = this.AllBooksInfo.Where(a => Convert.ToInt64(a["ACCTBOOKID_Id"]) == bookInfo.BookID).Select(a => a[KEY_AcctBook]).FirstOrDefault() as DynamicObject;
                if (curBook != null)
                {
                    bookInfo.CurrentYear = Convert.ToInt32(curBook["CURRENTYEAR"]);
                    bookInfo.CurrentPeriod = Convert.ToInt32(curBook["CURRENTPERIOD"]);
                }
            }
            int bookPeroid = CommonServiceHelper.GetParamter<int>(this.Context, bookInfo.BookID, "GL_SystemParameter", "PeriodFuture", 0);
            bookPeroid += 1;
            // The window is the book's calendar from its current period onward, limited to
            // PeriodFuture+1 rows in calendar order. PeriodFuture 1 gives the current period and
            // the next one.
            var lstCalendar = calendarObject.Where(cal => long.Parse(cal["FID"].ToString()) == bookInfo.AcctBookCalID && Convert.ToInt32(cal["FYEAR"].ToString()) * 1000 + Convert.ToInt32(cal[KEY_FPeriod].ToString()) >= (bookInfo.CurrentYear) * 1000 + Convert.ToInt32(bookInfo.CurrentPeriod))
                                                .Take(bookPeroid);

            foreach (var lstdyRow in lstBillSourceDataInfo)      //按照业务日期对账簿当前会计期间进行分组
            {
                foreach (var dyRow in lstdyRow)
                {
                    sourceBillDate = dyRow.GetValue<DateTime>("FDate");
                    // A bill belongs to a period when start <= date < end + 1 day, so any time on
                    // the last day still counts. A period ending on day 31 takes a bill stamped at
                    // 18:00 on day 31.
                    DynamicObject existCalendar = lstCalendar.Where(cal => DateTime.Compare(sourceBillDate, Convert.ToDateTime(cal["FPERIODSTARTDATE"])) >= 0 &&
                         DateTime.Compare(sourceBillDate, Convert.ToDateTime(cal["FPERIODENDDATE"]).AddDays(1)) < 0).FirstOrDefault();

                    string yearPeriod = string.Empty;
                    DateTime periodStartDate;
                    DateTime periodEndDate;
                    if (existCalendar != null)
                    {
                        yearPeriod = long.Parse(existCalendar["FYEAR"].ToString()) + "." + long.Parse(existCalendar[KEY_FPeriod].ToString());
                        periodStartDate = Convert.ToDateTime(existCalendar["FPERIODSTARTDATE"]);
                        periodEndDate = Convert.ToDateTime(existCalendar["FPERIODENDDATE"]);
                    }
                    else
                    {
                        // Bills dated outside the window all go into one bucket keyed by the
                        // book's SelectYear and SelectPeriod and its selected date range.
                        int year = Convert.ToInt32(bookInfo.SelectYear);
                        yearPeriod = year.ToString() + "." + Convert.ToInt32(bookInfo.SelectPeriod);
                        periodStartDate = bookInfo.SelectDateStart;
                        periodEndDate = bookInfo.SelectDateEnd;
                    }

                    HashSet<string> billIDs = null;
                    // A key combines the period text with its start and end dates. Each period
                    // therefore gets its own bucket, and the HashSet keeps each bill ID once per
                    // period.
                    Tuple<string, DateTime, DateTime> tupleKey = new Tuple<string, DateTime, DateTime>(yearPeriod, periodStartDate, periodEndDate);


                    if (!dictBillInfo.TryGetValue(tupleKey, out billIDs))
                    {
                        billIDs = new HashSet<string>();
                        dictBillInfo[tupleKey] = billIDs;
                    }
                    dictBillInfo[tupleKey].Add(dyRow.GetValue<string>("FId"));
                }
            }

            return dictBillInfo;
        }



        #endregion

        /// <summary>
        /// 判断单据的状态
        /// </summary>
        /// <param name="selectBills"></param>
        /// <returns></returns>
        private bool IsBillStatu(VchSelectSourceBillInfor selectBills)
        {
            // A true result blocks generation in GetBookPara, and an empty ID list counts as
            // blocking.
            if (selectBills.BillIDS.Count() == 0)
            {
                return true;                //生成总账凭证没有选中单据的情况下
            }
            FormMetadata metaData = FormMetaDataCache.GetCachedFormMetaData(this.Context, this.FormID);

            // A form without a document status field is never blocked.
            if (string.IsNullOrWhiteSpace(metaData.BusinessInfo.GetForm().DocumentStatusFieldKey))
            {
                return false;
            }
            QueryBuilderParemeter paramer = new QueryBuilderParemeter();
            paramer.FormId = this.FormID;
            string pkFieldName = metaData.BusinessInfo.GetForm().PkFieldName;
            paramer.SelectItems = SelectorItemInfo.CreateItems(pkFieldName);
            ExtJoinTableDescription table = new ExtJoinTableDescription()
            {
                TableName = string.Format("(select /*+ cardinality(b {0})*/fid from table(fn_StrSplit(@PKValue, ',', 1)) b)", selectBills.BillIDS.Distinct().Count()),
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = pkFieldName
            };

            paramer.ExtJoinTables.Add(table);
            // Only bills whose status is not 'C' are selected, so any returned row means at least
            // one selected bill fails the status check.
            paramer.FilterClauseWihtKey = string.Format(" {0}<>'C' ", metaData.BusinessInfo.GetForm().DocumentStatusFieldKey);
            SqlParam pTableName = new SqlParam("@PKValue", KDDbType.udt_inttable, selectBills.BillIDS.Distinct().ToArray());
            paramer.SqlParams.Add(pTableName);
            paramer.OrderByClauseWihtKey = pkFieldName;
            DynamicObjectCollection resultData = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, paramer);       //根据凭证生成总账凭证的情况未校验单据的状态，可能会出现生成不关联单据的情况
            if (resultData != null && resultData.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取方案实体行的信息
        /// </summary>
        /// <param name="sourceBillKey"></param>
        /// <param name="dyObj"></param>
        /// <returns></returns>
        private VchSelectSourceBillInfor GetSchemeInfor(string sourceBillKey, DynamicObject dyObj)
        {
            VchSelectSourceBillInfor sourceBillInfor = new VchSelectSourceBillInfor();
            sourceBillInfor.SourceBillKey = sourceBillKey;
            sourceBillInfor.SystemID = this.SubSystemID;
            // For action type 1 the row's period is split to filter business vouchers; a part that
            // fails to parse becomes 0.
            if (Convert.ToInt32(dyObj["ActionType"]) == 1)      //生成总账凭证 时，所选的Billids是业务凭证，需要将业务凭证查找对应的单据id
            {
                string sPeriod = dyObj[KEY_Period].ToString();
                string[] Periods = sPeriod.Split('.');
                long filterYear = 0;
                long.TryParse(Periods[0], out filterYear);
                long filterPeriod = 0;
                long.TryParse(Periods[1], out filterPeriod);
                // With auto-fill on, the year and period filter is dropped, so vouchers of any
                // period are found and later grouped by ParsingSourceBillData. Either way,
                // vouchers whose FEXSTATUS is '1' or whose FINVALID is not '0' are excluded.
                string filter = this.View.Model.DataObject.GetValue<bool>("FIsAutoFillPeriod") ? " FACCOUNTBOOKID = '{0}' AND FSOURCEBILLKEY = '{1}' AND (FEXSTATUS IS NULL OR FEXSTATUS!='1') AND FINVALID = '0' " : " FACCOUNTBOOKID = '{0}' AND FSOURCEBILLKEY = '{1}' AND FYEAR = {2} AND FPERIOD = {3} AND (FEXSTATUS IS NULL OR FEXSTATUS!='1') AND FINVALID = '0' ";
                QueryBuilderParemeter paramer = new QueryBuilderParemeter()
                {
                    FormId = "BAS_BusinessVoucher",
                    SelectItems = SelectorItemInfo.CreateItems("FVOUCHERID"),
                    FilterClauseWihtKey = string.Format(filter, dyObj.GetValue<long>(KEY_AcctBook_ID, 0), (sourceBillKey ?? string.Empty).Replace("'", "''"), filterYear, filterPeriod)
                };

                // The passed bill IDs are joined against FSOURCEBILLID, which turns source bill
                // IDs into the IDs of their business vouchers (FVOUCHERID).
                ExtJoinTableDescription table = new ExtJoinTableDescription()
                {
                    TableName = string.Format("(select /*+ cardinality(b {0})*/fid from table(fn_StrSplit(@PKValue, ',', 1)) b)", this.BillIDLst.Distinct().Count()),
                    TableNameAs = "sp",
                    FieldName = "FId",
                    ScourceKey = "FSOURCEBILLID"
                };

                paramer.ExtJoinTables.Add(table);
                paramer.SqlParams.Add(new SqlParam("@PKValue", KDDbType.udt_inttable, this.BillIDLst.Distinct().ToArray()));
                var vchData = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paramer);      //获取业务凭证数据包
                List<string> billIDLst = new List<string>();
                foreach (DynamicObject vch in vchData)
                {
                    billIDLst.Add(vch["FVOUCHERID"].ToString());
                }
                // An empty array here makes IsBillStatu block the run with the "no business
                // voucher" warning.
                sourceBillInfor.BillIDS = billIDLst.ToArray();
            }
            else
            {
                sourceBillInfor.BillIDS = this.BillIDLst;
            }
            if (dyObj[KEY_GenerateType] != null)
            {
                // Generate types "0", "1" and "2" map to the three union types; any other value
                // leaves UnoinType at its default.
                switch (dyObj[KEY_GenerateType].ToString())
                {
                    case "0":
                        sourceBillInfor.UnoinType = VoucherUnionType.DontMatchRecord;
                        break;
                    case "1":
                        sourceBillInfor.UnoinType = VoucherUnionType.SeperateMatch;
                        break;
                    case "2":
                        sourceBillInfor.UnoinType = VoucherUnionType.AmountMatch;
                        break;
                }
            }
            // A missing match value or name is sent as an empty string rather than null.
            sourceBillInfor.UnoinField = dyObj[KEY_MatchValue] == null ? string.Empty : dyObj[KEY_MatchValue].ToString();
            //AR-18668 【V3.3-开发测试_QT】业务系统的凭证生成服务根据单据勾稽字段汇总生成凭证时，且存在【来源单据名称/编号】携带汇总字段，生成的凭证，  “摘要”单据编码  显示不对
            sourceBillInfor.UnoinFieldDesc = dyObj[KEY_MatchName] == null ? string.Empty : dyObj[KEY_MatchName].ToString();
            if (this.viewType.Equals(ViewType.FromFBSH.ToString(), StringComparison.OrdinalIgnoreCase))       //凭证生成服务需要忽略执行的单据过账范围
            {
                sourceBillInfor.IgnoreBillNetControl = true;
            }
            return sourceBillInfor;
        }

        /// <summary>
        /// 设置选择账簿需要额外传递的参数
        /// </summary>
        /// <param name="bookInfor"></param>
        private void SetSelectBookInfor(VchSelectBookInfor bookInfor)
        {

            // A period without a dot leaves the book's date range unset.
            if (bookInfor == null || string.IsNullOrWhiteSpace(bookInfor.Period) || bookInfor.Period.IndexOf('.') < 0)
            {
                return;
            }
            if (this.calendarObject == null)
            {
                this.GetCalendarInfor();
            }
            long year = 0;
            long.TryParse(bookInfor.Period.Split('.')[0], out year);
            long period = 0;
            long.TryParse(bookInfor.Period.Split('.')[1], out period);
            // Finds the calendar row for the book's calendar, year and period; when none exists,
            // the book's dates stay unchanged. A missing start or end date falls back to 500 years
            // after the current time.
            var calInfo = this.calendarObject.FirstOrDefault(e => e.GetValue<long>("FID", 0) == bookInfor.AcctBookCalID && e.GetValue<long>("FYEAR", 0) == year && e.GetValue<long>(KEY_FPeriod, 0) == period);
            if (calInfo != null)
            {
                bookInfor.SelectDateStart = calInfo.GetValue<DateTime>("FPERIODSTARTDATE", DateTime.Now.AddYears(500));
                bookInfor.SelectDateEnd = calInfo.GetValue<DateTime>("FPERIODENDDATE", DateTime.Now.AddYears(500));
            }
            if (this.CurrentSelectBook != null)
            {
                this.CurrentSelectBook.SelectDateStart = calInfo.GetValue<DateTime>("FPERIODSTARTDATE", DateTime.Now.AddYears(500));
                this.CurrentSelectBook.SelectDateEnd = calInfo.GetValue<DateTime>("FPERIODENDDATE", DateTime.Now.AddYears(500));
            }
        }

        /// <summary>
        /// 获取会计日历信息
        /// </summary>
        private void GetCalendarInfor()
        {
            // Every calendar's periods are loaded in one query, ordered by calendar, year and
            // period. The period window code depends on this order to take the next N periods.
            string selectField = "FID,FNumber,FName,FYEAR,FPERIOD,";
            selectField += "FPERIODSTARTDATE,FPERIODENDDATE";
            QueryBuilderParemeter paramer = new QueryBuilderParemeter();
            paramer.FormId = "BD_ACCOUNTCALENDAR";
            paramer.SelectItems = SelectorItemInfo.CreateItems(selectField);
            paramer.OrderByClauseWihtKey = "FID,FYEAR,FPERIOD";
            this.calendarObject = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paramer);
        }


        /// <summary>
        /// 设置凭证生成单不可用
        /// </summary>
        /// <param name="isEnabel"></param>
        private void SetViewEnabel(bool isEnabel)
        {
            // Only the generate button is toggled; the grid stays editable during generation.
            this.View.GetControl(Key_Btn_FVoucherGene).Enabled = isEnabel;
        }

        /// <summary>
        /// 缺省填充账簿信息
        /// </summary>
        private void SetDefaultBookInfor(bool isLoadDefaultBookInfo)
        {
            this.View.Model.BeginIniti();
            this.View.Model.DeleteEntryData(ENTITY_FEntity);
            this.View.Model.EndIniti();
            allBook = this.GetAllBookInfor();
            
            //下拉“加载常用设置”，无论之前勾选项为何，均执行 AR-17599
            if (!isLoadDefaultBookInfo && this.SetUserDefaultParamter())
            {
                return;
            }
            if (this.isPreViewVoucher)
            {
                this.View.UpdateView(ENTITY_FEntity);
                return;
            }
            var lstOrg = this.GetCurrentOrgInfor();
            if (this.allBook == null || this.allBook.Count == 0)
            {
                return;
            }
            long orgId = this.Context.CurrentOrganizationInfo.ID;
            // Books of the current organization are added first, then books of the related main
            // organizations.
            var current = allBook.Where(e => e.GetValue<long>("FAccountOrgID", 0) == orgId);
            this.FillBook(current);
            // When the current organization is a sub-organization in accounting systems, each main
            // organization's books are added once, excluding the current organization's own books
            // already added.
            if (lstOrg != null && lstOrg.Count > 0)
            {
                var orgs = new List<long>();
                foreach (var item in lstOrg)
                {
                    if (!orgs.Contains(item.GetValue<long>("FMAINORGID", 0)))
                    {
                        var accountbooks = allBook.Where(e => e.GetValue<long>("FAccountOrgID", 0) == item.GetValue<long>("FMAINORGID", 0) && e.GetValue<long>("FAccountOrgID", 0) != orgId);
                        this.FillBook(accountbooks);
                        orgs.Add(item.GetValue<long>("FMAINORGID", 0));
                    }
                }
            }
            else if (current.ToList().Count == 0)
            {
                // With no sub-organization relations and no books of its own, the organization's
                // parent organizations from GetParentOrgInfor supply the books.
                if (lstOrg == null || lstOrg.Count == 0)
                {
                    lstOrg = this.GetParentOrgInfor();
                    foreach (var item in lstOrg)
                    {
                        var accountbooks = allBook.Where(e => e.GetValue<long>("FAccountOrgID", 0) == item.GetValue<long>("FMAINORGID", 0) && e.GetValue<long>("FAccountOrgID", 0) != orgId);
                        this.FillBook(accountbooks);
                    }
                }
            }
            this.View.UpdateView(ENTITY_FEntity);
        }

        /// <summary>
        /// 设置用户自设的参数
        /// </summary>
        /// <returns></returns>
        private bool SetUserDefaultParamter()
        {
            // Returns false when nothing is saved, so the caller falls back to organization
            // defaults.
            JSONArray loadDatas = LoadUserParamter();
            if (loadDatas == null || loadDatas.Count() <= 0)
            {
                return false;
            }
            this.View.Model.BeginIniti();
            Dictionary<string, object> bookLoadInfo;
            // Saved books that are no longer in the authorized list are skipped.
            var curBookIDs = this.allBook.Select(b => b.GetValue<long>("FBOOKID")).Distinct().ToList();
            foreach (object info in (List<object>)loadDatas)
            {
                bookLoadInfo = info as Dictionary<string, object>;
                if (bookLoadInfo != null)
                {
                    long bookID = Convert.ToInt32(bookLoadInfo["ACCTBOOKID_Id"]);
                    if (curBookIDs.Contains(bookID))
                    {
                        this.View.Model.CreateNewEntryRow(ENTITY_FEntity);
                        int row = this.View.Model.GetEntryRowCount(ENTITY_FEntity) - 1;
                        this.View.Model.SetValue(KEY_FAcctBook, bookID, row);
                        int curYear = Convert.ToInt32(bookLoadInfo["CURRENTYEAR"]);
                        int curPeriod = Convert.ToInt32(bookLoadInfo["CURRENTPERIOD"]);
                        // When the new row resolves to a book, that book's current period replaces
                        // the saved one.
                        if (CurrentAcctBook != null)
                        {
                            curYear = Convert.ToInt32(CurrentAcctBook["CURRENTYEAR"]);
                            curPeriod = Convert.ToInt32(CurrentAcctBook["CURRENTPERIOD"]);
                        }
                        // A zero year or period leaves the row without a period and without a
                        // BookPeriodLst entry.
                        if (curYear != 0 && curPeriod != 0)
                        {
                            this.View.Model.SetValue(KEY_FPeriod, string.Format("{0}.{1}", curYear, curPeriod), row);
                            var periodInfo = this.BookPeriodLst.Find(p => p.BookID == bookID);
                            if (periodInfo != null)
                            {
                                periodInfo.CurrentYear = curYear;
                                periodInfo.CurrentPeriod = curPeriod;
                            }
                            else
                            {
                                periodInfo = new BookPeriodInfo() { BookID = bookID, CurrentYear = curYear, CurrentPeriod = curPeriod };
                                this.BookPeriodLst.Add(periodInfo);
                            }

                        }
                        int currEntryRow = this.Model.GetEntryCurrentRowIndex(ENTITY_FEntity);
                        if (this.isPreViewVoucher)        //凭证预览时不再获取自设置的参数,而是操作类型设置为新增生成的凭证
                        {
                            this.View.Model.SetValue(KEY_FActionType, 0, currEntryRow);
                            this.View.Model.SetValue(KEY_FGenerateType, 0, currEntryRow);
                        }
                        else
                        {
                            // Outside preview, the saved match field, match name, action type and
                            // generate type are restored onto the focused row.
                            this.View.Model.SetValue(KEY_FMatchName, Convert.ToString(bookLoadInfo[KEY_MatchName]), currEntryRow);
                            this.View.Model.SetValue(KEY_FMatchValue, Convert.ToString(bookLoadInfo[KEY_MatchValue]), currEntryRow);
                            this.View.Model.SetValue(KEY_FActionType, Convert.ToInt32(bookLoadInfo[KEY_ActionType]), currEntryRow);
                            this.View.Model.SetValue(KEY_FGenerateType, Convert.ToInt32(bookLoadInfo[KEY_GenerateType]), currEntryRow);
                        }

                    }
                }
            }
            this.View.Model.EndIniti();
            this.View.UpdateView(ENTITY_FEntity);
            return true;
        }

        /// <summary>
        /// 获取父组织信息
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetParentOrgInfor()
        {
            string selectField = "FACCTSYSTEMID,FNUMBER,FNAME,";
            selectField += "FMAINORGID,FMAINORGID.FNumber,FMAINORGID.FName,";
            selectField += "FSUBORGID,FSUBORGID.FNumber,FSUBORGID.FName";

            QueryBuilderParemeter paramer = new QueryBuilderParemeter();
            paramer.FormId = "Org_AccountSystem";
            paramer.SelectItems = SelectorItemInfo.CreateItems(selectField);
            // In a multi-org setup, only accounting systems where the current organization is the
            // sub-organization and the main organization differs are returned; otherwise every
            // approved, non-forbidden system is returned.
            if (this.Context.IsMultiOrg)
            {
                paramer.FilterClauseWihtKey = string.Format("  FSUBORGID={0} And FMAINORGID <>{0} And FDocumentStatus ='C' And FForbidStatus <> 'B' ", this.Context.CurrentOrganizationInfo.ID);
            }
            else
            {
                paramer.FilterClauseWihtKey = " FDocumentStatus ='C' And FForbidStatus <> 'B' ";
            }
            paramer.OrderByClauseWihtKey = "FMAINORGID.FName,FSUBORGID.FName";
            return QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, paramer);
        }

        /// <summary>
        /// 填充账簿信息
        /// </summary>
        /// <param name="books"></param>
        private void FillBook(IEnumerable<DynamicObject> books)
        {
            // Each book gets its own row carrying the book ID, its period and a BookPeriodLst
            // entry. FillDefaultBillMatchField then works on the focused row index.
            foreach (DynamicObject book in books)
            {
                this.View.Model.BeginIniti();
                this.View.Model.CreateNewEntryRow(ENTITY_FEntity);
                int row = this.View.Model.GetEntryRowCount(ENTITY_FEntity) - 1;
                long bookID = book.GetValue<long>("FBOOKID", 0);
                int curYear = book.GetValue<int>("FCURRENTYEAR", 0);
                int curPeriod = book.GetValue<int>("FCURRENTPERIOD", 0);
                string apFinTpye = book.GetValue<string>("FAPFINTYPE", "");
                string arFinTpye = book.GetValue<string>("FARFINTYPE", "");
                string accountID = book.GetValue<string>("FACCTTABLEID", "");
                this.View.Model.SetValue(KEY_FAcctBook, bookID, row);
                // A zero year or period leaves the row without a period, just as in
                // SetUserDefaultParamter.
                if (curYear != 0 && curPeriod != 0)
                {
                    this.View.Model.SetValue(KEY_FPeriod, string.Format("{0}.{1}", curYear.ToString(), curPeriod.ToString()), row);
                    var periodInfo = this.BookPeriodLst.Find(p => p.BookID == bookID);
                    if (periodInfo != null)
                    {
                        periodInfo.CurrentYear = curYear;
                        periodInfo.CurrentPeriod = curPeriod;
                    }
                    else
                    {
                        periodInfo = new BookPeriodInfo() { BookID = bookID, CurrentYear = curYear, CurrentPeriod = curPeriod };
                        this.BookPeriodLst.Add(periodInfo);
                    }

                }
                this.FillDefaultBillMatchField();
                this.View.Model.EndIniti();
            }
        }

        /// <summary>
        /// 当操作类型变更查询相应单据的可以匹配的勾稽字段
        /// </summary>
        private void FillDefaultBillMatchField()
        {
            this.View.Model.BeginIniti();
            int currEntryRow = this.Model.GetEntryCurrentRowIndex(ENTITY_FEntity);
            SchemeDictionary schemeDictionary = new SchemeDictionary();
            // Only source forms known to SchemeDictionary get default match fields; for other
            // forms the row keeps its current values.
            if (schemeDictionary.MatchingFieldDic.Keys.Contains(this.FormID))
            {
                if (this.isPreViewVoucher)        //凭证预览时不再设置默认的勾稽字段信息,而是操作类型设置为新增生成的凭证
                {
                    this.View.Model.SetValue(KEY_FActionType, "0", currEntryRow);
                    this.View.Model.SetValue(KEY_FGenerateType, "0", currEntryRow);
                }
                else
                {
                    this.View.Model.SetValue(KEY_FMatchName, schemeDictionary.MatchingFieldDic[this.FormID], currEntryRow);
                    this.View.Model.SetValue(KEY_FMatchValue, SchemeDictionary.MatchingFieldKeyDic[this.FormID], currEntryRow);
                    this.View.Model.SetValue(KEY_FGenerateType, SchemeDictionary.MakeTypeDic[this.FormID], currEntryRow);
                }

            }
            this.View.Model.EndIniti();
        }

        /// <summary>
        /// 显示单据关联信息
        /// </summary>
        private void ShowMatchName()
        {
            int curEntryRow = this.Model.GetEntryCurrentRowIndex(ENTITY_FEntity);
            var lstEntry = this.ViewData[FEntry_Name] as DynamicObjectCollection;
            if (lstEntry == null || lstEntry.Count == 0)
            {
                return;
            }
            var selectEntry = lstEntry[curEntryRow];
            string unionField = "";
            // The current union field is passed only when there are source bills and the row has a
            // value; otherwise the form opens with an empty field.
            if (this.BillIDLst != null && this.BillIDLst.Length > 0 && selectEntry != null && selectEntry[KEY_MatchValue] != null)
            {
                unionField = selectEntry[KEY_MatchValue].ToString();
            }
            DynamicFormShowParameter dynamicFormShowParameter3 = new DynamicFormShowParameter();
            // The page ID is derived from the source form ID.
            dynamicFormShowParameter3.PageId = this.FormID + "UnionFieldSet";
            dynamicFormShowParameter3.FormId = "Bas_VchMakeTotalField";
            dynamicFormShowParameter3.CustomParams.Add("BillKey", this.FormID);
            dynamicFormShowParameter3.CustomParams.Add("UnionField", unionField);
            this.View.ShowForm(dynamicFormShowParameter3, (r) => { this.OnCloseUnoinFieldForm(r); });
        }

        /// <summary>
        /// 设置勾稽字段
        /// </summary>
        /// <param name="result"></param>
        private void OnCloseUnoinFieldForm(FormResult result)
        {
            // The values are read from this page's own open parameters, not from the FormResult. A
            // null UnionField leaves the row unchanged.
            object unionfield = this.View.OpenParameter.GetCustomParameter("UnionField", true);
            if (unionfield == null)
            {
                return;
            }
            int curEntryRow = this.Model.GetEntryCurrentRowIndex(ENTITY_FEntity);
            object unionFieldDesc = View.OpenParameter.GetCustomParameter("UnionFieldDesc", true);
            this.View.Model.SetValue(KEY_FMatchValue, unionfield, curEntryRow);
            this.View.Model.SetValue(KEY_FMatchName, unionFieldDesc, curEntryRow);
        }

        /// <summary>
        /// 保存用户信息
        /// </summary>
        private void SaveUserParamter()
        {
            EntryEntity entityInfo = View.BusinessInfo.GetEntryEntity(ENTITY_FEntity);
            var viewDatas = this.View.Model.GetEntityDataObject(entityInfo);
            JSONArray jsonAry = new JSONArray();
            foreach (DynamicObject variable in viewDatas)
            {
                JSONObject jsonObj = new JSONObject();
                // Each row stores its book ID, the book's current year and period (0 when the row
                // has no book), action type, generate type and match fields.
                jsonObj.Add("ACCTBOOKID_Id", variable.GetValue<long>("ACCTBOOKID_Id", 0));
                if (variable[KEY_AcctBook] != null)
                {
                    jsonObj.Add("CURRENTYEAR", variable.GetValue<DynamicObject>(KEY_AcctBook).GetValue<int>("CURRENTYEAR", 0));
                    jsonObj.Add("CURRENTPERIOD", variable.GetValue<DynamicObject>(KEY_AcctBook).GetValue<int>("CURRENTPERIOD", 0));
                }
                else
                {
                    jsonObj.Add("CURRENTYEAR", 0);
                    jsonObj.Add("CURRENTPERIOD", 0);
                }
                // Unset action and generate types are saved as 2 and 1.
                jsonObj.Add(KEY_ActionType, variable.GetValue<int>(KEY_ActionType, 2));
                jsonObj.Add(KEY_GenerateType, variable.GetValue<int>(KEY_GenerateType, 1));
                jsonObj.Add(KEY_MatchName, variable.GetValue<string>(KEY_MatchName, ""));
                jsonObj.Add(KEY_MatchValue, variable.GetValue<string>(KEY_MatchValue, ""));
                jsonAry.Add(jsonObj);
            }
            //---------------添加预览凭证功能
            string path = string.Format("{0}/{1}/{2}{3}"
                                , this.Context.CurrentOrganizationInfo.ID.ToString()
                                , this.Context.UserLocale.LCID
                                , this.FormID
                                , this.isPreViewVoucher ? "_pre" : "");
            // Settings are keyed by user and by a path of organization ID, language LCID and
            // source form ID, with "_pre" appended in preview; organization 100, LCID 1033 and
            // form X give "100/1033/X". LoadUserParamter builds the same path.
            UserParamterServiceHelper.Save(this.Context, "GL_VoucherGeneService", this.Context.UserId, jsonAry.ToJSONString(), path, true);
        }

        /// <summary>
        /// 载入用户保存的参数信息设置
        /// </summary>
        private JSONArray LoadUserParamter()
        {
            string path = string.Format("{0}/{1}/{2}{3}"
                                , this.Context.CurrentOrganizationInfo.ID.ToString()
                                , this.Context.UserLocale.LCID
                                , this.FormID
                                , this.isPreViewVoucher ? "_pre" : "");
            // The cache is cleared first so that Load reads the stored value rather than a cached
            // copy.
            UserParamterServiceHelper.ClearCache(this.Context, "GL_VoucherGeneService", this.Context.UserId, path);
            string strReturnInfor = UserParamterServiceHelper.Load(this.Context, "GL_VoucherGeneService", this.Context.UserId, path);
            string prefix = "<Root>";
            string suffix = "</Root>";
            // TrimStart and TrimEnd take a character set, so they strip any leading or trailing
            // run of the characters in "<Root>" and "</Root>". The JSON array text that starts
            // with '[' is what remains.
            strReturnInfor = strReturnInfor.TrimStart(prefix.ToCharArray()).TrimEnd(suffix.ToCharArray());
            JSONArray settingInfor = new JSONArray(strReturnInfor);

            return settingInfor;
        }

        /// <summary>
        /// 从组织关系中获取当前组织的信息
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetCurrentOrgInfor()
        {
            string selectField = "FACCTSYSTEMID,FNUMBER,FNAME,";
            selectField += "FMAINORGID,FMAINORGID.FNumber,FMAINORGID.FName,";
            selectField += "FSUBORGID,FSUBORGID.FNumber,FSUBORGID.FName";
            QueryBuilderParemeter paramer = new QueryBuilderParemeter();
            paramer.FormId = "Org_AccountSystem";
            paramer.SelectItems = SelectorItemInfo.CreateItems(selectField);
            // In a multi-org setup, only relations where the current organization is a non-zero
            // sub-organization are returned; otherwise every approved, non-forbidden system is
            // returned.
            if (this.Context.IsMultiOrg)
            {
                paramer.FilterClauseWihtKey = string.Format(" FSUBORGID<>0  And FSUBORGID = {0} And FDocumentStatus ='C' And FForbidStatus <> 'B' ", this.Context.CurrentOrganizationInfo.ID);
            }
            else
            {
                paramer.FilterClauseWihtKey = " FDocumentStatus ='C' And FForbidStatus <> 'B' ";
            }
            paramer.OrderByClauseWihtKey = "FMAINORGID.FName,FSUBORGID.FName";
            return QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, paramer);
        }

        /// <summary>
        /// Returns the authorized books and queries only on the first call. That query takes
        /// approved, non-forbidden books from BD_AccountBook, narrows them by this wizard's data
        /// rules, and keeps a book only when CheckGenerateRight passes for its accounting
        /// organization. The same pass fills AuthBookID, which the book picker's filter uses.
        /// Neither list is refreshed for the life of the page.
        /// </summary>
        private List<DynamicObject> GetAllBookInfor()
        {
            if (this.authAcctBook != null)
            {
                return this.authAcctBook;
            }
            string selectField = "FBOOKID,FNUMBER,FNAME,FPeriodid,FAPFINTYPE,FARFINTYPE,FACCTTABLEID,";
            selectField += "FAcctSystemID,FAcctSystemID.FNumber,FAcctSystemID.FName,";
            selectField += "FAccountOrgID,FAccountOrgID.FNumber,FAccountOrgID.FName,";
            selectField += "FAcctPolicyID,FCURRENTYEAR,FCURRENTPERIOD,FDocumentStatus,FForbidStatus,FINITIALSTATUS";
            QueryBuilderParemeter paramer = new QueryBuilderParemeter();
            paramer.FormId = "BD_AccountBook";
            paramer.SelectItems = SelectorItemInfo.CreateItems(selectField);
            paramer.FilterClauseWihtKey = "FDocumentStatus ='C' And FForbidStatus <> 'B' ";
            paramer.OrderByClauseWihtKey = "FAcctSystemID,FAccountOrgID,FNumber";
            List<BaseDataTempTable> lstRuleTable = CommonServiceHelper.GetDataRuleFilter(this.Context, "Bas_MakeBizVchWizard", "BD_AccountBook", 0);
            if (lstRuleTable != null && lstRuleTable.Count > 0)    //账簿的过滤条件这个位置不能按照财务组织进行过滤，否则查询的账簿信息不能跨组织
            {
                foreach (var ruleTable in lstRuleTable)
                {
                    if (ruleTable.BaseDataFormId == "BD_AccountBook")
                    {
                        // Each rule table for account books adds an EXISTS condition on FBOOKID to
                        // the filter, joined with AND.
                        paramer.FilterClauseWihtKey = StringUtils.JoinFilterString(paramer.FilterClauseWihtKey, $@" EXISTS(
	                              SELECT 1 FROM {ruleTable.TempTable} ABDR WHERE ABDR.{ruleTable.PKFieldName}=FBOOKID )", "AND");
                    }
                }
            }
            var resultData = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, paramer);
            this.AuthBookID = new List<string>();      //在初始化时赋值，防止过滤条件反复获取数据
            this.authAcctBook = new List<DynamicObject>();
            foreach (var variable in resultData)
            {
                if (this.CheckGenerateRight(this.Context, variable["FACCOUNTORGID"].ToString()))
                {
                    this.authAcctBook.Add(variable);
                    this.AuthBookID.Add(variable["FBOOKID"].ToString());
                }
            }
            return this.authAcctBook;
        }

        /// <summary>
        /// 判断当前是否具有权限
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="accountOrgID"></param>
        /// <returns></returns>
        private bool CheckGenerateRight(Context ctx, string accountOrgID)
        {
            // A book without an accounting organization is treated as not permitted.
            if (string.IsNullOrWhiteSpace(accountOrgID))
            {
                return false;
            }
            // The permission is checked against the accounting organization's ID, which must parse
            // as a number.
            return FIN.ServiceHelper.AccessServiceHelper.PermissionAuthEx(ctx, "FINBI"
                                          , "Bas_MakeBizVchWizard"
                                          , "e8aae40da78845cfb232e5f9ae999d29"
                                          , long.Parse(accountOrgID));
        }

        /// <summary>
        /// 获取已经给账簿的会计期间
        /// </summary>
        /// <param name="row"></param>
        private void ShowPeriodSelect(int row)
        {
            // Builds the same window as JudgePeriodRight: the book's calendar from its recorded
            // current period, limited to PeriodFuture+1 rows.
            if (this.CurrentBookID == -1)
            {
                this.View.ShowNotificationMessage(ResManager.LoadKDString("请选择账簿！", "003032000001576", SubSystemType.FIN));
                return;
            }
            var selBookEntry = this.AllBooksInfo[row];
            var book = selBookEntry[KEY_AcctBook] as DynamicObject;
            if (book == null)
            {
                this.View.ShowNotificationMessage(ResManager.LoadKDString("请选择账簿！", "003032000001576", SubSystemType.FIN));
                return;
            }
            if (this.calendarObject == null)
            {
                this.GetCalendarInfor();
            }
            if (this.calendarObject == null)
            {
                this.View.ShowNotificationMessage(ResManager.LoadKDString("会计日历设置有误，请检查会计日历的设置是否正确！", "003198000010323", SubSystemType.FIN));
                return;
            }
            var periodInfo = this.BookPeriodLst.Find(p => p.BookID == this.CurrentBookID);
            if (periodInfo == null)
            {
                this.View.ShowNotificationMessage(ResManager.LoadKDString("期间异常，请重新打开凭证生成页面！", "003198000010324", SubSystemType.FIN));
                return;
            }
            int bookPeroid = CommonServiceHelper.GetParamter<int>(this.Context, this.CurrentBookID, "GL_SystemParameter", "PeriodFuture", 0);
            bookPeroid += 1;
            long calenID = book["AccountCalendar_Id"] == null ? 0 : long.Parse(book["AccountCalendar_Id"].ToString());
            var lstCalendar = this.calendarObject.Where(cal => long.Parse(cal["FID"].ToString()) == calenID && long.Parse(cal["FYEAR"].ToString()) * 1000 + long.Parse(cal[KEY_FPeriod].ToString()) >= periodInfo.CurrentYear * 1000 + periodInfo.CurrentPeriod);
            List<string> lstPeriod = new List<string>();
            // The count is capped at the calendar rows left, and rows with period 0 are counted
            // but not listed.
            bookPeroid = lstCalendar.Count() > bookPeroid ? bookPeroid : lstCalendar.Count();      //会计期间大于未来期间数时
            int count = 0;
            foreach (var item in lstCalendar)
            {
                count++;
                if (long.Parse(item[KEY_FPeriod].ToString()) > 0)
                {
                    lstPeriod.Add(long.Parse(item["FYEAR"].ToString()) + "." + long.Parse(item[KEY_FPeriod].ToString()));
                }
                if (count == bookPeroid)
                {
                    break;
                }
            }
            DynamicFormShowParameter dynamicFormShowParameter3 = new DynamicFormShowParameter();
            dynamicFormShowParameter3.PageId = Guid.NewGuid().ToString();
            dynamicFormShowParameter3.FormId = "BAS_VchMakePeriodSelect";
            // The periods are joined with "/". At period 3 with PeriodFuture 2, the list is
            // "Y.3/Y.4/Y.5".
            dynamicFormShowParameter3.CustomParams.Add("PeriodLst", string.Join("/", lstPeriod));
            this.View.ShowForm(dynamicFormShowParameter3, (r) => { this.GetPeriodResult(r); });
        }

        /// <summary>
        /// 返回选择会计期间的结果
        /// </summary>
        /// <param name="result"></param>
        private void GetPeriodResult(FormResult result)
        {
            if (result == null || result.ReturnData == null)
            {
                return;
            }
            // The chosen period is written to the focused row, which passes through
            // BeforeUpdateValue validation like a typed entry.
            this.View.Model.SetValue(KEY_FPeriod, result.ReturnData, this.CurrentEntryRow);
        }
        /// <summary>
        /// 生成凭证
        /// </summary>
        private void MakeVoucher()
        {
            // Errors are shown and logged here, with the message text appended to a fixed prefix.
            try
            {
                this.GenerateVoucher();
            }
            catch (Exception e)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("凭证生成过程遇到未知错误：", "003198000010328", SubSystemType.FIN) + e.Message);
                LoggerWithContext.Info(this.Context, LogSubSystem.Voucher.ToString(), ResManager.LoadKDString("凭证生成过程遇到未知错误：", "003198000010328", SubSystemType.FIN) + e.Message);

            }
        }

        /// <summary>
        /// 记录错误信息
        /// </summary>
        /// <param name="stackTrace"></param>
        /// <param name="msg"></param>
        private void ExceptionHander(string stackTrace, string msg)
        {
            this.View.ShowErrMessage(stackTrace, msg);
            LoggerWithContext.Info(this.Context, LogSubSystem.Voucher.ToString(), msg);
        }
        #endregion

        #region 生成凭证过程
        /// <summary>
        /// 生成凭证
        /// </summary>
        private void GenerateVoucher()
        {
            try
            {
                this.ShowProgressBar();
            }
            catch (Exception e)
            {
                // The handler is assigned just before the event is raised, replacing any
                // subscriber added earlier.
                this.ExceptionEvent = new ExceptionEventHandler(this.ExceptionHander);
                this.ExceptionEvent(e.StackTrace, e.Message);
            }
        }
        /// <summary>
        /// 异常委托
        /// </summary>
        /// <param name="stackTrace"></param>
        /// <param name="msg"></param>
        public delegate void ExceptionEventHandler(string stackTrace, string msg);

        /// <summary>
        /// 记录此插件中发生的异常
        /// </summary>
        public event ExceptionEventHandler ExceptionEvent;
        #endregion

        #region 跳转自 通知单 进行凭证预览之前的设置

        /// <summary>
        /// 凭证预览时的页面参数控制
        /// </summary>
        private void PageSettingsWhenPreVch()
        {
            this.View.SetFormTitle(new LocaleValue(ResManager.LoadKDString("凭证预览", "003192000028091", SubSystemType.FIN)));
            // Preview hides the period, action type, generate type, match and build-by-scheme
            // controls, since those values are fixed for preview.
            this.View.GetControl("FPeriod").Visible = false;        //账簿信息界面
            this.View.Model.SetValue(KEY_FActionType, "0");
            this.View.GetControl(KEY_FActionType).Visible = false;
            this.View.GetControl(KEY_FGenerateType).Visible = false;
            this.View.GetControl(KEY_FMatchName).Visible = false;
            this.View.GetControl("FIsBuildByScheme").Visible = false;
            // Auto-fill is forced on and locked, so in preview GetBookPara always groups bills by
            // calendar period.
            this.View.Model.SetValue("FIsAutoFillPeriod", true);
            this.View.GetControl("FIsAutoFillPeriod").Enabled = false;

            // Hiding the row toolbar items stops rows from being added, inserted or removed in
            // preview.
            this.View.GetBarItem(ENTITY_FEntity, "tbBtnAddNew").Visible = false;
            this.View.GetBarItem(ENTITY_FEntity, "tbBtnDeleteRow").Visible = false;
            this.View.GetBarItem(ENTITY_FEntity, "tbBtnInsert").Visible = false;
            this.View.GetBarItem(ENTITY_FEntity, "BatchesDelete").Visible = false;
            this.View.GetBarItem(ENTITY_FEntity, "BatchFill").Visible = false;
            this.View.GetBarItem(ENTITY_FEntity, "LoadDefaultBook").Visible = false;

            // The generate button is relabelled for preview; its click handler is unchanged.
            this.View.GetControl("FVoucherGene").Text = ResManager.LoadKDString("预览", "003192000029333", SubSystemType.FIN);   //按钮的名称
            this.View.UpdateView("FIsAutoFillPeriod");
        }

        #endregion

        #region 跳转自 通知单 单据值和状态的变更

        /// <summary>
        /// Handles pages opened from the internal notice form. Without bill IDs it falls back to
        /// the normal default fill. Otherwise it locks the entry toolbar, fills one row per
        /// receiving book of the notices, hides the period and match controls, and forces auto-fill
        /// so that periods come from the bills' dates.
        /// </summary>
        private void PageValueAndStatusFromNoticeBill()
        {
            if (ListUtils.IsEmpty(this.BillIDLst))
            {
                this.SetDefaultBookInfor(false);
                return;                                //通知单的关联关系不再处理了
            }
            this.SetEntryButtonEnable(false);
            this.SetEntryValue();
            this.SetEntryFieldEnableAndVisiable(false);
            this.SetHeadCheckBoxProperty();
        }

        /// <summary>
        /// 给分录赋值
        /// </summary>
        private void SetEntryValue()
        {
            if (ListUtils.IsEmpty(this.BillIDLst))
            {
                return;             //单据信息为空
            }
            var packageData = this.View.Model.GetEntityDataObject(this.View.Model.BusinessInfo.GetEntity(ENTITY_FEntity)) as DynamicObjectCollection;
            // Existing rows are cleared directly on the entity data before the grid is refilled.
            packageData.Clear();

            DynamicObjectCollection recievedBookID = this.GetReceivedBookByNoticeBill();
            if (ListUtils.IsEmpty(recievedBookID))
            {
                return;     //查询不到单据ID
            }
            HashSet<long> bookIDLst = new HashSet<long>();
            this.View.Model.BeginIniti();
            int entryIndex = 0;

            foreach (var dyObject in recievedBookID)
            {
                long bookId = Convert.ToInt64(dyObject["FRECEIVEACCOUNTBOOK"]);
                // Several notices can share a receiving book. The HashSet keeps one row per book,
                // and entryIndex counts the created rows so that SetValue targets the row just
                // added.
                if (!bookIDLst.Contains(bookId))        //账簿不重复
                {
                    bookIDLst.Add(bookId);
                    this.View.Model.CreateNewEntryRow(ENTITY_FEntity);
                    this.View.Model.SetValue(KEY_FSelectBook, true, entryIndex);
                    this.View.Model.SetValue(KEY_FAcctBook, bookId, entryIndex);
                    this.View.Model.SetValue(KEY_FGenerateType, '0', entryIndex);
                    // This literal stays as the period when the book is not in the authorized
                    // list.
                    string defaultPeriod = "0000.00";
                    if (!ListUtils.IsEmpty(this.allBook))
                    {
                        var currentBook = this.allBook.Where(p => Convert.ToInt64(p["FBOOKID"]) == bookId).FirstOrDefault();
                        if (currentBook != null)
                        {
                            // The period is built unpadded from the book's current year and
                            // period, matching the format used elsewhere on the grid.
                            defaultPeriod = string.Format("{0}.{1}", Convert.ToInt32(currentBook["FCURRENTYEAR"]), Convert.ToInt32(currentBook["FCURRENTPERIOD"]));
                        }
                    }
                    this.View.Model.SetValue("FPeriod", defaultPeriod, entryIndex);
                    entryIndex++;
                }
            }
            this.View.Model.EndIniti();
            this.View.UpdateView(ENTITY_FEntity);
            return;
        }

        /// <summary>
        /// 获取执行单据对应的账簿信息
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetReceivedBookByNoticeBill()
        {
            QueryBuilderParemeter paramer = new QueryBuilderParemeter();
            paramer.FormId = "GL_InternalComNotice";
            paramer.SelectItems = new List<SelectorItemInfo>() { new SelectorItemInfo("FRECEIVEACCOUNTBOOK") };

            var table = new ExtJoinTableDescription()
            {
                TableName = string.Format("(select /*+ cardinality(b {0})*/fid from table(fn_StrSplit(@PKValue, ',', 1)) b)", this.BillIDLst.Length),
                TableNameAs = "sp",
                FieldName = "FID",
                ScourceKey = "FID"
            };

            paramer.ExtJoinTables.Add(table);
            var sqlParam = new SqlParam("@PKValue", KDDbType.udt_inttable, this.BillIDLst.Distinct().ToArray());
            paramer.SqlParams.Add(sqlParam);
            return QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, paramer);
        }

        /// <summary>
        /// 设置分录的工具栏按钮是否可用
        /// </summary>
        /// <param name="enable"></param>
        private void SetEntryButtonEnable(bool enable)
        {
            // The same six toolbar items are hidden in preview; here they are only enabled or
            // disabled.
            this.View.GetBarItem(ENTITY_FEntity, "tbBtnAddNew").Enabled = enable;
            this.View.GetBarItem(ENTITY_FEntity, "tbBtnDeleteRow").Enabled = enable;
            this.View.GetBarItem(ENTITY_FEntity, "tbBtnInsert").Enabled = enable;
            this.View.GetBarItem(ENTITY_FEntity, "BatchesDelete").Enabled = enable;
            this.View.GetBarItem(ENTITY_FEntity, "BatchFill").Enabled = enable;
            this.View.GetBarItem(ENTITY_FEntity, "LoadDefaultBook").Enabled = enable;
        }

        /// <summary>
        /// 设置分录字段是否显示及显示状态
        /// </summary>
        /// <param name="status"></param>
        private void SetEntryFieldEnableAndVisiable(bool status)
        {
            // Passing false hides the period and match controls and locks the select, book, action
            // type and generate type fields.
            this.View.GetControl("FPeriod").Visible = status;
            this.View.GetControl(KEY_FMatchName).Visible = status;
            this.View.GetControl(KEY_FSelectBook).Enabled = status;
            this.View.GetControl(KEY_FAcctBook).Enabled = status;
            this.View.GetControl(KEY_FActionType).Enabled = status;
            this.View.GetControl(KEY_FGenerateType).Enabled = status;
        }

        /// <summary>
        /// 设置表头checkbox的属性
        /// </summary>
        private void SetHeadCheckBoxProperty()
        {
            // Both header options are locked and auto-fill is forced on, so the run always splits
            // bills by calendar period.
            this.View.GetControl("FIsAutoFillPeriod").Enabled = false;

            this.View.GetControl("FIsBuildByScheme").Enabled = false;
            this.View.Model.SetValue("FIsAutoFillPeriod", true);
            this.View.UpdateView("FIsAutoFillPeriod");
        }
        #endregion

    }

}
