/*
 * Maps form identifiers to workflow participant types and answers related lookups. The constructor
 * loads variable-member records from cache into a case-insensitive map. GetParticipantType and
 * IsUseBaseProperty read that map, so they rely on the constructor having run. Two static helpers
 * stand apart: one maps the customer and supplier form ids to contact types, and the other checks
 * field keys against an excluded-field set that is shared by the whole process and built on first
 * use.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.PlugIns.PlugInHelper
{
    internal class DictionaryConst
    {
        private const string CustomerFormId = "BD_Customer";
        private const string SupplierFormId = "BD_Supplier";

        /// <summary>
        /// Form id to participant type name, filled once per instance; keys compare ignoring case.
        /// </summary>
        private Dictionary<string, string> _dicParticipantType;
        /// <summary>
        /// Shared by all instances and left null until IsExcludeProperty first needs it.
        /// </summary>
        private static Dictionary<string, string> _dicExcludeProperty;

        public DictionaryConst(Context ctx)
        {
            RegParticipantType(ctx);
        }


        private void RegParticipantType(Context ctx)
        {
            _dicParticipantType = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Column 0 of each record is used as the form id key.
            DynamicObject[] varMembers = BusinessDataServiceHelper.LoadFromCache(ctx, WFBillConst.VariableMember, null, null);

            string varKey, varValue;
            foreach (DynamicObject varMember in varMembers)
            {
                varKey = Convert.ToString(varMember[0]);
                varValue = Convert.ToString(varMember["FParticipantTypeId"]);
                // Records with a blank key or a blank type are skipped rather than stored.
                if (!string.IsNullOrWhiteSpace(varKey) && !string.IsNullOrWhiteSpace(varValue))
                {
                    // Add throws if two records share a key, including keys that differ only in
                    // case.
                    _dicParticipantType.Add(varKey, varValue);
                }
            }
        }

        /// <summary>
        /// 获取参与者类型
        /// </summary>
        internal ParticipantType GetParticipantType(Context ctx, string formId)
        {
            if (string.IsNullOrWhiteSpace(formId))
            {
                return ParticipantType.UnKnow;
            }
            // 存在参与者
            string parTypeId = string.Empty;
            // Forms with no registered entry are reported as unknown rather than as base property.
            if (!_dicParticipantType.TryGetValue(formId, out parTypeId))
            {
                return ParticipantType.UnKnow;
            }
            // 是否为非多组织环境
            if (!ctx.IsMultiOrg && StringUtils.EqualsIgnoreCase(ParticipantType.Organization.ToString(), parTypeId))
            {
                // Outside a multi-organization context, an Organization mapping is hidden and
                // reported as unknown.
                return ParticipantType.UnKnow;
            }
            // 返回指定类型否则继续使用基础资料
            ParticipantType result = ParticipantType.BaseProperty;
            // A type name that is not an enum member falls back to BaseProperty, e.g. an
            // unrecognized string yields BaseProperty.
            if (!Enum.TryParse(parTypeId, out result))
            {
                result = ParticipantType.BaseProperty;
            }
            return result;
        }

        /// <summary>
        /// 获取参与者属性中联系人属于哪种类型
        /// </summary>
        internal static ParticipantType GetContactByFormId(string formId)
        {
            if (StringUtils.EqualsIgnoreCase(formId, CustomerFormId))
            {
                return ParticipantType.Customer;
            }
            else if (StringUtils.EqualsIgnoreCase(formId, SupplierFormId))
            {
                return ParticipantType.Supplier;
            }
            return ParticipantType.UnKnow;
        }

        /// <summary>
        /// 判断是否为共用属性单据
        /// </summary>
        internal bool IsUseBaseProperty(string formId)
        {
            // Unregistered forms count as shared-property forms; registered ones do only for these
            // three ids, compared case-sensitively.
            if (_dicParticipantType.ContainsKey(formId))
            {
                if (formId == "BD_Empinfo") return true;
                else if (formId == "BD_Department") return true;
                else if (formId == "ORG_Organizations") return true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断该字段是否需要排除
        /// </summary>
        internal static bool IsExcludeProperty(string fieldKey)
        {
            // The set is built on the first call.
            if (_dicExcludeProperty == null)
            {
                RegExcludeProperty();
            }
            string getValue;
            return _dicExcludeProperty.TryGetValue(fieldKey, out getValue);
        }

        private static void RegExcludeProperty()
        {
            _dicExcludeProperty = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            lock (_dicExcludeProperty)
            {
                // Only key presence matters; each value just repeats its key.
                _dicExcludeProperty["FCreatorId"] = "FCreatorId";
                _dicExcludeProperty["FModifierId"] = "FModifierId";
                _dicExcludeProperty["FApproverId"] = "FApproverId";
                _dicExcludeProperty["FForbidderId"] = "FForbidderId";
                _dicExcludeProperty["FAuditorId"] = "FAuditorId";
                // Both this spelling and FForbidderId are listed, so either field key is excluded.
                _dicExcludeProperty["FForbiderId"] = "FForbiderId";
            }
        }

    }
}
