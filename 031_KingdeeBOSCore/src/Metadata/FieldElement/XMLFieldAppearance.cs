/*
 * Appearance for the XML field. It sets the XML element type and gives the editor xtype
 * "xmlfield". CreateEditorControl takes the base text editor config, sets that xtype and a label
 * width of 100, and makes editable false. This holds whether or not the base config already had an
 * editable key.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class XMLFieldAppearance : TextFieldAppearance
    {
        public XMLFieldAppearance() : this("") { }
        public XMLFieldAppearance(string key)
            : base(key)
        {
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_XMLFIELD;
        }

        /// <summary>
        /// 字段元素类型
        /// </summary>
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_XMLFIELD)]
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
        /// This is the same xtype that CreateEditorControl writes, so the two stay in step.
        /// </summary>
        public override string GetEditorXType()
        {
            return "xmlfield";
        }
        public override JSONObject CreateEditorControl()
        {
            var collection = base.CreateEditorControl();
            collection.Put("xtype", "xmlfield");
            collection.Put("labelWidth", 100);
            // Either branch leaves editable false, whether or not the base config had the key.
            if (collection.ContainsKey("editable"))
            {
                collection["editable"] = false;
            }
            else
            {
                collection.Put("editable", false);
            }
            return collection;
        }
    }
}
