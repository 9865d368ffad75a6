/*
 * Describes how a colour field is shown on a form and turns those settings into the client editor
 * description. The constructor turns on the swatch border and the three panel buttons.
 * CreateEditorControl copies the settings onto the JSON built by the base appearance under the
 * client xtype kdpopupcolor. GetBindValue sends the bound field's current value to the client as
 * trimmed text.
 */
using System;
using System.ComponentModel;

using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 颜色标签外观
    /// </summary>
    [Serializable]
    public class ColorFieldAppearance : FieldAppearance
    {
        public ColorFieldAppearance()
            : this("")
        {
        }

        public ColorFieldAppearance(string key)
            : base(key)
        {
            // These assignments give a new instance the same values that the DefaultValue
            // attributes on ElementType and the four flags declare.
            this.ElementType = 82;
            this.ShowBorder = true;
            this.ShowDefalutButton = true;
            this.ShowMoreColorButton = true;
            this.ShowNoColorButton = true;
        }

        [DefaultValue(82)]
        [SimpleProperty]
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
        /// 颜色面板按钮显示风格
        /// </summary>
        [SimpleProperty]
        public int ColorStyle { get; set; }

        /// <summary>
        /// 默认颜色
        /// </summary>
        [SimpleProperty]
        public string DefaultColor { get; set; }

        /// <summary>
        /// 色片直接的距离
        /// </summary>
        [SimpleProperty]
        public string ChipMargin { get; set; }

        /// <summary>
        /// 颜色面板展示个数
        /// </summary>
        [SimpleProperty]
        public int ColumnCout { get; set; }

        /// <summary>
        /// 是否显示“更多颜色...”按钮
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool ShowMoreColorButton { get; set; }

        /// <summary>
        /// 是否显示“无”按钮
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool ShowNoColorButton { get; set; }

        /// <summary>
        /// 是否显示“默认颜色”按钮
        /// </summary>
        [SimpleProperty]
        [DefaultValue(true)]
        public bool ShowDefalutButton { get; set; }

        /// <summary>
        /// (色片大小，宽高)
        /// </summary>
        [SimpleProperty]
        public int ChipSize { get; set; }

        /// <summary>
        /// 是否显示色片边框(黑色)
        /// </summary>
        [DefaultValue(true)]
        [SimpleProperty]
        public bool ShowBorder { get; set; }

        /// <summary>
        /// 创建控件属性
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            // Field is cast to ColorField only to read IsCanEdit for the editable flag. Every
            // other key comes from this appearance. The xtype written here replaces whatever the
            // base control set, and it matches GetEditorXType.
            ColorField field = this.Field as ColorField;
            JSONObject EditorControl = base.CreateEditorControl();
            EditorControl.Put("xtype", "kdpopupcolor");
            EditorControl.Put("showdefaultbutton", this.ShowDefalutButton);
            EditorControl.Put("showmorecolorbutton", this.ShowMoreColorButton);
            EditorControl.Put("shownocolorbutton", this.ShowNoColorButton);
            EditorControl.Put("defaultcolor", this.DefaultColor);
            EditorControl.Put("chipsize", this.ChipSize);
            EditorControl.Put("chipmargin", this.ChipMargin);
            EditorControl.Put("showborder", this.ShowBorder);
            EditorControl.Put("editable", field.IsCanEdit);
            return EditorControl;
        }

        public override string GetEditorXType()
        {
            return "kdpopupcolor";
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            // The base bind value is extended with the field's value read from the bound row,
            // converted with ToString and trimmed. For example, " #FF0000 " is sent as "#FF0000",
            // and null is sent as an empty string, so the client always receives text.
            JSONObject args = base.GetBindValue(arg);
            object val = this.Field.GetFieldValue(arg.RowData);
            if (val != null)
            {
                args[FS_VALUE] = val.ToString().Trim();
            }
            else
            {
                args[FS_VALUE] = "";
            }

            return args;
        }
    }
}
