/*
 * Generates, for each row in _entitys, an array of codes and optionally an array of result
 * DynamicObjects, driven by coding rules read from the lot code rule tables.
 * GenerateResultByCodeRule fixes the call order. The subclass first prepares its field reader and
 * loads rule sets. When at least one rule set has a positive rule id, two session temp tables are
 * created, builders are collected and each builder fills a shared DataTable. The subclass is then
 * asked for every row's results by row index. FillCoderuleItems, FillSingleCoderuleItems and
 * BuildCodeItem turn rule rows into items in _codeItems, which ParseEntityData combines into a
 * number template and a grouping value for one row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.STK;
using IxbeNo.SCM.App.Core.RuleCode.CodeItem;

namespace IxbeNo.SCM.App.Core.RuleCode
{
    /// <summary>
    /// 批次规则抽象类
    /// </summary>
    abstract class AbstractRuleCoder
    {
        /// <summary>
        /// 已使用单号记录
        /// </summary>
        protected string _usedResultTableName = "";

        /// <summary>
        /// 业务对象的模板名称
        /// </summary>
        protected string _masterEntityKey = "";

        /// <summary>
        /// 业务模板环境对象
        /// </summary>
        protected Context _context;

        /// <summary>
        /// 业务模板的元数据
        /// </summary>
        protected BusinessInfo _billInfo;

        /// <summary>
        /// 客户端传介的实体数据
        /// </summary>
        protected ExtendedDataEntity[] _entitys;

        /// <summary>
        /// 需要取值的编码元素项目
        /// </summary>
        protected List<CommonCodeItem> _codeItems;

        /// <summary>
        /// 物料的规则集合
        /// </summary>
        protected List<MaterialCodeRuleSet> _materialCodeRuleSets;

        /// <summary>
        /// 需要取码的记录表
        /// </summary>
        protected string _codeRtmpTableName;

        /// <summary>
        /// 实体属性读操作类
        /// </summary>
        protected EntityFieldValueReader _fieldReader;

        /// <summary>
        /// 生成批次/序列号规则
        /// </summary>
        /// <param name="onlyGetNumbers">是否只获取单号而不更新实际数据</param>
        /// <returns></returns>
        public CodeAppResult GenerateResultByCodeRule(bool onlyGetNumbers = false)
        {
            // Runs before the session and transaction scopes are opened, so the subclass's reader
            // setup happens outside the transaction and before any rule loading.
            InitFieldValueReader();

            //定义返回对象
            CodeAppResult result = new CodeAppResult();
            // Starts true so that the early returns below, which never call CollectBuilders,
            // report all data as valid.
            result.AllDataRight = true;
            using (SessionScope ss = new SessionScope())
            {
                using (
                    KDTransactionScope ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.Required))
                {

                    //按物料加载相关的编码项目
                    LoadCodeRules();

                    //获取结果
                    List<KeyValuePair<int, string[]>> codeNumbers = new List<KeyValuePair<int, string[]>>();

                    //获取结果动态对象（如果不仅仅获取单号的话）
                    List<KeyValuePair<int, DynamicObject[]>> codeResults = null;
                    // codeResults stays null when only numbers are requested, so
                    // result.CodeResults is null on every path in that mode, while CodeNumbers is
                    // always a list.
                    if (!onlyGetNumbers)
                    {
                        codeResults = new List<KeyValuePair<int, DynamicObject[]>>();
                    }

                    #region 如果没有引用编码规则，则直接返回当前已录入的单号
                    // With an empty rule set list, which is what the base LoadCodeRules leaves,
                    // the method returns empty lists before any temp table exists, so there is
                    // nothing to drop.
                    if (_materialCodeRuleSets.Count < 1)
                    {
                        //记录以保存的结果集
                        result.CodeResults = codeResults;

                        //记录以保存的单号集
                        result.CodeNumbers = codeNumbers;

                        //提交事务
                        ts.Complete();

                        //返回结果
                        return result;
                    }

                    // Rule sets whose CodeRuleId is 0 or less count as having no rule; for example
                    // two rule sets with ids 0 and 0 give a count of 0 and the same empty result
                    // as above.
                    if (
                        _materialCodeRuleSets.Count(
                            p =>
                            p.CodeRuleId > 0) < 1)
                    {
                        //记录以保存的结果集
                        result.CodeResults = codeResults;

                        //记录以保存的单号集
                        result.CodeNumbers = codeNumbers;

                        //提交事务
                        ts.Complete();

                        //返回结果
                        return result;
                    }

                    #endregion
                    //已使用单号的记录
                    RegisterAllUsedItems();

                    // Must run before GetResultTable, which names its in-memory table after the
                    // _codeRtmpTableName set here.
                    BuildCodeReltTmpTable();

                    Dictionary<int, KeyValuePair<string, AbstractRuleObjectBuilder>> dctBillCodesMap;

                    List<AbstractRuleObjectBuilder> codesNeedList;

                    // The subclass fills dctBillCodesMap, keyed by the zero-based position of a
                    // row in _entitys, and the list of builders that must run; its return value
                    // becomes AllDataRight, but processing continues even when it is false.
                    result.AllDataRight = CollectBuilders(out dctBillCodesMap, out codesNeedList);
                    //构造赋值的临时动态对象
                    DataTable dt = GetResultTable();
                    //构造对象
                    foreach (AbstractRuleObjectBuilder ruleObject in codesNeedList)
                    {
                        // All builders write into the same in-memory table, and all of them finish
                        // generating before any row's results are read in the loop below.
                        ruleObject.GenerateObjects(onlyGetNumbers, dt);
                    }
                    // i mirrors the position of entity in _entitys and has to match the keys
                    // CollectBuilders used for dctBillCodesMap.
                    int i = 0;
                    //针对每个表体行数据进行处理
                    foreach (ExtendedDataEntity entity in _entitys)
                    {
                        #region 处理每一行表体数据



                        KeyValuePair<string, AbstractRuleObjectBuilder> valuePair;
                        // For a row without a map entry, TryGetValue leaves valuePair at its
                        // default, whose Value is null, so that row ends up with null numbers and
                        // null objects.
                        dctBillCodesMap.TryGetValue(i, out valuePair);
                        DynamicObject[] dynamicResults = null;
                        string[] numbers = null;
                        if (valuePair.Value != null)
                        {
                            // Numbers, and objects below, are only requested for rows that have a
                            // builder assigned.
                            numbers = GetEntryNumberResults(i, valuePair);
                            if (!onlyGetNumbers)
                            {
                                //如果取消单号录入的时候，不进行压码的操作，则不再更新数据
                                dynamicResults = GetEntryDynamicResults(i, valuePair);
                            }
                        }

                        // Every row gets an entry, even one holding null, so CodeNumbers has
                        // exactly one item per entity in the same order.
                        codeNumbers.Add(new KeyValuePair<int, string[]>(i, numbers));

                        if (!onlyGetNumbers)
                        {
                            codeResults.Add(new KeyValuePair<int, DynamicObject[]>(i, dynamicResults));
                        }

                        i++;
                        #endregion
                    }

                    //删除临时表
                    DBUtils.DropSessionTemplateTable(_context, _codeRtmpTableName);

                    //删除临时表
                    DBUtils.DropSessionTemplateTable(_context, _usedResultTableName);

                    //提交事务
                    ts.Complete();

                    //记录以保存的单号集
                    result.CodeNumbers = codeNumbers;

                    //记录以保存的结果集
                    result.CodeResults = codeResults;

                }
            }

            return result;
        }

        /// <summary>
        /// 抽取编码服务的结果临时表
        /// </summary>
        /// <returns></returns>
        private DataTable GetResultTable()
        {
            #region 构建主表
            
            // Oracle treats an empty string as NULL, so on Oracle the default is a single space
            // while other databases get an empty string; this keeps the NOT NULL columns from
            // receiving NULL.
            string nullstr = (_context.DatabaseType == DatabaseType.Oracle) ? " " : "";
            // The in-memory table repeats the three columns of the session table made in
            // BuildCodeReltTmpTable and carries that table's name, giving builders a matching row
            // shape.
            return new DataTable(_codeRtmpTableName)
                {
                    Columns =
                        {
                            new DataColumn
                                {
                                    ColumnName = "FMATERIALID",
                                    DataType = typeof (long)
                                },
                            new DataColumn
                                {
                                    ColumnName = "FNUMBER",
                                    DataType = typeof (string),
                                    MaxLength = 255,
                                    AllowDBNull = false,
                                    DefaultValue = nullstr
                                },
                            new DataColumn
                                {
                                    ColumnName = "FCODEMODEL",
                                    DataType = typeof (string),
                                    MaxLength = 255,
                                    AllowDBNull = false,
                                    DefaultValue = nullstr
                                },
                        }
                };

            #endregion
        }

        /// <summary>
        /// 构造与结果集的关系临时表
        /// </summary>
        private void BuildCodeReltTmpTable()
        {
            // The DDL default for both text columns is an empty string on Oracle and a single
            // space on other databases.
            string strDef = string.Format(@"(FMATERIALID INT,
FNUMBER NVARCHAR(255) NOT NULL DEFAULT('{0}'),
FCODEMODEL NVARCHAR(255) NOT NULL DEFAULT('{0}'))", (_context.DatabaseType == DatabaseType.Oracle) ? "" : " ");

            // The returned session table name is kept in _codeRtmpTableName, which GetResultTable
            // and the drop at the end of GenerateResultByCodeRule both rely on.
            _codeRtmpTableName = DBUtils.CreateSessionTemplateTable(_context, "TM_STK_CODERULERELT", strDef);

            // Only FMATERIALID is indexed.
            strDef = string.Format("CREATE INDEX IDX_TM_STK_CODERULERELT_MT ON {0} (FMATERIALID) ", _codeRtmpTableName);

            DBUtils.CreateSessionTemplateTableIndex(_context, strDef);
        }

        /// <summary>
        /// 收集单据建造类
        /// </summary>
        /// <returns></returns>
        protected abstract Boolean CollectBuilders(out Dictionary<int, KeyValuePair<String, AbstractRuleObjectBuilder>> dctBillCodesMap, out List<AbstractRuleObjectBuilder> codesNeedList);



        /// <summary>
        /// 获取单据体的相关动态对象返回值数组
        /// </summary>
        /// <param name="entryIndex"></param>
        /// <param name="entryPair"></param>
        /// <returns></returns>
        protected abstract DynamicObject[] GetEntryDynamicResults(int entryIndex, KeyValuePair<string, AbstractRuleObjectBuilder> entryPair);

        /// <summary>
        /// 获取单据体的相关单号返回值数组
        /// </summary>
        /// <param name="entryIndex"></param>
        /// <param name="entryPair"></param>
        /// <returns></returns>
        protected abstract string[] GetEntryNumberResults(int entryIndex, KeyValuePair<string, AbstractRuleObjectBuilder> entryPair);

        /// <summary>
        /// 根据当前的编码规则得到此行中的计算单号
        /// </summary>
        /// <param name="entity">当前的实体数据</param>
        /// <param name="codeRuleId">当前的编码规则</param>
        /// <param name="lotCodeByValue"></param>
        /// <param name="lotNumberModel"></param>
        /// <returns></returns>
        protected bool ParseEntityData(ExtendedDataEntity entity, Int64 codeRuleId, out string lotCodeByValue, out string lotNumberModel)
        {
            // Keeps only the items of this rule, in ascending Seq order, so the template follows
            // the configured order of elements.
            var codeItems = (from p in _codeItems
                             where p.CodeRuleId == codeRuleId
                             orderby p.Seq
                             select p).ToList();

            //当前单号串
            StringBuilder numberBuilder = new StringBuilder();

            //当前取值串
            StringBuilder codeStrBuilder = new StringBuilder();


            //记录有效编码项目
            int validIndex = 1;

            //记录取有效的编码项目数量
            int validCount = codeItems.Count();
            // validIndex starts at 1 and counts every item, whether or not it adds text, so
            // validIndex < validCount is false only for the last item, which therefore never gets
            // a separator.
            foreach (var codeItem in codeItems)
            {
                // A failed fill aborts only for a required item; an optional item that fails is
                // still formatted below with whatever value it holds.
                if (!codeItem.FillItemValue(entity))
                {
                    if (codeItem.MustInput)
                    {
                        // Both outputs are cleared because out parameters must be assigned before
                        // returning false.
                        lotCodeByValue = "";
                        lotNumberModel = "";
                        return false;
                    }
                }

                if (codeItem is FlowNoCodeItem)//流水号需要特殊处理，需预留流水号的位置
                {
                    // The flow number itself is not produced here; FlowNoCodeItem.PlaceHolder,
                    // formatted with the item's Length, reserves its spot in the template.
                    numberBuilder.AppendFormat(FlowNoCodeItem.PlaceHolder, codeItem.Length);
                    if (codeItem.Seperator != 0 && validIndex < validCount)
                    {
                        numberBuilder.Append(codeItem.Seperator);
                    }
                }
                else
                {
                    short codeBy = 0;
                    // GetCodeBy yields 1, 2, 3 or 0, and with 0 the item adds nothing to either
                    // string.
                    codeBy = GetCodeBy(codeItem, codeBy);

                    //固定串
                    if (codeBy == 1)
                    {
                        // Kind 1 goes only into the template; e.g. Seq 1 constant "LOT" with
                        // separator '-' then Seq 2 flow item gives "LOT-" plus the placeholder,
                        // with no trailing separator because the flow item is last.
                        codeItem.FormatValue();
                        numberBuilder.Append(codeItem.FormatedValue);
                        if (codeItem.Seperator != 0 && validIndex < validCount)
                        {
                            numberBuilder.Append(codeItem.Seperator);
                        }
                    }

                    //取值串
                    if (codeBy == 2)
                    {
                        // Kind 2 goes only into the grouping string, never into the template, and
                        // never with a separator.
                        codeItem.FormatValue();
                        // Values are joined directly, so CodeByValue "A1" then "B2" gives "A1B2".
                        codeStrBuilder.Append(codeItem.CodeByValue);

                    }

                    //值加固定串
                    if (codeBy == 3)
                    {
                        // Kind 3 goes into both strings: the formatted value and optional
                        // separator into the template, the raw CodeByValue into the grouping
                        // string.
                        codeItem.FormatValue();
                        numberBuilder.Append(codeItem.FormatedValue);
                        if (codeItem.Seperator != 0 && validIndex < validCount)
                        {
                            numberBuilder.Append(codeItem.Seperator);
                        }
                        codeStrBuilder.Append(codeItem.CodeByValue);
                    }
                }

                validIndex++;
            }

            // lotCodeByValue joins the CodeByValue of kinds 2 and 3; lotNumberModel is the
            // template built from kinds 1 and 3 plus flow placeholders.
            lotCodeByValue = codeStrBuilder.ToString();
            lotNumberModel = numberBuilder.ToString();

            return true;
        }

        /// <summary>
        /// Parses CodeByType and CodeElement as Int16 and maps the pair: (0,1) gives 1, (1,0) gives
        /// 2, (1,1) gives 3; any other pair, such as (0,0), returns the passed-in codeBy unchanged,
        /// which ParseEntityData passes as 0.
        /// </summary>
        private static short GetCodeBy(CommonCodeItem codeItem, short codeBy)
        {
            //编码方式
            short iCodeByType = Convert.ToInt16(codeItem.CodeByType);

            //编码元素
            short iCodeElment = Convert.ToInt16(codeItem.CodeElement);

            if (iCodeByType == 1 && iCodeElment == 1)
                codeBy = 3;
            else if (iCodeByType == 1 && iCodeElment == 0)
                codeBy = 2;
            else if (iCodeByType == 0 && iCodeElment == 1)
                codeBy = 1;
            return codeBy;
        }

        /// <summary>
        /// 需要判断已经取用的数字
        /// </summary>
        /// <returns></returns>
        protected virtual void RegisterAllUsedItems()
        {
            
            // The base version only creates an empty session table of material, organization and
            // used number; the _usedResultTableName set here is what the final drop in
            // GenerateResultByCodeRule uses, so an override that skips this call still has to
            // assign it.
            string strDef = string.Format(@"(FMATERIALID INT,
FORGID INT,
FUSEDNUMBER NVARCHAR(255) NOT NULL DEFAULT('{0}'))", (_context.DatabaseType == DatabaseType.Oracle) ? "" : " ");

            _usedResultTableName = DBUtils.CreateSessionTemplateTable(_context, "TM_STK_CODERULEUSEDRET", strDef);

            strDef = string.Format("CREATE INDEX IDX_TM_STK_CORULEUSEDRET_MT ON {0} (FMATERIALID) ", _usedResultTableName);

            DBUtils.CreateSessionTemplateTableIndex(_context, strDef);
        }

        /// <summary>
        /// 加载当前服务相关物料的规则及编码项目
        /// </summary>
        /// <returns></returns>
        protected virtual void LoadCodeRules()
        {
            // The base version only resets both lists to empty, so without an override
            // GenerateResultByCodeRule returns at the no-rule check; the Fill methods append to
            // _codeItems and must therefore run after this reset.
            _codeItems = new List<CommonCodeItem>();
            _materialCodeRuleSets = new List<MaterialCodeRuleSet>();
        }

        /// <summary>
        /// 填充编码规则集的编码项目信息
        /// </summary>
        /// <param name="tmpTableName">临时表</param>
        /// <param name="cnt">临时表的记录总数</param>
        /// <param name="useAge">账套启用模式,0表示不启用,1启用模拟模式,2表示启用真实模式</param>
        public void FillCoderuleItems(string tmpTableName, int cnt, int useAge)
        {
            // Returns every entry of each listed rule; the INNER JOIN to T_BD_LOTCODEITEM drops
            // entries whose code item row is missing, while the LEFT JOINs leave their columns
            // null.
            var strSql = new StringBuilder();
            strSql.AppendLine("SELECT T3.FTYPE,T3.FSOURCEID,T3.FMUSTINPUT,T4.FFIELDKEY,T5.FFORMATVALUE AS FFORMATNUMBER,T4.FBILLFORMID,T2.FDIFFLOTBYMATERIAL,T2.FDIFFLOTBYORG,T1.* ");
            strSql.AppendLine(" FROM T_BD_LOTCODERULEENTRY T1 LEFT JOIN T_BD_LOTCODERULE T2 ON T1.FID = T2.FID");
            strSql.AppendLine(" INNER JOIN T_BD_LOTCODEITEM T3 ON T1.FLOTPROPERTYID = T3.FID");
            strSql.AppendLine("LEFT JOIN T_BD_LOTCODEITEMENTRY T4 ON T3.FID = T4.FID ");
            // The form filter sits in the join condition, so an item without a matching entry
            // still gives one row with null FFIELDKEY, and an item with both a blank-form entry
            // and one for this form gives two rows and two code items.
            strSql.AppendLine().Append(@"AND (T4.FBILLFORMID = '' OR T4.FBILLFORMID = @BillFormId)");
            strSql.AppendLine(" LEFT JOIN T_BD_LOTITEMFORMAT T5 ON T1.FFORMAT = T5.FID");
            // cnt is only used inside the hint comment; rows are selected by matching the temp
            // table's FLOTCODERULEID to T1.FID.
            strSql.AppendLine().AppendFormat(" WHERE EXISTS(SELECT /*+ cardinality(TM {0})*/ 1 FROM {1} TM WHERE TM.FLOTCODERULEID = T1.FID)", cnt, tmpTableName);

            // The form id of _billInfo limits item entries to this bill form or to entries with a
            // blank form id.
            SqlParam sqlForm = new SqlParam("@BillFormId", DbType.String, _billInfo.GetForm().Id);

            DataTable table = DBUtils.ExecuteDataSet(_context, strSql.ToString(), sqlForm).Tables[0];

            foreach (DataRow dr in table.Rows)
            {
                // BuildCodeItem returns null for an unknown type, and such rows are skipped.
                CommonCodeItem codeItem = BuildCodeItem(dr, useAge);
                if (codeItem != null)
                {
                    // Items are appended without clearing, so repeated calls accumulate the items
                    // of every rule read.
                    _codeItems.Add(codeItem);
                }
            }
        }

        /// <summary>
        /// 填充编码规则集的编码项目信息
        /// </summary>
        /// <param name="codeRuleID">规则ID</param>
        /// <param name="useAge">账套启用模式,0表示不启用,1启用模拟模式,2表示启用真实模式</param>
        public void FillSingleCoderuleItems(long codeRuleID, int useAge)
        {
            // Same query as FillCoderuleItems, but restricted to one rule id passed as a parameter
            // instead of the rules listed in a temp table.
            var strSql = new StringBuilder();
            strSql.AppendLine("SELECT T3.FTYPE,T3.FSOURCEID,T3.FMUSTINPUT,T4.FFIELDKEY,T5.FFORMATVALUE AS FFORMATNUMBER,T4.FBILLFORMID,T2.FDIFFLOTBYMATERIAL,T2.FDIFFLOTBYORG,T1.* ");
            strSql.AppendLine(" FROM T_BD_LOTCODERULEENTRY T1 LEFT JOIN T_BD_LOTCODERULE T2 ON T1.FID = T2.FID");
            strSql.AppendLine(" INNER JOIN T_BD_LOTCODEITEM T3 ON T1.FLOTPROPERTYID = T3.FID");
            strSql.AppendLine("LEFT JOIN T_BD_LOTCODEITEMENTRY T4 ON T3.FID = T4.FID ");
            strSql.AppendLine().Append(@"AND (T4.FBILLFORMID = '' OR T4.FBILLFORMID = @BillFormId)");
            strSql.AppendLine(" LEFT JOIN T_BD_LOTITEMFORMAT T5 ON T1.FFORMAT = T5.FID");
            strSql.AppendLine(" WHERE T1.FID = @CodeRuleId");

            SqlParam sqlForm = new SqlParam("@BillFormId", DbType.String, _billInfo.GetForm().Id);

            SqlParam sqlRule = new SqlParam("@CodeRuleId", DbType.Int64, codeRuleID);

            DataTable table = DBUtils.ExecuteDataSet(_context, strSql.ToString(), sqlForm, sqlRule).Tables[0];

            foreach (DataRow dr in table.Rows)
            {
                CommonCodeItem codeItem = BuildCodeItem(dr, useAge);
                if (codeItem != null)
                {
                    // Appends to the same list as FillCoderuleItems.
                    _codeItems.Add(codeItem);
                }
            }
        }

        /// <summary>
        /// 根据FType生成不同的Item对象，以及对象的属性初始化
        /// </summary>
        /// <param name="reader">收集到目标设置部分</param>
        /// <param name="useAge">账套启用模式,0表示不启用,1启用模拟模式,2表示启用真实模式</param>
        /// <returns></returns>
        public CommonCodeItem BuildCodeItem(DataRow reader, int useAge)
        {
            // A DataRow indexer returns DBNull rather than null for an empty column; a DBNull
            // FTYPE becomes an empty string and falls to the default case, so it still yields
            // null.
            if (reader == null || reader["FTYPE"] == null)
            {
                return null;
            }

            string ftype = reader["FTYPE"].ToString();
            CommonCodeItem item;

            // ToUpper makes the type match case-insensitive, so "flowNo" selects the FLOWNO case.
            switch (ftype.ToUpper())
            {
                case "BILLTEXT":
                    // A null field key becomes an empty string rather than null, as in the other
                    // field-based cases.
                    string fieldKey = !(reader["FFIELDKEY"] is DBNull) ? reader["FFIELDKEY"].ToString() : "";
                    item = new BillFieldCodeItem(fieldKey);
                    break;
                case "DATETIME":
                    string dateElement = !(reader["FFIELDKEY"] is DBNull) ? reader["FFIELDKEY"].ToString() : "";
                    // Convert.ToString turns DBNull into an empty string, so Seed and ProjectValue
                    // are never null here.
                    item = new DateFieldCodeItem(dateElement)
                    {
                        Seed = Convert.ToString(reader["FSEED"]),
                        ProjectValue = Convert.ToString(reader["FPROJECTVALUE"])
                    };
                    break;
                case "CONST":
                    string constValue = !(reader["FPROJECTVALUE"] is DBNull) ? reader["FPROJECTVALUE"].ToString() : "";
                    item = new ConstCodeItem(constValue);
                    break;
                case "ASSISTANTDATA":
                    Context dbContext = _context;
                    string assFieldKey = !(reader["FFIELDKEY"] is DBNull) ? reader["FFIELDKEY"].ToString() : "";
                    string assFieldSource = !(reader["FSOURCEID"] is DBNull) ? reader["FSOURCEID"].ToString() : "";
                    item = new AssistantCodeItem(dbContext, assFieldKey, assFieldSource);
                    break;
                case "BASEDATA":
                    Context bdcontext = _context;
                    string bdFieldKey = !(reader["FFIELDKEY"] is DBNull) ? reader["FFIELDKEY"].ToString() : "";
                    string bdFieldSource = !(reader["FSOURCEID"] is DBNull) ? reader["FSOURCEID"].ToString() : "";
                    item = new BaseDataCodeItem(bdcontext, bdFieldKey, bdFieldSource, _billInfo);
                    break;
                case "FLOWNO":
                    // useAge 2, the real mode per the parameter description, selects
                    // SNFlowNoCodeItem; modes 0 and 1 both get FlowNoCodeItem.
                    if (useAge == 2)
                    {
                        item = new SNFlowNoCodeItem();
                    }
                    else
                    {
                        item = new FlowNoCodeItem();
                    }
                    ((FlowNoCodeItem)item).Seed = Convert.ToInt32(reader["FSEED"]);
                    ((FlowNoCodeItem)item).Increment = Convert.ToInt32(reader["FINCREMENT"]);
                    ((FlowNoCodeItem)item).DiffLotByMaterial = !(reader["FDIFFLOTBYMATERIAL"] is DBNull) && reader["FDIFFLOTBYMATERIAL"].ToString() == "1";
                    ((FlowNoCodeItem)item).DiffLotByOrg = !(reader["FDIFFLOTBYORG"] is DBNull) && reader["FDIFFLOTBYORG"].ToString() == "1";
                    break;

                case "NUMBER":
                    string billNoElement = !(reader["FFIELDKEY"] is DBNull) ? reader["FFIELDKEY"].ToString() : "";
                    item = new BillNoCodeItem(billNoElement);
                    break;
                case "ROWNO":
                    string rowNO = !(reader["FFIELDKEY"] is DBNull) ? reader["FFIELDKEY"].ToString() : "";
                    item = new RowNoCodeItem(rowNO);
                    break;
                default:
                    // An unknown type yields null and skips the shared setup below.
                    item = null;
                    break;
            }

            if (item != null)
            {
                // FID comes from T1.* and is the rule id, the value ParseEntityData filters items
                // by.
                item.CodeRuleId = Convert.ToInt64(reader["FID"]);

                item.Type = reader["FTYPE"].ToString();

                // Seq sets the item's position in ParseEntityData's ordering.
                item.Seq = Convert.ToInt32(reader["FSEQ"]);

                // '\0' stands for no character; ParseEntityData compares Seperator with 0 to
                // decide whether to append one.
                item.AddChar = reader["FADDCHAR"] is DBNull ||
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(reader["FADDCHAR"].ToString())
                ? '\0' : Convert.ToChar(reader["FADDCHAR"]);

                // AddStyle, CodeByType and CutStyle each fall back to "0" when the column is null.
                item.AddStyle = reader["FADDSTYLE"] is DBNull
                                    ? "0"
                                    : reader["FADDSTYLE"].ToString();

                item.BillInfo = _billInfo;

                item.CodeByType = reader["FCODEBY"] is DBNull
                                      ? "0"
                                      : reader["FCODEBY"].ToString();

                item.Context = _context;

                item.CutStyle = reader["FCUTSTYLE"] is DBNull
                                    ? "0"
                                    : reader["FCUTSTYLE"].ToString();

                item.Length = Convert.ToInt32(reader["FLENGTH"]);

                // Length and OldLength start equal, both read from FLENGTH.
                item.OldLength = Convert.ToInt32(reader["FLENGTH"]);

                item.MasterEntityKey = _masterEntityKey;

                item.ReChar = reader["FRECHAR"] is DBNull
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(reader["FRECHAR"].ToString())
                                  ? '\0'
                                  : Convert.ToChar(reader["FRECHAR"]);

                item.Seperator = reader["FSEPERATOR"] is DBNull
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(reader["FSEPERATOR"].ToString())
                                     ? '\0'
                                     : Convert.ToChar(reader["FSEPERATOR"]);

                item.FormatString = reader["FFORMATNUMBER"] is DBNull
                                        ? ""
                                        : reader["FFORMATNUMBER"].ToString();

                // A null FMUSTINPUT counts as required, so for such an item a failed fill makes
                // ParseEntityData return false.
                item.MustInput = reader["FMUSTINPUT"] is DBNull || reader["FMUSTINPUT"].ToString() == "1";

                // CodeElement is read together with CodeByType by GetCodeBy to choose how the item
                // contributes.
                item.CodeElement = reader["FCODEELEMENT"].ToString();
            }
            return item;
        }

        /// <summary>
        /// 初始化单据体的取值规则
        /// </summary>
        /// <returns></returns>
        protected abstract void InitFieldValueReader();
    }
}
