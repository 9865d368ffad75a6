/*
 * Supplies the editor settings for the scan field. The constructor sets the scan element type and
 * turns on the edit button. Both editor methods report the client control type kdscantextext in
 * place of the text field's.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 扫描控件字段外观属性
    /// </summary>
    [Serializable]
    public class ScanFieldAppearance : TextFieldAppearance
    {

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ScanFieldAppearance()
            : this(string.Empty)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">关键字：字段标识</param>
        public ScanFieldAppearance(string key) : base(key) { this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SCANFIELD; this.ShowEditButton = true; }

        /// <summary>
        /// 控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SCANFIELD)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        public override JSONObject CreateEditorControl()
        {
            // The base builds the full text-editor JSON first. Only its xtype entry is
            // overwritten, so all other settings are kept.
            var jsonObject = base.CreateEditorControl();
            jsonObject.Put("xtype", "kdscantextext");
            return jsonObject;
        }
        /// <summary>
        /// Returns the same string that CreateEditorControl writes, so the two must be changed
        /// together.
        /// </summary>
        public override string GetEditorXType()
        {
            return "kdscantextext";
        }

    }
}
