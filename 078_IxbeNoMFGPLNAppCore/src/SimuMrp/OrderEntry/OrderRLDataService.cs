/*
 * Turns demand-supply link records into simulated planned-order entries for a simulated MRP bill,
 * and maps old simulation ids to new ones through database lookups. GetSimMrpOrderRlInfos creates
 * one GetDataOption and passes it through a fixed sequence of GetDataAction calls, so each step
 * works on the lists and group dictionaries that earlier steps filled. The three id-mapping
 * methods share one pattern. They pass the dictionary keys as a table-valued parameter and join it
 * to a simulation table on its old-id column. Each matched value is then overwritten in place with
 * that row's new id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.MFG.Contracts.PLN; //IOrderDSStateService、IOrderRLDataService
using IxbeNo.MFG.App; //AppServiceContext
using System.Data; // IDataReader IDataRecord

using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity; //DynamicObject
using Kingdee.BOS.Util; //ListUtils、StringUtils


namespace IxbeNo.MFG.PLN.App.Core.SimuMrp.OrderEntry
{
    /// <summary>
    /// Carries the state for one run of GetSimMrpOrderRlInfos, shared by every GetDataAction step.
    /// </summary>
    [Serializable]
    public class GetDataOption
    {
        /// <summary>
        /// Every collection starts empty rather than null, so steps can add to them without null
        /// checks; SimEntry is the only member left null here.
        /// </summary>
        public GetDataOption()
        {
            this.RlInfos = new List<DynamicObject>();
            this.RleInfos = new List<DynamicObject>();
            this.OdEntrys = new List<DynamicObject>();

            this.DemInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.DemSrcInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.PreSrcInfoGroups = new Dictionary<string, List<DynamicObject>>();
            this.SupInfoGroups = new Dictionary<string, List<DynamicObject>>();

            this.RlIdInfoGroups = new Dictionary<long, List<DynamicObject>>();
        }

        /// <summary>
        /// 获取到的需求关联集合
        /// </summary>
        public List<DynamicObject> RlInfos { get; set; }
        /// <summary>
        /// 获取到的需求关联子表集合
        /// </summary>
        public List<DynamicObject> RleInfos { get; set; }
        public DynamicObject SimEntry { get; set; }

        /// <summary>
        /// 供需计划订单集合
        /// </summary>
        public List<DynamicObject> OdEntrys { get; set; }
        public Dictionary<string, List<DynamicObject>> DemInfoGroups { get; set; }
        public Dictionary<string, List<DynamicObject>> DemSrcInfoGroups { get; set; }
        public Dictionary<string, List<DynamicObject>> PreSrcInfoGroups { get; set; }
        public Dictionary<string, List<DynamicObject>> SupInfoGroups { get; set; }

        public Dictionary<long, List<DynamicObject>> RlIdInfoGroups { get; set; }
    }

    public class OrderRLDataService : IOrderRLDataService
    {
        /// <summary>
        /// The result is dataOption.OdEntrys after all steps have run; lstRlEntrys is only the
        /// empty result when no link rows are read.
        /// </summary>
        public IEnumerable<DynamicObject> GetSimMrpOrderRlInfos(Context ctx, DynamicObject simMrpData, OperateOption option)
        {
            List<DynamicObject> lstRlEntrys = new List<DynamicObject>();

            GetDataAction dataAction = new GetDataAction();
            //读取供需关联数据
            GetDataOption dataOption = new GetDataOption();
            dataAction.GetRLDatas(ctx, option, dataOption);

            // With no link rows, the method stops before any update or build step and returns a
            // new empty list, so callers get an empty sequence rather than null.
            if (ListUtils.IsEmpty(dataOption.RlInfos))
            {
                return lstRlEntrys;
            }
            //更新 需求、供应 信息
            dataAction.UpdateDemandInfos(ctx, dataOption);
            // Demand and supply rows are updated before BuildInfoGroups, so the groups are built
            // from the updated rows.
            dataAction.UpdateSupplyInfos(ctx, dataOption);

            //构建分组数据
            dataAction.BuildInfoGroups(ctx, dataOption);
            //构建数据表单：需求关联信息转换为计划订单实体对象集合
            dataAction.BuildOREntrys(ctx, simMrpData, dataOption);

            //更新单据类型
            dataAction.UpdatePLFormId(ctx, simMrpData, dataOption);
            //添加【仿真计划订单】实体集合
            dataAction.AppendOdEntrysToSimMrpBill(ctx, simMrpData, dataOption);

            //更新:供应【生产组织】【计划生产线】
            dataAction.UpdateSupplyOrgAndWorkShop(ctx, dataOption);
            //计算 订单 订单信号字段
            dataAction.LoadOdDemCustPropertyByEFM(ctx, simMrpData, dataOption);
            //更新【计划开工日期】
            dataAction.CalcPlanStartByFinishDate(ctx, simMrpData, dataOption);

            //计算【图示状态】
            var odStateSvc = AppServiceContext.GetService<IOrderDSStateService>();
            // This call comes last, so it sees entries whose signals and planned start dates the
            // earlier steps have already set.
            odStateSvc.UpdateOtherQty(ctx, dataOption.OdEntrys);

            return dataOption.OdEntrys;
        }

        /// <summary>
        /// Returns the same dictionary object, changed in place. Each key found as FOLDID in
        /// T_SIM_PLANORDER gets that row's FID as its value. Keys with no matching row keep their
        /// incoming value. For example, {5:0} with a row FID=12, FOLDID=5 becomes {5:12}. If
        /// several rows share one FOLDID, the last row read wins. An empty map is returned as is.
        /// </summary>
        public Dictionary<long, long> GetSimPLNewIdByOldIds(Kingdee.BOS.Context ctx, Dictionary<long, long> oldSimIds)
        {
            if (ListUtils.IsEmpty(oldSimIds))
            {
                return oldSimIds;
            }
            long[] simFIds = oldSimIds.Keys.ToArray();
            // Builds the table expression for the @FIds parameter, which the query aliases TT and
            // joins on its FID column.
            string sqlWithCardinality_FIds = StringUtils
                .GetSqlWithCardinality(simFIds.Length, "@FIds", 1, true);
            string selectSQL = $@" SELECT T0.FID, T0.FOLDID FROM T_SIM_PLANORDER T0 INNER JOIN {sqlWithCardinality_FIds} TT ON TT.FID=T0.FOLDID ";
            List<SqlParam> sqlll = new List<Kingdee.BOS.SqlParam>();
            // All keys go in as one udt_inttable parameter, so the SQL text stays the same
            // whatever the number of ids.
            sqlll.Add(new SqlParam("@FIds", KDDbType.udt_inttable, simFIds));
            long oldid = 0;
            using (IDataReader dataReader =
                AppServiceContext.DBService.ExecuteReader(ctx, selectSQL, sqlll))
            {
                while (dataReader.Read())
                {
                    long oldid_key = Convert.ToInt64(dataReader["FOLDID"]);
                    // TryGetValue only checks that the key was requested; its out value is
                    // discarded and replaced at once by the new FID.
                    if (oldSimIds.TryGetValue(oldid_key, out oldid))
                    {
                        oldid = Convert.ToInt64(dataReader["FID"]);

                        oldSimIds[oldid_key] = oldid;
                    }
                }
            }

            return oldSimIds;
        }
        /// <summary>
        /// Same in-place mapping for simulated BOM entry ids: keys are matched to FOLDENTRYID in
        /// T_SIM_PLBOMENTRY, and each matched value becomes FENTRYID.
        /// </summary>
        public Dictionary<long, long> GetSimPLNewEIdByOldIds(Kingdee.BOS.Context ctx, Dictionary<long, long> oldSimEIds)
        {
            if (ListUtils.IsEmpty(oldSimEIds))
            {
                return oldSimEIds;
            }
            long[] simFEntryIds = oldSimEIds.Keys.ToArray();
            string sqlWithCardinality_FEntryIds = StringUtils
                .GetSqlWithCardinality(simFEntryIds.Length, "@FEntryIds", 1, true);
            // The table parameter is still joined through TT.FID, although it carries entry ids.
            string selectSQL = $@" SELECT T1.FENTRYID, T1.FOLDENTRYID FROM T_SIM_PLBOMENTRY T1 INNER JOIN {sqlWithCardinality_FEntryIds} TT ON TT.FID=T1.FOLDENTRYID ";
            List<SqlParam> sqlll = new List<Kingdee.BOS.SqlParam>();
            sqlll.Add(new SqlParam("@FEntryIds", KDDbType.udt_inttable, simFEntryIds));
            long oldEid = 0;
            using (IDataReader dataReader =
                AppServiceContext.DBService.ExecuteReader(ctx, selectSQL, sqlll))
            {
                while (dataReader.Read())
                {
                    long oldid_key = Convert.ToInt64(dataReader["FOLDENTRYID"]);
                    if (oldSimEIds.TryGetValue(oldid_key, out oldEid))
                    {
                        oldEid = Convert.ToInt64(dataReader["FENTRYID"]);

                        oldSimEIds[oldid_key] = oldEid;
                    }
                }
            }

            return oldSimEIds;
        }
        /// <summary>
        /// Same in-place mapping as GetSimPLNewIdByOldIds, but against T_SIM_REQUIREMENTORDER.
        /// </summary>
        public Dictionary<long, long> GetSimRONewIdByOldIds(Kingdee.BOS.Context ctx, Dictionary<long, long> oldSimIds)
        {
            if (ListUtils.IsEmpty(oldSimIds))
            {
                return oldSimIds;
            }
            long[] simFIds = oldSimIds.Keys.ToArray();
            string sqlWithCardinality_FIds = StringUtils
                .GetSqlWithCardinality(simFIds.Length, "@FIds", 1, true);
            string selectSQL = $@" SELECT T0.FID, T0.FOLDID FROM T_SIM_REQUIREMENTORDER T0 INNER JOIN {sqlWithCardinality_FIds} TT ON TT.FID=T0.FOLDID ";
            List<SqlParam> sqlll = new List<Kingdee.BOS.SqlParam>();
            sqlll.Add(new SqlParam("@FIds", KDDbType.udt_inttable, simFIds));
            long oldid = 0;
            using (IDataReader dataReader =
                AppServiceContext.DBService.ExecuteReader(ctx, selectSQL, sqlll))
            {
                while (dataReader.Read())
                {
                    long oldid_key = Convert.ToInt64(dataReader["FOLDID"]);
                    if (oldSimIds.TryGetValue(oldid_key, out oldid))
                    {
                        oldid = Convert.ToInt64(dataReader["FID"]);

                        oldSimIds[oldid_key] = oldid;
                    }
                }
            }

            return oldSimIds;
        }
    }
}
