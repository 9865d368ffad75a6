/*
 * Popup text editor that holds one text per language. The texts live in a list of LocaleText
 * entries built from the language list, and a LocaleValue mirrors them. Setting EditValue copies a
 * LocaleValue into the entries, reading EditValue writes the entries back, and typing in the box
 * updates only the default-locale entry. The popup either shows a modal grid dialog or a dropdown
 * that edits the same entries. Replacing the language list rebuilds the entries and copies the
 * current value into them again.
 */
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 多语言文本控件
    /// </summary>
    public class KDMultiLangBox : PopupBaseEdit, IKDControl
    {
        /// <summary>
        /// Locale id whose entry follows the typed text; the parameterless constructor sets it to
        /// the current thread culture's LCID.
        /// </summary>
        private int _defaultLocalID;
        private List<LanguageInfo> _langInfoList;
        private KDMultiPopupContainerEdit pupForm;
        /// <summary>
        /// Value last loaded into the entries or rebuilt from them; it stays null until a value is
        /// set, text is typed or EditValue is read.
        /// </summary>
        private LocaleValue _editObject;
        /// <summary>
        /// One entry per language, in language-list order; InitLocaleTextList replaces the whole
        /// list.
        /// </summary>
        private List<LocaleText> _localeTextList;
        private FrmMultiLangGrid frmMultiLangGrid;


        internal List<LocaleText> LocaleTextList
        {
            get
            {
                if (_localeTextList == null)
                {
                    ParseLocaleValueToLocaleText(null);
                }
                return _localeTextList;
            }
            set
            {
                _localeTextList = value;
            }
        }
        /// <summary>
        /// 默认区域ID
        /// </summary>
        public int DefaultLocalID
        {
            get
            {
                return _defaultLocalID;
            }
            set
            {
                _defaultLocalID = value;
                // Changing the default locale re-applies the current value
                // but does not rebuild the per-language entries.
                ParseLocaleValueToLocaleText(_editObject);
            }
        }
        /// <summary>
        /// 语言列表
        /// </summary>
        public List<LanguageInfo> LangInfoList
        {
            get
            {
                return _langInfoList;
            }
            set
            {
                _langInfoList = value;
                // Unsubscribing first stops InitLocaleTextList, which subscribes again, from
                // attaching the handler a second time.
                this.TextChanged -= new EventHandler(KDMultiLangBox_TextChanged);
                this.InitLocaleTextList();
                // After the rebuild, text held in the current value is copied into the new
                // entries; languages the value lacks stay empty.
                ParseLocaleValueToLocaleText(_editObject);
            }
        }

        public override object EditValue
        {
            get
            {
                // Every read rebuilds the value from the entries, so edits made in the popup or by
                // typing show up; entries with null text are stored as empty strings.
                ParseLocaleTextToLocaleValue();
                return this._editObject;
            }
            set
            {
                if (value is string)
                {                  
                    // A string value goes only to the default-locale entry, when that locale is
                    // in the list.
                    LocaleText defaultText = _localeTextList.Find(i => i.LocaleId.Equals(_defaultLocalID));
                    if (defaultText != null)
                    {
                        defaultText.TextValue = (string)value;
                    }
                }
                else if (value is LocaleValue)
                {
                    // The passed LocaleValue becomes the stored value, so later reads of EditValue
                    // write the entries back into that same object.
                    ParseLocaleValueToLocaleText((LocaleValue)value);
                    this.Refresh();
                }

                // The base editor receives the raw value in every case; values that are neither a
                // string nor a LocaleValue leave the entries untouched.
                base.EditValue = value;
            }
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        public KDMultiLangBox()
        {
            Context ctx = CommonUtils.Context;
            this._langInfoList = new List<LanguageInfo>();
            // When there is no context or no configured languages, a fixed list of three languages
            // is used instead.
            if (ctx != null && ctx.UseLanguages != null && ctx.UseLanguages.Count > 0)
            {
                foreach (LanguageInfo langInfo in ctx.UseLanguages)
                {
                    this._langInfoList.Add(langInfo);
                }
            }
            else
            {

                this._langInfoList.Add(new LanguageInfo(1033, ResManager.LoadKDString("英文", "002427030007498", SubSystemType.BOS)));
                this._langInfoList.Add(new LanguageInfo(2052, ResManager.LoadKDString("简体", "002427030007501", SubSystemType.BOS)));
                this._langInfoList.Add(new LanguageInfo(3076, ResManager.LoadKDString("繁体", "002427030007504", SubSystemType.BOS)));
            }

            // The entry that follows typed text therefore depends on the culture of the thread
            // creating the box.
            this._defaultLocalID = Thread.CurrentThread.CurrentCulture.LCID;
            this.InitLocaleTextList();
            // The 100-character limit is set only by this constructor; the other constructor keeps
            // the editor's default.
            this.Properties.MaxLength = 100;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="languageInfoList"></param>
        /// <param name="defaultLocalID"></param>
        public KDMultiLangBox(List<LanguageInfo> languageInfoList, int defaultLocalID)
        {
            // If defaultLocalID is not in the list, typed text reaches only the stored value and
            // no entry.
            this._langInfoList = languageInfoList;
            this._defaultLocalID = defaultLocalID;
            this.InitLocaleTextList();
        }

        /// <summary>
        /// 重新设置语言列表和默认区域ID
        /// </summary>
        /// <param name="languageInfoList"></param>
        /// <param name="defaultLocalID"></param>
        public void ImproveKDMultiLangBox(List<LanguageInfo> languageInfoList, int defaultLocalID)
        {
            // Unlike setting LangInfoList, the current value is not copied into the new entries,
            // so they stay empty until the next value is set.
            this._langInfoList = languageInfoList;
            this._defaultLocalID = defaultLocalID;
            this.InitLocaleTextList();
        }

        /// <summary>
        /// 创建弹出控件
        /// </summary>
        /// <returns></returns>
        protected override DevExpress.XtraEditors.Popup.PopupBaseForm CreatePopupForm()
        {
            // On Windows 10 the languages are edited in a modal dialog instead of a dropdown;
            // returning null means no dropdown form is created by this call.
            if (CommonUtils.IsWindows10)
            {
                frmMultiLangGrid = new FrmMultiLangGrid();
                frmMultiLangGrid.LocaleTextList = LocaleTextList;
                frmMultiLangGrid.InitializeEditor();
                frmMultiLangGrid.ShowDialog();
                if (frmMultiLangGrid.IsOK && frmMultiLangGrid.NewLocalTextList != null)
                {
                    // Accepted texts are copied onto the entries by locale id; entries for locales
                    // the dialog did not return keep their text.
                    this.LocaleTextList.ForEach(a =>
                    {
                        var neweditvalue = frmMultiLangGrid.NewLocalTextList.FirstOrDefault(b => b.LocaleId == a.LocaleId);
                        if (neweditvalue != null)
                        {
                            a.TextValue = neweditvalue.TextValue;
                        }
                    });
                    // The matching LocaleText, or null, is neither a string nor a LocaleValue, so
                    // it only reaches base.EditValue and the entries keep the texts copied above.
                    this.EditValue = frmMultiLangGrid.NewLocalTextList.FirstOrDefault(b => b.LocaleId == _defaultLocalID);
                }
                return null;
            }
            
            // Otherwise a new dropdown is built on each call and bound to this box; its
            // VisibleChanged handler keeps the grid and the focus in step.
            pupForm = new KDMultiPopupContainerEdit(this);
            pupForm.AllowSizing = true;
            pupForm.VisibleChanged += new EventHandler(pupForm_VisibleChanged);
            pupForm.CloseButtonStyle = DevExpress.XtraEditors.Popup.BlobCloseButtonStyle.None;
            return pupForm;
        }

        protected override bool OnMaskBoxPreWndProc(ref Message msg)
        {
            if (msg.Msg == 0x3D)
            {
                return true;
            }
            return base.OnMaskBoxPreWndProc(ref msg);
        }

        protected override void WndProc(ref Message msg)
        {
            try
            {
                base.WndProc(ref msg);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 窗体可见性改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pupForm_VisibleChanged(object sender, EventArgs e)
        {
            // Refreshing on show makes the grid reflect entry changes made since it was last open;
            // on hide, focus returns to the box.
            if (pupForm.Visible)
            {
                pupForm.PupControl.RefreshDataSource();
            }
            else
            {
                this.Focus();
            }
        }
        /// <summary>
        /// 将多语言值转换为文本集合
        /// </summary>
        /// <param name="data"></param>
        private void ParseLocaleValueToLocaleText(LocaleValue data)
        {
            // The value is stored even when null. An entry is overwritten only when the value has
            // text for its locale, stored trimmed. For example, " abc " for one locale becomes
            // "abc" in that entry, and every locale with no text keeps its previous entry.
            _editObject = data;
            foreach (LocaleText lt in _localeTextList)
            {
                if (_editObject != null)
                {
                    if (_editObject[lt.LocaleId] != null)
                    {
                        lt.TextValue = _editObject[lt.LocaleId].Trim();
                    }
                }
            }
        }
        /// <summary>
        /// 将文本集合转换为多语言值
        /// </summary>
        private void ParseLocaleTextToLocaleValue()
        {
            // A value is created on first use so the getter never returns null.
            if (_editObject == null)
            {
                _editObject = new LocaleValue();
            }
            foreach (LocaleText lt in _localeTextList)
            {
                if (lt.TextValue == null)
                {
                    lt.TextValue = "";
                }
                _editObject[lt.LocaleId] = lt.TextValue;
            }
        }
        /// <summary>
        /// 初始化区域文本集合
        /// </summary>
        private void InitLocaleTextList()
        {
            // The handler is subscribed on every call, so a caller rebuilding the list must remove
            // it first to keep one subscription.
            _localeTextList = new List<LocaleText>();
            this.TextChanged += new EventHandler(KDMultiLangBox_TextChanged);
            LocaleText lt;
            foreach (LanguageInfo langInfo in this._langInfoList)
            {
                lt = new LocaleText();
                lt.LocaleId = langInfo.LocaleId;
                lt.LocaleName = langInfo.LocaleName;
                _localeTextList.Add(lt);
            }
        }
        /// <summary>
        /// 语言文本改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KDMultiLangBox_TextChanged(object sender, EventArgs e)
        {
            // Typed text goes to the default-locale entry and to the stored value. With default
            // 2052 and text "abc", the 2052 entry and value[2052] both become "abc" and the other
            // languages are unchanged.
            LocaleText localeText = _localeTextList.Find(lt => lt.LocaleId == _defaultLocalID);
            if (localeText != null && localeText.TextValue != this.Text)
            {
                localeText.TextValue = this.Text;
            }
            if (_editObject == null)
            {
                _editObject = new LocaleValue();
            }
            _editObject[_defaultLocalID] = this.Text;
        }
        /// <summary>
        /// 加载子属性
        /// </summary>
        /// <param name="config"></param>
        public void LoadSubConfig(JSONObject config)
        {
            // Only a kdlangtextarea config switches the box to a multi-line popup; any other
            // config leaves it unchanged.
            if (config.Count > 0 && config["xtype"].ToString() == "kdlangtextarea")//判断是否为多语言大文本框类型
            {
                this.Properties.AutoHeight = false;     //针对11.0的高版本强调可以无级设置控件的高度,否则11.0下弹出多行文本框–>不允许在ctrl+v状态下操作多行文本框的大小
                this.Height = Convert.ToInt32(config["height"]) - 2;      //如果这里不“-2”的话，就成了3d立体状，不是很好看    
                pupForm = new KDMultiPopupContainerEdit(this);      //不同的类型的多语言控件所之显示的弹出窗口里面的控件是不同的，所以这里需要重新设置多语言控件里面的控件类型      
                pupForm.repositoryItemMemoExEditTextValue.AutoHeight = false;       //让多行文本框也支持ctrl+v操作
                pupForm.colTextValue.ColumnEdit = this.pupForm.repositoryItemMemoEditTextValue;     //为了签核意见多语言文本框类型正常显示弹出内容（内容不需要编辑-只读状态）
            }
        }

        public Control GetControl()
        {
            return this;
        }


        public LocaleValue LocalText { get; set; }
    }
}
