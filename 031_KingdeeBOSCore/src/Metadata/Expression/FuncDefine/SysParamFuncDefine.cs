/*
 * Supplies a four-string function to the expression engine that fetches a system parameter for an
 * organization and an account book. Each of the two keys is read either as a field on the active
 * row, whose referenced value's Id is used, or as a numeric literal. The organization falls back
 * to the context's current organization and the book to 0. Results are memoised per bill open
 * parameter in a dictionary stored as a custom parameter. Repeated evaluations on the same opened
 * bill with the same org, book, object and name therefore skip the service call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;

using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    [Serializable]
    public class SysParamFuncDefine : AbstractFuncDefine
    {

		/// <summary>
		/// 缓存系统参数
		/// </summary>
		/// <remarks>SysParameter</remarks>
		private string _cacheSysParameter = "Cache_SysParameter";

		public SysParamFuncDefine()
        {

        }

        public SysParamFuncDefine(object obj)
        {
            this.m_obj = obj;
        }

        public SysParamFuncDefine(Context ctx, object obj)
        {
            this.m_ctx = ctx;
            this.m_obj = obj;
        }

        public SysParamFuncDefine(Context ctx, IDictionary<string, object> obj)
        {
            this.m_ctx = ctx;
            this.m_objV2 = obj;
        }

        /// <summary>
        /// Invoked through the delegate from GetFuncDefine; the evaluation dictionary must hold an
        /// "ActiveObject" entry that is an IBOSDynamicRow.
        /// </summary>
        private object GetSysParameter(string orgFieldKey, string acctBookFieldKey, string parameterObjId, string parameterName)
        {
            IDictionary<string, object> dic = null;
            if (m_objV2 != null) 
                dic = m_objV2;
            else
                dic = this.m_obj as IDictionary<string, object>;

            object activeInfo = dic["ActiveInfo"];
            var activeDataRow = dic["ActiveObject"] as IBOSDynamicRow;

            IDynamicFormModel dynamicFormModel = activeDataRow.Model;
            var exprFuncSvr = dynamicFormModel.GetService<IExprFuncService>();

            // Default organization is the context's current one, or 0 when none is set.
            long orgID = 0;
            if (this.m_ctx.CurrentOrganizationInfo != null)
            {
                orgID = this.m_ctx.CurrentOrganizationInfo.ID;
            }
            long acctBook = 0;
            long tempID = 0;

            Field orgFieldMeta = activeDataRow.Model.BusinessInfo.GetField(orgFieldKey);
            // A key that is not a field on the form but parses as a long is a literal ID; for
            // example, "100001" sets orgID to 100001 and clears the key so the field read below is
            // skipped.
            if (orgFieldMeta == null && long.TryParse(orgFieldKey, out tempID))
            {
                orgFieldKey = string.Empty;
                orgID = tempID;
            }
            // A real field key overrides the default only when the referenced value is non-null;
            // an empty field keeps the current organization.
            if (!string.IsNullOrWhiteSpace(orgFieldKey))
            {
                dynamic orgFieldValue = activeDataRow.GetFieldValue(orgFieldKey);
                if (orgFieldValue != null)
                    orgID = (long)orgFieldValue.Id;
            }
            
            // The account book follows the same rule, except that its default is 0.
            Field bookFieldMeta = activeDataRow.Model.BusinessInfo.GetField(acctBookFieldKey);
            if (bookFieldMeta == null && long.TryParse(acctBookFieldKey, out tempID))
            {
                acctBookFieldKey = string.Empty;
                acctBook = tempID;
            }
            if (!string.IsNullOrWhiteSpace(acctBookFieldKey))
            {
                dynamic acctBookFieldValue = activeDataRow.GetFieldValue(acctBookFieldKey);
                if (acctBookFieldValue != null)
                    acctBook = (long)acctBookFieldValue.Id;
            }
            // Example: org 1, book 0, object "P", name "N" gives the cache key "1.0.P.N".
            string cacheObjID= string.Format("{0}.{1}.{2}.{3}", orgID, acctBook, parameterObjId, parameterName);
            // The as-cast yields null for forms whose open parameter is not a BillOpenParameter,
            // and both cache helpers then do nothing, so the service is queried on every call.
            BillOpenParameter openParam = (dynamicFormModel.OpenParameter as BillOpenParameter);
            object sysParamValue = null;
            // A miss stores whatever the service returns, null included, and TryGetValue later
            // reports that stored null as a hit.
            if (!GetCacheSysParameter(openParam, cacheObjID, out sysParamValue))
            {
                sysParamValue = exprFuncSvr.GetParamter(this.m_ctx, orgID, acctBook, parameterObjId, parameterName);
                PutCacheSysParameter(openParam, cacheObjID, sysParamValue);
            }
            return sysParamValue;
        }

        public override object GetFuncDefine()
        {
            Func<string, string, string, string, object> result;
            result = new Func<string, string, string, string, object>(this.GetSysParameter);
            return result;
        }

        public override IFuncDefine GetFunctionDefine(Context ctx, object dyObj)
        {
            return new SysParamFuncDefine(ctx, dyObj);
        }

        public override IFuncDefine GetFunctionDefineV2(Context ctx, System.Collections.Generic.IDictionary<string, object> obj)
        {
            return new SysParamFuncDefine(ctx, obj);
        }

		/// <summary>
		/// Does nothing without a bill open parameter; otherwise creates the cache dictionary on
		/// first use and overwrites any entry already under the key.
		/// </summary>
		private void PutCacheSysParameter(BillOpenParameter openParam, string sysParamKey, object sysParamValue)
		{
			if (openParam == null)
				return;

			// The as-cast treats a custom parameter of another type as absent, and the new
			// dictionary then replaces it.
			Dictionary<string, object> sysParamDict = openParam.GetCustomParameter(_cacheSysParameter) as Dictionary<string, object>;
			if (sysParamDict == null)
			{
				sysParamDict = new Dictionary<string, object>();
				openParam.SetCustomParameter(_cacheSysParameter, sysParamDict);
			}
			sysParamDict[sysParamKey] = sysParamValue;
		}

		/// <summary>
		/// Reports a miss with a null value; on first use it also installs an empty cache
		/// dictionary, which the following Put then finds.
		/// </summary>
		private bool GetCacheSysParameter(BillOpenParameter openParam, string sysParamKey, out object sysParamValue)
		{
			sysParamValue = null;
			if (openParam == null)
				return false;

			Dictionary<string, object> sysParamDict = openParam.GetCustomParameter(_cacheSysParameter) as Dictionary<string, object>;
			if (sysParamDict == null)
			{
				sysParamDict = new Dictionary<string, object>();
				openParam.SetCustomParameter(_cacheSysParameter, sysParamDict);
				return false;
			}
			bool isOk = sysParamDict.TryGetValue(sysParamKey, out sysParamValue);
			return isOk;

		}
	}
}
