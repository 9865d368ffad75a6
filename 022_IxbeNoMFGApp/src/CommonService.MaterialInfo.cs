/*
 * These are query helpers on the manufacturing common service. They read material, stock, customer
 * and bill-type data for callers that pass a context and a set of ids. Most methods send the ids
 * as one table-valued parameter and join it in SQL or through a query-builder extension join, then
 * shape the rows into dictionaries or lists keyed by those ids. The two order filters share one
 * pattern: load rows for the ids, group them by id, look up the bill type of each group's first
 * row in a cached dictionary, and drop ids whose bill type sets IsOperPickMtrl. Nothing is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 制造服务类
    /// 此类是一个通用性服务类，其服务方法均与具体的业务无关
    /// </summary>
    public partial class CommonService : ICommonService
    {
        #region 获取计划属性信息

        /// <summary>
        /// 判断物料的存货属性是否影响MRP
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="masteriId">物料内码</param>
        /// <param name="useOrgId">使用组织内码</param>
        /// <param name="InvptyId">存货类别内码</param>
        /// <param name="materialId">物料Id更新</param>
        /// <returns>Boolean</returns>
        public Boolean IsMaterialInvptyAffectPlan(Context ctx, long masteriId, long useOrgId, long InvptyId, long materialId = 0)
        {
            // The query joins each material row to its inventory-property rows. It returns true
            // when at least one row matches InvptyId and has both flags set to '1'. Which material
            // row is tested depends on the branch below.
            StringBuilder strSql = new StringBuilder();
            List<SqlParam> paramList = new List<SqlParam>();
            strSql.AppendLine("select t1.FMATERIALID from T_BD_MATERIAL  t1");
            strSql.AppendLine("inner join T_BD_MATERIALINVPTY t2 on t1.FMATERIALID=t2.FMATERIALID");
            strSql.AppendLine("where ");
            // A positive materialId selects the row directly, and masteriId and useOrgId are then
            // ignored. With materialId 0, which is the default, the master id together with the
            // use organization identifies the row.
            if (materialId > 0)
            {
                strSql.AppendLine("t1.FMATERIALID=@fMaterialId");
                paramList.Add(new SqlParam("@fMaterialId",KDDbType.Int64, materialId));
            }
            else
            {
                // The format string has no placeholders, so the two extra arguments add nothing to
                // the text. The values reach the query only through the two SqlParams added next.
                strSql.AppendFormat("t1.FMASTERID= @fmasteriId and t1.FUSEORGID=@fuseOrgId", masteriId, useOrgId).AppendLine();
                paramList.Add(new SqlParam("@fmasteriId", KDDbType.Int64, masteriId));
                paramList.Add(new SqlParam("@fuseOrgId", KDDbType.Int64, useOrgId));
            }

            // Both FISENABLE and FISAFFECTPLAN must be '1'. A disabled property, or one that does
            // not affect planning, makes the method return false.
            strSql.AppendLine("and t2.FINVPTYID=@fInvptyId and FISENABLE='1' and FISAFFECTPLAN='1'");
            paramList.Add(new SqlParam("@fInvptyId", KDDbType.Int64, InvptyId));

#pragma warning disable CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突
            var result = AppServiceContext.DBService.ExecuteDynamicObject(ctx, strSql.ToString(), null, paramList: paramList.ToArray());
#pragma warning restore CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突
            // A null result and an empty result both count as "does not affect plan".
            return result != null && result.Count > 0;
        }
        #endregion

        /// <summary>
        /// 根据指定的组织业务关系，获取仓库过滤信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">以组织内码</param>
        /// <param name="brTypePk">指定的组织业务关系类型</param>
        /// <param name="isPositive">指定的是否为正向判定，即isPositive=true时sourceUseOrg具有targetUseOrg提供的业务关系；isPositive=false时targetUseOrg具有sourceUseOrg提供的业务关系</param>
        /// <returns>仓库列表</returns>
        public List<DynamicObject> GetStockInfosByBizOrgRel(Context ctx, long orgId, long brTypePk, bool isPositive)
        {
            // Builds a FUSEORGID filter from the organizations linked to orgId by the
            // relationship, then loads stock objects through the view service with that filter.
            string strFilterClauseDefine = string.Empty;
            // 获取使用组织指定业务关系下赋权的组织
            object[] iSumsOrgIds = AppServiceContext.OrganizationService.GetOrgByBizRelationship(ctx, orgId, brTypePk, isPositive, false);
            // When no organization is linked by the relationship, the filter holds only orgId,
            // so only the stocks of orgId are loaded; orgId 0 loads the stocks of every use
            // organization.
            if (ObjectUtils.IsNullOrEmpty(iSumsOrgIds) || iSumsOrgIds.Length == 0)
            {
                strFilterClauseDefine = orgId == 0 ? " 1 = 1 " : string.Format(" FUSEORGID IN ({0}) ", orgId);
            }
            else
            {
                // orgId is always appended after the related organizations. For example, related
                // ids {101, 102} and orgId 100 give " FUSEORGID IN (101,102,100) ". In this branch
                // orgId 0 is appended as a literal 0 rather than turning into 1 = 1.
                strFilterClauseDefine = string.Format(" FUSEORGID IN ({0}) ", string.Join(",", iSumsOrgIds.Select<object, object>(oId => oId))
                                        + "," + orgId);
            }

            // The BD_STOCK form metadata supplies both the dynamic object type and the business
            // info that the view service needs to build the stock objects.
            FormMetadata stockMd = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "BD_STOCK", true);
#pragma warning disable CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突
            // IsShowUsed and IsShowApproved are passed with the filter, so only stocks that pass
            // the view service's used and approved checks are returned, limited to the chosen use
            // organizations.
            List<DynamicObject> sumsStockList = AppServiceContext.ViewService.Load(ctx,
                stockMd.BusinessInfo.GetDynamicObjectType(),
                new QueryBuilderParemeter()
                {
                    IsShowUsed = true,
                    IsShowApproved = true,
                    BusinessInfo = stockMd.BusinessInfo,
                    FormId = "BD_STOCK",
                    FilterClauseWihtKey = strFilterClauseDefine
                }).ToList();
#pragma warning restore CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突

            return sumsStockList;
        }
#pragma warning disable CS0436
        /// <summary>
        /// Maps each material id to its master id. The dictionary key is the material id and the
        /// value is the master id.
        /// </summary>
        public Dictionary<long, long> GetMaterialMasterid(Context ctx, List<long> lstMaterialId)
#pragma warning restore CS0436
        {
            Dictionary<long, long> ret = new Dictionary<long, long>();
            // An empty list returns an empty dictionary without querying.
            if (lstMaterialId.IsEmpty())
            {
                return ret;
            }
            string strSql = @"select FMATERIALID,FMASTERID from T_BD_MATERIAL T1 INNER JOIN table(fn_StrSplit(@FID, ',', 1)) T2 ON T1.FMATERIALID=T2.FID";
            // Duplicate ids are removed before they are sent. Ids with no T_BD_MATERIAL row simply
            // have no key in the result.
            using (var rs = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql, new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, lstMaterialId.Distinct().ToArray()) }))
            {
                while (rs.Read())
                {
                    //key=materialId,value=masterId
                    ret[Convert.ToInt64(rs[0])] = Convert.ToInt64(rs[1]);
                }
            }
            return ret;
        }

#pragma warning disable CS0436
        /// <summary>
        /// Loads full material objects restricted to the subset of fields listed below, through the
        /// cached loader.
        /// </summary>
        public List<DynamicObject> GetMaterialDataForConfirm(Context ctx, List<long> materialIdList)
#pragma warning restore CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突
        {
            if (materialIdList.IsEmpty())
            {
                return new List<DynamicObject>();
            }

            FormMetadata materialMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "BD_MATERIAL", true);

            // Only these field keys are loaded. A caller that reads any other material property
            // from the returned objects needs its key added to this list.
            List<string> subEntryKeys = new List<string>()
            {
                "FBKFLTime",
                "FPickStockId",
                "FPickBinId",
                "FStockId",
                "FStockPlaceId",
                "FIsMainPrd",
                "FErpClsID",
                "FMfgPolicyId",
                "FReserveType",
                "FInvPtyId",
                "FIsAffectPlan",
                "FCheckReturnMtrl",
                "FCheckSubRtnMtrl"
            };

            BusinessInfo bizInfo = materialMeta.BusinessInfo.GetSubBusinessInfo(subEntryKeys);
            // The ids are boxed to object because the loader takes an object array of primary
            // keys. The returned objects use the sub business info's type, not the full material
            // type.
            return MFGDataManagerUtil.LoadDataWithCache(ctx, materialIdList.Select(o => { return (object)o; }).ToArray(), bizInfo.GetDynamicObjectType(), false).ToList();
        }


#pragma warning disable CS0436
        /// <summary>
        /// Returns the customer ids whose master id is in the given list. A master id shared by
        /// several customer rows yields all of them, and the list is not deduplicated.
        /// </summary>
        public List<long> GetCustIdsByCustMasterIds(Context ctx, List<long> custMasterIds)
#pragma warning restore CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突
        {
            List<long> ret = new List<long>();
            if (custMasterIds.IsEmpty())
            {
                return ret;
            }
            // The join source is built from the distinct count of master ids. This count matches
            // the distinct array bound to @FID on the next line.
            string strSql = string.Format(@"SELECT A.FCUSTID FROM T_BD_CUSTOMER A INNER JOIN {0} B ON A.FMASTERID = B.FID ", StringUtils.GetSqlWithCardinality(custMasterIds.Distinct().Count(), "@FID ", 1, true));
            using (var rs = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql, new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, custMasterIds.Distinct().ToArray()) }))
            {
                while (rs.Read())
                {
                    ret.Add(Convert.ToInt64(rs[0]));
                }
            }
            return ret;
        }

        /// <summary>
        /// 过滤工序委外领料生产订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isEntry"></param>
        /// <param name="lstPPbomId"></param>
        /// <returns></returns>
        public List<long> FilterPPBomByOpt(Context ctx, bool isEntry, List<long> lstPPbomId)
        {
            // Null or empty input is returned as is, so a null list comes back as null.
            if (ListUtils.IsEmpty(lstPPbomId))
            {
                return lstPPbomId;
            }
            List<long> ret = new List<long>();
            // Ids are deduplicated first, so the result holds each id once. The result starts as a
            // full copy, and ids are only ever removed from it.
            lstPPbomId = lstPPbomId.Distinct().ToList();
            ret.AddRange(lstPPbomId);

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select mo.FID as moId,ppbom.fid as ppbomId,ppbom.fentryid as ppbomEntryId,FBILLTYPE as BillType_Id from t_prd_mo mo inner join t_prd_ppbomentry ppbom on mo.fid=ppbom.fmoid");
            // isEntry decides whether the input ids match BOM entry ids or BOM header ids. The
            // same choice decides the grouping key below.
            strSql.AppendFormat("inner join table(fn_StrSplit(@FID, ',', 1)) B on ppbom.{0}=B.FID", isEntry ? "fentryid" : "fid");
            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, ret.ToArray()));
#pragma warning disable CS0436
            DynamicObjectCollection dataSrouce = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql.ToString(), lstParam.ToArray());
#pragma warning restore CS0436
            // Rows are grouped by the same key used in the join, so each input id finds its own
            // rows.
            Dictionary<long, IGrouping<long, DynamicObject>> groupDatas = isEntry ?
                dataSrouce.GroupBy(p => Convert.ToInt64(p["ppbomEntryId"])).ToDictionary(d => d.Key) :
                dataSrouce.GroupBy(p => Convert.ToInt64(p["ppbomId"])).ToDictionary(d => d.Key);
            List<string> lstBillTypeId = dataSrouce.Select(p => p["BillType_Id"].ToString()).Distinct().ToList();
#pragma warning disable CS0436
            // The bill types are fetched once, for all distinct bill type ids in the result,
            // instead of once per order.
            Dictionary<string, DynamicObject> billTypeDic = MFGBaseDataHelperUtil.CreateBillTypeDicCache(ctx, lstBillTypeId);
#pragma warning restore CS0436
            IGrouping<long, DynamicObject> theOrderGroupDatas;
            DynamicObject theOrderDatas;
            string theBillTypeId;
            DynamicObject billTypeDatas;
            bool isOperPickMtrl;
            // An id is kept when it has no rows or when its bill type is not in the cache. Only a
            // cached bill type with IsOperPickMtrl true removes it. For example, input [5, 5, 7]
            // where 7's bill type sets the flag returns [5].
            foreach (long ppbomId in lstPPbomId)
            {
                theOrderGroupDatas = null;
                if (groupDatas.TryGetValue(ppbomId, out theOrderGroupDatas))
                {
                    // Only the first row of the group decides the bill type, so the other rows in
                    // the group are never consulted.
                    theOrderDatas = theOrderGroupDatas.FirstOrDefault();
                    theBillTypeId = theOrderDatas["BillType_Id"].ToString();
                    billTypeDatas = null;
                    if (billTypeDic.TryGetValue(theBillTypeId, out billTypeDatas))
                    {
                        // A missing IsOperPickMtrl value reads as false, which keeps the id.
                        isOperPickMtrl = DataEntityExtend.GetDynamicValue<bool>(billTypeDatas, "IsOperPickMtrl", false);
                        if (isOperPickMtrl)
                        {
                            ret.Remove(ppbomId);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 过滤工序委外的生产订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="isEntry">是否原始分录标识</param>
        /// <param name="lstMoId"></param>
        /// <returns></returns>
        public List<long> FilterMoByOpt(Context ctx, bool isEntry, List<long> lstMoId)
        {
            // Null or empty input is returned unchanged, and a null list comes back as null.
            if (ListUtils.IsEmpty(lstMoId))
            {
                return lstMoId;
            }
            // Unlike the BOM filter, this copy keeps duplicates. The loop visits every occurrence,
            // so for input [3, 3] with a flagged bill type, both copies are removed.
            List<long> ret = new List<long> { };
            ret.AddRange(lstMoId);
            // This builds the property name of the MO entry id, "FTreeEntity_FEntryId". It serves
            // both as the selected EntryId and as the join key when isEntry is true.
            string FIdPropertyName = string.Format("{0}_{1}", "FTreeEntity", "FEntryId");
            var qbf = new QueryBuilderParemeter();
            qbf.FormId = "PRD_MO";
            qbf.SelectItems = SelectorItemInfo.CreateItems($@"FID AS ID,{FIdPropertyName} AS EntryId,FBillType AS BillType_Id");
            // The split id table is joined on its FId column. The join uses either the entry id or
            // the header FID, depending on isEntry.
            ExtJoinTableDescription ett = new ExtJoinTableDescription()
            {
                TableName = "table(fn_StrSplit(@spFId,',',1))",
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = isEntry ? FIdPropertyName : "FID"
            };
            qbf.ExtJoinTables.Add(ett);
            // The ids are deduplicated for the query only. The returned list still follows
            // lstMoId.
            qbf.SqlParams.Add(new SqlParam("@spFId", KDDbType.udt_inttable, lstMoId.Distinct().ToArray()));

            DynamicObjectCollection dataSrouce = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, qbf);

            // The grouping key follows isEntry, matching the join key above, so the lookups by
            // moId in the loop line up with the queried rows.
            Dictionary<long, IGrouping<long, DynamicObject>> groupDatas = isEntry ?
                dataSrouce.GroupBy(p => Convert.ToInt64(p["EntryId"])).ToDictionary(d => d.Key) :
                dataSrouce.GroupBy(p => Convert.ToInt64(p["Id"])).ToDictionary(d => d.Key);

            List<string> lstBillTypeId = dataSrouce.Select(p => p["BillType_Id"].ToString()).Distinct().ToList();
            // One cached lookup serves every distinct bill type in the result.
            Dictionary<string, DynamicObject> billTypeDic = MFGBaseDataHelperUtil.CreateBillTypeDicCache(ctx, lstBillTypeId);

            IGrouping<long, DynamicObject> theOrderGroupDatas;
            DynamicObject theOrderDatas;
            string theBillTypeId;
            DynamicObject billTypeDatas;
            bool isOperPickMtrl;
            foreach (long moId in lstMoId)
            {
                theOrderGroupDatas = null;
                if (groupDatas.TryGetValue(moId, out theOrderGroupDatas))
                {
                    theOrderDatas = theOrderGroupDatas.FirstOrDefault();
                    theBillTypeId = theOrderDatas["BillType_Id"].ToString();
                    billTypeDatas = null;
                    if (billTypeDic.TryGetValue(theBillTypeId, out billTypeDatas))
                    {
                        // A missing flag counts as false, so the order stays in the result.
                        isOperPickMtrl = DataEntityExtend.GetDynamicValue<bool>(billTypeDatas, "IsOperPickMtrl", false);
                        if (isOperPickMtrl)
                        {
                            //需要过滤的工序委外生产订单
                            ret.Remove(moId);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 刷新数据映射表
        /// </summary>
        /// <param name="ctx">Context</param>
        public void RefreshDataMapObject(Context ctx)
        {
            // Delegates entirely to MFGBillFieldLinkUtil and passes only the context.
            MFGBillFieldLinkUtil.RefreshDataMapObject(ctx);
        }

#pragma warning disable CS0436
        public DynamicObject GetMaterialStockFromProduce(Context ctx, long useOrgId, long materialId)
#pragma warning restore CS0436
        {
            DynamicObject relatedData = null;
            // Returns null without querying when either id is 0.
            if (useOrgId == 0 || materialId == 0)
            {
                return relatedData;
            }

            // The self-join on FMASTERID lets materialId be the material row of any organization.
            // The query then returns the pick stock and bin from the production page of the
            // sibling row that belongs to useOrgId.
            string strSql = @" SELECT p.FPICKSTOCKID AS STOCKID, p.FPICKBINID as STOCKPLACEID FROM T_BD_MATERIAL m  INNER JOIN T_BD_MATERIALPRODUCE p ON p.FMATERIALID = m.FMATERIALID  INNER JOIN T_BD_MATERIAL t ON m.FMASTERID = t.FMASTERID  WHERE m.FUSEORGID = @useOrgId AND t.FMATERIALID = @materialId ";
#pragma warning disable CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突
            DynamicObjectCollection dataColl = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql,
                new SqlParam("@useOrgId", KDDbType.Int64, useOrgId),
                new SqlParam("@materialId", KDDbType.Int64, materialId));
#pragma warning restore CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突
            // If several rows match, the first is taken. No match returns null.
            relatedData = dataColl.FirstOrDefault();
            return relatedData;
        }

#pragma warning disable CS0436
        public DynamicObject GetMaterialStockFromStock(Context ctx, long useOrgId, long materialId)
#pragma warning restore CS0436
        {
            DynamicObject relatedData = null;
            // Returns null when either id is 0, as in the production-page variant.
            if (useOrgId == 0 || materialId == 0)
            {
                return relatedData;
            }

            // This is the same master-id self-join as the production-page query, but it reads
            // FSTOCKID and FSTOCKPLACEID from the stock page. Because the aliases are the same,
            // callers can read either result through STOCKID and STOCKPLACEID.
            string strSql = @" SELECT p.FSTOCKID AS STOCKID, p.FSTOCKPLACEID as STOCKPLACEID FROM T_BD_MATERIAL m  INNER JOIN T_BD_MATERIALSTOCK p ON p.FMATERIALID = m.FMATERIALID  INNER JOIN T_BD_MATERIAL t ON m.FMASTERID = t.FMASTERID  WHERE m.FUSEORGID = @useOrgId AND t.FMATERIALID = @materialId ";
#pragma warning disable CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突
            DynamicObjectCollection dataColl = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql,
                new SqlParam("@useOrgId", KDDbType.Int64, useOrgId),
                new SqlParam("@materialId", KDDbType.Int64, materialId));
#pragma warning restore CS0436 // 类型“ DBUtils”与继承的公共基类“ DBUtils”中的类型冲突
            // The first matching row is returned, or null when none matches.
            relatedData = dataColl.FirstOrDefault();
            return relatedData;
        }


        /// <summary>
        /// 获取指定单据的单据类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fIds">单据集合</param>
        /// <param name="formId">单据标识</param>
        /// <returns>单据ID对应的单据类型关系</returns>
#pragma warning disable CS0436
        public Dictionary<long, string> GetBillType(Context ctx, List<long> fIds, string formId)
#pragma warning restore CS0436
        {
            // Empty or null input returns null, while a query with no rows returns an empty
            // dictionary. Callers must handle both.
            if (ListUtils.IsEmpty(fIds)) return null;
            Dictionary<long, string> dicBillType = new Dictionary<long, string>();
            QueryBuilderParemeter meter = new QueryBuilderParemeter();
            List<SqlParam> lstParam = new List<SqlParam>();
            // The split id table is joined on the form's FID, so only bills whose ids were passed
            // are read.
            ExtJoinTableDescription extJoinSPTable = new ExtJoinTableDescription()
            {
                TableName = "TABLE(fn_StrSplit(@FIDS,',',1))",
                TableNameAs = "SPB",
                FieldName = "FID",
                ScourceKey = "FID"
            };
            meter.ExtJoinTables.Add(extJoinSPTable);

            lstParam.Add(new SqlParam("@FIDS", KDDbType.udt_inttable, fIds.Select(li => { return Convert.ToInt64(li); }).ToArray()));

            meter.FormId = formId;
            // Only rows whose FCANCELSTATUS is 'A' are returned. Ids filtered out here have no key
            // in the result.
            meter.FilterClauseWihtKey = @" FCANCELSTATUS='A' ";
            meter.SelectItems.Add(new SelectorItemInfo("FBILLTYPEID") { PropertyName = "FBILLTYPEID" });
            meter.SelectItems.Add(new SelectorItemInfo("FID") { PropertyName = "FID" });

            DynamicObjectCollection dy = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, meter, lstParam);
            if (ListUtils.IsEmpty(dy)) return dicBillType;
            string billtypeId;
            long FId;
            foreach (var item in dy)
            {
                // A missing bill type is stored as null, and a missing FID reads as 0.
                billtypeId = DataEntityExtend.GetDynamicValue<string>(item, "FBILLTYPEID", null);
                FId = DataEntityExtend.GetDynamicValue<long>(item, "FID", 0);
                // Several rows can share an FID. The first row read sets the bill type, and later
                // rows are skipped.
                if (!dicBillType.Keys.Contains(FId))
                {
                    dicBillType.Add(FId, billtypeId);
                }
            }
            return dicBillType;

        }

        /// <summary>
        /// 获取物料分组的最小领料数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialIds"></param>
        /// <returns></returns>
#pragma warning disable CS0436
        public Dictionary<long, decimal> GetMaterialMinIssueQty(Context ctx, List<long> materialIds)
#pragma warning restore CS0436
        {
            Dictionary<long, decimal> materialGroup = new Dictionary<long, decimal>();
            // Reads FMINISSUEQTY from the production page of each requested material through a
            // split-table join.
            string strSql = @"SELECT FMATERIALID,FMINISSUEQTY FROM T_BD_MATERIALPRODUCE T1 INNER JOIN TABLE(fn_StrSplit(@FMATERIALID,',',1)) T2 ON T1.FMATERIALID=T2.FID ";
            // The ids are deduplicated before being bound as the table parameter.
            SqlParam param = new SqlParam("@FMATERIALID", KDDbType.udt_inttable, materialIds.Distinct().ToArray());
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql, new List<SqlParam>() { param }))
            {
                while (reader.Read())
                {
                    var key = Convert.ToInt64(reader[0]);
                    // When a material has more than one production row, the first value read is
                    // kept.
                    if (!materialGroup.ContainsKey(key))
                    {
                        materialGroup.Add(key, Convert.ToDecimal(reader[1]));
                    }
                }
            }
            return materialGroup;
        }

        /// <summary>
        /// 获取订单在制产品收集的批号
        /// </summary>
        /// <param name="ctx">context</param>
        /// <param name="orderEntryIds">订单物料分录IDs</param>
        /// <param name="orderType">订单类型</param>
        /// <returns>最近一次在制产品收集的批号信息</returns>
        public List<DynamicObject> GetOrderWipMtrlLots(Context ctx, List<long> orderEntryIds, string orderType)
        {
            //工序在制品还未开发，现在先屏蔽在制品批号功能
            switch (orderType)
            {
                case "PRD_MO":
                    return null;
                case "SUB_SUBREQORDER":
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取订单在制产品收集的批号
        /// </summary>
        /// <param name="ctx">context</param>
        /// <param name="orderEntryIds">订单物料分录IDs</param>
        /// <param name="orderType">订单类型</param>
        /// <param name="transOutDate">领料单过账日期</param>
        /// <returns>截止指定日期最近一次在制产品收集的批号信息</returns>
        public List<DynamicObject> GetOrderWipMtrlLots(Context ctx, List<long> orderEntryIds, string orderType,DateTime transOutDate)
        {
            // Dispatches on the order type to the MO or subcontract-request lookup and passes the
            // cutoff date through. Any other order type returns null.
            switch (orderType)
            {
                case "PRD_MO":
                    return this.GetMOWIPMtrlLots(ctx, orderEntryIds, transOutDate);
                case "SUB_SUBREQORDER":
                    return this.GetSubReqWIPMtrlLots(ctx, orderEntryIds,transOutDate);
                default:
                    return null;
            }
        }
    }
}
