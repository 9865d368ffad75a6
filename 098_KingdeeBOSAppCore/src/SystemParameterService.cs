// Kingdee.BOS.App.Core (part 098): the system-parameter service behind
// Kingdee.BOS.Contracts.ISystemParameterService, and the forms' ISysParamterService (031's Form.GetForgaldeRoProvider
// names it; the plug-in proxies read the log switches through it). GetParamter reads a parameter of an organisation from
// T_BAS_SYSPARAMETER (FORGID, FPARAMETEROBJID, FPARAMETERS: the parameter form's data as XML with the
// parameters as children of BillHead — as 058 CommonService and 078 PlanSchemaService read it); the
// other contract members have no caller that reaches this class yet and say so.
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity.Organizations;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml;
using System;

namespace Kingdee.BOS.App.Core
{
    public class SystemParameterService : ISystemParameterService, ISysParamterService
    {
        private const string NotServed = "This system-parameter service member has no caller yet; only GetParamter(ctx, orgId, acctBookId, parameterObjId, parameterName) is served.";

        /// <summary>
        /// The value of the parameter in the organisation's stored parameters of that parameter
        /// form: "true"/"false" as bool, any other text as it stands; null when none is stored.
        /// </summary>
        public object GetParamter(Context ctx, long orgId, long acctBookId, string parameterObjId, string parameterName, long acctpolicyID = 0)
        {
            string xml = DBUtils.ExecuteScalar<string>(ctx, "SELECT FPARAMETERS FROM T_BAS_SYSPARAMETER WHERE FORGID = @FORGID AND FPARAMETEROBJID = @FPARAMETEROBJID", null,
                new SqlParam("@FORGID", KDDbType.Int64, orgId),
                new SqlParam("@FPARAMETEROBJID", KDDbType.String, parameterObjId));
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode node = doc.DocumentElement == null ? null : doc.DocumentElement.SelectSingleNode(parameterName);
            if (node == null)
            {
                return null;
            }
            bool flag;
            if (bool.TryParse(node.InnerText, out flag))
            {
                return flag;
            }
            return node.InnerText;
        }

        /// <summary>The plug-in log switch (LOG_SystemParameter.PlugInLogEnabled, as 073's helper reads it); off when none is stored.</summary>
        public bool GetPlugInLogEnabled(Context ctx)
        {
            return this.GetLogSwitch(ctx, "PlugInLogEnabled");
        }

        /// <summary>The plug-in log's basic-info switch (LOG_SystemParameter.IsLogBasicInfo); off when none is stored.</summary>
        public bool GetIsLogBasicInfo(Context ctx)
        {
            return this.GetLogSwitch(ctx, "IsLogBasicInfo");
        }

        private bool GetLogSwitch(Context ctx, string parameterName)
        {
            return DBUtils.IsExistTable(ctx, "T_BAS_SYSPARAMETER") && Convert.ToBoolean(this.GetParamter(ctx, 0, 0, "LOG_SystemParameter", parameterName));
        }

        public IOperationResult Save(Context ctx, BusinessInfo info, DynamicObject obj, long orgId, long acctBookId, bool ignoreWarning, long acctpolicyID = 0, string operationNumber = "", bool notWriteOperationLogFlag=false)
        {
            throw new NotSupportedException(NotServed);
        }

        public void CopyTo(Context ctx, long sourceOrgId, List<long> targetOrgIds)
        {
            throw new NotSupportedException(NotServed);
        }

        public EnterpriseMB GetEnterpriseMBPara(Context ctx)
        {
            throw new NotSupportedException(NotServed);
        }

        public DynamicObject Load(Context ctx, long orgId, long acctBookId, string parameterObjId, long acctpolicyID = 0, bool bIsRunTime = true)
        {
            throw new NotSupportedException(NotServed);
        }

        public bool IsParamterXMLExist(Context ctx, long orgId, long acctBookId, string parameterObjId, long acctpolicyID)
        {
            throw new NotSupportedException(NotServed);
        }

        public Dictionary<long, object> GetParamter(Context ctx, List<long> orgIds, long acctBookId, string parameterObjId, string parameterName)
        {
            throw new NotSupportedException(NotServed);
        }

        public Dictionary<string, object> GetParamterWithConfig(Context ctx, long orgId, long acctBookId, string parameterObjId, Dictionary<string, string> paramNameConfigKeyMapList, long acctpolicyID = 0)
        {
            throw new NotSupportedException(NotServed);
        }

        public List<Organization> GetAllowUseOrgList(Context ctx, string formid , bool IsAcctBook, string strOrgFilter=null)
        {
            throw new NotSupportedException(NotServed);
        }

        public bool DeleteParametersByOrg(Context ctx, long orgId)
        {
            throw new NotSupportedException(NotServed);
        }

        public bool DeleteParametersByAcctBook(Context ctx, long acctBookId)
        {
            throw new NotSupportedException(NotServed);
        }

        public bool InitParametersByAcctBook(Context ctx, long orgId, long acctBookId)
        {
            throw new NotSupportedException(NotServed);
        }

        public DynamicObject[] LoadBillGlobalParameterWithCache(Context ctx, string[] formIds)
        {
            throw new NotSupportedException(NotServed);
        }

        public void ClearCacheOfBillGlobalParameter(Context ctx, string[] formIds)
        {
            throw new NotSupportedException(NotServed);
        }

        public string[] GetCloudContactsBaseField(Context ctx, string MetaDataId)
        {
            throw new NotSupportedException(NotServed);
        }

        public List<string> GetExistOrgIds(Context ctx, string parameterObjId)
        {
            throw new NotSupportedException(NotServed);
        }

        public IOperationResult Save(Context ctx, string parameterObjId, DynamicObject obj, long orgId, long acctBookId, long acctpolicyId = 0L)
        {
            throw new NotSupportedException(NotServed);
        }
    }
}
