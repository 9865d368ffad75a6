/*
 * Takes the manually attached BOMs and auxiliary properties from BOM entries (child material rows)
 * and restricts them to the BOMs named in demand split settings. It reuses the base class's query
 * joins but blanks its filter and passes only its own parameter. The BOM id list is built in
 * BeforeExecuteDataPolicy; OnPrepareQueryObject and OnPrepareSqlParameter then add the @FBomIds
 * join and its matching parameter.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope.ManualBomEntry
{
    /// <summary>
    /// 处理需求拆分单中的BOM信息
    /// </summary>
    public class GetDemandSplitMtrlPolicy : AbstractGetBomAddedMtrlPolicy
    {
        private List<long> filterBomIds = new List<long>();

        /// <summary>
        /// Does not call the base version, so BillTypeIds stays empty and the base class adds no
        /// bill-type join or parameter.
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            if (this.MrpGlobalDataContext.RunMode == Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode.Mps // MPS
                || this.MrpGlobalDataContext.IsAllPlanObjects)// 全部参与MRP
            {
                return true;
            }

            filterBomIds = GetDemandSplitBomId();
            // Returns true for MPS runs, when all plan objects take part, or when no demand split
            // setting names a BOM for the in-scope materials.
            return filterBomIds.IsEmpty();
        }

        protected override FormMetadata BillFormMeta 
        { 
            get 
            {
                return this.MrpMetadataContext.BomMetadata; 
            } 
        }

        /// <summary>
        /// 单据表中的物料字段；
        /// </summary>
        protected override Field MaterialField 
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FMATERIALIDCHILD"); }
        }

        /// <summary>
        /// 单据主表中的物料字段
        /// </summary>
        protected override Field HeadMaterialField
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FMATERIALID"); }
        }

        /// <summary>
        /// 单据中的需求组织字段
        /// </summary>
        protected override Field DemandOrgField 
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FUseOrgId"); }
        }

        /// <summary>
        /// 单据中的分录ID字段
        /// </summary>
        protected override Field BomEntryField
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FENTRYID"); }
        }

        protected override Field BizBaseQtyField
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FBaseNumerator"); }
        }


        /// <summary>
        /// Selects the child row's BOM and auxiliary property under the names BomId_Id and
        /// AuxpropId, which CreateBomExpandSorceData reads.
        /// </summary>
        public override void AddBomAndAuxpropField(List<string> lstSelectField)
        {
            lstSelectField.Add(string.Format(" #{0}.FBOMID as {1}# ", this.mtrlEntryTableAs, "BomId_Id"));
            lstSelectField.Add(string.Format(" #{0}.FAUXPROPID as {1}# ", this.mtrlEntryTableAs, "AuxpropId"));
        }

        protected override void OnPrepareSqlParameter(ref List<Kingdee.BOS.SqlParam> lstParam)
        {
            if (!filterBomIds.IsEmpty())
            {
                Kingdee.BOS.SqlParam para = new Kingdee.BOS.SqlParam("@FBomIds",
                    Kingdee.BOS.KDDbType.udt_inttable, filterBomIds.Distinct().ToArray<long>());
                lstParam.AddRange(new Kingdee.BOS.SqlParam[] { para });
            }
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);

            StringBuilder strJoinTable = new StringBuilder();
            if (!filterBomIds.IsEmpty())
            {
                string sqlBomId = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(filterBomIds.Distinct().Count(), "@FBomIds", 1, true);
                // FID of the entry table is the BOM header id, so only entries of the listed BOMs
                // are kept.
                strJoinTable.AppendFormat(" inner join {0} v on v.fid = {1}.fid ", sqlBomId, mtrlEntryTableAs);
            }

            queryObj.SQLFrom += "\r\n" + strJoinTable.ToString();
        }

        /// <summary>
        /// 单据相关的过滤条件
        /// </summary>
        protected override string FilterString
        {
            get
            {
                // Blank on purpose: it replaces the base org, material and quantity filters, so
                // entries are limited only by the joins.
                string BillJoinMtrlWhere = string.Empty;

                return BillJoinMtrlWhere;
            }
        }

        private List<long> GetDemandSplitBomId()
        {
            var bomIds = new List<long>();
            // With no in-scope materials, the list is empty and no query is run.
            if (this.MrpGlobalDataContext.MaterialDataPkIds.IsEmpty()) { return bomIds; }

            long[] materialIds = this.MrpGlobalDataContext.MaterialDataPkIds.Distinct().ToArray();
            List<SqlParam> pars = new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, materialIds) };
            string materialsTempIdFilterPara
                = Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(materialIds.Count(), "@FID", 1, true);

            // Joins the split settings to the table-valued @FID material ids and keeps only
            // settings with document status 'C' and forbid status 'A'.
            string sqlText = string.Format(@" select c.fbomid from t_Pln_Demandsplitset a "
                    + @" inner join {0} b on (a.fmaterialid=b.FID)"
                    + @" inner join  t_Pln_Demandsplitsetentry c on a.fid=c.fid "
                    + @" where a.fdocumentstatus='C' and a.fforbidstatus='A' "
                    , materialsTempIdFilterPara);

            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(Context, sqlText, pars))
            {
                while (reader.Read())
                {
                    long bomId = Convert.ToInt64(reader[0]);

                    // One BOM can appear in several setting entries; each id is kept once.
                    if (!bomIds.Contains(bomId))
                        bomIds.Add(bomId);
                }
            }
            return bomIds;
        }
    }
}
