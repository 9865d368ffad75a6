/*
 * Describes how a lot field is edited and shown on the client, picking a plain text box or the
 * inherited lookup editor from the field's InputModel. CreateEditorControl, GetEditorXType,
 * GetBindValue and GetListCellValueHandle each switch on InputModel: OnlyText and TextAndSelect
 * take the text path, while OnlySelect and any unlisted value fall back to the base-data
 * behaviour. The text path reads the row's value through the field's TextDynamicProperty instead
 * of a referenced record.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 批号字段界面展现
    /// </summary>
    [Serializable]
    public class LotFieldAppearance : BaseDataFieldAppearance
    {
        public LotFieldAppearance() : base()
        {
        }

        public LotFieldAppearance(string key) : base(key)
        {
        }

        /// <summary>
        /// 获取或设置元数据对象
        /// </summary>
        public new LotField Field
        {
            get
            {
                // The cast throws InvalidCastException if the appearance holds a field that is not
                // a LotField.
                return (LotField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }

        /// <summary>
        /// 控件初始化数据
        /// </summary>
        public override JSONObject CreateEditorControl()
        {
            JSONObject editorControl = null;
            // OnlyText gives a bare text editor, TextAndSelect gives the same editor plus an edit
            // button, and anything else gives the inherited lookup editor.
            switch (Field.InputModel)
            {
                case LotField.Enum_InputModel.OnlyText:
                    editorControl = CreateEditorOnlyText();
                    break;

                case LotField.Enum_InputModel.TextAndSelect:
                    editorControl = CreateEditorTextAndSelect();
                    break;

                case LotField.Enum_InputModel.OnlySelect:
                default:
                    editorControl = base.CreateEditorControl();
                    break;
            }

            return editorControl;
        }

        /// <summary>
        /// Kept in step with CreateEditorControl: both text modes report textfield, which is the
        /// xtype CreateEditorOnlyText writes.
        /// </summary>
        public override string GetEditorXType()
        {
            switch (Field.InputModel)
            {
                case LotField.Enum_InputModel.TextAndSelect:
                case LotField.Enum_InputModel.OnlyText:
                    return "textfield";

                case LotField.Enum_InputModel.OnlySelect:
                default:
                    return "bosf7field";
            }
        }

        public override JSONObject CreateFilterEditorControl()
        {
            // Filtering always uses the plain text editor, whatever InputModel is.
            return CreateEditorOnlyText();
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject value = null;
            switch (Field.InputModel)
            {
                case LotField.Enum_InputModel.TextAndSelect:
                case LotField.Enum_InputModel.OnlyText:
                    value = GetBindValueForOnlyText(arg.View, arg.RowIndex);
                    break;

                case LotField.Enum_InputModel.OnlySelect:
                default:
                    value = base.GetBindValue(arg);
                    break;
            }

            return value;
        }

        private JSONObject CreateEditorTextAndSelect()
        {
            var editor = CreateEditorOnlyText();
            editor.Put("showEditButton", true);
            return editor;
        }

        private JSONObject CreateEditorOnlyText()
        {
            JSONObject editor = new JSONObject();
            editor.Put("xtype", "textfield");
            if (Field != null)
            {
                // Update events are requested when FireUpdateEvent is 1 or at least one update
                // action is not forbidden; a null UpdateActions list counts as none.
                bool flag = (Field.UpdateActions != null) && (Field.UpdateActions.Any(f => !f.IsForbidden));
                if (Field.FireUpdateEvent == 1 || flag)
                {
                    editor.Put("fireUpdate", 1);
                }
            }

            editor.Put("editable", true);
            SetMaxMinEditLenth(editor);
            return editor;
        }

        /// <summary>
        /// 设置编辑控件最大输入长度，最小输入长度
        /// </summary>
        /// <param name="editor"></param>
        private void SetMaxMinEditLenth(JSONObject editor)
        {
            // maxLength comes from the field's Editlen.
            editor.Put("maxLength", this.Field.Editlen);
            editor.Put("minLength", 0); // 该长度是必录情况下，字符的最少输入数量，这里不应该传入，避免干扰最大长度逻辑
        }

        private JSONObject GetBindValueForOnlyText(IDynamicFormView view, int row)
        {
            JSONObject value = new JSONObject();
            // A missing row for the field's entity at this index binds an empty string.
            var rowEntity = view.Model.GetEntityDataObject(Field.Entity, row);
            if (rowEntity == null)
            {
                value[FS_VALUE] = Metadata.Constants.EmptyString;
                return value;
            }
            object o = Field.TextDynamicProperty.GetValueFast(rowEntity);
            // Null or whitespace-only text binds as the empty string, so "  " shows empty; any
            // other value is passed through unchanged.
            if (o == null || string.IsNullOrWhiteSpace(o.ToString()))
            {
                value[FS_VALUE] = Metadata.Constants.EmptyString;
            }
            else
            {
                value[FS_VALUE] = o;
            }
            return value;
        }

        internal override Func<DynamicObject, object> GetListCellValueHandle(DynamicObjectType dt, String key)
        {
            Func<DynamicObject, object> func = null;
            switch (Field.InputModel)
            {
                case LotField.Enum_InputModel.TextAndSelect:
                case LotField.Enum_InputModel.OnlyText:
                    DynamicProperty p = null;
                    // List cells read the companion property named Key plus _Text when the list
                    // type has one, e.g. key FLot looks for FLot_Text; without it the base handler
                    // is used.
                    if (dt.Properties.TryGetValue(this.Key + "_Text", out p))
                    {
                        if (func == null)
                        {
                            // The lambda captures p, so each row reads the text property without
                            // another lookup.
                            func = o => p.GetValueFast(o);
                        }
                    }
                    else
                    {
                        return base.GetListCellValueHandle(dt, key);
                    }

                    break;
                case LotField.Enum_InputModel.OnlySelect:
                default:
                    return base.GetListCellValueHandle(dt, key);
            }

            return func;
        }
    }
}
