/*
 * Builds the drop-down grid of a multi-language text box. The grid is bound directly to the
 * owner's LocaleTextList, so edits land in the LocaleText rows themselves. The constructor sets
 * the owner's DefaultLocalID to the current thread culture's LCID before building the controls. On
 * losing focus, the grid commits its edits and fills an empty 2052 or 3076 row from the other. It
 * then copies the default locale's text back into the owner's Text.
 */
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using System;
using DevExpress.Utils;
using System.Collections.Generic;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using DevExpress.XtraEditors.Popup;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDMultiPopupContainerEdit : CustomBlobPopupForm
    {
        public DevExpress.XtraGrid.GridControl PupControl;
        public GridView pupGrid;
        private DevExpress.XtraGrid.Columns.GridColumn colLocalId;
        private DevExpress.XtraGrid.Columns.GridColumn colLocalName;
        public DevExpress.XtraGrid.Columns.GridColumn colTextValue;
        public DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEditTextValue;
        public DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit repositoryItemMemoExEditTextValue;
        private PanelControl panelControlForm;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private Repository.RepositoryItemKDMultiLangBox ownerItem;
        /// <summary>
        /// The field is cleared before the previous item's PopupControl is set to null, so that
        /// item is detached while this popup no longer reports it as its owner. Assigning the same
        /// item again does nothing.
        /// </summary>
        protected internal virtual Repository.RepositoryItemKDMultiLangBox OwnerItem
        {
            get { return ownerItem; }
            set
            {
                if (OwnerItem == value) return;
                Repository.RepositoryItemKDMultiLangBox item = OwnerItem;
                ownerItem = null;
                if (item != null) item.PopupControl = null;
                ownerItem = value;
            }
        }
        KDMultiLangBox owner;
        public KDMultiPopupContainerEdit(DevExpress.XtraEditors.PopupBaseEdit ownerEdit) : base(ownerEdit)
        {
            owner = (KDMultiLangBox)ownerEdit;
            if (owner != null)
            {
                // pupGrid_LostFocus later finds the row whose LocaleId equals this value and
                // pushes its text to the owner.
                owner.DefaultLocalID = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
            }

            InitializeComponent();

        }

        /// <summary>
        /// This must run after owner is set, because the grid binds to owner.LocaleTextList and the
        /// popup width comes from owner.Width. The text column edits through
        /// repositoryItemTextEdit1, which caps entries at 100 characters.
        /// </summary>
        void InitializeComponent()
        {
            this.panelControlForm = new DevExpress.XtraEditors.PanelControl();
            this.PupControl = new DevExpress.XtraGrid.GridControl();
            this.pupGrid = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colLocalId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLocalName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colTextValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemMemoEditTextValue = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this.repositoryItemMemoExEditTextValue = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlForm)).BeginInit();
            this.panelControlForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PupControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pupGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEditTextValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoExEditTextValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControlForm
            // 
            this.panelControlForm.Controls.Add(this.PupControl);
            this.panelControlForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControlForm.Location = new System.Drawing.Point(0, 0);
            this.panelControlForm.Name = "panelControlForm";
            this.panelControlForm.Size = new System.Drawing.Size(612, 337);
            this.panelControlForm.TabIndex = 0;
            // 
            // PupControl
            // 
            this.PupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PupControl.Location = new System.Drawing.Point(0, 21);
            this.PupControl.MainView = this.pupGrid;
            this.PupControl.Name = "PubControl";
            this.PupControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemMemoEditTextValue,
            this.repositoryItemMemoExEditTextValue,
            this.repositoryItemTextEdit1});
            this.PupControl.TabIndex = 0;
            this.PupControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.pupGrid});
            // 
            // pupGrid
            // 
            this.pupGrid.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colLocalId,
            this.colLocalName,
            this.colTextValue});
            this.pupGrid.GridControl = this.PupControl;
            this.pupGrid.LostFocus += new EventHandler(pupGrid_LostFocus);
            this.pupGrid.Name = "pupGrid";
            this.pupGrid.OptionsView.ShowColumnHeaders = true;
            this.pupGrid.OptionsView.ShowGroupPanel = false;
            // 
            // colLocalId
            // 
            this.colLocalId.Caption = ResManager.LoadKDString("语言Id","002427030007507",Kingdee.BOS.Resource.SubSystemType.WINFORM);
            this.colLocalId.FieldName = "LocaleId";
            this.colLocalId.Name = "colLocalId";
            this.colLocalId.Visible = false;
            this.colLocalName.Width = 12;
            this.colLocalId.VisibleIndex = -1;
            this.colLocalId.OptionsColumn.ReadOnly = true;
            // 
            // colLocalName
            // 
            this.colLocalName.Caption = ResManager.LoadKDString("语言","002427030007510",Kingdee.BOS.Resource.SubSystemType.WINFORM);
            this.colLocalName.FieldName = "LocaleName";
            this.colLocalName.Name = "colLocalName";
            this.colLocalName.Visible = true;
            this.colLocalName.VisibleIndex = 1;
            this.colLocalName.Width = 20;
            this.colLocalName.OptionsColumn.ReadOnly = true;
            // 
            // colTextValue
            // 
            this.colTextValue.Caption = ResManager.LoadKDString("内容","002427030007513",Kingdee.BOS.Resource.SubSystemType.WINFORM);
            this.colTextValue.ColumnEdit = this.repositoryItemTextEdit1;
            this.colTextValue.FieldName = "TextValue";
            this.colTextValue.Name = "colTextValue";
            this.colTextValue.Visible = true;
            this.colTextValue.VisibleIndex = 2;
            // 
            // Data Source
            // 
            PupControl.DataSource = owner.LocaleTextList;
            // 
            // repositoryItemMemoEditTextValue
            // 
            this.repositoryItemMemoEditTextValue.AcceptsReturn = false;
            this.repositoryItemMemoEditTextValue.AutoHeight = false;
            this.repositoryItemMemoEditTextValue.Name = "repositoryItemMemoEditTextValue";
            // 
            // repositoryItemMemoExEditTextValue
            // 
            this.repositoryItemMemoExEditTextValue.AcceptsReturn = false;
            this.repositoryItemMemoExEditTextValue.AutoHeight = false;
            this.repositoryItemMemoExEditTextValue.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Close)});
            this.repositoryItemMemoExEditTextValue.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.DoubleClick;
            this.repositoryItemMemoExEditTextValue.ShowIcon = false;
            this.repositoryItemMemoExEditTextValue.Name = "repositoryItemMemoExEditTextValue";
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.AutoHeight = false;
            this.repositoryItemTextEdit1.MaxLength = 100;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // KDMultiPopupContainerEdit         
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControlForm);
            this.pupGrid.OptionsView.ShowIndicator = false;
            this.AllowSizing = true;
            this.Width = this.owner.Width;
            this.pupGrid.OptionsView.ShowColumnHeaders = true;
            this.pupGrid.BestFitColumns();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlForm)).EndInit();
            this.panelControlForm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.PupControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pupGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEditTextValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoExEditTextValue)).EndInit();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// 失去焦点时，简体中文与繁体中文中为空的内容由另一方自动转换补全，
        /// 并把默认语言的文本同步到编辑框
        /// </summary>
        private void pupGrid_LostFocus(object sender, EventArgs e)
        {
            // Commits any open cell editor and the current row into the bound LocaleText, so the
            // TextValue reads below see the user's latest input.
            pupGrid.CloseEditor();
            pupGrid.UpdateCurrentRow();
            LocaleText textZH = null;
            LocaleText textTW = null;
            // Each lookup keeps the first row with that LocaleId. If no such row exists, the
            // variable stays null and the matching fill-in is skipped.
            var lCh = owner.LocaleTextList.Where(c => c.LocaleId.Equals(2052));
            var lTw = owner.LocaleTextList.Where(c => c.LocaleId.Equals(3076));
            if (lCh.Count() > 0)
            {
                textZH = lCh.First();
            }
            if (lTw.Count() > 0)
            {
                textTW = lTw.First();
            }
            // At most one direction runs. For example, with a non-empty 2052 row and an empty 3076
            // row, 3076 gets the converted text, and the next check then finds 2052 non-empty and
            // does nothing.
            if (textTW != null && String.IsNullOrEmpty(textTW.TextValue) && textZH != null && !string.IsNullOrEmpty(textZH.TextValue))
            {
                textTW.TextValue = Kingdee.BOS.Util.StringUtils.Simplified2Traditional(textZH.TextValue);
            }
            if (textZH != null && String.IsNullOrEmpty(textZH.TextValue) && textTW != null && !string.IsNullOrEmpty(textTW.TextValue))
            {
                textZH.TextValue = Kingdee.BOS.Util.StringUtils.Traditional2Simplified(textTW.TextValue);
            }

            var result = owner.LocaleTextList.Find(lt => (lt.LocaleId == owner.DefaultLocalID));
            if (result.TextValue != owner.Text)
                owner.Text = result.TextValue;
            pupGrid.CloseEditor();
            pupGrid.UpdateCurrentRow();
        }
    }

    /// <summary>
    /// One grid row. LocaleId and LocaleName back the read-only columns and TextValue backs the
    /// edited one. ToString returns TextValue, so the row prints as its text.
    /// </summary>
    [Serializable]
    class LocaleText
    {
        public LocaleText()
        {

        }
        public LocaleText(int id, string value)
        {
            this.LocaleId = id;
            this.TextValue = value;
        }

        public int LocaleId
        {
            get; set;
        }

        public string LocaleName
        {
            get; set;
        }
        public string TextValue
        {
            get; set;
        }
        public override string ToString()
        {
            return this.TextValue;
        }

    }
}
