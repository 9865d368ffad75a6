/*
 * Builds JSON for a subtitle field in a mobile list row. CreateControl starts from the base output
 * and copies caption and key from an optional source field. It writes the label and title
 * alignment only when they differ from the default. It then rebuilds the font entry: the base font
 * key is always removed and is put back only when this element's own Font is set and its size is
 * not the default.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Mobile.Metadata.ControlElement
{
    /// <summary>
    /// 子标题元素
    /// </summary>
    [Serializable]
    public class MobileListFieldAppearance : ControlAppearance
    {
        /// <summary>
        /// 源字段
        /// </summary>
        public FieldAppearance SourceFieldAppearance { get; set; }

        /// <summary>
        /// 最大显示行数
        /// </summary>
        [SimpleProperty]
        public int MaxDisplayRow { get; set; }

        /// <summary>
        /// Reads always return false, whatever value was assigned. The setter still stores the
        /// value in the base, so only code reading through this property sees false.
        /// </summary>
        public override bool AutoHeight
        {
            get
            {
                return false;
            }
            set
            {
                base.AutoHeight = value;
            }
        }

        public MobileListFieldAppearance() : this("")
        {

        }

        public MobileListFieldAppearance(String key) : base(key)
        {
            this.ElementType = 1065;
        }

        /// <summary>
        /// 独立元素类型编码
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1065)]
        public override int ElementType
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 控制器创建
        /// </summary>
        public override JSONObject CreateControl()
        {
            JSONObject jsonObject = base.CreateControl();
            jsonObject.Put("xtype", "kdmobilelistfield");

            // With no source field, the text and sourcekey keys are simply absent from the JSON.
            if (this.SourceFieldAppearance != null)
            {
                jsonObject.Put("text", this.SourceFieldAppearance.Caption.ToString());
                jsonObject.Put("sourcekey", this.SourceFieldAppearance.Key);
            }
            if (this.TextAlign != TEXTALIGN_DEFAULT)
            {
                jsonObject.Put("labelAlign", this.TextAlign);
            }
            if (this.TitleAlign != TEXTALIGN_DEFAULT)
            {
                jsonObject.Put("titleAlign", this.TitleAlign);
            }
            // Removing the key first means a font survives only through the check further down,
            // never from the base output.
            if (jsonObject.ContainsKey("font"))
            {
                jsonObject.Remove("font");
            }

            // A value of 0 or less leaves maxDisplayRow out entirely.
            if (this.MaxDisplayRow > 0)
            {
                jsonObject.Put("maxDisplayRow", this.MaxDisplayRow);
            }
            // If GetFontSize returns 20.25, no font key is written. If it returns 14, the Font
            // string is written under font. A blank Font never reaches GetFontSize.
            if (!string.IsNullOrWhiteSpace(this.Font) && CommonFunctionUtil.GetFontSize(this.Font) != CommonConst.DEFAULTFONTSIZE)
            {
                jsonObject.Put("font",this.Font);
            }
            return jsonObject;
        }
    }
}
