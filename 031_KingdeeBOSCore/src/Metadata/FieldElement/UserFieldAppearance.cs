/*
 * Renders a user field in the client as a plain text box. It narrows Field to UserField and forces
 * the editor xtype to textfield. It marks the filter editor as text and binds the referenced
 * user's name rather than the stored object. Locked always reads as -1.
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
    /// 用户字段外观属性
    /// </summary>
    [Serializable]
    public class UserFieldAppearance : BaseDataFieldAppearance
    {
        /// <summary>
        /// 对应的字段
        /// </summary>
        public new UserField Field
        {
            get
            {
                // Throws InvalidCastException if the base holds a field of another type; null
                // passes through.
                return (UserField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public UserFieldAppearance()
            : this(string.Empty)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key"></param>
        public UserFieldAppearance(string key) : base(key) { this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_USERFIELD; }

        /// <summary>
        /// 控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_USERFIELD)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// Must stay equal to the xtype written by CreateEditorControl.
        /// </summary>
        public override string GetEditorXType()
        {
            return "textfield";
        }
		/// <summary>
        /// 创建编辑控件
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateEditorControl()
        {
            var jsonObject = base.CreateEditorControl();
            jsonObject.Put("xtype", "textfield");
            return jsonObject;
        }

        /// <summary>
        /// 创建过滤字段编辑控件
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateFilterEditorControl()
        {
            // Reuses the virtual editor builder, so subclasses that change the editor get that
            // change here too, then adds istext.
            var jo = this.CreateEditorControl();
            jo.Put("istext", true);
            return jo;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject json = base.GetBindValue(arg);
            // The field value is the referenced user's row, and its name property is what gets
            // displayed. Null or a value that is not a DynamicObject sends an empty string.
            DynamicObject dynamicObject = this.Field.GetFieldValue(arg.RowData) as DynamicObject;
            if (dynamicObject != null)
            {
                object value = string.Empty;
                value = dynamicObject[this.Field.NameProperty.PropertyName];
                json[FS_VALUE] = value;
            }
            else
            {
                json[FS_VALUE] = "";
            }

            return json;
        }    
        
        /// <summary>
        /// 禁用
        /// </summary>
        public override int Locked
        {
            // The getter ignores what was set, though assignments still reach base.Locked.
            get { return -1; }
            set { base.Locked = value; }
        }
        
    }
}
