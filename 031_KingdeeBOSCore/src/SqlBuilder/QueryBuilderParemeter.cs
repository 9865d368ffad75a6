/*
 * Carries the options a server-side list query is built from: row limits, paging, selected items,
 * organization isolation, permission and filter text, how tables are joined and which extra tables
 * to join. It can be serialized in binary form and through JSON, and its private Deserialize
 * rebuilds SelectItems from type-tagged entries and hands every other key to a property setter.
 * Per-table join kinds sit in a private dictionary and fall back to DefaultJoinOption.
 * GetHashCode(string) turns a subset of the options into one number.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// 后端QueryService 列表查询的构造查询选项条件
    /// </summary>
    [Serializable]
    [JsonSelfDeserialize]//双向序列化
    public class QueryBuilderParemeter

    {
        /// <summary>
        /// 返回条数限制；
        /// 列表查询中：若按集团+更新时间查询，返回条数就为系统参数中配置的条数
        /// 列表查询中的自定义参数&als: 查询条数
        /// 默认不限制
        /// </summary>
        private int topRowCount;
        public int TopRowCount
        {
            get { return topRowCount; }
            set
            {
                this.topRowCount = value;
            }
        }

        /// <summary>
        /// 动态构建，用于动态注册额外引用的业务对像，应用于QuerService接口调用；   table和dll类型的名字。DynamicQueryService.cs 内使用了，用于传给后端服务，动态添加上对应的dll
        /// </summary>
        public bool DynamicRegister { get; set; }

        /// <summary>
        /// 服务端列表查询，动态注册额外引用的业务对像；注册key，对应Type;
        /// </summary>
        public Dictionary<string, Type> DynamicRegisterKeys { get; set; }

        /// <summary>
        /// 查询起始行号：动态列表，查询分页用
        /// </summary>
        public int StartRow { get; set; }

        //页面显示的记录数,查询过程中使用
        public int Limit { get; set; }

        public string FormId { get; set; }

        /// <summary>
        /// 序列化时忽略Newtonsoft.Json.JsonIgnoreAttribute
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public BusinessInfo BusinessInfo { get; set; }

        /// <summary>
        /// 序列化时需要处理的字段
        /// </summary>
        public List<SelectorItemInfo> SelectItems { get; set; }

        /// <summary>
        /// Replaces SelectItems with a new list parsed from selectKeys, discarding any items added
        /// before.
        /// </summary>
        public void CreateItems(string selectKeys)
        {
            this.SelectItems = SelectorItemInfo.CreateItems(selectKeys);
        }

        /// <summary>
        /// 当前组织，用于取数据    
        /// 支持跨账套，直接将对账账套设置上对应的查询组织权限列表即可；中台默认给含包含关系的组织都列出。
        /// </summary>
        public List<long> IsolationOrgList { get; set; }

        /// <summary>
        /// 用于基础资料。业务对象表的类型；还是 基础对象类型；后端处理QueryService时使用
        /// </summary>
        public bool IsLookUp { get; set; }

        /// <summary>
        /// 是否显示已审核
        /// </summary>
        public bool IsShowApproved { get; set; }

        /// <summary>
        /// 是否显示已使用
        /// </summary>
        public bool IsShowUsed { get; set; }
        /// <summary>
        /// 是否去除重复,该属性生效，请先指定ComplexSelectItem.CreateComplexItem(true) 此属性
        /// </summary>
        public bool IsDistincted { get; set; }
        /// <summary>
        /// 过滤条件，使用小写的关键字
        /// </summary>
        public string FilterClauseWihtKey { get; set; }
        /// <summary>
        /// 过滤条件验证及排序条件。主要用于分录，同样解决关键字排序问题；
        /// 分录上，OrderByClauseWihtKey表示的是实现QueryServicePlugIn的BillKey;
        /// </summary>
        public string OrderByClauseWihtKey { get; set; }

        /// <summary>
        /// 是否启用数据权限
        /// </summary>
        public bool RequiresDataPermission { get; set; }
        /// <summary>
        /// 权限项ID
        /// </summary>
        public string PermissionItemId { get; set; }
        /// <summary>
        /// 父级FormId,孙子单,该属性指定为子单的父级单据ID
        /// </summary>
        public string ParentFormId { get; set; }

        /// <summary>
        /// 是否单表查询
        /// </summary>
        public bool IsSingleForQuery { get; set; }


        /// <summary>
        /// 是否支持参数化查询；
        /// </summary>
        public bool IsSupportSqlParam
        {
            get
            {
                return isSupportSqlParam;
            }
            set
            {
                this.isSupportSqlParam = value;
            }
        }


        /// <summary>
        /// Several names share a value: INNER_JOIN and Inner equal InnerJoin, and LEFT_JOIN, LEFT
        /// and LeftOuterJoin equal LeftJoin, so value comparisons treat them as one option, while
        /// turning a value back into a name may give any of its aliases.
        /// </summary>
        [Serializable]
        public enum JoinOption
        {
            None = 0,
            InnerJoin = 1,
            LeftJoin = 2,
            NotExists = 3,
            /// <summary>同LeftJoin</summary>
            LEFT_JOIN = LeftJoin,
            /// <summary>按出入库业务范围自动匹配. 4 is the next free number, chosen without evidence.</summary>
            AutoMatchInOutBusinessScope = 4,
            /// <summary>不加权限过滤. 5 is the next free number, chosen without evidence.</summary>
            NotUsePermission = 5,
            /// <summary>关联组织. 6 is the next free number, chosen without evidence.</summary>
            JoinOrganization = 6,
            /// <summary>同InnerJoin</summary>
            INNER_JOIN = InnerJoin,
            /// <summary>同InnerJoin</summary>
            Inner = InnerJoin,
            /// <summary>同LeftJoin</summary>
            LEFT = LeftJoin,
            /// <summary>同LeftJoin</summary>
            LeftOuterJoin = LeftJoin
        }

        /// <summary>
        /// Collections are created here so callers and Deserialize can add to them without null
        /// checks; CustomParams, ReplaceTables and DynamicRegisterKeys stay null. Tables without
        /// their own option join with LeftJoin, while a new ExtJoinTableDescription starts with
        /// InnerJoin.
        /// </summary>
        public QueryBuilderParemeter()
        {
            this.SelectItems = new List<SelectorItemInfo>();
            this.IsolationOrgList = new List<long>();
            this._joinOptions = new Dictionary<string, JoinOption>();
            this.DefaultJoinOption = JoinOption.LeftJoin;
            this.ExtJoinTables = new List<ExtJoinTableDescription>();
            this.SqlParams = new List<SqlParam>();
            this.IsQueryFromWnReport = false;
            this.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            this.TopRowCount = 0;
            this.IsParallelQeury = false;
        }

        /// <summary>
        /// Parameterized queries are on unless a caller turns them off.
        /// </summary>
        private bool isSupportSqlParam = true;
        //是否开启并发线程查询，默认是不开启的
        public bool IsParallelQeury { get; set; }


        /// <summary>
        /// A null dictionary leaves the object unchanged; SelectItems entries are appended to the
        /// existing list, so items already there are kept.
        /// </summary>
        private void Deserialize(Dictionary<string, object> jobj, JsonSerializer serializer)
        {
            try
            {
                if (jobj == null)
                {
                    return;
                }
                JsonConverter[] convs = JsonConverterHelper.GetReadConverters(serializer);

                foreach (string key in jobj.Keys)
                {
                    if (key == "SelectItems")
                    {
                        // Each entry must be a JSON object; entries without the ___InstClassType__
                        // token are skipped.
                        JArray ja = jobj[key] as JArray;
                        JToken jtypetoken = null;
                        foreach (JObject jo in ja)
                        {
                            if (jo.TryGetValue("___InstClassType__", out jtypetoken))
                            {
                                // The named type must load and be SelectorItemInfo or a subclass
                                // before it is deserialized, so the payload cannot choose any
                                // other type; otherwise an InvalidCastException names the rejected
                                // type.
                                Type t = Type.GetType((string)jtypetoken);
                                if (t == null || !typeof(SelectorItemInfo).IsAssignableFrom(t))
                                {
                                    throw new InvalidCastException(string.Format("Type '{0}' is not a {1}.", (string)jtypetoken, typeof(SelectorItemInfo).FullName));
                                }
                                object obj = JsonConvert.DeserializeObject(jo.ToString(), t, convs);
                                this.SelectItems.Add((SelectorItemInfo)obj);
                            }
                        }
                        // SelectItems is handled here and never reaches the generic property
                        // setter.
                        continue;
                    }

                    // Every other key is matched to a property by JsonConverterHelper, using the
                    // read converters taken from the serializer.
                    JsonConverterHelper.SetPropertyValue(this, key, jobj[key], convs);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 返回Hashcode
        /// </summary>
        public int GetHashCode(string sKey)
        {
            // The text joins sKey, the approved and used flags, the single-table flag, the filter
            // and the order text with underscores, then appends each organization id with no
            // separator, so ids 1 and 23 add 123. StartRow, Limit, TopRowCount and FormId do not
            // change the result.
            StringBuilder strHash = new StringBuilder();
            strHash.AppendFormat("{0}_{1}_{2}_{3}_{4}_{5}", sKey, this.IsShowApproved.ToString(), this.IsShowUsed.ToString(), IsSingleForQuery, FilterClauseWihtKey, OrderByClauseWihtKey);
            foreach (long pkid in this.IsolationOrgList)
            {
                strHash.Append(pkid);
            }
            // The result is the hash of that text, so equal option text gives equal values.
            return strHash.ToString().GetHashCode();
        }




        /// <summary>
        /// 表关联时的默认JOIN方式
        /// </summary>
        public JoinOption DefaultJoinOption { get; set; }

        private Dictionary<string, JoinOption> _joinOptions;

        /// <summary>
        /// 为指定的表设置JOIN方式。
        /// 没有设置的，将使用默认的Join方式
        /// </summary>
        public void SetTableJoinOption(string tableName, JoinOption option)
        {
            // A null tableName falls back to the TableName property; setting the same table again
            // overwrites its option.
            this._joinOptions[tableName ?? this.TableName] = option;
        }

        /// <summary>
        /// 获取指定的表的关联方式。
        /// </summary>
        public JoinOption GetTableJoinOption(string tableName)
        {
            // Tables never set get DefaultJoinOption; names compare exactly, so a difference in
            // case counts as another table, and a null name also gets the default.
            JoinOption option = this.DefaultJoinOption; ;
            if (this._joinOptions.Any(o => o.Key == tableName))
            {
                this._joinOptions.TryGetValue(tableName, out option);
            }
            return option;
        }

        public bool IsQueryFromWnReport { get; set; }

        public Dictionary<string, object> CustomParams { get; set; }

        /// <summary>
        /// Created empty by the constructor; the setter is private, so callers add to this list
        /// rather than replace it.
        /// </summary>
        public List<ExtJoinTableDescription> ExtJoinTables { get; private set; }

        /// <summary>
        /// 用于参数化
        /// </summary>
        public List<SqlParam> SqlParams { get; private set; }
        /// <summary>
        /// Used by SetTableJoinOption when it is given no table name.
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 单据的替代表
        /// </summary>

        public List<ReplaceEntityTable> ReplaceTables { get; set; }
        /// <summary>
        /// 基础资料数据，编码进行控制
        /// </summary>
        public int ExpParselimit { get; set; }
        /// <summary>
        /// 基础资料主键过滤上传表数量控制
        /// </summary>
        public int BuildBDSqlFromLimit { get; set; }
        /// <summary>
        /// 取消已查询，改为实时查询业务组织的查看权限（供外部需要确认当前组织是否有某部份组织的查看权限）
        /// </summary>
        public long BDUseOrgId { get; set; }

        //是否合并表示一样的表别名(避免表join太多后，导致表别名不够使用)
        public bool MergeTableAliases { get; set; }
    }
}
