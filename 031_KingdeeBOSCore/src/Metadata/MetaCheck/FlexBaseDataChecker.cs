/*
 * Checks forms whose flex group fields link to stock or material base-data fields, and warns when
 * those base-data fields lack the reference property the flex value needs. Check collects every
 * RelatedFlexGroupField and resolves the base-data field each one points at. It keeps the distinct
 * base-data fields whose lookup object id matches StockLookUpId or MaterialLookUpId, in two
 * separate lists. Each list goes through its own check, which searches a field's RefProperties for
 * one specific key and entity-name pair. When no such pair is found, a warning is added on the
 * base-data field, and both checks write to one shared result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Core.Metadata.MetaCheck
{
    /// <summary>
    /// 辅助属性的检查
    /// </summary>
    [Serializable]
    public class FlexBaseDataChecker : IMetaCheckRule
    {
        #region 字段与属性
        //暂时硬编码
        private const string StockLookUpId = "6c2607c8-efed-4047-b463-a10b4f054a7a";
        /// <summary>
        /// Compared case-insensitively with BaseDataField.LookUpObjectID in GetRelatedBDFields,
        /// like StockLookUpId.
        /// </summary>
        private const string MaterialLookUpId = "624b39cf-5504-42e0-9124-7d75e64a05f1";
        /// <summary>
        /// Domain model ids 100, 400 and 500; the getter returns this same list instance.
        /// </summary>
        private List<int> _fitDomainModelIds;
        public FlexBaseDataChecker()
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
        /// 验证
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="domainModel"></param>
        /// <param name="isv"></param>
        /// <returns></returns>
        public PropertyCheckResult Check(AbstractBusinessMetadata meta, DomainModel domainModel, ISV isv)
        {
            PropertyCheckResult results = new PropertyCheckResult();
            FormMetadata formMeta = meta as FormMetadata;

            if (formMeta == null)
            {
                return results;
            }

            Form form = formMeta.BusinessInfo.GetForm();
            //辅助属性字段
            List<RelatedFlexGroupField> flexFields = GetFlexFields(formMeta.BusinessInfo);
            //关联的仓库字段
            List<BaseDataField> stockFields = GetRelatedBDFields(formMeta.BusinessInfo, flexFields, StockLookUpId);
            //关联的物料字段
            List<BaseDataField> materialFields = GetRelatedBDFields(formMeta.BusinessInfo, flexFields, MaterialLookUpId);

            CheckStockField(formMeta.BusinessInfo, form, stockFields, results);
            CheckMaterialField(formMeta.BusinessInfo, form, materialFields, results);

            return results;
        }

        /// <summary>
        /// 检查辅助属性的连接仓库的加上仓位的值作为引用属性
        /// </summary>
        /// 
        /// <param name="info"></param>
        /// <param name="form"></param>
        /// <param name="checkResult"></param>
        private void CheckStockField(BusinessInfo info, Form form, List<BaseDataField> stockFields, PropertyCheckResult checkResult)
        {
            // With no stock-linked base-data field there is nothing to check.
            if (stockFields.Count == 0)
            {
                return;
            }

            string refFieldKey = "FFlexId";
            string refEntityKey = "StockFlexItem";

            foreach (BaseDataField bdField in stockFields)
            {
              BaseDataFieldRefPropertyCollection  properties = bdField.RefProperties;
                //引用属性了仓位
                IEnumerable<BaseDataFieldRefProperty> selectedProps = properties
                    .Where(p => StringUtils.EqualsIgnoreCase(refFieldKey, p.Key) && StringUtils.EqualsIgnoreCase(refEntityKey, p.EntityName));

                // The Where query is lazy and Count enumerates it, so a stock field whose
                // RefProperties holds no matching pair gets one warning on its RefPropertyKeys
                // property.
                if (ObjectUtils.IsNullOrEmpty(selectedProps)  || selectedProps.Count() == 0)
                {
                    string warnMessage = ResManager.LoadKDString("仓库字段未加仓位值作为引用属性",
                        "002024030022840", SubSystemType.BOS, new object[0]);
                    string propKey = "RefPropertyKeys";
                    string propName = ResManager.LoadKDString("引用属性",
                        "002024030022841", SubSystemType.BOS, new object[0]);
                    AddWarnMessage(form, bdField, propKey, propName, warnMessage, checkResult);
                }
            }
        }

        /// <summary>
        /// 检查辅助属性的连接物料的加上辅助属性的值作为引用属性
        /// </summary>
        /// 
        /// <param name="info"></param>
        /// <param name="form"></param>
        /// <param name="checkResult"></param>
        private void CheckMaterialField(BusinessInfo info, Form form, List<BaseDataField> materialFields, PropertyCheckResult checkResult)
        {
            if (materialFields.Count == 0)
            {
                return;
            }

            // Same pattern as the stock check, but looking for a different key and entity pair.
            string refFieldKey = "FAuxPropertyId";
            string refEntityKey = "MaterialAuxPty";

            foreach (BaseDataField bdField in materialFields)
            {
                BaseDataFieldRefPropertyCollection properties = bdField.RefProperties;
                //引用属性了辅助属性
                IEnumerable<BaseDataFieldRefProperty> selectedProps = properties.
                    Where(p => StringUtils.EqualsIgnoreCase(refFieldKey, p.Key) && StringUtils.EqualsIgnoreCase(refEntityKey, p.EntityName));

                if (ObjectUtils.IsNullOrEmpty(selectedProps) || selectedProps.Count() == 0)
                {
                    string warnMessage = ResManager.LoadKDString("物料字段未加辅助属性作为引用属性",
                        "002024030022842", SubSystemType.BOS, new object[0]);
                    string propKey = "RefPropertyKeys";
                    string propName = ResManager.LoadKDString("引用属性",
                        "002024030022841", SubSystemType.BOS, new object[0]);
                    // The warning is keyed to the material field and reuses the same property-name
                    // resource as the stock check.
                    AddWarnMessage(form, bdField, propKey, propName, warnMessage, checkResult);
                }
            }
        }

        private List<RelatedFlexGroupField> GetFlexFields(BusinessInfo info)
        {
            // Type filter over the full field list, keeping field-list order.
            List<RelatedFlexGroupField> retFields = info.GetFieldList()
                             .Where(p => p is RelatedFlexGroupField)
                             .Select(p => p as RelatedFlexGroupField).ToList();
            return retFields;
        }

        private List<BaseDataField> GetRelatedBDFields(BusinessInfo info, List<RelatedFlexGroupField> flexFields, string lookUpId)
        {
            List<BaseDataField> retFields = new List<BaseDataField>();
            foreach (RelatedFlexGroupField field in flexFields)
            {
                // RelatedBaseDataFlexGroupField names the linked base-data field; a key that
                // resolves to nothing, or to a field of another type, gives null.
                BaseDataField bdField = info.GetField(field.RelatedBaseDataFlexGroupField) as BaseDataField;
                //去重
                if (bdField == null || retFields.Contains(bdField) || !StringUtils.EqualsIgnoreCase(lookUpId, bdField.LookUpObjectID))
                {
                    continue;
                }
                retFields.Add(bdField);
            }

            return retFields;
        }



        /// <summary>
        /// Adds a Warning row with the form's id and name, the element's key and name, and the
        /// property key and name.
        /// </summary>
        private void AddWarnMessage(Form form, Element el, string propKey, string propName, string errMsg, PropertyCheckResult checkResult)
        {
            checkResult.Add(errMsg, form.Id, form.Name.ToString(),
                                 el.Key, el.Name.ToString(), //控件
                                 propKey, propName, PropertyCheckResultRow.CheckResultType.Warning);
        }
    }
}
