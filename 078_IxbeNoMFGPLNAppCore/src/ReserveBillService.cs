/*
 * Releases and rebalances reservations that reservation bill entries hold against supply
 * documents. A scheduled Run finds entries whose reservation end date is before the system date
 * and are still in status '2'. It passes their entry ids to ReleaseReserveLinkForReserveBill,
 * which releases their reserve links and sets them to status '3'. AnalysisSupplyInfoForReserveBill
 * matches selected rows to current MRP supply data and returns the rows it cannot satisfy. Where
 * weak reservations leave too little room, it releases the shortfall through
 * GrapReserveLinkForReserveBill. GetReserveQty supplies both the weak and the strong reserved
 * totals for that check.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.PLN.App.Core
{
    public class ReserveBillService : IReserveBillService, IScheduleService
    {
        /// <summary>
        /// Entry point for the scheduled job. It runs nothing and releases nothing when no schedule
        /// is given or the context has no planning licence.
        /// </summary>
        public void Run(Context ctx, Schedule schedule)
        {
            if (schedule == null)
            {
                return;
            }

            //校验是否有licence 注册 没有则退出
            if (!MFGLicenseVerifier.HavePLNLicense(ctx))
            {
                return;
            }

            // The cutoff is the system date from the application context, bound as a parameter. An
            // entry whose bill ends exactly on that date is not yet expired.
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder str = new StringBuilder();
            str.AppendLine("select t2.fentryid ");
            str.AppendLine("from t_pln_reserveBill t1 ");
            str.AppendLine("inner  join t_pln_reserveBillentry t2 on t1.fid =t2.fid ");
            str.AppendLine("where t1.freserveenddate<@FRESERVEENDDATE and t2.freservestatus='2' ");
            sqlParams.Add(new SqlParam("@FRESERVEENDDATE", KDDbType.DateTime, AppServiceContext.GetSysDate(ctx)));
            // 查询当前可用预留结束日期小于系统日期的预留单分录id
            List<long> fentryIds = AppServiceContext.DBService.ExecuteDynamicObject(ctx, str.ToString(), null, null, CommandType.Text, sqlParams.ToArray()).Select(c => Convert.ToInt64(c["fentryid"])).ToList();

            //释放当前可用预留
            ReleaseReserveLinkForReserveBill(ctx, fentryIds, null, true);
        }

        /// <summary>
        /// 计划-释放当前已使用预留
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        /// <param name="option"></param>
        /// <param name="isEntryId">是否分录id:默认分录，否则按头表id</param>
        /// <returns>FuncResult:DyanmicOjbect 头表信息</returns>
        public IOperationResult ReleaseReserveLinkForReserveBill(Context ctx, List<long> ids, OperateOption option, bool isEntryId = true)
        {
            // Every path returns this result. IsSuccess is set to true only after a release has
            // actually been carried out.
            IOperationResult result = new OperationResult();
            if (ids == null || ids.Count < 1)
            {
                return result;
            }

            StringBuilder str = new StringBuilder();
            str.AppendLine("select t1.FID,t2.FENTRYID,t1.FDOCUMENTSTATUS,t2.FRESERVESTATUS,t1.FBILLNO,t2.FSEQ from T_PLN_RESERVEBILL t1 ");
            str.AppendLine("inner join T_PLN_RESERVEBILLENTRY t2 on t1.FID=t2.FID");
            // isEntryId decides which column the id list is joined on: entry ids are matched to
            // FENTRYID, and bill ids are matched to the header FID, which selects every entry of
            // those bills.
            if (isEntryId)
            {
                str.AppendLine(" inner join  table(fn_StrSplit(@FID, ',', 1)) t on  t2.FENTRYID = t.FID ");
            }
            else
            {
                str.AppendLine(" inner join  table(fn_StrSplit(@FID, ',', 1)) t on  t1.FID =t.FID ");
            }

            //当前可用预留释放
            //查询得到预留单的头表信息，已用预留状态为已执行的预留单分录，已用预留状态为可用预留，并生成预留执行参数对象
            DynamicObjectCollection res = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, str.ToString(),
                                            new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray()));
            if (res == null || res.Count < 1)
            {
                return result;
            }
            // FuncResult carries every joined row of any status, so a caller gets the header and
            // entry data even when nothing is released below.
            result.FuncResult = res;
            // Only entries in status '2', the currently usable reservation, are released. Entries
            // in any other status are returned in FuncResult but left untouched.
            var data = res.Where(c => Convert.ToString(c["FRESERVESTATUS"]) == "2").ToList();
            if (data.IsEmpty())
            {
                return result;
            }
            List<ReleaseRowInfo> releaseList = new List<ReleaseRowInfo>();
            List<long> fentryIds = new List<long>();
            foreach (var item in data)
            {
                // Each row is identified to the reserve link service by the form id PLN_RESERVE
                // together with its bill id and entry id as strings.
                var rowinfo = new ReleaseRowInfo("PLN_RESERVE", item["FID"].ToString(), item["FENTRYID"].ToString());
                releaseList.Add(rowinfo);
                fentryIds.Add(Convert.ToInt64(item["FENTRYID"]));
            }
            ReserveArgs<ReleaseRowInfo> args = new ReserveArgs<ReleaseRowInfo> { SelectRows = releaseList };
            // The reserve links are released before the entry status is changed. The update below
            // therefore only marks entries whose links were handed to the release call.
            AppServiceContext.GetService<IReserveLinkService>().ReleaseReserveLink(ctx, args, OperateOption.Create());
            //释放的预留单预留状态变为预留完成
            string strsql =
               @"update T_PLN_RESERVEBILLENTRY set FRESERVESTATUS ='3' WHERE EXISTS (SELECT 1 FROM table(fn_StrSplit(@FID, ',', 1)) B WHERE T_PLN_RESERVEBILLENTRY.FENTRYID = B.FID);";
            // Marks exactly the released entries as status '3', reservation complete, which also
            // keeps Run from selecting them again.
            AppServiceContext.DbUtils.Execute(ctx, strsql,
                new List<SqlParam> { new SqlParam("@FID", KDDbType.udt_inttable, fentryIds.ToArray())});

            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 分析预留单分录预留需求量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reserveBillSelRows"></param>
        /// <param name="option">参数列表：1、ReserveMaterial 2、ReserveDemand</param>
        /// <returns></returns>
        public IOperationResult AnalysisSupplyInfoForReserveBill(Context ctx, List<ReserveBillSelRow> reserveBillSelRows, OperateOption option)
        {
            IOperationResult result = new OperationResult();
            List<ReserveBillSelRow> failedReserveRows = new List<ReserveBillSelRow>();
            List<ReserveBillSelRow> grapRows = new List<ReserveBillSelRow>();

            List<long> materialIds = new List<long>();
            List<long> fSupplyOrgIds = new List<long>();
            // The ReserveMaterial and ReserveDemand variables are read from the option as lists of
            // material ids and supply organisation ids.
            option.TryGetVariableValue("ReserveMaterial", out materialIds);     //预留需求物料，不为空
            option.TryGetVariableValue("ReserveDemand", out fSupplyOrgIds);     //预留需求组织，不为空

            // Without both lists no supply can be looked up. The input rows come back unchanged as
            // FuncResult and no reservation is touched.
            if (materialIds.IsEmpty() || fSupplyOrgIds.IsEmpty())
            {
                result.FuncResult = reserveBillSelRows;
                return result;
            }
            materialIds = materialIds.Distinct().ToList();
            fSupplyOrgIds = fSupplyOrgIds.Distinct().ToList();

            //查询计划组织架构关系
            Dictionary<long, List<long>> bizRelationDic = AppServiceContext.GetMFGService<IReserveViewService>().GetSupplyOrgByBizRelation(ctx, fSupplyOrgIds);
            // Flattens the planning organisations related to every demand organisation into one
            // distinct list for the supply query.
            List<long> allPlanOrgIds = bizRelationDic.Values.SelectMany(p => p, (p, c) => c).Distinct().ToList();

            //查询计划员组织下可用需求单数据
            IOperationResult ret = AppServiceContext.GetMFGService<IMrpDSDataService>()
                    .GetSupplyData(ctx, materialIds, fSupplyOrgIds, allPlanOrgIds, new GetSupplyBillListOption());
            MrpCalcBillView planBill = new MrpCalcBillView(ret.FuncResult as DynamicObject);
            var billBizInfo = planBill.SupplyDataList.Select(c => c).ToList();
            // Groups supply lines by form id, inter id and trimmed entry id joined with '#', so
            // each supply document line has exactly one dictionary key.
            Dictionary<string, IGrouping<string, MrpCalcBillView.SupplyData>> fSupplyInfoDic = billBizInfo.GroupBy(p => $"{p.RelationFormId_Id}#{p.RelationInterId}#{p.RelationEntryId.StringNullTrim()}").ToDictionary(p => p.Key, p => p);

            ReserveLinkQueryService queryService = new ReserveLinkQueryService();
            // 变更单据数量
            foreach (var row in reserveBillSelRows)
            {
                // 只有强预留、弱预留需求量等于需求量
                string key = $"{row.SupplyBillInfo.FormID}#{row.SupplyBillInfo.InterID}#{row.SupplyBillInfo.EntryID}";
                IGrouping<string, MrpCalcBillView.SupplyData> data = null;
                if (fSupplyInfoDic.TryGetValue(key, out data))
                {
                    // A matched row takes its total quantity from the first supply line in the
                    // group.
                    row.TotalQty = data.FirstOrDefault().BaseTotalQty;
                }
                else
                {
                    // 没找到则进行处理，则此单据的预留将要释放
                    failedReserveRows.Add(row);
                }
            }

            // 存在此种情况，则直接返回这些单据
            if (!failedReserveRows.IsEmpty())
            {
                result.FuncResult = failedReserveRows;
                return result;
            }

            #region 分析强、弱预留量是否大于当前需求量
            //获取弱预留量
            foreach (var item in GetReserveQty(ctx, true))
            {
                //更新弱预留量
                foreach (var u in reserveBillSelRows.Where(c =>
                   c.SupplyBillInfo.FormID == item.GetDynamicObjectItemValue("fsupplyformid", "").Trim()
                   && c.SupplyBillInfo.InterID == item.GetDynamicObjectItemValue("fsupplyinterid", "").Trim()
                   && c.SupplyBillInfo.EntryID == item.GetDynamicObjectItemValue("fsupplyentryid", "").Trim()
                   && c.SupplyBillInfo.Entrykey == item.GetDynamicObjectItemValue("fsupplyentitykey", "").Trim()))
                {
                    u.WeakReserveQty = item.GetDynamicObjectItemValue<decimal>("fbaseqty", 0);
                }
            }

            //获取强预留量
            foreach (var item in GetReserveQty(ctx, false))
            {
                //更新强预留量
                foreach (var u in reserveBillSelRows.Where(c =>
                   c.SupplyBillInfo.FormID == item.GetDynamicObjectItemValue("fsupplyformid", "").Trim()
                   && c.SupplyBillInfo.InterID == item.GetDynamicObjectItemValue("fsupplyinterid", "").Trim()
                   && c.SupplyBillInfo.EntryID == item.GetDynamicObjectItemValue("fsupplyentryid", "").Trim()
                   && c.SupplyBillInfo.Entrykey == item.GetDynamicObjectItemValue("fsupplyentitykey", "").Trim()))
                {
                    u.StrongReserveQty = item.GetDynamicObjectItemValue<decimal>("fbaseqty", 0);
                }
            }

            //获取所有行的预留数据，主要是分析预留量是否建议单中的需求量
            var dataRows = reserveBillSelRows.GroupBy(p => new { p.SupplyBillInfo.FormID, p.SupplyBillInfo.InterID, p.SupplyBillInfo.EntryID, p.SupplyBillInfo.Entrykey });
            foreach (var data in dataRows)
            {
                // 取出预留行数据的当前预留原始数据，此数据来源于MRP计算结果，其他单据被其他单据抢占则会更新此值为0
                decimal reserveMaterial = data.Sum(c => c.ReserveQty);
                // 物料申请量
                decimal planReserve = data.Select(c => c.TotalQty).FirstOrDefault();
                // 弱预留
                decimal weakReserve = data.Select(c => c.WeakReserveQty).FirstOrDefault();
                // 强预留
                decimal strongReserve = data.Select(c => c.StrongReserveQty).FirstOrDefault();
                // Fails the group when the demand left after strong reservations cannot cover the
                // requested quantity. Example: demand 100, strong 70, requested 40 gives 30 < 40,
                // so every row of the group fails.
                if (planReserve - strongReserve < reserveMaterial)
                {
                    // 则预留数量大于可用需求量
                    failedReserveRows.AddRange(data.Select(c => c));
                }
                else
                {
                    // 抓取弱预留量，刷新到当前分录中
                    // 强预留数量 + 物料申请量 + 抓取数量 == 当前预留分录
                    decimal grapReserveQty = planReserve - strongReserve - weakReserve - reserveMaterial;

                    // A zero or positive value means the weak reservations already leave enough
                    // room, and nothing is grabbed.
                    if (grapReserveQty < 0)
                    {
                        // 不满足分配则进行抓取操作
                        grapRows.Add(new ReserveBillSelRow(data.Select(p => p.SupplyBillInfo).FirstOrDefault(), 0 - grapReserveQty));
                    }
                }
            }
            #endregion

            List<long> failBillIds = failedReserveRows.Select(c => c.ReserveBillId).ToList();
            // Drops grab rows whose ReserveBillId is among the failed rows, so only passing demand
            // takes quantity from weak reservations.
            grapRows = grapRows.Where(c => !failBillIds.Contains(c.ReserveBillId)).ToList();
            if (grapRows.Count > 0)
            {   // 抓取
                GrapReserveLinkForReserveBill(ctx, grapRows);
            }
            // The grab runs before returning, so by the time the caller sees the failed rows the
            // weak reservations have already been reduced.
            result.FuncResult = failedReserveRows;
            return result;
        }

        /// <summary>
        /// 获取弱预留
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="isWeakReserve">true=弱预留,false=强预留</param>
        /// <returns></returns>
        private DynamicObjectCollection GetReserveQty(Context ctx, bool isWeakReserve)
        {
            // Sums base quantity per supply form, inter id, entry id and entity key over every
            // reserve link of one type. No filter on the selected rows is applied.
            StringBuilder str = new StringBuilder();
            str.AppendLine("select t1.fsupplyformid,t1.fsupplyinterid,t1.fsupplyentryid, t1.fsupplyentitykey,sum(t1.fbaseqty) as fbaseqty ");
            str.AppendLine("from t_pln_reservelinkentry  t1 ");
            str.AppendLine("inner join t_pln_reservelink  t2 on t1.fid=t2.fid ");
            // Reserve type '1' is selected for weak totals and '3' for strong totals. The value is
            // written into the SQL text from the boolean, not taken from outside input.
            str.AppendFormat("where t2.FRESERVETYPE = {0} group by t1.fsupplyformid,t1.fsupplyinterid,t1.fsupplyentryid, t1.fsupplyentitykey", isWeakReserve ? "'1'" : "'3'");
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, str.ToString(), null, null, CommandType.Text, new SqlParam[0]);
        }
        /// <summary>
        /// 从需求中抓取弱预留量，让其他单据使用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="grapList">弱预留抓取数据列表</param>
        private void GrapReserveLinkForReserveBill(Context ctx, List<ReserveBillSelRow> grapList)
        {
            IReserveLinkService srv = AppServiceContext.GetService<IReserveLinkService>();
            ReserveArgs<ReleaseRowInfo> args = new ReserveArgs<ReleaseRowInfo>();
            List<ReleaseRowInfo> rows = new List<ReleaseRowInfo>();
            // Each grab row names its supply line by form, inter and entry id. The entry key is
            // written to both EntityKey and Entrykey, and GrapWeakReserveQty is the quantity to
            // release.
            rows = grapList.Select(c => new ReleaseRowInfo
            {
                FormID = c.SupplyBillInfo.FormID,
                InterID = c.SupplyBillInfo.InterID,
                EntryID = c.SupplyBillInfo.EntryID,
                EntityKey = c.SupplyBillInfo.Entrykey,
                Entrykey = c.SupplyBillInfo.Entrykey,
                BaseQty = c.GrapWeakReserveQty
            }).ToList();
            args.SelectRows = rows;
            // The weak supply release for the listed supply lines is handed to the reserve link
            // service with no operate option.
            srv.ReleaseWeakSupply(ctx, args, null);
        }
    }
}
