/*
 * Provides supply-chain helper queries: organisation-level and bill-type parameter lookups, checks
 * for whether stock business data exists, and stock close-date lookups. Organisation parameters
 * all pass through GetParametersByCategory. It reads every organisation's serialized parameter
 * object for a category from T_BAS_SYSPARAMETER, deserializes it with the category's form
 * metadata, and keeps the per-organisation dictionary in the "Para_Cache_SystemParameterRegion"
 * cache so later calls reuse it. The public getters then pick entries from that dictionary, and
 * some fall back to the organisation 0 entry. Bill-type parameters are read and deserialized again
 * on every call, while the close-date methods query T_STK_CLOSEPROFILE.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Serialization;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 供应链通用服务
    /// </summary>
    public partial class CommonService : ICommonService
    {       
        #region 公共服务
        /// <summary>
        /// Passes the query straight to the platform IQueryService; sqlParam keeps its default of
        /// null when the caller supplies no extra SQL parameters.
        /// </summary>
        public DynamicObjectCollection GetDynamicObjectCollection(Context ctx, QueryBuilderParemeter param, List<SqlParam> sqlParam = null)
        {
            return  ServiceHelper.GetService<IQueryService>().GetDynamicObjectCollection(ctx, param, sqlParam);
        }

        #endregion

        /// <summary>
        /// 获取组织级系统参数
        /// </summary>
        /// <param name="key">需要获取值的Key</param>
        /// <returns>返回该key的value值</returns>
        public Dictionary<long,object> GetSystemProfile(Context ctx, string category, string key)
        {
            // Keyed by organisation id, with the raw property value as the value. Only
            // organisations whose parameter object exists and defines key get an entry. For
            // example, with three cached organisations where one stored empty XML, at most two
            // entries come back.
            Dictionary<long, object> result = new Dictionary<long, object>();
            //加载种类下的所有参数
            Dictionary<long, DynamicObject> orgParameters = GetParametersByCategory(ctx, category);
            DynamicObject parameterObj;
            foreach (KeyValuePair<long, DynamicObject> kv in orgParameters)
            {
                parameterObj = kv.Value;
                // A blank key fails this test for every organisation, so the method returns an
                // empty dictionary rather than null.
                if (parameterObj != null && !string.IsNullOrWhiteSpace(key) && parameterObj.DynamicObjectType.Properties.Contains(key))
                {
                    result.Add(kv.Key, parameterObj[key]);
                }
            }
            return result;
        }

        /// <summary>
        /// 根据种类获取组织级系统参数
        /// </summary>
        /// <param name="category">参数种类</param>
        /// <returns>返回该种类下的所有参数</returns>
        private Dictionary<long, DynamicObject> GetParametersByCategory(Context ctx, string category)
        {           
            // The cache region name is fixed and the category is the item key, so each parameter
            // category is cached as one dictionary covering all organisations.
            var infoFromCache = GetInfoFromCache(ctx, "Para_Cache_SystemParameterRegion", category);
            var orgParameterObjectCache = infoFromCache as Dictionary<long, DynamicObject>;//获取缓存        
            // A missing or empty cached dictionary is treated the same way, so a category that has
            // no rows in the table is queried again on every call.
            if (orgParameterObjectCache == null || orgParameterObjectCache.Values.Count < 1)
            {
                orgParameterObjectCache = new Dictionary<long, DynamicObject>();
                // The category's form metadata supplies the BusinessInfo that the binder needs to
                // turn the stored XML into a DynamicObject with that form's properties.
                var formModel = (FormMetadata)ServiceHelper.GetService<IMetaDataService>().Load(ctx, category, true);
                var businessInfo = formModel.BusinessInfo;
                DcxmlBinder binder = new DynamicObjectDcxmlBinder(businessInfo);
                DcxmlSerializer serializer = new DcxmlSerializer(binder);
                // Sets a fixed culture on the binder before any deserialization, so parsing does
                // not depend on the calling user's locale.
                binder.Culture = new System.Globalization.CultureInfo(2052);
                string sql = string.Format("select fid, forgid,fparameters from {0} where fparameterobjid=@objId",
                    "T_BAS_SYSPARAMETER");
                var parameters = new List<SqlParam>()
            {
                new SqlParam("@objId", DbType.AnsiString, category)
            };
                // Each returned row holds one organisation's serialized parameter set for this
                // category.
                DataSet dsOrgSystemProfile = DBUtils.ExecuteDataSet(ctx, sql, parameters);
                foreach (DataRow dataRow in dsOrgSystemProfile.Tables[0].Rows)
                {
                    long orgId = Convert.ToInt64(dataRow["forgid"]);
                    var data = dataRow["fparameters"];
                    DynamicObject configParmeter = null;
                    // An empty or whitespace fparameters value leaves configParmeter null, so that
                    // organisation still gets a dictionary entry but its value is null.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(data))
                    {
                        configParmeter = (DynamicObject)serializer.DeserializeFromString(data.ToString());
                    }
                    // If several rows share an organisation id, the first row read is kept and
                    // later ones are ignored, which avoids the exception Dictionary.Add would
                    // throw on a duplicate key.
                    if (!orgParameterObjectCache.ContainsKey(orgId))
                    {
                        orgParameterObjectCache.Add(orgId, configParmeter);
                    }
                }
                // Stores the freshly built dictionary, even an empty one, under the same region
                // and key that were read above.
                SetInfoToCache(ctx, "Para_Cache_SystemParameterRegion", category, orgParameterObjectCache);
            }
            else
            {
                // On a cache hit the cached object is used directly. It is the same dictionary
                // instance that the cast above produced.
                orgParameterObjectCache = (Dictionary<long, DynamicObject>)infoFromCache;
            }
            return orgParameterObjectCache;
        }

        /// <summary>
        /// 获取组织级系统参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织ID</param>
        /// <param name="category">组织级参数的种类</param>
        /// <returns>返回此组织下此种类的参数</returns>
        public DynamicObject GetSystemParameterObject(Context ctx, long orgId, string category)
        {
            // Unlike GetSystemProfile, this lookup has no fallback to organisation 0. It returns
            // null when the organisation is absent or when its stored parameters were empty.
            Dictionary<long, DynamicObject> orgParameterObjectCache = this.GetParametersByCategory(ctx, category);
            DynamicObject orgSystemParameter = null;
            if (orgParameterObjectCache.ContainsKey(orgId))
            {
                orgSystemParameter = orgParameterObjectCache[orgId];                
            }
            return orgSystemParameter;
        }

        /// <summary>
        /// 获取组织级系统参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织ID</param>
        /// <param name="category">组织级参数的种类</param>
        /// <param name="key">组织级参数的种类</param>
        /// <param name="defvalue">取不到值时的缺省值</param>
        /// <returns>返回此组织下此种类的参数</returns>
        public object GetSystemProfile(Context ctx, long orgId, string category, string key, object defvalue)
        {
            // Picks the organisation's own entry first and uses organisation 0 only when the
            // organisation id is absent from the dictionary. If organisation 5 is present but its
            // value is null, the method returns defvalue and organisation 0 is not consulted.
            Dictionary<long, DynamicObject> orgParameterObjectCache = this.GetParametersByCategory(ctx, category);
            DynamicObject orgSystemParameter = null;
            if (orgParameterObjectCache.ContainsKey(orgId))
            {
                orgSystemParameter = orgParameterObjectCache[orgId];
            }
            else if (orgParameterObjectCache.ContainsKey(0))
            {
                orgSystemParameter = orgParameterObjectCache[0];
            }
            if (orgSystemParameter == null)
            {
                return defvalue;
            }
            // A blank key, or a key that is not a property of the parameter object, yields
            // defvalue instead of throwing.
            if (!string.IsNullOrWhiteSpace(key) && orgSystemParameter.DynamicObjectType.Properties.Contains(key))
            {
                return orgSystemParameter[key];
            }
            return defvalue;
        }

        /// <summary>
        /// 根据单据类型标识的参数对象获取参数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="category">参数标识</param>
        /// <param name="key">取值的key</param>
        /// <param name="defvalue">取不到值时的缺省值</param>
        /// <returns></returns>
        public object GetBillTypeParamProfile(Context ctx, string billTypeId, string category, string key, object defvalue)
        {            
            // Reads the bill type's parameter XML with the id passed as a parameter. Nothing is
            // cached, so every call hits the database and reloads metadata.
            var filedString = string.Format(@"select FPARASETTINGXML from T_BAS_BILLTYPE where FBILLTYPEID=@typeId");
            SqlParam sqlParam = new SqlParam("@typeId", DbType.AnsiString, billTypeId);
            var paramData = DBUtils.ExecuteScalar<object>(ctx, filedString, null, sqlParam);
            // Returns early, before the metadata load, when the bill type row is missing or its
            // XML column is empty.
            if (ObjectUtils.IsNullOrEmpty(paramData))
            {
                return defvalue;
            }
            // The category names the parameter form whose metadata describes the XML layout. It is
            // loaded fresh for each call.
            var formModel = (FormMetadata)ServiceHelper.GetService<IMetaDataService>().Load(ctx, category, true);
            var businessInfo = formModel.BusinessInfo;
            DcxmlBinder binder = new DynamicObjectDcxmlBinder(businessInfo);
            DcxmlSerializer serializer = new DcxmlSerializer(binder);
            binder.Culture = new System.Globalization.CultureInfo(2052);
            DynamicObject billTypeParamData = (DynamicObject)serializer.DeserializeFromString(paramData.ToString());
            if (billTypeParamData == null)
            {
                return defvalue;
            }
            // Only an empty or null key is rejected here. Apart from that, a key that the
            // deserialized object does not define falls through to defvalue.
            if (!string.IsNullOrEmpty(key) && billTypeParamData.DynamicObjectType.Properties.Contains(key))
            {
                return billTypeParamData[key];
            }
            return defvalue;
        }

        /// <summary>
        /// 根据单据业务对象标识的单据类型参数对象获取包含此参数的单据类型参数表标识
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据类型参数表标识</param>
        /// <param name="category">参数标识</param>
        /// <param name="key">取值的key</param>
        /// <param name="value">取键值</param>
        /// <returns></returns>
        public List<string> GetParamProfileByFormId(Context ctx, string formId, string category, string key, string value)
        {
            // A null or empty key returns null rather than an empty list, so callers must check
            // for null.
            if(string.IsNullOrEmpty(key))
            {
                return null;
            }
            var formModel = (FormMetadata)ServiceHelper.GetService<IMetaDataService>().Load(ctx, category, true);
            var businessInfo = formModel.BusinessInfo;
            DcxmlBinder binder = new DynamicObjectDcxmlBinder(businessInfo);
            DcxmlSerializer serializer = new DcxmlSerializer(binder);
            DynamicObject billTypeParamData = null;
            var resultList = new List<string>();
            binder.Culture = new System.Globalization.CultureInfo(2052);
            // Scans every bill type that belongs to the form and decides, one row at a time,
            // whether that bill type qualifies.
            string sql = @"select FPARASETTINGXML,FBillTypeId from T_BAS_BILLTYPE where FBillFormId=@FormId";
            var fieldFormId = new SqlParam("@FormId", KDDbType.String, formId);
            using (var reader= DBUtils.ExecuteReader(ctx, sql, fieldFormId))
            {
                while (reader.Read())
                {
                    var paramData = reader["FPARASETTINGXML"];
                    // Rows whose XML is empty are skipped entirely, even when value is blank, so
                    // such bill types never appear in the result.
                    if (!ObjectUtils.IsNullOrEmpty(paramData))
                    {
                        billTypeParamData = (DynamicObject)serializer.DeserializeFromString(paramData.ToString());
                        if (billTypeParamData == null)
                        {
                            // A row whose XML deserializes to null counts as having an unset
                            // parameter, so it is included only when the requested value is blank.
                            if(string.IsNullOrWhiteSpace(value))
                                resultList.Add(Convert.ToString(reader["FBillTypeId"]));
                        }
                        else if (!billTypeParamData.DynamicObjectType.Properties.Contains(key))
                        {
                            // Likewise, when the parameter object lacks the key, the bill type
                            // matches only a blank value.
                            if (string.IsNullOrWhiteSpace(value))
                                resultList.Add(Convert.ToString(reader["FBillTypeId"]));
                        }
                        else if (Convert.ToString(billTypeParamData[key]).ToUpperInvariant() == (value ?? string.Empty).ToUpperInvariant())
                        {
                            // Reached when the stored value as a string equals value, ignoring
                            // case, with a null value compared as empty. For example, a stored
                            // boolean true becomes "True" and matches value "true".
                            resultList.Add(Convert.ToString(reader["FBillTypeId"]));
                        }
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// 组织级系统参数的批量获取
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="category">参数标识</param>
        /// <param name="key">参数名称</param>
        /// <returns></returns>
        public Dictionary<string, object> GetSystemProfileBatch(Context ctx, long[] orgIds, string category, string key)
        {
            // Keys are organisation ids converted to strings. An organisation with no usable entry
            // and no organisation 0 default is left out, and an id repeated in orgIds makes
            // Dictionary.Add throw if it qualifies twice.
            Dictionary<string, object> result = new Dictionary<string, object>();
            Dictionary<long, DynamicObject> orgParameters = GetParametersByCategory(ctx, category);            
            foreach (var orgId in orgIds)
            {
                DynamicObject parameterObj = null;
                // Uses the same fallback order as GetSystemProfile: the organisation's own entry
                // first, then organisation 0 when the id is not in the dictionary.
                if (orgParameters.ContainsKey(orgId))
                {
                    parameterObj = orgParameters[orgId];
                }
                else if (orgParameters.ContainsKey(0))
                {
                    parameterObj = orgParameters[0];
                }
                if (parameterObj != null && !string.IsNullOrWhiteSpace(key) && parameterObj.DynamicObjectType.Properties.Contains(key))
                {
                    result.Add(orgId.ToString(), parameterObj[key]);
                }
            }
            return result;
        }

        /// <summary>
        /// 使用暂估与核算系统判断
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">库存组织</param>
        /// <returns></returns>
        public bool IsUseStock(Context ctx, long orgId)
        {
            // Each row of T_BAS_UPDATESTOCKSETTING names a head table and the column in it that
            // holds the stock organisation. These are table and column names, not values.
            var strSql = string.Format(@"SELECT DISTINCT FSTOCKORGID, FHEADTABLENAME FROM {0} ", "T_BAS_UPDATESTOCKSETTING");
            var tb = DBUtils.ExecuteDataSet(ctx, strSql).Tables[0];
            foreach (DataRow dr in tb.Rows)
            {
                // Rows with a null or blank table name or column name cannot form a query, so they
                // are skipped.
                if (dr["FSTOCKORGID"] is DBNull
                    || dr["FHEADTABLENAME"] is DBNull
                    || dr["FSTOCKORGID"].ToString().Trim() == ""
                    || dr["FHEADTABLENAME"].ToString().Trim() == "")
                {
                    continue;
                }
                // When orgId is zero or negative, the column is compared with itself. For example,
                // "WHERE FSTOCKORGID = FSTOCKORGID" counts every row with a non-null organisation,
                // so the check becomes "any organisation has data".
                strSql = string.Format("SELECT COUNT(1) FROM {0} WHERE {1} = {2}",
                                       dr["FHEADTABLENAME"],
                                       dr["FSTOCKORGID"],
                                       orgId <= 0 ? dr["FSTOCKORGID"] : orgId);
                // The 0 passed here is the default result, and the first table with at least one
                // matching row ends the scan with true.
                var result = DBUtils.ExecuteScalar<int>(ctx, strSql, 0);
                if (result > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断是否已有初始库存数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织内码</param>
        /// <returns>true=使用，false=未使用</returns>
        [Obsolete]
        public bool CheckForStockStartDate(Context ctx, long orgId)
        {
            // Starts as false and is set to true when either the initial-close flag or any stock
            // document is found.
            bool result = false;
            // Checks whether the organisation's STK profile already has IsInvEndInitial set to
            // '1'.
            string strSql = @"Select Top 1 1 From T_Bas_SystemProfile Where FCategory='STK' And FKey='IsInvEndInitial' And FOrgId= @OrgId And FValue='1'";
            SqlParam[] parameters = { new SqlParam("@OrgID", KDDbType.Int64, orgId) };
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, parameters))
            {
                // Any returned row sets the result, so a single row is enough.
                while (reader.Read())
                {
                    result = true;
                }
            }
            // The document scan below runs only when the profile flag was not found.
            if (!result)
            {
                // Each branch of the union returns at most one row. Purchase receipts count only
                // when an entry has fstockflag '1', and the two transfer-in tables are also
                // checked through the outgoing stock organisation column.
                strSql = @"select top 1 1 from T_STK_STKTRANSFEROUT where FSTOCKINORGID = @OrgId union all 
select top 1 1 from T_PRD_FEEDMTRL where FStockOrgId = @OrgId union all 
select top 1 1 from T_PRD_INSTOCK where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_PRD_PICKMTRL where FStockOrgId = @OrgId union all 
select top 1 1 from T_PRD_RETURNMTRL where FStockOrgId = @OrgId union all 
select top 1 1 from T_PUR_MRB where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_PUR_Receive where FSTOCKORGID = @OrgId 
    and exists (select 1 from T_PUR_Receiveentry t2 where t2.fid = T_PUR_Receive.fid and t2.fstockflag = '1') union all 
select top 1 1 from T_REM_INSTOCK where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_REM_OUTSTOCK where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_REM_PICKMTRL where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_REM_RETURNMTRL where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_REM_STKTRANSFERIN where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_SAL_OUTSTOCK where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_SAL_RETURNSTOCK where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_SP_INSTOCK where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_SP_PICKMTRL where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_SP_RETURNMTRL where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_ASSEMBLY where FSTOCKORGID = @OrgId union all 
select top 1 1 from t_STK_InStock where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_INVINIT where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_LOTADJUST where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_MISCELLANEOUS where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_MISDELIVERY where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_OEMINSTOCK where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_OEMINSTOCKRTN where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_StatusConvert where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_STKCOUNTGAIN where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_STKCOUNTLOSS where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_STKTRANSFERIN where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_STKTRANSFEROUT where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_STK_STOCKCONVERT where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_SUB_FEEDMTRL where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_SUB_PICKMTRL where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_SUB_RETURNMTRL where FSTOCKORGID = @OrgId union all 
select top 1 1 from T_REM_STKTRANSFERIN where FSTOCKOUTORGID = @OrgId union all 
select top 1 1 from T_STK_STKTRANSFERIN where FSTOCKOUTORGID = @OrgId  
                ";
                // The same @OrgId parameter is bound once and shared by every branch of the union.
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, 
                    new SqlParam("@OrgId", KDDbType.Int64, orgId)))
                {
                    while (reader.Read())
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 根据组织ID获取库存启用日期
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIDs">组织ID列表</param>
        /// <returns>各组织的库存启用日期参数记录</returns>
        public IEnumerable<SystemProfileRecord> GeSTKInitCloseInfoByOrgID(Context ctx, IEnumerable<long> orgIDs)
        {
            // A null or empty id set returns null rather than an empty list.
            if (orgIDs == null || orgIDs.Count() < 1)
            {
                return null;
            }
            // For larger sets, the ids are fed in as one array parameter split by fn_StrSplit. The
            // cardinality hint uses the distinct id count.
            string tndtbl = string.Format("SELECT /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@FID, ',',1)) b ", orgIDs.Distinct().Count());
            var orgs = orgIDs.Distinct().ToList();
            // The choice between the two forms uses the raw count, duplicates included. With 12
            // ids of which 3 are distinct, the split form is used; with 4 ids it inlines the
            // distinct list, such as "1,2,3".
            string strSql = string.Format(@"SELECT FVALUE,FORGID FROM {0} WHERE FCATEGORY='STK'  
AND  FORGID in ({1}) AND  FKEY='STARTSTOCKDATE'", "T_BAS_SYSTEMPROFILE", orgIDs.Count() <= 10 ? String.Join(",",orgs) : tndtbl);
            SqlParam param = null;
            // The array parameter is created only for the split form. With 10 or fewer ids, param
            // stays null and the ids are already inlined in the SQL.
            if(orgIDs.Count() >10)
            {
                 param = new SqlParam("@FID", KDDbType.Int64Array, orgIDs.Distinct().ToArray());
            }
       
            List<SystemProfileRecord> list = new List<SystemProfileRecord>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, param))
            {
                while (reader.Read())
                {
                    // Each row gives one organisation's STARTSTOCKDATE value as a string.
                    // Organisations without that setting are simply absent from the list.
                    SystemProfileRecord record = new SystemProfileRecord();
                    record.FOrgId = Convert.ToInt64(reader["FORGID"]);
                    record.FValue = Convert.ToString(reader["FVALUE"]);
                    list.Add(record);
                }
                reader.Close();
            }
            return list;
        }

        /// <summary>
        /// 根据组织ID获取已结束核算初始化的组织
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgIDs">组织ID列表</param>
        /// <returns>已结束核算初始化的组织ID列表</returns>
        public IEnumerable<long> GeHSInitCloseInfoByOrgID(Context ctx, IEnumerable<long> orgIDs)
        {
            // A null or empty id set returns null rather than an empty list.
            if (orgIDs == null || orgIDs.Count() < 1)
            {
                return null;
            }
            // The ids are joined straight into the IN list. DISTINCT keeps each organisation at
            // most once, and only organisations whose HS IsBizOrgEndInitial value is '1' are
            // returned.
            string strSql = string.Format(@"SELECT DISTINCT FORGID FROM {0} WHERE FCATEGORY='HS' AND FORGID IN ({1}) AND FVALUE = '1' AND FKEY='IsBizOrgEndInitial'", "T_BAS_SYSTEMPROFILE",String.Join(",", orgIDs));
            List<long> list = new List<long>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (reader.Read())
                {
                    list.Add(Convert.ToInt64(reader["FORGID"]));
                }

                reader.Close();
            }
            return list;
        }
        /// <summary>
        /// Returns one row per organisation with its latest STK close date. A blank orgIds string
        /// means all organisations.
        /// </summary>
        public DataTable GetStockOrgAcctLastCloseDate(Context ctx, string orgIds = "")
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE from {0} \n", "T_STK_CLOSEPROFILE");
            strSql.AppendLine("WHERE FCATEGORY = 'STK' ");
            if (!string.IsNullOrWhiteSpace(orgIds))
            {
                long parsedOrgId;
                // Each comma-separated piece is trimmed of spaces and single quotes and kept only
                // if it parses as a long. For example, "'101', 102,abc" becomes 101,102; the
                // trimmed text, not the parsed number, goes into the SQL.
                var safeOrgIds = orgIds.Split(',').Select(x => x.Trim(' ', '\'')).Where(x => long.TryParse(x, out parsedOrgId)).ToList();
                // When no piece parses, the filter becomes IN (0) instead of being dropped, so the
                // result does not widen to all organisations.
                strSql.AppendFormat(" AND FORGID IN ({0})\n", safeOrgIds.Count > 0 ? string.Join(",", safeOrgIds) : "0");
            }
            strSql.AppendLine(" GROUP BY FORGID");
            return DBUtils.ExecuteDataSet(ctx, strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Returns the id and localized name of each organisation that has no STK close record at
        /// all, in other words organisations that have never closed.
        /// </summary>
        public Dictionary<long, string> GetOrgCloseAccount(Context ctx, List<long> lstOrgIds)
        {            
            Dictionary<long, string> orgClosers = new Dictionary<long, string>();
            // An empty list gives an empty string, and the organisation filter below is then
            // skipped, so every unclosed organisation is returned.
            string orgIds = string.Join(",", lstOrgIds.ToArray());
            var filterBuilder = new StringBuilder();
            filterBuilder.AppendFormat("select Org.Forgid,Orgl.Fname from t_org_organizations Org ");
            // The left join keeps organisations that have no name in the user's locale. Their
            // Fname is DBNull, which Convert.ToString turns into an empty string.
            filterBuilder.AppendFormat("  left join t_org_organizations_L  Orgl on Orgl.Forgid=Org.Forgid and Orgl.Flocaleid ={0} ", ctx.UserLocale.LCID);
            filterBuilder.AppendLine("  where not exists (   SELECT 1  from T_STK_CLOSEPROFILE TC WHERE FCATEGORY = 'STK' AND Org.Forgid=TC.Forgid) ");
            if (!string.IsNullOrWhiteSpace(orgIds))
            {
                filterBuilder.AppendFormat(" AND Org.FORGID IN ({0})", orgIds);
            }
            using (var reader = DBUtils.ExecuteReader(ctx, filterBuilder.ToString()))
            {
                while (reader.Read())
                {
                    long orgId = Convert.ToInt64(reader["ForgId"]);
                    // Only the first row for each organisation id is kept, which guards
                    // Dictionary.Add against repeated ids.
                    if (!orgClosers.ContainsKey(orgId))
                    {
                        orgClosers.Add(orgId, Convert.ToString(reader["Fname"]));
                    }
                }
            }
            return orgClosers;
        }
        /// <summary>
        /// 根据组织ID获取该组织的最近一次结账日期
        /// </summary>
        public DateTime GetStkCloseDateByOrgId(Context ctx, long orgId)
        {
            // The organisation id is bound as a parameter, and the query aggregates every STK
            // close record of that organisation.
            string strSql = string.Format("SELECT max(FCLOSEDATE) as FCloseDate FROM {0} WHERE FORGID = @orgId AND FCATEGORY = 'STK' ", "T_STK_CLOSEPROFILE");
            SqlParam param = new SqlParam("@orgId", DbType.Int64, orgId);

            // KDTimeZone.MaxSystemDateTime is passed as the default argument to ExecuteScalar.
            return DBUtils.ExecuteScalar(ctx, strSql, KDTimeZone.MaxSystemDateTime, param);
        }

        /// <summary>
        /// 根据组织集获取该组织集的最近一次结账日期
        /// </summary>
        /// <param name="orgIds">注意此集合内不要包含业务单元为空的记录</param>
        public IEnumerable<KeyValuePair<long, DateTime>> GetStkCloseDateByOrgId(Context ctx, IEnumerable<long> orgIds)
        {
            // Delegates with the default "STK" category, so it behaves exactly like
            // GetMaxCloseDateByOrgId without a category.
            return GetMaxCloseDateByOrgId(ctx, orgIds);
        }

        public IEnumerable<KeyValuePair<long, DateTime>> GetMaxCloseDateByOrgId(Context ctx, IEnumerable<long> orgIds, string category ="STK")
        {
            // A null or empty id set returns null rather than an empty list.
            if (orgIds == null || orgIds.Count() < 1)
            {
                return null;
            }
            // The ids are inlined into the IN list, while the category is bound as an AnsiString
            // parameter.
            string orgstr=string.Join(",",orgIds);
            string strSql = string.Format("SELECT FORGID AS FORGID, MAX(FCLOSEDATE) AS FCloseDate FROM {0} WHERE FORGID IN ({1}) " +
                                          "AND FCATEGORY = @Category GROUP BY FORGID ", "T_STK_CLOSEPROFILE",orgstr);
            List<KeyValuePair<long, DateTime>> list = new List<KeyValuePair<long, DateTime>>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, new SqlParam("@Category",DbType.AnsiString, category)))
            {
                while (reader.Read())
                {
                    // GROUP BY gives one pair per organisation that has records, and organisations
                    // with no close record are absent. A null maximum date becomes
                    // KDTimeZone.MaxSystemDateTime.
                    list.Add(new KeyValuePair<long, DateTime>(Convert.ToInt64(reader[0]), reader[1] is DBNull ? KDTimeZone.MaxSystemDateTime : Convert.ToDateTime(reader[1])));
                }
                reader.Close();
            }
            return list;
        }

        /// <summary>
        /// 获取组织的最近一次结账日期
        /// </summary>
        public DateTime GetStkCloseDate(params object[] parameters)
        {
            // parameters[0] must be a dynamic form model, since its Context and bill metadata
            // drive the rest of the method.
            AbstractDynamicFormModel model = parameters[0] as AbstractDynamicFormModel;
            Context ctx = model.Context;
            Field field = model.BillBusinessInfo.MainOrgField;
            // Uses the bill's main organisation field when the bill has one, which requires that
            // field to hold an organisation object with an "Id" property. Otherwise it falls back
            // to the context's current organisation.
            long orgId = field != null ? Convert.ToInt64((model.GetValue(field) as DynamicObject)["Id"]) : Convert.ToInt64(ctx.CurrentOrganizationInfo.ID);

            string strSql = string.Format("SELECT max(FCLOSEDATE) as FCloseDate FROM {0} WHERE FORGID = @orgId AND FCATEGORY = 'STK'", "T_STK_CLOSEPROFILE");
            SqlParam param = new SqlParam("@orgId", DbType.Int64, orgId);

            // Runs the same max-close-date query as GetStkCloseDateByOrgId, with
            // KDTimeZone.MaxSystemDateTime passed as the default argument.
            return DBUtils.ExecuteScalar(ctx, strSql, KDTimeZone.MaxSystemDateTime, param);
        }
    }
}
