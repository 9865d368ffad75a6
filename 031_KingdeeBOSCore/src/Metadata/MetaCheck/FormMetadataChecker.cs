/*
 * Validates the properties of a form's elements and layout appearances against the element types
 * in the domain model, merging per-element results into one. Check returns early unless the
 * metadata's model type id is in the fit list and the metadata is a FormMetadata. It then checks
 * business elements with their business properties, skipping fields that belong to link entities.
 * Next it checks every appearance of every layout with its appearance properties. Both passes go
 * through CheckElementPropertys, which hands the actual checking to the element itself along with
 * the current thread's culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using System.Threading;

namespace Kingdee.BOS.Core.Metadata.MetaCheck
{
    /// <summary>
    /// 用于表单的规则检查，适用于所有的表单类型，如查询列表、单据等
    /// </summary>
    [Serializable]
    public class FormMetadataChecker : IMetaCheckRule
    {
        #region 字段与属性
        /// <summary>
        /// Domain model ids 100, 400 and 500, also used by Check itself as a gate on the metadata's
        /// ModelTypeId.
        /// </summary>
        private List<int> _fitDomainModelIds;

        /// <summary>
        /// 支持的领域模型
        /// </summary>
        public List<int> FitDomainModelIds
        {
            get { return _fitDomainModelIds; }
        }

        public FormMetadataChecker()
        {
            _fitDomainModelIds = new List<int>() { 100, 400, 500 };
        }
        #endregion
        public PropertyCheckResult Check(AbstractBusinessMetadata meta, DomainModel domainModel, ISV isv)
        {
            PropertyCheckResult results = new PropertyCheckResult();

            FormMetadata formMeta = meta as FormMetadata;
            // ModelTypeId is read before the FormMetadata test, so meta must not be null; a form
            // from a model outside the list returns an empty result.
            if (!_fitDomainModelIds.Contains((int)meta.ModelTypeId))
            {
                return results;
            }
            
            if (formMeta == null)
            {
                return results;
            }

            PropertyCheckResult requestResult = null;
            BusinessInfo info = formMeta.BusinessInfo;

            //字段的验证
            foreach (Element el in info.Elements)
            {
                if (el is Field)
                {
                    // The link-entity list is fetched again for each field; a field whose
                    // EntityKey equals a link entity key, ignoring case, is skipped.
                    List<Kingdee.BOS.Core.Metadata.EntityElement.LinkEntity> linkEntities
                        = info.GetForm().LinkSet.LinkEntitys;

                    if (linkEntities.Any(t => StringUtils.EqualsIgnoreCase(t.Key, (el as Field).EntityKey)))
                    {
                        continue;
                    }
                }

                //检查字段
                requestResult = CheckElementPropertys(formMeta, domainModel, el, 2, isv);
                // Marge folds each element's result into the accumulated results.
                results.Marge(requestResult);
            }

            //可视化布局的验证
            foreach (LayoutInfo layoutInfo in formMeta.LayoutInfos)
            {
                foreach (Appearance apr in layoutInfo.Appearances)
                {
                    //检查控件
                    requestResult = CheckElementPropertys(formMeta, domainModel, apr, 1, isv);
                    results.Marge(requestResult);
                }
            }

            return results;
        }

        private PropertyCheckResult CheckElementPropertys(FormMetadata meta, DomainModel domainModel, AbstractElement el, int bindingflags, ISV isv)
        {
            ElementType elementType = null;
            List<ElementProperty> eleProps = new List<ElementProperty>();
            elementType = domainModel.GetElementType(el.ElementType);
            // An element type missing from the domain model produces a single Error row naming the
            // element key and its element type, and no property checks run for that element.
            if (elementType == null)
            {
                PropertyCheckResult mRet = new PropertyCheckResult();
                PropertyCheckResultRow row = new PropertyCheckResultRow(
                                    PropertyCheckResultRow.CheckResultType.Error,
                                    string.Format(ResManager.LoadKDString("在当前领域模型元素库中，未找到字段{0}对应的元素{1}", "002057030009133",SubSystemType.BOS,new object[0])
                                                , el.Key, el.ElementType)
                                    );

                mRet.Add(row);

                return mRet;
            }

            // Only the value 1 selects appearance properties; 2 or any other value falls through
            // to business properties.
            if (bindingflags == 1) // 控件
            {
                eleProps = elementType.GetAppearancePropertys();
            }
            else // 字段等 默认
            {
                eleProps = elementType.GetBusinessPropertys();
            }

            // The element checks itself against the chosen property list, given the LCID of the
            // current thread's culture.
            return el.Check(meta, Thread.CurrentThread.CurrentCulture.LCID, eleProps, isv);
        }
    }
}
