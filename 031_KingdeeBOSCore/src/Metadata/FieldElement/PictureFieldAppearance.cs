/*
 * Controls how a picture field appears. Its client editor is the kdurlpicfield control, its filter
 * editor has the edit button turned off, and its list cells show a thumbnail address built from
 * the field's download address. GetBindValue gives the client an empty string for any null or
 * blank value and the raw value otherwise. List formatting turns a stored file id into a download
 * request that carries the database id and the user's token.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [System.Serializable]
    public class PictureFieldAppearance : FileServerFieldApperance
    {
        public PictureFieldAppearance()
            : this("")
        {
        }

        public PictureFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 82473;
            this.Visible = 253;
        }

        [SimpleProperty]
        [DefaultValue("82473")]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 可见性
        /// </summary>
        [DefaultValue(253)]
        [SimpleProperty]
        public override int Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        public override JSONObject CreateEditorControl()
        {
            JSONObject EditorControl = base.CreateEditorControl();
            // The xtype is taken from GetEditorXType so the two stay the same.
            EditorControl.Put("xtype", this.GetEditorXType());
            return EditorControl;
        }

        public override string GetEditorXType()
        {
            return "kdurlpicfield";
        }

        public override JSONObject CreateFilterEditorControl()
        {
            JSONObject filterEditor = base.CreateFilterEditorControl();
            filterEditor["showEditButton"] = false;
            return filterEditor;
        }

        public override string GetCompareType()
        {
            return "1";
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject args = base.GetBindValue(arg);
            object val = this.Field.GetFieldValue(arg.RowData);
            // Null, blank strings and LocaleValues whose text is blank all become "", so the
            // client never gets null or whitespace. Any other value, such as a file id, is passed
            // through without conversion.
            if (null == val)
            {
                args[FS_VALUE] = "";
            }
            else if (val is string && ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
            {
                args[FS_VALUE] = "";
            }
            else if (val is LocaleValue && ObjectUtils.IsNullOrEmptyOrWhiteSpace(val.ToString()))
            {
                args[FS_VALUE] = "";
            }
            else
            {
                args[FS_VALUE] = val;
            }

            return args;
        }

        public override string FormatListCellValue(object value, Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, IDataRow dr)
        {
            if (null == value || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return string.Empty;
            }
            Guid guid;
            // Only values that parse as a Guid are treated as file ids. Any other value, or a
            // field without an ExDownLoadUrl, yields an empty cell.
            if (Guid.TryParse(value.ToString(), out guid))
            {
                string param = string.Empty;
                if (string.IsNullOrWhiteSpace(this.Field.ExDownLoadUrl))
                {
                    return string.Empty;
                }
                // The separator depends on whether the address already has a query: "dl" becomes
                // "dl?fileId=..." and "dl?a=1" becomes "dl?a=1&fileId=...". nail=1 is then added
                // along with the database id and user token taken from the view's context.
                if (this.Field.ExDownLoadUrl.IndexOf("?") >= 0)
                {
                    param = this.Field.ExDownLoadUrl + "&";
                }
                else
                {
                    param = this.Field.ExDownLoadUrl + "?";
                }
                param = string.Format("{0}fileId={1}&dbId={2}&nail=1&tk={3}", param, value.ToString(), view.Context.DBId, view.Context.UserToken);
                return param;
            }
            return string.Empty;
        }

        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            // The returned delegate captures view, so each list cell can be formatted later
            // through FormatListCellValue.
            return (IDataRow dr, object value) => FormatListCellValue(value, view, dr);
        }
    }
}
