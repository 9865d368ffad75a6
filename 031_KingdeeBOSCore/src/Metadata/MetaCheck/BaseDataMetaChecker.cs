/*
 * Checks business metadata that is form metadata and warns when the form's number field or name
 * field is missing or does not sit on the header entity. Check casts the metadata to FormMetadata,
 * gets the form from its BusinessInfo, then runs the number check and the name check in turn. Both
 * checks append rows to the same PropertyCheckResult, so one call can return zero, one or two
 * warnings. Other metadata kinds get an empty result. FitDomainModelIds exposes the id list built
 * in the constructor.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using KResManager = Kingdee.BOS.Resource.ResManager;
using KRSubSystem = Kingdee.BOS.Resource.SubSystemType;

namespace Kingdee.BOS.Core.Metadata.MetaCheck {
    [Serializable]
    public class BaseDataMetaChecker : IMetaCheckRule {
        /// <summary>
        /// Built once in the constructor; the getter hands out this same list, so callers that
        /// change it change the checker's list.
        /// </summary>
        List<int> _fitDomainModelIds;
        public List<int> FitDomainModelIds {
            get {
                return _fitDomainModelIds;
            }
        }
        /// <summary>
        /// 构造方法
        /// </summary>

        public BaseDataMetaChecker()
        {
            // Holds exactly one id.
            _fitDomainModelIds = new List<int> { 400 };
        }
        public PropertyCheckResult Check(AbstractBusinessMetadata meta, DomainModel domainModel, ISV isv)
        {
            PropertyCheckResult result = new PropertyCheckResult();
            // Any metadata that is not FormMetadata makes the cast yield null.
            FormMetadata formMeta = meta as FormMetadata;
            if (formMeta == null)
            {
                // A result with no rows means nothing was checked, not that the form passed.
                return result;
            }

            // Both checks below read the form's configured field keys from this object.
            Form form = formMeta.BusinessInfo.GetForm();

            CheckNumberField(formMeta.BusinessInfo, form, result);
            CheckNameField(formMeta.BusinessInfo, form, result);

            return result;
        }

        private void CheckNumberField(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // 属性标识
            string propKey = "NumberFieldKey";
            // 属性名称
            string propName = KResManager.LoadKDString("编码", "002024030022652", KRSubSystem.Core);
            // The configured key is looked up among the business info's fields; a key that
            // resolves to no field counts as not configured.
            string numberKey = form.NumberFieldKey;
            var numField = info.GetField(numberKey);
            if (numField == null)
            {
                string errMsg = KResManager.LoadKDString("基础资料，强烈建议配置编码字段", "002024030022454", KRSubSystem.Core);
                // Warnings from both checks are attached to the first element of the business
                // info, so Elements must not be empty.
                AddWarnMessage(form, info.Elements[0], propKey, propName, errMsg, checkResult);
            }
            else if (!(numField.Entity is HeadEntity))
            {
                // The field exists but belongs to another entity, such as an entry, which is not
                // accepted as the number.
                string errMsg = KResManager.LoadKDString("请选择单据头上的字段为编码", "002024030021596", KRSubSystem.Core);
                AddWarnMessage(form, info.Elements[0], propKey, propName, errMsg, checkResult);
            }
        }

        /// <summary>
        /// Follows the same steps as CheckNumberField, but for the form's name field and with its
        /// own messages.
        /// </summary>
        private void CheckNameField(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // 属性标识
            string propKey = "NameFieldKey";
            // 属性名称
            string propName = KResManager.LoadKDString("名称", "002024030011776", KRSubSystem.Core);
            string nameKey = form.NameFieldKey;
            var nameField = info.GetField(nameKey);
            if (nameField == null)
            {
                string errMsg = KResManager.LoadKDString("基础资料，建议配置名称字段", "002024030021593", KRSubSystem.Core);
                AddWarnMessage(form, info.Elements[0], propKey, propName, errMsg, checkResult);
            }
            else if (!(nameField.Entity is HeadEntity))
            {
                string errMsg = KResManager.LoadKDString("请选择单据头上的字段为名称", "002024030021594", KRSubSystem.Core);
                AddWarnMessage(form, info.Elements[0], propKey, propName, errMsg, checkResult);
            }
        }


        private void AddWarnMessage(Form form, Element el, string propKey, string propName, string errMsg, PropertyCheckResult checkResult)
        {
            // Each row records the message, the form's id and name, the element's key and name,
            // the property key and name, and a Warning severity.
            checkResult.Add(errMsg, form.Id, form.Name.ToString(), el.Key, el.Name.ToString(), propKey, propName, PropertyCheckResultRow.CheckResultType.Warning);
        }

        private void AddErrorMessage(Form form, Element el, string propKey, string propName, string errMsg, PropertyCheckResult checkResult)
        {
            checkResult.Add(errMsg, form.Id, form.Name.ToString(), el.Key, el.Name.ToString(), propKey, propName, PropertyCheckResultRow.CheckResultType.Error);
        }

    }
}
