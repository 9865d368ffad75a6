/*
 * Describes the look of the edit-plus-base-data field. It reports element type 1215, the same
 * number EditBaseDataField uses. It builds on the base appearance's editor JSON and sets its xtype
 * to "kdbosf7editfield", so the client creates that editor instead.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 编辑+基础资料组合控件
    /// </summary>
    [Serializable]
    public class EditBaseDataFieldAppearance : BaseDataFieldAppearance
    {
        #region 构造函数
        public EditBaseDataFieldAppearance() : this("") { }
        public EditBaseDataFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 1215;
        }
        #endregion

        #region 属性

        [SimpleProperty]
        [DefaultValue(1215)]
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
        
        #endregion

        #region 方法

        public override JSONObject CreateEditorControl()
        {
            // 设置编辑器控件类型
            JSONObject jsonObject = base.CreateEditorControl();

            // Called after base.CreateEditorControl, so every other base editor setting is kept
            // and only xtype is set here.
            jsonObject.Put("xtype", "kdbosf7editfield");
            return jsonObject;
        }

        #endregion
    }
}
