/*
 * Edits one validation rule for a report sheet: its code, name, formula, message, control node and
 * control strength. The record is loaded through a business-data service when EntityKey is
 * positive and saved back through the same service. While the form is open it is tied to the
 * owning settings form's workbook. Cell selections and the operator buttons insert text into the
 * formula at a remembered cursor position, and only the chosen sheet stays visible. OnClosed
 * undoes these workbook changes. Callers set VerificatingSetting, ReportID and SheetID (GUID
 * strings), and EntityKey for an existing rule, before the form loads.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowHelp;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    /// <summary>
    /// Dialog for one validation rule. EntityKey decides whether it creates a record or edits one,
    /// and CanEdit decides whether anything can change.
    /// </summary>
    public class frmVerificationEdit : KDDynamicForm
    {
        #region 属性

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 计划报表上下文
        /// </summary>
        public GARTEDORContext GARTEDORContext { get; set; }

        /// <summary>
        /// 报表ID
        /// </summary>
        public string ReportID { get; set; }

        /// <summary>
        /// 工作表ID
        /// </summary>
        public string SheetID { get; set; }

        /// <summary>
        /// 校验规则主表Key值
        /// </summary>
        public long EntityKey { get; set; }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool CanEdit
        {
            get { return _canEdit; }
            set { _canEdit = value; }
        }

        /// <summary>
        /// 校验规则窗体
        /// </summary>
        public RptVerificationSetting VerificatingSetting { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        bool _canEdit = true;
        #endregion

        #region 构造函数
        /// <summary>
        /// 计划参数对待编辑参数类构造函数
        /// </summary>
        public frmVerificationEdit(Context context, GARTEDORContext gartedorContext)
            : base("gartedor_rptverificationedit")
        {
            this.Context = context;
            this.GARTEDORContext = gartedorContext;
            MetadataServiceProxy proxy = new MetadataServiceProxy();
            // Metadata of the rule record itself, which differs from the layout key passed to the
            // base. GetDynamicData uses it to build an empty record of the right type for new
            // rules.
            _formMetaData = proxy.GetFormMetadata("gartedor_rptverification", true);
        }
        #endregion

        #region 窗体事件

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //初始化下有列表
            InitCmbControl();
            // A key of 0 or below means a new rule, so the default combo selections and empty
            // fields are kept.
            if (EntityKey > 0)
            {
                UpdateControlsData();
            }
            SetControlsEnable();
            if (VerificatingSetting != null && VerificatingSetting.CurrentWorkBook != null) {
                // Only an editable form listens to selection changes, so clicking cells in a
                // read-only view never alters the formula.
                if (CanEdit) {
                    //公式输入编辑
                    VerificatingSetting.CurrentWorkBook.GARTEDORSelectionChangedHandler += CurrentWorkBook_GARTEDORSelectionChanged;
                }
            }
            // Puts the workbook into relation-editing mode for as long as the dialog is open.
            // OnClosed switches it back off.
            VerificatingSetting.CurrentWorkBook.IsEditingInRelation = true;
            VerificatingSetting.CurrentWorkBook.EditingCellInRelation(VerificatingSetting.CurrentWorkBook, new EventArgs());
            //在校验规则窗体打开的情况下，不允许切换表间校验的当前工作表
            VerificatingSetting.cbmSheet.Enabled = false;
            // Hides every sheet except the one chosen in the settings form's sheet combo, so cells
            // picked for the formula come from that sheet.
            SetSheetsVisible(false);
        }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // Mirror of OnLoad. The handler is removed so the closed dialog stops receiving
            // selection events from the workbook, which outlives it.
            if (VerificatingSetting != null && VerificatingSetting.CurrentWorkBook != null) {
                VerificatingSetting.CurrentWorkBook.GARTEDORSelectionChangedHandler -= CurrentWorkBook_GARTEDORSelectionChanged;
            }
            VerificatingSetting.CurrentWorkBook.IsEditingInRelation = false;
            VerificatingSetting.CurrentWorkBook.StopEditCellInRelation(VerificatingSetting.CurrentWorkBook, new EventArgs());
            VerificatingSetting.cbmSheet.Enabled = true;
            // Shows all sheets again and restores tab insertion.
            SetSheetsVisible(true);
        }
        #endregion

        #region 窗体初始化

        /// <summary>
        /// 界面控件初始化
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            StartPosition = FormStartPosition.CenterScreen;
            barManager = new DevExpress.XtraBars.BarManager();
            this.barManager.Form = this;

            //从菜单及排版中取出工作控件
            cbConctrolNode = (KDComboBox)GetControl<KDItemContainer>("FCONTROLNODE").Control;
            cbControlStrength = (KDComboBox)GetControl<KDItemContainer>("FCONTROLSTRENGTH").Control;
            #region 编码（FCode），限30个字符
            txtCode = (KDTextField)GetControl<KDItemContainer>("FCode").Control;
            txtCode.Properties.MaxLength = 30;
            #endregion

            #region 名称（FName），限80个字符
            txtName = (KDTextField)GetControl<KDItemContainer>("FName").Control;
            txtName.Properties.MaxLength = 80;
            #endregion

            txtFormula = (KDTextArea)GetControl<KDItemContainer>("FFormula").Control;
            txtMessage = (KDTextArea)GetControl<KDItemContainer>("FMessage").Control;
            txtMessage.Properties.MaxLength = 255;
            txtFormula.MouseUp += new MouseEventHandler(txtFormula_MouseUp);
            txtFormula.TextChanged += new EventHandler(txtFormula_TextChanged);
            lblMsg = GetControl<KDLabel>("FLabelMsg");

            //检验示例
            btnExample = GetControl<KDLinkButton>("FbtnExample");
            btnExample.Click += new EventHandler(btnExample_Click);

            #region 公式输入
            //公式输入菜单中的操作符和常用函数
            btnAdd = GetControl<KDWorkButton>("FbtnAdd");
            btnAdd.Click += new EventHandler(btnOperator_Click);
            btnSub = GetControl<KDWorkButton>("FbtnSub");
            btnSub.Click += new EventHandler(btnOperator_Click);
            btnMul = GetControl<KDWorkButton>("FbtnMul");
            btnMul.Click += new EventHandler(btnOperator_Click);
            btnDiv = GetControl<KDWorkButton>("FbtnDiv");
            btnDiv.Click += new EventHandler(btnOperator_Click);
            btnRbracket = GetControl<KDWorkButton>("FbtnRbracket");
            btnRbracket.Click += new EventHandler(btnOperator_Click);
            btnLbracket = GetControl<KDWorkButton>("FbtnLbracket");
            btnLbracket.Click += new EventHandler(btnOperator_Click);
            btnEqu = GetControl<KDWorkButton>("FbtnEqu");
            btnEqu.Click += new EventHandler(btnOperator_Click);
            btnGE = GetControl<KDWorkButton>("FbtnGE");
            btnGE.Click += new EventHandler(btnOperator_Click);
            btnLE = GetControl<KDWorkButton>("FbtnLE");
            btnLE.Click += new EventHandler(btnOperator_Click);
            btnNE = GetControl<KDWorkButton>("FbtnNE");
            btnNE.Click += new EventHandler(btnOperator_Click);
            btnGt = GetControl<KDWorkButton>("FbtnGT");
            btnGt.Click += new EventHandler(btnOperator_Click);
            btnLt = GetControl<KDWorkButton>("FbtnLT");
            btnLt.Click += new EventHandler(btnOperator_Click);
            btnSum = GetControl<KDWorkButton>("FbtnSum");
            btnSum.Click += new EventHandler(btnOperator_Click);
            btnMax = GetControl<KDWorkButton>("FbtnMax");
            btnMax.Click += new EventHandler(btnOperator_Click);
            btnMin = GetControl<KDWorkButton>("FbtnMin");
            btnMin.Click += new EventHandler(btnOperator_Click);
            btnAvg = GetControl<KDWorkButton>("FbtnAvg");
            btnAvg.Click += new EventHandler(btnOperator_Click);
            btnCount = GetControl<KDWorkButton>("FbtnCount");
            btnCount.Click += new EventHandler(btnOperator_Click);
            btnRef = GetControl<KDWorkButton>("FBtnRef");
            btnRef.Click += new System.EventHandler(this.btnOperator_Click);
            #endregion

            //工具栏菜单注册
            BarMenu.ItemClick += new ItemClickEventHandler(BarMenu_ItemClick);

            #region 检验示例
            this.popupMsg = new DevExpress.XtraBars.PopupControlContainer();
            this.popupMsg.Manager = barManager;
            this.popupMsg.Width = 450;
            this.popupMsg.Height = 180;
            Label lbl = new Label();
            lbl.Dock = System.Windows.Forms.DockStyle.Fill;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(ResManager.LoadKDString("1）定义批量审核条件时可采用*为通配符，如A*表示A列，A*>B*表示A列的数据大于B列的数据。", "002417030020248", SubSystemType.RP));
            sb.AppendLine("");
            sb.AppendLine(ResManager.LoadKDString("2）定义批量审核条件时可采用：表示连续，如A1:A10表示A1至A10，A1:A10>B1:B10表示A1的数据大于B1的数据,A2的数据大于B2的数据，依次类推，A10的数据大于B10的数据。", "002417030020249", SubSystemType.RP));
            sb.AppendLine("");
            sb.AppendLine(ResManager.LoadKDString("3）采用|作为剔除符，表示剔除某些单元格，如“A*>B*|1,”，表示A列的数据大于B列的数据，其中A1和B1单元格不适用该检查公式。", "002417030020250", SubSystemType.RP));
            sb.AppendLine("");
            sb.AppendLine(ResManager.LoadKDString("4） 批量设置不支持行批量，只支持列批量，如不支持*1>*2第一行大于第二行。公式格式主要支持格式：A*+B*>C*|2,4,8；A1:A5>B3:B8|2,4。", "002417030020251", SubSystemType.RP));
            lbl.Text = sb.ToString();
            this.popupMsg.Controls.Add(lbl);
            #endregion

            #region 表间校验增加窗体帮助
            GARTEDORHtmlHelp.InitF1Help(this, null, "gartedor_bbywcl.html");
            #endregion
        }

        /// <summary>
        /// MD事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtFormula_MouseUp(object sender, MouseEventArgs e)
        {
            // Stores the caret and selection now. Clicking a cell or button moves focus away, and
            // UpdateFormulaText relies on these stored values.
            _formulaCursorIndex = txtFormula.SelectionStart;
            _formulaSelectionLength = txtFormula.SelectionLength;
        }

        /// <summary>
        /// 改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtFormula_TextChanged(object sender, EventArgs e)
        {
            //加个判断，只有当文本是公式输入框获得焦点时，才记录光标位置，否则会因为在其他文本框中输入造成影响。
            DevExpress.XtraEditors.TextBoxMaskBox content = txtFormula.Controls[3] as DevExpress.XtraEditors.TextBoxMaskBox;
            // Only typing in the inner editor updates the stored position. When code assigns the
            // text while focus is elsewhere, the position that UpdateFormulaText just advanced is
            // left untouched.
            if (content.Focused)
            {
                _formulaCursorIndex = txtFormula.SelectionStart;
                _formulaSelectionLength = txtFormula.SelectionLength;
            }
        }

        /// <summary>
        /// 菜单栏按钮监控
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Item names are compared in upper case, so the menu keys "tbSave" and "tbSaveAdd"
            // match here.
            switch (e.Item.Name.ToUpperInvariant())
            {
                case "TBSAVE":
                    // A failed check has already shown its message. Returning keeps the dialog
                    // open with the user's input.
                    if (!SaveCheck())
                    {
                        return;
                    }

                    SaveData();
                    // Closing runs OnClosed, which restores the workbook before the settings form
                    // reloads its rule list.
                    Close();
                    //刷新工作表页面
                    if (VerificatingSetting != null && !VerificatingSetting.IsDisposed)
                    {
                        VerificatingSetting.FillVerfigyData();
                    }
                    break;
                case "TBSAVEADD":
                    if (!SaveCheck())
                    {
                        return;
                    }
                    SaveData();
                    // Clearing also resets EntityKey to 0, so the next save creates a new record
                    // instead of overwriting the one just saved.
                    ClearControlsData();
                    //刷新工作表页面
                    if (VerificatingSetting != null && !VerificatingSetting.IsDisposed)
                    {
                        VerificatingSetting.FillVerfigyData();
                    }
                    break;
                case "TBCLOSE":
                    Close();
                    break;
            }
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 设置工作表是否显示
        /// </summary>
        /// <param name="visible">工作表是否显示</param>
        private void SetSheetsVisible(bool visible)
        {
            // Tab insertion is switched together with sheet visibility, so no sheet can be added
            // while the others are hidden.
            VerificatingSetting.CurrentWorkBook.TabStripInsertTab = visible;

            foreach (GARTEDORWorkSheet sheet in VerificatingSetting.CurrentWorkBook.Sheets)
            {
                if (visible)
                {
                    sheet.Visible = true;

                }
                else
                {
                    // Sheets are matched by name against the combo's current value. The matching
                    // sheet is never hidden.
                    if (sheet.Name != VerificatingSetting.cbmSheet.EditValue.ToString())
                    {
                        sheet.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// 获取动态对象
        /// </summary>
        /// <returns></returns>
        private DynamicObject GetDynamicData()
        {
            BusinessDataServiceProxy service = new BusinessDataServiceProxy();
            // A new rule gets an empty object whose Code is empty, so SaveCheck always runs the
            // uniqueness check for new rules.
            if (EntityKey <= 0)
            {
                return new DynamicObject(_formMetaData.BusinessInfo.GetDynamicObjectType());
            }
            else
            {
                OQLFilter filter = new OQLFilter()
                {
                    new OQLFilterHeadEntityItem()
                    {
                        EntityKey = "FID",
                        FilterString=string.Format("FID={0}",EntityKey)
                    }
                };
                // Loads the rule by its FID and returns the first record found.
                DynamicObject[] obj = service.Load("gartedor_rptverification", null, filter);
                return obj[0];
            }
        }

        /// <summary>
        /// 保存校验
        /// </summary>
        private bool SaveCheck()
        {
            if (string.IsNullOrEmpty(txtCode.Text))
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("编码不能为空！", "002417030020252", SubSystemType.RP));
                return false;
            }
            else
            {
                //unique check
                DynamicObject dy = GetDynamicData();
                // Skips the server check when the code equals the stored one, so an edited rule
                // does not collide with itself. For example, stored "R01" and text "R01" skips the
                // check, while text "R02" asks the service.
                if (!string.IsNullOrEmpty(txtCode.Text) && Convert.ToString(dy["Code"]) != txtCode.Text)
                {
                    GARTEDORRptServiceProxy serviceProxy = new GARTEDORRptServiceProxy();
                    // ReportID and SheetID are parsed as GUIDs here. A true result means another
                    // rule on this sheet already uses the code.
                    if (serviceProxy.CheckSheetVerificationCode(GARTEDORContext, new Guid(this.ReportID), new Guid(this.SheetID), txtCode.Text))
                    {
                        ShowMsgHelper.ShowMessage(ResManager.LoadKDString("编码已经存在，不能重复！", "002417030020253", SubSystemType.RP));
                        return false;
                    }
                }
            }
            if (string.IsNullOrEmpty(txtName.Text))
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("名称不能为空！", "002417030020254", SubSystemType.RP));
                return false;
            }
            // Only emptiness is checked. The formula's syntax is not validated before saving.
            if (string.IsNullOrEmpty(txtFormula.Text))
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("公式不能为空！", "002417030020255", SubSystemType.RP));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private void SaveData()
        {
            BusinessDataServiceProxy service = new BusinessDataServiceProxy();
            // Reloads the stored record, or builds a fresh one, on every save. Values the form
            // does not edit keep their stored contents.
            DynamicObject dy = GetDynamicData();
            dy["ReportID"] = ReportID;
            dy["SheetID"] = SheetID;
            // Node and strength are stored as the selected item's index in text form. Nothing
            // selected falls back to "2" and "0", the same defaults InitCmbControl selects. For
            // example, the fourth node item is stored as "3".
            dy["CONTROLNODE"] = cbConctrolNode.SelectedIndex < 0 ? "2" : cbConctrolNode.SelectedIndex.ToString();
            dy["CONTROLSTRENGTH"] = cbControlStrength.SelectedIndex < 0 ? "0" : cbControlStrength.SelectedIndex.ToString();
            dy["Code"] = txtCode.Text;
            dy["Name"] = txtName.Text;
            dy["Formula"] = txtFormula.Text;
            dy["Message"] = txtMessage.Text;
            // Owner organisation, creator and creation date are written from the current context
            // on every save, edits included.
            dy["CreateOrgId_Id"] = this.Context.CurrentOrganizationInfo.ID;
            dy["UseOrgId_Id"] = this.Context.CurrentOrganizationInfo.ID;
            dy["CreatorId_Id"] = this.Context.UserId;
            dy["CreateDate"] = DateTime.Now;
            dy["ModifierId_Id"] = this.Context.UserId;
            dy["ModifyDate"] = DateTime.Now;
            service.Save(dy);
        }

        /// <summary>
        /// 初始化列表值
        /// </summary>
        private void InitCmbControl()
        {
            // The order of these four items defines the index stored as CONTROLNODE.
            cbConctrolNode.Properties.Items.Add(VerificatingSetting.showSave);
            cbConctrolNode.Properties.Items.Add(VerificatingSetting.showCommit);
            cbConctrolNode.Properties.Items.Add(VerificatingSetting.showAudit);
            cbConctrolNode.Properties.Items.Add(VerificatingSetting.showUpdate);
            //默认选中"审核"
            cbConctrolNode.SelectedIndex = 2;

            // The first item is stored as strength "0" and the second as "1".
            cbControlStrength.Properties.Items.Add(VerificatingSetting.showTip);
            cbControlStrength.Properties.Items.Add(VerificatingSetting.showNoPass);
            //默认选中"非严格"
            cbControlStrength.SelectedIndex = 0;
        }

        /// <summary>
        /// 更新控件
        /// </summary>
        private void UpdateControlsData()
        {
            DynamicObject dy = GetDynamicData();
            // The stored index strings are turned back into display names by the settings form.
            // Assigning Text then shows the matching item.
            cbConctrolNode.Text = VerificatingSetting.GetControlNodeName(dy["CONTROLNODE"].ToString());
            cbControlStrength.Text = VerificatingSetting.GetControlStrengthName(dy["CONTROLSTRENGTH"].ToString());
            txtCode.Text = dy["Code"].ToString();
            txtName.Text = dy["Name"].ToString();
            txtFormula.Text = dy["Formula"].ToString();
            txtMessage.Text = dy["Message"].ToString();
        }

        /// <summary>
        /// 清空控件
        /// </summary>
        private void ClearControlsData()
        {
            //清除作业控件内容
            cbConctrolNode.Text = string.Empty;
            // If clearing leaves no item selected, SaveData falls back to its default node and
            // strength.
            cbControlStrength.Text = string.Empty;
            txtCode.Text = string.Empty;
            txtName.Text = string.Empty;
            txtFormula.Text = string.Empty;
            txtMessage.Text = string.Empty;
            //当前主表Key值设置为0
            this.EntityKey = 0;
            //公式输入框的光标位置
            _formulaCursorIndex = 0;
        }

        /// <summary>
        /// 设置控件是否可用
        /// </summary>
        private void SetControlsEnable()
        {
            // Every input follows CanEdit. A read-only form only shows the rule.
            txtCode.Enabled = CanEdit;
            txtFormula.Enabled = CanEdit;
            txtMessage.Enabled = CanEdit;
            txtName.Enabled = CanEdit;
            cbConctrolNode.Enabled = CanEdit;
            cbControlStrength.Enabled = CanEdit;
            //从规则界面中双击对规则编辑不存在保存并新增
            BarMenu.Items["tbSave"].Enabled = CanEdit;
            // Save-and-add is offered only for a new rule on an editable form. An existing rule or
            // a read-only form disables it.
            BarMenu.Items["tbSaveAdd"].Enabled = EntityKey > 0 || !CanEdit ? false : true;
        }

        /// <summary>
        /// 公式操作符简易输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOperator_Click(object sender, EventArgs e)
        {
            if (CanEdit)
            {
                KDWorkButton btn = (KDWorkButton)sender;
                // The upper-cased text picks the insertion form, but the button's own text is
                // inserted. For example, a button labelled "Sum" inserts "Sum()" and REF inserts
                // REF("","").
                string str = btn.Text.ToUpperInvariant();
                string text = string.Empty;
                switch (str)
                {
                    case "SUM":
                    case "MAX":
                    case "MIN":
                    case "AVERAGE":
                    case "COUNT":
                        // Function buttons insert an empty call, ready for a range to be picked.
                        text = string.Format("{0}()", btn.Text);
                        break;
                    case "REF":
                        text = string.Format("{0}(\"\",\"\")", btn.Text);
                        break;
                    default:
                        text = btn.Text;
                        break;
                }
                UpdateFormulaText(text);
            }
        }

        /// <summary>
        /// 检验示例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExample_Click(object sender, EventArgs e)
        {
            // Shows the examples popup near the mouse: 350 pixels left and 10 below. A cursor at
            // (800,400) places it at (450,410).
            POINTAPI point = new POINTAPI();
            Tools.GetCursorPos(ref point);
            Point p = new Point(point.x - 350, point.y + 10);
            this.popupMsg.ShowPopup(p);
        }

        /// <summary>
        /// 点击工作表的选中范围事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void CurrentWorkBook_GARTEDORSelectionChanged(object sender, KDSelectionChangedEventArgs e)
        {
            // Only a selection with non-negative start row and column produces a reference.
            if (e.RowBegin >= 0 && e.ColumnBegin >= 0)
            {
                string leftStr = Tools.ConvertFrom26(e.ColumnBegin);
                StringBuilder sb = new StringBuilder();
                // A single cell gives column letters plus a 1-based row. A block gives
                // "start:end". For example, rows 0 to 9 of one column become "<col>1:<col>10".
                if (e.ColumnEnd == e.ColumnBegin && e.RowBegin == e.RowEnd)
                {
                    sb.Append(leftStr.ToString());
                    sb.Append((e.RowBegin + 1).ToString());
                }
                else
                {
                    string rightStr = Tools.ConvertFrom26(e.ColumnEnd);
                    sb.Append(leftStr.ToString());
                    sb.Append((e.RowBegin + 1).ToString());
                    sb.Append(":");
                    sb.Append(rightStr.ToString());
                    sb.Append((e.RowEnd + 1).ToString());
                }

                //更新公式文本区
                UpdateFormulaText(sb.ToString());
            }
        }

        /// <summary>
        /// 根据当前光标位置，更新公式文本区
        /// </summary>
        /// <param name="inputText">要输入的文本</param>
        protected void UpdateFormulaText(string inputText)
        {
            string text;
            // A stored selection is replaced by the new text, not kept beside it.
            if (_formulaSelectionLength > 0)
            {
                text = txtFormula.Text.Remove(_formulaCursorIndex, _formulaSelectionLength);
            }
            else
            {
                text = txtFormula.Text;
            }
            // Example: text "A1+B1", cursor 3, selection 2. Remove leaves "A1+", inserting "C2"
            // gives "A1+C2", and the cursor moves to 5.
            text = text.Insert(_formulaCursorIndex, inputText);
            txtFormula.Text = text;
            // Advancing the cursor past the inserted text makes consecutive clicks append in
            // order.
            _formulaCursorIndex += inputText.Length;
            //清除长度（就算有也不能有，因为不允许扩展选择区域）
            _formulaSelectionLength = 0;
        }
        #endregion

        #region 成员变量

        //公式输入中的光标位置
        int _formulaCursorIndex;
        //公式输入中的光标选择长度
        int _formulaSelectionLength;

        /// <summary>
        /// Loaded once in the constructor and reused for every new-record object.
        /// </summary>
        FormMetadata _formMetaData;

        private KDWorkButton btnAdd;
        private KDWorkButton btnSub;
        private KDWorkButton btnMul;
        private KDWorkButton btnDiv;
        private KDWorkButton btnLbracket;
        private KDWorkButton btnRbracket;
        private KDWorkButton btnRef;
        private KDWorkButton btnEqu;
        private KDWorkButton btnGt;
        private KDWorkButton btnLt;
        private KDWorkButton btnGE;
        private KDWorkButton btnLE;
        private KDWorkButton btnNE;
        private KDWorkButton btnSum;
        private KDWorkButton btnMax;
        private KDWorkButton btnMin;
        private KDWorkButton btnAvg;
        private KDWorkButton btnCount;

        /// <summary>
        /// Opens the popup that lists the formula examples.
        /// </summary>
        private KDLinkButton btnExample;       //检验示例
        private KDComboBox cbConctrolNode;     //控制节点
        private KDComboBox cbControlStrength;  //控制强度
        private KDTextField txtCode;           //编码
        private KDTextField txtName;           //名称
        private KDLabel lblMsg;
        private KDTextArea txtFormula;          //公式
        private KDTextArea txtMessage;          //提示信息

        /// <summary>
        /// Built once in InitializeComponent and shown again on each click of the examples button.
        /// </summary>
        private PopupControlContainer popupMsg;  //检验示例弹出
        /// <summary>
        /// Created in InitializeComponent and set as the popup's manager.
        /// </summary>
        private BarManager barManager;
        #endregion
    }
}
