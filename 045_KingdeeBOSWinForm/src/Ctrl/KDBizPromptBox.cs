/*
 * A button editor that opens a lookup dialog (KDBosF7Form) when its button is clicked.
 * LoadSubConfig must run first, because it sets the lookup form id, the multi-select flag, the
 * field to display, the number and name properties, and a fixed filter. When the user confirms the
 * dialog, the result goes into Tag and the display field goes into Text. A single selection fills
 * Text with one value; a collection fills it with the values of all items.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;
using Kingdee.BOS.Resource;
using DevExpress.XtraEditors.Mask;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Base;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceFacade.KDServiceFx;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDBizPromptBox : DevExpress.XtraEditors.ButtonEdit, IKDControl
    {
        /// <summary>
        /// 对象标示
        /// </summary>
        private string _lookUpObjectFormID = string.Empty;

        /// <summary>
        /// 显示列属性标示
        /// </summary>
        private string _srcDisplayFieldName = string.Empty;

        /// <summary>
        /// 编码属性
        /// </summary>
        private string _numberPropertyName = string.Empty;

        /// <summary>
        /// 名称属性
        /// </summary>
        private string _namePropertyName = string.Empty;

        /// <summary>
        /// 是否多选显示
        /// </summary>
        private bool _isMultiSelect = false;

        /// <summary>
        /// A filter the caller supplies at run time. It is combined with the configured _HFilter
        /// each time the dialog opens.
        /// </summary>
        public string HeadFilter { get; set; }

        /// <summary>
        /// A filter that comes from the HFilter config key and never changes after LoadSubConfig.
        /// </summary>
        private string _HFilter = string.Empty;

        /// <summary>
        /// The dialog only opens when this is true and a lookup form id has been configured;
        /// otherwise the click goes to the default ButtonEdit handling.
        /// </summary>
        public bool IsCommonControl { get; set; }

        /// <summary>
        /// Every key falls back to an empty string or false, so a config without them makes the
        /// click use the base behavior.
        /// </summary>
        public void LoadSubConfig(JSONObject config)
        {
            this._lookUpObjectFormID = Convert.ToString(config.GetValue<string>("LookUpObjectFormID", ""));
            this._isMultiSelect = config.GetValue<bool>("IsMultiSelect", false);
            this._srcDisplayFieldName = Convert.ToString(config.GetValue<string>("SrcDisplayFieldName", ""));
            this._numberPropertyName = Convert.ToString(config.GetValue<string>("NumberPropertyName", ""));
            this._namePropertyName = Convert.ToString(config.GetValue<string>("NamePropertyName", ""));
            this._HFilter = Convert.ToString(config.GetValue<string>("HFilter", ""));

        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }

        protected override void OnClickButton(DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs buttonInfo)
        {

            if ( this.IsCommonControl && string.IsNullOrEmpty(_lookUpObjectFormID) == false)
            {

                 
                KDBosF7Form bosForm = new KDBosF7Form(_lookUpObjectFormID, this._isMultiSelect, _numberPropertyName, _namePropertyName);
                // When both filters are non-blank they are joined with AND; for example "A=1" and
                // "B=2" become "A=1 AND B=2". When only one is set, it is used alone. When both
                // are blank, the dialog's HeadFilter is left untouched.
                if (!string.IsNullOrWhiteSpace(_HFilter))
                {
                    if (!string.IsNullOrWhiteSpace(this.HeadFilter))
                    {
                        bosForm.HeadFilter = string.Format("{0} AND {1}", _HFilter, this.HeadFilter);
                    }
                    else
                    {
                        bosForm.HeadFilter = _HFilter;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(this.HeadFilter))
                {
                    bosForm.HeadFilter = this.HeadFilter;
                }

                // If the dialog is cancelled, both Tag and Text keep their previous values.
                if (bosForm.ShowDialog() == DialogResult.OK)
                {
                    if (bosForm.SelectValue is DynamicObject)
                    {
                        Orm.DataEntity.DynamicObject dyObj = bosForm.SelectValue as Orm.DataEntity.DynamicObject;
                        if (null == dyObj)
                        {
                            return;
                        }
                        // Tag holds the whole selected object, while Text is only updated when
                        // that object has the configured display property.
                        this.Tag = bosForm.SelectValue;
                        if (dyObj.DynamicObjectType.Properties.Contains(_srcDisplayFieldName))
                        {
                            this.Text = dyObj[_srcDisplayFieldName].ToString();
                        }
                    }
                    else if(bosForm.SelectValue is DynamicObjectCollection)
                    {
                        Orm.DataEntity.DynamicObjectCollection dyColl = bosForm.SelectValue as Orm.DataEntity.DynamicObjectCollection;
                        if (null == dyColl)
                        {
                            return;
                        }

                        // The text is rebuilt on every click. Each item that has the display
                        // property has its value added after a comma, and items without it are
                        // skipped.
                        string strText = string.Empty;
                        foreach (Orm.DataEntity.DynamicObject item in dyColl)
                        {
                            if (item.DynamicObjectType.Properties.Contains(_srcDisplayFieldName))
                            {
                                strText = string.Format("{0},{1}", strText, item[_srcDisplayFieldName].ToString());
                            }
        
                        }
                        // Tag is given the collection even when no item had the display property,
                        // in which case Text becomes empty.
                        this.Tag = bosForm.SelectValue;
                        this.Text = strText;
                    }
                
                }
            }
            else
            {
                // This runs when the control is not common or no lookup form is configured, so any
                // ButtonClick handlers still fire.
                base.OnClickButton(buttonInfo);
            }

           


        }
    } 
}
