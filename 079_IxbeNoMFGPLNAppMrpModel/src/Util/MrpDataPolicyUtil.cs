/*
 * Copies values between a source data entity and a target bill as directed by an MRP policy
 * record, whose link rows each name a source field, a map type (constant, expression or field) and
 * a target key. GetMappingTargetFields turns those rows into "expression as property" select-list
 * items for SQL, with bracketed placeholders filled from a parameter cache. The policy-based
 * DoFieldMapping overloads read values from the target and write them onto the source at once.
 * GetFieldMappingHandle instead builds one FieldMapHandle delegate per row, which the handle-based
 * overloads replay for each entity between BeginInit and EndInit. Two further helpers resolve a
 * BOM row's organization from the BOM's use organization and its OrgFunctions list.
 */
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    /// <summary>
    /// 物料需求模型，字段映射逻辑
    /// </summary>
    public static class MrpDataPolicyUtil
    {
        
        /// <summary>
        /// Lock object used only to guard the one-time creation of _defaultEvaluator inside
        /// DefaultEvaluator.
        /// </summary>
        private static readonly object _lockObjects = new object();
        /// <summary>
        /// Shared by every caller once created; it stays null until DefaultEvaluator is first read.
        /// </summary>
        private static IExpressionEvaluator _defaultEvaluator;


        /// <summary>
        /// 根据规则单Id获取字段映射的源字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetMappingSourceFields(Context ctx, DynamicObject billLinkDataEntity)
        {
            // The policy entity is read through MrpPolicyView to reach its typed link rows.
            var billLinkView = (MrpPolicyView)billLinkDataEntity;
            IList<string> lstSrcFields = new List<string>();
            foreach (var billLinkRow in billLinkView.LinkEntityList)
            {
                // Rows whose source key is null, empty or whitespace carry no mapping and are
                // skipped; duplicates are kept, so a key listed on two rows appears twice in the
                // result.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billLinkRow.SrcFieldKey))
                {
                    continue;
                }
                lstSrcFields.Add(billLinkRow.SrcFieldKey);
            }
            // A policy with no usable rows yields an empty list, not null.
            return lstSrcFields;
        }


        /// <summary>
        /// 增加此方法的原因
        /// 例如：BOM+替代件
        /// 物料清单有替代件，按BOM展需要展开替代件 
        /// 但本质还是通过GetMappingTargetFields获取字段 所以不影响
        /// 
        /// 其他展开方式大部分都不会用到
        /// 只有BOM+替代件，需要使用动态SQL从bom查询替代件，需要这方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetMappingTargetFields(Context ctx, DynamicObject billLinkDataEntity)
        {
            // Passes an empty exclusion list, so every row whose source field resolves is
            // considered.
            return GetMappingTargetFields(ctx, billLinkDataEntity, new string[0]);
        }

        /// <summary>
        /// 根据规则单Id获取字段映射的目标字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetMappingTargetFields(Context ctx, DynamicObject billLinkDataEntity, IEnumerable<string> lstExceptKeys)
        {
            // Passes an empty parameter cache and no post-processing callback, so every expression
            // placeholder falls back to its inline default, or to null when it has none.
            return GetMappingTargetFields(ctx, billLinkDataEntity, lstExceptKeys, new Dictionary<string, string>(), null);
        }



        /// <summary>
        /// 根据规则单Id获取字段映射的目标字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetMappingTargetFields(Context ctx, DynamicObject billLinkDataEntity,
            IEnumerable<string> lstExceptKeys, Dictionary<string, string> dctParamCache = null,
            Func<Dictionary<string, string>, string, string> procVarFunc = null)
        {
            // Null arguments are replaced with empty collections, so the loop can call Contains
            // and TryGetValue without null checks.
            if (dctParamCache == null)
            {
                dctParamCache = new Dictionary<string, string>();
            }
            if (lstExceptKeys == null)
            {
                lstExceptKeys = new List<string>();
            }
            var billLinkView = (MrpPolicyView)billLinkDataEntity;
            // 引用单据及字段关联关系字段分录	t_PLN_BillFieldRelation
            var srcFormMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, billLinkView.SrcFormId_Id);
            // Source metadata resolves source properties; target metadata is needed only to detect
            // lot fields in the field branch.
            var dstFormMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, billLinkView.DstFormId_Id);
            // Each entry has the form "<target expression> as <source property name>"; for
            // example, a field row with target key FQTY and source property Qty yields "FQTY as
            // Qty".
            List<string> lstFields = new List<string>();
            foreach (var billLinkRow in billLinkView.LinkEntityList)
            {
                // The key is copied into a local, so the constant and expression branches can
                // rewrite it without changing the policy row.
                var strDstKey = billLinkRow.DstFieldKey;
                //获取源字段属性
                if (lstExceptKeys.Contains(billLinkRow.SrcFieldKey, new IgnoreCaseStringComparer()))
                {
                    // Exclusion is case-insensitive, so "fqty" in lstExceptKeys also skips a row
                    // whose source key is "FQTY".
                    continue;
                }
                // A row whose source field cannot be resolved on the source form produces no
                // select item at all.
                var dpSource = GetFieldDynamicProperty(billLinkRow.SrcFieldKey, srcFormMetadata.BusinessInfo, billLinkRow.SrcEntityKey);
                if (dpSource == null)
                {
                    continue;
                }
                var mapType = 0;
                // An empty or non-numeric MapType leaves mapType at 0. That value falls to the
                // default branch and is treated as a field mapping.
                int.TryParse(billLinkRow.MapType, out mapType);
                switch (mapType)
                {
                    case 1:// 1:常量;2:表达式;3:字段
                           // 去除默认常量值两侧可能存在的单引号
                        if(strDstKey==null)
                        {
                            strDstKey = "";
                        }
                        // All single quotes are removed before the value is quoted again, so an
                        // entered "'ABC'" becomes ABC here and then 'ABC' for a string property,
                        // never ''ABC''.
                        strDstKey =strDstKey.Replace("'", "");
                        // Turns the raw text into a SQL literal that suits the source property's
                        // type; see GetDstConstValue.
                        strDstKey =GetDstConstValue(ctx, dpSource, strDstKey);
                        break;
                    case 2: // 表达式
                        if (string.IsNullOrWhiteSpace(strDstKey))
                        {
                            // A blank expression adds no select item, because continue bypasses
                            // the Add after the switch.
                            continue;
                        }
                        // Replaces [NAME] and [NAME, default] placeholders with cached values
                        // before the expression is embedded in SQL.
                        ProcessVariableString(dctParamCache, ref strDstKey, procVarFunc);
                        break;
                    case 3: // 字段
                    default:
                        if (string.IsNullOrWhiteSpace(strDstKey))
                        {
                            continue;
                        }
                        // 用户可维护lot字段文本，匹配lot类型的文本字段
                        var lotSrcField = srcFormMetadata.BusinessInfo.GetField(billLinkRow.SrcFieldKey) as LotField;
                        var lotDstField = dstFormMetadata.BusinessInfo.GetField(billLinkRow.DstFieldKey) as LotField;
                        // When both ends are lot fields and the source has a text property, an
                        // extra item copies the target's text column, for example "FLOT_Text as
                        // LotText". The ordinary mapping is still added after the switch.
                        if (lotSrcField != null && lotDstField != null && !string.IsNullOrWhiteSpace(lotSrcField.TextPropertyName))
                        {
                            lstFields.Add(string.Format("{0}_Text as {1}", strDstKey, lotSrcField.TextPropertyName));
                        }
                        break;
                }
                // 源字段不为空，目标表达式不为空, 则增加此条映射
                lstFields.Add(string.Format("{0} as {1}", strDstKey, dpSource.Name));
            }
            // Items follow the order of the link rows.
            return lstFields;
        }
        private static string GetVariableParamValue(Context ctx, string formId, string fieldKey, Dictionary<string, DynamicObject> varDataEntities)
        {
            if (string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(fieldKey))
            {
                return "0";
            }
            if (varDataEntities == null)
            {
                return "0";
            }
            var formMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, formId);
            if (formMetadata == null)
            {
                return "0";
            }
            var varField = formMetadata.BusinessInfo.GetField(fieldKey);
            DynamicObject varDataEntity = null;
            if (varDataEntities.TryGetValue(formId, out varDataEntity))
            {
                var dyRow = new BOSDynamicRow(varDataEntity, varField.EntityKey, formMetadata.BusinessInfo);
                return dyRow.GetFieldSimpleValue(fieldKey) as string;
            }
            return "0";
        }

        /// <summary>
        /// Matches an optional run of spaces or tabs. The patterns below insert it between tokens
        /// so that padding inside brackets is tolerated.
        /// </summary>
        private static string CST_Pattern_NullString = @"[ \t]*";
        // 匹配正则表达式 - 日期；形如[###]，###中的内容指示返回值
        internal static string CST_Pattern_KsqlDateTime = string.Format(@"{{ts'[\d]{{4}}-[\d]{{1,2}}-[\d]{{1,2}}{0}[0-9]{{2}}:[0-9]{{2}}:[0-9]{{2}}'}}", CST_Pattern_NullString);
        // 匹配正则表达式 - 变量；形如[###, ===]，表达知###对===的引用
        internal static string CST_Pattern_SQLVAR = string.Format(@"(\[[a-zA-Z][^\[\],]*{0}[,]{0}(()|([0-9]*)|(\'[^\']*\')|({1})){0}\])|(\[[a-zA-Z][^\[\]]*{0}\])", CST_Pattern_NullString, CST_Pattern_KsqlDateTime);
        /// <summary>
        /// Matches either "[name, default]" or "[name]". The name starts with a letter, and the
        /// default may be empty, digits, a single-quoted string or a {ts'yyyy-m-d hh:mm:ss'}
        /// literal. For example, both "[QTY, 0]" and "[ORG]" match.
        /// </summary>
        internal static Regex Regex_Pattern_SQLVAR = new Regex(CST_Pattern_SQLVAR, RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Pattern for a bare identifier: a letter, then word characters, with optional surrounding
        /// spaces or tabs.
        /// </summary>
        internal static string CST_Pattern_NormalFieldName = string.Format(@"{0}[a-zA-Z]\w*{0}", CST_Pattern_NullString);

        // 处理目标表达式映射
        private static void ProcessVariableString(
            Dictionary<string, string> dctParamCache,
            ref string strDstKey, Func<Dictionary<string, string>, string, string> procVarFunc = null)
        {
            // A null cache leaves strDstKey exactly as it was.
            if (dctParamCache == null || dctParamCache.Count < 0)
            {
                return;
            }
            // Matches are enumerated from the expression as it stood when scanning began.
            // Replacements inside the loop rewrite strDstKey without restarting the scan.
            for (var matchedItem = Regex_Pattern_SQLVAR.Match(strDstKey); matchedItem != null && matchedItem.Success; matchedItem = matchedItem.NextMatch())
            {
                // The outer brackets are trimmed and the rest is split on commas. For example,
                // "[qty, 5]" gives the name QTY after upper-casing and the default 5.
                var matchedString = matchedItem.Value.Trim().Trim('[', ']');
                string[] matchedArray = matchedString.Split(',');
                var paramName = string.Empty;
                var paramValue = string.Empty;
                // With no inline default, an unknown parameter is replaced by the SQL keyword
                // null.
                var defaultValue = "null";
                if (matchedArray.Length >= 1)
                {
                    // Names are upper-cased before lookup, so keys in dctParamCache must be
                    // upper-case to be found.
                    paramName = matchedArray[0].Trim().ToUpper();
                }
                if (matchedArray.Length >= 2)
                {
                    defaultValue = matchedArray[1].Trim();
                }
                // A cached value takes precedence over the inline default. With cache {QTY: "10"},
                // "[qty, 5]" becomes 10; without that entry it becomes 5.
                if (!dctParamCache.TryGetValue(paramName, out paramValue))
                {
                    paramValue = defaultValue;
                }
                // Brackets are escaped so the matched text can be used as a regex pattern for the
                // replacement below.
                var regStrMatch = matchedItem.Value.Replace("[", @"\[").Replace("]", @"\]");
                // Replaces every case-insensitive occurrence of this placeholder, so a placeholder
                // written twice is substituted in one pass.
                strDstKey = Regex.Replace(strDstKey, regStrMatch, string.Format("{0}", paramValue), RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

                if (procVarFunc != null)
                {
                    // The optional callback receives the cache and the partly substituted
                    // expression after each placeholder, and its return value replaces the
                    // expression.
                    strDstKey = procVarFunc(dctParamCache, strDstKey);
                }
            }
        }

        // 获取【目标】-常量字符串内容
        private static string GetDstConstValue(Context ctx, DynamicProperty dpSource, string strDstKey)
        {
            // Builds SQL literal text, unlike GetFieldConstValue, which builds a CLR value.
            if (dpSource.PropertyType == typeof(string))
            {
                // String constants are wrapped in single quotes. A blank string becomes '' on SQL
                // Server and a quoted single space on other databases.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? (ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "''" : "' '") : string.Format("'{0}'", strDstKey);
            }
            else if (dpSource.PropertyType == typeof(bool) || dpSource.PropertyType == typeof(bool?))
            {
                // Boolean constants become quoted text, and a blank value means '0'.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? "'0'" : string.Format("'{0}'", strDstKey);
            }
            else if (dpSource.PropertyType == typeof(DateTime) || dpSource.PropertyType == typeof(DateTime?))
            {
                // Convert StringValue to DBDateTime 
                DateTime dtFin = KDTimeZone.MinSystemDateTime;
                // A parsable date is written with KsqlStr; text that does not parse becomes the
                // literal null.
                if (DateTime.TryParse(strDstKey, out dtFin))
                {
                    strDstKey = dtFin.KsqlStr();
                }
                else
                {
                    strDstKey = "null";
                }
            }
            else if (typeof(ValueType).IsAssignableFrom(dpSource.PropertyType))
            {
                // Other value types, such as numbers and ids, are emitted without quotes; blank
                // becomes 0 and "12.5" stays 12.5.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? "0" : strDstKey;
            }
            else
            {
                // Any other reference type emits the raw text, or null when the text is blank.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? "null" : strDstKey;
            }
            return strDstKey;
        }
        /// <summary>
        /// 字段映射方法一
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <param name="sourceDataEntity"></param>
        /// <param name="targetDataEntity"></param>
        /// <param name="getValueHandler"></param>
        public static void DoFieldMapping(Context ctx, DynamicObject billLinkDataEntity, DynamicObject sourceDataEntity, DynamicObject targetDataEntity, Func<string, object> getValueHandler = null)
        {
            // Copies values from targetDataEntity onto sourceDataEntity right away, one link row
            // at a time. Nothing happens when either form id on the policy is blank.
            var billLinkView = (MrpPolicyView)billLinkDataEntity;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billLinkView.SrcFormId_Id) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billLinkView.DstFormId_Id))
            {
                return;
            }
            var srcFormMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, billLinkView.SrcFormId_Id);
            var dstFormMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, billLinkView.DstFormId_Id);
            // 租户汇总的时候，目标单的关键字段，一定需要有的，不然后继的引用映射赋值等也无法实现
            // 现在用动态行来创建目标单据
            var dynamicRow = new MrpDynamicRow(billLinkView.DstControlEntity, dstFormMetadata.BusinessInfo, getValueHandler);
            // The row is bound to targetDataEntity before the loop, so field lookups and
            // expressions read from that entity.
            dynamicRow.SetRowContext(targetDataEntity, -1);
            foreach (var billLinkRow in billLinkView.LinkEntityList)
            {
                object targetValue = null;
                var dpSource = GetFieldDynamicProperty(billLinkRow.SrcFieldKey, srcFormMetadata.BusinessInfo, billLinkRow.SrcEntityKey);
                if (dpSource == null)
                {
                    continue;
                }
                var mapType = 0;
                int.TryParse(billLinkRow.MapType, out mapType);
                switch (mapType)
                {
                    case 1:// 1:常量;2:表达式;3:字段
                        // Constants are parsed into the source property's CLR type rather than
                        // turned into SQL text.
                        targetValue = GetFieldConstValue(dpSource, billLinkRow.DstFieldKey);
                        break;
                    case 2: // 表达式
                        if (string.IsNullOrWhiteSpace(billLinkRow.DstFieldKey))
                        {
                            continue;
                        }
                        var PriceExpr = new BOSExpression(
                            billLinkRow.DstFieldKey, ExpressionKind.CalculateField);
                        // The expression is evaluated against the dynamic row, with
                        // targetDataEntity as the active row.
                        targetValue = CalcExprParser.GetExpressionValue(new VerifyExpressionParameter(dynamicRow, PriceExpr, null) { Context = ctx, ActiveRow = targetDataEntity });
                        break;
                    case 3: // 字段
                    default:
                        if (string.IsNullOrWhiteSpace(billLinkRow.DstFieldKey))
                        {
                            continue;
                        }
                        // A field mapping reads the target field's simple value through the
                        // dynamic row.
                        targetValue = dynamicRow.GetFieldSimpleValue(billLinkRow.DstFieldKey);
                        break;
                }
                // Base-data values can arrive wrapped as System.Dynamic.DynamicObject. The inner
                // ActiveObject is unwrapped, and when the source property is a value type (an id),
                // only its primary key is kept.
                if (targetValue is System.Dynamic.DynamicObject)
                {
                    targetValue = ((dynamic)targetValue).ActiveObject; // 获取最核心的DynamicObject
                    if (targetValue is DynamicObject && typeof(ValueType).IsAssignableFrom(dpSource.PropertyType))
                    {
                        targetValue = OrmUtils.GetPrimaryKeyValue(targetValue as DynamicObject);
                    }
                }
                // Values are read from the target and stored into sourceDataEntity, so the source
                // entity is the one that changes.
                dpSource.SetValue(sourceDataEntity, targetValue);
            }
        }

        //增加一个方法，用于为多目单据的汇总创建的空白数据字段映射
        /// <summary>
        /// 字段映射方法二
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <param name="sourceDataEntity"></param>
        /// <param name="targetDataEntity"></param>
        public static void DoFieldMapping(Context ctx, DynamicObject billLinkDataEntity, DynamicObject sourceDataEntity, Dictionary<string, DynamicRowModel> targetDataEntity)
        {
            // Works like the overload above, except that each row reads from the row model stored
            // under its DstEntityKey in targetDataEntity.
            var billLinkView = (MrpPolicyView)billLinkDataEntity;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billLinkView.SrcFormId_Id) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billLinkView.DstFormId_Id))
            {
                return;
            }
            var srcFormMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, billLinkView.SrcFormId_Id);
            AppMetadataContext.LoadWithNoVerCheck(ctx, billLinkView.DstFormId_Id);
            // 租户汇总的时候，目标单的关键字段，一定需要有的，不然后继的引用映射赋值等也无法实现
            foreach (var billLinkRow in billLinkView.LinkEntityList)
            {
                object targetValue = null;
                // Quotes are stripped from DstFieldKey on the policy row itself, so the change
                // persists for any later use of the same policy object.
                billLinkRow.DstFieldKey = billLinkRow.DstFieldKey == null ? null : billLinkRow.DstFieldKey.Replace("'", "");
                DynamicRowModel dynamicRow = null;
                var dpSource = GetFieldDynamicProperty(billLinkRow.SrcFieldKey, srcFormMetadata.BusinessInfo, billLinkRow.SrcEntityKey);
                if (dpSource == null)
                {
                    continue;
                }
                // When the entity key is missing, dynamicRow stays null. Constant rows still map,
                // but expression and field rows are skipped.
                targetDataEntity.TryGetValue(billLinkRow.DstEntityKey, out dynamicRow);
                var mapType = 0;
                int.TryParse(billLinkRow.MapType, out mapType);
                switch (mapType)
                {
                    case 1:// 1:常量;2:表达式;3:字段
                        targetValue = GetFieldConstValue(dpSource, billLinkRow.DstFieldKey);
                        break;
                    case 2: // 表达式
                        if (dynamicRow == null)
                        {
                            continue;
                        }
                        var PriceExpr = new BOSExpression(
                            billLinkRow.DstFieldKey, ExpressionKind.CalculateField);
                        // The active row is the row model's own ActiveObject, so each entity key
                        // is evaluated against its own data.
                        targetValue = CalcExprParser.GetExpressionValue(new VerifyExpressionParameter(dynamicRow, PriceExpr, null) { Context = ctx, ActiveRow = dynamicRow.ActiveObject });
                        break;
                    case 3: // 字段
                    default:
                        if (dynamicRow == null)
                        {
                            continue;
                        }
                        targetValue = dynamicRow.GetFieldSimpleValue(billLinkRow.DstFieldKey);
                        break;
                }
                if (targetValue is System.Dynamic.DynamicObject)
                {
                    targetValue = ((dynamic)targetValue).ActiveObject; // 获取最核心的DynamicObject
                    if (targetValue is DynamicObject && typeof(ValueType).IsAssignableFrom(dpSource.PropertyType))
                    {
                        targetValue = OrmUtils.GetPrimaryKeyValue(targetValue as DynamicObject);
                    }
                }
                dpSource.SetValue(sourceDataEntity, targetValue);
            }
        }

        /// <summary>
        /// 字段映射方法三
        /// </summary>
        /// <param name="handles"></param>
        /// <param name="sourceDataEntity"></param>
        /// <param name="targetDataEntity"></param>
        public static void DoFieldMapping(List<FieldMapHandle> handles, DynamicObject sourceDataEntity, Dictionary<string, DynamicRowModel> targetDataEntity)
        {
            // The entity is marked dirty before any assignment, as in the callback overload below.
            // BeginInit and EndInit bracket all handle writes as a single batch.
            sourceDataEntity.DataEntityState.SetDirty(true);
            ((ISupportInitialize)sourceDataEntity).BeginInit();
            foreach (var handle in handles)
            {
                // Handles run in link-row order, so a later row that maps the same source field
                // overwrites an earlier one.
                handle.MapValueByMulTarget(sourceDataEntity, targetDataEntity);
            }
            ((ISupportInitialize)sourceDataEntity).EndInit();
        }
        /// <summary>
        /// 字段映射方法四
        /// </summary>
        /// <param name="handles"></param>
        /// <param name="sourceDataEntity"></param>
        /// <param name="targetDataEntity"></param>
        /// <param name="getValueHandler"></param>
        public static void DoFieldMapping(List<FieldMapHandle> handles, DynamicObject sourceDataEntity, DynamicObject targetDataEntity, Func<string, object> getValueHandler = null)
        {
            sourceDataEntity.DataEntityState.SetDirty(true); // 使用批量赋值规则，如果非dirty，则不让赋值（有实现避免因为非dirty，导致没有赋值到数据库），影响后续的单据转换。[bug 769697 ]
            ((ISupportInitialize)sourceDataEntity).BeginInit();
            // Pair this overload with handles built with isMulTargetSource false;
            // GetFieldMappingHandle sets only MapValueByMulTarget on the other kind.
            foreach (var handle in handles)
            {
                ((Action<DynamicObject, DynamicObject, Func<string, object>>)handle.MapValueByCallBack)(sourceDataEntity, targetDataEntity, getValueHandler);
            }
            ((ISupportInitialize)sourceDataEntity).EndInit();
        }

        /// <summary>
        /// 字段映射方法五
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkDataEntity"></param>
        /// <param name="isMulTargetSource"></param>
        /// <returns></returns>
        public static List<FieldMapHandle> GetFieldMappingHandle(Context ctx, DynamicObject billLinkDataEntity, bool isMulTargetSource = false)
        {
            // Builds the handles once per policy, so mapping many entities only replays delegates.
            // A blank form id yields an empty list.
            var billLinkView = (MrpPolicyView)billLinkDataEntity;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billLinkView.SrcFormId_Id) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billLinkView.DstFormId_Id))
            {
                return new List<FieldMapHandle>();
            }
            var srcFormMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, billLinkView.SrcFormId_Id);
            var dstFormMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, billLinkView.DstFormId_Id);
            var rValue = new List<FieldMapHandle>();
            // A single row-model cache is shared by all callback handles from this call, so
            // handles that target the same entity reuse one MrpDynamicRow.
            var MulDstRowModelCache = new Dictionary<string, DynamicRowModel>();
            foreach (var billLinkRow in billLinkView.LinkEntityList)
            {
                FieldMapHandle handle = null;
                // True builds dictionary-based handles for the Dictionary<string, DynamicRowModel>
                // overload; false builds callback handles for the single target-entity overload.
                if (isMulTargetSource)
                {
                    handle = GetFieldMapHandle(ctx, billLinkView, billLinkRow, srcFormMetadata.BusinessInfo, dstFormMetadata.BusinessInfo);
                }
                else
                {
                    handle = GetFieldMapHandleByCallBack(ctx, MulDstRowModelCache, billLinkView, billLinkRow, srcFormMetadata.BusinessInfo, dstFormMetadata.BusinessInfo);
                }
                // Rows whose source field cannot be resolved return null and are left out.
                if (handle != null)
                {
                    rValue.Add(handle);
                }
            }
            return rValue;
        }

        // 普通的赋值逻辑，某单据一对一的映射关系，可以直接使用这套逻辑
        /// <summary>
        /// 字段映射方法六
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billLinkView"></param>
        /// <returns></returns>
        private static FieldMapHandle GetFieldMapHandle(Context ctx,
            MrpPolicyView billLinkView,
            MrpPolicyView.LinkEntity billLinkRow,
            BusinessInfo sourceBusinessInfo,
            BusinessInfo targetBusinessInfo)
        {
            Action<DynamicObject, Dictionary<string, DynamicRowModel>> action;

            // 目标表达式是浅拷贝给源字段的，所以多对类型赋值，会导致目标表达式的值丢失
            billLinkRow.DstFieldKey = billLinkRow.DstFieldKey == null ? null : billLinkRow.DstFieldKey.Replace("'", "");

            // Resolved once, when the handle is built; every replay writes through these
            // properties.
            var dpSource = GetFieldDynamicProperty(billLinkRow.SrcFieldKey, sourceBusinessInfo, billLinkRow.SrcEntityKey);
            // When the source has a lot-text property, the field branch also writes the lot's
            // Number, or the raw value, into it.
            var dpLotTextSource = MFGBillFieldLinkUtil.GetLotFieldDynamicProperty(billLinkRow.SrcFieldKey, sourceBusinessInfo, billLinkRow.SrcEntityKey);
            if (dpSource == null)
            {
                return null;
            }
            // The returned getter looks up DstEntityKey in the dictionary supplied at replay time,
            // so the caller's keys must match the policy's entity keys.
            var fieldDataObjectHandle = GetFieldDataObjectHandle(billLinkRow.DstEntityKey);
            action = null;
            // targetValue is captured by the closures and shared by every call of this handle.
            // Each replay overwrites it before use; for constants it is computed once, here.
            object targetValue = null;
            var mapType = 0;
            int.TryParse(billLinkRow.MapType, out mapType);
            switch (mapType)
            {
                case 1:// 1:常量;2:表达式;3:字段
                    // The constant is converted when the handle is built, so every replay assigns
                    // the same object.
                    targetValue = GetFieldConstValue(dpSource, billLinkRow.DstFieldKey);
                    action = action ?? ((sourceDataEntity, targetDataEntity) =>
                    {
                        dpSource.SetValue(sourceDataEntity, targetValue);
                    });
                    break;
                case 2: // 表达式
                    // A new BOSExpression is built from DstFieldKey on each call and evaluated
                    // against the given row model.
                    Func<DynamicRowModel, object> getValueHandle = targetDynamicRow =>
                    {
                        var PriceExpr = new BOSExpression(
                            billLinkRow.DstFieldKey, ExpressionKind.CalculateField);
                        targetValue = CalcExprParser.GetExpressionValue(new VerifyExpressionParameter(targetDynamicRow, PriceExpr, null) { Context = ctx, ActiveRow = targetDynamicRow.ActiveObject });
                        return targetValue;
                    };
                    action = action ?? ((sourceDataEntity, targetDataEntity) =>
                    {
                        DynamicRowModel targetDynamicRow = fieldDataObjectHandle(targetDataEntity);
                        // When no row model exists for the entity key, the source field is left
                        // untouched rather than cleared.
                        if (targetDynamicRow == null)
                        {
                            return;
                        }
                        targetValue = getValueHandle(targetDynamicRow);
                        dpSource.SetValue(sourceDataEntity, targetValue);
                    });
                    break;
                case 3: // 字段
                default:
                    action = action ?? ((sourceDataEntity, targetDataEntity) =>
                        {
                            DynamicRowModel targetDynamicRow = fieldDataObjectHandle(targetDataEntity);
                            if (targetDynamicRow == null)
                            {
                                return;
                            }
                            // The unwrapping of dynamic wrappers and the reduction to an id below
                            // follow the same rule as DoFieldMapping.
                            targetValue = targetDynamicRow.GetFieldSimpleValue(billLinkRow.DstFieldKey);
                            if (targetValue is System.Dynamic.DynamicObject)
                            {
                                targetValue = ((dynamic)targetValue).ActiveObject; // 获取最核心的DynamicObject
                                if (targetValue is DynamicObject && typeof(ValueType).IsAssignableFrom(dpSource.PropertyType))
                                {
                                    targetValue = OrmUtils.GetPrimaryKeyValue(targetValue as DynamicObject);
                                }
                            }
                            dpSource.SetValue(sourceDataEntity, targetValue);
                            if (dpLotTextSource != null)
                            {
                                // GetFieldValue returns the raw value. A non-empty DynamicObject
                                // contributes its "Number" property; any other non-null value is
                                // written as it is.
                                var objValue = targetDynamicRow.GetFieldValue(billLinkRow.DstFieldKey);
                                if (objValue != null)
                                {
                                    var dyObj = objValue as DynamicObject;
                                    if (!dyObj.IsNullOrEmpty())
                                    {
                                        dpLotTextSource.SetValue(sourceDataEntity, dyObj["Number"]);
                                    }
                                    else
                                    {
                                        dpLotTextSource.SetValue(sourceDataEntity, objValue);
                                    }
                                }
                            }
                        });
                    break;
            }
            if (action == null)
            {
                return null;
            }
            return action != null ? new FieldMapHandle { MapValueByMulTarget = action } : null;
        }

        // 多目单据转化赋值，为了避免一次性同时处理的情况，先获取源单已为空的【单据体行】，再装载对应的目标单据映射关系
        // 这样可以提升多目标单据转化的速度
        // 一次获取赋值所需要的对象    
        private static FieldMapHandle GetFieldMapHandleByCallBack(Context ctx,
            Dictionary<string, DynamicRowModel> rowModelCache,
            MrpPolicyView billLinkView,
            MrpPolicyView.LinkEntity billLinkRow,
            BusinessInfo sourceBusinessInfo,
            BusinessInfo targetBusinessInfo)
        {
            Action<DynamicObject, DynamicObject, Func<string, object>> action;

            // The source property and the lot-text property are resolved once, when the handle is
            // built.
            var dpSource = GetFieldDynamicProperty(billLinkRow.SrcFieldKey, sourceBusinessInfo, billLinkRow.SrcEntityKey);
            var dpLotTextSource = MFGBillFieldLinkUtil.GetLotFieldDynamicProperty(billLinkRow.SrcFieldKey, sourceBusinessInfo, billLinkRow.SrcEntityKey);
            if (dpSource == null)
            {
                return null;
            }

            // Picks the row model a mapping reads from. By default this is the policy's
            // DstControlEntity, but a DstEntityKey that names a SubHeadEntity gets its own model,
            // cached under that entity's key.
            Func<DynamicObject, Func<string, object>, DynamicRowModel> fieldDataObjectHandle = (targetDataEntity, getValueHandler) =>
            {
                DynamicRowModel target = null;
                string rowModelCacheKey = billLinkView.DstControlEntity;
                Entity entity = null;
                if (!string.IsNullOrWhiteSpace(billLinkRow.DstEntityKey))
                {
                    entity = targetBusinessInfo.GetEntity(billLinkRow.DstEntityKey);
                    if (entity != null && entity is SubHeadEntity)
                    {
                        rowModelCacheKey = billLinkRow.DstEntityKey;
                    }
                }
                // Models are created lazily with the getValueHandler of the first call that needs
                // them. Later calls reuse that model and keep the first handler.
                if (!rowModelCache.TryGetValue(rowModelCacheKey, out target))
                {
                    target = new MrpDynamicRow(rowModelCacheKey, targetBusinessInfo, getValueHandler);
                    rowModelCache.Add(rowModelCacheKey, target);
                }
                SubHeadEntity row = entity as SubHeadEntity;
                if (row != null)
                {
                    // For a sub-head entity, the model is bound to the first element of that
                    // entity's collection on the target, or to the target entity itself when the
                    // collection is empty.
                    DynamicObjectCollection entitys = targetDataEntity.GetDynamicObjectItemValue<DynamicObjectCollection>(row.EntryName, null);
                    if (!entitys.IsEmpty<DynamicObject>())
                    {
                        target.SetRowContext(entitys.FirstOrDefault(), -1);
                    }
                    else
                    {
                        target.SetRowContext(targetDataEntity, -1);
                    }
                }
                else
                {
                    // Every other case is bound to the whole target entity. The binding is
                    // refreshed on every call because the cached model is shared across entities.
                    target.SetRowContext(targetDataEntity, -1);
                }
                return target;
            };

            action = null;
            object targetValue = null;
            var mapType = 0;
            int.TryParse(billLinkRow.MapType, out mapType);
            switch (mapType)
            {
                case 1:// 1:常量;2:表达式;3:字段
                    // The constant is converted once here and assigned unchanged on every replay.
                    targetValue = GetFieldConstValue(dpSource, billLinkRow.DstFieldKey);
                    action = action ?? ((sourceDataEntity, targetDataEntity, getValueHandler) =>
                    {
                        dpSource.SetValue(sourceDataEntity, targetValue);
                    });
                    break;
                case 2: // 表达式
                    Func<DynamicRowModel, object> getValueHandle = targetDynamicRow =>
                    {
                        var PriceExpr = new BOSExpression(
                            billLinkRow.DstFieldKey, ExpressionKind.CalculateField);
                        return CalcExprParser.GetExpressionValue(new VerifyExpressionParameter(targetDynamicRow, PriceExpr, null) { Context = ctx, ActiveRow = targetDynamicRow.ActiveObject });
                    };
                    // The blank-key check happens at replay time. No null check on the row model
                    // is needed, because fieldDataObjectHandle always returns one.
                    action = action ?? ((sourceDataEntity, targetDataEntity, getValueHandler) =>
                    {
                        // 查找行级的目标单据
                        if (string.IsNullOrWhiteSpace(billLinkRow.DstFieldKey))
                        {
                            return;
                        }
                        var targetDynamicRow = fieldDataObjectHandle(targetDataEntity, getValueHandler);
                        targetValue = getValueHandle(targetDynamicRow);
                        dpSource.SetValue(sourceDataEntity, targetValue);
                    });
                    break;
                case 3: // 字段
                default:
                    action = action ?? ((sourceDataEntity, targetDataEntity, getValueHandler) =>
                    {
                        // 查找行级的目标单据
                        if (string.IsNullOrWhiteSpace(billLinkRow.DstFieldKey))
                        {
                            return;
                        }
                        var targetDynamicRow = fieldDataObjectHandle(targetDataEntity, getValueHandler);
                        // As in the other builders, a wrapped base-data value is unwrapped and
                        // reduced to its primary key when the source property is a value type.
                        targetValue = targetDynamicRow.GetFieldSimpleValue(billLinkRow.DstFieldKey);
                        if (targetValue is System.Dynamic.DynamicObject)
                        {
                            targetValue = ((dynamic)targetValue).ActiveObject; // 获取最核心的DynamicObject
                            if (targetValue is DynamicObject && typeof(ValueType).IsAssignableFrom(dpSource.PropertyType))
                            {
                                targetValue = OrmUtils.GetPrimaryKeyValue(targetValue as DynamicObject);
                            }
                        }
                        dpSource.SetValue(sourceDataEntity, targetValue);
                        if (dpLotTextSource != null)
                        {
                            // The lot-text property receives the referenced object's "Number", or
                            // the raw value when it is not a non-empty DynamicObject.
                            var objValue = targetDynamicRow.GetFieldValue(billLinkRow.DstFieldKey);
                            if (objValue != null)
                            {
                                var dyObj = objValue as DynamicObject;
                                if (!dyObj.IsNullOrEmpty())
                                {
                                    dpLotTextSource.SetValue(sourceDataEntity, dyObj["Number"]);
                                }
                                else
                                {
                                    dpLotTextSource.SetValue(sourceDataEntity, objValue);
                                }
                            }

                        }
                    });
                    break;
            }
            if (action == null)
            {
                return null;
            }
            return action != null ? new FieldMapHandle { MapValueByCallBack = action } : null;
        }

        /// <summary>
        /// Returns a closure that takes the row model for entityKey from a dictionary supplied
        /// later, or null when the key is absent.
        /// </summary>
        private static Func<Dictionary<string, DynamicRowModel>, DynamicRowModel> GetFieldDataObjectHandle(string entityKey)
        {
            Func<Dictionary<string, DynamicRowModel>, DynamicRowModel> dataGetDataObjectHandle = dataEntity =>
            {
                DynamicRowModel targetRowModel = null;
                dataEntity.TryGetValue(entityKey, out targetRowModel);
                return targetRowModel;
            };
            return dataGetDataObjectHandle;
        }

        /// <summary>
        /// Converts the text to the source property's CLR type for direct assignment; it is the
        /// counterpart of GetDstConstValue, which builds SQL text.
        /// </summary>
        private static object GetFieldConstValue(DynamicProperty dpSource, string strDstConstValue)
        {
            object constValue = null;
            if (dpSource.PropertyType == typeof(string))
            {
                constValue = strDstConstValue;
            }
            else if (dpSource.PropertyType == typeof(bool) || dpSource.PropertyType == typeof(bool?))
            {
                bool boolVal = false;
                // Only "true" or "false", in any case, parse successfully; "1" or blank gives
                // false.
                bool.TryParse(strDstConstValue, out boolVal);
                constValue = boolVal;
            }
            else if (dpSource.PropertyType == typeof(DateTime) || dpSource.PropertyType == typeof(DateTime?))
            {
                DateTime dtmVal = KDTimeZone.MinSystemDateTime;
                // Text that does not parse yields DateTime.MinValue, because TryParse overwrites
                // the MinSystemDateTime seed with default on failure.
                DateTime.TryParse(strDstConstValue, out dtmVal);
                constValue = dtmVal;
            }
            else if (typeof(ValueType).IsAssignableFrom(dpSource.PropertyType))
            {
                // Blank gives a boxed int 0 whatever the numeric type. Otherwise
                // Convert.ChangeType parses the text using the current culture and throws on text
                // that does not parse.
                constValue = string.IsNullOrWhiteSpace(strDstConstValue) ? 0 : Convert.ChangeType(strDstConstValue, dpSource.PropertyType);
            }
            else
            {
                // Other reference types keep the text, and blank becomes null.
                constValue = string.IsNullOrWhiteSpace(strDstConstValue) ? null : strDstConstValue;
            }
            return constValue;
        }

        /// <summary>
        /// For a declared field this returns the field's property. Base-data and related flex-group
        /// fields return their id property instead, so mapped ids can be assigned directly.
        /// </summary>
        private static DynamicProperty GetFieldDynamicProperty(string fieldKey, BusinessInfo businessInfo, string entityKey)
        {
            DynamicProperty rValue = null;
            var field = businessInfo.GetField(fieldKey);
            if (field != null)
            {
                rValue = field.DynamicProperty;
                if (field is BaseDataField)
                {
                    rValue = (field as BaseDataField).RefIDDynamicProperty;
                }
                if (field is RelatedFlexGroupField)
                {
                    rValue = (field as RelatedFlexGroupField).RefIDDynamicProperty;
                }
            }
            else
            {
                // Keys that are not declared fields are compared case-insensitively with the
                // form's master-key, form-id and primary-key names, and then with "<entity
                // key>_<entry PK name>". For example, entity FEntity with entry key FEntryID
                // matches "FEntity_FEntryID". Null is returned when nothing matches.
                var entity = businessInfo.GetEntity(entityKey);
                if (StringUtils.EqualsIgnoreCase(fieldKey, businessInfo.GetForm().MasterPKFieldName))
                {
                    rValue = businessInfo.GetForm().MasterIdDynamicProperty;
                }
                else if (StringUtils.EqualsIgnoreCase(fieldKey, businessInfo.GetForm().FormIdFieldName))
                {
                    rValue = businessInfo.GetForm().FormIdDynamicProperty;
                }
                else if (entity != null && StringUtils.EqualsIgnoreCase(fieldKey, businessInfo.GetForm().PkFieldName))
                {
                    rValue = entity.DynamicObjectType.PrimaryKey;
                }
                else if (entity != null && StringUtils.EqualsIgnoreCase(string.Format("{0}_{1}", entity.Key, entity.EntryPkFieldName), fieldKey))
                {
                    rValue = entity.DynamicObjectType.PrimaryKey;
                }
            }
            return rValue;
        }

        /// <summary>
        /// Double-checked locking: the outer check avoids taking the lock once the evaluator
        /// exists, and the inner check stops two threads that both saw null from creating two
        /// evaluators.
        /// </summary>
        public static IExpressionEvaluator DefaultEvaluator
        {
            get
            {
                // 每次有创建，且只需要该引擎做简单的寄存器用
                if (_defaultEvaluator == null)
                {
                    // 双重锁定 
                    lock (_lockObjects)
                    {
                        if (_defaultEvaluator == null)
                        {
                            _defaultEvaluator = ExpressionFactory.Create();
                        }
                    }
                }
                return _defaultEvaluator;
            }
        }

        /// <summary>
        /// 获取校验后的物料清单BOM表身中的供应组织ID；
        /// 如果为空，取BOM的使用组织；如果BOM的使用组织不是组织机构，则切换为有效的组织机构BOM表身供应组织为空，使用BOM中使用组织；
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bomEntryRowSupplyOrgId"></param>
        /// <param name="bomid"></param>
        /// <returns></returns>
        public static long GetValidateBomEntryPickOrgId(Context ctx, long bomEntryRowSupplyOrgId, long bomid, IExtendServiceProvider provider)
        {
            // A non-zero supply organization id is returned unchanged; only 0 triggers the BOM
            // lookup.
            long rst = bomEntryRowSupplyOrgId;
            if (rst == 0)
            {
                //取物料清单BOM中组织
                long useOrgId = 0;
                var bom = provider.GetService<MrpMetadataContext>().BomMetadata;
                var orgMetaData = provider.GetService<MrpMetadataContext>().OrgMetadata;

                // Loads the BOM by id through the view service's cache, typed by the BOM metadata
                // taken from the provider's MrpMetadataContext.
                var bomDataobjs = AppServiceContext.ViewService.LoadWithCache(ctx, new object[] { bomid }, bom.BusinessInfo.GetDynamicObjectType(), false, null);
                DynamicObject bomData = null;
                if (bomDataobjs != null)
                    bomData = bomDataobjs.FirstOrDefault();

                // The BOM's use organization becomes the provisional result.
                useOrgId = ((BomView)bomData).UseOrgId_Id;
                rst = useOrgId;

                var orgDataobjs = AppServiceContext.ViewService.LoadWithCache(ctx, new object[] { useOrgId }, orgMetaData.BusinessInfo.GetDynamicObjectType(), false, null);
                DynamicObject orgData = null;
                if (orgDataobjs != null)
                    orgData = orgDataobjs.FirstOrDefault(); ;

                string[] orgFunctions = new string[] { };

                if (orgData != null)
                    orgFunctions = orgData["OrgFunctions"].ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                // When the list contains "103", the use organization is kept. Otherwise the
                // organization is looked up through IPLNCommonService with relation code "102" and
                // the ORG_BizRelation form.
                if (orgFunctions.Contains("103"))
                {
                    rst = useOrgId;
                }
                else
                {
                    IPLNCommonService iPLNCommonService = AppServiceContext.GetMFGService<IPLNCommonService>();
                    rst = iPLNCommonService.GetOrgByBizRelation(ctx, useOrgId, AppServiceContext.MetadataService.Load(ctx, "ORG_BizRelation", true) as FormMetadata, "102");
                }
            }

            return rst;
        }

        /// <summary>
        /// BOM切换后的物料清单BOM表身中的供应组织ID；
        /// 如果为空，取BOM的使用组织；如果BOM的使用组织不是组织机构，则切换为有效的组织机构BOM表身供应组织为空，使用BOM中使用组织；
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="bomUseOrgId"></param>
        /// <returns></returns>
        public static long GetValidateBomEntryPickOrgId(IExtendServiceProvider provider, long bomUseOrgId)
        {
            //取物料清单BOM中组织
            long useOrgId = 0, rst;
            var bom = provider.GetService<MrpMetadataContext>().BomMetadata;
            var orgMetaData = provider.GetService<MrpMetadataContext>().OrgMetadata;
            // Unlike the overload above, the context comes from the provider, and the lookup
            // starts directly from a known BOM use organization.
            var ctx = provider.GetService<Context>();

            // Loads the organization record through the view service's cache to read its
            // OrgFunctions.
            var orgDataobjs = AppServiceContext.ViewService.LoadWithCache(ctx, new object[] { bomUseOrgId }, orgMetaData.BusinessInfo.GetDynamicObjectType(), false, null);
            DynamicObject orgData = null;
            if (orgDataobjs != null)
                orgData = orgDataobjs.FirstOrDefault(); ;
            
            // rst starts at 0, but both branches below assign it before it is returned.
            rst = useOrgId;

            string[] orgFunctions = new string[] { };

            if (orgData != null)
                orgFunctions = orgData["OrgFunctions"].ToString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // This follows the same rule as the overload above: "103" in the list keeps
            // bomUseOrgId, and any other list resolves through the business-relation lookup with
            // code "102".
            if (orgFunctions.Contains("103"))
            {
                rst = bomUseOrgId;
            }
            else
            {
                IPLNCommonService iPLNCommonService = AppServiceContext.GetMFGService<IPLNCommonService>();
                rst = iPLNCommonService.GetOrgByBizRelation(ctx, bomUseOrgId, AppServiceContext.MetadataService.Load(ctx, "ORG_BizRelation", true) as FormMetadata, "102");
            }

            return rst;
        }
    }
}
