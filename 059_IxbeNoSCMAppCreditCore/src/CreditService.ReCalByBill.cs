/*
 * Recalculates customer credit after sales-side bills change, and keeps the per-bill recalculation
 * priority table and the credit track table in step with bill data. The priority methods read and
 * rewrite T_CRE_CREDITBILLPROP, and RegisterCreditReCalBill turns each configured bill type into a
 * ReCalClass with a created plug-in object. ReCalCreditByBill finds the credit archive entries
 * linked to a bill's rows and runs a single-archive recalculation for each through ReCalCredit.
 * ReBuildCreditDataByBill and ReBuildCreditTrackByContractBill both use the per-form credit
 * setting row and form metadata to find changed or deleted entries. They then refresh track
 * quantities and prices before calling RebuildCreditInfo.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Business;
using Kingdee.BOS.Core.DynamicForm.Business.Args;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.CRE;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.CRE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>
    /// 信用管理服务类
    /// </summary>
    public partial class CreditService : ICreditService
    {
        #region 信用中心-重算信用单据优先级顺序
        /// <summary>
        /// 获取信用重算单据优先级列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public DynamicObjectCollection GetCreditReCalBillPrior(Context ctx)
        {
            // The inner join returns only bill types that have a priority row, sorted ascending by
            // priority; ISNULL turns a missing priority into 0 and a missing filter into a single
            // space.
            string sql = $@"select t1.FBILLFORMID,ISNULL(t2.FPRIOR,0) as FPrior,ISNULL(t2.FFilter,' ') as FFilter 
from T_CRE_CREDITBILLSET t1
    join T_CRE_CREDITBILLPROP t2 on t1.FBILLFORMID = t2.FBILLFORMID
ORDER BY t2.FPRIOR";
            // Returns the raw rows, with columns FBILLFORMID, FPrior and FFilter.
            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }

        /// <summary>
        /// 保存优先级列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="lists">优先级列表集合</param>
        public void SaveReCalBillPrior(Context ctx, DynamicObjectCollection lists)
        {
            // All statements go into one list so that the delete and the inserts run as one batch,
            // in order.
            List<string> listSql = new List<string>();
            string strSql = "";

            // Deletes every row with no WHERE clause, so the table ends up holding exactly the
            // rows in lists; an empty lists therefore leaves no priorities at all.
            strSql = string.Format($@"DELETE T_CRE_CREDITBILLPROP ");
            //清空数据
            listSql.Add(strSql);

            // Rows whose BillFormId is not a DynamicObject are skipped and lose any priority they
            // had.
            foreach (DynamicObject item in lists)
            {
                var formId = item["BillFormId"] as DynamicObject;
                if (formId != null)
                {
                    // Single quotes are doubled because the values are spliced into a quoted SQL
                    // literal.
                    string id = Convert.ToString(formId["Id"]).Replace("'", "''");
                    // Convert.ToInt64 on a null object gives 0, so a blank priority is stored as
                    // 0; a non-numeric string throws.
                    string prior = Convert.ToString(Convert.ToInt64(item["Prior"]));
                    string filter = Convert.ToString(item["Filter"]).Replace("'", "''");
                    // Example: id SAL_SaleOrder, prior 2, filter empty gives INSERT ...
                    // VALUES('SAL_SaleOrder',2,'').
                    strSql = string.Format("INSERT INTO T_CRE_CREDITBILLPROP(FBILLFORMID,FPRIOR,FFILTER) VALUES('{0}',{1},'{2}')", id, prior, filter);
                    listSql.Add(strSql);
                }
            }

            //批量更新
            DBUtils.ExecuteBatch(ctx, listSql, 100);
        }
        #endregion

        #region 注册单据重算动态类

        /// <summary>
        /// 获取重算单据类列表
        /// </summary>
        /// <param name="args">客户端参数</param>
        /// <returns></returns>
        public List<ReCalClass> RegisterCreditReCalBill(CreditReCalArgs args)
        {
            // The list order follows the SQL ORDER BY, so callers receive the bill types by
            // ascending priority.
            List<ReCalClass> listRecal = new List<ReCalClass>();
            // Unlike GetCreditReCalBillPrior, this uses a left join, so every bill type in
            // T_CRE_CREDITBILLSET appears; types without a priority row get 0 and sort before
            // those with higher priorities.
            string sql = @"SELECT t.FBillFormId,t.FReCalClassName,t.FPrior,t.FFilter FROM (
SELECT t1.FBillFormId,t1.FReCalClassName,ISNULL(t2.FPrior,0) AS FPrior,t2.FFilter FROM T_CRE_CREDITBILLSET t1
left join T_CRE_CREDITBILLPROP t2 on t1.FBILLFORMID = t2.FBILLFORMID
) t 
ORDER BY t.FPrior ";

            var dyCollection = DBUtils.ExecuteDynamicObject(args.Context, sql);
            // Holds the form id of the first row in priority order; it stays empty when no bill
            // type is configured.
            string firstFormId = "";
            int i = 0;

            foreach (DynamicObject reCalItem in dyCollection)
            {
                ReCalClass reCalclass = new ReCalClass();
                // A blank FReCalClassName falls back to a fixed default type name, so every row
                // still gets a plug-in class to create.
                string reCalClassName = ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(reCalItem["FReCalClassName"])) ? "IxbeNo.SCM.App.Credit.ServicePlugIn.CreditReCal.BaseCreditBill,IxbeNo.SCM.App.Credit.ServicePlugIn" : Convert.ToString(reCalItem["FReCalClassName"]);
                string reCalFilter = Convert.ToString(reCalItem["FFilter"]);

                // Only text before the first semicolon is kept. For example, "A.B,Asm;x" becomes
                // "A.B,Asm". A semicolon at position 0 leaves the name unchanged, because index
                // must be greater than 0.
                int index = reCalClassName.IndexOf(';');
                if (index > 0)
                {
                    reCalClassName = reCalClassName.Substring(0, index);
                }

                // The as cast yields null when the created object does not implement
                // ICreditRecalServicePlugIn, so ReCalClassObj may be null.
                var reCalClassObj = CreateObject(reCalClassName) as ICreditRecalServicePlugIn;
                string reCalFormId = Convert.ToString(reCalItem["FBillFormId"]);
                // Captures only the first row's form id; i is used for nothing else.
                if (i == 0)
                {
                    firstFormId = reCalFormId;
                }
                i++;

                reCalclass.FormId = reCalFormId;
                reCalclass.FFilter = reCalFilter;
                reCalclass.ReCalClassObj = reCalClassObj;

                listRecal.Add(reCalclass);
            }

            // Hands the top-priority form id back to the caller through the arguments object
            // rather than the return value.
            args.ComplexParam.Add("FirstFormID", firstFormId);
            return listRecal;
        }
        #endregion

        #region 信用重算功能
        /// <summary>
        /// 单据操作完成后重算信用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="billId"></param>
        public void ReCalCreditByBill(Context ctx, string formId, long billId)
        {
            // Each returned row carries one FARCHIVEENTRYID linked to a row of the bill.
            var dyCollection = GetBillArchivesData(ctx, formId, billId);

            // Only the first archive entry recalculation refreshes the track data. Later calls
            // pass false, so for three linked rows the flags sent are true, false, false.
            bool needrefreshTrack = true;
            foreach (DynamicObject item in dyCollection)
            {
                Int64 archiveEntryId = Convert.ToInt64(item["FARCHIVEENTRYID"]);
                ReCalCreditByArchiveEntryId(ctx, archiveEntryId, needrefreshTrack);
                if (needrefreshTrack)
                {
                    needrefreshTrack = false;
                }
            }
        }

        /// <summary>
        /// 获取客户档案数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="billId"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetBillArchivesData(Context ctx, string formId, long billId)
        {
            // The sales order tables are the defaults, so any form id other than the three listed
            // cases is queried against the sales order tables.
            string creEntryTableName = "T_SAL_ORDERENTRY_CRE";
            string entryTableName = "T_SAL_ORDERENTRY";
            string entryPkfield = "FENTRYID";
            string fidField = "FID";

            // The comparison is case-insensitive because the form id is upper-cased first.
            switch (formId.ToUpperInvariant())
            {
                case "SAL_SALEORDER":
                    creEntryTableName = "T_SAL_ORDERENTRY_CRE";
                    entryTableName = "T_SAL_ORDERENTRY";
                    entryPkfield = "FENTRYID";
                    fidField = "FID";
                    break;
                case "SAL_DELIVERYNOTICE":
                    creEntryTableName = "T_SAL_DELIVERYENTRY_CRE";
                    entryTableName = "T_SAL_DELIVERYNOTICEENTRY";
                    entryPkfield = "FENTRYID";
                    fidField = "FID";
                    break;
                case "SAL_OUTSTOCK":
                    creEntryTableName = "T_SAL_OUTSTOCKENTRY_CRE";
                    entryTableName = "T_SAL_OUTSTOCKENTRY";
                    entryPkfield = "FENTRYID";
                    fidField = "FID";
                    break;
            }

            // Joins the credit extension rows to the bill's entry rows and keeps those belonging
            // to billId. A bill row can yield several archive entries, and duplicates are not
            // removed.
            string sql = string.Format($@"SELECT T1.FARCHIVEENTRYID FROM {creEntryTableName} T1
JOIN {entryTableName} T2 ON T1.{entryPkfield} = T2.{entryPkfield}
WHERE T2.{fidField} = {billId} ");
            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }

        /// <summary>
        /// 使用客户档案重算信用
        /// </summary>
        /// <param name="archiveEntryId"></param>
        public void ReCalCreditByArchiveEntryId(Context ctx, Int64 archiveEntryId, bool needrefreshTrack)
        {
            // Recalculation is skipped entirely when the system parameters are missing or credit
            // control is not started.
            var param = CreditUtils.LoadCreditSystemParamData(ctx);
            if (ObjectUtils.IsNullOrEmpty(param) || !param.StartCreditCtrl)
            {
                return;
            }

            // The reset date is preferred. When it is unset (MinValue or 1900-01-01), the credit
            // start date is used instead; when both are unset, nothing is recalculated.
            var reCalDate = param.CreditResetDate;
            if (ObjectUtils.IsNullOrEmpty(reCalDate) || reCalDate == DateTime.MinValue || reCalDate.ToString("yyyy-MM-dd") == "1900-01-01")
            {
                reCalDate = param.CreditStartDate;
                if (ObjectUtils.IsNullOrEmpty(reCalDate) || reCalDate == DateTime.MinValue || reCalDate.ToString("yyyy-MM-dd") == "1900-01-01")
                {
                    return;
                }
            }

            //获取客户档案数据
            var sql = string.Format($@"SELECT T1.FORGID,T1.FCTRLSCOPE,T1.FOBJECTTYPE,T2.FOBJECTID
FROM T_CRE_CUSTARCHIVES T1
JOIN T_CRE_CUSTARCHIVESENTRY T2 ON T1.FID = T2.FID
WHERE T2.FENTRYID = {archiveEntryId}");
            var dyCollection = DBUtils.ExecuteDynamicObject(ctx, sql);
            var dy = dyCollection.FirstOrDefault();

            // An archive entry id with no matching row ends the method without recalculating.
            if (ObjectUtils.IsNullOrEmpty(dy))
            {
                return;
            }

            // FORGID is passed through as a string and assigned to StrMulOrgIds without being
            // split here.
            var mulOrgIds = Convert.ToString(dy["FORGID"]);
            var objType = Convert.ToString(dy["FOBJECTTYPE"]);
            var borrrowObjectId = Convert.ToInt64(dy["FOBJECTID"]);

            var creObjLst = new List<long> { borrrowObjectId };
            var archivesEntryIds = new List<long> { archiveEntryId };

            // Builds a parameter set that restricts the recalculation to this one credit object
            // and archive entry, from reCalDate to DateTime.MaxValue.
            IxbeNo.Core.SCM.CRE.ReCalParam rp = new IxbeNo.Core.SCM.CRE.ReCalParam();
            // ReCalType, ReCalMode and CalBalType are set as fixed codes and are not derived from
            // the input.
            rp.ReCalType = "2";
            rp.ReCalDate = reCalDate;
            rp.IsSingleReCal = true;
            rp.IsRefreshTrack = needrefreshTrack;
            rp.CreditObjectIds = new List<long>();
            rp.NeedReturnData = false;
            rp.ReCalMode = "1";
            rp.CalBalType = "1";
            rp.EndDate = DateTime.MaxValue;

            rp.StrMulOrgIds = mulOrgIds;
            rp.CreditObjectIds = creObjLst;
            rp.ObjectType = objType;
            rp.CreditArchivesEntryIds = archivesEntryIds;

            // ReCalCredit does the actual calculation from these parameters; NeedReturnData false
            // means no result data is requested.
            ReCalCredit(ctx, rp);
        }

        /// <summary>
        /// 单据终止关闭弃审取消后需重算歌信用恢复数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="billId"></param>
        /// <param name="oldEntryIds">操作前的单据体id集合 如果进行保存操作则传入操作前的单据体集合，其他操作传入null</param>
        public void ReBuildCreditDataByBill(Context ctx, string formId, long billId, List<long> oldEntryIds)
        {
            // Nothing is rebuilt unless a credit setting row exists whose FBillFormId equals
            // formId exactly, which is a case-sensitive match.
            var settings = GetCreditSetting(ctx);
            if (ObjectUtils.IsNullOrEmpty(settings) || settings.Count == 0)
            {
                return;
            }

            var setting = settings.Where(p => Convert.ToString(p["FBillFormId"]) == formId).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(setting))
            {
                return;
            }

            var metaService = ServiceHelper.GetService<IMetaDataService>();
            // The form metadata is used to turn the field keys stored in the setting row into
            // physical table and column names.
            var form = metaService.Load(ctx, formId, true) as FormMetadata;
            var bizInfo = form.BusinessInfo;

            var creEntryTableName = setting["FCREDETAILTABLENAME"].ToString();
            var entryPkfield = bizInfo.GetEntity(setting["FENTRYKEY"].ToString()).EntryPkFieldName;
            var baseUnitQtyField = setting["FBASEUNITQTY"].ToString();
            var baseUnitQtyFieldInfo = bizInfo.GetField(baseUnitQtyField);
            // A setting whose base-quantity field key is not on the form ends the rebuild
            // silently.
            if (ObjectUtils.IsNullOrEmpty(baseUnitQtyFieldInfo))
            {
                return;
            }
            var baseQtyTable = baseUnitQtyFieldInfo.Entity.TableName;
            // A field stored in a split table lives in TableName plus "_" plus Suffix, so table
            // T_X with suffix F becomes T_X_F.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseUnitQtyFieldInfo.Suffix))
            {
                baseQtyTable = baseQtyTable + "_" + baseUnitQtyFieldInfo.Suffix;
            }
            var baseQtyField = baseUnitQtyFieldInfo.FieldName;

            var amountField = setting["FAMOUNT"].ToString();
            // Unlike the quantity field, the amount field is not null-checked, so an unknown key
            // here throws when its Entity is read.
            var amountFieldInfo = bizInfo.GetField(amountField);
            //取价税合计的时候信用转换为价税合计的基本计价数量
            var amountTable = amountFieldInfo.Entity.TableName;//主表
            var amountTableSuffix = amountFieldInfo.Suffix;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(amountTableSuffix))
            {
                amountTable = amountTable + "_" + amountTableSuffix;
            }
            var amountFld = amountFieldInfo.FieldName;
            var amountPk = amountFieldInfo.Entity.EntryPkFieldName;

            var trackEntryIdField = setting["FENTRYIDFIELD"].ToString();
            var priceField = setting["FPRICEFIELD"].ToString();


            // Collects, without duplicates, the entry ids whose track quantity must be rebuilt,
            // from both deleted entries and quantity mismatches.
            List<string> listEntryId = new List<string>();

            //读取单据的所有单据体
            List<long> curBillEntryIds = GetBillEntryIds(ctx, bizInfo, setting, billId);

            var listDelEntryIds = GetDelEntryIds(curBillEntryIds, oldEntryIds);
            foreach (var delEntryId in listDelEntryIds)
            {
                string entryId = Convert.ToString(delEntryId);
                if (!listEntryId.Contains(entryId))
                {
                    listEntryId.Add(entryId);
                }
            }

            //读取删除的上游单据体ID
            var listSrcEntryIds = GetDelSrcEntryId(ctx, creEntryTableName, settings, trackEntryIdField, listDelEntryIds);

            //读取需要更新信用基本数量的行,与单据汇总比较，不一致则需要更新
            string sql = string.Format($@"select t1.fentryid from {baseQtyTable} t1
left join (
select {trackEntryIdField},sum(fbaseunitqty) as fbaseunitqty from t_cre_track group by {trackEntryIdField}) t2 on t1.{entryPkfield}=t2.{trackEntryIdField}
where t1.fid=@BillId and isnull(t1.{baseQtyField},0) <>isnull(t2.fbaseunitqty,0)");
            var sqlparam = new SqlParam("@BillId", KDDbType.Int64, billId);
            using (var reader = DBUtils.ExecuteReader(ctx, sql, sqlparam))
            {
                while (reader.Read())
                {
                    string entryId = Convert.ToString(reader.GetValue(0));
                    if (!listEntryId.Contains(entryId))
                    {
                        listEntryId.Add(entryId);
                    }
                }
            }

            // ReBuildCreditTrackQty is called only when at least one entry needs it.
            if (listEntryId.Count > 0)
            {
                this.ReBuildCreditTrackQty(ctx, bizInfo, settings, formId, listEntryId);
            }


            //销售退货单变更的情况下需要更新价格
            //销售退货单只是通过删除再新增实现变更，下推单据时如果不考虑单价则下推数据是等于入库数量，单价时则存在金额与基本计价数量不匹配的情况
            //但是不能直接根据金额/基本数量求单价，因为有可能出现价税合计等于0的情况（议价数量 *议价等于 实际退货数量*退货时价格 = 金额）
            //因此在不重新下推的情况则需要此处需要先取上游单据反写的基本计价数量
            sql = string.Format($@"select t1.{trackEntryIdField} as fentryid,t1.{priceField} as foldprice,t2.{amountFld} as fallamount,t3.{baseQtyField} as fbaseqty  from (
select {trackEntryIdField},{priceField} from t_cre_track ) t1
join {amountTable} t2 on t1.{trackEntryIdField}=t2.{amountPk}
join {baseQtyTable} t3 on t1.{trackEntryIdField}=t3.{amountPk}
where t2.fid=@BillId and t3.{baseQtyField}<>0  ");
            var dtPriceChange = new DataTable();
            dtPriceChange.Columns.Add("FEntryId");
            dtPriceChange.Columns.Add("FNewPrice");
            sqlparam = new SqlParam("@BillId", KDDbType.Int64, billId);
            using (var reader = DBUtils.ExecuteReader(ctx, sql, sqlparam))
            {
                while (reader.Read())
                {
                    long entryid = DBReaderUtils.GetValue<long>(reader, "fentryid");
                    decimal foldprice = DBReaderUtils.GetValue<decimal>(reader, "foldprice");
                    decimal fallamount = DBReaderUtils.GetValue<decimal>(reader, "fallamount");
                    decimal fbaseqty = DBReaderUtils.GetValue<decimal>(reader, "fbaseqty");
                    // The new price is amount divided by base quantity; for example, 230 / 10
                    // gives 23. The zero branch returns the amount itself.
                    decimal fnewprice = fbaseqty == 0 ? fallamount : fallamount / fbaseqty;

                    // Continuing the example, an old price of 22.95 gives a difference of 0.05,
                    // which is not above 0.1, so no update is made; an old price of 22 gives 1 and
                    // is updated.
                    var precisionValue = Math.Abs(foldprice - fnewprice);
                    //存在浮点数计算误差导致小数点后多一位），如果单价变更值大于0.1才更新
                    decimal minPrecision = new Decimal(1, 0, 0, false, 1);
                    if (precisionValue > minPrecision)
                    {
                        DataRow dr1 = dtPriceChange.NewRow();
                        dr1["FEntryId"] = entryid;
                        dr1["FNewPrice"] = fnewprice;

                        dtPriceChange.Rows.Add(dr1);
                    }
                }
            }

            if (dtPriceChange.Rows.Count > 0)
            {
                // Writes FNewPrice into the configured price column of T_CRE_TRACK for rows whose
                // track entry id column equals FEntryId.
                var bs = new BatchSqlParam("T_CRE_TRACK", dtPriceChange, "");
                bs.AddSetExpression("FNewPrice", KDDbType.Decimal, priceField);
                bs.AddWhereExpression("FEntryId", KDDbType.Int64, trackEntryIdField, "");
                DBUtils.BatchUpdate(ctx, bs, "");
            }

            // Runs after quantities and prices are corrected, so the credit information is rebuilt
            // from the updated track rows together with the current, old, deleted and source entry
            // ids.
            RebuildCreditInfo(ctx, bizInfo, settings, formId, billId, curBillEntryIds, oldEntryIds, listDelEntryIds, listSrcEntryIds);
        }



        /// <summary>
        /// 读取单据体被删除单据对应的源头单据体Id 
        /// 目前主要用于销售订单的终止的重算
        /// 按销售订单排产下推排产订单，完工入库单是通过汇总上游单据的数量下推的，源销售订单删除后单据转换无
        /// 法找到删除的销售订单去反写数量，需要专门针对此处进行特殊处理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="creEntryTableName"></param>
        /// <param name="settings"></param>
        /// <param name="trackEntryIdField"></param>
        /// <param name="lstDelEntryIds"></param>
        /// <returns></returns>
        private List<long> GetDelSrcEntryId(Context ctx, string creEntryTableName, DynamicObjectCollection settings, string trackEntryIdField, List<long> lstDelEntryIds)
        {
            List<long> srcLstEntryIds = new List<long>();
            // With no deleted entries, the empty input list itself is returned.
            if (lstDelEntryIds.Count == 0)
            {
                return lstDelEntryIds;
            }

            string entryIdStr = string.Join(",", lstDelEntryIds);

            // Only the first value is read by ExecuteScalar, so if the deleted rows came from
            // several source forms, just one is handled.
            string sql = string.Format($@"SELECT distinct FCREDITSRCFORMID  FROM {creEntryTableName} T1
WHERE T1.FEntryID  in ({entryIdStr}) ");

            // The default value is a single space, which the whitespace check below treats as "no
            // source form" and answers with an empty list.
            var srcFormId = DBUtils.ExecuteScalar<string>(ctx, sql, " ", null);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcFormId))
            {
                // Uses the source form's setting to learn which T_CRE_TRACK column holds that
                // form's entry id.
                var setting = settings.Where(p => Convert.ToString(p["FBillFormId"]) == srcFormId).FirstOrDefault();
                var priceEntryFieldName = Convert.ToString(setting["FENTRYIDFIELD"]);
                // Each T_CRE_TRACK row linked to a deleted entry gives the matching source entry
                // id, and duplicates are dropped.
                sql = string.Format($@"SELECT {priceEntryFieldName} AS FENTRYID FROM T_CRE_TRACK WHERE {trackEntryIdField} in ({entryIdStr})");
                using (var reader = DBUtils.ExecuteReader(ctx, sql))
                {
                    while (reader.Read())
                    {
                        long entryId = DBReaderUtils.GetValue<long>(reader, "FENTRYID");
                        if (!srcLstEntryIds.Contains(entryId))
                        {
                            srcLstEntryIds.Add(entryId);
                        }
                    }
                }
            }

            return srcLstEntryIds;
        }

        /// <summary>
        /// 重建销售订单信用追踪
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billId"></param>
        public void ReBuildCreditTrackByContractBill(Context ctx, long billId, List<long> oldEntryIds)
        {
            // The form id is fixed, so this method always uses the contract form's setting row,
            // matched case-insensitively.
            string formId = "CRM_Contract";

            var settings = GetCreditSetting(ctx);
            if (ObjectUtils.IsNullOrEmpty(settings) || settings.Count == 0)
            {
                return;
            }

            var setting = settings.Where(p => StringUtils.EqualsIgnoreCase(Convert.ToString(p["FBillFormId"]), formId)).FirstOrDefault();

            if (ObjectUtils.IsNullOrEmpty(setting))
            {
                return;
            }

            var metaService = ServiceHelper.GetService<IMetaDataService>();
            var form = metaService.Load(ctx, formId, true) as FormMetadata;
            var bizInfo = form.BusinessInfo;

            var creEntryTableName = setting["FCREDETAILTABLENAME"].ToString();
            var trackEntryIdField = setting["FENTRYIDFIELD"].ToString();//信用明细表关联合同单据体字段
            var entryPkfield = bizInfo.GetEntity(setting["FENTRYKEY"].ToString()).EntryPkFieldName;
            var baseUnitQtyField = setting["FBASEUNITQTY"].ToString();
            var baseUnitQtyFieldInfo = bizInfo.GetField(baseUnitQtyField);
            if (ObjectUtils.IsNullOrEmpty(baseUnitQtyFieldInfo))
            {
                return;
            }
            var baseQtyTable = baseUnitQtyFieldInfo.Entity.TableName;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseUnitQtyFieldInfo.Suffix))
            {
                baseQtyTable = baseQtyTable + "_" + baseUnitQtyFieldInfo.Suffix;
            }
            var baseQtyField = baseUnitQtyFieldInfo.FieldName;

            var amountField = setting["FAMOUNT"].ToString();
            var amountFieldInfo = bizInfo.GetField(amountField);
            var amountTable = amountFieldInfo.Entity.TableName;//主表
            var amountTableSuffix = amountFieldInfo.Suffix;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(amountTableSuffix))
            {
                amountTable = amountTable + "_" + amountTableSuffix;
            }
            var amountFld = amountFieldInfo.FieldName;
            var amountPk = amountFieldInfo.Entity.EntryPkFieldName;

            var priceField = setting["FPRICEFIELD"].ToString();


            List<string> listEntryId = new List<string>();

            //读取单据的所有单据体
            List<long> curBillEntryIds = GetBillEntryIds(ctx, bizInfo, setting, billId);

            // Same flow as ReBuildCreditDataByBill: removed entry ids are queued first, then their
            // source entry ids are read before the track rows change.
            var listDelEntryIds = GetDelEntryIds(curBillEntryIds, oldEntryIds);

            foreach (var delEntryId in listDelEntryIds)
            {
                string entryId = Convert.ToString(delEntryId);
                if (!listEntryId.Contains(entryId))
                {
                    listEntryId.Add(entryId);
                }
            }

            var listSrcEntryIds = GetDelSrcEntryId(ctx, creEntryTableName, settings, trackEntryIdField, listDelEntryIds);

            //读取需要更新信用基本数量的行,与单据汇总比较，不一致则需要更新
            string sql = string.Format($@"select t1.fentryid from {baseQtyTable} t1
left join (
select {trackEntryIdField},sum(fbaseunitqty) as fbaseunitqty from t_cre_track group by {trackEntryIdField}) t2 on t1.{entryPkfield}=t2.{trackEntryIdField}
where t1.fid=@BillId and isnull(t1.{baseQtyField},0) <>isnull(t2.fbaseunitqty,0)");
            var sqlparam = new SqlParam("@BillId", KDDbType.Int64, billId);
            using (var reader = DBUtils.ExecuteReader(ctx, sql, sqlparam))
            {
                while (reader.Read())
                {
                    string entryId = Convert.ToString(reader.GetValue(0));
                    if (!listEntryId.Contains(entryId))
                    {
                        listEntryId.Add(entryId);
                    }
                }
            }

            if (listEntryId.Count > 0)
            {
                // The track quantity rebuild is run under the sales order form id, not under the
                // contract form id.
                this.ReBuildCreditTrackQty(ctx, bizInfo, settings, "SAL_SaleOrder", listEntryId);
            }

            //更新销售订单单价
            sql = string.Format($@"select t1.{trackEntryIdField} as fentryid,t2.{amountFld}/t3.{baseQtyField} as fnewprice  from (
select {trackEntryIdField},{priceField} from t_cre_track ) t1
join {amountTable} t2 on t1.{trackEntryIdField}=t2.{amountPk}
join {baseQtyTable} t3 on t1.{trackEntryIdField}=t3.{amountPk}
where t2.fid=@BillId and t3.{baseQtyField}<>0 and abs(t1.{priceField} - (t2.{amountFld}/t3.{baseQtyField})) > 0.1 ");
            var dtPriceChange = new DataTable();
            dtPriceChange.Columns.Add("FEntryId");
            dtPriceChange.Columns.Add("FNewPrice");
            sqlparam = new SqlParam("@BillId", KDDbType.Int64, billId);
            using (var reader = DBUtils.ExecuteReader(ctx, sql, sqlparam))
            {
                while (reader.Read())
                {
                    long entryid = DBReaderUtils.GetValue<long>(reader, "fentryid");
                    decimal fnewprice = DBReaderUtils.GetValue<decimal>(reader, "fnewprice");

                    DataRow dr1 = dtPriceChange.NewRow();
                    dr1["FEntryId"] = entryid;
                    dr1["FNewPrice"] = fnewprice;
                    dtPriceChange.Rows.Add(dr1);
                }
            }

            if (dtPriceChange.Rows.Count > 0)
            {
                // The set and where columns are fixed as FSOPrice and FSOEntryID, instead of using
                // priceField and trackEntryIdField from the setting.
                var bs = new BatchSqlParam("T_CRE_TRACK", dtPriceChange, "");
                bs.AddSetExpression("FNewPrice", KDDbType.Decimal, "FSOPrice");
                bs.AddWhereExpression("FEntryId", KDDbType.Int64, "FSOEntryID", "");
                DBUtils.BatchUpdate(ctx, bs, "");
            }

            //重建信用情况
            RebuildCreditInfo(ctx, bizInfo, settings, formId, billId, curBillEntryIds, oldEntryIds, listDelEntryIds, listSrcEntryIds);
        }
        #endregion
    }
}
