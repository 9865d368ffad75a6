/*
 * Checks and registers the credit-control setup of a form when its metadata is saved.
 * MustImplementFuncInterface and Check both read the form's operations through
 * SearchUpdateServiceMeta and SearchLinkServiceMeta, which give dictionaries keyed by operation
 * code. The first entry found is the reference that every other service is compared with, or the
 * source of the settings that are written. Check cancels the save, through CheckResultProcess,
 * when no update-credit service exists or when the services differ between operations. AfterSave
 * first moves the form's rows in T_CRE_CREDITBILLSET to its current id and deletes them, then
 * rebuilds them. It creates the detail table, adds tracking columns to T_CRE_TRACK and adds the
 * form to two enums, so running it on every save does not add duplicates.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.ServicePlugIn;
using Kingdee.BOS.Core.Metadata.ServicePlugIn.Args;
using Kingdee.BOS.DataEntity.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Data;

namespace IxbeNo.SCM.App.Core.MetaServicePlugIn.FuncInterfacePlugIn
{
    /// <summary>
    /// 注册插件功能，验证功能插件设置是否正确
    /// </summary>
    public class UpdateCreditAmountPlugIn : AbstractFuncInterfacePlugIn
    {
        /// <summary>
        /// Operation codes kept by GetOperationList, matched case-insensitively. While the list is
        /// empty, every operation passes the filter, so display names can be found for all of them.
        /// </summary>
        public List<string> operationList = new List<string>();
        public UpdateCreditAmountPlugIn()
        {
            
        }

        /// <summary>
        /// Returns true when at least one operation of the form lists an
        /// UpdateCreditBusinessServiceMeta or an UpdateCreditLinkDataServiceMeta in its
        /// AppBusinessService. Both searches run before either result is tested.
        /// </summary>
        public override bool MustImplementFuncInterface(AbstractBusinessMetadata metadata, BeforeSaveMetadataArgs eventArgs)
        {
            // 搜索有没有定义更新信用额度服务和跟踪订单来源服务，有就返回true
            // 否则，返回false
            FormMetadata formMetadata = metadata as FormMetadata;
            // Requires metadata to be a FormMetadata, because the result of the as cast is read
            // here without a null test.
            BusinessInfo businessInfo = formMetadata.BusinessInfo;
            Dictionary<string, List<UpdateCreditBusinessServiceMeta>> updateServices = SearchUpdateServiceMeta(businessInfo.GetForm());
            Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> trackServices = SearchLinkServiceMeta(businessInfo.GetForm());
            if (updateServices.Count > 0)
            {
                return true;
            }

            if (trackServices.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the seven standard operation codes to operationList, after which
        /// GetOperationList keeps only those operations. Each call appends all seven again.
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
        }

        /// <summary>
        /// Collects error messages and returns true only when none were added. The early exits and
        /// the consistency check all report through CheckResultProcess, which also sets Cancel.
        /// </summary>
        public override bool Check(AbstractBusinessMetadata metadata, BeforeSaveMetadataArgs eventArgs)
        {            
            List<string> errMessageList = new List<string>();
            #region 确认检查对象是否正确
            // Rejects both null and metadata of any other business type, so the code below can use
            // the cast result without guarding it.
            if (metadata == null || (metadata is FormMetadata)== false)
            {
                errMessageList.Add(ResManager.LoadKDString("需要检查的业务对象为null或者不是业务单据!", "004001030001834", SubSystemType.SCM));
                eventArgs.Cancel = true;
                return CheckResultProcess(eventArgs, errMessageList);
            }
            
            #endregion
            
            FormMetadata formMetadata = metadata as FormMetadata;
            
            BusinessInfo businessInfo = formMetadata.BusinessInfo;
            
            string operationId = businessInfo.GetForm().Id;
            #region 获取主业务对象的更新服务
            Dictionary<string, List<UpdateCreditBusinessServiceMeta>> updateServices = SearchUpdateServiceMeta(businessInfo.GetForm());
            // Only UpdateCreditBusinessServiceMeta entries are counted here, so a form whose
            // operations carry only link-data services stops at this point.
            if (updateServices.Count == 0)
            {
                errMessageList.Add(ResManager.LoadKDString("申明了具有更新信用额度功能特性，但是在操作上未配置更新信用额度或信用数据关联服务！", "004001030001837", SubSystemType.SCM));
                eventArgs.Cancel = true;
                return CheckResultProcess(eventArgs, errMessageList);
            }
            #endregion
            // Runs only with a non-empty dictionary, so the reference service found inside is
            // never null. Each service that differs from it adds one message.
            CheckTotalOperatorIsEquals(updateServices, businessInfo.GetForm(), eventArgs, errMessageList);
            return CheckResultProcess(eventArgs, errMessageList);
        }

        /// <summary>
        /// Compares every link-data service with the first one found and adds one message for each
        /// mismatch, naming the operation, the differing part and the reference operation.
        /// </summary>
        private void CheckTotalOperatorIsEquals(Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> trackServices, Form form, BeforeSaveMetadataArgs eventArgs, List<string> messageList)
        {
            #region 检查联动算额更新服务是否一致
            // Save = > UpdateServiceMeta
            // Submit = > UpdateServiceMeta
            // Audit = > UpdateServiceMeta
            // 以上如果不一样，可能引起数据不对问题
            List<FormOperation> allOperations = GetOperationList(form);

            string firstOperation = "";
            UpdateCreditLinkDataServiceMeta firstMetaData = null;
            // When the dictionary is empty, the loops below never run, so the null firstMetaData
            // is never used.
            GetFirstOperation(trackServices, ref firstOperation, ref firstMetaData);

            // The reference operation's display name is looked up once and reused in every
            // message.
            string firstOperationName = GetFormOperationName(allOperations, firstOperation, eventArgs.Context.UserLocale.LCID);

            foreach (KeyValuePair<string, List<UpdateCreditLinkDataServiceMeta>> operatorMetaData in trackServices)
            {
                foreach (var metaData in operatorMetaData.Value)
                {
                    // Here a service is matched by reference, so only the reference object itself
                    // skips the comparison.
                    if (metaData != firstMetaData)
                    {
                        // 判断两个对象的属性值是不是完全相同
                        StringBuilder diffField = new StringBuilder();
                        // diffField is passed to Equals and its text becomes the {1} part of the
                        // message, so its content depends on what Equals writes into it.
                        if (firstMetaData.Equals(metaData, diffField) == false)
                        {
                            string operationName = GetFormOperationName(allOperations, operatorMetaData.Key, eventArgs.Context.UserLocale.LCID);
                            eventArgs.Cancel = true;
                            string msg = string.Format(ResManager.LoadKDString("{0}操作中，信用更新配置的{1}与{2}操作中的不同", "004001030001840", SubSystemType.SCM), operationName, diffField.ToString(), firstOperationName);
                            messageList.Add(msg);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Does the same check for update-credit services, but it skips any service whose FID
        /// equals the reference's FID, the reference itself included.
        /// </summary>
        private void CheckTotalOperatorIsEquals(Dictionary<string, List<UpdateCreditBusinessServiceMeta>> updateServices, Form form, BeforeSaveMetadataArgs eventArgs, List<string> messageList)
        {
            #region 检查联动算额更新服务是否一致
            // Save = > UpdateServiceMeta
            // Submit = > UpdateServiceMeta
            // Audit = > UpdateServiceMeta
            // 以上如果不一样，可能引起数据不对问题
            List<FormOperation> allOperations = GetOperationList(form);

            string firstOperation = "";
            UpdateCreditBusinessServiceMeta firstMetaData =null;
            GetFirstOperation(updateServices, ref firstOperation, ref firstMetaData);

            string firstOperationName = GetFormOperationName(allOperations, firstOperation, eventArgs.Context.UserLocale.LCID);

            foreach (KeyValuePair<string, List<UpdateCreditBusinessServiceMeta>> operatorMetaData in updateServices)
            {
                foreach (var metaData in operatorMetaData.Value)
                {
                    // Two services with the same FID are treated as the same configuration and are
                    // not compared field by field.
                    if (metaData.FID != firstMetaData.FID)
                    {
                        // 判断两个对象的属性值是不是完全相同
                        StringBuilder diffField = new StringBuilder();
                        if (firstMetaData.Equals(metaData, diffField) == false)
                        {
                            // If the operation is not in allOperations, the name resolves to an
                            // empty string and the message has a blank operation name.
                            string operationName = GetFormOperationName(allOperations, operatorMetaData.Key, eventArgs.Context.UserLocale.LCID);
                            eventArgs.Cancel = true;
                            // For example, if Submit differs from Save, {0} is Submit's display
                            // name, {1} is the diffField text and {2} is Save's display name.
                            string msg = string.Format(ResManager.LoadKDString("{0}操作中，信用更新配置的{1}与{2}操作中的不同", "004001030001840", SubSystemType.SCM), operationName, diffField.ToString(), firstOperationName);
                            messageList.Add(msg);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns the display name, in the given locale, of the first operation whose code matches
        /// exactly (case-sensitive). Returns an empty string when no operation matches.
        /// </summary>
        private string GetFormOperationName(List<FormOperation> operations, string operationName, int lcid)
        {
            foreach (var operation in operations)
            {
                if (operation.Operation == operationName)
                {
                    return operation.OperationName[lcid];
                }
            }
            return "";
        }

        /// <summary>
        /// Takes the first dictionary entry in enumeration order and the first service in its list,
        /// then stops. An empty dictionary leaves both ref arguments unchanged. The search methods
        /// add only non-empty lists, so a non-empty dictionary always gives a non-null service.
        /// </summary>
        private static void GetFirstOperation(Dictionary<string, List<UpdateCreditBusinessServiceMeta>> services, ref string firstOperation, ref UpdateCreditBusinessServiceMeta firstMetaData)
        {
            foreach (KeyValuePair<string, List<UpdateCreditBusinessServiceMeta>> operatorMetaData in services)
            {
                firstOperation = operatorMetaData.Key;

                foreach (var metaData in operatorMetaData.Value)
                {
                    firstMetaData = metaData;
                    break;
                }

                break;
            }
        }

        /// <summary>
        /// Link-data version of the lookup above, with the same rules for empty input and for a
        /// non-null result.
        /// </summary>
        private static void GetFirstOperation(Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> services, ref string firstOperation, ref UpdateCreditLinkDataServiceMeta firstMetaData)
        {
            foreach (KeyValuePair<string, List<UpdateCreditLinkDataServiceMeta>> operatorMetaData in services)
            {
                firstOperation = operatorMetaData.Key;

                foreach (var metaData in operatorMetaData.Value)
                {
                    firstMetaData = metaData;
                    break;
                }

                break;
            }
        }

        /// <summary>
        /// Rebuilds the form's credit settings on every save: old-id rows are moved to the current
        /// id, all rows for that id are deleted, and they are recreated only when a credit service
        /// is present.
        /// </summary>
        public override void AfterSave(AfterSaveMetadataArgs args)
        {          
            FormMetadata formMetadata = args.Metadata as FormMetadata;
            BusinessInfo businessInfo = formMetadata.BusinessInfo;
            string formId = businessInfo.GetForm().Id;
            // An interface extension is registered under the first non-extension object's id, so
            // the base form and its extension share one set of settings rows and enum entries.
            if (formMetadata.DevType == Enu_DevType.ControlInterfaceExtend)
            {
                formId = args.Metadata.FirstNonExtendObjectID;
            }
            // This runs before the delete, so rows left under a changed id are moved to the new id
            // and then removed with it. No rows remain under the old id.
            UpdateDBSettingFormId(args.Context, formMetadata.OldId, formId);

            Dictionary<string, List<UpdateCreditBusinessServiceMeta>> updateServices = SearchUpdateServiceMeta(businessInfo.GetForm());
            Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> trackServices = SearchLinkServiceMeta(businessInfo.GetForm());
            // The delete runs even when no service remains, so removing the services from the form
            // also removes its settings row. Added columns, tables and enum items are left in
            // place.
            ClearAllDBSetting(args.Context, formId);
            if (updateServices.Count > 0 || trackServices.Count > 0)
            {
                // 写入信用管控单据信息表
                InsertCreditInfo(args.Context, formId, updateServices, trackServices);

                // 创建写表；
                CreateCreditInfoTable(args.Context, updateServices);

                // 向订单跟踪表追加有可能用到的字段
                AddFieldToLinkTable(args.Context, trackServices);

                // 第一步：判断表单标识是否已经添加到业务类型标识枚举中
                // 第二步：如果是，则直接跳过，如果不是，添加枚举条目
                AddToCreditCheckRuleEnum(args.Context, formMetadata, formId);
            }
            base.AfterSave(args);
        }

        /// <summary>
        /// Adds formId as a value to two enums, with the form's name as caption, and updates the
        /// version of each owning object. Only the check-rule enum is tested for an existing entry,
        /// so both enums are updated together or not at all.
        /// </summary>
        private void AddToCreditCheckRuleEnum(Context context, FormMetadata meta, string formId)
        {
            bool isExists = CheckEnumIsExists(context, formId);
            if (isExists == false)
            {
                Kingdee.BOS.Contracts.ServiceFactory.GetBusinessDataService(context);
                string metaFormName = meta.Name.ToString();
                // 这里需要使用两个枚举，一个用于SystemMetaObject中的信用控制方案度量；另一个用于反查单据中的异常信息表；

                // 信用控制方案使用的枚举
                string pkId1 = "e2561f97-e904-4c73-804b-704af4c5e376";
                // The version of CRE_CheckRule is updated only after its new enum item is
                // inserted.
                AddToEnum(context, formId, pkId1, metaFormName);
                string tableId = "CRE_CheckRule";
                UpdateMetadataVersion(context, tableId);


                // 反查异常信息表的枚举
                string pkId2 = "e3affd94-8f22-4697-960c-0944b97e54e6";
                AddToEnum(context, formId, pkId2, metaFormName);
                string tableId2 = "CRE_Rpt_ExceptionInfo";
                UpdateMetadataVersion(context, tableId2);
            }
         }

        /// <summary>
        /// Writes the current local time in ticks, as a string, into fversion of the object whose
        /// FID is given. Callers pass object ids such as CRE_CheckRule.
        /// </summary>
        public static void UpdateMetadataVersion(Context ctx, string formId)
        {
            long version = DateTime.Now.Ticks;
            string sql = "update t_meta_objecttype set fversion=@fversion where FID=@FID";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@fversion", DbType.String, version.ToString()));
            parameters.Add(new SqlParam("@FID", DbType.String, formId));
            DBUtils.Execute(ctx, sql, parameters);
        }

        /// <summary>
        /// Inserts an enum item and its caption. A new sequential GUID serves as FENUMID and links
        /// the two rows, and the item's value is formId.
        /// </summary>
        private void AddToEnum(Context context, string formId, string enumPkId, string metaFormName)
        {
            // CRE_CheckRule 的  e2561f97-e904-4c73-804b-704af4c5e376
            // CRE_Rpt_ExceptionInfo 的  e3affd94-8f22-4697-960c-0944b97e54e6
            string enumId = SequentialGuid.NewGuid().ToString();
            // The sequence is always read from the check-rule enum, whatever enumPkId is. For
            // example, if its largest fseq is 12, the check-rule item gets 13, and the following
            // call for the exception-info enum reads 13 and gives 14.
            int maxSeq = GetEnumItemMaxSeq(context);
            string sql = @"
insert into t_meta_formenumitem (fid,fenumid,fvalue,fseq)
values
(@fid,@fenumid,@fvalue,@fseq)
            ";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@fid", DbType.String, enumPkId));
            parameters.Add(new SqlParam("@fenumid", DbType.String, enumId));
            parameters.Add(new SqlParam("@fvalue", DbType.String, formId));
            parameters.Add(new SqlParam("@fseq", DbType.Int32, maxSeq + 1));
            DBUtils.Execute(context, sql, parameters);

            // A caption is written only for the current user's locale. Other locales get no
            // caption row from this method.
            sql = @"
insert into t_meta_formenumitem_L (FENUMID,FLOCALEID,FCAPTION,FPKID)
values
(@fenumid,@flocaleid,@fcaption,@pkid)
";
            parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@fenumid", DbType.String, enumId));
            parameters.Add(new SqlParam("@flocaleid", DbType.Int32, context.UserLocale.LCID));
            parameters.Add(new SqlParam("@fcaption", DbType.String, metaFormName));
            parameters.Add(new SqlParam("@pkid", DbType.String, SequentialGuid.NewGuid().ToString()));
            DBUtils.Execute(context, sql, parameters);
        }

        /// <summary>
        /// Reads the largest fseq among the check-rule enum's items and converts it to an int for
        /// AddToEnum to increment.
        /// </summary>
        private int GetEnumItemMaxSeq(Context context)
        {
            string sql = @"
select max(fseq) from t_meta_formenumitem where fid=@fid 
";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@fid", DbType.String, "e2561f97-e904-4c73-804b-704af4c5e376"));
            return Convert.ToInt32(DBUtils.ExecuteScalar(context, sql, parameters));
        }

        /// <summary>
        /// Returns true on the first row read. The using block still closes the reader when the
        /// method returns from inside the loop.
        /// </summary>
        private bool CheckEnumIsExists(Context context, string formId)
        {
            string sql = @"
select 1 from t_meta_formenumitem where fid=@fid and fvalue=@value
";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@fid",DbType.String, "e2561f97-e904-4c73-804b-704af4c5e376"));
            parameters.Add(new SqlParam("@value", DbType.String, formId));
            using (IDataReader reader = DBUtils.ExecuteReader(context, sql, parameters))
            {
                while (reader.Read())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the columns named by the first link-data service to T_CRE_TRACK. Without a
        /// link-data service nothing is added.
        /// </summary>
        private void AddFieldToLinkTable(Context context, Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> trackServices)
        {
            string firstOperation = "";
            UpdateCreditLinkDataServiceMeta firstMetaData = null;
            GetFirstOperation(trackServices, ref firstOperation, ref firstMetaData);
            
            if (firstMetaData == null)
            {
                return;
            }


            // Each key is upper-cased before it is used, both in the existence lookup and as the
            // new column name.
            string entryIdField = firstMetaData.EntryIdKey.ToUpper();
            
            string isPushField = firstMetaData.IsPushKey.ToUpper();

            string creditPriceField = firstMetaData.CreditPriceKey.ToUpper();

            string bizTypeField = firstMetaData.SourceBillTypeKey.ToUpper();

            string trackTable = "T_CRE_TRACK";

            // 订单来源行ID
            AddField(context, entryIdField, trackTable, "int DEFAULT 0 NOT NULL ");
            AddField(context, isPushField, trackTable, "varchar(255) DEFAULT '0' NOT NULL ");
            // 订单上的信用控制价格，在后续计算未达值时，用来判断订单是否存在增量；
            AddField(context, creditPriceField, trackTable, "decimal(23,10) DEFAULT 0.0 NOT NULL ");
            AddField(context, bizTypeField, trackTable, "varchar(255) DEFAULT '' NOT NULL ");
            // 订单上的表单标识，在后续计算未达值时，用来判断上下级来源表单标识是否变更；
            AddField(context, bizTypeField + "LAST", trackTable, "varchar(36) DEFAULT '' NOT NULL ");
        }

        /// <summary>
        /// Builds one KSQL statement that adds the column only when KSQL_USERCOLUMNS has no column
        /// of that name for the table, so repeated saves do not add it again. Table, column and
        /// definition are formatted into the text as identifiers, not as parameters.
        /// </summary>
        private static void AddField(Context context, string entryIdField, string trackTable, string columnProperty)
        {
            string sql = string.Format(@"IF NOT EXISTS (SELECT 1 FROM KSQL_USERCOLUMNS WHERE KSQL_COL_TABNAME = '{0}' AND KSQL_COL_NAME IN ('{1}')) 
 ALTER TABLE {0} ADD ({1} {2} );",trackTable, entryIdField, columnProperty);
            DBUtils.Execute(context, sql);
        }

        /// <summary>
        /// Checks only the first update-credit service found and returns after it. If its
        /// CreditDetailsTableName does not exist, it creates that table with the columns of
        /// t_sal_orderentry_cre.
        /// </summary>
        private void CreateCreditInfoTable(Context ctx, Dictionary<string, List<UpdateCreditBusinessServiceMeta>> services)
        {
            foreach (KeyValuePair<string, List<UpdateCreditBusinessServiceMeta>> operatorMetaData in services)
            {
                foreach (var metaData in operatorMetaData.Value)
                {
                    if (DBUtils.IsExistTable(ctx, metaData.CreditDetailsTableName) == false)
                    {
                        // The WHERE 1=2 condition matches no row, so SELECT INTO copies only the
                        // structure and the new table starts empty.
                        string sql = string.Format("select * into {0} from t_sal_orderentry_cre where 1=2", metaData.CreditDetailsTableName);
                        DBUtils.Execute(ctx, sql);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Writes one T_CRE_CREDITBILLSET row from the first update-credit service, with the field
        /// keys of the first link-data service when there is one. Without an update-credit service
        /// nothing is written, even if link-data services exist.
        /// </summary>
        private void InsertCreditInfo(Context ctx, string formId, Dictionary<string, List<UpdateCreditBusinessServiceMeta>> updateServices, Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> trackServices)
        {
            UpdateCreditBusinessServiceMeta updateMetaData = null;
            UpdateCreditLinkDataServiceMeta linkMetaData = null;
            string firstOperation = "";
            GetFirstOperation(updateServices, ref firstOperation, ref updateMetaData);
            // The second call overwrites firstOperation, and the value is not read afterwards.
            GetFirstOperation(trackServices, ref firstOperation, ref linkMetaData);

            if (updateMetaData != null)
            {
                string sql = @"
insert into {0} (FID  ,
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
   FTRACKRULECLASSNAME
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
   @FTRACKRULECLASSNAME)
";
                // Only {0} appears in the SQL text, so string.Format inserts the table name and
                // changes nothing else.
                sql = string.Format(sql, "T_CRE_CREDITBILLSET");
                List<SqlParam> parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@FID", DbType.String, SequentialGuid.NewGuid().ToString()));
                parameters.Add(new SqlParam("@FBILLFORMID", DbType.String, formId));
                parameters.Add(new SqlParam("@FBILLTYPEID", DbType.String, updateMetaData.BillTypeId));
                parameters.Add(new SqlParam("@FBILLNO", DbType.String, updateMetaData.BillNo));
                parameters.Add(new SqlParam("@FCUSTID", DbType.String, updateMetaData.CustId));
                parameters.Add(new SqlParam("@FDEPTID", DbType.String, updateMetaData.SaleDeptId));
                parameters.Add(new SqlParam("@FORGID", DbType.String, updateMetaData.SaleOrgId));
                parameters.Add(new SqlParam("@FSALERID", DbType.String, updateMetaData.SalerId));
                parameters.Add(new SqlParam("@FSALEGROUPID", DbType.String, updateMetaData.SaleGroupId));
                parameters.Add(new SqlParam("@FBASEUNITID", DbType.String, updateMetaData.BaseUnitID));
                parameters.Add(new SqlParam("@FCURRENCYID", DbType.String, updateMetaData.SettleCurrId));
                parameters.Add(new SqlParam("@FBASEUNITQTY", DbType.String, updateMetaData.BaseUnitQty));
                parameters.Add(new SqlParam("@FAMOUNT", DbType.String, updateMetaData.Amount));
                parameters.Add(new SqlParam("@FSRCTYPE", DbType.String, updateMetaData.SrcType));
                // Boolean settings are stored as "1" or "0" strings. Other values are passed as
                // they are, with a String type.
                parameters.Add(new SqlParam("@FISFORUPDATE", DbType.String, updateMetaData.IsForUpdate ? "1" : "0"));
                parameters.Add(new SqlParam("@FFORFILTER", DbType.String, updateMetaData.IsForFilter));
                parameters.Add(new SqlParam("@FDATE", DbType.String, updateMetaData.Date));
                parameters.Add(new SqlParam("@FISOPPUPDATE", DbType.String, updateMetaData.IsOppUpdate ? "1" : "0"));
                parameters.Add(new SqlParam("@FOPPFILTER", DbType.String, updateMetaData.IsOppFilter));
                parameters.Add(new SqlParam("@FCREDETAILTABLENAME", DbType.String, updateMetaData.CreditDetailsTableName));
                // The customer-item columns always get a single space, the same placeholder used
                // below for missing link-data keys.
                parameters.Add(new SqlParam("@FCUSTITEMTYPE", DbType.String, " "));
                parameters.Add(new SqlParam("@FCUSTITEMID", DbType.String, " "));
                parameters.Add(new SqlParam("@FCREDITCHECKRESULT", DbType.String, updateMetaData.CreditCheckResult));
                parameters.Add(new SqlParam("@FENTRYKEY", DbType.String, updateMetaData.Entry));
                string linkPriceKey = " ";
                string linkEntryIdKey = " ";
                string linkSrcFormBillIdKey = " ";
                string linkIsPushKey = " ";
                // Without a link-data service, the four tracking-field columns keep the
                // single-space placeholder.
                if (linkMetaData != null)
                {
                    linkPriceKey = linkMetaData.CreditPriceKey;
                    linkEntryIdKey = linkMetaData.EntryIdKey;
                    linkSrcFormBillIdKey = linkMetaData.SourceBillTypeKey;
                    linkIsPushKey = linkMetaData.IsPushKey;
                }

                parameters.Add(new SqlParam("@FPRICEFIELD", DbType.String, linkPriceKey));
                parameters.Add(new SqlParam("@FENTRYIDFIELD", DbType.String, linkEntryIdKey));
                parameters.Add(new SqlParam("@FSRCFORMIDFIELD", DbType.String, linkSrcFormBillIdKey));
                parameters.Add(new SqlParam("@FISPUSHFIELD", DbType.String, linkIsPushKey));
                // FPRIOR is always 0 for the rows written here.
                parameters.Add(new SqlParam("@FPRIOR", DbType.Int32, "0"));
                parameters.Add(new SqlParam("@FBIZTYPE", DbType.String, updateMetaData.BizType));
                parameters.Add(new SqlParam("@FSERVICECLASSNAME", DbType.String, updateMetaData.UpdatePlugins));
                parameters.Add(new SqlParam("@FRECALCLASSNAME", DbType.String, updateMetaData.RecalPlugins));
                parameters.Add(new SqlParam("@FTRACKRULECLASSNAME", DbType.String, updateMetaData.TrackRulePlugins));
                DBUtils.Execute(ctx, sql, parameters);
            }
        }

        /// <summary>
        /// Deletes every settings row for formId, however many there are, so the next insert leaves
        /// at most one row per form.
        /// </summary>
        private void ClearAllDBSetting(Context ctx, string formId)
        {
            string sql = string.Format("DELETE FROM {0} WHERE FBillFormId = @FBillFormId", "T_CRE_CREDITBILLSET");
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FBillFormId", DbType.String, formId));
            DBUtils.Execute(ctx, sql, parameters);
        }

        /// <summary>
        /// Moves settings rows from the old form id to the new one. Nothing happens when either id
        /// is blank or when they are equal ignoring case; for example, ABC_01 and abc_01 count as
        /// the same id.
        /// </summary>
        private void UpdateDBSettingFormId(Context ctx, string formOldId, string formNewId)
        {
            if (string.IsNullOrWhiteSpace(formOldId))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(formNewId))
            {
                return;
            }
            if (StringUtils.EqualsIgnoreCase(formNewId, formOldId))
            {
                return;
            }

            string sql = string.Format("UPDATE {0} SET FBillFormId = @FNewFormId WHERE FBillFormId = @FOldFormId", "T_CRE_CREDITBILLSET");
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FNewFormId", DbType.String, formNewId));
            parameters.Add(new SqlParam("@FOldFormId", DbType.String, formOldId));
            DBUtils.Execute(ctx, sql, parameters);
        }

        /// <summary>
        /// Maps each operation code to its update-credit services, in list order. Operations
        /// without such a service are left out, and null or empty operations give an empty
        /// dictionary. Two operations with the same code make Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public Dictionary<string,List<UpdateCreditBusinessServiceMeta>> SearchUpdateServiceMeta(Form form)
        {
            Dictionary<string, List<UpdateCreditBusinessServiceMeta>> resultDictionary = new Dictionary<string, List<UpdateCreditBusinessServiceMeta>>();
            List<FormOperation> formOperations = form.FormOperations;
            if (formOperations == null || formOperations.Count==0) return resultDictionary;
            foreach (FormOperation formOperation in formOperations)
            {
                if (formOperation.AppBusinessService != null && formOperation.AppBusinessService.Count > 0)
                {
                    List<UpdateCreditBusinessServiceMeta> tempList = new List<UpdateCreditBusinessServiceMeta>();
                    foreach (FormBusinessService appbizService in formOperation.AppBusinessService)
                    {
                        if (appbizService is UpdateCreditBusinessServiceMeta)
                        {
                            tempList.Add(appbizService as UpdateCreditBusinessServiceMeta);
                        }
                    }

                    if (tempList.Count > 0)
                    {
                        resultDictionary.Add(formOperation.Operation, tempList);
                    }
                }
            }
            return resultDictionary;
        }

        /// <summary>
        /// Link-data version of the search above, with the same rules for empty input, omitted
        /// operations and duplicate codes.
        /// </summary>
        public Dictionary<string,List<UpdateCreditLinkDataServiceMeta>> SearchLinkServiceMeta(Form form)
        {
            Dictionary<string, List<UpdateCreditLinkDataServiceMeta>> resultDictionary = new Dictionary<string, List<UpdateCreditLinkDataServiceMeta>>();

            List<FormOperation> formOperations = form.FormOperations;
            if (formOperations == null || formOperations.Count == 0) return resultDictionary;
            foreach (FormOperation formOperation in formOperations)
            {
                if (formOperation.AppBusinessService != null && formOperation.AppBusinessService.Count > 0)
                {
                    List<UpdateCreditLinkDataServiceMeta> tempList = new List<UpdateCreditLinkDataServiceMeta>();
                    foreach (FormBusinessService appbizService in formOperation.AppBusinessService)
                    {
                        if (appbizService is UpdateCreditLinkDataServiceMeta)
                        {
                            tempList.Add(appbizService as UpdateCreditLinkDataServiceMeta);
                        }
                    }

                    if (tempList.Count > 0)
                    {
                        resultDictionary.Add(formOperation.Operation, tempList);
                    }
                }
            }
            return resultDictionary;
        }

        /// <summary>
        /// Returns a new list of the form's operations that pass OperationCanWithUpdateStock, which
        /// means all of them while operationList is empty.
        /// </summary>
        public List<FormOperation> GetOperationList(Form form)
        {
            return new List<FormOperation>(form.FormOperations.Where(p => OperationCanWithUpdateStock(p)));
        }

        /// <summary>
        /// Case-insensitive match against operationList. For example, with operationList holding
        /// Save, save passes and Audit fails.
        /// </summary>
        public bool OperationCanWithUpdateStock(FormOperation p)
        {
            foreach (var op in operationList)
            {
                if (StringUtils.EqualsIgnoreCase(p.Operation, op))
                {
                    return true;
                }
            }

            // An empty list admits every operation, while a non-empty list admits only the codes
            // it holds.
            if (operationList.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when there are no messages. Otherwise it cancels the save, adds one Error
        /// row per message and returns false.
        /// </summary>
        public bool CheckResultProcess(BeforeSaveMetadataArgs args, List<string> errMessageList)
        {
            if (errMessageList.Count == 0)
            {
                return true;
            }
            args.Cancel = true;
            // Existing results are kept and the new rows are appended, so errors from several
            // checks accumulate on the same object.
            if (args.CheckResultes == null)
            {
                args.CheckResultes = new PropertyCheckResult();
            }

            foreach (string msg in errMessageList)
            {
                PropertyCheckResultRow result = new PropertyCheckResultRow(PropertyCheckResultRow.CheckResultType.Error, msg);
                args.CheckResultes.Add(result);
            }
            return false;
        }
    }
}
