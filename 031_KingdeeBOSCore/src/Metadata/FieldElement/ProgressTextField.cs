/*
 * Defines a decimal field for progress values. It changes only the element type, 1062, and the
 * field type, 106, each set in the constructor and declared as its property's default, and
 * inherits everything else from DecimalField.
 */
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using System;
    using System.ComponentModel;
    using Kingdee.BOS;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Core.DependencyRules;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Enums;

    [Serializable]
    public class ProgressTextField : DecimalField
    {
        public ProgressTextField()
            : this("")
        {
        }

        public ProgressTextField(string key)
            : base(key)
        {
            // The element type is set here; the FieldType value set below matches the one its
            // DefaultValue attribute declares.
            this.ElementType = 1062;
            this.FieldType = 106;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1062)]
        public override int ElementType
        {
            // Both property overrides only pass through to the base; they exist to attach the
            // SimpleProperty and DefaultValue attributes.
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
        /// 字段类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(106)]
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
    }
}
