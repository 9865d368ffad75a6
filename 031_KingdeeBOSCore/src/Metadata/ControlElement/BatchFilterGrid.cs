/*
 * Holds the metadata for a batch filter panel. BatchFilterGridField pairs a field with its
 * appearance and keeps the two linked. BatchFilterGridAppearance is the panel element that owns a
 * list of filter entries and emits the client control. The two setters of the field class both
 * push the field into the appearance, so whichever of them is assigned last, the appearance ends
 * up pointing at the stored field. The panel's CreateControl only adds the client type and border
 * flags to the base object; it does not write the entries.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    /// <summary>
    /// 复合式单据界面动态表单的批量过滤面板的过滤域对象
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BatchFilterGridField
    {
        /// <summary>
        /// 过滤项唯一Id
        /// </summary>
        protected string id;

        /// <summary>
        /// 过滤项唯一Id
        /// </summary>
        [SimpleProperty(true)]
        public virtual string Id
        {
            get
            {
                // The id is created lazily: the first read of a null or empty id stores a new GUID
                // string, and later reads return that same value. Assigning null or an empty
                // string makes the next read generate a fresh one.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }

        /// <summary>
        /// 批量过滤项名称
        /// </summary>
        public LocaleValue Name
        {
            get
            {
                // Derived only, with no setter; it returns null while no field is assigned.
                if (Field != null)
                {
                    return Field.Name;
                }
                return null;
            }
        }

        /// <summary>
        /// 批量过滤项所属的字段
        /// </summary>
        [ComplexProperty]
        public Field Field
        {
            get { return _field; }
            set 
            { 
                _field = value;
                // If an appearance is already present, it is repointed to the new field, including
                // null when the field is cleared.
                if (FieldAppearance != null)
                {
                    FieldAppearance.Field = Field;
                }
            }
        }

        /// <summary>
        /// 批量过滤项所属的字段的外观
        /// </summary>
        [ComplexProperty]
        public FieldAppearance FieldAppearance
        {
            get { return _fieldAppearance; }
            set 
            { 
                _fieldAppearance = value;
                // When the field is still null, the incoming appearance keeps whatever field it
                // already had.
                if (_field != null && _fieldAppearance != null)
                {
                    _fieldAppearance.Field = _field;
                }
            }
        }

        private Field _field = null;

        private FieldAppearance _fieldAppearance = null;
    }

    /// <summary>
    /// 单据界面动态表单的批量过滤面板外观对象
    /// </summary>
    [Serializable]
    public class BatchFilterGridAppearance : ControlAppearance
    {
        public BatchFilterGridAppearance() : this("") {}

        /// <summary>
        /// 动态表单的批量过滤面板外观构造方法
        /// </summary>
        /// <param name="key">批量过滤面板外观对象Id</param>
        public BatchFilterGridAppearance(string key) : base(key) {
            ElementType = 1100;
            FieldList = new List<FilterGridField>();
        }

        /// <summary>
        /// 批量过滤域的集合
        /// </summary>
        [CollectionProperty]
        public List<FilterGridField> FieldList { get; set; }
        /// <summary>
        /// 批量过滤控件标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue(1100)]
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
        /// 生成批量过滤界面绑定客户端控件
        /// </summary>
        /// <returns>动态表单的批量过滤面板绑定客户端控件</returns>
        public override JSONObject CreateControl()
        {
            JSONObject control = base.CreateControl();

            control.Put("xtype", "kdbatchfilter");
            control.Put("bodyBorder", "false");
            control.Put("border", "false");
            control.Put("hideBorders", "true");

            return control;
        }
    }
}
