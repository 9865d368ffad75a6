/*
 * Describes how a progress field is edited and bound. It builds on the decimal appearance with
 * right-aligned text and sets the editor type to kdprogresstext. A null value is bound as 0, so
 * the control always receives a number.
 */
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using System;
    using System.ComponentModel;
    using Kingdee.BOS;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Core.Const;
    using Kingdee.BOS.Core.DependencyRules;

    [Serializable]
    public class ProgressTextFieldAppearance : DecimalFieldAppearance
    {
        public ProgressTextFieldAppearance()
            : this("")
        {
        }
        public ProgressTextFieldAppearance(string key)
            : base(key)
        {
            this.DefaultTextAlign = TEXTALIGN_RIGHT;
            this.ElementType = 1062;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(1062)]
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
        /// 元素控属性
        /// </summary>
        public new ProgressTextField Field
        {
            get
            {
                // Casts the base field, so any field that is not a ProgressTextField makes this
                // getter throw InvalidCastException.
                return (ProgressTextField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }

        public override string GetEditorXType()
        {
            // This name differs from the kdprogresstext type that CreateEditorControl writes into
            // the control.
            return "kdprogresstextfield";
        }

        public override JSONObject CreateEditorControl()
        {
            JSONObject ctlRet = base.CreateEditorControl();
            // Overwrites whatever type the decimal appearance chose.
            ctlRet.Put("xtype", "kdprogresstext");
            return ctlRet;
        }

        #region public methods
        /// <summary>
        /// 获取编辑器绑定值
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject ctlRet = base.GetBindValue(arg);
            // Reads the value through the typed Field, so the cast above applies here too.
            object value = Field.GetFieldValue(arg.RowData);
            if (value != null)
            {
                ctlRet[FS_VALUE] = value;
            }
            else
            {
                // A missing value is bound as 0 rather than an empty string, so the editor
                // receives a number.
                ctlRet[FS_VALUE] = 0;
            }
            return ctlRet;
        }
        #endregion
    }
}
