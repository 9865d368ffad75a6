/*
 * Implements ICommonService as a thin layer over AppServiceContext services: system date, base
 * bill lookups, queries, system parameters, organization permissions, and convert rule and
 * business-flow metadata. GetSystemProfile turns whatever the parameter service returns into the
 * requested type and falls back to the caller's default. The status-message methods turn enum
 * lists into localized text lists. In the convert-rule region, GetSourceDataByPolicy asks
 * GetPolicyElement for the default field-mapping policy and the maps that target locked fields. It
 * then passes those maps to GetSourceData, which queries the source form for the mapped source
 * fields of the given entry rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.MFG.Contracts;

using enumBillStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus;
using enumMoStatus = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status;

namespace IxbeNo.MFG.App {
    public partial class CommonService
    : IxbeNo.MFG.Contracts.ICommonService {
        public System.DateTime GetSysDate(Context ctx)
        {
            return AppServiceContext.GetSysDate( ctx);
        }

        public List<DynamicObject> GetBaseBillInfo(Context ctx, string formId, List<SelectorItemInfo> selFields, string strFilter, string entityKey = "")
        {
            return AppServiceContext.GetBaseBillInfo(ctx, formId, selFields, strFilter, entityKey);
        }

        public DynamicObjectCollection GetDynamicObjectCollection(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            return AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, para, paramList);
        }

        /// <summary>
        /// Reads a system parameter for an organization and converts it to T. Every null, blank or
        /// unconvertible value yields DefValue.
        /// </summary>
        public T GetSystemProfile<T>(Context ctx, long OrgId, string Category, string Key, T DefValue = default(T))
        {
            var result = DefValue;
            var profile = AppServiceContext.SystemParameterService.GetParamter(ctx, OrgId, 0, Category, Key, 0);
            // A parameter whose string form is empty or whitespace counts as unset. For example, a
            // stored "" with T = int returns DefValue instead of reaching a failing conversion.
            if (profile != null && string.IsNullOrWhiteSpace(profile.ToString())) return result;
            try
            {
                if (profile != null)
                {
                    // For enum targets, a stored enum value is cast directly. Any other value is
                    // parsed from its string, so a member name or a numeric string such as "2"
                    // both map onto T.
                    if (typeof (T).IsEnum)
                    {
                        if (profile.GetType().IsEnum)
                        {
                            result = (T) profile;
                        }
                        else
                        {
                            result = (T) Enum.Parse(typeof (T), Convert.ToString(profile));
                        }
                    }
                    else if (typeof (T).IsSubclassOf(typeof (ValueType)))
                    {
                        // Value types, including Nullable<T>, convert to the underlying type. For
                        // example, T = int? with a stored "5" becomes 5, and a stored "abc" throws
                        // FormatException, which leaves DefValue.
                        result = (T) Convert.ChangeType(profile, Nullable.GetUnderlyingType(typeof (T)) ?? typeof (T));
                    }
                    else
                    {
                        // Reference types such as string are cast directly. A stored value of
                        // another type throws InvalidCastException, which the catch below turns
                        // into DefValue.
                        result = (T) profile;
                    }
                }
            }
            catch (Exception)
            {
                //转换或类型不匹配时使用默认值
            }

            return result;
        }

        /// <summary>
        /// Adds one localized label for each recognized status, always in the order Temporary,
        /// Saved, Publishing, Create, ReCreate, whatever the input order. Duplicate input values
        /// still give one label each, statuses not listed add nothing, and null or empty input
        /// returns an empty list.
        /// </summary>
        public List<string> GetBillStatusMsg(List<enumBillStatus> billStatus)
        {
            var lstStatus = new List<string>();
            if (billStatus != null)
            {
                if (billStatus.Contains(enumBillStatus.Temporary))
                    lstStatus.Add(ResManager.LoadKDString("暂存", "015064000001228", SubSystemType.MFG, new object[0]));
                if (billStatus.Contains(enumBillStatus.Saved))
                    lstStatus.Add(ResManager.LoadKDString("创建", "015064000001231", SubSystemType.MFG, new object[0]));
                if (billStatus.Contains(enumBillStatus.Publishing))
                    lstStatus.Add(ResManager.LoadKDString("审核中", "015064000001234", SubSystemType.MFG, new object[0]));
                if (billStatus.Contains(enumBillStatus.Create))
                    lstStatus.Add(ResManager.LoadKDString("审核", "015064000001237", SubSystemType.MFG, new object[0]));
                if (billStatus.Contains(enumBillStatus.ReCreate))
                    lstStatus.Add(ResManager.LoadKDString("重新审核", "015064000001240", SubSystemType.MFG, new object[0]));
            }
            return lstStatus;
        }

        /// <summary>
        /// Gives labels for Cancel first, then NonCancel, by the same rules as GetBillStatusMsg.
        /// </summary>
        public List<string> GetBillCancelStatusMsg(List<Kingdee.BOS.Core.Enums.BOSEnums.Enu_CancelStatus> billCancelStatus)
        {
            var lstStatus = new List<string>();
            if (billCancelStatus != null)
            {
                if (billCancelStatus.Contains(BOSEnums.Enu_CancelStatus.Cancel))
                    lstStatus.Add(ResManager.LoadKDString("已作废", "015064000002250", SubSystemType.MFG, new object[0]));
                if (billCancelStatus.Contains(BOSEnums.Enu_CancelStatus.NonCancel))
                    lstStatus.Add(ResManager.LoadKDString("未作废", "015064000002251", SubSystemType.MFG, new object[0]));
            }
            return lstStatus;
        }

        /// <summary>
        /// Gives labels in the order Plan, PlanConfirm, Down, Run, Close, Done. Input that is null
        /// or has no listed value yields an empty list.
        /// </summary>
        public List<string> GetMoEntityStatusMsg(List<enumMoStatus> moEntityStatus)
        {
            var lstStatus = new List<string>();
            if (moEntityStatus != null)
            {
                if (moEntityStatus.Contains(enumMoStatus.Plan))
                    lstStatus.Add(ResManager.LoadKDString("计划", "015064000001249", SubSystemType.MFG, new object[0]));
                if (moEntityStatus.Contains(enumMoStatus.PlanConfirm))
                    lstStatus.Add(ResManager.LoadKDString("计划确认", "015064000001252", SubSystemType.MFG, new object[0]));
                if (moEntityStatus.Contains(enumMoStatus.Down))
                    lstStatus.Add(ResManager.LoadKDString("下达", "015064000001255", SubSystemType.MFG, new object[0]));
                if (moEntityStatus.Contains(enumMoStatus.Run))
                    lstStatus.Add(ResManager.LoadKDString("开工", "015064000001258", SubSystemType.MFG, new object[0]));
                if (moEntityStatus.Contains(enumMoStatus.Close))
                    lstStatus.Add(ResManager.LoadKDString("结案", "015064000001261", SubSystemType.MFG, new object[0]));
                if (moEntityStatus.Contains(enumMoStatus.Done))
                    lstStatus.Add(ResManager.LoadKDString("完工", "015064000001264", SubSystemType.MFG, new object[0]));
            }
            return lstStatus;;
        }

        public List<long> GetPermissionOrg(Context ctx ,BusinessObject bizObject , string permissionId)
        {
            return AppServiceContext.PermissionService.GetPermissionOrg(ctx, bizObject, permissionId);
        }

        /// <summary>
        /// Returns the IDs of organizations that match the status codes and the function filter and
        /// on which the user holds permItem for formId. It intersects a raw organization query with
        /// the permission service's organization list.
        /// </summary>
        public List<long> GetPermtedOrgList(Context ctx, string formId, string permItem, string orgFunctions)
        {
            var lstPermtOrgId = new List<long>();

            var fldList = new List<SelectorItemInfo>();
            fldList.Add(new SelectorItemInfo("FORGID"));
            // orgFunctions is matched as a substring of FORGFUNCTIONS. Single quotes are doubled
            // so the value stays inside the SQL literal. Null becomes empty, giving LIKE '%%',
            // which matches every organization with these status codes.
            var strFilter = string.Format(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND FORGFUNCTIONS LIKE '%{0}%' ", (orgFunctions ?? string.Empty).Replace("'", "''"));
            // Data permission is turned off for this query, so it returns all matching
            // organizations. The permission filter is applied afterwards against lstOrgs.
            var param = new QueryBuilderParemeter {FormId = "ORG_Organizations", SelectItems = fldList, FilterClauseWihtKey = strFilter, RequiresDataPermission=false};
            var dyc = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, param);
            var lstOrgs = AppServiceContext.PermissionService.GetPermissionOrg(ctx, new BusinessObject {Id = formId}, permItem);
            // The result follows the query's row order. An organization is added once for each row
            // returned for it.
            foreach (var dy in dyc)
            {
                if (lstOrgs.Contains(Convert.ToInt64(dy["FORGID"])))
                    lstPermtOrgId.Add(Convert.ToInt64(dy["FORGID"]));
            }
            return lstPermtOrgId;
        }

        #region 转换规则

        /// <summary>
        ///     更具原单和目标单标识获取默认转换规则，优先级为 页面 > 菜单 > 默认 列表界面在下推后的单据上选择的转换规则,优先级高于默认转换规则
        /// </summary>
        /// <param name="view"></param>
        /// <param name="sourceFormId"></param>
        /// <returns></returns>
        public ConvertRuleElement GetConvertRule(IDynamicFormView view, string sourceFormId, string targetFormId)
        {
            // 先获取默认转换规则
            List<ConvertRuleElement> rules = AppServiceContext.GetService<IMetaDataService>().GetConvertRules(view.Context, sourceFormId, targetFormId);

            // The starting rule is the first one flagged IsDefault, or null when no rule has the
            // flag.
            var defRule = rules.FirstOrDefault(t => t.IsDefault); // 默认规则
            //event
            var listProxy = view.GetService<DynamicFormViewPlugInProxy>() as ListViewPlugInProxy;
            // Only list views raise OnGetConvertRule. For any other view the IsDefault rule is
            // returned unchanged.
            if (listProxy != null)
            {
                var args = new GetConvertRuleEventArgs(sourceFormId, targetFormId, FormOperationEnum.Convert, rules, defRule);
                listProxy.FireOnGetConvertRule(args);

                // A plug-in may replace the rule in args. If args.Rule is not a
                // ConvertRuleElement, the method returns null.
                defRule = args.Rule as ConvertRuleElement;
            }

            return defRule;
        }

        /// <summary>
        ///     根据流程版本id获取流程对应的关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="flowVersion"></param>
        /// <param name="srcFormId"></param>
        /// <param name="targetFormId"></param>
        /// <returns></returns>
        public List<LineElement> GetFlowLines(Context ctx, string flowVersion, string srcFormId,
            string targetFormId)
        {
            var lines = new List<LineElement>();
            // A blank flow version returns an empty list without loading any metadata.
            if (string.IsNullOrWhiteSpace(flowVersion))
            {
                return lines;
            }
            var flowVersionMetadata =
                AppServiceContext.GetService<IMetaDataService>()
                    .LoadByModelTypeId(ctx, flowVersion, (int) FormElementModelType.BussinessFlow, true) as
                    BusinessFlowVersionMetadata;
            // A version ID that does not load as business-flow version metadata also yields an
            // empty list.
            if (flowVersionMetadata == null)
            {
                return lines;
            }

            // TryGetLines writes its result into lines through the out parameter, replacing the
            // empty list created above.
            flowVersionMetadata.Flow.TryGetLines(srcFormId, targetFormId, out lines);
            return lines;
        }

        /// <summary>
        /// 根据转换策略规则的辅助属性字段取得源单关联辅助属性数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcFormId"></param>
        /// <param name="curFormId"></param>
        /// <param name="lstSrcEntityRowId"></param>
        /// <param name="flexField"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSourceAuxDataByPolicy(Context ctx, string srcFormId, string curFormId,
            List<long> lstSrcEntityRowId, RelatedFlexGroupField flexField, out List<FieldMapElement> lstLockFieldMaps)
        {
            //默认无数据
            lstLockFieldMaps = null;
            // With no flex field, both the result and lstLockFieldMaps stay null.
            if (flexField == null)
            {
                return null;
            }
            return GetSourceDataByPolicy(ctx, srcFormId, curFormId, lstSrcEntityRowId, new List<string>() { flexField.Key },
                out lstLockFieldMaps);
        }

        /// <summary>
        /// 根据转换策略规则的字段取得源单关联数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcFormId"></param>
        /// <param name="curFormId"></param>
        /// <param name="lstSrcEntityRowId"></param>
        /// <param name="lstlockFieldKey"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetSourceDataByPolicy(Context ctx, string srcFormId, string curFormId,
            List<long> lstSrcEntityRowId, List<string> lstlockFieldKey, out List<FieldMapElement> lstLockFieldMaps, LotField lockLotField = null)
        {
            DefaultConvertPolicyElement policy = GetPolicyElement(ctx, srcFormId, curFormId,  lstlockFieldKey, out lstLockFieldMaps, lockLotField);
            // Returns null when there is no convert rule, no default policy, or no map targets a
            // locked field. Callers must handle a null result and may also get a null
            // lstLockFieldMaps.
            if (policy == null || lstLockFieldMaps == null || lstLockFieldMaps.Count() <= 0)
            {
                return null;
            }
            return GetSourceData(ctx, srcFormId, lstSrcEntityRowId, lstLockFieldMaps, policy.SourceEntryKey);
        }

        /// <summary>
        /// 取得转换规则的默认字段映射转换策略及锁定字段的映射
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcFormId"></param>
        /// <param name="curFormId"></param>
        /// <param name="lstlockFieldKey"></param>
        /// <returns></returns>
        private DefaultConvertPolicyElement GetPolicyElement(Context ctx, string srcFormId, string curFormId,
             List<string> lstlockFieldKey, out List<FieldMapElement> fieldMaps, LotField lockLotField = null)
        {
            fieldMaps = null;
            // Takes the first rule returned by IConvertService, not the IsDefault rule chosen in
            // GetConvertRule.
            ConvertRuleElement convertRule =
                AppServiceContext.GetService<IConvertService>().GetConvertRules(ctx, srcFormId, curFormId).FirstOrDefault();
            if (convertRule == null)
            {
                return null;
            }
            // lstlockFieldKey must not be null, because the HashSet constructor throws
            // ArgumentNullException on null.
            var hashlockFieldKey = new HashSet<string>(lstlockFieldKey);
            //默认字段映射转换策略
            var defaltPolicy =
                convertRule.Policies.Where(w => w.GetType() == typeof (DefaultConvertPolicyElement)).FirstOrDefault() as
                    DefaultConvertPolicyElement;
            if (defaltPolicy != null)
            {
                var fieldMapList = defaltPolicy.FieldMaps;
                // Keeps maps that have a source field and whose target is a locked key. For
                // example, with locks {"FLot"}, only the map whose TargetFieldKey is "FLot"
                // survives, and only if its SourceFieldKey is set.
                fieldMaps =
                    fieldMapList.Where(
                        m => !string.IsNullOrWhiteSpace(m.SourceFieldKey) && hashlockFieldKey.Contains(m.TargetFieldKey)).
                        ToList();
                // Adds a map for the lot's text field, whose source is the lot's mapped source key
                // plus "_Text", for example "FLot" becomes "FLot_Text". This requires
                // lockLotField.Key to be among the kept maps, otherwise First throws
                // InvalidOperationException.
                if (lockLotField != null)
                {
                    fieldMaps.Add(new FieldMapElement
                    {
                        TargetFieldKey = lockLotField.TextFieldName,
                        SourceFieldKey = fieldMaps.Where(w => w.TargetFieldKey == lockLotField.Key).First().SourceFieldKey + "_Text"
                    });
                }
            }
            return defaltPolicy;
        }

        /// <summary>
        /// 根据字段映射取得源单数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="srcFormId"></param>
        /// <param name="lstSrcEntityRowId"></param>
        /// <param name="fieldMaps"></param>
        /// <returns></returns>
        private DynamicObjectCollection GetSourceData(Context ctx, string srcFormId, List<long> lstSrcEntityRowId,
            IEnumerable<FieldMapElement> fieldMaps, string sourceEntryKey)
        {
            // An empty list of row IDs returns null without running a query.
            if (ListUtils.IsEmpty(lstSrcEntityRowId))
            {
                return null;
            }
            // The bill head is keyed by FID, and an entry by its entry-ID column. For example,
            // "FEntity" gives "FEntity_FEntryID".
            var srcEntityKey = sourceEntryKey == "FBillHead" ? "FID" : string.Format("{0}_FEntryID", sourceEntryKey);
            // Builds the select list as the mapped source fields plus the row key aliased as
            // SrcEntityKey. For example, "FMaterialId,FLot,FEntity_FEntryID as SrcEntityKey" lets
            // callers match each returned row back to its source row.
            var selstrs = string.Join(",", fieldMaps.Select(m => m.SourceFieldKey)) + string.Format(",{0} as SrcEntityKey", srcEntityKey);
            var param = new QueryBuilderParemeter { FormId = srcFormId, SelectItems = SelectorItemInfo.CreateItems(selstrs) };

            // Joins the table produced by fn_StrSplit over @spPKValue, matching sp.FId to the row
            // key, so only the requested rows are returned.
            var extTable = new ExtJoinTableDescription
            {
                TableName = "table(fn_StrSplit(@spPKValue,',',1))",
                TableNameAs = "sp",
                FieldName = "FId",
                ScourceKey = srcEntityKey
            };
            param.ExtJoinTables.Add(extTable);
            // Duplicate row IDs are removed before they are passed as the integer-table parameter.
            param.SqlParams.Add(new SqlParam("@spPKValue", KDDbType.udt_inttable, lstSrcEntityRowId.Distinct().ToArray()));
            // Runs the query through the ICommonService resolved by GetMFGService, which ends in
            // GetDynamicObjectCollection.
            return AppServiceContext.GetMFGService<ICommonService>().GetDynamicObjectCollection(ctx, param);
        }
        #endregion
    }
}
