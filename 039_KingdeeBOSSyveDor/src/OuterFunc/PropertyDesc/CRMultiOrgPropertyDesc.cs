/*
 * Describes a consolidation-scope organization parameter whose choices depend on the consolidation
 * plan parameter of the same function. GetFilter and Validate both get the plan number from
 * GetScopeTypeNumber. Validation fails while no plan is entered, and the filter limits
 * organizations to the companies in that plan's scopes.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 合并范围明细参数描述
    /// </summary>
   public class CRMultiOrgPropertyDesc : BaseDataPropertyDesc
    {
        public override string DBPrimaryKey
        {
            get
            {
                return "FOrgID";
            }
        }
        public override string DBTableName
        {
            get
            {
                return "T_ORG_Organizations";
            }
        }
        public override string BaseDataFormID
        {
            get
            {
                return "ORG_Organizations";
            }
        }
       

		/// <summary>
        /// 过滤条件，非审核禁用
        /// </summary>
        public override string GetFilter(FunctionElementAdpter adpter)
		{
            string scopeNumber = GetScopeTypeNumber(adpter);
            if (!string.IsNullOrWhiteSpace(scopeNumber))
            {
                // The plan number is placed in a SQL literal with every single quote doubled, so
                // A'B becomes 'A''B'. The subquery goes from scope type to scope to company.
                return string.Format(@"FDocumentStatus = 'C' And FForbidStatus = 'A' 
                                AND FORGID IN (SELECT CR_C.FCOMPANYID FROM T_CR_COMPANY CR_C
                                INNER JOIN T_CR_SCOPE CR_S ON CR_S.FENTRYID = CR_C.FENTRYID
                                WHERE CR_S.FID IN(SELECT FID FROM T_CR_SCOPETYPE WHERE FNUMBER='{0}'))", scopeNumber.Replace("'", "''"));
            }
            // With no plan the filter is empty, so neither the plan limit nor the status
            // conditions apply.
            return string.Empty;
        }
        /// <summary>
        /// 校验合并方案是否为空
        /// </summary>
        public override Tuple<bool, string> Validate(FunctionElementAdpter adpter)
        {
            string scopeTypeNumber = GetScopeTypeNumber(adpter);
            if (string.IsNullOrWhiteSpace(scopeTypeNumber))
            {
                return new Tuple<bool, string>(false, ResManager.LoadKDString("请先输入合并方案！", "002410030021628", SubSystemType.REPORT));
            }
            else
            {
                return new Tuple<bool, string>(true, string.Empty);
            }
        }

        /// <summary>
        /// Returns the value of the first DynamicBaseDataPropertyDesc whose form id is
        /// CR_ScopeType, ignoring case, or an empty string when there is none.
        /// </summary>
        private string GetScopeTypeNumber(FunctionElementAdpter adpter)
        {
            string scopeTypeNumber = "";
            //获取合并方案编码
            foreach (object propertyObj in adpter.PropertyDescCollection)
            {
                DynamicBaseDataPropertyDesc propertyDesc = propertyObj as DynamicBaseDataPropertyDesc;
                if (propertyDesc != null && propertyDesc.BaseDataFormID.Equals("CR_ScopeType", StringComparison.InvariantCultureIgnoreCase))
                {
                    scopeTypeNumber = propertyDesc.ValueToString;
                    break;
                }
            }
            return scopeTypeNumber;
        }
    }
}
