/*
 * Caches shared permission actions and sorts a user's allowed and denied actions into lookup maps.
 * It also builds SQL filter fragments for post-based data permission. PermissionActionContainer
 * turns a PermissionActionModel into a PermissionAction keyed by the model's fields, so equal
 * models reuse one instance across threads. PermissionProperties holds the raw allow and deny
 * lists. PerformClassify must run after those lists are filled and before any lookup, because it
 * creates the maps and result cache that GetAllowActions, GetAllFieldAction and IsConsoleAllow
 * read. Column analyzers yield PostAnalysisColumnReult or PostAnalysisReult pieces, whose Merge
 * methods join the where-clauses and collect SQL parameters in matching order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Concurrent;

namespace Kingdee.BOS.Core.Permission
{
    /// <summary>
    /// Only static members are reachable, because the private constructor blocks instances. All
    /// callers share the two caches below.
    /// </summary>
    public sealed class PermissionActionContainer
    {
        private PermissionActionContainer() { }

        /// <summary>
        /// Used only when the "v1" setting is on. It is keyed by the int from
        /// PermissionActionModel.GetHashCode.
        /// </summary>
        private static ConcurrentDictionary<int, PermissionAction> _permissionActions = 
            new ConcurrentDictionary<int, PermissionAction>();

        /// <summary>
        /// Used in the default mode. It is keyed by the full text from
        /// PermissionActionModel.GetKeyString.
        /// </summary>
        private static ConcurrentDictionary<string, PermissionAction> _permissionActionDicts2 =
        new ConcurrentDictionary<string, PermissionAction>();

        private static bool _isDebuggerLog = false;

        private static bool isOldVer = false;

        /// <summary>
        /// Reads two app settings once per process. Logging stays on unless
        /// _perActionCreateDebuggerLog is "off", and the int-keyed cache is chosen only when
        /// _perActionCreateVer is exactly "v1". With no current configuration, both defaults hold:
        /// logging on and string keys.
        /// </summary>
        static PermissionActionContainer()
        {
            //默认为1
            _isDebuggerLog = true;
            if(Kingdee.BOS.KDConfiguration.Current != null 
            && Kingdee.BOS.KDConfiguration.Current.GetAppSettingItemValue("_perActionCreateDebuggerLog") == "off")
            {
                _isDebuggerLog = false;
            }

            isOldVer = false;
            if(Kingdee.BOS.KDConfiguration.Current != null 
            && Kingdee.BOS.KDConfiguration.Current.GetAppSettingItemValue("_perActionCreateVer") == "v1")
            {
                isOldVer = true;
            }
        }

        /// <summary>
        /// Returns the cached action for the model, building it with CreatePermissionAction on the
        /// first request. PrePermissionAction is not part of either key, so models that differ only
        /// in that list receive whichever action was stored first.
        /// </summary>
        public static PermissionAction GetPermissionAction(PermissionActionModel actionModel)
        {
            if(isOldVer)
            {
                // The v1 key is the int hash of the same seven-field text that GetKeyString
                // returns.
                var key = actionModel.GetHashCode();

                if (_permissionActions.ContainsKey(key))
                    return _permissionActions[key];

                _permissionActions[key] = actionModel.CreatePermissionAction();

                return _permissionActions[key];
            }
            else
            {
                var keyString = actionModel.GetKeyString();
                PermissionAction recordAction = null;
                // TryAdd leaves an existing entry in place. If two threads miss together, the
                // thread that loses the add still returns the instance it built itself.
                if(!_permissionActionDicts2.TryGetValue(keyString,out recordAction))
                {
                    recordAction = actionModel.CreatePermissionAction();
                    _permissionActionDicts2.TryAdd(keyString, recordAction);
                }

                return recordAction;
            }
            
        }

        /// <summary>
        /// Empties both caches, so later calls build new shared instances. Actions handed out
        /// earlier are no longer the cached ones.
        /// </summary>
        public static void Clear()
        {
            _permissionActions.Clear();
            _permissionActionDicts2.Clear();
        }
    }

    /// <summary>
    /// A value-type description of a permission action, used to look up or create the shared
    /// PermissionAction in PermissionActionContainer.
    /// </summary>
    public struct PermissionActionModel
    {
        private List<PermissionAction> _prePermissionAction;

        public string key { get; set; }

        public string InvName { get; set; }

        public string PerItemGroupID { get; set; }

        public PermissionActionType Setting { get; set; }

        /// <summary>
        /// Never returns null: an unset list is replaced by a new empty list on first read.
        /// </summary>
        public List<PermissionAction> PrePermissionAction
        {
            get
            {
                if (_prePermissionAction == null)
                    _prePermissionAction = new List<PermissionAction>();
                return _prePermissionAction;
            }
            set { _prePermissionAction = value; }
        }

        public string DataRuleId { get; set; }

        public string BusinessObjectId { get; set; }

        private PermissionType _permissionType;
        public PermissionType PermissionType
        {
            get { return _permissionType; }
            set { _permissionType = value; }
        }

        public long ApplyToRole { get; set; }

        /// <summary>
        /// Copies the model's fields into a new PermissionAction. It adds ObjectPermissionItemKey
        /// from PermissionAction.GetKey(BusinessObjectId, InvName), which is the key that
        /// PermissionProperties uses for its maps and lookups.
        /// </summary>
        public PermissionAction CreatePermissionAction()
        {
            return new PermissionAction()
            {
                ApplyToRole = this.ApplyToRole,
                BusinessObjectId = this.BusinessObjectId,
                DataRuleId = this.DataRuleId,
                InvName = this.InvName,
                key = this.key,
                PerItemGroupID = this.PerItemGroupID,
                PermissionType = this.PermissionType,
                PrePermissionAction = this.PrePermissionAction,
                Setting = this.Setting,
                ObjectPermissionItemKey = PermissionAction.GetKey(this.BusinessObjectId, this.InvName)
            };
        }

        /// <summary>
        /// Hashes the same seven fields, in the same order, as GetKeyString; null strings format as
        /// empty text. Example: ApplyToRole 5, BusinessObjectId "BD_X", DataRuleId null, InvName
        /// "view", key "k" and PermissionType Func give "5-BD_X--view-k-Func-" followed by
        /// Setting's text.
        /// </summary>
        public override int GetHashCode()
        {
            string str = string.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}", 
                ApplyToRole,
                BusinessObjectId,
                DataRuleId,
                InvName,
                key,
                PermissionType.ToString(),
                Setting);
            return str.GetHashCode();
        }

        /// <summary>
        /// Returns ValueType's field-based hash, bypassing the override above.
        /// </summary>
        public int GetBaseHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Serves as the default-mode cache key. Two models with equal text here map to one shared
        /// action.
        /// </summary>
        public string GetKeyString()
        {
            string str = string.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}",
                ApplyToRole,
                BusinessObjectId,
                DataRuleId,
                InvName,
                key,
                PermissionType.ToString(),
                Setting);
            return str;
        }
    }

    /// <summary>
    /// Holds one set of allowed and denied actions and, after PerformClassify, answers lookups by
    /// object id and permission item.
    /// </summary>
    [Serializable]
    public class PermissionProperties
    {
        private List<PermissionAction> _allowActions;
        private List<PermissionAction> _notAllowActions;
        /// <summary>
        /// Memoizes GetAllowActions results, keyed by object id, permission type, item and allow
        /// flag. InitialProperty recreates it, so each PerformClassify starts with an empty cache.
        /// </summary>
        private ConcurrentDictionary<string, List<PermissionAction>> _dctPermissionActionCache;

        private ConcurrentDictionary<string, PermissionAction> FuncAllowAction { get; set; }
        /// <summary>
        /// Keeps only the first denied Func action for each object-item key.
        /// </summary>
        private ConcurrentDictionary<string, PermissionAction> FuncNotAllowAction { get; set; }
        /// <summary>
        /// Holds every allowed Field action per object-item key, in the order they appear in
        /// AllowActions.
        /// </summary>
        private ConcurrentDictionary<string, List<PermissionAction>> FieldAllowAction { get; set; }
        private ConcurrentDictionary<string, List<PermissionAction>> FieldNotAllowAction { get; set; }
        /// <summary>
        /// Holds allowed and denied Field actions together per key. Allowed ones come first because
        /// PerformClassify adds them first.
        /// </summary>
        private ConcurrentDictionary<string, List<PermissionAction>> dctAllFieldAction { get; set; }
        public List<PermissionAction> AllFieldAction { get; set; }
        /// <summary>
        /// Holds the object-item keys of allowed Func actions whose InvName matched a requested
        /// permission item. Unlike the maps, this set uses the default case-sensitive string
        /// comparison.
        /// </summary>
        public HashSet<string> ConsoleAllowActions { get; private set; }
        /// <summary>
        /// Recreates the classification maps with case-insensitive keys and clears the result
        /// cache. PerformClassify creates the not-allow maps separately.
        /// </summary>
        private void InitialProperty()
        {
            FuncAllowAction = new ConcurrentDictionary<string, PermissionAction>(StringComparer.OrdinalIgnoreCase);
            FieldAllowAction = new ConcurrentDictionary<string, List<PermissionAction>>(StringComparer.OrdinalIgnoreCase);
            dctAllFieldAction = new ConcurrentDictionary<string, List<PermissionAction>>(StringComparer.OrdinalIgnoreCase);
            _dctPermissionActionCache = new ConcurrentDictionary<string, List<PermissionAction>>(StringComparer.OrdinalIgnoreCase);
            this.AllFieldAction = new List<PermissionAction>();
            this.ConsoleAllowActions = new HashSet<string>();
        }

        /// <summary>
        /// Serializes the reads of the classification data inside GetAllowActions.
        /// </summary>
        private object _lockObject = new object(); 

        private object _lockObject_Field = new object();

        private object _lockObject_StringObject = new object();

        private ConcurrentDictionary<string, string> _dctStringObject = new ConcurrentDictionary<string, string>();

        private ConcurrentDictionary<string, int> dctCount = new ConcurrentDictionary<string, int>();
        

        /// <summary>
        /// Returns the actions for one object and permission item on the allow or deny side, and
        /// memoizes the result per key. Func allow scans AllowActions for each action whose
        /// ObjectPermissionItemKey equals the built key, case-sensitively. Func deny returns at
        /// most one stored action. Field returns the list held in the matching map, so the caller
        /// shares that instance with later lookups. Any other PermissionType yields an empty list.
        /// </summary>
        public List<PermissionAction> GetAllowActions(string strObjectId, PermissionType permissionType, string strInvName, bool bAllow)
        {
            List<PermissionAction> result = null;
            // This cache key also covers the type and the allow flag. The keyStr below covers only
            // object and item, which matches ObjectPermissionItemKey.
            string key = PermissionAction.GetKey(strObjectId, permissionType, strInvName, bAllow);
            if (_dctPermissionActionCache.TryGetValue(key, out result))
            {
                return result;
            }
            else
            {
                result = new List<PermissionAction>();
            }

            lock(_lockObject)
            {
                var keyStr = PermissionAction.GetKey(strObjectId, strInvName);
                switch (permissionType)
                {
                    case PermissionType.Func:
                        if (bAllow)
                        {
                            foreach (PermissionAction permissionAction in this.AllowActions)
                            {
                                if (permissionAction.ObjectPermissionItemKey == keyStr)
                                {
                                    result.Add(permissionAction);
                                }
                            }
                        }
                        else
                        {
                            PermissionAction nAction = null;
                            if (FuncNotAllowAction.TryGetValue(keyStr, out nAction))
                            {
                                result.Add(nAction);
                            }
                        }
                        break;
                    case PermissionType.Field:
                        if (bAllow)
                        {
                            // TryGetValue sets result to null on a miss, so it is reset to an
                            // empty list here.
                            if (!FieldAllowAction.TryGetValue(keyStr, out result))
                            {
                                result = new List<PermissionAction>();
                            }
                        }
                        else if (!FieldNotAllowAction.TryGetValue(keyStr, out result))
                        {
                            result = new List<PermissionAction>();
                        }
                        break;
                }
            }

            // If another thread cached the key meanwhile, TryUpdate replaces the entry only while
            // it still holds the value read here.
            List<PermissionAction> original;
            if(_dctPermissionActionCache.TryGetValue(key,out original))
            {
                _dctPermissionActionCache.TryUpdate(key, result, original);
            }
            else
            {
                _dctPermissionActionCache.TryAdd(key, result);
            }
            return result;
        }

        /// <summary>
        /// Never null: the list is created empty on first read, so callers can fill it before
        /// classification.
        /// </summary>
        public List<PermissionAction> AllowActions
        {
            get
            {
                if (_allowActions == null)
                    _allowActions = new List<PermissionAction>();

                return _allowActions;
            }
        }

        public List<PermissionAction> NotAllowActions
        {
            get
            {
                if (_notAllowActions == null)
                    _notAllowActions = new List<PermissionAction>();

                return _notAllowActions;
            }
        }

        /// <summary>
        /// Rebuilds the lookup maps from AllowActions and NotAllowActions, discarding earlier maps
        /// and cached results. An allowed Func action is kept only when its InvName equals
        /// permissionItemId, case-sensitively, and only as a key in ConsoleAllowActions. With a
        /// null or empty id, no allowed Func action is kept. Field actions go to their side's map
        /// and to dctAllFieldAction.
        /// </summary>
        public void PerformClassify(string permissionItemId)
        {
            InitialProperty();
            foreach (PermissionAction item in AllowActions)
            {
                switch (item.PermissionType)
                {
                    case PermissionType.Func:
                        if (!string.IsNullOrEmpty(permissionItemId) && permissionItemId.Equals(item.InvName))
                        {
                            ConsoleAllowActions.Add(item.ObjectPermissionItemKey);
                        }
                        break;
                    case PermissionType.Field:
                        AddAction(FieldAllowAction, item);
                        AddAction(dctAllFieldAction, item);
                        break;
                }
            }

            // The not-allow maps ignore key case, like the allow maps.
            FuncNotAllowAction = new ConcurrentDictionary<string, PermissionAction>(StringComparer.OrdinalIgnoreCase);
            FieldNotAllowAction = new ConcurrentDictionary<string, List<PermissionAction>>(StringComparer.OrdinalIgnoreCase);
            foreach (PermissionAction notAllowAction in NotAllowActions)
            {
                switch (notAllowAction.PermissionType)
                {
                    case PermissionType.Func:
                        AddAction(FuncNotAllowAction, notAllowAction);
                        break;
                    case PermissionType.Field:
                        AddAction(FieldNotAllowAction, notAllowAction);
                        AddAction(dctAllFieldAction, notAllowAction);
                        break;
                }
            }
        }

        /// <summary>
        /// Works like the single-id overload, except that an allowed Func action counts when its
        /// InvName is in permissionItemIds, using that set's own comparer. The set must be non-null
        /// whenever AllowActions holds a Func action.
        /// </summary>
        public void PerformClassify(HashSet<string> permissionItemIds)
        {
            InitialProperty();
            foreach (PermissionAction item in AllowActions)
            {
                switch (item.PermissionType)
                {
                    case PermissionType.Func:
                            if (permissionItemIds.Contains(item.InvName))
                            {
                                ConsoleAllowActions.Add(item.ObjectPermissionItemKey);
                            }
                        break;
                    case PermissionType.Field:
                        AddAction(FieldAllowAction, item);
                        AddAction(dctAllFieldAction, item);
                        break;
                }
            }

            FuncNotAllowAction = new ConcurrentDictionary<string, PermissionAction>(StringComparer.OrdinalIgnoreCase);
            FieldNotAllowAction = new ConcurrentDictionary<string, List<PermissionAction>>(StringComparer.OrdinalIgnoreCase);
            foreach (PermissionAction deniedAction in NotAllowActions)
            {
                switch (deniedAction.PermissionType)
                {
                    case PermissionType.Func:
                        AddAction(FuncNotAllowAction, deniedAction);
                        break;
                    case PermissionType.Field:
                        AddAction(FieldNotAllowAction, deniedAction);
                        AddAction(dctAllFieldAction, deniedAction);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends to the key's list, creating the list on first use, and keeps duplicates.
        /// Example: two Field actions with key K give one entry K holding both, in source order.
        /// </summary>
        private void AddAction(ConcurrentDictionary<string, List<PermissionAction>> actions, PermissionAction action)
        {
            string key = action.ObjectPermissionItemKey;
            List<PermissionAction> dest = null;
            if (actions.TryGetValue(key, out dest))
            {
                dest.Add(action);
            }else
            {
                dest = new List<PermissionAction>() { action };
                actions.TryAdd(key, dest);
            }
        }

        /// <summary>
        /// Keeps the first action per key; later actions with the same key are dropped.
        /// </summary>
        private void AddAction(ConcurrentDictionary<string, PermissionAction> actions, PermissionAction action)
        {
            string key = action.ObjectPermissionItemKey;
            PermissionAction original = null;
            if(!actions.TryGetValue(key, out original))
            {
                actions.TryAdd(key, action);
            }
        }
        /// <summary>
        /// 获取某对象内，字段的操作项
        /// </summary>
        /// <param name="strObjectId"></param>
        /// <param name="strInvName"></param>
        /// <returns></returns>
        public List<PermissionAction> GetAllFieldAction(string strObjectId, string strInvName)
        {
            // Returns the stored list itself on a hit. On a miss it returns a new empty list,
            // which is not kept in the map.
            List<PermissionAction> dest = null;
            string key = PermissionAction.GetKey(strObjectId, strInvName);
            if (dctAllFieldAction.TryGetValue(key, out dest))
            {
                return dest;
            }
            return new List<PermissionAction>();
        }

        public bool IsConsoleAllow(string strObjectId, string strInvName)
        {
            // True only if PerformClassify recorded an allowed Func action for this object and
            // item. The key is built the same way as ObjectPermissionItemKey, and the match is
            // case-sensitive.
            return ConsoleAllowActions.Contains(PermissionAction.GetKey(strObjectId, strInvName));
        }
    }

    /// <summary>
    /// Base for one condition column. A subclass turns a PostAnalysisContext into a where fragment
    /// and its parameters.
    /// </summary>
    public abstract class AbstractPostFilterColumn
    {
        /// <summary>
        /// 分析条件列
        /// </summary>
        /// <param name="postContext"></param>
        /// <returns></returns>
        public abstract PostAnalysisReult Analyze(PostAnalysisContext postContext);

        public string Id { get; set; }
    }

    /// <summary>
    /// One column's where fragment, marked as either an OR or an AND part. The flag can be set only
    /// through the constructor and is read by Merge.
    /// </summary>
    public class PostAnalysisColumnReult
    {
        public PostAnalysisColumnReult(Boolean isAnd)
        {
            this.FilterString = string.Empty;
            this.SQLFilterParams = new List<SqlParam>();
            this.IsAnd = isAnd;
        }

        /// <summary>
        /// where语句
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 参数列表
        /// </summary>
        public List<SqlParam> SQLFilterParams { get; set; }

        private Boolean IsAnd { get; set; }

        /// <summary>
        /// 合并
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public static PostAnalysisReult Merge(List<PostAnalysisColumnReult> results)
        {
            // Joins the OR fragments with "or" and wraps them in parentheses, then appends each
            // AND fragment with "and". Empty fragments and their parameters are skipped, and
            // parameters keep the order of their fragments. Example: A(or), B(or), C(and) gives
            // "(A or B) and C". With only AND parts C and D, the result is "C and D" without
            // parentheses. An empty list gives empty text.
            var res = new PostAnalysisReult();
            var filterString = string.Empty;
            var sqlFilterParams = new List<SqlParam>();
            //OR的做一类处理
            var orLogicResult = from r in results where r.IsAnd == false select r;
            foreach (var result in orLogicResult)
            {
                if (!string.IsNullOrEmpty(result.FilterString))
                {
                    sqlFilterParams.AddRange(result.SQLFilterParams);
                    if (string.IsNullOrEmpty(filterString))
                    {
                        filterString = result.FilterString;
                    }
                    else
                    {
                        filterString = string.Format("{0} or {1}",filterString,result.FilterString);
                    }
                }
            }
            if (!string.IsNullOrEmpty(filterString))
            {
                filterString = string.Format("({0})", filterString);
            }
            
            //AND的做一类处理
            var andLogicResult = from r in results where r.IsAnd == true select r;
            foreach (var result in andLogicResult)
            {
                if (!string.IsNullOrEmpty(result.FilterString))
                {
                    sqlFilterParams.AddRange(result.SQLFilterParams);
                    if (string.IsNullOrEmpty(filterString))
                    {
                        filterString = result.FilterString;
                    }
                    else
                    {
                        filterString = string.Format("{0} and {1}", filterString, result.FilterString);
                    }
                }
            }
            

            res.FilterString = filterString;
            res.SQLFilterParams = sqlFilterParams;

            return res;
        }
    }

    public class PostAnalysisContext
    {
        /// <summary>
        /// Only the context is set here; the user links, filter fields and permission objects stay
        /// null until assigned.
        /// </summary>
        public PostAnalysisContext(Context ctx)
        {
            this.Context = ctx;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 用户上下级关系
        /// </summary>
        public UserLink UserLinkInfo { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public List<PostFilterField> PostFilterFields { get; set; }

        /// <summary>
        /// 角色数据权限
        /// </summary>
        public DynamicObject RolePermissionValue { get; set; }

        /// <summary>
        /// 单据权限值
        /// </summary>
        public DynamicObject ObjectPermissionValue { get; set; }

        /// <summary>
        /// 能否查看任职机构单据
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public Boolean GetAllowed(String fieldId)
        {
            // Returns false when there is no permission object, when the entry is null, or when
            // its text does not parse as a Boolean. Boolean.TryParse ignores case, so both "True"
            // and "true" count as true.
            if (ObjectPermissionValue == null)
            {
                return false;
            }
            Boolean allowed = false;
            if (ObjectPermissionValue[fieldId] != null && Boolean.TryParse(ObjectPermissionValue[fieldId].ToString(), out allowed))
            {
                return allowed;
            }
            return false;
        }

        /// <summary>
        /// 获取例外的数据
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public List<long> GetOthers(String fieldId)
        {
            // Reads the collection stored under fieldId and takes each row's "<fieldId>_Id" value
            // as a long, skipping rows whose value is null or not numeric. Example: fieldId "F"
            // reads each row's "F_Id". With no permission object, it returns an empty list.
            var others = new List<long>();
            if (ObjectPermissionValue == null)
            {
                return others;
            }
            var collection = ObjectPermissionValue[fieldId] as DynamicObjectCollection;
            foreach (var col in collection)
            {
                var key = string.Format("{0}_Id", fieldId);
                long other;
                if (col[key] != null && long.TryParse(col[key].ToString(),out other))
                {
                    others.Add(other);
                }
            }
            return others;
        }

        /// <summary>
        /// 获取数据规则
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public string GetDataRuleId(String fieldId)
        {
            // Returns empty text when there is no permission object; otherwise it returns the text
            // of the DATARULEID_Id entry.
            if (ObjectPermissionValue == null)
            {
                return string.Empty;
            }
            return ObjectPermissionValue["DATARULEID_Id"].ToString();
        }

        /// <summary>
        /// 获取报表类型
        /// </summary>
        /// <returns></returns>
        public string GetReportType()
        {
            // Returns empty text when there is no role object; otherwise it returns the text of
            // its REPORTTYPE_Id entry.
            if (RolePermissionValue == null)
            {
                return string.Empty;
            }
            return RolePermissionValue["REPORTTYPE_Id"].ToString();
        }
    }

    public class PostAnalysisReult
    {
        /// <summary>
        /// Starts with empty filter text and no parameters, so an unfilled result merges as
        /// nothing.
        /// </summary>
        public PostAnalysisReult()
        {
            this.FilterString = string.Empty;
            this.SQLFilterParams = new List<SqlParam>();
        }

        /// <summary>
        /// where语句
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 参数列表
        /// </summary>
        public List<SqlParam> SQLFilterParams { get; set; }

        /// <summary>
        /// 合并
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public static PostAnalysisReult Merge(List<PostAnalysisReult> results)
        {
            // Joins every non-empty fragment with "or" and wraps the whole in parentheses.
            // Example: A, empty, B gives "(A or B)" with A's parameters followed by B's. Input
            // that is all empty gives empty text and no parameters.
            var res = new PostAnalysisReult();
            var filterString = string.Empty;
            var sqlFilterParams = new List<SqlParam>();
            foreach (var result in results)
            {
                if (!string.IsNullOrEmpty(result.FilterString))
                {
                    sqlFilterParams.AddRange(result.SQLFilterParams);
                    if (string.IsNullOrEmpty(filterString))
                    {
                        filterString = result.FilterString;
                    }
                    else
                    {
                        filterString = string.Format("{0} or {1}",filterString,result.FilterString);
                    }
                }
            }
            if (!string.IsNullOrEmpty(filterString))
            {
                filterString = string.Format("({0})", filterString);
            }
            res.FilterString = filterString;
            res.SQLFilterParams = sqlFilterParams;
            return res;
        }
    }

    public class PostFilterField
    {
        /// <summary>
        /// 过滤对应的单据类型
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        public string FieldType { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// 获取业务字段
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static PostFilterField GetOperatorColumn(List<PostFilterField> fields)
        {
            // Returns the first field in list order whose FieldType exactly matches one of these
            // five types, or null if none matches.
            string[] operatorTypes = new string[]
                { "BD_Saler", "BD_BUYER" ,"BD_WAREHOUSEWORKERS","V_FIN_FINWORKER","BD_PLANNER"};
            return fields.FirstOrDefault(f => operatorTypes.Contains(f.FieldType));
        }

        /// <summary>
        /// 获取部门字段
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static PostFilterField GetDeptColumn(List<PostFilterField> fields)
        {
            // Uses an exact, case-sensitive match and returns null when no field has this type.
            return fields.FirstOrDefault(f => f.FieldType == "BD_Department");
        }
    }

    public class PostFilterParamenter
    {
        /// <summary>
        /// 要使用的用户Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 验证过滤的对象
        /// </summary>
        public string ObjectTypeId { get; set; }
    }

    public class PostPermissionConfig
    {
        /// <summary>
        /// 是否启用列表下查
        /// </summary>
        public bool IsEnableList { get; set; }

        /// <summary>
        /// 使用标准算法(取有限集)
        /// </summary>
        public bool IsAndStandard { get; set; }

        /// <summary>
        /// 是否启用F7、下拉下查
        /// </summary>
        public bool IsEnableF8 { get; set; }
    }

    public class RolePostPermissionConfig
    {
        /// <summary>
        /// 角色Id
        /// </summary>
        public long RoleId { get; set; }

        /// <summary>
        /// 数据对象的Id
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 查看任职下属单据
        /// </summary>
        public Boolean UnderEmp { get; set; }

        /// <summary>
        /// 查看所有任职下属单据
        /// </summary>
        public Boolean AllUnderEmp { get; set; }

        /// <summary>
        /// 其他任职
        /// </summary>
        public List<long> OtherEmp { get; set; }

        //给部门相关的人员赋权

        /// <summary>
        /// 查看所辖机构单据
        /// </summary>
        public Boolean UnderDept { get; set; }

        /// <summary>
        /// 查看所有辖下机构单据
        /// </summary>
        public Boolean AllUnderDept { get; set; }

        /// <summary>
        /// 其他部门
        /// </summary>
        public List<long> OtherDept { get; set; }

        /// <summary>
        /// 加入数据权限的数据
        /// </summary>
        public DataRule DataRuleInfo { get; set; }
    }

    public class UserLink
    {
        /// <summary>
        /// Starts all four id lists empty and IsAssignedPosition false, so callers can add ids
        /// without null checks.
        /// </summary>
        public UserLink()
        {
            this.MyDepts = new List<long>();
            this.MyEmployees = new List<long>();
            this.MyOperators = new List<long>();
            this.MyPosts = new List<long>();
            this.IsAssignedPosition = false;
        }
        public long UserId { get; set; }

        public Boolean IsAssignedPosition { get; set; }

        public List<long> MyEmployees { get; set; }

        public List<long> MyPosts { get; set; }

        public List<long> MyOperators { get; set; }

        public List<long> MyDepts { get; set; }
    }

    public class UserPostPermission
    {
        /// <summary>
        /// Starts RolePermissions and SQLFilterParams empty, while FilterString stays null until
        /// assigned.
        /// </summary>
        public UserPostPermission()
        {
            this.RolePermissions = new Dictionary<long, PostAnalysisReult>();
            this.SQLFilterParams = new List<SqlParam>();
        }

        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 角色权限配置
        /// </summary>
        public Dictionary<long, PostAnalysisReult> RolePermissions { get; set; }

        /// <summary>
        /// where语句
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 参数列表
        /// </summary>
        public List<SqlParam> SQLFilterParams { get; set; }

    }
}
