/*
 * Supports closing and un-closing stock per organization, working on a shared list of
 * StockOrgOperateResult entries keyed by organization ID. CheckBillStatusByObjectID queries each
 * configured stock-updating bill form for bills that block closing, in organizations listed in a
 * temp table. A bill blocks closing if it is dated up to the close date and is still unaudited, or
 * is a draft when draft checking is on. For each such bill it sets the organization's result to
 * failed and attaches an error entry. AddStkOrgAcctCloseDate then writes a close-date row into
 * T_STK_CLOSEPROFILE for each organization whose OperateSuccess is still true.
 * UpStockOrgInvAcctUnCloseData removes balance and close-date rows on or after a per-organization
 * date for successful organizations, so both methods act only on results that earlier checks left
 * successful.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.Core.SCM.STK;
using Kingdee.BOS.Resource;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public partial class StockCloseService : IStockCloseService
    {
        #region Private Methods

        /// <summary>
        /// Checks every form in upStockSets for bills that block closing and writes the outcome
        /// into ret in place. callByOwner switches matching from FORGID to the
        /// FSTOCKORGID/FOWNERORGID pair in the temp table and looks results up by owner ID.
        /// stkBillDraftCheck also reports draft bills. Unaudited bills go to ErrInfo with ErrType
        /// 100 and drafts go to StkBillDraftErrInfo with ErrType 200; in both cases OperateSuccess
        /// becomes false.
        /// </summary>
        private void CheckBillStatusByObjectID(Context ctx, string tmpTableName, DateTime closeDate,
            List<StockOrgOperateResult> ret,List<UpdateStockSetting> upStockSets,bool callByOwner = false,bool stkBillDraftCheck = false)
        {
            // With no form configuration there is nothing to query, and ret is left as it is.
            if (upStockSets == null || upStockSets.Count < 1)
            {
                return;
            }
            //筛选已经检查过错误的库存组织(暂存的单据不需做此判断,所有暂存的日期都须显示)
            List<long> failOrg = new List<long>();
            // Snapshot of organizations that had already failed before this call; their rows are
            // skipped later. Organizations failed during this call are not added, so one
            // organization can collect several errors here.
            failOrg = (from p in ret where p.OperateSuccess == false select p.StockOrgID).ToList();
            // Returns when every result has already failed, and also when ret is empty, since then
            // both counts are zero.
            if (failOrg != null && failOrg.Count() == ret.Count())
            {
                return;
            }
            // These keys live outside the form loop, and billNoKey is only overwritten when a form
            // has a bill number field.
            string billNoKey = "";
            string ownerTypeIdKey ="";
            string ownerIdkey = "";
            //单据检查：货主组织{组织编码}{组织名称}存在未审核的{单据类型}{单据编码}
            //库存组织{组织编码}{组织名称}存在未审核的{单据类型}{单据编码}。
            IMetaDataService iMetaDataService = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
            StringBuilder filter = new StringBuilder();
            IQueryService  iQueryService = Kingdee.BOS.App.ServiceHelper.GetService<IQueryService>();
            List<string> UnauditMsg = new List<string>();
            List<string> DraftMsg = new List<string>();
            // The owner and stock-organization templates take organization number, name, form name
            // and bill number; the draft variants insert the bill date before the form name.
            string unauditOwnerMsg = ResManager.LoadKDString("货主组织{0}{1}存在未审核的{2}{3}。", "004001030001909", SubSystemType.SCM,
                             new object[0]);
            string unauditMsg = ResManager.LoadKDString("库存组织{0}{1}存在未审核的{2}{3}。", "004001030000532", SubSystemType.SCM,
                            new object[0]);
            string draftOwnerMsg = ResManager.LoadKDString("货主组织{0}{1}存在暂存的日期为{2}的{3}{4}。","004001030009040" , SubSystemType.SCM,
                            new object[0]);
            string  draftMsg = ResManager.LoadKDString("库存组织{0}{1}存在暂存的日期为{2}的{3}{4}。", "004001030009041", SubSystemType.SCM,
                            new object[0]);

            // Records, per organization ID used for result lookup, which kind of bill is being
            // listed: 100 for unaudited, 200 for draft. The first kind found wins, and rows of the
            // other kind are skipped for that organization across all later forms too.
            Dictionary<long, int> OrgDraftOrAuditStus =  new Dictionary<long,int>();
            foreach (UpdateStockSetting element in upStockSets)
            {
                string formId = element.FormId;
                if (string.IsNullOrWhiteSpace(formId))
                {
                    continue;
                }
                // Initial inventory bills are checked only in owner mode.
                if(!callByOwner && StringUtils.EqualsIgnoreCase(formId, "STK_InvInit"))
                {
                     continue;
                }
                FormMetadata metaData =
                    (FormMetadata)iMetaDataService.Load(ctx, formId,true);
                // Forms whose element type is not 100 are skipped without a query.
                if (metaData == null || metaData.BusinessInfo.GetForm().ElementType != 100)
                {
                    continue;
                }
                BusinessInfo info = metaData.BusinessInfo;
                List<Field> fields = info.GetFieldList();
                string fIDName = info.GetForm().FormIdFieldName;
                Field billNoField = info.GetBillNoField();
                if (billNoField!=null)
                {
                    billNoKey = billNoField.Key;
                }
                string formName = info.GetForm().Name.ToString(new CultureInfo(ctx.UserLocale.LCID));
                string stockOrgIdKey = element.StockOrgIdFieldKey;
                // validateFieldKey throws with this message when the configured key is non-blank
                // but is not a field of the form; blank keys pass unchecked.
                this.validateFieldKey(stockOrgIdKey, fields, string.Format(ResManager.LoadKDString("单据{0}库存更新服务配置信息有误，没有配置库存组织对应字段！", "004001030000529", SubSystemType.SCM, new object[0]), formName));
                string busDateKey = element.BusinessDateFieldKey;
                this.validateFieldKey(busDateKey, fields, string.Format(ResManager.LoadKDString("单据{0}库存更新服务配置信息有误，没有配置日期对应字段！", "004001030001912", SubSystemType.SCM, new object[0]), formName));
                string docStatusKey = element.DocumentStatusFieldKey;
                this.validateFieldKey(docStatusKey, fields, string.Format(ResManager.LoadKDString("单据{0}库存更新服务配置信息有误，没有配置数据状态对应字段！", "004001030001915", SubSystemType.SCM, new object[0]), formName));
                string cancelStateKey = element.CancelStatusFieldKey;
                // An empty message means an invalid cancel-status key does not throw; the GetField
                // check further down keeps it out of the filter instead.
                this.validateFieldKey(cancelStateKey, fields, "");
                List<SelectorItemInfo> selectFields = new List<SelectorItemInfo>();
                selectFields.Add(new SelectorItemInfo(billNoKey));
                selectFields.Add(new SelectorItemInfo("FID"));
                selectFields.Add(new SelectorItemInfo(stockOrgIdKey));
                selectFields.Add(new SelectorItemInfo(docStatusKey));
                selectFields.Add(new SelectorItemInfo(busDateKey));
                if (callByOwner)
                {
                    ownerTypeIdKey = element.OwnerTypeIdFieldKey;
                    this.validateFieldKey(ownerTypeIdKey, fields, string.Format(ResManager.LoadKDString("单据{0}库存更新服务配置信息有误，没有配置货主类型对应字段！", "004001030001918", SubSystemType.SCM, new object[0]), formName));
                    ownerIdkey = element.OwnerIdFieldKey;
                    this.validateFieldKey(ownerIdkey, fields, string.Format(ResManager.LoadKDString("单据{0}库存更新服务配置信息有误，没有配置货主对应字段！", "004001030001921", SubSystemType.SCM, new object[0]), formName));
                    // The owner field is selected so rows can be matched to results by owner ID.
                    selectFields.Add(new SelectorItemInfo(ownerIdkey));
                }
                
                // The builder is shared by all forms, so it must be emptied before each form's
                // filter is built.
                filter.Clear();
                if (StringUtils.EqualsIgnoreCase(formId, "STK_InvInit"))
                {
                    // Initial inventory bills are selected regardless of date; only status 'C'
                    // rows are left out.
                    filter.AppendFormat(" {0} <> 'C' ", docStatusKey);
                }
                else  
                {
                    // @CloseDate is midnight after the close day, so '<' includes every bill dated
                    // on the close day itself.
                    filter.AppendFormat(" {0} < @CloseDate ", busDateKey);
                    filter.AppendFormat(" AND {0} <> 'C' ", docStatusKey);
                }
                if (!string.IsNullOrWhiteSpace(cancelStateKey))
                {
                    Field cancelStateFiled = info.GetField(cancelStateKey);
                    if (cancelStateFiled != null)
                    {
                        // Rows with cancel status 'B' are excluded from the check.
                        filter.AppendFormat(" AND {0} <> 'B' \n", cancelStateKey);
                    }
                }
               
                if (!string.IsNullOrWhiteSpace(fIDName))
                {
                    // Limits rows to this form ID when the form metadata defines a form ID field.
                    filter.AppendFormat(" AND {0} = '{1}' \n", fIDName, formId);
                }

                if (callByOwner)
                {
                    if (StringUtils.EqualsIgnoreCase(formId, "STK_InvInit"))
                    {
                        // Owner mode for initial inventory: owner type must be BD_OwnerOrg, and
                        // the stock organization and owner pair must appear in the temp table,
                        // with no date bound.
                        filter.AppendFormat(" AND {0} ='BD_OwnerOrg' ", ownerTypeIdKey);
                        filter.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} MP ", tmpTableName);
                        filter.AppendFormat(" WHERE {0} = MP.FSTOCKORGID AND {1} = MP.FOWNERORGID )", stockOrgIdKey,
                                          ownerIdkey);
                    }
                    else
                    {
                        // Owner mode for other bills: same pairing, and the business date must be
                        // strictly after that pair's FSTARTDATE, so bills dated on the start date
                        // are not reported.
                        filter.AppendFormat(" AND {0} ='BD_OwnerOrg' ", ownerTypeIdKey);
                        filter.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} MP ", tmpTableName);
                        filter.AppendFormat(" WHERE {0} > MP.FSTARTDATE  AND {1} = MP.FSTOCKORGID AND {2} = MP.FOWNERORGID )", busDateKey,
                                          stockOrgIdKey,
                                          ownerIdkey);
                    }
                     
                }
                else
                {
                    /*OrgDraftOrAuditStus[组织内码]: 100:审核状态列出 200:暂存状态列出*/
                    if (StringUtils.EqualsIgnoreCase(formId, "STK_InvInit")) 
                    {
                        filter.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} MP", tmpTableName);
                        filter.AppendFormat("  WHERE {0} = MP.FORGID )", stockOrgIdKey);
                    }
                    else
                    {
                        // Stock-organization mode: the organization must be in the temp table and
                        // the business date strictly after its FSTARTDATE.
                        filter.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} MP", tmpTableName);
                        filter.AppendFormat("  WHERE {0} = MP.FORGID AND {1} > MP.FSTARTDATE )", stockOrgIdKey,
                                              busDateKey);
                        
                    }
                }
                // 收料通知单行业务关闭采用检查未审核的
                if (StringUtils.EqualsIgnoreCase("PUR_ReceiveBill", formId))
                {
                    // Receipt notices count only when at least one entry has FSTOCKFLAG = '1'.
                    filter.Append(" AND EXISTS (SELECT 1 FROM T_PUR_RECEIVEENTRY RE\r\nWHERE FID = RE.FID AND RE.FSTOCKFLAG = '1' )");
                }

                //采购退料单、采购入库单行业务关闭采用检查未审核的
                if (StringUtils.EqualsIgnoreCase("PUR_MRB", formId) && StringUtils.EqualsIgnoreCase(element.UpdateFlagFieldKey, "FReceiveStockFlag"))
                {
                    // Purchase returns configured with FReceiveStockFlag count only when an entry
                    // has FRECEIVESTOCKFLAG = '1'.
                    filter.Append(" AND EXISTS (SELECT 1 FROM T_PUR_MRBENTRY RE\r\nWHERE FID = RE.FID AND RE.FRECEIVESTOCKFLAG = '1' )");
                }
                if (StringUtils.EqualsIgnoreCase("STK_InStock", formId) && StringUtils.EqualsIgnoreCase(element.UpdateFlagFieldKey, "FReceiveStockFlag"))
                {
                    // Same entry-flag rule for purchase in-stock bills configured with
                    // FReceiveStockFlag.
                    filter.Append(" AND EXISTS (SELECT 1 FROM T_STK_INSTOCKENTRY RE\r\nWHERE FID = RE.FID AND RE.FRECEIVESTOCKFLAG = '1' )");
                }

                // 委外退料单行业务关闭采用检查未审核的
                if (StringUtils.EqualsIgnoreCase("STK_OEMInStockRETURN", formId))
                {
                    filter.Append(" AND FRETURNTYPE='StockReMat' ");
                }

                QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
                queryParam.FormId = formId;
                queryParam.SelectItems = selectFields;
                queryParam.FilterClauseWihtKey = filter.ToString();
                List<SqlParam> sqlParams = new List<SqlParam>();
                // Worked example: a closeDate of day D at 15:30 gives @CloseDate = D+1 at 00:00,
                // so the filter takes all of day D. The parameter is also passed for initial
                // inventory, whose filter does not use it.
                sqlParams.Add(new SqlParam("@CloseDate", KDDbType.DateTime, closeDate.Date.AddDays(1.0)));
                iQueryService = Kingdee.BOS.App.ServiceHelper.GetService<IQueryService>();
                DynamicObjectCollection dynamicObjectCollection =
                    iQueryService.GetDynamicObjectCollection(ctx, queryParam, sqlParams);
                if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
                {

                    foreach (DynamicObject dataEntity in dynamicObjectCollection)
                    {
                        // Rows without a status value are ignored.
                        if (dataEntity[docStatusKey] == null)
                        {
                            continue;
                        }
                        string msgKey = string.Empty;
                        // In owner mode the owner ID is what is looked up in failOrg and ret, so
                        // results must carry owner organization IDs in StockOrgID for that call.
                        long stockOrgID=Convert.ToInt64(dataEntity[callByOwner ? ownerIdkey : stockOrgIdKey]);
                        if (failOrg.Contains(stockOrgID))
                        {
                            continue;
                        }
                        // Null when ret has no entry for the organization; the bill then still
                        // sets the organization's mode and dedup key but adds no error.
                        StockOrgOperateResult currOpResult =
                            ret.FirstOrDefault(p => p.StockOrgID == stockOrgID);
                        // Draft rows ('Z') are reported only when stkBillDraftCheck is true;
                        // otherwise they fall through and are not counted as unaudited either.
                        if (StringUtils.EqualsIgnoreCase(dataEntity[docStatusKey].ToString(), "Z"))
                        {
                            if (stkBillDraftCheck)
                            {
                                // If the organization is already listing unaudited bills, this
                                // draft is skipped; otherwise the organization enters draft mode.
                                if (OrgDraftOrAuditStus.ContainsKey(stockOrgID))
                                {
                                    if (OrgDraftOrAuditStus[stockOrgID] == 100)
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    OrgDraftOrAuditStus.Add(stockOrgID, 200);
                                }
                                // The key form_FID_stockOrg, plus _owner in owner mode, stops one
                                // bill from being reported twice when the query returns it in
                                // several rows.
                                msgKey = formId + "_" + dataEntity["FID"].ToString() + "_" + dataEntity[stockOrgIdKey].ToString() +
                                               (callByOwner ? "_" + dataEntity[ownerIdkey].ToString() : "");
                                if (DraftMsg.Contains(msgKey))
                                {
                                    continue;
                                }
                                DraftMsg.Add(msgKey);
                                
                                //在暂存时校验单据是否暂存
                                if (currOpResult != null)
                                {
                                    currOpResult.OperateSuccess = false;
                                    // The draft message shows the bill's business date formatted
                                    // as yyyy-MM-dd.
                                    string errMsg = string.Format((callByOwner ? draftOwnerMsg : draftMsg),
                                                       currOpResult.StockOrgNumber, currOpResult.StockOrgName,
                                                       Convert.ToDateTime(dataEntity[busDateKey]).ToString("yyyy-MM-dd"),formName,
                                                       dataEntity[billNoKey]);
                                    // StkBillDraftErrInfo is created on first use, while ErrInfo
                                    // below is used without a null check.
                                    if (currOpResult.StkBillDraftErrInfo == null)
                                    {
                                        currOpResult.StkBillDraftErrInfo =
                                            new List<OperateErrorInfo>();
                                    }
                                    currOpResult.StkBillDraftErrInfo.Add(
                                    new OperateErrorInfo()
                                    {
                                        ErrType = 200,
                                        ErrObjType = formId,
                                        ErrObjKeyField = "FID",
                                        ErrObjKeyID = dataEntity["FID"].ToString(),
                                        ErrMsg = errMsg
                                    });
                                }
                                
                            }
                            
                        }
                        
                        // Any status other than 'Z' and 'C' counts as unaudited; 'C' rows are
                        // already excluded by the filter.
                        if (!StringUtils.EqualsIgnoreCase(dataEntity[docStatusKey].ToString(), "Z") &&
                            !StringUtils.EqualsIgnoreCase(dataEntity[docStatusKey].ToString(), "C"))
                        {
                            // Mirrors the draft branch: an organization already in draft mode gets
                            // no unaudited errors.
                            if (OrgDraftOrAuditStus.ContainsKey(stockOrgID))
                            {
                                if (OrgDraftOrAuditStus[stockOrgID] == 200)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                OrgDraftOrAuditStus.Add(stockOrgID, 100);
                            }
                            msgKey = formId + "_" + dataEntity["FID"].ToString() + "_" + dataEntity[stockOrgIdKey].ToString() +
                                               (callByOwner ? "_" + dataEntity[ownerIdkey].ToString() : "");
                            if (UnauditMsg.Contains(msgKey))
                            {
                                continue;
                            }
                            UnauditMsg.Add(msgKey);
                            if (currOpResult != null)
                            {
                                currOpResult.OperateSuccess = false;
                                string errMsg = string.Format((callByOwner ? unauditOwnerMsg : unauditMsg),
                                                   currOpResult.StockOrgNumber, currOpResult.StockOrgName,
                                                   formName,
                                                   dataEntity[billNoKey]);
                                // Unaudited errors go to ErrInfo rather than StkBillDraftErrInfo,
                                // so callers can tell the two kinds apart.
                                currOpResult.ErrInfo.Add(
                                    new OperateErrorInfo()
                                    {
                                        ErrType = 100,
                                        ErrObjType = formId,
                                        ErrObjKeyField = "FID",
                                        ErrObjKeyID = dataEntity["FID"].ToString(),
                                        ErrMsg = errMsg
                                    });
                            }
                        }
                    }
                }
                
            }

        }

        /// <summary>
        /// Throws KDException with errMsg when fieldKey is non-blank but matches no field key,
        /// compared case-insensitively. A blank fieldKey or a blank errMsg never throws. Nothing is
        /// returned, so callers keep using the key exactly as configured.
        /// </summary>
        private void validateFieldKey(string fieldKey, List<Field> fields, string errMsg)
        {
            if (string.IsNullOrWhiteSpace(fieldKey))
            {
                return;
            }

            Field field = fields.Find(p => p.Key.Equals(fieldKey, StringComparison.OrdinalIgnoreCase));
            if (field == null)
            {
                fieldKey = "";
            }
            if (string.IsNullOrWhiteSpace(fieldKey)&&!string.IsNullOrWhiteSpace(errMsg))
            {
                throw new KDException("",errMsg);
            }
            
        }

        /// <summary>
        /// Records closeDate as the STK close date for each successful organization. It inserts a
        /// T_STK_CLOSEPROFILE row if none exists for that organization and date, and otherwise
        /// updates the closer to the current user. A new FCLOSEID is MAX + 1, which is 10001 on an
        /// empty table through ISNULL(..., 10000).
        /// </summary>
        private void AddStkOrgAcctCloseDate(Context ctx, string tmpTableName, DateTime closeDate,
            List<StockOrgOperateResult> ret)
        {
            StringBuilder updateSql = new StringBuilder();
            //批量执行SQL集合
            List<SqlObject> sqls = new List<SqlObject>();
            // Statements are flushed every 100. With 250 successful organizations, batches run at
            // 100 and 200, and the last 50 run after the loop.
            int tmpCount = 0;
            foreach (StockOrgOperateResult result in ret)
            {
                if (result.OperateSuccess)
                {
                    updateSql.Clear();
                    List<SqlParam> lstParams = new List<SqlParam>();
                    if (ctx.DatabaseType == DatabaseType.Oracle)
                    {
                        // On Oracle the values are formatted straight into the text, including
                        // closeDate in the pattern expected by to_date. The other branch uses
                        // parameters instead.
                        updateSql.AppendFormat(" IF NOT EXISTS (SELECT 1 FROM {0} ", "T_STK_CLOSEPROFILE");
                        updateSql.AppendFormat("  WHERE FCATEGORY = 'STK' AND FORGID = {0} AND FCLOSEDATE = to_date('{1}', 'yyyy-mm-dd hh24-mi-ss'))\n",
                            result.StockOrgID, closeDate.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture));
                        updateSql.AppendFormat("INSERT INTO {0} (FCLOSEID,FCATEGORY,FCLOSEDATE,FCLOSERID,FORGID)\n", "T_STK_CLOSEPROFILE");
                        updateSql.AppendFormat(" SELECT ISNULL(MAX(FCLOSEID), 10000) + 1 ,'STK',to_date('{0}', 'yyyy-mm-dd hh24-mi-ss'), {1}, {2} FROM {3}\n",
                            closeDate.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture), ctx.UserId, result.StockOrgID, "T_STK_CLOSEPROFILE");
                        updateSql.AppendLine(" ELSE ");
                        updateSql.AppendFormat(" UPDATE {0} SET FCLOSERID = {1} WHERE FCATEGORY = 'STK' AND FORGID = {2} AND FCLOSEDATE = to_date('{3}', 'yyyy-mm-dd hh24-mi-ss')",
                             "T_STK_CLOSEPROFILE", ctx.UserId, result.StockOrgID, closeDate.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture));
                        
                    }
                    else
                    {
                        updateSql.AppendFormat(" IF NOT EXISTS (SELECT 1 FROM {0}\n ", "T_STK_CLOSEPROFILE");
                        updateSql.AppendLine("  WHERE FCATEGORY = 'STK' AND FORGID = @OrgId AND FCLOSEDATE = @CloseDate)");
                        updateSql.AppendFormat(" INSERT INTO {0} (FCLOSEID,FCATEGORY,FCLOSEDATE,FCLOSERID,FORGID)\n", "T_STK_CLOSEPROFILE");
                        updateSql.AppendFormat(" SELECT ISNULL(MAX(FCLOSEID), 10000) + 1 ,'STK', @CloseDate, @UserID, @OrgID FROM {0}\n", 
                            "T_STK_CLOSEPROFILE");
                        updateSql.AppendLine(" ELSE ");
                        updateSql.AppendFormat(" UPDATE {0} SET FCLOSERID = @UserID WHERE FCATEGORY = 'STK' AND FORGID = @OrgId AND FCLOSEDATE = @CloseDate",
                            "T_STK_CLOSEPROFILE");
                        lstParams.Add(new SqlParam("@OrgId", DbType.Int64, result.StockOrgID));
                        lstParams.Add(new SqlParam("@CloseDate", DbType.DateTime, closeDate));
                        lstParams.Add(new SqlParam("@UserID", DbType.Int64, ctx.UserId));
                    }
                    // lstParams stays empty on the Oracle branch because its values are written
                    // into the text.
                    sqls.Add(new SqlObject(updateSql.ToString(), lstParams));
                    tmpCount++;
                    if (tmpCount % 100 == 0)
                    {
                        // Sends the batch and clears the list, so it never holds more than 100
                        // statements.
                        DBUtils.ExecuteBatchWithTime(ctx, sqls, 120);
                        sqls.Clear();
                    }
                }
            }
            // Sends the final partial batch; nothing runs here when the count was an exact
            // multiple of 100 or no organization succeeded.
            if (sqls.Count > 0)
            {
                DBUtils.ExecuteBatchWithTime(ctx, sqls, 120);
            }
        }

        /// <summary>
        /// Un-closes stock for organizations whose result succeeded. For each FORGID in tableName
        /// it deletes type-0 balance rows in T_STK_INVBAL and STK close-profile rows dated on or
        /// after that row's FCLOSEDATE. tmpDataCount feeds only the cardinality hint.
        /// </summary>
        private void UpStockOrgInvAcctUnCloseData(Context ctx, string tmpTableName,string tableName, int tmpDataCount,
           List<StockOrgOperateResult> ret)
        {
            // Successful organization IDs are joined into a literal list for the IN clauses; for
            // example, IDs 101 and 102 become '101,102'.
            IEnumerable<string> tmpEnu = from p in ret where p.OperateSuccess select p.StockOrgID.ToString();
            string orgString = "";
            if (tmpEnu != null && tmpEnu.Count() > 0)
            {
                orgString = string.Join<string>(",", tmpEnu);
            }

            //结账组织为空，不产生反结账日期
            if (string.IsNullOrWhiteSpace(orgString))
            {
                // With no successful organization there is no IN list, so no delete is issued.
                return;
            }
            List<string> sqlList = new List<string>();
            string sql;
            //清理库存期初数据
            sql = string.Format(
"DELETE FROM T_STK_INVBAL WHERE FID IN (\r\nSELECT /*+ cardinality(T1 {0})*/ T2.FID FROM {1} T1 INNER JOIN T_STK_INVBAL T2 ON T1.FORGID = T2.FSTOCKORGID AND T2.FBALDATE >= T1.FCLOSEDATE\r\nWHERE T2.FSTOCKORGID IN ({2}) AND T2.FBALTYPE = 0)", tmpDataCount,tableName, orgString);
            sqlList.Add(sql);
            //清理结账日期
            sql = string.Format(
"DELETE FROM T_STK_CLOSEPROFILE WHERE FCLOSEID IN (\r\nSELECT /*+ cardinality(T1 {0})*/ T0.FCLOSEID FROM T_STK_CLOSEPROFILE T0 INNER JOIN {1} T1 ON T0.FORGID = T1.FORGID AND T0.FCLOSEDATE >= T1.FCLOSEDATE\r\nWHERE T0.FCATEGORY = 'STK' AND T0.FORGID IN ({2}))", tmpDataCount, tableName, orgString);
            // Close-profile rows on or after the same date are removed, so any close date left for
            // the organization is earlier than the one in tableName.
            sqlList.Add(sql);
            // Both deletes are sent in one batch call, balances first.
            DBUtils.ExecuteBatchWithTime(ctx, sqlList, sqlList.Count, 120);

        }

        #endregion
    }
}
