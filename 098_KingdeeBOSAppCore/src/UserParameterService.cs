// Kingdee.BOS.App.Core (part 098): the application server's user-parameter service behind
// Kingdee.BOS.Contracts.IUserParameterService (063's ServiceFactory maps it to this class).
// Load(ctx, parameterObjId, userId, sKey, mainOrgId) reads the stored parameter text; the table
// T_BAS_USERPARAMETER and its columns are named here (the tree names no table for user
// parameters): T_BAS_USERPARAMETER (FPARAMETEROBJID VARCHAR(100), FUSERID BIGINT, FKEY VARCHAR(100),
// FMAINORGID VARCHAR(36), FXML TEXT). The other contract members have no caller that reaches this class yet and say so.
using System;
using System.Collections.Generic;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Objects.BillUserParameter;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.Core
{
    /// <summary>
    /// Implements the contract by serving only the string overload of Load, which reads from
    /// T_BAS_USERPARAMETER. Every other member throws NotSupportedException carrying NotServed, so
    /// a caller that reaches one of them gets an exception rather than a default value.
    /// </summary>
    public class UserParameterService : IUserParameterService
    {
        /// <summary>
        /// This is the shared message of every NotSupportedException thrown below, and it names the
        /// one overload that reads data.
        /// </summary>
        private const string NotServed = "This user-parameter service member has no caller yet; only Load(ctx, parameterObjId, userId, sKey, mainOrgId) is served.";

        /// <summary>
        /// The stored text of the user parameter (parameterObjId, userId, sKey[, mainOrgId]);
        /// null when none is stored (or the parameter table was never created).
        /// </summary>
        public string Load(Context ctx, string parameterObjId, Int64 userId, string sKey = "", string mainOrgId = "")
        {
            // The table is checked first, so a database where it was never created returns null,
            // the same answer as a missing row, rather than raising a SQL error.
            if (!DBUtils.IsExistTable(ctx, "T_BAS_USERPARAMETER"))
            {
                return null;
            }
            // The three key columns are always bound as parameters. A null sKey is bound as the
            // empty string, so Load(ctx, "X", 5, null) matches rows stored with an empty FKEY and
            // never rows whose FKEY is NULL.
            List<SqlParam> paramList = new List<SqlParam>
            {
                new SqlParam("@FPARAMETEROBJID", KDDbType.String, parameterObjId),
                new SqlParam("@FUSERID", KDDbType.Int64, userId),
                new SqlParam("@FKEY", KDDbType.String, sKey ?? "")
            };
            // Caller values reach the statement only through the bound parameters and are never
            // concatenated into the SQL text.
            string sql = "SELECT FXML FROM T_BAS_USERPARAMETER WHERE FPARAMETEROBJID = @FPARAMETEROBJID AND FUSERID = @FUSERID AND FKEY = @FKEY";
            // The organisation filter is optional. A null, empty or whitespace mainOrgId leaves
            // FMAINORGID out, so rows of every organisation match the key. A non-blank value such
            // as "100" adds the condition and its parameter together, which keeps the SQL text and
            // the parameter list in step.
            if (!string.IsNullOrWhiteSpace(mainOrgId))
            {
                sql += " AND FMAINORGID = @FMAINORGID";
                paramList.Add(new SqlParam("@FMAINORGID", KDDbType.String, mainOrgId));
            }
            // ExecuteScalar returns the first column of the first row, so when several rows match
            // the key only one FXML is returned.
            object value = DBUtils.ExecuteScalar(ctx, sql, paramList);
            // An absent row (null) and a NULL FXML (DBNull) both become null, and any other value
            // is converted to its string form.
            return value == null || value is DBNull ? null : Convert.ToString(value);
        }

        public void UpdateUserParameter(Context ctx, BusinessInfo info, string parameterObjId)
        {
            throw new NotSupportedException(NotServed);
        }

        public void SaveFormParameter(Context ctx, string parameterObjId, string sContent)
        {
            throw new NotSupportedException(NotServed);
        }

        public void SaveFormParaSetting(Context ctx, FormParaSetting setting)
        {
            throw new NotSupportedException(NotServed);
        }

        public FormParaSetting LoadFormParaSetting(Context ctx, string formId)
        {
            throw new NotSupportedException(NotServed);
        }

        public void SaveFormParameter(Context ctx, string parameterObjId, string layoutId, string sContent)
        {
            throw new NotSupportedException(NotServed);
        }

        public string LoadFormParameter(Context ctx, string parameterObjId, string layoutId)
        {
            throw new NotSupportedException(NotServed);
        }

        public string LoadFormParameter(Context ctx, string parameterObjId)
        {
            throw new NotSupportedException(NotServed);
        }

        public DynamicObject Load(Context ctx, BusinessInfo info, Int64 userId, string parameterObjId, string sKey = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public bool Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, Int64 userId, string sKey = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public bool Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, Int64 userId, OperateOption option, string sKey = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public bool Save(Context ctx, string parameterObjId, Int64 userId, string xml, string sKey = "", bool bFormatXml = true, string mainOrgId = "", bool isDapper = false)
        {
            throw new NotSupportedException(NotServed);
        }

        public bool Clean(Context ctx, string parameterObjId, string sKey = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public string LoadXml(Context ctx, string parameterObjId, Int64 userId, string sKey = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public bool IsExistsParameter(Context ctx, string parameterObjId, Int64 userId, string sKey)
        {
            throw new NotSupportedException(NotServed);
        }

        public object GetParamter(Context ctx, Int64 userId, string parameterObjId, string parameterName)
        {
            throw new NotSupportedException(NotServed);
        }

        public string Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, string sId, Int64 userId)
        {
            throw new NotSupportedException(NotServed);
        }

        public string Save(Context ctx, BusinessInfo info, DynamicObject obj, string parameterObjId, string sId, Int64 userId, OperateOption option)
        {
            throw new NotSupportedException(NotServed);
        }

        public DynamicObject Load(Context ctx, string sId)
        {
            throw new NotSupportedException(NotServed);
        }

        public bool Delete(Context ctx, string sId)
        {
            throw new NotSupportedException(NotServed);
        }

        public void Delete(Context ctx, string parameterObjId, Int64 userId, string sKey = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public void Delete(Context ctx, string parameterObjId, string sKey, Int64[] withoutUserIds)
        {
            throw new NotSupportedException(NotServed);
        }

        public string GetNextEntrySchemeId(Context ctx, string formId)
        {
            throw new NotSupportedException(NotServed);
        }

        public void UpdateNextEntrySchemeId(Context ctx, string formId, string nextEntrySchemeId)
        {
            throw new NotSupportedException(NotServed);
        }

        public List<DynamicObject> BatchGetNextEntryScheme(Context ctx, string formId)
        {
            throw new NotSupportedException(NotServed);
        }

        public void BatchClearNextEntryScheme(Context ctx, string formId, List<DynamicObject> objs)
        {
            throw new NotSupportedException(NotServed);
        }

        public bool InsertNewUserParammter(Context ctx, BusinessInfo businessInfo, string parameterObjId, Int64 userId, Dictionary<string, Object> myParams)
        {
            throw new NotSupportedException(NotServed);
        }

        public void ClearCache(Context ctx, BusinessInfo info, Int64 userId, string parameterObjId, string sKey = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public void ClearCache(Context ctx, string parameterObjId, Int64 userId, string sKey = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public DynamicObjectCollection QueryParametersByKey(Context ctx, List<string> keys)
        {
            throw new NotSupportedException(NotServed);
        }
    }
}
