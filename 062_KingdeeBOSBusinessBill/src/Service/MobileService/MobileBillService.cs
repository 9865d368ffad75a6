/*
 * Static helpers that decide what a mobile view of a bill may show or query.
 * GetFieldAuthResultsByMainOrgField gets the form's field permission results through
 * GetAllowFieldList and narrows them to the bill's main organization. Its output is the list
 * IsFieldAllow checks field keys against. The other methods stand alone: one recognizes picture
 * and attachment fields, one runs the detail row data rule check, and one trims the business info
 * down to the fields a query needs. No state is kept between calls.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects.Permission.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Service.MobileService
{
    /// <summary>
    /// 移动工作台服务类
    /// </summary>
    public class MobileBillService
    {
        /// <summary>
        /// 判断是否有字段权限
        /// 只要二者其中之一不为空，则执行判断逻辑。空表示没有字段权限限制。
        /// </summary>
        /// <param name="authResults">表单支持的字段权限数据集（可以用<see cref="PermissionServiceHelper.GetAllowFieldList"/>生成）</param>
        /// <param name="fieldKey">字段标识</param>
        /// <returns>字段是否可见</returns>
        public static bool IsFieldAllow(List<FieldAuthResult> authResults, string fieldKey)
        {
            // A null list or a blank key counts as allowed. An empty but non-null list does not
            // come through here, so it makes every key hidden.
            if (authResults == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
            {
                return true;
            }
            // Null entries are skipped, and one allowing result is enough. For example, if two
            // organization results are passed and only one allows the key, the answer is true.
            return authResults.Where(field =>field != null).Any(field => field.FieldAllow(fieldKey));
        }

        /// <summary>
        /// 判断是否图片或附件字段
        /// </summary>
        /// <param name="field">字段</param>
        /// <returns></returns>
        public static bool IsImgOrFileField(Field field)
        {
            if (field == null)
            {
                return false;
            }

            // Because `is` is used, subclasses of these five field types also count as image or
            // file fields.
            if (field is PictureField || field is ImageFileServerField || field is AttachmentField || field is ImageField || field is FileUpdateField)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取字段权限数据集。优先按单据上主业务组织判断组织权限，若没有，则取第一条满足权限控制的组织授权结果
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="metadata">表单元数据</param>
        /// <param name="billData">需判断的单据数据包</param>
        /// <returns>字段权限数据集</returns>
        public static List<FieldAuthResult> GetFieldAuthResultsByMainOrgField(Context ctx, FormMetadata metadata,
            DynamicObject billData)
        {
            List<FieldAuthResult> authResults = new List<FieldAuthResult>();
            // Missing input gives an empty list, not null. If that list is passed to IsFieldAllow,
            // every field key is reported as not allowed.
            if (ctx == null || billData == null || metadata == null || metadata.BusinessInfo == null)
            {
                return authResults;
            }
            Form form = metadata.BusinessInfo.GetForm();
            string formId = form.Id;
            int permissionControl = form.SupportPermissionControl;
            List<FieldAuthResult> allowFieldList = GetAllowFieldList(ctx, formId, permissionControl);
            OrgField orgField = metadata.BusinessInfo.MainOrgField;
            if (orgField != null && allowFieldList != null)
            {
                string keyOrg = orgField.PropertyName;
                // The main organization's id is read from the property name plus "_Id". For
                // example, a PropertyName of "SaleOrg" is read from "SaleOrg_Id".
                string keyOrgId = keyOrg + "_Id";
                if (DynamicObjectUtils.Contains(billData, keyOrgId))
                {
                    // The stored value is unboxed directly as long.
                    long orgId = (long)billData[keyOrg + "_Id"];
                    // Only the first result whose organization id matches is kept.
                    FieldAuthResult authResult = allowFieldList.FirstOrDefault(a => a.Org.Id == orgId);
                    if (authResult != null)
                    {
                        authResults.Add(authResult);
                    }
                }
            }
            // This is the fallback when there is no main org field, the bill has no id property,
            // or no result matches. In that case every permission result is copied, not just one.
            if (authResults.Count < 1 && allowFieldList != null)
            {
                foreach (FieldAuthResult item in allowFieldList)
                {
                    authResults.Add(item);
                }
            }
            return authResults;
        }

        /// <summary>
        /// 获取表单支持的字段权限数据集
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="formId">表单标识</param>
        /// <param name="permissionControl">支持权限控制的组织字段</param>
        /// <returns>字段权限数据集</returns>
        public static List<FieldAuthResult> GetAllowFieldList(Context ctx, string formId, int permissionControl)
        {
            if (ctx == null || StringUtils.IsEmpty(formId))
            {
                return new List<FieldAuthResult>();
            }
            BusinessObject businessObject = new BusinessObject()
            {
                PermissionControl = permissionControl,
                Id = formId
            };
            // FieldInv.None is passed as the field-invisibility option for this query.
            var allowFieldList = PermissionServiceHelper.GetAllowFieldList(ctx, businessObject, FieldInv.None);
            return allowFieldList;
        }

        /// <summary>
        /// 获取单据的肥行列按行过滤权限的判断结果
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="businessInfo">业务对象源数据</param>
        /// <param name="pkIds">单据的ID集合</param>
        /// <returns>判断结果，true表示通过权限判断，false表示有行不通过权限判断</returns>
        public static bool GetAuthDetailDataRulePassed(Context ctx, BusinessInfo businessInfo, List<string> pkIds)
        {
            FilterObjectByDataRuleParamenter parameter = new FilterObjectByDataRuleParamenter(businessInfo, pkIds);
            var result = PermissionServiceHelper.AuthDetailDataRule(ctx, parameter);
            // A null result from the service is treated as passing.
            return result == null || result.Passed;
        }

        /// <summary>
        /// 获取子单据体元数据。必须包含控制字段、主组织字段
        /// </summary>
        /// <param name="metadata">表单元数据</param>
        /// <param name="fieldKeys">需包含的字段标识集合</param>
        /// <returns>子单据体元数据</returns>
        public static BusinessInfo GetQuerySubBusinessInfo(FormMetadata metadata, List<string> fieldKeys)
        {
            if (metadata == null || metadata.BusinessInfo == null || fieldKeys == null || fieldKeys.Count == 0)
            {
                return null;
            }
            // Keys are added to a copy, so the caller's list is not changed.
            var fields = fieldKeys.ToList();
            OrgField orgField = metadata.BusinessInfo.MainOrgField;
            if (orgField != null)
            {
                // The org key is appended even if the caller already listed it, so duplicates can
                // reach GetSubBusinessInfo.
                fields.Add(orgField.Key);
            }
            // Only the caller's own keys are scanned. Control fields of the added org field, and
            // control fields of control fields, are not added.
            foreach (var key in fieldKeys)
            {
                var field = metadata.BusinessInfo.GetField(key);
                if (field != null && field.ControlField != null && !ObjectUtils.IsNullOrEmpty(field.ControlField.Key))
                {
                    fields.Add(field.ControlField.Key);
                }
            }
            // Unknown keys are not filtered out here; they go to GetSubBusinessInfo unchanged.
            return metadata.BusinessInfo.GetSubBusinessInfo(fields);
        }
    }
}
