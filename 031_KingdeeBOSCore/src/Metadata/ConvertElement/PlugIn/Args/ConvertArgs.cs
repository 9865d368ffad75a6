/*
 * Event argument types passed to conversion plug-ins at stages of a bill conversion: choosing
 * selected source rows, building the source query, field mapping, creating target bills and links,
 * and the finished result. Each type is a plain holder whose constructor stores the given
 * references unchecked and uncopied. A list or collection a handler edits is therefore the same
 * object the caller passed in. Properties with private setters are fixed after construction.
 * Public setters let a handler replace a value, such as a SQL text, a query object or a Cancel
 * flag, on the instance it was given.
 */
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 已完成所有转换时触发
    /// </summary>
    public class AfterConvertEventArgs : EventArgs
    {

        /// <summary>
        /// References are stored as given, and every property has a private setter. Handlers cannot
        /// swap any of them, but the objects they point to are not copied.
        /// </summary>
        public AfterConvertEventArgs(Context ctx, BusinessInfo sourceBusinessInfo, BusinessInfo targetBusinessInfo, ExtendedDataEntitySet result, DefaultConvertPolicyElement configuration)
        {
            this.Context = ctx;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.TargetBusinessInfo = targetBusinessInfo;
            this.Result = result;
            this.Configuration = configuration;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 源业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; private set; }

        /// <summary>
        /// 目标业务对象
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; private set; }

        /// <summary>
        /// 扩展数据实体集合
        /// </summary>
        public ExtendedDataEntitySet Result { get; private set; }

        /// <summary>
        /// 转换规则配置
        /// </summary>
        public DefaultConvertPolicyElement Configuration { get; private set; }
    }

    /// <summary>
    /// Holds the target entity set after field mapping. The set has a public setter, so a handler
    /// may swap it, while TargetBusinessInfo is fixed.
    /// </summary>
    public class AfterFieldMappingEventArgs : EventArgs
    {
        public AfterFieldMappingEventArgs(ExtendedDataEntitySet targetExtendedDataEntitySet, BusinessInfo TargetBusinessInfo)
        {
            TargetExtendDataEntitySet = targetExtendedDataEntitySet;
            // The parameter shares the property's name, so the this. qualifier is required.
            // Without it, the parameter would assign to itself and the property would stay null.
            this.TargetBusinessInfo = TargetBusinessInfo;
        }

        /// <summary>
        /// 目标扩展数据实体集合
        /// </summary>
        public ExtendedDataEntitySet TargetExtendDataEntitySet { get; set; }

        /// <summary>
        /// 目标业务对象
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; private set; }
    }

    /// <summary>
    /// Carries the list of form business services for the target business info. The list reference
    /// is fixed, but it is the caller's own List, so a handler can add or remove services in place.
    /// </summary>
    public class ConvertBusinessServiceEventArgs : EventArgs
    {
        public ConvertBusinessServiceEventArgs(Context ctx, List<FormBusinessService> lstFormBusinessService, BusinessInfo targetBusinessInfo)
        {
            this.Context = ctx;
            this.FormBusinessServices = lstFormBusinessService;
            this.TargetBusinessInfo = targetBusinessInfo;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 业务对象
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; private set; }

        /// <summary>
        /// 业务服务集合
        /// </summary>
        public List<FormBusinessService> FormBusinessServices { get; private set; }
    }

    /// <summary>
    /// 获取源单数据前
    /// </summary>
    public class BeforeGetSourceDataEventArgs : EventArgs
    {
        /// <summary>
        /// All four values are stored as passed. QueryObject and ParamList have public setters, so
        /// a handler can change the query or replace the parameter list. filterDescriptionFilter
        /// stays null with this constructor.
        /// </summary>
        public BeforeGetSourceDataEventArgs(Context context, BusinessInfo businessInfo, QueryObject queryObject, List<SqlParam> paramList)
        {

            this.Context = context;
            this.BusinessInfo = businessInfo;
            this.QueryObject = queryObject;
            this.ParamList = paramList;
        }

        /// <summary>
        /// Chains to the four-argument constructor, then records the filter description text.
        /// </summary>
        public BeforeGetSourceDataEventArgs(Context context, BusinessInfo businessInfo, QueryObject queryObject, List<SqlParam> paramList, string filterDescriptionFilter) : this(context, businessInfo, queryObject, paramList)
        {
            this.filterDescriptionFilter = filterDescriptionFilter;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 业务对象
        /// </summary>
        public BusinessInfo BusinessInfo { get; private set; }

        /// <summary>
        /// 查询对象，可根据需要对查询的条件或结果进行拓展
        /// </summary>
        public QueryObject QueryObject { get; set; }

        /// <summary>
        /// 查询的参数集合
        /// </summary>
        public List<SqlParam> ParamList { get; set; }
        /// <summary>
        /// 过滤条件描述文本
        /// </summary>
        public string filterDescriptionFilter { get; set; }
    }

    /// <summary>
    /// 多分录拆并单，映射时
    /// </summary>
    public class SetLinkAmountEventArgs : EventArgs
    {
        /// <summary>
        /// Pairs a group data object with a link detail object. Both are fixed after construction,
        /// and neither is checked for null.
        /// </summary>
        public SetLinkAmountEventArgs(Context context, DynamicObject GroupDataObject, DynamicObject LinkDataObject)
        {
            this.Context = context;
            this.GroupDataObject = GroupDataObject;
            this.LinkDataObject = LinkDataObject;
        }

        public Context Context { get; private set; }

        /// <summary>
        /// 主表数据对象
        /// </summary>
        public DynamicObject GroupDataObject { get; private set; }

        /// <summary>
        /// 明细数据对象
        /// </summary>
        public DynamicObject LinkDataObject { get; private set; }
    }

    /// <summary>
    /// 目标单据的目标组织放基础资料范围过滤表达式解析完成后
    /// </summary>
    public class ParseFilterOptionsEventArgs : EventArgs
    {
        /// <summary>
        /// FilterOptionsSQL is the only settable member, so a handler given the parsed filter SQL
        /// for one target data object can rewrite it. The data object and both business infos are
        /// fixed.
        /// </summary>
        public ParseFilterOptionsEventArgs(DynamicObject targetData, BusinessInfo sourceBusinessInfo, BusinessInfo targetBusinessInfo, string filterOptionsSQL)
        {
            this.TargetData = targetData;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.TargetBusinessInfo = targetBusinessInfo;
            this.FilterOptionsSQL = filterOptionsSQL;
        }
        /// <summary>
        /// 目标数据对象
        /// </summary>
        public DynamicObject TargetData { get; private set; }

        /// <summary>
        /// 源业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; private set; }

        /// <summary>
        /// 目标业务对象
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; private set; }

        /// <summary>
        /// 基础资料范围过滤表达式解析完成后
        /// </summary>
        public string FilterOptionsSQL { get; set; }
    }

    /// <summary>
    /// 执行字段映射前触发
    /// </summary>
    public class BeforeFieldMappingEventArgs : EventArgs
    {
        /// <summary>
        /// 是否触发字段映射，触发FieldMappingEvent事件
        /// </summary>
        public bool FireFieldMappingEvent
        {
            // No constructor sets this, so it is false until a handler sets it.
            get;
            set;
        }
    }

    /// <summary>
    /// Describes the selected source rows and the SQL that restricts the query to them. The
    /// context, business info, rows and primary key name are fixed. The SQL text, the primary key
    /// parameter and the join table may be set by a handler.
    /// </summary>
    public class InSelectedRowEventArgs : EventArgs
    {
        public InSelectedRowEventArgs(Context context, BusinessInfo sourceBusinessInfo, IEnumerable<ListSelectedRow> selectedRows, string pkKey, string inSelectedRowsSQL)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            // The rows are kept as the given IEnumerable without being enumerated, so a lazy
            // sequence is evaluated again each time it is read.
            this.SelectedRows = selectedRows;
            this.PkKey = pkKey;
            this.InSelectedRowsSQL = inSelectedRowsSQL;
        }

        public Context Context { get; private set; }

        public BusinessInfo SourceBusinessInfo { get; private set; }

        public IEnumerable<ListSelectedRow> SelectedRows { get; private set; }

        public string PkKey { get; private set; }

        public string InSelectedRowsSQL { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts null, as does JoinTable.
        /// </summary>
        public SqlParam SqlParamPKValues { get; set; }

        public ExtJoinTableDescription JoinTable { get; set; }
    }

    /// <summary>
    /// 构建源单查询SQL前的事件参数
    /// </summary>
    public class BuildSourceSQLEventArgs : EventArgs
    {
        /// <summary>
        /// 构造BuildSourceSQLEventArgs对象
        /// </summary>
        /// <param name="sourceBusinessInfo">源单业务对象</param>
        /// <param name="selectField">查询字段集合</param>
        /// <param name="joinEntity">拼接的源单扩展表</param>
        /// <param name="joinBaseData">拼接的引用的基础资料数据</param>
        /// <param name="sourceSQL">源单数据SQL</param> 
        public BuildSourceSQLEventArgs(BusinessInfo sourceBusinessInfo, List<string> selectField, List<string> joinEntity, List<string> joinBaseData, string sourceSQL)
        {
            // All members are settable, including SourceBusinessInfo. The three lists are the
            // caller's instances, so entries a handler adds to SelectField, JoinEntity or
            // JoinBaseData land in those same lists.
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.SelectField = selectField;
            this.JoinEntity = joinEntity;
            this.JoinBaseData = joinBaseData;
            // Strings are immutable, so a handler changes the SQL only by assigning SourceSQL,
            // unlike the lists, which change in place.
            this.SourceSQL = sourceSQL;
        }

        /// <summary>
        /// 源单业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }

        /// <summary>
        /// 查询字段集合
        /// </summary>
        public List<string> SelectField { get; set; }

        /// <summary>
        /// 拼接的源单扩展表标识集合
        /// </summary>
        public List<string> JoinEntity { get; set; }

        /// <summary>
        /// 拼接的引用的基础资料数据关联的字段标识集合
        /// </summary>
        public List<string> JoinBaseData { get; set; }

        /// <summary>
        /// 源单数据SQL
        /// </summary>
        public string SourceSQL { get; set; }
    }

    /// <summary>
    /// 创建订正目标单前的事件参数
    /// </summary>
    public class CreateDrawTargetEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike CreateTargetEventArgs, every member here has a public setter, and the target data
        /// object is passed in as well.
        /// </summary>
        public CreateDrawTargetEventArgs(Context context, IEnumerable<object> groupingData, DynamicObject targetData, BusinessInfo targetBusinessInfo, ExtendedDataEntitySet targetExtendedDataEntities)
        {
            this.Context = context;
            // GroupingData is stored as an unenumerated IEnumerable<object>, so each reader walks
            // the sequence anew.
            this.GroupingData = groupingData;
            this.TargetData = targetData;
            this.TargetBusinessInfo = targetBusinessInfo;
            this.TargetExtendedDataEntities = targetExtendedDataEntities;
        }

        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 准备生成目标单的数据源数据
        /// </summary>
        public IEnumerable<object> GroupingData { get; set; }

        /// <summary>
        /// 目标单的数据
        /// </summary>
        public DynamicObject TargetData { get; set; }

        /// <summary>
        /// 目标单业务对象
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; set; }

        /// <summary>
        /// Set from the last constructor argument, and replaceable like the other members.
        /// </summary>
        public ExtendedDataEntitySet TargetExtendedDataEntities { get; set; }
    }

    /// <summary>
    /// 创建关联关系时的事件参数
    /// </summary>
    public class CreateLinkEventArgs : EventArgs
    {
        /// <summary>
        /// DicSelectField is the caller's dictionary, not a copy. Cancel is not set by the
        /// constructor, so it reads false unless a handler sets it.
        /// </summary>
        public CreateLinkEventArgs(Context context, BusinessInfo sourceBusinessInfo, BusinessInfo targetBusinessInfo, Dictionary<string, string> dicSelectField, ExtendedDataEntitySet targetExtendedDataEntities)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.TargetBusinessInfo = targetBusinessInfo;
            this.DicSelectField = dicSelectField;
            this.TargetExtendedDataEntities = targetExtendedDataEntities;
        }

        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 源单业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }

        /// <summary>
        /// 目标单业务对象
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; set; }

        /// <summary>
        /// 映射字段集合
        /// </summary>
        public Dictionary<string, string> DicSelectField { get; set; }

        /// <summary>
        /// 扩展业务对象集合
        /// </summary>
        public ExtendedDataEntitySet TargetExtendedDataEntities { get; set; }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// 创建目标单前的事件参数
    /// </summary>
    public class CreateTargetEventArgs : EventArgs
    {
        /// <summary>
        /// Context, grouping data and target business info have private setters; only the target
        /// entity set can be replaced.
        /// </summary>
        public CreateTargetEventArgs(Context context, IEnumerable<object> groupingData, BusinessInfo targetBusinessInfo, ExtendedDataEntitySet targetExtendedDataEntities)
        {
            this.Context = context;
            this.GroupingData = groupingData;
            this.TargetBusinessInfo = targetBusinessInfo;
            this.TargetExtendedDataEntities = targetExtendedDataEntities;
        }

        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 准备生成目标单的数据源
        /// </summary>
        public IEnumerable<object> GroupingData { get; private set; }

        /// <summary>
        /// 目标单业务对象
        /// </summary>
        public BusinessInfo TargetBusinessInfo { get; private set; }

        /// <summary>
        /// 扩展数据实体集合
        /// </summary>
        public ExtendedDataEntitySet TargetExtendedDataEntities { get; set; }
    }

    /// <summary>
    /// 字段计算时触发
    /// </summary>
    public class FieldCalculateEventArgs
    {

        /// <summary>
        /// Same members and constructor as FieldMappingEventArgs, but this class does not derive
        /// from EventArgs. Cancel is not set here and starts false.
        /// </summary>
        public FieldCalculateEventArgs(ExtendedDataEntitySet targetExtendedDataEntitySet, ExtendedDataEntity extendedDataEntity, object convertSource, Field targetField, object mapValue)
        {
            TargetExtendDataEntitySet = targetExtendedDataEntitySet;
            this.ExtendedDataEntity = extendedDataEntity;
            this.ConvertSource = convertSource;
            this.TargetField = targetField;
            this.MapValue = mapValue;
        }

        /// <summary>
        /// 目标字段
        /// </summary>
        public Field TargetField { get; set; }

        /// <summary>
        /// 目标扩展数据实体集合
        /// </summary>  
        public ExtendedDataEntitySet TargetExtendDataEntitySet { get; set; }
        /// <summary>
        /// 转换数据源
        /// </summary>
        public ExtendedDataEntity ExtendedDataEntity { get; set; }
        /// <summary>
        /// 当前根据转换数据源， 生成的目标数据
        /// </summary>
        public object ConvertSource { get; set; }
        /// <summary>
        /// 字段映射的值
        /// </summary>
        public object MapValue { get; set; }
        /// <summary>
        /// 是否中断转换计算
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// 执行字段映射后触发
    /// </summary>
    public class FieldMappingEventArgs : EventArgs
    {

        /// <summary>
        /// Stores the target set, the current extended entity, the converted source object, the
        /// target field and its mapped value. MapValue is settable, so a handler can change the
        /// value, and Cancel starts false.
        /// </summary>
        public FieldMappingEventArgs(ExtendedDataEntitySet targetExtendedDataEntitySet, ExtendedDataEntity extendedDataEntity, object convertSource, Field targetField, object mapValue)
        {
            TargetExtendDataEntitySet = targetExtendedDataEntitySet;
            this.ExtendedDataEntity = extendedDataEntity;
            this.ConvertSource = convertSource;
            this.TargetField = targetField;
            this.MapValue = mapValue;
        }

        /// <summary>
        /// 目标字段
        /// </summary>
        public Field TargetField { get; set; }

        /// <summary>
        /// 目标扩展数据实体集合
        /// </summary>  
        public ExtendedDataEntitySet TargetExtendDataEntitySet { get; set; }
        /// <summary>
        /// 转换数据源
        /// </summary>
        public ExtendedDataEntity ExtendedDataEntity { get; set; }
        /// <summary>
        /// 当前根据转换数据源， 生成的目标数据
        /// </summary>
        public object ConvertSource { get; set; }
        /// <summary>
        /// 字段映射的值
        /// </summary>
        public object MapValue { get; set; }
        /// <summary>
        /// 是否中断转换计算
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// 获取订正源单数据后
    /// </summary>
    public class GetDrawSourceDataEventArgs : EventArgs
    {
        /// <summary>
        /// Only the context, business info and source data come through the constructor.
        /// DicFieldAlias, QueryBuilderParemeter and SqlParamPKValues start null until assigned.
        /// </summary>
        public GetDrawSourceDataEventArgs(Context context, BusinessInfo sourceBusinessInfo, DynamicObjectCollection sourceData)
        {
            this.Context = context;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.SourceData = sourceData;
        }

        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 源单业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; private set; }

        /// <summary>
        /// 源单数据
        /// </summary>
        public DynamicObjectCollection SourceData { get; set; }

        /// <summary>
        /// 字段别名对应关系
        /// </summary>
        public Dictionary<string, string> DicFieldAlias { get; set; }

        /// <summary>
        /// 数据库查询的主对象
        /// </summary>
        public QueryBuilderParemeter QueryBuilderParemeter { get; set; }

        /// <summary>
        /// Same type and name as InSelectedRowEventArgs.SqlParamPKValues; nothing in this class
        /// assigns it.
        /// </summary>
        public SqlParam SqlParamPKValues { get; set; }
    }
}
