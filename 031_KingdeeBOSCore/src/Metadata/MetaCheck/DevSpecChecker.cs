/*
 * Defines a development-specification rule for form metadata in domain models 100, 400 and 500.
 * Check builds a prefix from the ISV's DevCode plus an underscore and returns an empty result for
 * non-form metadata. For forms, it walks each field of the business info and each property of the
 * element type that the domain model reports for that field. Two static helpers classify names:
 * one recognizes built-in system field keys, the other the property names the development
 * specification covers.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.MetaCheck
{
    /// <summary>
    /// 开发规范验证器
    /// </summary>
    /// <remarks>
    /// 验证单据配置是否符合单据开发规范的，协作开发等
    /// </remarks>
    [Serializable]
    public class DevSpecChecker : IMetaCheckRule
    {
        #region 字段与属性
        /// <summary>
        /// Domain model ids 100, 400 and 500; the getter returns this same list instance.
        /// </summary>
        private List<int> _fitDomainModelIds;
        public DevSpecChecker()
        {
            _fitDomainModelIds = new List<int>() { 100, 400, 500 };
        }
        /// <summary>
        /// 支持的领域模型
        /// </summary>
        public List<int> FitDomainModelIds
        {
            get { return _fitDomainModelIds; }
        }

        #endregion

        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="domainModel"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        public PropertyCheckResult Check(AbstractBusinessMetadata meta, DomainModel domainModel, ISV isv)
        {
            PropertyCheckResult results = new PropertyCheckResult();
            // The prefix is DevCode followed by an underscore; for example, a DevCode of "ABC"
            // gives "ABC_".
            string devCodePrefix = isv.DevCode + "_";

            FormMetadata formMeta = meta as FormMetadata;

            if (formMeta == null)
            {
                return results;
            }

            Form form = formMeta.BusinessInfo.GetForm();

            foreach (Field field in formMeta.BusinessInfo.GetFieldList())
            {
                // The element type is looked up in the domain model by the field's ElementType.
                ElementType elementType = domainModel.GetElementType(field.ElementType);

                foreach (ElementProperty elementProperty in elementType.ElementPropertys)
                {
                }
            }

            return results;
        }

        #region 检查跳过的属性
        /// <summary>
        /// 这些属性属于内置的，内置的字段，内置的实体，这些属性内置时已经定义好了的
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static bool IsInternalProperty(string key)
        {
            // Matching is case-insensitive through ToLowerInvariant, so "FBillNo" and "fbillno"
            // both return true, and any other key returns false; key must not be null, since
            // ToLowerInvariant is called on it.
            switch (key.ToLowerInvariant())
            {
                //字段的系统属性
                case "fdocumentstatus":
                case "fbillno":
                case "fid":
                case "fbilltypeid":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 是否属于开发规范描述的属性
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private static bool IsDevSpecProperty(string propertyName)
        {
            // Unlike IsInternalProperty, this match is case-sensitive: "tablename" returns false
            // while "TableName" returns true.
            switch (propertyName)
            {
                case "TableName":
                case "FieldName":
                case "FPropertyName":
                case "FKey":
                    return true;
                default:
                    return false;
            }
        }
        #endregion
    }
}
