/*
 * Checks a form's business metadata for organization-field conventions and collects warnings.
 * Check casts the metadata to FormMetadata and returns an empty result for anything else.
 * Otherwise it gathers every OrgField of the business info and the subset flagged as main
 * organization fields. Both lists feed two passes that share one result object. The first warns
 * when org fields exist but the main count is zero or more than one. The second warns per field
 * about unset org functions and, for non-main fields, unset business-relation settings. Every
 * finding goes in through AddWarnMessage, so this rule only ever reports warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.MetaCheck
{
    /// <summary>
    /// 单据多组织开发规范验证器
    /// </summary>
    [Serializable]
    public class BillMuliOrgChecker : IMetaCheckRule
    {
        #region 字段与属性
        /// <summary>
        /// Domain model ids this rule declares it applies to, set to the single id 100 in the
        /// constructor; the getter returns this same list instance, so a caller's changes to it
        /// persist.
        /// </summary>
        private List<int> _fitDomainModelIds;
        public BillMuliOrgChecker()
        {
            _fitDomainModelIds = new List<int>() { 100 };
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
            // The result starts empty and is returned as is when meta is not a FormMetadata, so
            // non-form metadata yields no findings.
            PropertyCheckResult results = new PropertyCheckResult();
            FormMetadata formMeta = meta as FormMetadata;

            if (formMeta == null)
            {
                return results;
            }

            Form form = formMeta.BusinessInfo.GetForm();
            // Both lists are built once and shared by the two checks; mainOrgFields is a filtered
            // subset of orgFields and keeps the field-list order.
            List<OrgField> orgFields = GetOrgFields(formMeta.BusinessInfo);
            List<OrgField> mainOrgFields = GetMainOrgFields(orgFields);
            //主业务组织检查
            CheckMainOrgFieldCount(formMeta.BusinessInfo, form, orgFields, mainOrgFields, results);

            //组织字段属性
            CheckOrgFieldProperty(formMeta.BusinessInfo, form, orgFields, mainOrgFields, results);

            return results;
        }

        /// <summary>
        /// 检查组织字段配置
        /// </summary>
        /// <param name="info"></param>
        /// <param name="form"></param>
        /// <param name="orgFields"></param>
        /// <param name="mainOrgFields"></param>
        /// <param name="checkResult"></param>
        private void CheckOrgFieldProperty(BusinessInfo info, Form form, List<OrgField> orgFields, List<OrgField> mainOrgFields, PropertyCheckResult checkResult)
        {
            // Only the first main org field serves as the fallback partner for CheckOrgBizRel;
            // when there is none it stays null, and the relation-field warning then depends only
            // on each field's own OrgBizRelField.
            OrgField mainOrgField = null;
            if (mainOrgFields.Count > 0)
            {
                mainOrgField = mainOrgFields[0];
            }

            foreach (OrgField orgField in orgFields)
            {
                //组织字段都设置组织职能
                CheckOrgFuncs(info, form, orgField, checkResult);

                // Main org fields get only the org-function check; every other org field is also
                // checked for its cooperation-relation settings.
                if (!orgField.IsMainOrgField())
                {
                    //检查主业务组织以外的组织字段，是否设置了协作业务关系相关属性
                    CheckOrgBizRel(info, form, orgField, mainOrgField, checkResult);
                }
            }
        }

        /// <summary>
        /// 检查组织字段是否设置了组织职能
        /// </summary>
        /// <param name="orgField"></param>
        /// <param name="checkResult"></param>
        private void CheckOrgFuncs(BusinessInfo info, Form form, OrgField orgField, PropertyCheckResult checkResult)
        {
            // Whitespace-only is treated as unset, the same as null or empty.
            if (String.IsNullOrWhiteSpace(orgField.OrgFuncs))
            {
                string message = ResManager.LoadKDString("建议设置组织字段的组织职能，使组织的职责更加明确",
                    "002024030022642", SubSystemType.BOS, new object[0]);
                string propKey = "OrgFuncs";
                string propName = ResManager.LoadKDString("组织职能", "002024030022643", SubSystemType.BOS, new object[0]);
                // The warning is attached to the org field itself with property key OrgFuncs, so
                // the message points at that field's property.
                AddWarnMessage(form, orgField, propKey, propName, message, checkResult);
            }
        }

        /// <summary>
        /// 检查协作业务组织的与主业务组织是否具备业务关系
        /// </summary>
        /// <param name="info"></param>
        /// <param name="form"></param>
        /// <param name="orgField"></param>
        /// <param name="mainOrgField"></param>
        /// <param name="checkResult"></param>
        private void CheckOrgBizRel(BusinessInfo info, Form form, OrgField orgField, OrgField mainOrgField, PropertyCheckResult checkResult)
        {
            // Resolves the field named by OrgBizRelField; if no field is found or it is not an
            // OrgField, the as-cast gives null.
            OrgField useMainOrgField = info.GetField(orgField.OrgBizRelField) as OrgField;

            // Warns only when neither an explicitly related org field nor a form-level main org
            // field exists; for example, a form that has a main org field never gets this warning,
            // even if OrgBizRelField is blank.
            if (useMainOrgField == null && mainOrgField == null)
            {
                string message = ResManager.LoadKDString("请设置业务关系对应组织字段",
                "002024030022644", SubSystemType.BOS, new object[0]);
                string propKey = "OrgBizRelField";
                string propName = ResManager.LoadKDString("对应组织字段", "002024030022645", SubSystemType.BOS, new object[0]);
                AddWarnMessage(form, orgField, propKey, propName, message, checkResult);
            }

            // Tested independently of the previous condition, so one field can receive both
            // warnings.
            if (String.IsNullOrWhiteSpace(orgField.OrgBizRel))
            {
                string message = ResManager.LoadKDString("请设置协作业务关系类型",
                "002024030022646", SubSystemType.BOS, new object[0]);
                string propKey = "OrgBizRel";
                string propName = ResManager.LoadKDString("业务关系类型", "002024030022647", SubSystemType.BOS, new object[0]);
                AddWarnMessage(form, orgField, propKey, propName, message, checkResult);
            }
        }

        /// <summary>
        /// 获取组织字段
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private List<OrgField> GetOrgFields(BusinessInfo info)
        {
            // Filters the full field list by type, keeping the order GetFieldList returns.
            List<OrgField> retFields = info.GetFieldList()
                              .Where(p => p is OrgField)
                              .Select(p => p as OrgField).ToList();
            return retFields;
        }

        private List<OrgField> GetMainOrgFields(List<OrgField> orgFields)
        {
            // IsMainOrgField decides membership; zero, one or many fields can match, and
            // CheckMainOrgFieldCount interprets the count.
            List<OrgField> retFields = orgFields.Where(p => p.IsMainOrgField()).ToList();
            return retFields;
        }

        /// <summary>
        /// 检查主业务组织，必须要有一个主业务组织
        /// </summary>
        /// <param name="info"></param>
        /// <param name="form"></param>
        /// <param name="orgFields"></param>
        /// <param name="mainOrgFields"></param>
        /// <param name="checkResult"></param>
        private void CheckMainOrgFieldCount(BusinessInfo info, Form form, List<OrgField> orgFields, List<OrgField> mainOrgFields, PropertyCheckResult checkResult)
        {
            // A form without any org field is skipped entirely, so it gets no main-org warning.
            if (orgFields.Count == 0)
            {
                return;
            }

            if (mainOrgFields.Count == 0)
            {
                string warnMessage = ResManager.LoadKDString("单据缺少主业务组织，将不能按组织进行职能与数据的隔离",
                    "002024030022639", SubSystemType.BOS, new object[0]);
                // With no main org field there is no field to point at, so the warning goes on the
                // first element of the business info with an empty property key and name.
                AddWarnMessage(form, info.Elements[0], "", "", warnMessage, checkResult);
            }

            // Zero and more-than-one cannot both hold, so at most one of these two warnings
            // appears; with two or more, only the first main org field is flagged, on its
            // IsMainOrg property.
            if (mainOrgFields.Count > 1)
            {
                string warnMessage = ResManager.LoadKDString("单据不支持配置多个主业务组织，请明确指定那个组织才是主业务组织",
                    "002024030022640", SubSystemType.BOS, new object[0]);
                string propKey = "IsMainOrg";
                string propName = ResManager.LoadKDString("是否主业务组织",
                    "002024030022641", SubSystemType.BOS, new object[0]);
                AddWarnMessage(form, mainOrgFields[0], propKey, propName, warnMessage, checkResult);
            }
        }

        /// <summary>
        /// Adds one Warning row carrying the form id and name, the element key and name, and the
        /// property key and name; both names are converted with ToString.
        /// </summary>
        private void AddWarnMessage(Form form, Element el, string propKey, string propName, string errMsg, PropertyCheckResult checkResult)
        {
            checkResult.Add(errMsg, form.Id, form.Name.ToString(),
                                 el.Key, el.Name.ToString(), //控件
                                 propKey, propName, PropertyCheckResultRow.CheckResultType.Warning);
        }
    }
}
