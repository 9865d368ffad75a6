/*
 * Answers planning queries about reservation links, the records that tie demand bills to supply
 * bills. It works out which MRP data-policy mapping applies to a form, reads bills through that
 * mapping, and assembles reservation link trees from the planning link tables or their MRP-run
 * copies. A dictionary filled in the constructor gives the first guess at the mapping id.
 * GetMrpLinkData tries that dictionary for the requested side, then for the opposite side, then
 * falls back to T_MRP_DATAPOLICY, and most bill-reading methods start from its result. The tree
 * methods gather links either through ReserveDataService or through a session temp table, add
 * nodes from the conversion log, and finally fold inventory supply rows together. The delete path
 * first collects link ids by demand, then removes link entries whose supply is absent from an MRP
 * supply table, then removes link headers left with no entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts.SCM;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.MFG.PLN.App.Core.SimuMrp.SimReserve;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.Core
{
    /// <summary>
    /// Stateless apart from the mapping dictionary. Most methods create a fresh ReserveDataService
    /// or load metadata on each call instead of keeping it on the instance.
    /// </summary>
    public class ReserveLinkQueryService : IReserveLinkQueryService
    {
        /// <summary>
        /// Both table names are virtual properties and are formatted into SQL text. A derived class
        /// can therefore send every query here that uses these properties (the parent-demand
        /// lookup, the manual-reserve lookup, the demand-id lookup and the release deletes) to
        /// other tables.
        /// </summary>
        public virtual string TABLE_PLN_RESERVELINK { get { return "T_PLN_RESERVELINK"; } }
        public virtual string TABLE_PLN_RESERVELINKENTRY { get { return "T_PLN_RESERVELINKENTRY"; } }
        /// <summary>
        /// Keys are the side prefix FDEMANDENTITY or FSUPPLYENTITY followed by the upper-cased form
        /// id. For PLN_PLANORDER the destination control entity is appended as well. Values are
        /// MRP_DATAPOLICY primary keys. The dictionary belongs to each instance and is filled once
        /// per construction.
        /// </summary>
        private Dictionary<string, long> _mappingDataId = new Dictionary<string, long>();

        /// <summary>
        /// Every key is written in upper case because GetMrpLinkData and IsDemand call ToUpper on
        /// the key they build before looking it up. Dictionary.Add throws on a repeated key, so
        /// each key added here must be unique.
        /// </summary>
        public ReserveLinkQueryService()
        {
            _mappingDataId.Add("FDEMANDENTITYSAL_SALEORDER", 40055);
            _mappingDataId.Add("FDEMANDENTITYPLN_FORECAST", 40056);
            //需求端
            _mappingDataId.Add("FDEMANDENTITYPRD_PPBOM", 40058);
            _mappingDataId.Add("FDEMANDENTITYSUB_PPBOM", 40059);
            _mappingDataId.Add("FDEMANDENTITYPRD_FEEDMTRL", 40060);
            _mappingDataId.Add("FDEMANDENTITYSUB_FEEDMTRL", 40061);
            _mappingDataId.Add("FDEMANDENTITYPRD_RETURNMTRL", 40062);
            _mappingDataId.Add("FDEMANDENTITYSUB_RETURNMTRL", 40063);
            _mappingDataId.Add("FDEMANDENTITYPLN_PLANORDER", 40064);
            _mappingDataId.Add("FDEMANDENTITYSTK_MISDELIVERY", 40065);
            _mappingDataId.Add("FDEMANDENTITYSTK_TRANSFEROUT", 40066);
            _mappingDataId.Add("FDEMANDENTITYSTK_TRANSFERDIRECT", 40067);
            _mappingDataId.Add("FDEMANDENTITYENG_BOMEXPANDBILL", 40224);
            _mappingDataId.Add("FDEMANDENTITYBD_SAFESTOCKBILL", 40268);
            _mappingDataId.Add("FDEMANDENTITYPLN_REQUIREMENTORDER", 40269);

            
            //供给端
            _mappingDataId.Add("FSUPPLYENTITYSTK_INVENTORY", 40068);
            _mappingDataId.Add("FSUPPLYENTITYPRD_MO", 40069);
            _mappingDataId.Add("FSUPPLYENTITYSUB_SUBREQORDER", 40070);
            _mappingDataId.Add("FSUPPLYENTITYPRD_PPBOM", 40071);
            _mappingDataId.Add("FSUPPLYENTITYSUB_PPBOM", 40072);
            _mappingDataId.Add("FSUPPLYENTITYPUR_PURCHASEORDER", 40073);
            _mappingDataId.Add("FSUPPLYENTITYPUR_REQUISITION", 40074);
            _mappingDataId.Add("FSUPPLYENTITYPLN_PLANORDER", 40075);
            // For planned orders the dictionary distinguishes which entity is linked. The bare
            // form key and the FBILLHEAD key share one id, while FENTITY and FENTITYCOBY each have
            // their own. Example: supply side, formId PLN_PLANORDER, dstControlEntity FEntity
            // gives the key FSupplyEntityPLN_PLANORDERFEntity, which upper-cases to
            // FSUPPLYENTITYPLN_PLANORDERFENTITY and finds 40077.
            _mappingDataId.Add("FSUPPLYENTITYPLN_PLANORDERFBILLHEAD", 40075);
            _mappingDataId.Add("FSUPPLYENTITYPLN_PLANORDERFENTITY", 40077);
            _mappingDataId.Add("FSUPPLYENTITYPLN_PLANORDERFENTITYCOBY", 40076);
            _mappingDataId.Add("FSUPPLYENTITYSTK_MISCELLANEOUS", 40078);
            _mappingDataId.Add("FSUPPLYENTITYSTK_TRANSFERIN", 40079);
            _mappingDataId.Add("FSUPPLYENTITYSTK_TRANSFERDIRECT", 40080);
            _mappingDataId.Add("FSUPPLYENTITYPLN_REQUIREMENTORDER", 40270);
            _mappingDataId.Add("FSUPPLYENTITYENG_BOMEXPANDBILL", 40277);
        }

        /// <summary>
        /// Database fallback for the mapping id. backupFlag picks the source control entity:
        /// FDemandEntity when true, FSupplyEntity when false. The query takes the first
        /// T_MRP_DATAPOLICY row whose destination form matches. When no row matches it returns 0
        /// and leaves isDemand exactly as the caller passed it.
        /// </summary>
        public long GetMappingDataId(Context ctx, string FormId, bool backupFlag,ref bool isDemand)
        {
            #region 取MRP映射方案行
            //单据的映射对应
            long rtnValue = 0;
            string entryKey = backupFlag ? "FDemandEntity" : "FSupplyEntity";
            var sqlParam = new List<SqlParam>();
            sqlParam.Add(new SqlParam("@formId", KDDbType.String, FormId));
            sqlParam.Add(new SqlParam("@entryKey", KDDbType.String, entryKey));
            string strSql = "select top 1 FID from T_MRP_DATAPOLICY where FDSTFORMID=@formId and FSRCCONTROLENTITY =@entryKey ";
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql, sqlParam))
            {
                // The query returns at most one row because of top 1. When a row is read, isDemand
                // is set to the side that was searched, which is how GetMrpLinkData learns the
                // side actually matched.
                while (reader.Read())
                {
                    rtnValue = Convert.ToInt64(reader["FID"]);
                    isDemand = backupFlag;
                }
            }
            return rtnValue;
            #endregion
        }

        /// <summary>
        /// Resolves the data-policy object for a form and reports through isDemand which side it
        /// matched. Returns null when no id is found. Otherwise it returns the array from
        /// LoadFromCache for a single id. Example: formId STK_INVENTORY with isDemand true misses
        /// FDEMANDENTITYSTK_INVENTORY, flips to supply, finds FSUPPLYENTITYSTK_INVENTORY = 40068,
        /// and hands back isDemand false.
        /// </summary>
        public DynamicObject[] GetMrpLinkData(Context ctx, string formId, ref bool isDemand,string dstControlEntity = "")
        {
            #region 取MRP映射方案行
            long rtnValue = 0;
            // demand keeps the caller's original side. The database fallback below therefore
            // searches that side, not the flipped one, and on a hit resets isDemand to it.
            bool demand = isDemand;
            string fsrcControlEntity = isDemand ? "FDemandEntity" : "FSupplyEntity";
            // The entity suffix is used only when formId equals PLN_PLANORDER exactly. That check
            // is case-sensitive even though the dictionary lookup upper-cases the whole key.
            string key = fsrcControlEntity + formId + (formId == "PLN_PLANORDER" ? dstControlEntity : "");
            _mappingDataId.TryGetValue(key.ToUpper(), out rtnValue);
            if (rtnValue == 0)
            {
                // The opposite side is tried next. If neither the dictionary nor the database
                // produces an id, the method returns null and isDemand stays flipped.
                isDemand = !isDemand;
                fsrcControlEntity = isDemand ? "FDemandEntity" : "FSupplyEntity";
                key = fsrcControlEntity + formId + (formId == "PLN_PLANORDER" ? dstControlEntity : "");
                _mappingDataId.TryGetValue(key.ToUpper(), out rtnValue);
            }

            if (rtnValue == 0)
            {
                rtnValue = GetMappingDataId(ctx, formId, demand,ref isDemand);
            }
            if (rtnValue == 0)
            {
                return null;
            }
            // The MRP_DATAPOLICY form metadata is loaded only to obtain the dynamic object type
            // that LoadFromCache needs to build the policy object.
            FormMetadata mappingMeta = AppServiceContext.MetadataService.Load(ctx, "MRP_DATAPOLICY", true) as FormMetadata;

            return AppServiceContext.ViewService.LoadFromCache(ctx, new object[] { rtnValue }, mappingMeta.BusinessInfo.GetDynamicObjectType());
            #endregion
        }
        /// <summary>
        /// Runs the same three-step resolution as GetMrpLinkData but returns only the side that
        /// matched, without loading the policy object. When nothing matches anywhere, the returned
        /// value is the opposite of the isDemand argument.
        /// </summary>
        public bool IsDemand(Context ctx, string formId, bool isDemand, string dstControlEntity = "")
        {
            #region 取MRP映射方案行
            long rtnValue = 0;
            bool demand = isDemand;
            string fsrcControlEntity = isDemand ? "FDemandEntity" : "FSupplyEntity";
            string key = fsrcControlEntity + formId + (formId == "PLN_PLANORDER" ? dstControlEntity : "");
            _mappingDataId.TryGetValue(key.ToUpper(), out rtnValue);
            if (rtnValue == 0)
            {
                isDemand = !isDemand;
                fsrcControlEntity = isDemand ? "FDemandEntity" : "FSupplyEntity";
                key = fsrcControlEntity + formId + (formId == "PLN_PLANORDER" ? dstControlEntity : "");
                _mappingDataId.TryGetValue(key.ToUpper(), out rtnValue);
            }

            if (rtnValue == 0)
            {
                // Only the effect on isDemand matters here; the id assigned to rtnValue is not
                // read afterwards.
                rtnValue = GetMappingDataId(ctx, formId, demand, ref isDemand);
            }
            return isDemand;
            #endregion
        }

        /// <summary>
        /// 获取组装部件的需求单据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="materialId"></param>
        /// <returns></returns>
        public List<OriBillInfo> GetOnlyInParentDemandBills(Context ctx, string materialId)
        {
            // Collects parent demand bills for a material: production order entries, subcontract
            // request entries, and planned orders whose material or supply material matches. Each
            // branch joins to the link table where the link's parent id points at that bill and
            // the parent form id is fixed. materialId must parse as a 64-bit integer or
            // Convert.ToInt64 throws.
            List<OriBillInfo> lstRelationLinks = new List<OriBillInfo>();
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendLine("select T2.FPARENTFORMID,T1.fid,T1.fentryid from t_prd_moentry AS T1 ");
            // Production and subcontract branches join on the entry id (FINTPARENTENTRYID). The
            // planned-order branch below joins on the header id (FINTPARENTID), because planned
            // orders are linked at header level.
            sbQuery.AppendFormat(" inner join {0} AS T2 ON T1.fentryid=T2.FINTPARENTENTRYID AND T2.FPARENTFORMID='PRD_MO' ", TABLE_PLN_RESERVELINK);
            sbQuery.AppendLine(" where ");
            sbQuery.AppendLine("  T1.fmaterialid=@materialId ");
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@materialId", KDDbType.Int64, Convert.ToInt64(materialId)));
            sbQuery.AppendLine(" UNION ALL ");
            sbQuery.AppendLine("select T2.FPARENTFORMID,T1.fid,T1.fentryid from T_SUB_REQORDERentry AS T1 ");
            sbQuery.AppendFormat(" inner join {0} AS T2 ON T1.fentryid=T2.FINTPARENTENTRYID AND T2.FPARENTFORMID='SUB_SUBREQORDER' ", TABLE_PLN_RESERVELINK);
            sbQuery.AppendLine(" where  ");
            sbQuery.AppendLine("  T1.fmaterialid=@materialId1");
            // Each placeholder gets its own parameter name (@materialId to @materialId3) even
            // though all carry the same value. Adding a branch means adding a matching SqlParam.
            sqlParams.Add(new SqlParam("@materialId1", KDDbType.Int64, Convert.ToInt64(materialId)));

            sbQuery.AppendLine(" UNION ALL ");
            // The literal 0 stands in for the entry id so the three UNION ALL branches return the
            // same column count and order.
            sbQuery.AppendLine("select T2.FPARENTFORMID,T1.fid,0 as fentryid  from t_pln_planorder AS T1 ");
            sbQuery.AppendFormat(" inner join {0} AS T2 ON T1.fid=T2.FINTPARENTID  AND T2.FPARENTFORMID='PLN_PLANORDER' ", TABLE_PLN_RESERVELINK);
            sbQuery.AppendLine(" where  ");
            sbQuery.AppendLine("  (T1.fmaterialid=@materialId2 or T1.FSUPPLYMATERIALID=@materialId3) ");
            sqlParams.Add(new SqlParam("@materialId2", KDDbType.Int64, Convert.ToInt64(materialId)));
            sqlParams.Add(new SqlParam("@materialId3", KDDbType.Int64, Convert.ToInt64(materialId)));

            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sbQuery.ToString(),sqlParams))
            {
                // UNION ALL keeps duplicates. A bill referenced by several link rows is returned
                // once per link row.
                while (reader.Read())
                {
                    // Column 0 is FPARENTFORMID, which is compared case-insensitively below to
                    // decide whether an entry id is carried.
                    string parenetformId = Convert.ToString(reader[0]);
                    //如果是计划订单，不设置FENTRYDI，
                    if (StringUtils.EqualsIgnoreCase(parenetformId, "PLN_PLANORDER"))
                    {
                        lstRelationLinks.Add(new OriBillInfo(parenetformId, Convert.ToString(reader["fid"]), ""));
                    }
                    else
                    {
                        lstRelationLinks.Add(new OriBillInfo(parenetformId, Convert.ToString(reader["fid"]), Convert.ToString( reader["fentryid"])));
                    }
                }
            }
            return lstRelationLinks;
        }

        /// <summary>
        /// 查询物料的手工锁库对应关系
        /// </summary>
        public List<OriBillInfo> GetSrcBillByMamualReserve(Context ctx, string materialId)
        {
            // Returns the source triples (form, inter id, entry id) of link rows with FINTDEMANDID
            // equal to 0 whose source is a production order, forecast or sales order entry for the
            // given material. The three branches differ only in the joined entry table and the
            // fixed source form id.
            List<OriBillInfo> lstRelationLinks = new List<OriBillInfo>();
            StringBuilder sbQuery = new StringBuilder();

            sbQuery.AppendLine("select t1.FSRCFORMID,t1.FSRCINTERID,t1.FSRCENTRYID");
            // AppendFormat adds no line break. The trailing spaces in the format text are what
            // separate the table alias from the following inner join, so they must be kept if this
            // text is edited.
            sbQuery.AppendFormat("from {0}  t1 ", TABLE_PLN_RESERVELINK);
            sbQuery.AppendLine("inner join T_PRD_MOENTRY t2 on t1.FSRCFORMID='PRD_MO' and t1.FINTSRCID=t2.FID and t1.FINTSRCENTRYID=t2.FENTRYID ");
            sbQuery.AppendLine("where t1.FINTDEMANDID=0 and t2.FMATERIALID =@materialId ");

            sbQuery.AppendLine("UNION ALL");

            sbQuery.AppendLine("select t1.FSRCFORMID,t1.FSRCINTERID,t1.FSRCENTRYID");
            sbQuery.AppendFormat("from {0}  t1 ", TABLE_PLN_RESERVELINK);
            sbQuery.AppendLine("inner join T_PLN_FORECASTENTRY t2 on t1.FSRCFORMID='PLN_FORECAST' and t1.FINTSRCID=t2.FID and t1.FINTSRCENTRYID=t2.FENTRYID");
            sbQuery.AppendLine("where t1.FINTDEMANDID=0 and t2.FMATERIALID =@materialId1");

            sbQuery.AppendLine("UNION ALL");

            sbQuery.AppendLine("select t1.FSRCFORMID,t1.FSRCINTERID,t1.FSRCENTRYID");
            sbQuery.AppendFormat("from {0}  t1 ", TABLE_PLN_RESERVELINK);
            sbQuery.AppendLine("inner join T_SAL_ORDERENTRY t2 on t1.FSRCFORMID='SAL_SaleOrder' and t1.FINTSRCID=t2.FID and t1.FINTSRCENTRYID=t2.FENTRYID");
            sbQuery.AppendLine("where t1.FINTDEMANDID=0 and t2.FMATERIALID =@materialId2 ");

            List<SqlParam> sqlParams = new List<SqlParam>();
            // Three parameters carry the same material id, one for each placeholder named in the
            // three branches.
            sqlParams.Add(new SqlParam("@materialId", KDDbType.Int64, Convert.ToInt64(materialId)));
            sqlParams.Add(new SqlParam("@materialId1", KDDbType.Int64, Convert.ToInt64(materialId)));
            sqlParams.Add(new SqlParam("@materialId2", KDDbType.Int64, Convert.ToInt64(materialId)));
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sbQuery.ToString(), sqlParams))
            {
                while (reader.Read())
                {
                    lstRelationLinks.Add(new OriBillInfo(Convert.ToString(reader["FSRCFORMID"]), Convert.ToString(reader["FSRCINTERID"]), Convert.ToString(reader["FSRCENTRYID"])));
                }
            }
            return lstRelationLinks;

        }

        /// <summary>
        /// 查询主物料的需求变更对应关系
        /// </summary>
        public List<OriBillInfo> GetPLByMasteridInReserveLinkEntry(Context ctx, string materialId)
        {
           // Finds planned orders whose own material or supply material equals materialId and that
           // appear as supply (FINTSUPPLYID) in link-entry rows. Those entry rows must hold a
           // material sharing FMASTERID with the given material, which widens the match to sibling
           // materials under the same master.
           List<OriBillInfo> lstRelationLinks = new List<OriBillInfo>();
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendLine(" select tp.fid fid from t_pln_planorder tp where exists ( ");
            sbQuery.AppendFormat(" 	select t0.fsupplyinterid fid from {0} t0 where t0.fsupplyformid=@supplyFormid and exists  ",this.TABLE_PLN_RESERVELINKENTRY);
            sbQuery.AppendLine(" 	( ");
            sbQuery.AppendLine(" 		select 1 from t_bd_material t1  ");
            sbQuery.AppendLine(" 		where exists(select 1 from t_bd_material t2 where  t2.fmaterialid=@materialId and t1.fmasterid=t2.fmasterid) ");
            sbQuery.AppendLine(" 		and t0.fMaterialid = t1.fmaterialid ");
            sbQuery.AppendLine(" 	) ");
            sbQuery.AppendLine(" 	and t0.FINTSUPPLYID=tp.fid ");
            // Unlike the other material queries, this one references @materialId three times with
            // a single SqlParam.
            sbQuery.AppendLine(" ) and (tp.fmaterialid=@materialId or tp.fsupplymaterialid=@materialId) ");
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@supplyFormid", KDDbType.String, "PLN_PLANORDER"));
            sqlParams.Add(new SqlParam("@materialId", KDDbType.Int64, Convert.ToInt64(materialId)));
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sbQuery.ToString(), sqlParams))
            {
                while (reader.Read())
                {
                    // Planned orders are returned at header level with an empty entry id, matching
                    // how GetOnlyInParentDemandBills reports them.
                    lstRelationLinks.Add(new OriBillInfo("PLN_PLANORDER", Convert.ToString(reader["fid"]), ""));
                }
            }
            return lstRelationLinks;

        }

        /// <summary>
        /// Returns the target field keys of the form's data-policy mapping, or null when no policy
        /// resolves. isDemand is a value parameter here, so any flip made by GetMrpLinkData stays
        /// inside this method.
        /// </summary>
        public IEnumerable<string> GetBillMapFieldByFormId(Context ctx, string formId ,bool isDemand, string dstControlEntity = "")
        {
            IEnumerable<string> lstFields = new List<string>();
            DynamicObject[] dataPolicys = GetMrpLinkData(ctx, formId,ref isDemand, dstControlEntity);
            if (ListUtils.IsEmpty(dataPolicys))
            {
                return null;
            }

            Dictionary<string, string> parameter = new Dictionary<string, string>(new IxbeNo.Core.MFG.Utils.IgnoreCaseStringComparer());
            // The consignment flag comes from the MFG_PLNParam system profile, default false. It
            // is passed as the quoted SQL literal '1' or '0' under the name MRP.IsConsign so
            // mapping expressions can reference it.
            bool isConsign = AppServiceContext.CommonService.GetSystemProfile<bool>(ctx,0, "MFG_PLNParam", "IsConsign", false);
            parameter["MRP.IsConsign"] = string.Format("'{0}'", isConsign ? "1" : "0");
            lstFields = MrpModel.Util.MrpDataPolicyUtil.GetMappingTargetFields(ctx, dataPolicys.FirstOrDefault(),
                null, dctParamCache: parameter, procVarFunc: (para, strDstKey) =>
                {
                    // Any other #...# variable is replaced by the word null. The pattern is greedy
                    // and runs from the first # to the last #. Example: "#A# + #B#" becomes just
                    // "null", not "null + null".
                    return Regex.Replace(strDstKey, @"#[\w\W]+#", "null");
                });
            return lstFields;
        }

        public DynamicObject[] GetAllRelationLink(Context ctx, List<OriBillInfo> billInfos)
        {
            // Convenience overload that loads PLN_RESERVELINK metadata and always reads from the
            // database (isGetCache false).
            FormMetadata linkMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_RESERVELINK", true);
            return this.GetAllRelationLink(ctx, billInfos, linkMeta.BusinessInfo, false);

        }

        public DynamicObject[] GetAllRelationLink(Context ctx,List<OriBillInfo> billInfos, Kingdee.BOS.Core.Metadata.BusinessInfo linkBusinessInfo, bool isGetCache)
        {
            // A new ReserveDataService is created on each call; the lookup itself is done there.
            ReserveDataService service = new ReserveDataService(ctx);
            return service.GetAllRelationLink(billInfos, linkBusinessInfo, isGetCache);
        }

        public virtual DynamicObject[] GetReserveLinkByLLCDemand(Context ctx, IEnumerable<OriBillInfo> demandBillInfo, Kingdee.BOS.Core.Metadata.BusinessInfo linkBusinessInfo)
        {
            // Virtual, so a derived class can change how links are found for low-level-code demand
            // bills. By default it delegates to ReserveDataService.
            ReserveDataService service = new ReserveDataService(ctx);
            return service.GetReserveLinkByLLCDemand(demandBillInfo, linkBusinessInfo);
        }

        /// <summary>
        /// Reads the given bills through the form's MRP mapping and returns one row per matched
        /// bill record, or null when no policy, no mapping or no rows are found. Options read from
        /// queryOption: dstControlEntity, selectFields, lstExceptField, statusField and
        /// yieldQtyField. The material link field decides whether bills are filtered by entry id or
        /// by header id.
        /// </summary>
        public List<DynamicObject> GetBillInfoWithMrpMapBill(Context ctx, string formId, List<OriBillInfo> billInfos, bool isDemand, OperateOption queryOption)
        {
            string dstControlEntity = queryOption.GetVariableValue<string>("dstControlEntity");
            List<string> selectFields = queryOption.GetVariableValue<List<string>>("selectFields");
            List<string> lstExceptField = queryOption.GetVariableValue<List<string>>("lstExceptField");
            if (ListUtils.IsEmpty(lstExceptField))
            {
                lstExceptField = new List<string>();
            }
            string materialFieldKey = string.Empty;
            IEnumerable<string> dstFields = null;
            // billInfos is copied to a list at once; a null argument throws here.
            List<OriBillInfo> lstBillInfo = billInfos.ToList();
            DynamicObject[] dataPolicys = GetMrpLinkData(ctx, formId, ref isDemand, dstControlEntity);
            // The material field key is chosen after GetMrpLinkData has run, because isDemand may
            // have been flipped to the side the policy actually matched.
            if (isDemand)
            {
                materialFieldKey = "FDMaterialId";
            }
            else
            {
                materialFieldKey = "FSMaterialId";
            }

            if (ObjectUtils.IsNullOrEmpty(dataPolicys) || dataPolicys.Count() < 1)
            {
                return null;
            }

            DynamicObject mapping = dataPolicys.FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(mapping))
            {
                return null;
            }
            DynamicObjectCollection policyLink = mapping["LinkEntity"] as DynamicObjectCollection;
            // The link entity pairs policy source fields with bill destination fields. The first
            // destination field paired with the demand or supply material key identifies the bill
            // field that carries the material.
            string linkFieldKey = policyLink
                .Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicObjectItemValue<string>("SrcFieldKey"), materialFieldKey))
                .Select(p => p.GetDynamicObjectItemValue<string>("DstFieldKey")).FirstOrDefault();
            FormMetadata billMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, formId, true);
            Field billMappingField = billMeta.BusinessInfo.GetField(linkFieldKey);
            QueryBuilderParemeter parament = new QueryBuilderParemeter();
            List<string> lstIds;
            string fidFieldKey = "FID";
            // When that field sits on an entry entity, the filter key becomes entity key,
            // underscore, entry primary key name. For example FTreeEntity with FEntryID gives
            // FTreeEntity_FEntryID, and the bills' EntryID values are used. Otherwise FID and the
            // InterID values are used.
            if (billMappingField.Entity is EntryEntity)
            {
                fidFieldKey = billMappingField.Entity.Key + "_" + billMappingField.Entity.EntryPkFieldName;
                lstIds = lstBillInfo.Select(p => p.EntryID).ToList();
            }
            else
            {
                lstIds = lstBillInfo.Select(p => p.InterID).ToList();
            }
            // The id filter is an extra join to the rows of fn_StrSplit. When the id list is empty
            // no join is added, so the query is not restricted by bill.
            if (!ListUtils.IsEmpty(lstIds))
            {
                // The third fn_StrSplit argument and the table-valued parameter type follow the
                // entity key type: 2 with a varchar table for string keys, 1 with an int table
                // otherwise. Duplicate ids are removed first.
                bool isStringPk = billMappingField.Entity.PkFieldType.Equals(typeof(string));
                ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                {
                    TableName = string.Format("TABLE(fn_StrSplit(@spFId,',',{0}))", isStringPk ? "2" : "1"),
                    TableNameAs = "sp",
                    FieldName = "FId",
                    ScourceKey = fidFieldKey
                };
                parament.ExtJoinTables.Add(extJoinTable);
                parament.SqlParams.Add(new SqlParam("@spFId",
                    isStringPk ? KDDbType.udt_varchartable : KDDbType.udt_inttable,
                    lstIds.Distinct().ToArray()));
            }

            // Explicit selectFields from the option take precedence. Otherwise the mapping's
            // target fields are used, minus lstExceptField, with the same IsConsign variable and
            // placeholder replacement as GetBillMapFieldByFormId.
            if (!ListUtils.IsEmpty(selectFields))
            {
                dstFields = selectFields;
            }
            else
            {
                bool isConsign = AppServiceContext.CommonService.GetSystemProfile<bool>(ctx, 0, "MFG_PLNParam", "IsConsign", false);
                Dictionary<string, string> parameter = new Dictionary<string, string>(new IxbeNo.Core.MFG.Utils.IgnoreCaseStringComparer());
                parameter["MRP.IsConsign"] = string.Format("'{0}'", isConsign ? "1" : "0");
                dstFields = MrpDataPolicyUtil.GetMappingTargetFields(ctx, mapping,
                    lstExceptField, parameter, procVarFunc: (para, strDstKey) =>
                    {
                        return Regex.Replace(strDstKey, @"#[\w\W]+#", "null");
                    });
            }

            bool statusField = false;
            // The bill status column is added, aliased as DocumentStatus, only when the option
            // exists, is true, and the form has a bill status field.
            if (queryOption.TryGetVariableValue<bool>("statusField", out statusField))
            {
                if (statusField)
                {
                    Field statusFd = billMeta.BusinessInfo.GetBillStatusField();
                    if (!ObjectUtils.IsNullOrEmpty(statusFd))
                    {
                        // ToList creates a new list before Add, so the caller's selectFields list
                        // is not changed by the extra columns.
                        dstFields = dstFields.ToList();
                        ((List<string>)dstFields).Add(statusFd.Key + " As DocumentStatus");
                    }
                }
            }

            string yieldQtyField = string.Empty;
            // When the yieldQtyField option is present, its text is appended unchanged as one more
            // select item.
            if (queryOption.TryGetVariableValue<string>("yieldQtyField", out yieldQtyField))
            {
                dstFields = dstFields.ToList();
                ((List<string>)dstFields).Add(yieldQtyField);
            }

            parament.FormId = formId;
            List<SelectorItemInfo> selectItems = SelectorItemInfo.CreateItems(dstFields.ToArray());
            List<SelectorItemInfo> lstSelectItems = new List<SelectorItemInfo>();
            foreach (SelectorItemInfo selectItem in selectItems)
            {
                // Expression items are rebuilt with a string property type, so expression results
                // come back as text whatever their SQL type.
                if (selectItem is SelectorExprItemInfo)
                {
                    SelectorExprItemInfo exprItem = new SelectorExprItemInfo(selectItem.Key)
                    {
                        Key = selectItem.Key,
                        PropertyName = selectItem.PropertyName,
                        PropertyType = typeof(string)
                    };
                    // For production and subcontract material lists on the demand side, the
                    // BaseDemandQty expression reads FBaseNeedQty in place of FBaseMustQty; every
                    // other form keeps the mapping's expression.
                    if (StringUtils.EqualsIgnoreCase(formId, "PRD_PPBOM") || StringUtils.EqualsIgnoreCase(formId, "SUB_PPBOM"))
                    {
                        if (isDemand && exprItem.PropertyName == "BaseDemandQty")
                        {
                            exprItem.Key = exprItem.Key.Replace("FBaseMustQty", "FBaseNeedQty");
                        }
                    }
                    lstSelectItems.Add(exprItem);
                }
                else
                {
                    lstSelectItems.Add(selectItem);
                }
            }
            parament.SelectItems = lstSelectItems;
            // The filter parameter is passed inside parament.SqlParams, so no extra parameter list
            // is given here.
            DynamicObjectCollection dyc = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, parament, null);
            if (ObjectUtils.IsNullOrEmpty(dyc))
            {
                return null;
            }

            // The identity Select only copies the collection into a List<DynamicObject>.
            return dyc.Select(c =>
            {
                return c;
            }).ToList();
        }

        /// <summary>
        /// Wraps the plain arguments in an OperateOption. lstExceptField is set to null, which the
        /// option-based overload turns into an empty list, so no mapped field is excluded.
        /// </summary>
        public List<DynamicObject> GetBillInfoWithMrpMapBill(Context ctx, string formId, List<OriBillInfo> billInfos, bool isDemand, string dstControlEntity = "", List<string> selectFields = null)
        {
            OperateOption queryOption = OperateOption.Create();
            queryOption.SetVariableValue("dstControlEntity", dstControlEntity);
            queryOption.SetVariableValue("selectFields", selectFields);
            queryOption.SetVariableValue("lstExceptField", null);
            return GetBillInfoWithMrpMapBill(ctx, formId, billInfos, isDemand, queryOption);
        }

        /// <summary>
        /// Builds one unexecuted query description per distinct form id in lstBillInfo, for callers
        /// that run the queries themselves. Each form resolves its own policy from a fresh copy of
        /// isDemand, so one form's side flip does not carry over to the next group.
        /// </summary>
        public virtual List<QueryBuilderParemeter> GetBillQueryParemeter(
            Context ctx, IEnumerable< OriBillInfo> lstBillInfo,
            bool isDemand )
        {
            bool isRealParentInfo = true;
            List<QueryBuilderParemeter> lstRtn = new List<QueryBuilderParemeter>();
            var formIdGroup = lstBillInfo.GroupBy(p => p.FormID);
            foreach (var formIdGroupItem in formIdGroup)
            {
                var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, formIdGroupItem.Key, true);
                var bilInfos = formIdGroupItem.ToList();
                bool demand = isDemand;
                //取查询业务对象的数据
                var dataPolicy = GetMrpLinkData(ctx, formIdGroupItem.Key, ref demand).FirstOrDefault();
                // Target fields come from MrpModelUtil without IsConsign or placeholder handling,
                // unlike the methods above.
                var dstFields = MrpModelUtil.GetMappingTargetFields(ctx, dataPolicy);
                string materialFieldKey = demand ? "FDMaterialId" : "FSMaterialId";
                //关联的物料
                DynamicObjectCollection policyLink = dataPolicy["LinkEntity"] as DynamicObjectCollection;
                string linkFieldKey = policyLink
                    .Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicObjectItemValue<string>("SrcFieldKey"), materialFieldKey))
                    .Select(p => p.GetDynamicObjectItemValue<string>("DstFieldKey")).FirstOrDefault();
                //关联的目标对象
                Field billMappingField = formMetadata.BusinessInfo.GetField(linkFieldKey);
                QueryBuilderParemeter parament = new QueryBuilderParemeter();
                string fidFieldKey = "FID";
                isRealParentInfo = true;
                List<string> filterIds;
                // Only a material field on the header entity switches filtering to InterID. Entry
                // entities, and the case where the field was not found, keep the entry-id branch.
                if (billMappingField != null && billMappingField.Entity is HeadEntity)
                {
                    isRealParentInfo = false;
                }
                if (isRealParentInfo)
                {
                    fidFieldKey = billMappingField.Entity.Key + "_" + billMappingField.Entity.EntryPkFieldName;
                    filterIds = bilInfos.Select(p => p.EntryID).ToList();
                }
                else
                {
                    filterIds = bilInfos.Select(p => p.InterID).ToList();
                }

                if (!ListUtils.IsEmpty(filterIds))
                {
                    // The two branches differ only in the fn_StrSplit mode and the table-valued
                    // parameter type; both join sp.FId to the chosen id key.
                    if (billMappingField.Entity.PkFieldType.Equals(typeof(string)))
                    {
                        ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                        {
                            /*
                             * 不能写 TABLE_TABLE
                             * ORA-14551: 无法在查询中执行 DML 操作ORA-06512: 在 line 1
                             * 添加2方便计算 varchar2
                             */
                            TableName = "TABLE(fn_StrSplit(@spFId,',',2))",
                            TableNameAs = "sp",
                            FieldName = "FId",
                            ScourceKey = fidFieldKey
                        };
                        parament.ExtJoinTables.Add(extJoinTable);

                        parament.SqlParams.Add(new SqlParam("@spFId",
                            KDDbType.udt_varchartable,
                            filterIds.Distinct().ToArray()));
                    }
                    else
                    {

                        ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                        {
                            TableName = "TABLE(fn_StrSplit(@spFId,',',1))",
                            TableNameAs = "sp",
                            FieldName = "FId",
                            ScourceKey = fidFieldKey
                        };
                        parament.ExtJoinTables.Add(extJoinTable);

                        parament.SqlParams.Add(new SqlParam("@spFId",
                            KDDbType.udt_inttable,
                            filterIds.Distinct().ToArray()));
                    }
                }

                // BusinessInfo is set instead of FormId, so the query is built from the metadata
                // already loaded for this group.
                parament.BusinessInfo = formMetadata.BusinessInfo;
                parament.SelectItems = SelectorItemInfo.CreateItems(dstFields.ToArray());
                lstRtn.Add(parament);

            }
            return lstRtn;
        }

        /// <summary>
        /// Same per-form query building as the overload above, plus an inner join to the MRP
        /// material data of one computation. Mapped fields are resolved with mrpSchemeSqlVarItems
        /// as the variable values.
        /// </summary>
        public List<QueryBuilderParemeter> GetBillQueryParemeter(
            Context ctx, IEnumerable<OriBillInfo> lstBillInfo,
            bool isDemand, string t_MRP_MATERIALDATA, string t_MRP_MATERIALDATA_C, string computeId,
            Dictionary<string, string> mrpSchemeSqlVarItems)
        {
            bool isRealParentInfo = true;
            List<QueryBuilderParemeter> lstRtn = new List<QueryBuilderParemeter>();
            var formIdGroup = lstBillInfo.GroupBy(p => p.FormID);
            foreach (var formIdGroupItem in formIdGroup)
            {
                var formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, formIdGroupItem.Key, true);
                var bilInfos = formIdGroupItem.ToList();
                bool demand = isDemand;
                //取查询业务对象的数据
                var dataPolicy = GetMrpLinkData(ctx, formIdGroupItem.Key, ref demand).FirstOrDefault();
                var dstFields = MrpDataPolicyUtil.GetMappingTargetFields(ctx, dataPolicy, null, mrpSchemeSqlVarItems, null);
                string materialFieldKey = demand ? "FDMaterialId" : "FSMaterialId";
                //关联的物料
                DynamicObjectCollection policyLink = dataPolicy["LinkEntity"] as DynamicObjectCollection;
                string linkFieldKey = policyLink
                    .Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicObjectItemValue<string>("SrcFieldKey"), materialFieldKey))
                    .Select(p => p.GetDynamicObjectItemValue<string>("DstFieldKey")).FirstOrDefault();
                //关联的目标对象
                Field billMappingField = formMetadata.BusinessInfo.GetField(linkFieldKey);
                QueryBuilderParemeter parament = new QueryBuilderParemeter();
                string fidFieldKey = "FID";
                isRealParentInfo = true;
                // queryFieldKey starts as the material field's column name and, for entry-level
                // fields, gets the entity's table alias prefixed so it can serve as the join
                // source column.
                string queryFieldKey = billMappingField.FieldName;
                List<string> filterIds;
                if (billMappingField != null && billMappingField.Entity is HeadEntity)
                {
                    isRealParentInfo = false;
                }
                if (isRealParentInfo)
                {
                    fidFieldKey = billMappingField.Entity.Key + "_" + billMappingField.Entity.EntryPkFieldName;
                    filterIds = bilInfos.Select(p => p.EntryID).ToList();
                    queryFieldKey = billMappingField.Entity.TableAlias + "." + queryFieldKey;
                }
                else
                {
                    filterIds = bilInfos.Select(p => p.InterID).ToList();
                }

                if (!ListUtils.IsEmpty(filterIds))
                {
                    if (billMappingField.Entity.PkFieldType.Equals(typeof(string)))
                    {
                        ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                        {
                            TableName = "TABLE(fn_StrSplit(@spFId,',',2))",
                            TableNameAs = "sp",
                            FieldName = "FId",
                            ScourceKey = fidFieldKey
                        };
                        parament.ExtJoinTables.Add(extJoinTable);

                        parament.SqlParams.Add(new SqlParam("@spFId",
                            KDDbType.udt_varchartable,
                            filterIds.Distinct().ToArray()));
                    }
                    else
                    {
                        ExtJoinTableDescription extJoinTable = new ExtJoinTableDescription
                        {
                            TableName = "TABLE(fn_StrSplit(@spFId,',',1))",
                            TableNameAs = "sp",
                            FieldName = "FId",
                            ScourceKey = fidFieldKey
                        };
                        parament.ExtJoinTables.Add(extJoinTable);

                        parament.SqlParams.Add(new SqlParam("@spFId",
                            KDDbType.udt_inttable,
                            filterIds.Distinct().ToArray()));
                    }
                    // needCsdScrap uses the caller's isDemand, not the resolved demand. It also
                    // becomes true when the form's FormIdFieldName equals STK_Inventory.
                    bool needCsdScrap = false;
                    if (!isDemand
                        || StringUtils.EqualsIgnoreCase(formMetadata.BusinessInfo.GetForm().FormIdFieldName, "STK_Inventory"))
                    {
                        needCsdScrap = true;
                    }
                    // The derived table selects MRP material rows for @computeId and is aliased
                    // with the t_MRP_MATERIALDATA_C name. On the supply side, or in the inventory
                    // case, the bill's material column is matched to FMasterId; otherwise it is
                    // matched to FMaterialId.
                    ExtJoinTableDescription mrpMaterialJoin = new ExtJoinTableDescription
                    {
                        TableName = string.Format("(select mc.FCsdScrap,md.FMaterialId,md.FMasterId from {0} md inner join {1}  mc on md.fentryid=mc.fentryid where md.fcomputeid=@computeId)",
                            t_MRP_MATERIALDATA, t_MRP_MATERIALDATA_C),
                        TableNameAs = t_MRP_MATERIALDATA_C,
                        FieldName = needCsdScrap ? "FMasterId" : "FMaterialId",
                        ScourceKey = queryFieldKey
                    };
                    // Both joins and the @computeId parameter are added only when there are ids to
                    // filter by.
                    parament.ExtJoinTables.Add(mrpMaterialJoin);
                    parament.SqlParams.Add(new SqlParam("@computeId", KDDbType.String, computeId));
                }

                parament.BusinessInfo = formMetadata.BusinessInfo;
                parament.SelectItems = SelectorItemInfo.CreateItems(dstFields.ToArray());
                lstRtn.Add(parament);

            }
            return lstRtn;
        }

        /// <summary>
        /// Returns entryId and seqNo pairs for the given entry ids. Returns null when no policy, no
        /// link rows or no material mapping resolves, or when the material field is not on an entry
        /// entity that has a sequence field.
        /// </summary>
        public DynamicObjectCollection GetBillSeqNo(Context ctx, string formId, List<string> lstEntryId, bool isDemand)
        {
            string materialFieldKey = string.Empty;
            if (isDemand)
            {
                materialFieldKey = "FDMaterialId";
            }
            else
            {
                materialFieldKey = "FSMaterialId";
            }
            DynamicObject[] dataPolicys = GetMrpLinkData(ctx, formId,ref isDemand, "");
            // The key is picked again after resolution, so the earlier choice made from the
            // caller's isDemand has no effect on the result.
            materialFieldKey = isDemand ? "FDMaterialId" : "FSMaterialId";
            if (ListUtils.IsEmpty(dataPolicys))
            {
                return null;
            }

            DynamicObject mapping = dataPolicys.FirstOrDefault();
            MrpModelUtil.GetMappingTargetFields(ctx, mapping);
            DynamicObjectCollection policyLink = mapping["LinkEntity"] as DynamicObjectCollection;
            if (ListUtils.IsEmpty(policyLink))
            {
                return null;
            }

            // Only the first destination field paired with the material key is used to locate the
            // entry entity.
            List<string> materialFields = policyLink
                 .Where(p => StringUtils.EqualsIgnoreCase(p.GetDynamicObjectItemValue<string>("SrcFieldKey"), materialFieldKey))
                 .Select(p => p.GetDynamicObjectItemValue<string>("DstFieldKey")).ToList();

            if (ListUtils.IsEmpty(materialFields))
            {
                return null;
            }
            //读取目标单据的分录行
            string linemateriaFieldKey = materialFields.FirstOrDefault();
            FormMetadata billMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, formId, true);
            Field fd = billMeta.BusinessInfo.GetField(linemateriaFieldKey);

            if (fd.Entity is EntryEntity && !string.IsNullOrWhiteSpace(fd.Entity.SeqFieldKey))
            {
                QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
                string idFieldKey = fd.Entity.Key + "_" + fd.Entity.EntryPkFieldName;
                string seqFieldKey = fd.Entity.Key + "_" + fd.Entity.SeqFieldKey;
                queryParam.BusinessInfo = billMeta.BusinessInfo;
                queryParam.SelectItems.Add(CreateSelectItem(idFieldKey, "entryId"));
                queryParam.SelectItems.Add(CreateSelectItem(seqFieldKey, "seqNo"));
                // The ids are always sent as a varchar table with fn_StrSplit mode 2, whatever the
                // entry key's type.
                ExtJoinTableDescription extjoinTable = new ExtJoinTableDescription
                {
                    TableName = "TABLE(fn_StrSplit(@spFId,',',2))",
                    TableNameAs = "sp",
                    FieldName = "FID",
                    ScourceKey = idFieldKey
                };
                List<SqlParam> param = new List<SqlParam>
                {
                    new SqlParam("@spFId",KDDbType.udt_varchartable,lstEntryId.Distinct().ToArray())
                };
                queryParam.ExtJoinTables.Add(extjoinTable);
                return AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryParam, param);
            }
            return null;
        }

        /// <summary>
        /// Reads the conversion log for rows of type 3 whose target is the given purchase-order
        /// line and whose source form is SUB_SUBREQORDER. It returns their source form, inter id
        /// and entry id. All identifiers are bound as strings.
        /// </summary>
        public DynamicObjectCollection GetSubconByPurOrder(Context ctx, OriBillInfo poBill)
        {
            //关系数据中记录了关联的对象
            string strSql = "select FSRCFORMID,FSRCINTERID,FSRCENTRYID from T_PLN_LINKCONVERTLOG where ftargetformid=@targetFormId and ftargetinterid=@targetInterId and ftargetentryid=@targetEntryId and fconverttype=3 and fsrcformid=@srcFormId ";

            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@targetFormId", KDDbType.String, poBill.FormID));
            paramList.Add(new SqlParam("@targetInterId", KDDbType.String, poBill.InterID));
            paramList.Add(new SqlParam("@targetEntryId", KDDbType.String, poBill.EntryID));
            paramList.Add(new SqlParam("@srcFormId", KDDbType.String, "SUB_SUBREQORDER"));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, strSql, paramList.ToArray());
        }

        /// <summary>
        /// Builds a selector whose result property is named aliasName, e.g. entryId or seqNo in
        /// GetBillSeqNo.
        /// </summary>
        private SelectorItemInfo CreateSelectItem(string key, string aliasName)
        {
            return new SelectorItemInfo(key)
            {
                PropertyName = aliasName
            };
        }

        /// <summary>
        /// Delegates to ReserveDataService; queryType is passed through unchanged and defaults to
        /// 0.
        /// </summary>
        public IEnumerable<DynamicObject> GetLinkConvertLog(Context ctx, IEnumerable<OriBillInfo> billInfo, int queryType = 0)
        {
            ReserveDataService service = new ReserveDataService(ctx);
            return service.GetLinkConvertLogByBillInfo(billInfo, queryType);
        }

        public IOperationResult GetReserveLinkTree(Context ctx, IEnumerable<OriBillInfo> billInfo)
        {
            // Loads PLN_RESERVELINK metadata and forwards to the overload below.
            FormMetadata linkMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_RESERVELINK", true);
            return this.GetReserveLinkTree(ctx, billInfo, linkMeta.BusinessInfo);
        }

        /// <summary>
        /// Builds the link tree for the given bills. It gets the related link views, collects their
        /// distinct source triples, fetches conversion logs of type 2 for sources from PRD_MO or
        /// SUB_SUBREQORDER, and merges both lists through CreateReserveLinkTree. The
        /// List&lt;ReserveLinkView&gt; is returned in FuncResult.
        /// </summary>
        public IOperationResult GetReserveLinkTree(Context ctx, IEnumerable<OriBillInfo> billInfo, Kingdee.BOS.Core.Metadata.BusinessInfo linkMetaSubBusinessInfo)
        {
            OperationResult result = new OperationResult();
            ReserveDataService service = new ReserveDataService(ctx);
            //关系数据
            //本方法是获取有关联的关系链，所以获取的关系不会为空
            List<ReserveLinkView> reserveLinkViewFother = service.GetAllRelationLinkViewForQuery(billInfo, linkMetaSubBusinessInfo, false);
            //库存单据
            List<OriBillInfo> srcBillInfos = reserveLinkViewFother.Select(p => new OriBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID)).Distinct(new OriBillCompare()).ToList();
            List<string> srcFormIds = new List<string>();
            srcFormIds.Add("PRD_MO");
            srcFormIds.Add("SUB_SUBREQORDER");
            //关系数据中记录了关联的对象
            IEnumerable<ReserveLinkConvertLogView> logResults = service.GetLinkConvertLog(srcBillInfos, srcFormIds, 2);
            //合并
            List<ReserveLinkView> results = CreateReserveLinkTree(reserveLinkViewFother, logResults);
            result.FuncResult = results;
            return result;
        }

        /// <summary>
        /// Same tree building as GetReserveLinkTree, but the links come from the MRP run tables for
        /// computerId through GetMrpReserveLink instead of from ReserveDataService.
        /// </summary>
        public IOperationResult GetMrpReserveLinkTree(Context ctx, IEnumerable<OriBillInfo> billInfo, string computerId, OperateOption option)
        {
            OperationResult result = new OperationResult();
            ReserveDataService service = new ReserveDataService(ctx);
            //关系数据
            //本方法是获取有关联的关系链，所以获取的关系不会为空
            List<ReserveLinkView> reserveLinkViewFother = GetMrpReserveLink(ctx, billInfo, computerId, option);
            //库存单据
            List<OriBillInfo> srcBillInfos = reserveLinkViewFother.Select(p => new OriBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID)).Distinct(new OriBillCompare()).ToList();
            List<string> srcFormIds = new List<string>();
            srcFormIds.Add("PRD_MO");
            srcFormIds.Add("SUB_SUBREQORDER");
            //关系数据中记录了关联的对象
            IEnumerable<ReserveLinkConvertLogView> logResults = service.GetLinkConvertLog(srcBillInfos, srcFormIds, 2);
            //合并
            List<ReserveLinkView> results = CreateReserveLinkTree(reserveLinkViewFother, logResults);
            result.FuncResult = results;
            return result;
        }
        
        /// <summary>
        /// Finds MRP run links related to the given bills in two passes through one session temp
        /// table. Pass one matches bills against demand, source, parent or entry supply columns and
        /// yields distinct source triples. Pass two reloads the temp table with those triples and
        /// collects the ids of links whose source matches. Returns an empty list for empty input.
        /// </summary>
        private List<ReserveLinkView> GetMrpReserveLink(Context ctx, IEnumerable<OriBillInfo> billInfo, string computerId, OperateOption option)
        {
            List<ReserveLinkView> reserveLinkViews = new List<ReserveLinkView>();
            List<object> linkIds = new List<object>();
            DynamicObject[] objs = new List<DynamicObject>().ToArray();
            if (ListUtils.IsEmpty(billInfo))
            {
                return reserveLinkViews;
            }
            // Dedup key for a source triple, e.g. PRD_MO, 100 and 200 give "PRD_MO||100||200".
            string formatter = "{0}||{1}||{2}";
            using (var scope = new SessionScope())
            {
                string struct1 = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                string tableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_RESERVEQUERY", struct1);
                DataTable datatable_bill = AppServiceContext.Utils.CreateReserveMemTable(tableName);
                DataRow row;
                foreach (OriBillInfo item in billInfo)
                {
                    row = datatable_bill.NewRow();
                    row.BeginEdit();
                    row["FFormId"] = item.FormID;
                    row["FInterId"] = item.InterID;
                    row["FEntryId"] = item.EntryID;
                    row.EndEdit();
                    datatable_bill.Rows.Add(row);
                    //BOS特性，主单据默认为没有此1标识符的fileid，取的时候，无法获取主单据仅查分录对应的数据
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID)) 
                    {
                        row = datatable_bill.NewRow();
                        row.BeginEdit();
                        row["FFormId"] = item.FormID;
                        row["FInterId"] = item.InterID;
                        row["FEntryId"] = " ";
                        row.EndEdit();
                        datatable_bill.Rows.Add(row);
                    }
                }
                if (datatable_bill.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, datatable_bill);
                }
                // The index is built only when more than 100 bills were passed, counting input
                // bills rather than temp rows.
                if (billInfo.Count() > 100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx,
                        tableName, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }
                StringBuilder strSql = GetMrpReserveSrcQuerySql(tableName);
                List<SqlParam> computeParams = new List<SqlParam>();
                computeParams.Add(new SqlParam("@computerId", KDDbType.String, computerId));
                HashSet<string> pairs = new HashSet<string>();

                if (strSql.Length > 0)
                {
                    DataTable datatable_billpair = AppServiceContext.Utils.CreateReserveMemTable(tableName);
                    using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql.ToString(), computeParams))
                    {
                        while (reader.Read())
                        {
                            string fsrcformid = Convert.ToString(reader["fsrcformid"]);
                            string fsrcinterid = Convert.ToString(reader["fsrcinterid"]);
                            string fsrcentryid = Convert.ToString(reader["fsrcentryid"]);
                            string str = string.Format(formatter, fsrcformid, fsrcinterid, fsrcentryid);
                            // The HashSet drops triples repeated across the UNION ALL branches or
                            // across rows, so each source triple is inserted only once in the
                            // second pass.
                            if (!pairs.Contains(str))
                            {
                                pairs.Add(str);
                                row = datatable_billpair.NewRow();
                                row.BeginEdit();
                                row["FFormId"] = fsrcformid;
                                row["FInterId"] = fsrcinterid;
                                row["FEntryId"] = fsrcentryid;
                                row.EndEdit();
                                datatable_billpair.Rows.Add(row);
                            }
                        }

                    }
                    //减少临时表的数据量，保证关联查询的性能.
                    if (datatable_billpair.Rows.Count > 0)
                    {
                        // The temp table is emptied before reuse: TRUNCATE on SQL Server, DELETE
                        // on other databases. It then holds only the source triples, which keeps
                        // the second join small.
                        if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                        {
                            AppServiceContext.DBService.Execute(ctx, $"TRUNCATE TABLE {tableName}");
                        }
                        else
                        {
                            AppServiceContext.DBService.Execute(ctx, $"DELETE FROM {tableName}");
                        }
                        DBUtils.BulkInserts(ctx, datatable_billpair);
                        strSql.Clear();
                        strSql.AppendFormat("select  a.FId from {0} a ", "t_mrp_reservelink");
                        strSql.AppendFormat(" inner join {0} b ", tableName);
                        strSql.AppendLine(" on a.fsrcformid=b.FFormId"); 
                        strSql.AppendLine(" and a.fsrcinterid=b.FInterId");
                        // Links must belong to the same computation (FGENERATEID) and have a
                        // non-null FBASEDEMANDUNITID to be returned.
                        strSql.Append(" and a.fsrcentryid=b.FEntryId and a.FGENERATEID=@computerId and a.FBASEDEMANDUNITID is not null ;");
                        using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql.ToString(), computeParams))
                        {
                            while (reader.Read())
                            {
                                linkIds.Add(reader["FId"]);                                
                            }
                        }
                    }
                }
                // The temp table is dropped inside the session scope whether or not any link was
                // found.
                DBUtils.DropSessionTemplateTable(ctx, tableName);
            }
            FormMetadata linkMeta = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_RESERVELINK", true);
            // The table renames are made on the object returned by CreateCopy rather than on
            // linkMeta itself. This lets the PLN_RESERVELINK view types read the MRP run tables
            // for the first two entities.
            FormMetadata copyLinkMeta =(FormMetadata)ObjectUtils.CreateCopy(linkMeta);
            copyLinkMeta.BusinessInfo.Entrys[0].TableName = "T_MRP_RESERVELINK";
            copyLinkMeta.BusinessInfo.Entrys[1].TableName = "T_MRP_RESERVELINKENTRY";
            objs = AppServiceContext.ViewService.Load(ctx, linkIds.Distinct().ToArray(), copyLinkMeta.BusinessInfo.GetDynamicObjectType()).ToArray();
            if (!ListUtils.IsEmpty(objs))
            {
                foreach (var item in objs)
                {
                    reserveLinkViews.Add(new ReserveLinkView(item));
                }
            }

            return reserveLinkViews;
        }

        

        /// <summary>
        /// Builds four UNION ALL branches over t_mrp_reservelink for one computation. They match
        /// the temp table's form, inter and entry id against the link's demand triple, its source
        /// triple, its parent triple, and the supply triple of its entry rows. Every branch returns
        /// FID plus the source triple.
        /// </summary>
        private StringBuilder GetMrpReserveSrcQuerySql(string tempTableName)
        {
            StringBuilder strSql = new StringBuilder();
            //1. 通过需求字段匹配
            strSql.AppendLine(" select  a.FID, a.fsrcformid,a.fsrcinterid,a.fsrcentryid from t_mrp_reservelink a ");
            strSql.AppendFormat(" inner join 	{0} b" , tempTableName).AppendLine();
            strSql.AppendLine(" on (a.fdemandformid=b.FFormId ");
            strSql.AppendLine("  and a.fdemandinterid=b.FInterId ");
            strSql.AppendLine("  and a.fdemandentryid=b.FEntryId)");
            // Append adds no line break. The leading space of the following UNION ALL text keeps
            // the generated SQL tokens apart.
            strSql.Append("  and a.FGENERATEID=@computerId  ");
            strSql.AppendLine(" UNION ALL ");
            strSql.AppendLine(" select distinct a.FID, a.fsrcformid,a.fsrcinterid,a.fsrcentryid from t_mrp_reservelink a ");
            strSql.AppendFormat(" inner join 	{0} b", tempTableName).AppendLine();
            strSql.AppendLine(" on (a.fsrcformid=b.FFormId ");
            strSql.AppendLine("  and a.fsrcinterid=b.FInterId ");
            strSql.AppendLine("  and a.fsrcentryid=b.FEntryId)");
            strSql.Append("  and a.FGENERATEID=@computerId  ");
            strSql.AppendLine(" UNION ALL ");
            strSql.AppendLine(" select  a.FID, a.fsrcformid,a.fsrcinterid,a.fsrcentryid from t_mrp_reservelink a ");
            strSql.AppendFormat(" inner join 	{0} b" , tempTableName).AppendLine();
            strSql.AppendLine(" on (a.fparentformid=b.FFormId ");
            strSql.AppendLine("  and a.fparentinterid=b.FInterId ");
            strSql.AppendLine("  and a.fparententryid=b.FEntryId)");
            strSql.Append("  and a.FGENERATEID=@computerId  ");
            //3. 通过分录关联字段匹配
            strSql.AppendLine(" UNION ALL ");
            strSql.AppendLine(" select  a.FID, a.fsrcformid,a.fsrcinterid,a.fsrcentryid from t_mrp_reservelink a ");
            strSql.AppendLine(" inner join t_mrp_reservelinkEntry c on a.FId=c.FId ");
            strSql.AppendFormat(" inner join 	{0} b" , tempTableName).AppendLine();
            strSql.AppendLine("  on (c.fsupplyformid=b.FFormId ");
            strSql.AppendLine("  and c.fsupplyinterid=b.FInterId ");
            strSql.AppendLine("  and c.fsupplyentryid=b.FEntryId)");
            strSql.Append("  and a.FGENERATEID=@computerId  ");
            return strSql;
        }
        
        /// <summary>
        /// Returns every column of the warning rows for one transaction id, or null when tranId is
        /// null, empty or whitespace.
        /// </summary>
        public IEnumerable<DynamicObject> GetReserveWarningInfo(Context ctx, string tranId)
        {
            if (string.IsNullOrWhiteSpace(tranId))
                return null;

            string sqlQuery = "SELECT * FROM T_PLN_RESERVEWARNING WHERE FTRANID = @TranId";
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@TranId", KDDbType.String, tranId));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sqlQuery, sqlParams.ToArray());
        }
        

        /// <summary>
        /// Merges conversion-log entries into the link list. Only logs with ConvertType "0" whose
        /// source is PRD_MO or SUB_SUBREQORDER are used. When a link already has the log's
        /// source-demand and demand triples, the log's source is added as a supply entry if
        /// missing. Otherwise a new link with zero quantities is created. Returns the input links
        /// unchanged when either list is empty, or when no link has entry rows.
        /// </summary>
        private List<ReserveLinkView> CreateReserveLinkTree(IEnumerable<ReserveLinkView> links, IEnumerable<ReserveLinkConvertLogView> logs)
        {
            //库存的父需求单据，可能同时存在库存，需求和父需求数据,拷贝的数据不需要关联
            List<ReserveLinkView> reserveLinkViews = new List<ReserveLinkView>();
            reserveLinkViews.AddRange(links);
            if (ListUtils.IsEmpty(links) || ListUtils.IsEmpty(logs))
                return reserveLinkViews;
            // The header and entry dynamic types for newly created nodes are taken from the first
            // link and from the first entry of the first link that has entries.
            DynamicObjectType objectType = links.FirstOrDefault().DataEntity.DynamicObjectType;
            //查询父级数据已整理
            DynamicObjectViewCollection<ReserveLinkView.Entity> firstParenLinkView = links.Where(c => c.EntityList.Count > 0).Select(c => c.EntityList)
                .ToList().FirstOrDefault();
            if (firstParenLinkView == null || firstParenLinkView.Count < 1)
            {
                return reserveLinkViews;
            }
            //父级历史单据只会查询库存数据
            DynamicObjectType entryObjectType = firstParenLinkView.FirstOrDefault().DataEntity.DynamicObjectType;
            //核心逻辑，合并逻辑
            //优化，构造查询参数
            Dictionary<string,string> ppbomFormId = new Dictionary<string, string>();
            ppbomFormId["PRD_MO"] = "PRD_PPBOM";
            ppbomFormId["SUB_SUBREQORDER"] = "SUB_PPBOM";
            // Only the dictionary's keys are used for this filter; ConvertType is compared as the
            // text "0".
            List<ReserveLinkConvertLogView> lstConvertLog = logs.Where(p=> ppbomFormId.Keys.Contains(p.SrcFormId) && p.ConvertType == "0").ToList();
            List<ReserveLinkView> newList = new List<ReserveLinkView>();
            Dictionary<string, ReserveLinkView> dictionaryHis = new Dictionary<string, ReserveLinkView>();
            StringBuilder strKey;
            // At this point the list holds only the input links. Each is indexed by its non-blank
            // source and demand parts joined without separators, e.g. PRD_MO, 1001, 2002,
            // SAL_SaleOrder, 300, 400 gives "PRD_MO10012002SAL_SaleOrder300400". On a repeated key
            // the first link wins.
            for(int i = 0; i < reserveLinkViews.Count;i++)
            {
                ReserveLinkView item = reserveLinkViews[i];
                strKey = new StringBuilder();
                if (!string.IsNullOrWhiteSpace(item.SrcFormID_Id))
                {
                    strKey.Append(item.SrcFormID_Id);
                }
                if (!string.IsNullOrWhiteSpace(item.SrcInterID))
                {
                    strKey.Append(item.SrcInterID);
                }
                if (!string.IsNullOrWhiteSpace(item.SrcEntryID))
                {
                    strKey.Append(item.SrcEntryID);
                }
                if (!string.IsNullOrWhiteSpace(item.DemandFormID_Id))
                {
                    strKey.Append(item.DemandFormID_Id);
                }
                if (!string.IsNullOrWhiteSpace(item.DemandInterID))
                {
                    strKey.Append(item.DemandInterID);
                }
                if (!string.IsNullOrWhiteSpace(item.DemandEntryID))
                {
                    strKey.Append(item.DemandEntryID);
                }
                var key = strKey.ToString();
                if (!dictionaryHis.ContainsKey(key))
                {
                    dictionaryHis.Add(key,item);
                }
            }
            // A log's key joins its source-demand triple and its demand triple the same way, so it
            // meets a link whose source equals the log's source demand.
            foreach (var item in lstConvertLog)
            {
                ReserveLinkView existsParentViewItem = null;
                strKey = new StringBuilder();
                if (!string.IsNullOrWhiteSpace(item.SrcDemandFormId))
                {
                    strKey.Append(item.SrcDemandFormId);
                }
                if (!string.IsNullOrWhiteSpace(item.SrcDemandInterId))
                {
                    strKey.Append(item.SrcDemandInterId);
                }
                if (!string.IsNullOrWhiteSpace(item.SrcDemandEntryId))
                {
                    strKey.Append(item.SrcDemandEntryId);
                }
                if (!string.IsNullOrWhiteSpace(item.DemandFormId))
                {
                    strKey.Append(item.DemandFormId);
                }
                if (!string.IsNullOrWhiteSpace(item.DemandInterId))
                {
                    strKey.Append(item.DemandInterId);
                }
                if (!string.IsNullOrWhiteSpace(item.DemandEntryId))
                {
                    strKey.Append(item.DemandEntryId);
                }
                var key = strKey.ToString();
                
                dictionaryHis.TryGetValue(key, out existsParentViewItem);

                if (existsParentViewItem != null)
                {
                    //如果没有关联关系，那么从之前内存中的关系进行查询
                    DynamicObjectViewCollection<ReserveLinkView.Entity> dynamView = existsParentViewItem.EntityList;
                    // The supply entry is matched with ==, a case-sensitive ordinal comparison of
                    // form, inter and entry id.
                    List<ReserveLinkView.Entity> firstView = dynamView.Where(p => p.SupplyFormID_Id == item.SrcFormId && p.SupplyInterID == item.SrcInterId   && p.SupplyEntryID == item.srcEntryId).ToList();
                    if(ListUtils.IsEmpty(firstView))
                    {
                        DynamicObject dynamViewEntry = new DynamicObject(entryObjectType); //关联关系单据的分录及行列
                        ReserveLinkView.Entity firstViewEntry = new ReserveLinkView.Entity(dynamViewEntry);
                        firstViewEntry.SupplyFormID_Id = item.SrcFormId;
                        firstViewEntry.SupplyInterID = item.SrcInterId;
                        firstViewEntry.SupplyEntryID = item.srcEntryId;
                        firstViewEntry.BaseSupplyQty = 0;
                        existsParentViewItem.EntityList.Add(firstViewEntry);
                    }
                }
                else //生成虚拟的节点如下
                {
                    //供给-
                    //    需求=》
                    //需求=》供给
                    //需求-
                    //    供给 不需要，因为数据优化过，库存，需求，毛需求直接同级。
                    DynamicObject dyn = new DynamicObject(objectType); //关联关系单据的行列
                    ReserveLinkView mrpItemByItem = new ReserveLinkView(dyn);
                    mrpItemByItem.SrcFormID_Id = item.SrcDemandFormId;//关系单据
                    mrpItemByItem.SrcInterID = item.SrcDemandInterId;
                    mrpItemByItem.SrcEntryID = item.SrcDemandEntryId;
                    mrpItemByItem.ParentFormID_Id = item.ParentDemandFormId; //...可能带了上级需求单据关系数据
                    mrpItemByItem.ParentInterID = item.ParentDemandInterId;
                    mrpItemByItem.ParentEntryID = item.ParentDemandEntryId;
                    mrpItemByItem.DemandFormID_Id = item.DemandFormId;//当前需求单据，往上级追
                    mrpItemByItem.DemandInterID = item.DemandInterId;
                    mrpItemByItem.DemandEntryID = item.DemandEntryId;
                    mrpItemByItem.BaseDemandQty = 0;
                    DynamicObject dynamViewEntry = new DynamicObject(entryObjectType); //关联关系单据的分录及行列
                    ReserveLinkView.Entity firstViewEntry = new ReserveLinkView.Entity(dynamViewEntry);
                    firstViewEntry.SupplyFormID_Id = item.SrcFormId;
                    firstViewEntry.SupplyInterID = item.SrcInterId;
                    firstViewEntry.SupplyEntryID = item.srcEntryId;
                    firstViewEntry.BaseSupplyQty = 0;
                    mrpItemByItem.EntityList.Add(dynamViewEntry);
                    newList.Add(mrpItemByItem); //有供给端的物料单据，才需要查询并赋值需求端的分录行列
                }
            }
            // New nodes are appended only after the loop and never enter dictionaryHis. Two logs
            // with the same key and no existing link therefore create two separate nodes.
            reserveLinkViews.AddRange(newList);
            
            //库存合并逻辑
            foreach(var item in reserveLinkViews)
            {
                // Every link, original or new, then has its inventory supply rows folded together.
                MegerReserveLinkINVEntry(item);
            }
            return reserveLinkViews;
        }

        /// <summary>
        /// Within a link's Entity collection, inventory supply rows (form id STK_Inventory,
        /// compared without case) are grouped by trimmed form id and inter id. For a group of more
        /// than one row, the first row gets the summed BaseSupplyQty and the others are removed.
        /// Example: rows with 5, 3 and 2 for the same inventory id leave one row with 10.
        /// </summary>
        private void MegerReserveLinkINVEntry(DynamicObject reserveLink)
        {
            var Entity = reserveLink["Entity"] as DynamicObjectCollection;
            var megerEntryGroup = Entity.Where(p => StringUtils.EqualsIgnoreCase(p["SupplyFormID_Id"].ToString(), "STK_Inventory")).GroupBy(p => new { SupplyFormId = p.GetDynamicObjectItemValue<string>("SupplyFormID_Id").Trim(), SupplyInterId = p.GetDynamicObjectItemValue<string>("SupplyInterID").Trim() });
            foreach (var item in megerEntryGroup)
            {
                if (item.Count() <= 1)
                {
                    continue;
                }
                decimal sumSupplyQty = 0;
                // sumSupplyQty is still 0 while the lambda runs, so the adding term has no effect
                // and the result is the plain sum.
                sumSupplyQty = item.Sum(p => p.GetDynamicObjectItemValue<decimal>("BaseSupplyQty", 0) + sumSupplyQty);
                bool isFrontRow = true;
                foreach (var dyn in item)
                {
                    if (isFrontRow)
                    {
                        dyn["BaseSupplyQty"] = sumSupplyQty;
                    }
                    else
                    {
                        // Rows are removed from Entity while a group is enumerated. GroupBy has
                        // already buffered its groups, so the enumeration does not walk the
                        // collection being changed.
                        Entity.Remove(dyn);
                    }
                    isFrontRow = false;
                }
            }
        }

        public DynamicObject[] GetReserveLinkByType(Context ctx, IEnumerable<OriBillInfo> srcBillInfo, Enu_ReserveQueryType sourceType = Enu_ReserveQueryType.None)
        {
            // Loads PLN_RESERVELINK metadata and lets ReserveDataService filter links by
            // sourceType, which defaults to None.
            ReserveDataService service = new ReserveDataService(ctx);
            FormMetadata formMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(ctx, "PLN_RESERVELINK", true);
            return service.GetReserveLinkByType(srcBillInfo, formMetadata.BusinessInfo, sourceType);
        }

        private List<DynamicObject> GetReserveBillMappingData(Context ctx, List<OriBillInfo> billInfos)
        {
            // Only entry ids that are non-blank and parse as a long are kept, because they are
            // concatenated straight into the filter text. For example 12, abc and a blank give
            // FEntity_FEntryId in (12). Returns null when nothing is left.
            List<string> queryKey = billInfos.Where(c =>
            {
                long entryId;
                return !ObjectUtils.IsNullOrEmptyOrWhiteSpace(c.EntryID) && long.TryParse(c.EntryID, out entryId);
            }).Select(c => c.EntryID).ToList();
            if (queryKey.Count < 1)
            {
                return null;
            }
            StringBuilder filterSb = new StringBuilder();
            List<string> queryFieldKey = new List<string>();
            filterSb.AppendFormat(" {0}_FEntryId in ({1}) ", "FEntity", string.Join(",", queryKey));
            queryFieldKey.Add(string.Format("{0} as {1} ", "FID", "RelationInterId"));
            queryFieldKey.Add(string.Format("{0}_FEntryId as {1} ", "FEntity", "RelationEntryId"));
            // The relation form id is the constant text PLN_RESERVE for every row, aliased as
            // RelationFormId_Id.
            queryFieldKey.Add(string.Format("'{0}' as {1} ", "PLN_RESERVE", "RelationFormId_Id"));
            queryFieldKey.Add(string.Format("{0} as {1} ", "FBillNo", "RelationBillNo"));
            queryFieldKey.Add(string.Format("{0}_FSeq as {1} ", "FEntity", "RelationEntrySeq"));
            queryFieldKey.Add(string.Format("{0} as {1} ", "FMATERIALID", "MaterialId_Id"));
            queryFieldKey.Add(string.Format("{0} as {1} ", "FDemandDate", "DemandDate"));
            queryFieldKey.Add(string.Format("{0} as {1} ", "FDEMANDORGID", "OrgId_Id"));
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter()
            {
                FormId = "PLN_RESERVE",
                SelectItems = SelectorItemInfo.CreateItems(queryFieldKey.ToArray()),
                FilterClauseWihtKey = filterSb.ToString()
            };
            var sqlList = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, queryParam, null);
            return sqlList.Select(c =>
            {
                return c;
            }).ToList();
        }

        /// <summary>
        /// Collects the link ids whose demand matches the given bills, removes their links to
        /// supplies not present in the MRP supply table for computeId, and returns the collected
        /// ids. Some of those ids may belong to headers deleted in the same call.
        /// </summary>
        public List<object> DeleteNoSupplyRL4LLCDemand(Context ctx, string computeId, IEnumerable<OriBillInfo> demandBillInfo, string t_MRP_SUPPLYDATA)
        {
            //判断关联表中的数据是否存在当两个字段都相同的情况，如果需求的供给都相同那么这是一种合并的情况，需要执行照常合并，
            //如果发现了不同的物料，说明这是一种拆分情况，那么需要重新对供需关系进行评估，如果是一对一的，那么直接取代原来的关系，如果
            //是一对多，则和合并时的操作一样，直接是现有关系替换原有关系记录
            List<object> reserveLinkIds = GetReserveLinkIdsByDemand(ctx, demandBillInfo);
            ReleaseReserveNotInSupplys(ctx, computeId, reserveLinkIds,t_MRP_SUPPLYDATA);//必须是定制界面的池子供给
            return reserveLinkIds;
        }

        private List<object> GetReserveLinkIdsByDemand(Context ctx, IEnumerable<OriBillInfo> demandBillInfo)
        {
            List<object> reserveLinkIds = new List<object>();
            StringBuilder strSql = new StringBuilder();
            // Grouping by the whole triple removes duplicate bills before they reach the temp
            // table.
            var query = demandBillInfo.GroupBy(p => new { FormId = p.FormID, InterId = p.InterID, EntryID = p.EntryID });
            using (var scope = new SessionScope())
            {
                //1. 根据原单的需求分录创建临时表数据
                string struct1 = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                string tableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_RESERVEQUERY", struct1);
                DataRow row;
                DataTable datatable_bill = AppServiceContext.Utils.CreateReserveMemTable(tableName);
                foreach (var item in query)
                {
                    row = datatable_bill.NewRow();
                    row["FFormId"] = item.Key.FormId;
                    row["FInterId"] = item.Key.InterId;
                    row["FEntryId"] = item.Key.EntryID;
                    datatable_bill.Rows.Add(row);
                    //需求也可是BOS特性无分录但是有主单
                    if (string.IsNullOrWhiteSpace(item.Key.EntryID))
                    {
                        row = datatable_bill.NewRow();
                        row["FFormId"] = item.Key.FormId;
                        row["FInterId"] = item.Key.InterId;
                        row["FEntryId"] = ' ';
                        datatable_bill.Rows.Add(row);
                    }
                }
                DBUtils.BulkInserts(ctx, datatable_bill);
                // The temp index is built only when more than 100 demand items were passed,
                // counting before de-duplication.
                if (demandBillInfo.Count() > 100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx,
                        tableName, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }
                strSql.Clear();
                strSql.AppendFormat("select  a.FId from {0} a ", TABLE_PLN_RESERVELINK);
                strSql.AppendFormat(" inner join {0} b ", tableName);
                strSql.AppendLine(" on a.FDEMANDFORMID=b.FFormId");
                strSql.AppendLine(" and a.FDEMANDINTERID=b.FInterId");
                strSql.AppendLine(" and a.FDEMANDENTRYID=b.FEntryId ");
                // Links are matched on the demand triple only; source, parent and entry columns
                // are not consulted.
                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql.ToString()))
                {
                    while (reader.Read())
                    {
                        reserveLinkIds.Add(reader["FId"]);
                    }
                }
                DBUtils.DropSessionTemplateTable(ctx, tableName);
            }
            return reserveLinkIds;
        }

        /// <summary>
        /// Runs two deletes and returns at once when there are no ids. The first removes link-entry
        /// rows of link type 1 or 2 that belong to the given link ids and whose supply triple is
        /// not in t_MRP_SUPPLYDATA for computeId. Null relation ids in the supply table are
        /// compared as empty strings.
        /// </summary>
        private void ReleaseReserveNotInSupplys(Context ctx, string computeId, List<object> lstPks, string t_MRP_SUPPLYDATA)
        {
            if (lstPks == null || lstPks.Count() == 0)
                return;
            string strDelete = string.Format(
                $@"delete from {TABLE_PLN_RESERVELINKENTRY} 
                where FLINKTYPE IN ('1','2') AND exists(select 1 from table(fn_StrSplit(@FID, ',', 1)) t WHERE {TABLE_PLN_RESERVELINKENTRY}.FID = t.FID) 
                and not exists(select 1 from {t_MRP_SUPPLYDATA} s 
                                where s.FComputeId = @FComputeId and {TABLE_PLN_RESERVELINKENTRY}.fsupplyformid = s.frelationformid 
                                    and {TABLE_PLN_RESERVELINKENTRY}.fsupplyinterid = isnull(s.frelationinterid,'')
                                    and {TABLE_PLN_RESERVELINKENTRY}.fsupplyentryid = isnull(s.frelationentryid,''))");
            List<SqlParam> lstParam = new List<SqlParam>()
            {
                new SqlParam("@FID",KDDbType.udt_inttable,lstPks.Distinct().ToArray()),
                new SqlParam("@FComputeId",KDDbType.String,computeId)
            };
            AppServiceContext.DbUtils.Execute(ctx, strDelete,lstParam);
            StringBuilder updateSql = new StringBuilder();
            updateSql = new StringBuilder();
            // The second delete removes link header rows that no longer have any entry row. It
            // covers every header in the table, not just the ids passed in.
            updateSql.AppendFormat(" delete from {0} where exists (", TABLE_PLN_RESERVELINK);
            updateSql.AppendFormat(" select 1 from {0} t0 ", TABLE_PLN_RESERVELINK);
            updateSql.AppendFormat(" left join {0} t1 on t0.fid=t1.fid ", TABLE_PLN_RESERVELINKENTRY);
            updateSql.AppendFormat(" where {0}.fid=t0.fid and (t1.fid<=0 or t1.fid is null) ", TABLE_PLN_RESERVELINK);
            updateSql.AppendLine(")");
            AppServiceContext.DBService.Execute(ctx, updateSql.ToString());
        }

        /// <summary>
        /// Removes duplicate sales-order entry ids and hands them to
        /// ISCGaldeRoForMFG.BatchUpdateLockQtyAndLockFlag. Null or empty input returns without
        /// calling the service.
        /// </summary>
        public virtual void UpdateSoLockOrManualReserveFlagAndQty(Context ctx, List<long> lsSoEntryId)
        {
            //修改订单锁库为否锁库数量为0时，如果存在手工锁库记录的，则需要更改为锁库
            if (ListUtils.IsEmpty(lsSoEntryId))
            {
                return;
            }
            lsSoEntryId = lsSoEntryId.Distinct().ToList();
            ISCGaldeRoForMFG scgaldeRoForMFG = AppServiceContext.GetService<ISCGaldeRoForMFG>();
            scgaldeRoForMFG.BatchUpdateLockQtyAndLockFlag(ctx, lsSoEntryId);
        }

        /// <summary>
        /// Virtual factory. By default it returns a new SimReserveLinkQueryService built only from
        /// the given metadata; ctx is not passed on.
        /// </summary>
        public virtual IReserveLinkQueryService GetSimReserveLinkQueryService(Context ctx, FormMetadata simReserveLinkMeta)
        {
            return new SimReserveLinkQueryService(simReserveLinkMeta);
        }

    }
}
