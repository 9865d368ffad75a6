/*
 * Copies selected columns of T_PLN_RESERVELINK and T_PLN_RESERVELINKENTRY into two newly named
 * temporary tables. Each copy is indexed, and the two temporary table names are stored on the
 * shared option. Each copy runs and completes in its own new transaction scope before its index
 * statements are sent. All six index names share one random suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.JSON;

using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.DataPolicy;
using IxbeNo.Core.MFG.PLN.ParamOption;


namespace IxbeNo.MFG.PLN.App.Core.ReserveDataAnalysis.LogicUnit
{
    public class PrepareDataLogicUnit
    {
        public void OnExecute(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option)
        {
            OperationResult result = new OperationResult();
            // These source table names are overwritten with generated temporary names before any
            // SQL uses them.
            string tmpTable_RL = "T_PLN_RESERVELINK";
            string tmpTable_RLE = "T_PLN_RESERVELINKENTRY";

            //生成随机串作为索引名后缀
            string strRND = Guid.NewGuid().ToString().Replace("-", "");
            // A hyphen-free GUID has 32 characters, so count is 11 and the last 21 characters are
            // kept as the suffix. A string of 21 or fewer characters would instead lose only its
            // first character.
            int count = strRND.Length > 21 ? strRND.Length - 21 : 1;
            strRND = strRND.Substring(count);

            #region 取供需数据

            string strFields_RL = @"TRL.FID, TRL.FFORMID, TRL.FMATERIALID, TRL.FRESERVETYPE, TRL.FBASEDEMANDUNITID, TRL.FBASEDEMANDQTY, 
TRL.FDEMANDFORMID, TRL.FDEMANDBILLNO, TRL.FDEMANDINTERID, TRL.FDEMANDENTRYID, TRL.FINTDEMANDID, TRL.FINTDEMANDENTRYID, 
TRL.FPARENTFORMID, TRL.FPARENTBILLNO, TRL.FPARENTINTERID, TRL.FPARENTENTRYID, TRL.FINTPARENTENTRYID, 
TRL.FSRCFORMID, TRL.FSRCBILLNO, TRL.FSRCINTERID, TRL.FSRCENTRYID, TRL.FINTSRCENTRYID ";
            tmpTable_RL = AppServiceContext.DBService.CreateTemporaryTableName(ctx);

            // SELECT INTO creates the temporary table from the listed columns and copies every
            // row, since there is no WHERE clause.
            string strSql = string.Format(" SELECT {0} INTO {1} FROM T_PLN_RESERVELINK TRL ", strFields_RL, tmpTable_RL);
            //定义单独事务,因为要先复制数据到临时表,才能做其他查询
            using (KDTransactionScope trans = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                AppServiceContext.DbUtils.Execute(ctx, strSql);
                // Completing marks the scope to commit when it is disposed.
                trans.Complete();
            }

            //创建索引
            List<string> strSqls = new List<string>();
            // The indexes support lookups by FID, and by FDEMANDFORMID paired with either
            // FINTDEMANDENTRYID or FINTDEMANDID.
            strSqls.Add(string.Format("CREATE INDEX I_RL_IID{0} ON {1}(FID)", strRND, tmpTable_RL));
            strSqls.Add(string.Format("CREATE INDEX I_RL_IDE{0} ON {1}(FDEMANDFORMID,FINTDEMANDENTRYID)", strRND, tmpTable_RL));
            strSqls.Add(string.Format("CREATE INDEX I_RL_IDI{0} ON {1}(FDEMANDFORMID,FINTDEMANDID)", strRND, tmpTable_RL));
            // All three statements go in one batch, with the batch size equal to the list count.
            AppServiceContext.DbUtils.ExecuteBatch(ctx, strSqls, strSqls.Count);


            string strFields_RLE = @"TRLE.FID, TRLE.FENTRYID, TRLE.FSUPPLYFORMID, TRLE.FSUPPLYBILLNO, TRLE.FSUPPLYINTERID, TRLE.FSUPPLYENTRYID, TRLE.FINTSUPPLYID, TRLE.FINTSUPPLYENTRYID, 
TRLE.FSUPPLYENTITYKEY, TRLE.FMATERIALID, TRLE.FBASEUNITID, TRLE.FBASEQTY ";
            tmpTable_RLE = AppServiceContext.DBService.CreateTemporaryTableName(ctx);
            // The entry table is copied with the same pattern as the header table.
            strSql = string.Format(" SELECT {0} INTO {1} FROM T_PLN_RESERVELINKENTRY TRLE ", strFields_RLE, tmpTable_RLE);
            //定义单独事务,因为要先复制数据到临时表,才能做其他查询
            using (KDTransactionScope trans = new KDTransactionScope(TransactionScopeOption.RequiresNew))
            {
                AppServiceContext.DbUtils.Execute(ctx, strSql);
                trans.Complete();
            }
            //创建索引
            strSqls = new List<string>();
            // The I_RE_ prefix keeps these names distinct from the I_RL_ ones, although the suffix
            // is reused.
            strSqls.Add(string.Format("CREATE INDEX I_RE_IID{0} ON {1}(FID)", strRND, tmpTable_RLE));
            strSqls.Add(string.Format("CREATE INDEX I_RE_IDE{0} ON {1}(FSUPPLYFORMID,FINTSUPPLYENTRYID)", strRND, tmpTable_RLE));
            strSqls.Add(string.Format("CREATE INDEX I_RE_IDI{0} ON {1}(FSUPPLYFORMID,FINTSUPPLYID)", strRND, tmpTable_RLE));
            AppServiceContext.DbUtils.ExecuteBatch(ctx, strSqls, strSqls.Count);
            #endregion

            // The generated temporary names are stored here, not the source table names.
            rdaOption.TM_PLN_RESERVELINK = tmpTable_RL;
            rdaOption.TM_PLN_RESERVELINKENTRY = tmpTable_RLE;
        }
    }
}
