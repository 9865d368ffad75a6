/*
 * Checks a form's permission settings and its data-rule form setting, adding warnings to a fresh
 * result. Check returns an empty result for metadata that is not a FormMetadata. Otherwise it runs
 * the permission-object check and then the data-rule check against the form. Both attach their
 * warnings to the first element of the business info rather than to a field.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.MetaCheck
{
    /// <summary>
    /// 表单的权限配置检查器
    /// </summary>
    [Serializable]
    public class BillRightChecker : IMetaCheckRule
    {
        #region 字段与属性
        /// <summary>
        /// Applies to domain model ids 100 and 400; the getter hands out this same list instance.
        /// </summary>
        private List<int> _fitDomainModelIds;
        public BillRightChecker()
        {
            _fitDomainModelIds = new List<int>() { 100, 400 };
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

            //检查权限对象
            CheckPermissionObject(formMeta.BusinessInfo, form ,results);

            //检查数据规则
            CheckDataRuleObject(formMeta.BusinessInfo, form, results);

            return results;
        }



        private void CheckPermissionObject(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // Warns only when permission control is on (any nonzero value) and no permission
            // object id is set; a form with control off is never flagged, whatever its permission
            // object id.
            if (form.SupportPermissionControl != 0
                && String.IsNullOrWhiteSpace(form.PermissionObjectId))
            {
                string message = ResManager.LoadKDString("设置了受权限控制，请关联权限对象，否则无法进行授权，任何用户都无权操作",
                    "002024030022648", SubSystemType.BOS, new object[0]);
                string propKey = "PermissionObjectId";
                string propName = ResManager.LoadKDString("权限对象", "002024030022649", SubSystemType.BOS, new object[0]);
                AddWarnMessage(form, info.Elements[0], propKey, propName, message, checkResult);
            }
        }

        private void CheckDataRuleObject(BusinessInfo info, Form form, PropertyCheckResult checkResult)
        {
            // Null, empty or whitespace counts as unconfigured; the message asks the designer to
            // keep the default value rather than clear it.
            if (String.IsNullOrWhiteSpace(form.DataRuleObject))
            {
                string message = ResManager.LoadKDString("请配置数据规则表单，如果不了解如何配置，请保持默认值，而不是清空",
                    "002024030022650", SubSystemType.BOS, new object[0]);
                string propKey = "DataRuleObject";
                string propName = ResManager.LoadKDString("数据规则表单", "002024030022651", SubSystemType.BOS, new object[0]);
                AddWarnMessage(form, info.Elements[0], propKey, propName, message, checkResult);
            }
        }

        /// <summary>
        /// Same row layout as the other checkers: form id and name, element key and name, property
        /// key and name, all at Warning severity.
        /// </summary>
        private void AddWarnMessage(Form form, Element el, string propKey, string propName, string errMsg, PropertyCheckResult checkResult)
        {
            checkResult.Add(errMsg, form.Id, form.Name.ToString(),
                                 el.Key, el.Name.ToString(), //控件
                                 propKey, propName, PropertyCheckResultRow.CheckResultType.Warning);
        }
    }
}
