/*
 * Data-entity element describing one conversion path from a source form id to a target form id. It
 * also holds two table names and two child collections: the conversion rules and the per-field
 * options. Rules is created in each constructor and has no setter. FieldOptions starts as an empty
 * Collection through its field initializer and can be replaced.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    [Serializable, DataEntityType]
    public class ConvertPathElement : Element
    {
        private string _sourceFormId;

        private string _targetFormId;

        private Collection<ConvertRuleElement> _rules;

        [SimpleProperty]
        public string SourceFormId
        {
            get
            {
                return _sourceFormId;
            }

            set
            {
                _sourceFormId = value;
            }
        }

        [SimpleProperty]
        public string TargetFormId
        {
            get
            {
                return _targetFormId;
            }
            set
            {
                _targetFormId = value;
            }
        }

        /// <summary>
        /// 目标源单表名
        /// </summary>
        [SimpleProperty]
        public string TargetLogFromTable { get; set; }

        /// <summary>
        /// 源单目标单关联表名
        /// </summary>
        [SimpleProperty]
        public string SourceLogToTable { get; set; }

        /// <summary>
        /// 转换业务规则集合
        /// </summary>
        [CollectionProperty]
        public Collection<ConvertRuleElement> Rules => _rules;

        /// <summary>
        /// 字段转换选项集合
        /// </summary>
        [CollectionProperty]
        public Collection<FieldOptionElement> FieldOptions
        {
            get
            {
                // Returns whatever was last assigned, so assigning null makes this null.
                return this._fieldOptions;
            }
            set
            {
                this._fieldOptions = value;
            }
        }

        private Collection<FieldOptionElement> _fieldOptions = new Collection<FieldOptionElement>();

        /// <summary>
        /// Rules is a DataEntityCollection built with this element passed in, whereas FieldOptions
        /// is a plain Collection. The key constructor forwards the key to Element first.
        /// </summary>
        public ConvertPathElement() =>
            this._rules = new Kingdee.BOS.Orm.DataEntity.DataEntityCollection<ConvertRuleElement>((object)this);

        public ConvertPathElement(string key) : base(key) =>
            this._rules = new Kingdee.BOS.Orm.DataEntity.DataEntityCollection<ConvertRuleElement>((object)this);
    }
}
