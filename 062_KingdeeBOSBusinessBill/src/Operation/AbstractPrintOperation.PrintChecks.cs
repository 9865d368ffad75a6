/*
 * Runs the print checks of the print operation base class: which bills, entry rows and templates a
 * print may use, and logging what was printed. Bill ids come from the list's selected rows or all
 * of its rows through GetSelectedAllowPKs or GetAllAllowPKs. These keep only ids that pass the
 * function-permission check, in list order. For non-preview operations, CheckBatchPrint2 raises
 * the before-print-validate plug-in event and sends any returned validate infos to the print
 * service. For preview and export operations, it reads each bill's type, status and number through
 * GetStatusBillTypeObjs and builds results locally. Template ids come from the SettingInfo
 * configuration, and their existence is checked against T_META_OBJECTTYPE one id at a time or in
 * batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 打印操作基类
    /// </summary>
    public abstract partial class AbstractPrintOperation : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 按单据编号查找单据类型、单据状态
        /// </summary>
        public DynamicObjectCollection GetStatusBillTypeObjs(
          string[] billIds,
          BillTypeField billTypeField,
          BillStatusField billStatusField,
          Field billNoField)
        {
            // The query targets the model's bill form. Without a primary key name there is nothing
            // to join the ids on, so the method returns null rather than an empty collection, and
            // callers must check for that.
            Form billBusinessInfoForm = this.View.Model.BillBusinessInfo.GetForm();
            // 主键字段名
            string pkFieldName = billBusinessInfoForm.PkFieldName;

            // 没有主键
            if (ObjectUtils.IsNullOrEmpty(pkFieldName))
            {
                return null;
            }

            // 查询单据内码、单据类型、单据状态信息
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
            queryParam.FormId = billBusinessInfoForm.Id;
            // The primary key is always selected so rows can be matched back to the requested ids.
            // The optional fields are added only when their field name is set, so a row may lack
            // any of them.
            queryParam.SelectItems.Add(new SelectorItemInfo(pkFieldName));

            // 单据类型属性不为空
            if (null != billTypeField && !ObjectUtils.IsNullOrEmpty(billTypeField.FieldName))
            {
                queryParam.SelectItems.Add(new SelectorItemInfo(billTypeField.Key));
            }

            // 单据状态属性不为空
            if (null != billStatusField && !ObjectUtils.IsNullOrEmpty(billStatusField.FieldName))
            {
                queryParam.SelectItems.Add(new SelectorItemInfo(billStatusField.Key));
            }

            // 单据编号属性不为空
            if (null != billNoField && !ObjectUtils.IsNullOrEmpty(billNoField.FieldName))
            {
                queryParam.SelectItems.Add(new SelectorItemInfo(billNoField.Key));
            }

            // The table-valued parameter type must match the key type: string keys go in a varchar
            // table with cardinality type 2, other keys in an int table with type 1. The same type
            // value is passed to GetSqlWithCardinality.
            SqlParam cardinalityParam;
            int cardinalityType = 1;
            if (billBusinessInfoForm.PkFieldType == EnumPkFieldType.STRING)
            {
                cardinalityParam = new SqlParam("@FID", KDDbType.udt_varchartable, billIds);
                cardinalityType = 2;
            }
            else
            {
                cardinalityParam = new SqlParam("@FID", KDDbType.udt_inttable, billIds);
                cardinalityType = 1;
            }

            string cardinalityTable =
                StringUtils.GetSqlWithCardinality(billIds.Length, "@FID", cardinalityType, true);
            // Inner-joining the id table on the primary key limits the result to the requested
            // bills; an id with no stored bill yields no row.
            queryParam.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                FieldName = "FID",
                JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                ScourceKey = billBusinessInfoForm.PkFieldName,
                TableName = cardinalityTable,
                TableNameAs = "TmpBillPk"
            });

            // The parameter must be added under @FID because the joined table text built above
            // refers to it by that name.
            queryParam.SqlParams.Add(cardinalityParam);

            // 查询参数集
            DynamicObjectCollection dyns = QueryServiceHelper.GetDynamicObjectCollection(this.View.Model.Context,
                queryParam);

            return dyns;
        }
        /// <summary>
        /// 检查单据是否允许打印
        /// </summary>
        public ValidationResult CheckSinglePrint(string billId, DynamicObject obj)
        {
            // Uses the view's own bill type and status fields; callers that already hold these
            // fields can call the four-argument overload directly.
            BillTypeField billTypeField = this.View.BillBusinessInfo.GetBillTypeField();
            BillStatusField biStatusField = this.View.BillBusinessInfo.GetBillStatusField();
            return CheckSinglePrint(billId, obj, billTypeField, biStatusField);
        }

        /// <summary>
        /// 检查单据是否允许打印
        /// </summary>
        public ValidationResult CheckSinglePrint(string billId,
            DynamicObject obj,
            BillTypeField billTypeField,
            BillStatusField billStatusField)
        {
            ValidationResult result = null;
            // A missing data object yields a result carrying only the bill id, without asking the
            // print service. An empty bill id, checked next, returns null instead, so callers can
            // see both outcomes.
            if (null == obj)
            {
                result = new ValidationResult();
                result.BillId = billId;
                return result;
            }

            // 单据内码为空
            if (string.IsNullOrEmpty(billId))
            {
                return result;
            }

            string billTypeId = string.Empty;
            string billTypeStatus = string.Empty;

            // Type and status start empty and stay empty when obj has no first value, a field is
            // null, or its value is null. ValidatePrintCount then receives them with the bill id
            // to check printing for this bill.
            if (null != obj && null != obj[0])
            {
                #region 单据类型
                // Rows read from a temporary table carry the bill type as a plain property named
                // by the field key, so that is read first; otherwise the id is read through the
                // field's reference id property.
                if (null != billTypeField)
                {
                    // 加入临时类型的判断,支持从临时表打印
                    if (obj.DynamicObjectType.Properties.ContainsKey(billTypeField.Key))
                    {
                        if (obj[billTypeField.Key] != null)
                        {
                            billTypeId = obj[billTypeField.Key].ToString();
                        }
                    }
                    else
                    {
                        object billType = billTypeField.RefIDDynamicProperty.GetValue(obj);
                        if (billType != null)
                        {
                            billTypeId = billType.ToString();
                        }
                    }
                }
                #endregion

                #region 单据状态
                // Status follows the same two routes: a plain property by key if present, else the
                // field's own value getter.
                if (null != billStatusField)
                {
                    if (obj.DynamicObjectType.Properties.ContainsKey(billStatusField.Key))
                    {
                        if (obj[billStatusField.Key] != null)
                        {
                            billTypeStatus = obj[billStatusField.Key].ToString();
                        }
                    }
                    else
                    {
                        object billStatus = billStatusField.GetFieldValue(obj);
                        if (billStatus != null)
                        {
                            billTypeStatus = billStatus.ToString();
                        }
                    }
                }
                #endregion
            }
            // 验证打印权限
            result = PrintServiceHelper.ValidatePrintCount(this.View.Context, this.View.BillBusinessInfo, billId, billTypeId, billTypeStatus);

            return result;
        }

        /// <summary>
        /// 检查单据是否允许打印
        /// </summary>
        public List<ValidationResult> CheckBatchPrint(string[] billIds)
        {
            // Only forwards to CheckBatchPrint2, so both return the same list.
            return CheckBatchPrint2(billIds);
        }

        /// <summary>
        /// 检查单据是否允许打印
        /// </summary>
        public List<ValidationResult> CheckBatchPrint2(string[] billIds)
        {
            List<ValidationResult> result = new List<ValidationResult>();
            // Preview and export operations (see IsPreviewOperate) build results locally with no
            // print-service check. Other operations let plug-ins supply the validate infos and
            // have the print service check them in batch.
            if (true != this.IsPreviewOperate())
            {
                DynamicFormViewPlugInProxy eventProxy = this.View.GetService<DynamicFormViewPlugInProxy>();

                // 抛出执行打印等操作前插件事件
                BeforePrintValidateEventArgs beforePrint = new BeforePrintValidateEventArgs(billIds);
                // Plug-ins fill ValidateInfos on the event args. When none are filled, the
                // returned list stays empty and no bill is reported.
                eventProxy.FireBeforePrintValidate(beforePrint);

                if (null != beforePrint.ValidateInfos && beforePrint.ValidateInfos.Count > 0)
                {
                    result = PrintServiceHelper.BatchValidatePrintControl(this.View.Context, this.View.BillBusinessInfo, beforePrint.ValidateInfos);
                }
            }
            else
            {
                BillTypeField billTypeField = this.View.BillBusinessInfo.GetBillTypeField();
                BillStatusField biStatusField = this.View.BillBusinessInfo.GetBillStatusField();
                Field billNoField = this.View.BillBusinessInfo.GetBillNoField();
                Form currentForm = this.View.Model.BillBusinessInfo.GetForm();
                string pkFieldName = currentForm.PkFieldName;

                // One query fetches type, status and number for all ids. It returns null when the
                // form has no primary key, and every id then gets a result with empty fields.
                var statusTypeObjs = this.GetStatusBillTypeObjs(billIds, billTypeField, biStatusField, billNoField);

                // One result is added per input id, in input order, including ids that match no
                // fetched row.
                foreach (string billId in billIds)
                {
                    DynamicObject currentObj = null;

                    // Rows are matched by comparing the primary key's string form with the id, so
                    // an int key 1001 matches the id "1001". This is a linear search over the
                    // fetched rows for each id.
                    if (statusTypeObjs != null)
                    {
                        // 取出要打印的数据
                        currentObj = statusTypeObjs.Where(p => p[pkFieldName].ToString().Equals(billId)).FirstOrDefault();
                    }

                    string billTypeId = string.Empty;
                    string docStatus = string.Empty;
                    string billNo = string.Empty;

                    if (currentObj != null)
                    {
                        if (billTypeField != null)
                        {
                            billTypeId = GetSimplePropertyValueFormObj(currentObj, billTypeField.Key);
                        }

                        // 单据状态
                        if (currentObj != null && biStatusField != null)
                        {
                            docStatus = GetSimplePropertyValueFormObj(currentObj, biStatusField.Key);
                        }

                        // 单据编号
                        if (currentObj != null && billNoField != null)
                        {
                            billNo = GetSimplePropertyValueFormObj(currentObj, billNoField.Key);
                        }
                    }

                    // Message is left null in this path. Type, status and number stay empty
                    // strings when the row or the field is missing.
                    result.Add(new ValidationResult
                    {
                        BillId = billId,
                        BillTypeId = billTypeId,
                        DocStatus = docStatus,
                        BillNo = billNo,
                        Message = null
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// 是否存在单据模板
        /// </summary>
        public bool IsNoteTemplateExist(string templateId)
        {
            // Returns true when the query yields a row for the id; an id with no row in
            // T_META_OBJECTTYPE gives false.
            bool result = false;
            StringBuilder sql = new StringBuilder();
            sql.Append("select 1 from T_META_OBJECTTYPE WHERE FID=@FID");
            SqlParam sqlParam = new SqlParam("@FID", KDDbType.AnsiString, templateId);

            using (IDataReader reader = DBServiceHelper.ExecuteReader(this.View.Context, sql.ToString(), new List<SqlParam>() { sqlParam }))
            {
                if (reader.Read())
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 校验模版是否存在，并返回存在结果键值队
        /// </summary>
        /// <param name="templateIds"></param>
        /// <returns></returns>
        private Dictionary<string, bool> GetNoteTemplateExistBatch(List<string> templateIds)
        {
            // A null or empty list returns null, not an empty map, so callers must check for null
            // before lookup.
            if (templateIds == null|| templateIds.Count == 0)
            {
                return null;
            }
            // Duplicates are removed first so each id gets one parameter and one map entry; for
            // example ["a","b","a"] becomes ["a","b"].
            templateIds = templateIds.Distinct().ToList();
            string selectSql;
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The SQL shape depends on the count. One id uses an equality with @FID, two to twenty
            // ids get numbered parameters in an IN list, and more than twenty are passed as one
            // varchar table parameter checked through EXISTS.
            if (templateIds.Count == 1)
            {
                selectSql = string.Format("SELECT FID FROM T_META_OBJECTTYPE WHERE FID = @FID ");
                sqlParams.Add(new SqlParam("@FID", KDDbType.AnsiString, templateIds[0]));
            }
            else if (templateIds.Count <= 20)
            {
                // For ["a","b"] this builds FID IN (@FID0,@FID1) with one AnsiString parameter per
                // id.
                List<string> paramNames = new List<string>();
                for (int i = 0; i < templateIds.Count; i++)
                {
                    string paramName = "@FID" + i;
                    paramNames.Add(paramName);
                    sqlParams.Add(new SqlParam(paramName, KDDbType.AnsiString, templateIds[i]));
                }
                selectSql = string.Format("SELECT FID FROM T_META_OBJECTTYPE WHERE FID IN ({0}) ",
                    string.Join(",", paramNames));
            }
            else
            {
                // The EXISTS clause compares b.FID with t.FID, so it relies on the table text from
                // GetSqlWithCardinality exposing that alias and column.
                var tempT = StringUtils.GetSqlWithCardinality(templateIds.Count, "@FID", 2, false);
                selectSql = string.Format("SELECT t.FID FROM T_META_OBJECTTYPE t WHERE EXISTS ( {0} WHERE b.FID = t.FID )",
                    tempT);
                sqlParams.Add(new SqlParam("@FID", KDDbType.udt_varchartable, templateIds.ToArray()));
            }


            var dynamicObjects = DBServiceHelper.ExecuteDynamicObject(this.View.Context, selectSql, null, null, CommandType.Text, sqlParams.ToArray());

            // Every distinct requested id starts as false, and only ids returned by the query are
            // set true, giving one entry per distinct id. For example, ["a","b"] with only "a"
            // stored gives {a: true, b: false}.
            Dictionary<string, bool> templateCheckMap = new Dictionary<string, bool>();
            foreach (var templateId in templateIds)
            {
                templateCheckMap[templateId] = false;
            }
            foreach (DynamicObject templateObj in dynamicObjects)
            {
                templateCheckMap[ObjectUtils.Object2String(templateObj["FID"])] = true;
            }

            return templateCheckMap;
        }

        /// <summary>
        /// 得到所有有查看按钮权限的单据内码
        /// </summary>
        protected List<string> GetAllAllowPKs()
        {
            // Keys are the first column of each returned row, and Distinct drops repeated keys so
            // each bill is checked once.
            DynamicObjectCollection queryResult = ListView.Model.GetPKData();
            // 查看数据规则失败的返回空列表
            if (queryResult == null)
                return new List<string>();
            string[] ids = queryResult.Select(p => p[0].ToString()).Distinct().ToArray();
            // When the operation sets no permission item, a fixed permission item id is used
            // instead. The same fallback appears in GetSelectedAllowPKs and GetSelectedEtyIds.
            string permItemId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FormOperation.PermissionItemId) ? "8dfa91ae26774d7ea46b29e29ecb3044" : this.FormOperation.PermissionItemId;
            List<PermissionAuthResult> permissionAuthes = this.View.Model.FuncPermissionAuth(ids, permItemId, this.FormOperation.OperationName, true);


            // getIndex gives the position of an id in ids, or -1 if absent, so sorting by it
            // restores list order. For example, ids ["7","3","9"] with passed results 9 and 7 sort
            // to ["7","9"].
            Func<string, int> getIndex = o =>
            {
                var result = -1;
                foreach (string item in ids)
                {
                    if (o.Equals(item))
                    {
                        result = Array.IndexOf(ids, item);
                        return result;
                    }
                }
                return result;
            };
            // Only passed results with a non-empty id are kept; failed ones are dropped here
            // without a message.
            IEnumerable<string> primaryKeys = permissionAuthes.Where(p => p.Passed && !ObjectUtils.IsNullOrEmpty(p.Id))
                .OrderBy(p => getIndex(p.Id))
                .Select(p => p.Id);
            return primaryKeys.ToList();
        }

        /// <summary>
        /// 得到所有有查看按钮权限的单据内码
        /// 打印时使用Hint的复选框选中的单据进行打印，支持跨页
        /// </summary>
        protected string[] GetSelectedAllowPKs()
        {
            // Selected keys are not deduplicated here, unlike in GetAllAllowPKs.
            string[] ids = this.ListView.SelectedRowsInfo.GetPrimaryKeyValues();
            string permItemId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FormOperation.PermissionItemId) ? "8dfa91ae26774d7ea46b29e29ecb3044" : this.FormOperation.PermissionItemId;

            List<PermissionAuthResult> permissionAuthes = this.View.Model.FuncPermissionAuth(ids, permItemId, this.FormOperation.OperationName, true);
            // Same ordering helper as in GetAllAllowPKs, so the result follows the order of the
            // selected keys.
            Func<string, int> getIndex = o =>
            {
                var result = -1;
                foreach (string item in ids)
                {
                    if (o.Equals(item))
                    {
                        result = Array.IndexOf(ids, item);
                        return result;
                    }
                }
                return result;
            };
            IEnumerable<string> primaryKeys = permissionAuthes.Where(p => p.Passed && !ObjectUtils.IsNullOrEmpty(p.Id))
                .OrderBy(p => getIndex(p.Id))
                .Select(p => p.Id);

            string[] selecktPks = primaryKeys.ToArray();
            // When nothing passes, the first failed result's message is shown and an empty array
            // is returned. If no result failed either, nothing is shown.
            if (null == selecktPks || selecktPks.Count() < 1)
            {
                var temp = permissionAuthes.Find(p => !p.Passed);
                if (null != temp)
                {
                    View.ShowErrMessage(temp.Message);
                }
            }

            return selecktPks;
        }

        /// <summary>
        /// 获取允许打印的分录内码集合
        /// </summary>
        protected List<string> GetSelectedEtyIds(string billID)
        {
            List<string> lstEtyPKs = null;
            string permItemId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.FormOperation.PermissionItemId) ? "8dfa91ae26774d7ea46b29e29ecb3044" : this.FormOperation.PermissionItemId;
            // Split() with no separators splits on whitespace, so a single id becomes a
            // one-element array for the permission check.
            List<PermissionAuthResult> permissionAuthes = this.View.Model.FuncPermissionAuth(billID.Split(), permItemId, this.FormOperation.OperationName, true);

            var primaryKeys = permissionAuthes.Where(p => p.Passed && !ObjectUtils.IsNullOrEmpty(p.Id))
                .Select(p => p.Id).ToArray();
            // If the bill fails the permission check the method returns null, not an empty list,
            // and SetSelectEntry stores that null as the selected entry ids.
            if (primaryKeys.Count() > 0)
            {
                lstEtyPKs = new List<string>();
                // Collects entry keys of the selected rows that belong to this bill, keeping each
                // key once in first-seen order.
                var arraySelectedRow = base.ListView.SelectedRowsInfo.Where(p => p.PrimaryKeyValue.Equals(billID)).ToArray();
                foreach (var row in arraySelectedRow)
                {
                    if (!lstEtyPKs.Contains(row.EntryPrimaryKeyValue))
                    {
                        lstEtyPKs.Add(row.EntryPrimaryKeyValue);
                    }
                }
            }

            return lstEtyPKs;
        }

        /// <summary>
        /// 从配置获取模板内码
        /// </summary>
        private string GetTemplateIdFromSetting(string billTypeId, bool existBilType)
        {
            string templateId = string.Empty;
            // Without settings an empty string is returned, the same value as when no setting
            // matches.
            if (null == this.SettingInfo)
            {
                return templateId;
            }
            // 单据类型有没有配置问题
            if (!string.IsNullOrWhiteSpace(billTypeId))
            {
                // First pass: the first setting whose Key entry equals the bill type wins, and its
                // Value entry is returned (an empty string if that entry is null).
                for (int i = 0; i < this.SettingInfo.Count; ++i)
                {
                    var settingItem = SettingInfo[i] as Dictionary<string, object>;
                    if (settingItem[Key] != null && settingItem[Key].Equals(billTypeId))
                    {
                        templateId = settingItem[Value] == null ? string.Empty : settingItem[Value].ToString();
                        return templateId;
                    }
                }
            }
            //存在单据类型但单据类型为空时走不需要提供单据类型的配置逻辑，一般发生在树表类型的单据未得到单据类型时情况下
            if (!existBilType || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeId))
            {
                // 没有单据类型或单据类型没有配置，就不需要提供单据类型，value有值，Key为空或null，即为设定的系统默认模板
                for (int i = 0; i < this.SettingInfo.Count; ++i)
                {
                    // The second pass runs when the form has no bill type or the type is blank. It
                    // returns the first setting whose Value is non-blank and not Empty and whose
                    // Key is null or blank. A typed bill with no matching setting gets an empty
                    // string.
                    var settingItem = SettingInfo[i] as Dictionary<string, object>;
                    if (settingItem.ContainsKey(Value) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(settingItem[Value]) && !settingItem[Value].Equals(Empty))
                    {
                        if (null == settingItem[Key] || string.IsNullOrWhiteSpace(settingItem[Key].ToString()))
                        {
                            templateId = settingItem[Value] == null ? string.Empty : settingItem[Value].ToString();
                            return templateId;
                        }
                    }
                }
            }

            return templateId;
        }

        /// <summary>
        /// 从配置获取单据类型推荐的模板关系
        /// </summary>
        private Dictionary<string, BillTypeSetting> GetBillTypeSetting()
        {
            // Maps each bill type id to its configured note print, report and optional Excel
            // template ids.
            Dictionary<string, BillTypeSetting> result = new Dictionary<string, BillTypeSetting>();
            if (null == this.SettingInfo)
            {
                return result;
            }

            string strKey = "key";

            foreach (object settingItem in this.SettingInfo)
            {
                Dictionary<string, object> settingDic = settingItem as Dictionary<string, object>;
                // Skips entries whose key is one of the reserved option names, entries without a
                // key, and entries missing value or rptvalue.
                if (null != settingDic && settingDic.ContainsKey(strKey) &&
                    (!"printtype".Equals(settingDic[strKey]) &&
                    !"isnotshowdefault".Equals(settingDic[strKey]) &&
                    !"advantageSetting".Equals(settingDic[strKey] ) && 
                    !"notePrintParameterSetting".Equals(settingDic[strKey] )) &&
                    settingDic.ContainsKey("value") && settingDic.ContainsKey("rptvalue"))
                {
                    BillTypeSetting setting = new BillTypeSetting();
                    setting.BillTypeId = ObjectUtils.Object2String(settingDic["key"]);

                    // When several settings share a bill type id, the first one is kept and later
                    // ones are ignored.
                    if (!result.ContainsKey(setting.BillTypeId))
                    {
                        setting.NotePrintTemplateId = ObjectUtils.Object2String(settingDic["value"]);
                        setting.WNReportTemplateId = ObjectUtils.Object2String(settingDic["rptvalue"]);
                        // excelvalue is optional, so ExcelPrintTemplateId keeps its default when
                        // the entry is absent.
                        if (settingDic.ContainsKey("excelvalue"))
                        {
                            setting.ExcelPrintTemplateId = ObjectUtils.Object2String(settingDic["excelvalue"]);
                        }
                        result[setting.BillTypeId] = setting;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes one operation log entry per distinct LogValue across all jobs' items, and only
        /// when the operation has logging enabled.
        /// </summary>
        public void WritePrintLog(List<PrintJob> jobs)
        {
            if (!this.FormOperation.WriteOperateLog)
            {
                return;
            }
            string key = string.Empty, value = string.Empty;
            int billType = this.View.BillBusinessInfo.GetForm().ElementType;
            // Element type 100 uses the bill-number wording and 400 the coded base-data wording.
            // Any other type leaves both parts empty, so the description is just the quoted value.
            switch (billType)
            {
                case 100:
                    key = ResManager.LoadKDString("单据编号为", "002012030030593", SubSystemType.BOS);
                    value = ResManager.LoadKDString("的单据执行打印", "002012030031238", SubSystemType.BOS);
                    break;
                case 400:
                    key = ResManager.LoadKDString("编码为", "002012030030895", SubSystemType.BOS);
                    value = ResManager.LoadKDString("的基础资料执行打印", "002012030030896", SubSystemType.BOS);
                    break;
                default:
                    break;
            }
            List<LogObject> objects = new List<LogObject>();
            List<string> tmpList = new List<string>();
            foreach (PrintJob job in jobs)
            {
                foreach (PrintJobItem item in job.PrintJobItems)
                {
                    LogObject logObject = new LogObject();
                    logObject.Environment = OperatingEnvironment.Client;
                    logObject.OperateName = this.FormOperation.OperationName;
                    logObject.ObjectTypeId = this.View.BillBusinessInfo.GetForm().Id;
                    logObject.SubSystemId = this.View.BillBusinessInfo.GetForm().SubsysId;
                    string tmpValue = item.LogValue;
                    logObject.Description = key + "\"" + tmpValue + "\"" + value;
                    // Entries are deduplicated by LogValue alone: a value printed in two jobs, or
                    // twice in one job, is logged once.
                    if (!tmpList.Contains(tmpValue))
                    {
                        tmpList.Add(tmpValue);
                        objects.Add(logObject);
                    }
                }
            }
            // All entries go in one batch call, which is skipped when there is nothing to log.
            if (objects.Count > 0)
            {
                this.BatchWriteLog(objects);
            }
        }

        /// <summary>
        /// Lists the preview and export operation types. Any other subclass goes through the
        /// plug-in and print-service path in CheckBatchPrint2.
        /// </summary>
        private bool IsPreviewOperate() 
        {
            if (this is PrintPreview ||
                this is PatchSelectedPrintPreview ||
                this is PatchAllPrintPreview ||
                this is PrintMergeAllPreview ||
                this is PrintMergeSelectedPreview||
                this is BatchMergeSelectedEtyPreview||
                this is BatchSelectedEntityPreview||
                this is BatchSelectedSubEntityPreview||
                this is PrintExport)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the property's string form, or an empty string when the object is null, lacks
        /// the property, or holds null. This suits query rows whose optional columns may be
        /// missing.
        /// </summary>
        private string GetSimplePropertyValueFormObj(DynamicObject currentObj, string propertyName)
        {
            string result = string.Empty;
            if (null != currentObj && currentObj.DynamicObjectType.Properties.ContainsKey(propertyName)
                && null != currentObj[propertyName])
            {
                result = currentObj[propertyName].ToString();
            }
            return result;
        }

        /// <summary>
        /// 打印分录增加逻辑
        /// </summary>
        /// <param name="printJobItem"></param>
        protected virtual void SetSelectEntry(PrintJobItem printJobItem)
        {
            // A blank bill id leaves SelectedEtyIds untouched; since the method is virtual,
            // subclasses can choose entries differently.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(printJobItem.BillId))
                return;
            printJobItem.SelectedEtyIds = this.GetSelectedEtyIds(printJobItem.BillId);
        }
    }
}
