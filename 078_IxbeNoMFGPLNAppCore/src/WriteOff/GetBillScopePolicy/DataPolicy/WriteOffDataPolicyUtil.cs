/*
 * Builds SQL select-list items that map source-bill fields to target-bill expressions for
 * write-off data fetching. It also creates the data-fetching policy objects named in a
 * configuration string. GetMappingTargetFields walks each field link of a mapping row and resolves
 * the source property through GetFieldDynamicProperty. It then turns the target key into one of
 * three things: a typed constant (GetDstConstValue), a variable-substituted expression
 * (ProcessVariableString) or a plain field expression. Each result is aliased with the source
 * property name. Variable substitution relies on a regex compiled once from the static pattern
 * fields. CreateWriteOffDataPolicies does not touch the mapping path and returns initialised
 * policies in configuration order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN.WriteOff;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy.DataPolicy
{
    /// <summary>
    /// 核销取数策略工具类
    /// </summary>
    public static class WriteOffDataPolicyUtil
    {
        /// <summary>
        /// 构建需要查询的目标单据字段清单
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billLinkDataEntity">源单、目标单据字段映射明细单据体数据包</param>
        /// <param name="lstExceptKeys">排除的源单字段标识</param>
        /// <param name="dctParamCache">取数逻辑中所使用的SQL参数缓存</param>
        /// <param name="procVarFunc">启用该配置后，将按照配置的回调方法对转换后的Key进行变量替换（这是体系内的组件服务中替换变量的方法）</param>
        /// <returns>取数SQL清单字符串</returns>
        public static IEnumerable<string> GetMappingTargetFields(Context ctx, DynamicObject billLinkDataEntity, IEnumerable<string> lstExceptKeys, Dictionary<string, string> dctParamCache = null, Func<Dictionary<string, string>, string, string> procVarFunc = null)
        {
            // Both defaults let callers pass null. With an empty cache, every variable token falls
            // back to its inline default.
            if (dctParamCache == null)
            {
                dctParamCache = new Dictionary<string, string>();
            }
            if (lstExceptKeys == null)
            {
                lstExceptKeys = new List<string>();
            }
            ReqDataPolicyView policy = (ReqDataPolicyView)billLinkDataEntity;
            // Source and target metadata are loaded once per call and shared by every link in the
            // loop.
            FormMetadata srcMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, policy.SrcFormId_Id);
            FormMetadata dstMetadata = AppMetadataContext.LoadWithNoVerCheck(ctx, policy.DstFormId_Id);
            var lstSqls = new List<string>();
            foreach (ReqDataPolicyView.LinkEntity link in policy.LinkEntityList)
            {
                string strDstKey = link.DstFieldKey;
                // Exclusion is matched on the source key with IgnoreCaseStringComparer, so an
                // excluded link is dropped before any property lookup.
                if (lstExceptKeys.Contains(link.SrcFieldKey, new IxbeNo.Core.MFG.Utils.IgnoreCaseStringComparer())) { continue; }
                var dpSource = GetFieldDynamicProperty(link.SrcFieldKey, srcMetadata.BusinessInfo, link.SrcEntityKey);
                // A link whose source key resolves to no property is skipped, because the alias
                // line needs that property's name.
                if (dpSource == null) { continue; }

                int nMappingType = 0;
                // A missing or non-numeric MapType leaves nMappingType at 0, which falls to the
                // default branch.
                int.TryParse(link.MapType, out nMappingType);
                switch (nMappingType)
                {
                    case 1:
                        {// 直接出数方式
                            #region 常量：按照目标字段出
                            // A null key becomes empty here, so the constant path still emits a
                            // typed default literal instead of failing.
                            if (strDstKey == null) { strDstKey = ""; }
                            // 修复：————导入数据时，如果目标字段数据来源给的是” ''null' ”==>单引号这里会影响 sql 语句
                            strDstKey = strDstKey.Replace("'", "");
                            // Quotes were stripped first so the value is wrapped only once: a
                            // stored 'A' becomes A and then 'A' for a string field, not ''A''.
                            strDstKey = GetDstConstValue(ctx, dpSource, strDstKey);
                            #endregion
                            break;
                        }
                    case 2:
                        {//输入变量（参数化）


                            // In this branch and the default one, continue skips the whole link,
                            // so a blank target key produces no alias line; only branch 1 turns a
                            // blank key into a value.
                            if (string.IsNullOrWhiteSpace(strDstKey)) { continue; }
                            // Each [NAME] or [NAME,default] token is replaced. For example,
                            // "[ORG,0]" becomes "0" when the cache has no ORG entry, or becomes
                            // the cached value when it does.
                            ProcessVariableString(dctParamCache, ref strDstKey, procVarFunc);
                            break;
                        }
                    default:
                        {// 执行参数化方式

                            if (string.IsNullOrWhiteSpace(strDstKey)) { continue; }

                            #region 文本字段单独处理(必须连带源头与目标,否则文本单据转换可能出问题)
                            LotField fldSrc = srcMetadata.BusinessInfo.GetField(link.SrcFieldKey) as LotField;
                            LotField fldDst = dstMetadata.BusinessInfo.GetField(link.DstFieldKey) as LotField;

                            // For lot fields on both sides whose source has a text property, an
                            // extra "<dst>_Text as <TextPropertyName>" column is added ahead of
                            // the main alias, so the text is fetched along with the value.
                            if (fldSrc != null && fldDst != null && !string.IsNullOrWhiteSpace(fldSrc.TextPropertyName))
                            {
                                lstSqls.Add(string.Format("{0}_Text as {1}", strDstKey, fldSrc.TextPropertyName));
                            }
                            #endregion
                            break;
                        }
                }

                //--- 别名追加
                lstSqls.Add(string.Format("{0} as {1}", strDstKey, dpSource.Name));
            }
            // Each surviving link yields one "<expression> as <source property name>" item, in
            // link order; for example, a constant string mapping to FNote gives "'ABC' as FNote".
            return lstSqls;
        }


        /// <summary>
        /// 获取字段属性
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="businessInfo"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        private static DynamicProperty GetFieldDynamicProperty(string fieldKey, BusinessInfo businessInfo, string entityKey)
        {
            DynamicProperty prop = null;
            // The property is looked up from the source form's business info, so the alias always
            // uses source-side naming.
            var field = businessInfo.GetField(fieldKey);
            if (field != null)
            {
                prop = field.DynamicProperty;
                // Base data and related flex group fields use their reference ID property, so the
                // query returns the referenced ID rather than an object.
                if (field is BaseDataField) // 基础资料也取ID 字段
                {
                    prop = (field as BaseDataField).RefIDDynamicProperty;
                }
                if (field is RelatedFlexGroupField)
                {
                    prop = (field as RelatedFlexGroupField).RefIDDynamicProperty;
                }
            }
            else // fieldKey 主键这里取出来,field是空的
            {
                // 获取出来的实体结构是空的,取不到字段(--直接根据单据信息进行判断取值--MasterPKFieldName&PkFieldName)
                var entity = businessInfo.GetEntity(entityKey);
                // A key with no field object is compared case-insensitively against form-level
                // names in this order: master PK, form ID, PK, then "<entity key>_<entry PK
                // name>".
                if (fieldKey.EqualsIgnoreCase(businessInfo.GetForm().MasterPKFieldName))
                {
                    prop = businessInfo.GetForm().MasterIdDynamicProperty;
                }
                else if (fieldKey.EqualsIgnoreCase(businessInfo.GetForm().FormIdFieldName)) // formid
                {
                    prop = businessInfo.GetForm().FormIdDynamicProperty;
                }
                else if (fieldKey.EqualsIgnoreCase(businessInfo.GetForm().PkFieldName)) // entrypkfield
                {
                    prop = entity.DynamicObjectType.PrimaryKey;
                }
                else if (entity != null && string.Format("{0}_{1}", entity.Key, entity.EntryPkFieldName).EqualsIgnoreCase(fieldKey)) // entryId
                {
                    prop = entity.DynamicObjectType.PrimaryKey;
                }
            }
            // The result is null when nothing matches, which makes GetMappingTargetFields skip the
            // link.
            return prop;
        }

        /// <summary>
        /// 获取数值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dpSource"></param>
        /// <param name="strDstKey"></param>
        /// <returns></returns>
        private static string GetDstConstValue(Context ctx, DynamicProperty dpSource, string strDstKey)
        {
            // Branch order matters here. bool and DateTime are value types too, so they must be
            // tested before the generic ValueType branch.
            if (dpSource.PropertyType == typeof(string))
            {
                // A blank string becomes an empty literal on KingbaseES and a one-space literal
                // elsewhere. Other text is quoted, so ABC gives 'ABC'.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? (ctx.DatabaseType == DatabaseType.KingbaseES ? "''" : "' '") : string.Format("'{0}'", strDstKey);
            }
            else if (dpSource.PropertyType == typeof(bool) || dpSource.PropertyType == typeof(bool?))
            {
                // Blank booleans map to '0'; other text is quoted as given.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? "'0'" : string.Format("'{0}'", strDstKey);
            }
            else if (dpSource.PropertyType == typeof(DateTime) || dpSource.PropertyType == typeof(DateTime?))
            {
                DateTime dtmTry = KDTimeZone.MinSystemDateTime;
                // Blank or unparseable dates become SQL null rather than a literal.
                if (DateTime.TryParse(strDstKey, out dtmTry))
                {
                    strDstKey = dtmTry.KsqlStr();
                }
                else
                {
                    strDstKey = "null";
                }
            }
            else if (typeof(ValueType).IsAssignableFrom(dpSource.PropertyType))
            {
                // For other value types, an int field with blank input yields 0, and input 5
                // yields 5, unquoted.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? "0" : strDstKey;
            }
            else
            {
                // Other reference types emit the raw text, or null when blank.
                strDstKey = string.IsNullOrWhiteSpace(strDstKey) ? "null" : strDstKey;
            }
            return strDstKey;
        }

        #region 已知合法的常量格式定义
        // 常空格式
        private static string CST_Pattern_NullString = @"[ \t]*";
        // KSQL 标准日期格式
        internal static string CST_Pattern_KsqlDateTime = string.Format(@"{{ts'[\d]{{4}}-[\d]{{1,2}}-[\d]{{1,2}}{0}[0-9]{{2}}:[0-9]{{2}}:[0-9]{{2}}'}}", CST_Pattern_NullString);
        // 参数化方案定义的sql变量格式
        internal static string CST_Pattern_SQLVAR = string.Format(@"(\[[a-zA-Z][^\[\],]*{0}[,]{0}(()|([0-9]*)|(\'[^\']*\')|({1})){0}\])|(\[[a-zA-Z][^\[\]]*{0}\])", CST_Pattern_NullString, CST_Pattern_KsqlDateTime);
        // SQL变量表达式静态正则对象
        internal static Regex Regex_Pattern_SQLVAR = new Regex(CST_Pattern_SQLVAR, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
        // 纯字段名格式，至少有一个以 '[' 开始并以 ']' 结尾，所以表时不能使用参数化方案变量
        internal static string CST_Pattern_NormalFieldName = string.Format(@"{0}[a-zA-Z]\w*{0}", CST_Pattern_NullString);
        #endregion

        #region 变量替换方法


        /// <summary>
        /// 对可变参数处理
        /// </summary>
        /// <param name="dctParamCache"></param>
        /// <param name="strDstKey"></param>
        /// <param name="procVarFunc"></param>
        private static void ProcessVariableString(Dictionary<string, string> dctParamCache, ref string strDstKey, Func<Dictionary<string, string>, string, string> procVarFunc = null)
        {
            // The method returns early only for a null cache. An empty cache still runs, and every
            // token takes its default.
            if (dctParamCache == null || dctParamCache.Count < 0)
            {
                return;
            }
            // Matches are enumerated over the original key text, while strDstKey is rewritten
            // after each match.
            for (Match match = Regex_Pattern_SQLVAR.Match(strDstKey);
                 match != null && match.Success; match = match.NextMatch())
            {
                // Brackets are trimmed and the rest is split on commas. The first part is the
                // variable name and the second the default; with no comma, the default is the
                // literal null.
                string strPattern = match.Value.Trim().Trim('[', ']');
                string[] arrPair = strPattern.Split(',');
                //--- 变量和默认值
                string strVarName = string.Empty;
                string strVarValue = string.Empty;
                string strDefault = @"null";
                if (arrPair.Length >= 1)
                {
                    // Names are upper-cased before lookup, so cache keys must be upper-case to be
                    // found.
                    strVarName = arrPair[0].Trim().ToUpper();
                }
                if (arrPair.Length >= 2)
                {
                    strDefault = arrPair[1].Trim();
                }
                if (!dctParamCache.TryGetValue(strVarName, out strVarValue))
                {
                    strVarValue = strDefault;
                }

                // Square brackets are escaped so the token text matches literally. The replace
                // covers every occurrence of that token, ignoring case.
                string patternVar = match.Value.Replace("[", @"\[").Replace("]", @"\]");
                strDstKey = Regex.Replace(strDstKey, patternVar, string.Format("{0}", strVarValue), RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

                #region 替换函数变量
                // The callback runs after each token's replacement, so it is never called when the
                // key contains no tokens.
                if (procVarFunc != null)
                {
                    strDstKey = procVarFunc(dctParamCache, strDstKey);
                }
                #endregion
            }
        }
        #endregion



        /// <summary>
        /// 创建取数策略
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataPolicy">取数策略</param>
        /// <param name="plugInProxy"></param>
        // 创建一个新的 WriteOffDataPolicy.
        public static List<AbstractWriteOffDataPolicy> CreateWriteOffDataPolicies(Context ctx, DynamicObject dataPolicy
            , WriteOffPlugInProxy plugInProxy)
        {

            // DataPolicy还可以配置多个类的命名空间，使用;号分隔
            string[] policies = dataPolicy["DataPolicy"].ToString().Split(new char[] { ';', '；' });
            //load types
            var dataPolicies = new List<AbstractWriteOffDataPolicy>();
            AbstractWriteOffDataPolicy policy;
            // The DataPolicy text is split on both ASCII and full-width semicolons, so each part
            // is one type name; blank parts are skipped.
            foreach (string dp in policies)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dp)) continue;
                // Only FileLoadException is caught. It is logged and that entry is skipped, while
                // other exceptions propagate to the caller.
                try
                {
                    //try to create the object
                    var tp = TypesContainer.GetOrRegister(dp);
                    // A name that resolves to no type is skipped without logging.
                    if (tp != null)
                    {
                        policy = Activator.CreateInstance(tp) as AbstractWriteOffDataPolicy;
                        // Every policy receives the same context, policy row and plug-in proxy
                        // before it is added.
                        policy.Initialize(ctx, dataPolicy, plugInProxy);
                        dataPolicies.Add(policy);
                    }
                }
                catch (System.IO.FileLoadException exc)
                {
                    //load errors
                    LoggerWithContext.Error(ctx, "PLN",
                                     string.Format(ResManager.LoadKDString("数据策略策略创建失败:{0};", "015094000018765", SubSystemType.PLN), dp), exc);
                }
            }
            // Policies come back in configuration order, and the list may be empty.
            return dataPolicies;


        }





    }
}
