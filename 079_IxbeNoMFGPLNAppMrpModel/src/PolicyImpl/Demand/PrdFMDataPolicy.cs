/*
 * Loads production feed material bill rows as MRP demand, with the production organization as the
 * demand organization. A row is kept only if its MO entry has a status strictly between
 * KdPlanConfirm and KdClose. Its MO must also not be cancelled, and the MO's form and bill type
 * must be selected demand options in the scheme. Before processing, each loaded entry id is mapped
 * to the child supply organization of its PPBOM entry in SupplyOrgDictionary.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    [MrpProgressItem("P0015", "10")]  //锁定对应xml文件配置的进度条显示
    public class PrdFMDataPolicy : AbstractDemandDataPolicy
    {

        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("生产补料单", "015095000003063", SubSystemType.PLN);
            }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get
            {
                return Enu_MrpLogDetailClass.KdCalcDemPrdFM;
            }
        }

        /// <summary>
        /// 单据物料字段实例
        /// </summary>
        protected override BaseDataField MaterialField
        {
            get
            {
                // The cast gives null when the material field is not a BaseDataField.
                return this.TargetFormMetadata.BusinessInfo.GetField(BusinessInfoConst.MaterialId) as BaseDataField;
            }
        }

        protected override Field DemandOrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId"); }
        }

        protected override Field BizFinishDateField
        {
            get
            {
                if (TargetFormMetadata != null)
                {
                    return this.TargetFormMetadata.BusinessInfo.GetField("FDate");
                }
                return null;
            }
        }

        protected override bool UseSchemeFilter
        {
            get
            {
                return true;
            }
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // FMoEntryId links each feed entry to its MO entry.
            Field moEntryIdField = TargetFormMetadata.BusinessInfo.GetField("FMoEntryId");
            EntityTable entityTable = GetQueryTableInfo(queryInfo, moEntryIdField);
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} "
                , entityTable.TableNameAs
                , moEntryIdField.FieldName)
                .AppendFormat(" and moe_a.fstatus>'{0}' and moe_a.fstatus<'{1}' "
                , (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status.KdPlanConfirm   //至少是已下达的
                , (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status.KdClose);//未关闭

            // 'A' is compared with FCANCELSTATUS to keep only MO rows that are not cancelled.
            sb.AppendFormat(" inner join t_prd_mo mo on moe_a.fid=mo.fid and mo.fcancelstatus='{0}' "
                    , 'A'); //生产订单未作废

            // mdo2 matches on the MO's form id and bill type, not the feed bill's. It refers to
            // alias ho, which must already be in the base SQLFrom.
            sb.AppendFormat(" inner join t_pln_mrpdemandoption mdo2 on mdo2.fisselect='1' ");
            sb.AppendFormat(" and mdo2.fformid=mo.fformid ");
            sb.AppendFormat(" and mdo2.fbilltypeid=mo.fbilltype ");
            sb.AppendFormat(" and mdo2.fid=ho.fid and mdo2.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);
            // Appended with no leading line break, so the fragment relies on its own leading
            // space.
            queryObj.SQLFrom += sb.ToString();
        }

        /// <summary>
        /// 在加工后的数据非空（即存在需求单据）时，对这些数据进行一次前置处理的执行点
        /// 这个方法供需求供应供子类覆盖实现自定义处理，比如取出那些子类关心的一些数据，用于后续数据的取出，执行后续自定义逻辑，比如计算量，等等
        /// </summary>
        /// <param name="processObjects"></param>
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            if (ListUtils.IsEmpty(processObjects))
            {
                return;
            }
            // The sequence is lazy, so the Select and Distinct are worked out twice: once for the
            // count and once for the parameter array. Both give the same set.
            IEnumerable<object> collection = processObjects.Select(o => o["RelationEntryId"]);
            // The cardinality hint uses the distinct count, which matches the array bound to @FID.
            string sqlWithCardinality = StringUtils.GetSqlWithCardinality(collection.Distinct().Count(), "@FID", 1, true);
            string sqlScript = string.Format(@"SELECT TF.FENTRYID,TP.FCHILDSUPPLYORGID FROM T_PRD_FEEDMTRLDATA TF INNER JOIN {0} t ON TF.FENTRYID = t.FID
                            INNER JOIN T_PRD_PPBOMENTRY_C TP ON TF.FPPBOMENTRYID = TP.FENTRYID ", sqlWithCardinality);
            //执行SQL
            List<SqlParam> sqlParams = new List<SqlParam>
        {
            new SqlParam("@FID",KDDbType.Object, collection.Distinct().ToArray())
        };
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sqlScript.ToString(), sqlParams))
            {
                while (dataReader.Read())
                {
                    long entryId = Convert.ToInt64(dataReader[0]);
                    long supplyOrgId = Convert.ToInt64(dataReader[1]);

                    // Entries with no matching PPBOM entry row are dropped by the inner joins and
                    // get no dictionary entry.
                    this.SupplyOrgDictionary.Add(entryId, supplyOrgId);
                }
            }
        }
    }
}
