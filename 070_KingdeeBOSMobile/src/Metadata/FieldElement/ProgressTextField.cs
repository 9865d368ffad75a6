/*
 * Declares a decimal field for progress display that differs from DecimalField only in its element
 * and field type numbers. Both are set in the constructor and re-declared with SimpleProperty and
 * DefaultValue attributes whose defaults equal the constructor's values.
 */
using System;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 进度条字段编辑控件
    /// 自定义的扩展字段，需指明ElementType和FieldType，根据fieldview.js定义，目前不用配FieldType，加了FieldType因为改序列化好麻烦就不改了
    /// </summary>
    [Serializable]
    public class ProgressTextField : DecimalField
    {
        /// <summary>
        /// An empty key gives the same type numbers as a keyed instance.
        /// </summary>
        public ProgressTextField() :
            this("")
        {
        }

        public ProgressTextField(string key) :
            base(key)
        {
            // ElementType 1062 matches its own DefaultValue and ProgressTextFieldAppearance's
            // element type.
            this.ElementType = 1062;
            // The constructor sets FieldType to 106, matching the DefaultValue below, so a new
            // instance matches the declared default.
            this.FieldType = 106;
        }

        #region Properties

        /// <summary>
        /// 内部控件锁类型
        /// </summary>
        [SimpleProperty, System.ComponentModel.DefaultValue(1062)]
        public override int ElementType
        {
            // The overrides only add attributes; the values are stored in DecimalField's base
            // properties.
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
        /// 字段类型，进度必须要设为106
        /// </summary>
        [SimpleProperty, System.ComponentModel.DefaultValue(106)]
        public override int FieldType
        {
            get
            {
                return base.FieldType;
            }
            set
            {
                base.FieldType = value;
            }
        }
        #endregion
    }
}
