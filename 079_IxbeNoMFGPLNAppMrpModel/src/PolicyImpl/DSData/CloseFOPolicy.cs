/*
 * Releases the reserve links of overdue sales forecast entries and marks those entries closed. One
 * query finds entries still in close status 'A' whose end date is earlier than the start date held
 * for the same material in this computation's MRP material table. It keeps only forecast orgs that
 * are demand orgs of the current plan schema, where the schema's demand option entry has
 * fcsdnoapprove '0' and fisselect '1'. Each match becomes a PLN_FORECAST release row plus a queued
 * update to status 'D', and the updates run only after the reserve service reports success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DSData
{
    /// <summary>
    /// 释放已延期关闭的销售预测明细的预留关系
    /// </summary>
    [MrpProgressItem("P0060", "10")]
    public class CloseFOPolicy : AbstractMrpDataPolicy
    {
        /// <summary>
        /// 数据策略预处理
        /// </summary>
        /// <returns></returns>
        protected override bool BeforeExecuteDataPolicy()
        {
            // 不自动关闭延期预测
            bool canClose = !this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().AutoCloseDelayFO;
            // The result is the negation of AutoCloseDelayFO on the first other-option entry;
            // First() throws if OtherOptionList is empty.
            return canClose;
        }

        protected override void OnExecuteDataPolicy()
        {
            // FEntity is the forecast entry entity, and its primary key field name and the form's
            // primary key name become the selected columns, aliased fentryid and fid for the reads
            // below.
            var entryEntity = this.MrpMetadataContext.ForecastMetadata.BusinessInfo.GetEntryEntity("FEntity");
            StringBuilder sql = new StringBuilder();
            // 查已延期关闭的销售预测明细
            sql.AppendFormat(" select u1.{0} as fentryid,u1.{1} as fid from t_pln_forecastentry u1 \r\n",
                entryEntity.EntryPkFieldName, this.MrpMetadataContext.ForecastMetadata.BusinessInfo.GetForm().PkFieldName);
            sql.AppendFormat(" inner join t_pln_forecast u2 on u1.fid=u2.fid \r\n");
            // Keeps only entries whose end date falls before the material's start date in this
            // computation's material table, so only entries already overdue against that start
            // date are selected.
            sql.AppendFormat(" inner join {0} v1 on u1.fmaterialid=v1.FMaterialId and u1.fenddate<v1.fstartdate \r\n", this.MrpGlobalDataContext.T_MRP_MATERIALDATA);
            sql.AppendFormat(" inner join t_pln_mrpplanareaoption t1 on t1.fdemandorgid=u2.fforeorgid and t1.fid={0} \r\n", this.MrpGlobalDataContext.SchemaDataView.Id);
            sql.AppendFormat(" inner join t_pln_mrpdsoptionentry t2 on t2.fid=t1.fid and t2.fid={0} and t2.fcsdnoapprove='0' and t2.fisselect='1' \r\n", this.MrpGlobalDataContext.SchemaDataView.Id);
            // Ties the material row's computation ID to the schema's MRP option, so material data
            // from other computations is ignored.
            sql.AppendFormat(" inner join t_pln_mrpoption t99 on t1.fid=t99.fid and v1.fcomputeid=t99.fcomputeid and t99.fid={0} \r\n", this.MrpGlobalDataContext.SchemaDataView.Id);
            // Only entries still at close status 'A' qualify; the computation ID is bound as a
            // parameter, while the schema ID above is formatted into the SQL text.
            sql.AppendFormat(" where u1.fclosestatus='{0}' and v1.fcomputeid=@FComputeId ", 'A');    
            DynamicObjectCollection closeDos = AppServiceContext.DBService.ExecuteDynamicObject(Context, sql.ToString(), null, null, CommandType.Text,
                new SqlParam("@FComputeId", DbType.String, this.MrpGlobalDataContext.ComputeId));
            ReserveArgs<ReleaseRowInfo> releaseArgs = new ReserveArgs<ReleaseRowInfo>();
            List<ReleaseRowInfo> selectRows = new List<ReleaseRowInfo>();
            List<KeyValuePair<string, List<SqlParam>>> forecastList = new List<KeyValuePair<string, List<SqlParam>>>();
            // Each row yields two parallel items: a release row keyed by form, header ID and entry
            // ID, and an update that sets that entry's status to 'D'.
            foreach (var forecastDo in closeDos)
            {
                selectRows.Add(new ReleaseRowInfo("PLN_FORECAST", forecastDo["fid"].ToString(),
                    forecastDo["fentryid"].ToString()));

                List<SqlParam> sqlParamList = new List<SqlParam>();
                sqlParamList.Add(new SqlParam("@fclosestatus", DbType.String, 'D'));
                // fentryid is read as Int64 with 0 as the default value.
                sqlParamList.Add(new SqlParam("@fentryid", DbType.Int64, forecastDo.GetDynamicObjectItemValue("fentryid", 0L)));
                forecastList.Add(new KeyValuePair<string, List<SqlParam>>(@" update t_pln_forecastentry set fclosestatus=@fclosestatus " +
                    " where fentryid=@fentryid ", sqlParamList));
            }
            // With no matching entries there is no service call and no update.
            if (selectRows.Count > 0)
            {
                releaseArgs.SelectRows = selectRows;
                OperationResult releaseResult = ExtendServiceProvider.GetService<IReserveLinkService>().ReleaseReserveLink(Context, releaseArgs, this.MrpGlobalDataContext.Option);
                // Closing depends on a successful release: if it fails, no status changes, so the
                // entries stay at 'A' and this query would select them again.
                if (releaseResult.IsSuccess)
                {
                    AppServiceContext.DbUtils.ExecuteBatch(Context, forecastList);
                }
            }
        }
    }
}
