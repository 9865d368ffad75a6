/*
 * Rebuilds the credit tracking records of one sales order after it has been edited. It reads the
 * credit setting row for the sales order form and loads the form metadata to find the table and
 * column that hold the entry amount. It then collects the entries that must be rebuilt: those to
 * be deleted, plus those whose base quantity no longer matches the summed quantity in T_CRE_TRACK.
 * ReBuildCreditTrackQty rebuilds those rows, and stored unit prices that have drifted from amount
 * divided by quantity are then reset. Finally, all the entry id lists go to RebuildCreditInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        #region 重建信用使用表

        /// <summary>
        /// 重建信用使用表（销售订单）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billId"></param>
        public void ReBuildCreditTrackBySOBill(Context ctx, long billId, List<long> oldEntryIds)
        {
            #region 初始化
            DynamicObjectCollection creditSetting = GetCreditSetting(ctx);
            // With no credit settings at all, credit tracking is off and the order is left
            // untouched.
            if (ObjectUtils.IsNullOrEmpty(creditSetting) || creditSetting.Count == 0)
            {
                return;
            }
            // Only the setting row for the sales order form is used; if there is none, nothing is
            // rebuilt.
            DynamicObject objCreditSetting = creditSetting.Where(p => Convert.ToString(p["FBillFormId"]) == "SAL_SaleOrder").FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(objCreditSetting))
            {
                return;
            }
            IMetaDataService servicrDataService = ServiceHelper.GetService<IMetaDataService>();
            BusinessInfo businessInfo = ((FormMetadata)servicrDataService.Load(ctx, "SAL_SaleOrder", true)).BusinessInfo;
            string strCreDetailTableName = objCreditSetting["FCREDETAILTABLENAME"].ToString();//分录明细表名
            string strEntryIdField = objCreditSetting["FENTRYIDFIELD"].ToString();//分录明细关联分录ID字段
            string strAmountField = objCreditSetting["FAMOUNT"].ToString();//分录明细金额字段
            Kingdee.BOS.Core.Metadata.FieldElement.Field lField = businessInfo.GetField(strAmountField);
            var aimTableName = lField.Entity.TableName;
            var suffix = lField.Suffix;
            // A field stored in a split table gets its suffix joined with an underscore; for
            // example, table T_X with suffix L gives T_X_L, which the price query joins as the
            // amount source.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(suffix))
            {
                aimTableName = aimTableName + "_" + suffix;
            }
            string srcEntrypkfield = lField.FieldName;//取过来的字段
            string soentrypkfield = lField.Entity.EntryPkFieldName;//单据主键ID，sal_order_entry中的FEntryId
            // Ids are kept as strings and checked before adding, so an entry that is both deleted
            // and mismatched is rebuilt only once.
            List<string> lstEntryIdToBeLog = new List<string>();

            List<long> billEntryIds = GetBillEntryIds(ctx, businessInfo, objCreditSetting, billId);
            List<long> delEntryIds = GetDelEntryIds(billEntryIds, oldEntryIds);//需要删除的信用记录单据体Id

            foreach (var item in delEntryIds)
            {
                if (!lstEntryIdToBeLog.Contains(Convert.ToString(item)))
                {
                    lstEntryIdToBeLog.Add(Convert.ToString(item));
                }
            }

            //取到需删除的源单关联的Entryid 到lstDelSrcEntryId 列表
            List<long> lstDelSrcEntryId = GetDelSrcEntryId(ctx, strCreDetailTableName, creditSetting, strEntryIdField, delEntryIds);
            #endregion
            #region 单据基本数量与信用跟踪不一致的 更新表T_CRE_TRACK 属性

            // The left join lets entries that have no track rows compare against 0, so an entry
            // with base quantity 10 and no tracking is listed, as is one whose track rows sum to
            // 8.
            string sql = @"select t1.fentryid from t_sal_orderentry t1
left join (
select fsoentryid,sum(fbaseunitqty) as fbaseunitqty from t_cre_track group by fsoentryid) t2 on t1.fentryid=t2.fsoentryid
where t1.fid=@BillId and isnull(t1.fbaseunitqty,0) <>isnull(t2.fbaseunitqty,0)";
            var para = new SqlParam("@BillId", KDDbType.Int64, billId);

            using (var reader = DBUtils.ExecuteReader(ctx, sql, para))
            {
                while (reader.Read())
                {
                    string FSOEntryId = Convert.ToString(reader.GetValue(0));
                    if (!lstEntryIdToBeLog.Contains(FSOEntryId))
                    {
                        lstEntryIdToBeLog.Add(FSOEntryId);
                    }
                }
            }

            // The quantity rebuild runs only when at least one entry was collected.
            if (lstEntryIdToBeLog.Count > 0)
            {
                ReBuildCreditTrackQty(ctx, businessInfo, creditSetting, "SAL_SaleOrder", lstEntryIdToBeLog);//更新表T_CRE_TRACK
            }
            #endregion





            // Rows with zero base quantity are excluded, which protects the division below. A
            // price is reset only when it is off by more than 0.1. For example, an amount of 1000
            // over quantity 4 gives 250, so a stored 249.95 stays but 249 is replaced.
            sql = string.Format(
@"select t1.fsoentryId,ta.{0} as FALLAMOUNT,t3.fbaseunitqty as fbaseunitqty  from (
select fsoentryid,fsoprice from t_cre_track ) t1
join t_sal_orderentry_f t2 on t1.fsoentryid=t2.fentryid
join {1} ta on t1.fsoentryid = ta.{2}
join t_sal_orderentry t3 on t1.fsoentryid=t3.fentryid
where t2.fid=@BillId and t3.fbaseunitqty<>0 and abs(t1.fsoprice - (ta.{0}/t3.fbaseunitqty)) > 0.1 ", srcEntrypkfield, aimTableName, soentrypkfield);


            var tb = new DataTable();
            tb.Columns.Add("FEntryId");
            tb.Columns.Add("FNewPrice");
            para = new SqlParam("@BillId", KDDbType.Int64, billId);
            using (var reader = DBUtils.ExecuteReader(ctx, sql, para))
            {
                while (reader.Read())
                {
                    long EntryId = DBReaderUtils.GetValue<long>(reader, "fsoentryId");
                    decimal amount = DBReaderUtils.GetValue<decimal>(reader, "FALLAMOUNT");
                    decimal fbaseunitqty = DBReaderUtils.GetValue<decimal>(reader, "fbaseunitqty");
                    // The quantity cannot be zero here because the query filtered it out.
                    decimal fprice = Convert.ToDecimal(amount / fbaseunitqty);
                    DataRow dr = tb.NewRow();
                    dr["FEntryId"] = EntryId;
                    dr["FNewPrice"] = fprice;
                    tb.Rows.Add(dr);
                }
            }

            if (tb.Rows.Count > 0)
            {
                // Each row writes FNewPrice into FSOPrice on every T_CRE_TRACK row whose
                // FSOEntryID equals FEntryId. This runs after the quantity rebuild, so rows it
                // recreated are checked too.
                var t = new BatchSqlParam("T_CRE_TRACK", tb, "");
                t.AddSetExpression("FNewPrice", KDDbType.Decimal, "FSOPrice");
                t.AddWhereExpression("FEntryId", KDDbType.Int64, "FSOEntryID", "");
                DBUtils.BatchUpdate(ctx, t);
            }


            // Credit usage is recalculated last, once the quantities and prices in T_CRE_TRACK are
            // current.
            RebuildCreditInfo(ctx, businessInfo, creditSetting, "SAL_SaleOrder",
                billId, billEntryIds, oldEntryIds, delEntryIds, lstDelSrcEntryId);
        }

        #endregion
    }
}
