/*
 * Keeps the credit-control settings tables in step with a form's metadata when that metadata is
 * checked, saved or deleted in the designer. Check runs before save: it gathers every
 * UpdateCreditBusinessServiceMeta on the form's operations, grouped by operation code, and rejects
 * the save when there is none or when any differs from the first one found. AfterSave decides
 * whether the form takes part in credit control and clears its earlier row in T_CRE_CREDITBILLSET.
 * A credit-controlled form then gets a new row built from the first update service and the first
 * link-data service, a detail table, extra columns in T_CRE_TRACK and an item in two metadata
 * enums; a form that left credit control has its enum items removed instead. AfterDelete clears
 * the settings row of a deleted base form, and the instance field operationList is the only state
 * the methods share.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ServicePlugIn;
using Kingdee.BOS.Core.Metadata.ServicePlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Credit.Core.MetaServicePlugIn.FuncInterfacePlugIn
{
    /// <summary>
    /// 更新信用额度的功能
    /// </summary>
    public class UpdateCreditAmountPlugIn : AbstractFuncInterfacePlugIn
    {
        /// <summary>
        /// Operation codes that GetOperationList keeps. While the list is empty,
        /// OperationCanWithUpdateStock lets every operation through, so GetFormOperationName can
        /// resolve the name of any operation on the form.
        /// </summary>
        public List<string> operationList = new List<string>();

        /// <summary>
        /// Leaves operationList empty, so every operation is accepted until AddOperation fills it.
        /// </summary>
        public UpdateCreditAmountPlugIn()
            : base()
        {
        }

        /// <summary>
        /// Fills operationList with eight operation codes. Once it is filled, GetOperationList
        /// keeps only operations whose code matches one of them ignoring case, and
        /// GetFormOperationName returns an empty string for any other operation. Calling it twice
        /// adds each code twice, which does not change the match result.
        /// </summary>
        private void AddOperation()
        {
            operationList.Add("Save");
            operationList.Add("Delete");
            operationList.Add("Submit");
            operationList.Add("Audit");
            operationList.Add("UnAudit");
            operationList.Add("Cancel");
            operationList.Add("UnCancel");
            operationList.Add("CancelAssign");
        }
        /// <summary>
        /// 对元数据进行检查保存时进行检查，内置的功能，如果在元数据非法引用了相关插件，同业务控制
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="eventArgs"></param>
        /// <returns></returns>
        public override bool Check(AbstractBusinessMetadata metadata, BeforeSaveMetadataArgs eventArgs)
        {
            // Errors collected here become check-result rows in CheckResultProcess; a single entry
            // is enough to fail the save.
            List<string> errMessageList = new List<string>();
            // Only FormMetadata carries the BusinessInfo and operations read below, so anything
            // else, null included, ends the check at once.
            if (metadata == null || (!(metadata is FormMetadata)))
            {
                // Cancel is set here before returning, and CheckResultProcess sets it again while
                // it adds the error row.
                errMessageList.Add(ResManager.LoadKDString("需要检查的业务对象为null或者不是业务单据!", "004001030001834", SubSystemType.SCM, new object[0]));
                eventArgs.Cancel = true;
                return this.CheckResultProcess(eventArgs, errMessageList);

            }

            var businessMetadata = metadata as FormMetadata;
            var businessInfo = businessMetadata.BusinessInfo;
            var formId = businessInfo.GetForm().Id;

            // Maps each operation code to the credit update services on that operation. An empty
            // map fails the check, because no operation carries an update service to compare or to
            // copy into the settings row.
            Dictionary<string, List<UpdateCreditBusinessServiceMeta>> services = this.SearchUpdateServiceMeta(businessInfo.GetForm());
            if (services.Count == 0)
            {
                errMessageList.Add(ResManager.LoadKDString("申明了具有更新信用额度功能特性，但是在操作上未配置更新信用额度或信用数据关联服务！", "004001030001837", SubSystemType.SCM, new object[0]));
                eventArgs.Cancel = true;
                return this.CheckResultProcess(eventArgs, errMessageList);
            }
            // Reached only with at least one service, so the first-service lookup inside the
            // comparison always finds one. Each mismatch adds a message and sets Cancel, and the
            // collected list decides the return value.
            this.CheckTotalOperatorIsEquals(services, businessInfo.GetForm(), eventArgs, errMessageList);
            return this.CheckResultProcess(eventArgs, errMessageList);
        }

        /// <summary>
        /// Works like the overload for update services, but for link-data services. It skips only
        /// the very instance chosen as first, compared by reference, so another object with equal
        /// settings still goes through Equals.
        /// </summary>
        private void CheckTotalOperatorIsEquals(Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> trackServices, Form form, BeforeSaveMetadataArgs eventArgs, List<string> messageList)
        {
            // Names are looked up in the filtered operation list, so an operation left out of it
            // appears with an empty name in the message.
            List<FormOperation> formOperationList = this.GetOperationList(form);
            string firstOperation = "";
            UpdateCreditLinkDataServiceMeta firstMetaData = null;
            GetFirstOperation(trackServices, ref firstOperation, ref firstMetaData);

            // Resolved once, because every message names the first operation as the reference
            // point.
            string firstOpName = GetFormOperationName(formOperationList, firstOperation, eventArgs.Context.UserLocale.LCID);

            foreach (var dicServices in trackServices)
            {
                foreach (var metaData in dicServices.Value)
                {
                    if (metaData != firstMetaData)
                    {
                        var builder = new StringBuilder();
                        // Equals writes the differing part into builder, and that text fills the
                        // {1} placeholder of the message.
                        if (!firstMetaData.Equals(metaData, builder))
                        {
                            string operationName = GetFormOperationName(formOperationList, dicServices.Key, eventArgs.Context.UserLocale.LCID);
                            eventArgs.Cancel = true;

                            string errMsg = string.Format(ResManager.LoadKDString("{0}操作中，信用更新配置的{1}与{2}操作中的不同", "004001030001840", SubSystemType.SCM, new object[0]),
                                operationName, builder.ToString(), firstOpName);
                            messageList.Add(errMsg);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 检查服务配置
        /// </summary>
        /// <param name="updateServices">服务表</param>
        /// <param name="form">表</param>
        /// <param name="eventArgs"></param>
        /// <param name="messageList"></param>
        private void CheckTotalOperatorIsEquals(Dictionary<string, List<UpdateCreditBusinessServiceMeta>> updateServices, Form form, BeforeSaveMetadataArgs eventArgs, List<string> messageList)
        {
            // Operation names come from the filtered list produced by GetOperationList, the same
            // list the link-data overload uses.
            List<FormOperation> formOperationList = this.GetOperationList(form);
            string firstOperation = "";
            UpdateCreditBusinessServiceMeta firstMetaData = null;
            GetFirstOperation(updateServices, ref firstOperation, ref firstMetaData);

            string firstOpName = GetFormOperationName(formOperationList, firstOperation, eventArgs.Context.UserLocale.LCID);

            foreach (var dicServices in updateServices)
            {
                foreach (var metaData in dicServices.Value)
                {
                    // Services are matched by FID rather than by reference, so the first service
                    // and any service sharing its FID are never compared. For example, Save and
                    // Submit services whose FID equals the first one's are skipped, while an Audit
                    // service with another FID goes through Equals.
                    if (metaData.FID != firstMetaData.FID)
                    {
                        var builder = new StringBuilder();
                        // On a mismatch the message names the operation being checked, the
                        // differing item taken from builder, and the first operation's name. The
                        // loop keeps going, so every mismatch is reported in one save attempt.
                        if (!firstMetaData.Equals(metaData, builder))
                        {
                            string operationName = GetFormOperationName(formOperationList, dicServices.Key, eventArgs.Context.UserLocale.LCID);
                            eventArgs.Cancel = true;

                            string errMsg = string.Format(ResManager.LoadKDString("{0}操作中，信用更新配置的{1}与{2}操作中的不同", "004001030001840", SubSystemType.SCM, new object[0]),
                                operationName, builder.ToString(), firstOpName);
                            messageList.Add(errMsg);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Performs a linear search by operation code with an exact, case-sensitive comparison. It
        /// returns the caption for the given locale id from the first match, or an empty string
        /// when no operation matches.
        /// </summary>
        private string GetFormOperationName(List<FormOperation> operations, string operationName, int lcid)
        {
            foreach (var ops in operations)
            {
                if (ops.Operation == operationName)
                {
                    return ops.OperationName[lcid];
                }
            }
            return "";
        }

        /// <summary>
        /// Takes the key of the first pair the dictionary enumerates and the first service in that
        /// pair's list, then stops. With an empty dictionary both ref arguments keep the values the
        /// caller passed in, which every caller here starts as "" and null.
        /// </summary>
        private static void GetFirstOperation(Dictionary<string, List<UpdateCreditBusinessServiceMeta>> services, ref string firstOperation, ref UpdateCreditBusinessServiceMeta firstMetaData)
        {
            foreach (var pair in services)
            {
                firstOperation = pair.Key;
                foreach (var metaData in pair.Value)
                {
                    firstMetaData = metaData;
                    break;
                }
                break;
            }
        }
        /// <summary>
        /// Same as the overload above, but for link-data services. AddFieldToLinkTable relies on
        /// the null it leaves when no link service exists.
        /// </summary>
        private static void GetFirstOperation(Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> services, ref string firstOperation, ref UpdateCreditLinkDataServiceMeta firstMetaData)
        {
            foreach (var pair in services)
            {
                firstOperation = pair.Key;
                foreach (var metaData in pair.Value)
                {
                    firstMetaData = metaData;
                    break;
                }
                break;
            }
        }


        /// <summary>
        /// 元数据保存成功后处理更新信用额度表的情况
        /// </summary>
        /// <param name="args">参数</param>
        public override void AfterSave(AfterSaveMetadataArgs args)
        {
            // The cast and the reads below assume the saved metadata is a FormMetadata whose
            // BusinessInfo and form are present.
            var businessMetadata = args.Metadata as FormMetadata;
            var businessInfo = businessMetadata.BusinessInfo;
            var formId = businessInfo.GetForm().Id;
            // Credit settings are keyed by form id. An extension form is keyed by its first
            // non-extension form's id, so it reads and rewrites the base form's settings row.
            if (businessMetadata.DevType == Enu_DevType.Enu_DevType_Extend)
            {
                formId = businessMetadata.FirstNonExtendObjectID;
            }

            // Without a usable id nothing can be keyed, so no table is touched and base.AfterSave
            // is not called either.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId))
            {
                return;
            }

            // The form counts as credit-controlled when it declares function interface 2. It also
            // counts unconditionally when it is one of the four AR_ forms listed next, whatever it
            // declares.
            bool isCredit = GetInfoIsCredit(businessInfo);
            if (formId.EqualsIgnoreCase("AR_OtherRecAble")||formId.EqualsIgnoreCase("AR_receivable")||formId.EqualsIgnoreCase("AR_RECEIVEBILL")||formId.EqualsIgnoreCase("AR_REFUNDBILL"))
            {
                isCredit = true;
            }
            // A row already in T_CRE_CREDITBILLSET marks a form set up earlier. Such a form is
            // handled even when it no longer counts as credit-controlled, so that its row and enum
            // items can be removed.
            bool oldBill = IsOldCreditBill(args.Context, formId);
            // Neither set up earlier nor credit-controlled, so there is nothing to write or clean,
            // and base.AfterSave is skipped.
            if (!oldBill && !isCredit)
            {
                return;
            }

            // Both maps are read from the saved form before any database change, and they feed
            // every step below.
            Dictionary<string, List<UpdateCreditBusinessServiceMeta>> services = this.SearchUpdateServiceMeta(businessInfo.GetForm());

            Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> trackServices = this.SearchLinkServiceMeta(businessInfo.GetForm());
            // The old row is deleted before the new one is written, so each save rebuilds the
            // settings row from scratch. If InsertCreditInfo then throws, the form is left with no
            // settings row.
            if (oldBill)
            {
                ClearAllDBSetting(args.Context, formId);
            }
            if (isCredit)
            {

                // InsertCreditInfo validates the link fields and can throw before the detail
                // table, the tracking columns and the enum items are created, so a rejected
                // configuration leaves those untouched.
                InsertCreditInfo(args.Context, formId, services, trackServices);
                CreateCreditInfoTable(args.Context, services);
                AddFieldToLinkTable(args.Context, trackServices);
                this.AddToCreditCheckRuleEnum(args.Context, businessMetadata, formId);
                // The log text ends in -YES here and -NO in the other branch, so the two outcomes
                // can be told apart in the log.
                string msg = string.Format(ResManager.LoadKDString("更新业务对象【{0}】信用控制的功能特性", "004114030008665", SubSystemType.SCM, new object[0]), businessInfo.GetForm().Name.ToString()) + "-YES";
                WriteLog(args.Context, formId, msg);

            }
            else
            {
                // The form was set up earlier but no longer counts as credit-controlled. Its row
                // was cleared above, and here its items are removed from both enums.
                DeleteCreditFormInfo(args.Context, formId);
                string msg = string.Format(ResManager.LoadKDString("删除业务对象【{0}】信用控制的功能特性", "004114030008666", SubSystemType.SCM, new object[0]), businessInfo.GetForm().Name.ToString()) + "-NO";
                WriteLog(args.Context, formId, msg);
            }
            base.AfterSave(args);
        }





        /// <summary>
        /// Scans the form's declared function interfaces for FuncId 2. A null info, form or
        /// interface collection, or an empty item list, gives false.
        /// </summary>
        private bool GetInfoIsCredit(BusinessInfo info)
        {
            if (info != null && info.GetForm() != null
                && info.GetForm().FuncInterfaces != null
               && info.GetForm().FuncInterfaces.Items != null
               && info.GetForm().FuncInterfaces.Items.Count > 0)
            {
                foreach (var funInterface in info.GetForm().FuncInterfaces.Items)
                {
                    if (funInterface.FuncId == 2)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// SELECT 1 yields 1 when any row exists for the form, and 0 is passed as the default
        /// value. A result of 0 therefore means the form had no earlier setup.
        /// </summary>
        private  bool IsOldCreditBill(Context ctx, string formId)
        {
            string sqlCheckOld = string.Format("SELECT 1 FROM {0} WHERE FBillFormId = @FBillFormId", "T_CRE_CREDITBILLSET");
            SqlParam[] para = new SqlParam[] { new SqlParam("@FBillFormId", KDDbType.String, formId) };
            int iOldStat = DBUtils.ExecuteScalar<int>(ctx, sqlCheckOld, 0, para);
            if (iOldStat == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the form's item from each of the two enums that AddToCreditCheckRuleEnum fills.
        /// DeleteEnum skips an enum where no item is found.
        /// </summary>
        private void DeleteCreditFormInfo(Context context, string formId)
        {
            //从枚举列表中删除FormId
            DeleteEnum(context, formId, "e2561f97-e904-4c73-804b-704af4c5e376");
            DeleteEnum(context, formId, "e3affd94-8f22-4697-960c-0944b97e54e6");

        }

        /// <summary>
        /// Adds the form to both enums at most once. Existence is checked only against the first
        /// enum id, so when the form already appears there neither insert runs. After each insert,
        /// the main version of the metadata object named next to it is bumped.
        /// </summary>
        private void AddToCreditCheckRuleEnum(Context context, FormMetadata meta, string formId)
        {
            bool isExists = CheckEnumIsExists(context, formId);
            if (!isExists)
            {
                IBusinessDataService businessDataService = ServiceFactory.GetBusinessDataService(context);

                // The caption comes from the metadata's name and is written for the current user's
                // locale only.
                string metaFormName = meta.Name.ToString();
                AddToEnum(context, formId, "e2561f97-e904-4c73-804b-704af4c5e376", metaFormName);
                //upgradeExtension++  CRE_CheckRule
                UpdateMetadataVersion(context, "CRE_CheckRule");

                AddToEnum(context, formId, "e3affd94-8f22-4697-960c-0944b97e54e6", metaFormName);
                //upgradeExtension++  CRE_Rpt_ExceptionInfo
                UpdateMetadataVersion(context, "CRE_Rpt_ExceptionInfo");
            }

        }

        /// <summary>
        /// 调用方是插入元数据的标识版本号为当前值
        /// </summary>
        /// <param name="ctx"></param>
        public static void UpdateMetadataVersion(Context ctx,string formId)
        {
            // Uses the system time from ITimeService, converted to ticks, as the new version
            // string. A later call yields a larger tick count, so the stored value changes on
            // every call.
            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            var dtNow = timeService.GetSystemDateTime(ctx);
            var dbLong = dtNow.Ticks;
            // Updates t_meta_objecttype by FID. When formId is not a stored object id, no row
            // matches and nothing changes.
            string sqlUpdate = "update t_meta_objecttype set fmainversion=@fmainversion where FID=@FID";
            List<SqlParam> para = new List<SqlParam>() {
                                new SqlParam("@fmainversion", KDDbType.String, dbLong.ToString()),
                                new SqlParam("@FID", KDDbType.String, formId)
                            };
            DBUtils.Execute(ctx, sqlUpdate, para);
        }

        private void AddToEnum(Context context, string formId, string enumPkId, string metaFormName)
        {
            // This guid ties the new enum item row to its localized caption row.
            string guid = Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString();

            // The sequence comes from the first enum id whatever enumPkId is, so both enums get
            // that enum's maximum plus one. For example, a highest fseq of 12 there gives 13 to
            // the new item in either enum.
            int seq = this.GetEnumItemMaxSeq(context);
            string sql = @"
insert into t_meta_formenumitem (fid,fenumid,fvalue,fseq)
values
(@fid,@fenumid,@fvalue,@fseq)
            ";

            // fid holds the enum id and fenumid the new item id. DeleteEnum later finds the item
            // again by the same pair of fid and fvalue.
            List<SqlParam> para = new List<SqlParam>() { 
                                new SqlParam("@fid", KDDbType.String, enumPkId),
                                new SqlParam("@fenumid", KDDbType.String,guid),
                                new SqlParam("@fvalue", KDDbType.String,formId ),
                                new SqlParam("@fseq",  KDDbType.Int32, seq+1)
                            };

            DBUtils.Execute(context, sql, para);
            // The caption row is added after the item row and keyed by the same item id, with a
            // fresh primary key of its own.
            sql = @"
insert into t_meta_formenumitem_L (FENUMID,FLOCALEID,FCAPTION,FPKID)
values
(@fenumid,@flocaleid,@fcaption,@pkid)
";
            para = new List<SqlParam>() { 
                                new SqlParam("@fenumid",KDDbType.String, guid),
                                new SqlParam("@flocaleid", KDDbType.Int32, context.UserLocale.LCID),
                                new SqlParam("@fcaption",KDDbType.String, metaFormName ),
                                new SqlParam("@pkid",  KDDbType.String, Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString())
                            };
            DBUtils.Execute(context, sql, para);

        }

        /// <summary>
        /// 获取枚举项的最大序列值
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns></returns>
        private int GetEnumItemMaxSeq(Context context)
        {
            // Returns the largest fseq among the items of the first enum id, with 0 passed as the
            // default value.
            string sqlIsExists = @"
select max(fseq) from t_meta_formenumitem where fid=@fid 
";

            List<SqlParam> para = new List<SqlParam>() { 
                                new SqlParam("@fid",KDDbType.String, "e2561f97-e904-4c73-804b-704af4c5e376"),
                            };
            return DBUtils.ExecuteScalar<int>(context, sqlIsExists, 0, para.ToArray());
        }

        /// <summary>
        /// 检查枚举项是否已经存在
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="formId">业务模型</param>
        /// <returns></returns>
        private bool CheckEnumIsExists(Context context, string formId)
        {
            // Looks only at the first enum id. It returns true as soon as one row comes back, and
            // the using block disposes the reader on that early return.
            string sqlIsExists = @"
select 1 from t_meta_formenumitem where fid=@fid and fvalue=@value
";

            List<SqlParam> para = new List<SqlParam>() { 
                                new SqlParam("@fid",KDDbType.String, "e2561f97-e904-4c73-804b-704af4c5e376"),
                                new SqlParam("@value", KDDbType.String,formId)
                            };

            using (IDataReader reader = DBUtils.ExecuteReader(context, sqlIsExists, para))
            {
                while (reader.Read())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 删除指定的枚举类
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="formId">业务模型值</param>
        /// <param name="enumPkId">枚举PKID</param>
        private void DeleteEnum(Context context, string formId, string enumPkId)
        {
            string sqlGetEnumId = @"
select FEnumId from t_meta_formenumitem where fid=@fid and fvalue=@value
";

            List<SqlParam> para = new List<SqlParam>() { 
                                new SqlParam("@fid",KDDbType.String, enumPkId),
                                new SqlParam("@value", KDDbType.String,formId)
                            };
            // ExecuteScalar takes the first matching item id, with "" as its default. When the
            // result is blank, nothing is deleted.
            string enumId= DBUtils.ExecuteScalar<string>(context, sqlGetEnumId, "", para.ToArray());
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(enumId))
            {
                // Localized captions are deleted before the item they refer to, the reverse of the
                // insert order in AddToEnum.
                sqlGetEnumId = "delete t_meta_formenumitem_L where FEnumId=@FEnumId";
                DBUtils.Execute(context, sqlGetEnumId, new List<SqlParam>() { new SqlParam("@FEnumId", KDDbType.String, enumId) });
                sqlGetEnumId = "delete t_meta_formenumitem where FEnumId=@FEnumId";
                DBUtils.Execute(context, sqlGetEnumId, new List<SqlParam>() { new SqlParam("@FEnumId", KDDbType.String, enumId) });

            }
        }

        /// <summary>
        /// 添加更新信用预留抬头表与明细表字段
        /// </summary>
        /// <param name="context"></param>
        /// <param name="serviceOperations"></param>
        private void AddFieldToLinkTable(Context context, Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> serviceOperations)
        {
            // Only the first link-data service defines the column names. With no link service, the
            // method returns before touching T_CRE_TRACK.
            string firstOperation = "";
            UpdateCreditLinkDataServiceMeta firstMetaData = null;
            GetFirstOperation(serviceOperations, ref firstOperation, ref firstMetaData);
            if (firstMetaData == null)
            {
                return;
            }

            // Names are upper-cased, the same form in which AddField looks them up in
            // KSQL_USERCOLUMNS.
            string entryField = firstMetaData.EntryIdKey.ToUpperInvariant();
            string srcFormIdField = firstMetaData.IsPushKey.ToUpperInvariant();
            string priceField = firstMetaData.CreditPriceKey.ToUpperInvariant();
            string sourceField = firstMetaData.SourceBillTypeKey.ToUpperInvariant();
            string trackTable = "T_CRE_TRACK";
            AddField(context, entryField, trackTable, "int DEFAULT 0 NOT NULL ");
            AddField(context, srcFormIdField, trackTable, "varchar(255) DEFAULT '' NOT NULL ");
            AddField(context, priceField, trackTable, "decimal(23,10) DEFAULT 0.0 NOT NULL ");
            AddField(context, sourceField, trackTable, "varchar(255) DEFAULT '' NOT NULL ");
            // A fifth column is derived from the source-type key. For example, a key of FSRCTYPE
            // adds FSRCTYPE as varchar(255) and FSRCTYPELAST as varchar(36).
            AddField(context, sourceField + "LAST", trackTable, "varchar(36) DEFAULT '' NOT NULL ");

        }

        /// <summary>
        /// Adds the column only when KSQL_USERCOLUMNS lists no column of that name on the table.
        /// Repeated saves therefore leave an existing column as it is, even if its type differs
        /// from the one given.
        /// </summary>
        private static void AddField(Context context, string entryIdField, string trackTable, string columnProperty)
        {
            string sql = string.Format(
@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = '{0}' AND KSQL_COL_NAME IN ('{1}')) 
 ALTER TABLE {0} ADD ({1} {2} );", trackTable, entryIdField, columnProperty);

            DBUtils.Execute(context, sql);
        }

        /// <summary>
        /// The return sits inside the inner loop, so only the first service of the first operation
        /// is examined, and its detail table is created only if it is missing.
        /// </summary>
        private void CreateCreditInfoTable(Context context, Dictionary<string, List<UpdateCreditBusinessServiceMeta>> services)
        {
            foreach (var dicServices in services)
            {
                foreach (var metaData in dicServices.Value)
                {
                    //创建信用明细表
                    if (!DBUtils.IsExistTable(context, metaData.CreditDetailsTableName))
                    {
                        // Every column of a new table has a default. All are NOT NULL except
                        // FDATETIME, which defaults to getdate().
                        string sqlExec = string.Format(@" CREATE TABLE {0} (
FENTRYID INT DEFAULT 0 NOT NULL,
FARCHIVEENTRYID INT DEFAULT 0 NOT NULL,
FBILLCREDITAMOUNT DECIMAL(23,10) DEFAULT 0 NOT NULL,
FEXECCREDITAMOUNT DECIMAL(23,10) DEFAULT 0 NOT NULL,
FSRCCREDITAMOUNT DECIMAL(23,10) DEFAULT 0 NOT NULL,
FCLOSECREDITAMOUNT DECIMAL(23,10) DEFAULT 0 NOT NULL,
FORIENT CHAR(1) DEFAULT '+' NOT NULL,
FCURRENCYID INT DEFAULT 0 NOT NULL,
FBASEUNITQTY DECIMAL(23,10) DEFAULT 0 NOT NULL,
FCREDITSRCFORMID VARCHAR(36) DEFAULT ' ' NOT NULL,
FCREDITTARGETFORMID VARCHAR(36) DEFAULT ' ' NOT NULL,
FDATETIME DATETIME DEFAULT getdate() NULL
);", metaData.CreditDetailsTableName);
                        DBUtils.Execute(context, sqlExec);
                        // The primary key on FENTRYID and FARCHIVEENTRYID is added through
                        // p_AlterPK once the table exists.
                        sqlExec = string.Format("EXEC p_AlterPK 'PK_{0}', '{0}', 'FENTRYID, FARCHIVEENTRYID', '1' ",
                        metaData.CreditDetailsTableName);
                        DBUtils.Execute(context, sqlExec);
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// 插入数据表记录
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formId"></param>
        /// <param name="updateServices"></param>
        private void InsertCreditInfo(Context context, string formId,
            Dictionary<string, List<UpdateCreditBusinessServiceMeta>> updateServices, Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> trackServices)
        {
            IDBService dbService = ServiceHelper.GetService<IDBService>();
            UpdateCreditBusinessServiceMeta firstMetaData = null;
            UpdateCreditLinkDataServiceMeta firstTrackMetaData = null;
            string firstOperation = "";
            // firstOperation is overwritten by the second lookup; only the two first-service
            // objects are used below.
            GetFirstOperation(updateServices, ref firstOperation, ref firstMetaData);
            GetFirstOperation(trackServices, ref firstOperation, ref firstTrackMetaData);


            string sql = @"
INSERT INTO {0} (FID  ,
   FBILLFORMID  ,
   FBILLTYPEID  ,
   FBILLNO  ,
   FCUSTID               ,
   FDEPTID              ,
   FORGID                  ,
   FSALERID                ,
   FSALEGROUPID      ,
   FBASEUNITID                     ,
   FCURRENCYID           ,
   FMATERIALID           ,
   FBASEUNITQTY                      ,
   FAMOUNT                 ,
   FSRCTYPE                     ,
   FISFORUPDATE           ,
   FFORFILTER               ,
   FDATE                    ,
   FISOPPUPDATE                   ,
   FOPPFILTER,
   FCREDETAILTABLENAME ,     
   FCUSTITEMTYPE,
   FCUSTITEMID    ,
   FCREDITCHECKRESULT ,
   FENTRYKEY            ,
   FPRICEFIELD          ,
   FENTRYIDFIELD        ,
   FSRCFORMIDFIELD      ,
   FISPUSHFIELD         ,
   FPRIOR               ,
   FBIZTYPE             ,
   FSERVICECLASSNAME    ,
   FRECALCLASSNAME,
   FTRACKRULECLASSNAME,
   FCLEARFILTER
)
values
(
   @FID  ,
   @FBILLFORMID  ,
   @FBILLTYPEID  ,
   @FBILLNO  ,
   @FCUSTID               ,
   @FDEPTID              ,
   @FORGID                  ,
   @FSALERID                ,
   @FSALEGROUPID      ,
   @FBASEUNITID                     ,
   @FCURRENCYID           ,
   @FMATERIALID           ,
   @FBASEUNITQTY                      ,
   @FAMOUNT                 ,
   @FSRCTYPE                     ,
   @FISFORUPDATE           ,
   @FFORFILTER               ,
   @FDATE                    ,
   @FISOPPUPDATE                   ,
   @FOPPFILTER   ,
   @FCREDETAILTABLENAME  ,
   @FCUSTITEMTYPE   ,
   @FCUSTITEMID,
   @FCREDITCHECKRESULT,
   @FENTRYKEY            ,
   @FPRICEFIELD          ,
   @FENTRYIDFIELD        ,
   @FSRCFORMIDFIELD      ,
   @FISPUSHFIELD         ,
   @FPRIOR               ,
   @FBIZTYPE             ,
   @FSERVICECLASSNAME    ,
   @FRECALCLASSNAME,
   @FTRACKRULECLASSNAME,
   @FCLEARFILTER)
";
            // With no update service the method writes nothing and skips all validation.
            if (firstMetaData != null)
            {
                string custTypeField = " ";
                string custIdField = " ";

                // For these three forms, the customer item type and id columns get
                // FCONTACTUNITTYPE and FCONTACTUNIT. Every other form, AR_receivable included,
                // gets a single space in both.
                if (formId.EqualsIgnoreCase("AR_REFUNDBILL") || formId.EqualsIgnoreCase("AR_RECEIVEBILL")
                    || formId.EqualsIgnoreCase("AR_OtherRecAble"))
                {
                    custTypeField = "FCONTACTUNITTYPE";
                    custIdField = "FCONTACTUNIT";
                }

                // Fills the {0} placeholder with the table name. The statement contains no other
                // braces, so Format leaves the rest unchanged.
                sql = string.Format(sql, "T_CRE_CREDITBILLSET");
                // Most values are field keys read from the first update service. The material and
                // clear-filter keys become a single space when blank, and the two boolean flags
                // are stored as "1" or "0".
                List<SqlParam> para = new List<SqlParam>() { 
                                new SqlParam("@FID", KDDbType.String, Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString()),
                                new SqlParam("@FBILLFORMID", KDDbType.String,formId),
                                new SqlParam("@FBILLTYPEID",  KDDbType.String, firstMetaData.BillTypeId ),
                                new SqlParam("@FBILLNO",  KDDbType.String, firstMetaData.BillNo ),
                                new SqlParam("@FCUSTID",  KDDbType.String, firstMetaData.CustId) ,
                                new SqlParam("@FDEPTID",  KDDbType.String, firstMetaData.SaleDeptId ),
                                new SqlParam("@FORGID",  KDDbType.String, firstMetaData.SaleOrgId ),
                                new SqlParam("@FSALERID",  KDDbType.String, firstMetaData.SalerId) ,
                                new SqlParam("@FSALEGROUPID",  KDDbType.String, firstMetaData.SaleGroupId ),
                                new SqlParam("@FBASEUNITID",  KDDbType.String, firstMetaData.BaseUnitID ),
                                new SqlParam("@FCURRENCYID",  KDDbType.String, firstMetaData.SettleCurrId) ,
                                new SqlParam("@FMATERIALID",  KDDbType.String, GetNoNullKey (firstMetaData.MaterialId) ),
                                new SqlParam("@FBASEUNITQTY",  KDDbType.String, firstMetaData.BaseUnitQty) ,
                                new SqlParam("@FAMOUNT",  KDDbType.String, firstMetaData.Amount ),
                                new SqlParam("@FSRCTYPE",  KDDbType.String, firstMetaData.SrcType ),
                                new SqlParam("@FISFORUPDATE",  KDDbType.String, firstMetaData.IsForUpdate?"1":"0") ,
                                new SqlParam("@FFORFILTER",  KDDbType.String, firstMetaData.IsForFilter ),
                                new SqlParam("@FDATE",  KDDbType.String, firstMetaData.Date ),
                                new SqlParam("@FISOPPUPDATE",  KDDbType.String, firstMetaData.IsOppUpdate?"1":"0") ,
                                new SqlParam("@FOPPFILTER",  KDDbType.String, firstMetaData.IsOppFilter),
                                new SqlParam("@FCREDETAILTABLENAME",  KDDbType.String, firstMetaData.CreditDetailsTableName),
                                new SqlParam("@FCLEARFILTER",  KDDbType.String,ObjectUtils.IsNullOrEmptyOrWhiteSpace(firstMetaData.IsClearFilter)?" ":firstMetaData.IsClearFilter),
                                new SqlParam("@FCUSTITEMTYPE",  KDDbType.String, custTypeField ),
                                new SqlParam("@FCUSTITEMID",  KDDbType.String, custIdField) ,
                                new SqlParam("@FCREDITCHECKRESULT",  KDDbType.String, firstMetaData.CreditCheckResult),
                                new SqlParam("@FENTRYKEY",  KDDbType.String, firstMetaData.Entry)


                            };

                // A single space stands for a missing link service, and it counts as blank in both
                // checks below.
                string priceFiled = " ";
                string entryIdField = " ";
                string srcFormIdField = " ";
                string pushField = " ";
                if (firstTrackMetaData != null)
                {
                    priceFiled = firstTrackMetaData.CreditPriceKey;
                    entryIdField = firstTrackMetaData.EntryIdKey;
                    srcFormIdField = firstTrackMetaData.SourceBillTypeKey;
                    pushField = firstTrackMetaData.IsPushKey;
                }
                // The link field keys and the plugin class names complete the parameter set.
                // FPRIOR is always 0 here.
                para.AddRange(new List<SqlParam>() { 
                                new SqlParam("@FPRICEFIELD",  KDDbType.String, priceFiled ),
                                new SqlParam("@FENTRYIDFIELD",  KDDbType.String,entryIdField ),
                                new SqlParam("@FSRCFORMIDFIELD",  KDDbType.String,srcFormIdField),
                                new SqlParam("@FISPUSHFIELD",  KDDbType.String, pushField ),
                                new SqlParam("@FPRIOR",  KDDbType.Int32,  "0"),
                                new SqlParam("@FBIZTYPE",  KDDbType.String, firstMetaData.BizType ),
                                new SqlParam("@FSERVICECLASSNAME",  KDDbType.String, firstMetaData.UpdatePlugins ),
                                new SqlParam("@FRECALCLASSNAME",  KDDbType.String, firstMetaData.RecalPlugins ),
                                new SqlParam("@FTRACKRULECLASSNAME",  KDDbType.String,firstMetaData.TrackRulePlugins )
                });

                // The four link keys must be set together: if any is set while another is blank,
                // the save stops with an exception. For example, a link service with a price key
                // but an empty entry id key throws, while having no link service at all passes.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(priceFiled)
                                || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryIdField)
                                || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcFormIdField)
                                || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(pushField)
                            )
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(priceFiled)
                                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryIdField)
                                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcFormIdField)
                                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pushField))
                    {
                        string msg = ResManager.LoadKDString("请检查并调整保存、提交、删除等操作中配置的更新信用关联表信息服务，某些属性为空 ", "004114030009578", SubSystemType.SCM, new object[0]);
                        throw new KDException("", msg);
                    }
                }

                // With all four keys set, no other form may reuse any of them. One key shared with
                // another form's row is enough to stop the save, and the message names the first
                // such form found.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(priceFiled)
                                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryIdField)
                                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcFormIdField)
                                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(pushField))
                {
                    string checkSql = string.Format(
@"SELECT FBILLFORMID FROM T_CRE_CREDITBILLSET WHERE (FPRICEFIELD=@FPRICEFIELD  OR FENTRYIDFIELD=@FENTRYIDFIELD  OR  FSRCFORMIDFIELD=@FSRCFORMIDFIELD  OR FISPUSHFIELD=@FISPUSHFIELD  ) 
    AND FBILLFORMID <> @FBILLFORMID ", new object[0]);

                    List<SqlParam> paraCheck = new List<SqlParam>(){
                        new SqlParam("@FPRICEFIELD",  KDDbType.String, priceFiled ),
                        new SqlParam("@FENTRYIDFIELD",  KDDbType.String,entryIdField ),
                        new SqlParam("@FSRCFORMIDFIELD",  KDDbType.String,srcFormIdField ),
                        new SqlParam("@FISPUSHFIELD",  KDDbType.String,pushField ),
                        new SqlParam("@FBILLFORMID", KDDbType.String,formId)  
                    };
                    string bizFormId = DBUtils.ExecuteScalar<string>(context, checkSql, "", paraCheck.ToArray());
                    if (
                    !ObjectUtils.IsNullOrEmptyOrWhiteSpace(bizFormId))
                    {
                        string msg = string.Format(
ResManager.LoadKDString("系统中不允许两张单据配置相同的信用关联表信息，单据【{0}】与本单的信用关联表的配置信息相同， 请检查并调整保存、提交、删除等操作中配置的更新信用关联表信息服务， 或在单据功能特性中不勾选更新信用",
"004114030009568", SubSystemType.SCM, new object[0]), bizFormId);
                        throw new KDException("", msg);
                    }
                }

                // The insert runs only after both checks have passed.
                DBUtils.Execute(context, sql, para);
            }
        }


        public override void AfterDelete(AfterDeleteMetadataArgs args)
        {
            var businessMetadata = args.Metadata as FormMetadata;
            var businessInfo = businessMetadata.BusinessInfo;
            var formId = businessInfo.GetForm().Id;
            // Extension forms are skipped, so deleting an extension never removes the base form's
            // settings row.
            if (businessMetadata.DevType == Enu_DevType.Enu_DevType_Extend)
            {
                return ;
            }
            // Only a form that has a settings row is cleared and logged, and this log message is a
            // fixed format rather than a localized resource.
            bool oldBill = IsOldCreditBill(args.Context, formId);
            if (oldBill)
            {
                ClearAllDBSetting(args.Context, formId);
                string msg = string.Format("Delete Object【{0}】【{1}】Credit Set", formId, businessInfo.GetForm().Name.ToString());
                WriteLog(args.Context, formId, msg);

            }
        }

        /// <summary>
        /// 当没有设置时返回空格
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetNoNullKey(string key)
        {
            // Null, empty or whitespace keys become a single space, the same placeholder
            // InsertCreditInfo uses elsewhere for unset columns.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
            {
                return " ";
            }
            return key;
        }


        /// <summary>
        /// 清除指定业务对象的所有信用关联
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        private void ClearAllDBSetting(Context ctx, string formId)
        {
            // Removes every settings row for the form, not just one, so any duplicate rows go as
            // well.
            string sql = string.Format("DELETE FROM {0} WHERE FBillFormId = @FBillFormId", "T_CRE_CREDITBILLSET");
            DBUtils.Execute(ctx, sql, new List<SqlParam>() { new SqlParam("@FBillFormId", KDDbType.String, formId) });
        }

        private void InsertObjectFuncInterface(Context ctx, string formId)
        {
        }

        private void UpdateDBSettingFormId(Context ctx, string formOldId, string formNewId)
        {
            // Does nothing when either id is blank or both are equal ignoring case; otherwise
            // every row under the old id moves to the new id. For example, old "A" and new "a"
            // change nothing, while old "A" and new "B" move A's rows to B.
            if (string.IsNullOrWhiteSpace(formOldId))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(formNewId))
            {
                return;
            }
            if (formNewId.EqualsIgnoreCase(formOldId))
            {
                return;
            }

            string sqlUpdate = string.Format("UPDATE {0} SET FBillFormId = @FNewBillFormId WHERE FBillFormId = @FOldBillFormId", "T_CRE_CREDITBILLSET");
            List<SqlParam> para = new List<SqlParam>() {
                                new SqlParam("@FNewBillFormId", KDDbType.String, formNewId),
                                new SqlParam("@FOldBillFormId", KDDbType.String, formOldId)
                            };
            DBUtils.Execute(ctx, sqlUpdate, para);
        }


        /// <summary>
        /// 寻找功能插件
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public Dictionary<string, List<UpdateCreditBusinessServiceMeta>> SearchUpdateServiceMeta(Form form)
        {
            // Operations without any such service are left out, so every list in the result holds
            // at least one service. An operation code met twice would make Dictionary.Add throw.
            Dictionary<string, List<UpdateCreditBusinessServiceMeta>> foundForms = new Dictionary<string, List<UpdateCreditBusinessServiceMeta>>();

            List<FormOperation> formOperations = form.FormOperations;
            if (formOperations == null || formOperations.Count == 0)
            {
                return foundForms;
            }

            foreach (var ops in formOperations)
            {
                if (ops.AppBusinessService != null && ops.AppBusinessService.Count > 0)
                {
                    List<UpdateCreditBusinessServiceMeta> lstResult = new List<UpdateCreditBusinessServiceMeta>();
                    foreach (var service in ops.AppBusinessService)
                    {
                        if (service is UpdateCreditBusinessServiceMeta)
                        {
                            lstResult.Add(service as UpdateCreditBusinessServiceMeta);
                        }
                    }
                    if (lstResult.Count > 0)
                    {
                        foundForms.Add(ops.Operation, lstResult);
                    }
                }
            }
            return foundForms;
        }


        /// <summary>
        /// 寻找功能插件
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> SearchLinkServiceMeta(Form form)
        {
            // Mirrors SearchUpdateServiceMeta for link-data services. The two maps can have
            // different keys when operations carry only one kind of service.
            Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> foundForms = new Dictionary<string, List<UpdateCreditLinkDataServiceMeta>>();

            List<FormOperation> formOperations = form.FormOperations;
            if (formOperations == null || formOperations.Count == 0)
            {
                return foundForms;
            }

            foreach (var ops in formOperations)
            {
                if (ops.AppBusinessService != null && ops.AppBusinessService.Count > 0)
                {
                    List<UpdateCreditLinkDataServiceMeta> lstResult = new List<UpdateCreditLinkDataServiceMeta>();
                    foreach (var service in ops.AppBusinessService)
                    {
                        if (service is UpdateCreditLinkDataServiceMeta)
                        {
                            lstResult.Add(service as UpdateCreditLinkDataServiceMeta);
                        }
                    }
                    if (lstResult.Count > 0)
                    {
                        foundForms.Add(ops.Operation, lstResult);
                    }
                }
            }
            return foundForms;
        }

        /// <summary>
        /// 获得
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        public List<FormOperation> GetOperationList(Form form)
        {
            // Filters the form's operations through OperationCanWithUpdateStock into a new list,
            // so callers can change the result without touching the form.
            return new List<FormOperation>(form.FormOperations.Where(p => OperationCanWithUpdateStock(p)));
        }

     

        public bool OperationCanWithUpdateStock(FormOperation p)
        {
            // Matches codes ignoring case. An empty operationList falls through to the final
            // return and accepts every operation, while a non-empty one rejects anything not
            // listed.
            foreach (var name in operationList)
            {
                if (p.Operation.EqualsIgnoreCase(name))
                {
                    return true;
                }
            }
            if (operationList.Count > 0)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// 统一结果处理
        /// </summary>
        /// <param name="args"></param>
        /// <param name="errMessageList"></param>
        /// <returns></returns>
        public bool CheckResultProcess(BeforeSaveMetadataArgs args, List<string> errMessageList)
        {
            // An empty list leaves args untouched and passes the check.
            if (errMessageList.Count == 0)
            {
                return true;
            }
            args.Cancel = true;
            // The result holder is created only when missing, and rows are appended to it, so rows
            // added by other checks stay in place.
            if (args.CheckResultes == null)
            {
                args.CheckResultes = new PropertyCheckResult();
            }
            foreach (var errMsg in errMessageList)
            {
                PropertyCheckResultRow row = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, errMsg);
                args.CheckResultes.Add(row);
            }
            return false;
        }
        private void WriteLog(Context ctx, string formId, string msg)
        {
            // Each entry is written as a designer-environment log under the form id, with the
            // localized save caption as its operation name.
            ILogService logService = ServiceHelper.GetService<ILogService>();
            logService.WriteLog(ctx, new Kingdee.BOS.Core.Log.LogObject()
            {
                Description = msg,
                Environment = Kingdee.BOS.Core.Log.OperatingEnvironment.Designer,
                OperateName = ResManager.LoadKDString("保存", "005130030001207", SubSystemType.SCM, new object[0]),
                ObjectTypeId = formId
            });
        }


    }
}
