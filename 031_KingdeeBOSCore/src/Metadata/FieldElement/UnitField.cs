/*
 * Defines a base-data field for units, with element type 46 and settings for a unit-type key and
 * for not refreshing related fields. Its metadata check runs the base checks, then adds warnings
 * to the same result. One warning is added when LookUpObjectID differs from a fixed id. Another is
 * added when ControlFieldKey does not name a field of the form.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class UnitField : BaseDataField
    {
        /// <summary>
        /// Compared case-insensitively with LookUpObjectID; a mismatch only produces a warning.
        /// </summary>
        private const string UnitLookUpId = "e6213815-6b93-4cff-83bf-f26f807b7f4d";

        public UnitField()
            : this("")
        {
        }

        public UnitField(string key)
            : base(key)
        {
            // Subclasses such as BaseUnitField replace this value after the call returns.
            this.ElementType = 46;
        }

        [SimpleProperty]
        [System.ComponentModel.DefaultValue(46)]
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
        /// 该指定属性可对应单位类型的关联字段Key
        /// </summary>
        [SimpleProperty]
        public string UnitTypeKey
        {
            get;
            set;
        }

        /// <summary>
        /// 不刷新关联字段
        /// </summary>
        [SimpleProperty(false)]
        public bool NotRefreshRelated
        {
            get;
            set;
        }

        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            PropertyCheckResult result = base.Check(metadata, currentLocaleId, propertys, isv);

            // Runs after the base check, so its warnings are appended to the rows the base
            // produced.
            CheckControlField(metadata, propertys, result);

            return result;
        }
        
        protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string lookupObjectID = "LookUpObjectID";
            ElementProperty elementProperty = null;
            // Skips the check when the supplied property definitions lack LookUpObjectID.
            if (!this.TryGetPropertyDefine(propertys, lookupObjectID, out elementProperty)) return;
            if (!StringUtils.EqualsIgnoreCase(UnitLookUpId, this.LookUpObjectID))
            {
                string error = string.Format(ResManager.LoadKDString("{0}，必须指向到组织机构", "002024030022836", SubSystemType.BOS), elementProperty.Name.ToString());
                checkResult.Add(error, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), lookupObjectID, elementProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        private void CheckControlField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string controlFieldKey = "ControlFieldKey";
            ElementProperty elementProperty = null;
            // Returns early when the property definitions lack ControlFieldKey; the literal equals
            // the controlFieldKey local used in the result row.
            if (!TryGetPropertyDefine(propertys, "ControlFieldKey", out elementProperty))
            {
                return;
            }
            var formMetadata = metadata as FormMetadata;
            // Only form metadata carries BusinessInfo here, so other metadata types skip this
            // check.
            if (formMetadata == null)
            {
                return;
            }
            var field = formMetadata.BusinessInfo.GetField(this.ControlFieldKey);
            // A key that names no field of the form yields a warning suggesting the property be
            // set.
            if (field == null)
            {
                string error = string.Format(ResManager.LoadKDString("建议设置{0}", "002024030022806", SubSystemType.BOS), elementProperty.Name.ToString());
                checkResult.Add(error, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), controlFieldKey, elementProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
    }
}
