/*
 * Re-links each lot-tracked row of saved business bills to its lot master record by lot number,
 * then writes the rows' values into the lot master table and its per-bill trace table. ParseConfig
 * turns the configured field mapping into an ordered list of LotFieldParameter entries and gathers
 * the bill columns whose changes matter. DoUpdateAction then collects the bill headers and
 * lot-entity rows and calls RefreshLotByNumber to set each row's lot by its number.
 * UpdateLotMaster builds in-memory detail and trace tables row by row, bulk-loads them into
 * session temp tables and runs generated MERGE, UPDATE and DELETE batches in a fixed order. State
 * such as _fieldMatch, _lotField, _lotIds and the field-value reader is shared across these steps,
 * so ParseConfig must succeed before DoUpdateAction does any work.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Drivers;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.Metadata.Database;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity.General;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 批号主档数据更新程序
    /// </summary>
    internal class LotMasterUpdator
    {
        /// <summary>
        /// 非必录字段
        /// </summary>
        private const string nonMustField = "FSUPPLYID,FSUPPLYLOT,FPRODUCEDEPTID,FCUSTID";

        #region 内部字段区域
        //业务单据formid
        private string _bizBillFormId = "";
        /// <summary>
        /// Taken from the configuration's OrderFormId; it is written into FORDERTYPE of detail and
        /// trace rows only when that row's order number is not blank, otherwise FORDERTYPE is "".
        /// </summary>
        private string _orderType = "";
        /// <summary>
        /// Stock direction given to rows that pass _stockDirectFilter; GetEntryDirect turns "1"
        /// into "2" and anything else into "1" for rows that fail the filter.
        /// </summary>
        private string _stockDirect = "1";

        /// <summary>
        /// 批号字段字段配置列表
        /// </summary>
        private List<LotFieldParameter> _fieldMatch;

        /// <summary>
        /// 非必录的配置字段名称，当设置没有的配置服务key时，在单据回写时会查询该字段值
        /// </summary>
        private List<string> _notMustConfigFieldNames;
        /// <summary>
        /// Set to true only at the end of ParseConfig, after the use-org, material and lot fields
        /// were all mapped; DoUpdateAction returns null at once while it is false.
        /// </summary>
        private bool _haveConfig;
        /// <summary>
        /// Physical column names (FieldName) of the mapped fields plus the fields named in the
        /// filters; checkDirtyData compares saved columns against these, ignoring case, to decide
        /// whether a row changed.
        /// </summary>
        private List<string> _fieldNames;
        /// <summary>
        /// Maps a configuration key such as "FSupplyId" to a bill field key; entries with blank
        /// keys are dropped and a repeated key keeps the last value read.
        /// </summary>
        private Dictionary<string, string> _fieldList;

        /// <summary>
        /// Extended rows of the lot field's entity across every bill passed to DoUpdateAction;
        /// RefreshLotByNumber walks them.
        /// </summary>
        private ExtendedDataEntity[] _entitys;
        /// <summary>
        /// Distinct header objects of the bills being saved; several extended rows can share one
        /// header, hence the Distinct in DoUpdateAction.
        /// </summary>
        private DynamicObject[] _bizBills;
        /// <summary>
        /// Header "Id" values in the same order as _bizBills; used to scope trace deletes and to
        /// gather the lot ids these bills already reference.
        /// </summary>
        private long[] _bizBillIds;
        /// <summary>
        /// Filter from the configuration; in GetLotDetailUpdateSqls a row that fails it is not
        /// treated as a stock row and any trace it had is queued for deletion.
        /// </summary>
        private string _filterExpresstion;
        //批号字段
        private LotField _lotField;

        //需回写的批号ID
        private List<long> _lotIds;

        //库存业务类型，实时业务更新库存
        private bool _isStockBill = true;
        /// <summary>
        /// Expression that picks the rows keeping the configured direction; an empty value lets
        /// ValidateExpression return true, so every row keeps _stockDirect.
        /// </summary>
        private string _stockDirectFilter = "";
        //表达式参数缓存
        private Dictionary<string, VerifyExpressionParameter> _expressParas = new Dictionary<string, VerifyExpressionParameter>();

        //动态RowModel缓存
        private Dictionary<string, DynamicRowModel> _dyRowModels = new Dictionary<string, DynamicRowModel>();

        //临时表名称
        private string _updateLotIdsTableName = "";

        //字段赋值取值函数
        private EntityFieldValueReader _entityValueReader;
        //所有字段取值指定表达式对应方法列表
        private Dictionary<string, Func<Field, DynamicObject, object>> _fieldFuncs;

        //公式解析方法缓存
        private static ConcurrentDictionary<string, FunctionManage> _funcManageCache = new ConcurrentDictionary<string, FunctionManage>();

        #endregion

        /// <summary>
        /// Pairs one lot master column with one bill field, together with the database type used to
        /// shape its value, the property to read when the value is an object, and whether the
        /// column lives only on the trace table (IsEntryField) rather than on the lot master.
        /// </summary>
        private class LotFieldParameter
        {
            private Field _field;
            private string _masterFieldName = "";
            /// <summary>
            /// 批号主档字段
            /// </summary>
            public string LotMasterFieldName
            {
                get
                {
                    return _masterFieldName;
                }
                set
                {
                    _masterFieldName = value;
                }
            }

            /// <summary>
            /// 服务中批号属性名称
            /// </summary>
            public string ConfigServiceKey { get; set; }

            /// <summary>
            /// 业务单据批号字段
            /// </summary>
            public Field BillField
            {
                get { return _field; }
                // Setting an org, base data, flex group or assistant field makes GetValue read the
                // referenced object's "Id"; other field types keep whatever ValuePropertyName was.
                // ParseConfig overrides the material entry afterwards, so the object initializer
                // must set BillField before that override.
                set
                {
                    _field = value;
                    if (_field is OrgField || _field is BaseDataField || _field is RelatedFlexGroupField
                        || _field is AssistantField)
                    {
                        this.ValuePropertyName = "Id";
                    }
                }
            }

            /// <summary>
            /// Property read from a DynamicObject value in GetValue; it stays null unless BillField
            /// or ParseConfig sets it.
            /// </summary>
            public string ValuePropertyName { get; set; }

            /// <summary>
            /// Chooses the branch in GetValue (numeric, date or string handling) and the type of
            /// the parameter BuildSqlParam creates.
            /// </summary>
            public DbType DBType { get; set; }

            /// <summary>
            /// sql语句参数命名
            /// </summary>
            public string SQLParamName
            {
                // Always uses the "@" prefix whatever the database, e.g. LotMasterFieldName
                // "FSUPPLYID" gives "@FSUPPLYID"; GetParamNameByDbType is the database-aware form.
                get { return "@" + LotMasterFieldName; }
            }

            public string GetParamNameByDbType(Kingdee.BOS.DatabaseType dataBaseType)
            {
                if (dataBaseType == Kingdee.BOS.DatabaseType.MS_SQL_Server)
                {
                    return "@" + LotMasterFieldName;
                }
                else
                {
                    return ":" + LotMasterFieldName;
                }
            }

            /// <summary>
            /// 是否是分录字段
            /// </summary>
            public bool IsEntryField { get; set; }

            /// <summary>
            /// Leaves ConfigServiceKey null and the master column name empty, so FieldCanNotUpdate
            /// treats an instance built this way as not updatable.
            /// </summary>
            public LotFieldParameter()
            {
            }

            /// <summary>
            /// 公共构造函数
            /// </summary>
            /// <param name="configServiceKey">服务属性名称</param>
            public LotFieldParameter(string configServiceKey, DbType dbType)
            {
                // The key is kept as given for name checks, while the master column name is its
                // upper-cased form, e.g. "FSupplyId" becomes "FSUPPLYID", which must match a
                // column of the detail table and is what isMustHeadField searches for; a null key
                // makes ToUpper throw.
                this.ConfigServiceKey = configServiceKey;
                this.DBType = dbType;
                this._masterFieldName = configServiceKey.ToUpper();
            }

            /// <summary>
            /// 获取相应的SQL语句参数
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public SqlParam BuildSqlParam(Object value)
            {
                // Uses SQLParamName, so the parameter name always carries the "@" prefix.
                return new SqlParam(SQLParamName, DBType, value);
            }

            /// <summary>
            /// Runs GetValue, then returns null for a null result and a string otherwise; for
            /// Int16, Int32, Int64 and Decimal types a value equal to zero also becomes null, e.g.
            /// an unset supplier (GetValue gives 0) yields null while id 42 yields "42".
            /// </summary>
            public object GetNullAbleValue(int sqltype, Object value)
            {
                var result = GetValue(sqltype, value);
                if (result == null)
                {
                    return null;
                }
                string reValue = result.ToString();

                // 基本类型的默认值
                if (DBType == DbType.Int16 ||
                    DBType == DbType.Int32 ||
                    DBType == DbType.Int64 ||
                    DBType == DbType.Decimal)
                {
                    if (decimal.Parse(reValue) == 0)
                    {
                        return null;
                    }
                    else
                    {
                        return reValue;
                    }
                }
                return reValue;
            }

            /// <summary>
            /// 获取字段值及过滤后的值
            /// </summary>
            /// <param name="sqltype">0:sql 1:oracle 2：mysql 3:pgsql</param>
            /// <param name="value">取到的值</param>
            /// <returns></returns>
            public object GetValue(int sqltype, Object value)
            {
                // Reduces an object value to its ValuePropertyName property before the type
                // switch, so a material object becomes its master id and an org object becomes its
                // Id.
                object result = null;
                if (value != null && value is DynamicObject)
                {
                    value = (value as DynamicObject)[ValuePropertyName];
                }
                switch (DBType)
                {
                    case DbType.Decimal:
                    case DbType.Int32:
                    case DbType.Int64:
                        // Null or blank numeric input becomes 0, so numeric detail columns receive
                        // 0 rather than DBNull; the lot master merge treats 0 as empty for
                        // optional base data columns.
                        if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
                        {
                            result = value;
                        }
                        else
                        {
                            result = 0;
                        }
                        break;
                    case DbType.Date:
                        // Dates keep their value; null becomes DBNull.Value so the DataRow cell is
                        // a database null rather than a missing date.
                        if (value != null)
                        {
                            return (DateTime)value;
                        }
                        return DBNull.Value;
                    case DbType.String:
                    default:
                        // Non-blank values are stored as their string form; anything else falls
                        // through to the sqltype-specific empty value below.
                        if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
                        {
                            result = value.ToString();
                        }
                        else
                        {
                            // UpdateLotMaster passes 3 on SQL Server and 2 elsewhere, so a blank
                            // text becomes "" on SQL Server and a single space on other databases;
                            // the lot master merge treats NULL, '' and ' ' alike as empty text.
                            switch (sqltype)
                            {
                                case 0:
                                case 1:
                                case 3:
                                    result = "";
                                    break;
                                case 2:
                                    result = " ";
                                    break;
                                default:
                                    result = "";
                                    break;
                            }
                        }
                        break;
                }
                return result;
            }

            /// <summary>
            /// 获取当前层的字段值，如果为主表字段可以直接取值
            /// </summary>
            /// <param name="dynamicObject"></param>
            /// <param name="curEntity"></param>
            /// <param name="fieldReader"></param>
            /// <param name="fieldFuncs"></param>
            /// <returns></returns>
            public object GetValueFromEntiry(DynamicObject dynamicObject, bool isExParToLot, Entity curEntity, EntityFieldValueReader fieldReader, Dictionary<string, Func<Field, DynamicObject, object>> fieldFuncs)
            {
                // Reads this field's value for one entity row through the reader function
                // registered under the field key, the separator and the entity's level; the key
                // exists only because GetRelateFieldKeys registers every mapped field, and a
                // missing key would make the dictionary indexer throw.
                object result = null;
                // The lot field itself always returns null because the row's lot id is taken from
                // the lot reference property instead; produce and expiry dates return null when
                // the row's material does not manage expiry as part of the lot, so the detail row
                // carries null dates for it.
                if (((StringUtils.EqualsIgnoreCase(this.ConfigServiceKey, "FProduceDate") || StringUtils.EqualsIgnoreCase(this.ConfigServiceKey, "FExpiryDate")) && isExParToLot == false)
                    || this._field is LotField)
                {
                    //直接返回null，赋值时写入批号主档
                    return result;
                }
                else
                {
                    string key = string.Format("{0}{1}{2}", _field.Key, EntityFieldValueReader.FUNCSEPSTRING, fieldReader.EntityLevels[curEntity.Key].ToString());
                    result = fieldFuncs[key](_field, dynamicObject);
                }
                return result;
            }
        }

        /// <summary>
        /// Must be set before ParseConfig, since every service call, temp table and SQL batch uses
        /// it.
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// Metadata of the bill being saved; field lookups, form id and save data sets all come
        /// from it, so it must be set before ParseConfig.
        /// </summary>
        public BusinessInfo BillInfo { get; set; }

        /// <summary>
        /// Null until ParseConfig reaches the lot step, and null also when the mapped lot field is
        /// not a LotField.
        /// </summary>
        public LotField LotField
        {
            get
            {
                return this._lotField;
            }
        }

        /// <summary>
        /// 解释相关字段的配置
        /// </summary>
        public bool ParseConfig(List<FormBusinessService> businessServices, UpdateLotMasterBusinessServiceMeta updateConfig)
        {
            //判断是否是实时单据
            string billFormId = this.BillInfo.GetForm().Id;
            // Decides whether the form updates stock in real time; the two opening-balance forms
            // are forced to count as stock bills whatever the service says.
            this._isStockBill = CommonService.IsStockBill(this.Context, billFormId);
            if (billFormId == "STK_InitInStock" || billFormId == "SAL_INITOUTSTOCK")
            {
                _isStockBill = true;
            }
            // Resets the result state so a repeated call does not reuse the mapping built by an
            // earlier call.
            this._haveConfig = false;
            this._fieldMatch = null;
            this._notMustConfigFieldNames = new List<string>();
            // With no mapping entries the method returns false and leaves _fieldMatch null, so
            // DoUpdateAction will do nothing.
            if (updateConfig == null || updateConfig.FieldList == null || updateConfig.FieldList.Count < 1)
            {
                //未进行更新批号主档的配置，直接返回
                return _haveConfig;
            }

            _orderType = updateConfig.OrderFormId;
            _filterExpresstion = updateConfig.Filter;

            _fieldList = new Dictionary<string, string>();
            if (updateConfig.FieldList != null)
            {
                // Copies the key/value pairs into a dictionary so BuildFieldPatameter can look up
                // each configuration key once.
                foreach (KeyValue fieldpara in updateConfig.FieldList)
                {
                    if (!string.IsNullOrWhiteSpace(fieldpara.Key))
                    {
                        _fieldList[fieldpara.Key] = fieldpara.Value;
                    }
                }
            }
            //批号匹配配置
            this._fieldMatch = new List<LotFieldParameter>();

            //使用组织id
            LotFieldParameter parameter = BuildFieldPatameter("FUseOrgId", System.Data.DbType.Int64, 0);
            // Use org, material and lot are required; if any of them is unmapped or missing from
            // the bill the method returns false with a partly filled _fieldMatch. They are added
            // first, in this order, and GetLotDetailUpdateSqls later finds the org and material
            // entries by name.
            if (parameter == null)
            {
                //未设置使用组织字段,返回
                return this._haveConfig;
            }
            this._fieldMatch.Add(parameter);

            //物料ID
            parameter = BuildFieldPatameter("FMaterialId", System.Data.DbType.Int64, 0);
            if (parameter == null)
            {
                //未设置物料ID字段,返回
                return this._haveConfig;
            }
            // The material is read through its master id rather than its own Id, which matches how
            // RefreshLotByNumber builds its lookup key from MASTER_ID.
            parameter.ValuePropertyName = FormConst.MASTER_ID;
            this._fieldMatch.Add(parameter);

            //物料属性
            _notMustConfigFieldNames.Add("FAuxPropertyId");
            // Each optional key is recorded in _notMustConfigFieldNames even when it is not
            // mapped, so FullNoSelFields can still name its column in the trace merge SELECT and
            // the INSERT values stay complete.
            parameter = BuildFieldPatameter("FAuxPropertyId", System.Data.DbType.Int64, 0);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            //批号字段
            parameter = BuildFieldPatameter("FLotId", System.Data.DbType.Int64, 0);
            if (parameter == null)
            {
                //未设置批号字段,返回
                return this._haveConfig;
            }
            this._fieldMatch.Add(parameter);
            // Kept separately because RefreshLotByNumber, SetLotFieldValue and the trace SQL all
            // work on the lot field's entity, reference id and text properties.
            _lotField = parameter.BillField as LotField;

            //生产日期
            _notMustConfigFieldNames.Add("FProduceDate");
            parameter = BuildFieldPatameter("FProduceDate", System.Data.DbType.Date, null);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            //有效期至
            _notMustConfigFieldNames.Add("FExpiryDate");
            parameter = BuildFieldPatameter("FExpiryDate", System.Data.DbType.Date, null);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }


            //供应商ID
            _notMustConfigFieldNames.Add("FSupplyId");
            parameter = BuildFieldPatameter("FSupplyId", System.Data.DbType.Int64, 0);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            //供应商批号
            _notMustConfigFieldNames.Add("FSupplyLot");
            parameter = BuildFieldPatameter("FSupplyLot", System.Data.DbType.String, "");
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            //业务生产部门ID
            _notMustConfigFieldNames.Add("FProduceDeptId");
            parameter = BuildFieldPatameter("FProduceDeptId", System.Data.DbType.Int64, 0);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            //业务客户ID
            _notMustConfigFieldNames.Add("FCustId");
            parameter = BuildFieldPatameter("FCustId", System.Data.DbType.Int64, 0);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            //单据编号
            _notMustConfigFieldNames.Add("FBillNo");
            // Entries built with entryField true describe trace-only values (bill number, date,
            // units, quantities, order data); GetLotDetailUpdateSqls writes them in the trace
            // merge and never into the lot master.
            parameter = BuildFieldPatameter("FBillNo", System.Data.DbType.String, "", true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            //单据日期
            _notMustConfigFieldNames.Add("FBillDate");
            parameter = BuildFieldPatameter("FBillDate", System.Data.DbType.Date, null, true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            //暂存日期
            _notMustConfigFieldNames.Add("FInStockDateTmp");
            parameter = BuildFieldPatameter("FInStockDateTmp", System.Data.DbType.Date, null, true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            ///单位
            _notMustConfigFieldNames.Add("FUnitId");
            parameter = BuildFieldPatameter("FUnitId", System.Data.DbType.Int64, 0, true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            ///数量
            _notMustConfigFieldNames.Add("FQty");
            parameter = BuildFieldPatameter("FQty", System.Data.DbType.Decimal, 0, true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            ///基本单位
            _notMustConfigFieldNames.Add("FBaseUnitId");
            parameter = BuildFieldPatameter("FBaseUnitId", System.Data.DbType.Int64, 0, true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            ///基本数量
            _notMustConfigFieldNames.Add("FBaseQty");
            parameter = BuildFieldPatameter("FBaseQty", System.Data.DbType.Decimal, 0, true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            ///辅助单位
            _notMustConfigFieldNames.Add("FSecUnitId");
            parameter = BuildFieldPatameter("FSecUnitId", System.Data.DbType.Int64, 0, true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            ///辅助数量
            _notMustConfigFieldNames.Add("FSecQty");
            parameter = BuildFieldPatameter("FSecQty", System.Data.DbType.Decimal, 0, true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            ///业务订单
            _notMustConfigFieldNames.Add("FOrderNo");
            parameter = BuildFieldPatameter("FOrderNo", System.Data.DbType.String, "", true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            ///业务订单行号
            _notMustConfigFieldNames.Add("FOrderSeq");
            parameter = BuildFieldPatameter("FOrderSeq", System.Data.DbType.String, "", true);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }

            ///业务入库日期
            _notMustConfigFieldNames.Add("FInStockDate");
            // FInStockDate is built with entryField false, so it is a lot master column; since it
            // is not listed in nonMustField, the master merge assigns it directly.
            parameter = BuildFieldPatameter("FInStockDate", System.Data.DbType.Date, "", false);
            if (parameter != null)
            {
                this._fieldMatch.Add(parameter);
            }


            // An empty configured direction falls back to "1".
            this._stockDirect = string.IsNullOrEmpty(updateConfig.StockDirect) ? "1" : updateConfig.StockDirect;
            this._stockDirectFilter = updateConfig.DirectFilter;

            //构建批号主档更新程序
            buildFieldName(businessServices);

            // Reached only when the three required fields were found and buildFieldName has
            // finished.
            this._haveConfig = true;

            return this._haveConfig;
        }

        /// <summary>
        /// Fills _fieldNames with the column name of each mapped field and then adds any column
        /// named in the configured filters, the direction filter and every stock-update service's
        /// precondition and filter; these names decide in GetEntityRealSaveSet and checkDirtyData
        /// whether a saved row counts as changed.
        /// </summary>
        private void buildFieldName(List<FormBusinessService> businessServices)
        {
            this._fieldNames = new List<string>();
            foreach (LotFieldParameter parameter in _fieldMatch)
            {
                _fieldNames.Add(parameter.BillField.FieldName);
            }

            List<string> filters = new List<string>();
            // 首先添加过滤条件
            if (!string.IsNullOrEmpty(_filterExpresstion))
            {
                filters.Add(_filterExpresstion);
            }
            if (!string.IsNullOrEmpty(_stockDirectFilter))
            {
                filters.Add(_stockDirectFilter);
            }

            // 再添加更新库存设置的过滤条件
            foreach (FormBusinessService service in businessServices)
            {
                if (service.ActionId == (long)OperationServiceType.UpdateStock)
                {
                    if (!string.IsNullOrEmpty(service.PreCondition))
                    {
                        filters.Add(service.PreCondition);
                    }
                    // Only services whose action is the stock update are read here; both their
                    // precondition and their own filter can name fields.
                    UpdateStockBusinessServiceMeta updateStock = service as UpdateStockBusinessServiceMeta;
                    if (!string.IsNullOrEmpty(updateStock.Filter))
                    {
                        filters.Add(updateStock.Filter);
                    }
                }
            }

            // 最后分析过滤条件里引用的字段
            string filterString = string.Join(" AND ", filters.ToArray());
            if (!string.IsNullOrWhiteSpace(filterString))
            {
                List<string> referenceFields = new List<string>();
                string fieldName = string.Empty;
                IFunctionService service = ServiceHelper.GetService<IFunctionService>();
                service.GetReferenceFields(this.Context, this.BillInfo, filterString, ref referenceFields);
                if (referenceFields == null || referenceFields.Count < 1)
                {
                    return;
                }
                foreach (var fieldKey in referenceFields)
                {
                    // Each referenced key is resolved to its physical column name, and a name
                    // already in the list is not added twice.
                    fieldName = this.BillInfo.GetField(fieldKey).FieldName;
                    if (!string.IsNullOrWhiteSpace(fieldKey) && !_fieldNames.Contains(fieldName))
                    {
                        _fieldNames.Add(fieldName);
                    }
                }
            }
        }

        #region 改进代码

        /// <summary>
        /// 执行批号主档更新操作
        /// </summary>
        public OperateResult DoUpdateAction(ExtendedDataEntity[] extDataEntitys)
        {
            // Returns null when there is no usable configuration or nothing to save, and otherwise
            // passes on UpdateLotMaster's result, which is null on success and a failed
            // OperateResult on error.
            if (!this._haveConfig)
            {
                return null;
            }
            if (extDataEntitys == null || extDataEntitys.Length < 1)
            {
                return null;
            }
            //获取单据头数据列表，单据可能含有多个头
            this._bizBills = extDataEntitys.Select(p => p.DataEntity).Distinct().ToArray();
            // 初始化字段取值器
            this._entityValueReader = new EntityFieldValueReader();
            // The reader needs BillInfo and Context before Initilize, and it must be initialised
            // before GetReadValueFuncs and EntityLevels are used.
            this._entityValueReader.BillInfo = this.BillInfo;
            this._entityValueReader.Context = this.Context;
            this._entityValueReader.Initilize();
            // Builds one value-reading function per related field key at the lot entity's level;
            // GetValueFromEntiry and GetRelateFieldData both index this dictionary.
            this._fieldFuncs = this._entityValueReader.GetReadValueFuncs(this.GetRelateFieldKeys(), this.LotField.Entity);
            this._bizBillFormId = this.BillInfo.GetForm().Id;
            this._bizBillIds = _bizBills.Select(p => Convert.ToInt64(p["Id"])).ToArray();

            // Splits the headers into extended rows and keeps only those of the lot field's
            // entity, which is the level every later lookup reads from.
            ExtendedDataEntitySet dynamicObjects = new ExtendedDataEntitySet();
            dynamicObjects.Parse(_bizBills, this.BillInfo);
            this._entitys = dynamicObjects.FindByEntityKey(LotField.Entity.Key);

            //批量获取批号主档
            this.RefreshLotByNumber();


            // RefreshLotByNumber must run first: UpdateLotMaster reads the lot reference id it
            // writes back and the _lotIds it fills.
            return this.UpdateLotMaster();
        }

        /// <summary>
        /// 以批号编码为准，刷新批号字段的值
        /// </summary>
        private void RefreshLotByNumber()
        {
            // Large batches (over 1000 rows) log progress at the start, before write-back and at
            // the end.
            if (_entitys.Length > 1000)
            {
                Logger.Info("STK", string.Format(" SCM.App.Core.UpdateLotMaster  RefreshLotByNumber 开始获取批号主档信息，单据分录数：{0}个", _entitys.Length));
            }

            _lotIds = new List<long>();
            LotService service = new LotService();
            // Loads in one call the lot master records matching the rows' lot numbers and fills
            // _lotIds by reference; the lookup below expects dictionary keys of the form
            // "org:material:flag".
            Dictionary<string, List<DynamicObject>> dicLots = service.GenerateDictLotMasterByNumber(this.Context, this.BillInfo, LotField, _entitys, ref _lotIds);

            if (_entitys.Length > 1000)
            {
                Logger.Info("STK", string.Format(" SCM.App.Core.UpdateLotMaster  RefreshLotByNumber 准备回填单据，单据分录数：{0}个", _entitys.Length));
            }

            long orgId = 0;
            long materialId = 0;
            DynamicObject lot = null;
            // Org and material fields come from the lot field's own settings; GetRelateFieldKeys
            // registers both keys, so GetRelateFieldData finds their reader functions.
            Field orgField = this.BillInfo.GetField(_lotField.OrgFieldKey);
            Field materialField = this.BillInfo.GetField(_lotField.ControlFieldKey);

            string currBillFormId = this.BillInfo.GetForm().Id;
            List<string> stockFilters = new List<string>();
            if (_isStockBill)
            {
                // Stock-update filters are fetched only for stock bills; for other bills the list
                // stays empty and is never read.
                stockFilters = CommonService.GetBillUpdateStockFilters(Context, currBillFormId);
            }
            string lotNumber = "";
            for (int index = 0; index < _entitys.Length; index++)
            {
                lotNumber = "";
                ExtendedDataEntity extEntity = _entitys[index];
                // The lot number comes from the text property, so a row whose lot object is stale
                // but whose typed number changed is re-linked to the record matching the text.
                var value = _lotField.TextDynamicProperty.GetValueFast(extEntity.DataEntity);
                if (value != null)
                {
                    lotNumber = value.ToString();
                }

                orgId = 0;
                materialId = 0;
                lot = null;
                //获取组织，根据业务单据的业务组织字段
                value = GetRelateFieldData<object>(extEntity.DataEntity, orgField, _lotField.Entity, null);
                if (value != null)
                {
                    orgId = (long)((DynamicObject)value)["Id"];
                }

                value = GetRelateFieldData<object>(extEntity.DataEntity, materialField, _lotField.Entity, null);
                if (value != null)
                {
                    materialId = (long)((DynamicObject)value)[FormConst.MASTER_ID];
                }

                // A row without lot number, org or material, or a call with no lot data, has its
                // lot reference cleared instead of keeping a possibly mismatched one.
                if (dicLots == null || string.IsNullOrWhiteSpace(lotNumber) || orgId == 0 || materialId == 0)
                {
                    this.SetLotFieldValue(null, _lotField, extEntity.DataEntity);
                    continue;
                }
                bool isStockBill = _isStockBill;
                if (_isStockBill)
                {
                    // The two opening-balance forms always count as stock rows.
                    if (currBillFormId == "STK_InitInStock" || currBillFormId == "SAL_INITOUTSTOCK")
                    {
                        isStockBill = true;
                    }
                    else if (isStockBill)
                    {
                        // For other stock bills a row counts as stock only if it passes a stock
                        // filter: the first blank filter counts as a pass, a failed filter moves
                        // on to the next one, and an empty list leaves the row as non-stock, e.g.
                        // with one filter that the row fails the key ends in "2".
                        isStockBill = false;
                        foreach (string stockFilter in stockFilters)
                        {
                            if (!string.IsNullOrWhiteSpace(stockFilter))
                            {
                                if (!ValidateExpression(extEntity.DataEntity, this.LotField.Entity.Key, stockFilter.ToString()))
                                {
                                    continue;
                                }
                                isStockBill = true;
                                break;
                            }
                            isStockBill = true;
                            break;
                        }
                    }
                }

                // Builds the lookup key, e.g. org 100, material 2001, stock row gives
                // "100:2001:1", non-stock gives "100:2001:2".
                string key = string.Format(@"{0}:{1}:{2}", orgId, materialId, isStockBill ? "1" : "2");
                List<DynamicObject> lots = null;
                dicLots.TryGetValue(key, out lots);
                if (lots != null)
                {
                    // The number match ignores case under the current culture and takes the first
                    // match; with no match, lot stays null and the row's lot is cleared.
                    lot = lots.FirstOrDefault(p => p["Number"].ToString().Equals(lotNumber, System.StringComparison.CurrentCultureIgnoreCase));
                }
                SetLotFieldValue(lot, this._lotField, extEntity.DataEntity);
            }
            if (_entitys.Length > 1000)
            {
                Logger.Info("STK", string.Format(" SCM.App.Core.UpdateLotMaster  RefreshLotByNumber 回填单据完成，单据分录数：{0}个", _entitys.Length));
            }
        }

        /// <summary>
        /// With a lot, writes the object, its Id and its Number into the row's three lot
        /// properties. Without one, it resets each property only when it holds a value: object to
        /// null, id to 0, text to "".
        /// </summary>
        private void SetLotFieldValue(DynamicObject lot, LotField lotField, DynamicObject entity)
        {
            if (lot != null)
            {
                lotField.DynamicProperty.SetValueFast(entity, lot);
                lotField.RefIDDynamicProperty.SetValueFast(entity, lot["Id"]);
                lotField.TextDynamicProperty.SetValueFast(entity, lot["Number"]);
                return;
            }
            //获取对象值是否存在
            var value = lotField.DynamicProperty.GetValueFast(entity);
            if (value != null)
            {
                //值存在，对象值设置为null
                lotField.DynamicProperty.SetValueFast(entity, null);
            }
            //获取对象值是否存在
            value = lotField.RefIDDynamicProperty.GetValueFast(entity);
            if (value != null && (Convert.ToInt64(value) != 0))
            {
                //值存在，ID值设置为0
                lotField.RefIDDynamicProperty.SetValueFast(entity, 0);
            }
            //获取对象值是否存在
            value = lotField.TextDynamicProperty.GetValueFast(entity);
            if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
            {
                lotField.TextDynamicProperty.SetValueFast(entity, "");
            }
        }

        /// <summary>
        /// 构建用于批号主档更新的数据对象
        /// </summary>
        /// <param name="configServiceKey">配置必录字段属性名称</param>
        /// <param name="dbType">数据库类型</param>
        /// <param name="defaultvalue">默认值</param>
        /// <returns></returns>
        private LotFieldParameter BuildFieldPatameter(string configServiceKey, DbType dbType, object defaultvalue, bool entryField = false)
        {
            // Returns null when the key has no mapping, maps to a blank field key, or names a
            // field the bill does not have; ParseConfig must fill _fieldList before calling.
            string fieldKey = "";
            this._fieldList.TryGetValue(configServiceKey, out fieldKey);
            if (fieldKey == null || string.IsNullOrWhiteSpace(fieldKey))
            {
                return null;
            }
            Field field = this.BillInfo.GetField(fieldKey);
            if (field == null)
            {
                return null;
            }
            // BillField is set in the initializer after the constructor, so its setter can set
            // ValuePropertyName for object-valued fields.
            return new LotFieldParameter(configServiceKey, dbType) { BillField = field, IsEntryField = entryField };
        }

        /// <summary>
        /// 更新批号
        /// </summary>
        /// <returns></returns>
        private OperateResult UpdateLotMaster()
        {
            // Rows with no usable lot, and deleted rows, collect here; their trace rows are
            // deleted later in the first batch.
            List<long> noLotBillEntryIds = new List<long>();
            string brokenLotTableName = "";
            DataTable traceInsertTable = GetTraceInsertTable();
            List<SqlObject> entryUpdateSqls = new List<SqlObject>();
            List<SqlObject> headUpdateSqls = new List<SqlObject>();
            //明细表，用于批量写入临时表，通过数据库批量更新批号
            DataTable bulkInsertDetailTable = GetDetailDataTableAndSql(ref brokenLotTableName);
            // The stock parameter NoUseBrokenLot is read once and passed on to the broken-lot SQL
            // built after the first batches.
            ICommonService commonService = (ICommonService)IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(this.Context);
            object PrdDataNoUseBrokenLot = commonService.GetSystemProfile(this.Context, 0L, "STK_StockParameter", "NoUseBrokenLot", false);
            bool noUseBrokenLot = Convert.ToBoolean(PrdDataNoUseBrokenLot);
            bool haveProduceLotFlow = false;
            // Statements run in two batches: the first holds the trace merge, trace deletes and
            // the copy of new lot ids, and the second holds the lot master merge and the date
            // clearing, so the master is updated after the trace table.
            List<SqlObject> preProduceLotsqls = new List<SqlObject>();
            List<SqlObject> postProduceLotsqls = new List<SqlObject>();
            #region 获取需要写入的批号数据
            //构建需更新批号的数据
            GetLotDetailUpdateSqls(entryUpdateSqls, headUpdateSqls, noLotBillEntryIds, traceInsertTable, bulkInsertDetailTable);
            #endregion

            string sql = "";

            // Session temp tables created inside this scope belong to the same database session as
            // the batches that read them.
            using (new SessionScope())
            {
                string bulkInsertTableName = "";
                if (bulkInsertDetailTable.Rows.Count > 0)
                {
                    #region 临时表数据写入
                    //1.批量写入临时表
                    bulkInsertTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_BILLLOTDETAILDATA", brokenLotTableName);
                    // The DataTable is renamed to the real temp table name so BulkInserts writes
                    // into it; the generated SQL still names TM_STK_BILLLOTDETAILDATA because it
                    // was built while the table had that name.
                    bulkInsertDetailTable.TableName = bulkInsertTableName;
                    
                    if (bulkInsertDetailTable.Rows.Count > 0)
                    {
                        DBUtils.BulkInserts(this.Context, bulkInsertDetailTable);
                    }

                    //基于临时表的批次更新数据表，以加快查询速度
                    //根据业务单据ID更新索引
                    sql = string.Format("CREATE INDEX {0} ON {1}(FBILLID) ", bulkInsertTableName.Replace("#TM", "IBD"), bulkInsertTableName);
                    // Index names are derived by replacing "#TM" in the temp table name with "IBD"
                    // (bill id) and "ILD" (lot id, clustered).
                    DBUtils.CreateSessionTemplateTableIndex(this.Context, sql);
                    //根据批号ID更新索引
                    sql = string.Format("CREATE CLUSTERED INDEX {0} ON {1}(FLOTID) ", bulkInsertTableName.Replace("#TM", "ILD"), bulkInsertTableName);
                    DBUtils.CreateSessionTemplateTableIndex(this.Context, sql);
                    foreach (SqlObject entrysql in entryUpdateSqls)
                    {
                        // Swaps the placeholder table name in the generated trace merge and lot
                        // master merge for the actual temp table; both lists are empty unless the
                        // detail table has rows, so nothing is lost when this block is skipped.
                        preProduceLotsqls.Add(new SqlObject(entrysql.Sql.Replace("TM_STK_BILLLOTDETAILDATA", bulkInsertTableName), entrysql.Param));
                    }
                    foreach (SqlObject headsql in headUpdateSqls)
                    {
                        postProduceLotsqls.Add(new SqlObject(headsql.Sql.Replace("TM_STK_BILLLOTDETAILDATA", bulkInsertTableName), headsql.Param));
                    }
                    #endregion
                }

                #region 更新批号业务流水的物料ID、批次属性、供应商信息、生产部门、生产日期、有效期至、业务客户（废弃批号以外的批号）
                // Lot ids found by number in RefreshLotByNumber go into their own temp table,
                // filled later by BuildUpdateLotTable.
                if (_lotIds != null && _lotIds.Count() > 0)
                {
                    haveProduceLotFlow = true;
                    sql = " (FID INT) ";
                    _updateLotIdsTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_BILLLOTUPDATEIDS", sql);

                }
                // Match condition between lot master and material starts with the use-org
                // equality; the shared-data helper may rewrite it by reference for the material's
                // data-sharing rules.
                string fieldCompareString = " AND T0.FUSEORGID = T3.FUSEORGID ";
                CommonService.GetBaseDataShareString(this.Context, "BD_MATERIAL", ref fieldCompareString);
                if (haveProduceLotFlow)
                {
                    if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        // Sets produce and expiry dates to NULL on touched lots whose material
                        // stock flag FISEXPPARTOFLOT is '0'; it sits in the second batch so it
                        // runs after the master merge has written the dates.
                        sql = string.Format(@"/*dialect*/ 
        UPDATE IT SET IT.FPRODUCEDATE = IT2.FDATE, IT.FEXPIRYDATE = IT2.FDATE FROM {0} IT INNER JOIN (SELECT NULL AS FDATE,T0.FLOTID 
        FROM {0} T0 INNER JOIN {1} T2 ON T0.FLOTID = T2.FID
         WHERE EXISTS(SELECT 1 FROM {2} T3 INNER JOIN {3} T4 ON T3.FMATERIALID = T4.FMATERIALID 
        WHERE (T0.FMATERIALID = T3.FMASTERID {4}) AND T4.FISEXPPARTOFLOT = '0')) IT2 
        ON (IT.FLOTID = IT2.FLOTID )", "T_BD_LOTMASTER", _updateLotIdsTableName, "T_BD_MATERIAL", "T_BD_MATERIALSTOCK", fieldCompareString);
                    }
                    else
                    {
                        // Other databases use MERGE instead of UPDATE...FROM, with a cardinality
                        // hint equal to the number of lot ids.
                        sql = string.Format(@"/*dialect*/ 
        merge into {0} IT using (SELECT /*+ cardinality(T2 {5})*/  NULL AS FDATE,T0.FLOTID 
        FROM {0} T0 INNER JOIN {1} T2 ON T0.FLOTID = T2.FID
         WHERE EXISTS(SELECT 1 FROM {2} T3 INNER JOIN {3} T4 ON T3.FMATERIALID = T4.FMATERIALID 
        WHERE (T0.FMATERIALID = T3.FMASTERID {4}) AND T4.FISEXPPARTOFLOT = '0')) IT2 
        ON (IT.FLOTID = IT2.FLOTID )
        WHEN MATCHED THEN UPDATE SET IT.FPRODUCEDATE = IT2.FDATE, IT.FEXPIRYDATE = IT2.FDATE ", "T_BD_LOTMASTER", _updateLotIdsTableName, "T_BD_MATERIAL", "T_BD_MATERIALSTOCK", fieldCompareString, this._lotIds.Count());
                    }
                    postProduceLotsqls.Add(new SqlObject(sql, new List<SqlParam>()));
                }
                #endregion

                string lotBillEntryTableName = "";
                // Runs at once, before any trace change, so the temp table captures the lot ids
                // these bills referenced before this save.
                lotBillEntryTableName = BulkInsertLotIds(this._bizBillFormId, _bizBillIds);
                #region 删除批号分录数据
                //删除批号分录数据
                if (noLotBillEntryIds.Count > 0)
                {
                    // Deletes trace rows of this form and lot field for the listed entries; both
                    // id lists are passed as arrays split by fn_StrSplit, with their distinct
                    // counts as cardinality hints.
                    sql = string.Format(@"DELETE FROM {0} 
    WHERE FBILLID IN (SELECT /*+ cardinality(TB {1})*/ TB.FID FROM TABLE(fn_StrSplit(@FBillIds, ',',1)) TB ) AND FBILLFORMID = @BillFormId 
      AND FLOTFIELDKEY = @LotFieldKey AND FBILLENTRYID IN (SELECT /*+ cardinality(TE {2})*/ TE.FID FROM TABLE(fn_StrSplit(@FENTRYIDS, ',',1)) TE ) ",
      "T_BD_LOTMASTERBILLTRACE", _bizBillIds.Length, noLotBillEntryIds.Distinct().Count());

                    List<SqlParam> @params = new List<SqlParam>();

                    @params.Add(new SqlParam("@FBillIds", KDDbType.Int64_Array, _bizBillIds));
                    @params.Add(new SqlParam("@BillFormId", KDDbType.AnsiString, _bizBillFormId));
                    @params.Add(new SqlParam("@LotFieldKey", KDDbType.String, _lotField.Key));
                    @params.Add(new SqlParam("@FENTRYIDS", KDDbType.Int64_Array, noLotBillEntryIds.Distinct().ToArray()));

                    preProduceLotsqls.Add(new SqlObject(sql, @params));
                }
                #endregion

                #region 更新临时表
                if (haveProduceLotFlow)
                {
                    // New lot ids are added to the earlier snapshot, so the broken-lot step sees
                    // both the lots the bills used before and those they use now.
                    sql = string.Format(@"INSERT INTO {0}(FID) SELECT FID FROM {1} ", lotBillEntryTableName, _updateLotIdsTableName);
                    preProduceLotsqls.Add(new SqlObject(sql, new List<SqlParam>()));
                }
                #endregion

                try
                {
                    // Trace rows for newly inserted stock entries go in first, with the ids
                    // reserved from the sequence in GetLotDetailUpdateSqls.
                    if (traceInsertTable.Rows.Count > 0)
                    {
                        DBUtils.BulkInserts(this.Context, traceInsertTable);
                    }
                    //单据更新批号信息
                    if (haveProduceLotFlow)
                    {
                        // Must fill the lot id temp table before the first batch, whose
                        // INSERT...SELECT copies from it.
                        this.BuildUpdateLotTable();
                    }
                    DBUtils.ExecuteBatch(this.Context, preProduceLotsqls);
                    preProduceLotsqls.Clear();

                    DBUtils.ExecuteBatch(this.Context, postProduceLotsqls);
                    postProduceLotsqls.Clear();
                    //废弃批号流水
                    long num = DBUtils.ExecuteScalar<long>(Context, string.Format("SELECT COUNT(1) FROM {0}", lotBillEntryTableName), 0);
                    // Broken-lot statements are built from the merged lot id table and its row
                    // count, and run in a third batch after the trace and master updates.
                    preProduceLotsqls.AddRange(DeleteLotBillFlow.GetUpdateBrokenLotSqls(Context, lotBillEntryTableName, noUseBrokenLot, num));
                    //执行批号更新
                    DBUtils.ExecuteBatch(this.Context, preProduceLotsqls);
                    preProduceLotsqls.Clear();

                    //更新首次流水的入库日期
                    if (haveProduceLotFlow)
                    {
                        // For each touched lot, sets FINSTOCKDATE from its earliest trace row
                        // (smallest FBILLTRACEID) with direction '1', using FINSTOCKDATETMP or,
                        // when null, FBILLDATE; e.g. traces 10 and 12 with 10 lacking a temp date
                        // give the bill date of trace 10.
                        if (this.Context.DatabaseType == DatabaseType.MS_SQL_Server)
                        {
                            sql = string.Format(@"/*dialect*/ 
UPDATE IT SET IT.FINSTOCKDATE = IT2.FINSTOCKDATETMP FROM T_BD_LOTMASTER IT INNER JOIN (SELECT ISNULL(A.FINSTOCKDATETMP,A.FBILLDATE) FINSTOCKDATETMP,A.FLOTID 
      FROM T_BD_LOTMASTERBILLTRACE A INNER JOIN (SELECT T.FLOTID, MIN(T1.FBILLTRACEID) AS FBILLTRACEID FROM T_BD_LOTMASTER T 
                INNER JOIN T_BD_LOTMASTERBILLTRACE T1 ON T.FLOTID=T1.FLOTID INNER JOIN {0} T2 ON T.FLOTID = T2.FID
                WHERE FSTOCKDIRECT='1' GROUP BY T.FLOTID) B 
        ON A.FBILLTRACEID=B.FBILLTRACEID
     INNER JOIN {0} C ON A.FLOTID = C.FID) IT2 
ON (IT.FLOTID = IT2.FLOTID ) ", _updateLotIdsTableName);
                        }
                        else
                        {
                            sql = string.Format(@"/*dialect*/ 
merge into T_BD_LOTMASTER IT using (SELECT /*+ cardinality(C {0})*/ NVL(A.FINSTOCKDATETMP,A.FBILLDATE) FINSTOCKDATETMP,A.FLOTID 
      FROM T_BD_LOTMASTERBILLTRACE A INNER JOIN (SELECT /*+ cardinality(T2 {0})*/ T.FLOTID, MIN(T1.FBILLTRACEID) AS FBILLTRACEID FROM T_BD_LOTMASTER T 
                INNER JOIN T_BD_LOTMASTERBILLTRACE T1 ON T.FLOTID=T1.FLOTID INNER JOIN {1} T2 ON T.FLOTID = T2.FID
                WHERE FSTOCKDIRECT='1' GROUP BY T.FLOTID) B 
        ON A.FBILLTRACEID=B.FBILLTRACEID
     INNER JOIN {1} C ON A.FLOTID = C.FID) IT2 
ON (IT.FLOTID = IT2.FLOTID )
WHEN MATCHED THEN UPDATE SET IT.FINSTOCKDATE = IT2.FINSTOCKDATETMP ", this._lotIds.Count(), _updateLotIdsTableName);
                        }
                        DBUtils.Execute(this.Context, sql);

                        // Temp tables are dropped only on the success path inside the try.
                        DBUtils.DropSessionTemplateTable(this.Context, _updateLotIdsTableName);
                    }

                    if (!string.IsNullOrWhiteSpace(lotBillEntryTableName))
                    {
                        DBUtils.DropSessionTemplateTable(this.Context, lotBillEntryTableName);
                    }
                    if (!string.IsNullOrWhiteSpace(bulkInsertTableName))
                    {
                        DBUtils.DropSessionTemplateTable(this.Context, bulkInsertTableName);
                    }
                }
                catch (Exception ex)
                {
                    // Logs the exception and returns a failed result carrying its message rather
                    // than rethrowing.
                    Logger.Error("SCM", Kingdee.BOS.Resource.ResManager.LoadKDString("单据保存更新批号主档失败", "004001000035440", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0]), ex);
                    return new OperateResult
                    {
                        SuccessStatus = false,
                        MessageType = MessageType.Normal,
                        Message = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("批号主档更新失败,原因：{0}", "004001030001759", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0]), ex.Message)
                    };
                }
            }

            // Null means success; callers only get an OperateResult on failure.
            return null;
        }

        /// <summary>
        /// 构建批号主档更新sql
        /// </summary>
        /// <param name="entrySqls"></param>
        /// <param name="headSqls"></param>
        /// <param name="noLotBillEntryIds"></param>
        /// <param name="traceInsertTable"></param>
        /// <param name="detailTable"></param>
        private void GetLotDetailUpdateSqls(List<SqlObject> entrySqls, List<SqlObject> headSqls, List<long> noLotBillEntryIds,
            DataTable traceInsertTable, DataTable detailTable)
        {
            // Both entries exist because ParseConfig returns false without them.
            LotFieldParameter lotMasterOrgField = _fieldMatch.FirstOrDefault(p => p.LotMasterFieldName.EqualsIgnoreCase("FUseOrgId"));
            LotFieldParameter lotMasterMaterialField = _fieldMatch.FirstOrDefault(p => p.LotMasterFieldName.EqualsIgnoreCase("FMaterialId"));

            StringBuilder strSelMasterTable = new StringBuilder();
            // Every lot matched by the master merge is set to status '1'; the SELECT is later
            // limited to one detail row per lot and org.
            strSelMasterTable.Append(" SELECT '1' AS FLOTSTATUS,T0.FLOTID,T0.FUSEORGID");

            StringBuilder strSelEntryTable = new StringBuilder();
            // Fixed trace columns read from the detail temp table; mapped and optional columns are
            // appended after them.
            strSelEntryTable.Append("SELECT DISTINCT FBILLTRACEID,FBILLID,FBILLFORMID,FLOTFIELDKEY,FBILLENTRYID,FBILLSEQ,FLOTID,FORDERTYPE,FSTOCKDIRECT");
            Dictionary<String, int> usedSelEntryFields = new Dictionary<string, int>();

            StringBuilder updateMasterSet = new StringBuilder();
            //分录赋值SQL，判断是否此前已经赋值了
            StringBuilder updateEntrySet = new StringBuilder();

            // Receive bills, and in-stock bills whose lot field is FReceiveLot, still select
            // produce and expiry dates but never assign them to the lot master.
            bool mustIsExpp = true;
            if (this._bizBillFormId.EqualsIgnoreCase("PUR_ReceiveBill") ||
               (this._bizBillFormId.EqualsIgnoreCase("STK_InStock") && (this.LotField.Key.EqualsIgnoreCase("FReceiveLot"))))
            {
                mustIsExpp = false;
            }

            //获取需要反馈到批次信息的
            foreach (LotFieldParameter per in _fieldMatch)
            {
                //批号主档ID，或为空则不处理 组织ID与物料ID不能更新
                if (!FieldCanNotUpdate(per))
                {
                    // Only updatable fields are handled here; org, material and lot act as match
                    // keys and are selected separately.
                    strSelEntryTable.AppendFormat(",{0}", per.LotMasterFieldName);
                    usedSelEntryFields[per.LotMasterFieldName] = 1;
                    //处理表赋值语句
                    if (!per.IsEntryField)
                    {
                        strSelMasterTable.AppendFormat(",T0.{0}", per.LotMasterFieldName);
                        if (!mustIsExpp && (per.ConfigServiceKey.ToUpper().Equals("FPRODUCEDATE")
                            || per.ConfigServiceKey.ToUpper().Equals("FEXPIRYDATE")))
                        {
                            continue;
                        }
                        // Required master fields overwrite the lot master value, even with null.
                        if (isMustHeadField(per))
                        {
                            updateMasterSet.AppendFormat(",IT.{0} = IT2.{0}", per.LotMasterFieldName);
                        }
                        else
                        {
                            //非必录字段数据库关联，属性和文本属性的表达式头表取值不能设值为空
                            if (per.BillField is BaseDataField || per.BillField is OrgField || per.BillField is RelatedFlexGroupField)
                            {
                                // Optional reference columns keep the current lot master value
                                // when the new one is NULL or 0, e.g. a row without a customer
                                // leaves FCUSTID unchanged.
                                updateMasterSet.AppendFormat(",IT.{0} = (CASE WHEN IT2.{0} IS NULL OR IT2.{0} = 0 THEN IT.{0} ELSE IT2.{0} END)", per.LotMasterFieldName);
                            }
                            else
                                if (per.BillField is DateTimeField)
                            {
                                // Optional dates keep the current value when the new one is NULL.
                                updateMasterSet.AppendFormat(",IT.{0} = ISNULL(IT2.{0}, IT.{0})", per.LotMasterFieldName);
                            }
                            else
                                if (per.BillField is TextField)
                            {
                                // Optional text keeps the current value when the new one is NULL,
                                // '' or ' ', covering both empty forms GetValue produces.
                                updateMasterSet.AppendFormat(",IT.{0} = (CASE WHEN IT2.{0} IS NULL OR IT2.{0} = '' OR IT2.{0} = ' ' THEN IT.{0} ELSE IT2.{0} END)", per.LotMasterFieldName);
                            }
                        }
                    }
                    else//分录批号赋值
                    {
                        // Entry-level fields overwrite the matched trace row.
                        updateEntrySet.AppendFormat(",IT.{0} = IT2.{0}", per.LotMasterFieldName);
                    }
                }
            }

            // Adds every optional column not already selected, because the merge INSERT names IT2
            // columns such as FBILLNO and FORDERNO that must exist in the SELECT.
            FullNoSelFields(strSelEntryTable, usedSelEntryFields);

            //计算单据行数据
            int iUniseq = 1;
            // 3 yields "" and 2 yields " " for blank text in GetValue.
            int sqltype = this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? 3 : 2;

            foreach (DynamicObject billEntity in _bizBills)
            {
                Dictionary<object, ISaveMetaRow> saveRows = null;
                IDeleteMetaRow[] delRows = null;
                bool dirtyNeedExam = false;
                // 获取需要保存到数据库的单据DataSet
                GetEntityRealSaveSet(billEntity, ref saveRows, ref delRows, ref dirtyNeedExam);

                // A null from GetEntityRealSaveSet means the lot entity table had no save rows; an
                // empty dictionary keeps the TryGetValue calls below working.
                if (saveRows == null)
                {
                    saveRows = new Dictionary<object, ISaveMetaRow>();
                }
                int rowCount = saveRows.Count;

                IDBService dbService = ServiceHelper.GetService<IDBService>();
                List<long> traceIids = new List<long>();
                if (rowCount > 0)
                {
                    // Reserves one trace id per save row; each entry row that has a save row takes
                    // the next one in turn, for its trace insert row or for its detail row.
                    traceIids = dbService.GetSequenceInt64(this.Context, "T_BD_LOTMASTERBILLTRACE", rowCount).ToList();
                }
                ISaveMetaRow saveData = null;


                if (delRows != null && delRows.Length > 0)
                {
                    foreach (IDeleteMetaRow delRow in delRows)
                    {
                        // Deleted entry rows have their trace rows removed.
                        noLotBillEntryIds.Add(Convert.ToInt64(delRow.Oid));
                    }
                }

                long currentBillId = Convert.ToInt64(billEntity["Id"]);
                bool isexpp = true;
                int entryOderseq = 1;
                string orderNo = "";
                bool isStockBill = _isStockBill;
                long rowId = 0;
                int i = 0;
                // Rows are re-split per bill so the loop sees only this header's lot entity rows.
                ExtendedDataEntitySet dynamicObjects = new ExtendedDataEntitySet();
                dynamicObjects.Parse(new DynamicObject[] { billEntity }, this.BillInfo);
                ExtendedDataEntity[] rowEntitys = dynamicObjects.FindByEntityKey(LotField.Entity.Key);
                foreach (ExtendedDataEntity extEntity in rowEntitys)
                {
                    orderNo = "";
                    saveData = null;
                    rowId = (long)extEntity.DataEntity["Id"];
                    saveRows.TryGetValue(rowId, out saveData);
                    // 获取业务单据批号字段期间的值
                    object lotValue = lotMasterOrgField.GetValueFromEntiry(extEntity.DataEntity, false, this._lotField.Entity, _entityValueReader, _fieldFuncs);
                    object org = null;
                    if (lotValue != null)
                    {
                        // The org value is reduced to its Id; a missing org becomes 0.
                        org = lotMasterOrgField.GetValue(sqltype, lotValue);
                    }
                    else
                    {
                        org = 0;
                    }

                    // Reads the lot id that RefreshLotByNumber wrote, not the value typed on the
                    // row.
                    object lotMasterId = ((BaseDataField)_lotField).RefIDDynamicProperty.GetValue(extEntity.DataEntity);
                    long lotMID = Convert.ToInt64(lotMasterId);
                    // Rows without lot or org add nothing; if an updated or deleted row changed
                    // its lot column, its old trace is queued for deletion.
                    if (lotMID < 1 || Convert.ToInt64(org) < 1)
                    {
                        if (saveData != null && (saveData.Operate == RowOperateType.Delete || saveData.Operate == RowOperateType.Update))
                        {
                            if (saveData.DirtyValues.Any(p => p.Column.Name.EqualsIgnoreCase(_lotField.FieldName)))
                            {
                                noLotBillEntryIds.Add(Convert.ToInt64(rowId));
                            }
                        }
                        continue;
                    }
                    //是否可能性为实时单据
                    isStockBill = _isStockBill;
                    // 如果设置了过滤条件，但单据不满足则不认为更新库存，例如：调拨单，当状态为审核后才算库存单据
                    if (!ValidateExpression(extEntity.DataEntity, this.LotField.Entity.Key, this._filterExpresstion))
                    {
                        if (saveData != null)
                        {
                            if (saveData.Operate == RowOperateType.Delete || saveData.Operate == RowOperateType.Update)
                            {
                                noLotBillEntryIds.Add(Convert.ToInt64(rowId));
                            }
                        }
                        isStockBill = false;
                    }

                    //启用有效期管理
                    lotValue = lotMasterMaterialField.GetValueFromEntiry(extEntity.DataEntity, false, this._lotField.Entity, _entityValueReader, _fieldFuncs);
                    if (lotValue != null)
                    {
                        // Expiry handling follows the IsExpParToFlot flag of the material's first
                        // stock row; without a material the dates are treated as not part of the
                        // lot.
                        isexpp = Convert.ToBoolean(((DynamicObjectCollection)(((DynamicObject)lotValue)["MaterialStock"]))[0]["IsExpParToFlot"]);
                    }
                    else
                    {
                        isexpp = false;
                    }
                    //整理处理明细表
                    DataRow detailRow = detailTable.NewRow();
                    detailRow.BeginEdit();
                    detailRow["FNEEDTRACE"] = isStockBill ? "1" : "0";
                    detailRow["FBILLFORMID"] = this._bizBillFormId;
                    detailRow["FBILLID"] = currentBillId;
                    detailRow["FLOTFIELDKEY"] = this._lotField.Key;
                    detailRow["FBILLENTRYID"] = extEntity.DataEntity["Id"];
                    detailRow["FLOTID"] = lotMasterId;
                    // Without a sequence field the running per-bill counter stands in for the row
                    // sequence.
                    detailRow["FBILLSEQ"] = string.IsNullOrWhiteSpace(this._lotField.Entity.SeqFieldKey) ? entryOderseq : extEntity.DataEntity["Seq"];
                    detailRow["FSTOCKDIRECT"] = GetEntryDirect(extEntity.DataEntity);
                    // Unique across all bills in this call; the master merge keeps, per lot and
                    // org, the row with the largest value, e.g. rows 3 and 5 on lot 7 make row 5's
                    // values win.
                    detailRow["FUNISEQ"] = iUniseq;
                    DataRow bizRow = null;
                    // Newly inserted stock rows get a trace row written by bulk insert instead of
                    // through the merge.
                    if (isStockBill && saveData != null && saveData.Operate == RowOperateType.Insert)
                    {
                        bizRow = traceInsertTable.NewRow();
                        bizRow.BeginEdit();
                        bizRow["FBILLFORMID"] = this._bizBillFormId;
                        bizRow["FBILLID"] = currentBillId;
                        bizRow["FLOTFIELDKEY"] = this._lotField.Key;
                        bizRow["FBILLENTRYID"] = extEntity.DataEntity["Id"];
                        bizRow["FLOTID"] = lotMasterId;
                        bizRow["FBILLSEQ"] = detailRow["FBILLSEQ"];
                        bizRow["FSTOCKDIRECT"] = detailRow["FSTOCKDIRECT"];
                    }

                    //准备sql语句
                    foreach (LotFieldParameter fieldPara in _fieldMatch)
                    {
                        // 取数
                        lotValue = fieldPara.GetValueFromEntiry(extEntity.DataEntity, isexpp, this._lotField.Entity, _entityValueReader, _fieldFuncs);
                        // Org and material values are copied to the detail row for matching; the
                        // lot value is skipped because FLOTID already holds the lot id.
                        if (FieldCanNotUpdate(fieldPara))
                        {
                            if (!StringUtils.EqualsIgnoreCase(fieldPara.ConfigServiceKey, "FLotId"))
                            {
                                detailRow[fieldPara.LotMasterFieldName] = fieldPara.GetValue(sqltype, lotValue);
                            }
                        }
                        else
                        {
                            // Every other mapped value goes to the detail row; each upper-cased
                            // key matches a detail column.
                            detailRow[fieldPara.LotMasterFieldName] = fieldPara.GetValue(sqltype, lotValue);
                            //库存非必录字段处理,仅当更新了批号的情况下，会启用
                            if (bizRow != null && fieldPara.IsEntryField)
                            {
                                // Only entry-level values go to the trace insert row, and only
                                // when the row has save data or the header counts as changed.
                                if (isStockBill)
                                {
                                    if (saveData != null || dirtyNeedExam)
                                    {
                                        bizRow[fieldPara.LotMasterFieldName] = fieldPara.GetValue(sqltype, lotValue);
                                    }
                                }
                            }

                            if (fieldPara.ConfigServiceKey.EqualsIgnoreCase("FOrderNo"))
                            {
                                orderNo = fieldPara.GetValue(sqltype, lotValue).ToString();
                            }

                        }
                    }
                    if (bizRow != null)
                    {
                        // Inserted stock rows take the next reserved trace id here.
                        bizRow["FBILLTRACEID"] = traceIids[i];
                        bizRow["FORDERTYPE"] = string.IsNullOrWhiteSpace(orderNo) ? "" : this._orderType;
                        bizRow.EndEdit();
                        traceInsertTable.Rows.Add(bizRow);
                        i++;
                    }
                    if (detailRow != null)
                    {
                        // A detail row whose entry has a trace insert row gets FBILLTRACEID -1 and
                        // FNEEDTRACE "0", so the trace merge skips it while the master merge still
                        // reads it; rows without save data are handled the same way.
                        if (saveData != null && bizRow == null)
                        {
                            detailRow["FBILLTRACEID"] = traceIids[i];
                            i++;
                        }
                        else
                        {
                            detailRow["FBILLTRACEID"] = -1;
                            detailRow["FNEEDTRACE"] = "0";
                        }
                        detailRow["FORDERTYPE"] = string.IsNullOrWhiteSpace(orderNo) ? "" : this._orderType;
                        detailRow.EndEdit();
                        detailTable.Rows.Add(detailRow);
                    }
                    iUniseq++;
                    entryOderseq++;
                }
            }

            if (detailTable.Rows.Count > 0)
            {
                // Only rows still marked for tracing feed the trace merge; DISTINCT removes
                // repeated rows.
                string strSelTable = strSelEntryTable.ToString() + " FROM " + detailTable.TableName + " WHERE FNEEDTRACE = '1' ";
                // Trace rows match on bill id, form id, lot field key and entry id; a match
                // updates the lot id and entry fields, otherwise a new row is inserted with FSEQ 0
                // and cancel status '0'.
                string strundateOtherBizBillSql = string.Format(@"MERGE INTO T_BD_LOTMASTERBILLTRACE IT 
USING ({0}) IT2 
ON (IT.FBILLID = IT2.FBILLID AND IT.FBILLFORMID = IT2.FBILLFORMID 
 AND IT.FLOTFIELDKEY = IT2.FLOTFIELDKEY AND IT.FBILLENTRYID = IT2.FBILLENTRYID )
    WHEN MATCHED THEN UPDATE
SET IT.FLOTID = IT2.FLOTID {1}
    WHEN NOT MATCHED THEN 
INSERT(FBILLTRACEID,FLOTID,FSEQ,FBILLFORMID,FBILLNO,FBILLID,FBILLDATE,FBILLENTRYID,FBILLSEQ,FUNITID,FQTY,FBASEUNITID,
FBASEQTY,FSECUNITID,FSECQTY,FORDERTYPE,FORDERNO,FORDERSEQ,FLOTFIELDKEY,FSTOCKDIRECT,FBILLCANCELSTATUS,FINSTOCKDATETMP)
VALUES(IT2.FBILLTRACEID,IT2.FLOTID,0,IT2.FBILLFORMID,IT2.FBILLNO,IT2.FBILLID,IT2.FBILLDATE,IT2.FBILLENTRYID
,IT2.FBILLSEQ,IT2.FUNITID,IT2.FQTY,IT2.FBASEUNITID,IT2.FBASEQTY,IT2.FSECUNITID,IT2.FSECQTY,IT2.FORDERTYPE,IT2.FORDERNO
,IT2.FORDERSEQ,IT2.FLOTFIELDKEY,IT2.FSTOCKDIRECT,'0',IT2.FINSTOCKDATETMP)", strSelTable, updateEntrySet);

                entrySqls.Add(new SqlObject(strundateOtherBizBillSql, new List<SqlParam>()));

                // Picks, per lot and use org, the detail row holding that group's largest FUNISEQ,
                // i.e. the last row processed.
                string strUpdateMasterTable = string.Format("{0} FROM {1} T0 \r\nINNER JOIN (SELECT FLOTID,FUSEORGID,MAX(FUNISEQ) FUNISEQ FROM {1} GROUP BY FLOTID, FUSEORGID) T1 ON T0.FUNISEQ = T1.FUNISEQ ", strSelMasterTable.ToString(), detailTable.TableName);

                // Updates only existing lot master records that match on lot id and use org; no
                // lot master row is ever inserted.
                string strUndateMasterSql = string.Format(@"MERGE INTO T_BD_LOTMASTER IT 
USING ({0}) IT2 
ON (IT.FLOTID = IT2.FLOTID AND IT.FUSEORGID = IT2.FUSEORGID )
    WHEN MATCHED THEN UPDATE
SET IT.FLOTSTATUS = IT2.FLOTSTATUS {1} ", strUpdateMasterTable, updateMasterSet);

                headSqls.Add(new SqlObject(strUndateMasterSql, new List<SqlParam>()));

            }
        }

        /// <summary>
        /// Returns the in-memory detail table together with, by reference, the column DDL used to
        /// create its session temp table; the DataTable's column names must stay within the DDL's
        /// for the bulk insert, and the DDL holds every column the generated SQL selects.
        /// </summary>
        private DataTable GetDetailDataTableAndSql(ref string sql)
        {
            //创建临时表

            sql = @"(
FUNISEQ INT NOT NULL DEFAULT 0,
FBILLTRACEID INT NOT NULL DEFAULT 0,
FLOTID INT NOT NULL DEFAULT 0,
FBILLFORMID VARCHAR(50),
FBILLNO NVARCHAR(255),
FBILLID INT NOT NULL DEFAULT 0,
FBILLDATE DATETIME,
FINSTOCKDATETMP DATETIME,
FBILLENTRYID INT NOT NULL DEFAULT 0,
FBILLSEQ INT NOT NULL DEFAULT 0,
FUNITID INT,
FQTY DECIMAL(23,10) NOT NULL DEFAULT (0),
FBASEUNITID INT,
FBASEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
FSECUNITID INT,
FSECQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
FORDERTYPE VARCHAR(36),
FORDERNO  NVARCHAR(255),
FORDERSEQ NVARCHAR(30),
FLOTFIELDKEY VARCHAR(50),
FSTOCKDIRECT CHAR(1),
FUSEORGID INT NOT NULL DEFAULT 0,
FMATERIALID INT NOT NULL DEFAULT 0,
FAUXPROPERTYID INT ,
FPRODUCEDATE DATETIME,
FEXPIRYDATE DATETIME,
FSUPPLYID INT,
FSUPPLYLOT NVARCHAR(255),
FPRODUCEDEPTID INT,
FCUSTID  INT,
FINSTOCKDATE DATETIME,
FNEEDTRACE CHAR(1)
 )";

            DataTable bulkInsertDetailTable = new DataTable("TM_STK_BILLLOTDETAILDATA");
            // Numeric key and quantity columns are non-null with default 0, so unset cells arrive
            // as 0.
            DataColumn column = new DataColumn("FUNISEQ", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);
            column = new DataColumn("FBILLTRACEID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FLOTID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FBILLFORMID", typeof(System.String));
            column.MaxLength = 50;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FBILLNO", typeof(System.String));
            column.MaxLength = 255;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FBILLID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FBILLDATE", typeof(System.DateTime));
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FINSTOCKDATETMP", typeof(System.DateTime));
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FBILLENTRYID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FBILLSEQ", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FUNITID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FBASEUNITID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FBASEQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FSECUNITID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FSECQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FORDERTYPE", typeof(System.String));
            column.MaxLength = 36;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FORDERNO", typeof(System.String));
            column.MaxLength = 255;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FORDERSEQ", typeof(System.String));
            column.MaxLength = 30;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FLOTFIELDKEY", typeof(System.String));
            column.MaxLength = 50;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FSTOCKDIRECT", typeof(System.String));
            column.MaxLength = 1;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FUSEORGID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FMATERIALID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            bulkInsertDetailTable.Columns.Add(column);

            // Aux property, supplier, department, customer and date columns accept DBNull, so a
            // null from GetValue passes through.
            column = new DataColumn("FAUXPROPERTYID", typeof(System.Int64));
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FSUPPLYID", typeof(System.Int64));
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FPRODUCEDEPTID", typeof(System.Int64));
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FCUSTID", typeof(System.Int64));
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FPRODUCEDATE", typeof(System.DateTime));
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FEXPIRYDATE", typeof(System.DateTime));
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FINSTOCKDATE", typeof(System.DateTime));
            bulkInsertDetailTable.Columns.Add(column);

            column = new DataColumn("FSUPPLYLOT", typeof(System.String));
            column.MaxLength = 255;
            bulkInsertDetailTable.Columns.Add(column);

            // "1" marks rows the trace merge should read; "0" rows still reach the lot master
            // merge.
            column = new DataColumn("FNEEDTRACE", typeof(System.String));
            column.MaxLength = 1;
            bulkInsertDetailTable.Columns.Add(column);

            return bulkInsertDetailTable;
        }

        /// <summary>
        /// Builds a DataTable named after the trace table itself, so BulkInserts writes straight
        /// into it; text defaults follow the same empty-value convention as GetValue, "" on SQL
        /// Server and " " elsewhere.
        /// </summary>
        private DataTable GetTraceInsertTable()
        {
            DataTable dt = new DataTable("T_BD_LOTMASTERBILLTRACE");
            string defstr = this.Context.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";

            DataColumn column = new DataColumn("FBILLTRACEID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FLOTID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FSEQ", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FBILLFORMID", typeof(System.String));
            column.AllowDBNull = false;
            column.DefaultValue = defstr;
            column.MaxLength = 36;
            dt.Columns.Add(column);

            column = new DataColumn("FBILLNO", typeof(System.String));
            column.AllowDBNull = false;
            column.DefaultValue = defstr;
            column.MaxLength = 50;
            dt.Columns.Add(column);

            column = new DataColumn("FBILLID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FBILLDATE", typeof(System.DateTime));
            dt.Columns.Add(column);

            column = new DataColumn("FINSTOCKDATETMP", typeof(System.DateTime));
            dt.Columns.Add(column);

            column = new DataColumn("FBILLENTRYID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FBILLSEQ", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FUNITID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FBASEUNITID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FBASEQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FSECUNITID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FSECQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FORDERTYPE", typeof(System.String));
            column.MaxLength = 36;
            dt.Columns.Add(column);

            column = new DataColumn("FORDERNO", typeof(System.String));
            column.MaxLength = 255;
            dt.Columns.Add(column);

            column = new DataColumn("FORDERSEQ", typeof(System.String));
            column.MaxLength = 50;
            dt.Columns.Add(column);

            column = new DataColumn("FLOTFIELDKEY", typeof(System.String));
            column.AllowDBNull = false;
            column.DefaultValue = defstr;
            column.MaxLength = 50;
            dt.Columns.Add(column);

            column = new DataColumn("FSTOCKDIRECT", typeof(System.String));
            column.AllowDBNull = false;
            column.DefaultValue = defstr;
            column.MaxLength = 1;
            dt.Columns.Add(column);

            // Default "0" matches the literal the trace merge INSERT uses, so bulk-inserted and
            // merged trace rows start in the same cancel state.
            column = new DataColumn("FBILLCANCELSTATUS", typeof(System.String));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            column.MaxLength = 1;
            dt.Columns.Add(column);

            return dt;
        }

        /// <summary>
        /// 构建临时表数据
        /// </summary>
        private void BuildUpdateLotTable()
        {
            // Loads the ids in _lotIds into the temp table created in UpdateLotMaster, passing
            // them as one array parameter split by fn_StrSplit, then indexes FID.
            string sql = string.Format("INSERT INTO {0}(FID) SELECT T2.FID FROM table(fn_StrSplit(@FID, ',', 1)) T2 ", _updateLotIdsTableName);
            List<SqlParam> @params = new List<SqlParam>();
            //批号ID参数化
            @params.Add(new SqlParam("@FID", KDDbType.Int64_Array, _lotIds.ToArray()));
            DBUtils.Execute(this.Context, sql, @params);

            //临时表创建索引
            sql = string.Format("CREATE INDEX IDX_TM_STK_BILLLOTUPDATEIDS ON {0} (FID) ", _updateLotIdsTableName);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, sql);
        }

        #endregion

        /// <summary>
        /// 按照设置的获取分录中非必录字段的值，由于为非必录字段所以此处不会进行值的拼接
        /// </summary>
        /// <param name="strSelEntryTable"></param>
        /// <param name="usedSelEntryFields"></param>
        private void FullNoSelFields(StringBuilder strSelEntryTable, Dictionary<String, int> usedSelEntryFields)
        {
            // Appends, upper-cased, each optional column not already selected, e.g. an unmapped
            // FSupplyLot adds ",FSUPPLYLOT", which reads the detail temp table's null column.
            string fieldKey;
            foreach (string fieldName in this._notMustConfigFieldNames)
            {
                fieldKey = fieldName.ToUpper();
                if (!usedSelEntryFields.ContainsKey(fieldKey))
                {
                    strSelEntryTable.AppendFormat(",{0}", fieldKey);
                }
            }
        }

        /// <summary>
        /// 获取单据的分录数据集
        /// </summary>
        /// <param name="billData"></param>
        /// <param name="saveRows"></param>
        /// <param name="delRows"></param>
        /// <param name="isHeadDirty"></param>
        private void GetEntityRealSaveSet(DynamicObject billData, ref Dictionary<object, ISaveMetaRow> saveRows, ref IDeleteMetaRow[] delRows, ref bool isHeadDirty)
        {
            // 首先设置头需要检查是否需要强制比较
            isHeadDirty = !billData.DataEntityState.FromDatabase;
            // 获取需要保存到数据库的单据DataSet
            IDbDriver dbDriver = new OLEDbDriver(this.Context);
            // Asks the data manager for the rows this save will write; a bill not loaded from the
            // database counts as changed from the start.
            IDataManager dm = DataManagerUtils.GetDataManager(this.BillInfo.GetDynamicObjectType(), dbDriver, null);
            ISaveDataSet saveDataSet = dm.GetSaveDataSet(new object[] { billData }, false);
            saveRows = new Dictionary<object, ISaveMetaRow>();

            String headTableName = this.BillInfo.GetEntity("FBillHead").TableName;

            if (saveDataSet == null || saveDataSet.Tables == null || saveDataSet.Tables.Count < 1)
            {
                return;
            }

            for (int i = 0; i < saveDataSet.Tables.Count; i++)
            {
                // Only the lot entity's table supplies save and delete rows; a row is kept when
                // the header counts as changed, when it is new, or when an update touches a
                // watched column.
                if (saveDataSet.Tables[i].Schema.Name.Equals(this._lotField.Entity.TableName))
                {
                    if (saveDataSet.Tables[i].SaveRows == null)
                    {
                        // A null dictionary tells the caller there were no save rows.
                        saveRows = null;
                    }
                    else
                    {
                        foreach (ISaveMetaRow row in saveDataSet.Tables[i].SaveRows)
                        {
                            if (isHeadDirty || row.Operate == RowOperateType.Insert
                               || (row.Operate == RowOperateType.Update && checkDirtyData(row.DirtyValues)))
                            {
                                saveRows[row.Oid.Value] = row;
                            }
                        }
                    }
                    delRows = saveDataSet.Tables[i].DeleteRows;
                }
                else if (!isHeadDirty && saveDataSet.Tables[i].Schema.Name.Equals(headTableName))
                {
                    // For a bill loaded from the database, the header counts as changed when its
                    // first save row touches a watched column.
                    isHeadDirty = checkDirtyData(saveDataSet.Tables[i].SaveRows[0].DirtyValues);
                }
            }
        }

        /// <summary>
        /// Returns true when any dirty column name equals any name in _fieldNames, ignoring case,
        /// e.g. dirty FQTY against watched FQty gives true.
        /// </summary>
        private bool checkDirtyData(ForWriteList<IColumnValuePair> dirtyValues)
        {
            bool hasChanged = false;
            foreach (string fieldName in _fieldNames)
            {
                foreach (IColumnValuePair para in dirtyValues)
                {
                    if (fieldName.Equals(para.Column.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        hasChanged = true;
                        break;
                    }
                }
            }
            return hasChanged;
        }

        /// <summary>
        /// Org, material and lot are match keys, so they are never written as ordinary values; an
        /// empty master column name also excludes the entry.
        /// </summary>
        private bool FieldCanNotUpdate(LotFieldParameter fieldPara)
        {
            return string.IsNullOrWhiteSpace(fieldPara.LotMasterFieldName) ||
            fieldPara.ConfigServiceKey.EqualsIgnoreCase("FLotId") ||
            fieldPara.ConfigServiceKey.EqualsIgnoreCase("FMaterialId") ||
            fieldPara.ConfigServiceKey.EqualsIgnoreCase("FUseOrgId") ||
            fieldPara.ConfigServiceKey.EqualsIgnoreCase("FLotId");
        }

        /// <summary>
        /// A substring search in the fixed list of optional columns, e.g. "FCUSTID" is found and
        /// returns false while "FPRODUCEDATE" is not and returns true.
        /// </summary>
        private bool isMustHeadField(LotFieldParameter fieldPara)
        {
            string fieldname = fieldPara.LotMasterFieldName.ToUpper();
            if (nonMustField.IndexOf(fieldname) >= 0)
            {
                return false;
            }
            return true;
        }

        #region 创建sql
        /// <summary>
        /// With no direction filter ValidateExpression returns true and the configured direction
        /// stands; e.g. "1" with a failing filter gives "2".
        /// </summary>
        private string GetEntryDirect(DynamicObject dynamicObject)
        {
            string direct = _stockDirect;
            // 如果设置了仓库方向过滤条件, false对库存方向取反
            if (!ValidateExpression(dynamicObject, this.LotField.Entity.Key,
                this._stockDirectFilter))
            {
                direct = direct.Equals("1") ? "2" : "1";
            }
            return direct;
        }

        /// <summary>
        /// 批量创建批号ID
        /// </summary>
        /// <param name="billFormId"></param>
        /// <param name="billIds"></param>
        private string BulkInsertLotIds(string billFormId,
            long[] billIds)
        {
            // Collects the distinct lot ids already traced for these bills into a session temp
            // table and returns its name; the caller drops it.
            string definition = " (FID INT) ";
            //基于临时表的批次更新数据表，以加快查询速度
            string bulkInsertTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_UpdateLotDelIdTmp", definition);

            // More than 50 bill ids go as an array parameter with a cardinality hint; 50 or fewer
            // are inlined as literals, e.g. ids 5 and 9 give "5,9".
            bool haveMoreItems = billIds.Length > 50;

            string lotBillTraceIDs = "";
            List<SqlParam> @params = new List<SqlParam>();
            if (haveMoreItems)
            {
                lotBillTraceIDs = string.Format(" SELECT /*+ cardinality(TB {0})*/ TB.FID FROM TABLE(fn_StrSplit(@FBILLID, ',',1)) TB ", billIds.Length);
                @params.Add(new SqlParam("@FBILLID", KDDbType.Int64_Array, billIds));
            }
            else
            {
                lotBillTraceIDs = string.Join(",", billIds);
            }
            StringBuilder sqlSelect = new StringBuilder();
            sqlSelect.AppendFormat("INSERT INTO {0} (FID) ", bulkInsertTableName);
            sqlSelect.AppendFormat(" SELECT DISTINCT FLOTID FROM {0} ", "T_BD_LOTMASTERBILLTRACE");
            sqlSelect.AppendLine().AppendFormat(" WHERE FBILLID IN ({0}) AND FBILLFORMID = @BillFormId ", lotBillTraceIDs);
            @params.Add(new SqlParam("@BillFormId", KDDbType.AnsiString, billFormId));
            DBUtils.Execute(this.Context, sqlSelect.ToString(), @params);

            definition = string.Format("CREATE INDEX IDX_TM_STK_UpdateLotDelIdTmp ON {0} (FID) ", bulkInsertTableName);
            DBUtils.CreateSessionTemplateTableIndex(this.Context, definition);
            return bulkInsertTableName;
        }
        #endregion


        /// <summary>
        /// 获取批次字段、批次字段关联字段的配置键
        /// </summary>
        private List<string> GetRelateFieldKeys()
        {
            // Lists the lot field's org and control keys and every mapped field key, which are
            // exactly the keys GetRelateFieldData and GetValueFromEntiry look up; a key may appear
            // more than once.
            List<string> fieldKeys = new List<string>();
            fieldKeys.Add(this.LotField.OrgFieldKey);
            fieldKeys.Add(this.LotField.ControlFieldKey);

            foreach (var fp in this._fieldMatch)
            {
                fieldKeys.Add(fp.BillField.Key);
            }

            return fieldKeys;
        }

        /// <summary>
        /// 获取字段数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rowData"></param>
        /// <param name="field"></param>
        /// <param name="curEntity"></param>
        /// <param name="deftValue"></param>
        /// <returns></returns>
        private T GetRelateFieldData<T>(DynamicObject rowData, Field field, Entity curEntity, T deftValue)
        {
            // Uses the same function key as GetValueFromEntiry; a null field, a null result or a
            // value not of type T returns deftValue.
            if (field != null)
            {
                string key = string.Format("{0}{1}{2}", field.Key, EntityFieldValueReader.FUNCSEPSTRING, _entityValueReader.EntityLevels[curEntity.Key].ToString());
                var data = _fieldFuncs[key](field, rowData);
                if (data is T)
                {
                    return (T)data;
                }
                return deftValue;
            }
            return deftValue;
        }


        /// <summary>
        /// Caches one function library per database id in a static dictionary shared by every
        /// instance; two threads missing together may each build one, and the last write stays.
        /// </summary>
        protected FunctionManage GetFunctionLib()
        {
            FunctionManage funcManage = null;
            _funcManageCache.TryGetValue(Context.DBId, out funcManage);
            if (funcManage == null)
            {
                // 从数据中心（缓存）解析函数库
                IFunctionService service = ServiceHelper.GetService<IFunctionService>();
                funcManage = service.GetFunctionLib(Context);
                _funcManageCache[Context.DBId] = funcManage;
            }
            return funcManage;
        }

        /// <summary>
        /// A null or blank formula passes. Prepared expressions are cached by formula text only, so
        /// the first entity key used with a formula decides its row model; this class always passes
        /// the lot entity key.
        /// </summary>
        public bool ValidateExpression(DynamicObject activeRowData, string entityKey, string sFormula)
        {
            bool rlt = true;
            if (sFormula == null || string.IsNullOrWhiteSpace(sFormula))
            {
                return true;
            }
            VerifyExpressionParameter param = null;
            if (!_expressParas.TryGetValue(sFormula, out param))
            {
                // 创建RowModel
                DynamicRowModel rowModel = null;
                if (!_dyRowModels.TryGetValue(entityKey, out rowModel))
                {
                    DynamicFormModelProxy realModel = DynamicFormModelHelper.CreateModelProxy(Context, this.BillInfo, null);
                    rowModel = new DynamicRowModel(entityKey, realModel);
                    _dyRowModels[entityKey] = rowModel;
                }
                param = new VerifyExpressionParameter(rowModel, ConditionParser.PrepareExpression(sFormula), GetFunctionLib());
                param.RowModel = rowModel;
                _expressParas[sFormula] = param;
            }
            // The cached parameter is shared, so the active row and its header object are reset on
            // every call before evaluation.
            param.ActiveRow = activeRowData;
            param.RowModel.Model.DataObject = DynamicFormModelHelper.GetHeadDataObject(activeRowData);
            rlt = ConditionParser.VerifyExpression(param);
            return rlt;
        }
    }
}
