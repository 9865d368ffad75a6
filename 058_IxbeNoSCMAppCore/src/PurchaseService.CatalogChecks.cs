/*
 * Reads purchasing data for one purchase organization from the supply material catalog, purchase
 * price lists and stored system parameters, all through parameterized SQL run with DBUtils. System
 * parameters are loaded by GetParametersByCategoryColloctionIgnorePKValue, which deserializes each
 * organization's stored XML and keeps the resulting dictionary in the area cache under the
 * category name. GetSystemProfileByorgIdcategoryKey picks one organization's value from that
 * dictionary, falling back to organization 0, and the two price-table methods build on that
 * lookup. The catalog and price-list queries keep only rows with the listed status codes whose
 * effective/expiry window covers either the server time from ITimeService or a supplied date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.Util;
using Kingdee.BOS.App;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.App.Data;
using System.Data;
using System.Globalization;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService
    {
        #region private
        /// <summary>
        /// 读取物料供应商基础资料
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="matId">物料id</param>
        /// <param name="supId">供应商id</param>
        /// <param name="purOrgId">采购组织id</param>
        /// <param name="auxPropConditionDic">辅助属性过滤条件</param>
        /// <returns></returns>
        public DynamicObjectCollection GetCatalogSupplierMaterialInfoByFAuxPropID(Context ctx, long matId, long supId, long purOrgId,
            Dictionary<string, string> auxPropConditionDic)
        {
            // The server's system time, not the local clock, decides which catalog entries are
            // current. An entry counts when its effective date is on or before that time and its
            // expiry date is on or after it, so both ends are inclusive here.
            DateTime nowDate = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            string flex = string.Empty;
            string flextwo = string.Empty;
            List<SqlParam> parameter = new List<SqlParam>();
            string strWhereSup = string.Empty;
            // The supplier filter is optional: a supId of zero or less returns catalog rows for
            // every supplier of the material.
            if(supId > 0)
            {
                strWhereSup = "and b.FETYSUPPLIERID=@supId";
                parameter.Add(new SqlParam("@supId", KDDbType.Int64, supId));
            }
            // Each key becomes both a column suffix in the flex detail view and part of a
            // parameter name, so keys must be valid identifier text; values are bound as string
            // parameters. For key "100001" with value "5", flextwo gains " and
            // c.FF100001=@FF100001" and @FF100001 is bound to "5". A null or empty dictionary adds
            // no aux-property filter.
            if (auxPropConditionDic != null && auxPropConditionDic.Count > 0)
            {
                foreach (string item in auxPropConditionDic.Keys)
                {
                    string flextemp= "c.FF" + item;
                    flex = flex + "," + flextemp;
                    flextwo = flextwo + " and " + flextemp + "=@FF" + item;
                    parameter.Add(new SqlParam("@FF" + item, KDDbType.String, auxPropConditionDic[item]));
                }
            }
            // Placeholder {2} puts the supplier filter and {1} the aux-property conditions after
            // the fixed conditions. The left join keeps catalog rows with no aux property, but any
            // aux condition on c then drops those rows, because their c columns are null.
            string strSql = string.Format(@"  select b.FSUPMATID,b.FSUPMATNAME ,c.*,b.FETYSUPPLIERID from t_pur_catalog a
                                    inner join t_pur_catalogentry b on a.fid=b.fid
                                    left join T_BD_FLEXSITEMDETAILV c on c.fid=b.FAuxPropID
                                    where b.fmaterialid=@matId  and a.FPURCHASEORGID=@purOrgId 
                                    and a.FDOCUMENTSTATUS='A' and a.FFORBIDSTATUS='A' and b.FFORBIDSTATUS='A'
                                    and b.FEFFECTIVEDATE<=@nowDate and b.FEXPIRYDATE>=@nowDate {2} {1}", flex, flextwo, strWhereSup);
            #region 参数化
            // This list must carry a SqlParam for every placeholder written into strSql: the three
            // fixed ones here plus the optional supplier and aux parameters collected above.
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@matId", KDDbType.Int64, matId));
            pars.Add(new SqlParam("@purOrgId", KDDbType.Int64, purOrgId));
            pars.Add(new SqlParam("@nowDate", KDDbType.DateTime, nowDate));
            if (parameter.Count > 0)
                pars.AddRange(parameter);
            #endregion
            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, System.Data.CommandType.Text, pars.ToArray());
        }

        /// <summary>
        /// 从缓存中读取对象资料
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="region">缓存的区域</param>
        /// <param name="key">缓存的Key</param>
        /// <returns></returns>
        private object GetInfoFromCache(Context ctx, string region, string key)
        {
            // Entries are separated by ctx.GetAreaCacheKey(), so a region/key pair written under
            // one area key is not read under another.
            return CacheUtil.GetCache(ctx.GetAreaCacheKey(), region, key);
        }

        /// <summary>
        /// 将对象写入缓存对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="region">缓存的区域</param>
        /// <param name="key">缓存的Key</param>
        /// <param name="value">要缓存的对象</param>
        private void SetInfoToCache(Context ctx, string region, string key, object value)
        {
            CacheUtil.SetCache(ctx.GetAreaCacheKey(), region, key, value);
        }

        /// <summary>
        /// 从参数中获取当前分类下指定OrgId的对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">组织（ignore pk value）</param>
        /// <param name="category">参数分类</param>
        /// <param name="key">属性</param>
        /// <param name="defvalue">默认值</param>
        /// <param name="useCache">是否使用缓存获取数据</param>
        /// <returns>参数值 或 参数类型的默认值or用户自定义的默认值</returns>
        public object GetSystemProfileByorgIdcategoryKey(Context ctx, long orgId, string category, string key, object defvalue, bool useCache = true)
        {
            // Lookup order is the exact orgId entry first, then the organization-0 entry, else
            // defvalue. With entries for orgs 0 and 100, orgId 100 reads org 100's object and
            // orgId 200 falls back to org 0. An orgId entry that exists but holds null (blank
            // stored XML) does not fall back to org 0; it returns defvalue at the null check.
            Dictionary<long, DynamicObject> obj = GetParametersByCategoryColloctionIgnorePKValue(ctx, category, useCache);
            DynamicObject orgParameters = null;
            if (obj.ContainsKey(orgId))
            {
                // 取当前组织的参数
                orgParameters = obj[orgId];
            }
            else if (obj.ContainsKey(0))
            {
                orgParameters = obj[0];
            }
            if (orgParameters == null)
                return defvalue;
            // A blank key, or a key that is not a property of the deserialized object's type, also
            // returns defvalue, so a misspelled property name yields the default rather than an
            // exception. The stored value is returned as it is and may itself be null.
            if (!string.IsNullOrWhiteSpace(key) && orgParameters.DynamicObjectType.Properties.Contains(key))
            {
                return orgParameters[key];
            }
            return defvalue;
        }
        /// <summary>
        /// 获取系统参数--业务流程管理--不启用供应物料目录-采购订单多价格表获取仓类型|价格类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="purOrgId"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetEnableCataLogSupportOrPriceTableEntitys(Context ctx, long purOrgId, bool useCache = true)
        {
            bool enableCataLogSupportOrPriceTable = false;
            // The default of false means that a missing flag, a missing organization entry and a
            // stored null all read as disabled.
            object obj = GetSystemProfileByorgIdcategoryKey(ctx, purOrgId, "PUR_SystemParameter", "EnableCataLogSupportOrPriceTable", false, useCache);
            enableCataLogSupportOrPriceTable = obj != null && Convert.ToBoolean(obj);
            if (enableCataLogSupportOrPriceTable)
            {
                // The entity collection is read only when the flag is on. The as cast gives null
                // when the stored value is not a DynamicObjectCollection, including when the
                // default false comes back, so callers get null both when the feature is disabled
                // and when the collection is absent.
                return GetSystemProfileByorgIdcategoryKey(ctx, purOrgId, "PUR_SystemParameter", "EnableCataLogSupportOrPriceTableEntity", false, useCache) as DynamicObjectCollection;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取参数分类下各组织的参数对象
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="category"></param>
        /// <param name="useCache"></param>
        /// <returns></returns>
        private Dictionary<long, DynamicObject> GetParametersByCategoryColloctionIgnorePKValue(Context ctx, string category, bool useCache = true)
        {
            // Starting from an empty dictionary makes useCache=false behave like a cache miss: the
            // count check below treats it as empty and reloads from the database. A reload always
            // writes its result to the cache, even when useCache is false, so the next cached call
            // sees the reloaded data.
            object info = new Dictionary<long, DynamicObject>();
            if (useCache)
            {
                info = GetInfoFromCache(ctx, "Para_Cache_SystemParameterRegion", category);
            }
            Dictionary<long, DynamicObject> objInfo = info as Dictionary<long, DynamicObject>;

            // An empty cached dictionary also counts as a miss, so a category with no stored rows
            // is queried again on every call.
            if (objInfo == null || objInfo.Values.Count < 1)
            {
                objInfo = new Dictionary<long, DynamicObject>();

                IMetaDataService svc = ServiceHelper.GetService<IMetaDataService>();
                // The parameter form's metadata supplies the business info the binder needs to
                // turn each stored XML string back into a DynamicObject of that form. The
                // serializer and culture settings must be in place before the first
                // DeserializeFromString call in the loop.
                FormMetadata formMetaData = (FormMetadata)svc.Load(ctx, category, true);
                BusinessInfo paramBusinessInfo = formMetaData.BusinessInfo;
                DcxmlBinder binder = new DynamicObjectDcxmlBinder(paramBusinessInfo);

                DcxmlSerializer serializer = new DcxmlSerializer(binder);
                serializer.ColloctionIgnorePKValue = true;
                CultureInfo cultureInfo = new CultureInfo(2052);
                binder.Culture = cultureInfo;

                // 取系统参数
                string sql = string.Format(@"select fid, forgid,fparameters from {0} where fparameterobjid=@objId", "T_BAS_SYSPARAMETER");
                List<SqlParam> pars = new List<SqlParam>()
                {
                    new SqlParam("@objId", DbType.AnsiString, category)
                };
                // Returns one row per stored parameter record whose fparameterobjid equals the
                // category name, each with the organization id and its XML.
                DataSet ds = DBUtils.ExecuteDataSet(ctx, sql, pars);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    long forgId = Convert.ToInt64(row["forgid"]);
                    object obj = row["fparameters"];           // xml字符串
                    // A null or blank fparameters value still stores a null entry for that
                    // organization instead of skipping it. GetSystemProfileByorgIdcategoryKey then
                    // treats that entry as having no value.
                    DynamicObject currObj = null;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj))
                    {
                        currObj = (DynamicObject)serializer.DeserializeFromString(obj.ToString(), null);
                    }
                    // If an organization id appears more than once, the first row returned wins
                    // and later rows are ignored, so Add never throws on a duplicate.
                    if (!objInfo.ContainsKey(forgId))
                    {
                        objInfo.Add(forgId, currObj);
                    }
                }
                SetInfoToCache(ctx, "Para_Cache_SystemParameterRegion", category, objInfo);
            }
            else
            {
                // This path is reached only when the cached object is a non-empty dictionary of
                // the expected type.
                objInfo = (Dictionary<long, DynamicObject>)info;
            }
            return objInfo;
        }
        /// <summary>
        /// 获取系统参数--业务流程管理--不启用供应物料目录-采购订单多价格表获取仓类型|价格类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<DynamicObject> GetEnableCataLogSupportOrPriceTableEntitysByBillType(Context ctx, long purOrgId, string billType, bool useCache)
        {
            // A null or empty bill type returns null before any parameter lookup.
            if (ObjectUtils.IsNullOrEmpty(billType))
            {
                return null;
            }
            DynamicObjectCollection objs = GetEnableCataLogSupportOrPriceTableEntitys(ctx, purOrgId, useCache);
            // The string form of ControlBill is trimmed but billType is not, and string Equals is
            // ordinal and case-sensitive, so a billType with a trailing space never matches. When
            // no row matches, the method returns null rather than an empty list.
            if ((objs != null) && (objs.Count(n => n["ControlBill"].ToString().Trim().Equals(billType))) > 0)
            {
                return objs.Where(n => n["ControlBill"].ToString().Trim().Equals(billType)).ToList();
            }
            return null;
        }
        /// <summary>
        /// 是否存在<目录物料表>中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplierId"></param>
        /// <param name="purOrgId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool CheckMateriaExistPurseCatelog(Context ctx, long supplierId, long purOrgId, DateTime date)
        {
            //直接匹配供应商
            string sqlQuery = @"select  count(1) as count from  ( select distinct  b.FMATERIALID from t_pur_catalog a
                              inner join t_pur_catalogentry b on a.fid=b.fid 
                              where a.FPURCHASEORGID=@purOrgId and a.FDOCUMENTSTATUS='A' and a.FFORBIDSTATUS='A' and b.FFORBIDSTATUS='A' 
                              and b.FEFFECTIVEDATE<=@dateStr and b.FEXPIRYDATE>@dateStr and b.FETYSUPPLIERID=@supplierId) c ";
            // Counts the distinct material ids in catalog entries for this supplier and
            // organization that are valid on date. Here the expiry check is strict (date must be
            // before FEXPIRYDATE), unlike the inclusive check in
            // GetCatalogSupplierMaterialInfoByFAuxPropID.
            List<SqlParam> @params = new List<SqlParam>();
            @params.Add(new SqlParam("@supplierId", KDDbType.Int64, supplierId));
            @params.Add(new SqlParam("@purOrgId", KDDbType.Int64, purOrgId));
            @params.Add(new SqlParam("@dateStr", KDDbType.DateTime, date));
            DynamicObjectCollection objs = DBUtils.ExecuteDynamicObject(ctx, sqlQuery, null, null, System.Data.CommandType.Text, @params.ToArray());
            // Returns false when no row comes back or the count is zero.
            return (objs != null && objs.Count > 0 && Convert.ToInt32(objs[0]["count"]) > 0);
        }

        /// <summary>
        /// 是否存在<采购价目表>中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplierId"></param>
        /// <param name="purOrgId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool CheckMateriaExistPurchasePriceList(Context ctx, long supplierId, long purOrgId, DateTime date)
        {
            //直接匹配供应商
            string sqlQuery = @"select count(1) as count from (select FMATERIALID from T_PUR_PRICELIST t left join T_PUR_PRICELISTENTRY t1 on t.fid=t1.fid 
                              where 
                              t.FEFFECTIVEDATE<=@nowdate 
                              and t.FEXPIRYDATE>@nowdate
                              and t.FFORBIDSTATUS='A'
                              and t1.FROWAUDITSTATUS='A'
                              and t.FDOCUMENTSTATUS='C'
                              and t1. FDISABLESTATUS='B'
                              and t.FCREATEORGID=@purOrgId
                              and t.FSUPPLIERID=@supplierId)a";
            // Matches price-list headers created by purOrgId for this supplier whose window covers
            // date, with the expiry check strict. Because the entry status filters sit in the
            // WHERE clause, the left join acts like an inner join, so headers without matching
            // entries are not counted.
            List<SqlParam> @params = new List<SqlParam>();
            @params.Add(new SqlParam("@supplierId", KDDbType.Int64, supplierId));
            @params.Add(new SqlParam("@purOrgId", KDDbType.Int64, purOrgId));
            @params.Add(new SqlParam("@nowdate", KDDbType.DateTime, date));
            DynamicObjectCollection objs = DBUtils.ExecuteDynamicObject(ctx, sqlQuery, null, null, System.Data.CommandType.Text, @params.ToArray());
            return (objs != null && objs.Count > 0 && Convert.ToInt32(objs[0]["count"]) > 0);
        }



        /// <summary>
        /// 根据物料，返回目录中的供应商
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dynamicObjectCollection"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSuppliersFromCateLog(Context ctx, DynamicObjectCollection dynamicObjectCollection, long purOrgId, bool isCataLogSupportAuxProp=false)
        {
            string selFields = string.Empty;
            List<string> fidList = new List<string>();
            List<SqlParam> auxPars = new List<SqlParam>();
            DateTime nowDate = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            string when = string.Empty;
            // A null or empty input leaves fidList and when empty, so the query runs with an empty
            // @FID list and without the isEnable column.
            if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
            {
                //rowNum,matId,auxPropId
                for (int i = 0; i < dynamicObjectCollection.Count; i++)
                {
                    string materialId = string.Empty;
                    string strAuxProp = string.Empty;
                    // A row whose MATERIALID is null is skipped completely: it gets no fidList
                    // entry and no CASE branch.
                    if (dynamicObjectCollection[i]["MATERIALID"] != null)
                    {
                        selFields += string.Format(" {0} as rowNum", i + 1);
                        DynamicObject material = dynamicObjectCollection[i]["MATERIALID"] as DynamicObject;
                        if (material != null)
                        {
                            materialId = material["ID"].ToString();
                            DynamicObjectCollection materialAuxPty = material["MaterialAuxPty"] as DynamicObjectCollection;
                            string strAuxPropId = "0";
                            if (materialAuxPty != null && materialAuxPty.Count > 0)
                            {
                                if (isCataLogSupportAuxProp)
                                {
                                    //查询参加生成目录物料表的辅助属性的id
                                    var auxPro = materialAuxPty.Where(n => (bool)n["IsEnable1"]).ToList();
                                    DynamicObject auxProp = dynamicObjectCollection[i]["AuxPropId"] as DynamicObject;
                                    if (auxPro.Count > 0 && auxProp != null)
                                    {
                                        var list = auxPro.Select(n => n["AuxPropertyId_Id"].ToString()).ToList();
                                        if (list.Count > 0)
                                        {
                                            foreach (var listItem in list)
                                            {
                                                if (auxProp["F" + listItem + "_Id"] != null && !ObjectUtils.IsNullOrEmpty(auxProp["F" + listItem + "_Id"].ToString()))
                                                {
                                                    // Parameter names use the running count of auxPars,
                                                    // which also holds the @auxMat entries, so every
                                                    // name is unique across all rows.
                                                    string auxParName = "@auxVal" + auxPars.Count;
                                                    strAuxProp += " and d.FF" + listItem + "=" + auxParName;
                                                    auxPars.Add(new SqlParam(auxParName, KDDbType.String, auxProp["F" + listItem + "_Id"].ToString()));
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            // The entry format "rowNumber|materialId-auxPropId" is what inSql
                            // takes apart; row index 2 with material 100234 gives "3|100234-0".
                            // The parsing assumes the material id contains no '|' or '-'.
                            fidList.Add(i + 1 + "|" + materialId + "-" + strAuxPropId);
                        }
                        // A row with no aux conditions gets a branch matching only its own row
                        // number, so the branches of other rows are still reached.
                        if (!ObjectUtils.IsNullOrEmpty(strAuxProp))
                        {
                            // A row with aux conditions gets a branch that also checks its
                            // material and row number; row index 2, material 100234 and one aux
                            // value give " when temp.materialID=@auxMat2 and d.FF100001=@auxVal0
                            // and temp.rowNumber=3 then 1".
                            string matParName = "@auxMat" + i;
                            auxPars.Add(new SqlParam(matParName, KDDbType.String, materialId));
                            strAuxProp = " when temp.materialID=" + matParName + strAuxProp + " and temp.rowNumber=" + Convert.ToInt32(i + 1);
                            strAuxProp += " then 1";
                            when += strAuxProp;
                        }
                        else
                        {
                            strAuxProp = " when temp.rowNumber=" + Convert.ToInt32(i + 1);
                            strAuxProp += " then 1";
                            when += strAuxProp;
                        }
                    }
                }
                // All the branches are joined into one CASE that sets isEnable to 1 for a result
                // row matching its branch and to 0 otherwise. The trailing comma lets the CASE sit
                // in front of temp.rowNumber in the select list.
                if (!ObjectUtils.IsNullOrEmpty(when))
                {
                    when = " case " + when + " else 0 end as isEnable,";
                }
            }
            string materialWhere = string.Empty;
            // A purOrgId of zero or less drops the organization filter, and the @purOrgId
            // parameter is then left out below as well.
            if (purOrgId > 0)
            {
                materialWhere = " and t.FPURCHASEORGID=@purOrgId ";
            }

            // Splits @FID with fn_StrSplit and cuts each entry at '|' and '-' using substring and
            // charindex. For "3|100234-0", '|' is at position 2 and '-' at 9, which gives
            // rowNumber "3", materialID "100234" (6 characters from position 3) and auxpropId "0".
            string inSql = "(select rowNumber,materialID,auxpropId from (select substring(fid,1,charindex('|',fid)-1) as rowNumber,substring(fid,charindex('|',fid)+1,charindex('-',fid)-charindex('|',fid)-1) as materialID,substring(fid,charindex('-',fid)+1,len(fid)-charindex('-',fid)+1) as auxpropId from (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 2)) tmp)a)b)  temp";
            // Rows come from catalog entries of each requested material that are valid at nowdate
            // (strict expiry) and meet the status conditions, ordered by newest effective date and
            // then supplier number. The conditions on t and t1 sit in the WHERE clause, so a
            // requested material with no valid catalog entry produces no row. The supplier's
            // FMASTERID is returned next to the supplier id.
            string strSql = @"select {1}temp.rowNumber,temp.materialID,t1.FETYSUPPLIERID,e.FMASTERID from {0}   left join t_pur_catalogentry t1 on temp.materialID=t1.fmaterialid    
                           left join t_pur_catalog t on t1.FID=t.FID  
                           left join T_BD_FLEXSITEMDETAILV d on t1.FAUXPROPID=d.fid
                           left join T_BD_SUPPLIER e on t1.FETYSUPPLIERID=e.FSUPPLIERID
                              where 
                              t1.FEFFECTIVEDATE<=@nowdate 
                              and t1.FEXPIRYDATE>@nowdate
                             and t.FDOCUMENTSTATUS='A' and t.FFORBIDSTATUS='A' and t1.FFORBIDSTATUS='A'
                             {2}

                              and (exists (select 1 from T_BD_FLEXSITEMDETAILV b where b.fid=temp.materialID ) or temp.auxpropId=0)
                              order by t1.FEFFECTIVEDATE  desc,e.FNUMBER";
            strSql = string.Format(strSql, inSql, when, materialWhere);
            #region 参数化
            List<SqlParam> pars = new List<SqlParam>();
            // The whole fidList is bound as one array-valued parameter rather than written into
            // the SQL as literals.
            pars.Add(new SqlParam("@FID", KDDbType.String, fidList.ToArray()));
            if (!ObjectUtils.IsNullOrEmpty(materialWhere))
            {
                pars.Add(new SqlParam("@purOrgId", KDDbType.Int64, purOrgId));
            }
            pars.Add(new SqlParam("@nowdate", KDDbType.DateTime, nowDate));
            // The aux parameters go last and hold both the @auxVal and the @auxMat names used in
            // the CASE.
            pars.AddRange(auxPars);
            #endregion

            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, System.Data.CommandType.Text, pars.ToArray());
        }
        #endregion
    }
}
