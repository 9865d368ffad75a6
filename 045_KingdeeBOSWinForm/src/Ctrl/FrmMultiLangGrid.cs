/*
 * A dialog that edits a list of locale texts in a two-column grid, showing the language name and
 * an editable content column. Set LocaleTextList first, then call InitializeEditor. It builds the
 * grid from the form template, wires the OK and Cancel buttons, and binds the grid to the result
 * of ObjectUtils.CreateCopy on LocaleTextList, not to LocaleTextList itself. OK sets IsOK to true
 * and fills the 3076 entry from the 2052 text before closing. Cancel sets IsOK to false and
 * closes.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class FrmMultiLangGrid : KDDynamicForm
    {
        /// <summary>
        /// Fetched by the key "FEntity" in GridSetting, so it stays null until BuildForm has run.
        /// </summary>
        private KDTable gridControl;

        /// <summary>
        /// 网格视图
        /// </summary>
        private GridView gridView;
        private GridColumn colLangType;
        private GridColumn colLangContent;

        /// <summary>
        /// Set to false by InitializeEditor and by Cancel, and set to true only by the OK button,
        /// so after closing it tells whether the dialog ended through OK.
        /// </summary>
        public bool IsOK { get; set; }

        /// <summary>
        /// 多语言文本列表
        /// </summary>
        internal List<LocaleText> LocaleTextList{get; set; }

        /// <summary>
        /// 新的多语言文本列表
        /// </summary>
        internal List<LocaleText> NewLocalTextList { get; set; }

        /// <summary>
        /// The form key passed to the base class supplies the layout from which FEntity, FbtnOK and
        /// FbtnCancel are later fetched by name.
        /// </summary>
        public FrmMultiLangGrid():base("BOS_GridEditRowsForm")
        {
        }

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
        }

        /// <summary>
        /// BuildForm must come first so that gridControl exists before InitialMultiLangEnv assigns
        /// its DataSource.
        /// </summary>
        public void InitializeEditor() {
            this.BuildForm();
            this.IsOK = false;
            this.InitialMultiLangEnv();
        }
        private void BuildForm()
        {
            // GridSetting must run before BuildGridColumns, because BuildGridColumns adds its
            // columns to the gridView that GridSetting assigns.
            this.GridSetting();
            this.BuildGridColumns();
            this.OtherControlSetting();
        }

  

        /// <summary>
        /// 处理界面网格上面的一些事件
        /// </summary>
        private void GridSetting()
        {
            this.gridControl = GetControl<KDTable>("FEntity");
            // If MainView is not a GridView, the as-cast yields null and the option settings below
            // throw.
            this.gridView = gridControl.MainView as GridView;

            this.gridControl.Visible = true;
            this.gridControl.Dock = DockStyle.Fill;

            gridView.OptionsView.ShowFooter = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsNavigation.EnterMoveNextColumn = true;
            // No new-item row is shown, so the user can edit existing entries but cannot add rows.
            gridView.OptionsView.NewItemRowPosition = NewItemRowPosition.None;
            gridView.OptionsView.ColumnAutoWidth = true;
            gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDown;
            gridView.OptionsView.ShowColumnHeaders = true;
            gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
            // The handler wired here has an empty body, so cell edits trigger no extra work.
            gridView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView_CellValueChanged);
        }
     
     

        /// <summary>
        /// 构建Grid列
        /// </summary>
        private void BuildGridColumns()
        {
            // The field names bind to the LocaleName and TextValue properties of each LocaleText.
            // AddColumn makes both columns read-only, and the next lines re-enable editing only
            // for the content column.
            this.colLangType =this.AddColumn("LocaleName", ResManager.LoadKDString("语言", "002057030012667", SubSystemType.BOS, new object[0]));
            this.colLangContent =this.AddColumn("TextValue", ResManager.LoadKDString("内容", "002057030012670", SubSystemType.BOS, new object[0]));
            this.colLangContent.OptionsColumn.AllowEdit = true;
        }

        /// <summary>
        /// 增加一列
        /// </summary>
        /// <param name="fieldName">列名</param>
        /// <param name="caption">列标题</param>
        private GridColumn AddColumn(string fieldName, string caption)
        {
            GridColumn col = this.gridView.Columns.Add();
            col.FieldName = fieldName;
            col.Name = fieldName;
            col.Caption = caption;
            // Columns start read-only, and callers opt in to editing afterwards.
            col.OptionsColumn.AllowEdit = false;
            col.Visible = true;
            col.Width = 200;
            return col;
        }

        /// <summary>
        /// 初始化多语言编辑环境
        /// </summary>
        private void InitialMultiLangEnv()
        {
            // If the result is null or not a List<LocaleText>, the grid gets no data source and
            // ExecAutoTranslation later does nothing.
            this.NewLocalTextList = ObjectUtils.CreateCopy(this.LocaleTextList) as List<LocaleText>;
            if (this.NewLocalTextList != null)
            {
                this.gridControl.DataSource = this.NewLocalTextList;
                // Raises a size change after binding so the form lays out again with the data
                // loaded.
                this.OnSizeChanged(EventArgs.Empty);
            }
        }


        /// <summary>
        /// 绑定确定/取消按钮的处理方法
        /// </summary>
        private void OtherControlSetting()
        {
            var baseButton = this.GetControl<KDWorkButton>("FbtnOK");
            // Both buttons share one handler, which tells them apart by control name.
            baseButton.Click += new System.EventHandler(this.ButtonItem_Click);
            baseButton = this.GetControl<KDWorkButton>("FbtnCancel");
            baseButton.Click += new System.EventHandler(this.ButtonItem_Click);
        }



        /// <summary>
        /// 执行自动繁简体替换
        /// </summary>
        private void ExecAutoTranslation()
        {
                // The first entry with LocaleId 2052 supplies the source text, and the first entry
                // with 3076 receives its traditional conversion, overwriting whatever the user
                // typed there. If the 2052 text is empty or there is no 3076 entry, nothing
                // changes.
                var zhcn = string.Empty;
                // DataSource is set only when NewLocalTextList is non-null, so this check keeps
                // the loops away from a null list.
                if (this.gridControl.DataSource != null)
                {
                    foreach (LocaleText item in NewLocalTextList)
                    {
                        if (item.LocaleId == 2052)
                        {
                            zhcn = item.TextValue;
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(zhcn))//存在简体中文描述
                    {
                        //对于繁体中文，自动进行简体转繁体的自动转译
                        foreach (LocaleText item in NewLocalTextList)
                        {
                            if (item.LocaleId == 3076)
                            {
                                item.TextValue =StringUtils.Simplified2Traditional(zhcn);
                                break;
                            }
                        }
                    }
                }

        }

        private void ButtonItem_Click(object sender, System.EventArgs e)
        {
             // Only senders that are SimpleButton are handled. Upper-casing the name makes the
             // match against the two button names case-insensitive.
             SimpleButton selectedButton = sender as DevExpress.XtraEditors.SimpleButton;
            if (selectedButton != null)
            {
                switch (selectedButton.Name.ToUpper())
                {
                    case "FBTNOK":
                        this.IsOK = true;
                        // The conversion runs before Close so that NewLocalTextList already holds
                        // the filled text when the dialog ends.
                        this.ExecAutoTranslation();
                        this.Close();
                        break;
                    case "FBTNCANCEL":
                        this.IsOK = false;
                        this.Close();
                        break;
                }
            }


        }

        private void gridView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
  
        }
    }
}
