/*
 * Defines the built-in conversion policy: the source and target entries and sub-entries it maps
 * between, and its list of field maps. It names its runtime policy class by an assembly-qualified
 * type name and reports the order number 3.
 */
using System;
using System.Collections.ObjectModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 内置默认转换策略元数据定义
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class DefaultConvertPolicyElement : ConvertPolicyElement
    {
        /// <summary>
        /// Starts empty, so a new policy has a usable FieldMaps list; the setter can replace the
        /// list, including with null.
        /// </summary>
        private Collection<FieldMapElement> _fieldMaps = new Collection<FieldMapElement>();

        public DefaultConvertPolicyElement()
            : base()
        {

        }

        public DefaultConvertPolicyElement(string key)
            : base(key)
        {

        }

        /// <summary>
        /// Passes the owning rule to the base constructor; the other two constructors take a key or
        /// nothing.
        /// </summary>
        public DefaultConvertPolicyElement(ConvertRuleElement rule)
            : base(rule)
        {

        }

        /// <summary>
        /// 源单据体标识
        /// </summary>
        [SimpleProperty]
        public string SourceEntryKey
        {
            get;
            set;
        }

        /// <summary>
        /// 源单据分录子集标识
        /// </summary>
        [SimpleProperty]
        public string SourceSubEntryKey
        {
            get;
            set;
        }

        /// <summary>
        /// 目标单据分录标识
        /// </summary>
        [SimpleProperty]
        public string TargetEntryKey
        {
            get;
            set;
        }

        /// <summary>
        /// 目标单据分录子集标识
        /// </summary>
        [SimpleProperty]
        public string TargetSubEntryKey
        {
            get;
            set;
        }

        /// <summary>
        /// 字段映射集合
        /// </summary>
        [CollectionProperty]
        public Collection<FieldMapElement> FieldMaps
        {
            get { return _fieldMaps; }
            set { _fieldMaps = value; }
        }

        public override string ConvertPolicyTypeName
        {
            // The type name comes before the comma and the assembly name after it, which is the
            // form used to load a type by name. Renaming or moving that class breaks this string.
            get { return "Kingdee.BOS.App.Core.Convertible.DefaultConvertPolicy,Kingdee.BOS.App.Core"; }
        }

        public override int OrderNo
        {
            get
            {
                // The same constant 3 for every instance; where this places the policy depends on
                // how callers sort by OrderNo.
                return 3;
            }
        }
    }
}
