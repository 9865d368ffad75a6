/*
 * Builds the argument that drives filter generation for related queries from the current form
 * view. CreateQueryArg sends a list view to CreateListQueryArg and a bill view to
 * CreateBillQueryArg. When either returns null, it falls back to an argument that carries only the
 * form id, and every returned argument then has its three option flags set to true. The list path
 * gathers the selected rows' bill keys and, for each detail entity, the entity row values per
 * bill; the bill path takes the open bill's key and marks the whole bill. Options is a
 * case-insensitive flag bag that the Is* methods read, answering false for keys never set.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Objects.RelatedQuery
{
    /// <summary>
    /// 会导致生成过滤条件的场合 
    /// <para>1、关联查询</para>
    /// <para>2、联查单据</para>
    /// <para>3、关联数据引用(LinkData)</para>
    /// <para>4、发送通知</para>
    /// <para>5、分析小助手</para>
    /// <para>6、数据包处理 - 提交包部分</para>
    /// </summary>
    [Serializable]
    public class QueryArg
    {
        /// <summary>
        /// 校验权限选项键
        /// </summary>
        private const string OptionKey_ValidatePermission = "ValidatePermission";

        /// <summary>
        /// 校验数据规则选项键
        /// </summary>
        private const string OptionKey_ValidateDataRule = "ValidateDataRule";

        /// <summary>
        /// 不支持SqlParam类型选项键
        /// </summary>
        private const string OptionKey_NotSupportSqlParam = "NotSupportSqlParam";

        /// <summary>
        /// 重点字段处理策略选项键
        /// </summary>
        public const string OptionKey_ForceFieldMathImplPolicy = "ForceFieldMathImplPolicy";

        /// <summary>
        /// 表单编码
        /// </summary>
        public string FormId;

        /// <summary>
        /// 特别指定的过滤用实体实体标识(列表界面等同于查询实体标识，单据界面特别指定过滤部分的字段所在的实体)
        /// </summary>
        public string EntityKey;

        /// <summary>
        /// 选中行的实体关联的实体数据 [单据，实体，实体数据]
        /// </summary>
        public Dictionary<string, Dictionary<object, HashSet<object>>> EntityKey_Bill_EntityIdDict;


        /// <summary>
        /// 指定的单据ID列表
        /// </summary>
        public List<object> BillIdList;

        /// <summary>
        /// 整单过滤
        /// </summary>
        public bool WholeBill;
        
        /// <summary>
        /// 批量查询
        /// </summary>
        public bool BatchQuery;

        /// <summary>
        /// 构造关联查询所需参数
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static QueryArg CreateQueryArg(IDynamicFormView view)
        {
            QueryArg arg;
            if (view is IListView)
            {
                arg = CreateListQueryArg(view as IListView);
            }
            else if (view is IBillView)
            {
                arg = CreateBillQueryArg(view as IBillView);
            }
            else
            {
                // Any other view type throws before a fallback is tried, so only list and bill
                // views reach the option setup below.
                throw new KDException(typeof(QueryArg).FullName, "QueryArg Only Support In BillView or ListView");
            }
            if (arg == null)
            {
                // Null here means one of the guards in the create methods failed, for example a
                // list with no selected rows or a bill whose key is empty; the caller still gets a
                // form-level argument with BillIdList left null.
                arg = CreateEmptyQueryArg(view.BillBusinessInfo);
            }
            if (arg != null)
            {
                //不支持非字符型SqlParam的过滤拼接
                arg.SetNotSupportSqlParam(true);

                //是否忽略数据规则
                arg.SetCancelValidateDataRule(true);

                //是否忽略数据权限
                arg.SetCancelValidatePermission(true);
            }
            return arg;
        }

        /// <summary>
        /// Used only as the fallback: FormId comes from the business info's form, and every other
        /// member keeps its default.
        /// </summary>
        private static QueryArg CreateEmptyQueryArg(BusinessInfo billBusinessInfo)
        {
            return new QueryArg
            {
                FormId = billBusinessInfo.GetForm().Id,
                BillIdList = null
            };
        }

        private static QueryArg CreateListQueryArg(IListView listView)
        {
            // Each guard returns null so that CreateQueryArg falls back to the empty argument
            // instead of failing.
            if (listView == null || listView.BillBusinessInfo == null)
            {
                return null;
            }
            if (listView.SelectedRowsInfo == null || listView.SelectedRowsInfo.Count <= 0)
            {
                return null;
            }
            IListModel listModel = listView.Model;
            if (listModel == null || listModel.FilterParameter == null || listModel.FilterParameter.SelectedEntities == null)
            {
                return null;
            }
            // The last selected filter entity becomes EntityKey; for example, with selected
            // entities [FBillHead, FEntity] the key is FEntity.
            FilterEntity primaryFilterEntity = listModel.FilterParameter.SelectedEntities.LastOrDefault();
            if (primaryFilterEntity == null)
            {
                return null;
            }

            bool isWholeBill = false;
            // The tracking-type flag is read only when the parameter object's type declares that
            // property, with false passed as the conversion fallback; otherwise WholeBill stays
            // false.
            if (listModel.ParameterData != null &&
                listModel.ParameterData.DynamicObjectType.Properties.ContainsKey("FTrackQueryType"))
            {
                // 是否整单
                isWholeBill = ObjectUtils.Object2Bool(listModel.ParameterData["FTrackQueryType"], false);
            }
            
            // entity_key bill_id entity_ids
            Dictionary<string, Dictionary<object, HashSet<object>>> bcpId = new Dictionary<string, Dictionary<object, HashSet<object>>>(StringComparer.OrdinalIgnoreCase);
            // Pre-creates an empty inner map for every selected entity other than head and
            // sub-head, so bcpId has a key for each detail entity even when no row adds to it;
            // entity keys compare ignoring case.
            foreach (FilterEntity fillterEntity in listModel.FilterParameter.SelectedEntities)
            {
                if (fillterEntity.EntityType != BOSEnums.Enum_EntityType.Head && fillterEntity.EntityType != BOSEnums.Enum_EntityType.SubHeader)
                {
                    bcpId[fillterEntity.Key] = new Dictionary<object, HashSet<object>>();
                }
            }

            HashSet<object> fidSet = new HashSet<object>();

            foreach (ListSelectedRow row in listView.SelectedRowsInfo)
            {
                // Rows with an empty key are skipped completely, adding neither a bill id nor
                // entity values.
                if (row == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(row.PrimaryKeyValue))
                {
                    continue;
                }
                // The set removes duplicates, because several selected detail rows of one bill
                // carry the same bill key.
                fidSet.Add(row.PrimaryKeyValue);

                foreach (FilterEntity fillterEntity in listModel.FilterParameter.SelectedEntities)
                {
                    if (fillterEntity.EntityType != BOSEnums.Enum_EntityType.Head && fillterEntity.EntityType != BOSEnums.Enum_EntityType.SubHeader)
                    {
                         Dictionary<object, HashSet<object>> idDict = bcpId[fillterEntity.Key];
                         // The row's field value under the entity key is used as that entity row's
                         // id.
                         var pk = row.FieldValues[fillterEntity.Key];
                         if (!idDict.ContainsKey(row.PrimaryKeyValue))
                         {
                             idDict[row.PrimaryKeyValue] = new HashSet<object>();
                         }
                         // Example: rows (bill 100, FEntity 1), (bill 100, FEntity 2) and (bill
                         // 200, FEntity 5) give bcpId["FEntity"] = {100: {1, 2}, 200: {5}} and
                         // bill ids {100, 200}.
                         idDict[row.PrimaryKeyValue].Add(pk);
                    }
                }
            }
            
            // BillIdList comes from a HashSet, so its order is not guaranteed to match selection
            // order.
            return new QueryArg
            {
                FormId = listView.BillBusinessInfo.GetForm().Id,
                EntityKey = primaryFilterEntity.Key,
                EntityKey_Bill_EntityIdDict = bcpId,
                BillIdList = fidSet.ToList(),
                WholeBill = isWholeBill
            };        
        }

        private static QueryArg CreateBillQueryArg(IBillView billView)
        {
            if (billView == null || billView.BillBusinessInfo == null)
            {
                return null;
            }

            // The bill's primary key is the only id; an empty or whitespace key returns null and
            // triggers the fallback.
            object billHeadId = billView.Model.GetPKValue();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billHeadId))
            {
                return null;
            }
            
            // WholeBill is forced to true and neither EntityKey nor the entity map is set, so
            // filtering from a bill view covers the whole bill.
            return new QueryArg
            {
                FormId = billView.BillBusinessInfo.GetForm().Id,
                BillIdList = new List<object>() { billHeadId },
                WholeBill = true
            };
        }

        /// <summary>
        /// Keys compare ignoring case, so differently cased keys reach the same flag; readonly
        /// stops the dictionary from being replaced but not its entries from being edited.
        /// </summary>
        public readonly Dictionary<string, object> Options = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Setters return this so calls can be chained, as in
        /// arg.SetNotSupportSqlParam(true).SetCancelValidateDataRule(true).
        /// </summary>
        public QueryArg SetCancelValidatePermission(bool value)
        {
            this.Options[OptionKey_ValidatePermission] = value;
            return this;
        }
        public bool IsCancelValidatePermission()
        {
            // A flag that was never set reads as false.
            this.TryGetValue(OptionKey_ValidatePermission, false, out bool val);
            return val;
        }

        public QueryArg SetCancelValidateDataRule(bool value)
        {
            this.Options[OptionKey_ValidateDataRule] = value;
            return this;
        }
        public bool IsCancelValidateDataRule()
        {
            this.TryGetValue(OptionKey_ValidateDataRule, false, out bool val);
            return val;
        }

        public QueryArg SetNotSupportSqlParam(bool value)
        {
            this.Options[OptionKey_NotSupportSqlParam] = value;
            return this;
        }

        public bool IsNotSupportSqlParam()
        {
            this.TryGetValue(OptionKey_NotSupportSqlParam, false, out bool val);
            return val;
        }

        /// <summary>
        /// Returns true with the stored value cast to T when the key exists, and otherwise false
        /// with the given default; the Is* callers ignore the bool and use only the out value.
        /// </summary>
        private bool TryGetValue<T>(string key, T defalutVal, out T paraVal)
        {
            if (this.Options.TryGetValue(key, out object val))
            {
                paraVal = (T)val;
                return true;
            }
            paraVal = defalutVal;
            return false;
        }
    }
}
