/*
 * Defines a base data field whose element type is fixed to the cross-organisation business type.
 * Its metadata check requires the field to look up one particular list-query metadata id. Both
 * constructors end in the keyed one, which sets ElementType after the base constructor has run.
 * The ElementType override passes straight through to the base and only adds the DefaultValue and
 * SimpleProperty attributes.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 跨组织业务类型字段描述
    /// </summary>
    [Serializable]
    public class IOSBizTypeField : BaseDataField
    {
        /// <summary>
        /// 跨组织业务类型的列表查询元数据ID
        /// </summary>
        private const string IOSBizTypeLookUpId = "aeeb4027-1fc4-4c18-a4c8-63eaf0e8f3f5";

        public IOSBizTypeField()
            : this("")
        {

        }

        public IOSBizTypeField(string key)
            : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_IOSBIZTYPEFIELD;
        }

        /// <summary>
        /// 控件类型
        /// </summary>
        [System.ComponentModel.DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_IOSBIZTYPEFIELD),
               Kingdee.BOS.Orm.DataEntity.SimpleProperty()]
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

        protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string text = "LookUpObjectID";
            ElementProperty elementProperty;
            // The check runs only when a LookUpObjectID property definition is present in
            // propertys; otherwise nothing is added to checkResult.
            if (base.TryGetPropertyDefine(propertys, text, out elementProperty))
            {
                // The comparison with the fixed lookup id ignores letter case.
                bool flag = StringUtils.EqualsIgnoreCase(IOSBizTypeLookUpId, this.LookUpObjectID);
                if (!flag)
                {
                    string warnMessage = string.Format(ResManager.LoadKDString("{0}，必须指向到跨组织业务类型", "002024030024060", SubSystemType.BOS, new object[0]), elementProperty.Name.ToString());
                    // The severity is Warning, so a wrong lookup target is reported without
                    // counting as an error. The message and the row both name the property by its
                    // display name.
                    checkResult.Add(warnMessage, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), text, elementProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
                }
            }
        }
    }
}
